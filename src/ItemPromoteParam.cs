/*
 * Builds a character promotion material from a ProtocolMstCharaPromoteParam row and exposes it as
 * an ItemModel, using promoteId as both the item id and the icon number. The constructor maps
 * param slots 0–4 to flat stat gains and slots 5–7 to rates. It also turns the
 * matItemId/matItemNum pairs into releaseMatItemList. Because GetItemKind returns PROMOTE,
 * ItemIcon draws the Awak_ backgrounds for rarities 0–2.
 */
using System;
using System.Collections.Generic;
/// <summary>キャラ進化素材.</summary>
[Serializable]
public class ItemPromoteParam : ItemModel
{
	/// <summary>進化ID.</summary>
	public int promoteId;
	/// <summary>アイテム名称.</summary>
	public string name;
	/// <summary>アイテムの情報.</summary>
	public string itemInfo;
	/// <summary>進化のレアリティ.</summary>
	public PROMOTE_RARITY rarity;
	/// <summary>体力増加量.</summary>
	public int hpParam;
	/// <summary>物理攻撃増加量.</summary>
	public int physicsAttackParam;
	/// <summary>魔法攻撃増加量.</summary>
	public int magicAttackParam;
	/// <summary>物理防御増加量.</summary>
	public int physicsDefenceParam;
	/// <summary>魔法防御増加量.</summary>
	public int magicDefenceParam;
	/// <summary>物理軽減率.</summary>
	public float physicsReduceRate;
	/// <summary>魔法軽減率.</summary>
	public float magicReduceRate;
	/// <summary>回避率.</summary>
	public float avoidRate;
	/// <summary>ソート順.</summary>
    public int sortIndex;
	/// <summary>素材情報.</summary>
	public List<ItemData> releaseMatItemList;
	/// <summary>消費ゴールド.</summary>
	public int releaseGold;
	/// <summary>アイテム所有可能数.</summary>
	public int stackMax;
	/// <summary>アイテム フラグ.</summary>
	public int itemFlag;
	/// <summary>売却ゴールド.</summary>
	public int salePrice;
    /// <summary>promoteコスト半額アイテム数.</summary>
    public int subCostStone;
    /// <summary>promoteを半額で行える場合はtrue、行えない場合はfalse</summary>
    public bool isEnableSubCost { get { return (subCostStone == 0) ? false : true; } }

    /// <summary>
    /// This constructor leaves releaseMatItemList null and every number at its default.
    /// </summary>
    public ItemPromoteParam()
    {
    }

    public ItemPromoteParam(ProtocolMstCharaPromoteParam cpp)
    {
        this.promoteId              = cpp.promoteId;
        this.name                   = cpp.name;
        this.itemInfo               = cpp.itemInfo;
        // category is cast to the enum without a range check, so any int is stored.
        this.rarity                 = (PROMOTE_RARITY)cpp.category;
        // param must have at least eight elements, or indexing slot 7 throws.
        this.hpParam                = cpp.param[0];
        this.physicsAttackParam     = cpp.param[1];
        this.magicAttackParam       = cpp.param[2];
        this.physicsDefenceParam    = cpp.param[3];
        this.magicDefenceParam      = cpp.param[4];
        // The stored ints are in hundredths, so 1234 becomes 12.34. Rounding to two places drops
        // the noise from float division before the result is cast back to float.
        this.physicsReduceRate      = (float)Math.Round(cpp.param[5] / 100.0f, 2, System.MidpointRounding.AwayFromZero);
        this.magicReduceRate        = (float)Math.Round(cpp.param[6] / 100.0f, 2, System.MidpointRounding.AwayFromZero);
        this.avoidRate              = (float)Math.Round(cpp.param[7] / 100.0f, 2, System.MidpointRounding.AwayFromZero);
        this.sortIndex              = cpp.sortIndex;

        this.releaseMatItemList     = new List<ItemData>();
        // The loop follows matItemId's length, so matItemNum must be at least as long.
        for (int i = 0; i < cpp.matItemId.Length; ++i)
        {
            // Zero ids mark empty slots, so ids {101, 0, 103} yield two entries.
            if (cpp.matItemId[i] != 0)
            {
                // Each ItemData looks up its model through ItemUtil when it is created here.
                this.releaseMatItemList.Add(new ItemData(cpp.matItemId[i],cpp.matItemNum[i]));
            }
        }

        this.releaseGold            = cpp.gold;
        this.stackMax               = cpp.stackMax;
		this.itemFlag               = cpp.itemFlag;
        this.salePrice              = cpp.salePrice;
        // A nonzero value makes isEnableSubCost true.
        this.subCostStone           = cpp.subCostStone;
    }

    // ==========================================

    /// <summary>画像名.</summary>
	private static readonly string PREFIX_PROMOTE_IMG = "itemicon_";

	/// <summary>
	/// アイテムIDを取得します.
	/// </summary>
	/// <returns>アイテムID.</returns>
	public int GetItemId(){return promoteId;}

	/// <summary>
	/// アイテム購入種別を取得します.
	/// </summary>
	/// <returns>アイテム購入種別.</returns>
	public ItemKind GetItemKind(){return ItemKind.PROMOTE;}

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
	public int GetRarity(){return (int)rarity;}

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
	public string GetIconName(){return PREFIX_PROMOTE_IMG + promoteId.ToString("D5");}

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
	public long GetEndTime(){return 0;}
}
