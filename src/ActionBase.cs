/*
 * Holds one battle action, which is a normal attack, an action skill or a class skill, and runs
 * its timed phases: cooldown, preparation, charge, motion delay, then finish or stop. The
 * constructor copies tuning values from an ActionParamBase component. Initialize binds the
 * character and the managers, scales the cooldown by growth and rolls the starting cooldown.
 * StartAction arms the counters, DoCount runs them down each frame, and ProjectUpdate reads them
 * to choose between charge handling and the motion phase, whose end calls ProjectUpdateInternal2.
 * StopAction ends a run early and, when CheckBreakAction holds, stuns the character and cuts the
 * opposing team's cooldowns. The targeting and hit-area helpers fill the shared targetList,
 * shotDir, collisionPos and emulateHitUnit state, which derived classes use through the virtual
 * hooks.
 */
using UnityEngine;
using System.Collections.Generic;

// 行動共通パラメータ
public abstract class ActionBase
{
	// 基本パラメータ
	protected ScrFloat		coolDownTime = new ScrFloat( 0.0f );		// 再使用までのクールタイム
	/// <summary>
	/// InitCoolDown uses this as the fraction of CoolDownTime the first countdown starts at, e.g.
	/// 0.5 with a 10 s cooldown starts at 5 s; the result is clamped to 0..1.
	/// </summary>
	protected float			coolDownInitialRate = 0.0f;		// クールタイム初期値の初回比率(0.0～1.0)
	protected bool			coolDownInitialRandom = false;	// クールタイム初期値にランダムを入れる
	/// <summary>
	/// CheckGrowth reads this: a growth flag counts only when every bit of the requested value is
	/// set here.
	/// </summary>
	protected ActionParamBase.GROWTH	growthMask = 0;		// 成長適応フラグ(真偽値加算可)
	protected float			growthRate = 0.0f;			// 成長割合
	protected UnitBase.DAMAGE_TYPE
							damageType = UnitBase.DAMAGE_TYPE.PHYSICS;	// 攻撃属性
	protected float			damageRate = 1.0f;			// 与えるダメージの基準倍率
	protected int			addDamage = 0;				// 付加ダメージ(単純加算値)
	/// <summary>
	/// StartAction copies this into preparationCount, and ProjectUpdate does nothing for the action
	/// until that count reaches zero.
	/// </summary>
	protected float			preparation = 0.0f;			// 行動準備時間
	/// <summary>
	/// StartAction copies this into motionCount, which counts down only after charging ends; when
	/// it reaches zero ProjectUpdate calls ProjectUpdateInternal2. A positive value also switches
	/// the character to motionSpeedForDelay until the delay ends or the action stops.
	/// </summary>
	protected float			motionDelay = 0.0f;			// モーション実行時の攻撃ジャストタイミング
	protected float			motionSpeedForDelay = 1.0f;	// 上記用のモーション速度
	protected float			bulletPreparation = 0.0f;	// 弾準備時間(ヒットするまで)
	/// <summary>
	/// StartAction adds myChar.IntervalDiff to this and stores the sum, floored at zero, in
	/// myChar.DelayTime; SetMotion may later raise that value to the motion length.
	/// </summary>
	protected float			interval = 0.0f;			// アクション後のインターバル
	protected MotionManager.MOTION_TYPE
							motion = MotionManager.MOTION_TYPE.ATTACK_01;	// 行動中のモーション
	protected BlowParameter.BLOW_TYPE
							blowType = BlowParameter.BLOW_TYPE.NONE;		// 吹き飛ばし種別
	protected bool			dispChargeEffect = false;	// チャージエフェクト表示
	/// <summary>
	/// StartAction copies this into chargeCount; while it runs down, DoCount stores the elapsed
	/// part in chargedTime, which feeds AttackScale, CollisionScale and CollisionScale2.
	/// </summary>
	protected float			chargeTime = 0.0f;			// チャージ時間
	protected VOICE_TYPE	startVoice = VOICE_TYPE.NONE;		// 発動時の声
	protected VOICE_TYPE	finishVoice = VOICE_TYPE.NONE;		// 終了時の声

	// 中断条件
	protected ActionParamBase.BREAKCOND	breakCondMask = ActionParamBase.BREAKCOND.BLOW | ActionParamBase.BREAKCOND.ABNORMAL_STATUS;	// 中断条件フラグ(真偽値加算可)
	/// <summary>
	/// Passed to myChar.IsAbnormal when the ABNORMAL_STATUS flag is set; the data constructor keeps
	/// only the bits that are also present in its own constant mask.
	/// </summary>
	protected AbnormalStatus.MaskedType	breakCondAbnormalMask = (AbnormalStatus.MaskedType)28;	// 中断条件の状態異常フラグ(OR可)
	/// <summary>
	/// CheckBreakAction breaks when receivedDamage reaches this value; with a threshold of 0 the
	/// check holds as soon as it runs, because receivedDamage starts every run at 0.
	/// </summary>
	protected int			breakCondDamage = 0;	// 中断条件のダメージ
	/// <summary>
	/// Hit-count threshold, compared with receivedHitCount by &gt;= in the same way as the damage
	/// threshold, so 0 is met at once.
	/// </summary>
	protected int			breakCondHitCount = 0;	// 中断条件のヒット数

	// ターゲット取得条件
	protected ActionParamBase.TARGET
							targetType = ActionParamBase.TARGET.DEFAULT;	// ターゲット取得条件

	// 弾発射条件
	protected ActionParamBase.BULLET
							bulletType = ActionParamBase.BULLET.INSTANT_EACH;	// 発射データ種別
	/// <summary>
	/// DecideTarget uses this as the pick count for RANDOM and LOWER_HP; values below 1 are treated
	/// as 1.
	/// </summary>
	protected int			randomPickedNum = 1;	// 複数ランダムピックアップ時の指定数

	// 行動当たり判定
	protected float
		collisionRadius;	// 円判定の場合の判定距離
	protected float
		collisionHeight;	// 四角判定の場合の判定の高さ(=奥行)
	protected float
		collisionWidth;		// 四角判定の場合の判定の幅
	protected float
		collisionOffset;	// 当たり判定位置のキャラクタからのオフセット
	/// <summary>
	/// CalcDirection multiplies the drag vector by this only when it is positive, so 0 or less
	/// leaves the raw pixel drag in place.
	/// </summary>
	protected float			collisionMoveRate;		// 当たり判定位置の移動のスピード
	/// <summary>
	/// When true, CalcCollisionPos never updates collisionAngle, so the area keeps its previous
	/// orientation while its position moves.
	/// </summary>
	protected bool			collisionMoveParallel;	// 当たり判定位置の移動の平行性
	/// <summary>
	/// AttackScale adds chargedTime times this to 1; e.g. 2 s charged at 0.25 gives 1.5 before the
	/// chain multiplier.
	/// </summary>
	protected float			addAttackRate;	// 最大チャージ時の攻撃力追加百分比
	/// <summary>
	/// CollisionScale is 1 plus chargedTime times this; e.g. 3 s at 0.1 gives 1.3.
	/// </summary>
	protected float			addScaleRate;	// 最大チャージ時の当たり判定追加百分比
	/// <summary>
	/// Same formula as addScaleRate, exposed as CollisionScale2 so that two dimensions can grow at
	/// different rates.
	/// </summary>
	protected float			addScaleRate2;	// 最大チャージ時の当たり判定追加百分比もう一つ

	// 流用準備
	protected string		dispMarkerObjectName = null;		// 操作型の範囲指定マーカーエフェクト名
	/// <summary>
	/// Empty strings from the data become null here, so the null checks in the asset methods skip
	/// them.
	/// </summary>
	protected string		dispObjectName = null;				// 弾発射に紐づけて出るオブジェ
	protected DispObjParam	dispObjectParam = new DispObjParam();

