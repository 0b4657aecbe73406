/*
 * DataManager is the scene-persistent holder of the client's cached game data (user, characters,
 * items, quests, events, shops, friends and more), reached through static wrappers around one
 * instance. GetInstance returns the instance that Awake recorded, and Initialize or restart must
 * have built the data objects before any static accessor runs, or those accessors dereference
 * null. Most Set/Request wrappers hand the work to a data object or to NetworkManager.Request, get
 * back a request id and push it onto mUpdateId. Update then drops finished ids each frame, so
 * IsUpdating stays true while any of them is still pending. Several refreshes are gated by bits in
 * NetworkManager.LastUpdateMask, which are tested with IsUpdateServerByTop and cleared with
 * ClrUpdateServerByTop once the request is sent. Response callbacks write their results straight
 * back into this instance's fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/**
 *   全てのデータ管理を行うシングルトン.
 *   GameManagerともども、シーンをまたいで破棄されない.
 */
public class DataManager : ProjectBehaviour
{
	/// <summary>Draws left in the gacha tutorial; each reveal counts one down.</summary>
	public static class DmUserDataManager
	{
		/// <summary>
		/// Static, so it lives outside any DataManager instance, and neither Initialize nor restart
		/// resets it; it starts at 0 and keeps whatever value it was last given.
		/// </summary>
		public static int TutoGachaCnt;
	}

	/// <summary>
	/// Unity creates the component itself; every static accessor uses the instance stored in
	/// mInstance by Awake, not anything built here.
	/// </summary>
	private DataManager() {}   // prevent from creating from outside

	/// <summary>
	/// Set only in Awake and returned by GetInstance; until Awake has run it is null, so every
	/// static member that calls GetInstance would throw.
	/// </summary>
	private static DataManager	mInstance;

	/// <summary>
	/// Ids of requests still in flight, as returned by NetworkManager.Request or by the data
	/// objects' request methods. Created by Initialize and restart, pruned by Update once
	/// NetworkManager.IsDone reports an id finished, and counted by IsUpdating.
	/// </summary>
	private List<int>			mUpdateId;

	/// <summary>
	/// Reset to an empty string by Initialize and only read back through GetRev within this class.
	/// </summary>
	private string				mRev;

	private AppConfig			mAppConfigData;          // アプリの設定情報(ダウンロードがあるので早い段階に読まないといけない)
	private UserCityData		mUserCityData;           // 自分のリバイバルシティデータ
	private UserData			mUserData;               // 自分のデータ
	private List<ProtocolUserPvpCardData> mPvpCardList;	// PvP使用カードリスト
	private UserPvpMediumManager mUserPvpMediumManager;       // PvMような　カード取得状態

	/// <summary>
	/// Static, reset to false by Initialize and restart, and read by IsManualAction; no member of
	/// this class ever sets it to true.
	/// </summary>
	private static bool			mIsManualAction;         // ユーザーの手動アクションを施した

	/// <summary>
	/// Cleared in place, not replaced, by Initialize and restart; GetCityParam returns it, and
	/// SetTotalHeroPower passes it into each CharData it builds.
	/// </summary>
	public static CityRateParam		mCityParam;	// レート計算に使う定数

	private AllQuestData		mAllQuestData;

	private AllEventData		mAllEventData;

	private AllCharData			mAllCharData;				// 全員のキャラクターデータ

	private ItemTable			mItemTable;					// 全員のアイテムデータ

	private Dictionary<int,UserLevelData.UserLevel>				mUserLevelTable;			//	ユーザーレベル用定数テーブル
	private Dictionary<int, List<CharLevelType.CharLevel>>		mCharLevelTable;			//	キャラクターレベル用定数テーブル
	
	private FriendAllData			mFriendAllData;				// フレンド通信用のデータ

	private ItemShopData			mItemShopData;				// アイテムショップ通信用のデータ
	private UserPresentData			mUserPresentData;			// 贈り物通信用のデータ
	private MissionAllData			mMissionAllData;			// ミッションデータ
	private NicknameAllData			mNicknameAllData;			// 二つ名用のデータ

	private FriendCityData			mFriendCityData;			// フレンドの街情報
	
	private OptionData				mOptionData;				// 端末(クライアント)毎に保持されるべきオプション設定

	private AllGachaData			mAllGachaData;				// ガチャ引くリスト

	private List<UserChallengeData>	mChallengeData;				// 挑戦状情報
	private ItemData				mChallengeResponseReward;	// 挑戦状報酬アイテム

	private Dictionary<MstNewsInfo.Category, List<NewsInfoData>>	mNewsInfoData; // TOPに表示するお知らせ情報
	
	/// <summary>
	/// Overwritten with the response's value each time UserNewsInfoResult runs.
	/// </summary>
	private int						hereGrowCampaignType;

	private int						shopBadgeID;				// ショップの通知マークに表示するアイコンIDが格納されます。
	public int						HereGrowCampaignType { get { return hereGrowCampaignType; } }

	public int						ShopBadgeID { get { return shopBadgeID; } }

	private int						gachaBadgeID;				// ガチャの通知マークに表示するアイコンIDが格納されます。
	public int						GachaBadgeID { get { return gachaBadgeID; } }

	private AllLoginBonusData		mLoginBonusData;			// ログインボーナス(ガチャチケとメダル券無料)

	private DorbetorIdData				mDorbetorIdData;				// DORBETOR_ID関連のデータ
	private NoahData				mNoahData;					// NoAH関連のデータ

	private ItemCraftManager		mItemCraftManager;			// アイテム精錬管理データ
	
	private GuildBasicManager		mGuildBasicManager;			// ギルド基礎情報管理
	
	private ItemComposeShopData		mItemComposeShopData;		// アイテム合成用ショップデータ

	private QuestPvpManager			mQuestPvpManager;			// 通信対戦に使用するデータ

	private SugorokuDataManager		mSugorokuDataManager;		// すごろく盤面データ

	private CloseModeState			mCloseModeState;			// サービス停止時の状態のデータ

	/// <summary>
	/// Id of the last quest open-check request. It is kept apart from mUpdateId, so IsUpdating does
	/// not wait for it; only IsQuestOpenCheckFinish polls it.
	/// </summary>
	private int						questOpenCheckRequestId;

	/// <summary>
	/// PlayerPrefs keys for the CurrentDeck* properties, so these selections persist on the device
	/// rather than in any field reset by Initialize or restart.
	/// </summary>
	public static readonly string	CURRENT_DECK				= "CurrentDeck";
	public static readonly string	CURRENT_DECK_RELICS			= "CurrentDeckRelics";
	public static readonly string	CURRENT_DECK_MULTI			= "CurrentDeckMulti";
	public static readonly string	CURRENT_DECK_JOB			= "CurrentDeckJob";
	public static readonly string	CURRENT_DECK_TOWER			= "CurrentDeckTower";
	public static readonly string	CURRENT_DECK_PVP			= "CurrentDeckPvp";

	private int						proveRankingCmdId;			// 攻略祭ランキングCmdのID
	private long					proveRankingBatchTime;		// 攻略祭ランキングバッチの時間
	private long					proveFriendRankingBatchTime;		// 攻略祭友達ランキングバッチの時間
	/// <summary>
	/// Built once with the instance and updated in place by SetQuestProveRankingPackData; neither
	/// Initialize nor restart replaces it.
	/// </summary>
	private QuestProveRankingPackData questProveRankingPackData = new QuestProveRankingPackData();

	private CollabData				mCollabData;				// コラボカテゴリデータ

	/// <summary>
	/// Id of the last RequestAtomReward call. It is not added to mUpdateId, so only
	/// IsRequestAtomRewardFinish tracks it.
	/// </summary>
	private int						atomRewrdCmdId;
	private AtomRewardCmd.Response	atomRewardCmdResponse;

	//ホームアイコンの現在の色
	private Dictionary<HomeBadgeType, int>	homeBadgeMap;

	//感謝カーニバル(老練度)
	private EventRaidHomeInfo		eventRaidHomeInfo;

	//不思議なツボ交換所
	private List<UserWonderPot>		UserWonderPotList;

	/// <summary>
	/// Stays -1 until the first UpdateWonderPotCallback stores the server's value.
	/// </summary>
	private int						questPlayableStatus = -1;

	//限定アイテム
	private List<UserLimitItem>		userLimitItemList = new List<UserLimitItem>();

	//デバイスパス
	private string mDpid;

	/// <summary>
	/// Lets code outside this class register a request id so that IsUpdating waits for it and
	/// Update removes it once NetworkManager reports it done.
	/// </summary>
	public static void AddUpdateId(int id)
	{
		GetInstance().mUpdateId.Add(id);
	}

	//クイック教育用に追加
	public bool updateFlagByChangeDay { get; set; }
	//日付変わるタイミングの更新判定
	public static bool IsUpdating()
	{
		// True while at least one registered id is unfinished or the day-change flag is set. With
		// two pending ids where one has finished, the count stays 2 until the next Update prunes
		// it, so this still returns true for that frame.
		return 0 < GetInstance().mUpdateId.Count || GetInstance().updateFlagByChangeDay;
	}


	//======================================
	//	都市関連
	//======================================
	//	都市データ取得
	public static UserCityData GetUserCityData()
	{
		// GetData returns an object and the as-cast gives null when that object is not a
		// UserCityData, so callers must handle null.
		return GetInstance().mUserCityData.GetData() as UserCityData;
	}
	//	都市の施設データ取得
	public static IList<UserCityFacility> GetUserCityFacilityList()
	{
		// Returns null when there is no city data or no facility list. Otherwise it returns a
		// read-only wrapper over the live list, so later changes to the list show through, while
		// callers cannot add or remove entries.
		UserCityData d = GetInstance().mUserCityData.GetData() as UserCityData;
		if (d == null)
		{
			return null;
		}
		if (d.userCityFacilityList == null)
		{
			return null;
		}
		return d.userCityFacilityList.AsReadOnly();
	}
	//	都市データのクリア
	public static void ClearUserCitydata()
	{
		GetInstance().mUserCityData.Clear();
	}

	public static CityRateParam GetCityParam()
	{
		return mCityParam;
	}
	/// <summary>
	/// Clears the previous friend's city data before storing the new id. The new string holds the
	/// same characters as id, and a null id throws at ToCharArray.
	/// </summary>
	public static void SetFriendCityId(string id)
	{
		GetInstance().mFriendCityData.Clear();
		GetInstance().mFriendCityData.friendId = new string(id.ToCharArray());
	}
	public static FriendCityData GetFriendCityData()
	{
		return GetInstance().mFriendCityData.GetData() as FriendCityData;
	}
	public static IList<UserCityFacility> GetFriendCityFacilityList()
	{
		// Mirrors GetUserCityFacilityList for the friend's city: null for missing data or a
		// missing list, otherwise a read-only view of the live list.
		FriendCityData d = GetInstance().mFriendCityData.GetData() as FriendCityData;
		if (d == null)
		{
			return null;
		}
		if (d.friendCityFacilityList == null)
		{
			return null;
		}
		return d.friendCityFacilityList.AsReadOnly();
	}


	//======================================
	//	キャラクター関連
	//======================================
	// キャラ情報取得
	public static void SetUserCharadata(UserCharaData ucd)
	{
		GetInstance().mAllCharData.SetUserCharadata(ucd);
	}

	public static AllCharData GetAllCharaData()
	{
		return GetInstance().mAllCharData.GetData() as AllCharData;
	}

	/// <summary>
	/// Builds the items needed to break a hero's limit at the given rarity. Each limit-over table
	/// entry whose tgtRarity equals the rarity's integer value adds that item with count 1, then
	/// one further item is appended with the count that AppConfig.heroLimitOverMedalNum holds at
	/// the rarity index, skipped when that count is 0. With two matching entries and a configured
	/// count of 5, the result has three items. The item table and AppConfig must be loaded, and the
	/// rarity value must be a valid index into that array.
	/// </summary>
	public static List<ItemData>	GetHeroLimitOverItemInfo(CharController.RARELITY rare)
	{
		List<ItemData>		ret = new List<ItemData>();
		Dictionary<int, ItemHeroLimitOver>	res = GetItemHeroLimitOver();
		foreach(ItemHeroLimitOver ih in res.Values)
		{
			if(ih.tgtRarity == (int)rare)
			{
				ret.Add(new ItemData(ih.itemId, 1));
			}
		}
		int medalNum = GetAppConfig().heroLimitOverMedalNum[(int)rare];
		if(medalNum != 0)
		{
			ret.Add(new ItemData(20004,medalNum));
		}
		return ret;
	}

