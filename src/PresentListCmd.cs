/*
 * Fetches the present list with a parameterless "present_list_request" and stores the parsed reply
 * in DataManager.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PresentListCmd : AbstractCmd {
	
	NoParameterRequest req;

		public PresentListCmd() {
		req = new NoParameterRequest("present_list_request");
	}

	override public RequestData GetRequestData(){
		return req;
	}

	override public void ProcessData(string str) {

	 	Debug.Log ( str );
	
		// パースしてデータセット
		PresentListResponse res = JsonMapper.ToObject<PresentListResponse>(str);
	
		// Null is passed for the received list because this response carries no such field.
		DataManager.SetUserPresentData( res.presentList, null, res.recvPresentHistList );
	}
}

// レスポンス
public class PresentListResponse : ResponseData {

	public List<ProtocolPresentData>    	presentList;
	public List<ProtocolPresentData>         	recvPresentHistList;

}
