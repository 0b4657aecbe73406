/*
 * Represents a stamina item as an ItemModel, filled from a ProtocolItemStaminaData record. The
 * constructor copies the shared item fields plus staminaVal and category. Most ItemModel getters
 * return the copied fields. GetItemKind always reports SUTAMINA and GetEndTime always returns 0.
 * GetIconAtlas returns the shared item atlas from DataManager.
 */
using UnityEngine;

// 9.13 スタミナ回復用アイテム
[System.Serializable]
public class ItemStamina : ItemModel
{
	public int itemId;
	public string name;
	public string info;
	public int rarity;
	public int stackMax;
	public int itemFlag;
	public int salePrice;
	public int staminaVal;
	public int category;

	// コンストラクタ
	public ItemStamina( ProtocolItemStaminaData data )
	{
		this.itemId = data.itemId;
		this.name = data.itemName;
		this.info = data.itemInfo;
		this.rarity = data.rarity;
		this.stackMax = data.stackMax;
		this.itemFlag = data.itemFlag;
		this.salePrice = data.salePrice;
		this.staminaVal = data.staminaVal;
		this.category = data.category;
	}

	// インターフェース以降の処理なので名前空間を冗長化
	private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";
    public int GetItemId() { return itemId; }
    public ItemKind GetItemKind() { return ItemKind.SUTAMINA; }
    public string GetItemName() { return this.name; }
    public string GetItemInfo() { return this.info; }
    public int GetRarity() { return this.rarity; }
    public int GetStackMax() { return this.stackMax; }
	public UIAtlas GetIconAtlas() { return DataManager.GetItemTable().itemAtlas; }
	/// <summary>
	/// This uses the same padding as the other item models: ID 22013 gives "itemicon_22013" and ID
	/// 5 gives "itemicon_00005".
	/// </summary>
	public string GetIconName() { return PREFIX_PROMOTE_IMG + itemId.ToString( "D5" ); }
	public bool IsSceneItemView() { return ItemUtil.IsItemFlag( itemFlag, ItemFlagKind.SCENE_ITEM_VIEW ); }
	public int GetSalePrice() { return this.salePrice; }
	public long GetEndTime() { return 0; }
}
