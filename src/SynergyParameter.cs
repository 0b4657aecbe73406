/*
 * Computes a damage coefficient that applies only under a condition chosen by type, and returns 1
 * when the condition isn't met. The three-argument overload holds the rules. The two-argument
 * overload derives the use count and target count from an action and calls it.
 */
using UnityEngine;

public class SynergyParameter {
	// ***********************************************
	// 列挙型
	// ***********************************************
	public enum TYPE {
		NONE,
		BUFF,		//! バフを保有している時
		INACTION,	//! 任意のタイミングの時
		USECOUNT,	//! 任意使用回数時(一番最初の時は除く)
		TOSOLO,		//! 単体への攻撃の時
	}

	// ***********************************************
	// メンバ
	// ***********************************************
	public                      TYPE type;
	public                      int synergyParam;
	public 						float	coefficient;

	// ***********************************************
	// メンバ関数
	// ***********************************************
	public SynergyParameter (TYPE inType, int inSynergyParam, float inCoefficient) {
		type = inType;
		synergyParam = inSynergyParam;
		coefficient = inCoefficient;
	}

	//              (コンボシナジー計算用)
	public float CalcSynergyCoefficient (UnitBase inTarget, int inUseCount, int inTargetNum) {
		float ret = 1.0f;
		switch (type) {
		default:
			break;
		case TYPE.BUFF:
			bool abnormal = false;
			// For BUFF, synergyParam is a MaskedType bit mask, and any listed abnormality on the
			// target gives the coefficient. Each checked bit is cleared so the loop stops once
			// none remain; for example, 0x41 checks POISON and DARKNESS, then breaks at bit 7.
			int mask = synergyParam & AbnormalStatus.MASKEDTYPE_ALL;
			for (int i = 0; i < AbnormalStatus.TYPE_MAX; i ++) {
				if (mask == 0) {
					break;
				}
				if ( (mask & (1 << i)) != 0 && inTarget.IsAbnormal ( (AbnormalStatus.TYPE)i) ) {
					abnormal = true;
					break;
				}
				mask &= ~(1 << (i & 0x1f));
			}
			if (abnormal) {
				ret = coefficient;
			}
			break;

		case TYPE.INACTION:
			if (inTarget is CharController) {
				CharController t = (CharController)inTarget;
				if (t.ActionSkill.IsActionNow) ret = coefficient;
			}
			break;

		case TYPE.USECOUNT:
			int resultCount = inUseCount;
			if (resultCount > 1) {
				// Grows with each use up to a cap. For example, coefficient 1.1, synergyParam 3
				// and useCount 5 give 1.1^(3-1) = 1.21; a use count of 0 or 1 leaves the result at
				// 1.
				resultCount = Mathf.Min (resultCount, synergyParam) - 1;
				ret = Mathf.Pow(coefficient, (float)resultCount);
			}
			break;

		case TYPE.TOSOLO:
			if (inTargetNum == 1) ret = coefficient;
			break;
		}
		return ret;
	}

	//              （通常使用）
	public float CalcSynergyCoefficient (UnitBase inTarget, ActionBase inAction) {
		int useCount  = 0;
		int targetNum = 0;
		if (inAction != null) {
			useCount = inAction.UseCount2;
			// Target count is taken only for ALL and SAME_POSITION actions, so TOSOLO fails for
			// other target types; a null action gives 1 for both USECOUNT and TOSOLO.
			if (inAction.TargetType == ActionParamBase.TARGET.ALL || inAction.TargetType == ActionParamBase.TARGET.SAME_POSITION) {
				targetNum = inAction.TargetNum;
			}
		}
		return CalcSynergyCoefficient (inTarget, useCount , targetNum);
	}
}
