/// <summary>
/// Carries a ranked user's profile under abbreviated field names, glossed beside each, plus the
/// user's character as a ProtocolUserCharaData.
/// </summary>
public class ProtocolRankingUserBaseInfo
{
    public string nam;           // Name
    public int lv;            // Level
    public int fni;           // FrontNickname
    public int bni;           // BackNickname
    public int sni;           // SetNickname
    public string cmt;           // Comment
    public long lut;           // LastUpdateTime
    public ProtocolUserCharaData cha;           // キャラ情報

    public ProtocolRankingUserBaseInfo()
    {
    }
}
