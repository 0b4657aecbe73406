/// <summary>
/// 課金商品のマスタデータ保持
/// </summary>
public class ProtocolMstPurchaseProduct
{
	public int productIdCommon;
	public int storeType;
	public string productIdStore;
	public int purchaseLimitNum;
	public int addHeroStoneCharge;
	public int addHeroStoneFree;
	public int bonusItemId;
	public int bonusNum;
	public string infoText;
	public int infoIcon;
	public int sortIndex;
	public long startTime;
	public long endTime;
	/// <summary>
	/// isDiscount is an int and not a bool.
	/// </summary>
	public int isDiscount;

	/// <summary> ストアの商品ID </summary>
	public string ProductIdByPlatform
	{
		// Returns productIdStore unchanged; storeType has no effect on it.
		get { return productIdStore; }
	}
}
