/*
 * Holds the prove-quest ranking data on the client: total, friend and per-weekday rankings, each
 * with a current and a previous version, plus the previous score borders for each rank. The
 * constructor creates all seven weekday entries in each of the four dictionaries, so
 * updatePackData can index them directly. updatePackData splits each response entry's type into
 * decimal digits to choose which QuestProveRankingInfo to refill. It then clears that info's list
 * and rebuilds it from the protocol user records through the QuestProveUserData constructor.
 * CreateDummy builds debug data instead.
 */
using System;
using System.Collections.Generic;

public class QuestProveRankingPackData
{
	/// <summary>
	/// Pairs a rank with the minimum score that reached it in the previous ranking.
	/// </summary>
	public class RankBorder
	{
		public QuestProveUserData.Rank	rank;
		public long						borderScore;
		public RankBorder(){}
		public RankBorder(QuestProveUserData.Rank r, long bs)
		{
			this.rank = r;
			this.borderScore = bs;
		}
	}

	/// <summary>
	/// Rebuilt by updatePackData only when the response carries borders; otherwise the earlier
	/// value stays, which starts as null.
	/// </summary>
	public List<RankBorder>	prevRankBorder;
	public bool				isEnablePrevRankingByVersionFormat;

	public QuestProveRankingInfo	currentTotalRanking		= new QuestProveRankingInfo();
	public QuestProveRankingInfo	prevTotalRanking		= new QuestProveRankingInfo();

	public QuestProveRankingInfo	currentFriendRanking	= new QuestProveRankingInfo();
	public QuestProveRankingInfo	prevFriendRanking		= new QuestProveRankingInfo();

	public Dictionary<DayOfWeek,	QuestProveRankingInfo>	currentWeekRanking		= new Dictionary<DayOfWeek, QuestProveRankingInfo>();
	public Dictionary<DayOfWeek,	QuestProveRankingInfo>	prevWeekRanking			= new Dictionary<DayOfWeek, QuestProveRankingInfo>();
	public Dictionary<DayOfWeek,	QuestProveRankingInfo>	currentWeekFriendRanking= new Dictionary<DayOfWeek, QuestProveRankingInfo>();
	public Dictionary<DayOfWeek,	QuestProveRankingInfo>	prevWeekFriendRanking	= new Dictionary<DayOfWeek, QuestProveRankingInfo>();

	/// <summary>
	/// Casting 0 to 6 to DayOfWeek seeds Sunday through Saturday, so later lookups by any DayOfWeek
	/// find a key.
	/// </summary>
	public QuestProveRankingPackData()
	{
		for(int i = 0; i < 7; ++ i)
		{
			this.currentWeekRanking.Add((DayOfWeek)i, new QuestProveRankingInfo());
			this.prevWeekRanking.Add((DayOfWeek)i, new QuestProveRankingInfo());
			this.currentWeekFriendRanking.Add((DayOfWeek)i, new QuestProveRankingInfo());
			this.prevWeekFriendRanking.Add((DayOfWeek)i, new QuestProveRankingInfo());
		}
	}

	#region デバッグ用

	/// <summary>
	/// Every total and friend field and each non-friend weekday entry point to one shared info with
	/// 100 dummy users, so changing one changes them all. The friend weekday dictionaries keep
	/// their own empty entries, and isEnable stays false.
	/// </summary>
	public static QuestProveRankingPackData CreateDummy()
	{
		QuestProveRankingPackData packData = new QuestProveRankingPackData();
		QuestProveRankingInfo rankingInfo = new QuestProveRankingInfo();
		rankingInfo.updateTime = TimeManager.Now;
		for(int i = 0; i < 100; ++ i)
		{
			rankingInfo.rankingList.Add(QuestProveUserData.CreateDummy(i));
		}

		packData.currentTotalRanking	= rankingInfo;
		packData.prevTotalRanking		= rankingInfo;
		packData.currentFriendRanking	= rankingInfo;
		packData.currentTotalRanking	= rankingInfo;
		packData.prevFriendRanking		= rankingInfo;

		for(int i = 0; i < 7; ++ i)
		{
			packData.currentWeekRanking[(DayOfWeek)i] = rankingInfo;
			packData.prevWeekRanking[(DayOfWeek)i] = rankingInfo;
		}
		
		return packData;
	}
	#endregion

