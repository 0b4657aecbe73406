/*
 * Holds the client's copy of the player's guild state and sends the guild-related server commands
 * that keep it current. Each Request method sets isSuccessByLastRequest to false (RequestGuildRaid
 * does not), builds a command, passes one of the CallBackCmd overloads as its callback to
 * NetworkManager.Request, and hands the returned id to DataManager.AddUpdateId. The base-action
 * callback rebuilds the joined guild, member lists, tower data and attend-reward brackets. The
 * search callback fills per-type guild and user lists, and the user-action and guild-raid
 * callbacks first replay their embedded base response through it. caclJoinGuildTowerUpParam later
 * combines the cached facilities, tower floor clears and round-table progress into per-mille buff
 * values held in GuildTowerUpParam.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/*
 *	ギルド基盤：サーバ通信からの情報やローカル情報等を格納及び所持するクラス
 */
public class GuildBasicManager
{
	// ギルドのコンフィグ
	private int guildConfigId;

	// 自分のギルドユーザデータ
	private GuildUserData myGuildUserData;


	// 所属ギルドの基礎データ
	private GuildBaseData joinGuildBaseData;

	// 所属ギルドのメンバー情報
	private List<FriendUserData> joinGuildMemberList;

	// 所属ギルドのメンバー情報　検索用
	private Dictionary<string/* user id*/,FriendUserData> joinGuildMemberSearchList;


	// ギルド出席報酬のランキング条件
	private List<MstGuildAttendReward> currendRewardList;


	// 所属ギルドのタワー情報
	private GuildTowerInfo guildTowerInfo;

	// 所属ギルドのタワー制限情報
	private GuildTowerConfig guildTowerConfig;


	// ギルド情報取得時に使用する
	public enum CustomListType
	{
		/// <summary>
		/// These values go over the wire as ints in listType and come back as the keys for
		/// customGuildList and customUserList, so renumbering them changes what the server is asked
		/// for.
		/// </summary>
		NONE = 0,
		/// <summary>
		/// Members without an explicit value count up from the previous one, so GUILD_Recommend is
		/// 2 and GUILD_RequestJoinFromGuildToUser is 4.
		/// </summary>
		GUILD_Search = 1,
		GUILD_Recommend,				// 推奨
		GUILD_RequestJoinFromUserToGuild,
		GUILD_RequestJoinFromGuildToUser,

		/// <summary>
		/// The numbering restarts explicitly at 5, making USER_Recommend through USER_Choice_Guild
		/// 6 to 9; inserting a member above would shift them.
		/// </summary>
		USER_Search = 5,
		USER_Recommend,					// 推奨
		USER_RequestJoinFromGuildToUser,
		USER_RequestJoinFromUserToGuild,
		USER_Choice_Guild,

		/// <summary>
		/// GUILD_TowerRanking follows as 11.
		/// </summary>
		GUILD_AnotherFriend = 10,
		GUILD_TowerRanking,

		/// <summary>
		/// USER_Friend_Id follows as 13.
		/// </summary>
		USER_Friend = 12,
		USER_Friend_Id,

		GUILD_LevelRanking = 14,

		/// <summary>
		/// GUILD_QREventRanking follows as 16.
		/// </summary>
		GUILD_HeroPowerRanking = 15,
		GUILD_QREventRanking,
	}
	// Mini ギルド情報リクエスト用のパラメータとして上記の値を使用している為キーとして使用
	private Dictionary<CustomListType, List<GuildBaseData>> customGuildList = new Dictionary<CustomListType, List<GuildBaseData>>();

	// ギルド情報取得時に使用する  自分のメンバー以外に探している別の人を取得
	private Dictionary<CustomListType, List<FriendUserData>> customUserList = new Dictionary<CustomListType, List<FriendUserData>>();


	// 最後にリクエストした通信処理が成功したか？
	private bool isSuccessByLastRequest;

	// 限定ギルド表示時間
	private DateTime limitedStartTime;
	/// <summary>
	/// Both bounds stay at default(DateTime) until a base response carries exactly two limitedTime
	/// entries, so until then isEnableLimitedGuildByTime is false for any time after
	/// DateTime.MinValue.
	/// </summary>
	private DateTime limitedEndTime;


	// 出席で受け取った報酬のリスト
	private List<ItemData> recvAttendRewardList = new List<ItemData>();


	// ギルドミッション
	private GuildMissionManager guildMissionManager = new GuildMissionManager();


	// ギルドイベント
	private EventGuildRaidManager eventGuildRaidManager = new EventGuildRaidManager();


	// ギルド情報変更結果
	private string lastUpdateInformationResult = string.Empty;


	// 外部から情報取得
	// ギルドデータの取得 上のcustomGuildListからも探せるが、保存先のデータの入れ替えの兼ね合いから一旦管理。
	public GuildBaseData getJoinGuildBaseData(){ return joinGuildBaseData; }

	// ギルド参加メンバー
	public List<FriendUserData> getJoinGuildMemberList(){ return joinGuildMemberList; }
	/// <summary>
	/// Looks the member up in the dictionary built alongside joinGuildMemberList; returns null
	/// before any member list has arrived or when the id is unknown, and a null inId makes
	/// ContainsKey throw.
	/// </summary>
	public FriendUserData getJoinGuildMember( string inId ) {
		FriendUserData userData = null;
		if ( joinGuildMemberSearchList != null && joinGuildMemberSearchList.ContainsKey( inId ) ) {
			userData = joinGuildMemberSearchList[ inId ];
		}
		return userData;
	}

