/*
 * Builds the battle start data for a multiplayer quest from the server reply. Callers fill the
 * public fields of the request returned by GetRequestData. ProcessData then parses the reply and
 * stores its hash id in the static QuestEndCmd.QuestEndHashId, where a QuestEndCmd constructed
 * afterwards picks it up. It copies waves and rewards into a QuestStartData and hands status and
 * quest data to the two callbacks. The parsed reply stays readable through getResponseData and
 * getFirstClearItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
public class MultiQuestStartCmd : AbstractCmd
{
    MultiQuestStartResponse res = null;
    private FriendUserData frinedData = null;
	private CbQuestStart cbQuest;
	private CbUserStatus cbUser;
    /// <summary>
    /// Created up front so the same instance is both sent and read back in ProcessData; questId
    /// stays 0 unless the caller sets it before sending.
    /// </summary>
    private MultiQuestStartRequest req = new MultiQuestStartRequest();

	public MultiQuestStartCmd(CbQuestStart cbQuest, CbUserStatus cbUser):base()
    {
		this.cbQuest = cbQuest;
		this.cbUser = cbUser;
    }
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(String str)
    {
        res = JsonMapper.ToObject<MultiQuestStartResponse>(str);
        if (res == null)
            return;

        // BugId.14346対応
        QuestEndCmd.QuestEndHashId = res.hashId;

        QuestStartData questData = new QuestStartData();
        questData.questId = req.questId;

        questData.waveItemList = res.waveItemList;
        questData.waveObjName = res.waveObjName;

		if(res.userData != null)
			cbUser(res.userData.status);

		questData.questName = res.questName;
		questData.rewardGold = res.rewardGold;
		questData.rewardHeroExp = res.rewardHeroExp;
		questData.rewardUserExp = res.rewardUserExp;
        questData.firstClearItem = res.firstClearItem;

		// The callback receives questData here, and the assignments below still write to that same
		// instance, so moving this call changes which fields are filled while it runs.
		if (cbQuest != null)
			cbQuest(questData);

		// A missing friend array yields an empty list, never null; each entry keeps its own
		// isFriend flag.
		List<FriendUserData> flist = new List<FriendUserData>();
		if (res.friendUserData != null)
		{
			foreach(var data in res.friendUserData)
			{
				FriendUserData fdata = new FriendUserData(data, data.isFriend);
				flist.Add(fdata);
			}
		}
		questData.friendData = flist;

        if (res.multiLeaderItem != null)
        {
        	questData.multiLeaderItem = res.multiLeaderItem;
        }

		AllQuestData allQuestData = DataManager.GetAllQuestData();
		// An unknown quest id is logged and replaced by a blank QuestBaseData, so
		// questData.questData is not left null.
		if( allQuestData.questList.ContainsKey(questData.questId) ) {
			questData.questData = allQuestData.questList[questData.questId].baseData;
		}
		else {
			Debug.LogError("error not questdata : " + questData.questId);
			questData.questData = new QuestBaseData();
		}

		var appConfig = DataManager.GetAppConfig();
        questData.continueHeroStonePrice = appConfig.continueHeroStonePrice;
        questData.continueItemId = appConfig.continueItemId;
    }
	public MultiQuestStartResponse getResponseData() {
		return res;
	}
    public bool getFirstClearItem()
    {
        // Returns false both before a reply arrives and when parsing produced null.
        if (res == null) return false;
        return res.firstClearItem;
    }
}

// ==============================================================================

public class MultiQuestStartRequest : RequestData
{
    public int questId = 0;
    public int deckJob = 0;
    public int deckId = 0;
    public List<string> multiFriendIdList;
    public bool multiMaster = false;
    public ulong randomSeed = 0;

    public MultiQuestStartRequest()
    {
        cmd = "multi_quest_start_request";
    }
}

// ==============================================================================

public class MultiQuestStartResponse : ResponseData
{
    public List<ProtocolFriendUserData> friendUserData;
    public List<ProtocolQuestWaveItem> waveItemList;
    public ProtocolUserData userData;
    public bool firstClearItem;
    public int rewardGold;
    public int rewardUserExp;
    public int rewardHeroExp;
    public string questName;
    public ProtocolItemData multiLeaderItem;
    public string waveObjName;
    public long hashId;

    public MultiQuestStartResponse() : base() { }
}
