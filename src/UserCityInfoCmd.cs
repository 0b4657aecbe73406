/*
 * Fetches the current user's own city data with a request that carries only its cmd string, and
 * passes the reply's userCityData to the facility callback. It follows the same flow as
 * FriendCityInfoCmd but sends no friend ID.
 */
using UnityEngine;

//都市データを取得するリクエスト
public class UserCityInfoCmd : AbstractCmd {
	//---
	//インナークラス
	//リクエストデータ
	private class Request : RequestData {
		public Request(){
			cmd = "user_city_info_request";
		}
	}

	//帰ってくるレスポンスデータ
	public class Response: ResponseData{
		public Response(){}

		//行動に、変更時に返されるレスポンスのデータ「処理→都市：ProtocolUserCityData」
		public ProtocolUserCityData userCityData {get;set;}
	}
	//---
	//インナークラス

	//変更された都市のデータ処理用のコールバック
	CbUserCityFacilityList cbFacility;
	Request req;	//Request

	public UserCityInfoCmd(CbUserCityFacilityList cbFacility){
		this.cbFacility = cbFacility;

		req = new Request ();
	}

	public override RequestData GetRequestData() {
		return req;
	}

	public override void ProcessData(string str) {
		//変更後の都市のデータを取得してコールバックに投げる
		Response res = LitJson.JsonMapper.ToObject<Response>( str );
		cbFacility( res.userCityData );
	}
}
