/*
 * Fetches another user's city data. The constructor stores the friend ID in a private request, and
 * ProcessData maps the JSON reply and passes its userCityData to the facility callback.
 */
using UnityEngine;

//都市データを取得するリクエスト(フレンド用)
public class FriendCityInfoCmd : AbstractCmd {
	//---
	//インナークラス
	//リクエストデータ
	private class Request : RequestData {
		public Request(){
			cmd = "friend_city_info_request";
		}

		//フレンドのID
		public string friendId { get; set; }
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

	public FriendCityInfoCmd(string friendId, CbUserCityFacilityList cbFacility){
		this.cbFacility = cbFacility;

		//リクエストデータを積む
		req = new Request ();
		req.friendId = friendId;
	}

	public override RequestData GetRequestData() {
		return req;
	}

	public override void ProcessData(string str) {
		//変更後の都市のデータを取得してコールバックに投げる
		Response res = LitJson.JsonMapper.ToObject<Response>( str );
		// The callback receives userCityData exactly as mapped, so it gets null when the reply has
		// no such key.
		cbFacility( res.userCityData );
	}
}
