/*
 * Enters the user into one event. The constructor wraps the event id in a Request, and the reply,
 * which holds only the user's event data, goes to the callback unchanged.
 */
using System;

public class EventEntryCmd : AbstractCmd{
	private EventEntryCmd.Request		request;		// リクエスト用パラメータ
	private EventEntryCmd.CbResult		cbResult;

	/** コンストラクタ */
	public EventEntryCmd(int eventId, EventEntryCmd.CbResult cb)
	{
		this.request = new EventEntryCmd.Request();
		this.request.eventId = eventId;
		// ProcessData invokes this callback without a null check, so it must be supplied.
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
		EventEntryCmd.Response response = LitJson.JsonMapper.ToObject<EventEntryCmd.Response>(str);
		this.cbResult(response);
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		public int eventId;
		/** コンストラクタ */
		public Request()
		{
			this.cmd = "event_entry_request";
		}
	}

	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public ProtocolUserEventData userEventData;
		/** コンストラクタ */
		public Response()
		{
		}
	}

	public delegate void CbResult(EventEntryCmd.Response respons);
}
