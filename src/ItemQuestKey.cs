/*
 * Represents a quest key item as an ItemModel, built only from a ProtocolItemQuestKeyData record.
 * The constructor copies the record's ID, name, info, rarity, stack limit, flags and sale price.
 * The getters return those copies. The kind is always QUEST_KEY and the end time is always 0. The
 * scene-view check tests the SCENE_ITEM_VIEW bit of itemFlag through ItemUtil.
 */
using UnityEngine;

// 9.13 クエスト進行に必要なキーアイテム
[System.Serializable]
public class ItemQuestKey : ItemModel
{
	public int itemId;
	public string name;
	public string info;
	public int rarity;
	public int stackMax;
	public int itemFlag;
	public int salePrice;

	// コンストラクタ
	public ItemQuestKey( ProtocolItemQuestKeyData data )
	{
		this.itemId = data.itemId;
		this.name = data.itemName;
		this.info = data.itemInfo;
		this.rarity = data.rarity;
		this.stackMax = data.stackMax;
		this.itemFlag = data.itemFlag;
		this.salePrice = data.salePrice;
	}

	// インターフェース以降の処理なので名前空間を冗長化
	private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";
    public int GetItemId() { return itemId; }
    public ItemKind GetItemKind() { return ItemKind.QUEST_KEY; }
    public string GetItemName() { return this.name; }
    public string GetItemInfo() { return this.info; }
    public int GetRarity() { return this.rarity; }
    public int GetStackMax() { return this.stackMax; }
	public UIAtlas GetIconAtlas() { return DataManager.GetItemTable().itemAtlas; }
	/// <summary>
	/// The icon name is "itemicon_" plus the ID padded to five digits. For example, ID 42 gives
	/// "itemicon_00042", and longer IDs keep every digit.
	/// </summary>
	public string GetIconName() { return PREFIX_PROMOTE_IMG + itemId.ToString( "D5" ); }
	public bool IsSceneItemView() { return ItemUtil.IsItemFlag( itemFlag, ItemFlagKind.SCENE_ITEM_VIEW ); }
	public int GetSalePrice() { return this.salePrice; }
	public long GetEndTime() { return 0; }
}
