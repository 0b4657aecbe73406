/*
 * Ranking payload for one guild mission, as GuildMissionCmd returns it: season and mission IDs
 * with a per-user list of ID and value entries.
 */
using System.Collections.Generic;

public class ProtocolGuildMissionRanking
{	
	/// <summary>ギルドミッションシーズンID</summary>
	public int seasonId;
	/// <summary>ミッション連番ID</summary>
	public int missionIndexId;
	/// <summary>ユーザーごとのランキングデータ</summary>
	public List<ProtocolGuildMissionRankingUser> userRanking = new List<ProtocolGuildMissionRankingUser>();
}

public class ProtocolGuildMissionRankingUser
{	
	/// <summary>ユーザーID</summary>
	public string fid;
	/// <summary>値</summary>
	public int s;
}
