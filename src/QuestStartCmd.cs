// クエスト開始
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// Sends a quest start request and turns the reply into QuestStartData through the static
/// disideStartCmdResponse, which can also be called with a restart reply.
/// </summary>
public class QuestStartCmd : AbstractCmd
{
    private QuestStartResponse res = null;
    private FriendUserData frinedData = null;
    private CbQuestStart cbQuest;
    private CbUserStatus cbUser;
    private CbSetUserItemList cbItem;

    /// <summary>
    /// Field-initialized so SetFrinedData and callers can fill it before GetRequestData returns it;
    /// ProcessData reads questId from it.
    /// </summary>
    private QuestStartRequest req = new QuestStartRequest();

    public QuestStartCmd(CbQuestStart cbQuest, CbUserStatus cbUser, CbSetUserItemList cbItem) : base()
    {
        this.cbQuest = cbQuest;
        this.cbUser = cbUser;
        this.cbItem = cbItem;
    }
    /// <summary>
    /// A null argument only clears the stored friend and leaves the request fields as they were. A
    /// character with dummyCharaId 0 is sent as a real friend by id and character id; otherwise the
    /// friend fields are cleared and the dummy id goes into npcCharaId.
    /// </summary>
    public void SetFrinedData(FriendUserData inFrinedData)
    {
        frinedData = inFrinedData;
        if (inFrinedData != null)
        {
            if (inFrinedData.charaData.dummyCharaId == 0)
            {
                req.friendId = inFrinedData.friendId;
				if( inFrinedData.charaData != null ) {
					req.friendCharaId = inFrinedData.charaData.charaId;
				}
			}
			else {
                req.friendId = string.Empty;
                req.friendCharaId = 0;
                req.npcCharaId = inFrinedData.charaData.dummyCharaId;
            }
        }
    }
    public override RequestData GetRequestData()
    {
        return req;
    }
    public override void ProcessData(String str)
    {
        res = JsonMapper.ToObject<QuestStartResponse>(str);
        // A null parse ends processing without touching the shared hash id or calling any
        // callback.
        if (res == null)
            return;

        // The command's own request is passed so the PvP block can read enemyFriendId.
        disideStartCmdResponse(req.questId, res, cbQuest, cbUser, cbItem, null, req);
    }
	public QuestStartResponse getResponseData()
	{
		return res;
	}
    public bool getFirstClearItem()
    {
        if (res == null) return false;
        return res.firstClearItem;
    }