	/// <summary>
	/// Like the other character-changing wrappers below, AllCharData does the work and sends the
	/// request, and it gets the item table so spent items can be applied; only the returned id is
	/// kept here so that IsUpdating covers the call.
	/// </summary>
	public static void SetHeroLimitOver(int targetCharaId, int afterLimitOverNum, List<ProtocolItemData> spendItemData)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetHeroLimitOver(targetCharaId, afterLimitOverNum, spendItemData, GetInstance().mItemTable));
	}

	//	キャラの成長アイテム
	public static void SetPromoteItem(int charaId, int promoteIndex, int promoteId, int promoteNum, bool isUseSubCost)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetPromoteItem(charaId, promoteIndex, promoteId, promoteNum, isUseSubCost,	GetInstance().mItemTable));
	}
	//	キャラの成長追加アイテム
	public static void SetPromoteExtra(int charaId, int cmdType, List<ProtocolItemData> useItemList, ProtocolUserCharaData userCharaData)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetPromoteExtra(charaId, cmdType, GetInstance().mItemTable, useItemList, userCharaData));
	}
	//	ヒーロー育成
	public static void SetHeroGrowItem(int charaId, List<ProtocolItemData> useItemList)
	{
		//通信を行う。
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetHeroGrow(charaId, GetInstance().mItemTable, useItemList));
	}
	//	ヒーロー育成の結果を取得する
	public static int GetHeroGrowItemResponseStatus()
	{
		// Reads the status field AllCharData keeps for the hero-grow result. Nothing here waits
		// for the request, so the value is whatever the field holds at the moment of the call.
		return GetInstance().mAllCharData.heroGrowResponseStatus;
	}

	//	キャラデータのクリア
	public static void ClearUserCharadata()
	{
		// Unlike the deck setters, this sends nothing and registers no id.
		GetInstance().mAllCharData.ClearUserCharadata();
	}
	//	編成データの更新
	public static void SetUserDeckSingle(List<UserDeck> list, int mainDeckIndex)
	{
		// mainDeckIndex is forwarded along with the list, so the main deck choice travels in the
		// same request.
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.UpdateUserDeckSingle(list, mainDeckIndex));
	}
	public static void SetUserDeckMulti(List<UserDeckMulti> list)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.UpdateUserDeckMulti(list));
	}
	public static void SetUserDeckTower(List<UserDeck> list)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.UpdateUserDeckTower(list));
	}
	public static void SetUserDeckProve(List<UserDeck> list)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.UpdateUserDeckProve(list));
	}
	public static void SetUserDeckPvp(List<UserDeckPvp> list)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.UpdateUserDeckPvp(list));
	}
	//	キャラデータのリストを得る
	public static IList<UserCharaData> GetUserCharadata()
	{
		// Builds a new list from the dictionary's values, so characters added or removed
		// afterwards do not change the returned collection, unlike the deck getters, which wrap
		// AllCharData's own lists.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return new List<UserCharaData>(d.GetUserCharadata().Values).AsReadOnly();
	}
	//	キャラデータを得る
	public static UserCharaData GetUserCharadata(int id)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		// Returns whatever AllCharData gives for the id; null is also returned when character data
		// is not loaded.
		return d.GetUserCharadata(id);
	}

	//	最初に追加されたCharaIdを得る、いなかったら 0
	public static int GetFirstCharaId()
	{
		// Returns 0 both when no character data exists and whenever AllCharData itself reports
		// none.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return 0;
		}
		return d.GetFirstCharaId();
	}

	/**
	 *	現在装備されているアクセサリ(CharaIdのリスト)を返す
	 */
	public static List<int> GetEquipAccessory(int acs)
	{
		// Returns a new empty list rather than null when data is missing, so callers can iterate
		// without a null check; the same holds for GetEquipCategory.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return new List<int>();
		}
		return d.GetEquipAccessory(acs);
	}
	public static List<int> GetEquipCategory(ItemAccessory.Category cat)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return new List<int>();
		}
		return d.GetEquipCategory(cat);
	}
	//	エフェクトカラーの購入
	public static void BuyCharaColor(int charaId, int colorType)
	{
		// The colour purchase, set and viewed-count calls all pass the item table to AllCharData
		// and track the returned request id.
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.BuyCharaColor(GetInstance().mItemTable, charaId, colorType));
	}
	//	エフェクトカラーのセット
	public static void SetCharaColor(int charaId, int colorType)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetCharaColor(GetInstance().mItemTable, charaId, colorType));
	}
	//	エフェクトカラーの確認済フラグのセット
	public static void SetCharaColorViewNum(int charaId, int colorViewNum)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetCharaColorViewNum(GetInstance().mItemTable, charaId, colorViewNum));
	}
	// 巫女データ取得
	public static IList<UserMediumData> GetUserMediumdata()
	{
		// Like GetUserCharadata, a fresh list built from the dictionary values, wrapped read-only;
		// null without data.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return new List<UserMediumData>(d.GetUserMediumdata().Values).AsReadOnly();
	}
	//	巫女のデータを得る
	public static UserMediumData GetUserMediumdata(int id)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserMediumData(id);
	}
	//  キャラレベルデータ取得
	public static List<MediumLevel> GetMediumLevelList(int charId)
	{
		// Null when character data is missing or holds no level list for charId; otherwise the
		// stored list itself, not a copy.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}

		if (!d.GetBaseMediumLevel().ContainsKey(charId))
		{
			return null;
		}

		return d.GetBaseMediumLevel()[charId];
	}

	public static void SetMikoPresent(int charId, int itemId, int num)
	{
		// Sends the present through AllCharData together with the item table; the outcome is read
		// later through GetMikoPresentResponsStatus.
		GetInstance().mUpdateId.Add(GetInstance().mAllCharData.SetMikoPresent(charId, itemId, num, GetInstance().mItemTable));
	}
	//	巫女プレゼントのレスポンス
	public static int GetMikoPresentResponsStatus()
	{
		return GetInstance().mAllCharData.mikoPresentResoponseStatus;
	}
	//  編成データ取得
	public static IList<UserDeck> GetUserDeck()
	{
		// The deck getters all return null without character data and otherwise a read-only
		// wrapper over AllCharData's live list.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserDeck().AsReadOnly();
	}
	//  編成データ取得
	public static IList<UserDeckMulti> GetUserDeckMulti()
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserDeckMulti().AsReadOnly();
	}

	public static IList<UserDeck> GetUserDeckTower()
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserDeckTower().AsReadOnly();
	}

	public static IList<UserDeck> GetUserDeckProve()
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserDeckProve().AsReadOnly();
	}

	public static IList<UserDeckPvp> GetUserDeckPvp()
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return null;
		}
		return d.GetUserDeckPvp().AsReadOnly();
	}

	//  メインの編成データ(クエストなどに使用するもの)
	public static int MainDeck
	{
		// Reads 0 when character data is missing; the setter then silently does nothing. The same
		// pattern holds for HeroSort, HeroFilter, HeroFilter2, CurrentIdx, PvpSort and PvpFilter
		// below.
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.MainDeck;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.MainDeck = value;
			}
		}
	}

	// 使用PvPカード情報
	public static List<ProtocolUserPvpCardData> PvPCardList
	{
		// Stores and returns the list reference as given, with no copy; Initialize and restart
		// reset it to null.
		get { return GetInstance().mPvpCardList; }
		set { GetInstance().mPvpCardList = value; }
	}

	/**
	 *	現在編成中のデッキ情報
	 */
	public static int CurrentDeck
	{
		get
		{
			// Unlike MainDeck, these deck indexes live in PlayerPrefs, so they default to 0 on a
			// fresh device and survive Initialize, restart and app relaunches.
			return PlayerPrefs.GetInt(CURRENT_DECK, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK, value);
		}
	}

	public static int CurrentDeckRelics
	{
		get
		{
			return PlayerPrefs.GetInt(CURRENT_DECK_RELICS, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK_RELICS, value);
		}
	}

	public static int CurrentDeckMulti
	{
		get
		{
			return PlayerPrefs.GetInt(CURRENT_DECK_MULTI, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK_MULTI, value);
		}
	}

	public static int CurrentDeckJob
	{
		get
		{
			return PlayerPrefs.GetInt(CURRENT_DECK_JOB, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK_JOB, value);
		}
	}

	public static int CurrentDeckTower
	{
		get
		{
			return PlayerPrefs.GetInt(CURRENT_DECK_TOWER, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK_TOWER, value);
		}
	}

	public static int CurrentDeckPvp
	{
		get
		{
			return PlayerPrefs.GetInt(CURRENT_DECK_PVP, 0);
		}
		set
		{
			PlayerPrefs.SetInt(CURRENT_DECK_PVP, value);
		}
	}

	/**
	 *	キャラのソートのタイプ
	 */
	public static int HeroSort
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			// Kept in AllCharData rather than PlayerPrefs, so this sort choice goes when character
			// data is replaced by Initialize or restart.
			return d == null ? 0 : d.HeroSort;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.HeroSort = value;
			}
		}
	}

	/**
	 *	キャラのフィルター状態
	 */
	public static long HeroFilter
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.HeroFilter;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.HeroFilter = value;
			}
		}
	}

	/**
	 *	キャラのフィルター状態(追加ジョブ条件)
	 */
	public static int HeroFilter2
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.HeroFilter2;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.HeroFilter2 = value;
			}
		}
	}

	/**
	 *	キャラ/巫女のソートの先頭
	 */
	public static int CurrentIdx
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.CurrentIdx;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if (d != null)
			{
				d.CurrentIdx = value;
			}
		}
	}

	/**
	 *	キャラのソートのタイプ(PvP用)
	 */
	public static int PvpSort
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.PvpSort;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.PvpSort = value;
			}
		}
	}

	/**
	 *	キャラのフィルター状態(PvP用)
	 */
	public static int PvpFilter
	{
		get
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			return d == null ? 0 : d.PvpFilter;
		}
		set
		{
			AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
			if(d != null)
			{
				d.PvpFilter = value;
			}
		}
	}

	/// <summary>
	/// Returns false when character data is missing, so an unloaded state never reports a hero as
	/// new; isNewMiko behaves the same.
	/// </summary>
	public static bool isNewHero(int id)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return false;
		}
		return d.isNewHero(id);
	}

	public static bool isNewMiko(int id)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return false;
		}
		return d.isNewMiko(id);
	}

	public static void clrNewHero(int id)
	{
		// Does nothing without character data; clrNewMiko follows the same rule.
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return;
		}
		d.clrNewHero(id);
	}

	public static void clrNewMiko(int id)
	{
		AllCharData d = GetInstance().mAllCharData.GetData() as AllCharData;
		if (d == null)
		{
			return;
		}
		d.clrNewMiko(id);
	}

	/**
	 *  装備アイテムを送る。
	 */
	public static void RequestEquipAccessory(int charaId, int equipIndex, int equipItemId, int eraseItemId)
	{
		// Each accessory request fills an AccessoryEquipCmd.Request whose cmdType picks the
		// operation and whose aeptList carries one preset per slot change. This one sends cmdType
		// 1 with a single preset. The command gets a null callback, so no response is handled
		// here; only the id is tracked.
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		req.cmdType = 1;
		AccessoryEquipCmd.AccessoryEquipPreset	aep = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep.charaId			= charaId;
		aep.equipIndex		= equipIndex;
		aep.targetItemId	= equipItemId;
		aep.eraseItemId		= eraseItemId;
		req.aeptList.Add(aep);
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}
	public static void RequestExpansionEquipFrame(int charaId, int equipIndex)
	{
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		// cmdType 2 sends only charaId and equipIndex; targetItemId and eraseItemId keep the
		// preset's default values.
		req.cmdType = 2;
		AccessoryEquipCmd.AccessoryEquipPreset	aep = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep.charaId			= charaId;
		aep.equipIndex		= equipIndex;
		req.aeptList.Add(aep);
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}
	public static void RequestRecoveryAccessory(int charaId, int equipIndex, int recoveryItemId, bool useSubCost)
	{
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		// cmdType 3 with one preset, no eraseItemId, and useSubCost set on the request itself
		// rather than on the preset.
		req.cmdType = 3;
		AccessoryEquipCmd.AccessoryEquipPreset	aep = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep.charaId			= charaId;
		aep.equipIndex		= equipIndex;
		aep.targetItemId	= recoveryItemId;
		req.aeptList.Add(aep);
		req.useSubCost = useSubCost;
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}
	public static void RequestRecoveryAccessoryList(List<RecoveryAccessoryParam> paramList, bool useSubCost)
	{
		// The same cmdType 3 as RequestRecoveryAccessory, but with one preset per entry in list
		// order; an empty list still sends a request whose aeptList is empty, and a null list
		// throws.
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		req.cmdType = 3;
		foreach(RecoveryAccessoryParam rap in paramList)
		{
			AccessoryEquipCmd.AccessoryEquipPreset	aep = new AccessoryEquipCmd.AccessoryEquipPreset();
			aep.charaId			= rap.charaId;
			aep.equipIndex		= rap.equipIndex;
			aep.targetItemId	= rap.recoveryItemId;
			req.aeptList.Add(aep);
		}
		req.useSubCost = useSubCost;
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}
	/// <summary>
	/// Carries one slot's values for cmdType 3 recovery presets and for the recovery half of
	/// transfer and replace requests.
	/// </summary>
	public class RecoveryAccessoryParam
	{
		public int charaId;
		public int equipIndex;
		public int recoveryItemId;

		public RecoveryAccessoryParam() {}
		public RecoveryAccessoryParam(int charaId, int equipIndex, int recoveryItemId)
		{
			this.charaId		= charaId;
			this.equipIndex		= equipIndex;
			this.recoveryItemId	= recoveryItemId;
		}
	}
	public static void RequestTransferAccessory(EquipAccessoryParam eep, RecoveryAccessoryParam rap, bool useSubCost)
	{
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		// cmdType 4 always sends exactly two presets, the equip values from eep first and then the
		// recovery values from rap; a null eep or rap throws before anything is sent.
		req.cmdType = 4;
		AccessoryEquipCmd.AccessoryEquipPreset	aep1 = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep1.charaId			= eep.charaId;
		aep1.equipIndex			= eep.equipIndex;
		aep1.targetItemId		= eep.equipItemId;
		aep1.eraseItemId		= eep.eraseItemId;
		req.aeptList.Add(aep1);
		AccessoryEquipCmd.AccessoryEquipPreset	aep2 = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep2.charaId			= rap.charaId;
		aep2.equipIndex			= rap.equipIndex;
		aep2.targetItemId		= rap.recoveryItemId;
		req.aeptList.Add(aep2);
		req.useSubCost = useSubCost;
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}
	/// <summary>
	/// Carries one slot's equip values, including the item to erase, for the equip half of transfer
	/// and replace requests.
	/// </summary>
	public class EquipAccessoryParam {
		public int charaId;
		public int equipIndex;
		public int equipItemId;
		public int eraseItemId;

		public EquipAccessoryParam() {}
		public EquipAccessoryParam(int charaId, int equipIndex, int equipItemId, int eraseItemId)
		{
			this.charaId		= charaId;
			this.equipIndex		= equipIndex;
			this.equipItemId	= equipItemId;
			this.eraseItemId	= eraseItemId;
		}
	}
	public static void RequestReplaceAccessory(EquipAccessoryParam eep, RecoveryAccessoryParam rap, RecoveryAccessoryParam rap_other, bool useSubCost)
	{
		AccessoryEquipCmd.Request req = new AccessoryEquipCmd.Request();
		// cmdType 5 sends two or three presets: the optional rap_other recovery first when it is
		// non-null, then the equip from eep, then the recovery from rap. That order is fixed here,
		// so the server receives them in this sequence.
		req.cmdType = 5;
		if(rap_other != null)
		{
			AccessoryEquipCmd.AccessoryEquipPreset	aep0 = new AccessoryEquipCmd.AccessoryEquipPreset();
			aep0.charaId		= rap_other.charaId;
			aep0.equipIndex		= rap_other.equipIndex;
			aep0.targetItemId	= rap_other.recoveryItemId;
			req.aeptList.Add(aep0);
		}
		AccessoryEquipCmd.AccessoryEquipPreset	aep1 = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep1.charaId		= eep.charaId;
		aep1.equipIndex		= eep.equipIndex;
		aep1.targetItemId	= eep.equipItemId;
		aep1.eraseItemId	= eep.eraseItemId;
		req.aeptList.Add(aep1);
		AccessoryEquipCmd.AccessoryEquipPreset	aep2 = new AccessoryEquipCmd.AccessoryEquipPreset();
		aep2.charaId		= rap.charaId;
		aep2.equipIndex		= rap.equipIndex;
		aep2.targetItemId	= rap.recoveryItemId;
		req.aeptList.Add(aep2);
		req.useSubCost = useSubCost;
		GetInstance().mUpdateId.Add(NetworkManager.Request(new AccessoryEquipCmd(req, null)));
	}

	//======================================
	//	ユーザーデータ関連
	//======================================
	public static UserData GetUserData()
	{
		// A direct cast, unlike the as-casts elsewhere. A null result passes through, but an
		// object of another type throws InvalidCastException.
		return (UserData)GetInstance().mUserData.GetData();
	}
	
	public static bool IsNowTutorial() {
		bool isNowTutorial = false;
		UserData userData = GetUserData ();

		if (userData == null) {
			return isNowTutorial;
		}

		// Tutorial numbers of TD_ScenarioEnd and lower count as still in the tutorial. With no user data
		// loaded the answer is false.
		if (userData.TutorialNo <= UserData.TutorialData.TD_ScenarioEnd) {
			isNowTutorial = true;
		}
		
		return isNowTutorial;
	}

	// コメント更新
	public static void SetUserCommentRequest(string comment)
	{
		// The name and comment requests only register their ids; the stored values change later
		// through SetUserNameChange and SetUserCommentChange.
		GetInstance().mUpdateId.Add(GetInstance().mUserData.SetUserCommentRequest(comment));
	}
	// 名前更新
	public static void SetUserNameRequest(string name)
	{
		GetInstance().mUpdateId.Add(GetInstance().mUserData.SetUserNameRequest(name));
	}
	public static void SetSingleTutorial(long val)
	{
		// Writes the flag straight into UserData with no request and no tracked id.
		GetInstance().mUserData.mSingleTutorialFlag = val;
	}

	public static void SetUserNameChange(string name, int responseStatus)
	{
		// The name is replaced only when responseStatus is 1, but the status is stored every time.
		// A status of 2 leaves the old name in place and records 2 for callers to read.
		if(responseStatus == 1)
		{
			GetInstance().mUserData.name = name;
		}
		GetInstance().mUserData.nameChangeResponseStatus = responseStatus;
	}
	public static void SetUserCommentChange(string comment, int responseStatus)
	{
		// Same rule as SetUserNameChange: the comment changes only on status 1, and the status is
		// always stored.
		if(responseStatus == 1)
		{
			GetInstance().mUserData.comment = comment;
		}
		GetInstance().mUserData.commentChangeResponseStatus = responseStatus;
	}

	// スタミナ回復処理
	public static void RecoveryStamina(bool useItem, int itemId, UserData.StaminaInfoType type, int itemCount = 0)
	{
		// クエスト用の通信ならば回復量もクエスト用固定値を採用する
		if (type == UserData.StaminaInfoType.DUNGEON)
		{
			// For DUNGEON the caller's itemCount is discarded: it becomes 1 when an item is used,
			// otherwise AppConfig's dungeonStaminaHeroStonePrice. Other types pass itemCount
			// through, so NORMAL with itemCount 5 sends 5, while DUNGEON without an item and a
			// configured price of 3 sends 3 whatever was passed.
			itemCount = useItem ? 1 : GetInstance().mAppConfigData.dungeonStaminaHeroStonePrice;
		}
		// The boolean argument is true only for DUNGEON, so UserData receives the type reduced to
		// that one flag.
		GetInstance().mUpdateId.Add(GetInstance().mUserData.RecoveryStamina(useItem, itemId, type == UserData.StaminaInfoType.DUNGEON, itemCount));
	}

	// 装備するチャット
	public static void SetEquipChat(List<int> equipChatList)
	{
		GetInstance().mUpdateId.Add(GetInstance().mUserData.SetEquipChat(equipChatList));
	}

	public static void SetUserBirthday(DateTime b)
	{
		GetInstance().mUpdateId.Add(GetInstance().mUserData.SetUserBirthday(b));
	}

	/// <summary>
	/// Recomputes the total hero power and uploads it only when it changed. Nothing happens without
	/// user or character data, or when AllCharData reports no hero update and force is false.
	/// </summary>
	public static void SetTotalHeroPower(bool force = false)
	{
		UserData data = GetUserData();
		if(data != null)
		{
			// キャラデータが更新されているかをチェック
			AllCharData cd = GetInstance().mAllCharData.GetData() as AllCharData;
			if(cd != null)
			{
				if(cd.isHeroUpdate() || force)
				{
					IList<UserCharaData> list = new List<UserCharaData>(cd.GetUserCharadata().Values).AsReadOnly();
					if(list != null)
					{
						long total = 0;
						CharBaseData baseModel = null;
						CharData m = null;
						// Sums CharData.totalPoint over every owned character whose model resolves
						// to a CharBaseData; characters without such a model add nothing. Each
						// CharData is built with the shared city rate constants.
						foreach(UserCharaData ucd in list)
						{
							baseModel = ItemUtil.GetItemModel(ucd.charaId) as CharBaseData;
							if(baseModel != null)
							{
								m = new CharData(baseModel, ucd, DataManager.GetCityParam(), null, true);
								total += m.totalPoint;
							}
						}

						// Sends only when the sum differs from the stored value: heroes worth 100,
						// 200 and 300 against a stored 600 send nothing, but against a stored 500
						// they upload 600.
						if(total != GetInstance().mUserData.totalHeroPower)
						{
							GetInstance().mUpdateId.Add(GetInstance().mUserData.UploadTotalHeroPower(total));
						}
					}
				}
			}
		}
	}

	//総合戦力を取得する
	public static long GetTotalHeroPower()
	{
		// Returns 0 when no user data is loaded; otherwise it reads the value straight from the
		// UserData object.
		return (GetUserData() == null) ? 0 : GetInstance().mUserData.totalHeroPower;
	}

	//レビュー依頼の回答
	public enum ReviewCampaignAnswer
	{
		/// <summary>
		/// The answer is sent as its integer value, so declaration order fixes the numbers: INVALID
		/// 0, PENDING 1, REJECT 2, ACCEPT 3.
		/// </summary>
		INVALID,                                              // 回答しない
		PENDING,                                              // 保留
		REJECT,                                               // 回答しない
		ACCEPT,                                               // 回答する
	}
	public static void RequestReviewCampaignAnswer(ReviewCampaignAnswer answer)
	{
		// 回答を送信
		ReviewCampaignCmd.Request request = new ReviewCampaignCmd.Request();
		request.answer = (int)answer;
		GetInstance().mUpdateId.Add(NetworkManager.Request(new ReviewCampaignCmd(request, null)));	// 回答通信
	}

	//	AppConfigデータイニシャライズ
	public static AppConfig GetAppConfig()
	{
		return GetInstance().mAppConfigData.GetData() as AppConfig;
	}
	//	サーバー時間チェック
	public static void RequestServerTime()
	{
		// Skips the call when AppConfig is not built yet, and treats a returned id of 0 as no
		// request sent, so nothing is tracked for it.
		if(GetInstance().mAppConfigData != null)
		{
			int ret = GetInstance().mAppConfigData.RequestServerTime();
			if(ret != 0)
			{
				GetInstance().mUpdateId.Add(ret);
			}
		}
	}
	//	ユーザーの手動操作があったかどうか
	public static bool IsManualAction()
	{
		return mIsManualAction;
	}

	public static AllQuestData GetAllQuestData()
	{
		return GetInstance().mAllQuestData.GetData() as AllQuestData;
	}
	public static void InitAllQuestData()
	{
		// Resets the existing quest data object in place, whereas SetAllQuestData and
		// ClearAllQuestData replace it with a new one.
		GetInstance().mAllQuestData.InitData();
	}
	public static void SetAllQuestData()
	{
		// Replacing the object means any reference to the previous AllQuestData held elsewhere no
		// longer sees updates made here.
		GetInstance().mAllQuestData = new AllQuestData();
		GetInstance().mAllQuestData.SetQuestBaseData();
	}
	public static void ClearAllQuestData()
	{
		GetInstance().mAllQuestData = new AllQuestData();
	}

	/// <summary>
	/// An instance member, unlike the wrappers around it, so it needs the instance and a non-null
	/// mAllQuestData.
	/// </summary>
	public Dictionary<int, List<int>>	GetMaterialChapterMap()
	{
		return mAllQuestData.materialChapterMap;
	}

	/// <summary>
	/// Normal, guild tower, raid and PvP starts all go through StartQuest. The trailing arguments
	/// tell them apart: the hierarchy, which is 0 outside the tower, then a raid parameter object,
	/// then a PvP parameter object.
	/// </summary>
	public static void SetQuestStart(int questId, int deckId, FriendUserData friendData, bool isUseOnceBoost = false)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartQuest(questId, deckId, friendData,
			GetInstance().mUserData, GetInstance().mItemTable, isUseOnceBoost, 0));
	}
	public static void SetMultiQuestStart(int questId, int deckJob, int deckId, List<string> friendIdList, bool multiMaster)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartMultiQuest(questId, deckJob, deckId, friendIdList, GetInstance().mUserData, multiMaster));
	}
	public static void SetGuildTowerQuestStart(int hierarchy, int questId, int deckId, FriendUserData friendData)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartQuest(questId, deckId, friendData,
			GetInstance().mUserData, GetInstance().mItemTable, false, hierarchy));
	}
	/// <summary>
	/// Bundles the raid start values so SetRaidQuestStart can hand them to StartQuest as a single
	/// argument.
	/// </summary>
	public class ParamRaidQuestStart
	{
		public int				questId;
		public int				enemyId;
		public int				deckId;
		public bool				staminaBig;
		public FriendUserData	friendData;

		public ParamRaidQuestStart() {}
	}
	public static void SetRaidQuestStart(ParamRaidQuestStart param)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartQuest(param.questId, param.deckId, param.friendData,
			GetInstance().mUserData, GetInstance().mItemTable, false, 0, param));
	}
	public class ParamRaidQuestEnd
	{
		public QuestStatus			status;
		public int					clearTime;
		public QuestPlayCounter		questResult;
		public int					addDamage;

		public ParamRaidQuestEnd() {}
	}
	public static void SetRaidQuestEnd(ParamRaidQuestEnd param)
	{
		// EndQuest takes three trailing parameter slots, for raid, PvP and challenge. Each special
		// end wrapper fills only its own slot and passes 0 for the star count and both prove
		// values.
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.EndQuest(param.status, param.clearTime, 0, param.questResult, 0, 0,
			GetInstance().mUserData, GetInstance().mAllCharData, GetInstance().mItemTable, param, null, null));
	}
	public class ParamPvpQuestStart
	{
		public int				questId;
		public string			enemyFriendId;

		public ParamPvpQuestStart() {}
	}
	public static void SetPvpQuestStart(ParamPvpQuestStart param)
	{
		// PvP starts always pass deck id 1 and no friend; the quest id and opponent travel in the
		// PvP parameter object.
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartQuest(param.questId, 1, null,
			GetInstance().mUserData, GetInstance().mItemTable, false, 0, null, param));
	}
	public class ParamPvpQuestEnd
	{
		public QuestStatus			status;
		public int					clearTime;
		public QuestPlayCounter		questResult;
		public bool					isWin;
		public List<int>			lastHpByMine;
		public List<int>			lastHpByEnemy;
		public bool					isTimeup;
		public long					addTotalDamage;
		public long					recvTotalDamage;

		public ParamPvpQuestEnd() {}
	}
	public static void SetPvpQuestEnd(ParamPvpQuestEnd param)
	{
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.EndQuest(
				param.status,
				param.clearTime,
				0,
				param.questResult,
				0,
				0,
				GetInstance().mUserData,
				GetInstance().mAllCharData,
				GetInstance().mItemTable,
				null,
				param,
				null
				));
	}
	public class ParamChallengeQuestEnd
	{
		public QuestStatus			status;
		public int					clearTime;
		public QuestPlayCounter		questResult;
		public int					challengeBossHp;
		public List<int>			challengeBossPartsHp;

		public ParamChallengeQuestEnd() {}
	}
	public static void SetChallengeQuestEnd(ParamChallengeQuestEnd param)
	{
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.EndQuest(
				param.status, 
				param.clearTime, 
				0, 
				param.questResult,
				0,
				0,
				GetInstance().mUserData,
				GetInstance().mAllCharData,
				GetInstance().mItemTable,
				null,
				null,
				param
				)
			);
	}
	public static void SetQuestReStart()
	{
		// The restart flow uses four action types: CHECK asks, EXECUTE restarts, and APPLY or
		// CANCEL answers. Each call is tracked through mUpdateId.
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.RestartQuestAction(
				QuestRestartCmd.ActionType.EXECUTE, GetInstance().mUserData, GetInstance().mItemTable));
	}
	public static void RequestCheckQuestReStart()
	{
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.RestartQuestAction(
				QuestRestartCmd.ActionType.CHECK, GetInstance().mUserData, GetInstance().mItemTable));
	}
	public static bool IsCheckQuestReStart()
	{
		// IsCheckQuestReStart and IsCheckQuestPvpLose only read what AllQuestData recorded; they
		// send nothing and wait for nothing.
		return GetInstance().mAllQuestData.IsCheckQuestReStart();
	}
	public static bool IsCheckQuestPvpLose()
	{
		return GetInstance().mAllQuestData.IsCheckQuestPvpLose();
	}
	public static void RequestAnswerQuestReStart(bool isApply)
	{
		// true sends APPLY and false sends CANCEL.
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.RestartQuestAction(
				isApply ? QuestRestartCmd.ActionType.APPLY : QuestRestartCmd.ActionType.CANCEL, GetInstance().mUserData, GetInstance().mItemTable));
	}
	// マルチクエスト
	public static void StartSingleMultiQuest(int questId, int playerIndex, List<int> deckJob, List<int> deckId)
	{
		// The per-player deck job and deck id lists are forwarded together with playerIndex.
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.StartSingleMultiQuest(
				questId,
				playerIndex,
				deckJob,
				deckId,
				GetInstance().mUserData,
				GetInstance().mItemTable
				)
			);
	}

	public static void SetQuestSubStamina(int questId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.QuestSubStamina(questId, GetInstance().mUserData));
	}
	public static void SetMultiQuestSubStamina(int questId, bool multiMaster)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.MultiQuestSubStamina(questId, multiMaster, GetInstance().mUserData));
	}
	public static bool QuestSubStaminaResult()
	{
		// Reads the last stamina-subtraction outcome kept by AllQuestData; nothing here waits for
		// the request to finish.
		return GetInstance().mAllQuestData.GetQuestSubStaminaResult();
	}

	public static void SetQuestOpenCheck(BsPhaseManager bsPhaseManager)
	{
		// The id is kept apart from mUpdateId, so IsQuestOpenCheckFinish is the only way to see
		// this check complete.
		GetInstance().questOpenCheckRequestId = GetInstance().mAllQuestData.OpenCkechQuest(bsPhaseManager);
	}
	public static bool IsQuestOpenCheckFinish()
	{
		return NetworkManager.IsDone(GetInstance().questOpenCheckRequestId);
	}

	/// <summary>
	/// The general quest end. It passes all three special parameter slots as null, and prove score
	/// and phase default to 0.
	/// </summary>
	public static void SetQuestEND(QuestStatus status, int clearTime, int starNum, QuestPlayCounter questResult, long proveScore=0, int provePhase=0)
	{
		GetInstance().mUpdateId.Add(
			GetInstance().mAllQuestData.EndQuest(
				status, clearTime, starNum, questResult, proveScore, provePhase,
				GetInstance().mUserData,
				GetInstance().mAllCharData,
				GetInstance().mItemTable,
				null,
				null,
				null
				)
			);
	}
	public static QuestStartData GetQuestStartData()
	{
		return GetInstance().mAllQuestData.GetQuestStartData();
	}

	public static QuestEndData GetQuestEndData()
	{
		return GetInstance().mAllQuestData.GetQuestEndData();
	}

	public static void UseQuestKey(int chapterId, bool isKey)
	{
		// The item table and user data are passed so AllQuestData can apply the key or the cost it
		// uses.
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.UseQuestKey(
			chapterId, isKey, GetInstance().mItemTable, GetInstance().mUserData));
	}
		
	public static void ContinueQuest(bool useItem, int itemId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mAllQuestData.ContinueQuest(useItem, itemId, GetInstance().mItemTable, GetInstance().mUserData));
	}

	/// <summary>
	/// 攻略祭の総合ランキングデータをリクエストする
	/// </summary>
	/// <param name="isFriend">フレンドランキングを取得する場合は真。前回取得したランキングのバッチ時間を送信します</param>
	public static void RequestQuestProveRankingPackData(bool isFriend = false)
	{
		// リクエストパラメーター生成
		ProveRankingCmd.Request req = new ProveRankingCmd.Request();
		// Sends the batch time stored from the previous response of the same kind, friend or
		// overall, which starts at 0 on a new instance.
		if(isFriend)
		{
			req.prevBatchTime = GetInstance().proveFriendRankingBatchTime;
		}
		else
		{
			req.prevBatchTime = GetInstance().proveRankingBatchTime;
		}
		if(isFriend)
		{
			// The friend request always sends this fixed list of 16 ranking type codes, and the
			// overall request its own fixed list of 16.
			req.typeList = new List<int>
			{
				201,
				211,
				221,
				231,
				241,
				251,
				261,
				271,
				202,
				212,
				222,
				232,
				242,
				252,
				262,
				272,
			};
		}
		else
		{
			req.typeList = new List<int>
			{
				101,
				111,
				121,
				131,
				141,
				151,
				161,
				171,
				102,
				112,
				122,
				132,
				142,
				152,
				162,
				172,
			};
		}
		// The callback receives isFriend back so the right batch time is updated. The id is kept
		// both for IsFinishQuestProveRankingPackData and in mUpdateId, so IsUpdating also waits
		// for it.
		GetInstance().proveRankingCmdId = NetworkManager.Request(new ProveRankingCmd(req, GetInstance().SetQuestProveRankingPackData, isFriend));
		GetInstance().mUpdateId.Add(GetInstance().proveRankingCmdId);
	}

	/// <summary>
	/// クエスト攻略祭の総合ランキングデータの取得が終わっているかどうかを判定します
	/// </summary>
	/// <returns>真偽値</returns>
	public static bool IsFinishQuestProveRankingPackData()
	{
		// Only the most recent ranking request is checked, because each call overwrites
		// proveRankingCmdId.
		return NetworkManager.IsDone(GetInstance().proveRankingCmdId);
	}

	/// <summary>
	/// クエスト攻略祭の総合ランキングデータのパックデータを取得する
	/// </summary>
	/// <returns></returns>
	public static QuestProveRankingPackData GetQuestProveRankingPackData()
	{
		return GetInstance().questProveRankingPackData;
	}

	/// <summary>
	/// クエスト攻略祭の総合ランキングのコールバック
	/// </summary>
	public void SetQuestProveRankingPackData(ProveRankingCmd.Response res, bool isFriend)
	{
		// バッチ時間を更新
		if(isFriend)
		{
			// The batch time is taken from every response, even one with no info list.
			proveFriendRankingBatchTime = res.batchTime;
		}
		else
		{
			proveRankingBatchTime = res.batchTime;
		}

		// A response without an info list leaves the previous ranking pack unchanged, while its
		// batch time has still been recorded.
		if (res.infoList != null)
		{
			// ランキングのパックデータを作成
			questProveRankingPackData.updatePackData(res);
		}
	}

	//======================================
	//	イベント関連
	//======================================

	/**
	 *	RequestAllEventDataを呼び出すには、メモリ上に存在する必要がある
	 */
	public static AllEventData	GetAllEventData()
	{
		return GetInstance().mAllEventData;
	}

	// イベントの情報を取得
	public static EventData		GetEventData()
	{
		// Null when the event data object yields nothing; GetUserEventData follows the same rule.
		AllEventData d = GetInstance().mAllEventData.GetData() as AllEventData;
		return d == null ? null : d.GetEventData();
	}
	// イベントユーザー情報を取得
	public static UserEventData	GetUserEventData()
	{
		AllEventData d = GetInstance().mAllEventData.GetData() as AllEventData;
		return d == null ? null : d.GetUserEventData();
	}

	//静的メモリ確認
	public static void	InitAllEventData(bool force=true)
    {
        // force defaults to true, so a call with no argument always reinitializes. With false it
        // does so only while the MF_EVENT bit is set, then clears that bit so later unforced calls
        // skip. The value returned by GetData is discarded.
        if( force || IsUpdateServerByTop(UpdateMaskFlag.MF_EVENT) )
        {
            GetInstance().mAllEventData.InitData();
            GetInstance().mAllEventData.GetData();
            ClrUpdateServerByTop(UpdateMaskFlag.MF_EVENT);
        }
    }
	//	今やっているイベント有効かどうか
	public static bool	IsEventEnable()
	{
		// Active means an event object exists, its eventId is non-zero and its endTime is not
		// before TimeManager.Now; an endTime equal to Now still counts as active.
		return	GetInstance().mAllEventData != null &&
				GetInstance().mAllEventData.GetEventData() != null &&
				GetInstance().mAllEventData.GetEventData().eventId != 0 &&
				GetInstance().mAllEventData.GetEventData().endTime >= TimeManager.Now;
	}
	//	イベントの結果画面を出せる状態かどうか
	public static bool	IsEventResultEnable()
	{
		// Result display needs an event that has ended, unlike IsEventEnable, with user event
		// points above 0. Even then only SEPARATE and RAID types return true; any other type falls
		// through to false.
		bool rtn = GetInstance().mAllEventData != null &&
				GetInstance().mAllEventData.GetEventData() != null &&
				GetInstance().mAllEventData.GetEventData().eventId != 0 &&                  // イベント無しでは無いし
				GetInstance().mAllEventData.GetEventData().endTime < TimeManager.Now &&     // イベント終了しているし
				GetInstance().mAllEventData.GetUserEventData() != null &&
				GetInstance().mAllEventData.GetUserEventData().eventPoint > 0;				// イベントポイントが貯まっている
		if(rtn)
		{
			switch(GetInstance().mAllEventData.GetEventData().eventType)
			{
			case EventData.Type.SEPARATE:
			case EventData.Type.RAID:
				return true;
			}
		}
		return false;
	}
	//	チュートリアルフラグを1にするリクエスト送信
	public static void		RequestFinishEventTutorial()
	{
		if(GetInstance().mAllEventData != null)
		{
			// Only positive ids are tracked; a result of 0 or less means no request was
			// registered.
			int ret = GetInstance().mAllEventData.RequestFinishTutorial();
			if(ret > 0)
			{
				GetInstance().mUpdateId.Add(ret);
			}
		}
	}
	// イベントチュートリアル表示可能かどうか
	public static bool	IsDispEventTutorial()
	{
		if(GetInstance().mAllEventData != null)
		{
			return GetInstance().mAllEventData.IsDispTutorial();
		}
		return false;
	}

	public enum SeparateTutorial
	{
		INVALID,			// 表示しない
		SCENARIO,			// シナリオ表示中
		TUTORIAL,			// 導入
		CHOICE_PLACE,		// 自軍選択
		FINISH,				// チュートリアル終了
	}

	public static SeparateTutorial	IsDispSeparateEventTutorial()
	{
		if(!IsEventEnable())
		{
			return SeparateTutorial.INVALID;
		}
		if(GetInstance().mAllEventData.GetEventData().eventType != EventData.Type.SEPARATE)
		{
			return SeparateTutorial.INVALID;
		}
		// The checks run in a fixed order, and the first match wins: no active SEPARATE event
		// gives INVALID, an uncleared prologue quest gives SCENARIO, a pending tutorial gives
		// TUTORIAL, no chosen side gives CHOICE_PLACE, and otherwise FINISH. With the prologue
		// cleared, the tutorial already seen and belongIndex -1, the result is CHOICE_PLACE.
		int pid = GetInstance().mAllEventData.GetEventSeparateManager().masterData.prologueQuestId;
		// When the prologue quest is missing from questList the SCENARIO step is skipped and the
		// remaining checks decide.
		if(GetInstance().mAllQuestData.questList != null && GetInstance().mAllQuestData.questList.ContainsKey(pid))
		{
			if(	GetInstance().mAllQuestData.questList[pid].questState != BsConstans.QUEST_STATE.CLEAR &&
				GetInstance().mAllQuestData.questList[pid].questState != BsConstans.QUEST_STATE.COMPLETE)
			{
				return SeparateTutorial.SCENARIO;
			}
		}
		if(GetInstance().mAllEventData.IsDispTutorial())
		{
			return SeparateTutorial.TUTORIAL;
		}
		if(GetInstance().mAllEventData.GetEventSeparateManager().belongIndex < 0)
		{
			return SeparateTutorial.CHOICE_PLACE;
		}
		return SeparateTutorial.FINISH;
	}

	//	リザルト画面で出て良い状態かどうか
	public static bool	IsDispEventResult()
	{
		// ネットワーク接続してくれないので常にここで取得する
		if(!IsEventResultEnable())
		{
			return false;
		}
		if(GetInstance().mAllEventData.GetEventData().eventType != EventData.Type.SEPARATE)
		{
			return false;
		}
		if(GetInstance().mAllEventData.GetEventSeparateManager().belongIndex < 0)
		{
			return false;
		}
		// belongIndex has been checked to be non-negative, and it indexes placeData directly, so
		// it must also be below that array's length.
		EventSeparateManager.PlaceData m = GetInstance().mAllEventData.GetEventSeparateManager().masterData.placeData[GetInstance().mAllEventData.GetEventSeparateManager().belongIndex];
		if(GetInstance().mAllQuestData.questList == null || !GetInstance().mAllQuestData.questList.ContainsKey(m.epilogueQuestId))
		{
			return false;
		}
		// The result is shown only while the chosen place's epilogue quest is present but neither
		// cleared nor completed; a missing or finished epilogue returns false.
		if(	GetInstance().mAllQuestData.questList[m.epilogueQuestId].questState == BsConstans.QUEST_STATE.CLEAR ||
			GetInstance().mAllQuestData.questList[m.epilogueQuestId].questState == BsConstans.QUEST_STATE.COMPLETE)
		{
			return false;
		}
		return true;
	}

	// Twitter拡散
	public static string	getEventTwitterDataPath()
	{
		// Returns an empty string unless the event is active or in its result state.
		if(! (IsEventEnable() || IsEventResultEnable()) )
		{
			return string.Empty;
		}
		return GetInstance().mAllEventData.GetEventData().twitterPath;
	}

	public static int getEventTwitterEnable()
	{
		// Unlike getEventTwitterDataPath, this and the two outbreak getters read the event objects
		// without any state check, so they need event data to be loaded.
		return GetInstance().mAllEventData.GetEventData().twitterEnable;
	}
	// 異常発生に使用した解決済み数
	public static int getEventOutbreakSpendStamina()
	{
		return GetInstance().mAllEventData.GetUserEventData().outbreakSpendStamina;
	}
	// 異常発生の解決済みクエストID
	public static int getEventOutbreakQuestId()
	{
		return GetInstance().mAllEventData.GetUserEventData().outbreakQuestId;
	}

	//======================================
	//	アイテム関連
	//======================================
	public static ItemTable		GetItemTable()
	{
		return GetInstance().mItemTable;
	}

	public static Dictionary<int, ItemCommonData> GetItemUserParam()
	{
		// Each table getter returns null when the item table's GetData yields nothing; otherwise
		// the table's live dictionary.
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemUserParamTable;
	}
	public static Dictionary<int, ItemGachaTicket>	GetItemGachaTicket()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemGachaTicketTable;
	}
	public static Dictionary<int, ItemStamina> GetItemStamina(UserData.StaminaInfoType type = UserData.StaminaInfoType.NORMAL)
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemStaminaTable;
	}
	public static Dictionary<int, ItemContinue> GetItemContinue()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemContinueTable;
	}
	public static Dictionary<int, ItemQuestKey> GetItemQuestKey()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemQuestKeyTable;
	}
	public static Dictionary<int, ItemHeroExp> GetItemHeroExp()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemHeroExpTable;
	}
	public static Dictionary<int, ItemHeroLimitOver> GetItemHeroLimitOver()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemHeroLimitOverTable;
	}
	public static Dictionary<int, ItemMikoPresent> GetItemMikoPresent()
	{
		ItemTable d = GetInstance().mItemTable.GetData() as ItemTable;
		return d == null ? null : d.itemMikoPresentTable;
	}

	// 共通アイテム
	public static Dictionary<int, ItemData> GetUserItemCommon()
	{
		// Returns the live dictionary held by ItemTable, so callers see later changes and any
		// change they make affects it.
		return GetInstance().mItemTable.userItemCommonData;
	}
	public static List<ItemData> ConvertUserItemCommonBySortList()
	{
		List<ItemData> itemList = new List<ItemData>(GetInstance().mItemTable.userItemCommonData.Values);
		var sortedItems = from data in itemList orderby data.itemId select data; //まずはID順（新しいものほど下に来るように）
		// Sorts by itemId and then by the item kind's position in itemKindSortOrder. Because
		// LINQ's OrderBy is stable, items of the same kind stay in id order: kinds at index 0 with
		// ids 5 and 3 and a kind at index 1 with id 1 come out 3, 5, 1. Items without a model get
		// 999 and go last, and a kind missing from the list gets -1 from IndexOf and sorts first.
		sortedItems = from data in sortedItems orderby (data.model!=null)? ItemUtil.itemKindSortOrder.IndexOf(data.model.GetItemKind()) : 999 select data; //アイテムの種類順（同じ種類同士でまとめる）
		return sortedItems.ToList();
	}

	// アイテムはどの種類も全て集約した情報の取得
	public static ItemData GetUserItem(int itemId)
	{
		// すでに所持しているか確認する
		if (itemId == 20002)
		{ // クエストスタミナは所持数を含める
			// For this id the result is a new ItemData whose count is the sum of two other held
			// items, with a missing item adding 0. It is built on every call and never stored, so
			// changing its num alters no holding.
			int val = 0;
			ItemData item1 = GetUserItem(20006);
			ItemData item2 = GetUserItem(20005);
			val += (item1 != null) ? item1.num : 0;
			val += (item2 != null) ? item2.num : 0;
			return new ItemData(20002, val);
		}
		// Any other id returns the stored ItemData itself, or null when it is not held.
		if (!GetInstance().mItemTable.userItemCommonData.ContainsKey(itemId))
		{
			return null;
		}
		return GetInstance().mItemTable.userItemCommonData[itemId];
	}

	// 成長素材アイテム
	public static Dictionary<int, ItemData>	GetUserItemPromote()
	{
		return GetInstance().mItemTable.userItemPromote;
	}

	// ガチャチケットアイテム
	public static Dictionary<int, ItemData> GetUserItemGachaTicket()
	{
		return GetInstance().mItemTable.userItemGachaTicket;
	}

	// スタミナアイテム
	public static Dictionary<int, ItemData> GetUserItemStamina()
	{
		return GetInstance().mItemTable.userItemStamina;
	}

	/**
	 *	種別指定のスタミナだけリストで返す
	 *	殿堂クエストはクエストスタミナに、それ以外はバトルスタミナに
	 */
	public static Dictionary<int, ItemData>		GetUserItemStaminaByCategory(UserData.StaminaInfoType type)
	{
		// Returns null when there is no stamina dictionary and an empty one when nothing matches.
		// Entries whose model is not an ItemStamina are skipped, and the rest are kept only when
		// their category equals the type's integer value.
		if (GetInstance().mItemTable.userItemStamina == null) return null;

		Dictionary<int, ItemData> staminaItemList = new Dictionary<int, ItemData>();
		foreach (ItemData itemData in GetInstance().mItemTable.userItemStamina.Values)
		{
			ItemStamina staminaData = itemData.model as ItemStamina;
			// Keyed by the model's itemId, so two held entries sharing that id would make Add
			// throw.
			if (staminaData != null && staminaData.category == (int)type) staminaItemList.Add(staminaData.itemId, itemData);
		}

		return staminaItemList;
	}

	// コンテニューアイテム
	public static Dictionary<int, ItemData> GetUserItemContinue()
	{
		return GetInstance().mItemTable.userItemContinue;
	}

	// クエストキーアイテム
	public static Dictionary<int, ItemData> GetUserItemQuestKey()
	{
		return GetInstance().mItemTable.userItemQuestKey;
	}

	// 経験値アイテム
	public static Dictionary<int, ItemData> GetUserItemHeroExp()
	{
			return GetInstance().mItemTable.userItemHeroExp;
	}

	// 限界突破アイテム
	public static Dictionary<int, ItemData> GetUserItemHeroLimitOver()
	{
		return GetInstance().mItemTable.userItemHeroLimitOver;
	}

	// 巫女プレゼントアイテム
	public static Dictionary<int, ItemData> GetUserItemMikoPresent()
	{
		return GetInstance().mItemTable.userItemMikoPresent;
	}

	// アクセサリアイテム
	public static Dictionary<int, ItemData> GetUserItemAccessory()
	{
		return GetInstance().mItemTable.userItemAccessory;
	}
	
	//	アイテム買い取り
	public static void SaleItem(int itemId, int itemNum)
	{
		// The result goes to SaleItemResult on this instance, and the request id is tracked for
		// IsUpdating.
		GetInstance().mUpdateId.Add(GetInstance().mItemTable.SaleItem(itemId, itemNum, GetInstance().SaleItemResult));
	}
	private void SaleItemResult(UserItemSaleCmd.Response res)
	{
		// Only a non-null itemData in the response is written into the item table; otherwise
		// holdings stay as they were.
		if(res.itemData != null)
		{
			mItemTable.SetUserItemList(res.itemData);
		}
	}

	// -----------------------------------------------------------------------------
	// 限定アイテム
	// -----------------------------------------------------------------------------
	public void	RequestGetUserLimitItem()
	{
		// The list is emptied before the request is sent, so GetUserLimitItemList returns an empty
		// list until SetUserLimitItemList fills it again.
		userLimitItemList = new List<UserLimitItem>();
		GetInstance().mUpdateId.Add(NetworkManager.Request(new UserLimitItemCmd()));
	}
	public List<UserLimitItem>	GetUserLimitItemList()
	{
		return userLimitItemList;
	}
	public void SetUserLimitItemList(List<ProtocolUserLimitItem> inData)
	{
		// Rebuilds the list from scratch, so entries missing from inData disappear; a null inData
		// throws at the foreach.
		userLimitItemList = new List<UserLimitItem>();
		foreach(ProtocolUserLimitItem protoItem in inData)
		{
			userLimitItemList.Add(new UserLimitItem(protoItem));
		}
	}
	// -----------------------------------------------------------------------------

	//=======================	アイテム合成ショップ	=======================
	public static void ClearItemComposeShopData()
	{
		// The null check guards only the clear; the getters and setters below dereference
		// mItemComposeShopData directly.
		if (GetInstance().mItemComposeShopData != null)
			GetInstance().mItemComposeShopData.ClearData();
	}
	public static ItemComposeShopData GetItemComposeShopData()
	{
		return (ItemComposeShopData)GetInstance().mItemComposeShopData.GetData();
	}

	//	ItemComposeShopDataの初期化
	public static void SetItemComposeShopData(List<ProtocolItemComposeShopData> itemList)
	{
		GetInstance().mItemComposeShopData.SetItemComposeShopData(itemList);
	}

	public static void SetItemComposeRequest(int cmdType, List<ItemComposeShopEndCmd.ProtocolComposeItemData> composeItemData)
	{
		// The item table's SetUserItemList is handed over as the callback, so holdings change
		// through ItemTable once the compose response arrives.
		GetInstance().mUpdateId.Add(GetInstance().mItemComposeShopData.ComposeShopItem(
			cmdType, composeItemData, GetInstance().mItemTable.SetUserItemList));
	}

	//	合成タブ
	public static void SetComposeStatus(int status)
	{
		GetInstance().mItemComposeShopData.SetComposeStatus(status);
	}

	public static int GetComposeStatus()
	{
		return GetInstance().mItemComposeShopData.GetComposeStatus();
	}

	//	以下、破棄
	public static AllRecollectData GetAllRecollectData()
	{
		// Builds a fixed set in code, not from server data: one chapter per QUEST_CATEGORY name,
		// with chapterId equal to the category index, each holding one quest.
		AllRecollectData temp = new AllRecollectData();

		temp.allRecollectData = new List<RecollectChapterData>[Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];
		temp.recollectChapterList = new Dictionary<int, RecollectChapterData>();
		temp.recollectQuestList = new Dictionary<int, RecollectQuestData>();
		temp.recollectCharQuestList = new Dictionary<int, RecollectCharQuestData>();
		for (int category = 0; category < temp.allRecollectData.Length; category++)
		{
			temp.allRecollectData[category] = new List<RecollectChapterData>();
			temp.allRecollectData[category].Add(new RecollectChapterData());
			temp.allRecollectData[category][0].chapterId = category;
			temp.recollectChapterList.Add(category, temp.allRecollectData[category][0]);

			// Only categories 0 and 1 get chapter names, and category 1 also gets a character
			// quest entry with id 1 pointing at its chapter. Other categories keep a null name.
			switch (category) {
			case 0:
				temp.allRecollectData[category][0].chapterName = "ストーリー1";
				break;
			case 1:
				temp.allRecollectData[category][0].chapterName = "キャラ1";
				temp.recollectCharQuestList.Add(1, new RecollectCharQuestData());
				temp.recollectCharQuestList[1].id = 1;
				temp.recollectCharQuestList[1].chapterList = new List<RecollectChapterData>();
				temp.recollectCharQuestList[1].chapterList.Add(temp.allRecollectData[category][0]);
				break;
			}

			temp.allRecollectData[category][0].questList = new List<RecollectQuestData>();
			temp.allRecollectData[category][0].questList.Add(new RecollectQuestData());
			RecollectQuestData questData = temp.allRecollectData[category][0].questList[temp.allRecollectData[category][0].questList.Count - 1];
			questData.chapter = temp.allRecollectData[category][0];
			// For category 1 the quest id is 10 and the name is "キャラ1_1". A category with a null
			// chapter name gets "_1", since concatenating null yields an empty string.
			questData.questId = questData.chapter.chapterId * 10; 	
			questData.scenarioId = "Scenario_C_test";
			questData.questName = questData.chapter.chapterName + "_1";
		}
			
		// The result is handed to AllRecollectData's copy constructor rather than returned
		// directly.
		return new AllRecollectData(temp);
	}
	public static OptionData GetOptionData()
	{
		return GetInstance().mOptionData;
	}
	public static void LoadOptionData()
	{
		GetInstance().mOptionData.Load();
	}
	public static void SaveOptionNotify()
	{
		// Of the option calls, only the notify save sends a request and tracks an id; Load and
		// Save stay on the device.
		GetInstance().mUpdateId.Add(GetInstance().mOptionData.SaveNotify());
	}
	public static void SaveOptionData()
	{
		GetInstance().mOptionData.Save();
	}

	public static AllLoginBonusData GetLoginBonus()
	{
		return GetInstance().mLoginBonusData.GetData() as AllLoginBonusData;
	}

	public static AllLoginBonusData GetLoginBonusByNoRequest()
	{
		// Without mInit set this returns null and never calls GetData, unlike GetLoginBonus, which
		// always calls it.
		if(GetInstance().mLoginBonusData.mInit)
		{
			return GetInstance().mLoginBonusData.GetData() as AllLoginBonusData;
		}
		return null;
	}

	public static ItemCraftManager getItemCraftManager()
	{
		return GetInstance().mItemCraftManager;
	}

	public static GuildBasicManager getGuildBasicManager()
	{
		return GetInstance().mGuildBasicManager;
	}
	
	public static CollabData	getCollaborationData()
	{
		return GetInstance().mCollabData;
	}
	public static void			setCollaborationData(CollabData collab)
	{
		// The only accessor here that tolerates a missing instance; with no instance the collab
		// data is simply not stored.
		if(GetInstance() != null)
		{
			GetInstance().mCollabData = collab;
		}
	}
	public static bool			isEnableCollabByTime(DateTime now)
	{
		if (GetInstance().mCollabData == null)
		{
			return false;
		}
		// Both ends of the window are inclusive, so a now exactly equal to the start or end time
		// returns true.
		if(GetInstance().mCollabData.clientStartTime <= now && GetInstance().mCollabData.clientEndTime >= now)
		{
			return true;
		}
		return false;
	}

	public static SugorokuDataManager GetSugorokuDataManager()
	{
		return GetInstance().mSugorokuDataManager;
	}

	/**
	 * 状態の取得
	 */
	public static CloseModeState GetCloseModeState()
	{
		return GetInstance().mCloseModeState;
	}

	/**
	 * オフライン状態か
	 */
	public static bool IsStateOffLine()
	{
		bool isOffLine = false;
		if(GetCloseModeState() != null)
		{
			// Only the OFFLINE state counts. CloseModeState gives OFFLINE whenever isOffLine is
			// set, even if isClose is set as well.
			isOffLine = (GetCloseModeState().GetState() == CloseModeState.STATE.OFFLINE) ? true : false;
		}
		return isOffLine;
	}

	//サービス停止時のDataManager内からの状態取得メソッドここまで


	public static QuestPvpManager GetQuestPvpManager()
	{
		return GetInstance().mQuestPvpManager;
	}

	public static UserPvpMediumManager GetPvpMediumManager()
	{
		return GetInstance().mUserPvpMediumManager;
	}

	//クイック教育用に追加
	//	ユーザーレベルテーブル削除
	public static void ClearUserLevelTable()
	{
		// Initialize and restart set this table to null, while this method sets it to an empty
		// dictionary, so the getter returns null before the first clear and an empty table after
		// it. ClearCharLevelTable works the same way.
		GetInstance().mUserLevelTable = new Dictionary<int, UserLevelData.UserLevel>();
	}
	//	ユーザーレベルテーブル取得
	public static Dictionary<int, UserLevelData.UserLevel>	GetUserLevelTable()
	{
		return GetInstance().mUserLevelTable;
	}
	//	キャラクターレベルテーブル削除
	public static void ClearCharLevelTable()
	{
		GetInstance().mCharLevelTable = new Dictionary<int, List<CharLevelType.CharLevel>>();
	}
	//	キャラクターレベルテーブル
	public static Dictionary<int, List<CharLevelType.CharLevel>>	GetCharLevelTable()
	{
		return GetInstance().mCharLevelTable;
	}
	
	//=======================	フレンド関連	=======================
	public static FriendAllData GetFriendAllData()
	{
		// A direct cast like GetUserData: null passes through, and any other type throws.
		return (FriendAllData)GetInstance().mFriendAllData.GetData();
	}
	public static void SetFriendAllData(FriendStartResponse res)
	{
		GetInstance().mFriendAllData.SetFriendAllData(res);
	}
	public static void SetFriendSearchData(ProtocolFriendUserData userData)
	{
		GetInstance().mFriendAllData.SetFriendSearchUserData(userData);
	}
	public static void SetFriendResponseStatus(int friendResponseStatus)
	{
		GetInstance().mFriendAllData.responseStatus = friendResponseStatus;
	}

	public static void SetFriendOfferRequest(string friendId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mFriendAllData.SetFriendOfferRequest(friendId));
	}

	public static void SetFriendOfferReplyRequest(string friendId, bool approval)
	{
		GetInstance().mUpdateId.Add(GetInstance().mFriendAllData.SetFriendOfferReplyRequest(friendId, approval));
	}

	public static void SetFriendCancelRequest(string friendId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mFriendAllData.SetFriendCancelRequest(friendId));
	}
	public static void SetFriendSearchRequest(string friendId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mFriendAllData.SetFriendSearchRequest(friendId));
	}

	// クイック教育用に追加
	//	フレンドリスト作成
	public static void SetFriendList(List<ProtocolFriendUserData> friendList)
	{
		GetInstance().mFriendAllData.SetFriendList(friendList);
	}
	//	フレンドからのオファーリスト作成
	public static void SetFriendOfferList(List<ProtocolFriendUserData> friendOfferList)
	{
		GetInstance().mFriendAllData.SetFriendOfferList(friendOfferList);
	}

	public static void InitFriendAllData(bool isForce = false)
	{
		// Without isForce this rebuilds only while the MF_FRIEND bit is set. It replaces the
		// object, calls GetData and clears the bit, so later unforced calls do nothing until the
		// bit is set again.
		if (isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_FRIEND))
		{
			GetInstance().mFriendAllData = new FriendAllData();
			GetInstance().mFriendAllData.GetData();
			ClrUpdateServerByTop(UpdateMaskFlag.MF_FRIEND);
		}
	}

	//=======================	アイテムショップ関連	=======================
	public static void ClearItemShopData()
	{
		if (GetInstance().mItemShopData != null)
			GetInstance().mItemShopData.ClearData();
	}

	public static ItemShopData GetItemShopData()
	{
		return (ItemShopData)GetInstance().mItemShopData.GetData();
	}

	// ItemShopDataの初期化
	public static void SetItemShopData(List<int> categoryList, List<ProtocolItemShopData> itemList)
	{
		GetInstance().mItemShopData.SetItemShopData(categoryList, itemList);
	}
	//	アイテムショップのステータスコードをセットする
	public static void SetItemShopDataBuyStatus(int status)
	{
		GetInstance().mItemShopData.SetBuyStatus(status);
	}

	//	アイテムショップのステータスコードを取得する
	public static ItemShopData.ResponseStatus GetItemShopDataBuyStatus()
	{
		// Casts the stored integer to the enum without any range check.
		return (ItemShopData.ResponseStatus)GetInstance().mItemShopData.buyStatus;
	}

	// メダルショップで商品を買う
	public static void SetMedalShopBuyRequest(int index, int buyNum)
	{
		// The three purchase wrappers all pass the item table's SetUserItemList so bought items
		// reach holdings through ItemTable.
		GetInstance().mUpdateId.Add(GetInstance().mItemShopData.BuyMedalShop(index, buyNum, GetInstance().mItemTable.SetUserItemList));
	}

	// プリセットショップで商品を買う
	public static void SetPresetShopBuyRequest(int index, int buyNum)
	{
		GetInstance().mUpdateId.Add(GetInstance().mItemShopData.BuyPresetShop(index, buyNum, GetInstance().mItemTable.SetUserItemList));
	}

	// メダルショップ、プリセットショップ以外の商品を買う
	public static void SetShopBuyRequest(int id, int buyNum)
	{
		GetInstance().mUpdateId.Add(GetInstance().mItemShopData.BuyShopItem(id, buyNum, GetInstance().mItemTable.SetUserItemList));
	}

	//=======================	ギフトボックス関連	=======================
	public static UserPresentData GetUserPresentData()
	{
		return (UserPresentData)GetInstance().mUserPresentData.GetData();
	}

	public static void SetUserPresentData(List<ProtocolPresentData> list, List<ProtocolPresentData> recvList, List<ProtocolPresentData> histList)
	{
		GetInstance().mUserPresentData.SetPresentData(list, recvList, histList);
	}

	public static void SetUserPresentData(List<ProtocolPresentData> list)
	{
		GetInstance().mUserPresentData.SetPresentData(list);
	}

	public static void SetUserPresentAllRecvRequest()
	{
		// Presents can carry items, characters and city facilities, so the receive calls hand over
		// one update callback for each; RecvOne takes the same three.
		GetInstance().mUpdateId.Add(GetInstance().mUserPresentData.RecvAll(
					GetInstance().mItemTable.SetUserItemList,
					GetInstance().mAllCharData.SetUserCharadata,
					GetInstance().mUserCityData.UpdateUserCityFacility));
	}

	public static void SetUserPresentRecvOneRequest(UserPresentOneData data)
	{
		GetInstance().mUpdateId.Add(GetInstance().mUserPresentData.RecvOne(data,
					GetInstance().mItemTable.SetUserItemList,
					GetInstance().mAllCharData.SetUserCharadata,
					GetInstance().mUserCityData.UpdateUserCityFacility));
	}

	public static void InitPresentData(bool isForce = false)
	{
		// Same gating as InitFriendAllData, using the MF_PRESENT bit.
		if (isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_PRESENT))
		{
			GetInstance().mUserPresentData = new UserPresentData();
			GetInstance().mUserPresentData.GetData();
			ClrUpdateServerByTop(UpdateMaskFlag.MF_PRESENT);
		}
	}

	//=======================	DORBETOR_ID検索関連	=======================
