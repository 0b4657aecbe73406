//アイテムが実装しているインターフェース
public interface ItemModel
{
	int GetItemId();

	/// <summary>
	/// ItemKind values have gaps (1 then 10, and 34 then 40), so don't treat ItemKind as a
	/// continuous range.
	/// </summary>
	ItemKind GetItemKind();

	string GetItemName();

	string GetItemInfo();

	int GetRarity();

	int GetStackMax();

	UIAtlas GetIconAtlas();

	string GetIconName();

	bool IsSceneItemView();

	int GetSalePrice();

	long GetEndTime();
}
