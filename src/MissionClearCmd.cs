/*
 * Sends a clear request for one mission id. On reply it parses the JSON, stores missionResponse as
 * the status, and refreshes the mission list only when the reply carries one.
 */
using UnityEngine;

public class MissionClearCmd : AbstractCmd {
	
	private MissionClearRequest req;
	
	public MissionClearCmd(int missionId) : base () {
		req = new MissionClearRequest();
		req.missionId = missionId;
	}
	
	public override RequestData GetRequestData(){
		return req;
	}
	
	public override void ProcessData(string str){
		Debug.Log(str);
		MissionClearResponse res = LitJson.JsonMapper.ToObject<MissionClearResponse>(str);

		DataManager.SetMissionResponseStatus(res.missionResponse);
		if(res.missionList != null) {
			DataManager.SetMissionAllData(res.missionList);
		}

		return;
	}
}
