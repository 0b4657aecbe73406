using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends one separate-event attack on a place and passes the parsed reply to the callback.
/// </summary>
public class EventSeparateCmd : AbstractCmd
{
	/// <summary>cmdType values, as EventSeparateManager sends them.</summary>
	public enum CMD_TYPE
	{
		GRACE = 1,
		USE_DRINK = 2,
		CHOICE_BELONG = 3,
	}
	
	private Request request;
	private CbResult cbResult;

#region Data class
	
	public class Request : RequestData
	{
		
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>使用したバレット[0:ノーマル, 1:ブレイク, 2:ブースト]の数</summary>
		public List<int> bulletNum;
		/// <summary>強打を使うか</summary>
		public bool useStrong;
		/// <summary>攻撃したポイントのID</summary>
		public int placeId;
		/// <summary>使用したグレイスのランク</summary>
		public int graceRank;
		
		public Request()
		{
			// The server routes on this command name, so it must match the server's handler
			// exactly.
			cmd = "event_separate_request";
		}
	}
	
	public class Response : ResponseData
	{
		/// <summary>任意の CMD TYPE</summary>
		public int cmdType;
		/// <summary>ユーザーイベント情報</summary>
		public ProtocolUserEventData userEventData;
		/// <summary>変更があったユーザーアイテム</summary>
		public List<ProtocolItemData> changeUserItemDataList;
		/// <summary>今回獲得したイベントポイント</summary>
		public int getEventPoint;

		/// <summary>
		/// Filled only when the reply contains a key of exactly this name; if it is absent, it
		/// stays false.
		/// </summary>
		public bool getReward;
	}
#endregion
	
	public delegate void CbResult(Response respons);

	/// <summary>
	/// Initializes a new instance of the <see cref="EventSeparateCmd"/> class.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='cb'>
	/// Cb.
	/// </param>
	public EventSeparateCmd(Request req, CbResult cb)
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
		// LitJson maps by field name, so renamed fields come back at their default values.
		Response res = JsonMapper.ToObject<Response>(str);
		// There is no null check; a null callback throws here.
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
		return true;
	}
}
