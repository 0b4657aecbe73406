/*
 * Turns a ProtocolProveInfo response into score state: total score and rank, a summary of the
 * previous period, one InfoByWeek per weekday, and a reward pack built by scanning master reward
 * rows. Weekdays are indexed Monday-first through DispIndexTable, which maps both the server's
 * week list and reward types 10 to 16 onto days. GetHighScoreReward later reads the pack to find
 * which high-score borders a new best crosses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestProve
{
	public class PrevInfo
	{
		public int number;
		public long totalScore;
		public QuestProveUserData.Rank totalScoreRank;
		public int order;
		public QuestProveReward rankingReward;
		public QuestProveReward scoreRankReward;
		public bool isEnable;

		/// <summary>
		/// A nonzero order means a ranking position was recorded for the previous period; zero
		/// means none.
		/// </summary>
		public bool isRankIn
		{
			get {
				return (order != 0);
			}
		}
	}

	public class InfoByWeek
	{
		public bool isPlayFinish;
		public DayOfWeek dayOfWeek;
		public int chapterId;
		public long score;
		public long highScore;
		public QuestProveUserDeck highScoreDeck;
		public DateTime highScoreDate;
		public int highScorePhase;

		public int DispIndex
		{
			get {
				return DispIndexTable.IndexOf(dayOfWeek);
			}
		}

		public bool isEnableHighScore
		{
			get {
				return highScore > 0;
			}
		}

		/// <summary>
		/// Moves from now's date to this entry's day within the same Monday-first week: with now on
		/// Wednesday (index 2) and this entry on Friday (index 4), diffDayCount is 2, giving
		/// midnight two days later. now's calendar fields are reused and marked UTC without
		/// conversion.
		/// </summary>
		public DateTime GetStartTime(DateTime now)
		{
			int diffDayCount = this.DispIndex - DispIndexTable.IndexOf(now.DayOfWeek);
			DateTime startTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc);
			startTime = startTime.AddDays(diffDayCount);
			return startTime;
		}

		/// <summary>
		/// Same day as GetStartTime, then one day minus one millisecond later, so the end is the
		/// last millisecond of that day.
		/// </summary>
		public DateTime GetEndTime(DateTime now)
		{
			int diffDayCount = this.DispIndex - DispIndexTable.IndexOf(now.DayOfWeek);
			DateTime endTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc);
			endTime = endTime.AddDays(diffDayCount);
			endTime = endTime.AddDays(1);
			endTime = endTime.AddMilliseconds(-1);
			return endTime;
		}
	}

	private long totalScore;
	private QuestProveUserData.Rank totalScoreRank;
	private int rewardId;
	private PrevInfo prevInfo;
	private int prevRewardId;
	private List<InfoByWeek> infoByWeekList;
	private QuestProveRewardPack questProveRewardPack;
	private bool isPrevNotification;

	public static readonly List<DayOfWeek> DispIndexTable = new List<DayOfWeek>() {
		DayOfWeek.Monday,
		DayOfWeek.Tuesday,
		DayOfWeek.Wednesday,
		DayOfWeek.Thursday,
		DayOfWeek.Friday,
		DayOfWeek.Saturday,
		DayOfWeek.Sunday,
	};

	public QuestProve(ProtocolProveInfo src)
	{
		totalScore = src.totalScore;
		totalScoreRank = (QuestProveUserData.Rank)src.scoreRank;
		rewardId = src.rewardId;

		prevInfo = new PrevInfo();
		prevInfo.number = src.prevNumber;
		prevInfo.totalScore = src.prevTotalScore;
		prevInfo.totalScoreRank = (QuestProveUserData.Rank)src.prevScoreRank;
		prevInfo.order = src.prevOrder;
		prevInfo.isEnable = src.isPrevEnable;

		prevRewardId = src.prevRewardId;
		isPrevNotification = src.isPrevNotification;

		infoByWeekList = new List<InfoByWeek>();
		// Entry i is taken as day DispIndexTable[i], so the server list must be Monday-first; more
		// than seven entries would index past the table and throw.
		for(int i = 0; i < src.weekInfo.Count; i++)
		{
			InfoByWeek infoByWeek = new InfoByWeek();
			infoByWeek.dayOfWeek = DispIndexTable[i];
			infoByWeek.chapterId = src.weekInfo[i].cpId;
			infoByWeek.score = src.weekInfo[i].score;
			infoByWeek.isPlayFinish = (src.weekInfo[i].ipf == 1);
			infoByWeek.highScore = src.weekInfo[i].hScore;
			infoByWeek.highScorePhase = src.weekInfo[i].hScoreP;
			// Date and deck are read only for a positive high score; otherwise highScoreDate stays
			// default and highScoreDeck null.
			if (infoByWeek.isEnableHighScore)
			{
				infoByWeek.highScoreDate = new DateTime(ProjectUtil.ConvertTimeToTicks(src.weekInfo[i].hScoreT));
				infoByWeek.highScoreDeck = new QuestProveUserDeck(src.weekInfo[i].hScoreD);
			}
			infoByWeekList.Add(infoByWeek);
		}

		// 報酬情報を生成
		List<QuestProveReward> prevRawRankingRewardList = new List<QuestProveReward>();
		questProveRewardPack = new QuestProveRewardPack();
		System.Collections.ObjectModel.ReadOnlyCollection<ProtocolMstProveReward> mstProveReward = CloneMstManager.GetInstance().cloneMstData.mProveReward.getList().AsReadOnly();
		// For the current rewardId, type 0 rows go to score-rank rewards, type 1 to ranking
		// rewards, and 10 to 16 to the high-score map by weekday, 10 being Monday and 16 Sunday.
		foreach(ProtocolMstProveReward mst in mstProveReward)
		{
			if (mst.proveId == rewardId)
			{
				if (mst.rewardType == 0)
				{
					questProveRewardPack.scoreRankRewardList.Add(new QuestProveReward(mst));
				}
				else if (mst.rewardType == 1)
				{
					questProveRewardPack.rankingRewardList.Add(new QuestProveReward(mst));
				}
				else if (10 <= mst.rewardType && mst.rewardType < 17)
				{
					DayOfWeek dayOfWeek = DispIndexTable[mst.rewardType - 10];
					if (questProveRewardPack.highScoreRewardMap.ContainsKey(dayOfWeek) == false)
					{
						questProveRewardPack.highScoreRewardMap.Add(dayOfWeek, new List<QuestProveReward>());
					}
					questProveRewardPack.highScoreRewardMap[dayOfWeek].Add(new QuestProveReward(mst));
				}
			}

			// For the previous period, only the score-rank row whose rangeBorder equals the
			// previous rank is kept, the last match winning; ranking rows are matched after their
			// ranges are derived.
			if (prevInfo.isEnable && mst.proveId == prevRewardId)
			{
				if ((mst.rewardType == 0) && (mst.rangeBorder == (int)prevInfo.totalScoreRank))
				{
					prevInfo.scoreRankReward = new QuestProveReward(mst);
				}
				if (mst.rewardType == 1)
				{
					prevRawRankingRewardList.Add(new QuestProveReward(mst));
				}
			}

			// Previous-period Sunday rows (type 16) are kept even when prevInfo is disabled, for
			// the Monday check in GetHighScoreReward.
			if ((mst.proveId == prevRewardId) && (10 <= mst.rewardType && mst.rewardType < 17))
			{
				if (DispIndexTable[mst.rewardType - 10] == DayOfWeek.Sunday)
				{
					questProveRewardPack.preSundayhighScoreRewardList.Add(new QuestProveReward(mst));
				}
			}
		}
		// The range derivation below depends on ranking lists being ascending by rangeLow;
		// score-rank rewards go descending by rangeRank.
		questProveRewardPack.rankingRewardList.Sort(delegate(QuestProveReward a, QuestProveReward b)
		{
			return a.rangeLow - b.rangeLow;
		});
		prevRawRankingRewardList.Sort(delegate(QuestProveReward a, QuestProveReward b)
		{
			return a.rangeLow - b.rangeLow;
		});
		questProveRewardPack.scoreRankRewardList.Sort(delegate(QuestProveReward a, QuestProveReward b)
		{
			return b.rangeRank - a.rangeRank;
		});
		foreach(List<QuestProveReward> rewardList in questProveRewardPack.highScoreRewardMap.Values)
		{
			rewardList.Sort(delegate(QuestProveReward a, QuestProveReward b)
			{
				return a.highScoreBorder - b.highScoreBorder;
			});
		}

		// Derives each ranking row's rangeHigh from the row before: with rangeLow values 1, 10 and
		// 100 the rows cover ranks 1–1, 2–10 and 11–100, so rangeHigh is the best rank and
		// rangeLow the worst.
		for(int i = 0; i < 2; i++)
		{
			List<QuestProveReward> targetList;
			if (0 == i)
			{
				targetList = questProveRewardPack.rankingRewardList;
			}
			else
			{
				targetList = prevRawRankingRewardList;
			}
			for(int j = 0; j < targetList.Count; j++)
			{
				if (j == 0)
				{
					targetList[j].rangeHigh = 1;
				}
				else
				{
					targetList[j].rangeHigh = (targetList[j - 1].rangeLow + 1);
				}
			}
		}

		if (prevInfo.isEnable)
		{
			if (prevInfo.isRankIn)
			{
				for(int i = 0; i < prevRawRankingRewardList.Count; i++)
				{
					QuestProveReward reward = prevRawRankingRewardList[i];
					// Matches when order lies in rangeHigh..rangeLow inclusive; order 5 falls in
					// the 2–10 row above. Without a match rankingReward stays null.
					if (reward.rangeLow >= prevInfo.order && reward.rangeHigh <= prevInfo.order)
					{
						prevInfo.rankingReward = reward;
					}
				}
			}
		}
	}

	public QuestProve()
	{
	}

	public static int GetShopId(){ return 4; }

	public bool IsTotalScoreRankEnable()
	{
		// A rank cast from -1 marks that no total-score rank is set.
		return (totalScoreRank != (QuestProveUserData.Rank)(-1));
	}

	public InfoByWeek GetCurrentInfo(DateTime now)
	{
		// Returns null when no entry has now's weekday.
		return infoByWeekList.Find(delegate(InfoByWeek item) {
			return (item.dayOfWeek == now.DayOfWeek);
		});
	}

	public InfoByWeek GetInfoById(int chapterId)
	{
		foreach(InfoByWeek item in infoByWeekList)
		{
            if (item.chapterId != chapterId) continue;
			return item;
		}
		return null;
	}

	public List<InfoByWeek> GetInfoByWeekList()
	{
		return infoByWeekList;
	}

	public long GetTotalScore()
	{
		return totalScore;
	}

	public QuestProveUserData.Rank GetTotalScoreRank()
	{
		return totalScoreRank;
	}

	public PrevInfo GetPrevInfo()
	{
		return prevInfo;
	}

	public QuestProveRewardPack GetQuestProveRewardPack()
	{
		return questProveRewardPack;
	}

	public bool IsPrevNotification()
	{		
		return this.isPrevNotification;
	}

	/// <summary>
	/// Clears the flag locally before the user data uploads prevInfo.number as the last browsed
	/// number.
	/// </summary>
	public void FinishPrevNotification()
	{		
		isPrevNotification = false;
		DataManager.GetUserData().UploadProveRewardLastBrowseNumber(prevInfo.number);
	}

	/// <summary>
	/// A reward is returned when its border lies in (oldHighScore, newHighScore]: with borders
	/// 1000, 5000 and 10000, old 3000 and new 12000 give 5000 and 10000, and an unchanged score
	/// gives none.
	/// </summary>
	public List<QuestProveReward> GetHighScoreReward(int chapterId, long oldHighScore, long newHighScore)
	{
		List<QuestProveReward> highScoreRewardList = new List<QuestProveReward>();

		if (IsEnableData())
		{
			InfoByWeek infoByWeek = GetInfoById(chapterId);
			if (infoByWeek != null && questProveRewardPack.isEnableHighScoreReward && questProveRewardPack.highScoreRewardMap.ContainsKey(infoByWeek.dayOfWeek))
			{
				List<QuestProveReward> rewardList = questProveRewardPack.highScoreRewardMap[infoByWeek.dayOfWeek];
				foreach(QuestProveReward reward in rewardList)
				{
					if (oldHighScore < reward.highScoreBorder && reward.highScoreBorder <= newHighScore)
					{
						highScoreRewardList.Add(reward);
					}
				}
			}

			// A non-empty current-week result is returned at once, so previous-Sunday rewards are
			// only checked when nothing matched here.
			if (highScoreRewardList.Count > 0)
			{
				return highScoreRewardList;
			}
		}

		if (questProveRewardPack.preSundayhighScoreRewardList != null)
		{
			// Only on a Monday by TimeManager.Now is the same border window applied to the
			// previous period's Sunday rewards.
			if (TimeManager.Now.DayOfWeek == DayOfWeek.Monday)
			{
				foreach(QuestProveReward reward in questProveRewardPack.preSundayhighScoreRewardList)
				{
					if (oldHighScore < reward.highScoreBorder && reward.highScoreBorder <= newHighScore)
					{
						highScoreRewardList.Add(reward);
					}
				}
			}
		}

		return highScoreRewardList;
	}

	public bool IsEnableData()
	{
		// False for an instance from the parameterless constructor, whose week list is null.
		return infoByWeekList != null && infoByWeekList.Count > 0;
	}


	/// <summary>
	/// Builds an instance without server data: fixed scores and rank, seven weekday entries with
	/// chapter ids 4001 to 4007, a disabled previous period and an empty reward pack.
	/// </summary>
	public static QuestProve CreateDummy()
	{
		QuestProve questProve = new QuestProve();

		questProve.totalScore = 123456;
		questProve.totalScoreRank = QuestProveUserData.Rank.OLD_A;
		questProve.rewardId = 1;

		questProve.prevInfo = new PrevInfo();
		questProve.prevInfo.isEnable = false; // UIのチェック用

		questProve.infoByWeekList = new List<InfoByWeek>();
		for (int i = 0; i < 7; ++i)
		{
			InfoByWeek infoByWeek = new InfoByWeek();
			infoByWeek.dayOfWeek = DispIndexTable[i];
			infoByWeek.chapterId = 4001 + i;
			infoByWeek.score = 1234;
			infoByWeek.isPlayFinish = false;
			infoByWeek.highScore = 2345;
			infoByWeek.highScoreDate = TimeManager.Now;
			infoByWeek.highScoreDeck = QuestProveUserDeck.CreateDummy();
			questProve.infoByWeekList.Add(infoByWeek);
		}

		questProve.questProveRewardPack = new QuestProveRewardPack();

		return questProve;
	}
}

public class QuestProveUserDeck
{
	public List<UserCharaData> charaList;
	public int leaderIndex;
	public int tacticalForm;

	/// <summary>
	/// Each chList entry becomes one UserCharaData in the same order; a null chList gives an empty
	/// list.
	/// </summary>
	public QuestProveUserDeck(ProtocolProveDeckSnap src)
	{
		this.leaderIndex = src.lidx;
		this.tacticalForm = src.tf;
		this.charaList = new List<UserCharaData>();
		for(int i = 0; src.chList != null && i < src.chList.Count; i++)
		{
			UserCharaData chara = new UserCharaData();
			// Parameters are read only when exactly twelve are present; otherwise a default
			// UserCharaData is still added, keeping positions aligned with the source.
			if(src.chList[i].param != null && src.chList[i].param.Count == 12)
			{
				chara.charaId      = src.chList[i].param[0];
				chara.level        = src.chList[i].param[1];
				chara.limitOverNum = src.chList[i].param[2];
				chara.promoteNum   = src.chList[i].param[3];
				chara.equipAccessory = new int[4];
				// Negative accessory values are clamped to 0.
				chara.equipAccessory[0] = Math.Max(0, src.chList[i].param[4]);
				chara.equipAccessory[1] = Math.Max(0, src.chList[i].param[5]);
				chara.equipAccessory[2] = Math.Max(0, src.chList[i].param[6]);
				chara.equipAccessory[3] = Math.Max(0, src.chList[i].param[7]);
				chara.isAllExtra        = src.chList[i].param[8];
				chara.actionSkillLevel  = src.chList[i].param[9];
				chara.autoAttackLevel   = src.chList[i].param[10];
				chara.soulArtsLevel     = src.chList[i].param[11];
				chara.promoteItem       = new bool[6];
				chara.isAccessoryEquipSeal = new bool[4];
			}
			this.charaList.Add(chara);
		}
	}

	public QuestProveUserDeck()
	{
	}


	public static QuestProveUserDeck CreateDummy()
	{
		QuestProveUserDeck deck = new QuestProveUserDeck();

		deck.leaderIndex = 1;
		deck.tacticalForm = 1;
		deck.charaList = new List<UserCharaData>();
		for (int i = 0; i < 5; ++i)
		{
			UserCharaData chara = new UserCharaData();
			chara.charaId = 233;
			chara.level = 5;
			chara.limitOverNum = 0;
			chara.promoteNum = 0;
			chara.promoteItem = new bool[6];
			deck.charaList.Add(chara);
		}
		return deck;
	}
}
