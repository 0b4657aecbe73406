/// <summary>
/// Plain record of a chapter's key unlock state and last key end time.
/// </summary>
public class ProtocolUserChapterData
{
    public int chapterId;              // 章番号
    public bool keyOpen;               // 鍵の開放情報（章内の全クエストの鍵）
    public long lastKeyEndTime;  // 最終鍵の終了時間

    public ProtocolUserChapterData()
    {
    }
}
