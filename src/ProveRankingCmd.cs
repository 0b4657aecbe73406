/*
 * Fetches ranking lists for the requested types, sending the previous batch time. The parsed reply
 * goes to the callback with the isFriend flag fixed at construction; that flag is never sent and
 * only travels to the callback. Response logging is switched off.
 */
using System.Collections.Generic;
using LitJson;

public class ProveRankingCmd : AbstractCmd
{
	public delegate void CbResult(Response respons, bool isFriend);

	private Request request;
	private bool isFriend;
	private CbResult cbResult;

	#region Data

	public class Request : RequestData
	{
		public List<int> typeList;
		public long prevBatchTime;

		public Request()
		{
			this.cmd = "prove_ranking_request";
		}
	}

	public class Response : ResponseData
	{
		public List<ProtocolProveRankingInfo> infoList;
		public long[] prevRankBorder;
		public long batchTime;
		/// <summary>前回のランキングを参照できるか</summary>
		public bool prevEnableByFormat;
	}

	#endregion

    /// <summary>
    /// ランキング情報取得
    /// </summary>
    /// <param name="req">リクエスト</param>
    /// <param name="cb">コールバック</param>
    /// <param name="isFriend">フレンド一覧から呼ばれたか</param>
    public ProveRankingCmd(Request req, CbResult cb, bool isFriend)
	{
		this.request = req;
		this.isFriend = isFriend;
		this.cbResult = cb;
	}

	public override RequestData GetRequestData()
	{
		return this.request;
	}

	/// <summary>
	/// The callback is invoked with no null check, so one must be supplied.
	/// </summary>
	public override void ProcessData(string str)
	{
		var response = JsonMapper.ToObject<Response>(str);
		this.cbResult(response, isFriend);
	}

	/// <summary>自分のランキング表示は邪魔なのでレスポンスログを出力しない</summary>
	public override bool IsDispLogByResponse()
	{
		return false;
	}
}
