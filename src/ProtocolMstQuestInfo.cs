/// <summary>
/// クエストの公開期間データ保持
/// </summary>
public class ProtocolMstQuestInfo
{
	/// <summary> クエストID </summary>
	public int qid;
	/// <summary> 開始時間 </summary>
	public long st;
	/// <summary> 終了時間 </summary>
	public long et;
}
