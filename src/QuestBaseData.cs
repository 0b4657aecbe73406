/*
 * Holds one quest's definition as built from QuestEditData, with rewards, enemies, release
 * targets, mode links and multiplayer settings. ChapterBaseData creates these objects from its
 * edit data and then sets chapter, category and the merged disableContinue flag. ChapterData later
 * merges each one with master quest info. IsGuest tells whether any guest character is set.
 */
using System.Collections.Generic;
using UnityEngine;

//=============================================================================
/**
 *  クエストデータ(スクリプト生成用)
 */
public class QuestBaseData
{
	public BsConstans.QUEST_CATEGORY category; // クエストのカテゴリ
	public BsConstans.QUEST_ATTRIBUTE questAttribute;  //クエスト属性
	public ChapterBaseData chapter; //含むチャプター
	public int questId;  //クエストID
	public string scenarioId; //シナリオデータのファイル名
	public string questNumberName;  ///クエスト番号付きの名前
	public string questName;  //クエスト名
	public int eventPoint;  //獲得イベントポイント数
	public BsConstans.QUEST_TYPE questType;  //クエスト種別
	public BsConstans.SPECIAL_QUEST_TYPE specialQuestType;  //特殊クエストタイプ
	public int difficulty;  //戦闘難易度
	public int staminaConsume;  //消費スタミナ
	public List<int> first;
	public int waveNum;  //ウェーブ数
	public List<int> enemyIdList;  //敵リスト
	public List<int> itemIdList;  //入手アイテムリストID
	public List<int> releaseQuestList;  //クエストクリア後開放されるクエストリストID
	public QUEST_MODE mode;  //ハードモードかどうか
	public List<int> modeQuestList;
	public int jumpQuestId;  //ハード挑戦時はここに飛ぶ
	public int belongQuestId;  //ハード挑戦時はここからきたことを記憶する
	public Vector2 mapPos;  //マップ上の位置
	public string regionName;  //地域の名称(存在しない場合は空白)
	public int rewardUserExp;    //プレイヤー経験値
	public int rewardHeroExp;    //キャラ経験値
	public int rewardGold;       //所持金獲得
	public int rewardTacticalFormExp;    //編成経験値
	public int firstClearItemId; //初回クリアアイテムID
	public int firstClearItemNum;//初回クリアアイテム数
	public bool disableContinue; //リトライ不可フラグ
	public BsConstans.QUEST_DISABLE_TYPE questDisableType;	// クエスト有効化状態
	/// <summary>
	/// Always two slots. The edit-data constructor replaces this array with the source's own array
	/// rather than copying it.
	/// </summary>
	public int[] pickupCharaIdList = new int[2] { 0, 0 };     //必ず編成に居ないといけないキャラクターID
	public int dummyDeckId;//代理編成発生デッキID
	public int eventGachaCoin;// 降臨クリアで入手できるガチャコインの枚数
	public List<MediumData.MATCHING_CLASS> multiClassList;//募集クラスリスト
	public int multiClassLeaderIndex;//リーダーインデックス
	public bool isBlockMultiMatch;//マルチマッチフラグ
	public bool isBlockMultiSingle;//シングルマッチフラグ
	public bool disableHelper;//救援フラグ
	public List<int> guestCharIdList;//ゲストのキャラIDリスト
	public bool isBossBattle;//ボスフラグON