    /// <summary>
    /// Assembles QuestStartData from a start reply in a fixed order: hash id, friend, party,
    /// mediums, rewards, quest master overrides, event, raid, PvP, challenge and restart flags,
    /// then the callbacks. restartRes marks a restarted battle, and startReq is required for the
    /// PvP block, which is skipped when it is null.
    /// </summary>
    public static void disideStartCmdResponse(int questId, QuestStartResponse res, 
                                              CbQuestStart cbQuest, CbUserStatus cbUser, CbSetUserItemList cbItem,
                                              QuestRestartCmd.Response restartRes = null, QuestStartRequest startReq = null)
    {
        // BugId.14346対応
        QuestEndCmd.QuestEndHashId = res.hashId;

        FriendUserData friendData = null;

        if (res.friendUserData != null)
        {
            friendData = new FriendUserData(res.friendUserData);
        }

        QuestStartData questData = new QuestStartData();
        questData.questId = questId;

        questData.waveItemList = res.waveItemList;
        questData.waveObjName = res.waveObjName;

        questData.leader = res.leader;
        questData.friend = res.friend;
        questData.tacticalFormIndex = res.tacticalFormIndex; 

        questData.charaDataList = new List<UserCharaData>();

        if (res.charDataList != null)
        {
            for (int i = 0; i < res.charDataList.Count; i++)
            {
                ProtocolUserCharaData pdata = res.charDataList[i];

                UserCharaData charaData = null;
                // The slot at index friend takes the friend's own character data instead of
                // converting the protocol entry; friend is 5 in the response object unless the
                // parsed reply overwrites it.
                if (i == questData.friend && friendData != null)
                {
                    charaData = friendData.charaData;
                }
                else
                {
                    charaData = ProtocolUserCharaData.createUserCharaData(pdata);
                }

                questData.charaDataList.Add(charaData);
            }
        }
        questData.mediumDataList = new List<UserMediumData>();
        if (res.mediumDataList != null)
        {
            for (int i = 0; i < res.mediumDataList.Count; i++)
            {
                ProtocolUserMediumData pdata = res.mediumDataList[i];
                // Each protocol medium is converted with cnv; a missing list leaves an empty one.
                UserMediumData mediumData = pdata.cnv();
                questData.mediumDataList.Add(mediumData);
            }
        }

        questData.questName = res.questName;
        questData.rewardGold = res.rewardGold;
        questData.rewardHeroExp = res.rewardHeroExp;
        questData.rewardUserExp = res.rewardUserExp;
        questData.rewardTacticalFormExp = res.rewardTacticalFormExp;
        questData.firstClearItem = res.firstClearItem;
        questData.guildTowerHierarchy = res.guildTowerHierarchy;

        // The three ratios are read only when at least three values arrive; extra values are
        // ignored and a shorter array leaves the ratios at their defaults.
        if( res.towerBattleParam != null && res.towerBattleParam.Length >= 3 )
        {
            questData.guildTowerRatioByHp = res.towerBattleParam[0];
            questData.guildTowerRatioByAtk = res.towerBattleParam[1];
            questData.guildTowerRatioByDef = res.towerBattleParam[2];
        }

		questData.proveHighScore = res.proveHighScore;
        questData.multiClassMineIndex = res.selectJobIndex;

		AllQuestData allQuestData = DataManager.GetAllQuestData();
		if( allQuestData.questList.ContainsKey(questData.questId) ) {
			questData.questData = allQuestData.questList[questData.questId].baseData;
            // The quest's dummyDeckId selects a fixed deck from master data; when one exists it
            // overrides the server's formation, leader and characters.
            ProtocolMstDummyDeck pmdd = CloneMstManager.GetInstance().GetDummyDeck(questData.questData.dummyDeckId);

            if (pmdd != null)
            {
                // ダミーをチェンジ
                questData.tacticalFormIndex = pmdd.tacticalFormIndex;
                questData.leader = pmdd.leaderIndex;

                // Each dummy id replaces the slot with the same index, so charaDataList must hold
                // at least as many entries as dummyCharaId or the indexer throws; a missing master
                // character becomes a blank UserCharaData.
                for (int i = 0; i < pmdd.dummyCharaId.Length;i++)
                {
                    questData.charaDataList[i] = CloneMstManager.GetInstance().GetDummyChara(pmdd.dummyCharaId[i]);
                    if (questData.charaDataList[i] == null) questData.charaDataList[i] = new UserCharaData();
                }
            }
            // An NPC helper takes slot 4 as both leader and friend while the previous slot 4 moves
            // to slot 5, so the list needs at least six entries. The friend record is rebuilt from
            // that NPC character and flagged as a friend.
            if (res.npcCharaId != 0)
            {
                questData.leader = 4;
                questData.friend = 4;
                questData.charaDataList[5] = questData.charaDataList[4]; //ダミーは上に持ち上げ
                questData.charaDataList[4] = CloneMstManager.GetInstance().GetDummyChara(res.npcCharaId); // ダミーを下に詰める
                friendData = FriendUserData.CreateDummyDataWithDummyChara(questData.charaDataList[4]);
                friendData.isFriend = true;
            }

           

        }
        else {
			// With no quest master entry, the dummy deck and NPC handling are skipped and a blank
			// QuestBaseData is used instead.
			Debug.LogError("error not questdata : " + questData.questId);
			questData.questData = new QuestBaseData();
		}

        if (friendData != null)
        {
            // When the reply has no friend record, for example when the friend came from the NPC
            // branch, the time is converted from 0.
            friendData.lastUseTime = ProjectUtil.ConvertTimeToTicks((res.friendUserData == null) ? 0 : res.friendUserData.lastUseTime);
        }

        // The list holds at most one friend, or none when no friend record exists.
        List<FriendUserData> flist = new List<FriendUserData>();
        if (friendData != null) flist.Add(friendData);
        questData.friendData = flist;

        // This path never fills a leader item.
        questData.multiLeaderItem = null;

        var appConfig = DataManager.GetAppConfig();
        questData.continueHeroStonePrice = appConfig.continueHeroStonePrice;
        questData.continueItemId = appConfig.continueItemId;

        // Event fields are set only when the running event is this quest chapter's main or sub
        // event. The bonus arrives as an addition and is stored as a percentage, so a reply value
        // of 20 becomes 120.
        if (DataManager.IsEventEnable())
        {
            if (DataManager.GetAllEventData().GetEventData().eventId == questData.questData.chapter.eventId ||
                DataManager.GetAllEventData().GetEventData().eventId == questData.questData.chapter.subEventId)
            {
                questData.eventType = DataManager.GetAllEventData().GetEventData().eventType;
                questData.totalEventBonusRatio = res.totalEventBonusRatio + 100;
            }
        }

        // Raid setup runs for any nonzero raidEventId, and enemy type 2 marks a guild raid.
        if (res.raidEventId != 0)
        {
            questData.raidData = new QuestStartDataByRaid();

            questData.raidData.enemyNowHp = res.raidEnemyHp;

            // レイドタイプから、ギルドレイドバトルであることを検知
            questData.raidData.isGuildRaid = (res.raidEnemyType == 2);

            ProtocolMstEvent ev = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find((item) => item.eventId == res.raidEventId);
            if (ev != null)
            {
                // The first argument is true for a non-guild raid; enemy stats stay at their
                // defaults when the event or the level entry is missing.
                ProtocolMstEventRaidEnemy enemyMst = ev.getRaidEnemy(!questData.raidData.isGuildRaid, res.raidEnemyLevel);
                if (enemyMst != null)
                {
                    questData.raidData.enemyLevel = enemyMst.enemyDispLevel;
                    questData.raidData.enemyMaxHp = enemyMst.hp;
                    questData.raidData.enemyRatioByPAtk = enemyMst.pAtk;
                    questData.raidData.enemyRatioByMAtk = enemyMst.mAtk;
                    questData.raidData.enemyRatioByPDef = enemyMst.pDef;
                    questData.raidData.enemyRatioByMDef = enemyMst.mDef;
                    questData.raidData.enemyRatioByOptionHP = enemyMst.optHp;
                }

                // Stamina bonuses are copied only when the reply reports the big stamina option.
                if (res.preRaidStaminaBig)
                {
                    questData.raidData.staminaBonusRatioByHp = ev.raidBase.sbHp;
                    questData.raidData.staminaBonusRatioByPAtk = ev.raidBase.sbPAtk;
                    questData.raidData.staminaBonusRatioByMAtk = ev.raidBase.sbMAtk;
                    questData.raidData.staminaBonusRatioByPDef = ev.raidBase.sbPDef;
                    questData.raidData.staminaBonusRatioByMDef = ev.raidBase.sbMDef;
                    questData.raidData.staminaBonusAddBySp = ev.raidBase.sbSp;
                }

                if (questData.raidData.isGuildRaid)
                {
                    questData.raidData.battleTimeBySecond = ev.raidBase.guildRaidBattleTime;
                }
                else
                {
                    questData.raidData.battleTimeBySecond = ev.raidBase.preRaidBattleTime;
                }
            }

            if (DataManager.GetEventData() != null)
            {
                questData.raidData.eventBonusRatio = DataManager.GetEventData().bonusCharaMap;
            }

            // For a guild raid the damage ranking is rebuilt from the current enemy's members, and
            // members not found in the joined guild's member list are skipped. The local player's
            // entry supplies prevTotalDamage, while the others feed firstEffectInfo.
            if (questData.raidData.isGuildRaid && DataManager.getGuildBasicManager().isJoinGuild())
            {
                EventGuildRaidManager.EnemyInfo enemyInfo = DataManager.getGuildBasicManager().getEventGuildRaidManager().getCurrentEnemy();
                if (enemyInfo != null)
                {
                    for (int i = 0; i < enemyInfo.memberList.Count; i++)
                    {
                        FriendUserData data = DataManager.getGuildBasicManager().getJoinGuildMemberList().Find((item) => item.friendId == enemyInfo.memberList[i].friendId);

                        if (data != null)
                        {
                            GuildRaidDamageInfo info = new GuildRaidDamageInfo();
                            info.userName = data.userName;
                            info.addDamage = enemyInfo.memberList[i].totalDamage;
                            info.charaId = data.charaData.charaId;
                            info.isMine = (data.friendId == DataManager.GetUserData().friendId);
                            questData.raidData.damageRanking.Add(info);
                            if (info.isMine)
                            {
                                // 自分の場合は、別で持つ
                                questData.raidData.prevTotalDamage = info.addDamage;
                            }
                            else
                            {
                                // 更新時間降順で３体
                                questData.raidData.firstEffectInfo.Add(info);
                            }
                        }
                    }


                    // firstEffectInfo then drops zero-damage entries, is sorted by updateTime
                    // newest first and is cut to at most three.
                    questData.raidData.firstEffectInfo.RemoveAll((item) => item.addDamage == 0);
                    questData.raidData.firstEffectInfo.Sort((a, b) =>
                    {
                        return b.updateTime.CompareTo(a.updateTime);
                    });
                    if (questData.raidData.firstEffectInfo.Count > 3)
                    {
                        questData.raidData.firstEffectInfo = questData.raidData.firstEffectInfo.GetRange(0, 3);
                    }
                }
            }
            else if (!questData.raidData.isGuildRaid)
            {
                // A non-guild raid derives past damage from HP, so max 10000 and current 7500 give
                // 2500. A guild raid while outside a guild leaves prevTotalDamage at its default.
                questData.raidData.prevTotalDamage = questData.raidData.enemyMaxHp - questData.raidData.enemyNowHp;
            }
        }

        // PvP data needs both the deck info and the request. An empty enemyFriendId takes enemy
        // info from the reply, and any other id uses the cached entry from the PvP manager.
        if (res.pvpDeckInfo != null && startReq != null)
        {
            questData.pvpData = new QuestStartDataByPvp();

            if (startReq.enemyFriendId == string.Empty)
            {
                questData.pvpData.pvpEnemyInfo = new QuestPvpEnemyInfo(res.pvpEnemyInfo);
            }
            else
            {
                questData.pvpData.pvpEnemyInfo = DataManager.GetQuestPvpManager().getPvpEnemyInfo(startReq.enemyFriendId);
            }
            questData.pvpData.userPvpMediumData = new UserPvpMediumData(res.pvpCardInfo);
            questData.pvpData.soulartsCharaIndex = res.pvpDeckInfo.sci;
            questData.pvpData.charaSoulartsCond = (SkillBase.START_COND)res.pvpDeckInfo.csc;
            questData.pvpData.charaSoulartsParam = (float)res.pvpDeckInfo.csp;
            questData.pvpData.mediumSoulartsCond = (SkillBase.START_COND)res.pvpDeckInfo.msc;
            questData.pvpData.mediumSoulartsParam = (float)res.pvpDeckInfo.msp;

            questData.pvpData.beforeScore = DataManager.GetQuestPvpManager().getMineInfo().score;
            questData.pvpData.beforeScoreRank = DataManager.GetQuestPvpManager().getMineInfo().scoreRank;
            // Win and lose forecasts add the reply's score deltas to the current score and map the
            // results to ranks; score 1000 with a win delta of 30 gives 1030.
            questData.pvpData.afterScoreByWin = DataManager.GetQuestPvpManager().getMineInfo().score + res.pvpAddScoreByWin;
            questData.pvpData.afterScoreRankByWin = DataManager.GetQuestPvpManager().calcScore2Rank(questData.pvpData.afterScoreByWin);
            questData.pvpData.afterScoreByLose = DataManager.GetQuestPvpManager().getMineInfo().score + res.pvpAddScoreByLose;
            questData.pvpData.afterScoreRankByLose = DataManager.GetQuestPvpManager().calcScore2Rank(questData.pvpData.afterScoreByLose);
        }

        // Challenge data is built only when the event and its entry for this quest exist and the
        // entry's kind is 0; other kinds get no challengeData. Each bonus ratio is stored with 100
        // added, so 15 becomes 115.
        if (res.challengeEventId != 0)
        {
            ProtocolMstEvent ev = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find((item) => item.eventId == res.challengeEventId);
            if (ev != null)
            {
                ProtocolMstEventChallengeQuest chaQuest = ev.challengeQuestList.Find((item) => item.questId == questId);
                if (chaQuest != null)
                {
                    if (chaQuest.kind == 0)
                    {
                        questData.challengeData = new QuestStartDataByChallenge();
                        questData.challengeData.enemyMaxHp = chaQuest.maxhp;
                        questData.challengeData.enemyNowHp = res.challengeBossHp;
                        questData.challengeData.enemyNowPartsHp = res.challengeBossPartsHp;
                        questData.challengeData.battleTimeBySecond = res.challengeBattleTime;
                        questData.challengeData.battleCount = res.challengeBattleCount;
                        questData.challengeData.bonusRatioByHp = res.challengeBonusRatioByHp + 100;
                        questData.challengeData.bonusRatioByPAtk = res.challengeBonusRatioByPAtk + 100;
                        questData.challengeData.bonusRatioByMAtk = res.challengeBonusRatioByMAtk + 100;
                        questData.challengeData.bonusRatioByPDef = res.challengeBonusRatioByPDef + 100;
                        questData.challengeData.bonusRatioByMDef = res.challengeBonusRatioByMDef + 100;
                    }
                }
            }
        }

        if (restartRes != null)
        {
            questData.isRestartBattle = true;
            questData.isRestartSingleMulti = restartRes.singleMulti;
            // A restart counts as continued when at least one continue was used.
            questData.isRestartWithContinue = (restartRes.contNum > 0);
        }

        // The callbacks run only after questData is complete: quest data first, then the common
        // item list when present, then the user status.
        if (cbQuest != null)
            cbQuest(questData);

        if (cbItem != null && res.userData != null && res.userData.commonItemList != null)
            cbItem(res.userData.commonItemList);
        if (res.userData != null)
            cbUser(res.userData.status);
    }
}

