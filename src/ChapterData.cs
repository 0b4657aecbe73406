/*
 * Holds chapter definitions in two stages: ChapterBaseData is built from ChapterEditData and owns
 * QuestBaseData entries that point back to it. ChapterData is built from a ChapterBaseData by
 * merging each quest with master quest info from CloneMstManager, applying quest campaigns and a
 * stamina rate, and attaching rescue dungeon users. ChapterData then answers open-state, progress
 * and count queries by scanning its quest list and filtering by QUEST_MODE, quest type and quest
 * state. Its open checks combine the quests' isOpen flags with guerrilla time windows, close-mode
 * state and character requirements read from DataManager and TimeManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
/**
 *  チャプターデータ(スクリプト生成用)
 */
public class ChapterBaseData
{
	public BsConstans.QUEST_CATEGORY category;  //カテゴリ
	public int chapterId;  //チャプターID
	public BsConstans.VOLUME_TYPE volumeType;  //チャプターナンバー
	public string chapterName;  //チャプター名
	public string chapterTitle;   //タイトル名
	public List<QuestBaseData> questList;  //含まれるクエストリスト:クエストデータ
	public int charId; //オープンキャラID
	public int openCharaLevel;  //オープンするために必要なキャラレベル
	public int openCharaPromoteNum;  //オープンするために必要なキャラ覚醒数
	public string texPath;  //背景のリソースパス(RIOT CHAPTERで使用)
	public string mapPath;  //mapのリソースパス(RIOT CHAPTERで使用)
	public Vector2 bigMapPos;  //大マップ上での位置
	/// <summary>
	/// GUERRILLA chapters open only inside the openStartHHmm/openEndHHmm windows, and this value is
	/// passed on unchanged to ChapterData.
	/// </summary>
	public BsConstans.CHAPTER_TYPE chapterType;  //限定チャプター（曜日、限定クエスト）
	public int openWeek;  //限定チャプター：オープン曜日
	/// <summary>
	/// Each entry is minutes since midnight and pairs by index with openEndHHmm; for example, 570
	/// means 9:30.
	/// </summary>
	public List<int> openStartHHmm;  //限定チャプター：オープン開始時間
	public List<int> openEndHHmm;  //限定チャプター：オープン終了時間
	public int keyItemId;  //解放キーアイテム
	public int keyOpenTerm;  //解放時間
	public int heroStonePrice;   //ヒーローストーンでの挑戦回数
	public long validStartTime;   //有効期間開始時間
	public long validEndTime;   //有効期間終了時間
	public int eventId;
	public int subEventId;
	public bool disableContinue; //リトライ不可フラグ
	public string flavorText;//チャプター説明文
	public string scheduleLabelPath;	// チャプタースケジュール表示文言
	public bool dispSchedule;	// チャプタースケジュールCSV情報反映処理
	public bool hardDungeon;//高難易度ダンジョンフラグ
	public bool daileyQuest;//デイリークエストフラグ
	public bool sideStory;//サイドストーリーフラグ

	// 無しコンストラクト
	public ChapterBaseData()
	{
	}

	//-------------------------------------------------------------------------
	/**
     *  リソースからのコンストラクト
     */
	public ChapterBaseData(ChapterEditData data, BsConstans.QUEST_CATEGORY category)
	{
		chapterId = data.chapterId;
		volumeType = data.volumeType;
		chapterName = data.chapterName;
		chapterTitle = data.chapterTitle;
		charId = data.charId;
		this.category = category;
		questList = new List<QuestBaseData>();
		bigMapPos = data.bigMapPos;
		this.texPath = data.texPath;
		this.mapPath = data.mapPath;
		chapterType = data.chapterType;
		chapterType = data.chapterType;
		openWeek = data.openWeek;
		// New lists are made so the chapter does not share the edit data's hour lists; a null
		// source list makes the List constructor throw.
		this.openStartHHmm = new List<int>(data.openStartHHmm);
		this.openEndHHmm = new List<int>(data.openEndHHmm);
		keyItemId = data.keyItemId;
		keyOpenTerm = data.keyOpenTerm;
		heroStonePrice = data.heroStonePrice;
		validStartTime = data.validStartTime;
		validEndTime = data.validEndTime;
		disableContinue = data.disableContinue;
		flavorText = data.flavorText;
		scheduleLabelPath = data.scheduleLabelPath;
		dispSchedule = data.dispSchedule;
		eventId = data.eventId;
		subEventId = data.subEventId;

		// Each quest gets a back-reference to this chapter and the chapter's category.
		// disableContinue is OR'ed, so a non-retryable chapter makes every quest non-retryable,
		// while a quest flagged on its own stays flagged. data.questList must not be null, as
		// foreach would throw.
		foreach (var questData in data.questList)
		{
			QuestBaseData quest = new QuestBaseData(questData);
			quest.chapter = this;
			quest.disableContinue = quest.disableContinue || this.disableContinue;
			quest.category = this.category;
			questList.Add(quest);
		}

		this.openCharaLevel = data.openCharaLevel;
		this.openCharaPromoteNum = data.openCharaPromoteNum;
		this.hardDungeon = data.hardDungeon;
		this.daileyQuest = data.daileyQuest;
		this.sideStory = data.sideStory;
	}
}

