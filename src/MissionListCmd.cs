/*
 * Requests the mission list, with the browse-time flag in the request body, and hands the parsed
 * reply's list to DataManager.
 */
using UnityEngine;

public class MissionListCmd : AbstractCmd	{
	
	private MissionListCmd.Request req;
	
	public MissionListCmd( bool isUpdateBrowserTime) : base() {
		this.req = new MissionListCmd.Request();
		this.req.updateBrowseTime = isUpdateBrowserTime;
	}
	
	public override RequestData GetRequestData(){
		return this.req;
	}
	
	public override void ProcessData(string str){
		
		Debug.Log(str);
		
		MissionListResponse res = LitJson.JsonMapper.ToObject<MissionListResponse>(str);
		
		DataManager.SetMissionAllData(res.missionList);
	}


	/// <summary>
	/// Nested request body, sent under the command mission_list_request.
	/// </summary>
	public class Request : RequestData	{
		public bool updateBrowseTime;

		public Request() : base() {
			cmd = "mission_list_request";
		}
	}
}
