/// <summary>
/// ゲストデッキのキャラクターのうち少し個性を出したいキャラのデータ保持
/// </summary>
public class ProtocolMstDummyChara
{
	/// <summary> ID </summary>
	public int dummyCharaId;
	/// <summary> 元になるキャラのID </summary>
	public int charaId;
	/// <summary> 突破回数 </summary>
	public int limitOverNum;
	/// <summary> プロモート回数 </summary>
	public int promoteNum;
	/// <summary> プロモートIDリスト </summary>
	public int[] promoteId;
	/// <summary> レベル </summary>
	public int level;
}
