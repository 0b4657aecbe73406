/*
 * Receives one present, or all presents, through "present_end_request" and applies the server's
 * reply. Either constructor fills a PresentEndRequest and stores three optional callbacks.
 * ProcessData parses the JSON reply into PresentEndResponse and replaces the present lists in
 * DataManager. It then passes changed characters, items and facilities to whichever callbacks were
 * given, and updates PvP cards. A null callback or a null change list is skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// プレゼント受取
/// </summary>
public class PresentEndCmd : AbstractCmd {

	PresentEndRequest req;

	CbSetUserItemList cbUserItemList;
	CbSetUserCharadata cbCharaList;
	CbSetUserCityFacilityList cbCityFacilityList;

	/// <summary>
	/// Cmd Cons.
	/// </summary>
	/// <param name='allRecv'>
	/// Receive all.
	/// </param>
	/// <param name='cbUserItemList'> null 許容 </param>
	/// <param name='cbCharaList'> null 許容 </param>
	/// <param name='cbCityFacilityList'> null 許容 </param>
	public PresentEndCmd(bool allRecv, 
	                     CbSetUserItemList cbUserItemList,
	                     CbSetUserCharadata cbCharaList,
                         CbSetUserCityFacilityList cbCityFacilityList ) {
		req = new PresentEndRequest();
		req.allRecv = allRecv;
		// An all-receive request names no single present, so insertTime is a fixed 1, and itemId
		// and num keep their default 0.
		req.insertTime = (long)1;

		this.cbCharaList  	   = cbCharaList;
		this.cbUserItemList    = cbUserItemList;
		this.cbCityFacilityList = cbCityFacilityList;
	}

	public PresentEndCmd( UserPresentOneData data,
	                     CbSetUserItemList cbUserItemList,
	                     CbSetUserCharadata cbCharaList ,
	                     CbSetUserCityFacilityList cbCityFacilityList ) {

		req = new PresentEndRequest();
		// The single present is identified by its insertTime converted from ticks, together with
		// itemId and num.
		req.insertTime = ProjectUtil.ConvertTicksToTime( data.insertTime );
		req.itemId = data.itemId;
		req.num = data.num;
		req.allRecv = false;

		this.cbCharaList  	   = cbCharaList;
		this.cbUserItemList    = cbUserItemList;
		this.cbCityFacilityList = cbCityFacilityList;
	}

	/// <summary>
	/// Gets the request data.
	/// </summary>
	/// <returns>
	/// The request data.
	/// </returns>
	override public RequestData GetRequestData(){
		return req;
	}
				
	/// <summary>
	/// Process the data.
	/// </summary>
	/// <param name='str'>
	/// String.
	/// </param>
	override public void ProcessData(string str){

		Debug.Log ( str );

		// パースしてデータセット
		PresentEndResponse res = JsonMapper.ToObject<PresentEndResponse>(str);

		// プレゼント一覧設定 
		DataManager.SetUserPresentData(res.presentList, res.recvPresentList, res.recvPresentHistList);

		// キャラ更新処理
		if( cbCharaList != null && res.changeUserCharaList != null) {
			// Characters go to the callback one at a time after conversion to UserCharaData,
			// whereas items and facilities are passed as whole lists.
			foreach( ProtocolUserCharaData data in res.changeUserCharaList ) {
				UserCharaData cData =  ProtocolUserCharaData.createUserCharaData( data );

				cbCharaList( cData );
			}
		}

		// アイテム更新処理
		if( cbUserItemList != null && res.changeUserItemDataList != null) {
			cbUserItemList( res.changeUserItemDataList );
		}

		// 施設更新処理
		if( cbCityFacilityList != null && res.changeCityFacilityList != null) {
			cbCityFacilityList( res.changeCityFacilityList );
		}

		// Pvpカード
		if( res.changePvpCardData != null ) {
			// This runs whatever callbacks were given; only a null changePvpCardData skips it.
			DataManager.GetPvpMediumManager().UpdateByServerData(res.changePvpCardData);
		}
	}	
}

/// <summary>
/// リクエスト
/// </summary>
public class PresentEndRequest : RequestData {

	public long 	insertTime;

	public int 	    itemId;
	public int 	    num;

	public bool     allRecv;

	//　リクエストデータにCMDを設定
	public PresentEndRequest() {
		cmd = "present_end_request";
	}

}

/// <summary>
/// レスポンス
/// </summary>
public class PresentEndResponse {

	/// <summary>
	/// These three lists go to DataManager.SetUserPresentData in this order.
	/// </summary>
	public List<ProtocolPresentData>        presentList;
	public List<ProtocolPresentData>        recvPresentList;
	public List<ProtocolPresentData>        recvPresentHistList;
	public List<ProtocolItemData>   	    changeUserItemDataList;
	public List<ProtocolUserCharaData> 		changeUserCharaList;
	public List<UserCityFacility>			changeCityFacilityList;							
	public List<ProtocolUserPvpCardData> 	changePvpCardData;
}
