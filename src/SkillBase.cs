/*
 * Base for a battle skill driven as a per-frame state machine. After construction from a
 * SkillParamBase, Initialize wires in the character, formation and managers, fills name, text and
 * cost, lets the subclass initialize, and preloads the auth bundle. StartSkill freezes the game
 * and sets START. ProjectUpdate then moves from START to CUTIN, to AUTHOR only when PlayAuth
 * succeeds, and on to INGAME. UpdateIngame returns to STAY and sets IsFinish when its timer runs
 * out, while DoCount, called separately with elapsed time, drives the countdowns. Subclasses fill
 * in the virtual hooks for cut-ins, auth, motion, effects, cost and firing.
 */
using UnityEngine;

public abstract class SkillBase
{
	public enum SKILL_STATE
	{
		STAY,
		START,
		CUTIN,
		AUTHOR,
		INGAME
	}

	public enum START_COND
	{
		ALWAYS,
		HPRATEALL,
		HPRATEOWN,
		DEATH,
		PASTTIME,
		SPNUM
	}

	/// <summary>
	/// Name of the auth sequence; when it is empty CheckPlayAuth fails and no sequence is played.
	/// </summary>
	protected string authName;

	protected Color fadeOutColor;

	/// <summary>
	/// Seconds the INGAME phase lasts; PlayIngame copies it into ingameCount.
	/// </summary>
	protected float ingameTime;

	protected string skillName;

	protected string text;

	protected string skillIconName;

	protected string skillTypeName;

	protected int cost;

	protected SKILL_STATE skillState;

	protected CharController myChar;

	protected FormationController belongFormation;

	protected int charId;

	protected string charName;

	protected int level;

	protected bool isSelected;

	protected bool isOrdered;

	protected bool isUsed;

	protected bool isDisabled;

	/// <summary>
	/// ingameCount counts down to 0 in DoCount; effectCount and quakeCount use 0 to mean fire now
	/// and -1 to mean already fired, and DoCount only decrements positive values.
	/// </summary>
	protected float ingameCount;

	protected float effectCount;

	protected float quakeCount;

	protected bool isFinish;

	protected bool isCurrent;

	protected UnitBase targetUnit;

	protected int randomSeed;

	protected float costScale;

	protected START_COND autoCond;

	protected float autoCndParam;

	/// <summary>
	/// Incremented once per START step and reset only by Initialize().
	/// </summary>
	private int useCount;

	protected GameManager gameManager;

	protected SkillManager skillManager;

	protected TimeStopManager timeStopManager;

	protected CharBattleGUIManager charBattleGUIManager;

	protected CharManager charManager;

	protected CameraManager cameraManager;

	protected StageManager stageManager;

	public string SkillName
	{
		get
		{
			return skillName;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	public string SkillIconName
	{
		get
		{
			return skillIconName;
		}
	}

	public string SkillTypeName
	{
		get
		{
			return skillTypeName;
		}
	}

	public int Level
	{
		get
		{
			// level is stored zero-based and reported one-based, so a stored 0 reads as 1.
			return level + 1;
		}
	}

	public int Cost
	{
		get
		{
			return cost;
		}
	}

	public Color FadeOutColor
	{
		get
		{
			return fadeOutColor;
		}
	}

	public bool IsFinish
	{
		get
		{
			return isFinish;
		}
		set
		{
			isFinish = value;
		}
	}

	public CharController MyChar
	{
		get
		{
			return myChar;
		}
	}

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
		}
	}

	public bool IsOrdered
	{
		get
		{
			return isOrdered;
		}
		set
		{
			isOrdered = value;
		}
	}

	public bool IsUsed
	{
		get
		{
			return isUsed;
		}
		set
		{
			isUsed = value;
		}
	}

	public bool IsDisabled
	{
		get
		{
			return isDisabled;
		}
		set
		{
			isDisabled = value;
		}
	}

	public bool IsCurrent
	{
		set
		{
			isCurrent = value;
		}
	}