//=============================================================================
/**
 *  チャプターデータ
 */
public class ChapterData
{
	public BsConstans.QUEST_CATEGORY category;  //カテゴリ
	public int chapterId;  //チャプターID
	public BsConstans.VOLUME_TYPE volumeType;  //チャプターナンバー
	public string chapterName;  //チャプター名
	public string chapterTitle;   //タイトル名
	/// <summary>
	/// The list keeps the order of the base chapter's quests; GetLastQuest, GetreleaseQuestId and
	/// IsOpenFirst read by position and depend on that order.
	/// </summary>
	public List<QuestData> questList;  //含まれるクエストリスト:クエストデータ
	public int charId; //オープンキャラID
	public int openCharaLevel;  //オープンするために必要なキャラレベル
	public int openCharaPromoteNum;  //オープンするために必要なキャラ覚醒数
	public string texPath;  //背景のリソースパス(RIOT CHAPTERで使用)
	public string mapPath;  //mapのリソースパス(RIOT CHAPTERで使用)
	public Vector2 bigMapPos;  //大マップ上での位置
	public BsConstans.CHAPTER_TYPE chapterType;  //限定チャプター（曜日、限定クエスト）
	public int openWeek;  //限定チャプター：オープン曜日
	public List<int> openStartHHmm;  //限定チャプター：オープン開始時間
	public List<int> openEndHHmm;  //限定チャプター：オープン終了時間
	public int keyItemId;  //解放キーアイテム
	public int keyOpenTerm;  //解放時間
	/// <summary>
	/// Tick count. IsOpenTime writes the end of the current guerrilla window here, and
	/// IsKeyOpenTime reads it for SUB chapters.
	/// </summary>
	public long keyOpenEndTime;  //キー:鍵終了時間
	public int heroStonePrice;   //ヒーローストーンでの挑戦回数
	public long validEndTime;  //有効期間終了時間
	/// <summary>
	/// Set true by the default and ChapterBaseData constructors and copied by the copy constructor;
	/// IsKeyOpenTime starts from this value.
	/// </summary>
	public bool isKeyOpen;  //キー:解放状態
	public bool disableContinue; //リトライ不可フラグ
	public string flavorText;//チャプター説明文 
	/// <summary>
	/// Null when the ChapterBaseData constructor gets no dungeon pack, which is why
	/// GetQuestClearFriend checks for null.
	/// </summary>
	public List<ProtocolUserDungeon> dungeonUserList;    // 救援ダンジョンの使用者（フレンドIDのリスト、ダミー可）
	public string scheduleLabelPath;	// チャプタースケジュール表示文言
	/// <summary>
	/// Set by a matching stamina campaign and also forced true whenever a positive stamina rate is
	/// passed to the ChapterBaseData constructor.
	/// </summary>
	public bool isCampaignByStamina;    //スタミナ期間チャプターフラグ
	public DateTime campaignEndTimeByStamina;   //スタミナ期間終了時間
	public bool isCampaignByRelease;    //解放期間チャプターフラグ
	public DateTime campaignEndTimeByRelease;   //解放期間終了時間
	public bool dispSchedule;	// チャプタースケジュールCSV情報反映処理
	public long multiOpenEndTime;  //魔論選手権：終了時間
	public bool hardDungeon;//高難易度ダンジョンフラグ
	public bool daileyQuest;//デイリークエストフラグ
	public bool sideStory;//サイドストーリーフラグ

