/*
 * Groups the characters and units one side fields in a wave, moves them as a block toward an enemy
 * formation, and switches to battle once it is close enough. It also owns the shared skill gauge
 * ("action energy"), the resurrection stack and the reserve queue. Initialize must run first
 * because it creates every list and counter; AddChar/AddUnit then fill the lists, and Revive
 * places and spawns the characters. Each frame, ProjectUpdate picks the current character, checks
 * state, moves, updates middle/tail positions and runs queued auto actions. DoCount applies gauge
 * regeneration and delayed gauge changes, and ProjectLateUpdate counts deaths and handles revives
 * and reserve swaps.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationController : ProjectBehaviour
{
	public const int CHARMAX_SINGLE				= 5;	//シングルプレイ時のキャラ最大数
	public const int CHARMAX_SINGLE_RESERVE		= 1;	//シングルプレイ時のキャラ最大数(予備)
	public const int CHARMAX_SINGLE_TOTAL		= 6;	//シングルプレイ時のキャラ最大数(+予備)
	public const int CHARMAX_MULTI				= 6;	//マルチプレイ時のキャラ最大数
	public const int ACTION_DEF_STOCK			= 5;	//スキルの初期ストック数
	public const int ACTION_MAX_STOCK			= 12;	//スキルの最大ストック数

	public enum	FORMATION_STATE {
		MOVE = 0,
		BATTLE,
	}
	
	private int						id;						//ID
	private int						index;					//配列インデックス
	private int						teamIndex;				//味方:0,敵:1

	// 陣形ごとに使用するBGM
	private string bgmDataName;

	// 陣形演出を再生できるならばセット
	private string bossAuthName;

	private FormationController.FORMATION_STATE 		formState;				//戦闘状態

	private Vector3					direction;				//向き	
	private Vector3					charMiddlePos		= Vector3.zero;			//キャラの中央に位置する座標
	private Vector3					tailPos				= Vector3.zero;			//キャラの最後尾に位置する座標

	private List<CharController>	charList;				//キャラクターリスト
	private List<UnitBase>			unitList;				//攻撃できるユニットリスト

	private List<Vector3>			charPositionList;		//キャラクターの位置リスト
	private List<Vector3>			charPositionListOrg;	//キャラクターの位置リスト初期値
	private List<AppearCondition>	appearConditionList;	//キャラの登場状態リスト

	private CharController			currentChar;			//現在操作可能なキャラ
	private FormationController		targetForm;				//戦闘対象陣形
	
	private	TeamController			belongTeam;				//所属チーム
	private GameManager				gameManager;
	private CharBattleGUIManager	guiManager;
	private CameraManager			cameraManager;
	private	SkillManager			skillManager;
	private CharManager				charManager;

	private	List<CharController>	skillUserList;					//使用したスキルの主格キャラクターリスト
	private	Dictionary<CharController.POSITION, int>	aliveCharCount;	//ポジションごとの生存キャラ数
	private	int						deathCharNum;			//倒れているキャラ数
	private int						killEnemyCount;			//キル数

	private ScrInt					actionStartStock;		//アクション力(初期値
	private ScrInt					actionMaxStock;			//アクション力(最大)
	private ScrFloat				nowActionMaxEnergy;		//アクション力(最大)
	private ScrFloat				nowActionEnergy;		//アクション力(現在)
	private	ScrFloat				nowActionEnergyRegeneration;		//アクション力(現在)回復量
	private	ScrFloat				incActionEnergy;		//アクション力増加量
	private	ScrFloat				incActionEnergyTotal;	//アクション力増加量(全体)

	private Queue<AddEnergy>		addEnergyQueue;			//アクション力増減予約キュー

	private Stack<ResurrectInfo>	resurrectionInfo;		//起き上がるキャラとHP
	private	Queue<CharController>	reserverCharList;		//予備要員キャラ

	private	float					targetMarkerRange;		//キャラ動作の停止する長さ
	private	float					posOfstZEnemy;			//Z座標のオフセット

	private	float					moveSpeedForBattle;		//進軍スピード
	private	float					moveSpeedForMove;		//進行スピード

	private	bool					isBattleMove;			//進軍中フラグ

	private	Vector3					actionTargetPos;		//アクションターゲット座標
	private	List<CharController>	actionUserList;			//アクション使用リスト

	private SkillBase				pvpMediumSoulArts;			// 侵攻戦の中間者SoulArts
	private	List<PvpMediumData.PvpAbility>	pvpMediumAbilityList;	// 侵攻戦の中間者アビリティ
	private PvpAutoSoulArtsCond		pvpSoulArtsCond;			// 侵攻戦の秘奥義のオートコンディション情報

	// 中間者ボイスのcueSheet名
	private	string					pvpMediumSheetName;

	public int Id
	{
		get { return id; }
	}
	public int UnitId
	{
		// Puts the formation id in the upper 16 bits so that AddUnit can OR a per-unit counter
		// into the low bits. For example, id 3 gives 196608, and its first unit gets 196609.
		get { return id << 16; }
	}
	public int Index
	{
		get { return index; }
	}
	public int TeamIndex
	{
		get { return teamIndex; }
	}
	public FormationController.FORMATION_STATE FormState
	{
		get { return formState; }
	}
	public Vector3 Direction
	{
		get { return direction; }
	}
	public Vector3 CharMiddlePos
	{
		get { return charMiddlePos; }
	}
	public Vector3 TailPos
	{
		get { return tailPos; }
	}
	public TeamController BelongTeam
	{
		get { return belongTeam; }
	}
	public TeamController.TEAM_TYPE TeamType
	{
		get { return belongTeam.TeamType; }
	}
	public List<CharController> SkillUserList
	{
		get { return skillUserList; }
	}
	public Dictionary<CharController.POSITION, int> AliveCharCount
	{
		get { return aliveCharCount; }
	}
	public int DeathCharNum
	{
		get { return deathCharNum; }
	}
	public int KillEnemyCount
	{
		get { return killEnemyCount; }
		set { killEnemyCount = value; }
	}
	public int ActionMaxStock
	{
		get { return actionMaxStock.Val; }
	}
	public int NowActionStock
	{
		// Whole stocks only: an energy of 2.7 reads as 2.
		get { return Mathf.FloorToInt(nowActionEnergy.Val); }
	}
	public float NowActionEnergy
	{
		get { return nowActionEnergy.Val; }
	}
	public int IncActionEnergy
	{
		get
		{
			// Reading this property consumes it. The accumulated gain is rounded, returned and
			// reset to zero, so the second of two reads in the same frame returns 0.
			int inc = Mathf.RoundToInt(incActionEnergy.Val);
			incActionEnergy.Val = 0f;
			return inc;
		}
	}
	public int IncActionEnergyTotal
	{
		get
		{
			// Consumes the total the same way, but DoCount adds the raw positive diff here, not
			// the clamped gain. So a +1 applied at full gauge still counts 1 here and 0 in
			// IncActionEnergy.
			int inc = Mathf.RoundToInt(incActionEnergyTotal.Val);
			incActionEnergyTotal.Val = 0f;
			return inc;
		}
	}
	public List<CharController>	CharList
	{
		get { return charList; }
	}
	public List<UnitBase>	UnitList
	{
		get { return unitList; }
	}
	public CharController CurrentChar
	{
		get { return currentChar; }
	}
	public Stack<ResurrectInfo> ResurrectionInfo
	{
		get { return resurrectionInfo; }
	}
	public Vector3 ActionTargetPos
	{
		get { return actionTargetPos; }
	}
	public FormationController TargetForm
	{
		get { return targetForm; }
	}
	public float TargetMarkerRange
	{
		get { return targetMarkerRange; }
	}
	public float MoveSpeedForBattle
	{
		get { return moveSpeedForBattle; }
	}

	public float MoveSpeedForMove
	{
		get { return moveSpeedForMove; }
	}
	public bool IsBattleMove
	{
		get { return isBattleMove; }
	}

	public string BgmDataName
	{
		get
		{
			// A null or empty per-formation BGM falls back to the game manager's default battle
			// BGM.
			return string.IsNullOrEmpty(bgmDataName) ? gameManager.DefaultBattleBGM : bgmDataName;
		}
	}

	public string BossAuthName
	{
		get	{ return bossAuthName; }
	}

	public List<PvpMediumData.PvpAbility> PvpMediumAbilityList
	{
		get	{ return pvpMediumAbilityList; }
	}

	public PvpAutoSoulArtsCond PvpSoulArtsCond
	{
		get	{ return pvpSoulArtsCond; }
	}

	public int PvpMediumId
	{
		// Without a mediator skill (non-PVP, or no mediator data) this reports
		// CharBaseData.CHAR_ID_INVALID.
		get	{ return pvpMediumSoulArts != null ? pvpMediumSoulArts.CharId : CharBaseData.CHAR_ID_INVALID; }
	}
	public string PvpMediumSheetName
	{
		get	{ return pvpMediumSheetName; }
	}

	[System.Serializable]
	public class PvpAutoSoulArtsCond
	{
		public SkillBase.START_COND cond;
		public float param;
	}

	[System.Serializable]
	public struct AppearCondition
	{
		/// <summary>
		/// Bit i refers to charList index i of this formation; CheckAppearCondition reads it
		/// together with hpRate.
		/// </summary>
		public int	indexMask;
		public float hpRate;
	}

	/// <summary>
	/// Drives the MOVE/BATTLE state machine. Only the MOVE branch sets check, so after a target is
	/// destroyed the formation returns to MOVE in this call, and the next target is picked and
	/// approached on later calls.
	/// </summary>
	private void StateCheck()
	{
		bool check = false;
		switch(formState)
		{
		case FORMATION_STATE.MOVE:
			isBattleMove = false;
			check = true;
			break;

		case FORMATION_STATE.BATTLE:
			if (targetForm.IsDestruction(false))
			{
				targetForm = null;
				formState = FORMATION_STATE.MOVE;
				
				foreach(CharController wkChar in charList)
				{
					wkChar.BuffClear(false);
					wkChar.HideAllEffects();
					
					// クールダウン軽減
					if (this.TeamType == TeamController.TEAM_TYPE.FRIEND)
					{
						// A skill that is acting right now gets a cooldown reduction of 1.0;
						// otherwise the per-wave amount from the battle parameters is used.
						wkChar.ActionSkill.ReduceCoolDown(wkChar.ActionSkill.IsActionNow ? 1.0f : SceneCharBattle.BattleParam.reduceCoolTimeByWave);
					}
				}
			}
			break;
		}
		
		if (check)
		{
			if (targetForm == null)
			{
				//GUI側でタッチに遅延させるためnullになることを許容する
				foreach(FormationController formation in belongTeam.EnemyTeam.FormationList)
				{
					// Takes the first available enemy formation in the enemy team's list order. If
					// none is available, targetForm stays null and the method returns.
					if (!formation.IsAvailable()) continue;
					targetForm = formation;
					break;
				}
		
				if (targetForm == null)
				{
					return;
				}
			}
			
			// This is a full 3D distance, while formationMove compares only z differences against
			// the same range.
			if (Vector3.Distance(this.transform.position, targetForm.transform.position) < targetMarkerRange)
			{
				// The switch to battle is held back while the camera is in its start or interval
				// shot, or while the playing-in camera is blurring.
				if (cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.START ||
					cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.INTERVAL)
				{
					return;
				}
				
				if (cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.PLAYING_IN &&
					cameraManager.IsBlurNow)
				{
					return;
				}
				
				//戦闘状態移行時の処理
				formState = FORMATION_STATE.BATTLE;
				
				// The alive counts are rebuilt from scratch here, counting only characters whose
				// IsAvailable is true at the moment battle starts.
				aliveCharCount[CharController.POSITION.FRONT]		= 0;
				aliveCharCount[CharController.POSITION.MIDDLE]		= 0;
				aliveCharCount[CharController.POSITION.BACK]		= 0;

				// 相手の陣形がボスかどうかの情報の取得
				bool enemyFormationIsBoss = targetForm.IsBossFormation();

				foreach(CharController target in charList)
				{
					target.CheckAbilityOnWaveStart(enemyFormationIsBoss);

					// 戦闘開始時に登場するモーション
					if (belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
					{
						target.PlayEntryMotion = true;
					}

					if (target.IsAvailable())
					{
						aliveCharCount[target.Position]++;
					}
				}
				
				// スキルのゲージ初期増加
				if (belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
				{
					// Queued with zero delay, so the +1 lands on the next DoCount rather than
					// immediately.
					AddActionEnergy(1);
				}
			}
		}
	}
	
	/// <summary>
	/// A pending gauge change. DoCount counts delay down and applies num once the entry reaches the
	/// head of the queue with delay 0.
	/// </summary>
	private class AddEnergy
	{
		public int	num;
		public float delay;
	}
	
	//復活情報
	public class ResurrectInfo {
		/// <summary>
		/// Number of characters to revive; ProjectLateUpdate caps it at the number of dead or dying
		/// candidates.
		/// </summary>
		public	int				num;			//復活人数
		public	float			hpRate;			//復活HP割合
		public	CharController	fixedChar;		//復活対象指定キャラ
		public	CharController	excludeChar;	//復活対象から外すキャラ

		//キャラが指定されているか？
		public bool SpecifiedChar() {
			return (fixedChar != null || excludeChar != null);
		}
	}

	/// <summary>
	/// Returns true when the formation position may have changed this frame, which tells
	/// ProjectUpdate to recompute every character's GoalPos. It returns false when there is no
	/// target.
	/// </summary>
	private bool formationMove(float deltaTime)
	{
		if (targetForm == null)
		{
			return false;
		}
		
		if (formState == FORMATION_STATE.BATTLE &&
			this.TeamType == TeamController.TEAM_TYPE.FRIEND)
		{
			Vector3 goalPos = targetForm.transform.position;
			
			if (gameManager.GameType != GameManager.GAME_TYPE.PVP)
			{
				// Treats the POSITION values as bit flags, ORing the positions of all living
				// target units. The friendly formation then stops deeper in the enemy lines when
				// the front rows are empty.
				int posBit = 0;
				foreach(UnitBase unit in targetForm.UnitList)
				{
					if (unit.IsDead()) continue;
					posBit |= (int)unit.Position;
				}
				//FRONTがいない場合は奥で停止する
				if ((posBit & (int)CharController.POSITION.FRONT) == 0)
				{
					// Each empty row adds one offset. With no FRONT and no MIDDLE alive, the goal
					// z becomes target z + 2 × posOfstZEnemy.
					goalPos.z += posOfstZEnemy;
					if ((posBit & (int)CharController.POSITION.MIDDLE) == 0)
					{
						//MIDDLEまでもがいない場合は更に奥で停止する
						goalPos.z += posOfstZEnemy;
					}
				}
			}
			
			float difZ = (goalPos.z - this.transform.position.z);
			// Movement starts only when the gap exceeds targetMarkerRange and stops only once it
			// is within it, so small gaps never trigger an advance.
			if (!isBattleMove && Mathf.Abs(difZ) > targetMarkerRange)
			{
				isBattleMove = true;
			}
			if (isBattleMove)
			{
				if (Mathf.Abs(difZ) <= targetMarkerRange)
				{
					isBattleMove = false;
					return false;
				}
				// Jumps straight to goal z − range instead of stepping. On the next frame difZ
				// equals the range exactly, so isBattleMove clears, and the advance reports true
				// for a single frame.
				this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, goalPos.z - targetMarkerRange);
				return true;
			}
		}else
		if (formState == FORMATION_STATE.MOVE)
		{
			// In MOVE the formation closes the z gap by moveSpeedForMove × deltaTime per frame
			// toward the target. For example, speed 5 and deltaTime 0.02 move it 0.1.
			float difZ = (targetForm.transform.position.z - this.transform.position.z);
			
			if (Mathf.Abs(difZ) < targetMarkerRange)
			{
				return false;
			}

			// Non-PVP enemy formations never step here, yet still return true while out of range,
			// so their characters' goals are refreshed from the unmoved position.
			if (this.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
			{
				if (gameManager.DispAuthStageOnly ||
					gameManager.GameType == GameManager.GAME_TYPE.PVP ||
					(this.cameraManager.NowCameraType != CameraManager.CAMERA_TYPE.START &&
					this.cameraManager.NowCameraType != CameraManager.CAMERA_TYPE.INTERVAL)
					)
				{
					float dir = Mathf.Sign(difZ);
					
					Vector3 difMove = new Vector3(0, 0, moveSpeedForMove * deltaTime * dir);
					this.transform.position += difMove;
				}
			}
			return true;
		}
		
		return false;
	}

	public override void Initialize()
	{
	}
	
	/// <summary>
	/// Must run before any other method: it creates the lists, the gauge counters and the queues
	/// the rest of the class reads. It also registers the formation with its team, which lets
	/// StateCheck find it through the enemy team's list.
	/// </summary>
	public void Initialize(CharBattleFormationData inData,
						   int inIndex,
						   int inTeamIndex,
						   GameManager	 inGameManager,
						   TeamManager   inTeamManager,
						   CharBattleGUIManager inGuiManager,
						   CameraManager inCameraManager,
						   SkillManager  inSkillManager,
						   StageManager  inStageManager,
						   CharManager   inCharManager,
						   TimeStopManager  inTimeStopManager,
						   Vector3 inStartDirec)
	{
		gameManager		 = inGameManager;
		guiManager		 = inGuiManager;
		cameraManager	 = inCameraManager;
		skillManager	 = inSkillManager;
		charManager		 = inCharManager;
		
		actionStartStock = new ScrInt(0);
		actionMaxStock	 = new ScrInt(0);

		targetMarkerRange	= SceneCharBattle.BattleParam.targetMarkerRange;
		posOfstZEnemy		= SceneCharBattle.BattleParam.posOffsetEnemyZ;
		
		moveSpeedForBattle	= SceneCharBattle.BattleParam.moveSpeedBattle;
		moveSpeedForMove	= SceneCharBattle.BattleParam.moveSpeedInterval;

		id					= inData.id;
		index				= inIndex;
		teamIndex			= inTeamIndex;

		// BGMデータをセット
		bgmDataName			= inData.bgmDataName;

		// ボス出現演出データファイル名指定
		bossAuthName		= inData.bossAuthName;

		formState			= FormationController.FORMATION_STATE.MOVE;
		
		charPositionListOrg	= new List<Vector3>(inData.positionList);
		charPositionList	= new List<Vector3>(charPositionListOrg);
		appearConditionList	= new List<AppearCondition>(inData.appearCondition);
		
		belongTeam = inTeamManager.GetTeamById(inData.teamId);
		if (belongTeam != null)
		{
			belongTeam.AddFormation(this);
			if (belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
			{
				// The gauge max is base stock plus bonus, capped. For example, a bonus of 3 gives
				// min(5 + 3, 12) = 8. Start stock stays 0 unless one of the branches below
				// applies; enemy formations outside PVP keep both at 0.
				actionMaxStock.Val = Mathf.Min(ACTION_DEF_STOCK + inData.addSoulArtsGauge, ACTION_MAX_STOCK);
				if (gameManager.QuestData.chapterType == BsConstans.CHAPTER_TYPE.HERO_BIOGRAPHIES)
				{
					// 支援英雄イベントは初期値も最大値にする。
					actionStartStock.Val = actionMaxStock.Val = ACTION_MAX_STOCK;
				}
				else if (GameTypeExt.IsRaidType(gameManager.GameType))
				{//討伐戦は最大値をアクション力初期値に合わせる
					// In raid types, the start stock is the raid bonus capped at 12, and the max
					// is raised to match if it is lower. For example, max 6 with a raid bonus of 9
					// gives start 9 and max 9.
					actionStartStock.Val = Mathf.Min(actionStartStock.Val + gameManager.QuestData.raidAddSp, ACTION_MAX_STOCK);
					if (actionMaxStock.Val < actionStartStock.Val)
					{
						actionMaxStock.Val = actionStartStock.Val;
					}
				}
				else if (SceneCharBattle.SceneParam.isRestartBattle &&
					SceneCharBattle.SceneParam.isRestartWithContinue)
				{//コンティニューリスタートはアクション力を最大値にする
					actionStartStock.Val = actionMaxStock.Val;
				}
			}
		}
		
		charList	= new List<CharController>();
		unitList	= new List<UnitBase>();
		direction	= inStartDirec;
		
		// The position is reset to the origin first, so charMiddlePos is simply the mean of the
		// slot offsets. For example, offsets (0,0,0) and (2,0,0) give (1,0,0).
		this.transform.position	= Vector3.zero;

		targetForm	= null;
		
		//配置情報の作成
		Vector3 middlePos = Vector3.zero;
		int charNum = 0;
		foreach(Vector3 pos in charPositionList)
		{
			++charNum;
			middlePos += pos + this.transform.position;
		}
		
		if (charNum > 0)
		{
			charMiddlePos = middlePos/charNum;
		}
		tailPos = this.transform.position;
		
		skillUserList = new List<CharController>();
		aliveCharCount = new Dictionary<CharController.POSITION, int>();
		aliveCharCount[CharController.POSITION.FRONT]		= 0;
		aliveCharCount[CharController.POSITION.MIDDLE]		= 0;
		aliveCharCount[CharController.POSITION.BACK]		= 0;
		deathCharNum = 0;
		killEnemyCount = 0;

		// Built after the stock branches above, so the energy counters start from the final max
		// and start values.
		nowActionMaxEnergy = new ScrFloat(actionMaxStock.Val);
		nowActionEnergy    = new ScrFloat(actionStartStock.Val);
		nowActionEnergyRegeneration	= new ScrFloat(0);

		incActionEnergy			= new ScrFloat(0);
		incActionEnergyTotal	= new ScrFloat(0);
		
		addEnergyQueue			= new Queue<AddEnergy>();
		
		resurrectionInfo		= new Stack<ResurrectInfo>();
		reserverCharList		= new Queue<CharController>();

		actionUserList			= new List<CharController>();
		actionTargetPos			= Vector3.zero;
		isBattleMove			= false;

		pvpMediumSoulArts = null;
		pvpMediumAbilityList = null;
		pvpSoulArtsCond = null;
		pvpMediumSheetName = string.Empty;
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			if (null != inData.pvpMediumSoulArts)
			{
				string objName = inData.pvpMediumSoulArts.actionObjectName;
				// An empty action object name falls back to the "DummySkl" skill object.
				if (string.IsNullOrEmpty(objName)) objName = "DummySkl";
				GameObject sklObj = CharBattleUtil.GetSkill(objName);
                SkillParamBase sklParam = sklObj.GetComponent<SkillParamBase>();
                if (sklParam == null)
                {
                    Debug.LogError("侵攻戦・スキルコンポーネントが見つかりません(CharController.cs)");
                }
				pvpMediumSoulArts = sklParam.CreateSkill();
				// The mediator condition defaults to ALWAYS with param 0 and is replaced only when
				// medium condition data is present. The hero condition is stored separately in
				// pvpSoulArtsCond.
				SkillBase.START_COND cond = SkillBase.START_COND.ALWAYS;
				float param = 0.0f;
				if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
				{
					// 英雄Charの情報
					pvpSoulArtsCond = inData.pvpSoulArtsCondHero;
					// 仲介者Charの情報
					if (inData.pvpSoulArtsCondMedium != null)
					{
						cond = inData.pvpSoulArtsCondMedium.cond;
						param = inData.pvpSoulArtsCondMedium.param;
					}
				}

				pvpMediumSoulArts.Initialize(
					null, inData.pvpMediumSoulArts,
					inData.pvpMediumSoulArts.level - 1,
					(pvpMediumSoulArts is DummyArtsSkill) ? false : true,
					this, gameManager, skillManager, inTimeStopManager, inGuiManager,
					inCharManager, inCameraManager, inStageManager,
					cond, param
				);

				pvpMediumSoulArts.CharId = inData.pvpMediumSoulArts.id;
				pvpMediumSoulArts.CharName = inData.pvpMediumSoulArts.charName;

				pvpMediumSheetName = SoundManager.CharaIdToSheet(inData.pvpMediumSoulArts.id, CharController.CHAR_TYPE.HERO);

				// The skill object is only needed to create the skill instance from its component,
				// so it is destroyed once the instance is initialized.
				GameObject.Destroy(sklObj);
			}
			if (null != inData.pvpMediumAbilityList)
			{
				pvpMediumAbilityList = new List<PvpMediumData.PvpAbility>(inData.pvpMediumAbilityList);
			}

		}

	}
	
	/// <summary>
	/// Starts asset loads at the given priority for every unit, the boss direction if named, the
	/// mediator skill and its voice cue sheet. FinishLoad is the matching completion step, so units
	/// should already be added when this runs.
	/// </summary>
	public void ReqLoad(int inPriority)
	{
		foreach(UnitBase unit in unitList)
		{
			unit.ReqLoad(inPriority);
		}
		if (null!= bossAuthName && bossAuthName != string.Empty)
		{ // 演出指定があれば先読み
			AuthManager.AuthLoadReq(bossAuthName, inPriority, null);
		}

		if (pvpMediumSoulArts != null) {
			pvpMediumSoulArts.ReqLoadAsset(inPriority);
		}

		if (!string.IsNullOrEmpty(pvpMediumSheetName))
		{
			AssetUtil.LoadSound(pvpMediumSheetName, SceneManager.GetInstance().Scene.GetType(), inPriority);
		}
	}
	
	/// <summary>
	/// Completes what ReqLoad requested; the cue sheet loaded here is released again by Unload.
	/// </summary>
	public void FinishLoad()
	{
		foreach(UnitBase unit in unitList)
		{
			unit.FinishLoad();
		}

		if (pvpMediumSoulArts != null) {
			pvpMediumSoulArts.FinishLoadAsset();
		}

		if (!string.IsNullOrEmpty(pvpMediumSheetName))
		{
			SoundManager.LoadCueSheet(pvpMediumSheetName);
		}
	}
	
	public void Dest()
	{
		foreach(UnitBase unit in unitList)
		{
			unit.Dest();
		}
	}
	
	public void Unload()
	{
		foreach(UnitBase unit in unitList)
		{
			unit.Unload();
		}

		if (!string.IsNullOrEmpty(pvpMediumSheetName))
		{
			SoundManager.UnloadCueSheet(pvpMediumSheetName);
		}
	}
	
	/// <summary>
	/// Resets per-wave state and places every character at its slot. The gauge regeneration becomes
	/// 1/recoverTime per second, so a recover time of 20 gives 0.05; a value of zero or below
	/// disables it.
	/// </summary>
	public void Revive(float inAppearWait=0.0f)
	{
		resurrectionInfo.Clear();
		reserverCharList.Clear();
		charPositionList = new List<Vector3>(charPositionListOrg);
		
		nowActionEnergyRegeneration.Val = SceneCharBattle.BattleParam.soulArtsGaugeRecoverTime > 0 ? 1.0f / SceneCharBattle.BattleParam.soulArtsGaugeRecoverTime : 0;
		killEnemyCount = 0;	// 陣形交代時点ではキルリセット

		for( int i=0; i<charList.Count; ++i )
		{
			CharController charC = charList[i];
			// Reserves are queued before the appear check, so for friend/PVP sides
			// CheckAppearCondition sees them in the queue and they are not revived.
			if (charC.IsReserver)
			{
				reserverCharList.Enqueue(charC);
			}
			Vector3 pos = CalcCharPos(i);
			charC.transform.position = pos;
			charC.GoalPos = charC.BattleGoalPos = pos;
			if (CheckAppearCondition(i))
			{
				// The stagger applies only when a base wait is given. Players get +0.3 s per
				// index; enemies are spread over 2 s, so 4 enemies give index 3 an extra 1.5 s.
				float wait = inAppearWait;
				if (wait > 0)
				{
					if (this.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
					{//通常プレイヤーキャラは詰め気味
						wait += 0.3f*i;
					}else
					{
						wait += 2.0f/charList.Count*i;
					}
				}
				charC.Revive(1.0f,wait);
				charC.SetAbility();
			}
		}

		// Leader skills are applied after all revives so every character in the list is set up.
		SetLeaderSkill();
	}
	
	public void ProjectUpdate(float deltaTime)
	{
		// Hidden characters whose appear condition has become true are revived almost immediately
		// (1/1000 s wait). This is skipped while the whole formation is hidden.
		if (!IsHide())
		{
			for( int i=0; i<charList.Count; ++i )
			{
				if (charList[i].UnitStatus == UnitBase.UNIT_STATUS.HIDE &&
					CheckAppearCondition(i))
				{
					charList[i].Revive(1.0f,1.0f/1000.0f);
					charList[i].SetAbility();
					charList[i].SoulArts.CheckAppearAuth(true);
				}
			}
		}

		// A formation with no available character does no state, movement, position or action work
		// this frame.
		if (!IsAvailable())
		{
			return;
		}

		SetCurrentChar();
		StateCheck();
		
		if (formationMove(deltaTime))
		{
			for( int i=0; i<charList.Count; ++i )
			{
				charList[i].GoalPos = CalcCharPos(i);
			}
		}
		
		// CharMiddlePos
		Vector3 middlePos = Vector3.zero;
		int charNum = 0;
		foreach(CharController charC in charList)
		{
			if (!charC.IsAvailable())
			{
				continue;
			}
			++charNum;
			middlePos += charC.transform.position;
		}
		
		if (charNum > 0)
		{
			charMiddlePos = middlePos/charNum;
		}
		
		// TailPos
		bool checkEnd = true;
		// Tail is the available character farthest back along the facing z. With a positive
		// direction.z that is the smallest z; Mathf.Sign(0) is 1, so a zero direction.z behaves as
		// positive.
		foreach(CharController charC in charList)
		{
			if (!charC.IsAvailable())
			{
				continue;
			}
			if (checkEnd)
			{
				tailPos = charC.transform.position;
				checkEnd = false;
			}else 
			if (((charC.transform.position.z - tailPos.z) * Mathf.Sign(direction.z)) < 0)
			{
				tailPos = charC.transform.position;
			}
		}
		
		// With no available character, the tail falls back to the formation's own position.
		if (checkEnd)
		{
			tailPos = this.transform.position;
		}
		
		// SoulArts
		if (actionUserList.Count <= 0 && !skillManager.IsOrderSkill())
		{
			foreach(CharController charC in charList)
			{
				charC.IsRegistAction = false;
			}

			List<CharController> selectList = new List<CharController>();
			foreach(CharController charC in charList)
			{
				if (charC.IsRegistAction == true)
				{
					continue;
				}

				if (charC.IsAutoAction == false)
				{
					continue;
				}

				if (charC.IsAvailable() == false)
				{
					continue;
				}

				if (charC.CanAction() == false)
				{
					continue;
				}

				if (charC.SoulArts.IsOrdered == true)
				{
					continue;
				}

				selectList.Add(charC);
			}

			// Draws candidates in random order. Characters with no action skill, or a
			// DummyActionEntity, are dropped without being queued.
			while (selectList.Count>0)
			{
				int index = Random.Range(0, selectList.Count);
				CharController target = selectList[index];
				if (target.ActionSkill != null && !(target.ActionSkill is DummyActionEntity))
				{
					// Friendly non-PVP characters get a random AI delay of 0–2 s; enemies and PVP
					// act without delay.
					target.ActionSkill.AiWait = (this.TeamType == TeamController.TEAM_TYPE.FRIEND && gameManager.GameType != GameManager.GAME_TYPE.PVP) ? Random.Range(0.0f,2.0f) : 0.0f;
					actionUserList.Add(target);
					target.IsRegistAction = true;
				}
				selectList.RemoveAt(index);
			}
		}
		
		if(actionUserList.Count>0)
		{
			// Actions wait during a battle advance. On friend/PVP sides they also wait while any
			// character's action skill is running, so those actions never overlap.
			bool isNow = true;
			if (isBattleMove)
			{
				isNow = false;
			}else
			if (this.TeamType == TeamController.TEAM_TYPE.FRIEND ||  gameManager.GameType == GameManager.GAME_TYPE.PVP)
			{
				foreach(CharController charC in charList)
				{
					if (charC.ActionSkill != null && charC.ActionSkill.IsActionNow)
					{
						isNow = false;
						break;
					}
				}
			}
			
			if (isNow)
			{
				//ActionSkillの整理
				if (this.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
				{
					// The friend/PVP side serves only the head of the queue. If the head cannot
					// act at all, the whole queue is dropped and rebuilt on a later frame.
					if (actionUserList[0].ActionSkill.CanAction(false))
					{
						if (actionUserList[0].ActionSkill.CheckAIAction())
						{
							actionUserList[0].StartAction(true);
							actionUserList[0].IsRegistAction = false;
							actionUserList.RemoveAt(0);
						}
					}else
					{
						actionUserList.Clear();
					}
				}else
				{
					// The enemy side scans in order, starting the first entry that can act or
					// dropping the first unavailable entry. At most one entry leaves the queue per
					// frame because of the break.
					for( int i=0; i<actionUserList.Count; ++i )
					{
						if (actionUserList[i].ActionSkill.CanAction(false) && actionUserList[i].ActionSkill.CheckAIAction())
						{
							actionUserList[i].StartAction(false);
							actionUserList[i].IsRegistAction = false;
							actionUserList.RemoveAt(i);
							break;
						}else
						if (!actionUserList[i].IsAvailable())
						{
							actionUserList[i].IsRegistAction = false;
							actionUserList.RemoveAt(i);
							break;
						}
					}
				}
			}
		}
		
		// 侵攻戦の中間者AI
		if (pvpMediumSoulArts != null)
		{
			if (pvpMediumSoulArts.CheckAISkill())
			{
				// A fresh random seed is drawn each time the mediator AI decides to fire, and it
				// is passed along with the order.
				int seed = (new System.Random()).Next();
				skillManager.OrderSkill(pvpMediumSoulArts, null, seed, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Counts dead or dying characters that can still be revived, then serves at most one
	/// resurrection or reserve swap per call.
	/// </summary>
	public void ProjectLateUpdate()
	{
		deathCharNum = 0;
		foreach(CharController wkChar in charList)
		{
			if (wkChar.IsDead() || wkChar.IsForDeath())
			{
				if (wkChar.DisableRevive == false)
				{
					deathCharNum++;
				}
			}
		}

		//起きる行動
		if (resurrectionInfo.Count > 0 || reserverCharList.Count > 0)
		{
			List<CharController> targetCharList = new List<CharController>();
			
			foreach(CharController charC in charList)
			{
				if (resurrectionInfo.Count > 0)
				{
					// Only the top of the stack filters candidates. fixedChar takes priority over
					// excludeChar, and with no stack entry every dead or dying character is a
					// candidate.
					ResurrectInfo peekInfo = resurrectionInfo.Peek();
					if (peekInfo.fixedChar != null)
					{//起き上がるキャラ指定がある
						if (charC != peekInfo.fixedChar)
						{
							continue;
						}
					}else 
					if (peekInfo.excludeChar != null)
					{//起き上がるキャラから除外するキャラの指定がある
						if (charC == peekInfo.excludeChar)
						{
							continue;
						}
					}
				}
					
				if (charC.DisableRevive)
				{
					continue;
				}

				if (charC.IsForDeath() || charC.IsDead())
				{
					targetCharList.Add(charC);
				}
			}
			
			if (targetCharList.Count <= 0)
			{
				//起き上がれないならキューから外す
				if (resurrectionInfo.Count > 0 && resurrectionInfo.Peek().SpecifiedChar())
				{
					resurrectionInfo.Pop();
				}
				return;
			}
		
			List<CharController> compCharList = new List<CharController>();
			
			//復活スタックからHPと人数を取得
			ResurrectInfo info = resurrectionInfo.Count > 0 ? resurrectionInfo.Pop() : null;
			System.Random rand = new System.Random();
			int resurrecNum = info!=null ? info.num : 1;
			
			//復活人数分選択
			resurrecNum = Mathf.Min(resurrecNum, targetCharList.Count);
			while(targetCharList.Count > 0)
			{
				int index = rand.Next(targetCharList.Count);
				compCharList.Add(targetCharList[index]);
				targetCharList.RemoveAt(index);
				if (--resurrecNum <= 0)
				{
					break;
				}
			}

			//復活
			if (compCharList.Count > 0)
			{
				if (info != null)
				{
					foreach(CharController charC in compCharList)
					{
						float hpRate = info.hpRate;
						// An hpRate of zero or below revives nobody, but the entry has already
						// been popped.
						if (hpRate > 0)
						{
							MultiDataManager multiMg = gameManager.GetMultiDataManager;
							if (multiMg != null)
							{
								// In multiplayer only the master sends the revive order; other
								// clients do nothing here. Without a multi data manager the revive
								// happens locally.
								if (multiMg.IsMaster)
								{
									// マルチキャラの場合サーバーに送る
									multiMg.ReqSendUnitReviveOrder(charC.UnitId, hpRate);
								}
							}else
							{
								charC.Revive(hpRate);
							}
						}
					}
				} else
				//予備要員と交代
				if (reserverCharList.Count > 0 && gameManager.CheckEnableReserver())
				{
					CharController swapChar = compCharList[0];
					if (SwapReserverInternal(swapChar))
					{
						if (this.TeamType == TeamController.TEAM_TYPE.FRIEND && gameManager.GameType != GameManager.GAME_TYPE.MULTI_COOP)
						{
							this.guiManager.SetActiveReserverButton(false);
						}
						swapChar.DisableRevive = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the next reserve into the lane of inSwapChar by copying that slot's x into the
	/// reserve's own slot, then places the reserve there at once. The reserve is dequeued before
	/// the index check, so on a false return it is no longer in the queue.
	/// </summary>
	private bool SwapReserverInternal(CharController inSwapChar)
	{
		CharController newChar = reserverCharList.Dequeue();

		int swapIndex = charList.IndexOf(newChar);
		int charIndex = charList.IndexOf(inSwapChar);
		if (swapIndex >= 0 && charIndex >= 0)
		{
			Vector3 pos = charPositionList[swapIndex];
			Vector3 charPos = charPositionList[charIndex];
			pos.x = charPos.x;
			charPositionList[swapIndex] = pos;
			
			pos = CalcCharPos(swapIndex);
			newChar.GoalPos = newChar.BattleGoalPos = pos;
			newChar.transform.position = pos;
			
			if(this.TeamType == TeamController.TEAM_TYPE.FRIEND && gameManager.GameType != GameManager.GAME_TYPE.MULTI_COOP)
			{
				this.guiManager.ChangeCharButton(newChar, inSwapChar);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Manual swap, allowed only in battle, with a reserve queued and reserves enabled, and only
	/// for an available character that is not acting. The swapped-out character is hidden and
	/// queued as the next reserve, so repeated swaps rotate through them.
	/// </summary>
	public void SwapReserver(CharController inSwapChar)
	{
		if (formState == FORMATION_STATE.MOVE)
		{
			return;
		}
		if (reserverCharList.Count <= 0)
		{
			return;
		}
		if (!gameManager.CheckEnableReserver())
		{
			return;
		}

		if (!inSwapChar.IsAvailable() || inSwapChar.IsAnyActionNow())
		{
			return;
		}
		if (SwapReserverInternal(inSwapChar))
		{
			inSwapChar.HideChar();
			inSwapChar.HideAllEffects();
			reserverCharList.Enqueue(inSwapChar);
		}
	}

	/// <summary>
	/// Passive regeneration runs only in battle and only on the last wave or against a boss
	/// formation, capped at the current max energy.
	/// </summary>
	public void DoCount(float deltaTime)
	{
		if (formState == FORMATION_STATE.BATTLE)
		{
			if (gameManager.IsLastWave || this.belongTeam.EnemyTeam.CurrentFormation.IsBossFormation())
			{//ラストウエーブ中かボス戦がある場合は回復する。
				nowActionEnergy.Val = Mathf.Min(nowActionMaxEnergy.Val, nowActionEnergy.Val + nowActionEnergyRegeneration.Val*deltaTime);
			}
		}

		//アクション力増減予約キューの処理
		foreach(AddEnergy it in addEnergyQueue)
		{
			it.delay = Mathf.Max(0,it.delay-deltaTime);
		}
		while(addEnergyQueue.Count > 0)
		{
			AddEnergy addE = addEnergyQueue.Peek();
			if (addE.delay > 0)
			{
				break;
			}
			float diff = addE.num;
			// Clamped to 0..max. At 4.5 of 5, a +1 sets the energy to 5, adds 0.5 to the per-read
			// gain and adds 1 to the total.
			float val = Mathf.Clamp(nowActionEnergy.Val+diff, 0, nowActionMaxEnergy.Val);
			if ((diff)>0)
			{
				incActionEnergy.Val += (val - nowActionEnergy.Val);
				incActionEnergyTotal.Val += diff;
			}
			nowActionEnergy.Val = val;
			addEnergyQueue.Dequeue();
		}
	}

	//所属キャラが死んだ
	public void CallBackBelongCharDeath(CharController inDeathChar) {
		//自陣のキャラでない場合はスルー
		if (!charList.Contains(inDeathChar)) {
			return;
		}
		// The dead character itself and unavailable allies are skipped, so only standing allies
		// check their on-ally-death abilities.
		foreach(CharController charC in charList) {
			if (charC == inDeathChar) {
				continue;
			}
			if (!charC.IsAvailable()) {
				continue;
			}
			//仲間が死んだ際に発動するアビリティチェック
			charC.CheckAbilityOnFriendDeath();
		}
	}

	//アクション力回復量変更
	public void MulActionEnergyRegeneration(float inRate) {
		// Rates compound across calls; Revive sets the regeneration back to the base value.
		nowActionEnergyRegeneration.Val *= inRate;
	}

	//キャラクターの登録
	public void AddChar(CharController inChar)
	{
		if (inChar == null)
		{
			return;
		}
		// Every character is also registered as a unit, so it receives a UnitId and the load and
		// unload calls.
		charList.Add(inChar);
		AddUnit(inChar);
	}
	
	//ユニットの登録
	public void AddUnit(UnitBase inUnit)
	{
		if (inUnit == null)
		{
			return;
		}
		unitList.Add(inUnit);
		// The low bits hold the 1-based registration count. For example, formation id 2 with its
		// third unit gives 131075. Counts above 0xFFFF would reach the id bits.
		unitList[unitList.Count-1].UnitId = this.UnitId | unitList.Count;
	}
	
	//キャラクター数の取得
	public int	GetCharNum()
	{
		int ret = 0;
		if (charList != null)
		{
			ret = charList.Count;
		}
		return ret;
	}

	//キャラクターの位置を取得する
	public Vector3 CalcCharPos(int inIndex)
	{
		Vector3 ret = this.transform.position;
		if (inIndex < charPositionList.Count)
		{
			Quaternion quat = Quaternion.identity;
			float angle = CharBattleUtil.Direction2Angle(Vector3.forward, direction);
			quat = CharBattleUtil.Euler(0.0f, angle, 0);
			ret += quat*charPositionList[inIndex];
		}
		return ret;
	}
	
	//キャラクターの引き込み向きの取得
	public float CalcPushSign(int inIndex)
	{
		float ret = 1.0f;
		if (inIndex > 0 && inIndex < charPositionList.Count)
		{
			float delta = charPositionList[inIndex].x - charPositionList[0].x;
			if (delta < 0)
			{
				ret = -1.0f;
			}
		}
		return ret;
	}
	
	//アクション力行使の可能判定
	public bool UseActionEnergy(float inNum)
	{
		bool ret = false;
		if (nowActionEnergy.Val >= inNum)
		{
			nowActionEnergy.Val -= inNum;
			ret = true;
		}
		return ret;
	}
	
	//陣形が存命しているかの判定
	public bool IsAvailable()
	{
		bool ret = false;
		foreach(CharController charC in charList)
		{
			if (charC.IsAvailable())
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	//陣形が倒れているかの判定
	public bool IsDead(bool isMulti=false)
	{
		bool ret = true;
		foreach(CharController charC in charList)
		{
			if (!charC.IsDead())
			{
				ret = false;
				break;
			}
			if (isMulti && charC.WaitForRevive)
			{
				ret = false;
				break;
			}
		}
		return ret;
	}
	
	//陣形が不可視であるかの判定
	public bool IsHide()
	{
		// True for an empty formation as well.
		bool ret = true;
		foreach(CharController charC in charList)
		{
			if (!charC.IsHide())
			{
				ret = false;
				break;
			}
		}
		return ret;
	}
	
	//陣形が消滅しているかの判定
	public bool IsDestruction(bool isMulti=false)
	{
		bool ret = true;
		foreach(CharController charC in charList)
		{
			if (!charC.IsDead() && !charC.IsForDeath())
			{
				ret = false;
				break;
			}
			if (isMulti && charC.WaitForRevive)
			{
				ret = false;
				break;
			}
		}
		return ret;
	}

	//現在操作中のキャラクターの取得
	public CharController GetCurrentChar()
	{
		CharController ret = null;
		foreach(CharController charC in charList)
		{
			// Dead characters are ignored even if they are still flagged as current, so
			// SetCurrentChar then picks a new one.
			if (charC.IsDead())
			{
				continue;
			}
			if (charC.IsCurrent)
			{
				ret = charC;
				break;
			}
		}
		return ret;
	}

	//現在リーダーのキャラクター取得
	public CharController GetLeader()
	{
		CharController ret = null;
		foreach(CharController charC in charList)
		{
			// マルチ協力の場合は選んだ座標のキャラを返す
			if (gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP && charC.MatchingPos != gameManager.QuestData.multiLeaderPos)
			{
				continue;
			}

			if (charC.IsLeader)
			{
				ret = charC;
				break;
			}
		}
		return ret;
	}

	//フレンドキャラクター取得
	public CharController GetFriend()
	{
		CharController ret = null;
		foreach(CharController charC in charList)
		{
			if (charC.IsFriend)
			{
				ret = charC;
				break;
			}
		}
		return ret;
	}
	
	//ボス陣形かの判定
	public bool IsBossFormation()
	{
		bool ret = false;
		foreach(CharController charC in charList)
		{
			if (CharTypeExt.IsBossType(charC.CharType))
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	//レアモンスター陣形かの判定
	public bool IsRareMonsterFormation()
	{
		bool ret = false;
		foreach(CharController charC in charList)
		{
			if (charC.CharType == CharController.CHAR_TYPE.R_MONSTER)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	//陣形中にボスがアクション中であるか
	public bool IsBossActionNow()
	{
		bool ret = false;
		foreach(CharController charC in charList)
		{
			if (ActionBaseExt.IsBossAction(charC.ActionSkill) && charC.ActionSkill.IsActionNow)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	//オートバトルセットアップ
	public void SetAutoBattle(bool sw)
	{
		foreach(CharController charC in charList)
		{
			if (charC.PlayerType == CharController.PLAYER_TYPE.PLAYER)
			{
				if (sw)
				{
					charC.IsAutoAction = true;
					charC.IsAutoSkill = SceneCharBattle.SceneParam.autoSoulArts;
				}else
				{
					charC.IsAutoAction = false;
					charC.IsAutoSkill = false;
					charC.IsRegistAction = false;
				}
			}
		}
		//オフ時は予約済みアクションをクリアする
		if( !sw ) {
			actionUserList.Clear();
		}
	}

	//現在操作キャラの決定
	public void SetCurrentChar()
	{
		// Picks the first non-dead character in list order only when no living character is
		// current.
		if (GetCurrentChar() == null)
		{
			CharController charC = null;
			foreach(CharController target in charList)
			{
				if (!target.IsDead())
				{
					charC = target;
					break;
				}
			}
			if (charC != null)
			{
				SetCurrentChar(charC);
			}
		}
	}
	
	//現在操作キャラの決定
	public void SetCurrentChar(CharController inChar)
	{
		// A dead character is refused and the previous current character stays; otherwise the
		// current flag is moved exclusively to inChar.
		if (inChar.IsDead())
		{
			return;
		}
		foreach(CharController charC in charList)
		{
			charC.IsCurrent = false;
		}
		
		currentChar = inChar;
		currentChar.IsCurrent = true;
	}
	
	
	//陣形のHP合計を得る
	public int AllCharHp()
	{
		int ret = 0;
		foreach(CharController charC in charList)
		{
			ret += charC.Hp;
		}
		return ret;
	}
	
	//陣形のMHP合計を得る
	public int AllCharMhp()
	{
		int ret = 0;
		foreach(CharController charC in charList)
		{
			ret += charC.Mhp;
		}
		return ret;
	}

	//アクション力増減予約登録
	public void AddActionEnergy(int inDiff, float inDelay = 0.0f)
	{
		//アクション力増減予約
		AddEnergy addE = new AddEnergy();
		addE.num = inDiff;
		addE.delay = Mathf.Max(0, inDelay);
		addEnergyQueue.Enqueue(addE);
		
		//途中登録アクセスの場合は直ぐに付与する
		if (inDelay < 0)
		{
			foreach(AddEnergy it in addEnergyQueue)
			{
				it.delay = 0;
			}
		}
	}
	
	//モーション設定
	public void SetCharMoiton(MotionManager.MOTION_TYPE inType)
	{
		foreach(CharController charC in charList)
		{
			if (charC.IsAvailable())
			{
				charC.SetMotion(inType, false);
			}
		}
	}

	//陣形のLeaderSkillセット
	public void SetLeaderSkill()
	{
		foreach(CharController charC in charList)
		{
			charC.SetLeaderSkill();
		}
	}

	//演出再生開始
	public bool PlayBossAuth()
	{
		return gameManager.PlayBossAuth(this);
	}

	public void FinishBossAuth()
	{
		gameManager.FinishAuth();
	}
	
	//キャラの出現条件計算
	private bool CheckAppearCondition(int inIndex)
	{
		// On friend/PVP sides, everyone except queued reserves appears. The HP masks apply only to
		// enemies outside PVP.
		if (this.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			if (reserverCharList.Contains(charList[inIndex]))
			{
				return false;
			}
			return true;
		}
		if (inIndex >= appearConditionList.Count)
		{
			return true;
		}

		if (appearConditionList[inIndex].indexMask == 0)
		{//チェックするキャラ設定がない場合は出っぱなしで可
			return true;
		}

		for(int i=0; i<charList.Count; ++i)
		{
			if (i==inIndex) 
			{//自分はチェック相手にしない
				continue;
			}
			
			// The character appears only when every masked ally is at or below hpRate. With mask
			// 0b011 and hpRate 0.5, index 2 appears once chars 0 and 1 are both at or below 50%.
			if ((appearConditionList[inIndex].indexMask & (1<<i)) != 0)
			{//指定したキャラの場合HP率チェック
				if (charList[i].HpRate > appearConditionList[inIndex].hpRate)
				{
					return false;
				}
			}
		}
		return true;
	}

	// 侵攻戦 攻撃倍率計算
	public float PvpAttackScaleCoeff(bool ignoreAliveNum)
	{
		float rate = 1.0f;
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			// Below the full cost, the stock scales attack from the zero-cost rate toward 1. With
			// a full cost of 4 and 1 stock, t = 0.25; a full cost of zero disables this part.
			if (this.NowActionStock < SceneCharBattle.BattleParam.pvpAttackScaleFullCost && SceneCharBattle.BattleParam.pvpAttackScaleFullCost > 0)
			{
				// SP比率計算
				float c = ((float)this.NowActionStock / (float)(SceneCharBattle.BattleParam.pvpAttackScaleFullCost));
				rate = Mathf.Lerp(SceneCharBattle.BattleParam.pvpAttackScaleByCostZero, 1.0f, c);
			}

			if (!ignoreAliveNum)
			{
				// 陣形生存数による比率計算
				if (charManager.AliveNum >= 2 && charManager.CharControllerList.Count > charManager.AliveNum)
				{
					float c = ((float)(charManager.AliveNum - 2) / (float)(charManager.CharControllerList.Count - 2));
					rate *= Mathf.Lerp(SceneCharBattle.BattleParam.pvpAttackScaleByLastChar, 1.0f, c);
				}
			}
		}
		return rate;
	}
}
