/*
 * Definition of a special skill whose only type is DUMMY; CreateAction wraps it in an
 * ActionSpecial that fires no bullet.
 */
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 特殊スキル定義
public class ActionCodeSpecial : ActionParamBase
{
	public enum TYPE
	{
		DUMMY,
	}
	
	[Header( "TYPICAL" )]
	public TYPE actionType;
	public float effect;
	
	// コンストラクタ
	public ActionCodeSpecial()
	{
	}
	
	// アクションスキルのエンティティ
	public override ActionBase CreateAction()
	{
		return new ActionSpecial( this );
	}
}
