using UnityEngine;
using System.Collections.Generic;


//	PVPシーズン報酬データマスタ
public class ProtocolMstPvpSeasonReward
{
	/// <summary>
	/// Rows that share one reward ID are told apart by rewardType and rangeBorder; itemId and
	/// itemNum are parallel lists.
	/// </summary>
	public int				pvpSeasonRewardId;			// 報酬ID
	public int				rewardType;					// 報酬タイプ
	public int				rangeBorder;				// 境界値
	public List<int>		itemId;						// アイテムId
	public List<int>		itemNum;					// アイテム数
}
