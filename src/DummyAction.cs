///////////////////////////////////////////////////////////////////////////////////////////

// ダミーアクション定義
public class DummyAction : ActionParamBase
{
	// コンストラクタ
	public DummyAction()
	{
	}
	
	// アクションスキルのエンティティ
	public override ActionBase CreateAction()
	{
		// Always pairs this definition with DummyActionEntity, which never activates or gets
		// chosen.
		return new DummyActionEntity( this );
	}
}
