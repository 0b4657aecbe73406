/*
 * Combines the numeric effects of a unit's active status abnormalities into one set of values.
 * These are a 32-bit mask of which abnormality types are present, plus multipliers, additive
 * offsets, counters and failure probabilities. initParam puts every field back to a neutral value.
 * Update is then called once per applied AbnormalParameter to fold its Effect in, so a full
 * recalculation is initParam followed by one Update for each active parameter. Set, Clear and
 * Check read and write the mask through MaskedType, and Update calls Set for each type it accepts.
 * Values live in ScrInt and ScrFloat fields and are reached through properties that wrap their
 * Val.
 */
using UnityEngine;

public struct AbnormalEffects {
	// ***********************************************
	// メンバ
	// ***********************************************
	private ScrInt 		maskedType;
	/// <summary>
	/// Multipliers start at 1 and are scaled by each matching rate effect, so two PHYSATK_RATE
	/// effects of 1.2 and 0.5 give 1.2 × 0.5 = 0.6 whichever comes first.
	/// </summary>
	private ScrFloat	multiplPhysicsAttack;
	private ScrFloat	multiplMagicAttack;
	private ScrFloat	multiplPhysicsDefence;
	private ScrFloat	multiplMagicDefence;

	private ScrFloat	multiplHealPower;

	/// <summary>
	/// Counts grow by adding the Effect truncated to int, so an Effect of 2.7 adds 2.
	/// </summary>
	private ScrInt	invalidPhysicsAttackNum;
	private ScrInt	invalidMagicAttackNum;
	private ScrInt	escapeDeathNum;

	/// <summary>
	/// Additive offset starting at 0, summed over every INTERVAL effect.
	/// </summary>
	private ScrFloat	intervalDiff;

	//!< 物理攻撃の失敗率(暗闇状態を含む)
	private ScrFloat	physicsAttackFailedProbability;
	//!< 魔法攻撃の失敗率(幻惑状態を含む)
	private ScrFloat	magicAttackFailedProbability;

	/// <summary>
	/// avoidRateDiff and weightDiff are summed offsets starting at 0, while coolDownSpeed and
	/// criticalCoefficient are multipliers starting at 1.
	/// </summary>
	private ScrFloat	avoidRateDiff;
	private ScrFloat	coolDownSpeed;
	private ScrFloat	criticalCoefficient;
	private ScrInt		weightDiff;

	/// <summary>
	/// One bit per AbnormalStatus.TYPE value, with the bit index equal to the enum value; for
	/// example DARKNESS (6) is bit 0x40.
	/// </summary>
	public int	MaskedType {
		get { return maskedType.Val; }
		set { maskedType.Val = value; }
	}

	public float MultiplPhysicsAttack {
		get { return multiplPhysicsAttack.Val; }
		set { multiplPhysicsAttack.Val = value; }
	}

	public float MultiplMagicAttack {
		get { return multiplMagicAttack.Val; }
		set { multiplMagicAttack.Val = value; }
	}

	public float MultiplPhysicsDefence {
		get { return multiplPhysicsDefence.Val; }
		set { multiplPhysicsDefence.Val = value; }
	}

	public float MultiplMagicDefence {
		get { return multiplMagicDefence.Val; }
		set { multiplMagicDefence.Val = value; }
	}

	public float MultiplHealPower {
		get { return multiplHealPower.Val; }
		set { multiplHealPower.Val = value; }
	}

	public int InvalidPhysicsAttackNum {
		get { return invalidPhysicsAttackNum.Val; }
		set { invalidPhysicsAttackNum.Val = value; }
	}

	public int InvalidMagicAttackNum {
		get { return invalidMagicAttackNum.Val; }
		set { invalidMagicAttackNum.Val = value; }
	}

	public int EscapeDeathNum {
		get { return escapeDeathNum.Val; }
		set { escapeDeathNum.Val = value; }
	}

	public float IntervalDiff {
		get { return intervalDiff.Val; }
		set { intervalDiff.Val = value; }
	}

	public float PhysicsAttackFailedProbability {
		get { return physicsAttackFailedProbability.Val; }
		set { physicsAttackFailedProbability.Val = value; }
	}

	public float MagicAttackFailedProbability {
		get { return magicAttackFailedProbability.Val; }
		set { magicAttackFailedProbability.Val = value; }
	}

	public float AvoidRateDiff {
		get { return avoidRateDiff.Val; }
		set { avoidRateDiff.Val = value; }
	}

	public float CoolDownSpeed {
		get { return coolDownSpeed.Val; }
		set { coolDownSpeed.Val = value; }
	}

	public float CriticalCoefficient {
		get { return criticalCoefficient.Val; }
		set { criticalCoefficient.Val = value; }
	}

	public int WeightDiff {
		get { return weightDiff.Val; }
		set { weightDiff.Val = value; }
	}