	// データ
	protected KIND			kind = KIND.AUTO;	// 行動種別
	protected string		skillName;			// アビリティ名
	protected string		text;				// 説明文
	protected string		skillIconName = "skillicon_sp";	// アイコン名
	protected string		skillTypeName = string.Empty;	// 種別名
	/// <summary>
	/// Stored zero-based and clamped to at least 0; Level reports it plus one, while the growth
	/// coefficients multiply by this raw value.
	/// </summary>
	protected int			level = 0;			// ユニットレベル
	// カウント
	protected ScrFloat		coolDownCount = new ScrFloat( 0.0f );	// 再使用までのクールタイムカウント
	protected float			preparationCount = 0.0f;				// 準備時間カウント
	protected float			motionCount = 0.0f;						// モーションディレイカウント
	protected float			chargeCount = 0.0f;						// チャージタイムカウント
	/// <summary>
	/// Elapsed charge time, equal to chargeTime minus chargeCount during charging; StartAction
	/// resets it to 0 and nothing clears it at finish.
	/// </summary>
	protected float			chargedTime = 0.0f;						// チャージ部分時間
	// フラグ
	protected bool			isActionNow = false;		// 行動実行中
	/// <summary>
	/// Set from outside; CanAreaDisp and the manual-aiming branches of CalcDirection and
	/// CalcCollisionPos require it.
	/// </summary>
	protected bool			isCurrent = false;			// 現在の行動
	/// <summary>
	/// While false, CalcDirection and CalcCollisionPos call resetOpParam on every call, so a new
	/// hold always starts from fresh aiming values.
	/// </summary>
	protected bool			isHold = false;				// 行動中Hold
	/// <summary>
	/// Set when an ACTION or CLASS run starts; CheckUseAction reads and clears it, so each start is
	/// reported once.
	/// </summary>
	protected bool			useActionFlag4GUI = false;	// GUIアクセスフラグ
	/// <summary>
	/// Makes SetMotion take effect once per run even though ProjectUpdate calls it every frame of
	/// the motion phase.
	/// </summary>
	protected bool			motionStarted = false;		// モーション開始フラグ
	// 参照
	protected BulletManager			bulletManager;	// バレットマネージャ
	protected CameraManager			cameraManager;	// カメラマネージャ
	protected StageManager			stageManager;	// ステージマネージャ
	protected CharBattleGUIManager	guiManager;		// gui
	protected GameManager.GAME_TYPE	gameType;		// ゲームタイプ
	protected CharController		myChar = null;	// 自分のキャラ
	/// <summary>
	/// Stored by StartAction; DecideTarget falls back to it when no case produced a target, and
	/// SAME_POSITION uses its formation.
	/// </summary>
	protected UnitBase				targetUnit = null;		// 指定ターゲット
	/// <summary>
	/// Created in Initialize, cleared at the start of each ProjectUpdate and appended to by the
	/// UpdateHitUnit helpers, so calling two helpers in one frame can list a unit twice.
	/// </summary>
	protected List<UnitBase>		emulateHitUnit = null;	// 疑似当たり判定に入ったキャラ
	protected List<UnitBase>		targetList = null;		// ターゲットに指定したユニット
	/// <summary>
	/// Filled through AddEnableParts and read by CheckPartsDepend; created in Initialize, so adding
	/// parts before then fails on a null list.
	/// </summary>
	private List<CharPartsController>	enablePartsList = null;		// 行動が有効なパーツ
	private List<CharPartsController>	disablePartsList = null;	// 行動が無効なパーツ
	// 乱数
	protected System.Random	rnd = null;	// 乱数管理
	// 連鎖
	private ScrFloat		chainRate = new ScrFloat( 0.0f );	// 連鎖加算
	// 複合パラメータ
	public List<AbnormalParameter>	abnormalParams = null;		// 状態異常
	public List<SynergyParameter>	synergyParams = null;		// 相性用パラメータ
	// 行動操作に必要なオブジェクト
	protected Vector3		shotDir = Vector3.zero;		// 放出方向
	protected GameObject	dispMarker = null;			// 範囲指定マーカー
	protected RangeFrameCircle	markerFrameCircle = null;	// 範囲マーカー(円用)
	protected RangeFrameSquare	markerFrameSquare = null;	// 範囲マーカー(四角用)
	/// <summary>
	/// ProjectUpdate clears this every frame.
	/// </summary>
	protected bool			isAreaDisp = false;			// 当たり判定エリアを表示中
	// 行動操作に必要な数値
	protected Vector3		collisionPos = Vector3.zero;	// 攻撃位置
	protected Vector3		collisionDirec = Vector3.forward;	// 攻撃飛翔方向
	protected float			collisionAngle = 0.0f;			// 攻撃飛翔角度
	/// <summary>
	/// Width on x and depth on z, built in Initialize; UpdateHitUnitSquare scales a copy and leaves
	/// this value unchanged.
	/// </summary>
	protected Vector3		collisionRect = Vector3.zero;	// 攻撃判定矩形
	// 入力デバイスタッチ処理用
	protected Vector2		touchStartPos = Vector2.zero;	// タップ開始
	protected Vector2 		touchLastPos = Vector2.zero;	// タップ最終
	/// <summary>
	/// Marks that baseAngle has been captured for the current hold, so CalcDirection reads the
	/// default target's angle only once.
	/// </summary>
	protected bool			isOperation = false;			// 入力中
	/// <summary>
	/// The angle from forward to the default target taken when a hold begins; CalcDirection
	/// subtracts the horizontal drag from it.
	/// </summary>
	protected float			baseAngle = 180.0f;				// 角度基準値
	protected Vector3		baseCollisonPos = Vector3.zero;	// 判定基準位置
	protected Vector3		baseCollison2DPos = Vector3.zero;	// 判定基準位置2D
	/// <summary>
	/// Switches to direct placement once the drag exceeds a tenth of the screen height, and stays
	/// set until resetOpParam runs.
	/// </summary>
	protected bool			isOperateDirect = false;		// 直接指定
	/// <summary>
	/// Blend weight that pulls the touch point toward the base screen point; it starts at 1 and
	/// shrinks on each direct-mode call until it is no more than 0.1.
	/// </summary>
	protected float			opelateRate = 1.0f;				// 操作誤差吸収

	// Ai用パラメータ
	private float		aiWait = 0.0f;	// 次の行動までの待ち時間

	// 分析用カウンタ
	private int			useCount = 0;			// 行動使用回数
	private int			useCount2 = 0;			// 行動使用回数2(戦闘解析用)
	private int			breakCount = 0;			// 行動中断回数
	/// <summary>
	/// Stun length that SetBreakActionEffect applies to the character; both constructors take it
	/// from SceneCharBattle.BattleParam.
	/// </summary>
	protected float		breakStunTime;			// 行動中断時の自己スタン時間
	/// <summary>
	/// Fraction of each opposing action skill's full cooldown that a break removes, applied through
	/// ReduceCoolDown.
	/// </summary>
	protected float		reduceCoolTimeByBreak;	// 行動中断時の相手のスキルクールタイムを減らす時間
	/// <summary>
	/// Totals for the current run only; AddReceivedDamage adds to them while acting, and
	/// StartAction, FinishAction and StopAction zero them.
	/// </summary>
	private int			receivedDamage = 0;		// 行動中に受けたダメージ量
	private int			receivedHitCount = 0;	// 行動中に受けた攻撃ヒット数