	#region プロパティ

	/// <summary>
	/// Returns the same string as flavorText and has no storage of its own.
	/// </summary>
	public string dungeonText { get { return this.flavorText; } }

	#endregion

	/**
	 * コンストラクタ
	 */
	public ChapterData()
	{
		category = BsConstans.QUEST_CATEGORY.STORY;
		chapterId = 0;
		chapterName = string.Empty;
		chapterTitle = string.Empty;
		questList = new List<QuestData>();
		charId = 0;
		openCharaLevel = 0;
		openCharaPromoteNum = 0;
		texPath = string.Empty;
		mapPath = string.Empty;
		bigMapPos = Vector2.zero;
		chapterType = BsConstans.CHAPTER_TYPE.NONE;
		openWeek = 0;
		openStartHHmm = new List<int>();
		openEndHHmm = new List<int>();
		keyItemId = 0;
		keyOpenTerm = 0;
		keyOpenEndTime = 0;
		heroStonePrice = 0;
		validEndTime = 0;
		// isKeyOpen starts true while the other flags start false, so a default chapter is not
		// key-locked.
		isKeyOpen = true;
		disableContinue = false;
		flavorText = string.Empty;
		dungeonUserList = new List<ProtocolUserDungeon>();
		scheduleLabelPath = string.Empty;
		dispSchedule = false;
		hardDungeon = false;
		daileyQuest = false;
		sideStory = false;
	}

	/**
	 * コンストラクタ(コピー用)
	 */
	public ChapterData(ChapterData data)
	{
		category = data.category;
		chapterId = data.chapterId;
		volumeType = data.volumeType;
		chapterName = data.chapterName;
		chapterTitle = data.chapterTitle;
		// Quests are copied one by one into a new list, but the hour lists and dungeonUserList
		// below are assigned by reference and stay shared with the source chapter.
		questList = new List<QuestData>();
		foreach (var questData in data.questList)
		{
			questList.Add(new QuestData(questData));
		}
		charId = data.charId;
		openCharaLevel = data.openCharaLevel;
		openCharaPromoteNum = data.openCharaPromoteNum;
		texPath = data.texPath;
		mapPath = data.mapPath;
		bigMapPos = data.bigMapPos;
		chapterType = data.chapterType;
		openWeek = data.openWeek;
		openStartHHmm = data.openStartHHmm;
		openEndHHmm = data.openEndHHmm;
		keyItemId = data.keyItemId;
		keyOpenTerm = data.keyOpenTerm;
		keyOpenEndTime = data.keyOpenEndTime;
		heroStonePrice = data.heroStonePrice;
		validEndTime = data.validEndTime;
		isKeyOpen = data.isKeyOpen;
		disableContinue = data.disableContinue;
		flavorText = data.flavorText;
		dungeonUserList = data.dungeonUserList;
		scheduleLabelPath = data.scheduleLabelPath;
		dispSchedule = data.dispSchedule;
		this.hardDungeon = data.hardDungeon;
		this.daileyQuest = data.daileyQuest;
		this.sideStory = data.sideStory;
	}

