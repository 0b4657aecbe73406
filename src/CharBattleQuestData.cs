/*
 * Serializable bundle of quest, raid, PVP and challenge values passed into the battle scene. The
 * default constructor gives every field a neutral value, notably empty rather than null arrays,
 * and the copy constructor relies on that: it reads each array's Length and builds new arrays, so
 * a copy never shares array storage with its source. The array element types are all value types,
 * so copied entries are independent values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 戦闘シーンに渡すクエスト+αの情報
/// </summary>
[System.Serializable]
public class CharBattleQuestData
{
	/// <summary>
	/// 協力レイド時のユーザのランキング情報
	/// </summary>
	[System.Serializable]
	public struct RaidUserRanking
	{
		/// <summary>コンストラクタ</summary>
		public RaidUserRanking(string inName, int inScore, bool inIsMine)
		{
			// A struct constructor must assign all three fields before it returns.
			name = inName;
			score = inScore;
			isMine = inIsMine;
		}

		/// <summary>プレイヤー名</summary>
		public string name;

		/// <summary>クエストの貢献度</summary>
		public int score;

		/// <summary>自分か否か</summary>
		public bool isMine;
	}
	
	/// <summary>
	/// Pairs a character id with its coefficient; instances are held in raidSpecialEffectList.
	/// </summary>
	[System.Serializable]
	public struct RaidSpecialEffect
	{
		public int charId;
		public float coefficient;
	}
	
	/// <summary>
	/// One supporting user's name, character id and damage, held in raidSupportUserList.
	/// </summary>
	[System.Serializable]
	public struct RaidSupportUser
	{
		public string name;
		public int charId;
		public int damage;
	}

	/// <summary>クエスト名</summary>
	public string name;
	public int charaExp;
	public int userExp;
	public int rewardCurrency;
	public bool dispClearRank;
	public bool disableContinue;
	public bool disableResult;
	/// <summary>クエストの種類</summary>
	public BsConstans.QUEST_CATEGORY category;
	/// <summary>チャプターの種類</summary>
	public BsConstans.CHAPTER_TYPE chapterType;
	/// <summary>ハイスコア</summary>
	public long bestScore;
	/// <summary>マルチ用武器ボーナスの位置</summary>
	public int multiLeaderPos;
	/// <summary>ｲﾍﾞﾝﾄﾀｲﾌﾟ各種判定用</summary>
	public EventData.Type eventType;
	/// <summary>ｲﾍﾞﾝﾄﾎﾞｰﾅｽ倍率</summary>
	public int eventBonusRatio;
	/// <summary>巡回イベントの最終ボス戦フラグ</summary>
	public bool isLastBossBattle;
	/// <summary>戦術形態の経験値</summary>
	public int tacticalFormExp;
	/// <summary>レイドボスのHP(記録用)</summary>
	public int bossNowHp;
	/// <summary>レイドボスの最大HP(記録用)</summary>
	public int bossMaxHp;
    /// <summary>レイドボスの部位ごとのHP</summary>
    public int[] bossPartsHp;
    /// <summary>レイドが協力か否か</summary>
    public bool isGuildRaid;
	/// <summary>レイドボスのレベル</summary>
	public int raidLevel;
	/// <summary>レイドクエストの制限時間(Min)</summary>
	public int raidPlayTime;
	/// <summary>レイドで与えるSP</summary>
	public int raidAddSp;
	/// <summary>レイドで倒される前に与えているダメージ</summary>
	public int raidPrevTotalDamage;
	/// <summary>レイドで特効のあるキャラとその倍率</summary>
	public RaidSpecialEffect[] raidSpecialEffectList;
	/// <summary>レイドでサポートしたユーザ</summary>
	public RaidSupportUser[] raidSupportUserList;
	/// <summary>レイドで与えたダメージ</summary>
	public RaidUserRanking[] raidUserRankingList;
	/// <summary>PvPでの、戦闘前のスコア</summary>
	public long pvpBeforeScore;
	/// <summary>PvPでの、戦闘前のランク</summary>
	public QuestPvpUserData.Rank pvpBeforeRank;
	/// <summary>PvPで勝ったときのスコア</summary>
	public long pvpAfterScoreByWin;
	/// <summary>PvPで勝ったときのランク</summary>
	public QuestPvpUserData.Rank pvpAfterRankByWin;
	/// <summary>PvPで負けたときのスコア</summary>
	public long pvpAfterScoreByLose;
	/// <summary>PvPで負けたときのランク</summary>
	public QuestPvpUserData.Rank pvpAfterRankByLose;
	/// <summary>PvPで戦った相手のプレイヤー名</summary>
	public string pvpEnemyName;
	/// <summary>PvPで戦った相手のスコア</summary>
	public long pvpEnemyScore;
	/// <summary>PvPで戦った相手のランク</summary>
	public QuestPvpUserData.Rank pvpEnemyRank;
	/// <summary>チャレンジモードの制限時間</summary>
	public int challengePlayTime;
	/// <summary>チャレンジモードのバトル回数</summary>
	public int challengeBattleCount;

    /// <summary>
    /// デフォルトコンストラクタ
    /// </summary>
	public CharBattleQuestData()
	{
		name = string.Empty;
		charaExp = 0;
		userExp = 0;
		rewardCurrency = 0;
		dispClearRank = false;
		disableContinue = false;
		disableResult = false;
		category = BsConstans.QUEST_CATEGORY.STORY;
		chapterType = BsConstans.CHAPTER_TYPE.NONE;
		bestScore = 0;
		multiLeaderPos = 0;
		eventType = EventData.Type.INVALID;
		eventBonusRatio = 0;
		isLastBossBattle = false;
		tacticalFormExp = 0;
		bossNowHp = 0;
		bossMaxHp = 0;
		// Arrays start empty, not null, so the copy constructor can read Length without a null
		// check.
		bossPartsHp = new int[] { };
		isGuildRaid = false;
		// Raid level starts at 1 and the raid time at 60 minutes.
		raidLevel = 1;
		raidPlayTime = 60;
		raidAddSp = 0;
		raidPrevTotalDamage = 0;
		raidSpecialEffectList = new RaidSpecialEffect[] { };
		raidSupportUserList = new RaidSupportUser[] { };
		raidUserRankingList = new RaidUserRanking[] { };
		pvpBeforeScore = 0L;
		// All four PVP rank fields default to D3 and all PVP scores to 0.
		pvpBeforeRank = QuestPvpUserData.Rank.D3;
		pvpAfterScoreByWin = 0L;
		pvpAfterRankByWin = QuestPvpUserData.Rank.D3;
		pvpAfterScoreByLose = 0L;
		pvpAfterRankByLose = QuestPvpUserData.Rank.D3;
		pvpEnemyName = string.Empty;
		pvpEnemyScore = 0L;
		pvpEnemyRank = QuestPvpUserData.Rank.D3;
		// Challenge time defaults to 90 and the battle count to 0.
		challengePlayTime = 90;
		challengeBattleCount = 0;
	}

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="inData"></param>
	public CharBattleQuestData(CharBattleQuestData inData)
	{
		// Requires a non-null source whose array fields are non-null; scalars, enums and strings
		// are copied by assignment.
		name = inData.name;
		charaExp = inData.charaExp;
		userExp = inData.userExp;
		rewardCurrency = inData.rewardCurrency;
		dispClearRank = inData.dispClearRank;
		disableContinue = inData.disableContinue;
		disableResult = inData.disableResult;
		category = inData.category;
		chapterType = inData.chapterType;
		bestScore = inData.bestScore;
		multiLeaderPos = inData.multiLeaderPos;
		eventType = inData.eventType;
		eventBonusRatio = inData.eventBonusRatio;
		isLastBossBattle = inData.isLastBossBattle;
		tacticalFormExp = inData.tacticalFormExp;
		bossNowHp = inData.bossNowHp;
		bossMaxHp = inData.bossMaxHp;
		// A fresh array of the same length is made and filled only when non-empty, so an empty
		// source yields a new empty array.
		bossPartsHp = new int[inData.bossPartsHp.Length];
		if (inData.bossPartsHp.Length > 0)	inData.bossPartsHp.CopyTo(bossPartsHp, 0);
		isGuildRaid = inData.isGuildRaid;
		raidLevel = inData.raidLevel;
		raidPlayTime = inData.raidPlayTime;
		raidAddSp = inData.raidAddSp;
		raidPrevTotalDamage = inData.raidPrevTotalDamage;
		// The three raid arrays are copied the same way; their elements are structs, so the copy's
		// entries can be changed without touching the source.
		raidSpecialEffectList = new RaidSpecialEffect[inData.raidSpecialEffectList.Length];
		if (inData.raidSpecialEffectList.Length > 0) inData.raidSpecialEffectList.CopyTo(raidSpecialEffectList, 0);
		raidSupportUserList = new RaidSupportUser[inData.raidSupportUserList.Length];
		if (inData.raidSupportUserList.Length > 0) inData.raidSupportUserList.CopyTo(raidSupportUserList, 0);
		raidUserRankingList = new RaidUserRanking[inData.raidUserRankingList.Length];
		if (inData.raidUserRankingList.Length > 0) inData.raidUserRankingList.CopyTo(raidUserRankingList, 0);
		pvpBeforeScore = inData.pvpBeforeScore;
		pvpBeforeRank = inData.pvpBeforeRank;
		pvpAfterScoreByWin = inData.pvpAfterScoreByWin;
		pvpAfterRankByWin = inData.pvpAfterRankByWin;
		pvpAfterScoreByLose = inData.pvpAfterScoreByLose;
		pvpAfterRankByLose = inData.pvpAfterRankByLose;
		pvpEnemyName = inData.pvpEnemyName;
		pvpEnemyScore = inData.pvpEnemyScore;
		pvpEnemyRank = inData.pvpEnemyRank;
		challengePlayTime = inData.challengePlayTime;
		challengeBattleCount = inData.challengeBattleCount;
	}
}
