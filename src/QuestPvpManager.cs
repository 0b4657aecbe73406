/*
 * Caches quest PVP season state received from the server. The request methods send a QuestPvpCmd
 * through NetworkManager and register the returned id with DataManager.AddUpdateId, and every
 * response comes back to CallBackCmd. CallBackCmd updates season settings, the player's own stats,
 * rankings, simulated opponents, cached enemy info and the item table, depending on the response
 * cmdType. The getters read from the same shared mSeasonInfo, so they reflect whichever response
 * was handled last. Season result data is handed out once through getAndClearQuestPvpSeasonResult.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// クエストPVPを管理する
/// </summary>
public class QuestPvpManager
{
	private QuestPvpSeasonInfo mSeasonInfo = new QuestPvpSeasonInfo();
	/// <summary>
	/// Batch number of the ranking lists currently held, starting at 0; it is sent with update
	/// requests and compared in CallBackCmd to decide whether the rankings are rebuilt.
	/// </summary>
	private int rankingBatchCount;
    /// <summary>
    /// Enemy info keyed by friend id; entries are added from responses and the whole map is cleared
    /// on a base refresh.
    /// </summary>
    private Dictionary<string, QuestPvpEnemyInfo> mPvpEnemyInfoMap = new Dictionary<string, QuestPvpEnemyInfo>();
	private Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData>> mSimulateUserList = new Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData>>();
	private QuestPvpTopInfo mSeasonTopInfo = new QuestPvpTopInfo();
	/// <summary>
	/// Copied from each top info in a response and kept apart from mSeasonTopInfo, so it is still
	/// available after getAndClearQuestPvpSeasonResult resets that object.
	/// </summary>
	private QuestPvpUserData.Rank sendFirstRankRewardRank;
	
	//--------------------------------------------
	// ゲッター
	//--------------------------------------------
	public QuestPvpManager(){}
	
	public int GetShopId()
	{
		return 26; // クエストPVPショップ
	}

	public int GetStaminaStoneNum()
	{
		return mSeasonInfo.staminaStoneNum;
	}

	public int GetStaminaNeedNum()
	{
		return 1; // クエストPVPではスタミナは 1 で固定
	}

	public DateTime GetStartTime()
	{
		return mSeasonInfo.startTime;
	}

	public DateTime GetEndTime()
	{
		return mSeasonInfo.endTime;
	}

	public QuestPvpRewardPack GetQuestPvpRewardPack()
	{
		return mSeasonInfo.rewardPack;
	}

	public QuestPvpUserData.Rank GetSendFirstRankRewardRank()
	{
		return sendFirstRankRewardRank;
	}

	public Dictionary<QuestPvpUserData.Rank, long> getScoreRankBorder()
	{
		return mSeasonInfo.scoreRankBorder;
	}

	public bool isPreSeason()
	{
		return mSeasonInfo.isPreSeason;
	}

	public int penaltyNumBorder()
	{
		return mSeasonInfo.penaltyNumBorder;
	}
    
    public QuestPvpUserDataMine getMineInfo()
    {
		return mSeasonInfo.mineInfo;
    }

    public Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData>> getRankingUserList()
    {
		return mSeasonInfo.mRankingList;
    }

    public Dictionary<QuestPvpUserData.ListType, List<QuestPvpUserData>> getSimulateUserList()
    {
        return mSimulateUserList;
    }

	/// <summary>
	/// Returns null until a response carrying this friend id has been handled by CallBackCmd.
	/// </summary>
	public QuestPvpEnemyInfo getPvpEnemyInfo(string friendId)
	{
		if(mPvpEnemyInfoMap.ContainsKey(friendId))
		{
			return mPvpEnemyInfoMap[friendId];
		}

		return null;
    }
    
    /// <summary>
    /// Read-once handoff: a second call with no newer top info in between returns a freshly
    /// constructed QuestPvpTopInfo.
    /// </summary>
    public QuestPvpTopInfo getAndClearQuestPvpSeasonResult()
    {
        QuestPvpTopInfo backup = mSeasonTopInfo;
        mSeasonTopInfo = new QuestPvpTopInfo();
        return backup;
    }

	public QuestPvpUserData.Rank calcScore2Rank( long score )
	{
		return mSeasonInfo.calcScore2Rank( score );
	}

	public int getPlayRewardItemId()
	{
		return mSeasonInfo.playRewardItemId;
	}

	public int getPlayRewardItemNum()
	{
		return mSeasonInfo.playRewardItemNum;
	}
	
	//--------------------------------------------
	// パブリック関数
	//--------------------------------------------
	/// @brief 基本となるクエストPVP情報のリクエスト
	public void RquestUpdateInfo(bool isGetBase, bool isSimulatePvp)
    {
		// Clearing the map on a base refresh makes RequestPvpEnemyInfo fetch each enemy again.
		if(isGetBase) mPvpEnemyInfoMap.Clear();

		// When both flags are false, no request is sent.
		if(isGetBase || isSimulatePvp)
		{
			// cmdType is the sum of the chosen type values, with NONE standing in for an unset
			// flag; CallBackCmd reads the type back to choose its BASE, SIM_PVP or ALL branches.
			DataManager.AddUpdateId( 
				NetworkManager.Request
				(new QuestPvpCmd(new QuestPvpCmd.Request()
				{
					cmdType = (isGetBase ? (int)QuestPvpCmd.RequestType.BASE : (int)QuestPvpCmd.RequestType.NONE)
					+ 
					(isSimulatePvp ? (int)QuestPvpCmd.RequestType.SIM_PVP : (int)QuestPvpCmd.RequestType.NONE)

					, rankingBatchCount=this.rankingBatchCount
				},new QuestPvpCmd.CbResult(CallBackCmd)))
			);
		}
    }

	/// <summary>
	/// Skips the request when the friend id is already cached; the map is only emptied by a base
	/// refresh.
	/// </summary>
	public void RequestPvpEnemyInfo(string friendId)
	{
		if(mPvpEnemyInfoMap.ContainsKey(friendId))
		{
			return;
		}

		DataManager.AddUpdateId( 
			NetworkManager.Request
			(new QuestPvpCmd(new QuestPvpCmd.Request()
			{
				cmdType = (int)QuestPvpCmd.RequestType.ENEMY_INFO,
				targetEnemyFriendId = friendId
			},new QuestPvpCmd.CbResult(CallBackCmd)))
		);
	}

	/// <summary>
	/// The response reaches CallBackCmd, whose RECOVERY_STAMINA branch refreshes only the stamina
	/// values, apart from the item table update that runs for every response.
	/// </summary>
	public void RequestRecoveryStamina()
	{
		DataManager.AddUpdateId( 
			NetworkManager.Request
			(new QuestPvpCmd(new QuestPvpCmd.Request()
			{
				cmdType = (int)QuestPvpCmd.RequestType.RECOVERY_STAMINA
			},new QuestPvpCmd.CbResult(CallBackCmd)))
		);
	}

	/// <summary>
	/// The branches are not exclusive: the base block runs for BASE or ALL, the simulate block for
	/// SIM_PVP or ALL, the enemy list whenever it is present, the stamina update for
	/// RECOVERY_STAMINA, and the item table for every response.
	/// </summary>
	public void CallBackCmd( QuestPvpCmd.Response res )
	{
		if( res.cmdType == (int)QuestPvpCmd.RequestType.BASE || res.cmdType == (int)QuestPvpCmd.RequestType.ALL )
		{
			// Values derived from master data are rebuilt only when the season id changes; later
			// responses for the same season keep them.
			if( mSeasonInfo.seasonId != res.seasonInfo.seasonId )
			{
                // The season config is found by configId, then rank and reward rows are selected
                // by the ids that config holds.
                ProtocolMstPvpSeasonInfo mstSeasonInfo = CloneMstManager.GetInstance().cloneMstData.mPvpSeasonInfo.getList().Find(item => item.id == res.seasonInfo.configId );
                List<ProtocolMstPvpSeasonRank> mstSeasonRankList = CloneMstManager.GetInstance().cloneMstData.mPvpSeasonRank.getList().FindAll(item=>item.pvpSeasonRankId == mstSeasonInfo.pvpSeasonRankId );
                List<ProtocolMstPvpSeasonReward> mstSeasonRewardList = CloneMstManager.GetInstance().cloneMstData.mPvpSeasonReward.getList().FindAll(item=>item.pvpSeasonRewardId == mstSeasonInfo.pvpSeasonRewardId );

                // 開始時間・終了時間
                mSeasonInfo.startTime = new DateTime( ProjectUtil.ConvertTimeToTicks( res.seasonInfo.startTime ) );
                mSeasonInfo.endTime = new DateTime( ProjectUtil.ConvertTimeToTicks( res.seasonInfo.endTime ) );
                // 回復に必要なスタミナ回復石の個数
                mSeasonInfo.staminaStoneNum = mstSeasonInfo.recoveryStaminaStoneNum;
                // プレシーズンかどうか
                mSeasonInfo.isPreSeason = mstSeasonInfo.preSeasonFlag == 1;
                // ランク境界線数値
                mSeasonInfo.scoreRankBorder = new Dictionary<QuestPvpUserData.Rank, long>();
				// Pairs of border and rank are kept next to the dictionary so they can be ordered
				// by border.
				mSeasonInfo.scoreRankBorderEx = new List<KeyValuePair<long, QuestPvpUserData.Rank>>();
                for (int i = 0; i < mstSeasonRankList.Count; i++)
                {
                    mSeasonInfo.scoreRankBorder[(QuestPvpUserData.Rank)mstSeasonRankList[i].rank] = mstSeasonRankList[i].rankBorder;
					mSeasonInfo.scoreRankBorderEx.Add(new KeyValuePair<long, QuestPvpUserData.Rank>(mstSeasonRankList[i].rankBorder, (QuestPvpUserData.Rank)mstSeasonRankList[i].rank));
                }
				// Sorts borders in descending order, e.g. 0, 1000 and 500 become 1000, 500, 0.
				mSeasonInfo.scoreRankBorderEx.Sort((a,b) => b.Key.CompareTo(a.Key));
                // 報酬情報
                mSeasonInfo.rewardPack = new QuestPvpRewardPack(mstSeasonRewardList);
				// プレイ報酬情報
				mSeasonInfo.playRewardItemId = mstSeasonInfo.playRewardItemId;
				mSeasonInfo.playRewardItemNum = mstSeasonInfo.playRewardItemNum;
                // 自分のスタミナ回復情報
                mSeasonInfo.mineInfo.staminaInfo = new StaminaCalcInfo(res.seasonInfo.staminaNum, ProjectUtil.ConvertTimeToTicks(res.seasonInfo.staminaUpdateTime), mstSeasonInfo.recoveryStaminaTime * TimeSpan.TicksPerSecond, mstSeasonInfo.maxStamina);
				// ペナルティが発動するタイミング
				mSeasonInfo.penaltyNumBorder = mstSeasonInfo.penaltyNumBorder;
                // シーズン開始通知を非表示にする
                if (DataManager.GetHomeBadge() != null && DataManager.GetHomeBadge().ContainsKey(HomeBadgeType.PVP_START_NEW_SEASON))
                {
                    DataManager.GetHomeBadge().Remove(HomeBadgeType.PVP_START_NEW_SEASON);
                }
			}

            // The season id and the player's own stats are refreshed on every base response, even
            // when the season is unchanged.
            mSeasonInfo.seasonId = res.seasonInfo.seasonId;
            // 自分の詳細情報
            mSeasonInfo.mineInfo.score = res.seasonInfo.score;
            // This runs after the borders may have been rebuilt above, so the score of a new
            // season is ranked against that season's borders.
            mSeasonInfo.mineInfo.scoreRank = mSeasonInfo.calcScore2Rank( res.seasonInfo.score );
            mSeasonInfo.mineInfo.winCount = res.seasonInfo.winCount;
            mSeasonInfo.mineInfo.loseCount = res.seasonInfo.loseCount;
			mSeasonInfo.mineInfo.connetWinCount = res.seasonInfo.connetWinCount;
            mSeasonInfo.mineInfo.staminaInfo.update(res.seasonInfo.staminaNum, ProjectUtil.ConvertTimeToTicks(res.seasonInfo.staminaUpdateTime));

			// Rankings and rankingRatio change only when the batch count differs; otherwise the
			// previous lists are kept as they are.
			if(res.seasonInfo.rankingInfo.batchCount != rankingBatchCount)
			{
				rankingBatchCount = res.seasonInfo.rankingInfo.batchCount;
	            
				mSeasonInfo.mineInfo.rankingRatio = res.seasonInfo.rankingRatio;
				mSeasonInfo.mRankingList.Clear();
	
	            // 全国ランキング情報
	            List<QuestPvpUserData> listByAll = new List<QuestPvpUserData>();
	            foreach( var userData in res.seasonInfo.rankingInfo.rankingListByAll )
	            {
					// Ranking entries are built with true, and simulated opponents below with
					// false.
					listByAll.Add( new QuestPvpUserData(userData, true, mSeasonInfo) );
	            }
				mSeasonInfo.mRankingList[QuestPvpUserData.ListType.ALL] = listByAll;
	
	            // フレンドランキング情報
	            List<QuestPvpUserData> listByFriend = new List<QuestPvpUserData>();
	            foreach( var userData in res.seasonInfo.rankingInfo.rankingListByFriend )
	            {
					listByFriend.Add( new QuestPvpUserData(userData, true, mSeasonInfo) );
	            }
				mSeasonInfo.mRankingList[QuestPvpUserData.ListType.FRIEND] = listByFriend;
	
	            // ギルドランキング情報
	            List<QuestPvpUserData> listByGuild = new List<QuestPvpUserData>();
	            foreach( var userData in res.seasonInfo.rankingInfo.rankingListByGuild )
	            {
					listByGuild.Add( new QuestPvpUserData(userData, true, mSeasonInfo) );
	            }
				mSeasonInfo.mRankingList[QuestPvpUserData.ListType.GUILD] = listByGuild;
			}

            // Top info is replaced only when the response carries it; otherwise any unread result
            // stays.
            if (res.topInfo != null)
            {
                mSeasonTopInfo = new QuestPvpTopInfo();
                mSeasonTopInfo.isDispNewSeason                      = (res.topInfo.dispNs   != 0);
                mSeasonTopInfo.isDispArrivalRankByFirst             = (res.topInfo.dispArf  != 0);
                mSeasonTopInfo.isDispPrevSeasonRewardGet            = (res.topInfo.dispPsrg != 0);

				mSeasonTopInfo.arrivalRankByFirst                   = (QuestPvpUserData.Rank)res.topInfo.artRank;
                mSeasonTopInfo.seasonRewardResult.resultOrder       = res.topInfo.psrgOrder;
                mSeasonTopInfo.seasonRewardResult.resultRank        = (QuestPvpUserData.Rank)res.topInfo.psrgRank;

                mSeasonTopInfo.sendFirstRank                        = (QuestPvpUserData.Rank)res.topInfo.sendFirstRank;
                sendFirstRankRewardRank								= (QuestPvpUserData.Rank)res.topInfo.sendFirstRank;

                // Rewards are looked up from the config named by psrgConfId, which belongs to the
                // previous season rather than the current one.
                if (mSeasonTopInfo.isDispPrevSeasonRewardGet)
                {
                    ProtocolMstPvpSeasonInfo selectInfo = CloneMstManager.GetInstance().cloneMstData.mPvpSeasonInfo.getList().Find(item => item.id == res.topInfo.psrgConfId);
                    List<ProtocolMstPvpSeasonReward> rewardList = CloneMstManager.GetInstance().cloneMstData.mPvpSeasonReward.getList().FindAll(item => item.pvpSeasonRewardId == selectInfo.pvpSeasonRewardId);
                    
                    QuestPvpRewardPack rewardPack = new QuestPvpRewardPack(rewardList);
                    // The rank reward is the entry whose rangeRank equals the rank reached.
                    mSeasonTopInfo.seasonRewardResult.rankRewardList    = rewardPack.scoreRankRewardList.Find(item => item.rangeRank == mSeasonTopInfo.seasonRewardResult.resultRank).itemList;
                    // An order above 0 selects a ranking reward whose range holds it, rangeHigh <=
                    // order <= rangeLow, e.g. order 15 matches the range 11 to 20.
                    if (mSeasonTopInfo.seasonRewardResult.resultOrder > 0)
                    {
                        mSeasonTopInfo.seasonRewardResult.rankingRewardList = rewardPack.rankingRewardList.Find(item => mSeasonTopInfo.seasonRewardResult.resultOrder >= item.rangeHigh && mSeasonTopInfo.seasonRewardResult.resultOrder <= item.rangeLow).itemList;
                    }
                }
            }
		}

		// The simulated opponent lists are cleared and rebuilt in full from each SIM_PVP or ALL
		// response.
		if( res.cmdType == (int)QuestPvpCmd.RequestType.SIM_PVP || res.cmdType == (int)QuestPvpCmd.RequestType.ALL )
		{
			// 簡易対戦相手のクエストPVP情報
			mSimulateUserList.Clear();

			List<QuestPvpUserData> listByFriend = new List<QuestPvpUserData>();
            foreach( var userData in res.simulationListByFriend )
            {
				listByFriend.Add( new QuestPvpUserData(userData, false, mSeasonInfo) );
            }
			mSimulateUserList[QuestPvpUserData.ListType.FRIEND] = listByFriend;

            List<QuestPvpUserData> listByGuild = new List<QuestPvpUserData>();
            foreach( var userData in res.simulationListByGuild )
            {
				listByGuild.Add( new QuestPvpUserData(userData, false, mSeasonInfo) );
            }
			mSimulateUserList[QuestPvpUserData.ListType.GUILD] = listByGuild;
		}

		// Entries overwrite any cached info for the same fid.
		if(res.enemyDataList != null)
		{
			foreach (var item in res.enemyDataList) 
			{
				mPvpEnemyInfoMap[item.fid] = new QuestPvpEnemyInfo(item);
			}
		}

		if(res.cmdType == (int)QuestPvpCmd.RequestType.RECOVERY_STAMINA)
		{
			mSeasonInfo.mineInfo.staminaInfo.update(res.seasonInfo.staminaNum, ProjectUtil.ConvertTimeToTicks(res.seasonInfo.staminaUpdateTime));
		}

        // Applied on every response, whatever its type.
        DataManager.GetItemTable().SetUserItemList(res.changeUserItemDataList);
	}

    public int GetSeasonId()
    {
        return this.mSeasonInfo.seasonId;
    }
}
