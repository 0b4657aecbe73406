using UnityEngine;
using System.Collections.Generic;


//	ギルド報酬テーブルマスタ
public class ProtocolGuildAttendReward
{
	/// <summary>
	/// One row for each configId and rank pair; itemId and itemNum are parallel lists.
	/// </summary>
	public int				configId;			// コンフィグID
	public int				rank;				// ギルドランク
	public List<int>		itemId;				// アイテムId
	public List<int>		itemNum;			// アイテム数
}
