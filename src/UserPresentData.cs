/*
 * Keeps a user's present list, received presents and receive history as UserPresentOneData built
 * from ProtocolPresentData, and sends the network commands that fetch and claim presents.
 * RequestData sends a PresentListCmd, and IsRequestDone polls NetworkManager with the mReqId
 * inherited from BaseData. The SetPresentData overloads fill the lists from the response. The
 * getters return read-only wrappers, and because SetPresentData assigns new lists, an earlier
 * wrapper keeps showing the old contents. RecvAll and RecvOne each send a PresentEndCmd with the
 * callbacks for items, characters and city facilities, and return the request id.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserPresentData : BaseData 
{
	/// プレゼント一覧 +++++
	private List<UserPresentOneData>	presentList;
	
	/// 受け取り履歴 +++++
	private List<UserPresentOneData>	recvPresentList;
	private List<UserPresentOneData>	recvPresentHistList;
	
	
	public UserPresentData(){}
	
	/// プレゼント一覧取得用
	public void SetPresentData(List<ProtocolPresentData> protocolDataList, List<ProtocolPresentData> protocolRecvPresentDataList, List<ProtocolPresentData> protocolRecvHistPresentDataList)
	{
		/// プレゼント
		List<UserPresentOneData> presentOneDataList = new List<UserPresentOneData>();
		// protocolDataList and protocolRecvHistPresentDataList must be non-null; only the received
		// list may be null.
		foreach(ProtocolPresentData data in protocolDataList)
		{
			UserPresentOneData newData = new UserPresentOneData(data);
			presentOneDataList.Add(newData);
		}
		presentList = presentOneDataList;
		
		/// 履歴
		List<UserPresentOneData> recvPresentHistOneDataList = new List<UserPresentOneData>();
		foreach(ProtocolPresentData data in protocolRecvHistPresentDataList)
		{
			UserPresentOneData newData = new UserPresentOneData(data);
			recvPresentHistOneDataList.Add(newData);
		}
		recvPresentHistList = recvPresentHistOneDataList;
		
		/// 受け取ったプレゼント
		if(protocolRecvPresentDataList == null){
			// A null received list clears recvPresentList, so getRecvPresentList then returns null
			// rather than an empty list.
			recvPresentList = null;
		}
		else{
			List<UserPresentOneData> recvPresentOneDataList = new List<UserPresentOneData>();
			foreach(ProtocolPresentData data in protocolRecvPresentDataList)
			{
				UserPresentOneData newData = new UserPresentOneData(data);
				recvPresentOneDataList.Add(newData);
			}
			recvPresentList = recvPresentOneDataList;
		}
	}
	
	/// プレゼント一覧取得用
	public void SetPresentData(List<ProtocolPresentData> protocolDataList)
	{
		/// プレゼント
		List<UserPresentOneData> presentOneDataList = new List<UserPresentOneData>();
		foreach(ProtocolPresentData data in protocolDataList)
		{
			UserPresentOneData newData = new UserPresentOneData(data);
			presentOneDataList.Add(newData);
		}
		// This overload replaces only the present list and leaves the received and history lists
		// as they were.
		presentList = presentOneDataList;
	}
	
	
	/// プレゼント一覧取得
	public IList<UserPresentOneData> getUserPresentList()
	{
		// Null until SetPresentData has run.
		if(presentList == null){ return null; }
        return presentList.AsReadOnly();
	}
	
	/// 受取プレゼント一覧取得
	public IList<UserPresentOneData> getRecvPresentList()
	{
		if(recvPresentList == null){ return null; }
        return recvPresentList.AsReadOnly();
	}

	/// 受取プレゼント履歴一覧取得
	public IList<UserPresentOneData> getRecvPresentHistList()
	{
		if(recvPresentHistList == null){ return null; }
        return recvPresentHistList.AsReadOnly();
	}
	
	
	/// request
	// -------------------------------------------------- //
	protected override int RequestData()
	{
		return NetworkManager.Request( new PresentListCmd() );
	}
	
	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone( mReqId );
	}
	
	/// 一括受け取り
	public int RecvAll(CbSetUserItemList cbUserItemList, CbSetUserCharadata cbCharaList, CbSetUserCityFacilityList cbCityFacilityList)
	{
		PresentEndCmd cmd = new PresentEndCmd(true, cbUserItemList, cbCharaList, cbCityFacilityList);
		return NetworkManager.Request( cmd );
	}
	
	/// 一つ受け取り
	public int RecvOne(UserPresentOneData data, CbSetUserItemList cbUserItemList, CbSetUserCharadata cbCharaList, CbSetUserCityFacilityList cbCityFacilityList)
	{
		PresentEndCmd cmd = new PresentEndCmd(data, cbUserItemList, cbCharaList, cbCityFacilityList);
		return NetworkManager.Request( cmd );
	}
}
