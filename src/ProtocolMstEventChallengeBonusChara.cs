/*
 * Holds one character's bonus ratios for a challenge event, bounded by startTime and endTime.
 */
using System.Collections.Generic;

/// <summary>
/// チャレンジイベントのボーナスキャラデータ保持
/// </summary>
public class ProtocolMstEventChallengeBonusChara
{
	public int eventId;
	public int charaId;
	public int bonusPointRatio;
	public List<int> bonusBuffRatio;
	public long startTime;
	public long endTime;
}