//  リジェクト状態の設定
//	success		: DorbetorIdData.SEGAID_SUCCESS           OK(登録済みなので、今回の通信はキャンセル)
//				: DorbetorIdData.SEGAID_ERROR_MAINTENANCE メンテナンス中
//				: DorbetorIdData.SEGAID_ERROR_SYSTEM      システムエラー(通信自体は正常終了)
//				: DorbetorIdData.SEGAID_ERROR_OVER        相手のスペースに空きが無いので紐付けに失敗
//				: DorbetorIdData.SEGAID_ERROR_CERIFY      パスが間違ってたので紐付けに失敗
//				: 上記以外                            通信エラー
//	DorbetorIdClear : DorbetorID登録削除
//	NoahClear : Noah登録削除
	public static bool IsRegistDorbetorId()
	{
		// Offline mode overrides NetworkManager's flag and reports not registered; IsTakeover
		// applies the same rule.
		if (IsStateOffLine()) return false;
		return NetworkManager.GetInstance().dorbetorIdRegisted;
	}
	public static void RegistDorbetorId(string dorbetorId, string pass)
	{
		// The result code is read afterwards through GetResistDorbetorIdResult.
		GetInstance().mUpdateId.Add(GetInstance().mDorbetorIdData.RegistDorbetorId(dorbetorId, pass));
	}
	public static void ForceRegistDorbetorId()
	{
		GetInstance().mUpdateId.Add(GetInstance().mDorbetorIdData.ForceRegistDorbetorId());
	}
	public static int GetResistDorbetorIdResult()
	{
		return GetInstance().mDorbetorIdData.GetResult();
	}
	public static bool IsTakeover()
	{
		if (IsStateOffLine()) return false;
		return NetworkManager.GetInstance().takeover;
	}
	//UUIDクリア
	public static void ClearUuid()
	{
		NetworkManager.GetInstance().ClearUuid();
	}
	//登録しているSEGAIDを取得する
    //	GetRegisetdDorbetorIdでデータが取得出来ていない場合は GetResultでシステムエラーを返す
	public static void RequestRegisetdDorbetorId()
	{
		GetInstance().mUpdateId.Add(GetInstance().mDorbetorIdData.RequestRegistedDorbetorId());
	}
	public static string GetRegisetdDorbetorId()
	{
		return GetInstance().mDorbetorIdData.GetRegistedDorbetorId();
	}

	//=======================	Noah Id関連	=======================
	// success		: NoahData.NOAH_ID_SUCCESS           OK(登録完了)