	/**
	 * コンストラクタ(ChapterBaseData→ChapterData)
	 */
	public ChapterData(ChapterBaseData data, List<QuestCampaign> questCampaign, ProtocolUserDungeonPack dungeonData, int staminaRate)
	{
		category = data.category;
		chapterId = data.chapterId;
		volumeType = data.volumeType;
		chapterName = data.chapterName;
		chapterTitle = data.chapterTitle;
		charId = data.charId;
		openCharaLevel = data.openCharaLevel;
		openCharaPromoteNum = data.openCharaPromoteNum;
		texPath = data.texPath;
		mapPath = data.mapPath;
		bigMapPos = data.bigMapPos;
		chapterType = data.chapterType;
		openWeek = data.openWeek;
		// These hour lists are the same list objects as in the ChapterBaseData, not copies.
		openStartHHmm = data.openStartHHmm;
		openEndHHmm = data.openEndHHmm;
		keyItemId = data.keyItemId;
		keyOpenTerm = data.keyOpenTerm;
		heroStonePrice = data.heroStonePrice;
		validEndTime = data.validEndTime;
		dispSchedule = data.dispSchedule;
		this.hardDungeon = data.hardDungeon;
		this.daileyQuest = data.daileyQuest;
		this.sideStory = data.sideStory;

		// Both flags are reset and then every campaign is checked. When several campaigns list
		// this chapter, the end time of the last matching one in the list is kept. questCampaign
		// must not be null.
		isCampaignByStamina = false;
		isCampaignByRelease = false;
		for (int i = 0; i < questCampaign.Count; i++)
		{
			//スタミナキャンペーン
			if (questCampaign[i].staminaEnableFlag && questCampaign[i].chapterListByStamina.Contains(chapterId))
			{
				isCampaignByStamina = true;
				campaignEndTimeByStamina = questCampaign[i].endTime;
			}
			//解放キャンペーン
			if (questCampaign[i].releaseEnableFlag && questCampaign[i].chapterListByRelease.Contains(chapterId))
			{
				isCampaignByRelease = true;
				campaignEndTimeByRelease = questCampaign[i].endTime;
			}
		}

		chapterName = data.chapterName;
		questList = new List<QuestData>();
		foreach (var questData in data.questList)
		{
			//============================
			//ここでMstクエストをUnionする。
			//============================
			QuestData quest = new QuestData(questData, CloneMstManager.GetInstance().GetMstQuestInfo(questData.questId));

			// Stamina cost uses integer arithmetic. In a stamina campaign, a rate above 50 applies
			// the rate: cost 10 at rate 60 gives 10*40/100 = 4. Any rate up to 50, including 0,
			// halves the cost: 10 gives 5 and 5 gives 2. Outside a campaign a positive rate
			// applies directly: 10 at rate 30 gives 7. Rate 0 leaves the cost unchanged.
			if (isCampaignByStamina)
			{
				if (staminaRate > 50)
				{
					quest.staminaConsume = quest.staminaConsume * (100 - staminaRate) / 100;
				}
				else
				{
					quest.staminaConsume /= 2;
				}
			}
			else if (staminaRate > 0)
			{
				quest.staminaConsume = (quest.staminaConsume * (100 - staminaRate) / 100);
			}
			questList.Add(quest);
		}

		// ログインボーナスで減ってたらキャンペーン扱いにしておく
		if (staminaRate > 0)
		{
			// This runs after the quest loop, so when the rate alone sets the flag, the costs have
			// already gone through the non-campaign branch above. The end time keeps its default
			// when no login bonus data is returned.
			isCampaignByStamina = true;
			if (DataManager.GetLoginBonusByNoRequest() != null)
			{
				// rookieCampEnd is read as a tick count.
				campaignEndTimeByStamina = new DateTime(DataManager.GetLoginBonusByNoRequest().rookieCampEnd);
			}
		}

		// keyOpenEndTime is not set here and stays 0 until IsOpenTime finds a guerrilla window.
		isKeyOpen = true;
		disableContinue = data.disableContinue;
		flavorText = data.flavorText;
		scheduleLabelPath = data.scheduleLabelPath;

		// Left null rather than empty when no dungeon pack is given; otherwise the pack's list is
		// shared, not copied.
		dungeonUserList = null;
		if (dungeonData != null)
		{
			dungeonUserList = dungeonData.dataList;
		}
	}

	/**
	 * 最終クエストの取得
	 */
	public QuestData GetLastQuest()
	{
		// A null or empty quest list gives null.
		QuestData quest = null;
		if (questList != null && questList.Count > 0)
		{
			quest = questList[questList.Count - 1];
		}
		return quest;
	}

	/**
	 * relese対象questの取得（基本的にファーストクエストにしか設定されないはず
	 */
	public int GetreleaseQuestId()
	{
		// Only the first quest's first release entry is read. The result is 0 when the list is
		// empty or when the first quest has no release entries.
		int targetId = 0;

		if (questList != null && questList.Count > 0)
		{
			if (questList[0].releaseQuestList != null && questList[0].releaseQuestList.Count > 0)
			{
				targetId = questList[0].releaseQuestList[0];
			}
		}

		return targetId;
	}

