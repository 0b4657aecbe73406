/// <summary>
/// ログインボーナスイベントのマスタデータ保持
/// </summary>
public class ProtocolMstLoginBonusEvent
{
	public int loginBonusEventId;
	public int priority;
	public string charaTexturePath;
	public string charaMessage;
	public string bannerPath;
	public int termsLastLoginSpan;
	public int enableTimeFlag;
	public int enableCountNum;
	/// <summary>
	/// itemIdList and itemNumList are separate arrays, and nothing here checks that their lengths
	/// match.
	/// </summary>
	public int[] itemIdList;
	public int[] itemNumList;
	public long startTime;
	public long endTime;
	/// <summary>
	/// recvEndTime is stored next to endTime as its own value.
	/// </summary>
	public long recvEndTime;
	public int eventType;
}
