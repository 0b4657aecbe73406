/*
 * Pairs an item id and count with the model looked up when the object is built. GetNum returns the
 * stored count, except for id 20002, which reports the sum of the user's ids 20005 and 20006.
 */
using UnityEngine;

public class ItemData
{
	public static readonly int ITEM_ID_INVALID = 0;
	public int itemId;
	public int num;

	public ItemModel model;

	public ItemData(int itemId, int num)
	{
		this.itemId = itemId;
		this.num = num;
		// model can be null, and GetKind then reports INVALID.
		this.model = ItemUtil.GetItemModel(itemId);
	}

	public ItemKind GetKind()
	{
		return model == null? ItemKind.INVALID: model.GetItemKind();
	}

	public int GetNum()
	{
		if( itemId == 20002 ){
			// need KP Add
			ItemData item20005 = DataManager.GetUserItem( 20005 );
			ItemData item20006 = DataManager.GetUserItem( 20006 );
			int nHaveKP = 0;
			if( item20006 != null ){
				nHaveKP = nHaveKP + item20006.num;
			}
			if( item20005 != null ){
				nHaveKP = nHaveKP + item20005.num;
			}
			return nHaveKP;
		}
		return num;
	}
}
