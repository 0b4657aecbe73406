// for Unity Engine
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////

// 突進攻撃アクション定義
public class ActionCodeRush : ActionParamBase
{
	[Header( "TYPICAL" )]
	public MotionManager.MOTION_TYPE	motionRushLp;	// 突進中のモーション種別
	public MotionManager.MOTION_TYPE	motionRushEd;	// 突進終了のモーション種別
	
	/// <summary>
	/// ActionRush multiplies speed by time for the rush length, e.g. speed 10 and time 0.5 give 5
	/// units.
	/// </summary>
	public float rushSpeed;	// 突進の速度
	public float rushTime;	// 突進にかける時間
	public float returnTime;	// 帰還にかける時間
	public string burstEffectName;	// 着弾エフェクト名
	
	// コンストラクタ
	public ActionCodeRush()
	{
	}
	
	// 派生型アクションのエンティティ
	public override ActionBase CreateAction()
	{
		return new ActionRush( this );
	}
	
	// スキルアイコンの名前取得
	public override string GetSkillIconName()
	{
		return "skillicon_atk_vertical";
	}
	// スキルタイプの名前取得
	public override string GetSkillTypeName()
	{
		// The attack or magic label is used only when the skill deals damage through damageRate or
		// addDamage; otherwise the base label is returned.
		if( this.damageRate > 0.0f || this.addDamage > 0 ) {
			return ( this.damageType == UnitBase.DAMAGE_TYPE.PHYSICS ) ? "skilltype_atack" : "skilltype_magic";
		} else {
			return base.GetSkillTypeName();
		}
	}
}
