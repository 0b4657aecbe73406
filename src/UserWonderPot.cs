/// <summary>
/// For both finish times, 0 means no expiry.
/// </summary>
public class UserWonderPot
{
    /// <summary>採番されたguid</summary>
    public int guid;
    /// <summary>WonderPotGroupDataMasterに定義されているpotIdを直接保管</summary>
    public int potId;
    /// <summary>ワンダーポットを挿入した時間を保持する フロント側はミリ秒で保持して欲しい</summary>
    public long insertTime;
    /// <summary>受け取った回数 </summary>
    public int receivedCount;
    /// <summary>受け取れなくなる時間 0は無期限</summary>
    public long receiveFinishTime;
    /// <summary>売れなくなる時間 0は無期限</summary>
    public long saleFinishTime;
    /// <summary>状態</summary>
    public int status;
    /// <summary>合成の元となった場合、合成元のpotIdを格納する</summary>
    public int beforePotId;
}
