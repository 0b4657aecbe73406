using System.Collections.Generic;
/// <summary>アクセサリー錬金レシピ.</summary>
public class ItemAcsRecipe : ItemModel
{
	/// <summary>アイテムID.</summary>
	public int itemId;
	/// <summary>アイテム名.</summary>
	public string itemName;
	/// <summary>アイテム説明.</summary>
	public string itemInfo;
	/// <summary>ソート順.</summary>
	public int sortIndex;
	/// <summary>錬金に使用する楽団.</summary>
	public int mediumId;
	/// <summary>消費ゴールド.</summary>
	public int costGold;
	/// <summary>コスト半額アイテム数.</summary>
	public int subCostStone;
	/// <summary>素材アイテムID一覧.</summary>
	public int[] materialItemIdList;
	/// <summary>素材アイテム個数一覧.</summary>
	public int[] materialItemNumList;
	/// <summary>生成されるアクセサリーグループ一覧.</summary>
	public int[] accessoryGroupList;
	/// <summary>アクセサリーグループ毎の出現比率.</summary>
	public int[] accessoryGroupRatioList;
	/// <summary>ラベル名.</summary>
	public string labelName;

	public ItemAcsRecipe()
	{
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
	public ItemKind GetItemKind(){return ItemKind.ACS_RECIPE;}

	/// <summary>
	/// アイテム名を取得します.
	/// </summary>
	/// <returns>アイテム名.</returns>
	public string GetItemName(){return itemName;}

	/// <summary>
	/// アイテム情報を取得します.
	/// </summary>
	/// <returns>アイテム情報.</returns>
	public string GetItemInfo(){return itemInfo;}

	/// <summary>
	/// レアリティを取得します.
	/// </summary>
	/// <returns>レアリティ.</returns>
	public int GetRarity(){return 0;}

	/// <summary>
	/// 最大所持数を取得します.
	/// </summary>
	/// <returns>最大所持数.</returns>
	public int GetStackMax(){return 1;}

	/// <summary>
	/// アイコン画像に使うアトラスを取得します.
	/// </summary>
	/// <returns>アイコン画像に使うアトラス.</returns>
	public UIAtlas GetIconAtlas(){return DataManager.GetItemTable().itemAtlas;}

	/// <summary>
	/// アイコン画像名を取得します.
	/// </summary>
	/// <returns>アイコン画像名.</returns>
	public string GetIconName(){return "itemicon_common_present_01";}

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

	/// <summary>
	/// アクセサリーグループ毎の出現比率を割合で取得します.
	/// </summary>
	/// <returns>出現割合の一覧.</returns>
	public List<float> GetAccessoryGroupRatioPercent()
	{
		List<float> ratioPercentList = new List<float>();
		int totalRatio = 0;
		// Ratios are shares of the sum: ratios 1, 3 give 0.25 and 0.75, fractions and not 0 to
		// 100.
		for (int i = 0; i < accessoryGroupRatioList.Length; ++i)
		{
			totalRatio += accessoryGroupRatioList[i];
		}
		// If the ratios sum to zero, the float division gives NaN or infinity instead of throwing.
		for (int i = 0; i < accessoryGroupRatioList.Length; ++i)
		{
			ratioPercentList.Add((float)accessoryGroupRatioList[i] / (float)totalRatio);
		}
		return ratioPercentList;
	}
}
