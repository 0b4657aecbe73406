/// <summary>
/// ガチャ基本データのマスタデータ保持
/// </summary>
public class ProtocolMstGachaBaseData
{
	/// <summary> ID </summary>
	public int gachaId;
	/// <summary> タイトル </summary>
	public string title;
	/// <summary> 種類 </summary>
	public int kind;
	/// <summary> 価格アイテムID </summary>
	public int priceItemId;
	/// <summary> 開始時間 </summary>
	public long startTime;
	/// <summary> 終了時間 </summary>
	public long endTime;
	/// <summary>
	/// These nine arrays are separate. Nothing here checks that their lengths match, so readers
	/// must guard every index.
	/// </summary>
	public int[] enable;
	public int[] playNum;
	public int[] price;
	public int[] campaignType;
	public int[] campaignPrice;
	public int[] bonusItemId;
	public int[] bonusNum;
	public int[] subPriceItemId;
	public int[] fixRank;
	/// <summary> ソートインデックス </summary>
	public int sortIndex;
	public string labelTexName;
	public string titleTexName;
	public string urlPath;
	public int enableDispNew;
	public int enableDispPopup;
	public int enableDispLimit;
}
