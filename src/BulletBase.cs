/*
 * Shared state and damage math for timed battle projectiles. The typed Initialize stores the user,
 * target, power and action, starts the countdown at the preparation time, and copies damage and
 * blow type from the action when there is one. DoCount lowers that countdown each step. Subclasses
 * implement ProjectUpdate to act once it reaches zero and raise isFinish, and Extinct to tear
 * themselves down. SetDamage folds the action rate, added damage, attribute, critical, synergy,
 * reduction, hit and scale factors into one ReceiveDamage call; on a hit it then applies blow,
 * debuffs, heal-on-damage and a hit effect.
 */
using UnityEngine;

public abstract class BulletBase : ProjectBehaviour {

	// コンポーネントキャッシュ
	protected Transform myTransform;

	// 準備参に必要な時間
	protected float preparation;
	// 使用者
	protected UnitBase user;
	// ターゲット
	protected UnitBase target;
	// 残り準備時間
	protected float timeCount;
	// 終了フラグ
	protected bool isFinish;

	// アクション
	protected ActionBase actionBase;
	// ダメージ属性
	protected UnitBase.DAMAGE_TYPE damageType;
	// ブロウ種別
	protected BlowParameter.BLOW_TYPE blowType;
	// 攻撃力
	protected float attackPower;
	// 状態異常を与えるか
	protected bool enableBuff;
	// アクション使用によって発生した弾判定
	private bool isAction;

	/// <summary>
	/// BulletManager reads this after each ProjectUpdate; once it is true the bullet is
	/// extinguished and removed from the manager's list.
	/// </summary>
	public bool IsFinish { get { return isFinish; } }
	/// <summary>
	/// True only when the action's kind is ACTION or CLASS. SetDamage passes it to ReceiveDamage
	/// and uses it to gate heal-on-damage.
	/// </summary>
	public bool IsAction { get { return isAction; } }

	// ダメージ属性
	protected UnitBase.DAMAGE_TYPE DamageType { get { return damageType; } set { damageType = value; } }
	// ブロウ属性
	protected BlowParameter.BLOW_TYPE BlowType { get { return blowType; } set { blowType = value; } }

	// アクションレート
	protected float SkillRate { 
		get { 
			if ( actionBase != null ) { 
				// With no action the rate is 1, so attackPower passes through unchanged. Otherwise
				// the base rate is scaled by its growth coefficient, e.g. 1.2 × 1.5 = 1.8.
				return actionBase.DamageRate * actionBase.CalcGrowthCoefficient( ActionParamBase.GROWTH.DAMAGE_RATE );
			}
			return 1.0f;
		}
	}

	// 加算ダメージ
	protected float AddDamage {
		get { 
			if ( actionBase != null ) { 
				// With no action nothing is added. Otherwise the action's flat add damage is
				// scaled by its own growth coefficient, e.g. 100 × 1.2 = 120.
				return actionBase.AddDamage * actionBase.CalcGrowthCoefficient( ActionParamBase.GROWTH.ADD_DAMAGE );
			}
			return 0;
		}
	}

