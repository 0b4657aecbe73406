/*
 * Sends a parameterless news_info_request and passes the parsed reply, a list of news IDs and a
 * campaign type, to the callback.
 */
using System.Collections.Generic;
using LitJson;

public class UserNewsInfoCmd : AbstractCmd
{	
	private Request request;
	private CbUserNewsInfoResult cbResult;

	#region data

	public class Request : RequestData
	{
		public Request()
		{
			this.cmd = "news_info_request";
		}
	}

	public class Response : ResponseData
	{
		/// <summary>
		/// Plain IDs; NewsInfoData can wrap each one to look up its master record.
		/// </summary>
		public List<int> newsInfoList;
		public int hereGrowCampaignType;
	}

	#endregion data

	public UserNewsInfoCmd(CbUserNewsInfoResult cb)
	{
		request = new Request();
		cbResult = cb;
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
	
	public override void ProcessData (string str)
	{
		Response res = JsonMapper.ToObject<Response>(str);
		cbResult(res);
	}
}
