using System;
using UnityEngine;
/// <summary>コンティニューアイテム.</summary>
[Serializable]
public class ItemContinue : ItemModel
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
	/// <summary>アイテム フラグ.</summary>
	public int itemFlag;
	/// <summary>売却ゴールド.</summary>
	public int salePrice;

    /// <summary>
    /// Builds a continue item from values already unpacked by the caller; unlike the other item
    /// kinds it takes no protocol data object.
    /// </summary>
    public ItemContinue(int itemId, string name, string info, int rarity, int stackMax, int itemFlag, int salePrice)
    {
        // Every field is copied as given, with no range checks, so a zero stackMax or a negative
        // salePrice passes through unchanged.
        this.itemId = itemId;
        this.name = name;
        this.info = info;
        this.rarity = rarity;
        this.stackMax = stackMax;
        this.itemFlag = itemFlag;
        // The icon name is later built from itemId with five zero-padded digits, so itemId 7 gives
        // "itemicon_00007".
        this.salePrice = salePrice;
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
	public ItemKind GetItemKind(){return ItemKind.CONTINUE;}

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
	/// 売却ゴールド.
	/// </summary>
	/// <returns>売却ゴールド.</returns>
	public int GetSalePrice(){return salePrice;}
	/// <summary>
	/// アイテムの表示期限.
	/// </summary>
	/// <returns>アイテムの表示期限.</returns>
	public long GetEndTime(){return 0;}
}
