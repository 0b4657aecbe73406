/// <summary>
/// チャレンジのマスタデータ
/// </summary>
public class MstChallengeData
{
	public int challengeId;
	public int challengeIndex;
	public string termsString;
	public string routeString;
	public int pickupFlag;
	public int rewardItemId;
	public int rewardItemNum;
	public int routeId;
	public int termsType;
	public int termsValue0;
	public int termsValue1;

	/// <summary> 報酬がピックアップかどうか </summary>
	public bool isRewardPickup
	{
		// Any nonzero pickupFlag counts as a pickup; for example 1 and 2 both give true, and only
		// 0 gives false.
		get { return pickupFlag != 0; }
	}
}
