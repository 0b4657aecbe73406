/*
 * Asks for the matching server configuration with a request that carries only its command name.
 * The parsed list of AuthenticManager.VsServerData entries is forwarded to the callback without
 * being stored.
 */
using System;
using System.Collections.Generic;

public class MatchingConfigCmd : AbstractCmd
{
	private MatchingConfigCmd.Request request;
	private MatchingConfigCmd.CbResult cbResult;

	/** コンストラクタ */
	public MatchingConfigCmd(MatchingConfigCmd.CbResult cb)
	{
		this.request = new MatchingConfigCmd.Request();
		// ProcessData calls this callback without a null check, so it must not be null.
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
		MatchingConfigCmd.Response response = LitJson.JsonMapper.ToObject<MatchingConfigCmd.Response>(str);
		this.cbResult(response);
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		/** コンストラクタ */
		public Request()
		{
			this.cmd = "matching_config_request";
		}
	}

	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public List<AuthenticManager.VsServerData> configList;

		/** コンストラクタ */
		public Response()
		{
		}
	}

	public delegate void CbResult(MatchingConfigCmd.Response respons);
}
