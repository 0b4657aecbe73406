/// <summary>
/// キャラのプロモートに使うIDリストのマスタデータ保持
/// </summary>
public class ProtocolMstCharaPromoteEquip
{
	/// <summary> ID </summary>
	public int charaId;
	/// <summary> プロモート回数 </summary>
	public int promoteNum;
	/// <summary> プロモートIDリスト </summary>
	public int[] promoteId;
}