//				: NoahData.NOAH_ID_MAINTENANCE       メンテナンス中(タイトルに戻る)
//				: NoahData.NOAH_ID_CERIFY            パスが間違ってたので紐付けに失敗
//				: NoahData.NOAH_ID_SYSTEM            システムエラー(通信は成功しているのでタイトル戻り)
//				: 上記以外                           通信エラー
	public static void RegistNoahId(string noahId, string friendId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mNoahData.RegistNoahId(noahId, friendId));
	}

	public static int GetRegistNoahIdResult(string noahId)
	{
		return GetInstance().mNoahData.GetResult();
	}

	//=======================	ガチャラインナップ関連	=======================
	public static void ClearGachaLineupData()
	{
		if (GetInstance().mAllGachaData != null)
			GetInstance().mAllGachaData.ClearData();
	}

	public static void SetGachaTutorialFlag(bool f)
	{
		// Sets the flag only when gacha data exists; with none, nothing happens.
		if (GetInstance().mAllGachaData != null)
			GetInstance().mAllGachaData.TutorialFlag = f;
	}

	/**
	 * 	ガチャのラインナップ情報
	 */
	public static AllGachaData GetGachaLineupData()
	{
		return (AllGachaData)GetInstance().mAllGachaData.GetData();
	}

	/**
	 * ガチャ引くリストのリクエスト
	 * @param playType GachaData.PlayTypeに従う
	 */
	public static void SetCachaPlayRequest(int gachaId, GachaData.PlayType playType)
	{
		// The play type is sent as its integer value; SetGachaActionResult handles the response.
		int pt = (int)playType;
		GetInstance().mUpdateId.Add(GetInstance().mAllGachaData.SetGachaPlayRequest(gachaId, pt, GetInstance().SetGachaActionResult));
	}

	// ガチャを引く結果
	public void	SetGachaActionResult(UserGachaActionCmd.Response respons)
	{
		if(respons.errorStatus != 0)
		{
			// A non-zero error status is only logged; the rest of the response is still applied.
			Debug.LogError("Error : GachaAction : " + respons.errorStatus);
		}
		//　獲得したキャラ
		if( respons.userCharaList != null )
		{
			// Each returned character is converted and stored through AllCharData, so a character
			// the player already has is passed through the same SetUserCharadata call.
			foreach(ProtocolUserCharaData pucd in respons.userCharaList)
			{
				UserCharaData ucd = ProtocolUserCharaData.createUserCharaData(pucd);
				mAllCharData.SetUserCharadata(ucd);
			}
		}
		
		// アイテム結果
		if(respons.changeItemData != null)
		{
			mItemTable.SetUserItemList(respons.changeItemData);
		}

		// PvP結果
		if(respons.changePvpCardData != null)
		{
			mUserPvpMediumManager.UpdateByServerData(respons.changePvpCardData);
		}

		// The last result is stored on every response, including one that carried an error status.
		mAllGachaData.SetLastGachaResult(respons);

		// ルーキーガチャキャンペーンが終わったら
		if (respons.finishRookieCampaignGacha)
		{
			// Clears the rookie campaign gacha id on the login bonus data once the response
			// reports that campaign finished.
			mLoginBonusData.rookieCampGachaId = 0;
		}
	}

	//=======================	アドトラ関連	=======================
	public static void RequestAtomReward(string fullUrl)
	{
		// Neither the id nor the response goes through mUpdateId; completion is polled with
		// IsRequestAtomRewardFinish and the response is kept until ClearLastAtomRewardRespons.
		GetInstance().atomRewrdCmdId = NetworkManager.Request(new AtomRewardCmd(GetInstance().SetAtomRewardCmdResult, fullUrl));
	}
	public void SetAtomRewardCmdResult(AtomRewardCmd.Response respons)
	{
		GetInstance().atomRewardCmdResponse = respons;
	}
	public static bool IsRequestAtomRewardFinish()
	{
		return NetworkManager.IsDone(GetInstance().atomRewrdCmdId);
	}
	public static AtomRewardCmd.Response GetLastAtomRewardRespons()
	{
		return GetInstance().atomRewardCmdResponse;
	}
	public static void ClearLastAtomRewardRespons()
	{
		GetInstance().atomRewardCmdResponse = null;
	}

	//======================================
	//	挑戦状関連
	//======================================
	public static void	UpdateChallengeData(bool isForce = false)
	{
		if( isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_CHALLENGE) )
		{
			// The list is set to null before the request, so GetChallengeData returns null until
			// UserChallengeResult runs. The request id is not added to mUpdateId, so IsUpdating
			// does not cover this call; a non-null list is the sign that it finished.
			GetInstance().mChallengeData = null;
			UserChallengeCmd.Request req = new UserChallengeCmd.Request();
			// Zero for both fields marks a plain fetch; RequestGetChallengeReward sends real
			// values to claim a reward.
			req.targetChallengeId = 0;
			req.requestRewardIndex = 0;
			NetworkManager.Request(new UserChallengeCmd(req, GetInstance().UserChallengeResult));
			ClrUpdateServerByTop(UpdateMaskFlag.MF_CHALLENGE);
		}
    }

	//	挑戦状に報酬をリクエストする
	public static void RequestGetChallengeReward(int id, int index)
	{
		GetInstance().mChallengeData = null;
		// The previous reward is cleared as well, so GetChallengeResponseReward returns null until
		// a response carrying a reward arrives.
		GetInstance().mChallengeResponseReward = null;
		NetworkManager.Request(new UserChallengeCmd(
				new UserChallengeCmd.Request(){ targetChallengeId = id, requestRewardIndex = index},
				GetInstance().UserChallengeResult
			)
		);
	}
	//	挑戦状情報の取得
	public static UserChallengeData	GetChallengeData(int id = 1)
	{
		// Returns null while the list is being fetched. Once it is loaded, an id not in the list
		// returns a new default UserChallengeData rather than null: with ids 1 and 3 loaded,
		// asking for 2 returns an empty object.
		if(GetInstance().mChallengeData == null)
		{
			return null;
		}
		UserChallengeData data = GetInstance().mChallengeData.Find(item => item.challengeId == id);
		return (data != null) ? data : new UserChallengeData();
	}
	//	挑戦状情報の取得(リスト)
	public static List<UserChallengeData>	GetChallengeDataList()
	{
		return GetInstance().mChallengeData;
	}
	//	挑戦状クリア報酬
	public static ItemData	GetChallengeResponseReward()
	{
		return GetInstance().mChallengeResponseReward;
	}
	
	private void UserChallengeResult(UserChallengeCmd.Response respons)
	{
		if(respons.errorStatus != 0)
		{
			// エラー
			Debug.LogError("error Challenge Cmd : " + respons.errorStatus);
			// On error the list becomes empty rather than staying null, so code waiting for a
			// non-null list stops waiting.
			mChallengeData = new List<UserChallengeData>();
			return;
		}
		mChallengeData = new List<UserChallengeData>();
		for(int i = 0; i < respons.challengeDataList.Count; ++ i)
		{
			UserChallengeData ucd = new UserChallengeData();
			ucd.challengeId		= respons.challengeDataList[i].challengeId;
			ucd.challengeIndex	= respons.challengeDataList[i].challengeIndex;
			ucd.clearStatus		= respons.challengeDataList[i].clearStatus;
			mChallengeData.Add(ucd);
		}

		//アイテムを保存
		if (respons.getRewardItem != null)
		{
			mChallengeResponseReward = new ItemData(respons.getRewardItem.itemId, respons.getRewardItem.num);
		}
	}

	//======================================
	//  TOPのお知らせ
	//======================================
	public static void UpdateNewsInfoData(bool isForce = false)
	{
		if (isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_BANNER))
		{
			// Same null-then-fill pattern as the challenge data: GetNewsInfoData returns null
			// until UserNewsInfoResult runs.
			GetInstance().mNewsInfoData = null;
			NetworkManager.Request(new UserNewsInfoCmd(GetInstance().UserNewsInfoResult));
			ClrUpdateServerByTop(UpdateMaskFlag.MF_BANNER);
		}
	}
	public static Dictionary<MstNewsInfo.Category, List<NewsInfoData>> GetNewsInfoData()
	{
		return GetInstance().mNewsInfoData;
	}
	private void UserNewsInfoResult(UserNewsInfoCmd.Response respons)
	{
		// All five categories are created up front, so each of them has a list even when empty. An
		// entry whose master category is not one of these five would throw at the dictionary
		// lookup.
		mNewsInfoData = new Dictionary<MstNewsInfo.Category,List<NewsInfoData>>();
		mNewsInfoData.Add(MstNewsInfo.Category.TOP, new List<NewsInfoData>());
		mNewsInfoData.Add(MstNewsInfo.Category.GACHA, new List<NewsInfoData>());
		mNewsInfoData.Add(MstNewsInfo.Category.SHOP_BADGE, new List<NewsInfoData>());
		mNewsInfoData.Add(MstNewsInfo.Category.PICKUP, new List<NewsInfoData>());
		mNewsInfoData.Add(MstNewsInfo.Category.GACHA_BADGE, new List<NewsInfoData>());
		// Badge ids reset to 0 on each response; when several entries share a badge category, the
		// last one wins, so shop badge entries with ids 4 then 7 leave 7.
		shopBadgeID = 0;
		gachaBadgeID = 0;
		foreach(int i in respons.newsInfoList)
		{
			NewsInfoData data = new NewsInfoData(i);
			// Ids that resolve to no master record are skipped.
			MstNewsInfo mst = data.GetMstData();
			if(mst != null)
			{
				mNewsInfoData[mst.category].Add(data);

				//ショップのフウセンの時　IDを保存する
				if(mst.category == MstNewsInfo.Category.SHOP_BADGE)
				{
					shopBadgeID = mst.shopBadgeID;
				}
				//ガチャのフウセンの時　IDを保存
				if( mst.category == MstNewsInfo.Category.GACHA_BADGE )
				{
					gachaBadgeID = mst.gachaBadgeID;
				}
			}
		}
		hereGrowCampaignType = respons.hereGrowCampaignType;
	}

	//======================================
	//	ミッション関連
	//======================================
	public static MissionAllData	GetMissionAllData()
	{
		return (MissionAllData)GetInstance().mMissionAllData.GetData();
	}

	public static void	SetMissionAllData(List<ProtocolMissionData> list)
	{
		GetInstance().mMissionAllData.SetMissionData(list);
	}

	public static void	SetMissionResponseStatus(int status)
	{
		GetInstance().mMissionAllData.SetMissionResponseStatus(status);
	}
	public static void  SetMissionClearRequest(int missionId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mMissionAllData.SetMissionClearRequest(missionId));
	}

	public static void	InitMissionAllData(bool isUpdateBrowserTime = false)
	{
		// isUpdateBrowserTime both forces the rebuild and is passed to the new MissionAllData.
		if (isUpdateBrowserTime || IsUpdateServerByTop(UpdateMaskFlag.MF_MISSION))
		{
			GetInstance().mMissionAllData = new MissionAllData(isUpdateBrowserTime);
			GetInstance().mMissionAllData.GetData();
			ClrUpdateServerByTop(UpdateMaskFlag.MF_MISSION);
		}
	}
	//======================================
	//	二つ名関連
	//======================================
	public static void		ClearNicknameAllData(bool isUpdateBrowserTime = false, bool isForce = false)
	{
		// Unlike the other gated refreshes, the nickname data is cleared in place rather than
		// replaced, then GetData is called and the MF_NICKNAME bit cleared.
		if (isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_NICKNAME))
		{
			if (GetInstance().mNicknameAllData != null)
			{
				GetInstance().mNicknameAllData.ClearData(isUpdateBrowserTime);
			}
			GetInstance().mNicknameAllData.GetData();
			ClrUpdateServerByTop(UpdateMaskFlag.MF_NICKNAME);
		}
	}

	public static NicknameAllData	GetNicknameAllData()
	{
		return (NicknameAllData)GetInstance().mNicknameAllData.GetData();
	}

	public static void	SetNicknameAllData(List<ProtocolUserNicknameData> list)
	{
		GetInstance().mNicknameAllData.SetNicknameListData(list);
	}

	// 前肩書、後肩書セットリクエスト
	public static void  SetNicknameSetRequest(int frontNicknameId, int backNicknameId)
	{
		// The set request always takes three ids: this overload fills the front and back ids with
		// the third as 0, and the overload below sends only the third.
		GetInstance().mUpdateId.Add(GetInstance().mNicknameAllData.SetNicknameSetRequest(frontNicknameId, backNicknameId, 0));
	}

	// 通常肩書セットリクエスト
	public static void  SetNicknameSetRequest(int setNicknameId)
	{
		GetInstance().mUpdateId.Add(GetInstance().mNicknameAllData.SetNicknameSetRequest(0, 0, setNicknameId));
	}

	//============================
	//  クエスト上のバナー表示判定
	//============================
	public static bool IsEnableQuestCampaign()
	{
		System.DateTime now = TimeManager.Now;
		// Returns false until the campaign master data has finished loading.
		if (CloneMstManager.GetInstance().cloneMstData.mQuestCampaign.IsLoadFinish() == false)
		{
			return false;
		}
		// True when any campaign's start and end, converted to ticks, enclose now, with both ends
		// inclusive.
		var list = CloneMstManager.GetInstance().cloneMstData.mQuestCampaign.getList().FindAll(
			(item) => ProjectUtil.ConvertTimeToTicks(item.startTime) <= now.Ticks && ProjectUtil.ConvertTimeToTicks(item.endTime) >= now.Ticks
		);
		return (list != null && list.Count > 0);
	}
	//======================================
	//	ホームアイコン通知関連
	//======================================
	public static void	RequestUpdateHomeBadge(bool isForce)
	{
		if (isForce || IsUpdateServerByTop(UpdateMaskFlag.MF_HOME_BATCH))
		{
			// The badge map is set to null before the request, so GetHomeBadge returns null until
			// the callback rebuilds it.
			GetInstance().homeBadgeMap = null;
			
			HomeBadgeCmd.Request	request = new HomeBadgeCmd.Request();
			NetworkManager.Request(new HomeBadgeCmd(request, GetInstance().UpdateHomeBadgeCallback));
			ClrUpdateServerByTop(UpdateMaskFlag.MF_HOME_BATCH);
		}
    }
	public static Dictionary<HomeBadgeType, int>	GetHomeBadge()
	{
		return GetInstance().homeBadgeMap;
	}
	
	private void	UpdateHomeBadgeCallback(HomeBadgeCmd.Response resp)
	{
		homeBadgeMap = new Dictionary<HomeBadgeType, int>();
		foreach(HomeBadgeInfo info in resp.badgeList)
		{
			// Each badge id is cast to HomeBadgeType; two entries with the same id would make Add
			// throw.
			homeBadgeMap.Add((HomeBadgeType)info.id, info.num);
		}
		// The raid home info arrives in the same response and is replaced on every callback.
		eventRaidHomeInfo = resp.eventRaidHomeInfo;
	}

	public static EventRaidHomeInfo	getEventRaidHomeInfo()
	{
		return GetInstance().eventRaidHomeInfo;
	}

	//不思議なツボ交換所
	public static void RequestUserWonderPot(int potId)
	{
		GetInstance().mUpdateId.Add(
			NetworkManager.Request(new UserWonderPotCmd(potId, GetInstance().UpdateWonderPotCallback))
		);
	}
	
	//不思議なツボ交換所
	private void UpdateWonderPotCallback(UserWonderPotCmd.UserWonderPotResponse resp)
	{
		// The playable status is stored even when the response carries no pot list.
		questPlayableStatus = resp.questPlayableStatus;

		// The list is rebuilt with copies made by AllLoginBonusData.CopyUserWonderPot; a missing
		// list in the response leaves it empty rather than null.
		UserWonderPotList = new List<UserWonderPot>();
		if(resp.userWonderPotList != null)
		{
			foreach(UserWonderPot data in resp.userWonderPotList)
			{
				UserWonderPotList.Add(AllLoginBonusData.CopyUserWonderPot(data));
			}
		}
	}

	//クエストPlayableStatus
	public static int GetquestPlayableStatus()
	{
		return GetInstance().questPlayableStatus;
	}


	//不思議なツボ交換所
	public static List<UserWonderPot> GetuserWonderPotList()
	{
		return GetInstance().UserWonderPotList;
	}

	//サーバ更新チェック
	[System.Flags]
	public enum UpdateMaskFlag : int
	{
		/// <summary>
		/// Each flag is one bit of NetworkManager.LastUpdateMask, marking a data group the server
		/// says should be refetched.
		/// </summary>
		NONE				= 0,
		MF_BANNER			= 1 << 0,
		MF_CHALLENGE		= 1 << 1,
		MF_MISSION			= 1 << 2,
		MF_PRESENT			= 1 << 3,
		MF_NICKNAME			= 1 << 4,
		MF_FRIEND			= 1 << 5,
		MF_EVENT			= 1 << 6,
		MF_CAMPAIGN			= 1 << 7,
		MF_HOME_BATCH		= 1 << 8,
		MF_DISABLE_GUILD	= 1 << 9,
		MF_011				= 1 << 10,
		MF_012				= 1 << 11,
		MF_013				= 1 << 12,
		MF_014				= 1 << 13,
		MF_015				= 1 << 14,
		MF_016				= 1 << 15,
		MF_017				= 1 << 16,
		MF_018				= 1 << 17,
		MF_019				= 1 << 18,
		MF_020				= 1 << 19,
	}
	public static bool	IsUpdateServerByTop(UpdateMaskFlag mf)
	{
		// True only when every bit of mf is set. With a mask of 0b101, MF_BANNER|MF_MISSION is
		// true and MF_CHALLENGE is false, and NONE is always true because it has no bits.
		return ( (NetworkManager.GetInstance().LastUpdateMask & (int)mf) == (int)mf );
	}
	public static void	ClrUpdateServerByTop(UpdateMaskFlag mf)
	{
		// Clears only the bits in mf: a mask of 0b101 with MF_BANNER cleared becomes 0b100.
		NetworkManager.GetInstance().LastUpdateMask = (NetworkManager.GetInstance().LastUpdateMask & (~(int)mf));
	}
	
	/**
	 *	プロタゴニストチェック
	 */
	public static bool CheckProtagonistId(int inId)
	{
		// Accepts either of two fixed ids; GetProtagonistId returns the first of them.
		return inId == 233 || inId == 392;
	}
	
	public static int GetProtagonistId()
	{
		return 233;
	}
	
	//	Twitter遷移(詳しくは既存のcs参照)
	public enum TwitterEntryPoint
	{
		INVALID,
		EVENT_SELECTOR,
		GACHA_RESULT,
		PROVE_RESULT,
		BATTLE_RESULT,
		PRESENT_HERO,
	}
	public static void RequestExecuteTwitter(TwitterEntryPoint point)
	{
		// The entry point is passed into the command, and the request is tracked through
		// mUpdateId.
		GetInstance().mUpdateId.Add(NetworkManager.Request(new TwitterEntryCmd(point)));
	}
	
	public static string GetRev()
	{
		return GetInstance().mRev;
	}

	public static string GetAppVersion()
	{
		// Reads the version from Unity's Application settings, not from any server data.
		return UnityEngine.Application.version;
	}


	// デバイスID取得
	public void ResuestGetDpid()
	{
		// mDpid is cleared first so isFinishGetDpid reads false until OnGetDevice stores a value.
		// AndroidJavaClass only works in an Android player.
		mDpid = null;
		// ネイティブのAdvertisingUtilクラスのrequestGetDeviceメソッドを実行
		AndroidJavaClass ajc = new AndroidJavaClass("dorbetor.com.srzero.advertising.AdvertisingUtil");
		AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
		// Passes Unity's current activity into the native static method; the id comes back later
		// through OnGetDevice, not as a return value.
		ajc.CallStatic ("requestGetDevice",activity);
	}

	public bool isFinishGetDpid()
	{
		return mDpid != null;
	}

	public string GetDpid()
	{
		return mDpid;
	}

	/// <summary>
	/// Stores the string as given; a null argument keeps isFinishGetDpid false.
	/// </summary>
	public void OnGetDevice( string str )
	{
		mDpid = str;
	}

	void Awake()
	{
		// Records this component as the single instance; if another DataManager wakes later, it
		// replaces this one.
		mInstance = this;
	}
	
	/// <summary>
	/// new hides the base class member of the same name so callers get a DataManager typed result.
	/// </summary>
	public static new DataManager GetInstance()
	{
		return mInstance;
	}
	
	public override void Initialize()
	{
		mUpdateId = new List<int>();
		// Order matters: UserData must exist before the ItemTable that takes it, the back
		// reference is set right after, and the event and city data both receive that item table.
		mAppConfigData = new AppConfig();
		mUserData = new UserData();
		mAllCharData = new AllCharData();
		mAllGachaData = new AllGachaData();
		mIsManualAction = false;
		mCityParam.Clear();
		mItemTable = new ItemTable(mUserData);
		mUserData.SetReferenceItemTable(mItemTable);
		mAllEventData = new AllEventData(mItemTable);
		mUserCityData = new UserCityData(mItemTable);
		mUserLevelTable = null;
		mCharLevelTable = null;
		mUserPresentData = new UserPresentData();
		mItemShopData = new ItemShopData();
		mFriendAllData = new FriendAllData();
		mMissionAllData = new MissionAllData(false);
		mNicknameAllData = new NicknameAllData();
		mFriendCityData = new FriendCityData();
		mOptionData = new OptionData();
		mLoginBonusData = new AllLoginBonusData();
		mDorbetorIdData = new DorbetorIdData();
		mNoahData = new NoahData();
		mItemCraftManager = new ItemCraftManager();
		mGuildBasicManager = new GuildBasicManager();
		userLimitItemList = new List<UserLimitItem>();
		updateFlagByChangeDay = false;
		proveRankingBatchTime = 0;
		mItemComposeShopData = new ItemComposeShopData();
		mUserPvpMediumManager = new UserPvpMediumManager();
		mQuestPvpManager = new QuestPvpManager();
		mSugorokuDataManager = new SugorokuDataManager();
		mCloseModeState = new CloseModeState();
		mRev = string.Empty;
		mPvpCardList = null;
	}

	public void restart()
	{
		// Rebuilds the same objects in the same order as Initialize, but keeps the existing
		// mItemComposeShopData, mCloseModeState and mRev.
		mUpdateId = new List<int>();
		mAppConfigData = new AppConfig();
		mUserData = new UserData();
		mAllCharData = new AllCharData();
		mAllGachaData = new AllGachaData();
		mIsManualAction = false;
		mCityParam.Clear();
		mItemTable = new ItemTable(mUserData);
		mUserData.SetReferenceItemTable(mItemTable);
		mAllEventData = new AllEventData(mItemTable);
		mUserCityData = new UserCityData(mItemTable);
		mUserLevelTable = null;
		mCharLevelTable = null;
		mUserPresentData = new UserPresentData();
		mItemShopData = new ItemShopData();
		mFriendAllData = new FriendAllData();
		mMissionAllData = new MissionAllData(false);
		mNicknameAllData = new NicknameAllData();
		mFriendCityData = new FriendCityData();
		mOptionData = new OptionData();
		mLoginBonusData = new AllLoginBonusData();
		mDorbetorIdData = new DorbetorIdData();
		mNoahData = new NoahData();
		mItemCraftManager = new ItemCraftManager();
		mGuildBasicManager = new GuildBasicManager();
		userLimitItemList = new List<UserLimitItem>();
		updateFlagByChangeDay = false;
		proveRankingBatchTime = 0;
		mUserPvpMediumManager = new UserPvpMediumManager();
		mQuestPvpManager = new QuestPvpManager();
		mSugorokuDataManager = new SugorokuDataManager();
		mPvpCardList = null;
	}

	// Update is called once per frame
	void Update()
	{
		// Finished ids are collected first and removed in a second loop, because removing from a
		// List during its foreach throws InvalidOperationException.
		List<int> removeIdList = new List<int>();
		foreach(int id in mUpdateId)
		{
			if(NetworkManager.IsDone(id))
			{
				removeIdList.Add(id);
			}
		}
		foreach(int id in removeIdList)
		{
			mUpdateId.Remove(id);
		}
	}

	/// <summary>
	/// Battle statistics handed to EndQuest directly by SetQuestEND or inside the raid, PvP and
	/// challenge end parameter objects.
	/// </summary>
	public class QuestPlayCounter
	{
		public int	breakNum = 0;
		public int	maxChainNum = 0;
		public int	singleMaximumDamage = 0;
		public int	bosslBreakNum = 0;
		public List<HeroAction>	heroActionList = new List<HeroAction>();
		/// <summary>
		/// One hero's action and soul arts counts for the quest.
		/// </summary>
		public class HeroAction
		{
			public int	charaId;
			public int	actionNum;
			public int	soulartsNum;

			public HeroAction(int charaId, int actionNum, int soulartsNum)
			{
				this.charaId		= charaId;
				this.actionNum		= actionNum;
				this.soulartsNum	= soulartsNum;
			}
			public HeroAction() {}
		}
		public QuestPlayCounter() {}
	}

	/**
	 *	サービス停止時に流すデータ
	 */
	public class CloseModeState
	{
		private bool isOffLine;
		private bool isClose;

		public enum STATE
		{
			IN_SERVICE,	// 通常稼働
			REPAY,		// チュートリアル未消化
			OFFLINE,	// ネットワークに接続できない
		}

		/// <summary>
		/// Used as the storage key for the close-mode marker written by SaveByStorage and read by
		/// IsOpenMemories.
		/// </summary>
		public static readonly string PREFS_PREFIX = "CloseMode";

		//--getter / setter------------------------------------------------------------
		public bool IsOffLine
		{
			set { isOffLine = value; }
		}
		public bool IsClose
		{
			set { isClose = value; }
		}
		/**
		 * コンスト
		 */
		public CloseModeState()
		{
			isOffLine = false;
			isClose = false;
		}

		/**
		 * 状態取得
		 */
		public STATE GetState()
		{
			// Precedence is offline, then close, then in service: with both flags set the state is
			// OFFLINE, and with neither it is IN_SERVICE.
			STATE state = STATE.OFFLINE;
			if(isOffLine)
			{
				state = STATE.OFFLINE;
			}
			else if(isClose)
			{
				state = STATE.REPAY;
			}
			else
			{
				state = STATE.IN_SERVICE;
			}
			return state;
		}

		//阻害するデータのストレージへの保存クリア
		public void SaveByStorage(bool isClear = false)
		{
			// Writes to the first storage in PlayerPrefsCustom's list and flushes at once, storing
			// "ok" or, when isClear is set, an empty string.
			PreviewLabs.PlayerPrefs prefs = PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0];	// 主となるメインストレージを取得する

			string state = isClear ? string.Empty : "ok";
			prefs.SetString(PREFS_PREFIX, state);
			prefs.Flush();
		}
		//思い出クリアを開ける事が出来るか
		public bool IsOpenMemories()
		{
			// True only when the state is not IN_SERVICE and the stored marker is "ok": REPAY with
			// "ok" stored gives true, while IN_SERVICE gives false whatever is stored.
			bool res = true;
			res &= !(GetState() == STATE.IN_SERVICE);
			PreviewLabs.PlayerPrefs prefs = PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0];	// 主となるメインストレージを取得する
			res &= prefs.GetString(PREFS_PREFIX) == "ok";		//表示済みで無ければ
			return res;
		}
	}
}
