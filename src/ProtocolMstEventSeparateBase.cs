/*
 * Holds the base settings of a separate event, including effect borders and effect group IDs.
 */
using System.Collections.Generic;

/// <summary>
/// 分離イベントの基本データ保持
/// </summary>
public class ProtocolMstEventSeparateBase
{
	public string imageName;
	public int prologueQuestId;
	/// <summary>
	/// Stored as an array, next to the list that holds effectBorder.
	/// </summary>
	public int[] gracePont;
	public int strongRatio;
	public int useItemRank;
	public List<int> effectBorder;
	public int strongEffectBorderIndex;
	public int[] effectGroupId;
	public int resultEffectGroupId;
	public string imageNameAfter;
}
