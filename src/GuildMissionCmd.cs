/*
 * Sends guild_mission_request with a cmdType, a target guild, a season and mission IDs. The reply
 * is parsed into the current and previous mission seasons plus rankings. The callback is optional:
 * without one, ProcessData still deserializes the reply but passes it nowhere. Response logging is
 * on.
 */
using System.Collections.Generic;
using LitJson;

public class GuildMissionCmd : AbstractCmd
{
	public delegate void CbResult(Response respons);
	
	private Request request;
	private CbResult cbResult = null;
	
	public GuildMissionCmd(Request req, CbResult cb = null)
	{
		request = req;
		cbResult = cb;
	}
	
	public override RequestData GetRequestData()
	{
		return request;
	}
	
	public override void ProcessData(string str)
	{
		Response res = JsonMapper.ToObject<Response>(str);
		
		if (cbResult != null) {
			cbResult(res);
		}
	}
	
	public override bool IsDispLogByResponse()
	{
		return true;
	}

#region Data class

	public class Request : RequestData
	{
		public int cmdType;
		public int targetGuildPublicId;
		public int targetGuildSeasonId;
		/// <summary>
		/// Starts empty rather than null, so callers can add IDs straight away.
		/// </summary>
		public List<int> targetGuildMissionIdList = new List<int>();
		
		public Request()
		{
			cmd = "guild_mission_request";
		}
	}
	
	public class Response : ResponseData
	{
		public int cmdType;
		public ProtocolUserGuildMissionSeason currentMission;
		public ProtocolUserGuildMissionSeason prevMission;
		public List<ProtocolGuildMissionRanking> missionRanking = new List<ProtocolGuildMissionRanking>();
	}

#endregion

}
