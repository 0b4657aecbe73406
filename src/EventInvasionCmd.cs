using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends one invasion-event action and passes the parsed reply to the callback given at
/// construction.
/// </summary>
public class EventInvasionCmd : AbstractCmd
{
	
	private Request request;
	private CbResult cbResult;

#region Data class
	
	public class Request : RequestData
	{

		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>石を使用して攻撃するか</summary>
		public bool isStone;
		/// <summary>使用したバレット[0:ノーマル, 1:ブレイク, 2:ブースト]の数</summary>
		public List<int> bulletNum;
		/// <summary>構え種類</summary>
		public int shotType;
		
		public Request()
		{
			// The server routes on this command name, so it must match the server's handler
			// exactly.
			cmd = "event_invasion_request";
		}
	}
	
	public class Response : ResponseData
	{

		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>ユーザーイベント情報</summary>
		public ProtocolUserEventData userEventData;
		/// <summary> 敵の攻撃の結果 </summary>
		public int enemyShotResult;
		/// <summary>変更があったユーザーアイテム</summary>
		public List<ProtocolItemData> changeUserItemDataList;
		/// <summary>敵が落としたアイテム</summary>
		public List<ProtocolItemData> enemyDropItemList;
		/// <summary>敵のHP</summary>
		public int enemyHp;
		/// <summary> 次回のレイドボス出現通知時間 (BossZone用) </summary>
		public long escBossNextSignTime;
	}
	
#endregion
	
	public delegate void CbResult(Response respons);

	/// <summary>
	/// Initializes a new instance of the <see cref="EventInvasionCmd"/> class.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='cb'>
	/// Cb.
	/// </param>
	public EventInvasionCmd(Request req, CbResult cb)
	{
		this.request = req;
		this.cbResult = cb;
	}

	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>
	/// The request data.
	/// </returns>
	public override RequestData GetRequestData ()
	{
		return request;
	}

	/// <summary>
	/// Json文字列からレスポンスデータへの変換.
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>
	/// Resultのデータ文字列
	/// </param>
	public override void ProcessData (string str)
	{
		// The JSON keys must match these field names exactly; LitJson maps by name, so renaming a
		// field silently drops its value.
		Response res = JsonMapper.ToObject<Response>(str);
		// The callback is invoked without a null check, so constructing this command with a null
		// callback throws here.
		this.cbResult (res);
	}

	/// <summary>
	/// true : Responseの結果を表示する.
	/// false : 使わない
	/// 
	/// 注意：carnivalResult_requestに限りレスポンスログを出力しない（パケットのサイズが膨大になるため）
	/// </summary>
	/// <returns>
	/// The display log by response.
	/// </returns>
	public override bool IsDispLogByResponse()
	{
		// Response logging stays on for this command; only very large replies warrant turning it
		// off.
		return true;
	}
}
