/*
 * Inspector-editable definition of a defence skill, either a multi-wave heal filtered by sex,
 * attribute and position masks or a counter bullet. CreateAction turns it into an ActionDefence,
 * and GetSkillIconName picks the icon from the type, the rates and any AbnormalStatus on the same
 * GameObject.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 防御アクション定義
public class ActionCodeDefence : ActionParamBase
{
	public enum TYPE
	{
		HEAL,
		COUNTER,
	}
	
	[Header( "TYPICAL" )]
	public TYPE actionType;
	
	[Header( "HEAL" )]
	public float	healRate;	// 回復力(最大HPの比率,0〜1.0)
	public ActionParamBase.TARGET dispObjectTargetMulti = ActionParamBase.TARGET.ALL;
	/// <summary>
	/// Number of heal waves, spaced by bulletInterval as counted down by deltaTime; the default of
	/// 1 fires a single wave.
	/// </summary>
	public int		bulletNum = 1;	// 弾数
	public float	bulletInterval;	// 弾間隔
	public bool		dispObjOnce = true;	// エフェクトを1回だけ表示するフラグ
	public bool		enableAllBuff;	// 弾ごとに必ずバフを乗せるフラグ
	public CharController.SEX sexMask = CharController.SEX_MASKALL;				// 対象とする性別のビットマスク
	public CharController.ATTRIBUTE attrMask = CharController.ATTR_MASKALL;	// 対象とする属性のビットマスク
	public CharController.POSITION positionMask = CharController.POSITION_MASKALL;	// 対象とする戦闘位置のビットマスク
	
	// for counter bullet
	[Header( "COUNTER" )]
	public float	speed;		// 弾速
	public BONE_KIND startNodePos;	// 発射点
	public float	startOffsetY;
	public float	goalOffsetY;
	public string	burstEffectName = string.Empty;		// 着弾エフェクト名
	
	// コンストラクタ
	public ActionCodeDefence()
	{
	}
	
	// アクションスキルのエンティティ
	public override ActionBase CreateAction()
	{
		return new ActionDefence( this );
	}
	
	// スキルアイコンの名前取得
	public override string GetSkillIconName()
	{
		// 最初に、自動回復デバフスクリプトの存在を調べる
		var abns = this.gameObject.GetComponents<AbnormalStatus>();
		// An AUTO_HEAL abnormal status takes precedence over every type check below.
		if( abns.Length > 0 ) {
			foreach( var abn in abns ) {
				if( abn.type == AbnormalStatus.TYPE.AUTO_HEAL ) {
					return "skillicon_heal";
				}
			}
		}
		
		if( this.actionType == TYPE.COUNTER ) {
			return "skillicon_support";
		
		} else if( this.actionType == TYPE.HEAL ) {
			// 回復手段が2種類になったので、条件を増やし対応する
			if( this.damageRate > 0f || this.healRate > 0f ) {
				return "skillicon_heal";
			} else {
				return "skillicon_support";
			}
		}
		
		return base.GetSkillIconName();
	}
}
