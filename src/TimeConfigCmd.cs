/*
 * Fetches the server start time. The reply is kept in res for getResponseData, which returns null
 * before any reply arrives, while the callback receives only the startTime value.
 */
using System;

public class TimeConfigCmd : AbstractCmd
{
	/** リクエスト用パラメータ */
	private Request req;
	/** レスポンス用パラメータ */
	private Response res;

	private CbSetAppConifgByTime cb;

	/** コンストラクタ */
	public TimeConfigCmd(CbSetAppConifgByTime cb)
	{
		this.req = new Request();
		this.cb = cb;
	}

	/** リクエストデータ取得 */
	public override RequestData GetRequestData()
	{
		return this.req;
	}
	
	/** ソケットからのデータ処理 */
	public override void ProcessData(String str)
	{
		res = LitJson.JsonMapper.ToObject<Response>(str);
		// cb is invoked unchecked, so the constructor argument must be non-null.
		cb(res.startTime);
	}
	
	/** レスポンスデータ取得 */
	public Response getResponseData()
	{
		return this.res;
	}

	/**
	 * ServerRequest用Request
	 */
	[Serializable()]
	public class Request : RequestData
	{
		/**
		 * コンストラクタ
		 */
		public Request()
		{
			this.cmd = "time_config_request";
		}
	}
	
	[Serializable()]
	public class Response : ResponseData
	{
		/** 起動日時 */
		public long startTime;

		/**
		 * コンストラクタ
		 */
		public Response()
		{
		}
	}
}
