/// <summary>
/// チャレンジイベントの基本データ保持
/// </summary>
public class ProtocolMstEventChallengeBase
{
	/// <summary>
	/// A plain field holder with no logic of its own.
	/// </summary>
	public int eventId;
	public string imageName;
	public int firstHalfEventId;
	public int maxChallengeEventPoint;
}