	// 総出席数
	public int getTotalAttendNum(DateTime now)
	{
		if (joinGuildMemberList != null)
		{
			// A member counts when lastAttendTime falls on the same calendar day as now, compared
			// by Year and DayOfYear with the time of day ignored, so an attendance late on the
			// previous day is not counted.
			return joinGuildMemberList.FindAll( item => { return item.guildData.lastAttendTime.Year == now.Year && item.guildData.lastAttendTime.DayOfYear == now.DayOfYear; } ).Count;
		}
		// No member list received yet gives 0 rather than an exception.
		return 0;
	}

	// 自じギルドユーザ情報取得
	public GuildUserData getMyGuildUserData(){ return myGuildUserData; }

	// 加入ギルドがあるか？
	public bool isJoinGuild(){ return joinGuildBaseData != null; }

	// 出席報酬を受け取れるか？
	public bool isEnableAttendReward( DateTime now ) { return getMyGuildUserData().mineInfo.isEnableAttendReward( now ); }


	/// <summary>
	/// Empty until a GuildUserActionCmd response arrives; each such response replaces the list, so
	/// it only holds the rewards of the latest user action.
	/// </summary>
	public List<ItemData> getRecvAttendRewardList() { return recvAttendRewardList; }

	// ギルドタワー
	public GuildTowerInfo getGuildTowerInfo(){ return guildTowerInfo; }

	// ギルドタワー　見た目バレの時間を判断するためにギルド操作不可能な日時
	public GuildTowerConfig getGuildTowerConfig(){ return guildTowerConfig; }

	// ギルドタワーの入場と見た目バレのチェック用の日時
	public bool isEnableTower( DateTime now )
	{
		// Open while a tower config exists and now has not passed endtTime; the base callback sets
		// the config to null whenever a response lacks it, which closes the tower.
		return guildTowerConfig != null && now <= guildTowerConfig.endtTime;
	}

	// 取得データを返す
	public List<GuildBaseData> getCustomGuildList( CustomListType type )
	{
		// Types never received give a fresh empty list, so callers never get null; a stored list
		// is returned as the live instance and is swapped out, not edited, by the next search
		// response.
		if (customGuildList != null && customGuildList.ContainsKey(type) && customGuildList[type] != null)
		{
			return customGuildList[type];
		}

		return new List<GuildBaseData>();
	}


	// 取得データを返す
	public List<FriendUserData> getCustomFriendList( CustomListType type )
	{
		// Same lookup as getCustomGuildList but over the user lists filled from userTypeList in
		// the search callback.
		if (customUserList != null && customUserList.ContainsKey(type) && customUserList[type] != null)
		{
			return customUserList[type];
		}

		return new List<FriendUserData>();
	}

