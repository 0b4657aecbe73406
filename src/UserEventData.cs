public class UserEventData
{
    public int      eventId;            // ユーザーイベントデータ ユニークID
    /// <summary>
    /// Points earned in this event.
    /// </summary>
    public int      eventPoint;         // ニーズ獲得数
    public long     boostFinishTime;    // ブーストアイテム終了時刻
    public bool     finishTutorial;     // チュートリアル終了フラグ

	public bool     isJoinGuild;        // ギルド参加中フラグ.

	/// <summary>
	/// Saved when moving to an outbreak quest, so the spent stamina and quest id are known
	/// afterwards.
	/// </summary>
	public int		outbreakSpendStamina;	// [有名クエスト]出現クエストに遷移したときの消費スタミナ
	public int		outbreakQuestId;		// [有名クエスト]出現クエストに遷移したときのクエストID
}
