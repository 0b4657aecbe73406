/*
 * Builds one prove-quest reward from a master record: rewardType chooses which field receives
 * rangeBorder, and the item list keeps only nonzero item ids.
 */
using System.Collections.Generic;

public class QuestProveReward
{
	public int	rangeHigh;
	public int	rangeLow;
	public QuestProveUserData.Rank rangeRank;
	public int	highScoreBorder;

	public List<ItemData> itemList;

	public QuestProveReward(ProtocolMstProveReward pmpr)
	{
		// Type 0 sets a rank, types 10 to 16 set a high-score border, and every other type sets
		// rangeLow with rangeHigh 0.
		if(pmpr.rewardType == 0)
		{
			this.rangeRank = (QuestProveUserData.Rank)pmpr.rangeBorder;
		}
		else
		if(10 <= pmpr.rewardType && pmpr.rewardType < 17)
		{	//デイリーコンボランク
			this.highScoreBorder = pmpr.rangeBorder;
		}
		else
		{
			this.rangeLow = pmpr.rangeBorder;
			this.rangeHigh = 0;
		}
		this.itemList = new List<ItemData>();
		for (int j = 0; j < pmpr.itemId.Length; ++ j)
		{
			// itemNum is read at the same index as itemId, so the two arrays are paired by
			// position.
			if (pmpr.itemId[j] != 0)
			{
				this.itemList.Add(new ItemData(pmpr.itemId[j], pmpr.itemNum[j]));
			}
		}
	}
}
