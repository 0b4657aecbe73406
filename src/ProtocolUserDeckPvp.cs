public class ProtocolUserDeckPvp
{
	/// <summary>
	/// Short field names are JSON keys and must match the server exactly.
	/// </summary>
	public int  id;     // デッキのID
	public string   na; // ニックネーム  
	public int[]    cid;    // 3枚のカードのID
	public int      li; // リーダーのインデックス
    public long mdid; // メインデッキのuxid
    public int sci; // シナリオアビリティのID
    public int csc;  // カードソート条件
    public double csp; // カードソートポイント
    public int msc;  // メディウムソート条件
    public double msp; // メディウムソートポイント
}
