/*
 * Holds one promote-extra item as an ItemModel, copied field by field from a
 * ProtocolMstItemPromoteExtra record. The protocol's integer rarity is cast to PROMOTE_RARITY on
 * the way in and cast back to int in GetRarity. The getters return the stored fields. The
 * exceptions are the kind, which is always PROMOTE_EXTRA, and the end time, which is always 0.
 */
using UnityEngine;

[System.Serializable]
public class ItemPromoteParamExtra : ItemModel
{
	public int itemId;
	public string itemName;
	public string itemInfo;
	public int sortIndex;
	public PROMOTE_RARITY rarity;
	public int stackMax;
	public int itemFlag;
	public int salePrice;
	public int category;
	public int upParam;
	public int usePrice;

	// コンストラクタ
	public ItemPromoteParamExtra()
	{
	}
	public ItemPromoteParamExtra( ProtocolMstItemPromoteExtra ipe )
	{
		this.itemId = ipe.itemId;
		this.itemName = ipe.itemName;
		this.itemInfo = ipe.itemInfo;
		this.sortIndex = ipe.sortIndex;
		// The cast does not check the value, so an integer with no matching PROMOTE_RARITY member
		// is stored as-is.
		this.rarity = (PROMOTE_RARITY)ipe.rarity;
		this.stackMax = ipe.stackMax;
		this.itemFlag = ipe.itemFlag;
		this.salePrice = ipe.salePrice;
		this.category = ipe.category;
		this.upParam = ipe.upParam;
		this.usePrice = ipe.usePrice;
	}

	// インターフェース以降の処理なので名前空間を冗長化
	private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";
    public int GetItemId() { return itemId; }
    public ItemKind GetItemKind() { return ItemKind.PROMOTE_EXTRA; }
    public string GetItemName() { return itemName; }
    public string GetItemInfo() { return itemInfo; }
    public int GetRarity() { return (int)rarity; }
    public int GetStackMax() { return stackMax; }
	public UIAtlas GetIconAtlas() { return DataManager.GetItemTable().itemAtlas; }
	/// <summary>
	/// "D5" left-pads to at least five digits but never truncates. So 80100 gives "itemicon_80100",
	/// 7 gives "itemicon_00007", and 100001 gives "itemicon_100001".
	/// </summary>
	public string GetIconName() { return PREFIX_PROMOTE_IMG + itemId.ToString( "D5" ); }
	public bool IsSceneItemView() { return ItemUtil.IsItemFlag( itemFlag, ItemFlagKind.SCENE_ITEM_VIEW ); }
    public int GetSalePrice() { return salePrice; }
    public long GetEndTime() { return 0; }
    public int GetCategory() { return category; }
    public int GetUpParam() { return upParam; }
    public int GetUsePrice() { return usePrice; }
}