	public virtual bool IsSeal
	{
		get
		{
			bool result = false;
			// With no character the skill is never sealed; otherwise any one of the listed states
			// seals it.
			if (myChar != null)
			{
				if (myChar.SealAction)
				{
					result = true;
				}
				else if (myChar.IsCharmed)
				{
					result = true;
				}
				else if (myChar.IsStun)
				{
					result = true;
				}
				else if (myChar.IsFreeze)
				{
					result = true;
				}
				else if (myChar.IsPetro)
				{
					result = true;
				}
			}
			return result;
		}
	}

	public UnitBase TargetUnit
	{
		get
		{
			return targetUnit;
		}
		set
		{
			targetUnit = value;
		}
	}

	public int RandomSeed
	{
		get
		{
			return randomSeed;
		}
		set
		{
			randomSeed = value;
		}
	}

	public float CostScale
	{
		get
		{
			return costScale;
		}
		set
		{
			costScale = value;
		}
	}

	public int UseCount
	{
		get
		{
			return useCount;
		}
	}

	protected virtual CameraManager.SHAKE_TYPE QuakeType
	{
		get
		{
			return CameraManager.SHAKE_TYPE.DAMP;
		}
	}

	public bool IsAvailable
	{
		get
		{
			if (myChar != null)
			{
				return myChar.IsAvailable();
			}
			// A skill with no character defers to its formation, which must then be set.
			return belongFormation.IsAvailable();
		}
	}

	public int MatchingIndexMulti
	{
		get
		{
			if (myChar != null)
			{
				return myChar.MatchingIndexMulti;
			}
			// -1 when the skill has no character.
			return -1;
		}
	}

	public int CharId
	{
		get
		{
			return charId;
		}
		set
		{
			charId = value;
		}
	}

	public string CharName
	{
		get
		{
			return charName;
		}
		set
		{
			charName = value;
		}
	}

	public TeamController.TEAM_TYPE TeamType
	{
		get
		{
			return belongFormation.BelongTeam.TeamType;
		}
	}

	public bool IsActive
	{
		get
		{
			return skillState != SKILL_STATE.STAY;
		}
	}

	public SkillBase()
	{
		authName = string.Empty;
		fadeOutColor = Color.white;
		ingameTime = 0f;
		skillIconName = "skillicon_sp";
		skillTypeName = string.Empty;
	}

	public SkillBase(SkillParamBase inParam)
	{
		authName = inParam.authName;
		fadeOutColor = inParam.fadeOutColor;
		ingameTime = inParam.ingameTime;
		skillIconName = "skillicon_sp";
		skillTypeName = string.Empty;
	}

	/// <summary>
	/// Resets state, level, flags, timers, use count and the auto-start condition, leaving the
	/// manager references as they were.
	/// </summary>
	public void Initialize()
	{
		skillState = SKILL_STATE.STAY;
		ingameCount = 0f;
		effectCount = 0f;
		quakeCount = 0f;
		level = 0;
		isSelected = false;
		isOrdered = false;
		isUsed = false;
		isDisabled = false;
		isFinish = false;
		targetUnit = null;
		randomSeed = 0;
		costScale = 1f;
		useCount = 0;
		autoCond = START_COND.ALWAYS;
		autoCndParam = 0f;
	}

	public void Initialize(CharController inChar, CharBaseData.SoulArtsData inData, int inLevel, bool inSelected, FormationController inBelongFormation, GameManager inGameManager, SkillManager inSkillManager, TimeStopManager inTimeStopManager, CharBattleGUIManager inCharBattleGUIManager, CharManager inCharManager, CameraManager inCameraManager, StageManager inStageManager, START_COND inAutoCond, float inAutoCndParam)
	{
		// Runs the reset first so the values below override its defaults.
		Initialize();
		myChar = inChar;
		belongFormation = inBelongFormation;
		if (inChar != null)
		{
			charId = inChar.Id;
			charName = inChar.CharName;
		}
		else
		{
			charId = CharBaseData.CHAR_ID_INVALID;
			charName = string.Empty;
		}
		// Negative levels clamp to 0.
		level = Mathf.Max(0, inLevel);
		isSelected = inSelected;
		gameManager = inGameManager;
		skillManager = inSkillManager;
		timeStopManager = inTimeStopManager;
		charBattleGUIManager = inCharBattleGUIManager;
		charManager = inCharManager;
		cameraManager = inCameraManager;
		stageManager = inStageManager;
		autoCond = inAutoCond;
		autoCndParam = inAutoCndParam;
		if (inData != null)
		{
			skillName = inData.actionName;
			text = inData.actionText;
			cost = inData.cost;
		}
		else
		{
			skillName = "なし";
			text = "なし";
			cost = 0;
		}
		// SubInitialize runs after the managers are set, and the bundle load after it uses the
		// subclass's CheckPlayAuth if overridden.
		SubInitialize();
		if (CheckPlayAuth())
		{
			AssetUtil.LoadAssetBundle("CharBattle/Auth/" + authName, SceneManager.GetInstance().Scene.GetType(), 0);
		}
	}

