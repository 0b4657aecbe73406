/// <summary>
/// ゲストデッキ編成データの保持
/// </summary>
public class ProtocolMstDummyDeck
{
	/// <summary> ID </summary>
	public int dummyDeckId;
	/// <summary> キャラリスト </summary>
	public int[] dummyCharaId;
	/// <summary> リーダーインデックス </summary>
	public int leaderIndex;
	/// <summary> 対人戦の戦闘中の陣形インデックス </summary>
	public int tacticalFormIndex;
}
