/*
 * Sends a quest_continue_request saying whether an item is used and which one. The reply's item
 * data and user data go to two callbacks, in that order.
 */
using LitJson;

public class QuestContinueCmd : AbstractCmd
{	
	private QuestContinueRequest req;
	private QuestContinueResponse res;
	private CbSetUserItem cbItem;
	private CbUserData cbUser;

	public QuestContinueCmd(bool useItem, int itemId, CbSetUserItem cbItem, CbUserData cbUser)
	{
		this.req = new QuestContinueRequest();
		this.req.itemId = itemId;
		this.req.useItem = useItem;
		this.cbItem = cbItem;
		this.cbUser = cbUser;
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
		// Neither callback has a null check; the parsed reply stays readable through
		// getResponseData.
		this.res = JsonMapper.ToObject<QuestContinueResponse>(str);
		this.cbItem(this.res.itemData);
		this.cbUser(this.res.userData);
	}
	
	public QuestContinueResponse getResponseData()
	{
		return this.res;
	}
}