	protected abstract void SubInitialize();

	public virtual void ReqLoadAsset(int inPriority)
	{
		if (CheckPlayAuth())
		{
			AuthManager.AuthLoadReq(authName, inPriority);
		}
	}

	public virtual void FinishLoadAsset()
	{
	}

	public void ProjectUpdate()
	{
		switch (skillState)
		{
		// Runs for one update only: it marks the skill used, counts the use, pays the cost, starts
		// the cut-in and prepares auth, then moves to CUTIN. The time scale switched off here is
		// switched back on when INGAME begins.
		case SKILL_STATE.START:
			isOrdered = false;
			isUsed = true;
			isFinish = false;
			useCount++;
			ConsumeCost();
			if (myChar != null)
			{
				myChar.BelongFormation.SetCurrentChar(myChar);
				myChar.SetBattleOptionEffect(false);
			}
			StartCutIn();
			gameManager.IsTimeScale = false;
			PrepareAuth();
			skillState = SKILL_STATE.CUTIN;
			break;
		case SKILL_STATE.CUTIN:
			// Waits for the cut-in intro, then either plays auth and enters AUTHOR or, when
			// PlayAuth returns false, goes straight to INGAME.
			if (!IsPlayingCutInIntro())
			{
				if (PlayAuth())
				{
					stageManager.EnableStageLight(false);
					skillState = SKILL_STATE.AUTHOR;
					break;
				}
				// Both routes into INGAME push the stage light once, and UpdateIngame pops it once
				// at the end.
				stageManager.PushStageLight(false);
				gameManager.IsTimeScale = true;
				PlayIngame();
				skillState = SKILL_STATE.INGAME;
			}
			break;
		case SKILL_STATE.AUTHOR:
			if (AuthManager.IsFinished() || IsSkippedCutIn())
			{
				FinishAuth();
				stageManager.PushStageLight(false);
				gameManager.IsTimeScale = true;
				PlayIngame();
				skillState = SKILL_STATE.INGAME;
			}
			break;
		case SKILL_STATE.INGAME:
			UpdateIngame();
			break;
		case SKILL_STATE.STAY:
			break;
		}
	}

	private void PlayIngame()
	{
		StopCutIn();
		// Starts the INGAME countdown from ingameTime.
		ingameCount = ingameTime;
		PlayMotion();
	}

	protected virtual void UpdateIngame()
	{
		// With the reset value 0 the effect plays on the first INGAME update; a positive value set
		// beforehand delays it until DoCount brings it to 0.
		if (effectCount == 0f)
		{
			PlayEffect();
			effectCount = -1f;
		}
		if (quakeCount == 0f)
		{
			// The shake lasts for the remaining ingame time.
			cameraManager.ReqShake(ingameCount, QuakeType, new Vector2(0.25f, 0.15f), 0f);
			quakeCount = -1f;
		}
		// Example: with ingameTime 1.5, DoCount calls totalling 1.5 s bring ingameCount to 0, and
		// the next update fires BulletShot, releases the game stop and sets IsFinish.
		if (ingameCount <= 0f)
		{
			stageManager.PopStageLight();
			BulletShot();
			timeStopManager.SetGameStop(false);
			if (myChar != null)
			{
				myChar.SetBattleOptionEffect(true);
			}
			isFinish = true;
			skillState = SKILL_STATE.STAY;
		}
	}

	public void DoCount(float deltaTime)
	{
		// Clamped at 0 so the <= 0 test in UpdateIngame is reached; the -1 markers are left alone
		// because only positive counts are decremented.
		ingameCount = Mathf.Max(0f, ingameCount - deltaTime);
		if (effectCount > 0f)
		{
			effectCount = Mathf.Max(0f, effectCount - deltaTime);
		}
		if (quakeCount > 0f)
		{
			quakeCount = Mathf.Max(0f, quakeCount - deltaTime);
		}
	}

