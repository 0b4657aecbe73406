/*
 * Reply to a clear request: a status code plus an optional refreshed mission list.
 */
using System.Collections.Generic;



public class MissionClearResponse : ResponseData
{
	
	public List<ProtocolMissionData> missionList;

	public int missionResponse;
}
