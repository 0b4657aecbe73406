/*
 * Sends an event challenge or quest reset request for one quest, with a flag for using a relics
 * key. The parsed reply, carrying the user's event data, changed items, quest status, rank and
 * battle count, goes to the callback without updating local data.
 */
using System;
using System.Collections.Generic;

public class EventChallengeCmd : AbstractCmd{
	private EventChallengeCmd.Request		request;		// リクエスト用パラメータ
	private EventChallengeCmd.CbResult		cbResult;

	/** コンストラクタ */
	public EventChallengeCmd(EventChallengeCmd.Request req, EventChallengeCmd.CbResult cb)
	{
		this.request = req;
		// The callback must be non-null, because ProcessData calls it unchecked.
		this.cbResult = cb;
	}

	/** リクエストデータ取得 */
	public override RequestData GetRequestData()
	{
		return this.request;
	}

	/** コマンド送信(response) */
	public override void ProcessData(String str)
	{
		EventChallengeCmd.Response response = LitJson.JsonMapper.ToObject<EventChallengeCmd.Response>(str);
		this.cbResult(response);
	}

	/** ソケット通信のデバッグを出力するか */ 
	public override bool IsDispLogByResponse()
	{
		return true;
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		public int cmdType;						//　0:チャレンジ、１：クエストリセット
		public int questId;
		public bool useRelicsKey;
		/** コンストラクタ */
		public Request()
		{
			this.cmd = "event_challenge_request";
		}
	}

	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		/// <summary>
		/// Reply's cmdType, which a callback shared by both actions can inspect to tell a challenge
		/// reply from a reset reply.
		/// </summary>
		public int cmdType;
		public ProtocolUserEventData userEventData;
		public List<ProtocolItemData> changeUserItemDataList;
		public int questId;
		public int questStatus;
		public int rank;
		public int battleCount;
		/** コンストラクタ */
		public Response()
		{
		}
	}

	public delegate void CbResult(EventChallengeCmd.Response respons);
}
