/*
 * Special skill whose only type, DUMMY, does nothing at start; its first ProjectUpdateInternal2
 * finishes the action without launching a bullet, so an activation runs only the base start and
 * finish.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 特殊スキル
public class ActionSpecial : ActionBase
{
	private ActionCodeSpecial.TYPE actionType;
	private float effect;
	
	// コンストラクタ
	public ActionSpecial( ActionCodeSpecial inParam ) : base( inParam )
	{
		this.actionType = inParam.actionType;
		this.effect = inParam.effect;
	}
	
	// アクション開始
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
		// アクション処理
		base.StartAction( inTargetUnit, inRandomSeed );
		
		switch( this.actionType ) {
			case ActionCodeSpecial.TYPE.DUMMY:
				break;
		}
	}
	
	// ステータス更新
	public override void ProjectUpdateInternal2()
	{
		switch( this.actionType ) {
			case ActionCodeSpecial.TYPE.DUMMY:
				break;
		}
		
		// 弾発動なしで終了
		this.FinishAction();
	}
}