	/// <summary>
	/// Builds the guild buff from cached data only, with no request sent; all ratios are per mille,
	/// so 1000 means ×1.0 and 50 means +5%.
	/// </summary>
	public GuildTowerUpParam caclJoinGuildTowerUpParam( int hierarchy )
	{
		// -> hensyu
		GuildTowerUpParam result = new GuildTowerUpParam();
		// Outside a guild the default result is returned: clearBonus 1000 and every Ratio at zero.
		if ( !isJoinGuild() )
		{
			return result;
		}
		// <- hensyu
		GuildTowerConfig towerConfig = getGuildTowerConfig();	// 現在の
		// The tower config, the round table and guildFacilityMap are dereferenced below without
		// null checks, so a base response must have filled them before this is called.
		GuildTowerInfo towerInfo = getGuildTowerInfo();			// 参加している
		
		// Finds the floor whose hierarchyNum matches the argument; with no tower info or no such
		// floor, floorInfo is null and the floor clear count becomes 0.
		GuildTowerInfo.FloorInfo floorInfo = towerInfo != null ? towerInfo.floorInfoList.Find( item => {return item.hierarchyNum == hierarchy ; } ) : null;
		// Each inner list of tableComplete is one round-table slot, and a slot counts as cleared
		// when its list is non-empty; for example, 3 non-empty lists out of 5 give
		// roundTableClearNum 3.
		List<List<string>> roundTable = getJoinGuildBaseData().mineInfo.guildRoundTable.tableComplete;
		MstGuildRoundTable mstRoundTable = getJoinGuildBaseData().mineInfo.guildRoundTable.mstGuildRoundTable;
		
		// -> hensyu
		int roundTableClearNum = roundTable.FindAll( item => {return item.Count > 0; } ).Count;
		int guildFloorClearNum = floorInfo == null ? 0 : floorInfo.gfcn;
		// The config maps the floor's clear count (gfcn) to a per-mille multiplier that scales
		// every facility ratio below.
		result.clearBonus = towerConfig.getRacilityRatioByClearNum( guildFloorClearNum );
		// <- hensyu
		
		Dictionary<GuildFacilityId, GuildFacilityData> facilityMap = getJoinGuildBaseData().guildFacilityMap;
		// Every facility in the guild's map contributes, whatever its id.
		foreach ( KeyValuePair<GuildFacilityId, GuildFacilityData> facility in facilityMap )
		{
			GuildFacilityData userData = facility.Value;
			// Level is used as a 1-based index into the facility's master rows: level 1 reads
			// staticList[0], and a level of 0 or one beyond the list would throw.
			int ratioIndex = userData.level;
			
			// -> hensyu
			result.facility.hp            += userData.staticList[ratioIndex - 1].hpRatio;
			result.facility.physicsAttack += userData.staticList[ratioIndex - 1].pAtkRatio;
			result.facility.physicsDefence+= userData.staticList[ratioIndex - 1].pDefRatio;
			result.facility.magicAttack   += userData.staticList[ratioIndex - 1].mAtkRatio;
			result.facility.magicDefence  += userData.staticList[ratioIndex - 1].mDefRatio;
			
			// Multiplying before dividing keeps precision in integer math: hpRatio 50 with
			// clearBonus 1200 gives 50*1200/1000 = 60; truncation happens per facility before
			// summing.
			result.facilityModClearBonus.hp            += userData.staticList[ratioIndex - 1].hpRatio     * result.clearBonus / 1000;
			result.facilityModClearBonus.physicsAttack += userData.staticList[ratioIndex - 1].pAtkRatio   * result.clearBonus / 1000;
			result.facilityModClearBonus.physicsDefence+= userData.staticList[ratioIndex - 1].pDefRatio   * result.clearBonus / 1000;
			result.facilityModClearBonus.magicAttack   += userData.staticList[ratioIndex - 1].mAtkRatio   * result.clearBonus / 1000;
			result.facilityModClearBonus.magicDefence  += userData.staticList[ratioIndex - 1].mDefRatio   * result.clearBonus / 1000;
		}
		// <- hensyu
		
		// -> hensyu
		bool isComplete = roundTableClearNum == roundTable.Count;
		// With no cleared slots the roundTable ratios stay zero and the complete bonus is skipped.
		if( roundTableClearNum > 0 )
		{
			// Dividing before multiplying drops the remainder: hpRatio 100 over 3 slots is 33 per
			// slot, so 2 cleared slots give 66, not 66.67.
			result.roundTable.hp            = mstRoundTable.hpRatio     / roundTable.Count * roundTableClearNum;
			result.roundTable.physicsAttack = mstRoundTable.pAtkRatio   / roundTable.Count * roundTableClearNum;
			result.roundTable.physicsDefence= mstRoundTable.pDefRatio   / roundTable.Count * roundTableClearNum;
			result.roundTable.magicAttack   = mstRoundTable.mAtkRatio   / roundTable.Count * roundTableClearNum;
			result.roundTable.magicDefence  = mstRoundTable.mDefRatio   / roundTable.Count * roundTableClearNum;
			// Complete means every slot is non-empty; the guard above keeps an empty table from
			// counting as complete.
			if( isComplete )
			{
				// Each stat grows by completeRatio per mille of itself: 100 with completeRatio 200
				// becomes 100 + 100*200/1000 = 120.
				result.roundTable.hp            += result.roundTable.hp            * mstRoundTable.completeRatio / 1000;
				result.roundTable.physicsAttack += result.roundTable.physicsAttack * mstRoundTable.completeRatio / 1000;
				result.roundTable.physicsDefence+= result.roundTable.physicsDefence* mstRoundTable.completeRatio / 1000;
				result.roundTable.magicAttack   += result.roundTable.magicAttack   * mstRoundTable.completeRatio / 1000;
				result.roundTable.magicDefence  += result.roundTable.magicDefence  * mstRoundTable.completeRatio / 1000;
			}
		}
		// The single-slot share is computed whatever the clear count and without the complete
		// bonus; it runs outside the guard, so a round table with zero slots divides by zero here.
		result.roundTableOnce.hp                = mstRoundTable.hpRatio     / roundTable.Count;
		result.roundTableOnce.physicsAttack     = mstRoundTable.pAtkRatio   / roundTable.Count;
		result.roundTableOnce.physicsDefence    = mstRoundTable.pDefRatio   / roundTable.Count;
		result.roundTableOnce.magicAttack       = mstRoundTable.mAtkRatio   / roundTable.Count;
		result.roundTableOnce.magicDefence      = mstRoundTable.mDefRatio   / roundTable.Count;
		// <- hensyu

		return result;
	}

	// ギルド出席報酬のランキングリストを返却
	public List<MstGuildAttendReward> getMstGuildAttendReward() { return currendRewardList; }

	// 最後に処理した通信処理は成功したか？
	public bool isSuccessRequest() { return isSuccessByLastRequest; }

	// 最後に行ったギルドの情報編集の結果を返す
	public string getLastUpdateInformationResult() { return this.lastUpdateInformationResult; }

