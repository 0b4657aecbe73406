/// <summary>
/// キャラの拡張データ
/// </summary>
public class MstHeroExpansion
{
	/// <summary> キャラID </summary>
	public int charaId;
	/// <summary> 装備可能アクセサリのカテゴリ </summary>
	public int[] acsEqp;
	/// <summary> 追加プロモートID </summary>
	public int promoteExtraId;

	/// <summary>
	/// 装備可能アクセサリのカテゴリを取得
	/// </summary>
	public ItemAccessory.Category[] GetEquipAccessoryCategory()
	{
		// Always returns four categories. acsEqp needs at least four entries or this throws; extra
		// entries are ignored.
		ItemAccessory.Category[] categories = new ItemAccessory.Category[]
		{
			(ItemAccessory.Category)acsEqp[0],
			(ItemAccessory.Category)acsEqp[1],
			(ItemAccessory.Category)acsEqp[2],
			(ItemAccessory.Category)acsEqp[3],
		};
		return categories;
	}

	/// <summary>
	/// 追加プロモートIDを取得
	/// </summary>
	public int GetpromoteExtraId()
	{
		return promoteExtraId;
	}
}