	//------------------------------------------------------------------------------
	/**
	 * @brief	コンストラクタ。
	 */
	//------------------------------------------------------------------------------
	public ActionBase()
	{
		// Sets the same defaults as the field initializers; growthMask and coolDownTime keep their
		// field values, and the parameter lists stay null, so AddAbnormalStatus does nothing and
		// CalcSynergyCoefficient returns 0.
		damageType = UnitBase.DAMAGE_TYPE.PHYSICS;
		damageRate = 1.0f;
		addDamage = 0;
		preparation = 0.0f;
		motionDelay = 0.0f;
		motionSpeedForDelay = 1.0f;
		bulletPreparation = 0.0f;
		interval = 0.0f;
		motion = MotionManager.MOTION_TYPE.ATTACK_01;
		blowType = BlowParameter.BLOW_TYPE.NONE;
		dispChargeEffect = false;
		chargeTime = 0.0f;
		startVoice = VOICE_TYPE.NONE;
		finishVoice = VOICE_TYPE.NONE;
		breakCondMask = ActionParamBase.BREAKCOND.BLOW | ActionParamBase.BREAKCOND.ABNORMAL_STATUS;
		breakCondAbnormalMask = (AbnormalStatus.MaskedType)28;
		breakCondDamage = 0;
		breakCondHitCount = 0;
		targetType = ActionParamBase.TARGET.DEFAULT;
		bulletType = ActionParamBase.BULLET.INSTANT_EACH;
		randomPickedNum = 1;
		collisionRadius = 0.0f;
		collisionHeight = 0.0f;
		collisionWidth = 0.0f;
		collisionOffset = 0.0f;
		collisionMoveRate = 1.0f;
		collisionMoveParallel = false;
		addAttackRate = 0.0f;
		addScaleRate = 0.0f;
		addScaleRate2 = 0.0f;
		dispMarkerObjectName = null;
		dispObjectName = null;
		dispObjectParam = new DispObjParam();
		abnormalParams = null;
		synergyParams = null;

		// Copied from the static battle parameters when the object is built, so later changes to
		// BattleParam do not reach an object that already exists.
		breakStunTime = SceneCharBattle.BattleParam.actionBreakStunTime; // パラメーターのをデフォルトに
		reduceCoolTimeByBreak = SceneCharBattle.BattleParam.reduceCoolTimeByBreak; // パラメーターのをデフォルトに
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	コンストラクタ(基本パラメータから作成)。
	 * @param	inParam		基本パラメータ
	 */
	//------------------------------------------------------------------------------
	public ActionBase( ActionParamBase inParam )
	{
		// Wrapped in a new ScrFloat rather than sharing the parameter object's value.
		coolDownTime = new ScrFloat( inParam.coolDownTime );
		coolDownInitialRate = inParam.coolDownInitialRate;
		coolDownInitialRandom = inParam.coolDownInitialRandom;
		// Only the five growth flags survive. Any other bit in the data is dropped, so
		// CheckGrowth never reports it.
		growthMask = inParam.growthMask & ActionParamBase.GROWTH_MASKALL;
		growthRate = inParam.growthRate;
		damageType = inParam.damageType;
		damageRate = inParam.damageRate;
		addDamage = inParam.addDamage;
		preparation = inParam.preparation;
		motionDelay = inParam.motionDelay;
		motionSpeedForDelay = inParam.motionSpeedForDelay;
		bulletPreparation = inParam.bulletPreparation;
		interval = inParam.interval;
		motion = inParam.motion;
		blowType = inParam.blowType;
		dispChargeEffect = inParam.dispChargeEffect;
		chargeTime = inParam.chargeTime;
		startVoice = inParam.startVoice;
		finishVoice = inParam.finishVoice;
		// Only the six listed break flags are kept; any other bit in the data is dropped before
		// CheckBreakAction reads the mask.
		breakCondMask = inParam.breakCondMask & ( ActionParamBase.BREAKCOND.BLOW | ActionParamBase.BREAKCOND.ABNORMAL_STATUS | ActionParamBase.BREAKCOND.DAMAGE | ActionParamBase.BREAKCOND.HIT_COUNT | ActionParamBase.BREAKCOND.PARTS_LOST | ActionParamBase.BREAKCOND.HP_ZERO );
		// Only the bits that are also set in this constant are kept from the data's
		// abnormal-status mask.
		breakCondAbnormalMask = inParam.breakCondAbnormalMask & (AbnormalStatus.MaskedType)( -33553953 );
		breakCondDamage = inParam.breakCondDamage;
		breakCondHitCount = inParam.breakCondHitCount;
		targetType = inParam.targetType;
		bulletType = inParam.bulletType;
		randomPickedNum = inParam.randomPickedNum;
		collisionRadius = inParam.collisionRadius;
		collisionHeight = inParam.collisionHeight;
		collisionWidth = inParam.collisionWidth;
		collisionOffset = inParam.collisionOffset;
		collisionMoveRate = inParam.collisionMoveRate;
		collisionMoveParallel = inParam.collisionMoveParallel;
		addAttackRate = inParam.addAttackRate;
		addScaleRate = inParam.addScaleRate;
		addScaleRate2 = inParam.addScaleRate2;
		// Maps an empty name to null so that ReqLoadAsset, CacheAsset and UnloadAsset skip it.
		dispObjectName = ( inParam.dispObjectName != string.Empty ) ? inParam.dispObjectName : null;
		dispObjectParam = new DispObjParam( inParam.dispObjectLocalOffset, inParam.dispObjectLocalRotate, inParam.dispObjectScale );
		dispMarkerObjectName = null;
		// Only player-operated targeting types get a marker; any other target type leaves the
		// marker name null even when the data supplies one.
		if( ( targetType == ActionParamBase.TARGET.OP_DIRECTION ) || ( targetType == ActionParamBase.TARGET.OP_POSITION ) )
		{
			if( inParam.dispMarkerObjectName != string.Empty )
			{
				dispMarkerObjectName = inParam.dispMarkerObjectName;
			}
		}
		// Both lists are always created here, even when empty, so CalcSynergyCoefficient returns 1
		// rather than 0 for an action built from data.
		abnormalParams = new List<AbnormalParameter>();
		synergyParams = new List<SynergyParameter>();
		// Adds one AbnormalParameter for each AbnormalStatus component on the parameter object's
		// GameObject, in the order GetComponents returns them.
		AbnormalStatus[]	abs = inParam.gameObject.GetComponents<AbnormalStatus>();
		if( abs.Length > 0 )
		{
			foreach( AbnormalStatus ab in abs )
			{
				abnormalParams.Add( new AbnormalParameter( ab ) );
			}
		}
		// Data supplies at most one synergy entry; NONE adds none.
		if( inParam.synergyType != SynergyParameter.TYPE.NONE )
		{
			synergyParams.Add( new SynergyParameter( inParam.synergyType, inParam.synergyMask, inParam.synergyCoefficient ) );
		}
		breakStunTime = SceneCharBattle.BattleParam.actionBreakStunTime; // パラメーターのをデフォルトに
		reduceCoolTimeByBreak = SceneCharBattle.BattleParam.reduceCoolTimeByBreak; // パラメーターのをデフォルトに

		skillIconName = inParam.GetSkillIconName();		// アイコン名
		skillTypeName = inParam.GetSkillTypeName();		// 種別名
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動種別取得。
	 * @return	行動種別
	 */
	//------------------------------------------------------------------------------
	public KIND Kind
	{
		get { return kind; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	アクションスキルか確認。
	 * @return	アクションスキルか(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public bool IsActionSkill
	{
		get { return ( kind == KIND.ACTION ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動実施中取得。
	 * @return	行動実施中か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public bool IsActionNow
	{
		get { return isActionNow; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動準備中取得。
	 * @return	行動準備中か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public bool IsActionPreparation
	{
		// True only during the preparation phase of a running action; once preparationCount
		// reaches zero, charge and motion follow.
		get { return ( isActionNow && ( preparationCount > 0.0f ) ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	現在の行動か設定。
	 */
	//------------------------------------------------------------------------------
	public bool IsCurrent
	{
		set { isCurrent = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	攻撃属性取得。
	 * @return	攻撃属性
	 */
	//------------------------------------------------------------------------------
	public UnitBase.DAMAGE_TYPE DamageType
	{
		get { return damageType; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ダメージ倍率取得。
	 * @return	ダメージ倍率
	 */
	//------------------------------------------------------------------------------
	public float DamageRate
	{
		get { return damageRate; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	付加ダメージ取得。
	 * @return	付加ダメージ
	 */
	//------------------------------------------------------------------------------
	public int AddDamage
	{
		get { return addDamage; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	吹き飛ばし種別取得・設定。
	 * @return	吹き飛ばし種別
	 */
	//------------------------------------------------------------------------------
	public BlowParameter.BLOW_TYPE BlowType
	{
		get { return blowType; }
		set { blowType = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	チャージエフェクト取得。
	 * @return	チャージエフェクトを表示するか(true = 表示する, false = 表示しない)
	 */
	//------------------------------------------------------------------------------
	public bool DispChargeEffect
	{
		get { return dispChargeEffect; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	疑似当たり判定ユニット取得。
	 * @return	疑似当たり判定ユニット
	 */
	//------------------------------------------------------------------------------
	public List<UnitBase> EmulateHitUnit
	{
		get { return emulateHitUnit; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ゲームタイプ取得。
	 * @return	ゲームタイプ
	 */
	//------------------------------------------------------------------------------
	public GameManager.GAME_TYPE GameType
	{
		get { return gameType; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	自分のキャラ取得。
	 * @return	自分のキャラ
	 */
	//------------------------------------------------------------------------------
	public CharController MyChar
	{
		get { return myChar; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	指定ターゲット取得。
	 * @return	指定ターゲット
	 */
	//------------------------------------------------------------------------------
	protected virtual UnitBase TargetUnit
	{
		get { return targetUnit; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動不可状態確認。
	 * @return	行動不可状態か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public virtual bool IsSeal
	{
		// Checks the seal flag, then charm, then the break conditions; CheckBreakAction(true) runs
		// even while idle, so a break condition that is already met also blocks CanAction.
		get
		{
			bool	ret = false;
			if( myChar != null )
			{
				if( myChar.SealAction )
				{
					ret = true;
				}
				else if( myChar.IsCharmed )
				{
					ret = true;
				}
				else if( CheckBreakAction( true ) )	// 行動中断条件満足識別のみ
				{
					ret = true;
				}
			}

			return ret;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	HOLD設定。
	 */
	//------------------------------------------------------------------------------
	public bool IsHold
	{
		set { isHold = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	タップ開始座標設定
	 */
	//------------------------------------------------------------------------------
	public Vector2 TouchStartPos
	{
		set { touchStartPos = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	タップ最終座標設定
	 */
	//------------------------------------------------------------------------------
	public Vector2 TouchLastPos
	{
		set { touchLastPos = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	攻撃倍率取得
	 * @return	攻撃倍率
	 */
	//------------------------------------------------------------------------------
	public float AttackScale
	{
		// Only ACTION kinds scale; e.g. chargedTime 2, addAttackRate 0.25 and chainRate 0.2 give
		// (1 + 0.5) × 1.2 = 1.8, while AUTO and CLASS always return 1.
		get {
			float	scale = 1.0f;
			if( IsActionSkill )
			{
				scale += ( chargedTime * addAttackRate );
				scale *= ChainScale;
			}
			return scale;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	連鎖倍率取得
	 * @return	連鎖倍率
	 */
	//------------------------------------------------------------------------------
	public float ChainScale
	{
		// chainRate 0.2 gives 1.2; with no combo bonus it stays 1.
		get { return ( 1.0f + chainRate.Val ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	当たり判定エフェクトスケール取得
	 * @return	当たり判定エフェクトスケール
	 */
	//------------------------------------------------------------------------------
	protected float CollisionScale
	{
		get { return ( 1.0f + chargedTime * addScaleRate ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	当たり判定エフェクトスケール2取得
	 * @return	当たり判定エフェクトスケール2
	 */
	//------------------------------------------------------------------------------
	protected float CollisionScale2
	{
		get { return ( 1.0f + chargedTime * addScaleRate2 ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	アビリティ名取得
	 * @return	アビリティ名
	 */
	//------------------------------------------------------------------------------
	public string SkillName
	{
		get { return skillName; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	説明文
	 * @return	説明文
	 */
	//------------------------------------------------------------------------------
	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	アイコン名取得
	 * @return	アイコン名
	 */
	//------------------------------------------------------------------------------
	public string SkillIconName
	{
		get { return skillIconName; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	種別名取得
	 * @return	種別名
	 */
	//------------------------------------------------------------------------------
	public string SkillTypeName
	{
		get { return skillTypeName; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ユニットレベル取得。
	 * @return	ユニットレベル
	 */
	//------------------------------------------------------------------------------
	public int Level
	{
		// Adds one to the stored zero-based level, so inLevel 0 reports 1.
		get { return ( level + 1 ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	Ai操作上の行動待ち時間設定
	 */
	//------------------------------------------------------------------------------
	public float AiWait
	{
		// Keeps the larger value, e.g. a current wait of 1.5 and a new value of 0.5 leave 1.5;
		// only DoCount lowers it.
		set { aiWait = Mathf.Max( aiWait, value ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動使用回数取得
	 * @return	行動使用回数
	 */
	//------------------------------------------------------------------------------
	public int UseCount
	{
		get { return useCount; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動使用回数2取得
	 * @return	行動使用回数2
	 */
	//------------------------------------------------------------------------------
	public int UseCount2
	{
		get { return useCount2; }
		set { useCount2 = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動中断回数取得
	 * @return	行動中断回数
	 */
	//------------------------------------------------------------------------------
	public int BreakCount
	{
		get { return breakCount; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	無敵中か確認。
	 * @return	無敵中か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public virtual bool IsInvincible
	{
		// PvP never grants invincibility; otherwise only a friend-team character is invincible,
		// and only while a running ACTION skill is past its charge.
		get {
			if( gameType == GameManager.GAME_TYPE.PVP ) { return false; }		// PvP ではスキル発動中も無敵になれない
			if( myChar != null )
			{
				if( myChar.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND )
				{
					return ( IsActionSkill && IsActionNow && !IsChargeNow() );
				}
			}
			return false;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールタイムカウント設定。
	 * @return	クールタイムカウント
	 */
	//------------------------------------------------------------------------------
	public float CoolDownCount
	{
		get { return coolDownCount.Val; }
		set { coolDownCount.Val = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ステージマネージャ取得。
	 * @return	ステージマネージャ
	 */
    //------------------------------------------------------------------------------
	public StageManager StageManager
	{
		get { return stageManager; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	バトルgui取得。
	 * @return	バトルgui
	 */
    //------------------------------------------------------------------------------
	public CharBattleGUIManager GuiManager
	{
		get { return guiManager; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動破壊条件のイネーブルフラグを取得
	 * @return	行動破壊条件のイネーブルフラグ
	 */
	//------------------------------------------------------------------------------
	public ActionParamBase.BREAKCOND BreakCondMask
	{
		get { return breakCondMask; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動破壊条件のパラメータを参照
	 * @return	行動破壊条件のパラメータ
	 */
	//------------------------------------------------------------------------------
	public int BreakCondParam
	{
		get {
			// HIT_COUNT takes priority over DAMAGE when both are set; the setter writes to the
			// same field the getter reads, and with neither flag it ignores the value.
			if( ( breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT ) != 0 )		return breakCondHitCount;
			if( ( breakCondMask & ActionParamBase.BREAKCOND.DAMAGE ) != 0 )			return breakCondDamage;
			return 0;
		}
		set {
			if( ( breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT ) != 0 )		breakCondHitCount = value;
			else if( ( breakCondMask & ActionParamBase.BREAKCOND.DAMAGE ) != 0 )	breakCondDamage = value;
			else	// 何もないなら無効なのでなにもしない
				return;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動破壊条件の現在値を参照
	 * @return	行動破壊条件の現在値
	 */
	//------------------------------------------------------------------------------
	public int BreakCondValue
	{
		get {
			// Returns the live counter that matches BreakCondParam, so value and threshold always
			// refer to the same condition.
			if( ( breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT ) != 0 )		return receivedHitCount;
			if( ( breakCondMask & ActionParamBase.BREAKCOND.DAMAGE ) != 0 )			return receivedDamage;
			return 0;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動中断時限経過比を取得
	 * @return	行動中断時限経過比
	 */
	//------------------------------------------------------------------------------
	public float BreakTimeLimitRate
	{
		get	{
			// Fraction of the break window still left: preparation 1, charge 2 and delay 1 give a
			// total of 4, so 2 s remaining gives 0.5; a total of 0 gives 0.
			float	total = preparation + chargeTime + motionDelay;
			float	rest = preparationCount + chargeCount + motionCount;
			return ( total > 0.0f ) ? Mathf.Clamp01( rest/total ) : 0.0f;
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールタイム取得。
	 * @return	クールタイム
	 */
	//------------------------------------------------------------------------------
	protected float CoolDownTime
	{
		get { return coolDownTime.Val; }
		set { coolDownTime.Val = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	表示クールタイム取得
	 * @return	表示クールタイム
	 */
	//------------------------------------------------------------------------------
	public int DispCoolDownTime
	{
		// Rounds up for display, so a 3.2 s cooldown shows 4.
		get { return Mathf.CeilToInt( CoolDownTime ); }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動準備時間取得
	 * @return	行動準備時間
	 */
	//------------------------------------------------------------------------------
	public float PreperationTime
	{
		get { return preparation; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動のターゲット
	 * @return	行動のターゲット
	 */
	//------------------------------------------------------------------------------
	public ActionParamBase.TARGET TargetType
	{
		get { return targetType; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	決定ターゲット数
	 * @return	決定ターゲット数
	 */
	//------------------------------------------------------------------------------
	public int TargetNum
	{
		// Needs Initialize to have created targetList.
		get { return targetList.Count; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールタイム初期値の初回比率設定
	 */
	//------------------------------------------------------------------------------
	public float CoolDownInitialRate
	{
		set { coolDownInitialRate = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールタイム初期値にランダムを入れるか設定
	 */
	//------------------------------------------------------------------------------
	public bool CoolDownInitialRandom
	{
		set { coolDownInitialRandom = value; }
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	操作基準パラメータリセット
	 */
	//------------------------------------------------------------------------------
	protected void resetOpParam()
	{
		// Restores the aiming state for a new hold; CalcDirection and CalcCollisionPos call it
		// whenever isHold is false.
		isOperation = false;
		baseAngle = 180.0f;
		baseCollisonPos = Vector3.zero;
		baseCollison2DPos = Vector3.zero;
		isOperateDirect = false;
		opelateRate = 1.0f;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	初期化。
	 * @param	inChara					自分のキャラ
	 * @param	inActionData			使用アクションデータ
	 * @param	inGameManager			ゲームマネージャ
	 * @param	inBulletManager			バレットマネージャ
	 * @param	inCameraManager			カメラマネージャ
	 * @param	inStageManager			ステージマネージャ
	 * @param	inGuiManager			バトルgui
	 * @param	inKind					行動種別
	 * @param	inLevel					ユニットレベル
	 * @param	inRandomSeed			乱数シード
	 */
	//------------------------------------------------------------------------------
	public virtual void Initialize( CharController inChara, CharBaseData.ActionDataBase inActionData, GameManager inGameManager, BulletManager inBulletManager, CameraManager inCameraManager, StageManager inStageManager, CharBattleGUIManager inGuiManager, KIND inKind, int inLevel, int inRandomSeed )
	{
		// 参照取得
		myChar = inChara;
		// データ変更
		if( inActionData != null )
		{
			// Class-skill data supplies its battle-specific text; any other data uses the general
			// action text, and null data leaves both strings empty.
			skillName = inActionData.actionName;
			if( inActionData is MediumData.ClassSkillData )
			{
				text = ( inActionData as MediumData.ClassSkillData ).actionTextForBattle;
			}
			else
			{
				text = inActionData.actionText;
			}
		}
		else
		{
			skillName = string.Empty;
			text = string.Empty;
		}
		// The level must be set before the next line, because CalcGrowthCoefficient multiplies by
		// it; e.g. growthRate 0.02 at level 10 makes the cooldown 0.8 of its base value.
		level = Mathf.Max( 0, inLevel );
		CoolDownTime *= CalcGrowthCoefficient( ActionParamBase.GROWTH.COOLDOWN_TIME );	// 成長によるクールタイム変更影響
		// 参照取得
		bulletManager = inBulletManager;
		cameraManager = inCameraManager;
		stageManager = inStageManager;
		guiManager = inGuiManager;
		// inGameManager is dereferenced here, so it must not be null.
		gameType = inGameManager.GameType;
		// 各種初期化
		kind = inKind;
		emulateHitUnit = new List<UnitBase>();
		targetList = new List<UnitBase>();
		enablePartsList = new List<CharPartsController>();
		disablePartsList = new List<CharPartsController>();
		// The first random draw from this seed decides the starting cooldown through InitCoolDown
		// below.
		rnd = new System.Random( inRandomSeed );
		// 変数
		preparationCount = 0.0f;
		isActionNow = false;
		isCurrent = false;
		isHold = false;
		useActionFlag4GUI = false;
		motionStarted = false;
		chainRate.Val = 0.0f;
		// クールタイム初期化
		InitCoolDown( (float)rnd.NextDouble() );
		// カウンタ初期化
		preparationCount = 0.0f;
		motionCount = 0.0f;
		chargeCount = 0.0f;
		chargedTime = 0.0f;
		// 操作用のシーケンス初期化
		shotDir = Vector3.zero;
		dispMarker = null;
		markerFrameCircle = null;
		markerFrameSquare = null;
		isAreaDisp = false;
		collisionPos = Vector3.zero;
		collisionDirec = Vector3.forward;
		collisionAngle = 0.0f;
		// Built from width and height so that UpdateHitUnitSquare and the square marker share one
		// size.
		collisionRect = new Vector3( collisionWidth, 0.0f, collisionHeight );
		touchStartPos = Vector2.zero;
		touchLastPos = Vector2.zero;
		resetOpParam();
		// 分析用カウンタ初期化
		useCount = 0;
		useCount2 = 0;
		breakCount = 0;
		receivedDamage = 0;
		receivedHitCount = 0;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	アセット読み込みリクエスト。
	 * @param	inPriority	読み込み優先度
	 */
	//------------------------------------------------------------------------------
	public virtual void ReqLoadAsset( int inPriority )
	{
		// Each of these asset methods handles only names that are not null, which is why the
		// constructor turns empty names into null.
		if( dispMarkerObjectName != null )
		{
			EffectManager.ReqLoadEffect( dispMarkerObjectName, inPriority );
		}
		if( dispObjectName != null )
		{
			EffectManager.ReqLoadEffect( dispObjectName, inPriority );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	キャッシュ化。
	 */
    //------------------------------------------------------------------------------
	public virtual void CacheAsset()
	{
		if( dispMarkerObjectName != null )
		{
			EffectManager.CacheEffect( dispMarkerObjectName );
		}
		if( dispObjectName != null )
		{
			EffectManager.CacheEffect( dispObjectName );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	アセット廃棄。
	 */
    //------------------------------------------------------------------------------
	public virtual void UnloadAsset()
	{
		if( dispMarkerObjectName != null )
		{
			EffectManager.UnloadEffect( dispMarkerObjectName );
		}
		if( dispObjectName != null )
		{
			EffectManager.UnloadEffect( dispObjectName );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	状態異常パラメータ追加。
	 * @param	inAb	状態異常パラメータ追加データ
	 */
	//------------------------------------------------------------------------------
	public void AddAbnormalStatus( AbnormalStatus inAb )
	{
		// Does nothing on an object built with the default constructor, whose list stays null.
		if( abnormalParams != null )
		{
			abnormalParams.Add( new AbnormalParameter( inAb ) );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動実施可能確認。
	 * @param	isMatching	対戦用*バフの効果時間が経っている場合に実行できない
	 * @return	行動実施可能か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public virtual bool CanAction( bool isMatching = false )
	{
		// Each check is combined with &=, so any false result makes the answer false. IsActionNow,
		// myChar.IsAvailable and a non-null BattleTarget are always checked; isMatching skips the
		// seal, cooldown, blow, stun, formation, default-target and class-skill checks.
		bool			ret = true;

		ret &= !IsActionNow;
		if( !isMatching )
		{
			ret &= !IsSeal;
			if( ( kind == KIND.ACTION ) || ( kind == KIND.CLASS ) )
			{
				// AUTO actions skip the cooldown gate here, so only ACTION and CLASS wait for
				// coolDownCount to reach 0.
				ret &= ( CoolDownCount <= 0.0f );
			}
		}

		// ユニットレベルで行動実施可能判定追加
		if( myChar != null )
		{
			ret &= myChar.IsAvailable();
			ret &= ( myChar.BattleTarget != null );
			if( !isMatching )
			{
				ret &= !myChar.IsBlow;
				ret &= !myChar.IsStun;
				ret &= ( myChar.BelongFormation.FormState == FormationController.FORMATION_STATE.BATTLE );
				ret &= ( myChar.DefaultTarget != null );
				ret &= !myChar.IsClassSkillNow();
			}
		}

		return ret;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動実施に伴う範囲指定表示可能確認。
	 * @return	範囲指定表示可能か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	protected bool CanAreaDisp()
	{
		// The marker area is shown only for the player's own character, when this action is that
		// character's ActionSkill, it is the current action and the touch is held.
		bool		ret = false;

		if( myChar != null )
		{
			ret = ( myChar.PlayerType == CharController.PLAYER_TYPE.PLAYER );
			ret &= isCurrent;
			ret &= ( this == myChar.ActionSkill );
			ret &= isHold;
		}

		return ret;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	範囲指定マーカー処理
	 */
	//------------------------------------------------------------------------------
	protected void CreateMarker()
	{
		// Creates the marker once per run, at the current collisionPos and collisionAngle;
		// FinishAction and StopAction destroy it. Only AREA_CIRCLE and AREA_SQUARE bullet types
		// get a frame to size.
		if( ( dispMarker == null ) && ( dispMarkerObjectName != null ) )
		{
			dispMarker = EffectManager.InstantiateEffect( dispMarkerObjectName, null );
			dispMarker.transform.position = collisionPos;
			dispMarker.transform.rotation = CharBattleUtil.Euler( 0.0f, collisionAngle, 0.0f );
			if( bulletType == ActionParamBase.BULLET.AREA_CIRCLE )		// 円
			{
				markerFrameCircle = dispMarker.GetComponent<RangeFrameCircle>();
				if( markerFrameCircle != null )
				{
					markerFrameCircle.setSize( collisionRadius );
				}
			}
			else if( bulletType == ActionParamBase.BULLET.AREA_SQUARE )	// 四角
			{
				markerFrameSquare = dispMarker.GetComponent<RangeFrameSquare>();
				if( markerFrameSquare != null )
				{
					markerFrameSquare.setSize( collisionWidth, collisionHeight );
				}
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ターゲットを求める。
	 * @param	inUnitList	行動可能ユニットリスト
	 */
	//------------------------------------------------------------------------------
	protected void DecideTarget( List<UnitBase> inUnitList )
	{
		// Every case skips units whose IsAvailable is false; a case that finds nothing falls
		// through to the TargetUnit fallback below.
		targetList.Clear();
		switch( targetType )
		{
		case ActionParamBase.TARGET.ALL:		// 全て
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				targetList.Add( unit );
			}
			break;

		case ActionParamBase.TARGET.RANDOM:		// ランダム
			List<UnitBase>	tmpList = new List<UnitBase>();
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				tmpList.Add( unit );
			}
			// A randomPickedNum of 0 or less still picks one unit. Each picked unit is removed
			// from the pool, so the same unit is never chosen more than once.
			int		pickupCount = Mathf.Max( 1, randomPickedNum );
			while( tmpList.Count > 0 )
			{
				int		pos = rnd.Next( tmpList.Count );
				targetList.Add( tmpList[pos] );
				tmpList.RemoveAt( pos );
				if( --pickupCount <= 0 )
				{
					break;	// 終了
				}
			}
			break;

		case ActionParamBase.TARGET.LOWER_HP:	// HPが少ないユニット
			// 一時的にHPがゼロを除外したリストを作る
			List<UnitBase>	tmpList2 = new List<UnitBase>();
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				// HPゼロ除外
				if( unit.IsHpZero() ){ continue; }
				tmpList2.Add( unit );
			}
			// ソート
			tmpList2.Sort( (UnitBase a, UnitBase b)=>{ return ( b.HpDiminution - a.HpDiminution ); } );		// デリゲート
			// ピックアップ数に応じて 
			int		pickupCount2 = Mathf.Max( 1, randomPickedNum );
			// Takes up to the pick count from the front of the sorted list and stops early if the
			// list is shorter.
			for( int i = 0; i < pickupCount2; i++ )
			{
				if( i >= tmpList2.Count ) { break; }
				targetList.Add( tmpList2[i] );
			}
			break;

		case ActionParamBase.TARGET.SAME_POSITION:	// ターゲットと同じ位置（前位置、後位置）のユニット
			// Reads units from TargetUnit's current formation instead of inUnitList, keeping those
			// whose Position matches the target's.
			if( TargetUnit != null )
			{
				FormationController	refFormation = TargetUnit.BelongTeam.CurrentFormation;
				foreach( UnitBase unit in refFormation.UnitList ){
					if( !unit.IsAvailable() ) { continue; }
					if( unit.Position != TargetUnit.Position ) { continue; }
					targetList.Add( unit );
				}
			}
			break;

		case ActionParamBase.TARGET.FAR_DISTANCE:	// 自分から最も遠い位置にユニット
			UnitBase	farUnit = null;
			float		largeDiff = -1.0f;
			Vector3		myPos = Vector3.zero;
			// Distance uses the GoalPos x values plus a depth of 100 divided by the unit's
			// Position value, e.g. Position 2 gives z = 50, while myPos keeps z at 0.
			myPos.x = myChar.GoalPos.x;	// Ｚ軸はあまり考慮に入れたくない
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				if( !( unit is CharController ) ) { continue; }
				CharController	refChar = ( unit as CharController );
				Vector3			unitPos = Vector3.zero;
				unitPos.x = refChar.GoalPos.x;
				unitPos.z = 100.0f / (int)refChar.Position;	// Z軸はあまり考慮に入れたくないので、深さの固定値から
				float		distance = Vector3.Distance( myPos, unitPos );
				// The first candidate is always taken through the negative start value; afterwards
				// only a strictly larger distance replaces it, so ties keep the earlier unit.
				if( ( largeDiff < 0.0f ) || ( largeDiff < distance ) ){
					largeDiff = distance;
					farUnit = unit;
				}
			}
			if( farUnit != null )
			{
				targetList.Add( farUnit );
			}
			break;

		case ActionParamBase.TARGET.SAME_PLAYER:	// 自分と同じプレイヤのユニット
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				// Matches units by MatchingIndexRaw; EXCEPT_PLAYER below uses the same test
				// inverted.
				if( myChar.MatchingIndexRaw != unit.MatchingIndexRaw ) { continue; }
				targetList.Add( unit );
			}
			break;

		case ActionParamBase.TARGET.EXCEPT_PLAYER:	// 自分と別のプレイヤのユニット
			foreach( UnitBase unit in inUnitList ){
				if( !unit.IsAvailable() ) { continue; }
				if( myChar.MatchingIndexRaw == unit.MatchingIndexRaw ) { continue; }
				targetList.Add( unit );
			}
			break;
		}

		Vector3	direc = myChar.BelongFormation.Direction;
		// With no targets found, TargetUnit is used, and the character turns toward it unless it
		// is the character itself, in which case the formation direction is kept.
		if( targetList.Count <= 0 )
		{
			targetList.Add( TargetUnit );
			if( TargetUnit != myChar )
			{
				direc = TargetUnit.BasePosition - myChar.transform.position;
			}
		}
		SetDirection( direc );
		// Only OP_POSITION targeting places a marker here, at whatever collisionPos and
		// collisionAngle hold at that moment.
		if( targetType == ActionParamBase.TARGET.OP_POSITION )
		{
			CreateMarker();
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ディレクション指定要素算出。
	 * @param	inUnitList	行動可能ユニットリスト
	 */
	//------------------------------------------------------------------------------
	protected void CalcDirection( List<UnitBase> inUnitList )
	{
		if( !isHold )
		{
			resetOpParam();
		}
		if( CanAction( false ) )
		{
			// Manual aiming needs an ACTION skill that is current, manual-action mode, a player
			// character and a held touch; otherwise the character aims at its battle target.
			if( IsActionSkill && isCurrent && DataManager.IsManualAction() && ( myChar.PlayerType == CharController.PLAYER_TYPE.PLAYER ) && isHold )
			{
				Camera		refCamera = cameraManager.MainCamera;
				if( !isOperateDirect )
				{
					// Only upward vertical drag counts toward direct mode, e.g. 120 px on a 1080
					// px screen gives 0.111, which is above 0.1 and switches modes.
					Vector3		diff = touchLastPos - touchStartPos;
					float		distV = diff.y / Screen.height;
					if( distV > 0.1f )
					{
						isOperateDirect = true;	// 直接指定に変更
					}
					baseCollisonPos = myChar.DefaultTarget.BasePosition;
					baseCollison2DPos = refCamera.WorldToScreenPoint( baseCollisonPos );
					if( !isOperation )
					{
						baseAngle = CharBattleUtil.Direction2Angle( Vector3.forward, ( baseCollisonPos - myChar.transform.position ) );
						isOperation = true;
					}
					if( collisionMoveRate > 0.0f )
					{
						diff.x *= collisionMoveRate;
						diff.y *= collisionMoveRate;
					}
					// The horizontal drag, scaled by collisionMoveRate when that is positive, is
					// subtracted from the base angle to turn the aim left or right.
					shotDir = CharBattleUtil.Angle2Direction( Vector3.forward, baseAngle - diff.x );
					shotDir.Normalize();
				}
				else	// 直接指定
				{
					// 座標平面の交点を得る処理
					Vector3		vPos  = touchLastPos;
					vPos.z = baseCollison2DPos.z;
					// Smooths the jump into direct mode: the first call has rate 1, so the blend
					// weight is 0 and the point stays on the target; the next calls use 0.3 and
					// then 0.51, because the rate falls to 0.7 and then 0.49, until it is no more
					// than 0.1.
					if( opelateRate > 0.1f )	// タッチ後、誤差を吸収したい
					{
						vPos = Vector3.Lerp( baseCollison2DPos, vPos, ( 1.0f - opelateRate ) );
						opelateRate *= 0.7f;
					}
					Vector3		wPos = refCamera.ScreenToWorldPoint( vPos );
					Vector3		viewPos = wPos - refCamera.transform.position;
					viewPos.Normalize();
					if( viewPos.y != 0.0f )
					{
						// Intersects the camera ray with the ground plane y = 0, e.g. a camera at
						// height 10 and a ray with y of -0.5 gives a distance of 20 along the ray;
						// a flat ray leaves the base position unchanged.
						float		realRate = -refCamera.transform.position.y / viewPos.y;
						baseCollisonPos.x = viewPos.x * realRate + refCamera.transform.position.x;
						baseCollisonPos.y = 0.0f;
						baseCollisonPos.z = viewPos.z * realRate + refCamera.transform.position.z;
					}
					Vector3		direc = ( baseCollisonPos - myChar.transform.position );
					// A touch point on top of the character gives a zero vector, in which case the
					// previous shotDir is kept.
					if( direc.magnitude > Mathf.Epsilon )
					{
						direc.Normalize();
						shotDir = direc;
					}
				}
			}
			else if( myChar.BattleTarget != myChar )
			{
				shotDir = myChar.BattleTarget.BasePosition - myChar.transform.position;
				shotDir.Normalize();
			}
			else
			{
				shotDir = myChar.BelongFormation.Direction;
			}
			// The hit area is placed collisionOffset ahead of the character along the chosen
			// direction, and its angle is taken from that same direction.
			collisionDirec = shotDir;
			collisionPos = myChar.transform.position + ( collisionDirec * collisionOffset );
			collisionAngle = CharBattleUtil.Direction2Angle( Vector3.forward, collisionDirec );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	攻撃判定位置要素算出。
	 */
	//------------------------------------------------------------------------------
	protected void CalcCollisionPos()
	{
		if( !isHold )
		{
			resetOpParam();
		}
		if( CanAction( false ) )
		{
			if( IsActionSkill && isCurrent && DataManager.IsManualAction() && ( myChar.PlayerType == CharController.PLAYER_TYPE.PLAYER ) && isHold )
			{
				Camera		refCamera = cameraManager.MainCamera;
				if( !isOperateDirect )
				{
					Vector3		diff = touchLastPos - touchStartPos;
					// Unlike CalcDirection, the full drag length in any direction counts toward
					// switching to direct placement.
					float		distV = diff.magnitude / Screen.height;
					if( distV > 0.1f )
					{
						isOperateDirect = true;	// 直接指定に変更
					}
					baseCollisonPos = myChar.DefaultTarget.BasePosition;
					baseCollison2DPos = refCamera.WorldToScreenPoint( baseCollisonPos );
					// Before direct mode, the area sits on the default target's base position.
					collisionPos = baseCollisonPos;
				}
				else	// 直接指定
				{
					// 座標平面の交点を得る処理
					Vector3		vPos  = touchLastPos;
					vPos.z = baseCollison2DPos.z;
					if( opelateRate > 0.1f )	// タッチ後、誤差を吸収したい
					{
						vPos = Vector3.Lerp( baseCollison2DPos, vPos, ( 1.0f - opelateRate ) );
						// Decays faster than CalcDirection's 0.7, so the touch point catches up
						// with the finger sooner: 1, 0.5, 0.25, 0.125, then full tracking.
						opelateRate *= 0.5f;
					}
					Vector3		wPos = refCamera.ScreenToWorldPoint( vPos );
					Vector3		viewPos = wPos - refCamera.transform.position;
					viewPos.Normalize();
					if( viewPos.y != 0.0f )
					{
						float		realRate = -refCamera.transform.position.y / viewPos.y;
						collisionPos.x = viewPos.x * realRate + refCamera.transform.position.x;
						collisionPos.y = 0.0f;
						collisionPos.z = viewPos.z * realRate + refCamera.transform.position.z;
					}
				}
				// The area's direction runs from the character to the area; if the area sits on
				// the character, the formation direction is used instead.
				Vector3		direc = ( collisionPos - myChar.transform.position );
				if( direc.magnitude > Mathf.Epsilon )
				{
					direc.Normalize();
				}
				else
				{
					direc = myChar.BelongFormation.Direction;
				}
				collisionDirec = direc;
				if( !collisionMoveParallel )
				{
					collisionAngle = CharBattleUtil.Direction2Angle( Vector3.forward, collisionDirec );
				}
			}
			else
			{
				if( myChar.BattleTarget != myChar )
				{
					collisionDirec = myChar.BattleTarget.BasePosition - myChar.transform.position;
					collisionDirec.Normalize();
				}
				else
				{
					collisionDirec = myChar.BelongFormation.Direction;
				}
				if( !collisionMoveParallel )
				{
					collisionAngle = CharBattleUtil.Direction2Angle( Vector3.forward, collisionDirec );
				}
				// In automatic play the area is centred on the battle target, pushed
				// collisionOffset further along the line from the character.
				collisionPos = myChar.BattleTarget.BasePosition + ( collisionDirec * collisionOffset );
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ヒットした対象のユニットを判定（方向指定）。
	 * @param	inUnitList			行動可能ユニットリスト
	 * @param	inLength			当たり判定長さ
	 * @param	inWidth				当たり判定幅
	 * @param	inCollisionScale	当たり判定スケール
	 */
	//------------------------------------------------------------------------------
	protected void UpdateHitUnitDirection( List<UnitBase> inUnitList, float inLength, float inWidth, float inCollisionScale = 1.0f )
	{
		// 前に飛ばす直方体
		Vector3	square = Vector3.zero;
		// The box extends inLength ahead of the character; only the width takes the scale
		// argument.
		square.z = inLength;
		square.x = inWidth * inCollisionScale;
		BattleCollisionSquare	tmpSquare = new BattleCollisionSquare( square );
		// The centre is half the length ahead, so the rear edge lies at the character, e.g. a
		// length of 6 puts the centre 3 units forward.
		tmpSquare.Position = myChar.transform.position + ( shotDir * square.z * 0.5f );
		tmpSquare.Angle = CharBattleUtil.Direction2Angle( Vector3.forward, shotDir );

		// Appends hits to emulateHitUnit without clearing it; ProjectUpdate clears the list once
		// per frame.
		foreach( UnitBase unit in inUnitList ){
			if( !unit.IsAvailable() ) { continue; }
			if( !unit.HitCheck( tmpSquare ) ) { continue; }
			emulateHitUnit.Add( unit );
		}

		if( markerFrameSquare != null )
		{
			markerFrameSquare.setSize( square.x, square.z );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ヒットした対象のユニットを判定（円）。
	 * @param	inUnitList			行動可能ユニットリスト
	 * @param	inCollisionScale	当たり判定スケール
	 */
	//------------------------------------------------------------------------------
	protected void UpdateHitUnitCircle( List<UnitBase> inUnitList, float inCollisionScale = 1.0f )
	{
		// 円
		BattleCollisionCircle	tmpCircle = new BattleCollisionCircle( collisionRadius * inCollisionScale );
		tmpCircle.Position = collisionPos;

		foreach( UnitBase unit in inUnitList ){
			if( !unit.IsAvailable() ) { continue; }
			if( !unit.HitCheck( tmpCircle ) ) { continue; }
			emulateHitUnit.Add( unit );
		}

		if( markerFrameCircle != null )
		{
			markerFrameCircle.setSize( collisionRadius * inCollisionScale );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ヒットした対象のユニットを判定（四角）。
	 * @param	inUnitList			行動可能ユニットリスト
	 * @param	inCollisionScaleH	当たり判定スケール（高さ）
	 * @param	inCollisionScaleW   当たり判定スケール（幅）
	 */
	//------------------------------------------------------------------------------
	protected void UpdateHitUnitSquare( List<UnitBase> inUnitList, float inCollisionScaleH = 1.0f, float inCollisionScaleW = 1.0f )
	{
		// スキルの形状
		Vector3	skillRect = collisionRect;
		// The H factor scales depth on z and the W factor scales width on x, working on a copy so
		// collisionRect stays at its base size.
		skillRect.z *= inCollisionScaleH;
		skillRect.x *= inCollisionScaleW;
		BattleCollisionSquare	tmpSquare = new BattleCollisionSquare( skillRect );
		tmpSquare.Position = collisionPos;
		tmpSquare.Angle = collisionAngle;

		foreach( UnitBase unit in inUnitList ){
			if( !unit.IsAvailable() ) { continue; }
			if( !unit.HitCheck( tmpSquare ) ) { continue; }
			emulateHitUnit.Add( unit );
		}

		if( markerFrameSquare != null )
		{
			markerFrameSquare.setSize( skillRect.x, skillRect.z );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動実施。
	 * @param	inTargetUnit		攻撃・補助行動対象ユニット
	 * @param	inRandomSeed		行動発動時に使用する乱数のシード値
	 */
	//------------------------------------------------------------------------------
	public virtual void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
		// A null target returns before any state changes, so no cooldown starts and no counts
		// change.
		if( inTargetUnit == null ) { return; }

		// 乱数シードを再設定する
		rnd = new System.Random( inRandomSeed );

		// 連鎖倍率初期化
		chainRate.Val = 0.0f;

		// アクションスキルなら特別処理
		if( ( kind == KIND.ACTION ) || ( kind == KIND.CLASS ) )
		{
			if( myChar != null )
			{
				myChar.ReqActionEffect = true;
				if( dispChargeEffect )
				{
					myChar.SetChargeEffect( true );
				}
				if( kind == KIND.ACTION )
				{
					// The combo count goes up before the bonus is read, so the bonus includes this
					// activation.
					if( ( myChar.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ) ||
						( gameType == GameManager.GAME_TYPE.PVP ) )
					{
						myChar.BelongTeam.ComboCntroller.IncrementCombo( myChar );	// コンボ数加算
						chainRate.Val = myChar.BelongTeam.ComboCntroller.GetComboBonus();	// 連鎖倍率取得
					}

					// アクションスキルカメラ
					if( ( myChar.PlayerType == CharController.PLAYER_TYPE.PLAYER ) && !SceneCharBattle.SceneParam.disableActionSkillCamera )
					{
						cameraManager.StartActionZoom( myChar.PelvisPosition );	// カメラの演出
					}

					// 罠効果
					if( myChar.IsTrapped )
					{
						// 罠による受給ダメージ
						float	pvpScaleCoeff = 1.0f;
						if( gameType == GameManager.GAME_TYPE.PVP )
						{
							pvpScaleCoeff = myChar.BelongTeam.EnemyTeam.CurrentFormation.PvpAttackScaleCoeff( true );		// 敵陣取得 PVPの補正=アクション受け
						}
						myChar.ReceiveDamage( myChar.TrapDamageRate * myChar.Mhp, UnitBase.DAMAGE_TYPE.PHYSICS, pvpScaleCoeff, null, false );	// ダメージ効果を受ける
						myChar.SetHitEffect( UnitBase.EFFECT_TYPE.TRAP, true, Vector3.forward );		// ダメージに対してのエフェクト	
						myChar.ReqActionEffect = false;
					}

					// 発動演出
					CbStartActionSkill();
				}
			}
			// Set for both ACTION and CLASS, even without a character, so the GUI learns of the
			// use through CheckUseAction.
			useActionFlag4GUI = true;
		}
		isActionNow = true;
		// The cooldown is loaded at the start, but DoCount only reduces it while no action is
		// running, so it effectively runs from the finish.
		CoolDownCount = CoolDownTime;	// クールタイム開始
		preparationCount = preparation;	// 前動作開始
		motionCount = motionDelay;
		chargeCount = chargeTime;
		chargedTime = 0.0f;
		motionStarted = false;
		receivedDamage = 0;
		receivedHitCount = 0;
		if( myChar != null )
		{
			myChar.PlayVoice( startVoice );	// ボイス再生
			myChar.StartedAction = this;	// 実行した行動
			// The after-action interval is floored at 0; SetMotion may later raise it to cover the
			// motion length.
			myChar.DelayTime = Mathf.Max( 0.0f, interval + myChar.IntervalDiff );	// 行動後インターバルを設定
		}
		targetUnit = inTargetUnit;
		// Both counters go up on every successful start; UseCount2 can be reset from outside while
		// UseCount cannot.
		useCount++;
		useCount2++;
		return;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動実施（引数なし版）。
	 */
	//------------------------------------------------------------------------------
	public void StartAction()
	{
		// Uses the character's default target and draws the next seed from rnd; with no character
		// the target is null, so only the random draw happens.
		UnitBase		target = null;
		if( myChar != null ){ target = myChar.DefaultTarget; }
		StartAction( target, rnd.Next() );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	毎フレーム攻撃ダメージ計算。
	 */
    //------------------------------------------------------------------------------
    public virtual void ProjectUpdate()
    {
		// Per-frame hit data is rebuilt from scratch, so overrides that fill emulateHitUnit must
		// do so after this base call.
		isAreaDisp = false;
		emulateHitUnit.Clear();
        if( !isActionNow )
        {
			// 前動作指示中
			if( CanAction( false ) && CanAreaDisp() )
			{
			}
        }
        else
        {
			// Phases run in order: preparation, then charge while chargeCount is above 0, then
			// motion until motionCount reaches 0.
			if( preparationCount <= 0.0f )	// 前動作が終わっている
			{
				if( chargeCount > 0.0f )	// チャージ中
				{
					ProjectUpdateInternal3();	// チャージ中処理
				}
				else	// モーション
				{
					// モーション
					SetMotion();
					// When the delay ends, a changed motion speed is restored before
					// ProjectUpdateInternal2, whose default finishes the action in the same frame.
					if( motionCount <= 0.0f )	// 行動実施中
					{
						if( ( myChar != null ) && ( motionDelay > 0.0f ) )
						{
							myChar.ResetMotionSpeed();		// motionDelay が設定されているなら、モーション速度を通常に戻す
						}
						ProjectUpdateInternal2();	// 無条件終了
					}
				}
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	毎フレーム攻撃ダメージ計算（前動作中）。
	 */
    //------------------------------------------------------------------------------
	public virtual void ProjectUpdateInternal1()
    {
		return;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	毎フレーム攻撃ダメージ計算（行動実施中）。
	 */
    //------------------------------------------------------------------------------
	public virtual void ProjectUpdateInternal2()
    {
		// 派生クラスが未実装のことを考え無条件に終了する
		FinishAction();
        return;
    }

	//------------------------------------------------------------------------------
	/**
	 * @brief	毎フレーム攻撃ダメージ計算（チャージ中）。
	 */
    //------------------------------------------------------------------------------
	public virtual void ProjectUpdateInternal3()
    {
		// ためのモーション設定
		myChar.SetMotion( MotionManager.MOTION_TYPE.TAME_LP, false, false );
		return;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	攻撃モーション設定処理。
	 */
    //------------------------------------------------------------------------------
	protected virtual void SetMotion()
	{
		// Only the first call in a run plays the motion and computes the delay time.
		if( !motionStarted )
		{
			motionStarted = true;
			if( myChar != null )
			{
				myChar.SetMotion( motion, true );
				if( motionDelay > 0.0f )
				{
					myChar.SetMotionSpeed( motionSpeedForDelay );
				}
				float	motionLength = myChar.GetMotionLength( motion );
				if( motionDelay > 0.0f )
				{
					// モーション倍速適応時の一時的なインターバルを算出
					float	motionLengthForDelay = motionLength * motionSpeedForDelay;		// モーションを倍速したときの率
					if( motionDelay < motionLengthForDelay )
					{
						if( motionLengthForDelay > motionLength )
						{
							// 変更前の値(motionLength)を用いつつ、倍速の修正とdelayによる分の修正を噛ませる
							motionLength = motionDelay + ( motionLengthForDelay - motionDelay ) / motionSpeedForDelay;
						}
						else
						{
							motionLength = motionLengthForDelay;
						}
					}
					else
					{
						motionLength = 0.0f;
					}
				}
				// Raises the character's delay time only when the adjusted length exceeds the
				// delay, and never lowers a larger value already set.
				if( motionLength > motionDelay )	// モーション全体の長さが影響を与えるディレイ時間以上か
				{
					// インターバル加算
					myChar.DelayTime = Mathf.Max( myChar.DelayTime, motionLength );	// 次の行動待ち時間としてラップ
				}
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動方向設定。
	 * @param	inDirection			行動方向
	 */
    //------------------------------------------------------------------------------
	protected virtual void SetDirection( Vector3 inDirection )
	{
		// The direction is flattened onto the ground plane; a zero vector is skipped because
		// Quaternion.LookRotation needs a non-zero direction.
		inDirection.y = 0.0f;		// 二次元のはず。なので、高さは０にしているはず
		if( inDirection != Vector3.zero)
		{
			myChar.transform.rotation = Quaternion.LookRotation( inDirection );
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動終了(無条件)。
	 */
    //------------------------------------------------------------------------------
	public virtual void FinishAction()
    {
		// 終了演出
		if( myChar != null )
		{
			// Plays the finish voice and, for AUTO actions, moves the character to its next auto
			// skill; only action skills trigger the finish callback.
			myChar.PlayVoice( finishVoice );	// ボイス再生
			if( kind == KIND.AUTO )				// 自動の場合、次の行動を決定
			{
				myChar.ShiftNextAutoSkill();
			}
			if( dispChargeEffect )
			{
				myChar.SetChargeEffect( false );
			}
			if( IsActionSkill ) { CbFinishActionSkill(); }
		}
		isActionNow = false;
		// 分析用カウンタ初期化
		receivedDamage = 0;
		receivedHitCount = 0;
		// Destroys the marker if one was created and drops the frame references; unlike
		// StopAction, the preparation and charge counts are left as they are.
		if( dispMarker != null )
		{
			EffectManager.Dest( dispMarker );
			dispMarker = null;
		}
		markerFrameCircle = null;
		markerFrameSquare = null;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動中断チェック
	 * @param	condOnly	 攻撃中では無いが行動中断確認を行っている場合
	 * @return	行動を中断できるか(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public virtual bool CheckBreakAction( bool condOnly = false )
	{
		// condOnly lets IsSeal test the conditions while no action is running; otherwise an idle
		// action never reports a break.
		if( !condOnly && !isActionNow ) { return false; }
		if( myChar != null )
		{
			// 吹き飛ばし
			if( ( breakCondMask & ActionParamBase.BREAKCOND.BLOW ) != 0 )
			{
				if( myChar.IsBlow )				return true;
			}

			// 状態異常
			if( ( breakCondMask & ActionParamBase.BREAKCOND.ABNORMAL_STATUS ) != 0 )
			{
				if( myChar.IsAbnormal( breakCondAbnormalMask ) )	return true;
			}

			// ダメージ
			if( ( breakCondMask & ActionParamBase.BREAKCOND.DAMAGE ) != 0 )
			{
				if( receivedDamage >= breakCondDamage )				return true;
			}

			// ヒット回数
			if( ( breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT ) != 0 )
			{
				if( receivedHitCount >= breakCondHitCount )			return true;
			}

			// パーツ喪失
			if( ( breakCondMask & ActionParamBase.BREAKCOND.PARTS_LOST ) != 0 )
			{
				// パーツを発動条件にしているもの、すべてが破壊されて発動条件を喪失しているか
				bool	isPlusActive = false;
				// Any part with OccurActionBreak breaks at once; otherwise the condition holds
				// unless some part marked FactorActionBreak still has HP, so a character with no
				// such part breaks whenever PARTS_LOST is set.
				foreach( CharPartsController parts in myChar.PartsList )
				{
					// 行動中にこの行動の判定で使うパーツがやられて中断
					if( parts.OccurActionBreak ) return true;
					// 行動の発動条件になっているパーツが破壊されていないか
					if( parts.FactorActionBreak  && !parts.IsHpZero() ) isPlusActive = true;
				}
				// 全てのパーツがやられていればこの条件では中断
				if( !isPlusActive ) return true;
			}

			// Hpゼロ
			if( ( breakCondMask & ActionParamBase.BREAKCOND.HP_ZERO ) != 0 )
			{
				if( myChar.IsHpZero() )				return true;
			}
		}

		return false;		// 何も該当していない
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	挙動中に受けたダメージ設定
	 * @param	inDamage	ダメージ
	 * @param	inAddHitCount	ヒット回数を加算するか
	 */
	//------------------------------------------------------------------------------
	public void AddReceivedDamage( int inDamage, bool inAddHitCount )
	{
		// Damage and hits are only counted while the action runs, so anything received before
		// StartAction does not count toward a break.
		if( isActionNow )
		{
			receivedDamage += inDamage;		// ダメージ積算
			if( inAddHitCount )
			{
				receivedHitCount++;			// ヒット数増加
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動中止。
	 */
    //------------------------------------------------------------------------------
	public virtual void StopAction()
    {
		// 中止演出
		if( myChar != null )
		{
			// The motion speed is restored only if a running action with a delay may have changed
			// it.
			if( isActionNow && ( motionDelay > 0.0f ) )
			{
				myChar.ResetMotionSpeed();
			}
			if( dispChargeEffect )
			{
				myChar.SetChargeEffect( false );
			}
			if( IsActionSkill && isActionNow )
			{
				// A stop counts as a break only when a break condition holds at this moment;
				// otherwise the action skill gets the normal finish callback.
				if( CheckBreakAction() )	// 条件達成の場合のみ行動中断と認める
				{
					myChar.SetHitEffect( UnitBase.EFFECT_TYPE.ACTION_BREAK, false, Vector3.forward, myChar.Height * 0.5f, 1.0f );	// 行動中断エフェクト
					SetBreakActionEffect();	// 行動中断効果設定
					breakCount++;
					CbBreakActionSkill();
				}
				else
				{
					CbFinishActionSkill();
				}
			}
		}
		// Unlike FinishAction, this also zeros the preparation and charge counts, so
		// IsActionPreparation and IsChargeNow read false afterwards.
		isActionNow = false;
		preparationCount = 0.0f;	// 前動作終了
		chargeCount = 0.0f;	// チャージ終了
		receivedDamage = 0;
		receivedHitCount = 0;
		if( dispMarker != null )
		{
			EffectManager.Dest( dispMarker );
			dispMarker = null;
		}
		markerFrameCircle = null;
		markerFrameSquare = null;
		return;
	}

	public void SetBreakActionEffect()
	{
		// スキル中断
		BuffParameter			tmpParam = new BuffParameter();
		// Applies a STUN debuff to this character for breakStunTime seconds.
		tmpParam.category = BuffParameter.BUFF_CATEGORY.SKILL;
		tmpParam.type = BuffParameter.PAEAMETER_TYPE.DEBUFF;
		tmpParam.DurationTime = breakStunTime;
		tmpParam.abnormalParam = new AbnormalParameter( AbnormalStatus.TYPE.STUN );
		myChar.AddBuff( tmpParam );

		// 行動中断の効果
		if( myChar.BelongTeam.TeamType == TeamController.TEAM_TYPE.ENEMY ||
			gameType == GameManager.GAME_TYPE.PVP )
		{
			foreach( CharController p in myChar.BelongTeam.EnemyTeam.CurrentFormation.CharList )
			{
				if( p.IsAvailable() )
				{
					p.ActionSkill.ReduceCoolDown( reduceCoolTimeByBreak );	// 敵のアクションスキルのクールタイムを減らす
				}
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	更新処理。
	 * @param	deltaTime		フレーム時間
	 */
    //------------------------------------------------------------------------------
	public virtual void DoCount( float deltaTime )
	{
		// Cooldown and AI wait tick only while idle; for ACTION kinds both are scaled by the
		// character's CoolDownSpeed, e.g. 0.5 halves the rate.
		if( !IsActionNow ) 
		{
			float	speed = deltaTime;
			if( kind == KIND.ACTION )	// アクションスキルの場合は個体で代入したスピードにする
			{
				if( myChar != null ){	speed *= myChar.CoolDownSpeed; }
			}
			CoolDownCount = Mathf.Max( 0.0f, CoolDownCount - speed );
			aiWait = Mathf.Max( 0.0f, aiWait - speed );
		}
		// The preparation count ticks every frame, even while idle, and never goes below 0.
		preparationCount = Mathf.Max( 0.0f, preparationCount - deltaTime );	// 前動作
		if( IsActionNow && ( preparationCount <= 0.0f ) )
		{
			// Charge runs before the motion delay, and time left over when the charge ends is not
			// carried into the motion count: charge 0.5 left with a delta of 1 ends the charge and
			// leaves motionCount untouched that frame.
			if( chargeCount > 0.0f )	// チャージ中
			{
				chargeCount = Mathf.Max( 0.0f, chargeCount - deltaTime );		// チャージ
				chargedTime = chargeTime - chargeCount;
			}
			else
			{
				motionCount = Mathf.Max( 0.0f, motionCount - deltaTime );	// モーション発射待ち
			}
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	ユニット用ＡＩがこの行動を実施してもよいか確認する。
	 * @return	実施可能か(true = はい, false = いいえ)
	 */
    //------------------------------------------------------------------------------
	public virtual bool CheckAIAction()
	{
		// The AI may act only with a character, a battle target and no pending wait; CanAction is
		// checked separately.
		if( myChar == null ) { return false; }
		if( myChar.BattleTarget == null ) { return false; }
		if( aiWait > 0.0f ) { return false; }

		return true;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動が実施されたか確認。
	 * @return	行動が実施されたか(true = はい, false = いいえ)
	 */
    //------------------------------------------------------------------------------
	public bool CheckUseAction()
	{
		// Reading clears the flag, so a second call in the same frame returns false.
		bool	ret = useActionFlag4GUI;
		useActionFlag4GUI = false;
		return ret;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールダウン残存比取得
	 * @return	クールダウン残存比
	 */
	//------------------------------------------------------------------------------
	public float CoolDownRest()
	{
		// Fraction of the cooldown left, e.g. 5 of 20 s gives 0.25; a zero cooldown length gives 0
		// instead of dividing by zero.
		if( CoolDownTime > 0.0f ) {
			return ( CoolDownCount / CoolDownTime );
		}
		return 0.0f;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールダウン初期化
	 * @param	inRandom	引数指定初期値
	 */
	//------------------------------------------------------------------------------
	public void InitCoolDown( float inRandom )
	{
		// With random on, the rate is spread between the base and 1, e.g. base 0.5 and a draw of
		// 0.4 give 0.5 + 0.5 × 0.4 = 0.7, which is 7 s of a 10 s cooldown.
		float	baseRate = coolDownInitialRate;
		if( coolDownInitialRandom )
		{
			baseRate += ( 1.0f - coolDownInitialRate ) * inRandom;
		}
		CoolDownCount = CoolDownTime * Mathf.Clamp01( baseRate );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールダウンをリセットする。
	 */
	//------------------------------------------------------------------------------
	public void ResetCoolDown()
	{
		CoolDownCount = 0;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	クールダウン時間を減らす
	 * @param	inRate		減らす割合
	 */
	//------------------------------------------------------------------------------
	public void ReduceCoolDown( float inRate )
	{
		// Removes a clamped fraction of the full cooldown, not of the time remaining, and floors
		// the result at 0.
		float		tmpVal = CoolDownTime * Mathf.Clamp01( inRate );
		CoolDownCount = Mathf.Max( 0.0f, CoolDownCount - tmpVal );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	攻撃力取得
	 * @return	攻撃力
	 */
	//------------------------------------------------------------------------------
	public virtual float GetAttackPower()
	{
		if( myChar != null )
		{
			// Any damage type other than PHYSICS uses MagicAttack; without a character the power
			// is 0.
			return ( damageType == UnitBase.DAMAGE_TYPE.PHYSICS ) ? myChar.PhysicsAttack : myChar.MagicAttack;
		}
		return 0.0f;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	行動を再開する前の再設定を行う。
	 */
	//------------------------------------------------------------------------------
	public virtual void RestartAction()
	{
		// Clears only the charge, so a restarted run skips straight to the motion phase once
		// preparation is over.
		chargeCount = 0.0f;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	チャージ行動中か取得
	 * @return	チャージ中か(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public virtual bool IsChargeNow()
	{
		return ( chargeCount > 0.0f );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	成長確認。
	 * @param	inGrowth		成長フラグ
	 * @return	成長対応か(true = はい, false = いいえ)
	 */
    //------------------------------------------------------------------------------
	protected bool CheckGrowth( ActionParamBase.GROWTH inGrowth )
	{
		// A zero flag never counts, and a combined flag needs every one of its bits set in
		// growthMask.
		if( inGrowth == 0 ) { return false; }
		if( (growthMask & inGrowth ) != inGrowth ) { return false; }
		return true;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	成長倍率算出。
	 * @param	inGrowth		成長フラグ
	 * @return	成長倍率
	 */
	//------------------------------------------------------------------------------
	public float CalcGrowthCoefficient( ActionParamBase.GROWTH inGrowth )
	{
		// Cooldown growth shortens the cooldown and other growth lengthens the value, e.g.
		// growthRate 0.05 at level 4 gives 0.8 for the cooldown and 1.2 otherwise; flags that are
		// not enabled give 1.
		if( !CheckGrowth( inGrowth ) ){ return 1.0f; }
		if( inGrowth == ActionParamBase.GROWTH.COOLDOWN_TIME )
		{
			return ( 1.0f - growthRate * level );	// クールタイム用
		}
		else
		{
			return ( 1.0f + growthRate * level );	// 標準
		}
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	状態異常相性影響量倍率算出。
	 * @param	inTarget		対象者
	 * @return	相性倍率
	 */
	//------------------------------------------------------------------------------
	public float CalcSynergyCoefficient( UnitBase inTarget )
	{
		// Multiplies every entry's coefficient; an empty list gives 1 and a null list gives 0.
		float	ret = 0.0f;

		if( synergyParams != null )
		{
			ret = 1.0f;
			foreach( SynergyParameter param in synergyParams )
			{
				ret *= param.CalcSynergyCoefficient( inTarget, this );
			}
		}

		return ret;
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	パーツ操作に与える影響（ＨＰがゼロになっていない）を追加する。
	 * @param	inParts		追加対象パーツ
	 */
	//------------------------------------------------------------------------------
	public void AddEnableParts( CharPartsController inParts )
	{
		// Both part lists are created in Initialize and read only by CheckPartsDepend.
		enablePartsList.Add( inParts );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	パーツ操作に与える影響（ＨＰがゼロ）を追加する。
	 * @param	inParts		追加対象パーツ
	 */
	//------------------------------------------------------------------------------
	public void AddDisableParts( CharPartsController inParts )
	{
		disablePartsList.Add( inParts );
	}

	//------------------------------------------------------------------------------
	/**
	 * @brief	パーツ依存をチェックし、行動発動を行うか確認。
	 * @return	発動するか(true = はい, false = いいえ)
	 */
	//------------------------------------------------------------------------------
	public bool CheckPartsDepend()
	{
		// Empty lists impose nothing; aliveCount here counts parts whose IsHpZero is true.
		bool			ret = true;

		if( enablePartsList.Count > 0 )
		{
			int			aliveCount = 0;
			foreach( CharPartsController parts in enablePartsList )
			{
				if( parts.IsHpZero() )
				{
					aliveCount++;
				}
			}
			// When every part in the enable list has zero HP, the action cannot fire.
			if( aliveCount == enablePartsList.Count )
			{
				// 全滅したら行動不可能に。
				return false;
			}
		}
		if( disablePartsList.Count > 0 )
		{
			int			aliveCount = 0;
			foreach( CharPartsController parts in disablePartsList )
			{
				if( parts.IsHpZero() )
				{
					aliveCount++;
				}
			}
			// When any part in the disable list still has HP, the action cannot fire.
			if( aliveCount != disablePartsList.Count )
			{
				// 一体でも残っていたら、行動不可能に。
				ret = false;
			}
		}
		return ret;
	}

	//----------------------------------------------------------
	// コールバック呼び出し
	//----------------------------------------------------------
	protected virtual void CbStartActionSkill()
	{
		// Opens the boss action gauge with the total time of preparation, charge and delay; boss
		// characters also push a stage light that the finish or break callback pops.
		myChar.GuiHud.ReqBossActionGauge( CharBattleHUD.BossActionGaugeStatus.IN, ( preparation + chargeTime + motionDelay ) );
		if( myChar.CharType.IsBossType() )
		{
			stageManager.PushStageLight( false );
			guiManager.StartBossSkillCutin( myChar.Id, skillName, preparation );
		}
	}

	protected virtual void CbFinishActionSkill()
	{
		// Closes the gauge and, for bosses, undoes the stage light and cut-in started by
		// CbStartActionSkill.
		myChar.GuiHud.ReqBossActionGauge( CharBattleHUD.BossActionGaugeStatus.OUT, 0.0f );
		if( myChar.CharType.IsBossType() )
		{
			stageManager.PopStageLight();
			guiManager.StopBossSkillCutin();
		}
	}

	protected virtual void CbBreakActionSkill()
	{
		// Shows the break notice and the BREAK gauge state, then undoes the boss staging as the
		// finish callback does.
		myChar.GuiHud.ReqActionBreak();
		myChar.GuiHud.ReqBossActionGauge( CharBattleHUD.BossActionGaugeStatus.BREAK, 0.0f );
		if( myChar.CharType.IsBossType() )
		{
			stageManager.PopStageLight();
			guiManager.StopBossSkillCutin();
		}
	}

	//----------------------------------------------------------
	// 配置オブジェクトパラメータ
	//----------------------------------------------------------
	public class DispObjParam
	{
		/// <summary>
		/// Position, rotation and scale values for the object tied to a shot, taken from the data
		/// constructor; the default constructor uses zero offset and rotation and unit scale.
		/// </summary>
		public Vector3	localOffset;		// プレイヤからの位置補正
		public Vector3	localRotate;		// プレイヤからの角度補正
		public Vector3	scale;				// スケール

		public DispObjParam()
		{
			localOffset = Vector3.zero;
			localRotate = Vector3.zero;
			scale = Vector3.one;
		}
		public DispObjParam( Vector3 inLocalOffset, Vector3 inLocalRotate, Vector3 inScale )
		{
			localOffset = inLocalOffset;
			localRotate = inLocalRotate;
			scale = inScale;
		}
	}

	//----------------------------------------------------------
	// 行動種別
	//----------------------------------------------------------
	public enum KIND
	{
		/// <summary>
		/// AUTO is the value that advances the auto-skill rotation in FinishAction; ACTION and
		/// CLASS use the cooldown gate in CanAction.
		/// </summary>
		AUTO = 0,		// 通常攻撃
		ACTION,			// アビリティ(アクション)
		CLASS,			// クラススキル
	}
}
