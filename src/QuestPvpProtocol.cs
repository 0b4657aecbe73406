/*
 * Client model for PvP seasons: season info with score-to-rank borders, reward tables, the
 * player's own stats and ranking lists, top-screen flags, season results and opponent decks.
 * QuestPvpRewardPack splits master reward rows by rewardType into three lists, sorts them, and
 * derives each ranking reward's best place from the row before it. QuestPvpUserData gets its rank
 * from the season's calcScore2Rank, so scoreRankBorderEx must be filled before users are built.
 * QuestPvpEnemyInfo unpacks the flat deck snapshot into character, medium, skill and city data.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// PVP関連クエストプロトコル.
/// </summary>
public class QuestPvpSeasonInfo
{
	public int			seasonId;
	public DateTime		startTime;
	public DateTime		endTime;
	
	public QuestPvpRewardPack rewardPack;

	public bool			isPreSeason;

	public int			staminaStoneNum;

	public int			penaltyNumBorder;

	public Dictionary<QuestPvpUserData.Rank, long>	scoreRankBorder	= new Dictionary<QuestPvpUserData.Rank, long>();
	/// <summary>
	/// Pairs of border score and rank, read in order by calcScore2Rank.
	/// </summary>
	public List<KeyValuePair<long, QuestPvpUserData.Rank>>	scoreRankBorderEx	= new List<KeyValuePair<long,QuestPvpUserData.Rank>>();

	public QuestPvpUserDataMine	mineInfo			= new QuestPvpUserDataMine();

	/// <summary>
	/// Ranking entries for each list type: all players, friends or guild.
	/// </summary>
	public Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData> >	mRankingList		= new Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData> >();

	//動的ランク作成時の回復石数
	public int			playRewardItemId;
	public int			playRewardItemNum;


	public QuestPvpSeasonInfo()
	{
	}

	//scoreランク判定
	public QuestPvpUserData.Rank calcScore2Rank(long score)
	{
		// The first border at or below the score wins, so the result is the highest rank only when
		// the list is sorted by descending score. With (1000, A3) and (500, C3), a score of 700
		// gives C3 and 1200 gives A3.
		for(int i=0;i<this.scoreRankBorderEx.Count;i++)
		{
			if(score>= this.scoreRankBorderEx[i].Key)
			{
				return this.scoreRankBorderEx[i].Value;
			}
		}
		// Returned when the score is below every border or the list is empty.
		return QuestPvpUserData.Rank.D3;
	}
}

// =======================================================================================

//トップ状態でみるべき情報
public class QuestPvpTopInfo
{
	/// <summary>
	/// Flags for what the top screen shows: a new season, the first rank reached, or collection of
	/// last season's reward.
	/// </summary>
	public bool						isDispNewSeason;
	public bool						isDispArrivalRankByFirst;
	public bool						isDispPrevSeasonRewardGet;

	public QuestPvpUserData.Rank	arrivalRankByFirst;

	public QuestPvpUserData.Rank	sendFirstRank;

	public QuestPvpSeasonResult seasonRewardResult = new QuestPvpSeasonResult();

	public QuestPvpTopInfo()
	{
	}
}

//シーズンが終わったとき用
public class QuestPvpSeasonResult
{
	/// <summary>
	/// Final rank and place at season end, with the items from each reward table.
	/// </summary>
	public QuestPvpUserData.Rank resultRank;
	public int resultOrder;

	public List<ItemData> rankingRewardList = new List<ItemData>();
	public List<ItemData> rankRewardList = new List<ItemData>();

	public QuestPvpSeasonResult()
	{
	}
}

/// <summary>
/// 各ランキング情報.
/// </summary>
// =======================================================================================
public class QuestPvpRewardPack
{
	//ランキング報酬データリスト
	public List<QuestPvpReward> rankingRewardList		= new List<QuestPvpReward>();

	//スコアランク報酬
	public List<QuestPvpReward> scoreRankRewardList		= new List<QuestPvpReward>();

	//シーズン最高ランク報酬
	public List<QuestPvpReward> firstRankRewardList		= new List<QuestPvpReward>();

	public QuestPvpRewardPack(List<ProtocolMstPvpSeasonReward> mstReward)
	{
		for(int i=0;i< mstReward.Count;i++)
		{
			// Rows whose rewardType is not 0, 1 or 2 are dropped.
			switch(mstReward[i].rewardType)
			{
			case 0:
				scoreRankRewardList.Add(new QuestPvpReward(mstReward[i]));
				break;
			case 1:
				rankingRewardList.Add(new QuestPvpReward(mstReward[i]));
				break;
			case 2:
				firstRankRewardList.Add(new QuestPvpReward(mstReward[i]));
				break;
			}

		}


		// Score-rank rewards are sorted from highest rank down, ranking rewards by ascending
		// rangeLow, and first-rank rewards from lowest rank up.
		scoreRankRewardList.Sort((a,b)=>{return (int)b.rangeRank-(int)a.rangeRank; });
		rankingRewardList.Sort((a,b)=>{return a.rangeLow-b.rangeLow; });
		firstRankRewardList.Sort((a,b)=>{return (int)a.rangeRank-(int)b.rangeRank; });

		//rankingRewardListの0番目はランキング1位固定なので、それ以外を調整しておく
		for(int i=0;i<rankingRewardList.Count;i++)
		{
			// rangeLow is the worst place a row covers. For rangeLow values 1, 3 and 10, rangeHigh
			// becomes 1, 2 and 4, giving places 1, 2 to 3, and 4 to 10.
			if(i==0)
			{
				rankingRewardList[i].rangeHigh=1;
			}
			else
			{
				rankingRewardList[i].rangeHigh= rankingRewardList[i-1].rangeLow+1;
			}
		}
	}

}

public class QuestPvpReward
{

	public int rangeHigh;
	public int rangeLow;

	public QuestPvpUserData.Rank rangeRank;
	public List<ItemData> itemList = new List<ItemData>();

	/// <summary>
	/// Types 0 and 2 store a rank and type 1 stores rangeLow; QuestPvpRewardPack fills rangeHigh
	/// later.
	/// </summary>
	public QuestPvpReward(ProtocolMstPvpSeasonReward reward)
	{
		switch(reward.rewardType)
		{
		case 0:
		case 2:
			this.rangeRank = (QuestPvpUserData.Rank)reward.rangeBorder;
			break;
		case 1:
			this.rangeLow = reward.rangeBorder;
			break;
		}

		for (int j = 0; j < reward.itemId.Count; ++ j)
		{
			// Zero ids are skipped, and itemNum is paired with itemId by index.
			if (reward.itemId[j] != 0)
			{
				this.itemList.Add(new ItemData(reward.itemId[j], reward.itemNum[j]));
			}
		}
	}
}


/// <summary>
/// マイランキング情報.
/// </summary>
// =======================================================================================
public class QuestPvpUserDataMine
{
	public long score;
    public QuestPvpUserData.Rank scoreRank;
	public int winCount;
	public int loseCount;
	public int connetWinCount;

	/// <summary>
	/// Ratio value from the ranking for the player's own entry.
	/// </summary>
	public int rankingRatio;

	public QuestPvpUserDataMine()
	{

	}

	public StaminaCalcInfo staminaInfo;
}



/// <summary>
/// ユーザー情報.
/// </summary>
// =======================================================================================
public class QuestPvpUserData
{
	// ランクの並びを修正する際はMediumUtility.GetPvpLvEffect内にも参考3Dモデルを表示するための記述もあるので修正お願いします.
	public enum Rank
	{
		// 前シーズン
		// D -> S
		// <-- 紫ランク --> ※
		// 新ランク制

		// 緑ランク  D3 -->
		D3, D2, D1, C3, C2, C1, B3, B2, B1,
		// 赤ランク  紫ランク <-- 紫ランク --> ※
		A3, A2, A1, S3, S2, S1,
	}

	/// <summary>
	/// The numeric values are set explicitly, so each list type keeps a fixed integer.
	/// </summary>
	public enum ListType
	{
		ALL = 0,	// 全体ランキングｌ
		FRIEND = 1,	// フレンドランキング
		GUILD = 2,	// ギルドランキング
	}

	public FriendUserData				baseData;
	public long							score;
	public Rank							scoreRank;
	public bool							isMine;

	public QuestPvpUserData(){}
	public QuestPvpUserData(ProtocolPvpRankingUserInfo pprui, bool isRanking, QuestPvpSeasonInfo qpsi)
	{
		this.baseData	= new FriendUserData(pprui.baseData, false);
		this.baseData.friendId = pprui.fid;
		this.baseData.guildName	= pprui.gn;
		this.score		= pprui.score;

		// The score is converted with the season's borders, not taken from a rank field in the
		// protocol record.
		this.scoreRank	= qpsi.calcScore2Rank(this.score);

		// Outside the ranking lists, hero power is taken from the protocol field m.
		if (isRanking == false)
		{   /// ギルドランキングの場合はヒーロー力の取得が異なるのです（涙。
			this.baseData.totalHeroPower = pprui.m;
		}

		if (isRanking)
		{
			// Only ranking entries are checked against the player's own friend id; otherwise
			// isMine stays false.
			this.isMine = (DataManager.GetUserData().friendId == this.baseData.friendId);
		}
	}
}

public class QuestPvpEnemyInfo
{
	public string					name;
	public QuestPvpUserData.Rank	scoreRank;
	public long						score;

	public List<UserCharaData>				charaDataList;

	public UserPvpMediumData	userPvpMediumData;

	public int					leaderIndex;

	public CityRateParam cityParam;

	public int					soulartsCharaIndex;
	public SkillBase.START_COND charaSoulartsCond;
	public float				charaSoulartsParam;

	public SkillBase.START_COND mediumSoulartsCond;
	public float				mediumSoulartsParam;

	public QuestPvpEnemyInfo() { }
	public QuestPvpEnemyInfo(ProtocolQuestPvpEnemyInfo serverData)
	{
		this.name = serverData.na;
		this.score = serverData.s;
		this.scoreRank = (QuestPvpUserData.Rank)serverData.sr;

		charaDataList = new List<UserCharaData>();
		// Each character's param list is indexed by ProtocolPvpCharaSnap.Index, so it needs at
		// least 24 values.
		for( int i = 0; i < serverData.deck.chList.Count; ++i )
		{
			UserCharaData chara = new UserCharaData();
			chara.charaId = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaId];
			chara.level = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.Level];
			chara.limitOverNum = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.LimitOverNum];
			chara.promoteNum = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteNum];
			chara.equipAccessory[0] = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.AccessoryId00];
			chara.equipAccessory[1] = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.AccessoryId01];
			chara.equipAccessory[2] = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.AccessoryId02];
			chara.equipAccessory[3] = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.AccessoryId03];
			chara.colorEnableBitFlag = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.ColorEnableBitFlag];
			// A promote slot counts as filled when its id is nonzero.
			chara.promoteItem = new bool[6];
			chara.promoteItem[0] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId00] != 0);
			chara.promoteItem[1] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId01] != 0);
			chara.promoteItem[2] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId02] != 0);
			chara.promoteItem[3] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId03] != 0);
			chara.promoteItem[4] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId04] != 0);
			chara.promoteItem[5] = (serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.PromoteId05] != 0);
			chara.extraHpParam = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaExtraHpParam];
			chara.extraPAtkParam = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaExtraPAtkParam];
			chara.extraMAtkParam = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaExtraMAtkParam];
			chara.extraPDefParam = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaExtraPDefParam];
			chara.extraMDefParam = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaExtraMDefParam];
			chara.isAllExtra = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaIsAllExtra];
			chara.actionSkillLevel = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaActionLevel];
			chara.autoAttackLevel = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaAutoAttackLevel];
			chara.soulArtsLevel = serverData.deck.chList[i].param[(int)ProtocolPvpCharaSnap.Index.CharaSoulArtsLevel];

			charaDataList.Add(chara);
		}

		userPvpMediumData = new UserPvpMediumData();
		userPvpMediumData.charaId = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpMediumId];
		userPvpMediumData.cryptId = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpCryptId];
		// setTacticalFormIndex is called after charaId and cryptId are assigned.
		userPvpMediumData.setTacticalFormIndex();
		userPvpMediumData.soulArtsLevel = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpSoulartsLevel];

		userPvpMediumData.abilityList = new UserPvpMediumData.AbilityData[3];
		// The three ability slots take their ids from paramI positions 3 to 5 and their levels
		// from positions 6 to 8.
		userPvpMediumData.abilityList[0].id = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityId0];
		userPvpMediumData.abilityList[1].id = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityId1];
		userPvpMediumData.abilityList[2].id = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityId2];
		userPvpMediumData.abilityList[0].level = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityLevel0];
		userPvpMediumData.abilityList[1].level = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityLevel1];
		userPvpMediumData.abilityList[2].level = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.PvpAbilityLevel2];

		leaderIndex = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.LeaderIndex];
		soulartsCharaIndex = serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.SoulArtsIndex];
		// The raw ints are cast straight to START_COND, and the doubles are narrowed to float.
		charaSoulartsCond = (SkillBase.START_COND)serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.CharaSoulartsCond];
		charaSoulartsParam = (float)serverData.deck.paramF[(int)ProtocolPvpDeckSnap.IndexFloat.CharaSoulartsParam];
		mediumSoulartsCond = (SkillBase.START_COND)serverData.deck.paramI[(int)ProtocolPvpDeckSnap.IndexInt.MediumSoulartsCond];;
		mediumSoulartsParam = (float)serverData.deck.paramF[(int)ProtocolPvpDeckSnap.IndexFloat.MediumSoulartsParam];

		var cityFacilities = new List<UserCityFacility>();
		// paramCity holds one group of three values per facility: facility id, level and status.
		// Integer division drops any extra values at the end, so 7 values give 2 facilities.
		for (int i = 0; i < serverData.deck.paramCity.Count / 3; ++i)
		{
			int s = i * 3;
			var fac = new UserCityFacility();
			fac.facilityId	= serverData.deck.paramCity[s];
			fac.level		= serverData.deck.paramCity[s+1];
			fac.status		= serverData.deck.paramCity[s+2];
			cityFacilities.Add(fac);
		}
		// The city parameters come from SceneCity.CalcCityParam over the rebuilt facility list.
		cityParam = SceneCity.CalcCityParam(cityFacilities);
	}
}
