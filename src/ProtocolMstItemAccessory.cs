/// <summary>
/// アクセサリのマスタデータ保持
/// </summary>
public class ProtocolMstItemAccessory
{
	/// <summary> ID </summary>
	public int itemId;
	/// <summary> 名前 </summary>
	public string name;
	/// <summary> インフォ </summary>
	public string itemInfo;
	/// <summary> グループID </summary>
	public int groupId;
	/// <summary> カテゴリID </summary>
	public int category;
	/// <summary> レアリティ </summary>
	public int rarity;
	/// <summary> 星レアリティ </summary>
	public int starRarity;
	/// <summary> ソートインデックス </summary>
	public int sortIndex;
	/// <summary> パラメータ </summary>
	public double[] param;
	/// <summary> ストック最大数 </summary>
	public int stackMax;
	/// <summary> フラグ </summary>
	public int itemFlag;
	/// <summary> 売却価格 </summary>
	public int salePrice;
	/// <summary> アクション </summary>
	public string[] action;
}
