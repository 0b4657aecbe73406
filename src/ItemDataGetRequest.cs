/*
 * Request and response shapes for item_data_get_request: kindMask goes out, and seven typed item
 * lists come back for ItemDataGetCmd to distribute.
 */
using System.Collections.Generic;
using LitJson;

public class ItemDataGetRequest : RequestData
{
	/// <summary>
	/// Sent as given; this code neither checks nor reads its bits.
	/// </summary>
	public int kindMask;
	
	public ItemDataGetRequest()
	{
		this.cmd = "item_data_get_request";
	}	
}

public class ItemDataGetResponse : ResponseData
{
	public List<ProtocolItemGachaTicketData>	itemGachaTicketList;
	public List<ProtocolItemStaminaData>		itemStaminaList;
	public List<ProtocolItemQuestKeyData>		itemQuestKeyList;
	public List<ProtocolItemHeroExpData>		itemHeroExpList;
	public List<ProtocolItemHeroLimitOverData>	itemHeroLimitOverList;
	public List<ProtocolItemMikoPresentData>	itemMikoPresentList;
	public List<ProtocolItemData>				userItemList;
	
	public ItemDataGetResponse()
	{
	}
}
