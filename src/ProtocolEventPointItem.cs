/// <summary>
/// Holds one event point reward row as received; cnv copies every field except eventId into a new
/// EventPointItem.
/// </summary>
public class ProtocolEventPointItem
{
    public int eventId;
    public int eventPoint;            // 必要なイベントポイント
    public int itemId;            // 交換アイテムID
    public int itemNum;           // 交換アイテム数
    public int openQuestId;           // 解放するクエストID

    public ProtocolEventPointItem()
    {
    }

    public EventPointItem cnv()
    {
        return new EventPointItem
        {
            eventPoint = this.eventPoint,
            itemId = this.itemId,
            itemNum = this.itemNum,
            openQuestId = this.openQuestId,
        };
    }
}
