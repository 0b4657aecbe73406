using System;
/// <summary>月光の収穫祭(さくら祭).</summary>
[Serializable]
public class ItemMikoPresent: ItemModel
{
	/// <summary>アイテムID.</summary>
	public int itemId;
	/// <summary>アイテム名.</summary>
	public string name;
	/// <summary>アイテム説明.</summary>
	public string info;
	/// <summary>アイテム希少度.</summary>
	public int rarity;
	/// <summary>アイテム所有可能数.</summary>
	public int stackMax;
	/// <summary>アイテム分類.</summary>
	public int category;
	/// <summary>経験値.</summary>
	public int exp;
	/// <summary>アイテム フラグ.</summary>
	public int itemFlag;
	/// <summary>売却ゴールド.</summary>
	public int salePrice;
	/// <summary>アイテム の表示期限.</summary>
	public long endTime;

    /// <summary>
    /// Unlike other item kinds this keeps the category, exp and a display end time from the
    /// protocol data.
    /// </summary>
    public ItemMikoPresent(ProtocolItemMikoPresentData data)
    {
        itemId = data.itemId;
        name = data.itemName;
        info = data.itemInfo;
        rarity = data.rarity;
        stackMax = data.stackMax;
        category = data.category;
        exp = data.exp;
        itemFlag = data.itemFlag;
        salePrice = data.salePrice;
        // endTime is returned by GetEndTime; every other item kind shown returns 0 there.
        endTime = data.endTime;
    }

	// ==========================================

	/// <summary>画像名.</summary>
	private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";

	/// <summary>
	/// アイテムIDを取得します.
	/// </summary>
	/// <returns>アイテムID.</returns>
	public int GetItemId(){return itemId;}

	/// <summary>
	/// アイテム購入種別を取得します.
	/// </summary>
	/// <returns>アイテム購入種別.</returns>
	public ItemKind GetItemKind(){return ItemKind.MIKO_PRESENT;}

	/// <summary>
	/// アイテム名を取得します.
	/// </summary>
	/// <returns>アイテム名.</returns>
	public string GetItemName(){return name;}

	/// <summary>
	/// アイテム情報を取得します.
	/// </summary>
	/// <returns>アイテム情報.</returns>
	public string GetItemInfo(){return info;}

	/// <summary>
	/// レアリティを取得します.
	/// </summary>
	/// <returns>レアリティ.</returns>
	public int GetRarity(){return rarity;}

	/// <summary>
	/// 最大所持数を取得します.
	/// </summary>
	/// <returns>最大所持数.</returns>
	public int GetStackMax(){return stackMax;}

	/// <summary>
	/// アイコン画像に使うアトラスを取得します.
	/// </summary>
	/// <returns>アイコン画像に使うアトラス.</returns>
	public UIAtlas GetIconAtlas(){return DataManager.GetItemTable().itemAtlas;}

	/// <summary>
	/// アイコン画像名を取得します.
	/// </summary>
	/// <returns>アイコン画像名.</returns>
	public string GetIconName(){return PREFIX_PROMOTE_IMG + itemId.ToString("D5");}

	/// <summary>
	/// シーンへ報酬アイテム獲得画面表示に対応しているかを取得します.
	/// </summary>
	/// <returns>対応時true.</returns>
	public bool IsSceneItemView(){return ItemUtil.IsItemFlag(itemFlag, ItemFlagKind.SCENE_ITEM_VIEW);}

	/// <summary>
	/// 売却時の値段.
	/// </summary>
	/// <returns>金額.</returns>
	public int GetSalePrice(){return salePrice;}
	/// <summary>
	/// アイテムの表示期限.
	/// </summary>
	/// <returns>アイテムの表示期限.</returns>
	public long GetEndTime(){return endTime;}
}
