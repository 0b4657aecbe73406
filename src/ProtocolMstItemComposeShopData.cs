using UnityEngine;


//	交換ポイント交換所データ
public class ProtocolMstItemComposeShopData
{
	/// <summary>
	/// Row from the ITEM_COMPOSE_SHOP table.
	/// </summary>
	public int		id;					// id
	public int		itemId;				// 商品ID
	public int		num;				// 交換ポイント
	public int		composeSortIndex;	// 合成一覧の表示順番
	/// <summary>
	/// The compose and decompose fields each keep their own display order, item and count.
	/// </summary>
	public int		composeItemId;		// 合成するアイテムの種類
	public int		composeItemNum;		// 合成するアイテムの個数
	public int		decomposeSortIndex;	// ポイント受取一覧の表示順番
	public int		decomposeItemId;	// 交換に使用するアイテムの種類
	public int		decomposeItemNum;	// 交換に使用するアイテムの個数
	public int		maxExchangeNum;		// 1人が交換できる最大個数
	/// <summary>
	/// Compared with a guild facility level.
	/// </summary>
	public int		needFacilityLevel;	// 交換に必要なギルド設備
	/// <summary>
	/// Times are kept in the server's raw form.
	/// </summary>
	public long		startTime;			// 開催日時
	public long		endTime;			// 終了日時
}
