/*
 * Keeps the player's city in memory. UserCityData holds the user's own facilities and skins,
 * FriendCityData holds the same for a visited friend, and UserCityFacility models one facility
 * along with its production and timer math. Both data classes load through RequestData and a
 * setter that replaces the lists. UserCityData then sends every city action through the same
 * UserCityActionCmd pattern, whose reply merges facilities by dataId and updates the item table.
 * Copies of areas and facilities go through UpdateParameter, which ignores a source with another
 * id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a friend's city for viewing; friendId has to be set before a load starts, because
/// RequestData reads it to build the command.
/// </summary>
public class FriendCityData : BaseData {

	public FriendCityData(){

	}
	
	public string friendId { get; set; }
	public List<UserCityFacility> friendCityFacilityList { get; set; }

	public List<UserCitySkin> friendCitySkinList { get; set; }
	
	public void SetUserCityFacilityList(ProtocolUserCityData protocolUserCityData)
	{
		// Stores the reply's list objects themselves, replacing whatever was held before.
		friendCityFacilityList = protocolUserCityData.userCityFacilityList;
		friendCitySkinList = protocolUserCityData.userCitySkinList;
	}

	protected override int RequestData()
	{
		// Returns the value of NetworkManager.Request; IsRequestDone then checks completion
		// through the inherited mReqId.
		return NetworkManager.Request(new FriendCityInfoCmd(friendId, new CbUserCityFacilityList(SetUserCityFacilityList)));
	}

	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone(mReqId);
	}

	public void Clear()
	{
		this.friendId = null;
		this.friendCityFacilityList = null;
		this.mInit = false;
		this.mReq = false;
	}
}

/// <summary>
/// Area state with the same copy and update rules as UserCityFacility, keyed by areaId.
/// </summary>
public class UserCityArea
{
	public UserCityArea (){
	}

	public UserCityArea(UserCityArea tmp)
	{
		// areaId is copied first so that UpdateParameter's id check passes and the remaining
		// values are copied.
		areaId = tmp.areaId;
		UpdateParameter(tmp);
	}

	public int areaId { get; set; } // 固有ID.

	public int level { get; set; }
	public int status { get; set; }
	public long workTime { get; set; }
	public void UpdateParameter (UserCityArea tmp)
	{
		if (this.areaId != tmp.areaId)
		{
			return;
		}
		this.level = tmp.level;
		this.status = tmp.status;
		this.workTime = tmp.workTime;
	}
}

/// <summary>
/// Own city store; it keeps the item table passed to its constructor so every action reply can also
/// update the user's items.
/// </summary>
public class UserCityData : BaseData {
	/// <summary>
	/// Last action reply, stored even when it reports an error, so callers can read errorState
	/// after a request finishes.
	/// </summary>
	private ProtocolCityActionResultData mLastResuestActionResult;
	private readonly ItemTable refItemTable;

	public UserCityData (ItemTable itemTable)
	{
		this.refItemTable = itemTable;
	}
	
	public List<UserCityFacility> userCityFacilityList { get; set; }
	public List<UserCitySkin> userCitySkinList { get; set; }
	
	public ProtocolCityActionResultData lastResuestActionResult {
		get { return this.mLastResuestActionResult; }
	}

	public void SetUserCityFacilityList(ProtocolUserCityData protocolUserCityData)
	{
		userCityFacilityList = protocolUserCityData.userCityFacilityList;
		userCitySkinList = protocolUserCityData.userCitySkinList;
	}

	public void UpdateUserCityByResult(ProtocolCityActionResultData result){
		mLastResuestActionResult = result;
		// Only errorState 0 merges the reply's facilities; any other value is logged, and the list
		// is left as it was.
		if (result.errorState == 0) {
			UpdateUserCityFacility(result.userCityData.userCityFacilityList);
		} else {
			Debug.LogError(result.errorState);
		}
	}

	public void UpdateUserCityFacility(List<UserCityFacility> userCityFacilityList)
	{
		// Merges by dataId: unknown ids are appended as the incoming objects, known ones are
		// updated in place, and facilities absent from the input stay. this.userCityFacilityList
		// must be loaded first, because it is null after Clear and Find would throw. Example:
		// local ids 1 and 2 plus input ids 2 and 3 give 1, an updated 2, and 3.
		for (int k = 0; k < userCityFacilityList.Count; k++) {
			UserCityFacility facility = userCityFacilityList[k];
			UserCityFacility orgFacility = this.userCityFacilityList.Find(item => item.dataId == facility.dataId);
			if (orgFacility == null) {
				// 新規追加.
				this.userCityFacilityList.Add(facility);
			} else {
				// 既存の値を更新する.
				orgFacility.UpdateParameter(facility);
			}
		}
	}

	protected override int RequestData()
	{
		return NetworkManager.Request(new UserCityInfoCmd(new CbUserCityFacilityList(SetUserCityFacilityList)));
	}

	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone(mReqId);
	}


	// -------------------------------------
	// 建設、解体、移動命令はここ.
	public int RequestActionUpdateArea(int areaid, int status, int level, long workTime){
		// Every RequestAction method builds this same command with UpdateUserCityByResult and the
		// item table's SetUserItemList as callbacks, differing only in the first number (here 11)
		// and the extra values. The returned value goes to isRequestActionDone.
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(11, 0, 0, areaid, status, level, workTime);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionBuildRequest(int facilityId, int areaId, int posX, int posY){
		// Uses 1 with a dataid of 0, passing facility type, area and position.
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(1, 0, facilityId, areaId, posX, posY);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionBuildForce(int dataid){
		// Sends 2 with only the dataid; 3, 5, 6, 7, 9, 12 and 13 below use the same dataid-only
		// form.
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(2, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionBuildComplete(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(3, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionUpgradeRequest(int dataid, bool stone){
		// stone selects 14 instead of 4; the rest of the request is identical.
		int type = stone ? 14 : 4;
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(type, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionUpgradeForce(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(5, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionUpgradeComplete(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(6, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionKeep(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(7, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	public int RequestActionSetMove(int dataid, int facilityId, int areaId, int posX, int posY){
		// The only call that sends an existing dataid together with facility, area and position.
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(8, dataid, facilityId, areaId, posX, posY);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}
	
	public int RequestActionHarvest(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(9, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}
	
	public int RequestActionWorkRequest(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(12, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}
	
	public int RequestActionWorkComplete(int dataid){
		UserCityActionCmd.Request actionRequest = new UserCityActionCmd.Request(13, dataid);
		UserCityActionCmd cmd = new UserCityActionCmd(
			actionRequest, 
			new CbUserCityActionResult(UpdateUserCityByResult),
			new CbSetUserItemList(refItemTable.SetUserItemList)
			);
		return NetworkManager.Request(cmd);
	}

	/// <summary>
	/// Passes an id returned by a RequestAction method to NetworkManager.IsDone.
	/// </summary>
	public bool isRequestActionDone(int reqId){
		return NetworkManager.IsDone(reqId);
	}

	public void Clear()
	{
		// Resets only the facility list and the inherited flags; userCitySkinList and
		// lastResuestActionResult keep their values.
		this.userCityFacilityList = null;
		this.mInit = false;
		this.mReq = false;
	}
}

public class UserCityFacility
{
	public UserCityFacility (){
	}

	public UserCityFacility(UserCityFacility tmp)
	{
		// dataId is set before UpdateParameter so that its id check passes and every other field
		// is copied.
		dataId = tmp.dataId;
		UpdateParameter(tmp);
	}

	public int dataId { get; set; } // 固有ID.

	public int facilityId { get; set; }
	public int level { get; set; }
	public int status { get; set; }
	public int areaId { get; set; }
	public int posX { get; set; }
	public int posY { get; set; }
	public int temporaryEffectValue{ get; set; }
	public long actionStartTime{ get; set; }
	public long actionFinishTime{get; set;}
	// 取得経路.
	public UserCityFacility.OriginType originType { get; set; }

	// 施設.
	public enum OriginType
	{
		INVALID = 0,
		USER_CREATE = 1,
		GIFT_PRESENT = 2,
	}

	// 自分のレベル設定を取得する.
	public CityFacilityLevel GetCityFacilityLevel()
	{
		// Finds the master pack by facilityId, then the level row equal to this.level; returns
		// null if either lookup fails, since List.Find yields null on no match.
		ProtocolMstCityFacilityPackData facilityData = CloneMstManager.GetInstance().GetMstCityData().cityFacilityPackList.Find(item => item.csvCityFacilityData.facilityId == this.facilityId);
		if(facilityData != null){
			return facilityData.csvCityFacilityLevelList.Find(item => item.level == this.level);
		}
		return null;
	}

	// 製作物をどれだけ作ったか
	public int GetProductNum(DateTime now, CityFacilityLevel cfl, int storagenum = 0)
	{
		// The result of GetCityFacilityLevel can be passed straight in; a null row gives 0
		// products.
		if (cfl == null)
		{
			return 0;
		}

		double start = ProjectUtil.ConvertTimeToTicks(this.actionStartTime);
		double diff = (now.Ticks - start);
		// Elapsed ticks divided by 10,000,000 give seconds, and two divisions by 60 give hours.
		double timediff = (diff / 10000000.0f) / 60.0f /*秒→分*/ / 60.0f ; /*分→時*/
		// effectValue[0] is output per hour, and effectValue[1] plus storagenum is the cap.
		// Example: 2.5 hours at 40 per hour gives 100, plus temporaryEffectValue 5 gives 105, and
		// a cap of 100 with storagenum 0 returns 100.
		long num = (long)(timediff * (double)cfl.effectValue[0]);
		num += temporaryEffectValue;
		num = Math.Min(num, cfl.effectValue[1] + storagenum);
		return (int)num;
	}

	public long GetProductTimeByOnce(DateTime now, CityFacilityLevel cfl)
	{
		if (cfl == null)
		{
			return 0;
		}

		// The product 1000 × 60 × 60 × 10 × 1000 is one hour in ticks (36,000,000,000); dividing
		// it by the hourly rate gives ticks per unit. Example: a rate of 40 gives 900,000,000
		// ticks, or 90 seconds.
		double neednum = (double)(1.0f * 1000 /*milli*/ * 60 /*秒*/ * 60 /*分 = 1時間*/ * 10 /*tick*/ * 1000 /*nanosec*/) / cfl.effectValue[0];
		long nexttick = (long)(ProjectUtil.ConvertTimeToTicks(this.actionStartTime) + neednum);
		// Whole seconds from now until that first unit after actionStartTime; the value is
		// negative once the moment has passed, and the division truncates toward zero.
		return (nexttick - now.Ticks) / TimeSpan.TicksPerSecond;
	}

	public long IsActionComplete(DateTime now)
	{
		// Only BUILD, UPGRADE and WORKING have a timer, and for them this returns whole seconds
		// left until actionFinishTime; 0 or below means under a second remains or the time has
		// passed. Any other status returns 0.
		switch(status){
			case (int)SceneCity.FACILITY_STATUS.BUILD:
			case (int)SceneCity.FACILITY_STATUS.UPGRADE:
			case (int)SceneCity.FACILITY_STATUS.WORKING:
			{
				long nowTicks = now.Ticks;
				long finishTicks = ProjectUtil.ConvertTimeToTicks(this.actionFinishTime);
				return (finishTicks - nowTicks)/TimeSpan.TicksPerSecond;
			}
			default:
				break;
		}
		return 0;
	}

	// 各パラメータを更新する.
	public void UpdateParameter (UserCityFacility tmp)
	{
		// A source with another dataId is ignored, leaving every field unchanged.
		if (this.dataId != tmp.dataId)
		{
			return;
		}
		this.facilityId = tmp.facilityId;
		this.level = tmp.level;
		this.status = tmp.status;
		this.areaId = tmp.areaId;
		this.posX = tmp.posX;
		this.posY = tmp.posY;
		this.temporaryEffectValue = tmp.temporaryEffectValue;
		this.actionStartTime = tmp.actionStartTime;
		this.actionFinishTime = tmp.actionFinishTime;
		this.originType = tmp.originType;
	}
}

public class UserCitySkin{
	public int facilityId;
	public int skinType;

	public UserCitySkin(){}
	public UserCitySkin(int facilityId, int skinType)
	{
		this.facilityId = facilityId;
		this.skinType = skinType;
	}

}
