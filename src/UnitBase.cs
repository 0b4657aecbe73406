/*
 * Abstract base for a battle unit that keeps HP, defensive stats, a status value and a three-slot
 * ring of hit effects, and turns attacks and heals into HP changes. The short ReceiveDamage
 * overloads feed the full one, which rolls avoidance, applies defence, critical, synergy and scale
 * factors and shows the HUD number. In multiplayer it sends the new HP and only updates
 * EstimateHp; otherwise ReflectHp sets Hp and reports a death. An Initialize overload must run
 * first, since it creates the lists and stat objects everything else reads. Subclasses supply
 * collision, buffs, death handling and gameManager.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UnitBase : ProjectBehaviour {
	/// <summary>
	/// LIVE and STATIC both count as available, but STATIC units refuse damage and heals; FORDEATH
	/// waits for forDeathCount to reach zero before CheckDead calls UnitDead.
	/// </summary>
	public enum UNIT_STATUS{
		HIDE,
		LIVE,
		FORDEATH,
		DEAD,
		STATIC,
	}

	public enum DAMAGE_TYPE {
		PHYSICS,
		MAGIC,
	}

	/// <summary>
	/// Each value indexes effectNameList; EFFECT_TYPE_MAX doubles as the "no effect" marker in
	/// ReceiveDamage and as the bound checked in SetHitEffect.
	/// </summary>
	public enum EFFECT_TYPE
	{
		GUARD_PHYSICS,		// ガードエフェクト(物理)
		GUARD_MAGIC,		// ガードエフェクト(魔法)
		CRITICAL,			// クリティカルメッセージ
		ACTION_START,		// 行動開始エフェクト
		ACTION_BREAK,		// 行動キャンセルエフェクト
		APPEAR_HERO,		// 出現エフェクト(プレイアブル)
		APPEAR_MONSTER,		// 出現エフェクト(敵)
		DIE_HERO,			// 消失エフェクト(プレイアブル)
		DIE_MONSTER,		// 消失エフェクト(敵)
		TREASURE_BOX,		// 宝箱出現エフェクト
		TREASURE_BOX_R,		// 宝箱(レア)出現エフェクト
		TREASURE_BOX_SR,	// 宝箱(スーパーレア)出現エフェクト
		TREASURE_BOX_SSR,	// 宝箱(スペシャルスーパーレア)出現エフェクト
		HEAL,				// 回復エフェクト
		REVIVE,				// 復活エフェクト
		TRAP,				// 罠エフェクト

		EFFECT_TYPE_MAX,
	}

	/// <summary>
	/// Number of hit-effect slots; SetHitEffect wraps its index at a literal 3, so that literal and
	/// this value must stay equal.
	/// </summary>
	const int HIT_EFF_NUM = 3;

	/// <summary>
	/// Order must match EFFECT_TYPE, since SetHitEffect reads effectNameList[(int)type]; the 16
	/// names line up with the 16 values before EFFECT_TYPE_MAX.
	/// </summary>
	protected static readonly string[] effectNameList = {
		"Ef_act_physics_guard", // 物理ガード
		"Ef_act_auto_magic_guard", // 魔法ガード
		"Ef_info_action_critical", // クリティカル
		"Ef_act_action_start", // スキル開始
		"Ef_info_action_cancel", // スキルキャンセル
		"Ef_info_hero_warp", //　主人公マーカー
		"Ef_info_monster_warp", // エネミーマーカー
		"Ef_info_die_hero", // 主人公死亡時
		"Ef_info_die_enemy", // エネミー死亡時
		"Ef_info_treasure_box", // 宝箱出現
		"Ef_info_treasure_box_rare", // レア宝箱出現
		"Ef_info_treasure_box_srare", // スーパーレア宝箱出現
		"Ef_info_treasure_box_ssrare", // スペシャルスーパーレア宝箱出現
		"Ef_act_sk_recover_hit", // 回復
		"Ef_act_holypillar_resuscitation", // 復活
		"Ef_bud_trap", // 罠エフェクト
	};

	/// <summary>
	/// Key sent with multiplayer status and buff messages; the parameterless Initialize sets -1,
	/// the other overload leaves it unchanged.
	/// </summary>
	int unitId;						//ユニットのId(通信時に使います)
	protected UNIT_STATUS unitStatus;			//ステータス

	protected ScrInt mhp;						//最大HP
	protected ScrInt hp;						//HP
	protected ScrFloat physicsAttack;				//物理攻撃力
	protected ScrFloat magicAttack;				//魔法攻撃力
	protected ScrFloat physicsDefence;				//物理防御力
	protected ScrFloat magicDefence;				//魔法防御力
	protected ScrFloat physicsReduceRate;			//物理軽減率
	protected ScrFloat magicReduceRate;			//魔法軽減率
	protected ScrFloat avoidRate;					//回避率

	protected List<BattleCollisionUnit> battleCollisionList;	//当たり判定リスト
	protected float height;							//高さ
	protected int weight;							//重さ
	/// <summary>
	/// Set only by the longer Initialize overload.
	/// </summary>
	protected float forDeathTime;					//死亡演出までの時間
	/// <summary>
	/// Lowered by DoForDeathCount; CheckDead ends the FORDEATH state once it is at or below zero.
	/// </summary>
	protected float forDeathCount;					//死亡演出カウンタ

	protected GameManager gameManager;				//ゲームマネージャ
	protected CharBattleHUD guiHud;					//頭上GUI
	protected TeamController belongTeam;			//所属チーム

	protected List<BuffParameter> buffList;			//バフリスト
	/// <summary>
	/// Written only through RecoverBuffMask, which ORs bits in, so assigning 0 never clears it.
	/// </summary>
	protected int recoverBuffMask;					//異常ステータスの回復(マスク)

	protected List<GameObject> hitEffectList;			//ヒットエフェクトリスト
	protected int hitEffIndex;					// ヒットエフェクトインデックス

	private ScrFloat lastDamage;						//最後に受けたダメージ
	private ScrInt maxDamage;							// 最大ダメージ
	private ScrInt totalDamage;						// 総ダメージ

	/// <summary>
	/// Taken from the attacker on each hit with positive damage and spent by CallbackUnitDeath, so
	/// the last damaging attacker decides the gauge gain.
	/// </summary>
	float addDropGaugeRateByDeath;
	float updateStatusTime;

	/// <summary>
	/// Predicted HP that damage and heal math start from; in multiplayer it moves ahead of Hp,
	/// which changes only through ReflectHp.
	/// </summary>
	ScrInt estimateHp;				// 予想HP
	bool dispStoneEff;				// 封印解除エフェクト表示予定

	public int UnitId {
		get{ return unitId; }
		set{ unitId = value; }
	}

	public UNIT_STATUS UnitStatus {
		get{ return unitStatus; }
		set{ unitStatus = value; }
	}

	public int Mhp {
		get{ return mhp.Val; }
		set{ mhp.Val = value; }
	}

	public int Hp {
		get{ return hp.Val; }
		set{ hp.Val = value; }
	}

	/// <summary>
	/// Returns 0 for Mhp 0 to avoid dividing by zero, and clamps, so Hp 150 with Mhp 100 gives 1.
	/// </summary>
	public float HpRate {
		get { return (Mhp == 0)? 0f : Mathf.Clamp01((float)Hp / (float)Mhp); }
	}

	public int HpDiminution { get{ return Mhp - Hp; } }

	public float PhysicsAttack {
		get{ return physicsAttack.Val; }
	}

	public float MagicAttack {
		get{ return magicAttack.Val; }
	}

	public virtual CharController.POSITION Position { get { return CharController.POSITION.NONE; } }

	public virtual CharController.SEX Sex { get { return CharController.SEX.UNKNOWN; } }

	public virtual CharController.ATTRIBUTE Attribute { get { return CharController.ATTRIBUTE.NONE; } }

	public virtual float MultiplPhysicsAttack { get { return 1f; } }
	public virtual float MultiplMagicAttack { get { return 1f; } }

	public virtual float MultiplPhysicsDefence { get { return 1f; } }
	public virtual float MultiplMagicDefence { get { return 1f; } }

	public virtual float MultiplHealPower { get { return 1f; } }

	public virtual float CoefAttackByPositionCount { get { return 1f; } }
	public virtual float CoefDefenceByPositionCount { get { return 1f; } }

	public virtual bool InvalidPhysicsAttack{ get{ return false; } }
	public virtual bool InvalidMagicAttack{ get{ return false; } }
	public virtual bool EscapeDeath{ get{ return false; } }
	public virtual bool IsStun{ get{ return false; } }
	public virtual bool IsFreeze{ get{ return false; } }
	public virtual bool IsPetro{ get{ return false; } }
	public virtual bool IsNotTargeted{ get{ return false; } }
	public virtual bool IsCursed{ get{ return false; } }

	public float PhysicsDefence {
		get{ return physicsDefence.Val; }
	}

	public float MagicDefence {
		get{ return magicDefence.Val; }
	}

	public float PhysicsReduceRate {
		get{ return physicsReduceRate.Val; }
	}

	public float MagicReduceRate {
		get{ return magicReduceRate.Val; }
	}

	public virtual float AvoidRate {
		get{ return avoidRate.Val; }
	}
	
	public CharBattleHUD GuiHud {
		get{ return guiHud; }
		set{ guiHud = value; }
	}

	public TeamController BelongTeam {
		get{ return belongTeam; }
	}

	public List<BuffParameter> BuffList {
		get{ return buffList; }
	}

	public int RecoverBuffMask {
		get { return recoverBuffMask; }
		// Bits accumulate: a mask of 1 set with 2 becomes 3.
		set { recoverBuffMask |= value; }
	}

	public float Height {
		get { return height; }
	}

	public virtual int Weight {
		get { return weight; }
	}

	public virtual Vector3 BasePosition {
		get { return transform.position; }
	}

	public virtual Vector3 PelvisPosition {
		// Half the unit's height above its origin, e.g. height 2 gives origin y + 1.
		get { Vector3 res = transform.position; res.y += height * 0.5f; return res; }
	}

	public virtual bool IsInvincible {
		get { return false; }
	}

	protected float LastDamage {
		get{ return lastDamage.Val; }
		set{ lastDamage.Val = value; }
	}

	public int MaxDamage {
		get { return maxDamage.Val; }
		// Keeps the larger value: with 50 stored, setting 30 leaves 50.
		set { maxDamage.Val = Mathf.Max (maxDamage.Val, value); }
	}

	public int TotalDamage {
		get { return totalDamage.Val; }
	}

	public float UpdateStatusTime {
		get{ return updateStatusTime; }
		set{ updateStatusTime = value; }
	}

	public int EstimateHp {
		get{ return estimateHp.Val; }
		set{ estimateHp.Val = value; }
	}

	/// <summary>
	/// Reading consumes the flag: the first read after it is set returns true and clears it, later
	/// reads return false.
	/// </summary>
	public bool DispStoneEff {
		get { 
			bool res = dispStoneEff; 
			if( res ) {
				dispStoneEff = false;
			}
			return res;
		}
		set{ dispStoneEff = value; }
	}

	// マッチングインデックス
	public abstract int MatchingIndexRaw { get; }
	/// <summary>
	/// Compared with the multiplayer manager's MyIndex to decide which client sends status and buff
	/// messages for this unit.
	/// </summary>
	public abstract int MatchingIndexMulti { get; }

	// マッチングクラス
	public abstract MediumData.MATCHING_CLASS MatchingClass { get; }

	// 所属フォーメーション
	public abstract FormationController BelongFormation { get; }

	// 読み込み要求、エフェクト
	public static void ReqLoadEffect( AssetManager.OWNER owner, int prio ) {
		// Static, so it can run before any unit exists; requests every name in effectNameList with
		// the same owner and priority.
		foreach( string name in effectNameList ) {
			EffectManager.ReqLoadEffect( name, owner, prio );
		}
	}

	// 再配置、エフェクト
	public static void CacheEffect() {
		// Calls EffectManager.CacheEffect for each name in effectNameList.
		foreach( string name in effectNameList ) {
			EffectManager.CacheEffect( name );
		}
	}

	// 初期化
	public override void Initialize () {
		// mhp must be created before hp, because hp copies Mhp; both start at 1, so status becomes
		// LIVE.
		mhp			= new ScrInt(1);
		hp			= new ScrInt(Mhp);
		physicsAttack		= new ScrFloat(0f);
		magicAttack		= new ScrFloat(0f);
		physicsDefence	= new ScrFloat(0f);
		magicDefence		= new ScrFloat(0f);
		physicsReduceRate	= new ScrFloat(0f);
		magicReduceRate	= new ScrFloat(0f);
		avoidRate		= new ScrFloat(0f);
		// This overload does not set belongTeam, forDeathTime or gameManager.
		unitId		= -1;						
		unitStatus	= ( Hp > 0 )? UNIT_STATUS.LIVE : UNIT_STATUS.DEAD;		
		battleCollisionList = new List<BattleCollisionUnit>();
		height		= 1f;
		weight		= 0;
		guiHud		= null;
		hitEffectList = new List<GameObject>();
		// Fills the slots with null so SetHitEffect and ClearHitEffect can index them directly.
		for( int i = 0; i < HIT_EFF_NUM; ++i ) {
			hitEffectList.Add( null );
		}
		hitEffIndex	= 0;
		lastDamage	= new ScrFloat( 0f );
		maxDamage	= new ScrInt( 0 );
		totalDamage	= new ScrInt( 0 );
		addDropGaugeRateByDeath = 0f;
		updateStatusTime = 0f;
		// Prediction starts equal to the real HP.
		estimateHp	= new ScrInt( Hp );
		dispStoneEff = false;
	}

	// 初期化
	public void Initialize( 
		int 				inMhp,
		bool				isStatic,
		List<BattleCollisionUnit> inCollision,
		float 				inHeight,
		int					inWeight,
		float 				inDeathTime,
		TeamController inTeamController ) {
		// Both HP values start full; inMhp of 0 or less gives DEAD unless isStatic is set.
		mhp			= new ScrInt(inMhp);
		hp			= new ScrInt(inMhp);
		physicsAttack		= new ScrFloat(0f);
		magicAttack		= new ScrFloat(0f);
		physicsDefence	= new ScrFloat(0f);
		magicDefence		= new ScrFloat(0f);
		physicsReduceRate	= new ScrFloat(0f);
		magicReduceRate	= new ScrFloat(0f);
		avoidRate		= new ScrFloat(0f);
		// isStatic overrides the HP-based status, so a static unit stays STATIC whatever its HP.
		if( isStatic ) {
			unitStatus	= UNIT_STATUS.STATIC;
		} else {
			unitStatus	= ( Hp > 0 )? UNIT_STATUS.LIVE : UNIT_STATUS.DEAD;	
		}
		// Copies the list container, so later adds or removes on the caller's list do not affect
		// this unit; the elements are shared.
		battleCollisionList = new List<BattleCollisionUnit>( inCollision );
		height		= inHeight;
		weight		= inWeight;
		forDeathTime	= inDeathTime;
		guiHud		= null;
		belongTeam	= inTeamController;
		hitEffectList = new List<GameObject>();
		for( int i = 0; i < HIT_EFF_NUM; ++i ) {
			hitEffectList.Add( null );
		}
		hitEffIndex	= 0;
		lastDamage	= new ScrFloat( 0f );
		maxDamage	= new ScrInt( 0 );
		totalDamage	= new ScrInt( 0 );
		addDropGaugeRateByDeath = 0f;
		updateStatusTime = 0f;
		estimateHp	= new ScrInt( Hp );
		dispStoneEff = false;
	}

	// 読み込み要求
	public virtual void ReqLoad( int inPriority ) {}

	// 終了
	public virtual void FinishLoad() {}

	// 破棄
	public virtual void Dest() {
		// Destroys any still-active hit effects and empties the ring.
		ClearHitEffect();
	}

	// 破棄
	public virtual void Unload() {}

	// 共通更新
	public void BaseProjectUpdate() {
		// Only refreshes collision positions through the subclass's UpdateCollisionPos.
		UpdateCollisionPos();
	}
	

	// ダメージを受ける
	public virtual bool ReceiveDamage( float inBasePower, DAMAGE_TYPE inType, float inAttackScale, UnitBase inAttackedUnit, bool isSkill ) {
		// bCritical starts as isSkill, so a skill hit skips the status-based critical check in the
		// full overload and is shown as critical, with coefficient 1. Passing reduce rate 1 makes
		// the defence term zero, so targetRate is 1 and the target's defence is ignored, given a
		// nonzero baseDefence.
		bool bCritical = isSkill;
		return ReceiveDamage( inBasePower, 0f, 1f, inType, 1f, 0f, 1f, 1f, inAttackScale, inAttackedUnit, isSkill, ref bCritical );
	}

	// ダメージを受ける
	public virtual bool ReceiveDamage( float inBasePower, DAMAGE_TYPE inType, float inSynergyCoefficient, float inAttackScale, UnitBase inAttackedUnit, bool isSkill ) {
		// Same as the overload above but forwards a synergy coefficient; values of 1 or less leave
		// damage unchanged.
		bool bCritical = isSkill;
		return ReceiveDamage( inBasePower, 0f, 1f, inType, 1f, inSynergyCoefficient, 1f, 1f, inAttackScale, inAttackedUnit, isSkill, ref bCritical );
	}

	// ダメージを受ける
	public virtual bool ReceiveDamage( float inBasePower, float inAddPower, float inPowerCoefficient, DAMAGE_TYPE inType, float inCriticalCoefficient, float inSynergyCoefficient, float inReduceRate, float inHitRate, float inAttackScale, UnitBase inAttackedUnit, bool isSkill, ref bool bCritical ) {
		// ダメージ無しに
		LastDamage = 0f;

		// 有効チェック
		if( !IsAvailable() ) {
			// LastDamage is zeroed before this check, so every early return leaves it at 0 for
			// CheckValid.
			return false;
		}

		// Static units take no damage and report false, like unavailable ones.
		if( IsStatic() ) {
			return false;
		}

		// Shared tuning values read once per hit from the battle parameters.
		float baseDefence = SceneCharBattle.BattleParam.baseDefence;
		float stunCriticalRate = SceneCharBattle.BattleParam.stunCriticalRate;
		float freezeCriticalRate = SceneCharBattle.BattleParam.freezeCriticalRate;
		float freezeCriticalStunTime = SceneCharBattle.BattleParam.freezeCriticalStunTime;

		bool isFreezed = false;

		// 無敵
		if (IsInvincible) {
			// Invincibility returns false before the avoidance roll, so no MISS is shown.
			return false;
		}
		// 回避
		if( !CheckAvoid( inHitRate, inType ) ) {
			// ミスの表示
			if( guiHud != null ) {
				// A missed or dodged hit only shows MISS; HP and LastDamage stay as set above.
				guiHud.SetStatus( CharBattleHUD.DispStatus.MISS );
			}

			return false;
		}

		// 無効チェック
		bool valid = true;
		// A nullified damage type yields zero damage with a guard effect, and the method then
		// returns false through the zero-damage exit.
		if( inType == DAMAGE_TYPE.PHYSICS ) {
			if( InvalidPhysicsAttack ) {
				valid = false;
			}
		} else if( inType == DAMAGE_TYPE.MAGIC ) {
			if( InvalidMagicAttack ) {
				valid = false;
			}
		}

		// 攻撃者がCharControllerか
		CharController chara = null;
		// Only a CharController attacker supplies forced critical, raid bonus, kill reports and
		// the drop gauge rate.
		if( inAttackedUnit != null && inAttackedUnit is CharController ) {
			chara = inAttackedUnit as CharController;
		}
		
		// 計算
		float damage;

		// EFFECT_TYPE_MAX here means no hit effect unless a later branch picks one.
		EFFECT_TYPE effType = EFFECT_TYPE.EFFECT_TYPE_MAX;
		Vector3 forward = Vector3.forward;
		// Guard effects face the formation's direction instead of Vector3.forward.
		if( !valid ) {		// 無効
			damage 	= 0f;
			effType = ( inType == DAMAGE_TYPE.PHYSICS )? EFFECT_TYPE.GUARD_PHYSICS : EFFECT_TYPE.GUARD_MAGIC;
			forward	= BelongFormation.Direction;
		} else {
			// 演出で差が出たらまずいので、効果をここで算出
			float basePower	= inBasePower * inPowerCoefficient;
			float addPower	= inAddPower * inPowerCoefficient;

			float defence	= ( inType == DAMAGE_TYPE.PHYSICS )? PhysicsDefence : MagicDefence;

			// Defence is scaled by 1 minus the clamped reduce rate: baseDefence 100, defence 50,
			// reduce 0.2 gives 100/(100+40) ≈ 0.714.
			float targetRate = baseDefence / ( baseDefence + ( defence * Mathf.Clamp01( 1f - inReduceRate ) ) );

			// Continuing the example, basePower 1000 and addPower 0 give about 714; addPower
			// bypasses defence.
			damage	= ( basePower * targetRate ) + addPower;

			// クリティカル
			if( isSkill ) {
				// Status critical is checked only on skills not already marked critical; the first
				// matching branch wins: frozen under physical uses freezeCriticalRate, stunned or
				// an attacker with IsCriticalForce uses stunCriticalRate.
				if (!bCritical) {
					if (IsFreeze && inType == DAMAGE_TYPE.PHYSICS) {
						// 封印に物理攻撃したらクリティカル
						damage *= freezeCriticalRate; 
						// isFreezed records any status critical, not only the freeze case, and
						// later selects the CRITICAL effect and HUD request.
						isFreezed = true;
					} else if (IsStun) {
						// 麻痺にクリティカル
						damage *= stunCriticalRate;
						isFreezed = true;
					} else if (chara != null && chara.IsCriticalForce) {
						damage *= stunCriticalRate;
						isFreezed = true;
					}
					// Writes back through ref, so the caller learns whether a status critical
					// happened.
					bCritical = isFreezed;
				}
			}

			// シナジー
			if( inSynergyCoefficient > 1f ) {
				// Synergy of 1 or less, including the default 0, leaves damage unchanged.
				damage = damage * inSynergyCoefficient;
			}

			// クリティカル
			if( bCritical == true ) {
				// Applies to status criticals and to criticals passed in by the caller alike.
				damage = damage * inCriticalCoefficient;

				// 封印解除クリティカル
				if( IsFreeze && inType == DAMAGE_TYPE.PHYSICS ) {
					// A critical physical hit on a frozen unit also queues a stun debuff lasting
					// freezeCriticalStunTime.
					BuffParameter work = new BuffParameter();
					work.category	= BuffParameter.BUFF_CATEGORY.SKILL;
					work.type		= BuffParameter.PAEAMETER_TYPE.DEBUFF;
					work.DurationTime = freezeCriticalStunTime;
					work.abnormalParam = new AbnormalParameter( AbnormalStatus.TYPE.STUN );
					AddBuff( work );
				}
			}

					
			// 攻撃スケール
			damage = damage * inAttackScale;

			// 封印状態の場合
			if( IsPetro && inType == DAMAGE_TYPE.PHYSICS ) {
				// Petrified units take 70% of physical damage, e.g. 1000 becomes 700.
				damage = damage * 0.7f;
			}

			// ヒットエフェクト
			if( isFreezed ) {
				// Only status criticals get the CRITICAL effect; caller-marked criticals keep
				// effType as set above.
				effType = EFFECT_TYPE.CRITICAL;
			}
		}

		// プレイ開始したら演出
		if( gameManager.GameState >= GameManager.GAME_STATUS.PLAYING ) {
			// Effects and HUD output appear only once GameState has reached PLAYING in enum order.
			if( effType != EFFECT_TYPE.EFFECT_TYPE_MAX ) {
				SetHitEffect( effType, true, forward, 0f, 1f ); 
			}

			// ヒットエフェクト
			if( guiHud != null ) {
				// The damage number is shown only while predicted HP is above zero.
				if( EstimateHp > 0 ) {			// 生存
					float scale = 1f;
					// A skill with a power coefficient above 1 is shown as critical at 0.7 scale;
					// this also sets the ref flag after damage is already fixed.
					if( isSkill && inPowerCoefficient > 1f ) {
						bCritical = true;
						scale = 0.7f;
					}
					// Raid skill hits from an attacker with RaidCoef above 1 play a sound and
					// enlarge the number 1.5 times, so 0.7 becomes 1.05.
					if( gameManager.GameType.IsRaidType() && isSkill && chara != null && chara.RaidCoef > 1f ) {
						SoundManager.Play("srb_se_ui_slayer_attack_hit"); 
						scale = scale * 1.5f;
					}
					// The HUD shows damage truncated to int, the same value later taken from HP.
					guiHud.SetDamage( (int)damage, bCritical, isSkill, inSynergyCoefficient > 1f, scale );
					if( isFreezed ) {
						guiHud.ReqCritical();
					}
					if( inSynergyCoefficient > 1f ) {
						guiHud.ReqSynergy();
					}
				}
			}
		}

		// ダメージがなければ終了
		if( damage <= 0f ) {
			// Zero damage changes no HP: nullified hits return false, other zero-damage hits
			// return true.
			return valid;		// 無効は無効として返す
		}

		// 撃破時ゲージ回復
		addDropGaugeRateByDeath = ( chara != null )? chara.AddDropGaugeRateByDefeat : 0f;
		
		// 過剰削り対応
		if( gameManager.GameState >= GameManager.GAME_STATUS.PLAYING ) {
			// HP changes only while PLAYING; earlier, damage is computed and stored in LastDamage
			// but HP is untouched.
			int forceKill = 0;
			// A unit hit by its own skill keeps at least 1 HP: EstimateHp 30 and damage 50 give
			// max(1, −20) = 1.
			if( inAttackedUnit == this && isSkill ) {
				forceKill = 1;
			}
			// 次HP
			int newHp = Mathf.Max( forceKill, EstimateHp - (int)damage );
			
			// 削れなくなるなら耐える
			if( EstimateHp > 1 && newHp == 0 && EscapeDeath ) {
				// Survival needs more than 1 predicted HP beforehand: 5 HP taking 10 ends at 1,
				// but a unit already at 1 still drops to 0.
				newHp = 1;
			}

			// 相手に撃破報告
			if( chara != null ) {
				// Reported once, on the step from positive to zero predicted HP, before the new HP
				// is applied.
				if( EstimateHp > 0 && newHp == 0 ) {
					chara.CallBackUnitKill( this );
				}
			}

			// 最大、総ダメージ
			MaxDamage = (int)damage;
			// Both totals use the truncated damage; MaxDamage's setter keeps only the larger
			// value.
			totalDamage.Val += (int)damage;

			// With a multiplayer manager, only the owning client sends the new HP, yet every
			// client updates its prediction; Hp itself waits for ReflectHp.
			MultiDataManager multi = gameManager.GetMultiDataManager;
			if( multi != null ) {
				if( MatchingIndexMulti == multi.MyIndex ) {
					multi.ReqSendStatus( unitId, newHp, newHp == 0 );
				}
				// 予想HP更新
				EstimateHp = newHp;
			} else {
				// Single play applies the HP immediately; ReflectHp also syncs EstimateHp and
				// triggers the death callback.
				ReflectHp( newHp );
			}
		}
		// Stored even when HP was not changed, so CheckValid can match this hit.
		LastDamage = damage;
		
		// True for any hit that reached the damage step and was not nullified.
		return valid;		// 無効は無効として返す
	}

	// 回復
	public virtual void ReceiveHeal( float inPower, float inSynergyCoefficient = 0f ) {
		// 有効チェック
		if (!IsAvailable()) {
			// Only LIVE units heal: IsAvailable admits STATIC, and the next check turns STATIC
			// away.
			return;
		}
		// 静止オブジェクト
		if( IsStatic() ) {
			return;
		}

		// Zero or negative power returns before any HUD or HP change.
		if( inPower <= 0f ) {
			return;
		}

		// シナジー係数
		if( inSynergyCoefficient > 1f ) {
			// Synergy scales the heal only above 1; the default 0 means none.
			inPower *= inSynergyCoefficient;
		}
		// ヒット値を渡して表示
		if( guiHud != null ) {
			guiHud.SetHeal( (int)inPower );
		}

		// Heals start from predicted HP and cap at Mhp: EstimateHp 80, power 30, Mhp 100 gives
		// 100.
		MultiDataManager multi = gameManager.GetMultiDataManager;
		if( multi != null ) {
			// 次HP
			int newHp = Mathf.Min( Mhp, EstimateHp + (int)inPower );
			// Only the owning client sends; every client moves its prediction.
			if( MatchingIndexMulti == multi.MyIndex ) {
				multi.ReqSendStatus( unitId, newHp, false );
			}
			// 予想HP更新
			EstimateHp = newHp;
		} else {
			// Single play applies the capped value directly.
			ReflectHp ( Mathf.Min( Mhp, EstimateHp + (int)inPower ) );
		}
	}

	// 反映
	public virtual void ReflectHp( int inNewHp, bool isMulti=false ) {
		// Kept to detect the step from alive to dead.
		int prevHp = Hp;
		
		// 値の更新
		Hp = inNewHp;

		// 撃破
		if (Hp <= 0){
			// Negative HP is clamped to 0, which lets CheckDeath test for exactly 0.
			Hp = 0;
			// 通知
			if( prevHp > 0 ) {
				// Fires only on the transition from positive HP, so repeated zero updates do not
				// repeat the callback.
				CallbackUnitDeath();
			}
		}

		// マルチの場合
		MultiDataManager multi = gameManager.GetMultiDataManager;
		// For an isMulti update, the owning client keeps its own prediction and only other clients
		// overwrite EstimateHp.
		if( isMulti && multi != null ) {
			// The owner already set EstimateHp when sending.
			if( MatchingIndexMulti != multi.MyIndex ) {
				// 反映
				EstimateHp = inNewHp;
			}
		} else {
			// シングルは常時反映
			EstimateHp = inNewHp;
		}
	}


	// 回避チェック
	public virtual bool CheckAvoid( float inHitRate, DAMAGE_TYPE inType ) {
		// One roll decides both checks: it must not exceed inHitRate and must not fall below the
		// avoid rate.
		bool bHit = true;
		float check = Random.Range( 0f, 1f );
		// Only physical attacks can be dodged; magic is limited by hit rate alone.
		float avoid = ( inType == DAMAGE_TYPE.PHYSICS )? AvoidRate : 0f;
		// With hit rate 0.9 and avoid 0.1, a roll of 0.95 misses here, 0.05 is dodged below and
		// 0.5 hits.
		if( check > inHitRate ) {
			bHit = false;
		}

		if( check < avoid ) {
			bHit = false;
		}
		return bHit;
	}

	// コールバック
	public virtual void CallbackUnitDeath() {
		// Adds the rate taken from the last damaging attacker; an override that skips this base
		// call drops the gauge gain.
		AddDropGaugeRate( addDropGaugeRateByDeath );
	}

	// 最後に受けたダメージとの一致チェック
	public bool CheckValid( float inValue ) {
		// Because LastDamage is zeroed at each ReceiveDamage start, a dodged or blocked hit
		// matches only 0.
		return Mathf.Approximately(LastDamage,inValue);
	}

	// ヒットエフェクトセット
	public void SetHitEffect( string inEffectName, bool inPelvis, Vector3 inDirection, float inOfY=0f, float inScale=1.0f ) {
		// The slot about to be reused is destroyed if its effect is still active; an inactive
		// leftover is just overwritten.
		if( hitEffectList[hitEffIndex] != null ) {
			// 再生中なら強制削除
			if ( hitEffectList[hitEffIndex].activeSelf ) {
				EffectManager.Dest( hitEffectList [hitEffIndex] );
			} 
		}

		// 名前からエフェクトを生成
		hitEffectList[hitEffIndex] = EffectManager.InstantiateEffect( inEffectName );
		// On failed creation the slot is left null and the index does not advance, so the next
		// call reuses it.
		if( hitEffectList[hitEffIndex] == null ) {
			return;
		}

		// 位置を設定
		Vector3 pos = inPelvis ? PelvisPosition : BasePosition;
		pos.y += inOfY;
		hitEffectList[hitEffIndex].transform.position = pos;
		// Parenting with worldPositionStays true keeps the position just set, and the effect then
		// follows the unit.
		hitEffectList[hitEffIndex].transform.SetParent( transform, true );
		hitEffectList[hitEffIndex].transform.rotation = Quaternion.LookRotation( inDirection );

		// スケール
		if( inScale != 1f ) {
			// Scale is written only when it differs from 1.
			hitEffectList[ hitEffIndex ].transform.localScale = Vector3.one*inScale;
		}

		// Advances the ring: slot 2 wraps back to 0.
		++hitEffIndex;
		if( hitEffIndex >= 3 ) {
			hitEffIndex = 0;
		}
	}

	// ヒットエフェクトセット
	public void SetHitEffect( EFFECT_TYPE inEffect, bool inPelvis, Vector3 inDirection, float inOfY=0f, float inScale=1.0f ) {
		// EFFECT_TYPE_MAX, used as "none", is ignored here.
		if( inEffect < EFFECT_TYPE.EFFECT_TYPE_MAX ) {
			SetHitEffect( effectNameList[ (int)inEffect ], inPelvis, inDirection, inOfY, inScale );
		}
	}

	// ヒットエフェクトクリア
	public void ClearHitEffect () {
		// Every slot is cleared and the index reset, so the next SetHitEffect starts at slot 0.
		for( int i = 0; i < HIT_EFF_NUM; ++i ) {
			if( hitEffectList[i] != null ) {
				// 再生中なら強制削除
				if ( hitEffectList[i].activeSelf ) {
					EffectManager.Dest( hitEffectList[i] );
				}
				hitEffectList[i] = null;
			}
		}
		hitEffIndex = 0;
	}


	// 生存かチェック
	public bool IsAvailable() {
		// STATIC counts as available, so callers must test IsStatic separately to reject static
		// units.
		return (unitStatus == UNIT_STATUS.LIVE || unitStatus == UNIT_STATUS.STATIC);
	}

	// 死亡待機状態のチェック
	public bool IsForDeath() {
		return ( unitStatus == UNIT_STATUS.FORDEATH );
	}

	// 死亡状態のチェック
	public bool IsDead() {
		return ( unitStatus == UNIT_STATUS.DEAD );
	}

	// 静止オブジェクトか
	public bool IsStatic() {
		return ( unitStatus == UNIT_STATUS.STATIC );
	}

	// 非表示状態
	public bool IsHide() {
		return ( unitStatus == UNIT_STATUS.HIDE );
	}
	// HPが0か
	public bool IsHpZero() {
		return Hp <= 0;
	}

	// 衝突チェック
	public bool HitCheck( BattleCollision inCollision ) {
		// Returns true at the first collision unit that hits; an empty list gives false.
		bool res = false;
		// 全てのコリジョンを総当たりで
		foreach( BattleCollisionUnit b in battleCollisionList ) {
			// Stops on the first hit, so later collision units are not tested.
			res = b.HitCheck( inCollision );
			if( res ) {
				break;
			}
		}
		return res;
	}

	// 衝突チェック(拡張)
	public bool HitCheck( Vector3 inPos, float inRadius ) {
		// Builds a temporary circle at inPos and reuses the collision-list check.
		BattleCollisionCircle check = new BattleCollisionCircle( inRadius );
		check.Position = inPos;
		return HitCheck(check);
	}

	// コリジョン位置更新
	protected abstract void UpdateCollisionPos();

	// 死亡チェック
	protected virtual bool CheckDeath() {
		// Tests for exactly 0, which ReflectHp guarantees by clamping negatives.
		if (Hp == 0) {
			UnitForDeath();
			return true;
		}
		return false;
	}

	// HPゼロからの
	protected abstract void UnitForDeath();

	// 死亡時
	protected abstract void UnitDead();
	
	// 死亡後のチェック
	public bool CheckDead() {
		// 強制死亡カウンタのチェック
		if (unitStatus == UNIT_STATUS.FORDEATH && forDeathCount <= 0f) {
			// 死亡処理
			UnitDead();
			// Reached only in FORDEATH with the counter at or below zero, after UnitDead has run.
			return true;
		}
		return false;
	}

	// 強制死亡カウンタ
	public virtual void DoForDeathCount( float deltaTime ) {
		// Never goes below 0, so CheckDead sees exactly 0 once time runs out.
		forDeathCount = Mathf.Max( 0f, forDeathCount - deltaTime );
	}

	// 頭上GUIにステータス表示要求
	public void ReqGuiStatusDisp( CharBattleHUD.DispStatus inStatus ) {
		if( guiHud != null ) {
			guiHud.SetStatus( inStatus );
		}
	}

	// ロックオンのON/OFF
	public void ReqGuiLockOn( bool sw ) {
		if( guiHud != null ) {
			guiHud.ReqLockOn( sw );
		}
	}


	// アップデート
	public abstract void ProjectUpdate( float deltaTime );

	// カウント
	public abstract void DoCount( float deltaTime );


	// 異常状態の有効チェック
	public virtual void CheckAbnormalStatus( AbnormalParameter inAP, BuffParameter.BUFF_CATEGORY inCategory, BuffParameter.PAEAMETER_TYPE inBuffType, float inTimeScale = 1f, float inAddScale = 1f ) {
		// 性別
		if( Sex != CharController.SEX.UNKNOWN ) {
			// Known sex, attribute or position must have all its bits in the parameter's mask or
			// the status is ignored; UNKNOWN or NONE skips that filter.
			if( ( inAP.sexMask & Sex ) != Sex ) {
				return;
			}
		}
		// 属性
		if( Attribute != CharController.ATTRIBUTE.NONE ) {
			if( ( inAP.attrMask & Attribute ) != Attribute ) {
				return;
			}
		}
		// ポジション
		if( Position != CharController.POSITION.NONE ) {
			if( ( inAP.positionMask & Position ) != Position ) {
				return;
			}
		}

		// 状態登録
		BuffParameter work = new BuffParameter();
		work.category		= inCategory;
		work.type			= inBuffType;
		// Duration scales with inTimeScale, e.g. 10 s at 0.5 gives 5 s.
		work.DurationTime	= inAP.DurationTime * inTimeScale;
		work.abnormalParam	= new AbnormalParameter( inAP );

		// 無効化の場合
		if( inAP.type == AbnormalStatus.TYPE.PHYS_INVALID || inAP.type == AbnormalStatus.TYPE.MAGIC_INVALID ) {
			// 条件のみ変更
			work.abnormalParam.Effect *= inAddScale;
		}

		// マルチの場合は同期
		if( inCategory == BuffParameter.BUFF_CATEGORY.SKILL || inCategory == BuffParameter.BUFF_CATEGORY.SOUL_ARTS ) {
			// In multiplayer, SKILL and SOUL_ARTS buffs are never added here: the owning client
			// sends them and every client returns.
			MultiDataManager multi = gameManager.GetMultiDataManager;

			if( multi != null ) {
				if( MatchingIndexMulti == multi.MyIndex ) {
					multi.ReqSendBuff( unitId, work );
				}
				// Non-owning clients also return, so the buff is not added locally by this method.
				return;
			}
		}
		// Other categories, and all categories in single play, are added directly.
		AddBuff( work );
	}

	// 属性攻撃の攻撃力補正値
	public virtual float CalcCoefAttackByAttr( CharController.ATTRIBUTE inAttr ) { return 1f; }
	// 属性攻撃の防御力補正値
	public virtual float CalcCoefDefenceByAttr( CharController.ATTRIBUTE inAttr ) { return 1f; }

	// バフの追加
	public abstract void AddBuff( BuffParameter inBP );

	// ドロップゲージ加算
	public abstract void AddDropGaugeRate( float inDiff );

	// エフェクトのON/OFF
	public abstract void SetEffect( CharEffectController.EFFECT_TYPE inType, bool inVisible );

	// 可視判定
	public abstract bool IsVisible();

	// 異常状態のチェック
	public abstract bool IsAbnormal( AbnormalStatus.TYPE inType );
	/// <summary>
	/// ReceiveDamage uses IsStun, IsFreeze and IsPetro rather than either IsAbnormal overload.
	/// </summary>
	public abstract bool IsAbnormal( AbnormalStatus.MaskedType inMask );
}
