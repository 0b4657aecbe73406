/// <summary>
/// スキル弾Code003c(単体ダメージ、ヒット時ノックバックモーション)
/// </summary>
public class SkillBulletCode003c : SkillBulletCode003 {


	/// <summary>
	/// Uses the short ReceiveDamage overload with raw attackPower and a factor of 1, so no blow,
	/// heal-on-damage or other coefficients apply. Debuffs and the hit effect still follow a hit.
	/// </summary>
	protected override bool SetDamage( UnitBase inTarget, string inHitEffectName = null ) {

		if ( attackPower > 0 ) {
			// ダメージを与える
			if ( inTarget.ReceiveDamage( attackPower, DamageType, 1.0f, user, false ) ) {
				// 状態異常付与
				if( enableBuff ) {
					CheckAbnormalStatus( inTarget, BuffParameter.PAEAMETER_TYPE.DEBUFF );
				}
				// インスタンス化しているエフェクトの配置
				if ( inHitEffectName != null ) {
					inTarget.SetHitEffect( inHitEffectName, false, Forward * -1.0f, 0, 1.0f );
				}
				return true;
			}
		}

		return false;

	}
}
