/*
 * Holds the player's mission list and the status of the last mission-clear call, and sends the
 * requests that refresh them. RequestData sends a list command through NetworkManager, and
 * IsRequestDone polls that request by the id kept in mReqId. SetMissionData and
 * SetMissionResponseStatus store reply data. SetMissionClearRequest resets the status to 0 before
 * sending a clear command, so the status reads 0 until something calls SetMissionResponseStatus.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class MissionAllData:BaseData {
	
	public int	missionResponseStatus;
	/// <summary>
	/// Passed unchanged to each MissionListCmd as its updateBrowseTime request flag.
	/// </summary>
	public bool isUpdateBrowserTime;

	public List<MissionOneData> missionList;

	public MissionAllData(bool isUpdateBrowserTime):base() {
		this.isUpdateBrowserTime = isUpdateBrowserTime;
	}

	protected override int RequestData() {
		int id = NetworkManager.Request(new MissionListCmd(isUpdateBrowserTime));
		return id;
	}

	protected override bool IsRequestDone() {
		return NetworkManager.IsDone(this.mReqId);
	}

	public void SetMissionData(List<ProtocolMissionData> list) {
		var tmpList = new List<MissionOneData>();
		foreach(var missionData in list) {
			var tmpMissionData = new MissionOneData();

			// Linear search of the master list for each server entry; a mission id missing from
			// the master data gives null, and that entry is dropped.
			ProtocolMstMissionBaseData ProtocolMstMissionData = CloneMstManager.GetInstance().cloneMstData.mMission.getList().Find(item => item.missionId == missionData.missionId);
			if(ProtocolMstMissionData!=null) {
				tmpMissionData.clearNum = missionData.clearNum;
				// The server end time is turned into ticks here, while the master start and end
				// times are compared in the other direction in IsEnableLimitedMission.
				tmpMissionData.endTime = ProjectUtil.ConvertTimeToTicks(missionData.endTime);
				tmpMissionData.itemId = ProtocolMstMissionData.rewardItemId;
				tmpMissionData.missionId = missionData.missionId;
				tmpMissionData.missionTitle = ProtocolMstMissionData.missionTitle;
				tmpMissionData.needNum = missionData.needNum;
				tmpMissionData.num = ProtocolMstMissionData.rewardItemNum;
				tmpMissionData.sortIndex  = ProtocolMstMissionData.sort;
				tmpMissionData.category = (MissionOneData.Category)ProtocolMstMissionData.category;
				tmpMissionData.isNew = missionData.newFlag;
				tmpList.Add(tmpMissionData);
			}
		}

		// OrderBy is a stable sort, so entries with equal sort values keep the server order;
		// missionList is replaced as a whole, not merged.
		var sortList = tmpList.OrderBy(item => item.sortIndex);
		missionList = sortList.ToList();
	}

	public void SetMissionResponseStatus(int status) {
		missionResponseStatus = status;
	}

	public int SetMissionClearRequest(int missionId) {
		missionResponseStatus = 0;
		MissionClearCmd cmd = new MissionClearCmd(missionId);
		return NetworkManager.Request(cmd);
	}

	public bool IsEnableLimitedMission(DateTime now) {
		// Converts the DateTime ticks into the unit that the master startTime and endTime use, so
		// the comparison below works on like values.
		long nowTime = ProjectUtil.ConvertTicksToTime(now.Ticks);
		
		var list = CloneMstManager.GetInstance().cloneMstData.mMission.getList();
		for(int i = 0;i < list.Count;i++) {
			if(list[i].category != (int)MissionOneData.Category.LIMITED) {
				continue;
			}

			// Both bounds are inclusive: a mission whose startTime or endTime equals nowTime still
			// counts as open.
			if(list[i].startTime > nowTime || nowTime > list[i].endTime) {
				continue;
			}

			// Returns at the first open LIMITED mission; an empty master list, or one with no open
			// LIMITED entry, gives false.
			return true;
		}
		return false;
	}

}
