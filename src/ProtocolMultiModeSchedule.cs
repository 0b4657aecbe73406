using System.Collections.Generic;

public class ProtocolMultiModeSchedule {
	/// <summary>
	/// Zero on either bound means no limit on that side.
	/// </summary>
	public long		qrSt;	            // クエスト募集開始時刻 0:指定なし
	public long		qrEt;	            // クエスト募集終了時刻 0:指定なし
	public List<int> ostm = new List<int>();	        // 部屋建て開始時刻
	public List<int> cstm = new List<int>();	        // 部屋建て終了時刻
	public int		qreventId;          // クエスト募集開催イベントID
}
