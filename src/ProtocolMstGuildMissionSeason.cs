using UnityEngine;
using System.Collections.Generic;


//	マスタデータ: ギルドミッション・シーズン
public class ProtocolMstGuildMissionSeason
{
	/// <summary>
	/// Rows from the GUILD_MISSION_SEASON table, linked to pack rows through guildMissionPackId.
	/// </summary>
	public int				seasonId;			// シーズンID
	public int				guildMissionPackId;	// 所属ギルドミッション・パックID
	/// <summary>
	/// Parallel lists that pair each level reward item ID with its count.
	/// </summary>
	public List<int>		levelRewardItemId;		// アイテムID
	public List<int>		levelRewardItemNum;		// アイテム個数
	public int				completeRewardItemId;						// 一周報酬アイテムID
	public int				completeRewardItemNum;						// 一周報酬アイテム個数
	public long				startTime;			// シーズン開始時刻
	public long				endTime;			// シーズン終了時刻
}
