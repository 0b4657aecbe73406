using UnityEngine;
using System;


//	アイテム昇進個別情報マスタ
public class ProtocolMstItemPromoteExtra
{
	/// <summary>
	/// Row from the ITEM_PROMOTE_EXTRA table; its columns follow the common item columns.
	/// </summary>
	public int		itemId;					// アイテムID
	public String	itemName;				// アイテム名
	public String	itemInfo;				// アイテム詳細
	public int		sortIndex;				// ソート順
	public int		rarity;					// レアリティ
	public int		stackMax;				// 所有数最大値
	public int		itemFlag;				// アイテムフラグ
	public int		salePrice;				// 売却価格
	public int		category;				// アイテム種別
	public int		upParam;				// 上昇パラメータ
	public int		usePrice;				// 使用価格
}
