/*
 * Holds one status abnormality as it is applied in battle. It stores type, success rate, duration,
 * effect strength, sex, attribute and position filters, a recover mask, an apply range, a tick
 * interval and optional condition fields. Three constructors cover the ways one is made: from a
 * bare type with defaults, from a serialized AbnormalStatus component, and as a copy of another
 * parameter. The two non-copy constructors take ContinuousInterval from
 * SceneCharBattle.BattleParam for POISON, BURN, AUTO_HEAL and WEAKNESS, and leave it at 0 for
 * every other type.
 */
using UnityEngine;

public class AbnormalParameter {
	// ***********************************************
	// 列挙型
	// ***********************************************
	public enum ConditionMaskType {
		/// <summary>
		/// Values occupy bits 12 to 14, so they can be OR-ed together into one int.
		/// </summary>
		BOSS_ACTION		= 0x00001000,
		HPRATE_LOWER	= 0x00002000,
		HPRATE_UPPER	= 0x00004000,
	}

	// ***********************************************
	// メンバ
	// ***********************************************
	public AbnormalStatus.TYPE type;
	private ScrFloat		successRate;
	private ScrFloat		durationTime;
	private ScrFloat		effect;
	public CharController.SEX	sexMask;
	public CharController.ATTRIBUTE attrMask;
	public CharController.POSITION positionMask;
	/// <summary>
	/// Bit mask in the AbnormalStatus.MaskedType layout; both copying constructors strip any bit
	/// outside MASKEDTYPE_ALL.
	/// </summary>
	public int				recoverMask;
	public AbnormalStatus.ApplyRange multiApplyRange;
	private ScrFloat continuousInterval;
	/// <summary>
	/// conditionMask, conditionParam and conditionChar start cleared in the first two constructors
	/// and are carried over only by the copy constructor.
	/// </summary>
	public int conditionMask;
	public float conditionParam;
	public CharController conditionChar;

	// ***********************************************
	// メンバ関数
	// ***********************************************
	public float SuccessRate 		{ 
		get { return successRate.Val; } 
		set { successRate.Val = value; } 
	}
	
	public float DurationTime 		{ 
		get { return durationTime.Val; } 
		set { durationTime.Val = value; } 
	}

	public float Effect 			{
		get { return effect.Val; }
		set { effect.Val = value; }
	}

	public float ContinuousInterval {
		get { return continuousInterval.Val; }
		set { continuousInterval.Val = value; }
	}

	/// <summary>
	/// Defaults are a success rate of 1, zero duration and effect, every sex, attribute and
	/// position allowed, no recover bits, and apply range ALL.
	/// </summary>
	public AbnormalParameter(AbnormalStatus.TYPE inType) {
		type = inType;
		successRate = new ScrFloat (1f);
		durationTime = new ScrFloat (0f);
		effect = new ScrFloat (0f);
		sexMask = CharController.SEX_MASKALL;
		attrMask = CharController.ATTR_MASKALL;
		positionMask = CharController.POSITION_MASKALL;
		recoverMask = 0;
		multiApplyRange = AbnormalStatus.ApplyRange.ALL;
		continuousInterval = new ScrFloat(0);

		switch (type) {
		case AbnormalStatus.TYPE.POISON:
			ContinuousInterval = SceneCharBattle.BattleParam.poisonInterval;
			break;
		case AbnormalStatus.TYPE.BURN:
			ContinuousInterval = SceneCharBattle.BattleParam.burnInterval;
			break;
		case AbnormalStatus.TYPE.AUTO_HEAL:
			ContinuousInterval = SceneCharBattle.BattleParam.autoHealInterval;
			break;
		case AbnormalStatus.TYPE.WEAKNESS:
			ContinuousInterval = SceneCharBattle.BattleParam.weaknessInterval;
			break;
		default:
			break;
		}

		conditionMask = 0;
		conditionParam = 0.0f;
		conditionChar = null;
    }

	public AbnormalParameter(AbnormalStatus inStatus) {
		type = inStatus.type;
		successRate = new ScrFloat (inStatus.successRate);
		durationTime = new ScrFloat (inStatus.durationTime);
		effect = new ScrFloat (inStatus.effect);
		// Masks are AND-ed with the all-values masks, so bits outside the defined sets are
		// dropped.
		sexMask = inStatus.sexMask & CharController.SEX_MASKALL;
		attrMask = inStatus.attrMask & CharController.ATTR_MASKALL;
		positionMask = inStatus.positionMask & CharController.POSITION_MASKALL;
		recoverMask = inStatus.recoverMask & AbnormalStatus.MASKEDTYPE_ALL;
		multiApplyRange = inStatus.multiApplyRange;
		continuousInterval = new ScrFloat (0);

		switch (type) {
		case AbnormalStatus.TYPE.POISON:
			// For POISON, BURN and WEAKNESS the serialized effect is discarded and set to 0;
			// AUTO_HEAL keeps its value.
			Effect = 0.0f;
			ContinuousInterval = SceneCharBattle.BattleParam.poisonInterval;
			break;
		case AbnormalStatus.TYPE.BURN:
			Effect = 0.0f;
			ContinuousInterval = SceneCharBattle.BattleParam.burnInterval;
			break;
		case AbnormalStatus.TYPE.AUTO_HEAL:
			ContinuousInterval = SceneCharBattle.BattleParam.autoHealInterval;
			break;
		case AbnormalStatus.TYPE.WEAKNESS:
			Effect = 0.0f;
			ContinuousInterval = SceneCharBattle.BattleParam.weaknessInterval;
			break;
		default:
			break;
		}

		conditionMask = 0;
		conditionParam = 0.0f;
		conditionChar = null;
    }

	/// <summary>
	/// Copies an existing parameter, keeping its interval and condition fields as they are instead
	/// of looking them up again; masks are filtered the same way as in the AbnormalStatus
	/// constructor.
	/// </summary>
	public AbnormalParameter(AbnormalParameter inParam) {
		type = inParam.type;
		successRate = new ScrFloat (inParam.SuccessRate);
		durationTime = new ScrFloat (inParam.DurationTime);
		effect = new ScrFloat (inParam.Effect);
		sexMask = inParam.sexMask & CharController.SEX_MASKALL;
		attrMask = inParam.attrMask & CharController.ATTR_MASKALL;
		positionMask = inParam.positionMask & CharController.POSITION_MASKALL;
		recoverMask = inParam.recoverMask & AbnormalStatus.MASKEDTYPE_ALL;
		multiApplyRange = inParam.multiApplyRange;
		continuousInterval = new ScrFloat (inParam.ContinuousInterval);
		conditionMask = inParam.conditionMask;
		conditionParam = inParam.conditionParam;
		conditionChar = inParam.conditionChar;
	}
}
