using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends one pre-raid event action, optionally spending a stamina item, and passes the parsed reply
/// to the callback.
/// </summary>
public class EventPreRaidCmd : AbstractCmd
{
	/// <summary>cmdType values, numbered from 1 as the other event commands.</summary>
	public enum CMD_TYPE
	{
		RECOVERY_STAMINA = 1,
		UPDATE_ENEMY,
		FINISH_TUTORIAL,
	}
	 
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
		/// <summary>体力アイテムを使用するか</summary>
		public bool useStaminaItem;

		public Request()
		{
			// The server routes on this command name, so it must match the server's handler
			// exactly.
			cmd = "event_preraid_request";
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
		/// <summary>倒した雑魚敵のレベル</summary>
		public int killEnemyLevel;
		/// <summary>雑魚敵を倒した後の合計レイドポイント</summary>
		public int totalRaidPoint;
		/// <summary>次回戦う雑魚敵のレベル</summary>
		public int nextEnemyLevel;
		/// <summary>今回のダメージで付与されたレイドコイン数</summary>
		public int addRaidCoinNum;
		
	}
#endregion
	
	public delegate void CbResult(Response respons);

	/// <summary>
	/// Initializes a new instance of the <see cref="EventPreRaidCmd"/> class.
	/// </summary>
	/// <param name='req'>
	/// Req.
	/// </param>
	/// <param name='cb'>
	/// Cb.
	/// </param>
	public EventPreRaidCmd (Request req, CbResult cb)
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
		// The JSON keys must match these field names; renaming a field here breaks mapping without
		// any error.
		Response res = JsonMapper.ToObject<Response> (str);
		// There is no null check, so a null callback passed to the constructor throws when the
		// reply arrives.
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
	public override bool IsDispLogByResponse ()
	{
		return true;
	}
}
