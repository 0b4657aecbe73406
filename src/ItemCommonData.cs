/*
 * Holds one item's master fields and returns them through ItemModel getters. Instances come from
 * the item master list or from CreateDirect, and ItemTable keeps them keyed by itemId. The kind
 * and the icon atlas are not stored here; they are looked up from the id and from the shared
 * ItemTable.
 */
using UnityEngine;

public class ItemCommonData : ItemModel
{
    public int itemId;
    public string itemName;
    public string itemInfo;
    public int rarity;
    public int stackMax;
    public int salePrice;
    public string iconName;
    public int itemFlag;
    public string unitName;

	public ItemCommonData() {}
	
	/// <summary>
	/// Builds an entry without master data. The icon name pads the id to five digits, so id 123
	/// gives itemicon_00123, while 123456 keeps all six digits.
	/// </summary>
	static public ItemCommonData CreateDirect(int itemId, string name, string itemInfo, int itemFlag, int salePrice, string unitName, int rarity, int stackMax)
	{
        return new ItemCommonData
            {
                itemId = itemId,
                itemName = name,
                itemInfo = itemInfo,
                itemFlag = itemFlag,
                salePrice = salePrice,
                unitName = unitName,
                rarity = rarity,
                stackMax = stackMax,
                iconName = "itemicon_" + itemId.ToString("D5")
            };
	}

    public int GetItemId()
    {
        return itemId;
    }

	public ItemKind GetItemKind()
	{
		return ItemUtil.GetItemKind(itemId);
	}

    public string GetItemName()
    {
        return itemName;
    }

    public string GetItemInfo()
    {
        return itemInfo;
    }

    public int GetRarity()
    {
        return rarity;
    }

    public int GetStackMax()
    {
        return stackMax;
    }

    /// <summary>
    /// Stays null until ItemTable.Initialize finds the atlas asset.
    /// </summary>
    public UIAtlas GetIconAtlas()
    {
        return DataManager.GetItemTable().itemAtlas;
    }

    public string GetIconName()
    {
        return iconName;
    }

    public bool IsSceneItemView()
    {
        return ItemUtil.IsItemFlag(itemFlag, ItemFlagKind.SCENE_ITEM_VIEW);
    }

    public int GetSalePrice()
    {
        return salePrice;
    }
    
    /// <summary>
    /// Always 0 for this item type.
    /// </summary>
    public long GetEndTime()
    {
        return 0;
    }
}