	/**
	 * 出現中か
	 */
	public bool IsOpen()
	{
		bool isOpen = false;
		// The chapter starts as open when any quest is open, so an empty quest list means closed.
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].isOpen)
			{
				isOpen = true;
				break;
			}
		}
		// When close mode reports IsOpenMemories, the quest-based answer is returned as is.
		// Otherwise a guerrilla chapter must also be inside a time window, and a CHAR chapter must
		// meet its character level and promote thresholds.
		if (!DataManager.GetCloseModeState().IsOpenMemories())
		{
			if (isOpen)
			{
				isOpen = IsOpenTime();
			}

			if (isOpen && category == BsConstans.QUEST_CATEGORY.CHAR)
			{
				isOpen = IsOpenByChara();
			}
		}
		return isOpen;
	}

	/**
	 * 出現中か(ハード)
	 */
	public bool IsOpenHard()
	{
		bool isOpen = false;
		for (int i = 0; i < questList.Count; i++)
		{
			// Only HARD-mode quests are looked at, and none of the time, close-mode or character
			// checks that IsOpen uses apply here.
			if (questList[i].mode == QUEST_MODE.HARD)
			{
				if (questList[i].isOpen)
				{
					isOpen = true;
					break;
				}
			}
		}
		return isOpen;
	}

	/**
	 * イベントビトウィーンキャラ用最初のクエストがオープンで来てるか
	 */
	public bool IsOpenFirst()
	{
		bool isOpen = false;
		// Reads only the first quest's isOpenFirst; an empty list gives false.
		if (questList.Count > 0)
		{
			return questList[0].isOpenFirst;
		}

		return isOpen;
	}

	/**
	 * シナリオクエストをクリアしているか
	 */
	public bool IsClearScenario()
	{
		bool isClearScenario = false;

		// Returns true at the first qualifying SCENARIO quest; a chapter with no scenario quests
		// gives false.
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].questType == BsConstans.QUEST_TYPE.SCENARIO)
			{
				// Any state other than NEW counts as cleared here.
				if (questList[i].questState != BsConstans.QUEST_STATE.NEW)
				{
					isClearScenario = true;
					break;
				}
			}
		}

		return isClearScenario;
	}

	/**
	 * マルチで出現中か
	 */
	public bool IsOpenMulti(bool isMatch)
	{
		bool isOpen = false;
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].isOpen)
			{
				// isMatch selects which block flag applies: true skips quests with
				// isBlockMultiMatch, and false skips quests with isBlockMultiSingle. An open but
				// blocked quest does not make the chapter open.
				if (questList[i].isBlockMultiMatch && isMatch)
				{
					continue;
				}

				if (questList[i].isBlockMultiSingle && !isMatch)
				{
					continue;
				}

				isOpen = true;
				break;
			}
		}
		// Only the time window is checked afterward; the close-mode and character checks used by
		// IsOpen are not applied.
		if (isOpen)
		{
			isOpen = IsOpenTime();
		}
		return isOpen;
	}

	/**
	 * 残りクエスト数を取得(クリア数ではない)チャプターが開いていない場合は0を返す
	 */
	public int GetRestQuestNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		int restNum = 0;
		// Counts open quests of the given mode whose state is neither CLEAR nor COMPLETE. Because
		// IsOpen runs first, a closed chapter, including one outside its guerrilla window, yields
		// 0, and IsOpen may also update keyOpenEndTime.
		if (IsOpen())
		{
			for (int i = 0; i < questList.Count; i++)
			{
				if (!questList[i].isOpen)
				{
					continue;
				}
				if (questList[i].mode != inMode)
				{
					continue;
				}
				if (questList[i].questState == BsConstans.QUEST_STATE.CLEAR)
				{
					continue;
				}
				if (questList[i].questState == BsConstans.QUEST_STATE.COMPLETE)
				{
					continue;
				}
				restNum++;
			}
		}
		return restNum;
	}

	/**
	 *  全てクリアしているか
	 */
	public bool GetIsAllClear(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		bool isAllClear = true;
		for (int i = 0; i < questList.Count; i++)
		{
			// Quests of other modes are ignored, and ENDING and ENDING2 specials may stay
			// uncleared. A list with no quests of the mode counts as all clear.
			if(questList[i].mode == inMode)
			{
				if (questList[i].questState != BsConstans.QUEST_STATE.CLEAR &&
					questList[i].questState != BsConstans.QUEST_STATE.COMPLETE)
				{
					if (questList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.ENDING
						&& questList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.ENDING2)
					{
						isAllClear = false;
						return isAllClear;
					}
				}
			}
		}
		return isAllClear;
	}

	/**
	 * 完全クリアの数を取得
	 */
	public int GetCompleteNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		// Non-STORY chapters return 0 here and in GetCompleteMaxNum, so star-complete counts exist
		// only for story chapters.
		if (category != BsConstans.QUEST_CATEGORY.STORY)
		{
			return 0;
		}

		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].mode == inMode)
			{
				//メインクエストのみ
				if (questList[i].questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					if (questList[i].IsStarMax())
					{
						num++;
					}
				}
			}
		}
		return num;
	}

	/**
	 * クリアした数を取得
	 */
	public int GetClearNum(QUEST_MODE inMode = QUEST_MODE.NORMAL, bool isBattleOnly = true)
	{
		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].mode == inMode)
			{
				// With isBattleOnly, only SCENARIO quests are skipped, so quests of any other type
				// still count. With the defaults, this counts from the same quests that
				// GetquestNum counts.
				if (isBattleOnly && questList[i].questType == BsConstans.QUEST_TYPE.SCENARIO)
				{
					continue;
				}
				if (questList[i].questState == BsConstans.QUEST_STATE.CLEAR ||
					questList[i].questState == BsConstans.QUEST_STATE.COMPLETE)
				{
					num++;
				}
			}
		}
		return num;
	}

	/**
	 * クエスト数の取得
	 */
	public int GetquestNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			// Counts every non-SCENARIO quest of the mode, whether open or not.
			if (questList[i].mode != inMode)
			{
				continue;
			}

			if (questList[i].questType == BsConstans.QUEST_TYPE.SCENARIO)
			{
				continue;
			}
			num++;
		}
		return num;
	}

	/**
	 * 開放数の取得
	 */
	public int GetActiveQuestNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			// Counts open quests of the mode of any type, scenarios included.
			if (questList[i].mode != inMode)
			{
				continue;
			}

			if (!questList[i].isOpen)
			{
				continue;
			}
			num++;
		}
		return num;
	}

	/**
	 * 完全クリア可能数を取得
	 */
	public int GetCompleteMaxNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		if (category != BsConstans.QUEST_CATEGORY.STORY)
		{
			return 0;
		}

		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			if (questList[i].mode == inMode)
			{
				//メインクエストのみ
				if (questList[i].questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					num++;
				}
			}
		}
		return num;
	}

	/**
	 * 新規クエスト数を取得
	 */
	public int GetNewNum(QUEST_MODE inMode = QUEST_MODE.NORMAL, bool isWithOutScenario = false)
	{
		int num = 0;
		for (int i = 0; i < questList.Count; i++)
		{
			// With isWithOutScenario set, only BATTLE quests pass, which also drops other
			// non-scenario types; otherwise every type is considered. A quest counts as new only
			// when it is open, in the mode, in NEW state, and not an ENDING, ENDING2 or OUTBREAK
			// special.
			if (!isWithOutScenario || questList[i].questType == BsConstans.QUEST_TYPE.BATTLE)
			{
				if (questList[i].mode == inMode &&
					questList[i].questState == BsConstans.QUEST_STATE.NEW &&
					questList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.ENDING &&
					questList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.OUTBREAK &&
					questList[i].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.ENDING2
					&& questList[i].isOpen)
				{
					num++;
				}
			}
		}
		return num;
	}

	/**
	 * 進行度を取得
	 */
	public float GetProgress(out int outNow, out int outMax, QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		// Both counts leave out scenario quests. For example, 3 cleared out of 8 non-scenario
		// quests sets the outputs to 3 and 8 and returns 0.375.
		outNow = GetClearNum(inMode);
		outMax = GetquestNum(inMode);
		return (float)outNow / (float)outMax;
	}

	/**
	 * 今回クリアした救援者以外の救援データの数を取得
	 */
	public int GetQuestClearFriend(int inId)
	{
		int clearFriend = 0;
		bool isStart = false;
		// Counts entries for quest inId whose friendId is not the current user's. After a counted
		// entry, the first entry for another quest ends the scan, so entries for one quest must
		// sit together in the list. A null list gives 0.
		if (dungeonUserList != null)
		{
			for (int i = 0; i < dungeonUserList.Count; i++)
			{
				if (dungeonUserList[i].challengeQuestId == inId)
				{
					if (dungeonUserList[i].friendId == DataManager.GetUserData().friendId)
					{
						continue;
					}
					clearFriend++;
					isStart = true;
				}
				else
				{
					if (isStart)
					{
						break;
					}
				}
			}
		}
		return clearFriend;
	}

	/**
	 * 時間により開いているかの判定
	 */
	public bool IsOpenTime()
	{
		bool isOpen = false;
		var curTime = TimeManager.Now;

		switch (this.chapterType)
		{
			// For GUERRILLA chapters the current time becomes minutes since midnight, so 13:45
			// gives 825. Each window is checked in order, start included and end excluded, so a
			// 780 to 900 window is open and one ending at 825 is not. The first match stores its
			// end, on the current date, in keyOpenEndTime as ticks. openEndHHmm needs at least as
			// many entries as openStartHHmm, and having no windows means closed.
			case BsConstans.CHAPTER_TYPE.GUERRILLA:

				int nowHHmm = curTime.Hour * 60 + curTime.Minute;
				for (int i = 0; i < openStartHHmm.Count; i++)
				{
					if (openStartHHmm[i] <= nowHHmm && nowHHmm < openEndHHmm[i])
					{
						isOpen = true;
						var endTime = new DateTime(curTime.Year, curTime.Month, curTime.Day, openEndHHmm[i] / 60, openEndHHmm[i] % 60, 0, DateTimeKind.Utc);
						keyOpenEndTime = endTime.Ticks;
						break;
					}
				}
				break;

			default:
				// Every other chapter type counts as open by time.
				isOpen = true;
				break;
		}
		return isOpen;
	}

	/**
	 * 鍵のかかっているチャプター用時間により開いているかの判定
	 */
	public bool IsKeyOpenTime()
	{
		// Starts from isKeyOpen. Only SUB chapters can be closed further, when the stored
		// keyOpenEndTime is earlier than the current time; other categories return isKeyOpen
		// unchanged.
		bool isOpen = isKeyOpen;
		var curTime = TimeManager.Now;
		var endTime = new DateTime(keyOpenEndTime);

		switch (this.category)
		{
			case BsConstans.QUEST_CATEGORY.SUB:
				if (isOpen)
				{
					//開放終了時間まで来てたかチェック
					if (endTime.CompareTo(curTime) < 0)
					{
						isOpen = false;
					}
				}
				break;
		}
		return isOpen;
	}
	/**
	 * チャプター開放かの判定
	 */
	public bool IsOpenByChara()
	{
		// Both the character's level and its promote count must be at or above the chapter's
		// thresholds. Missing character data, or no entry for charId, gives false.
		if (DataManager.GetAllCharaData() != null)
		{
			UserCharaData charaData = DataManager.GetAllCharaData().GetUserCharadata(charId);
			if (charaData != null)
			{
				if (charaData.level >= openCharaLevel && charaData.promoteNum >= openCharaPromoteNum)
				{
					return true;
				}
			}

		}
		return false;
	}

	/// <summary>
	/// イベント終了まで解放するチャプターかのフラグ
	/// </summary>
	/// <returns>The end time by event.</returns>
	public DateTime? getEndTimeByEvent()
	{
		bool ret = false;
		// The current event's end time is returned only for EVENT chapters while DataManager
		// reports an event enabled; every other case returns null.
		if (category == BsConstans.QUEST_CATEGORY.EVENT)
		{
			ret = DataManager.IsEventEnable();
		}

		if (!ret)
		{
			return null;
		}

		return DataManager.GetAllEventData().GetEventData().endTime;
	}
}
