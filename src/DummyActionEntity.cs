///////////////////////////////////////////////////////////////////////////////////////////

// ダミーアクション
public class DummyActionEntity : ActionBase
{
	// コンストラクタ
	public DummyActionEntity( DummyAction inParam ) : base( inParam )
	{
	}
	
	// 発動可能判定
	public override bool CanAction( bool isMatching = false )
	{
		// Returning false keeps the action from activating, whatever isMatching is.
		return false;
	}
	
	// アクション開始（ダミーに渡されることがないので、発生が考えられない）
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
	}
	
	// AIのためのアクション有効判定
	public override bool CheckAIAction()
	{
		// The AI never selects it either, and StartAction and ProjectUpdate do nothing.
		return false;
	}
	
	// ステータス更新
	public override void ProjectUpdate()
	{
	}
}
