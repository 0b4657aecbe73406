/// <summary>
/// アイテムショップのマスタデータ保持
/// </summary>
public class ProtocolMstItemShopData
{
	/// <summary> ID </summary>
	public int id;
	/// <summary> カテゴリ </summary>
	public int category;
	/// <summary> アイテムID </summary>
	public int itemId;
	/// <summary> 個数 </summary>
	public int num;
	/// <summary> 価格アイテムID </summary>
	public int priceItemId;
	/// <summary> 価格 </summary>
	public int price;
	/// <summary> 最大交換数 </summary>
	public int maxExchangeNum;
	/// <summary> 開始時間 </summary>
	public long startTime;
	/// <summary> 終了時間 </summary>
	public long endTime;
	/// <summary> リセット種類 </summary>
	public int resetType;
}
