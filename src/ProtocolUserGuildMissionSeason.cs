/*
 * Guild mission progress for one season, as GuildMissionCmd returns it for the current and
 * previous seasons. It holds an overall status, per-level statuses and one entry per mission; each
 * status pairs a reward index with a completion index.
 */
using System.Collections.Generic;


public class ProtocolUserGuildMissionSeason
{
	/// <summary>ギルドミッションシーズンID</summary>
	public int seasonId;
	/// <summary>コンプリートの進捗状況</summary>
	public ProtocolUserGuildMissionStatus statusComplete;
	/// <summary>段階の進捗状況</summary>
	public List<ProtocolUserGuildMissionStatus> statusLevel;
	/// <summary>ミッションの進捗状況</summary>
	public List<ProtocolUserGuildMissionOne> missionList;
}

public class ProtocolUserGuildMissionOne
{
	/// <summary>ミッション連番ID</summary>
	public int iid;
	/// <summary>影響を及ぼした値</summary>
	public int num;
	/// <summary>進捗状況</summary>
	public ProtocolUserGuildMissionStatus st;
}

public class ProtocolUserGuildMissionStatus
{
	/// <summary>報酬を受け取ったindex</summary>
	public int r;
	/// <summary>ミッションを完遂したindex</summary>
	public int c;
}
