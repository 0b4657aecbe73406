/// <summary>
/// 報酬のマスタデータ保持
/// </summary>
public class ProtocolMstProveReward
{
	public int proveId;
	public int rewardType;
	public int rangeBorder;
	/// <summary>
	/// itemId and itemNum are separate arrays with no length check here.
	/// </summary>
	public int[] itemId;
	public int[] itemNum;
}