	//-------------------------------------------------------------------------
	/**
	 *  コンストラクタ
	 */
	public QuestBaseData()
	{
		chapter = null;
		// category is cast from -1 here. The edit-data constructor does not set it, and
		// ChapterBaseData's constructor fills it in afterwards.
		category = (BsConstans.QUEST_CATEGORY)(-1);
		questAttribute = BsConstans.QUEST_ATTRIBUTE.NONE;
		questId = 0;
		scenarioId = string.Empty;
		questNumberName = string.Empty;
		questName = string.Empty;
		eventPoint = 0;
		questType = BsConstans.QUEST_TYPE.BATTLE;
		specialQuestType = BsConstans.SPECIAL_QUEST_TYPE.NONE;
		difficulty = 0;
		staminaConsume = 0;
		first = new List<int>();
		waveNum = 0;
		enemyIdList = new List<int>();
		itemIdList = new List<int>();
		releaseQuestList = new List<int>();
		mode = QUEST_MODE.NORMAL;
		modeQuestList = new List<int>();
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
		disableContinue = false;
		questDisableType = BsConstans.QUEST_DISABLE_TYPE.NONE;
		pickupCharaIdList = new int[2] { 0, 0 };
		dummyDeckId = 0;
		eventGachaCoin = 0;
		isBlockMultiMatch = false;
		isBlockMultiSingle = false;
		guestCharIdList = new List<int>();
		isBossBattle = false;
	}
	public QuestBaseData(QuestEditData data)
	{
		this.questAttribute = data.questAttribute;
		chapter = null;
		questId = data.questId;
		scenarioId = data.scenarioId;
		questNumberName = data.questNumberName;
		questName = data.questName;
		eventPoint = data.eventPoint;
		questType = data.questType;
		specialQuestType = data.specialQuestType;
		difficulty = data.difficulty;
		staminaConsume = data.staminaConsume;
		// Integer lists are copied element by element into new lists, so later changes to the edit
		// data's lists do not reach this quest; a null source list would make foreach throw.
		first = new List<int>();
		foreach (var item in data.first)
		{
			first.Add(item);
		}
		waveNum = data.waveNum;
		mode = data.mode;
		modeQuestList = new List<int>();
		foreach (var item in data.modeQuestList)
		{
			modeQuestList.Add(item);
		}
		jumpQuestId = data.jumpQuestId;
		belongQuestId = data.belongQuestId;
		mapPos = data.mapPos;
		regionName = data.regionName;
		enemyIdList = new List<int>();
		foreach (var item in data.enemyIdList)
		{
			enemyIdList.Add(item);
		}
		itemIdList = new List<int>();
		foreach (var item in data.itemIdList)
		{
			itemIdList.Add(item);
		}
		releaseQuestList = new List<int>();
		foreach (var item in data.releaseQuestList)
		{
			releaseQuestList.Add(item);
		}
		rewardUserExp = data.rewardUserExp;
		rewardHeroExp = data.rewardHeroExp;
		rewardGold = data.rewardGold;
		rewardTacticalFormExp = data.rewardTacticalFormExp;
		firstClearItemId = data.firstClearItemId;
		firstClearItemNum = data.firstClearItemNum;
		// multiClassList and pickupCharaIdList are assigned by reference and stay shared with the
		// edit data.
		multiClassList = data.multiClassList;
		pickupCharaIdList = data.pickupCharaIdList;
		dummyDeckId = data.dummyDeckId;
		multiClassLeaderIndex = data.multiClassLeaderIndex;
		eventGachaCoin = data.eventGachaCoin;
		questDisableType = data.questDisableType;
		isBlockMultiMatch = data.isBlockMultiMatch;
		isBlockMultiSingle = data.isBlockMultiSingle;
		guestCharIdList = new List<int>();
		foreach (var item in data.guestCharIdList)
		{
			// Zero ids are dropped, so a source list of {0, 12} becomes [12], and a list of only
			// zeros leaves IsGuest false.
			if (item != 0)
			{
				guestCharIdList.Add(item);
			}
		}
		disableHelper = data.disableHelper;
		disableContinue = data.disableContinue;
		isBossBattle = data.isBossBattle;
	}

	/// <summary>
	/// ゲストがいるか
	/// </summary>
	/// <returns><c>true</c>, if guest was set, <c>false</c> otherwise.</returns>
	public bool IsGuest()
	{
		// True when at least one nonzero guest id survived construction; a null list gives false.
		return guestCharIdList != null && guestCharIdList.Count > 0;
	}

}
