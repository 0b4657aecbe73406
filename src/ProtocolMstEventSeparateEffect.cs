/// <summary>
/// 分離イベントの演出データ保持
/// </summary>
public class ProtocolMstEventSeparateEffect
{
	/// <summary>
	/// Each entry carries its own groupId and placeId; no lookup is defined here.
	/// </summary>
	public int groupId;
	public int placeId;
	public string effectImage;
	public string[] effectText;
}