	public void StartSkill()
	{
		// Starts only from STAY (enum value 0), so a call while the skill is running does nothing.
		if (skillState != 0)
		{
			return;
		}
		timeStopManager.SetGameStop(true);
		skillState = SKILL_STATE.START;
	}

	/// <summary>
	/// Returns to STAY and releases the game stop from any state.
	/// </summary>
	public void StopSkill()
	{
		skillState = SKILL_STATE.STAY;
		timeStopManager.SetGameStop(false);
		ingameCount = 0f;
	}

	public bool CanSkill(bool isMatching = false)
	{
		bool result = false;
		// Requires a PLAYING game, a formation in BATTLE, a selected, unused, unsealed and enabled
		// skill, and an available character if there is one; isMatching waives only the cost
		// check.
		if (gameManager.GameState != GameManager.GAME_STATUS.PLAYING || belongFormation.FormState != FormationController.FORMATION_STATE.BATTLE || !isSelected || isUsed || IsSeal || isDisabled || (myChar != null && !myChar.IsAvailable()) || (!IsEnoughCost() && !isMatching))
		{
			return result;
		}
		return true;
	}

	protected virtual void PrepareAuth()
	{
		if (CheckPlayAuth())
		{
			AuthCharaData[] list = new AuthCharaData[1]
			{
				new AuthCharaData(myChar.MainModelName, 1, "A")
			};
			list[0].SetCharaObj(myChar.DuplicateCharModel());
			AuthData authData = new AuthData(authName, list);
			AuthManager.AuthInitialize(authData, Vector3.zero);
		}
	}

	protected virtual bool PlayAuth()
	{
		if (!CheckPlayAuth())
		{
			return false;
		}
		cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.OFF, 0f);
		myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 2);
		myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 3);
		myChar.InstantiateOptionEffect(AuthManager.GetAuthData().CharaList[0].Obj, 4);
		AuthManager.Play();
		return true;
	}

	protected virtual void FinishAuth()
	{
		AuthManager.AuthDestroy(true);
		// PvP and last-boss battles go back to the normal camera, and other battles to the
		// soul-arts camera.
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP || gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS)
		{
			cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.PLAYING, 0f);
		}
		else
		{
			cameraManager.RequestCamera(CameraManager.CAMERA_TYPE.SOULARTS, 0f);
		}
	}

	protected virtual bool CheckPlayAuth()
	{
		// The scene's skip setting turns off every auth sequence that uses this base check.
		if (SceneCharBattle.SceneParam.skipSoulArtsAuth)
		{
			return false;
		}
		if (string.IsNullOrEmpty(authName))
		{
			return false;
		}
		// Auth needs myChar because PrepareAuth and PlayAuth use its model.
		if (myChar == null)
		{
			return false;
		}
		return true;
	}

	protected virtual void PlayMotion()
	{
	}

	protected virtual void PlayEffect()
	{
	}

	protected virtual void BulletShot()
	{
	}

	public virtual bool CheckAISkill()
	{
		return false;
	}

	protected virtual void StartCutIn()
	{
	}

	protected virtual bool IsPlayingCutInIntro()
	{
		return false;
	}

	protected virtual bool IsSkippedCutIn()
	{
		// Because this defaults to true, AUTHOR ends on the next update unless a subclass
		// overrides it.
		return true;
	}

	protected virtual void StopCutIn()
	{
	}

	public virtual bool IsEnoughCost()
	{
		// Because this defaults to false, CanSkill rejects a subclass that does not override it
		// unless isMatching is set.
		return false;
	}

	protected virtual void ConsumeCost()
	{
	}

	/// <summary>
	/// The Check*Auth hooks default to false and are overridden by BossAuthArtsSkill.
	/// </summary>
	public virtual bool CheckAppearAuth(bool play = true)
	{
		return false;
	}

	public virtual bool CheckEscapeAuth(bool play = true)
	{
		return false;
	}

	public virtual bool CheckDefeatAuth(bool play = true)
	{
		return false;
	}
}
