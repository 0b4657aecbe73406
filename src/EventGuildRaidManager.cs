/*
 * Holds the client-side state of a guild raid event and keeps it in step with the server. The
 * three Request methods send an EventGuildRaidCmd through NetworkManager, register its update id
 * with DataManager, and route each reply to CallBackCmd. CallBackCmd builds MasterData and the
 * level-sorted enemy master list on the first response. A cmdType 2 response with raidInfo then
 * replaces the whole state. Any other response applies partial changes, but only after such a full
 * load has set hasData. The getters expose this state, and getAndClearReceiveReward hands out the
 * pending reward once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベント ギルドレイド.
/// </summary>
public class EventGuildRaidManager {
	//! 全体用 マスターデータクラス.
	public class MasterData {
		//! マスター.
		public ProtocolMstEvent	mstData;

		//! マスターデータを基に、MasterDataを作成する.
		public MasterData( ProtocolMstEvent mst ) {
			// Only the reference is kept. Each property below reads raidBase when it is accessed,
			// so a null master fails there rather than here.
			mstData = mst;
		}

		//! タイトル画像名.
		public string titleImage { get{ return mstData.raidBase.imageName; } }
		//! スタミナ上限値.
		public int maxStamina { get{ return mstData.raidBase.guildMaxStamina; } }
		//! スタミナ回復に必要なスタミナストーン数.
		public int staminaStoneNum { get{ return mstData.raidBase.guildRecoveryStaminaStoneNum; } }
	}

	//! ☆ 敵の情報.
	public class EnemyInfo {
		public int questId; //! クエストID.
		public int enemyId; //! 敵ID.
		/// <summary>
		/// Taken from the server on a full load, or set to mstData.maxHp when a partial response
		/// names a new enemy. getCurrentEnemy treats 0 or less as defeated.
		/// </summary>
		public int nowHp; //! 残りHP.
		public EnemyMst mstData; //! 敵マスターデータ.
		/// <summary>
		/// One entry per history record of the response, in the order the server sent them. Only
		/// CallBackCmd fills it.
		/// </summary>
		public List<GuildMemberInfo> memberList = new List<GuildMemberInfo>(); //! 戦歴.
        public EnemyInfo()
        {
        }
    }

	/**
	 * ギルドレイドの敵 マスターデータ情報.
	 */
	public class EnemyMst {
		public int questId;
		public string image;
		public int innerLevel;
		public int dispLevel;
		public int maxHp;   //モンスターの最大HP

	    public int needRaidPoint;       //ターゲットにする為に必要な貢献度
        public int levelRank;           //イベント用の内部レベルの強さ順位
	    public bool isStrongEnemy;  //強敵であるか否か
        public List<ProtocolItemData> rewardList = new List<ProtocolItemData> ();
        //  報酬のリスト

        public EnemyMst( ProtocolMstEvent mst, ProtocolMstEventRaidEnemy emst ) {
            // image and questId come from the event-wide raidBase, so every enemy of one event
            // shares them. The other values come from the per-enemy row.
            image   = mst.raidBase.guildEnemyImage;
            innerLevel = emst.enemyLevel;
            levelRank   = emst.enemyLevelRank;
            maxHp       = emst.hp;
            questId     = mst.raidBase.guildRaidQuestId;
			dispLevel		= emst.enemyDispLevel;

            // The master stores the flag as a number, and any positive value counts as strong.
            isStrongEnemy = ( emst.isStrongEnemy > 0 );

            needRaidPoint = emst.needRaidPoint;

            // dropItemId and dropItemNum are parallel lists read by the same index, so dropItemNum
            // needs at least as many entries. An id of 0 marks an empty slot: ids [101, 0, 102]
            // give two rewards.
            for (int i = 0; i < emst.dropItemId.Count; i++) {
                if( emst.dropItemId [i] == 0 ) {
					// アイテムが設定されていない場合はなにもしない.
                    continue;
                }
                rewardList.Add(new ProtocolItemData(emst.dropItemId [i], emst.dropItemNum [i]));
            }
        }
    }


    //! 貢献度.
    public class GuildMemberInfo {
        public string friendId;
		public int totalDamage; // 与えたダメージ合計.
		public int maxDamage; //! 単発で与えた最大ダメージ.
		public long updateTimeByTick; //! 与ダメを与えた時間.
		public int attackNum; //! 攻撃回数.

        /// <summary>
        /// Copies one server history record. The time field is turned into DateTime ticks by
        /// ProjectUtil.ConvertTimeToTicks, the same unit the other times in this code use.
        /// </summary>
        public GuildMemberInfo(EventGuildRaidCmd.ProtocolEventGuildRaidHistory data) {
            this.friendId   = data.fid;
            this.totalDamage = data.total;
            this.maxDamage  = data.max;
            this.attackNum  = data.anum;

            this.updateTimeByTick = ProjectUtil.ConvertTimeToTicks (data.t);
        }
    }

    /**
	 * 受取可能な報酬
	 */
    public class ReceiveReward {
        public int enemyInnerLevel;
        public int damageOrder;
        public ProtocolItemData damageRankingReward;
        public List<ProtocolItemData> rewardList = new List<ProtocolItemData> ();

        //! リクエストコマンドの結果から初期化.
        public ReceiveReward( EventGuildRaidCmd.ProtocolEventGuildRaidInfo.KillEnemyData killEnemy, ProtocolMstEvent mst )
        {
			// パラメータ設定.
			if( killEnemy != null ) {
				enemyInnerLevel = killEnemy.level;
				damageOrder		 = killEnemy.drOrder;
			} else {
				enemyInnerLevel = 0;
				damageOrder = 0;
			}

            // The reward row is looked up by the killed enemy's inner level. If the lookup yields
            // null, rewardList stays empty and damageRankingReward stays null.
            ProtocolMstEventRaidEnemy mstData = mst.getRaidEnemy (false, enemyInnerLevel);
			if( mstData != null ) {
	            for ( int i = 0; i < mstData.dropItemId.Count; i++ ){
	                if( mstData.dropItemId[i] == 0 ) {
	                    continue;
	                }
	                rewardList.Add(new ProtocolItemData(mstData.dropItemId[i], mstData.dropItemNum[i]));
	            }
	
				// damageOrder is 1-based, so order 1 reads index 0 of the ranking lists.
				// damageRankingReward stays null for order 0, for an order past the list end, or
				// for a 0 item id at that slot; order 4 against three ranking entries is one such
				// case.
				var rankingIndex = damageOrder - 1;
				if( rankingIndex >= 0 && mstData.dropRankingItemId.Count > rankingIndex && mstData.dropRankingItemId[rankingIndex] != 0 ) {
					damageRankingReward = new ProtocolItemData( mstData.dropRankingItemId[rankingIndex], mstData.dropRankingItemNum[rankingIndex] );
				}
			}
        }

        //! 報酬受取に必要な敵を倒していたら true.
        public bool isEnableReceiveReward { get { return enemyInnerLevel > 0; } }
        //! 報酬受取に必要な敵を倒していたら true.
        public bool isEnableReceiveRankingReward { get { return isEnableReceiveReward && damageRankingReward != null; } }
    }

    //------------------------
    // クラスのプロパティ.
    //------------------------

    System.Collections.Generic.List<EnemyInfo> historyEnemy = new System.Collections.Generic.List<EnemyInfo>(); // 戦闘済みの敵.

	ProtocolMstEvent mstData; //! マスター.
	MasterData masterData; //! 固有マスターデータ.

	int guildPublicId; //! ギルドID.
	int guildRaidPoint; //! 保有ポイント.
    int killNum; //! 倒した数.
	int staminaNum; //! スタミナ.
	bool noCostChange; //! 時短で変更.
    /// <summary>
    /// Used as a lower bound. Levels up to maxClearLevel+1 are reported as changeable now, and
    /// next-change levels start above it.
    /// </summary>
    int maxClearLevel; //! 選択下限.
    int nextEnemyLevel; //! 次に戦う敵のレベル.
    EnemyInfo currentEnemy; // 戦うべき固有キャラクター情報.
    ReceiveReward receiveReward; // 受取可能な報酬データ.

    List<EnemyMst> raidEnemyList; // イベント用の敵一覧マスターデータ.

	bool uIRefreshByRequestCmd; //! コマンドの結果をUIから参照する.
	/// <summary>
	/// Becomes true after the first cmdType 2 response with raidInfo and is never reset here. Until
	/// then, other responses only log an error.
	/// </summary>
	bool hasData = false; // UserDataを受けっているか.

	/// <summary>
	/// Set only from a full cmdType 2 response.
	/// </summary>
	int addRaidCoinNum; //!< 増加したレイドコイン数.
    //------------------------
    // 関数.
    //------------------------

    //! 固有マスターデータの取得.
    public MasterData getMasterData() {
        return masterData;
    }

    //! 保有ポイント.
    public int getRaidPoint() {
        return guildRaidPoint;
    }

    //! 倒した数.
    public int getKillNum() {
        return killNum;
    }

    //! スタミナ.
    public int getStaminaNum() {
        return staminaNum;
    }

	//! 次に戦う敵の内部レベル.
	public int getnNextEnemyInnerLevel() {
		return nextEnemyLevel;
	}

    //! 時短で変更.
    public bool isNoCostChange() {
        return noCostChange;
    }

    //! 変更可能の内部レベル.
    public int getNowChangeEnableInnerLevel() {
        // Caps maxClearLevel+1 at the number of enemy masters. With maxClearLevel 4 and 10 masters
        // it returns 5; with maxClearLevel 10 it returns 10. raidEnemyList is built in
        // CallBackCmd, so this needs a response first.
        return Mathf.Min( maxClearLevel+1, raidEnemyList.Count );
    }

    public int getNextChangeEnableInnerLevel()
    {
		// Takes the level above the current enemy, or 1 without one, but never less than
		// maxClearLevel+1. Current level 3 with maxClearLevel 5 gives 6; current level 7 gives 8.
		// Unlike getNowChangeEnableInnerLevel, the result is not capped by the enemy count.
		var nowEnemyInnerLevel = (currentEnemy != null)? currentEnemy.mstData.innerLevel+1 : 1; 

		var minLevel   = maxClearLevel + 1;
        var resultLevel = Mathf.Max(nowEnemyInnerLevel, minLevel);

        return resultLevel;
    }

	//! 戦うべき固有キャラクター情報.
	public EnemyInfo getCurrentEnemy()
	{

		// A defeated enemy stays in currentEnemy, where CallBackCmd uses it for the home info, but
		// callers of this getter see null.
		if (currentEnemy != null && currentEnemy.nowHp > 0)
		{
			return currentEnemy;
		}

		return null;
	}

    //! 戦闘済みの敵.
    public List<EnemyInfo> getHistoryEnemyList() {
        // Returns the live list, which CallBackCmd clears and refills on each full response.
        return historyEnemy;
    }

    //! 敵一覧マスターデータの取得.
    public List<EnemyMst> getEnemyMstList() {
        return raidEnemyList;
    }
    
    //! 受取可能な報酬クリア
    public ReceiveReward getAndClearReceiveReward()
    {
        // Hands the pending reward over once. A second call returns null until the next full
        // response builds a new ReceiveReward.
        ReceiveReward finalReceiveReward = receiveReward;

        receiveReward = null;

        return finalReceiveReward;
    }

	//! イベントコイン付与数.
	public int getAddRaidCoinNum() {
		return addRaidCoinNum;
	}

    /// <summary>
    /// Sends cmdType 1 with the current target enemy (0 when there is none) and this guild. The
    /// reply updates state in CallBackCmd.
    /// </summary>
    public void RequestRecoveryStamina(bool isUserStaminaItem=false)
    {
		// Every request clears the flag before sending. Only a partial response sets it again,
		// from res.refresh.
		uIRefreshByRequestCmd = false;

		// リクエスト.
        DataManager.AddUpdateId(
            NetworkManager.Request(
                new EventGuildRaidCmd(
                    new EventGuildRaidCmd.Request
                    {
						cmdType 		= 1,
						useStaminaItem 		= isUserStaminaItem,
						targetEnemyId	= (currentEnemy != null)? currentEnemy.enemyId : 0,
						targetGuildPublicId = guildPublicId,
                    },
                    new EventGuildRaidCmd.CbResult(CallBackCmd)
                )
            )
        );
    }

    /// <summary>
    /// Same shape as RequestChangeNextEnemy but with cmdType 3. Both pass innerLevel as
    /// targetNextEnemyLevel.
    /// </summary>
    public void RequestChangeNowEnemy(int innerLevel)
    {
		uIRefreshByRequestCmd = false;

        DataManager.AddUpdateId(
            NetworkManager.Request(
                new EventGuildRaidCmd(
                    new EventGuildRaidCmd.Request
                    {
						cmdType 		= 3,
						targetEnemyId	= (currentEnemy != null)? currentEnemy.enemyId : 0,
						targetGuildPublicId = guildPublicId,
						targetNextEnemyLevel = innerLevel,
                    },
                    new EventGuildRaidCmd.CbResult(CallBackCmd)
                )
            )
        );
    }

    public void RequestChangeNextEnemy(int innerLevel)
    {
		uIRefreshByRequestCmd = false;

        DataManager.AddUpdateId(
            NetworkManager.Request(
                new EventGuildRaidCmd(
                    new EventGuildRaidCmd.Request
                    {
						cmdType 		= 4,
						targetEnemyId	= (currentEnemy != null)? currentEnemy.enemyId : 0,
						targetGuildPublicId = guildPublicId,
						targetNextEnemyLevel = innerLevel,
                    },
                    new EventGuildRaidCmd.CbResult(CallBackCmd)
                )
            )
        );
    }

    //! 通信結果受け取りコールバック.
    public void CallBackCmd(EventGuildRaidCmd.Response res)
    {
        // マスターデータの準備.
        ProtocolMstEvent mst = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find(item => item.eventId == res.eventId);

        // The master row is found by the response's eventId. MasterData and raidEnemyList are
        // built only on the first response, so later responses keep using that first event's data.
        if (masterData == null) {
            masterData = new MasterData(mst);
        }

        if (raidEnemyList == null) {
            // Only rows with enemyType 2 are kept. Sorting by innerLevel puts levels 1, 2, 3 at
            // indexes 0, 1, 2, which the level-1 lookups below rely on as long as levels have no
            // gaps.
            var eventRaidEnemyDataList = mst.raidEnemyList.FindAll(item => item.enemyType == 2 );
            raidEnemyList = new List<EnemyMst> ();
            foreach(var eventRaidEnemyData in eventRaidEnemyDataList) {
                raidEnemyList.Add(new EnemyMst(mst, eventRaidEnemyData));
            }

            raidEnemyList.Sort((EnemyMst a, EnemyMst b) => {
                return a.innerLevel - b.innerLevel;
            });
        }

        // レスポンスデータを終了前処理に渡す.
        if (res.cmdType == 2) {
			// 通常 情報取得.

			if (res.raidInfo != null) {
				// レイドデータ格納.
                if (res.baseResponse.guildBaseData != null) {
                    // guildPublicId keeps its value from the last response that carried guild
                    // data, and it is sent with every later request.
                    guildPublicId = res.baseResponse.guildBaseData.pid;
                }
				guildRaidPoint = res.raidInfo.raidPoint;
	            killNum = res.raidInfo.killNum;
	            noCostChange = res.raidInfo.noCostChange;
	            maxClearLevel = res.raidInfo.maxClearLevel;
	            nextEnemyLevel = res.raidInfo.nextEnemyLevel;
                // Stamina belongs to the current enemy entry, so with no current enemy it reads 0.
                staminaNum = ( res.raidInfo.currentEnemy != null )? res.raidInfo.currentEnemy.stamina : 0;


                // 戦うべき敵を指定.
                currentEnemy = null;
                if (res.raidInfo.currentEnemy != null) {
                    currentEnemy = new EnemyInfo();
                    currentEnemy.enemyId = res.raidInfo.currentEnemy.id;
                    currentEnemy.nowHp = res.raidInfo.currentEnemy.hp;
                    currentEnemy.questId = mst.raidBase.guildRaidQuestId;
                    // Maps the 1-based server level into the sorted master list. A level outside
                    // 1..raidEnemyList.Count throws.
                    currentEnemy.mstData = raidEnemyList[res.raidInfo.currentEnemy.level - 1];

                    // Each history record becomes one contributor entry, in server order.
                    for (int i = 0; i < res.raidInfo.currentEnemy.history.Count; i++) {
                        currentEnemy.memberList.Add (
                            new GuildMemberInfo( res.raidInfo.currentEnemy.history[i] )
                        );
                    }
                }

				// 戦闘済みの敵指定.
				historyEnemy.Clear();
                // historyEnemy was cleared first, so the list holds only this response's enemies.
                // A null history on an entry is treated as empty.
                for (int i = 0; i < res.raidInfo.enemyHistoryList.Count; i++)
                {
                    EnemyInfo nowEnemy = new EnemyInfo();

                    nowEnemy.enemyId = res.raidInfo.enemyHistoryList[i].id;
                    nowEnemy.nowHp = res.raidInfo.enemyHistoryList[i].hp;
                    nowEnemy.questId = mst.raidBase.guildRaidQuestId;
                    nowEnemy.mstData = raidEnemyList[res.raidInfo.enemyHistoryList[i].level - 1];

                    for (int j = 0; res.raidInfo.enemyHistoryList[i].history != null && j < res.raidInfo.enemyHistoryList[i].history.Count; j++)
                    {
                        nowEnemy.memberList.Add (
                            new GuildMemberInfo( res.raidInfo.enemyHistoryList[i].history[j] )
                        );
                    }

                    historyEnemy.Add(nowEnemy);
                }

				// Only the first killed enemy yields a reward. Without any, a level-0
				// ReceiveReward is still stored, so getAndClearReceiveReward returns an object
				// whose isEnableReceiveReward is false rather than null.
				if( res.raidInfo.killEnemyList != null && res.raidInfo.killEnemyList.Count > 0 ) {
					var killEnemyData = res.raidInfo.killEnemyList[0];
					receiveReward = new ReceiveReward( killEnemyData, mst );
				} else {
					// 報酬なし.
					receiveReward = new ReceiveReward( null, mst );
				}

				// Marks that full state exists, which the partial-response branch requires.
				hasData = true;
				addRaidCoinNum = res.addRaidCoinNum;
			}
		} else if (hasData) {
			// 初期情報取得済みの場合.
            if (res.staminaMax) {
                // Partial responses carry only changes. Stamina is refilled to the master maximum
                // when staminaMax is set, and level or enemy fields of 0 leave the old values in
                // place.
                staminaNum = mst.raidBase.guildMaxStamina;
            }
            if (res.nextEnemyLevel > 0) {
                nextEnemyLevel = res.nextEnemyLevel;
            }
            if (res.currentEnemyId > 0) {
                // A new current enemy starts at full HP from its master row. Its contributor list
                // stays empty until the next full response.
                currentEnemy = new EnemyInfo();
                currentEnemy.enemyId = res.currentEnemyId;
                currentEnemy.questId = mst.raidBase.guildRaidQuestId;
                currentEnemy.mstData = raidEnemyList[res.currentEnemyLevel - 1];
                currentEnemy.nowHp = currentEnemy.mstData.maxHp;

				noCostChange = false;	// とりあえずリセットしておこう.
            }

			uIRefreshByRequestCmd = res.refresh;

		} else {
			Debug.LogError( "Error:EventGuildRaidManager.CallBackCmd" );
		}

        // Item changes are applied on every response, including the error branch.
        DataManager.GetItemTable().SetUserItemList(res.changeUserItemDataList);

		// 共通表示用のデータ更新.
		var commonEventRaidHomeInfo = DataManager.getEventRaidHomeInfo();
		// Shared home-screen info follows currentEnemy: a live enemy gets ALIVE_LOOK and one at 0
		// HP or less gets DEAD_GET. With no current enemy, the shared info keeps its previous
		// values.
		if( commonEventRaidHomeInfo != null ) {
			if( currentEnemy != null ) {
				if( currentEnemy.nowHp > 0 ) {
					commonEventRaidHomeInfo.enemyId = currentEnemy.enemyId;
					commonEventRaidHomeInfo.enemyStatus = EventRaidHomeInfo.EnemyStatus.ALIVE_LOOK;
				} else {
					commonEventRaidHomeInfo.enemyId = currentEnemy.enemyId;
					commonEventRaidHomeInfo.enemyStatus = EventRaidHomeInfo.EnemyStatus.DEAD_GET;
				}
			}
		}
    }
}
