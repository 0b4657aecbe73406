/*
 * Keeps the client-side state of a pre-raid event and sends its server commands. SetServerData
 * rebuilds the master view, stamina, current boss and kill count from a user record plus the event
 * master found by eventId. Each request routes its response to CallBackCmd, which reuses
 * SetServerData and then stores the kill reward, raid point totals, coin gain and changed items.
 * The getters only read this cached state, so they reflect the last response, and
 * getAndClearReceiveReward hands the pending reward out once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventPreRaidManager {

	/// <summary>
	/// Every property reads through mstData.raidBase on each access, so a null master fails on
	/// first read, not at construction.
	/// </summary>
	public class MasterData
	{
		public ProtocolMstEvent mstData;

		public MasterData(ProtocolMstEvent mst)
		{
			mstData = mst;
		}

		public string titleImage { get { return mstData.raidBase.imageName; } }

		public int bonusStaminaNum { get { return mstData.raidBase.preBonusStaminaNum; } }
		public int staminaBonusRatioByHp { get { return mstData.raidBase.sbHp; } }
		public int staminaBonusRatioByPAtk { get { return mstData.raidBase.sbPAtk; } }
		public int staminaBonusRatioByMAtk { get { return mstData.raidBase.sbMAtk; } }
		public int staminaBonusRatioByPDef { get { return mstData.raidBase.sbPDef; } }
		public int staminaBonusRatioByMDef { get { return mstData.raidBase.sbMDef; } }
		public int staminaBonusAddBySp { get { return mstData.raidBase.sbSp; } }
		public int staminaStoneNum { get { return mstData.raidBase.preRecoveryStaminaStoneNum; } }

		public int prologueQuestId { get { return mstData.raidBase.prologueQuestId; } }
		public int epilogueQuestId { get { return mstData.raidBase.epilogueQuestId; } }
	}

	public class ReceiveReward
	{
		public EnemyInfo enemyInfo;
		public int addGuildRaidPoint;

		public ReceiveReward (int killEnemyLevel, ProtocolMstEvent mst)
		{
			// When no enemy matches killEnemyLevel, enemyInfo stays null and addGuildRaidPoint
			// stays 0.
			ProtocolMstEventRaidEnemy masterData = mst.getRaidEnemy(true, killEnemyLevel);
			if (masterData != null) {
				enemyInfo = new EnemyInfo ();
				enemyInfo.level = masterData.enemyLevel;
				enemyInfo.levelRank = masterData.enemyLevelRank;
				enemyInfo.maxHp = masterData.hp;
				enemyInfo.image = mst.raidBase.preEnemyImage;
				enemyInfo.questId = mst.raidBase.preRaidQuestId;
				addGuildRaidPoint = masterData.rewardRaidPoint;

				// ドロップ報酬
				for (int i = 0; i < masterData.dropItemId.Count; i++) {
					// Zero ids are skipped, and dropItemNum is read at the same index, so it needs
					// at least as many entries as dropItemId.
					if (masterData.dropItemId[i] == 0) {
						continue;
					}
					enemyInfo.rewardList.Add(new ProtocolItemData (masterData.dropItemId[i], masterData.dropItemNum[i]));
				}
			}
		}

		/// <summary>
		/// enemyLevel and rewardList dereference enemyInfo, so callers check isEnableReceiveReward
		/// before using them.
		/// </summary>
		public int enemyLevel { get { return enemyInfo.level; } }
		public List<ProtocolItemData> rewardList { get { return enemyInfo.rewardList; } }
		/// <summary>
		/// This returns false when the master lookup in the constructor found no enemy.
		/// </summary>
		public bool isEnableReceiveReward { get { return enemyInfo != null && enemyLevel > 0; } }
	}

	public class EnemyInfo
	{
		public int questId;
		public int level;
		public int nowHp;
		public int maxHp;
		public string image;
		public int levelRank;
		public bool isStrongEnemy;

		public int rewardRaidPoint;
		public List<ProtocolItemData> rewardList = new List<ProtocolItemData> ();
		

		public EnemyInfo () { }
		public EnemyInfo (ProtocolUserPreRaidEventData user, ProtocolMstEvent mst)
		{
			questId = mst.raidBase.preRaidQuestId;
			level = user.enemyLevel;
			nowHp = user.enemyNowHp;
			maxHp = user.enemyMaxHp;
			image = mst.raidBase.preEnemyImage;

			ProtocolMstEventRaidEnemy masterData = mst.getRaidEnemy(true, level);

			// Unlike ReceiveReward, there is no null check here, so a user level with no master
			// row throws at this line.
			levelRank = masterData.enemyLevelRank;
			isStrongEnemy = (masterData.isStrongEnemy > 0);
			// ドロップ報酬
			for (int i = 0; i < masterData.dropItemId.Count; i++) {
				if (masterData.dropItemId[i] == 0) {
					continue;
				}
				rewardList.Add(new ProtocolItemData (masterData.dropItemId[i], masterData.dropItemNum[i]));
			}

			// ギルドポイント
			rewardRaidPoint = masterData.rewardRaidPoint;
		}
	}

	// 他クラスから参照したいデータ
	ProtocolMstEvent mstData;
	EnemyInfo enemyInfo;
	StaminaCalcInfo staminaInfo;
	ReceiveReward receiveReward;
	int killNum;

	MasterData masterData;
	bool dispTutorialFinish;

	int totalRaidPoint;		// 総合ギルドポイント
	int guildRaidNextEnemyLevel;	// 現在戦うはずだったボスのレベル(倒した後だと次のボスレベル)
	int addRaidCoinNum;	// 今回ゲットしたレイドコイン数

	public EventPreRaidManager () { }

	// 撃破数情報.
	public int getKillNum()
	{
		return killNum;
	}

	// マスタデータ.
	public MasterData getMasterData()
	{
		return masterData;
	}

	// ボス情報.
	public EnemyInfo getBossInfo()
	{
		return enemyInfo;
	}

	// スタミナ情報.
	public StaminaCalcInfo getStaminaInfo()
	{
		return staminaInfo;
	}

	/// <summary>
	/// Returns the reward from the last response and clears the field, so a second call returns
	/// null until the next CallBackCmd.
	/// </summary>
	public ReceiveReward getAndClearReceiveReward()
	{
		ReceiveReward clone = receiveReward;
		receiveReward = null;
		return clone;
	}

	// チュートリアルが表示されていないか
	public bool isDispTutorial()
	{
		return !dispTutorialFinish;
	}

	public int getTotalRaidPoint()
	{
		return totalRaidPoint;
	}

	public int getNextEnemyNeddRaidPoint()
	{
		// Looks up the boss at the level from the last response, passing false as the first
		// argument where the reward lookups pass true, and yields its needed raid point or 0 when
		// no row matches; masterData must already be set.
		ProtocolMstEventRaidEnemy masterData = this.masterData.mstData.getRaidEnemy (false, guildRaidNextEnemyLevel);
		return (masterData != null) ? masterData.needRaidPoint : 0;
	}

	public int getAddRaidCoinNum()
	{
		return addRaidCoinNum;
	}

	// スタミナ回復リクエスト.
	public void RequestRecoveryStamina(bool isUserStaminaItem = false)
	{
		// The request id goes to DataManager.AddUpdateId, and the response is handled by
		// CallBackCmd.
		DataManager.AddUpdateId(NetworkManager.Request(new EventPreRaidCmd(new EventPreRaidCmd.Request()
		{ 
			cmdType = (int)EventPreRaidCmd.CMD_TYPE.RECOVERY_STAMINA,
			useStaminaItem = isUserStaminaItem
		}, new EventPreRaidCmd.CbResult(CallBackCmd))));
	}

	// 敵更新リクエスト.
	public void RequestUpdateEnemy()
	{
		DataManager.AddUpdateId(NetworkManager.Request(new EventPreRaidCmd(new EventPreRaidCmd.Request()
		{ 
			cmdType = (int)EventPreRaidCmd.CMD_TYPE.UPDATE_ENEMY,
		}, new EventPreRaidCmd.CbResult(CallBackCmd))));
	}

	// チュートリアル終了リクエスト.
	public void RequestFinishTutorial()
	{
		DataManager.AddUpdateId(NetworkManager.Request(new EventPreRaidCmd(new EventPreRaidCmd.Request()
		{ 
			cmdType = (int)EventPreRaidCmd.CMD_TYPE.FINISH_TUTORIAL,
		}, new EventPreRaidCmd.CbResult(CallBackCmd))));
	}
	
	public void SetServerData(int eventId, ProtocolUserPreRaidEventData preRaidData)
	{
		// Find returns null when no master has this eventId, and the stamina line below then
		// throws.
		ProtocolMstEvent mstData = CloneMstManager.GetInstance().cloneMstData.mEventData.getList ().Find (item => item.eventId == eventId);

		killNum = preRaidData.killNum;
		masterData = new MasterData (mstData);
		// The recovery interval is converted from seconds to ticks: for example, 300 s times
		// 10,000,000 ticks per second gives 3,000,000,000 ticks.
		staminaInfo = new StaminaCalcInfo(preRaidData.staminaBaseNum, ProjectUtil.ConvertTimeToTicks(preRaidData.staminaBaseTime), mstData.raidBase.preRecoveryStaminaTime * TimeSpan.TicksPerSecond, mstData.raidBase.preMaxStamina);
		enemyInfo = new EnemyInfo (preRaidData, mstData);
		dispTutorialFinish = preRaidData.dispTutorial;
	}

	public void CallBackCmd(EventPreRaidCmd.Response res)
	{
		SetServerData(res.userEventData.eventId, res.userEventData.preRaid);

		// This repeats the lookup SetServerData made, to build the reward from the same master.
		ProtocolMstEvent mstData = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find(item => item.eventId == res.userEventData.eventId);

		// 撃破結果
		receiveReward = new ReceiveReward(res.killEnemyLevel, mstData);

		totalRaidPoint = res.totalRaidPoint;
		guildRaidNextEnemyLevel = res.nextEnemyLevel;
		addRaidCoinNum = res.addRaidCoinNum;

		// Pushes the item changes in the response into the shared item table.
		DataManager.GetItemTable().SetUserItemList (res.changeUserItemDataList);
	}

}
