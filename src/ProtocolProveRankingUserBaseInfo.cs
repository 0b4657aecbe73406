//============================================================================
//  通信プロトコルのクラス定義
//============================================================================


public class ProtocolProveRankingUserBaseInfo
{
    /// <summary>
    /// Like every field here, this has no initializer or validation, so strings and the cha
    /// reference stay null until assigned.
    /// </summary>
    public string nam;
    public int lv;
    public int fni;
    public int bni;
    public int sni;
    public string cmt;
    /// <summary>
    /// Declared long, unlike the int fields above, so it can hold values beyond the 32-bit range.
    /// </summary>
    public long lut;
    public ProtocolUserCharaData cha;
}
