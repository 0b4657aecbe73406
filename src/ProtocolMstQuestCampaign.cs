/// <summary>
/// クエストキャンペーンのマスタデータ保持
/// </summary>
public class ProtocolMstQuestCampaign
{
	/// <summary> ID </summary>
	public int campaignId;
	/// <summary> キャンペーン名 </summary>
	public string campaignName;
	/// <summary> スタミナキャンペーン有効フラグ </summary>
	public short staminaEnableFlag;
	/// <summary> スタミナキャンペーン対象チャプターグループID </summary>
	public int staminaChapterGroupId;
	/// <summary> 解放キャンペーン有効フラグ </summary>
	public short releaseEnableFlag;
	/// <summary> 解放キャンペーン対象チャプターグループID </summary>
	public int releaseChapterGroupId;
	/// <summary> 開始時間 </summary>
	public long startTime;
	/// <summary> 終了時間 </summary>
	public long endTime;
}
