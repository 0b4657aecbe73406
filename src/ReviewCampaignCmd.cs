/*
 * Sends the user's answer to a review campaign, then writes the reviewCampaignStatus from the
 * reply into the user data that DataManager holds.
 */
using LitJson;
using UnityEngine.SceneManagement;

public class ReviewCampaignCmd : AbstractCmd
{
  
	public delegate void CbResult(Response respons);
	
	public class Request : RequestData
	{
	    public int answer;

	    public Request()
	    {
	        cmd = "review_campaign_request";
	    }
	}

	public class Response : ResponseData
	{
		public int reviewCampaignStatus;
		
	}
	
	private Request request;
	private CbResult cbResult;

	public ReviewCampaignCmd(Request req, CbResult cb = null) {
		request = req;
		cbResult = cb;
	}

	public override RequestData GetRequestData()
	{
		return request;
	}

	public override void ProcessData(string str){

		Response res = LitJson.JsonMapper.ToObject<Response>(str);

		// The status is stored only when DataManager already holds user data; otherwise the mapped
		// reply is dropped.
		if (DataManager.GetUserData() != null){
			DataManager.GetUserData().reviewCampaignStatus = res.reviewCampaignStatus;
		}
	}

	public override bool IsDispLogByResponse() {
		return true;
	}

}
