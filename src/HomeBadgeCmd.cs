using System.Collections.Generic;

/// <summary>
/// Fetches the badge counts shown on the home screen.
/// </summary>
public class HomeBadgeCmd : AbstractCmd
{
	public delegate void CbResult(Response respons);
	
	private Request request;
	private CbResult cbResult = null;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HomeBadgeCmd"/> class.
	/// </summary>
	public HomeBadgeCmd(Request req, CbResult cb = null)
	{
		request = req;
		// The callback is optional; with null, the reply is dropped.
		cbResult = cb;
	}
	
	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>The request data.</returns>
	public override RequestData GetRequestData()
	{
		return request;
	}
	
	/// <summary>
	/// Json文字列からレスポンスデータへの変換.
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>Resultのデータ文字列</param>
	public override void ProcessData(string str)
	{
		Response res = LitJson.JsonMapper.ToObject<Response>(str);
		
		if (cbResult != null) {
			cbResult(res);
		}
	}
	
	/// <summary>
	/// true : Responseの結果を表示する.
	/// false : 使わない
	/// </summary>
	/// <returns>The display log by response.</returns>
	public override bool IsDispLogByResponse()
	{
		return true;
	}

#region Data class

	public class Request : RequestData
	{
		public Request()
		{
			cmd = "home_badge_request";
		}
	}
	
	public class Response : ResponseData
	{
		/// <summary>バッジ情報リスト</summary>
		public List<HomeBadgeInfo> badgeList;
		/// <summary> イベント常設ギルドホームに表示するバッジ出力用情報 </summary>
		public EventRaidHomeInfo eventRaidHomeInfo;
	}

#endregion
}
