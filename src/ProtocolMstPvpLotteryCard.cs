using UnityEngine;
using System.Collections.Generic;


//	PVP抽選ガチャ景品テーブルマスタ
public class ProtocolMstPvpLotteryCard
{
	/// <summary>
	/// Field names are used as they stand because LitJson maps JSON keys to field names.
	/// </summary>
	public int							id;				// 抽選カテゴリid
	public int							mid;			// 抽選グループ
	public List<int>					cid;			// エフェクトid
	/// <summary>
	/// Each inner list holds one item ID with its count.
	/// </summary>
	public List<List<int>>				aid;			// アイテムIDと個数
	public string						nam;			// 景品名
	public string						inf;			// 景品表示名
	public string						icn;			// アイコン名
}
