/*
 * Declares an editable quest layout in three levels: a MonoBehaviour holds ChapterTable entries,
 * each holding ChapterEditData chapters, each holding QuestEditData quests. The nested classes are
 * marked Serializable so Unity can serialize them as part of the component's fields. Their
 * constructors set fields to neutral defaults: zero ids, empty strings and lists, fixed-size
 * zeroed arrays and a fixed default validity window in ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDataTable : MonoBehaviour
{
	/// <summary>
	/// Top level of the chapter table; each element groups its chapters under one
	/// categoryReleaseQuestId.
	/// </summary>
	public List<ChapterTable> questDataTable;
	public string categoryReleaseQuestId;
}

[System.Serializable]
public class ChapterTable
{
	public List<ChapterEditData> chapterDataTable;
	public int categoryReleaseQuestId;
}

[System.Serializable]
public class ChapterEditData
{
	// チャプターのロックフラグ
	public bool sealedFlag;

	// チャプター
	public int chapterId;
	public BsConstans.VOLUME_TYPE volumeType;
	public string chapterName;
	public string chapterTitle;
	public List<QuestEditData> questList;
	public int charId;
	public int openCharaLevel;
	public int openCharaPromoteNum;
	public string texPath;
	public string mapPath;
	public Vector2 bigMapPos;

	public BsConstans.CHAPTER_TYPE chapterType;
	public int openWeek;

	public List<int> openStartHHmm;
	public List<int> openEndHHmm;

	public int keyItemId;
	public int keyOpenTerm;

	public int heroStonePrice;

	public long validStartTime;
	public long validEndTime;

	public int eventId;
	public int subEventId;
	public bool disableContinue;

	public string flavorText;
	public string scheduleLabelPath;
	public bool dispSchedule;
	public bool hardDungeon;
	public bool daileyQuest;
	public bool sideStory;

	public ChapterEditData()
	{
		chapterId = 0;
		volumeType = BsConstans.VOLUME_TYPE.FIRST;
		chapterName = string.Empty;
		chapterTitle = string.Empty;
		questList = new List<QuestEditData>();
		charId = 0;
		openCharaLevel = 0;
		openCharaPromoteNum = 0;
		texPath = string.Empty;
		mapPath = string.Empty;
		bigMapPos = Vector2.zero;

		chapterType = BsConstans.CHAPTER_TYPE.NONE;
		openWeek = 0;

		// Both lists start empty, so a chapter has no opening time entries until some are added.
		openStartHHmm = new List<int>();
		openEndHHmm = new List<int>();

		keyItemId = 0;
		keyOpenTerm = 0;

		heroStonePrice = 0;

		// Default validity window stored as DateTime ticks of two fixed UTC instants, so the
		// stored values do not depend on the machine's time zone.
		validStartTime = new System.DateTime(2001, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks;
		validEndTime = new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks;

		eventId = 0;
		subEventId = 0;
		disableContinue = false;

		flavorText = string.Empty;
		scheduleLabelPath = string.Empty;
		dispSchedule = false;

		hardDungeon = false;
		daileyQuest = false;
		sideStory = false;
	}
}

[System.Serializable]
public class QuestEditData
{
	public int questId;
	public string scenarioId;
	public string questNumberName;
	public string questName;
	public int eventPoint;

	public BsConstans.QUEST_TYPE questType;
	public BsConstans.SPECIAL_QUEST_TYPE specialQuestType;
	public BsConstans.QUEST_DISABLE_TYPE questDisableType;

	public BsConstans.QUEST_ATTRIBUTE questAttribute;
	public int difficulty;
	public int staminaConsume;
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

	public long validStartTime;
	public long validEndTime;

    /// <summary>
    /// The field initializers and the constructor both allocate these arrays, so a newly
    /// constructed instance has two pickup enemy slots, two pickup chara slots and three wave ratio
    /// slots, all zero.
    /// </summary>
    public int[] pickupEnemyIdList = new int[QuestData.PICKUP_ENEMY_MAX_NUM];
// 水着 進化召喚　+ ゲストクエスト用
    public int[] pickupCharaIdList = new int[QuestData.PICKUP_CHARA_MAX_NUM];
    public int[] waveRatioList = new int[QuestData.WAVE_RATIO_NUM];

	public int dummyDeckId;
	public int eventGachaCoin;
	public int multiClassLeaderIndex;
	public bool isBlockMultiMatch;
	public bool isBlockMultiSingle;

	public bool disableContinue;
	public bool disableHelper;

	public int[] guestCharIdList;
	public bool isBossBattle;

	/// <summary>
	/// questDisableType is the one enum field not assigned here, so it keeps its enum's default
	/// value.
	/// </summary>
	public QuestEditData()
	{
		questId = 0;
		scenarioId = string.Empty;
		questNumberName = string.Empty;
		questName = string.Empty;
		eventPoint = 0;

		questType = BsConstans.QUEST_TYPE.BATTLE;
		specialQuestType = BsConstans.SPECIAL_QUEST_TYPE.NONE;
		questAttribute = BsConstans.QUEST_ATTRIBUTE.NONE;
		difficulty = 0;
		staminaConsume = 0;
		first = new List<int>();

		waveNum = 0;
		enemyIdList = new List<int>();
		itemIdList = new List<int>();
		releaseQuestList = new List<int>();
		mode = QUEST_MODE.NORMAL;
		modeQuestList = new List<int>();

		// Adds one zero per value returned by Enum.GetValues, so modeQuestList has as many entries
		// as QUEST_MODE has values.
		foreach(QUEST_MODE val in System.Enum.GetValues(typeof(QUEST_MODE)))
		{
			modeQuestList.Add(0);
		}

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

		// Same default window as ChapterEditData, in ticks of UTC instants.
		validStartTime = new System.DateTime(2001, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks;
		validEndTime = new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks;

	    pickupEnemyIdList = new int[QuestData.PICKUP_ENEMY_MAX_NUM];
		pickupCharaIdList = new int[QuestData.PICKUP_CHARA_MAX_NUM];
		waveRatioList = new int[QuestData.WAVE_RATIO_NUM];

		dummyDeckId = 0;
		eventGachaCoin = 0;
		multiClassLeaderIndex = 0;
		isBlockMultiMatch = false;
		isBlockMultiSingle = false;

		disableContinue = false;
		disableHelper = false;

		// Three zeroed slots in an array, while QuestData holds its guest ids in a List<int>.
		guestCharIdList = new int[3];
		isBossBattle = false;
	}
}
