/*
 * Holds one quest's master values (ids, enemies, rewards, validity window) together with
 * per-player progress such as open flags, state, clear time and stars. Three constructors fill it:
 * an empty default, a shallow copy of another QuestData, and a build from a QuestBaseData plus a
 * ProtocolMstQuestInfo that supplies the server validity window. The three query methods only read
 * fields set by these constructors or by later assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestData
{
	// 定数
	public static int STAR_MAX_NUM = 3;
	/// <summary>
	/// Length of every pickupEnemyIdList array allocated here and in QuestEditData.
	/// </summary>
	public const int PICKUP_ENEMY_MAX_NUM = 2;

	// 水着 進化召喚　+ ゲストクエスト用
	public const int PICKUP_CHARA_MAX_NUM = 2;

	/// <summary>
	/// Length of QuestEditData.waveRatioList.
	/// </summary>
	public const int WAVE_RATIO_NUM = 3;

	public ChapterData chapter;

	public int questId;
	public string scenarioId;
	public string questNumberName;
	public string questName;
	public int eventPoint;

	public BsConstans.QUEST_TYPE questType;
	public BsConstans.SPECIAL_QUEST_TYPE specialQuestType;
	public BsConstans.QUEST_ATTRIBUTE questAttribute;
	public bool isOpen;
	public bool isOpenByTime;
	public BsConstans.QUEST_STATE questState;
	public int difficulty;
	public int staminaConsume;
	public int clearTime;
	public List<int> first;

	public int waveNum;
	public List<int> enemyIdList;
	public List<int> itemIdList;
	public List<int> releaseQuestList;
	public QUEST_MODE mode;
	public List<int> modeQuestList;
	public int jumpQuestId;
	public int belongQuestId;
	public Vector2 mapPos;
	public string regionName;

	public int rewardUserExp;
	public int rewardHeroExp;
	public int rewardGold;
	public int rewardTacticalFormExp;
	public int firstClearItemId;
	public int firstClearItemNum;

	public List<MediumData.MATCHING_CLASS> multiClassList;
	public int starNum;

	public bool disableContinue;
	public long validStartTimeByServer;
	public long validEndTimeByServer;
    /// <summary>
    /// Starts with two zeroed slots; the constructor taking QuestBaseData replaces it with an array
    /// reference taken from the base data.
    /// </summary>
    public int[] pickupEnemyIdList = new int[PICKUP_ENEMY_MAX_NUM];
	public QuestBaseData baseData;
	public bool isOpenFirst;
	public int dummyDeckId;
	public List<int> guestCharIdList;
    public int eventGachaCoin;
	public int multiClassLeaderIndex;
	public BsConstans.QUEST_DISABLE_TYPE questDisableType;
	public bool isBlockMultiMatch;
	public bool isBlockMultiSingle;
	public bool disableHelper; 
	public bool isBossBattle; 


	/// <summary>
	/// Strings start empty and lists start empty rather than null, so callers can read them without
	/// null checks; baseData and chapter stay null until assigned.
	/// </summary>
	public QuestData()
	{
		baseData = null;

		chapter = null;

		// クエスト
		questId = 0;
		scenarioId = string.Empty;
		questNumberName = string.Empty;
		questName = string.Empty;
		eventPoint = 0;

		questType = BsConstans.QUEST_TYPE.BATTLE;
		specialQuestType = BsConstans.SPECIAL_QUEST_TYPE.NONE;
		questAttribute = BsConstans.QUEST_ATTRIBUTE.NONE;
		isOpen = false;
		isOpenByTime = false;
		questState = BsConstans.QUEST_STATE.NEW;
		difficulty = 0;
		staminaConsume = 0;
		clearTime = 0;
		first = new List<int>();

		waveNum = 0;
		enemyIdList = new List<int>();
		itemIdList = new List<int>();
		releaseQuestList = new List<int>();
		mode = QUEST_MODE.NORMAL;
		// Only reserves capacity for one entry per QUEST_MODE name; Count stays 0, unlike
		// QuestEditData, which adds a zero per mode.
		modeQuestList = new List<int>(Enum.GetNames(typeof(QUEST_MODE)).Length);
		jumpQuestId = 0;
		belongQuestId = 0;
		mapPos = Vector2.zero;
		regionName = string.Empty;

		rewardUserExp = 0;
		rewardHeroExp = 0;
		rewardGold = 0;
		rewardTacticalFormExp = 0;

		firstClearItemId = 0;
		firstClearItemNum = 0;

		multiClassList = new List<MediumData.MATCHING_CLASS>();

		starNum = 0;

		disableContinue = false;

		validStartTimeByServer = 0;
		validEndTimeByServer = 0;

        pickupEnemyIdList = new int[QuestData.PICKUP_ENEMY_MAX_NUM];
		dummyDeckId = 0;

		guestCharIdList = new List<int>();
        eventGachaCoin = 0;
		multiClassLeaderIndex = 0;
		
		questDisableType = BsConstans.QUEST_DISABLE_TYPE.NONE;
		isBlockMultiMatch = false;
		isBlockMultiSingle= false;

		guestCharIdList = new List<int>();
		isBossBattle = false;
	}

	/// <summary>
	/// Shallow copy: every list and the pickup array are shared by reference with data, so adding
	/// to enemyIdList on either object changes both. baseData and isOpenFirst are not copied and
	/// keep null and false.
	/// </summary>
	public QuestData(QuestData data)
	{
		chapter = data.chapter;
		questId = data.questId;
		scenarioId = data.scenarioId;
		questNumberName = data.questNumberName;
		questName = data.questName;
		eventPoint = data.eventPoint;
		
		questType = data.questType;
		specialQuestType = data.specialQuestType;
		questAttribute = data.questAttribute;
		isOpen = data.isOpen;
		isOpenByTime = data.isOpenByTime;
		questState = data.questState;
		difficulty = data.difficulty;
		staminaConsume = data.staminaConsume;
		clearTime = data.clearTime;
		first = data.first;
		waveNum = data.waveNum;
		enemyIdList = data.enemyIdList;
		itemIdList = data.itemIdList;
		releaseQuestList = data.releaseQuestList;
		mode = data.mode;
		modeQuestList = data.modeQuestList;
		jumpQuestId = data.jumpQuestId;
		belongQuestId = data.belongQuestId;
		mapPos = data.mapPos;
		regionName = data.regionName;

		rewardUserExp = data.rewardUserExp;
		rewardHeroExp = data.rewardHeroExp;
		rewardGold = data.rewardGold;
		rewardTacticalFormExp = data.rewardTacticalFormExp;

		firstClearItemId = data.firstClearItemId;
		firstClearItemNum = data.firstClearItemNum;

		multiClassList = data.multiClassList;

		starNum = data.starNum;

		disableContinue = data.disableContinue;

		validStartTimeByServer = data.validStartTimeByServer;
		validEndTimeByServer = data.validEndTimeByServer;

		pickupEnemyIdList = data.pickupEnemyIdList;

		dummyDeckId = data.dummyDeckId;

		guestCharIdList = data.guestCharIdList;
        eventGachaCoin = data.eventGachaCoin;
		multiClassLeaderIndex = data.multiClassLeaderIndex;

		questDisableType = data.questDisableType;
		isBlockMultiMatch = data.isBlockMultiMatch;
		isBlockMultiSingle= data.isBlockMultiSingle;
		disableHelper = data.disableHelper; 

		guestCharIdList = data.guestCharIdList;
		isBossBattle = data.isBossBattle;
	}

	/// <summary>
	/// Takes master fields from the base data but resets progress: isOpen and isOpenByTime false,
	/// state NEW, clearTime and starNum 0, and a fresh empty first list. Other lists and arrays are
	/// shared by reference with data, and chapter stays null.
	/// </summary>
	public QuestData(QuestBaseData data, ProtocolMstQuestInfo mst)
	{
		baseData = data;

		questId = data.questId;
		scenarioId = data.scenarioId;
		questNumberName = data.questNumberName;
		questName = data.questName;
		eventPoint = data.eventPoint;
		
		questType = data.questType;
		specialQuestType = data.specialQuestType;
		questAttribute = data.questAttribute;
		isOpen = false;
		isOpenByTime = false;
		questState = BsConstans.QUEST_STATE.NEW;
		difficulty = data.difficulty;
		staminaConsume = data.staminaConsume;
		clearTime = 0;
		first = new List<int>();
		waveNum = data.waveNum;
		enemyIdList = data.enemyIdList;
		itemIdList = data.itemIdList;
		releaseQuestList = data.releaseQuestList;
		mode = data.mode;
		modeQuestList = data.modeQuestList;
		jumpQuestId = data.jumpQuestId;
		belongQuestId = data.belongQuestId;
		mapPos = data.mapPos;
		regionName = data.regionName;

		rewardUserExp = data.rewardUserExp;
		rewardHeroExp = data.rewardHeroExp;
		rewardGold = data.rewardGold;
		rewardTacticalFormExp = data.rewardTacticalFormExp;

		firstClearItemId = data.firstClearItemId;
		firstClearItemNum = data.firstClearItemNum;

		multiClassList = data.multiClassList;

		starNum = 0;

		disableContinue = data.disableContinue;

		// サーバー用のUTCからDateTime型に変換してから、ローカルの時間にして、long型に変換する
		validStartTimeByServer = ProjectUtil.ConvertTimeToTicks(mst.st);
		validEndTimeByServer = ProjectUtil.ConvertTimeToTicks(mst.et);

		// Fills pickupEnemyIdList from the base data's pickupCharaIdList array, sharing the same
		// instance.
		pickupEnemyIdList = data.pickupCharaIdList;

		dummyDeckId = data.dummyDeckId;

		guestCharIdList = data.guestCharIdList;
        eventGachaCoin = data.eventGachaCoin;
		multiClassLeaderIndex = data.multiClassLeaderIndex;
		
		questDisableType = data.questDisableType;
		isBlockMultiMatch = data.isBlockMultiMatch;
		isBlockMultiSingle= data.isBlockMultiSingle;
		disableHelper = data.disableHelper; 

		guestCharIdList = data.guestCharIdList;
		isBossBattle = data.isBossBattle;
	}

	/// <summary>
	/// True once starNum reaches STAR_MAX_NUM; with the default of 3, starNum 2 gives false and 3
	/// or more gives true.
	/// </summary>
	public bool IsStarMax()
	{
		return (starNum >= STAR_MAX_NUM);
	}

	/// <summary>
	/// Any nonzero id counts, including negative ones.
	/// </summary>
	public bool IsDummyDeck()
	{
		return (dummyDeckId != 0);
	}

	/// <summary>
	/// Null and empty lists both give false; one or more ids gives true, whatever their values.
	/// </summary>
	public bool IsGuest()
	{
		return (guestCharIdList != null) && (0 < guestCharIdList.Count);
	}
}
