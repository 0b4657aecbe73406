/*
 * Holds one raid enemy's stats, costs and drops; ProtocolMstEvent.getRaidEnemy picks an entry by
 * enemyType, 1 or 2, and enemyLevel.
 */
using System.Collections.Generic;

/// <summary>
/// レイドイベントの敵データ保持
/// </summary>
public class ProtocolMstEventRaidEnemy
{
	public int enemyType;
	public int enemyLevel;
	public int hp;
	public int pAtk;
	public int mAtk;
	public int pDef;
	public int mDef;
	public int optHp;
	public int needRaidPoint;
	public int rewardRaidPoint;
	public List<int> dropItemId;
	public List<int> dropItemNum;
	public List<int> dropRankingItemId;
	public List<int> dropRankingItemNum;
	public int enemyLevelRank;
	public int enemyDispLevel;
	/// <summary>
	/// This is an int and not a bool.
	/// </summary>
	public int isStrongEnemy;
}