	// ***********************************************
	// メンバ関数
	// ***********************************************
	public void initParam () {
		// Must run before a series of Update calls, because Update only adds to, multiplies or
		// raises these values; without the reset, effects from an earlier pass stay in the totals.
		maskedType = new ScrInt(0);
		multiplPhysicsAttack = new ScrFloat(1.0f);
		multiplMagicAttack = new ScrFloat(1.0f);
		multiplPhysicsDefence = new ScrFloat(1.0f);
		multiplMagicDefence = new ScrFloat(1.0f);

		multiplHealPower = new ScrFloat(1.0f);

		invalidPhysicsAttackNum = new ScrInt(0);
		invalidMagicAttackNum = new ScrInt(0);
		escapeDeathNum = new ScrInt(0);

		intervalDiff = new ScrFloat(0f);
		
		physicsAttackFailedProbability = new ScrFloat(0f);
		magicAttackFailedProbability = new ScrFloat(0f);
		avoidRateDiff = new ScrFloat(0f);
		coolDownSpeed = new ScrFloat(1.0f);
		criticalCoefficient = new ScrFloat(1.0f);
		weightDiff = new ScrInt(0);
	}


	public void Set (AbnormalStatus.TYPE inType) {
		// The type is masked to 0–31 so the shift stays within the 32-bit int; setting a bit that
		// is already set leaves the mask unchanged.
		MaskedType |= (1 << ((int)inType & 0x1f));
	}

	public void Clear (AbnormalStatus.TYPE inType) {
		MaskedType &= ~(1 << ((int)inType & 0x1f));
	}

	public bool Check (AbnormalStatus.TYPE inType) {
		// True when the type's bit is present; Update sets the bit for every type it accepts,
		// including types with no numeric case.
		return ( 0 != ( MaskedType & (1 << (int)inType) ) );
	}

	public void Update (AbnormalParameter inParam) {
		// 回復や解除の場合はパラメータに影響しない
		if (inParam.type == AbnormalStatus.TYPE.RECOVER ||
		    inParam.type == AbnormalStatus.TYPE.RESIST) {
			return ;
		}
		// The mask is marked before the switch, so types with no case below, such as STUN or
		// POISON, are still reported by Check.
		Set (inParam.type);

		switch (inParam.type) {
		case AbnormalStatus.TYPE.INTERVAL:
			IntervalDiff += inParam.Effect;
			break;

		case AbnormalStatus.TYPE.DARKNESS:
			// Several DARKNESS effects do not stack: the strongest wins and the result is held
			// within 0–1. For example, current 0.3 with a new 0.5 gives 0.5, and a new 1.4 gives
			// 1.
			PhysicsAttackFailedProbability = Mathf.Clamp01(
				Mathf.Max(PhysicsAttackFailedProbability, inParam.Effect));
			break;

		case AbnormalStatus.TYPE.PHYSATK_RATE:
			// Only a positive Effect scales the multiplier; a zero or negative Effect still sets
			// the mask bit but leaves the multiplier unchanged.
			if (inParam.Effect > 0.0f) {
				MultiplPhysicsAttack *= inParam.Effect;
			}
			break;
		case AbnormalStatus.TYPE.MAGICATK_RATE:
			if (inParam.Effect > 0.0f) {
				MultiplMagicAttack *= inParam.Effect;
			}
			break;
		case AbnormalStatus.TYPE.PHYSDEF_RATE:
			if (inParam.Effect > 0.0f) {
				MultiplPhysicsDefence *= inParam.Effect;
			}
			break;
		case AbnormalStatus.TYPE.MAGICDEF_RATE:
			if (inParam.Effect > 0.0f) {
				MultiplMagicDefence *= inParam.Effect;
			}
			break;
		case AbnormalStatus.TYPE.HEALPOWER_RATE:
			if (inParam.Effect > 0.0f) {
				MultiplHealPower *= inParam.Effect;
			}
			break;

		case AbnormalStatus.TYPE.PHYS_INVALID:
			InvalidPhysicsAttackNum += (int)inParam.Effect;
			break;
		case AbnormalStatus.TYPE.MAGIC_INVALID:
			InvalidMagicAttackNum += (int)inParam.Effect;
			break;

		case AbnormalStatus.TYPE.AVOID_RATE:
			AvoidRateDiff += inParam.Effect;
			break;
		case AbnormalStatus.TYPE.COOLDOWN_SPD:
			// These two multiply by Effect with no sign check, unlike the rate cases above, so an
			// Effect of 0 makes the value 0.
			CoolDownSpeed *= inParam.Effect;
			break;
		case AbnormalStatus.TYPE.CRITICAL_RATE:
			CriticalCoefficient *= inParam.Effect;
			break;
		case AbnormalStatus.TYPE.WEIGHT:
			WeightDiff += (int)inParam.Effect;
			break;
		case AbnormalStatus.TYPE.ESCAPE_DEATH:
			EscapeDeathNum += (int)inParam.Effect;
			break;
		case AbnormalStatus.TYPE.ILLUSION:
			// Same strongest-wins rule as DARKNESS, applied to the magic attack failure rate.
			MagicAttackFailedProbability = Mathf.Clamp01(
				Mathf.Max(MagicAttackFailedProbability, inParam.Effect));
			break;

		default:
			break;
		}
	}
}