	/// <summary>
	/// The server response replaces only the rankings named in infoList; rankings it does not
	/// mention keep their previous contents.
	/// </summary>
	public void updatePackData(ProveRankingCmd.Response src)
	{

		//過去ランキングのランク振り分けを適用するか	ダウングレード時は適用しない
		this.isEnablePrevRankingByVersionFormat = src.prevEnableByFormat;
		if(src.prevRankBorder != null)
		{
			this.prevRankBorder = new List<RankBorder>();
			for(int i = 0; i < src.prevRankBorder.Length; ++ i)
			{
				// Border index i maps to enum value i+6, because OLD_D to OLD_SS take 0 to 5;
				// index 0 gives D2 and index 4 gives B2.
				QuestProveUserData.Rank r = (QuestProveUserData.Rank)(i+6); //D2スタート
				this.prevRankBorder.Add(new RankBorder(r, src.prevRankBorder[i]));
			}
		}

		for (int i = 0; i < src.infoList.Count; ++ i)
		{
			QuestProveRankingInfo rankingData = null;

			// type is read digit by digit: ones digit for week (1 is current, anything else is
			// previous), tens for day (7 is total/friend), hundreds for option (1 is total,
			// anything else is friend). For example, 171 selects currentTotalRanking and 232
			// selects prevWeekFriendRanking for display day 3.
			int week   = (src.infoList[i].type/  1 % 10);
			int day    = (src.infoList[i].type/ 10 % 10);
			int option = (src.infoList[i].type/100 % 10);
			if (day == 7)
			{
				//総合/フレンド
				if (option == 1) {
					rankingData = (week == 1) ? this.currentTotalRanking : this.prevTotalRanking;
				} else {
					rankingData = (week == 1) ? this.currentFriendRanking : this.prevFriendRanking;
				}
			}
			else
			{
				//平日
				if (option == 1) {
					// The day digit is a display index, so it is translated through
					// QuestProve.DispIndexTable before the dictionary lookup.
					DayOfWeek dayOfWeek = QuestProve.DispIndexTable[day];
					rankingData = (week == 1) ? this.currentWeekRanking[dayOfWeek] : this.prevWeekRanking[dayOfWeek];
				} else {
					DayOfWeek dayOfWeek = QuestProve.DispIndexTable[day];
					rankingData = (week == 1) ? this.currentWeekFriendRanking[dayOfWeek] : this.prevWeekFriendRanking[dayOfWeek];
				}
			}

			if(rankingData != null)
			{
				// The list is cleared even when the incoming list is empty. isEnable and
				// updateTime are written only inside the loop, so an empty list keeps their old
				// values.
				rankingData.rankingList.Clear();
				for (int j = 0; j < src.infoList[i].rankingList.Count; ++ j)
				{
					rankingData.isEnable = true;
					// The server time is turned into ticks by ProjectUtil.ConvertTimeToTicks
					// before it becomes a DateTime.
					rankingData.updateTime = new DateTime(ProjectUtil.ConvertTimeToTicks(src.infoList[i].updateTime));
					rankingData.rankingList.Add(new QuestProveUserData(src.infoList[i].rankingList[j]));
				}
			}
		}

	}
}

/// <summary>
/// isEnable stays false until updatePackData writes at least one user into this info.
/// </summary>
public class QuestProveRankingInfo
{
	public bool isEnable;
	public DateTime updateTime;
	public List<QuestProveUserData> rankingList = new List<QuestProveUserData>();

	public QuestProveRankingInfo()
	{
		this.isEnable = false;
	}

}

public class QuestProveUserData
{
	/// <summary>
	/// The values are numbered in order: OLD_D to OLD_SS are 0 to 5, and D2 to SS are 6 to 16. Both
	/// the protocol rank and the border index offset depend on this order.
	/// </summary>
	public enum Rank
	{
//前シーズン
// D -> S
// <-- 紫:B2ランク --> ※
// 新ランク制
		OLD_D,
		OLD_C,
		OLD_B,
		OLD_A,
		OLD_S,
		OLD_SS,

// 緑ランク  D2 --> 
		D2,
		D1,
		C2,
		C1,
		B2,
		B1,
// 赤ランク  紫ランク <-- 紫:B2ランク --> ※
		A2,
		A1,
		S2,
		S1,
// 虹ランク  <-- SS -->
		SS,
	};

	public FriendUserData				baseData;
	public long							score;
	public Rank							scoreRank;
	public QuestProveUserDeck			deckInfo;
	public bool							isMine;
	public string						guildName = string.Empty;

	public QuestProveUserData(ProtocolProveRankingUserInfo src)
	{
		// A protocol value m of 1 marks the player's own entry.
		this.isMine		= (src.m == 1);
		this.score		= src.score;
		this.scoreRank	= (Rank)src.rank;
		this.guildName	= src.gn;

		this.baseData	= new FriendUserData(src.baseData, false);
		// deckInfo stays null when the record has no deck.
		if (src.deck != null)
		{
			this.deckInfo	= new QuestProveUserDeck(src.deck);
		}
	}

	public QuestProveUserData(){}

	/// <summary>
	/// True only for a guild name that is neither null nor empty.
	/// </summary>
	public bool isJoinGuild
	{
		get
		{
			return (this.guildName != null && this.guildName != string.Empty);
		}
	}

	public static QuestProveUserData CreateDummy(int order)
	{
		QuestProveUserData userData = new QuestProveUserData();
		userData.baseData	= FriendUserData.CreateDummyData();
		// order 0 gives score 12423 and OLD_D; order 99 gives 246 and OLD_A, because order % 6
		// only reaches the OLD_ ranks.
		userData.score		= (101 - order) * 123;
		userData.scoreRank	= (Rank)(order % 6);
		userData.deckInfo	= QuestProveUserDeck.CreateDummy();
		return userData;
	}

}
