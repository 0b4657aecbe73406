/*
 * Sends a full URL in an atom_reward_request and passes the parsed status and message to the
 * callback unchanged.
 */
using System;

public class AtomRewardCmd : AbstractCmd{

	private Request 		request;		// リクエスト用パラメータ
	private CbAtomRewardCmdResult cbResult;

	/** コンストラクタ */
	public AtomRewardCmd(CbAtomRewardCmdResult cb, String fullUrl)
	{
		this.request = new Request();
		this.request.fullUrl = fullUrl;
		cbResult = cb;
	}

	/** リクエストデータ取得 */
	public override RequestData GetRequestData()
	{
		return this.request;
	}

	/** コマンド送信(response) */
	public override void ProcessData(String str)
	{
		Response response = LitJson.JsonMapper.ToObject<Response>(str);
		cbResult(response);
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		public String fullUrl;

		/** コンストラクタ */
		public Request()
		{
			this.cmd = "atom_reward_request";
		}
	}
	
	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public ResultStatus status;
		public String message;//message

		/** コンストラクタ */
		public Response()
		{
		}
	}

	/// <summary>
	/// The default value of a ResultStatus field, 0, is INVALID, so a status that is never set
	/// reads as INVALID rather than SUCCESS or FAILED.
	/// </summary>
	public enum ResultStatus
	{
		INVALID = 0,
		SUCCESS = 1,
		FAILED  = 2,
	}
}
