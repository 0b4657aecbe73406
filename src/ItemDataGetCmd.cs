/*
 * Requests the user's items filtered by kindMask and fans the parsed reply out to eight public
 * callback fields, one per item category. ProcessData invokes each one with no null check, so the
 * caller must assign all of them before the reply arrives. The parsed reply stays readable through
 * getResponseData.
 */
using System.Collections.Generic;
using LitJson;

public class ItemDataGetCmd : AbstractCmd
{	
	private ItemDataGetRequest		req;
	private ItemDataGetResponse		res;

	public CbSetItemGachaTicket		cbGachaTicket;
	public CbSetItemStamina			cbStamina;
	public CbSetItemContinue		cbContinue;
	public CbSetItemQuestKey		cbQuestKey;
	public CbSetItemHeroExp			cbHeroExp;
	public CbSetItemHeroLimitOver	cbHeroLimitOver;
	public CbSetItemMikoPresent		cbMikoPresent;
	public CbSetUserItemList		cbUserItem;
	
	public ItemDataGetCmd(int kindMask)
	{
		this.req = new ItemDataGetRequest();
		this.req.kindMask = kindMask;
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
		this.res = JsonMapper.ToObject<ItemDataGetResponse>(str);
		this.cbGachaTicket(this.res.itemGachaTicketList);
		this.cbStamina(this.res.itemStaminaList);
		// cbContinue receives nothing from the reply; it is only signalled.
		this.cbContinue();
		this.cbQuestKey(this.res.itemQuestKeyList);
		this.cbHeroExp(this.res.itemHeroExpList);
		this.cbHeroLimitOver(this.res.itemHeroLimitOverList);
		this.cbMikoPresent(this.res.itemMikoPresentList);
		this.cbUserItem(this.res.userItemList);
		// After the server's list, cbUserItem is called a second time with a one-element list
		// built here.
		List<ProtocolItemData> itemDataList = new List<ProtocolItemData>();
		itemDataList.Add(new ProtocolItemData(20002, 0));
		this.cbUserItem(itemDataList);
	}
	
	public ItemDataGetResponse getResponseData()
	{
		return this.res;
	}
}
