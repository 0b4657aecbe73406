using UnityEngine;
using System.Collections.Generic;


//	欠片ツボマスタ
public class MstWonderPot
{
	/// <summary>
	/// Row from the WONDER_POT table.
	/// </summary>
	public int						potId;					// 欠片ツボID
	public string					potName;				// 欠片ツボ名

	public long						startTime;				// 開催日時
	public long						endTime;				// 終了日時

	public int						receiveCount;			// 受取可能回数
	public int						receivablePeriod;		// 受取可能期間

	/// <summary>
	/// parentPotId and rankupPotId link rows in this table by potId.
	/// </summary>
	public int						parentPotId;			// 新規作成時に結びつける前の欠片ツボId
	public int						rankupPotId;			// ランクアップ欠片ツボ後の欠片ツボId

	public int						rankupPotSalePeriod;	// ランクアップ欠片ツボ購入可能時間

	public int						chapterId;				// 開始チャプターId
	public int						isBasePot;				// ベース欠片ツボフラグ
	/// <summary>
	/// presetItemId and presetItemNum are parallel lists, one count for each item ID.
	/// </summary>
	public List<int>				presetItemId;			// 初回生成アイテムID
	public List<int>				presetItemNum;			// 初回生成アイテム数
};
