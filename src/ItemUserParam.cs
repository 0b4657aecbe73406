using UnityEngine;

/// <summary>
/// This class is basically immutable 
/// </summary>
[System.Serializable]
public class ItemUserParam : ItemModel
{
	/// <summary>
	///  Item ser/db ID (pk)
	/// </summary>
	public int itemId;

	/// <summary>
	/// Item Name
	/// </summary>
	public string name;

	/// <summary>
	/// The item info.
	/// </summary>
	public string itemInfo;

	/// <summary>
	/// Item Flagging
	/// </summary>
	public int itemFlag;

	/// <summary>
	/// 販売金額
	/// </summary>
	public int salePrice;

	private static readonly string PREFIX_ITEM_IMG = "itemicon_";
    public ItemUserParam(int itemId, string name, string itemInfo, int itemFlag, int salePrice)
    {
        this.itemId = itemId;
        this.name = name;
        this.itemInfo = itemInfo;
        this.itemFlag = itemFlag;
        this.salePrice = salePrice;
    }

    public int GetItemId()
	{
		return itemId;
	}

	public ItemKind GetItemKind()
	{
		// Kind is derived from the item ID alone, not stored, so it follows whatever ID ranges
		// ItemUtil uses.
		return ItemUtil.GetItemKind(itemId);
	}

	public string GetItemName()
	{
		return name;
	}

	public string GetItemInfo()
	{
		return itemInfo;
	}

	/// <summary>
	/// Owned items carry no rarity, stack limit or expiry, so these return zero.
	/// </summary>
	public int GetRarity()
	{
		return 0;
	}

	public int GetStackMax()
	{
		return 0;
	}

	public UIAtlas GetIconAtlas()
	{
		return (DataManager.GetItemTable().itemAtlas);
	}

	public string GetIconName()
	{
		// Icon name is the prefix plus the item ID zero-padded to five digits, e.g. ID 42 gives
		// "itemicon_00042"; IDs above 99999 get no padding.
		return  PREFIX_ITEM_IMG + itemId.ToString("D5");
	}

	public bool IsSceneItemView()
	{
		// Tests only the SCENE_ITEM_VIEW flag within itemFlag; other flag values are ignored here.
		return ItemUtil.IsItemFlag(itemFlag, ItemFlagKind.SCENE_ITEM_VIEW);
	}

	public int GetSalePrice()
	{
		return salePrice;
	}

	public long GetEndTime()
	{
		return 0L;
	}
}

public delegate void CbSetItemUserParam();
