/*
 * Registers a noahId with the server and reports the numeric result to a callback. The callback
 * also receives a friendId, which is never sent and only travels from the constructor to the
 * callback.
 */
using LitJson;

public class NoahIdRegistCmd : AbstractCmd
{	
	private Request req;
	private Response res;
	private CbNoahIdSetResult cb;
	private string friendId;
	

	public NoahIdRegistCmd(CbNoahIdSetResult cb, string noahId, string friendId)
	{
		this.req = new Request(noahId);
		this.cb = cb;
		this.friendId = friendId;
	}

	/// <summary>
	/// リクエスト電文データ取得
	/// </summary>
	/// <returns>The request data.</returns>
	public override RequestData GetRequestData ()
	{
		return this.req;
	}

	/// <summary>
	/// Json文字列からレスポンスデータへの変換
	/// オーバーライド用
	/// 通信データ結果を呼出している
	/// </summary>
	/// <param name='str'>
	/// Resultのデータ文字列
	/// </param>
	public override void ProcessData (string str)
	{
		this.res = JsonMapper.ToObject<Response>(str);
		// No callback when the reply deserializes to null.
		if (this.res != null) {
			this.cb(this.res.result, this.friendId);
		}
	}
	
	/// <summary>
	/// Null until ProcessData has run.
	/// </summary>
	public Response getResponseData()
	{
		return this.res;
	}

#region Data
	public class Request : RequestData {
		public string noahId;
		public Request(string noahId) {
			this.cmd = "noah_id_regist_request";
			this.noahId = noahId;
		}
	}
	
	public class Response : ResponseData {
		public int result;
	}
#endregion
}
