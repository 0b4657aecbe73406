/*
 * Reply to a list request, holding the server's mission records.
 */
using System.Collections.Generic;

public class MissionListResponse : ResponseData {
	
	public List<ProtocolMissionData> missionList;

}
