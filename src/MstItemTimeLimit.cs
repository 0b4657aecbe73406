/*
 * Pairs an item ID with the time limit for that item.
 */
using UnityEngine;


//	期限付きアイテムマスタ
public class MstItemTimeLimit
{
	public int		itemId;
	public long		limitTime;
}