	// ダメージ軽減率
	protected float ReduceRate {
		get {
			if ( user != null ) {
				// The reduction rate is picked by damage type: MAGIC uses the magic rate and every
				// other type uses the physical one. With no user the rate is 0.
				if ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) {
					return user.MagicReduceRate;
				} else {
					return user.PhysicsReduceRate;
				}
			}
			return 0;
		}
	}

	// クリティカル係数
	protected float CriticalCoefficient { 
		get { 
			// Only CharController users carry a critical coefficient; any other unit, or no user,
			// gives the neutral 1.
			if ( ( user != null ) && ( user is CharController ) ) {
				CharController chara = user as CharController;
				return chara.CriticalCoefficient;
			}
			return 1.0f;
		}
	}
		
	// ダメージに対しての回復率
	protected float HealRateByDamage { 
		get { 
			// Users that are not characters give 0, so SetDamage never heals them from damage
			// dealt.
			if ( ( user != null ) && ( user is CharController ) ) {
				CharController chara = user as CharController;
				return chara.HealRateByDamage;
			}
			return 0.0f;
		}
	}

	// 向き
	protected Vector3 Forward { 
		get {
			if ( user != null ) {
				// Facing comes from the user's formation, not from the bullet's own transform;
				// with no user it falls back to world forward.
				return user.BelongFormation.Direction;
			}
			return Vector3.forward;
		}
	}



	//---------------------------------------


	public override void Initialize() {
	}


	/// <summary>
	/// Must run before any update. It caches the transform and resets all per-shot state, including
	/// the finish flag. Damage type defaults to PHYSICS and blow type to NONE, and both are
	/// overwritten from the action when one is given.
	/// </summary>
	public void Initialize(
		ActionBase inActionBase,
		float inPreparation, 
		UnitBase inUser,
		UnitBase inTarget,
		float inPower,
		bool inEnableBuff 
	) {
		myTransform = transform;
		actionBase = inActionBase;
		preparation = inPreparation;
		user = inUser;
		target = inTarget;
		attackPower = inPower;
		enableBuff = inEnableBuff;
		// The countdown starts at the full preparation time, and subclasses act only once DoCount
		// brings it to 0.
		timeCount = preparation;
		isFinish = false;
		damageType = UnitBase.DAMAGE_TYPE.PHYSICS;
		blowType = BlowParameter.BLOW_TYPE.NONE;
		isAction = false;
		if ( inActionBase != null ) {
			damageType = inActionBase.DamageType;
			blowType = inActionBase.BlowType;
			isAction = inActionBase.Kind == ActionBase.KIND.ACTION || inActionBase.Kind == ActionBase.KIND.CLASS;
		}
	}


	/// <summary>
	/// プロジェクタースクリプトアップデート
	/// </summary>
	/// <param name="deltaTime"></param>
	public abstract void ProjectUpdate( float deltaTime );

	/// <summary>
	/// 消滅処理
	/// </summary>
	public abstract void Extinct();


	public virtual void DoCount( float deltaTime ){
		// Clamped at 0 so a large step never leaves a negative count; e.g. 0.1 left minus a 0.25
		// step gives 0.
		timeCount = Mathf.Max( 0, timeCount - deltaTime );
	}


	/// <summary>
	/// Applies each of the action's abnormal-status parameters to the target. Nothing happens when
	/// there is no action or no parameter list.
	/// </summary>
	protected void CheckAbnormalStatus( UnitBase inTarget, BuffParameter.PAEAMETER_TYPE inBuffType ) {
		if ( actionBase == null ) {
			return;
		}
		// 状態異常系
		if ( actionBase.abnormalParams == null ) { 
			return;
		}

		var abnormalDurationCoefficient = actionBase.CalcGrowthCoefficient( ActionParamBase.GROWTH.DURATION_TIME );
		var abnormalCountCoefficient = actionBase.CalcGrowthCoefficient( ActionParamBase.GROWTH.NUM_OF_TIMES );
		GameManager.GAME_TYPE gameType = actionBase.GameType;
	
		foreach ( var param in actionBase.abnormalParams ) {
			// マルチ
			if ( gameType == GameManager.GAME_TYPE.MULTI_COOP ) {
				// 適用相手限定の場合は他プレイヤー相手は即ブレイク
				if ( param.multiApplyRange == AbnormalStatus.ApplyRange.SAME_PLAYER ) {
					if ( inTarget.MatchingIndexRaw != user.MatchingIndexRaw ) {
						continue;
					}
				} else if ( param.multiApplyRange == AbnormalStatus.ApplyRange.EXCEPT_PLAYER ) {
					if ( inTarget.MatchingIndexRaw == user.MatchingIndexRaw ) {
						continue;
					}
				}
			}
			// Duration is scaled by chain scale times duration growth, e.g. 1.5 × 1.2 = 1.8. Count
			// is scaled by count growth alone.
			inTarget.CheckAbnormalStatus( param, BuffParameter.BUFF_CATEGORY.SKILL, inBuffType, 
				actionBase.ChainScale * abnormalDurationCoefficient, abnormalCountCoefficient );
		}
	}


	/// <summary>
	/// Blow reactions apply only to character targets; other units are left alone.
	/// </summary>
	private void CheckBlow( UnitBase inTarget ) {
		if ( inTarget is CharController ) {
			CharController chara = inTarget as CharController;
			// ブロウ型を反映
			chara.CheckBlow( blowType );
		}
	}


	/// <summary>
	/// 属性による補正値を求める。
	/// </summary>
	protected float CalcPowerCoefficient( UnitBase inTarget ) {
		// The advantage cycle RED over GREEN, GREEN over BLUE and BLUE over RED gives ×1.5. The
		// user's attack-by-attribute and the target's defence-by-attribute coefficients are then
		// multiplied in. For example, RED hitting GREEN with both coefficients at 1 gives 1.5. The
		// result stays 1 unless both units exist.
		float coefficient = 1.0f;
		UnitBase unit = user;
		UnitBase target = inTarget; 
		if ( ( unit != null ) && ( target != null ) ) {
			if (	( unit.Attribute == CharController.ATTRIBUTE.RED   && target.Attribute == CharController.ATTRIBUTE.GREEN ) ||
				( unit.Attribute == CharController.ATTRIBUTE.GREEN && target.Attribute == CharController.ATTRIBUTE.BLUE  ) ||
				( unit.Attribute == CharController.ATTRIBUTE.BLUE  && target.Attribute == CharController.ATTRIBUTE.RED   ) 
				) {
				coefficient *= 1.5f;
			}

			coefficient *= unit.CalcCoefAttackByAttr( target.Attribute );
			coefficient *= target.CalcCoefDefenceByAttr( unit.Attribute );
		}

		return coefficient;
	}

	protected float CalcHitRate(){
		// Starts at 1 and subtracts the character user's failure probability for the damage type,
		// e.g. a 0.2 magic failure gives 0.8. Users that are not characters always get 1.
		float rate = 1.0f;
		if ( user != null ) {
			if ( user is CharController ) {
				CharController chara = user as CharController;

				if ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) {
					rate -= chara.MagicAttackFailedProbability;
				} else {
					rate -= chara.PhysicsAttackFailedProbability;
				}
			}
		}
		return rate;
	}

	/// <summary>
	/// Multiplies into one product the action scale, the raid and PvP factors, the user's attack
	/// multiplier and position coefficient, and the target's defence multiplier and position
	/// coefficient. Class coefficients are added in MULTI_COOP.
	/// </summary>
	protected float CalcAttackScale( UnitBase inTarget ) {
		float attackScale = 1.0f;
		// Without an action the mode stays NORMAL, so the raid, PvP and class-coefficient steps
		// are all skipped.
		GameManager.GAME_TYPE gameType = GameManager.GAME_TYPE.NORMAL;
		if ( actionBase != null ) {
			attackScale = actionBase.AttackScale;
			gameType = actionBase.GameType;

			if ( user != null && user is CharController ) {
				// レイド値による補正、レイドの場合はLV100相当で補正する
				if ( GameTypeExt.IsRaidType( gameType ) && actionBase.IsActionSkill ) {// 通常攻撃は補正外
					// The raid correction applies only to action skills of character users, not to
					// basic attacks.
					attackScale *= ( (CharController)user ).RaidCoef;
				}
				// 相性補正
				if( gameType == GameManager.GAME_TYPE.PVP ) {
					attackScale *= ( (CharController)user ).BelongFormation.PvpAttackScaleCoeff( false );
				}
			}
		}

		if ( user != null ) {
			// 状態異常による倍率
			float val = ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) 
				? user.MultiplMagicAttack 
				: user.MultiplPhysicsAttack;
			// フォーメーションによる補正
			val *= user.CoefAttackByPositionCount;
			// マルチ用クラス相性係数
			if( gameType == GameManager.GAME_TYPE.MULTI_COOP ) {
				MediumData.ClassCoefficient coeff = MediumData.GetClassCoefficient( user.MatchingClass );
				val *= ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) ? coeff.magicAttack : coeff.physicsAttack;
			}

			// E.g. an attack multiplier of 1.2 and a position coefficient of 0.9 give 1.08, which
			// is multiplied into the scale.
			attackScale *= val;
		}

		if ( inTarget != null ) {
			// 状態異常による倍率
			float val = ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) 
				? inTarget.MultiplMagicDefence 
				: inTarget.MultiplPhysicsDefence;
			// フォーメーションによる補正
			val *= inTarget.CoefDefenceByPositionCount;
			// マルチ用クラス相性係数
			if( gameType == GameManager.GAME_TYPE.MULTI_COOP ) {
				MediumData.ClassCoefficient coeff = MediumData.GetClassCoefficient( inTarget.MatchingClass );
				val *= ( DamageType == UnitBase.DAMAGE_TYPE.MAGIC ) ? coeff.magicDefence : coeff.physicsDefence;
			}

			// The target's defence factors are multiplied in the same way as the user's, not
			// divided.
			attackScale *= val;
		}

		return attackScale;
	}

	protected float CalcSynergyCoefficient( UnitBase inTarget ) {
		if ( actionBase != null ) {
			return actionBase.CalcSynergyCoefficient( inTarget );
		}
		// With no action the synergy coefficient is 0, not 1.
		return 0.0f;
	}

	/// <summary>
	/// Returns true only when attackPower is positive and ReceiveDamage reports a hit. Zero or
	/// negative power skips everything and returns false.
	/// </summary>
	protected virtual bool SetDamage( UnitBase inTarget, string inHitEffectName = null ) {
		if ( attackPower > 0 ) {
			// 受けるダメージ計算
			bool invalid = false;

			// HP is captured before the hit so the heal-on-damage amount can be derived
			// afterwards.
			int prevHp = inTarget.Hp;
			// ダメージを与える
			if ( inTarget.ReceiveDamage(
				attackPower * SkillRate, 
				AddDamage, 
				CalcPowerCoefficient( inTarget ), 
				DamageType,
				CriticalCoefficient,
				CalcSynergyCoefficient( inTarget ),
				ReduceRate,
				CalcHitRate(),
				CalcAttackScale( inTarget ),
				user,
				IsAction,
				ref invalid
			) ) {
				// ブロウを反映
				CheckBlow( inTarget );

				// デバフを与える
				if( enableBuff ) {
					CheckAbnormalStatus( inTarget, BuffParameter.PAEAMETER_TYPE.DEBUFF );
				}

				// ダメージによる回復
				float healRate = HealRateByDamage;
				if ( IsAction && healRate > 0  ) {
					// The heal is the drop from the captured HP to the target's estimated HP,
					// times the rate; e.g. 500 before, 380 estimated and a rate of 0.1 heal 12.
					int damage = prevHp - inTarget.EstimateHp;
					user.ReceiveHeal( damage * healRate, 0 );
				}

				// インスタンス化しているエフェクトの配置
				if ( inHitEffectName != null ) {
					// The hit effect faces opposite to the user's formation direction.
					inTarget.SetHitEffect( inHitEffectName, false, Forward * -1.0f, 0, 1.0f );
				}
				return true;
			}
		}
		return false;
	}
}
