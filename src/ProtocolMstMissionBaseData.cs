/// <summary>
/// ミッションのマスタデータ保持
/// </summary>
public class ProtocolMstMissionBaseData
{
	/// <summary> ID </summary>
	public int missionId;
	/// <summary> カテゴリ </summary>
	public int category;
	/// <summary> タイトル </summary>
	public string missionTitle;
	/// <summary> ソート順 </summary>
	public int sort;
	/// <summary> 前提ミッションID </summary>
	public int needMissionId;
	/// <summary> 条件種類 </summary>
	public int termsType;
	/// <summary> 条件値0 </summary>
	public int termsValue0;
	/// <summary> 条件値1 </summary>
	public int termsValue1;
	/// <summary> 報酬アイテムID </summary>
	public int rewardItemId;
	/// <summary> 報酬個数 </summary>
	public int rewardItemNum;
	/// <summary> 開始時間 </summary>
	public long startTime;
	/// <summary> 終了時間 </summary>
	public long endTime;
	/// <summary> 有効曜日 </summary>
	public int activeWeek;
}
