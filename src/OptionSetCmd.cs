/*
 * Saves notification options. The request constructor copies five boolean flags from OptionData
 * into 1/0 ints. ProcessData then parses the empty reply and signals the no-argument callback.
 */
using LitJson;

public class OptionSetCmd : AbstractCmd
{	
	private Request req;
	private Response res;
	private CbSaveOption cb;

	public OptionSetCmd(OptionData option, CbSaveOption cb)
	{
		// Values are copied at construction, so later changes to option are not sent.
		this.req = new Request(option);
		this.cb = cb;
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
		this.cb();
	}
	
	public Response getResponseData()
	{
		return this.res;
	}
	
#region Data
	public class Request : RequestData {
		public int notifyStamina;
		public int notifyFacility;
		public int notifyGuerrillaQuest;
		public int notifyEvent;
		public int notifyInformation;
		public Request(OptionData option) {
			this.cmd = "option_set_request";
			// Each flag maps true to 1 and false to 0; for example, notifyStamina true and
			// notifyEvent false send notifyStamina 1 and notifyEvent 0.
			this.notifyStamina = option.notifyStamina ? 1 : 0;
			this.notifyFacility = option.notifyFacility ? 1 : 0;
			this.notifyGuerrillaQuest = option.notifyGuerrillaQuest ? 1 : 0;
			this.notifyEvent = option.notifyEvent ? 1 : 0;
			this.notifyInformation = option.notifyInformation ? 1 : 0;
		}
	}
	
	public class Response : ResponseData {
	}
#endregion
}
