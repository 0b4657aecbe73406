/*
 * Holds the player's challenge-event progress together with views built from the event's master
 * record. SetServerData looks that record up by event id in the cloned master data, then rebuilds
 * MasterData and EnemyInfo from it and from the server data. The three Request methods send
 * EventChallengeCmd with different cmdType values, register the request id with DataManager, and
 * all route the response to CallBackCmd. CallBackCmd stores the quest result, rebuilds the views
 * through SetServerData, prepares a ReceiveReward, and pushes the changed items to the item table.
 * The UI reads the reward once with getAndClearReceiveReward.
 */
using System;
using System.Collections.Generic;

public class EventChallengeManager
{
	private EventChallengeManager.EnemyInfo enemyInfo;

	private EventChallengeManager.ReceiveReward receiveReward;

	private EventChallengeManager.MasterData masterData;

	private ProtocolUserChallengeEventData userData;

	private int questStatus;

	private int rank;

	private int battleCount;

	public int getTotalKillNum()
	{
		return this.userData.totalkillNum;
	}

	public int getChallengePoint()
	{
		return this.userData.challengePoint;
	}

	public EventChallengeManager.MasterData getMasterData()
	{
		return this.masterData;
	}

	public EventChallengeManager.EnemyInfo getEnemyInfo()
	{
		return this.enemyInfo;
	}

	/// <summary>
	/// Returns the reward once and then clears it, so a second call gets null until the next
	/// command response.
	/// </summary>
	public EventChallengeManager.ReceiveReward getAndClearReceiveReward()
	{
		EventChallengeManager.ReceiveReward result = this.receiveReward;
		this.receiveReward = null;
		return result;
	}

	public bool isDispTutorial()
	{
		// True while the server's dispTutorial flag is false.
		return !this.userData.dispTutorial;
	}

	/// <summary>
	/// Scans the status list for the first entry equal to 2; with none found it returns false and
	/// outIndex stays -1.
	/// </summary>
	public bool isCurrentEnemy(out int outIndex)
	{
		bool result = false;
		outIndex = -1;
		for (int i = 0; i < this.userData.statusList.Count; i++)
		{
			if (this.userData.statusList[i] == 2)
			{
				result = true;
				outIndex = i;
				break;
			}
		}
		return result;
	}

	public List<int> getStatusList()
	{
		return this.userData.statusList;
	}

	public List<int> getQuestIdList()
	{
		return this.userData.questIdList;
	}

	public List<int> getBestRankList()
	{
		return this.userData.bestRankList;
	}

	public List<int> getBestBattleCountList()
	{
		return this.userData.bestBattleCountList;
	}

	public void RequestOpenDoor(int questId, bool userRelicsKey)
	{
		// cmdType 1; the request id goes to DataManager.AddUpdateId and the response to
		// CallBackCmd, as in the two methods below.
		DataManager.AddUpdateId(NetworkManager.Request(new EventChallengeCmd(new EventChallengeCmd.Request
		{
			cmdType = 1,
			questId = questId,
			useRelicsKey = userRelicsKey
		}, new EventChallengeCmd.CbResult(this.CallBackCmd))));
	}

	public void RequestUpdateEnemy()
	{
		// Sends nothing without server data or while currentQuestId is 0 or negative.
		if (this.userData == null)
		{
			return;
		}
		if (this.userData.currentQuestId <= 0)
		{
			return;
		}
		DataManager.AddUpdateId(NetworkManager.Request(new EventChallengeCmd(new EventChallengeCmd.Request
		{
			cmdType = 2,
			questId = this.userData.currentQuestId
		}, new EventChallengeCmd.CbResult(this.CallBackCmd))));
	}

	public void RequestFinishTutorial()
	{
		DataManager.AddUpdateId(NetworkManager.Request(new EventChallengeCmd(new EventChallengeCmd.Request
		{
			cmdType = 3
		}, new EventChallengeCmd.CbResult(this.CallBackCmd))));
	}

	public void SetServerData(int eventId, ProtocolUserChallengeEventData challengeData)
	{
		// When no master record has this event id, Find returns null and that null is passed to
		// both views.
		ProtocolMstEvent protocolMstEvent = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find((ProtocolMstEvent item) => item.eventId == eventId);
		this.masterData = new EventChallengeManager.MasterData(protocolMstEvent);
		this.userData = challengeData;
		this.enemyInfo = new EventChallengeManager.EnemyInfo(challengeData, protocolMstEvent);
	}

