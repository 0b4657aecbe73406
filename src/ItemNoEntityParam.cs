using UnityEngine;

/// <summary>
/// 箱に入れて渡されるがDBにデータを持たないアイテムに対しての処理を行うクラス
/// </summary>
public class ItemNoEntityParam : ItemModel
{
	/// <summary>アイテムID.</summary>
	public int itemId;
	/// <summary>アイテム名.</summary>
	public string name;
	/// <summary>アイテム説明.</summary>
	public string itemInfo;
	/// <summary>アイテム種別.</summary>
	public ItemKind kind;

    public string iconName;

    /// <summary>
    /// Kind comes from the id; names are set only for chat, facility and nickname, so other kinds
    /// keep a null name.
    /// </summary>
    public ItemNoEntityParam(int itemId)
    {
        this.itemId = itemId;
        this.kind   = ItemUtil.GetItemKind(itemId);

        switch (this.GetItemKind())
        {
            case ItemKind.CHAT:     this.name = "チャットアイコン"; break;
            case ItemKind.FACILITY: this.name = "マールコット施設"; break;
            case ItemKind.NICKNAME: this.name = "称号"; break;
        }
        // Every id-only item uses the same generic present icon.
        this.iconName = "itemicon_common_present_01";
    }
    
    /// <summary>
    /// Preset items take their name, text and icon from master data and always report the PRESET
    /// kind.
    /// </summary>
    public ItemNoEntityParam(ProtocolMstItemPresetData data)
    {
        itemId      = data.itemId;
        name        = data.itemName;
        itemInfo    = data.itemInfo;
        iconName    = data.iconName;
        kind        = ItemKind.PRESET;
    }

	// ==========================================

	/// <summary>
	/// アイテムIDを取得します.
	/// </summary>
	/// <returns>アイテムID.</returns>
	public int GetItemId(){return itemId;}

	/// <summary>
	/// アイテム購入種別を取得します.
	/// </summary>
	/// <returns>アイテム購入種別.</returns>
	public ItemKind GetItemKind(){return kind;}

	/// <summary>
	/// アイテム名を取得します.
	/// </summary>
	/// <returns>アイテム名.</returns>
	public string GetItemName(){return name;}

	/// <summary>
	/// アイテム情報を取得します.
	/// </summary>
	/// <returns>アイテム情報.</returns>
	public string GetItemInfo(){return itemInfo;}

	/// <summary>
	/// レアリティを取得します.
	/// </summary>
	/// <returns>レアリティ.</returns>
	public int GetRarity(){return 99;}

	/// <summary>
	/// 最大所持数を取得します.
	/// </summary>
	/// <returns>最大所持数.</returns>
	public int GetStackMax(){return 0;}

	/// <summary>
	/// アイコン画像に使うアトラスを取得します.
	/// </summary>
	/// <returns>アイコン画像に使うアトラス.</returns>
	public UIAtlas GetIconAtlas(){return DataManager.GetItemTable().itemAtlas;}
    
	/// <summary>
	/// アイコン画像名を取得します.
	/// </summary>
	/// <returns>アイコン画像名.</returns>
	public string GetIconName(){return iconName;}

	/// <summary>
	/// シーンへ報酬アイテム獲得画面表示に対応しているかを取得します.
	/// </summary>
	/// <returns>対応時true.</returns>
	public bool IsSceneItemView(){return false;}

	/// <summary>
	/// 売却ゴールド.
	/// </summary>
	/// <returns>売却ゴールド.</returns>
	public int GetSalePrice(){return 0;}
	/// <summary>
	/// アイテムの表示期限.
	/// </summary>
	/// <returns>アイテムの表示期限.</returns>
	public long GetEndTime(){return 0;}
}
