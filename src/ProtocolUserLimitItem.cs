/// <summary>
/// Wire form of a time-limited item; the four-argument constructor stores its bool as 1 or 0, and
/// UserLimitItem turns that number and the limit time back into client types.
/// </summary>
public class ProtocolUserLimitItem
{
    public int       itemId;        // アイテムID
    public long      limitTime;     // 有効期限時刻
    public int       num;           // 所持数
    public int       enable;        // 効果発揮中(1) / 効果発揮していない(0)

    public ProtocolUserLimitItem()
    {
    }

    public ProtocolUserLimitItem(int itemId, long limitTime,  int num, bool e)
    {
        this.itemId = itemId;
        this.limitTime = limitTime;
        this.num = num;
        this.enable = e ? 1 : 0;
    }
}