	public void CallBackCmd(EventChallengeCmd.Response res)
	{
		// These three values are kept before SetServerData replaces the views, and the reward is
		// built from the same response afterwards.
		this.questStatus = res.questStatus;
		this.rank = res.rank;
		this.battleCount = res.battleCount;
		this.SetServerData(res.userEventData.eventId, res.userEventData.challenge);
		ProtocolMstEvent mst = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find((ProtocolMstEvent item) => item.eventId == res.userEventData.eventId);
		this.receiveReward = new EventChallengeManager.ReceiveReward(res, mst);
		DataManager.GetItemTable().SetUserItemList(res.changeUserItemDataList);
	}

	public class MasterData
	{
		public MasterData(ProtocolMstEvent mst)
		{
			this.mstData = mst;
		}

		public string titleImage
		{
			get
			{
				return this.mstData.challengeBase.imageName;
			}
		}

		/// <summary>
		/// Linear scan of the bonus list; the first entry with this character id wins, and a
		/// character not in the list gets 0.
		/// </summary>
		public int GetBonusPointRatio(int inId)
		{
			int result = 0;
			foreach (ProtocolMstEventChallengeBonusChara protocolMstEventChallengeBonusChara in this.mstData.challengeBonusCharaList)
			{
				if (protocolMstEventChallengeBonusChara.charaId != inId)
				{
				}
				else
				{
					result = protocolMstEventChallengeBonusChara.bonusPointRatio;
					break;
				}
			}
			return result;
		}

		public int GetBonusBuffRatio(int inId, int inPromote)
		{
			int result = 0;
			foreach (ProtocolMstEventChallengeBonusChara protocolMstEventChallengeBonusChara in this.mstData.challengeBonusCharaList)
			{
				if (protocolMstEventChallengeBonusChara.charaId != inId)
				{
				}
				else
				{
					// inPromote indexes the buff list directly, so it must be within that entry's
					// bonusBuffRatio list.
					result = protocolMstEventChallengeBonusChara.bonusBuffRatio[inPromote];
					break;
				}
			}
			return result;
		}

		public int getQuestKind(int inId)
		{
			// -1 marks a quest id not in the master list; getDispLevel below returns 0 in that
			// case.
			int result = -1;
			foreach (ProtocolMstEventChallengeQuest protocolMstEventChallengeQuest in this.mstData.challengeQuestList)
			{
				if (protocolMstEventChallengeQuest.questId != inId)
				{
				}
				else
				{
					result = protocolMstEventChallengeQuest.kind;
					break;
				}
			}
			return result;
		}

		public int getDispLevel(int inId)
		{
			int result = 0;
			foreach (ProtocolMstEventChallengeQuest protocolMstEventChallengeQuest in this.mstData.challengeQuestList)
			{
				if (protocolMstEventChallengeQuest.questId != inId)
				{
				}
				else
				{
					result = protocolMstEventChallengeQuest.dispLevel;
					break;
				}
			}
			return result;
		}

		public int getNeedKeyNum(int inIndex)
		{
			// An index past the end of the quest list returns 999 instead of reading the list;
			// getNeedChallengePoint does the same with 9999999.
			int result = 999;
			if (inIndex < this.mstData.challengeQuestList.Count)
			{
				result = this.mstData.challengeQuestList[inIndex].needRelicsKey;
			}
			return result;
		}

		public int getNeedChallengePoint(int inIndex)
		{
			int result = 9999999;
			if (inIndex < this.mstData.challengeQuestList.Count)
			{
				result = this.mstData.challengeQuestList[inIndex].needChallengePoint;
			}
			return result;
		}

		/// <summary>
		/// The open rank comes from the previous quest: index 2 reads entry 1's needNextOpenRank
		/// and dispLevel. Index 0 has no predecessor and gives -1 and level 0.
		/// </summary>
		public int getNeedOpenRank(int inIndex, out int inDispLevel)
		{
			int result = -1;
			inDispLevel = 0;
			if (inIndex > 0)
			{
				result = this.mstData.challengeQuestList[inIndex - 1].needNextOpenRank;
				inDispLevel = this.mstData.challengeQuestList[inIndex - 1].dispLevel;
			}
			return result;
		}

		/// <summary>
		/// Returns 0 both for the first quest and for an id not found.
		/// </summary>
		public int getQuestID2Index(int inId)
		{
			int result = 0;
			for (int i = 0; i < this.mstData.challengeQuestList.Count; i++)
			{
				if (this.mstData.challengeQuestList[i].questId != inId)
				{
				}
				else
				{
					result = i;
					break;
				}
			}
			return result;
		}

