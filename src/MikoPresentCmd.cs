/*
 * Sends a miko_present_request giving a number of an item to a character. The parsed reply then
 * goes to three callbacks in order: item first, then medium, then status.
 */
using LitJson;

public class MikoPresentCmd : AbstractCmd
{
	private MikoPresentRequest			req;
	private MikoPresentResponse			res;
	private CbSetUserMediumData			cbMedium;
	private CbSetUserItem				cbItem;
	private CbSetMikoPresentStat		cbStat;

	public MikoPresentCmd(int charaId, int itemId, int num, CbSetUserMediumData cbMedium, CbSetUserItem cbItem, CbSetMikoPresentStat cbStat)
	{
		this.req = new MikoPresentRequest();
		this.req.charaId = charaId;
		this.req.itemId	 = itemId;
		this.req.itemNum = num;
		this.cbMedium = cbMedium;
		this.cbItem = cbItem;
		this.cbStat = cbStat;
	}

	/// <summary>
	/// リクエスト電文データ取得.
	/// </summary>
	/// <returns>
	/// The request data.
	/// </returns>
	public override RequestData GetRequestData ()
	{
		return req;
	}
	
	public override void ProcessData (string str)
	{
		this.res = JsonMapper.ToObject<MikoPresentResponse>(str);

		this.cbItem(this.res.itemData);
		
		// Only the medium callback is skipped when the reply has no userMedium; the item and
		// status callbacks run regardless.
		if (this.res.userMedium != null) {
			this.cbMedium(this.res.userMedium.cnv());
		}

		this.cbStat(this.res.responseStatus);
	}
	
	public MikoPresentResponse getResponseData()
	{
		return this.res;
	}
}
