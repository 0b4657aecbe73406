/*
 * Holds one challenge-event quest, with its enemy display, battle limits, unlock requirements and
 * drops.
 */
using System.Collections.Generic;

/// <summary>
/// チャレンジイベントのクエストデータ保持
/// </summary>
public class ProtocolMstEventChallengeQuest
{
	public int eventId;
	public int questId;
	public int kind;
	public string enemyImage;
	public int maxhp;
	public int difficulty;
	public int battleTime;
	public int dispLevel;
	public List<int> battleCountByRank;
	public List<int> battleCountByRankEnd;
	public int needNextOpenRank;
	public int needChallengePoint;
	public int needRelicsKey;
	public int challengeCount;
	/// <summary>
	/// dropItemId and dropItemNum are separate lists, and nothing here ties their lengths together.
	/// </summary>
	public List<int> dropItemId;
	public List<int> dropItemNum;
}