		public ProtocolMstEventChallengeQuest getChallengeQuest(int inIndex)
		{
			if (this.mstData.challengeQuestList != null && inIndex < this.mstData.challengeQuestList.Count)
			{
				return this.mstData.challengeQuestList[inIndex];
			}
			return null;
		}

		public ProtocolMstEvent mstData;
	}

	/// <summary>
	/// Builds the result view of one command: the quest's first reward, its position in the quest
	/// list as difficulty, and the rank, status and battle count from the response.
	/// </summary>
	public class ReceiveReward
	{
		public ReceiveReward(EventChallengeCmd.Response res, ProtocolMstEvent mst)
		{
			int questId = res.questId;
			this.enemyInfo = new EventChallengeManager.EnemyInfo();
			if (questId != 0)
			{
				ProtocolMstEventChallengeQuest protocolMstEventChallengeQuest = mst.challengeQuestList.Find((ProtocolMstEventChallengeQuest item) => item.questId == questId);
				if (protocolMstEventChallengeQuest != null)
				{
					// Only the first nonzero drop is kept because of the break: for drop ids [0,
					// 5, 7] the list holds just item 5 with its matching count.
					for (int i = 0; i < protocolMstEventChallengeQuest.dropItemId.Count; i++)
					{
						if (protocolMstEventChallengeQuest.dropItemId[i] == 0)
						{
							continue;
						}
						this.rewardList.Add(new ProtocolItemData(protocolMstEventChallengeQuest.dropItemId[i], protocolMstEventChallengeQuest.dropItemNum[i]));
						break;
					}
					// The difficulty set here is the quest's index in the master list, not the
					// difficulty field that EnemyInfo reads.
					int num = -1;
					for (int j = 0; j < mst.challengeQuestList.Count; j++)
					{
						if (mst.challengeQuestList[j].questId != questId)
						{
						}
						else
						{
							num = j;
							break;
						}
					}
					if (num >= 0)
					{
						this.enemyInfo.difficulty = num;
						this.enemyInfo.questId = questId;
					}
				}
			}
			this.rank = res.rank;
			this.enemyInfo.questStatus = res.questStatus;
			this.enemyInfo.battleCount = res.battleCount;
		}

		public List<ProtocolItemData> rewardList
		{
			get
			{
				return this.enemyInfo.rewardList;
			}
		}

		public EventChallengeManager.EnemyInfo enemyInfo;

		public int rank;
	}

	public class EnemyInfo
	{
		public EnemyInfo()
		{
		}

		/// <summary>
		/// If the current quest id is not in the master list, only questId is set and the other
		/// fields keep their defaults.
		/// </summary>
		public EnemyInfo(ProtocolUserChallengeEventData challengeData, ProtocolMstEvent mst)
		{
			this.questId = challengeData.currentQuestId;
			ProtocolMstEventChallengeQuest protocolMstEventChallengeQuest = mst.challengeQuestList.Find((ProtocolMstEventChallengeQuest item) => item.questId == this.questId);
			if (protocolMstEventChallengeQuest == null)
			{
				return;
			}
			this.maxHp = protocolMstEventChallengeQuest.maxhp;
			this.nowHp = challengeData.currentBossHp;
			this.nowPartsHp = challengeData.currentBossPartsHp;
			this.difficulty = protocolMstEventChallengeQuest.difficulty;
			this.battleCount = challengeData.currentBossBattleCount;
			this.image = protocolMstEventChallengeQuest.enemyImage;
			// Unlike ReceiveReward, every nonzero drop is added, each paired with the count at the
			// same index.
			for (int i = 0; i < protocolMstEventChallengeQuest.dropItemId.Count; i++)
			{
				if (protocolMstEventChallengeQuest.dropItemId[i] == 0)
				{
					continue;
				}
				this.rewardList.Add(new ProtocolItemData(protocolMstEventChallengeQuest.dropItemId[i], protocolMstEventChallengeQuest.dropItemNum[i]));
			}
		}

		public int questId;

		public int nowHp;

		public List<int> nowPartsHp;

		public int difficulty;

		public int maxHp;

		public string image;

		public int battleCount;

		public int questStatus;

		public List<ProtocolItemData> rewardList = new List<ProtocolItemData>();
	}
}
