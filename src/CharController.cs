/*
 * Runs one battle character (hero, monster or boss) inside a formation. Initialize copies stats
 * from a CharBattleCharData, builds its actions, soul arts, leader skills, abilities, display
 * controller and parts, and registers it with its formation and team; ReqLoad and FinishLoad then
 * request and cache the assets. Each frame ProjectUpdate handles appearance, interrupts actions,
 * picks a target, moves and tries an auto attack; DoCount then advances timers, rebuilds the
 * status-effect summary from buffList in BuffCheck, and lets BuffCountDown tick damage over time
 * and expire buffs. Buffs arrive through AddBuff, AddBlow and CheckAbnormalStatus, and abilities
 * become buffs or stored coefficients at battle start, wave start, death, kills and part loss.
 * When a multi data manager exists, the Start methods only send a request if this unit's index is
 * the local one, and the matching Multi methods run the action with a given target and seed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharController : UnitBase
{
	/// <summary>
	/// Each colour is a single bit, so a set of colours fits in one int; BUFF_FORMATTR ORs the
	/// attributes of a whole formation together and checks a required set against it.
	/// </summary>
	public enum ATTRIBUTE
	{
		NONE = 0,
		RED = 1 << 0,
		GREEN = 1 << 1,
		BLUE = 1 << 2,
	};

	/// <summary>
	/// Each value is a single bit; PositionCoef casts an ability's time value straight to this enum
	/// and uses it as the key into the formation's AliveCharCount.
	/// </summary>
	public enum POSITION
	{
		NONE = 0,
		FRONT = 1 << 0,
		MIDDLE = 1 << 1,
		BACK = 1 << 2,
	};
	public const POSITION POSITION_MASKALL = POSITION.FRONT | POSITION.MIDDLE | POSITION.BACK;

	/// <summary>
	/// The values are ordered, so Initialize can test rarelity &gt;= RARELITY.SR when choosing the
	/// extended action skill data.
	/// </summary>
	public enum RARELITY
	{
		C = 0,
		UC,
		R,
		SR,
		SSR,
	};

	/// <summary>
	/// Unlike the other flag enums, UNKNOWN takes bit 0, so there is no zero member.
	/// </summary>
	public enum SEX
	{
		UNKNOWN = 1 << 0,
		MAN = 1 << 1,
		WOMAN = 1 << 2,
	};
	public const SEX SEX_MASKALL = SEX.UNKNOWN | SEX.MAN | SEX.WOMAN;

	/// <summary>
	/// A character can hold several role bits at once; IsLeader, IsFriend, IsReserver and IsPvpSA
	/// each test one bit with a mask.
	/// </summary>
	public enum ROLE
	{
		NONE = 0,
		LEADER = 1 << 0,
		FRIEND = 1 << 1,
		RESERVER = 1 << 2,
		PVPSA = 1 << 3,
	};

	/// <summary>
	/// In this class, hero and boss checks go through CharTypeExt.IsHeroType and IsBossType rather
	/// than comparing single values.
	/// </summary>
	public enum CHAR_TYPE
	{
		HERO = 0,
		MONSTER,
		BOSS,
		R_MONSTER,
		BOSS_IMMORTAL,
		HERO_VC,
		HERO_PR,
	};

	/// <summary>
	/// AI characters start with auto action and auto soul arts enabled, and MatchingIndexMulti
	/// reports the master's index for them.
	/// </summary>
	public enum PLAYER_TYPE
	{
		PLAYER = 0,
		AI,
		MATCHING,
	}

	public const ATTRIBUTE ATTR_MASKALL = ATTRIBUTE.RED | ATTRIBUTE.GREEN | ATTRIBUTE.BLUE;

	/// <summary>
	/// Weight threshold: AddBuff rejects stun, stone and freeze while Weight is 8 or more and the
	/// action skill is running.
	/// </summary>
	public readonly int ACTION_UNSTOPPABLE = 8;
	/// <summary>
	/// BuffCheck also uses this value as the blend factor between black and magenta when darkness
	/// and illusion are both active.
	/// </summary>
	public const float APPEAR_DELAY = 0.3f;

	private int id;											//!< キャラID
	private CHAR_TYPE charType;								//!< キャラの種類
	private PLAYER_TYPE playerType;							//!< プレイヤーの種類
	private POSITION position;								//!< キャラの配置（前衛、中衛、後衛）
	private RARELITY rarelity;								//!< キャラのレア度
	private SEX sex;										//!< キャラの性別
	private ATTRIBUTE attribute;							//!< キャラの属性（色）
	private ROLE role;										//!< キャラの役割（リーダー、助っ人）
	/// <summary>
	/// Slot number within the formation, set from the formation's character count at Initialize, so
	/// the first character added gets 0; CheckBattleGoal only looks at characters with a lower
	/// slot.
	/// </summary>
	private int formIndex;									//!< 陣形番号
	private bool isCurrent;									//!< カレントキャラ
	private string charName;								//!< キャラ名
	private UserCharaData userData;							//!< ユーザーデータ
	private int levelType;									//!< クエストテーブルのレベルタイプ番号
	/// <summary>
	/// Probability from 0 to 1 that this character's death adds mana to the opposing formations; a
	/// value of 1 or more always drops. Heroes keep the 0 set in Initialize.
	/// </summary>
	private ScrFloat dropGaugeRate;							//!< ソウルアーツゲージドロップ率
	/// <summary>
	/// Stays 1 unless the quest's raidSpecialEffectList has an entry whose charId equals this
	/// character's id.
	/// </summary>
	private ScrFloat raidCoef;								//!< 侵攻戦特殊効果係数
	private string sheetName;								//!< サウンドシート名
	private int matchingIndex;								//!< マルチ用プレイヤー番号
	private MediumData.MATCHING_CLASS matchingClass;		//!< マルチ戦闘での所属陣営
	private int matchingPos;								//!< マルチ戦闘での配置位置
	/// <summary>
	/// Seeded from the battle data, so one seed always reproduces the initial delay, the action
	/// seeds and the seeds sent with multiplayer requests.
	/// </summary>
	private System.Random rnd;
	/// <summary>
	/// CheckBattleGoal adds this to a neighbour's value to get the minimum spacing between two
	/// characters.
	/// </summary>
	private float charDistance;			//!< キャラ占有範囲
	/// <summary>
	/// Sign of the x shift applied when a character is too close to an earlier one; Initialize
	/// flips it when the formation faces negative z.
	/// </summary>
	private float pushSign;				//!< 前後にずれる符号

	private List<CharPartsController> partsList;

	private Vector3 goalPos;			//!< 目的位置
	private Vector3 battleGoalPos;		//!< 目的位置(戦闘ポジション)
	/// <summary>
	/// Positive: seconds left before a delayed appearance. -1: a revive that reappears at goalPos
	/// on the next live update. 0: nothing pending.
	/// </summary>
	private float appearWait;			//!< 登場待機カウンタ
	private bool playEntryMotion;		//!< 移動後にEntryモーションを再生する

	private float idleTime;				//!< アイドリングカウンタ
	/// <summary>
	/// Idle time before an accent motion, rerolled between 2 and 4 seconds after each accent.
	/// </summary>
	private float idleWait;				//!< アイドリングカウンタ

	/// <summary>
	/// Holds the action skill, the auto skills, the charmed action and any class skills, so
	/// per-frame updates, stops, asset loads and damage notices reach every one of them.
	/// </summary>
	private List<ActionBase> allActionList;						//!< 全アクションリスト
	private ActionBase actionSkill;								//!< アクションスキル
	private List<ActionBase> autoSkillList;						//!< オートスキルリスト
	/// <summary>
	/// Each entry is an index into autoSkillList; Initialize logs an error for any entry that is
	/// out of range.
	/// </summary>
	private List<int> rotationList;								//!< オートスキルローテーションの種類
	private ActionBase charmedAction;							//!< 魅了時のオートアタック用アクションスキル

	// マルチプレイ用
	private struct MediumSkill
	{
		public int id;
		public ActionBase classSkill;
		public string sheetName;
		public MEDIUM_VOICE_TYPE voice;
	}
	/// <summary>
	/// Filled only in MULTI_COOP games; sheetName stays null unless this character is
	/// player-controlled, and every loader and voice call checks for null.
	/// </summary>
	private List<MediumSkill> mediumSkillList;					//!< マルチ用クラススキルリスト
	private SkillBase soulArts;									//!< ソウルアーツ

	/// <summary>
	/// Built from the LeaderSkillParameter components on the soul arts object; SetLeaderSkill sends
	/// each entry through CheckAbnormalStatus of every team member.
	/// </summary>
	private List<AbnormalParameter> leaderSkillList;			//!< リーダースキルリスト
	private List<AbilitySkill> abilityList;						//!< アビリティリスト

	/// <summary>
	/// The auto action CharAutoAttack tries next; BuffCheck swaps in charmedAction while charmed,
	/// and ShiftNextAutoSkill moves it along rotationList.
	/// </summary>
	private ActionBase nextAutoSkill;							//!< ローテーションしない時の、次のオートスキル
	/// <summary>
	/// Starts at -1 so the first ShiftNextAutoSkill lands on rotation entry 0.
	/// </summary>
	private int rotationIndex;									//!< オートスキルのローテーションカウンタ

	/// <summary>
	/// Counts down only during battle in DoCount; auto attacks wait for 0, and an AUTOATK_AT_AVOID
	/// ability can reset it to 0 at once.
	/// </summary>
	private float delayTime;									//!< ウェイトタイム

	private UnitBase battleTarget;								//!< 攻撃目標
	private Vector3 actionTargetPos;							//!< アクション時の起点位置

	/// <summary>
	/// Cleared at the start of every ProjectUpdate, so it only holds an action set during the
	/// current frame.
	/// </summary>
	private ActionBase startedAction;							//!< 現在処理中または処理済みのアクション

	private bool reqActionEffect;								//!< アクション発動エフェクトの要求

	/// <summary>
	/// Plain flags read and written by callers through the DisableRevive and WaitForRevive
	/// properties; Revive clears both.
	/// </summary>
	private bool disableRevive;									//!< 蘇生技による復活を禁止する
	private bool waitForRevive;									//!< 蘇生技による復活待ち
	private bool alreadySetAbility;								//!< 戦闘開始時の補助系アビリティをセットしたかどうか
	private bool disableAbilityForDeath;						//!< 死亡時アビリティを禁止するかどうか
	/// <summary>
	/// Compared with an ability's time value in CheckAbilityOnUnitKill after being incremented;
	/// ResetOnContinue sets it back to 0.
	/// </summary>
	private int killEnemyCount;									//!< 撃破した敵の数（パーティ毎の個別カウントは他行の都合で変更できなかったので暫定的にアクター毎に持つ）
	/// <summary>
	/// Incremented by CheckAbilityOnFriendDeath, reset on this character's own death and on
	/// continue.
	/// </summary>
	private int deathFriendCount;								//!< 自分自身以外の死亡したフレンド数

#region Buff

	private BlowParameter bBlowParam;							//!< 吹き飛ばし能力値
	private AbnormalEffects abEffect;							//!< バッファ効果（合算値）
	/// <summary>
	/// Per-type resistance, indexed by (int)AbnormalStatus.TYPE and rebuilt from RESIST buffs in
	/// each BuffCheck; CheckAbnormalStatus subtracts it from the success rate, and types numbered
	/// 32 or above get none.
	/// </summary>
	private float[] resistRate = new float[32];
																//!< 各種バフ・デバフの種別ごとの耐性率補正値
	private float poisonDamageRate;								//!< 毒のダメージ割合
	private float burnDamageRate;								//!< 火傷のダメージ割合
	private float weaknessDamageRate;							//!< 衰弱のダメージ割合
	private float trapDamageRate;								//!< 罠拘束のダメージ割合
	/// <summary>
	/// When set, AddBuff drops every DEBUFF-type buff and AddBlow drops every blow.
	/// </summary>
	private bool bInvalidAllDebuff;								//!< 全てのデバフ無効状態

	// ヒーローの特技での使用を想定しており、占有はしていないのでBuffParamの対向外
	private float addDropGaugeRateByDefeat;						//!< 撃破時に発生する確率でゲージを溜める
	private float healRateByDamage;								//!< 被ダメージの割合でHPを回復する

	// バフによるアクションスキル特定条件効果
	private PositionCoef posCoefAtk;							//!< 一人あたりの攻撃力係数
	private PositionCoef posCoefDef;							//!< 一人あたりの防御力係数
	/// <summary>
	/// Null unless an ATTR_COEF ability was set; CalcCoefAttackByAttr and CalcCoefDefenceByAttr
	/// return its coefficient for matching attributes.
	/// </summary>
	private AttributeCoef attrCoefAtk;							//!< 味方の属性に対する攻撃力係数
	private AttributeCoef attrCoefDef;							//!< 味方の属性から受けるダメージ係数

	/// <summary>
	/// Added to the battle-wide value in RecoverCoolTimePerMana, which never goes below 0.
	/// </summary>
	private float addRecoverCoolTimePerMana;					//!< マナ（ソウルアーツゲージ）一つあたりのアクションのクールタイム回復速度加算値
#endregion

	private FormationController belongFormation;				//!< 所属陣形
	private BulletManager bulletManager;
	private SkillManager skillManager;

	protected CharDispController charDispController;
	private DeathTimeStopManager deathTimeStopManager;
	private CharManager charManager;
	protected CharBattleGUIManager charBattleGUIManager;
	protected CameraManager cameraManager;
	protected StageManager stageManager;

	/// <summary>
	/// Plain flag for callers; this class only clears it in Initialize.
	/// </summary>
	private bool isRegistAction;				// アクション登録中
	/// <summary>
	/// Both auto flags start true only for AI characters; ProjectUpdate tries soul arts on its own
	/// only when isAutoSkill is set.
	/// </summary>
	private bool isAutoAction;					// アクション自動開始有効
	private bool isAutoSkill;					// ソウルアーツ自動開始有効

	#region プロパティ

	public int Id
	{	get {return id;}	}

	public CHAR_TYPE CharType
	{	get {return charType;}	}

	public PLAYER_TYPE PlayerType
	{
		get {return playerType;}
		set {playerType = value;}
	}

	public override POSITION Position
	{	get {return position;}	}

	public RARELITY Rarelity
	{	get {return rarelity;}	}

	public override SEX Sex
	{	get {return sex;}	}

	public override ATTRIBUTE Attribute
	{	get {return attribute;}	}

	public int FormIndex
	{	get {return formIndex;}	}

	public string CharName
	{	get {return charName;}	}

	/// <summary>
	/// Each role test masks a single bit, so a character can be leader and friend at the same time.
	/// </summary>
	public bool IsLeader
	{	get {return (role & ROLE.LEADER) == ROLE.LEADER;}	}

	public bool IsFriend
	{	get {return (role & ROLE.FRIEND) == ROLE.FRIEND;}	}

	public bool IsReserver
	{	get {return (role & ROLE.RESERVER) == ROLE.RESERVER;}	}

	private bool IsPvpSA
	{	get {return (role & ROLE.PVPSA) == ROLE.PVPSA;}	}

	public float CharDistance
	{	get {return charDistance;}	}

	public List<CharPartsController> PartsList
	{	get {return partsList;}	}

	public Vector3 GoalPos
	{
		get {return goalPos;}
		set {goalPos = value;}
	}

	public Vector3 BattleGoalPos
	{
		get {return battleGoalPos;}
		set {battleGoalPos = value;}
	}

	public bool PlayEntryMotion
	{	set {playEntryMotion = value;}	}

	/// <summary>
	/// Always 0; the attack values used in battle come from the base stats set in Initialize.
	/// </summary>
	public float AttackPower
	{	get {return 0f;}	}

	public UnitBase BattleTarget
	{	get {return battleTarget;}	}

	// 操作側のチームで魅了されていなければ指定ターゲットを優先
	public UnitBase DefaultTarget
	{
		get {
			// The charm check sends a charmed character back to its own nearest target, since
			// CheckTarget searches the own formation while charmed.
			if(belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND && !IsCharmed && charManager.TargetUnit != null) {
				return charManager.TargetUnit;
			}
			return BattleTarget;
		}
	}

	public Vector3 ActionTargetPos
	{	get {return actionTargetPos;}	}

	public float DelayTime
	{
		get {return delayTime;}
		set {delayTime = value;}
	}

	public override FormationController BelongFormation
	{	get {return belongFormation;}	}

	public bool IsCurrent
	{
		get {return isCurrent;}
		set {
			isCurrent = value;
			// Pushes the flag to both the action skill and soul arts, which exist only after
			// Initialize, so this setter must not run earlier.
			actionSkill.IsCurrent = isCurrent;
			soulArts.IsCurrent = isCurrent;
		}
	}

	public ActionBase ActionSkill
	{	get {return actionSkill;}	}

	public SkillBase SoulArts
	{	get {return soulArts;}	}

	public bool IsSeal
	{	get {return abEffect.Check(AbnormalStatus.TYPE.SEAL);}	}

	public bool IsSilent
	{	get {return abEffect.Check(AbnormalStatus.TYPE.SILENT);}	}

	/// <summary>
	/// True if either seal or silence is active.
	/// </summary>
	public bool SealAction
	{	get {return IsSeal || IsSilent;}	}

	public bool IsRegistAction
	{
		get {return isRegistAction;}
		set {isRegistAction = value;}
	}

	public override float MultiplPhysicsAttack
	{	get {return abEffect.MultiplPhysicsAttack;}	}

	public override float MultiplMagicAttack
	{	get {return abEffect.MultiplMagicAttack;}	}

	public override float MultiplPhysicsDefence
	{	get {return abEffect.MultiplPhysicsDefence;}	}

	public override float MultiplMagicDefence
	{	get {return abEffect.MultiplMagicDefence;}	}

	public override float MultiplHealPower
	{	get {return abEffect.MultiplHealPower;}	}

	// 配置ごとの生存人数による攻撃力係数
	public override float CoefAttackByPositionCount
	{
		get {
			// Example: coefPerCount 1.1 with three living characters in that position gives 1.1^3,
			// about 1.331; with none alive, or no coefficient, the base value is used.
			if(posCoefAtk != null && belongFormation.AliveCharCount != null) {
				int count = belongFormation.AliveCharCount[posCoefAtk.position];
				if(count > 0) {
					return Mathf.Pow(posCoefAtk.coefPerCount, (float)count);
				}
			}
			return base.CoefAttackByPositionCount;
		}
	}

	// 配置ごとの生存人数による防御力係数
	public override float CoefDefenceByPositionCount
	{
		get {
			// Same rule as the attack coefficient, using the defence ability's position and
			// coefficient.
			if(posCoefDef != null && belongFormation.AliveCharCount != null) {
				int count = belongFormation.AliveCharCount[posCoefDef.position];
				if(count > 0) {
					return Mathf.Pow(posCoefDef.coefPerCount, (float)count);
				}
			}
			return base.CoefDefenceByPositionCount;
		}
	}

	// 参照すると無効化回数を1消費する
	public override bool InvalidPhysicsAttack
	{
		get {
			bool invalid = false;
			// Example: with 2 charges the first two reads return true and use them up, and the
			// third returns false, so read it exactly once per hit.
			if(abEffect.InvalidPhysicsAttackNum > 0) {
				invalid = true;
				abEffect.InvalidPhysicsAttackNum--;
			}
			return invalid;
		}
	}

	public override bool InvalidMagicAttack
	{
		get {
			bool invalid = false;
			// Consumes one magic charge per true result, like the physical one.
			if(abEffect.InvalidMagicAttackNum > 0) {
				invalid = true;
				abEffect.InvalidMagicAttackNum--;
			}
			return invalid;
		}
	}

	public override bool EscapeDeath
	{
		get {
			bool escape = false;
			// Each true result uses up one escape charge; BuffCheck carries the remaining count
			// forward between frames.
			if(abEffect.EscapeDeathNum > 0) {
				escape = true;
				abEffect.EscapeDeathNum--;
			}
			return escape;
		}
	}

	public bool IsBlow
	{	get {return bBlowParam != null;}	}

	public bool IsCharmed
	{	get {return abEffect.Check(AbnormalStatus.TYPE.CHARM);}	}

	public override bool IsStun
	{	get {return abEffect.Check(AbnormalStatus.TYPE.STUN);}	}

	public override bool IsFreeze
	{	get {return abEffect.Check(AbnormalStatus.TYPE.FREEZE);}	}

	public override bool IsPetro
	{	get {return abEffect.Check(AbnormalStatus.TYPE.STONE);}	}

	public override bool IsNotTargeted
	{	get {return abEffect.Check(AbnormalStatus.TYPE.NOT_TARGETED);}	}

	/// <summary>
	/// Example: base 0.9 plus a 0.2 buff is clamped to 1, so the result always stays between 0 and
	/// 1.
	/// </summary>
	public override float AvoidRate
	{	get {return Mathf.Clamp01(base.AvoidRate + abEffect.AvoidRateDiff);}	}

	public float CoolDownSpeed
	{	get {return abEffect.CoolDownSpeed;}	}

	public float CriticalCoefficient
	{	get {return abEffect.CriticalCoefficient;}	}

	public float PhysicsAttackFailedProbability
	{	get {return abEffect.PhysicsAttackFailedProbability;}	}

	public float MagicAttackFailedProbability
	{	get {return abEffect.MagicAttackFailedProbability;}	}

	public float IntervalDiff
	{	get {return abEffect.IntervalDiff;}	}

	public bool IsCriticalForce
	{	get {return abEffect.Check(AbnormalStatus.TYPE.CRITICAL_FORCE);}	}

	public override bool IsCursed
	{	get {return abEffect.Check(AbnormalStatus.TYPE.CURSE);}	}

	public bool IsTrapped
	{	get {return abEffect.Check(AbnormalStatus.TYPE.TRAP);}	}

	public bool IsInstantDeath
	{	get {return abEffect.Check(AbnormalStatus.TYPE.INSTANT_DEATH);}	}

	public float PoisonDamageRate
	{	get {return poisonDamageRate;}	}

	public float BurnDamageRate
	{	get {return burnDamageRate;}	}

	public float WeaknessDamageRate
	{	get {return weaknessDamageRate;}	}

	public float TrapDamageRate
	{	get {return trapDamageRate;}	}

	public float[] ResistRate
	{	get {return resistRate;}	}

	public bool InvalidAllDebuff
	{
		get {return bInvalidAllDebuff;}
		set {bInvalidAllDebuff = value;}
	}

	public float AddDropGaugeRateByDefeat
	{	get {return addDropGaugeRateByDefeat;}	}

	public float HealRateByDamage
	{	get {return healRateByDamage;}	}

	/// <summary>
	/// The battle-wide rate plus the ability bonus, floored at 0 so a negative bonus cannot reverse
	/// recovery.
	/// </summary>
	public float RecoverCoolTimePerMana
	{	get {return Mathf.Max(0f, SceneCharBattle.BattleParam.recoverCoolTimePerMana + addRecoverCoolTimePerMana);}	}

	public ActionBase StartedAction
	{
		get {return startedAction;}
		set {startedAction = value;}
	}

	/// <summary>
	/// Buffs shift the stored weight; the result decides blow reduction, stun immunity during
	/// actions, the weight surface and whether damage motions play.
	/// </summary>
	public override int Weight
	{	get {return weight + abEffect.WeightDiff;}	}

	// 腰の位置を地面に落とした座標
	public override Vector3 BasePosition
	{
		get {
			// Falls back to the base position when the model is inactive or has no pelvis bone,
			// such as before FinishLoad.
			if(!charDispController.IsActive()) {
				return base.BasePosition;
			}
			Transform pelvis = charDispController.PelvisTransform;
			if(pelvis == null) {
				return base.BasePosition;
			}
			Vector3 pos = pelvis.position + charDispController.PelvisOffset;
			pos.y = 0f;
			return pos;
		}
	}

	public override Vector3 PelvisPosition
	{
		get {
			// Same fallback as BasePosition, but keeps the pelvis height.
			if(!charDispController.IsActive()) {
				return base.PelvisPosition;
			}
			Transform pelvis = charDispController.PelvisTransform;
			if(pelvis != null) {
				return pelvis.position + charDispController.PelvisOffset;
			}
			return base.PelvisPosition;
		}
	}

	public string MainModelName
	{	get {return charDispController.MainModelName;}	}

	public bool IsAutoAction
	{
		get {return isAutoAction;}
		set {isAutoAction = value;}
	}

	public bool IsAutoSkill
	{
		get {return isAutoSkill;}
		set {isAutoSkill = value;}
	}

	public override bool IsInvincible
	{
		get {
			// The action skill's own invincibility is checked before the buff, so either one is
			// enough.
			if(ActionSkill.IsInvincible) {
				return true;
			}
			return abEffect.Check(AbnormalStatus.TYPE.INVINCIBLE);
		}
	}

	public UserCharaData UserData
	{	get {return userData;}	}

	public int LevelType
	{	get {return levelType;}	}

	public bool ReqActionEffect
	{	set {reqActionEffect = value;}	}

	public bool DisableRevive
	{
		get {return disableRevive;}
		set {disableRevive = value;}
	}

	public bool WaitForRevive
	{
		get {return waitForRevive;}
		set {waitForRevive = value;}
	}

	public bool AlreadySetAbility
	{
		get {return alreadySetAbility;}
		set {alreadySetAbility = value;}
	}

	public override int MatchingIndexRaw
	{	get {return matchingIndex;}	}

	// AIキャラはマスターが操作する
	public override int MatchingIndexMulti
	{
		get {
			// AI characters report the master index when a multi data manager exists, so only the
			// master client sends their requests; otherwise the raw index is used.
			if(playerType == PLAYER_TYPE.AI) {
				MultiDataManager mdm = gameManager.GetMultiDataManager;
				if(mdm != null) {
					return mdm.MasterIndex;
				}
			}
			return matchingIndex;
		}
	}

	public override MediumData.MATCHING_CLASS MatchingClass
	{	get {return matchingClass;}	}

	public int MatchingPos
	{	get {return matchingPos;}	}

	#endregion // プロパティ

	#region HP

	// 残存キャラクターHP割合
	public float HpRateAll
	{
		get {
			// Sums the body and every part, with negative HP counted as 0. Example: body 50/100
			// and one part at -10/50 gives 50/150, about 0.33; a total max HP of 0 returns 0.
			int hp = Mathf.Max(0, Hp);
			int mhp = Mhp;
			foreach(CharPartsController parts in partsList) {
				hp += Mathf.Max(0, parts.Hp);
				mhp += parts.Mhp;
			}
			return mhp == 0 ? 0.0f : Mathf.Clamp01((float)hp / (float)mhp);
		}
	}
	#endregion // HP

	#region ソウルアーツゲージ
	// ソウルアーツゲージ上昇率
	protected float DropGaugeRate
	{
		// Reads and writes go through the wrapper's Val.
		get { return dropGaugeRate.Val; }
		set { dropGaugeRate.Val = value; }
	}
	#endregion

	#region 侵攻戦特殊効果係数
	public float RaidCoef
	{	get {return raidCoef.Val;}	}
	#endregion

	#region ターゲット設定
	/// <summary>
	/// 対象となるキャラクターを調べて、一番近い相手をBaseTargetとして設定する
	/// </summary>
	private void CheckTarget()
	{
		// Keeps the nearest unit by ground distance; -1 marks that nothing has been found yet, so
		// the target stays null when no unit qualifies.
		float dist = -1f;
		battleTarget = null;
		actionTargetPos = Vector3.zero;
		//為のバフがかかって目標が変更の場合はbelongFormationから
		FormationController targetFormation = IsCharmed ? belongFormation : belongFormation.TargetForm;
		if(targetFormation != null) {
			foreach(UnitBase chara in targetFormation.CharList) {
				// Units that are unavailable, at zero HP or untargetable are skipped.
				if(!chara.IsAvailable() || chara.IsHpZero() || chara.IsNotTargeted || chara == this) {continue;}
				Vector3 pos = chara.BasePosition;
				float d = Vector3.Distance(this.BasePosition, pos);
				if(dist < 0f || dist > d) {
					dist = d;
					this.battleTarget = chara;
				}
			}
		}
	}
	#endregion // ターゲット設定

	#region 移動
	/// <summary>
	/// バトルゴールの更新
	/// </summary>
	private void CheckBattleGoal()
	{
		// Starts from goalPos, then checks each available character in an earlier slot. If the two
		// are no further apart than their summed charDistance, x is set to that character's x plus
		// the sum times pushSign. Example: charDistance 0.5 each, earlier x = 2, pushSign -1 gives
		// x = 1. Because only earlier slots are checked, front slots settle first.
		battleGoalPos = goalPos;
		for(int count = 0; count < formIndex; count++) {
			if(!belongFormation.CharList[count].IsAvailable()) {continue;}
			float dist = charDistance + belongFormation.CharList[count].CharDistance;
			float actualDist = Vector3.Distance(battleGoalPos, belongFormation.CharList[count].battleGoalPos);
			if(dist >= actualDist) {
				battleGoalPos.x = belongFormation.CharList[count].battleGoalPos.x + dist * pushSign;
			}
		}
	}

	/// <summary>
	/// ゴールまでの移動
	/// </summary>
	private bool CharMove(float deltaTime)
	{
		// 目標位置, 移動モードフラグ
		Vector3 targetPos = Vector3.zero;
		bool modeMove = false;
		// 目標移動速度
		float speed = 0f;
		// Returns true while moving, false once arrived; ProjectUpdate only tries an auto attack
		// on false.
		switch(belongFormation.FormState) {
		case FormationController.FORMATION_STATE.BATTLE:
			// In battle there is no movement without a target; within one step of the goal the
			// unit snaps onto it and counts as arrived.
			if (this.battleTarget == null) {
				return false;
			}
			// 目標位置の計算
			targetPos = battleGoalPos;
			// 戦闘移動速度の計算
			speed = belongFormation.MoveSpeedForBattle * deltaTime;
			if(Vector3.Distance(this.transform.position, targetPos) < speed) {
				this.transform.position = targetPos;
				return false;
			}
			break;
		case FormationController.FORMATION_STATE.MOVE:
			// 目標位置の計算
			targetPos = this.GoalPos;
			// 通常移動速度の計算
			speed = belongFormation.MoveSpeedForMove * deltaTime;
			// 振り向き向きによってX軸の土台を更新
			float rot = Mathf.Sign(belongFormation.Direction.z);
			if((targetPos.z - this.transform.position.z) * rot < 0f) {
				targetPos.z = this.transform.position.z;
			}
			if(Vector3.Distance(this.transform.position, targetPos) < speed) {
				// Under the START or INTERVAL camera the unit keeps reporting movement at speed 0,
				// so the run motion continues and no auto attack starts.
				if(cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.START || cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.INTERVAL) {
					speed = 0f;
				}
				else {
					return false;
				}
			}
			break;
		default:
			break;
		}
		// 相対位置ベクトルの計算
		Vector3 relPos = targetPos - transform.position;
		relPos.Normalize();

		if(modeMove == true) {
			relPos.y = 0f;
			relPos.z = 0f;
		}

		// Each moving frame faces the formation direction, stops the pending auto skill and keeps
		// the run motion.
		this.transform.rotation = Quaternion.LookRotation(belongFormation.Direction);
		this.transform.position += relPos * speed;

		nextAutoSkill.StopAction();
		SetMotion(MotionManager.MOTION_TYPE.RUN_LP);
		ResetMotionSpeed();

		return true;
	}

	#endregion // 移動

	#region 攻撃処理
	/// <summary>
	/// アクション：オートアタック
	/// </summary>
	private void CharAutoAttack()
	{
		// All checks must pass in order: delay expired, skill ready, AI condition met.
		if(delayTime > 0f) return;//ウェイトタイムが残っていても停止
		if(!nextAutoSkill.CanAction()) {return;}
		if(!nextAutoSkill.CheckAIAction()) {return;}//AIによる発動条件に引っかかるようだったら諦める
		nextAutoSkill.StartAction();
	}

	#endregion // 攻撃処理

	#region バフ系処理

	/// <summary>
	/// バフ処理の解析
	/// </summary>
	private void BuffCheck()
	{
		// 吹き飛ばし判定用能力値
		BlowParameter blowBuff = null;

		// バフを確認する前に効果のリストを初期状態にする
		AbnormalEffects newAbEffect;
		// A fresh summary is built each call from buffList instead of patching the old one, so
		// ended buffs drop out by themselves; the old abEffect stays so that transitions can be
		// compared below.
		newAbEffect = new AbnormalEffects();
		newAbEffect.initParam();
		// The charge counters are used up by property reads rather than derived from buffs, so
		// they are copied forward.
		newAbEffect.InvalidPhysicsAttackNum = abEffect.InvalidPhysicsAttackNum;
		newAbEffect.InvalidMagicAttackNum = abEffect.InvalidMagicAttackNum;
		newAbEffect.EscapeDeathNum = abEffect.EscapeDeathNum;

		// 耐性はここで毎フレーム0にリセット
		for(int i = 0; i < resistRate.Length; i++) {
			resistRate[i] = 0f;
		}

		// 現在の状態で再判定が必要なもの
		List<AbnormalParameter> checkBuffMask = new List<AbnormalParameter>();

		// バフが行動不可状態のものなのか、現在かかっているバフの種別は何か、ついでダメージの処理
		foreach(BuffParameter param in buffList) {
			// BuffCountDown skips buffs whose effective flag is false, so setting it here lets
			// every buff present at this check start counting.
			param.effective = true;

			if(param.abnormalParam != null) {
				if(param.abnormalParam.type == AbnormalStatus.TYPE.RESIST) {
					// 耐性バフ
					for(int i = 0; i < resistRate.Length; i++) {
						// Example: recoverMask with bits 2 and 5 and Effect 0.3 adds 0.3 to
						// resistRate[2] and resistRate[5]; several RESIST buffs add up.
						if((param.abnormalParam.recoverMask & (1 << i)) != 0) {
							resistRate[i] += param.abnormalParam.Effect;
						}
					}
				}
				else if(param.abnormalParam.type != AbnormalStatus.TYPE.RECOVER) {
					// A RECOVER buff sent through AddBuff set this type's bit, so the buff gets
					// duration 0, is left out of the summary and is removed by the next countdown.
					if((recoverBuffMask & (1 << (int)param.abnormalParam.type)) != 0) {
						param.DurationTime = 0f;
					}
					else {
						switch(param.abnormalParam.type) {
						// Charge-type buffs go into the summary once and then expire; their counts
						// live on in the counters copied above.
						case AbnormalStatus.TYPE.PHYS_INVALID:
						case AbnormalStatus.TYPE.MAGIC_INVALID:
						case AbnormalStatus.TYPE.ESCAPE_DEATH:
							newAbEffect.Update(param.abnormalParam);
							param.DurationTime = 0f;
							break;
						case AbnormalStatus.TYPE.RECOVER:
						case AbnormalStatus.TYPE.RESIST:
							// ここは来ないはず
							break;
						default:
							if(param.abnormalParam.conditionMask != 0) {
								checkBuffMask.Add(param.abnormalParam);
							}
							else {newAbEffect.Update(param.abnormalParam);}
							break;
						}
					}
				}
			}

			// If several blows are queued, the last one in the list wins.
			if(param.blowParam != null) {
				if(ActionSkill.IsBossAction() && ActionSkill.IsActionNow) {
					// 強靭化が効いてる時はブロー効果を無視
					param.blowParam = null;
				}
				else {
					blowBuff = param.blowParam;
				}
			}
		}

		// 石化付加
		if(abEffect.Check(AbnormalStatus.TYPE.STONE) != newAbEffect.Check(AbnormalStatus.TYPE.STONE)) {
			// フリーズの間に石化が入った場合では止まらなくなるので注意
			if(newAbEffect.Check(AbnormalStatus.TYPE.STONE)) {
				// 石化処理を開始
				SetMotionSpeed(0f);
				// Clearing stun and freeze from both summaries keeps the freeze block below from
				// seeing a freeze change in the same call, and zeroing their durations removes
				// those buffs.
				ReqGuiStatusDisp(CharBattleHUD.DispStatus.STONE);
				// 状態異常によるスタンと、フリーズを解除
				abEffect.Clear(AbnormalStatus.TYPE.STUN);
				newAbEffect.Clear(AbnormalStatus.TYPE.STUN);
				abEffect.Clear(AbnormalStatus.TYPE.FREEZE);
				newAbEffect.Clear(AbnormalStatus.TYPE.FREEZE);
				// ブローはキャンセル
				blowBuff = null;
				// それぞれのバフを停止
				foreach(BuffParameter param in buffList) {
					if(param.abnormalParam != null) {
						if(param.abnormalParam.type == AbnormalStatus.TYPE.STUN || param.abnormalParam.type == AbnormalStatus.TYPE.FREEZE) {
							param.DurationTime = 0f;
						}
					}
					if(param.blowParam != null) {
						param.blowParam = null;
					}
				}
			}
			else {
				// Stone has ended: return to idle at normal speed.
				SetMotion(MotionManager.MOTION_TYPE.IDLING_LP);
				SetMotionSpeed(1f);
			}
		}

		// 凍結付加
		if(abEffect.Check(AbnormalStatus.TYPE.FREEZE) != newAbEffect.Check(AbnormalStatus.TYPE.FREEZE)) {
			// ストーンの間にフリーズが入った場合では止まらなくなるので注意
			if(newAbEffect.Check(AbnormalStatus.TYPE.FREEZE)) {
				// 凍結処理を開始
				SetMotionSpeed(0f);
				// Mirror of the stone case: stun and stone are cleared from both summaries, so the
				// stone block sees no change on a later call.
				ReqGuiStatusDisp(CharBattleHUD.DispStatus.FREEZE);
				// 状態異常によるスタンと、ストーンを解除
				abEffect.Clear(AbnormalStatus.TYPE.STUN);
				newAbEffect.Clear(AbnormalStatus.TYPE.STUN);
				abEffect.Clear(AbnormalStatus.TYPE.STONE);
				newAbEffect.Clear(AbnormalStatus.TYPE.STONE);
				// ブローはキャンセル
				blowBuff = null;
				// それぞれのバフを停止
				foreach(BuffParameter param in buffList) {
					if(param.abnormalParam != null) {
						if(param.abnormalParam.type == AbnormalStatus.TYPE.STUN || param.abnormalParam.type == AbnormalStatus.TYPE.STONE) {
							param.DurationTime = 0f;
						}
					}
					if(param.blowParam != null) {
						param.blowParam = null;
					}
				}
			}
			else {
				SetMotion(MotionManager.MOTION_TYPE.IDLING_LP);
				SetMotionSpeed(1f);
			}
		}

		// 魅了による自動アタックの変更
		if(abEffect.Check(AbnormalStatus.TYPE.CHARM) != newAbEffect.Check(AbnormalStatus.TYPE.CHARM)) {
			// 停止処理の条件を共通化
			if(nextAutoSkill.IsActionNow) {
				nextAutoSkill.StopAction();
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.CHARM)) {
				// 次の自動スキルを上書き
				nextAutoSkill = charmedAction;
			}
			else {
				// CHARM is cleared from abEffect first because ShiftNextAutoSkill reads IsCharmed
				// from abEffect, which still holds last frame's state.
				abEffect.Clear(AbnormalStatus.TYPE.CHARM);
				ShiftNextAutoSkill();
			}
		}

		// 新規ブロー（強靭化による無効は上で処理済み）
		if(bBlowParam == null && blowBuff != null) {
			// A new blow only starts when no blow was active last check; the unit turns to face
			// against the blow direction.
			SetMotion(MotionManager.MOTION_TYPE.DAMAGE_L);
			PlayVoice(VOICE_TYPE.DAMAGE01);
			transform.rotation = Quaternion.LookRotation(-blowBuff.Direction);
			// フリーズ中にブローを受けた場合は強制的に溶かす
			if(newAbEffect.Check(AbnormalStatus.TYPE.FREEZE)) {
				// Zeroing every freeze buff's duration removes them on the next countdown.
				foreach(BuffParameter param in buffList) {
					if(param.abnormalParam != null && param.abnormalParam.type == AbnormalStatus.TYPE.FREEZE) {
						param.DurationTime = 0f;
					}
				}
			}
		}
		else if(!abEffect.Check(AbnormalStatus.TYPE.STUN) && newAbEffect.Check(AbnormalStatus.TYPE.STUN) && !newAbEffect.Check(AbnormalStatus.TYPE.FREEZE) && !newAbEffect.Check(AbnormalStatus.TYPE.STONE)) {
			SetMotion(MotionManager.MOTION_TYPE.DAMAGE_L);
			ReqGuiStatusDisp(CharBattleHUD.DispStatus.STUN);
		}

		// 即時判定出来なかったバフ効果（強靭化や行動ゲージなどの判定）の判定
		foreach(AbnormalParameter param in checkBuffMask) {
			// Bits left after masking with the constant are matched against the types now active;
			// any match applies the buff.
			int mask = param.conditionMask & ~0x1FFFE20;
			if((newAbEffect.MaskedType & mask) != 0) {
				newAbEffect.Update(param);
			}
			else if((param.conditionMask & 4096) != 0) {
				if(param.conditionChar != null && param.conditionChar.ActionSkill.IsBossAction() && param.conditionChar.ActionSkill.IsActionPreparation) {
					newAbEffect.Update(param);
				}
			}
			else if((param.conditionMask & 8192) != 0) {
				if(HpRate <= param.conditionParam) {
					newAbEffect.Update(param);
				}
			}
			else if((param.conditionMask & 16384) != 0) {
				if(HpRate >= param.conditionParam) {
					newAbEffect.Update(param);
				}
			}
		}

		if(IsAvailable()) {
			// HUD notices only go out for changes from last check to this one, and sorting shows
			// them in enum order whatever order they were found in.
			List<CharBattleHUD.DispStatus> statusList = new List<CharBattleHUD.DispStatus>();
			if(newAbEffect.Check(AbnormalStatus.TYPE.POISON) && !abEffect.Check(AbnormalStatus.TYPE.POISON)) {
				statusList.Add(CharBattleHUD.DispStatus.POISON);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.BURN) && !abEffect.Check(AbnormalStatus.TYPE.BURN)) {
				statusList.Add(CharBattleHUD.DispStatus.BURN);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.SEAL) && !abEffect.Check(AbnormalStatus.TYPE.SEAL)) {
				statusList.Add(CharBattleHUD.DispStatus.SEAL);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.DARKNESS) && !abEffect.Check(AbnormalStatus.TYPE.DARKNESS)) {
				statusList.Add(CharBattleHUD.DispStatus.DARKNESS);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.CHARM) && !abEffect.Check(AbnormalStatus.TYPE.CHARM)) {
				statusList.Add(CharBattleHUD.DispStatus.CHARM);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.AUTO_HEAL) && !abEffect.Check(AbnormalStatus.TYPE.AUTO_HEAL)) {
				statusList.Add(CharBattleHUD.DispStatus.AUTO_HEAL);
			}
			if(newAbEffect.InvalidPhysicsAttackNum > 0 && abEffect.InvalidPhysicsAttackNum <= 0) {
				statusList.Add(CharBattleHUD.DispStatus.GUARD_PHYS);
			}
			if(newAbEffect.InvalidMagicAttackNum > 0 && abEffect.InvalidMagicAttackNum <= 0) {
				statusList.Add(CharBattleHUD.DispStatus.GUARD_MAGIC);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.CURSE) && !abEffect.Check(AbnormalStatus.TYPE.CURSE)) {
				statusList.Add(CharBattleHUD.DispStatus.CURSE);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.TRAP) && !abEffect.Check(AbnormalStatus.TYPE.TRAP)) {
				statusList.Add(CharBattleHUD.DispStatus.TRAP);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.SILENT) && !abEffect.Check(AbnormalStatus.TYPE.SILENT)) {
				statusList.Add(CharBattleHUD.DispStatus.SILENT);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.WEAKNESS) && !abEffect.Check(AbnormalStatus.TYPE.WEAKNESS)) {
				statusList.Add(CharBattleHUD.DispStatus.WEAKNESS);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.ILLUSION) && !abEffect.Check(AbnormalStatus.TYPE.ILLUSION)) {
				statusList.Add(CharBattleHUD.DispStatus.ILLUSION);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.INSTANT_DEATH) && !abEffect.Check(AbnormalStatus.TYPE.INSTANT_DEATH)) {
				statusList.Add(CharBattleHUD.DispStatus.INSTANT_DEATH);
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.PHYSATK_RATE) && abEffect.MultiplPhysicsAttack != newAbEffect.MultiplPhysicsAttack) {
				if(newAbEffect.MultiplPhysicsAttack > abEffect.MultiplPhysicsAttack) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSATK_UP);
				}
				else if(newAbEffect.MultiplPhysicsAttack < abEffect.MultiplPhysicsAttack) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSATK_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.MAGICATK_RATE) && abEffect.MultiplMagicAttack != newAbEffect.MultiplMagicAttack) {
				if(newAbEffect.MultiplMagicAttack > abEffect.MultiplMagicAttack) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICATK_UP);
				}
				else if(newAbEffect.MultiplMagicAttack < abEffect.MultiplMagicAttack) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICATK_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.PHYSDEF_RATE) && abEffect.MultiplPhysicsDefence != newAbEffect.MultiplPhysicsDefence) {
				if(newAbEffect.MultiplPhysicsDefence > abEffect.MultiplPhysicsDefence) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSDEF_DOWN);
				}
				else if(newAbEffect.MultiplPhysicsDefence < abEffect.MultiplPhysicsDefence) {
					statusList.Add(CharBattleHUD.DispStatus.PHYSDEF_UP);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.MAGICDEF_RATE) && abEffect.MultiplMagicDefence != newAbEffect.MultiplMagicDefence) {
				if(newAbEffect.MultiplMagicDefence > abEffect.MultiplMagicDefence) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICDEF_DOWN);
				}
				else if(newAbEffect.MultiplMagicDefence < abEffect.MultiplMagicDefence) {
					statusList.Add(CharBattleHUD.DispStatus.MAGICDEF_UP);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.HEALPOWER_RATE) && abEffect.MultiplHealPower != newAbEffect.MultiplHealPower) {
				if(newAbEffect.MultiplHealPower > abEffect.MultiplHealPower) {
					statusList.Add(CharBattleHUD.DispStatus.HEALPOW_DOWN);
				}
				else if(newAbEffect.MultiplHealPower < abEffect.MultiplHealPower) {
					statusList.Add(CharBattleHUD.DispStatus.HEALPOW_UP);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.AVOID_RATE) && abEffect.AvoidRateDiff != newAbEffect.AvoidRateDiff) {
				if(newAbEffect.AvoidRateDiff > abEffect.AvoidRateDiff) {
					statusList.Add(CharBattleHUD.DispStatus.AVOID_UP);
				}
				else if(newAbEffect.AvoidRateDiff < abEffect.AvoidRateDiff) {
					statusList.Add(CharBattleHUD.DispStatus.AVOID_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.INTERVAL) && abEffect.IntervalDiff != newAbEffect.IntervalDiff) {
				if(newAbEffect.IntervalDiff < abEffect.IntervalDiff) {
					statusList.Add(CharBattleHUD.DispStatus.SPEED_UP);
				}
				else if(newAbEffect.IntervalDiff > abEffect.IntervalDiff) {
					statusList.Add(CharBattleHUD.DispStatus.SPEED_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.COOLDOWN_SPD) && abEffect.CoolDownSpeed != newAbEffect.CoolDownSpeed) {
				if(newAbEffect.CoolDownSpeed > abEffect.CoolDownSpeed) {
					statusList.Add(CharBattleHUD.DispStatus.COOLTIME_UP);
				}
				else if(newAbEffect.CoolDownSpeed < abEffect.CoolDownSpeed) {
					statusList.Add(CharBattleHUD.DispStatus.COOLTIME_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.CRITICAL_RATE) && abEffect.CriticalCoefficient != newAbEffect.CriticalCoefficient) {
				if(newAbEffect.CriticalCoefficient > abEffect.CriticalCoefficient) {
					statusList.Add(CharBattleHUD.DispStatus.CRITICAL_UP);
				}
				else if(newAbEffect.CriticalCoefficient < abEffect.CriticalCoefficient) {
					statusList.Add(CharBattleHUD.DispStatus.CRITICAL_DOWN);
				}
			}
			if(newAbEffect.Check(AbnormalStatus.TYPE.WEIGHT) && abEffect.WeightDiff != newAbEffect.WeightDiff) {
				if(newAbEffect.WeightDiff > abEffect.WeightDiff) {
					statusList.Add(CharBattleHUD.DispStatus.WEIGHT_UP);
				}
				else if(newAbEffect.WeightDiff < abEffect.WeightDiff) {
					statusList.Add(CharBattleHUD.DispStatus.WEIGHT_DOWN);
				}
			}
			statusList.Sort();
			foreach(CharBattleHUD.DispStatus status in statusList) {
				ReqGuiStatusDisp(status);
			}

		}

		// バフ効果の更新
		bBlowParam = blowBuff;
		abEffect = newAbEffect;
		recoverBuffMask = 0;

		// エフェクトの更新
		if(IsVisible()) {
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.SEAL, IsSeal);
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.POISON, abEffect.Check(AbnormalStatus.TYPE.POISON));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.REGENE, abEffect.Check(AbnormalStatus.TYPE.AUTO_HEAL));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.BURN, abEffect.Check(AbnormalStatus.TYPE.BURN));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.STUN, IsStun);
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.DARKNESS, abEffect.Check(AbnormalStatus.TYPE.DARKNESS));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.CHARM, IsCharmed);
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.GUARD_PHYS, (abEffect.InvalidPhysicsAttackNum > 0));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.GUARD_MAGIC, (abEffect.InvalidMagicAttackNum > 0));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.WEAKNESS, abEffect.Check(AbnormalStatus.TYPE.WEAKNESS));
			charDispController.SetEffect(CharEffectController.EFFECT_TYPE.ILLUSION, abEffect.Check(AbnormalStatus.TYPE.ILLUSION));

			// Only one surface effect is chosen, in order: stone, freeze, stun, weight of 1 or
			// more, then the darkness/illusion pulse.
			if(IsPetro) {
				charDispController.ReqCharaSurf(SURF_TYPE.STONE);
			}
			else if(IsFreeze) {
				charDispController.ReqCharaSurf(SURF_TYPE.FREEZE);
			}
			else if(IsStun) {
				charDispController.ReqCharaSurf(SURF_TYPE.STUN);
			}
			else if(Weight >= 1) {
				charDispController.ReqCharaSurf(SURF_TYPE.WEIGHT);
			}
			else if(abEffect.Check(AbnormalStatus.TYPE.DARKNESS) || abEffect.Check(AbnormalStatus.TYPE.ILLUSION)) {
				// One pulse per second: at Time.time % 1 = 0.25 the factor is 1 and the colour is
				// white; at 0.75 the sine is -1, clamped to 0.2, giving mostly the tint.
				float factor = Mathf.Max(0.2f, Mathf.Sin(Time.time % 1.0f * Mathf.PI * 2.0f));
				Color orgeColor = Color.white;
				if(!abEffect.Check(AbnormalStatus.TYPE.ILLUSION)) {
					orgeColor = Color.black;
				}
				else if(!abEffect.Check(AbnormalStatus.TYPE.DARKNESS)) {
					orgeColor = Color.magenta;
				}
				else {
					orgeColor = Color.Lerp(Color.black, Color.magenta, APPEAR_DELAY);
				}
				charDispController.ReqCharaBaseColor(Color.Lerp(orgeColor, Color.white, factor));
			}
		}
		else {
			// While hidden, every status effect is switched off.
			charDispController.SetEffect(false);
		}
	}

	/// <summary>
	/// バフ効果のクリア
	/// </summary>
	public void BuffClear(bool isAll)
	{
		// isAll also wipes charge counters and every ability coefficient; the other path keeps
		// ABILITY buffs only and removes ABILITY_WAVE and all the rest.
		if(isAll) {
			buffList.Clear();

			abEffect.InvalidPhysicsAttackNum = 0;
			abEffect.InvalidMagicAttackNum = 0;
			abEffect.EscapeDeathNum = 0;

			addDropGaugeRateByDefeat = 0f;
			healRateByDamage = 0f;

			addRecoverCoolTimePerMana = 0f;

			posCoefAtk = null;
			posCoefDef = null;

			attrCoefAtk = null;
			attrCoefDef = null;
		}
		else {
			// The index only moves forward when an entry is kept, because RemoveAt shifts the
			// following entries down.
			for(int i = 0; i < buffList.Count; ) {
				BuffParameter param = buffList[i];
				if(param.category == BuffParameter.BUFF_CATEGORY.ABILITY) {
					i++;
				}
				else {
					buffList.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// バフ処理のカウントダウン
	/// </summary>
	private void BuffCountDown(float deltaTime)
	{
		// 持続時間切れのリムーブ
		float powerCoefficient = 1.0f;
		// In PVP, damage ticks are scaled by the enemy formation's coefficient, while AUTO_HEAL
		// below uses the own formation's coefficient.
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP) {
			powerCoefficient = belongTeam.EnemyTeam.CurrentFormation.PvpAttackScaleCoeff(true);
		}
		for(int i = 0; i < buffList.Count; ) {
			BuffParameter param = buffList[i];
			if(!param.effective) {
				i++;
				continue;
			}

			// インターバル付きの場合は、インターバル時間経過の処理
			if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
				// Ticks only during battle. Example: ContinuousInterval 1 and an interval that
				// drops to -0.02 becomes 0.98, so the one-second rhythm holds.
				if(param.Interval > 0) {
					param.Interval -= deltaTime;
					if(param.Interval <= 0) {
						if(param.abnormalParam != null) {
							if(param.abnormalParam.ContinuousInterval > 0) {
								param.Interval += param.abnormalParam.ContinuousInterval;
								if(param.abnormalParam.type == AbnormalStatus.TYPE.POISON) {
									float rate = (param.abnormalParam.Effect > 0f ? param.abnormalParam.Effect : poisonDamageRate);
									// Damage is rate times max HP before ReceiveDamage's own
									// reductions. Example: Mhp 1000 and poisonDamageRate 0.05
									// gives a base of 50 per tick.
									ReceiveDamage(rate * Mhp, UnitBase.DAMAGE_TYPE.MAGIC, powerCoefficient, null, false);
								}
								else if(param.abnormalParam.type == AbnormalStatus.TYPE.BURN) {
									float rate = (param.abnormalParam.Effect > 0f ? param.abnormalParam.Effect : burnDamageRate);
									ReceiveDamage(rate * Mhp, UnitBase.DAMAGE_TYPE.PHYSICS, powerCoefficient, null, false);
								}
								else if(param.abnormalParam.type == AbnormalStatus.TYPE.AUTO_HEAL) {
									float coefficient = param.abnormalParam.Effect * Mhp;
									if(gameManager.GameType == GameManager.GAME_TYPE.PVP) {
										coefficient *= belongFormation.PvpAttackScaleCoeff(true);
									}
									ReceiveHeal(coefficient);
								}
								else if(param.abnormalParam.type == AbnormalStatus.TYPE.WEAKNESS) {
									float rate = (param.abnormalParam.Effect > 0f ? param.abnormalParam.Effect : weaknessDamageRate);
									ReceiveDamage(rate * Mhp, UnitBase.DAMAGE_TYPE.MAGIC, powerCoefficient, null, false);
								}
							}
						}
					}
				}
			}

			// Ability buffs never count down here; SetAbilityBuff gives them a duration of -1,
			// which the step below would otherwise turn into 0 and remove.
			if(param.category == BuffParameter.BUFF_CATEGORY.ABILITY ||
				param.category == BuffParameter.BUFF_CATEGORY.ABILITY_WAVE ) {
				i++;
				continue;
			}
			// 継続時間を減らす
			float time = param.DurationTime;
			// The old duration is kept in time so instant death fires only on the frame the timer
			// crosses zero, not every frame after.
			param.DurationTime = Mathf.Max(0f, param.DurationTime - deltaTime);
			if(param.blowParam != null) {
				param.blowParam.BlowTime = Mathf.Max(0f, param.blowParam.BlowTime - deltaTime);
			}

			if(param.DurationTime <= 0f) {
				if(time > 0f) {
					if(param.abnormalParam != null) {
						if(param.abnormalParam.type == AbnormalStatus.TYPE.INSTANT_DEATH) { 
							if(IsInvincible) {
								// While invincible the timer is pushed 0.01 s forward, so the
								// check repeats each frame until invincibility ends.
								param.DurationTime += 0.01f;
							}
							else {
								// Magic charges are cleared first so the fatal damage cannot be
								// blocked by one.
								abEffect.InvalidMagicAttackNum = 0;
								ReceiveDamage(Hp, UnitBase.DAMAGE_TYPE.MAGIC, 1.0f, null, true);
							}
						}
					}
				}
			}

			// 効果時間が切れている場合は削除
			if(param.DurationTime <= 0f) {
				buffList.RemoveAt(i);
			}
			else { i++; }
		}
	}

	/// <summary>
	/// 指定した種類の状態異常に状態にあるかどうかを調べる
	/// </summary>
	/// <param name="inType">種類</param>
	/// <returns>true : 状態にある</returns>
	public override bool IsAbnormal(AbnormalStatus.TYPE inType)
	{
		return abEffect.Check(inType);
	}

	/// <summary>
	/// 指定した種類に状態異常にいずれかの状態にあるかどうかを調べる
	/// </summary>
	/// <param name="inMask">情報マスク</param>
	/// <returns>true : いずれかの状態にある</returns>
	public override bool IsAbnormal(AbnormalStatus.MaskedType inMask)
	{
		// True if any of the masked types is active.
		return ((abEffect.MaskedType & (int)inMask) != 0);
	}

	#endregion // バフ系処理

	#region 死亡・消去

	/// <summary>
	/// 死亡処理を開始する
	/// </summary>
	protected override void UnitForDeath()
	{
		// Runs once, only from LIVE; death abilities fire before the status changes.
		if(unitStatus != UNIT_STATUS.LIVE) {return;}

		CheckAbilityForDeath();

		unitStatus = UNIT_STATUS.FORDEATH;
		forDeathTime = GetMotionLength(MotionManager.MOTION_TYPE.DIE);
		forDeathCount = forDeathTime;
		// Heroes and bosses reserve a death time stop, and if soul arts allow a defeat reaction
		// the count drops to 1 second so it starts at once.
		if(CharTypeExt.IsHeroType(charType) || CharTypeExt.IsBossType(charType)) {
			deathTimeStopManager.Reserve(this);
			if(SoulArts.CheckDefeatAuth(false)) {
				forDeathCount = 1.0f;	// ソウルアーツの死亡リアクションを即開始
			}
		}
		else {
			// Monsters wait an extra half motion length before the die effect, e.g. a 2 s motion
			// gives a 3 s count, and their HUD is removed.
			forDeathCount += forDeathTime * 0.5f;
			if(guiHud != null) {
				guiHud.ReqDestroy();
			}
		}

		// バフ情報を削除
		BuffClear(false);

		// 無敵状態を解除
		abEffect.InvalidPhysicsAttackNum = 0;
		abEffect.InvalidMagicAttackNum = 0;

		// 死亡した仲間のカウントを初期化
		deathFriendCount = 0;
		// クールダウンカウントを初期化
		foreach(var skill in allActionList) {
			// UseCount2 is reset on every action so a revived character starts those counts
			// afresh.
			skill.UseCount2 = 0;
		}

		// 状態異常を解除
		charDispController.SetEffect(false);
		abEffect.Clear(AbnormalStatus.TYPE.FREEZE);
		abEffect.Clear(AbnormalStatus.TYPE.STONE);

		// モーションの速度・種類
		ResetMotionSpeed();
		SetMotion(MotionManager.MOTION_TYPE.DIE);
		DisableAllAction();


		if(belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY ||
			gameManager.GameType == GameManager.GAME_TYPE.PVP) {
			// For enemies, or either side in PVP, the roll gives every formation of the opposing
			// team one mana; a rate of 1 or more skips the roll.
			if(DropGaugeRate >= 1f || UnityEngine.Random.Range(0f, 1f) < DropGaugeRate) {
				foreach(var form in belongTeam.EnemyTeam.FormationList) {
					form.AddActionEnergy(1, 2f);
				}
				DispStoneEff = true;
			}
		}

		belongFormation.CallBackBelongCharDeath(this);

		foreach(CharPartsController partsController in partsList) {
			partsController.UnitStatus = UNIT_STATUS.DEAD;	// 死亡完了にすると、死亡したメッセージがビューに送られてしまう為、スルー
		}

	}

	/// <summary>
	/// 死亡モーション中の経過時間を計測する
	/// </summary>
	/// <param name="deltaTime">フレームレート時間</param>
	public override void DoForDeathCount(float deltaTime)
	{
		// The die effect fires on the first call where the count falls below forDeathTime. If the
		// count starts below it, as when soul arts set it to 1 with a longer motion, this block
		// does not run.
		bool isDyingStart = (forDeathCount < forDeathTime);
		base.DoForDeathCount(deltaTime);
		if(unitStatus == UNIT_STATUS.FORDEATH && !isDyingStart && forDeathCount < forDeathTime) {
			if(CharTypeExt.IsHeroType(charType)) {
				SetHitEffect(EFFECT_TYPE.DIE_HERO, true, Vector3.forward);
			}
			else {
				SetHitEffect(EFFECT_TYPE.DIE_MONSTER, true, Vector3.forward);
			}
			charDispController.ReqCharaDie(forDeathTime);
		}
	}

	public void SetForDeathTimeRate(float inRate)
	{
		// Both values are scaled together so the time already used keeps its share of the motion.
		forDeathCount *= inRate;
		forDeathTime *= inRate;
	}

	/// <summary>
	/// 死亡完了時にキャラを非表示にする
	/// </summary>
	protected override void UnitDead()
	{
		// Hides at once with no fade.
		charDispController.SetVisible(false, 0f);
		unitStatus = UNIT_STATUS.DEAD;
	}

	#endregion // 死亡・消去

	#region UnitBase 実装
	/// <summary>
	/// キャラクターの当たり判定を更新する
	/// </summary>
	protected override void UpdateCollisionPos()
	{
		foreach(BattleCollisionUnit col in battleCollisionList) {
			// Every collision unit is placed on the ground-projected pelvis, so all of them follow
			// the model rather than the transform.
			col.Position = BasePosition;
		}
	}

	#endregion // UnitBase 実装

	#region Public メソッド

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="inData">戦闘データ</param>
	/// <param name="inGameManager">ゲームマネージャパラメータ</param>
	/// <param name="inCameraManager">カメラ情報</param>
	public virtual void Initialize(
		CharBattleCharData inData, FormationController inBelongFormation,
		GameManager inGameManager, CharManager inCharManager, BulletManager inBulletManager, TimeStopManager inTimeStopManager,
		SkillManager inSkillManager, DeathTimeStopManager inDeathTimeStopManager,
		CharBattleGUIManager inCharBattleGUIManager, CameraManager inCameraManager, StageManager inStageManager)
	{
		// Managers are stored first because the actions, soul arts and display controller created
		// below receive them.
		gameManager = inGameManager;
		charManager = inCharManager;
		bulletManager = inBulletManager;
		skillManager = inSkillManager;
		deathTimeStopManager = inDeathTimeStopManager;
		charBattleGUIManager = inCharBattleGUIManager;
		cameraManager = inCameraManager;
		stageManager = inStageManager;
		id = inData.id;
		charType = inData.charType;
		playerType = inData.playerType;
		position = inData.position;
		rarelity = inData.rarelity;
		sex = inData.sex;
		attribute = inData.attribute;
		role = inData.role;
		charName = inData.charName;
		height = inData.height;
		charDistance = inData.charDistance;
		userData = new UserCharaData(inData.userData);
		levelType = inData.levelType;
		dropGaugeRate = new ScrFloat(0f);
		matchingIndex = inData.matchingIndex;
		matchingClass = inData.matchingClass;
		matchingPos = inData.matchingPos;
		rnd = new System.Random(inData.randomSeed);

		// Tick rates depend on type: heroes, raid or challenge bosses, other bosses, and monsters
		// each read their own battle parameters, and only bosses and monsters get a soul arts drop
		// rate.
		if(CharTypeExt.IsHeroType(charType)) {
			poisonDamageRate = SceneCharBattle.BattleParam.poisonDmgRateHero;
			burnDamageRate = SceneCharBattle.BattleParam.burnDmgRateHero;
			weaknessDamageRate = SceneCharBattle.BattleParam.weaknessDmgRateHero;
			trapDamageRate = SceneCharBattle.BattleParam.trapDmgRateHero;
		}
		else if(CharTypeExt.IsBossType(charType)) {
			if(GameTypeExt.IsRaidType(gameManager.GameType) || gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE) {
				// 侵攻戦のボス
				poisonDamageRate = SceneCharBattle.BattleParam.poisonDmgRateRaidBoss;
				burnDamageRate = SceneCharBattle.BattleParam.burnDmgRateRaidBoss;
				weaknessDamageRate = SceneCharBattle.BattleParam.weaknessDmgRateRaidBoss;
				trapDamageRate = SceneCharBattle.BattleParam.trapDmgRateRaidBoss;
			}
			else {
				// 通常戦闘のボス
				poisonDamageRate = SceneCharBattle.BattleParam.poisonDmgRateBoss;
				burnDamageRate = SceneCharBattle.BattleParam.burnDmgRateBoss;
				weaknessDamageRate = SceneCharBattle.BattleParam.weaknessDmgRateBoss;
				trapDamageRate = SceneCharBattle.BattleParam.trapDmgRateBoss;
			}
			DropGaugeRate = SceneCharBattle.BattleParam.soulArtsGaugeDropBoss;
		}
		else {
			poisonDamageRate = SceneCharBattle.BattleParam.poisonDmgRateMonster;
			burnDamageRate = SceneCharBattle.BattleParam.burnDmgRateMonster;
			weaknessDamageRate = SceneCharBattle.BattleParam.weaknessDmgRateMonster;
			trapDamageRate = SceneCharBattle.BattleParam.trapDmgRateMonster;
			DropGaugeRate = SceneCharBattle.BattleParam.soulArtsGaugeDropMonster;
		}

		raidCoef = new ScrFloat(1.0f);
		// FindIndex returns -1 when no entry matches, which leaves the coefficient at 1.
		int raidCoefIndex = Array.FindIndex(gameManager.QuestData.raidSpecialEffectList, item => item.charId == this.id);
		if(raidCoefIndex >= 0 && raidCoefIndex < gameManager.QuestData.raidSpecialEffectList.Length) {
			raidCoef.Val = gameManager.QuestData.raidSpecialEffectList[raidCoefIndex].coefficient;
		}

		// 陣形は所属しているチームの陣形
		belongFormation = inBelongFormation;
		if(belongFormation == null) {
			Debug.LogError("侵攻戦・キャラクターが所属する陣形が見つかりません(CharController.cs)");
		}

		// 陣形番号は追加していく
		formIndex = belongFormation.GetCharNum();
		// 陣形に自身を追加登録
		belongFormation.AddChar(this);

		// 初期位置は陣地位置
		transform.position = belongFormation.CalcCharPos(formIndex);
		transform.rotation = Quaternion.LookRotation(belongFormation.Direction);

		// The sign is flipped for a formation facing negative z so the push keeps the same side
		// relative to the facing.
		pushSign = belongFormation.CalcPushSign(formIndex);
		if(belongFormation.Direction.z < 0) {
			pushSign *= -1f;
		}

		isAutoAction = (playerType == PLAYER_TYPE.AI);
		isAutoSkill = (playerType == PLAYER_TYPE.AI);

		// アクションの目標位置は前方
		actionTargetPos = belongFormation.transform.position + belongFormation.Direction;

		List<BattleCollisionUnit> collisionList = new List<BattleCollisionUnit>();
		collisionList.Add(new BattleCollisionUnit(inData.collisionRadius));
		float drag = 2.0f;
		// Base initialization takes max HP, the collision list, height, weight, a fixed drag of 2
		// and the team.
		Initialize(
			inData.totalCharParam.hp,
			false,
			collisionList,
			inData.height,
			inData.weight,
			drag,
			belongFormation.BelongTeam
		);

		// ステータスの設定
		physicsAttack.Val = inData.totalCharParam.physicsAttack;
		magicAttack.Val = inData.totalCharParam.magicAttack;
		physicsDefence.Val = inData.totalCharParam.physicsDefence;
		magicDefence.Val = inData.totalCharParam.magicDefence;
		physicsReduceRate.Val = inData.totalCharParam.physicsReduceRate;
		magicReduceRate.Val = inData.totalCharParam.magicReduceRate;
		avoidRate.Val = inData.totalCharParam.avoidRate;

		// 目標位置
		goalPos = Vector3.zero;

		// 初期時間
		delayTime = (float)rnd.NextDouble() * inData.initialInterval;

		// 目標
		battleTarget = null;

		// パラメータの初期化
		buffList = new List<BuffParameter>();
		recoverBuffMask = 0;

		bBlowParam = null;

		abEffect = new AbnormalEffects();
		abEffect.initParam();

		for(int i = 0; i < resistRate.Length; i++) {
			resistRate[i] = 0f;
		}

		bInvalidAllDebuff = false;

		addDropGaugeRateByDefeat = 0f;
		healRateByDamage = 0f;

		addRecoverCoolTimePerMana = 0f;

		posCoefAtk = null;
		posCoefDef = null;

		attrCoefAtk = null;
		attrCoefDef = null;

		isRegistAction =  false;
		startedAction = null;

		this.appearWait = 0f;
		playEntryMotion = false;

		idleTime = 0f;
		idleWait = 3f + UnityEngine.Random.Range(-1f,1f);

		reqActionEffect = false;

		disableRevive = false;
		waitForRevive = false;
		alreadySetAbility = false;
		disableAbilityForDeath = false;
		killEnemyCount = 0;
		deathFriendCount = 0;

		// アクションの読み込み
		allActionList = new List<ActionBase>();
		CharBaseData.ActionDataBase actionDataBase = new CharBaseData.ActionDataBase(inData.actionSkill);
		// Heroes of SR rarity or higher with promoteNum 3 or more use the extended action data.
		if(CharTypeExt.IsHeroType(charType) && rarelity >= RARELITY.SR && userData.promoteNum >= 3) {
			//!< 進化時は専用のアクションがあったらそっちを設定する
			actionDataBase.actionObjectName = inData.actionSkill.actionObjectNameExt;
			actionDataBase.actionName = inData.actionSkill.actionNameExt;
			actionDataBase.actionText = inData.actionSkill.actionTextExt;
		}
		// Missing object names fall back to DummyAction so every character still gets an action
		// object.
		if(string.IsNullOrEmpty(actionDataBase.actionObjectName)) {
			actionDataBase.actionObjectName = "DummyAction";
		}
		GameObject actionObj = CharBattleUtil.GetSkill(actionDataBase.actionObjectName);
		ActionParamBase actionParam = actionObj.GetComponent<ActionParamBase>();
		if(actionParam == null) {
			Debug.LogError("侵攻戦・アクションスキルコンポーネントが見つかりません(CharController.cs)");
		}

		// The prefab only supplies parameters: the action is created from it, given level
		// actionSkillLevel - 1, and the object is then destroyed.
		actionSkill = actionParam.CreateAction();
		actionSkill.Initialize(
			this,
			actionDataBase,
			gameManager,
			bulletManager,
			cameraManager,
			stageManager,
			charBattleGUIManager,
			ActionBase.KIND.ACTION,
			userData.actionSkillLevel - 1,
			rnd.Next()
		);
		GameObject.Destroy(actionObj);
		allActionList.Add(actionSkill);

		// オートアタックの読み込み
		autoSkillList = new List<ActionBase>();
		for(int count = 0; count < inData.autoAttackList.Count; count++){
			CharBaseData.ActionDataBase atkDataBase = inData.autoAttackList[count];
			// Heroes with promoteNum 2 or more take the extended object name for their auto
			// attacks.
			if(CharTypeExt.IsHeroType(charType) && userData.promoteNum >= 2) {
				//!< 進化時は専用のアクションがあったらそっちを設定する
				atkDataBase.actionObjectName = inData.autoAttackList[count].actionObjectNameExt;
				atkDataBase.actionName = inData.autoAttackList[count].actionName;
				atkDataBase.actionText = inData.autoAttackList[count].actionText;
			}
			if(string.IsNullOrEmpty(atkDataBase.actionObjectName)) {
				atkDataBase.actionObjectName = "DummyAction";
			}
			GameObject atkObj = CharBattleUtil.GetSkill(atkDataBase.actionObjectName);
			ActionParamBase atkParam = atkObj.GetComponent<ActionParamBase>();
			if(atkParam == null) {
				Debug.LogError("侵攻戦・オートスキルコンポーネントが見つかりません(CharController.cs)");
			}

			autoSkillList.Add(atkParam.CreateAction());
			autoSkillList[count].Initialize(
				this,
				atkDataBase,
				gameManager,
				bulletManager,
				cameraManager,
				stageManager,
				charBattleGUIManager,
				ActionBase.KIND.AUTO,
				userData.autoAttackLevel - 1,
				rnd.Next()
			);
			GameObject.Destroy(atkObj);
			allActionList.Add(autoSkillList[count]);
			// Heroes stop after the first auto attack, so their rotation entries must all be 0.
			if(CharTypeExt.IsHeroType(charType)) {
				break;	// ヒーローのオートスキルは1番目のみ
			}
		}

		// ローテーションの読み込み
		rotationList = new List<int>(inData.rotationList);
		rotationIndex = -1;

		foreach(int rotation in rotationList) {
			if(rotation >= autoSkillList.Count ) {
				Debug.LogError("侵攻戦・オートスキルローテーションが不正です(CharController.cs)");
			}
		}

		// 魅了時のオートアタックの読み込み
		GameObject charmedObj = CharBattleUtil.GetSkill("CharmedAction");
		ActionCodeAttack charmedParam = charmedObj.GetComponent<ActionCodeAttack>();
		if(charmedParam == null) {
			Debug.LogError("侵攻戦・オートスキルコンポーネントが見つかりません(CharController.cs)");
		}

		// The charmed action has no data of its own and always uses level 0.
		charmedAction = charmedParam.CreateCharmedAction();
		charmedAction.Initialize(
			this,
			null,
			gameManager,
			bulletManager,
			cameraManager,
			stageManager,
			charBattleGUIManager,
			ActionBase.KIND.AUTO,
			0,
			rnd.Next()
		);
		GameObject.Destroy(charmedObj);
		allActionList.Add(charmedAction);

		// クラススキルの読み込み
		mediumSkillList = new List<MediumSkill>();
		// Class skills exist only in MULTI_COOP; player-controlled characters also load a voice
		// sheet for each.
		if(gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP) {
			for(int count = 0; count < inData.classSkillList.Count; count++){
				MediumSkill dat;
				dat = new MediumSkill();
				MediumData.ClassSkillData atkDataBase = inData.classSkillList[count];
				if(string.IsNullOrEmpty(atkDataBase.actionObjectName)) {
					atkDataBase.actionObjectName = "DummyAction";
				}
				GameObject atkObj = CharBattleUtil.GetSkill(atkDataBase.actionObjectName);
				ActionParamBase atkParam = atkObj.GetComponent<ActionParamBase>();
				if(atkParam == null) {
					Debug.LogError("侵攻戦・オートスキルコンポーネントが見つかりません(CharController.cs)");
				}

				dat.id = atkDataBase.id;
				dat.classSkill = atkParam.CreateAction();
				dat.classSkill.Initialize(
					this,
					atkDataBase,
					gameManager,
					bulletManager,
					cameraManager,
					stageManager,
					charBattleGUIManager,
					ActionBase.KIND.CLASS,
					atkDataBase.level - 1,
					rnd.Next()
				);
				if(playerType == PLAYER_TYPE.PLAYER) {
					dat.sheetName = SoundManager.CharaIdToSheet(dat.id, CHAR_TYPE.HERO);
					SoundManager.LoadCueSheet(dat.sheetName);
				}
				else {
					dat.sheetName = null;
				}
				dat.voice = atkDataBase.voice;

				mediumSkillList.Add(dat);
				GameObject.Destroy(atkObj);
				allActionList.Add(dat.classSkill);
			}
		}

		// ソウルアーツの読み込み
		string soulArtsObjectName = inData.soulArts.actionObjectName;
		// In PVP a character without the PVPSA role gets DummySkl as its soul arts.
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP && !IsPvpSA) {
			soulArtsObjectName = null;
		}
		if(string.IsNullOrEmpty(soulArtsObjectName)) {
			soulArtsObjectName = "DummySkl";
		}
		GameObject soulArtsObj = CharBattleUtil.GetSkill(soulArtsObjectName);
		SkillParamBase soulArtsParam = soulArtsObj.GetComponent<SkillParamBase>();
		if(soulArtsParam == null) {
			Debug.LogError("侵攻戦・スキルコンポーネントが見つかりません(CharController.cs)");
		}

		soulArts = soulArtsParam.CreateSkill();
		SkillBase.START_COND soulArtsCond = SkillBase.START_COND.ALWAYS;
		float soulArtsParam_ = 0.0f;
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP && belongFormation.PvpSoulArtsCond != null) {
			soulArtsCond = belongFormation.PvpSoulArtsCond.cond;
			soulArtsParam_ = belongFormation.PvpSoulArtsCond.param;
		}
		soulArts.Initialize(
			this,
			(soulArts is DummyArtsSkill) ? null : inData.soulArts,
			userData.soulArtsLevel - 1,
			(soulArts is DummyArtsSkill) ? false : true,
			belongFormation,
			gameManager,
			skillManager,
			inTimeStopManager,
			charBattleGUIManager,
			charManager,
			cameraManager,
			stageManager,
			soulArtsCond,
			soulArtsParam_
		);
		// The real soul arts object is loaded again for PVP characters without PVPSA, so leader
		// skills and the last-boss camera data still come from it.
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP && !IsPvpSA) {
			GameObject.Destroy(soulArtsObj);
			soulArtsObj = null;
			soulArtsObjectName = inData.soulArts.actionObjectName;
			if(string.IsNullOrEmpty(soulArtsObjectName)) {
				soulArtsObjectName = "DummySkl";
			}
			soulArtsObj = CharBattleUtil.GetSkill(soulArtsObjectName);
		}

		// リーダースキルの読み込み
		leaderSkillList = new List<AbnormalParameter>();
		LeaderSkillParameter[] soulArtsLD = soulArtsObj.GetComponents<LeaderSkillParameter>();
		if(soulArtsLD.Length > 0) {
			foreach(var param in soulArtsLD) {
				leaderSkillList.Add(new AbnormalParameter(param));
			}
		}
		// In LASTBOSS games a boss's camera parameter component is copied onto the formation's
		// object.
		if(gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS &&
			CharTypeExt.IsBossType(charType)) {
			CameraPlayingLastBossParam param = soulArtsObj.GetComponent<CameraPlayingLastBossParam>();
			if(param != null) {
				ProjectUtil.CopyComponent(belongFormation.gameObject, param).hideFlags = HideFlags.None;
			}
		}

		GameObject.Destroy(soulArtsObj);

		// 使用権の委譲
		if(soulArts.IsSelected) {
			belongFormation.SkillUserList.Add(this);
		}

		// アビリティの読み込み
		abilityList = new List<AbilitySkill>();
		// Heroes need promoteNum 1 for any ability and 4 for more than the first. Example:
		// promoteNum 2 loads only abilityList[0].
		for(int count = 0; count < inData.abilityList.Count; count++) {
			if(CharTypeExt.IsHeroType(charType)) {
				if(userData.promoteNum < 1) {
					break;
				}
				else if(userData.promoteNum < 4 && count > 0) {
					break;
				}
			}
			LoadAbility(inData.abilityList[count]);
		}
		if(userData.equipAccessory != null) {
			for(int count = 0; count < userData.equipAccessory.Length; count++) {
				// Empty accessory slots and ids that do not resolve to an accessory are skipped.
				if(userData.equipAccessory[count] == ItemData.ITEM_ID_INVALID) {continue;}
				ItemAccessory item = ItemUtil.GetItemModel(userData.equipAccessory[count]) as ItemAccessory;
				if(item == null) {continue;}
				LoadAbility(item.ability);
			}
		}
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP && belongFormation.PvpMediumAbilityList != null) {
			foreach(var ability in belongFormation.PvpMediumAbilityList) {
				// PVP formation abilities load with level ability.level - 1, floored at 0.
				LoadAbility(ability, Mathf.Max(0, ability.level - 1), true);
			}
		}

		// キャラモデルの表示
		charDispController = new CharDispController();
		if(CharTypeExt.IsHeroType(charType)) {
			if(!soulArts.IsSelected) {
				// Heroes without a selected soul arts keep only the first two option effects.
				if(inData.optEffectList.Count > 2) {
					int removeNum = inData.optEffectList.Count - 2;
					inData.optEffectList.RemoveRange(2, removeNum);
				}
			}
		}
		charDispController.Initialize(this, cameraManager, inTimeStopManager, inData.modelPrefabName, inData.optEffectList);
		SetMotion(MotionManager.MOTION_TYPE.IDLING_LP);
		UpdateCollisionPos();

		//パーツの作成
		partsList = new List<CharPartsController>();
		if(inData.partsList.Count > 0) {
			foreach(CharPartsParam param in inData.partsList) {
				GameObject partsObsj = AssetUtil.InstantiateEmptyGameObject();
				partsObsj.name = "PartsUnit" + partsList.Count.ToString("D2");
				CharPartsController controller = partsObsj.AddComponent<CharPartsController>();
				controller.Initialize(param, this, gameManager, cameraManager, inData.partsHpCoeff);
				partsList.Add(controller);
				// Each part can enable or disable one auto skill by index; values outside
				// autoSkillList are ignored.
				if(controller.EnableAutoAttack >= 0 && controller.EnableAutoAttack < autoSkillList.Count) {
					autoSkillList[controller.EnableAutoAttack].AddEnableParts(controller);
				}
				if(controller.DestroyedAutoAttack >= 0 && controller.DestroyedAutoAttack < autoSkillList.Count) {
					autoSkillList[controller.DestroyedAutoAttack].AddDisableParts(controller);
				}
			}
		}

		// The first rotation step runs after the parts are linked, so CheckPartsDepend sees them.
		ShiftNextAutoSkill();

		// サウンドデータの取得
		sheetName = SoundManager.CharaIdToSheet(id, charType);
		belongTeam.AddChar(this);

		// The character starts hidden with status HIDE until Revive makes it visible.
		HideChar();
	}

	/// <summary>
	/// ロード開始処理
	/// </summary>
	public override void ReqLoad(int inPriority)
	{
		// Load requests are tagged with the current scene type and the given priority.
		System.Type sceneType = SceneManager.GetInstance().Scene.GetType();

		// モデルアセットのロードを要求
		AssetUtil.LoadAssetBundle("CharBattle/Char/" + charDispController.MainModelName, sceneType, inPriority);

		// A boss atlas is only requested if the GUI manager has not preloaded it and the bundle is
		// neither loading nor loaded.
		if(CharTypeExt.IsBossType(charType) && !charBattleGUIManager.PreloadCharAtlas(id)) {
			// ボスのアトラスをロード
			string assetName = "Card/CharBattle/card_cb_" + id.ToString("D4");
			if(!AssetUtil.IsLoadingAssetBundle(assetName) && !AssetUtil.CheckAssetBundleLoaded(assetName)) {
				AssetUtil.LoadAssetBundle(assetName, sceneType, inPriority);
			}
		}

		// アクションのロードを要求
		foreach(ActionBase action in allActionList) {
			action.ReqLoadAsset(inPriority);
		}

		// クラススキルのロードを要求
		foreach(MediumSkill skill in mediumSkillList) {
			if(skill.sheetName != null) {
				AssetUtil.LoadSound(skill.sheetName, sceneType, inPriority);
			}
		}

		// ソウルアーツのロードを要求
		soulArts.ReqLoadAsset(inPriority);

		// 装備オプションエフェクトのロード要求
		charDispController.LoadOptionEffect();

		// キャラボイスをロード
		AssetUtil.LoadSound(sheetName, sceneType, inPriority);
	}

	/// <summary>
	/// ロード終了処理
	/// </summary>
	public override void FinishLoad()
	{
		// The model is hidden right after it is created; the model bundle is unloaded once
		// instantiated.
		if(charDispController.InstantiateModel()) {
			charDispController.SetVisible(false, 0f);
		}
		AssetUtil.UnloadAssetBundle("CharBattle/Char/" + charDispController.MainModelName, SceneManager.GetInstance().Scene.GetType(), true);

		if(CharTypeExt.IsBossType(charType)) {
			charBattleGUIManager.PreloadCharAtlas(id);
		}

		// Parts are parented and given their own HUDs after the model exists.
		charBattleGUIManager.AddHud(this);
		foreach(var partsController in partsList) {
			partsController.SetParent();
			charBattleGUIManager.AddHud(partsController);
		}

		// アクションのアセットキャッシング
		foreach(ActionBase action in allActionList) {
			action.CacheAsset();
		}

		// ソウルアーツのアセットキャッシング
		soulArts.FinishLoadAsset();

		// キャラボイスのキャッシング
		SoundManager.LoadCueSheet(this.sheetName);

		// ミディアムスキルのボイスキャッシング
		foreach(MediumSkill skill in mediumSkillList) {
			if(skill.sheetName != null) {
				SoundManager.LoadCueSheet(skill.sheetName);
			}
		}


		// バトル用装備オプションエフェクトを有効化
		SetBattleOptionEffect(true);
	}

	/// <summary>
	/// 該当する参加者IDからオブジェクト本体を消す
	/// </summary>
	public override void Dest()
	{
		// Option effects and HUDs are removed before the model is destroyed; parts are reparented
		// under this object first.
		base.Dest();

		// バトル用装備オプションエフェクトを無効化
		SetBattleOptionEffect(false);

		if(guiHud != null) {
			charBattleGUIManager.RemoveHud(guiHud);
			guiHud = null;
		}
		foreach(var partsController in partsList) {
			partsController.transform.SetParent(transform, false);
			if(partsController.GuiHud != null) {
				charBattleGUIManager.RemoveHud(partsController.GuiHud);
				partsController.GuiHud = null;
			}
		}
		charDispController.DestroyModel();
	}

	/// <summary>
	/// キャラ用アセットのアンロード
	/// </summary>
	public override void Unload()
	{
		// A boss atlas is only deleted if the boss is outside the team's current formation and no
		// character there has the same id.
		System.Type sceneType = SceneManager.GetInstance().Scene.GetType();

		foreach(ActionBase action in allActionList) {
			action.UnloadAsset();
		}

		// クラススキルのアンロード
		foreach(MediumSkill skill in mediumSkillList) {
			if(skill.sheetName != null) {
				SoundManager.UnloadCueSheet(skill.sheetName);
			}
		}

		// 装備オプションエフェクトをアンロード
		charDispController.UnloadOptionEffect();

		// ボスの場合は使用しないフォーメーションに所属してるかもしれないので注意
		if(CharTypeExt.IsBossType(charType) && belongFormation != belongTeam.CurrentFormation && !belongTeam.CurrentFormation.CharList.Exists(item => item.Id == this.id)) {
			charBattleGUIManager.DeleteCharAtlas(id);
		}

		SoundManager.UnloadCueSheet(this.sheetName);
	}

	/// <summary>
	/// 戦闘キャラの更新処理
	/// </summary>
	/// <param name="deltaTime">フレームレート</param>
	public override void ProjectUpdate(float deltaTime)
	{
		// Frame order: appearance, idle accent, interrupts, base update, parts, actions, view, aim
		// markers, target, battle goal, then soul arts, movement and auto attack.
		startedAction = null;

		// 利用可能状態ではない時は行動しない
		if(!IsAvailable()) {return;}

		// 死亡チェック、死亡時は処理しない
		if(unitStatus == UNIT_STATUS.LIVE) {
			if(CheckDeath()) {return;}
			if(appearWait > 0) {
				// The countdown pauses under the INTERVAL camera for everyone and under the START
				// camera for enemies only, since && binds tighter than ||.
				if(cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.INTERVAL ||
					cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.START &&
					belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY) {
				}
				else {
					appearWait = Mathf.Max(0.0f, appearWait - deltaTime);
				}
				if(appearWait <= 0) {
					// Non-PVP enemies in a moving boss formation with a boss auth name play the
					// ENTRY motion; other enemies fade in with the monster appear effect, and
					// allies fade in with a camera shake.
					if(belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY && gameManager.GameType != GameManager.GAME_TYPE.PVP) {
						if(belongFormation.FormState == FormationController.FORMATION_STATE.MOVE && belongFormation.IsBossFormation() && belongFormation.BossAuthName != string.Empty) {
							charDispController.SetVisible(true, 0f);
							charDispController.SetMotion(MotionManager.MOTION_TYPE.ENTRY);
						}
						else {
							charDispController.SetVisible(true, 0.001f);
							SetHitEffect(EFFECT_TYPE.APPEAR_MONSTER, false, Vector3.forward, 0f, height);
						}

					}
					else {
						charDispController.SetVisible(true, 0.25f);
						SetHitEffect(EFFECT_TYPE.APPEAR_HERO, false, Vector3.forward);
						cameraManager.ReqShake(0.2f, CameraManager.SHAKE_TYPE.DAMP, new Vector2(0.0f, 0.5f));
					}
				}
			}
			// 一旦ゼロ以下になるか、生存のまま初期化時
			else if(appearWait < 0) {
				appearWait = 0;
				charDispController.SetVisible(true, 0.35f);
				SetHitEffect(EFFECT_TYPE.REVIVE, false, Vector3.forward);
			}
		}

		// アイドリングが継続した場合のアクセント
		if(GetMotionType() == MotionManager.MOTION_TYPE.IDLING_LP) {
			idleTime += deltaTime;
			// Only continuous idling counts; any other motion resets the timer.
			if(idleTime > idleWait) {
				SetMotion(MotionManager.MOTION_TYPE.ACCENT);
				idleWait = 3f + UnityEngine.Random.Range(-1f,1f);
			}
		}
		else {
			idleTime = 0f;
		}

		// 陣形に合わせてアクションを停止する
		if(belongFormation.FormState == FormationController.FORMATION_STATE.MOVE) {
			DisableAllAction();
		}
		// 中断条件を満たしたアクションを停止する
		else {
			foreach(ActionBase skill in allActionList) {
				if(skill.CheckBreakAction()) {
					skill.StopAction();
				}
			}
		}

		// 行動ゲージ完了の下地Update
		BaseProjectUpdate();

		// パーツの更新
		foreach(CharPartsController partsController in partsList) {
			partsController.ProjectUpdate(deltaTime);
		}

		// アクションの更新
		foreach(ActionBase action in allActionList) {
			action.ProjectUpdate();
		}

		// ビューの更新
		charDispController.ProjectUpdate();

		// 誰のロックオンサークル更新
		List<UnitBase> AimTargetMarkerCheck = new List<UnitBase>();
		// Lock-on markers are shown only when the action skill's hit preview has units.
		AimTargetMarkerCheck.AddRange(actionSkill.EmulateHitUnit);
		if(AimTargetMarkerCheck.Count > 0) {
			charBattleGUIManager.SetAimedMarker(AimTargetMarkerCheck);
		}

		// ターゲットの検索（戦闘時のみ）
		CheckTarget();
		if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			CheckBattleGoal();
		}

		// 行動不能状態
		bool actionStopStatus = IsStun | IsFreeze | IsPetro;

		// ソウルアーツの発動チェック
		if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			// 戦闘移動できる段階で止まる
			if(IsAnyActionNow()) {return;}
			// ブローを受けている間も止まる
			if(bBlowParam != null) {return;}
			// 行動不能中は止まる
			if(actionStopStatus) {return;}
		}
		if(isAutoSkill) {
			// A started soul arts ends the frame, so no movement or auto attack follows it.
			if(soulArts.CheckAISkill()) {
				StartSoulArts();
				return;
			}
		}

		if(!CharMove(deltaTime)) {
			// On arrival the run motion is reset and the unit faces the formation direction again,
			// before any pending ENTRY motion.
			if(GetMotionType() == MotionManager.MOTION_TYPE.RUN_LP) {
				ResetMotion();
				transform.rotation = Quaternion.LookRotation(belongFormation.Direction);
			}
	
			if(playEntryMotion) {
				SetMotion(MotionManager.MOTION_TYPE.ENTRY);
				playEntryMotion = false;
			}
			// 通常移動を終了した
			// 戦闘移動も終了している
			// スキルを発動していない（モーションは関係無い）
			CharAutoAttack();
		}
	}

	/// <summary>
	/// Update の次に行う更新。時間に関するパラメータの更新
	/// </summary>
	/// <param name="deltaTime">フレームレート</param>
	public override void DoCount(float deltaTime)
	{
		// Delay and action timers only advance for available units in battle, while display and
		// part timers advance always.
		if(IsAvailable()) {
			if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
				delayTime = Mathf.Max(0f, delayTime - deltaTime);
				foreach(ActionBase action in allActionList) {
					action.DoCount(deltaTime);
				}
			}
		}

		charDispController.DoCount(deltaTime);
		foreach(CharPartsController parts in partsList) {
			parts.DoCount(deltaTime);
		}

		// バフの処理
		if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			// BuffCheck runs before the countdown, so buffs that BuffCheck sets to duration 0 are
			// removed in the same call.
			BuffCheck();
		}

		// バフのカウントダウン
		BuffCountDown(deltaTime);
	}

	/// <summary>
	/// 攻撃を受けた時のノックバック
	/// </summary>
	/// <param name="deltaTime">フレームレート</param>
	public void Pushing(float deltaTime)
	{
		if(bBlowParam != null && bBlowParam.BlowTime > 0f) {
			// Moves only for the remaining blow time. Example: Speed 4, BlowTime 0.1 and a 0.016 s
			// frame give 0.064 along the direction.
			float actTime = Mathf.Min(deltaTime, bBlowParam.BlowTime);
			Vector3 newPos = transform.position;
			newPos += bBlowParam.Direction * (bBlowParam.Speed * actTime);
			transform.position = newPos;
		}
	}

	/// <summary>
	/// ProjectUpdate の次に行う後続更新。プロジェクションマテリアルの更新
	/// </summary>
	public void ProjectLateUpdate()
	{
		charDispController.ProjectLateUpdate();

		// The start effect requested through ReqActionEffect plays once here and the request is
		// cleared.
		if(reqActionEffect) {
			SetHitEffect(EFFECT_TYPE.ACTION_START, false, Vector3.forward);
			reqActionEffect = false;
		}
	}

	/// <summary>
	/// アクション開始
	/// </summary>
	public void StartAction(bool inAutoActivate = false)
	{
		if(!IsAvailable()) {return;}
		if(!actionSkill.CanAction()) {return;}

		MultiDataManager mdm = gameManager.GetMultiDataManager;
		if(mdm != null) {
			// With a multi data manager only the owning client sends the start; the action itself
			// runs later through StartActionMulti.
			if(MatchingIndexMulti == mdm.MyIndex) {
				mdm.ReqSendActionStart(UnitId, DefaultTarget.UnitId, rnd.Next(), inAutoActivate);
			}
		}
		else {
			// A boss action leaves running auto attacks alone; any other action stops them first.
			if(!actionSkill.IsBossAction()) {
				foreach(ActionBase action in autoSkillList) {
					if(action.IsActionNow) {
						action.StopAction();
					}
				}
				if(charmedAction.IsActionNow) {
					charmedAction.StopAction();
				}
			}
			actionSkill.StartAction();
			// Auto activation releases the charge at once.
			if(inAutoActivate) {
				actionSkill.RestartAction();
			}
		}
	}

	public void StartActionMulti(UnitBase inTargetUnit, int inRandomSeed, bool inAutoActivate)
	{
		if(!IsAvailable()) {return;}
		// CanAction(true) is the check used for starts coming through the multiplayer path.
		if(!actionSkill.CanAction(true)) {return;}

		// オートアタック停止
		if(!actionSkill.IsBossAction()) {
			foreach(ActionBase action in autoSkillList) {
				if(action.IsActionNow) {
					action.StopAction();
				}
			}
			if(charmedAction.IsActionNow) {
				charmedAction.StopAction();
			}
		}

		actionSkill.StartAction(inTargetUnit, inRandomSeed);
		if(inAutoActivate) {
			actionSkill.RestartAction();
		}
	}

	/// <summary>
	/// 長押し時のアクションの更新
	/// </summary>
	public void RestartAction()
	{
		if(!IsAvailable()) {return;}
		// Only a charging action can be released.
		if(!actionSkill.IsChargeNow()) {return;}
		MultiDataManager mdm = gameManager.GetMultiDataManager;
		if(mdm != null) {
			if(MatchingIndexMulti == mdm.MyIndex) {
				mdm.ReqSendActionRestart(UnitId);
			}
		}
		else {
			actionSkill.RestartAction();
		}
	}

	public void RestartActionMulti()
	{
		if(!IsAvailable()) {return;}
		if(!actionSkill.IsChargeNow()) {return;}
		actionSkill.RestartAction();
	}


	/// <summary>
	/// クラススキル開始
	/// </summary>
	public void StartClassSkill(int inIdx)
	{
		if(!IsAvailable()) {return;}
		// Indices past the class skill list are ignored.
		if(inIdx >= mediumSkillList.Count) {return;}

		if(!mediumSkillList[inIdx].classSkill.CanAction()) {return;}

		MultiDataManager mdm = gameManager.GetMultiDataManager;
		if(mdm != null) {
			if(MatchingIndexMulti == mdm.MyIndex) {
				mdm.ReqSendClassSkillStart(UnitId, inIdx, DefaultTarget.UnitId, rnd.Next());
			}
		}
		else {
			// A class skill stops the action skill and every running auto attack, boss action or
			// not.
			actionSkill.StopAction();
			foreach(ActionBase action in autoSkillList) {
				if(action.IsActionNow) {
					action.StopAction();
				}
			}
			if(charmedAction.IsActionNow) {
				charmedAction.StopAction();
			}

			mediumSkillList[inIdx].classSkill.StartAction();
		}
		// The cut-in and voice play on every call that passes the checks, in both the multiplayer
		// and local paths.
		PlayMediumCutin(inIdx);
	}
	public void StartClassSkillMulti(int inIdx, UnitBase inTargetUnit, int inRandomSeed)
	{
		if(!IsAvailable()) {return;}
		if(inIdx >= mediumSkillList.Count) {return;}

		if(!mediumSkillList[inIdx].classSkill.CanAction(true)) {return;}

		actionSkill.StopAction();
		foreach(ActionBase action in autoSkillList) {
			if(action.IsActionNow) {
				action.StopAction();
			}
		}
		if(charmedAction.IsActionNow) {
			charmedAction.StopAction();
		}

		mediumSkillList[inIdx].classSkill.StartAction(inTargetUnit, inRandomSeed);
		PlayMediumCutin(inIdx);
	}

	/// <summary>
	/// ソウルアーツを利用予約に送る
	/// </summary>
	public void StartSoulArts()
	{
		if(!IsAvailable()) {return;}
		if(!soulArts.CanSkill(false)) {return;}
		float scaleCost = 1f;
		// A negative cost scales by the formation's action stock when above 1. Example: stock 3
		// gives scale 3; stock 0 or 1 gives 1.
		if(soulArts.Cost < 0) {
			if(belongFormation.NowActionStock > 1) {
				scaleCost = (float)belongFormation.NowActionStock;
			}
		}
		MultiDataManager mdm = gameManager.GetMultiDataManager;
		if(mdm != null) {
			if(MatchingIndexMulti == mdm.MyIndex) {
				// Only one soul arts order may be pending at a time.
				if(skillManager.IsOrderSkill()) {return;}
				int randomSeed = rnd.Next();
				mdm.ReqSendSoulArtsOrder(UnitId, DefaultTarget.UnitId, randomSeed, scaleCost);
			}
		}
		else {
			if(skillManager.IsOrderSkill()) {return;}
			skillManager.OrderSkill(soulArts, DefaultTarget, rnd.Next(), scaleCost);
		}
	}

	public void StartSoulArtsMulti(UnitBase inTargetUnit, int inRandomSeed, float inCostScale)
	{
		if(!IsAvailable()) {return;}
		if(!soulArts.CanSkill(true)) {return;}
		skillManager.OrderSkill(soulArts, inTargetUnit, inRandomSeed, inCostScale);
	}

	/// <summary>
	/// モーションの再生
	/// </summary>
	/// <param name="inType">モーションの種類</param>
	public void SetMotion(MotionManager.MOTION_TYPE inType, bool isRedoing = false, bool isForce = false)
	{
		charDispController.SetMotion(inType, isRedoing, isForce);
	}

	/// <summary>
	/// モーションを待機状態に戻す
	/// </summary>
	public void ResetMotion()
	{
		SetMotion(MotionManager.MOTION_TYPE.IDLING_LP);
		ResetMotionSpeed();
	}

	/// <summary>
	/// モーションの速度を変更する
	/// </summary>
	/// <param name="inSpeed">モーションを変更する速度の倍率</param>
	public void SetMotionSpeed(float inSpeed)
	{
		charDispController.SetMotionSpeed(inSpeed);
	}

	/// <summary>
	/// モーション速度を変更させる要因を解除し再生速度を通常に戻す
	/// </summary>
	public void ResetMotionSpeed()
	{
		// In battle, freeze and stone keep the motion frozen, so the speed is only reset when
		// neither is active.
		if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
			if(IsFreeze || IsPetro) {
				return;
			}
		}
		charDispController.SetMotionSpeed(1f);
	}

	/// <summary>
	/// 現在再生されているモーションの種類を取得
	/// </summary>
	/// <returns>モーションの種類</returns>
	public MotionManager.MOTION_TYPE GetMotionType()
	{
		return charDispController.GetMotionType();
	}

	/// <summary>
	/// 指定したモーションのモーションの長さを取得する
	/// </summary>
	/// <param name="inType">モーション種別</param>
	/// <returns>モーション時間(sec)</returns>
	public float GetMotionLength(MotionManager.MOTION_TYPE inType)
	{
		return charDispController.GetMotionLength(inType);
	}

	/// <summary>
	/// 現在のモーションの残り時間を取得
	/// </summary>
	/// <returns>モーションの残り再生時間</returns>
	public float GetMotionTimeLeft()
	{
		return charDispController.GetMotionTimeLeft();
	}

	/// <summary>
	/// ダメージを受けた
	/// </summary>
	/// <param name="inBasePower">ダメージ量</param>
	/// <param name="inType">ダメージタイプ</param>
	/// <returns>true : ダメージを受けた</returns>
	public override bool ReceiveDamage(float inBasePower, float inAddPower, float inPowerCoefficient, UnitBase.DAMAGE_TYPE inType, float inCriticalCoefficient, float inSynergyCoefficient, float inReduceRate, float inHitRate, float inAttackScale, UnitBase inAttackedUnit, bool isSkill, ref bool bCritical)
	{
		// Reactions follow only when the base call reports damage and the game has reached
		// PLAYING.
		bool bDamaged = base.ReceiveDamage(inBasePower, inAddPower, inPowerCoefficient, inType, inCriticalCoefficient, inSynergyCoefficient, inReduceRate, inHitRate, inAttackScale, inAttackedUnit, isSkill, ref bCritical);

		if(bDamaged) {
			if(gameManager.GameState >= GameManager.GAME_STATUS.PLAYING) {

				// アニメーションモーション割り込み
				charDispController.ReqCharaDamage();
				// 行動中では無い場合（モーションを確認する必要無し）
				if(!IsAnyActionNow() && !IsFreeze && !IsPetro && Weight <= 0) {
					// 何かのモーションの
					if(GetMotionType() == MotionManager.MOTION_TYPE.DAMAGE_S) {
						if(charDispController.GetMotionTimePast() >= 0.5f) {
							SetMotion(MotionManager.MOTION_TYPE.DAMAGE_S, true);
						}
					}
					else {
						SetMotion(MotionManager.MOTION_TYPE.DAMAGE_S, true);
					}
				}

				foreach(var action in allActionList) {
					// A charging defence action fires a counter bullet at the attacker, sized by
					// the last damage.
					if(action is ActionDefence && action.IsActionNow && action.IsChargeNow() && inAttackedUnit != null && LastDamage > 0) {
						BulletBase counterBullet = ((ActionDefence)action).LaunchCounterBullet(inAttackedUnit, LastDamage);
						if(counterBullet != null) {
							bulletManager.AddBullet(counterBullet);
						}
					}
				}

				AddReceivedDamageToAction((int)LastDamage, isSkill);

				// 敵がクリティカルを受けた場合はズームを解除
				if(bCritical && belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY) {
					cameraManager.CancelZoom();
				}
			}
		}
		return bDamaged;
	}

	public override void ReceiveHeal(float inPower, float inSynergyCoefficient = 0f)
	{
		// Curse blocks every heal that goes through this override, including AUTO_HEAL ticks.
		if(abEffect.Check(AbnormalStatus.TYPE.CURSE)) {return;}
		base.ReceiveHeal(inPower, inSynergyCoefficient);
	}

	public override void CallbackUnitDeath()
	{
		base.CallbackUnitDeath();
		// An enemy's death cancels any camera zoom.
		if(belongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY) {
			cameraManager.CancelZoom();
		}
	}

	/// <summary>
	/// アクションが可能か
	/// </summary>
	/// <returns>true : 可能</returns>
	public bool CanAction()
	{
		if(!IsAvailable()) {return false;}
		if(!actionSkill.CanAction()) {return false;}
		return true;
	}

	/// <summary>
	/// mediumスキルの取得
	/// </summary>
	/// <returns>mediumスキルクラス</returns>
	public ActionBase GetClassSkill(int idx)
	{
		if(idx >= mediumSkillList.Count) {
			return null;
		}
		return mediumSkillList[idx].classSkill;
	}

	#endregion // Public メソッド

	#region アクション関係

	/// <summary>
	/// アクションを無効化
	/// </summary>
	public void DisableAllAction()
	{
		foreach(ActionBase skill in allActionList) {
			skill.StopAction();
		}
	}

	#endregion // アクション関係

	#region UnitBase 実装
	/// <summary>
	/// バフを追加する
	/// </summary>
	/// <param name="inBP">状態異常情報</param>
	public override void AddBuff(BuffParameter inBP)
	{
		// Ability buffs are accepted even while unavailable, so abilities can be set before the
		// character appears.
		if(!IsAvailable() && inBP.category != BuffParameter.BUFF_CATEGORY.ABILITY) {return;}
		if(InvalidAllDebuff && inBP.type == BuffParameter.PAEAMETER_TYPE.DEBUFF) {return;}

		// 状態異常バフだった場合
		if(inBP.abnormalParam != null) {
			// リカバリーだった場合
			if(inBP.abnormalParam.type == AbnormalStatus.TYPE.RECOVER) {
				// RECOVER never enters the list; its mask clears matching buffs in the next
				// BuffCheck.
				recoverBuffMask |= inBP.abnormalParam.recoverMask;
				return;
			}

			// 毒, 火傷, HP回復, 衰弱の場合は、インターバル付き状態異常なのでインターバルは必須
			if(inBP.abnormalParam.type == AbnormalStatus.TYPE.POISON ||
				inBP.abnormalParam.type == AbnormalStatus.TYPE.BURN ||
				inBP.abnormalParam.type == AbnormalStatus.TYPE.AUTO_HEAL ||
				inBP.abnormalParam.type == AbnormalStatus.TYPE.WEAKNESS) {
				// 既存状態異常に同じ種類が無いか確認
				if(inBP.DurationTime > 0f) {
					foreach(BuffParameter blankBuff in BuffList) {
						if(blankBuff.abnormalParam == null) {
							continue;	// 状態異常が設定されていなければ無視
						}
						// Example: poison with interval 1 and 3 s left plus a new 2 s poison with
						// interval 1 gives one buff with 5 s; the new buff is dropped.
						if(blankBuff.abnormalParam.type == inBP.abnormalParam.type &&
							Mathf.Approximately(blankBuff.abnormalParam.ContinuousInterval, inBP.abnormalParam.ContinuousInterval)) {
							// 同じ種類且つ、同じインターバル時間（効果時間）の場合は上書きせず追加して終わる
							blankBuff.DurationTime += inBP.DurationTime;
							return;
						}
					}
				}
				// A new damage-over-time buff gets a 0.01 s interval so its first tick comes on
				// the next countdown.
				inBP.Interval = 0.01f;	// 初回発動
			}	// インスタントデスの場合は上書き可を指定
			else if(inBP.abnormalParam.type == AbnormalStatus.TYPE.INSTANT_DEATH) {
				// 既に別のインスタントデスがかかっていたら無視する
				if(IsAbnormal(inBP.abnormalParam.type)) {
					return;
				}
				// Durations of 0 or less are raised to 0.01 s so the countdown still reaches the
				// expiry step.
				inBP.DurationTime = Mathf.Max(0.01f, inBP.DurationTime);
			}   // スタンの場合は、強靭でない物は溶かす
			else if(inBP.abnormalParam.type == AbnormalStatus.TYPE.STUN ||
				inBP.abnormalParam.type == AbnormalStatus.TYPE.STONE ||
				inBP.abnormalParam.type == AbnormalStatus.TYPE.FREEZE) {
				// Heavy units keep going: with Weight at 8 or more and the action running, stun,
				// stone and freeze are rejected.
				if(Weight >= ACTION_UNSTOPPABLE && actionSkill.IsActionNow) {
					return;
				}
			}
		}

		// バフ追加
		BuffList.Add(inBP);
	}


	/// <summary>
	/// ブローバフを追加する
	/// </summary>
	/// <param name="inBP">ブローパラメータ</param>
	public void AddBlow(BuffParameter inBP)
	{
		if(!IsAvailable()) {return;}
		if(InvalidAllDebuff) {return;}
		// Stone also blocks new blows.
		if(IsPetro) {return;}
		// バフ追加
		BuffList.Add(inBP);
	}

	/// <summary>
	/// 状態異常の確認
	/// </summary>
	/// <param name="inAP">状態異常情報</param>
	/// <param name="inCategory">バフのカテゴリ</param>
	/// <param name="inBuffType">バフの種類</param>
	/// <param name="inTimeScale">継続時間に対するスケーリング</param>
	/// <param name="inAddScale">能力加算値に対するスケーリング</param>
	public override void CheckAbnormalStatus(AbnormalParameter inAP, BuffParameter.BUFF_CATEGORY inCategory, BuffParameter.PAEAMETER_TYPE inBuffType, float inTimeScale = 1f, float inAddScale = 1f)
	{
		float rate = inAP.SuccessRate;
		// Example: success rate 0.8 minus resistance 0.3 gives a 0.5 chance; BUFF_CONTINUOUS sets
		// 100, so it always passes.
		if((int)inAP.type < resistRate.Length) {
			rate -= resistRate[(int)inAP.type];
		}
		if(rate <= 0f) {return;}	// 耐性により成功確率が0になる場合は追加処理せず終了

		if(UnityEngine.Random.Range(0f, 1f) > rate) {return;}	// 成功確率より大きかったらバッファへの追加しないで終わる

		base.CheckAbnormalStatus(inAP, inCategory, inBuffType, inTimeScale, inAddScale);
	}

	/// <summary>
	/// 吹き飛ばし効果の確認
	/// ２段階以上のブローが発生した場合の、キャラのステータスを確認して処理が必要。
	/// </summary>
	/// <param name="inBlowType">ブロー属性</param>
	public void CheckBlow(BlowParameter.BLOW_TYPE inBlowType)
	{
		// The blow strength is reduced by weight; a NONE result means the blow had no effect.
		BlowParameter.BLOW_TYPE type = BlowParameter.adjustType(inBlowType, Weight);
		if(type != BlowParameter.BLOW_TYPE.NONE) {
			// 吹き飛ばしバッファを生成して追加
			BuffParameter param = new BuffParameter();
			Vector3 blowDir = belongFormation.Direction * -1f;
			param.category = BuffParameter.BUFF_CATEGORY.SKILL;
			param.type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
			param.blowParam = new BlowParameter(blowDir, type);
			// Duration is the blow time plus a recovery: 0.33 s for SMALL, 1 s for MEDIUM, 1.5 s
			// for LARGE.
			param.DurationTime = param.blowParam.BlowTime;
			
			switch(type) {
			case BlowParameter.BLOW_TYPE.SMALL:	param.DurationTime += 0.33f;		break;
			case BlowParameter.BLOW_TYPE.MEDIUM:param.DurationTime += 1.0f;		break;
			case BlowParameter.BLOW_TYPE.LARGE:	param.DurationTime += 1.5f;		break;
			default:
				break;
			}
			AddBlow(param);
		}
		else {
			// A resisted blow during a non-boss action shows BREAK_CANCEL on the HUD.
			if(inBlowType != BlowParameter.BLOW_TYPE.NONE &&
				!ActionSkill.IsBossAction() && ActionSkill.IsActionNow && guiHud != null) {
				// ブローを無効化された時に、攻撃を無効化されたことを通知
				guiHud.SetStatus(CharBattleHUD.DispStatus.BREAK_CANCEL);
			}
		}
	}

	/// <summary>
	/// リーダースキルの確認
	/// </summary>
	public void SetLeaderSkill()
	{
		// リーダーと助っ人キャラのみ有効
		if(!IsLeader && !IsFriend) {
			return;
		}

		// In MULTI_COOP only the character at the quest's leader position applies leader skills.
		if(gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP &&
			MatchingPos != gameManager.QuestData.multiLeaderPos) {
			return;
		}

		foreach(var param in leaderSkillList) {
			foreach(CharController chara in belongTeam.CharList) {
				// Leader skills go through each member's CheckAbnormalStatus, so resistance and
				// the success roll apply.
				chara.CheckAbnormalStatus(param, BuffParameter.BUFF_CATEGORY.ABILITY, BuffParameter.PAEAMETER_TYPE.BUFF, 1, 1);
			}
		}
	}

	// 一時処理用のオブジェクトを作って該当のエフェクトを飛ばす
	private void AddHealBullet(UnitBase inUnit, float inPower)
	{
		if(!inUnit.IsAvailable()) {
			return;
		}
		// Heals are sent as bullets carrying the revive effect, and unavailable targets are
		// skipped.
		GameObject bulletObj = AssetUtil.InstantiateEmptyGameObject();
		SkillBulletCode008 skillBullet =  bulletObj.AddComponent<SkillBulletCode008>();
		if(skillBullet != null) {
			skillBullet.Initialize(null, 0, effectNameList[(int)EFFECT_TYPE.REVIVE], new ActionBase.DispObjParam(), inPower, this, inUnit, false);
			bulletManager.AddBullet(skillBullet);
		}
	}
	#endregion

	#region アビリティスキル

	/// <summary>
	/// アビリティスキル
	/// </summary>
	private class PositionCoef
	{
		public POSITION position;
		public float coefPerCount;
		public PositionCoef(AbilitySkill inAbility)
		{
			// The ability's time field is reused as the position bit and its effect as the
			// per-character coefficient.
			position = (POSITION)inAbility.time;
			coefPerCount = inAbility.effect;
		}
	}
	private class AttributeCoef
	{
		public int attrMask;
		public float coefficient;
		public AttributeCoef(AbilitySkill inAbility)
		{
			// Only the colour bits of resistMask are kept.
			attrMask = inAbility.resistMask & (int)ATTR_MASKALL;
			coefficient = inAbility.effect;
		}
	}

	/// <summary>
	/// アビリティスキルのセット
	/// </summary>
	public void SetAbility()
	{
		// 戦闘開始時に一度だけ実行、2度目以降はチームアビリティ対象者がゲストの場合（3キャラ未満）
		if(alreadySetAbility) {
			// Runs once until ResetOnContinue clears alreadySetAbility.
			return;
		}
		// Allies get ABILITY buffs, which survive BuffClear(false) on death; enemies get
		// ABILITY_WAVE, which are removed.
		var addBuffCategory = belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ? BuffParameter.BUFF_CATEGORY.ABILITY : BuffParameter.BUFF_CATEGORY.ABILITY_WAVE;
		foreach(AbilitySkill ability in abilityList) {
			switch(ability.type) {
			case AbilityParameter.TYPE.BUFF:
			case AbilityParameter.TYPE.BUFF_HPRATE:
			case AbilityParameter.TYPE.BUFF_CONDITION:
			case AbilityParameter.TYPE.BUFF_BOSSACTION:
				SetAbilityBuff(ability, addBuffCategory);
				break;
			case AbilityParameter.TYPE.BUFF_CONVERT:
				SetAbilityBuffConvert(ability, addBuffCategory);
				break;
			case AbilityParameter.TYPE.RESIST:
				AbnormalParameter currentParam = new AbnormalParameter(AbnormalStatus.TYPE.RESIST);
				currentParam.DurationTime = -1.0f;
				currentParam.Effect = ability.effect;
				currentParam.recoverMask = ability.resistMask;
				// RESIST uses duration -1 and holds its type bits in recoverMask; BuffCheck adds
				// its effect to resistRate.
				CheckAbnormalStatus(currentParam, addBuffCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
				break;
			case AbilityParameter.TYPE.INITIAL_MANA:
				// 戦闘開始時にマナが増加する
				belongFormation.AddActionEnergy((int)ability.effect);
				break;
			case AbilityParameter.TYPE.REVIVE:
				// 死亡時一定確率で復活してくれるやつ
				FormationController.ResurrectInfo rit = new FormationController.ResurrectInfo();
				rit.num = 1;
				rit.hpRate = ability.effect;
				belongFormation.ResurrectionInfo.Push(rit);
				break;
			case AbilityParameter.TYPE.MANA_AT_DEFEAT:
				// 撃破時確率でマナが増加（初期化時に情報だけ取得し、戦闘時に使用される）
				addDropGaugeRateByDefeat = ability.effect;
				break;
			case AbilityParameter.TYPE.HEAL_AT_DAMAGE:
				// 被ダメージでの回復（初期化時に情報だけ取得し、戦闘時に使用される）
				healRateByDamage = ability.effect;
				break;
			case AbilityParameter.TYPE.PHYS_INVALID:
			case AbilityParameter.TYPE.MAGIC_INVALID:
			case AbilityParameter.TYPE.ESCAPE_DEATH:
				// 無効化回数と死亡回避効果
				AbnormalParameter currentParam2 = new AbnormalParameter(ability.buffType);
				currentParam2.DurationTime = -1.0f;
				currentParam2.Effect = ability.effect;
				// Charge abilities use the SKILL category, and BuffCheck folds them into the
				// counters on the next check.
				CheckAbnormalStatus(currentParam2, BuffParameter.BUFF_CATEGORY.SKILL, BuffParameter.PAEAMETER_TYPE.BUFF);
				break;
			case AbilityParameter.TYPE.POSITION_COEF_ATK:
				// 人数あたりの攻撃力係数（初期化時に情報だけ取得し、戦闘時に使用される）
				posCoefAtk = new PositionCoef(ability);
				break;
			case AbilityParameter.TYPE.POSITION_COEF_DEF:
				// 人数あたりの防御力係数（初期化時に情報だけ取得し、戦闘時に使用される）
				posCoefDef = new PositionCoef(ability);
				break;
			case AbilityParameter.TYPE.BUFF_CONTINUOUS:
				AbnormalParameter param = new AbnormalParameter(ability.buffType);
				param.SuccessRate = 100f;
				param.DurationTime = -1.0f;
				param.Effect = ability.skillRate;
				param.ContinuousInterval = ability.effect;
				CheckAbnormalStatus(param, addBuffCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
				break;
			case AbilityParameter.TYPE.BUFF_FORMATTR:
				int atrMask = 0;
				foreach(var chara in belongFormation.CharList) {
					atrMask |= (int)chara.Attribute;
				}
				int con = ability.resistMask & (int)ATTR_MASKALL;
				// Example: a formation with RED and BLUE meets a RED requirement but not RED plus
				// GREEN.
				if((atrMask & con) == con) {
					SetAbilityBuff(ability, addBuffCategory);
				}
				break;
			case AbilityParameter.TYPE.ACTCT_RECOVER_DIFF:
				// Mana1個辺りのアクションのクールタイム短縮係数
				addRecoverCoolTimePerMana = ability.effect;
				break;
			case AbilityParameter.TYPE.ATTR_COEF_ATK:
				// 特定属性への攻撃力係数（初期化時に情報だけ取得し、戦闘時に使用される）
				attrCoefAtk = new AttributeCoef(ability);
				break;
			case AbilityParameter.TYPE.ATTR_COEF_DEF:
				// 特定属性からのダメージ係数（初期化時に情報だけ取得し、戦闘時に使用される）
				attrCoefDef = new AttributeCoef(ability);
				break;
			case AbilityParameter.TYPE.MANA_RECOVER_COEF:
				// ゲージ回復係数
				belongFormation.MulActionEnergyRegeneration(ability.effect);
				break;
			case AbilityParameter.TYPE.FORCE_BLOW_ACTION:
				// 必殺技のブロー属性を固定
				if(System.Enum.IsDefined(typeof(BlowParameter.BLOW_TYPE), (int)ability.time)) {
					actionSkill.BlowType = (BlowParameter.BLOW_TYPE)ability.time;
				}
				break;
			case AbilityParameter.TYPE.BUFF_PVP:
				// PVP専用バフを設定
				if(gameManager.GameType == GameManager.GAME_TYPE.PVP) {
					SetAbilityBuff(ability, addBuffCategory);
				}
				break;
			default:
				break;
			}
		}
		alreadySetAbility = true;
	}

	public void CheckAbilityOnWaveStart(bool isBossWave)
	{
		// Wave毎に発動型のスキルのみ処理させる
		foreach(AbilitySkill ability in abilityList) {
			switch(ability.type) {
			case AbilityParameter.TYPE.HEAL_AT_WAVE:
				if(ability.target == AbilityParameter.TARGET.SELF) {
					AddHealBullet(this, Mhp * ability.effect);
				}
				else {
					// HP低いキャラを探す処理
					List<CharController> low = null;
					foreach(CharController fri in belongFormation.CharList) {
						// LOWER_HP heals the available allies with the most lost HP, at most
						// max(1, time) of them; any other target heals the whole formation.
						if(ability.target == AbilityParameter.TARGET.LOWER_HP) {
							if(low == null) {
								low = new List<CharController>();
							}
							if(fri.IsAvailable()) {
								low.Add(fri);
							}
						}
						else {
							AddHealBullet(fri, fri.Mhp * ability.effect);
						}
					}

					if(low != null) {
						// Hpの減少値が大きい順番で並び替える
						low.Sort(delegate(CharController a, CharController b){
							return b.HpDiminution - a.HpDiminution;
						});
						int size = Mathf.Max(1, ability.time);
						for(int i = 0; i < size; i++) {
							if(i >= low.Count) {
								break;
							}
							AddHealBullet(low[i], low[i].Mhp * ability.effect);
						}
					}
				}
				break;
			case AbilityParameter.TYPE.BUFF_BOSSWAVE:
				if(isBossWave) {
					var cate = gameManager.GameType == GameManager.GAME_TYPE.PROVE ? BuffParameter.BUFF_CATEGORY.ABILITY : BuffParameter.BUFF_CATEGORY.ABILITY_WAVE;
					SetAbilityBuff(ability, cate);
				}
				break;
			case AbilityParameter.TYPE.BUFF_PERWAVE:
				// WAVE数条件を満たした場合に発動
				if(ability.time >= gameManager.NowWave) {
					var cate = belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ? BuffParameter.BUFF_CATEGORY.ABILITY : BuffParameter.BUFF_CATEGORY.ABILITY_WAVE;
					SetAbilityBuff(ability, cate);
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// 死亡時に発動するアビリティの処理
	/// </summary>
	private void CheckAbilityForDeath()
	{
		// Runs once per life cycle; ResetOnContinue clears the flag.
		if(disableAbilityForDeath) {
			return;
		}
		foreach(AbilitySkill ability in abilityList) {
			switch(ability.type) {
			case AbilityParameter.TYPE.HEAL_AT_DEATH:
				// 死亡時に味方を回復
				foreach(CharController chara in belongFormation.CharList) {
					// Example: Mhp 1000, effect 0.1, MagicAttack 200 and skillRate 0.5 give a heal
					// of 200.
					float power = chara.Mhp * ability.effect + MagicAttack * ability.skillRate;
					AddHealBullet(chara, power);
				}
				break;
			case AbilityParameter.TYPE.MANA_AT_DEATH:
				// 死亡時にマナが増加
				belongFormation.AddActionEnergy((int)ability.effect, 2f);
				DispStoneEff = true;
				break;
			case AbilityParameter.TYPE.REVIVE_AT_DEATH:
				// 死亡時に自身または仲間を蘇生
				FormationController.ResurrectInfo info = new FormationController.ResurrectInfo();
				info.hpRate = ability.skillRate;
				// A self revive is fixed to this character; otherwise up to time allies are
				// revived, this character excluded.
				if(ability.target == AbilityParameter.TARGET.SELF) {
					info.num = 1;
					info.fixedChar = this;
				}
				else {
					info.num = ability.time;
					info.excludeChar = this;
				}
				belongFormation.ResurrectionInfo.Push(info);
				break;
			default:
				break;
			}
		}
		disableAbilityForDeath = true;
	}

	public void CheckAbilityOnAllPartsLost()
	{
		// パーツに依存するスキルが存在した場合の自動攻撃ローテーション更新
		if(!nextAutoSkill.CheckPartsDepend()) {
			if(nextAutoSkill.IsActionNow) {
				nextAutoSkill.StopAction();
			}
			ShiftNextAutoSkill();
		}

		// 全パーツ破壊検知
		foreach(CharPartsController parts in partsList) {
			// Ability buffs fire only once every part is at zero HP; with no parts at all the
			// check passes at once.
			if(!parts.IsHpZero()) {
				return;
			}
		}

		foreach(AbilitySkill ability in abilityList) {
			switch(ability.type) {
			case AbilityParameter.TYPE.BUFF_LOSTPARTS:
				SetAbilityBuff(ability, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE);
				break;
			default:
				break;
			}
		}

	}

	public void CheckAbilityOnFriendDeath()
	{
		// 自分自身以外のフレンド死亡カウントをインクリメント
		deathFriendCount++;
		// カウントを条件にスキルが存在するかチェック
		List<AbilitySkill> deathAbilityList = abilityList.FindAll(item => item.type == AbilityParameter.TYPE.BUFF_AT_SACRIFICE);
		if(deathAbilityList.Count > 0) {
			foreach(AbilitySkill ability in deathAbilityList) {
				// 死亡者数が条件内だったらバフを上げる
				if(deathFriendCount <= ability.time) {
					SetAbilityBuff(ability, BuffParameter.BUFF_CATEGORY.ABILITY_WAVE);
				}
			}
		}

	}

	/// <summary>
	/// 回避判定とそれに伴うアビリティの処理
	/// </summary>
	public override bool CheckAvoid(float inHitRate, UnitBase.DAMAGE_TYPE inType)
	{
		bool result = base.CheckAvoid(inHitRate, inType);
		// The abilities only run for physical damage when the base check returns false, and each
		// rolls its own chance.
		if(!result && inType == UnitBase.DAMAGE_TYPE.PHYSICS) {
			foreach(AbilitySkill ability in abilityList) {
				if(ability.type == AbilityParameter.TYPE.AUTOATK_AT_AVOID) {
					if(UnityEngine.Random.Range(0f, 1f) < ability.effect) {
						delayTime = 0f;
					}
				}
				else if(ability.type == AbilityParameter.TYPE.ACTCT_AT_AVOID) {
					if(UnityEngine.Random.Range(0f, 1f) < ability.effect) {
						actionSkill.ReduceCoolDown(ability.skillRate);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 撃破時アビリティの発動条件確認
	/// </summary>
	private bool CheckAbilityOnUnitKill(AbilitySkill inAbility)
	{
		// The count is already incremented when this runs, so time 3 allows kills 1 to 3.
		if(killEnemyCount > inAbility.time) {
			return false;
		}
		if(inAbility.type == AbilityParameter.TYPE.BARRIER_AT_KILL) {
			int limit = Mathf.RoundToInt(inAbility.skillRate);
			// BARRIER_AT_KILL also stops once the formation-wide kill count passes a positive
			// limit.
			if(limit > 0 && belongFormation.KillEnemyCount > limit) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 敵を撃破した時の処理
	/// </summary>
	public void CallBackUnitKill(UnitBase inKillUnit)
	{
		// Only other CharController kills count.
		if(!(inKillUnit is CharController)) {
			return;
		}
		if(inKillUnit == this) {
			return;
		}
		killEnemyCount++;
		belongFormation.KillEnemyCount++;
		List<AbilitySkill> killAbilityList = abilityList.FindAll(item => item.type == AbilityParameter.TYPE.BUFF_AT_KILL || item.type == AbilityParameter.TYPE.BARRIER_AT_KILL);
		if(killAbilityList.Count > 0) {
			var addBuffCategory = belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ? BuffParameter.BUFF_CATEGORY.ABILITY : BuffParameter.BUFF_CATEGORY.ABILITY_WAVE;
			foreach(AbilitySkill ability in killAbilityList) {
				if(CheckAbilityOnUnitKill(ability)) {
					// Barriers use the SKILL category; other kill buffs use the team's ability
					// category.
					SetAbilityBuff(ability, ability.type == AbilityParameter.TYPE.BARRIER_AT_KILL ? BuffParameter.BUFF_CATEGORY.SKILL : addBuffCategory);
				}
			}
		}
	}

	public void SetAbilityBuff(AbilitySkill inAbility, BuffParameter.BUFF_CATEGORY inCategory)
	{
		AbnormalParameter buffParam = new AbnormalParameter(inAbility.buffType);
		// Duration -1 relies on the ABILITY categories, which BuffCountDown never counts down.
		buffParam.DurationTime = -1f;
		buffParam.Effect = inAbility.effect;

		if(inAbility.type == AbilityParameter.TYPE.BUFF_CONDITION) {
			buffParam.conditionMask = inAbility.resistMask;
		}
		else if(inAbility.type == AbilityParameter.TYPE.BUFF_BOSSACTION) {
			buffParam.conditionMask = 4096;
			buffParam.conditionChar = this;
		}
		else if(inAbility.type == AbilityParameter.TYPE.BUFF_HPRATE) {
			// HP-rate buffs use 8192 when time is 0 and 16384 otherwise; BuffCheck tests HpRate
			// against conditionParam for them.
			buffParam.conditionMask = inAbility.time == 0 ? 8192 : 16384;
			buffParam.conditionParam = inAbility.skillRate;
		}

		if(inAbility.target == AbilityParameter.TARGET.SELF) {
			CheckAbnormalStatus(buffParam, inCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
		}
		else {
			// ENEMY_ALL targets the enemy team; any other non-self target targets the own team.
			TeamController tc = inAbility.target == AbilityParameter.TARGET.ENEMY_ALL ? belongTeam.EnemyTeam : belongTeam ;
			foreach(UnitBase unit in tc.UnitList) {
				unit.CheckAbnormalStatus(buffParam, inCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
			}
		}
	}

	public void SetAbilityBuffConvert(AbilitySkill inAbility, BuffParameter.BUFF_CATEGORY inCategory)
	{
		AbnormalParameter buffParam = new AbnormalParameter(inAbility.buffType);
		buffParam.DurationTime = -1f;
		if(buffParam.type == AbnormalStatus.TYPE.PHYSATK_RATE) {
			// Converts the other attack stat into a multiplier. Example: magic attack 200 and
			// effect 0.1 give 1 + 200 × 0.1 × 0.01 = 1.2.
			buffParam.Effect = 1f + (magicAttack.Val * inAbility.effect * 0.01f);
		}
		else {
			buffParam.Effect = 1f + (physicsAttack.Val * inAbility.effect * 0.01f);
		}

		if(inAbility.target == AbilityParameter.TARGET.SELF) {
			CheckAbnormalStatus(buffParam, inCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
		}
		else {
			TeamController tc = inAbility.target == AbilityParameter.TARGET.ENEMY_ALL ? belongTeam.EnemyTeam : belongTeam ;
			foreach(UnitBase unit in tc.UnitList) {
				unit.CheckAbnormalStatus(buffParam, inCategory, BuffParameter.PAEAMETER_TYPE.BUFF);
			}
		}
	}

	/// <summary>
	/// アビリティスキルの読み込みと追加
	/// </summary>
	private void LoadAbility(CharBaseData.AbilityData inAbility, int inLevel = 0, bool inPvpMedium = false)
	{
		// Empty names and "None" load nothing.
		if(inAbility.actionObjectName != string.Empty && inAbility.actionObjectName != "None") {
			GameObject obj = CharBattleUtil.GetSkill(inAbility.actionObjectName);
			AbilityParameter[] parameters = obj.GetComponents<AbilityParameter>();
			AbnormalStatus[] addActStatus = obj.GetComponents<AbnormalStatus>();	//!< 装備オプションで付加型バフを設定する
			if(parameters.Length > 0) {
				foreach(var param in parameters) {
					if(param.type == AbilityParameter.TYPE.ADD_ACT_ABNORMAL) {
						// バフスキルを取得し、アクションステータスに加算 ※対象:味方攻撃の場合, 敵攻撃產味方防御の場合にバフ付与
						if(addActStatus != null && addActStatus.Length > 0) {
							bool isAddSA = false;
							if(param.target == AbilityParameter.TARGET.FRIEND_ALL) {
								// For FRIEND_ALL the statuses go to a defence action only; for
								// other targets they go to a non-defence action only.
								isAddSA = actionSkill is ActionDefence ? true : false;
							}
							else {
								isAddSA = actionSkill is ActionDefence ? false : true;
							}
							if(isAddSA) {
								foreach(var status in addActStatus) {
									actionSkill.AddAbnormalStatus(status);
								}
							}
						}
						// Nulling the array means only the first ADD_ACT_ABNORMAL entry on an
						// object adds its statuses.
						addActStatus = null;
					}
					else {
						// MP回復は候補者以外無視する（暫定処理
						if(inPvpMedium && param.type == AbilityParameter.TYPE.MANA_AT_DEATH && !IsLeader) continue;
						AbilitySkill skill = new AbilitySkill(param);
						// レベルによって効果値変動
						if(skill.growth) {
							// Example: effect 0.1, growthRate 0.5 and level 2 give 0.1 × 2 = 0.2.
							skill.effect *= (1.0f + skill.growthRate * inLevel);
						}
						abilityList.Add(skill);
					}
				}
			}
			GameObject.Destroy(obj);
		}
	}
	#endregion // アビリティスキル

	#region Other

	/// <summary>
	/// 該当の状態異常のエフェクトを再生するかどうかを設定する
	/// </summary>
	/// <param name="inType">状態異常の種類</param>
	/// <param name="inVisible">表示するか</param>
	public override void SetEffect(CharEffectController.EFFECT_TYPE inType, bool inVisible)
	{
		charDispController.SetEffect(inType, inVisible);
	}

	/// <summary>
	/// キャラクターの可視状態
	/// </summary>
	/// <returns>true</returns>
	public override bool IsVisible()
	{
		return charDispController.IsVisible();
	}

	/// <summary>
	/// チャージエフェクトの表示設定
	/// </summary>
	/// <param name="inVisible">表示するか</param>
	public void SetChargeEffect(bool inVisible)
	{
		charDispController.SetChargeEffect(inVisible);
	}

	/// <summary>
	/// キャラの非表示
	/// </summary>
	public void HideChar()
	{
		// Parts are hidden together with the body.
		unitStatus = UNIT_STATUS.HIDE;
		charDispController.SetVisible(false, 0f);
		foreach(var partsController in partsList) {
			partsController.UnitStatus = UNIT_STATUS.HIDE;
		}
	}

	/// <summary>
	/// エフェクトを表示しない
	/// </summary>
	public void HideAllEffects()
	{
		charDispController.SetEffect(false);
		foreach(var partsController in partsList) {
			partsController.HideAllEffects();
		}
	}



	/// <summary>
	/// 指示した種類のボーン座標を取得
	/// </summary>
	/// <param name="inKind">指示したいボーンの種類</param>
	public Transform GetBoneTransform(BONE_KIND inKind)
	{
		return charDispController.GetBoneTransform(inKind);
	}

	/// <summary>
	/// キャラ表示の赤色ON/OFF
	/// </summary>
	/// <param name="inColor">警告色(ON)</param>
	public void ReqCharaBaseColor(Color inColor)
	{
		charDispController.ReqCharaBaseColor(inColor);
	}

	/// <summary>
	/// パーツの破壊描画ON/OFF
	/// </summary>
	/// <param name="inNum">描画オプション番号</param>
	/// <param name="isBreak">破壊オブジェ表示ON/OFF</param>
	public void SetPartsBreak(int inNum, bool isBreak)
	{
		charDispController.SetPartsBreak(inNum, isBreak);
	}

	/// <summary>
	/// モデルのレイヤーを変更する
	/// </summary>
	/// <param name="inLayer">レイヤー番号</param>
	public void SetModelLayer(int inLayer)
	{
		charDispController.SetModelLayer(inLayer);
	}

	#endregion

	#region 機能処理
	/// <summary>
	/// オートアタックが発動中か
	/// </summary>
	/// <returns>true : 発動中</returns>
	public bool IsAutoAttackNow()
	{
		bool act = false;

		foreach( ActionBase action in autoSkillList )
		{
			if( act ){ break; }
			if( !action.IsActionNow ){ continue; }

			act = true;
			break;
		}

		return act;
	}

	/// <summary>
	/// クラススキルが発動中か
	/// </summary>
	/// <returns>true : 発動中</returns>
	public bool IsClassSkillNow()
	{
		bool act = false;

		foreach( MediumSkill skill in mediumSkillList )
		{
			if( act ){ break; }
			if( !skill.classSkill.IsActionNow ){ continue; }

			act = true;
			break;
		}

		return act;
	}

	/// <summary>
	/// アクション中か
	/// </summary>
	/// <returns>true : アクション中</returns>
	public bool IsAnyActionNow()
	{
		bool act = false;

		// A boss action still in preparation does not count as acting, and the charmed action
		// counts only while charmed.
		if(ActionSkill.IsBossAction()) {
			act |= (actionSkill.IsActionNow && !actionSkill.IsActionPreparation);
		}
		else {
			act |= actionSkill.IsActionNow;
		}
		act |= IsAutoAttackNow();
		if(IsCharmed) {
			act |= charmedAction.IsActionNow;
		}
		act |= IsClassSkillNow();

		return act;
	}

	public override void AddDropGaugeRate(float inDiff)
	{
		// ゲージ量が0%のキャラはソウルアーツを100%にできないのでスルー
		if(DropGaugeRate > 0.0f) {
			DropGaugeRate = Mathf.Min(1f, DropGaugeRate + inDiff);
		}
	}

	/// <summary>
	/// 次の自動攻撃をローテーションする 
	/// </summary>
	public void ShiftNextAutoSkill()
	{
		// 魅了中は通常攻撃ローテーションをしない
		if(IsCharmed) {
			return;
		}

		// 使用可能な自動スキルが見つかるまでローテーションをやり回す
		int count = 0;
		// Tries each rotation entry at most once, starting after the current index and wrapping.
		// Example: list [0,1], index 0, skill 1 fails its part check, so skill 0 is chosen.
		for(; count < rotationList.Count; count++) {
			rotationIndex++;
			if(rotationIndex >= rotationList.Count) { rotationIndex = 0; }
			nextAutoSkill = autoSkillList[rotationList[rotationIndex]];

			// 使用可能なスキルが見つかったらローテーション終了
			if(nextAutoSkill.CheckPartsDepend()) {
				break;
			}
		}

		// 回数は使用可能なスキルの個数以下(0開始なので-1)じゃないとおかしいでしょ
		if(count == rotationList.Count) {
			Debug.LogError("侵攻戦・使用可能なオートアタックがありません(CharController.cs)");
		}
	}

	/// <summary>
	/// 命令したボイスを再生する
	/// </summary>
	/// <param name="inType">再生するボイスの種類</param>
	public void PlayVoice(VOICE_TYPE inType)
	{
		if(inType == VOICE_TYPE.NONE) {return;}

		SoundManager.PlayVoice(sheetName, inType);
		// The display controller waits for the voice length.
		charDispController.SetVoiceWait(SoundManager.GetVoiceLength(sheetName, inType));
	}
	
	public int GetMediumId(int inIdx)
	{
		if(inIdx < mediumSkillList.Count) {
			return mediumSkillList[inIdx].id;
		}
		// Out-of-range indices return CHAR_ID_INVALID.
		return CharBaseData.CHAR_ID_INVALID;
	}
	private void PlayMediumCutin(int inIdx)
	{
		if(inIdx >= mediumSkillList.Count) {return;}

		// The cut-in notes whether a player-controlled character used it; the voice plays only
		// when a sheet was loaded.
		charBattleGUIManager.StartClassSkillCutin(playerType == PLAYER_TYPE.PLAYER, mediumSkillList[inIdx].id, mediumSkillList[inIdx].classSkill);
		// クラススキルのボイス
		if(mediumSkillList[inIdx].sheetName != null) {
			SoundManager.PlayVoice(mediumSkillList[inIdx].sheetName, mediumSkillList[inIdx].voice);
		}
	}

	/// <summary>
	/// 装備オプションエフェクトを表示するか（ヒーローは最大レベル時のみ）
	/// </summary>
	protected bool CheckDispOptionEffect()
	{
		if(CharTypeExt.IsHeroType(charType)) {
			// Heroes show option effects only at the maximum level for their rarity; other types
			// always do.
			return userData.level >= CharBaseData.MaxLv(rarelity, charType, 4);
		}
		return true;
	}

	/// <summary>
	/// バトル用装備オプションエフェクトの有効・無効
	/// </summary>
	public virtual void SetBattleOptionEffect(bool inSw)
	{
		if(inSw) {
			// Slots 0 and 1 are handled together.
			if(CheckDispOptionEffect()) {
				charDispController.InstantiateOptionEffect(0);
				charDispController.InstantiateOptionEffect(1);
			}
		}
		else {
			charDispController.DestroyOptionEffect(0);
			charDispController.DestroyOptionEffect(1);
		}
	}

	public void InstantiateOptionEffect(GameObject inObj, int inIndex)
	{
		charDispController.InstantiateOptionEffect(inObj, inIndex);
	}

	/// <summary>
	/// キャラモデルを切り離して本体を破棄する
	/// </summary>
	public GameObject TransferCharModel()
	{
		// The model is taken before Dest, which calls DestroyModel.
		GameObject model = charDispController.TransferModel();
		Dest();
		return model;
	}

	public GameObject DuplicateCharModel()
	{
		return charDispController.DuplicateModel();
	}

	/// <summary>
	/// 受けたダメージを各アクションに通知する
	/// </summary>
	public virtual void AddReceivedDamageToAction(int inDamage, bool inAddHitCount)
	{
		// Every action gets the damage, so defence and damage-driven actions can react.
		foreach(ActionBase action in allActionList) {
			action.AddReceivedDamage(inDamage, inAddHitCount);
		}
	}
	#endregion // 機能処理

	#region 復活機能
	/// <summary>
	/// 復活させる
	/// </summary>
	public void Revive(float inRecoverHpRate = 1.0f, float inAppearWait = 0.0f)
	{
		// The status before revival decides whether HP is restored.
		UNIT_STATUS prvStatus = unitStatus;
		unitStatus = UNIT_STATUS.LIVE;
		disableRevive = false;
		waitForRevive = false;
		ResetMotion();
		ClearHitEffect();
		// Before abilities are set, the action cooldown starts at a random point.
		if(!alreadySetAbility) {
			actionSkill.InitCoolDown((float)rnd.NextDouble());
		}

		// HP回復させる
		if(prvStatus != UNIT_STATUS.LIVE && inRecoverHpRate > 0f) {
			// Example: Mhp 1000 and rate 0.5 restore 500 HP; rates are clamped to 0–1.
			int recoverHp = (int)(Mhp * Mathf.Clamp01(inRecoverHpRate));
			ReflectHp(recoverHp, false);
			if(guiHud != null) {
				guiHud.SetHeal(recoverHp);
			}
			charDispController.ReqCharaDie(-1);
			// クラススキルを蘇生キャラから引き継がせる
			if(gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP) {
				// In MULTI_COOP, class skill cooldowns are copied from an available character with
				// the same matching index.
				foreach(CharController chara in belongFormation.CharList) {
					if(chara == this) {
						continue;
					}
					if(chara.MatchingIndexRaw == this.MatchingIndexRaw && chara.IsAvailable()) {
						for(int i = 0; i < mediumSkillList.Count; ++i) {
							ActionBase classSkill = chara.GetClassSkill(i);
							if(classSkill != null) {
								mediumSkillList[i].classSkill.CoolDownCount = classSkill.CoolDownCount;
							}
						}
						break;
					}
				}
			}
		}

		// 味方キャラ（PVPは両陣営）には無敵を付与する
		if(belongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND || gameManager.GameType == GameManager.GAME_TYPE.PVP) {
			// 戦闘中は一定時間無敵を付与
			if(belongFormation.FormState == FormationController.FORMATION_STATE.BATTLE) {
				BuffParameter param = new BuffParameter();
				param.DurationTime = 1.0f;
				param.abnormalParam = new AbnormalParameter(AbnormalStatus.TYPE.INVINCIBLE);
				AddBuff(param);
			}
		}

		// 出現モーションの再生
		if(inAppearWait > 0f) {
			// A positive wait delays the appearance; a negative one reappears at goalPos on the
			// next update; 0 shows the model at once.
			appearWait = inAppearWait;
		}
		else if(inAppearWait < 0f) {
			appearWait = -1;
			transform.position = goalPos;
		}
		else {
			appearWait = 0f;
			charDispController.SetVisible(true, 0f);
		}

		foreach(var partsController in partsList) {
			partsController.Revive();
		}

	}

	// コンティニュー時のリセット
	public void ResetOnContinue()
	{
		// A continue resets the action skill's AI wait and cooldown, allows soul arts again, and
		// lets the ability hooks run again.
		actionSkill.AiWait = 1f;
		actionSkill.ResetCoolDown();
		soulArts.IsUsed = false;
		// 以下はアビリティ系の初期化
		alreadySetAbility = false;
		disableAbilityForDeath = false;
		killEnemyCount = 0;
		deathFriendCount = 0;
	}
	#endregion // 復活機能

	#region MP回復系特技
	public bool CheckActionCoolDownRecover(int inCost = 1)
	{
		// Recovery needs the scene option, an available unit and soul arts that cannot be used
		// now.
		if(!SceneCharBattle.SceneParam.enableActionRecover) {return false;}
		if(!IsAvailable()) {return false;}
		// ソウルアーツが発動可能な場合は回復しない
		if(soulArts.CanSkill(false)) {return false;}
		// ソウルアーツ未指定、使用済み、あるいは使用不可の場合
		if(!soulArts.IsSelected || soulArts.IsUsed || soulArts.IsDisabled) {
			// 技が使用不可能であり、アクティブ中でもなく、現在の予約技数・スタック数とコストを比較して使い切っている場合に回復する
			if(!actionSkill.CanAction() && !actionSkill.IsActionNow && actionSkill.CoolDownCount > 0f && belongFormation.NowActionStock >= inCost) {
				return true;
			}
		}
		return false;
	}
	#endregion // MP回復系特技
	#region 属性依存補正

	/// <summary>
	/// 味方側の属性に対する与ダメージ補正
	/// </summary>
	/// <param name="inAttr">指示したい属性</param>
	public override float CalcCoefAttackByAttr(ATTRIBUTE inAttr)
	{
		// この補正が有効でその属性を持っている場合のみ補正率を変える
		if(attrCoefAtk != null && (attrCoefAtk.attrMask & (int)inAttr) != 0) {
			return attrCoefAtk.coefficient;
		}
		return base.CalcCoefAttackByAttr(inAttr);
	}
	/// <summary>
	/// 味方側の属性から受けるダメージ補正
	/// </summary>
	/// <param name="inAttr">指示したい属性</param>
	public override float CalcCoefDefenceByAttr(ATTRIBUTE inAttr)
	{
		// この補正が有効でその属性を持っている場合のみ補正率を変える
		if(attrCoefDef != null && (attrCoefDef.attrMask & (int)inAttr) != 0) {
			return attrCoefDef.coefficient;
		}
		return base.CalcCoefDefenceByAttr(inAttr);
	}
	#endregion // 属性依存補正
}