	// お知らせ用に更新された値からの判定
	public bool isEnableLimitedGuildByTime( DateTime now ) { return limitedStartTime.Ticks <= now.Ticks && now.Ticks <= limitedEndTime.Ticks; }
	public DateTime getLimitedStartTime() { return limitedStartTime; }
	public DateTime getLimitedEndTime() { return limitedEndTime; }
	
	
	// ギルドミッション
	public GuildMissionManager getGuildMissionManager() { return this.guildMissionManager; }
	
	
	// ギルドイベント
	public EventGuildRaidManager getEventGuildRaidManager() { return this.eventGuildRaidManager; }
	
	
	//// ギルド通信
	// 情報取得
	public void RequestGetJoinGuildData( bool isGetTowerInfo = false, bool isUpdateResult = false, bool isNoGuildError = false )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// The three flags are passed through unchanged with the REFERENCE command, and the
		// response is applied by the GuildBaseActionCmd callback.
		int updateId = NetworkManager.Request( new GuildBaseActionCmd(
			new GuildBaseActionCmd.Request
			{
				cmdType			= (int)GuildBaseActionCmd.CMD_TYPE.REFERENCE,
				isTowerInfo		= isGetTowerInfo,
				isUpdateResult	= isUpdateResult,
				isNoGuildError	= isNoGuildError,
			}, CallBackCmd ) );
		// Every request method here registers the id returned by NetworkManager.Request with
		// DataManager the same way.
		DataManager.AddUpdateId( updateId );
	}

	// 規定足切をしているので適当に叩く→帰ってきた情報で自分のパーティ名を上書きする事が想定される
	public void RequestCheckJoinAndError(){
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// The CHECK response is routed to the same callback, which only sets the success flag and
		// returns before touching any cached state.
		int updateId = NetworkManager.Request( new GuildBaseActionCmd(
			new GuildBaseActionCmd.Request
			{
				cmdType	= (int)GuildBaseActionCmd.CMD_TYPE.CHECK,
			}, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}



	// ギルドの編集系は左から開始基準
	// 立ち上げ
	public void RequestActionEstablishGuild(string guildName, GuildActivityPolicy gap, GuildApprovalRule gar, string comment)
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// The policy and approval enums are sent as their int values; no guild id is sent because
		// none exists yet.
		int updateId = NetworkManager.Request( new GuildBaseActionCmd(
			new GuildBaseActionCmd.Request
			{
				cmdType			= (int)GuildBaseActionCmd.CMD_TYPE.BASE_1_ESTABLISH_GUILD,
				guildName		= guildName,
				activityPolicy	= (int)gap,
				approvalRule	= (int)gar,
				guildComment	= comment,
			}, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}


	// 加入申請　ユーザからギルドへ
	public void RequestActionRequestJoinByUser( int guildPublicId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_2_REQUEST_JOIN;
		// The target guild goes in as the only entry of the id list.
		request.targetGuildPublicIdList.Add( guildPublicId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 加入申請 ギルドからユーザへ
	public void RequestActionRequestJoinByGuild( int guildPublicId, string friendId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Both the guild and the user are named, unlike BASE_2, where only the guild id is sent.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_3_REQUEST_JOIN;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.targetFriendIdList.Add( friendId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 加入許可　ユーザからギルドへの申請に対して
	public void RequestActionJoinAcceptByUser( int guildPublicId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Same request shape as RequestActionRequestJoinByUser, differing only in the command
		// type.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_4_ACCEPT_JOIN;
		request.targetGuildPublicIdList.Add( guildPublicId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}
	// 加入許可　ギルドからユーザへの申請に対して
	public void RequestActionJoinAcceptByGuild( int guildPublicId, string friendId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Same request shape as RequestActionRequestJoinByGuild, differing only in the command
		// type.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_5_ACCEPT_JOIN;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.targetFriendIdList.Add( friendId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// ギルドから加入拒否(節は以下に倣う。参考、加入許可別ユーザ->加入許可別ギルド->発信者加入拒否↓)
	// 加入拒否　ギルドからユーザへ加入申請受信ギルドへ発信
	public void RequestActionDeleteRequestByGuild( int guildPublicId, List<string> tagetFriendIdList )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_16_DELETE_REQUEST;
		request.targetGuildPublicIdList.Add( guildPublicId );
		// The caller's list object itself becomes the request's friend list, since assigning a
		// List copies only the reference, so the caller should not change it while the request is
		// pending.
		request.targetFriendIdList = tagetFriendIdList;
		
		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}
	
	// ギルドから加入拒否(節は以下に倣う。参考、加入許可別ユーザ->加入許可別ギルド->発信者加入拒否↓)
	// 加入拒否　ユーザからギルドへの申請受信者へ発信
	public void RequestActionDeleteRequestByUser( List<int> targetGuildPublicIdList )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		int updateId = NetworkManager.Request( new GuildBaseActionCmd(
			new GuildBaseActionCmd.Request
			{
				cmdType				= (int)GuildBaseActionCmd.CMD_TYPE.BASE_17_DELETE_REQUEST,
				targetGuildPublicIdList	= targetGuildPublicIdList,
			}, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 脱退　ユーザからギルドへ
	public void RequestActionDefectionByUser( int guildPublicId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Leaving is sent with only the guild id; the BASE_7 variant below also names the member.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_6_LEAVE_GUILD;
		request.targetGuildPublicIdList.Add( guildPublicId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 脱退 ギルドからユーザへ 
	public void RequestActionDefectionByGuild( int guildPublicId, string friendId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_7_LEAVE_GUILD;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.targetFriendIdList.Add( friendId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 解散
	public void RequestActionDismantleGuild( int guildPublicId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Only the guild id is sent; the response's guild data then decides whether
		// joinGuildBaseData stays set.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_8_DISMANTLE_GUILD;
		request.targetGuildPublicIdList.Add( guildPublicId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// ギルドパラメータの設定
	public void RequestActionSettingGuildConfig( int guildPublicId, string guildName, GuildActivityPolicy gap, GuildApprovalRule gar, string comment )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// Carries the same fields as establishing a guild, plus the target guild id.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_10_SETTING_GUILD_CONFIG;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.guildName		= guildName;
		request.activityPolicy	= (int)gap;
		request.approvalRule	= (int)gar;
		request.guildComment	= comment;
		
		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// 説明文などの記載が有る情報全般を更新（当初は座標情報も入る予定だったので情報として認識）
	public void RequestActionSettingGuildInformation( int guildPublicId, string information )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		// Cleared before sending so a result from an earlier edit cannot be read for this one;
		// only a BASE_20 response writes it back.
		this.lastUpdateInformationResult = string.Empty;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_20_SETTING_GUILD_INFORMATION;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.guildInformation = information;

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}


	// ギルド内の権限の変更の種類
	public enum RoleChangeType
	{
		/// <summary>
		/// Each member equals a CMD_TYPE value, so RequestActionRoleChange can cast the type
		/// straight into cmdType with no mapping.
		/// </summary>
		Member2SumMastar	= (int)GuildBaseActionCmd.CMD_TYPE.BASE_11_CHANGE_MEMBER_ROLE,
		SumMastar2Member	= (int)GuildBaseActionCmd.CMD_TYPE.BASE_12_CHANGE_MEMBER_ROLE,
		ExchangeMasterByMaster	= (int)GuildBaseActionCmd.CMD_TYPE.BASE_13_CHANGE_MEMBER_ROLE,
		ExchangeMasterByMember	= (int)GuildBaseActionCmd.CMD_TYPE.BASE_14_CHANGE_MEMBER_ROLE,
	};

	// ギルド内の権限の変更
	public void RequestActionRoleChange( RoleChangeType type, int guildPublicId, string friendId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// The enum's int value is the command type itself.
		request.cmdType = (int)type;
		request.targetGuildPublicIdList.Add( guildPublicId );
		request.targetFriendIdList.Add( friendId );

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}



	// 検索＆推奨系
	// ギルド探索
	public void RequestSearchGuild( string guildName, GuildActivityPolicy gap, GuildApprovalRule gar, int memberNumLow, int memberNumHigh )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// Results are stored under whatever type ids the response lists, each replacing that
		// type's earlier list in customGuildList.
		GuildSearchActionCmd.Request request = new GuildSearchActionCmd.Request();
		// 検索して取得する情報（プロトコルでIntパック状態で送信）
		// 検索の場合はTYPE1
		request.listType.Add( (int)CustomListType.GUILD_Search );
		// 条件
		request.guildName			= guildName;
		request.activityPolicy		= (int)gap;
		request.approvalRule		= (int)gar;
		request.memberNumLow		= memberNumLow;
		request.memberNumHigh		= memberNumHigh;

		int updateId = NetworkManager.Request( new GuildSearchActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// ユーザ探索
	public void RequestSearchUser( int userGuildLvLow, int userGuildLvHigh, int totalHeroPowerLow, int totalHeroPowerHigh, int userRankLow = 0, int userRankHigh = 0 )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildSearchActionCmd.Request request = new GuildSearchActionCmd.Request();
		// 検索して取得する情報（プロトコルでIntパック状態で送信）
		// 検索の場合はTYPE5
		request.listType.Add( (int)CustomListType.USER_Search );
		// 条件
		request.userGuildLvLow		= userGuildLvLow;
		request.userGuildLvHigh		= userGuildLvHigh;
		request.totalHeroPowerLow	= totalHeroPowerLow;
		request.totalHeroPowerHigh	= totalHeroPowerHigh;
		// Rank bounds default to 0 when the caller omits them; what 0 means is left to the server.
		request.userRankLow			= userRankLow;
		request.userRankHigh		= userRankHigh;
		
		int updateId = NetworkManager.Request( new GuildSearchActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// ユーザ探索　ユーザID系
	public void RequestSearchUserByFriendId( string friendId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildSearchActionCmd.Request request = new GuildSearchActionCmd.Request();
		// 検索して取得する情報（プロトコルでIntパック状態で送信）
		// 検索の場合はUSER_Friend_Idステータス
		request.listType.Add( (int)CustomListType.USER_Friend_Id );
		// 条件
		request.targetFriendId = friendId;

		int updateId = NetworkManager.Request( new GuildSearchActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// ギルドのクリックからの選択したギルドの加入申請メンバーリクエスト
	public void RequestGetUserListByChoiceGuild( int guildPublicId )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildSearchActionCmd.Request request = new GuildSearchActionCmd.Request();
		// 検索して取得する情報（プロトコルでIntパック状態で送信）
		// 選択ギルドの場合はUSER_Choice_Guild
		request.listType.Add( (int)CustomListType.USER_Choice_Guild );
		// 条件
		request.targetGuildPublicId = guildPublicId;
		
		int updateId = NetworkManager.Request( new GuildSearchActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	// カスタムリスト取得リクエスト
	public void RequestGetCustomList( List<CustomListType> typeList )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildSearchActionCmd.Request request = new GuildSearchActionCmd.Request();
		// 検索して取得する情報（プロトコルでIntパック状態で送信）
		foreach( CustomListType type in typeList ) {
			request.listType.Add( (int)type );
		}
		
		int updateId = NetworkManager.Request( new GuildSearchActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}




	//// ユーザ単体のギルドアクション情報
	// 出席アクション
	public void RequestUserActionAttend()
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// The response comes back as GuildUserActionCmd, whose callback applies its base response
		// and then fills recvAttendRewardList.
		int updateId = NetworkManager.Request( new GuildUserActionCmd(
			new GuildUserActionCmd.Request
			{
				cmdType	= (int)GuildUserActionCmd.CMD_TYPE.USER_1_ATTEND_GUILD,
			}, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}

	//// ギルドのユーザ情報をコピーして送信
	public void RequestUpdateGuildUserData( GuildUserData inData )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		// Only these six fields are copied out of inData, which is not modified; the server's
		// result replaces myGuildUserData when the base response is applied.
		int updateId = NetworkManager.Request( new GuildUserActionCmd(
			new GuildUserActionCmd.Request
			{
				cmdType						= (int)GuildUserActionCmd.CMD_TYPE.USER_2_UPDATE,
				heroIdByTower				= inData.heroIdByTower,
				heroIdByLobby				= inData.heroIdByLobby,
				heroIdByBuff				= inData.heroIdByBuff,
				comment						= inData.guildComment,
				disableSubMaster			= inData.disableSubMaster,
				disableActivityWrite		= inData.disableActivityWrite,
			}, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}


	// ギルドアクション　施設の成長
	public void RequestActionGrowFacility( int guildPublicId, GuildFacilityId facilityId, int growItemNum )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;
		
		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_18_GROW_FACILITY;
		request.targetGuildPublicIdList.Add( guildPublicId );
		// The facility is sent by its int id, along with the number of items to spend on it.
		request.facilityId      = (int)facilityId;
		request.facilityGrowNum = growItemNum;
		
		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}



	// ギルドイベント
	// ギルドイベント情報リクエスト
	public void RequestGuildRaid()
	{
		// Unlike the other requests, this one leaves isSuccessByLastRequest as it was; the flag
		// becomes true only when the callback applies the embedded base response.
		int updateId = NetworkManager.Request( new EventGuildRaidCmd(
			new EventGuildRaidCmd.Request
			{
				cmdType		= (int)EventGuildRaidCmd.CMD_TYPE.EVENT_2_GET_TOWER_INFO
			}
			, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}



	// 限定ギルドへの申請
	public void RequestActionRequestJoinLimitedByUser( )
	{
		// 最後のリクエスト情報を初期化
		isSuccessByLastRequest = false;

		GuildBaseActionCmd.Request request = new GuildBaseActionCmd.Request();
		// No guild or friend ids are sent with this command.
		request.cmdType = (int)GuildBaseActionCmd.CMD_TYPE.BASE_21_REQUEST_JOIN_LIMITED;

		int updateId = NetworkManager.Request( new GuildBaseActionCmd( request, CallBackCmd ) );
		DataManager.AddUpdateId( updateId );
	}



	// ギルドサーバコマンドの情報を適応
	public void CallBackCmd( GuildBaseActionCmd.Response res )
	{
		// リクエスト成功！
		isSuccessByLastRequest = true;

		// CHECK responses change nothing but the success flag set just above.
		if ( res.cmdType == (int)GuildBaseActionCmd.CMD_TYPE.CHECK )
		{
			// 足切情報のみの為、ここではなにもしない
			return;
		}

		// Only BASE_20 responses carry an edit result; other commands leave the last one in place.
		if ( res.cmdType == (int)GuildBaseActionCmd.CMD_TYPE.BASE_20_SETTING_GUILD_INFORMATION )
		{
			// ギルドの情報変更時
			this.lastUpdateInformationResult = res.updateInformationResult;
		}


		// 所属しているギルドのコンフィグ
		guildConfigId = res.configId;


		// 限定お知らせ 受信側
		if( res.limitedTime != null && res.limitedTime.Count == 2 ) {
			// Both ends are converted through ProjectUtil.ConvertTimeToTicks; a response with any
			// other number of entries keeps the previous window.
			limitedStartTime = new DateTime( ProjectUtil.ConvertTimeToTicks( res.limitedTime[0] ) );
			limitedEndTime   = new DateTime( ProjectUtil.ConvertTimeToTicks( res.limitedTime[1] ) );
		}


		// 所属ギルド情報
		if ( res.guildBaseData != null )
		{
			// The joined guild is rebuilt from scratch with a new mineInfo on every response that
			// carries it, so mine-only fields from earlier responses are discarded.
			joinGuildBaseData = new GuildBaseData( res.guildBaseData );
			joinGuildBaseData.mineInfo = new GuildBaseDataMine();
			// ギルド施設パラメータ
			if ( res.myGuildUserData.gfacList != null )
			{
				// Master facility rows are keyed by the int facility id; an id missing from the
				// master map makes the indexer below throw KeyNotFoundException.
				Dictionary< int, List<MstGuildFacility> >mstGuildFacilityData = CloneMstManager.GetInstance().GetMstGuildFacilityMap();//パラメータテーブル

				// The map is built only when gfacList is present; otherwise guildFacilityMap keeps
				// whatever the GuildBaseData constructor set.
				joinGuildBaseData.guildFacilityMap = new Dictionary<GuildFacilityId, GuildFacilityData>();
				foreach (ProtocolGuildFacility facilityData in res.myGuildUserData.gfacList)
				{
					GuildFacilityData newFacilityData = new GuildFacilityData();
					newFacilityData.id		= (GuildFacilityId)facilityData.facilityId;
					newFacilityData.level	= facilityData.level;
					newFacilityData.exp		= facilityData.exp;
					newFacilityData.staticList	= mstGuildFacilityData[ facilityData.facilityId ];
					// Dictionary.Add throws if the response lists the same facility id twice.
					joinGuildBaseData.guildFacilityMap.Add( newFacilityData.id, newFacilityData );
				}
			}

			// ギルド円卓
			if ( res.myGuildUserData.roundTable != null )
			{
				// Without round-table data in the response, guildRoundTable keeps the value a new
				// GuildBaseDataMine starts with.
				joinGuildBaseData.mineInfo.guildRoundTable = new GuildRoundTable( res.myGuildUserData.roundTable );
			}

			// ギルドミニ情報
			joinGuildBaseData.mineInfo.isDispMasterChangeInfo			= res.myGuildUserData.idmc;
			joinGuildBaseData.mineInfo.enableMasterChange				= res.myGuildUserData.emc;
			
			// 詳細情報取得で取得できるパーティ情報をインフォメーションで上書き
			joinGuildBaseData.mineInfo.guildInformation					= res.guildBaseData.inf;

			// ギルドミッションのバッジ
			joinGuildBaseData.mineInfo.guildMissionBadgeByNewClear		= ( ( res.myGuildUserData.gmb & 1 ) != 0 );
			// gmb is a bit set: bit value 1 marks a newly cleared mission and bit value 2 an
			// opened one, so gmb 3 sets both badges and gmb 2 only the open badge.
			joinGuildBaseData.mineInfo.guildMissionBadgeByOpen			= ( ( res.myGuildUserData.gmb & 2 ) != 0 );
		}
		else
		{
			// ギルド情報がない
			joinGuildBaseData = null;
		}


		// ギルドメンバー情報
		if ( res.guildMemberList != null )
		{
			// Members are rebuilt only when the response has a member list; otherwise the previous
			// list and dictionary stay, even after joinGuildBaseData has been set to null above.
			joinGuildMemberList = new List<FriendUserData>();
			joinGuildMemberSearchList = new Dictionary<string, FriendUserData>();

			foreach ( ProtocolGuildUserPackData userData in res.guildMemberList )
			{
				FriendUserData friendUserData = new FriendUserData( userData.baseData );
				friendUserData.guildData = new GuildUserData( userData.guildData );
				joinGuildMemberList.Add( friendUserData );
				// Every entry goes into the list, but only the first entry for a given friendId
				// goes into the lookup dictionary.
				if( !joinGuildMemberSearchList.ContainsKey( friendUserData.friendId ) ) {
					joinGuildMemberSearchList.Add( friendUserData.friendId, friendUserData );
				}
			}

			// If the player's own friendId is not among the members, the guild data just built is
			// dropped, so isJoinGuild reports false even though the response carried guild data.
			FriendUserData mine = joinGuildMemberList.Find( item => { return item.friendId == DataManager.GetUserData().friendId; } );
			if ( mine == null )
			{
				joinGuildBaseData = null;
			}
		}



		// ギルドタワー情報
		if ( res.guildTowerInfo != null )
		{
			// Tower info is only replaced, never cleared, so a response without it keeps the
			// previous floors.
			guildTowerInfo = new GuildTowerInfo( res.guildTowerInfo );
		}


		// 自分のギルドユーザ情報
		myGuildUserData = new GuildUserData( res.myGuildUserData );



		// ギルドタワーのコンフィグ情報
		guildTowerConfig = null;
		// The config was set to null just before, so its absence from a response closes the tower
		// through isEnableTower.
		if ( res.guildTowerConfig != null )
		{
			guildTowerConfig = new GuildTowerConfig( res.guildTowerConfig );
		}


		// ギルド出席ランキング
		currendRewardList = new List<MstGuildAttendReward>();
		// Master rows are filtered by the configId stored earlier in this same callback, so the
		// guild's config decides which rewards apply.
		List<ProtocolGuildAttendReward> tempRewardList = CloneMstManager.GetInstance().cloneMstData.mGuildAttendReward.getList().FindAll( item => { return item.configId == guildConfigId; } );
		// Sorted by rank in descending order so that each bracket can end just below the previous
		// one.
		tempRewardList.Sort(  delegate(ProtocolGuildAttendReward a, ProtocolGuildAttendReward b){ return b.rank - a.rank; }  );
		// Brackets run from each row's rank up to one below the previous row's rank, with the
		// first row capped at 30: ranks 20, 10 and 1 give 20–30, 10–19 and 1–9.
		for( int i = 0; i < tempRewardList.Count; ++i ) {
			MstGuildAttendReward reward = new MstGuildAttendReward();
			// 報酬
			for( int idIndex = 0; idIndex < tempRewardList[i].itemId.Count; ++idIndex )
			{
				// An item id of 0 marks an empty reward slot and is skipped; itemNum is read at
				// the same index as itemId.
				if( tempRewardList[i].itemId[idIndex] != 0 ) {
					reward.itemList.Add( new ItemData( tempRewardList[i].itemId[idIndex], tempRewardList[i].itemNum[idIndex] ) );
				}
			}
			// 範囲
			reward.rankLow  = tempRewardList[i].rank;
			reward.rankHigh = ( i==0 ) ? 30 : tempRewardList[i-1].rank-1;
			currendRewardList.Add( reward );
		}

		// アイテムIDによって施設成長したとか、お知らせ更新情報の可能生とがあるので結果はここで適用
		DataManager.GetItemTable().SetUserItemList( res.changeItemData );
	}

	// ギルド検索通信処理
	public void CallBackCmd( GuildSearchActionCmd.Response res )
	{
		// 通信処理成功
		isSuccessByLastRequest = true;

		// 格納された情報の数だけループ
		for ( int i = 0; i < res.guildTypeList.Count; i++ )
		{
			// guildTypeList[i] and guildDataList[i] are read as a pair, so both lists must have
			// the same length.
			List<GuildBaseData> tempList = new List<GuildBaseData>();

			for ( int j = 0; j < res.guildDataList[i].Count; j++ )
			{
				GuildBaseData newGuildBaseData = new GuildBaseData( res.guildDataList[i][j] );
				tempList.Add( newGuildBaseData );
			}

			if ( customGuildList.ContainsKey( (CustomListType)res.guildTypeList[i] ) )
			{
				// A type in the response replaces its whole list; types not in the response keep
				// what they had.
				customGuildList[(CustomListType)res.guildTypeList[i]] = tempList;
			}
			else
			{
				customGuildList.Add( (CustomListType)res.guildTypeList[i], tempList);
			}
		}

		// 格納された情報の数だけループ　ユーザ
		for ( int i = 0; i < res.userTypeList.Count; i++ )
		{
			// User results follow the same pairing of userTypeList[i] with userDataList[i], and
			// each entry's guildData is wrapped the same way as in the member list.
			List<FriendUserData> tempList = new List<FriendUserData>();
			
			for ( int j = 0; j < res.userDataList[i].Count; j++ )
			{
				FriendUserData newFriendUserData = new FriendUserData( res.userDataList[i][j].baseData );
				newFriendUserData.guildData = new GuildUserData( res.userDataList[i][j].guildData );
				tempList.Add( newFriendUserData );
			}
			
			if ( customUserList.ContainsKey( (CustomListType)res.userTypeList[i] ) )
			{
				customUserList[(CustomListType)res.userTypeList[i]] = tempList;
			}
			else
			{
				customUserList.Add( (CustomListType)res.userTypeList[i], tempList);
			}
		}

		///Other情報については一旦不要と判断
	}


	// ギルドアクション情報
	public void CallBackCmd( GuildUserActionCmd.Response res )
	{
		// リクエスト成功！
		isSuccessByLastRequest = true;

		// ギルドアクションはギルド基礎情報が更新されるのでその情報で更新する
		CallBackCmd( res.baseResponse );


		// 出席報酬の受取結果
		recvAttendRewardList = new List<ItemData>();
		// The list is reset on every user-action response and stays empty unless items were
		// received.
		if ( res.attendRewardList != null && res.attendRewardList.Count > 0 )
		{
			foreach (ProtocolItemData itemData in res.attendRewardList)
			{
				recvAttendRewardList.Add( new ItemData( itemData.itemId, itemData.num ) );
			}
		}
	}


	// ギルドイベントサーバコマンドの情報を適応
	public void CallBackCmd( EventGuildRaidCmd.Response res )
	{
		// 通信ステータス（ギルドのステータスに更新）
		CallBackCmd( res.baseResponse );

		// イベントレスポンスをイベントのマネージャに
		eventGuildRaidManager.CallBackCmd( res );
	}
}


/** ギルドタワーのバフ情報 */
public class GuildTowerUpParam
{
	/// <summary>
	/// Per-mille multiplier for facility ratios; the default of 1000 leaves them unscaled, and it
	/// is returned unchanged outside a guild.
	/// </summary>
	public int clearBonus = 1000;//解放施設分としてどれだけ乗算するか
	
	/// <summary>
	/// Five stat values in per mille, added together with operator+.
	/// </summary>
	public class Ratio
	{
		public int hp;
		public int physicsAttack;
		public int magicAttack;
		public int physicsDefence;
		public int magicDefence;
		/// <summary>
		/// Adds field by field into a new Ratio, leaving both operands unchanged.
		/// </summary>
		public static Ratio operator+( Ratio z, Ratio w ) { return new Ratio()
			{ hp=z.hp+w.hp, physicsAttack=z.physicsAttack+w.physicsAttack, magicAttack=z.magicAttack+w.magicAttack, physicsDefence=z.physicsDefence+w.physicsDefence, magicDefence=z.magicDefence+w.magicDefence }; }
	};
	/// <summary>
	/// Raw facility sum before clearBonus scaling; TotalRatio uses facilityModClearBonus instead.
	/// </summary>
	public Ratio facility = new Ratio();	//累計
	public Ratio facilityModClearBonus = new Ratio();	//累計
	public Ratio roundTable = new Ratio();	//累計
	/// <summary>
	/// The single-slot round-table share, kept apart and not included in TotalRatio.
	/// </summary>
	public Ratio roundTableOnce = new Ratio();
	/// <summary>
	/// Built fresh on each read from a base of 1000 per stat: facilityModClearBonus hp 60 plus
	/// roundTable hp 120 gives 1180, that is ×1.18.
	/// </summary>
	public Ratio TotalRatio { get { 
		Ratio r = new Ratio();	//ギルドバフ
		r.hp=r.physicsAttack=r.magicAttack=r.physicsDefence=r.magicDefence=1000;
		return r + facilityModClearBonus + roundTable; } }//施設+円卓のトータル値
}
