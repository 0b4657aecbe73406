/*
 * Single-target projectile whose hit applies damage, then debuffs when enabled, plus a hit effect
 * facing back along its flight. It does so only when attack power is positive and the target
 * accepts the damage.
 */
using UnityEngine;

public class SkillBulletCode001c : SkillBulletCode001 {
	/// SetDamage:ダメージの設定
	protected override bool SetDamage (UnitBase inTarget, string inHitEffectName = null)  {
		if (attackPower > 0.0f && inTarget.ReceiveDamage( attackPower, DamageType, 1f, user, false )) {
			if (enableBuff) {
				CheckAbnormalStatus (inTarget, BuffParameter.PAEAMETER_TYPE.DEBUFF);
			}
			if (inHitEffectName != null) {
				inTarget.SetHitEffect (inHitEffectName, false, Forward * (-1f), 0f, 1f);
			}
			return true;
		}
		return false;
	}
}