// ==============================================================================

public class QuestStartRequest : RequestData
{
    public int questId;
    public int deckId;
    public string friendId;
    public int friendCharaId;

    //if multi
    public bool multiSingle;
    public int msPlayerIndex;
    public List<int> msDeckJobList;
    public List<int> msDeckIdList;

    public int useOnceBoost;

    public int guildTowerHierarchy;

    /// <summary>
    /// SetFrinedData sets this for a dummy helper, and in that case friendId is empty and
    /// friendCharaId is 0.
    /// </summary>
    public int npcCharaId;
    public bool preRaidStaminaBig;
    public int guildRaidEnemyId;
    public int guildRaidEnemyHp;

    public int pvpSeasonId;
    /// <summary>
    /// Empty by default, which makes disideStartCmdResponse build the PvP enemy from the reply.
    /// </summary>
    public string enemyFriendId = string.Empty;

    public QuestStartRequest()
    {
        cmd = "quest_start_request";
    }
}

// ==============================================================================

public class QuestStartResponse : ResponseData
{
    /// <summary>
    /// Index of the friend slot in charDataList; 5 when the parsed reply does not overwrite it.
    /// </summary>
    public int friend = 5;
    public List<ProtocolQuestWaveItem> waveItemList;
    public ProtocolFriendUserData friendUserData;
    public List<ProtocolUserCharaData> charDataList;
    public List<ProtocolUserMediumData> mediumDataList;
    public ProtocolUserData userData;
    public int leader;
    public int tacticalFormIndex;
    public bool firstClearItem;
    public int rewardGold;
    public int rewardUserExp;
    public int rewardHeroExp;
    public int rewardTacticalFormExp;
    public string questName;
    public long proveHighScore;
    public int selectJobIndex;  //multi選択クラス用
    public int totalEventBonusRatio;
    public string waveObjName;

    public int guildTowerHierarchy;
    /// <summary>
    /// Read only when it holds at least three entries, taken as the HP, attack and defense ratios
    /// in that order.
    /// </summary>
    public int[] towerBattleParam;

    public int npcCharaId;

    public long hashId;

    public int raidEventId;
    public int raidEnemyType;
    public int raidEnemyLevel;
    public int raidEnemyHp;
    public bool preRaidStaminaBig;

    public ProtocolQuestPvpEnemyInfo pvpEnemyInfo;
    public ProtocolUserDeckPvp pvpDeckInfo;
    public ProtocolUserPvpCardData pvpCardInfo;
    public long pvpAddScoreByWin;
    public long pvpAddScoreByLose;

    public int challengeEventId;
    public int challengeBossHp;
    public List<int> challengeBossPartsHp;
    public int challengeBattleTime;
    public int challengeBattleCount;
    public int challengeBonusRatioByHp;
    public int challengeBonusRatioByPAtk;
    public int challengeBonusRatioByMAtk;
    public int challengeBonusRatioByPDef;
    public int challengeBonusRatioByMDef;

    public QuestStartResponse() : base() { }
}
