/*
 * Keeps local copies of server master tables, one generic controller per table, each of which can
 * load its list from the server or from JSON kept in player prefs, and save it back. CloneMstData
 * holds one controller per table ID and maps an ID to that controller's delegate bundle, so
 * callers can drive any table without knowing its element type. A caller starts LoadByServer or
 * LoadByStorage, polls IsLoadFinish until it returns true, and only then reads the list. Both
 * storage methods use the key "CloneMst" plus the numeric ID, so saved data and the enum values
 * are tied together.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

// クローンマスターコントローラー用関数
public class CloneMstControllerIF
{
	/// <summary>
	/// These delegate signatures match the controller's instance methods, so one non-generic object
	/// can carry the methods of a controller of any element type.
	/// </summary>
	public delegate void dLoadByServer();
	public delegate void dLoadByStorage();
	public delegate void dSaveByStorage( bool isFlush );
	public delegate bool dIsLoadFinish();

	/// <summary>
	/// Set in the CloneMstController constructor, and each is bound to that one controller
	/// instance.
	/// </summary>
	public dLoadByServer	LoadByServer;
	public dLoadByStorage	LoadByStorage;
	public dSaveByStorage	SaveByStorage;
	public dIsLoadFinish	IsLoadFinish;
};

// クローンマスタ用コントローラ
public class CloneMstController<T>
{
	/// <summary>
	/// The ID picks this table's storage key and is also handed to the server command.
	/// </summary>
	public readonly CloneMstData.ID	mId;
	/// <summary>
	/// Built once in the constructor and reused for every server load of this table.
	/// </summary>
	public readonly CloneMstCmd<T>	mCmd;

	/// <summary>
	/// A null list means "not loaded yet". IsLoadFinish relies on this, so no path should leave the
	/// list null after a finished load.
	/// </summary>
	private List<T>					mDataList;
	/// <summary>
	/// Created once, so getInterface returns the same object on every call.
	/// </summary>
	private CloneMstControllerIF	mInterface;

	public CloneMstController( CloneMstData.ID id )
	{
		mId = id;
		// Passing cbProcessData makes the command's response the source of mDataList after a
		// server load.
		mCmd = new CloneMstCmd<T>( id, cbProcessData );
		mInterface              = new CloneMstControllerIF();
		// Each delegate is bound to this instance, so calling through the interface reads and
		// writes this controller's mDataList.
		mInterface.IsLoadFinish = this.IsLoadFinish;
		mInterface.LoadByStorage= this.LoadByStorage;
		mInterface.LoadByServer = this.LoadByServer;
		mInterface.SaveByStorage= this.SaveByStorage;
	}

	public CloneMstControllerIF getInterface()
	{
		return mInterface;
	}

	/// <summary>
	/// Returns the live list field, which stays null from the start of a load until it finishes, so
	/// callers should check IsLoadFinish first.
	/// </summary>
	public List<T> getList()
	{
		return mDataList;
	}

	/// <summary>
	/// Callback given to mCmd. It replaces the whole list with the response's list, and if that
	/// list is null, IsLoadFinish keeps returning false.
	/// </summary>
	private void cbProcessData(CloneMstCmd<T>.Response<T> res)
	{
		// The previous list is dropped here, not merged.
		mDataList = res.mstDataList;
	}

	// サーバからロード
	public void LoadByServer()
	{
		// Clearing first makes IsLoadFinish report false until cbProcessData stores the response.
		mDataList = null;
		// Sends the shared command for this table, and the result arrives only through
		// cbProcessData.
		NetworkManager.Request( mCmd );
	}

	// ストレージからロード
	public void LoadByStorage()
	{
		// Unlike the server path, both branches below assign the list inside this call.
		mDataList = null;
		// The key is built from the prefix and the numeric ID, for example CITY (2000) gives
		// "CloneMst2000", read from the first entry of mPlayerPrefsList.
		string json = PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0].GetString(CloneMstData.PREFS_PREFIX + (int)mId);
		// A null string means nothing has been saved under this key yet.
		if( json != null )
		{
			// Deserializes the same JSON shape that SaveByStorage writes, so T must map to and
			// from JSON the same way in both directions.
			mDataList = LitJson.JsonMapper.ToObject<List<T>>( json );
		}
		else
		{
			// An empty list rather than null, so a table that was never saved still counts as
			// loaded.
			mDataList = new List<T>();
		}
	}

	// ロード完了判定
	public bool IsLoadFinish()
	{
		// Completion is only "list is non-null", so an empty list also counts as finished.
		return (mDataList != null);
	}

	// ストレージに保存
	public void SaveByStorage( bool isFlush )
	{
		// Serializes whatever list is held now, including one received from the server, in the
		// format LoadByStorage reads back.
		string json = LitJson.JsonMapper.ToJson( mDataList );
		// Same key and same prefs entry as LoadByStorage, so a save followed by a load returns the
		// saved list.
		PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0].SetString( CloneMstData.PREFS_PREFIX + (int)mId, json );
		// Flush is called only when isFlush is true. Callers saving several tables can pass false
		// for all but the last.
		if( isFlush )
		{
			PlayerPrefsCustom.GetInstance().mPlayerPrefsList[0].Flush();
		}
	}
};


/// <summary>
/// ゲーム内部で保持するデータを集約.
/// </summary>
public class CloneMstData
{
	/// <summary>
	/// The prefix.
	/// </summary>
	public static readonly string PREFS_PREFIX = "CloneMst";

	// クローンマスタ使用ＩＤ
	public enum ID
	{
		/// <summary>
		/// INVALID and CLONE_MST have no controller field, so GetInterface returns null for them.
		/// Every numeric value is part of a storage key, so changing a value leaves data saved
		/// under the old number unread.
		/// </summary>
		INVALID				=       0,
		CLONE_MST			=       1,
		NICKNAME			=    1000,		// ニックネーム(絵文字) マスタ
		CITY				=    2000,		// 拠点(都市) マスタ
		CHARA_PROMOTE_EQUEP	=    3000,		// キャラ昇進に用いる装備品のデータ
		CHARA_PROMOTE_PARAM	=    3001,		// キャラ昇進パラメータ
		ITEM_PRESET			=    3002,		// アイテムの汎用的な数値集合。
		DEMMY_CHARA			=    4000,		// PvPにおいて相手に提示する偽装キャラのデータ
		DEMMY_DECK			=    4001,		// PvPにおいて相手に提示する偽装デッキのデータ
		QUEST_CAMPAIGN		=    5010,		// クエストのイベント開催情報
		CHAPTER_GROUP		=    6001,		// チャプターグループ
		GACHA_INFO			=    7000,		// ガチャ情報マスタ
		CHALLENGE			=    8000,		// チャレンジ
		NEWS_INFO			=    9000,		// ニュース情報マスタ
		DISPLAY_INFO		=    9001,		// ディスプレイ情報マスタ
		MISSION				=   10000,		// ミッション
		ITEM_SHOP			=   11000,		// アイテムショップ
		ITEM_SHOP_CATEGORY	=   11001,		// アイテムショップカテゴリ
		PURCHASE_PRODUCT	=   12000,		// 課金ショップ
		LOGIN_BONUS_EVENT	=   13000,		// ログインボーナスイベント
		PROVE_REWARD		=   14000,		// 報酬
		EVENT_DATA			=   15000,		// イベント
		QUEST_INFO			=   16000,		// クエスト情報
		ACS_RECIPE			=   17000,		// アクセサリ合成レシピ
		ACS_CRAFT_SOUL		=   17001,		// アクセサリクラフトパラメータ
		ACS_GROUP			=   17002,		// アクセサリグループマスタ
		ACS_CRAFT_CONFIG	=   17003,		// アクセサリクラフトコンフィグ
		ACCESSORY			=   17004,		// アクセサリマスタ
		ACCESSORY_CONFIG	=   17005,		// アクセサリコンフィグ
		ITEM_COMMON			=   18000,		// 通常アイテムマスタ
		ITEM_TIME_LIMIT		=   18001,		// 期限付きアイテムマスタ
		HERO_EXPANSION		=   19000,		// 高難度
		CHARA_COLOR			=   19001,		// キャラ配色マスタ
		CHARA_COLOR_CATEGORY=   19002,		// 配色カテゴリマスタ
		MEDIUM_LEVEL		=   20000,		// レベルマスタ
		GUILD_FACILITY		=   21000,		// ギルド施設マスタ
		GUILD_ROUND_TABLE	=   21001,		// ギルド輪番表マスタ
		GUILD_ATTEND_REWARD	=   21002,		// ギルド報酬テーブルマスタ
		WONDER_POT			=   22000,		// 不思議なツボマスタ
		ITEM_COMPOSE_SHOP	=   23000,		// 交換ポイント交換所マスタ
		GUILD_MISSION_SEASON=   24000,		// マスタデータ: ギルドミッション・シーズン
		GUILD_MISSION_ONE	=   24001,		// マスタデータ: ギルドミッション・パック
		PVP_LOTTERY_CARD	=   25000,		// PVP抽選ガチャ景品テーブルマスタ
		PVP_CRYPT_DATA		=   25001,		// PVP虚像テーブルマスタ
		PVP_MEDIUM_RARITY	=   25002,		// レアリティパラメータマスター
		PVP_SEASON_INFO		=   25003,		// PVPシーズン情報マスタ
		PVP_SEASON_REWARD	=   25004,		// PVPシーズン報酬データマスタ
		PVP_SEASON_RANK		=   25005,		// PVPシーズンランクデータマスタ
		CHARA_PROMOTE_PARAM_EXTRA=26000,	// マスタデータ: キャラ昇進個別パラメータ
		ITEM_PROMOTE_EXTRA	=   26001,		// マスタデータ: アイテム昇進個別情報マスタ
	};

	/// <summary>
	/// This class only stores the flag and never sets or checks it itself.
	/// </summary>
	private bool					mIsFinishSetup;
	public  bool					IsFinishSetup			{ get { return mIsFinishSetup; } set { mIsFinishSetup = value; } }

	/// <summary>
	/// One controller for each ID apart from INVALID and CLONE_MST, each built with its own ID. The
	/// type argument is the element type used both for the server response list and for JSON in
	/// storage.
	/// </summary>
	public CloneMstController<ProtocolMstNicknameData>	mNicknameData				= new CloneMstController<ProtocolMstNicknameData>	( ID.NICKNAME );				// ニックネーム(絵文字) マスタ
	public CloneMstController<ProtocolMstCity>			mCityData					= new CloneMstController<ProtocolMstCity>			( ID.CITY );					// 拠点(都市) マスタ
	public CloneMstController<ProtocolMstCharaPromoteEquip>	mCharaPromoteEquipData	= new CloneMstController<ProtocolMstCharaPromoteEquip>	( ID.CHARA_PROMOTE_EQUEP );		// キャラ昇進に用いる装備品のデータ
	public CloneMstController<ProtocolMstCharaPromoteParam>	mCharaPromoteParamData	= new CloneMstController<ProtocolMstCharaPromoteParam>	( ID.CHARA_PROMOTE_PARAM );		// キャラ昇進パラメータ
	public CloneMstController<ProtocolMstItemPresetData>	mItemPreset				= new CloneMstController<ProtocolMstItemPresetData>		( ID.ITEM_PRESET );				// アイテムのプリセット値パラメータ
	public CloneMstController<ProtocolMstDummyChara>		mDummyChara				= new CloneMstController<ProtocolMstDummyChara>			( ID.DEMMY_CHARA );				// PvPにおいて相手に提示する偽装キャラのデータ
	public CloneMstController<ProtocolMstDummyDeck>			mDummyDeck				= new CloneMstController<ProtocolMstDummyDeck>			( ID.DEMMY_DECK );				// PvPにおいて相手に提示する偽装デッキのデータ
	public CloneMstController<ProtocolMstQuestCampaign>		mQuestCampaign			= new CloneMstController<ProtocolMstQuestCampaign>		( ID.QUEST_CAMPAIGN );			// クエストのイベント開催情報
	public CloneMstController<ProtocolMstChapterGroup>		mChapterGroup			= new CloneMstController<ProtocolMstChapterGroup>		( ID.CHAPTER_GROUP );			// チャプターグループ
	public CloneMstController<ProtocolMstGachaInfo>			mGachaInfo				= new CloneMstController<ProtocolMstGachaInfo>			( ID.GACHA_INFO );				// ガチャ情報マスタ
	public CloneMstController<MstChallengeData>				mChallenge				= new CloneMstController<MstChallengeData>				( ID.CHALLENGE );				// チャレンジマスタ
	public CloneMstController<MstNewsInfo>					mNewsInfo				= new CloneMstController<MstNewsInfo>					( ID.NEWS_INFO );				// ニュース情報マスタ
	public CloneMstController<ProtocolMstMissionBaseData>	mMission				= new CloneMstController<ProtocolMstMissionBaseData>	( ID.MISSION );					// ミッション
	public CloneMstController<ProtocolMstItemShopData>		mItemShop				= new CloneMstController<ProtocolMstItemShopData>		( ID.ITEM_SHOP );				// アイテムショップ
	public CloneMstController<ProtocolMstPurchaseProduct>	mPurchaseProduct		= new CloneMstController<ProtocolMstPurchaseProduct>	( ID.PURCHASE_PRODUCT );		// 課金ショップ
	public CloneMstController<ProtocolMstLoginBonusEvent>	mLoginBonusEvent		= new CloneMstController<ProtocolMstLoginBonusEvent>	( ID.LOGIN_BONUS_EVENT );		// ログインボーナスイベント
	public CloneMstController<ProtocolMstDisplayInfo>		mDisplayInfo			= new CloneMstController<ProtocolMstDisplayInfo>		( ID.DISPLAY_INFO );			// ディスプレイ情報マスタ
	public CloneMstController<MstItemShopCategory>			mItemShopCategory		= new CloneMstController<MstItemShopCategory>			( ID.ITEM_SHOP_CATEGORY );		// アイテムショップカテゴリ
	public CloneMstController<ProtocolMstProveReward>		mProveReward			= new CloneMstController<ProtocolMstProveReward>		( ID.PROVE_REWARD );			// 報酬
	public CloneMstController<ProtocolMstEvent>				mEventData				= new CloneMstController<ProtocolMstEvent>				( ID.EVENT_DATA );				// イベント
	public CloneMstController<ProtocolMstQuestInfo>			mQuestInfo				= new CloneMstController<ProtocolMstQuestInfo>			( ID.QUEST_INFO );				// クエスト情報
	public CloneMstController<ItemAcsRecipe>				mItemAcsRecipe			= new CloneMstController<ItemAcsRecipe>					( ID.ACS_RECIPE );				// アクセサリ合成レシピ
	public CloneMstController<CraftSoulParam>				mCraftSoulParam			= new CloneMstController<CraftSoulParam>				( ID.ACS_CRAFT_SOUL );			// アクセサリクラフトパラメータ
	public CloneMstController<AccessoryGroup>				mAccessoryGroup			= new CloneMstController<AccessoryGroup>				( ID.ACS_GROUP );				// アクセサリグループマスタ
	public CloneMstController<AccessoryCraftConfig>			mAccessoryCraftConfig	= new CloneMstController<AccessoryCraftConfig>			( ID.ACS_CRAFT_CONFIG );		// アクセサリクラフトコンフィグ
	public CloneMstController<ProtocolMstItemAccessory>		mItemAccessory			= new CloneMstController<ProtocolMstItemAccessory>		( ID.ACCESSORY );				// アクセサリマスタ
	public CloneMstController<ItemCommonData>				mItemCommon				= new CloneMstController<ItemCommonData>				( ID.ITEM_COMMON );				// 通常アイテムマスタ
	public CloneMstController<MstHeroExpansion>				mHeroExpansion			= new CloneMstController<MstHeroExpansion>				( ID.HERO_EXPANSION );			// 高難度
	public CloneMstController<MstCharaColor>				mCharaColor				= new CloneMstController<MstCharaColor>					( ID.CHARA_COLOR );				// キャラ配色マスタ
	public CloneMstController<MstCharaColorCategory>		mCharaColorCategory		= new CloneMstController<MstCharaColorCategory>			( ID.CHARA_COLOR_CATEGORY );	// 配色カテゴリマスタ
	public CloneMstController<MstAccessoryConfig>			mAccessoryConfig		= new CloneMstController<MstAccessoryConfig>			( ID.ACCESSORY_CONFIG );		// アクセサリコンフィグ
	public CloneMstController<ProtocolMediumLevel>			mMediumLevel			= new CloneMstController<ProtocolMediumLevel>			( ID.MEDIUM_LEVEL );			// レベルマスタ
	public CloneMstController<MstItemTimeLimit>				mItemTimeLimit			= new CloneMstController<MstItemTimeLimit>				( ID.ITEM_TIME_LIMIT );			// 期限付きアイテムマスタ
	public CloneMstController<MstGuildFacility>				mGuildFacility			= new CloneMstController<MstGuildFacility>				( ID.GUILD_FACILITY );			// ギルド施設マスタ
	public CloneMstController<MstGuildRoundTable>			mGuildRoundTable		= new CloneMstController<MstGuildRoundTable>			( ID.GUILD_ROUND_TABLE );		// ギルド輪番表マスタ
	public CloneMstController<ProtocolGuildAttendReward>	mGuildAttendReward		= new CloneMstController<ProtocolGuildAttendReward>		( ID.GUILD_ATTEND_REWARD );		// ギルド報酬テーブルマスタ
	public CloneMstController<MstWonderPot>					mWonderPot				= new CloneMstController<MstWonderPot>					( ID.WONDER_POT );				// 欠片ツボマスタ
	public CloneMstController<ProtocolMstItemComposeShopData>	mItemComposeShop	= new CloneMstController<ProtocolMstItemComposeShopData>( ID.ITEM_COMPOSE_SHOP );		// 交換アイテムの交換所のマスタ
	public CloneMstController<ProtocolMstGuildMissionSeason>mGuildMissionSeason		= new CloneMstController<ProtocolMstGuildMissionSeason>	( ID.GUILD_MISSION_SEASON );	// マスタデータ: ギルドミッション・シーズン
	public CloneMstController<ProtocolMstGuildMissionOne>	mGuildMissionOne		= new CloneMstController<ProtocolMstGuildMissionOne>	( ID.GUILD_MISSION_ONE );		// マスタデータ: ギルドミッション・パック
	public CloneMstController<ProtocolMstPvpLotteryCard>	mPvpLotteryCard			= new CloneMstController<ProtocolMstPvpLotteryCard>		( ID.PVP_LOTTERY_CARD );		// PVP抽選ガチャ景品テーブルマスタ
	public CloneMstController<ProtocolMstPvpCryptData>		mPvpCryptData			= new CloneMstController<ProtocolMstPvpCryptData>		( ID.PVP_CRYPT_DATA );			// PVP虚像テーブルマスタ
	public CloneMstController<MstPvpMediumRarity>			mPvpMediumRarity		= new CloneMstController<MstPvpMediumRarity>			( ID.PVP_MEDIUM_RARITY );		// レアリティパラメータマスター
	public CloneMstController<ProtocolMstPvpSeasonInfo>		mPvpSeasonInfo			= new CloneMstController<ProtocolMstPvpSeasonInfo>		( ID.PVP_SEASON_INFO );			// PVPシーズン情報マスタ
	public CloneMstController<ProtocolMstPvpSeasonReward>	mPvpSeasonReward		= new CloneMstController<ProtocolMstPvpSeasonReward>	( ID.PVP_SEASON_REWARD );		// PVPシーズン報酬データマスタ
	public CloneMstController<ProtocolMstPvpSeasonRank>		mPvpSeasonRank			= new CloneMstController<ProtocolMstPvpSeasonRank>		( ID.PVP_SEASON_RANK );			// PVPシーズンランクデータマスタ
	public CloneMstController<ProtocolMstCharaPromoteParamExtra>mCharaPromoteParamExtra=new CloneMstController<ProtocolMstCharaPromoteParamExtra>	( ID.CHARA_PROMOTE_PARAM_EXTRA );				// マスタデータ: キャラ昇進個別パラメータ
	public CloneMstController<ProtocolMstItemPromoteExtra>	mItemPromoteExtra		= new CloneMstController<ProtocolMstItemPromoteExtra>	( ID.ITEM_PROMOTE_EXTRA );	// マスタデータ: アイテム昇進個別情報マスタ


	// コントローラＩＦ取得
	public CloneMstControllerIF GetInterface( ID id )
	{
		// Adding a table takes an enum value, a controller field and a case here, or GetInterface
		// returns null for the new ID.
		switch( id )
		{
		case ID.NICKNAME:				return mNicknameData.getInterface();
		case ID.CITY:					return mCityData.getInterface();
		case ID.CHARA_PROMOTE_EQUEP:	return mCharaPromoteEquipData.getInterface();
		case ID.CHARA_PROMOTE_PARAM:	return mCharaPromoteParamData.getInterface();
		case ID.ITEM_PRESET:			return mItemPreset.getInterface();
		case ID.DEMMY_CHARA:			return mDummyChara.getInterface();
		case ID.DEMMY_DECK:				return mDummyDeck.getInterface();
		case ID.QUEST_CAMPAIGN:			return mQuestCampaign.getInterface();
		case ID.CHAPTER_GROUP:			return mChapterGroup.getInterface();
		case ID.GACHA_INFO:				return mGachaInfo.getInterface();
		case ID.CHALLENGE:				return mChallenge.getInterface();
		case ID.NEWS_INFO:				return mNewsInfo.getInterface();
		case ID.MISSION:				return mMission.getInterface();
		case ID.ITEM_SHOP:				return mItemShop.getInterface();
		case ID.PURCHASE_PRODUCT:		return mPurchaseProduct.getInterface();
		case ID.LOGIN_BONUS_EVENT:		return mLoginBonusEvent.getInterface();
		case ID.DISPLAY_INFO:			return mDisplayInfo.getInterface();
		case ID.ITEM_SHOP_CATEGORY:		return mItemShopCategory.getInterface();
		case ID.PROVE_REWARD:			return mProveReward.getInterface();
		case ID.EVENT_DATA:				return mEventData.getInterface();
		case ID.QUEST_INFO:				return mQuestInfo.getInterface();
		case ID.ACS_RECIPE:				return mItemAcsRecipe.getInterface();
		case ID.ACS_CRAFT_SOUL:			return mCraftSoulParam.getInterface();
		case ID.ACS_GROUP:				return mAccessoryGroup.getInterface();
		case ID.ACS_CRAFT_CONFIG:		return mAccessoryCraftConfig.getInterface();
		case ID.ACCESSORY:				return mItemAccessory.getInterface();
		case ID.ITEM_COMMON:			return mItemCommon.getInterface();
		case ID.HERO_EXPANSION:			return mHeroExpansion.getInterface();
		case ID.CHARA_COLOR:			return mCharaColor.getInterface();
		case ID.CHARA_COLOR_CATEGORY:	return mCharaColorCategory.getInterface();
		case ID.ACCESSORY_CONFIG:		return mAccessoryConfig.getInterface();
		case ID.MEDIUM_LEVEL:			return mMediumLevel.getInterface();
		case ID.ITEM_TIME_LIMIT:		return mItemTimeLimit.getInterface();
		case ID.GUILD_FACILITY:			return mGuildFacility.getInterface();
		case ID.GUILD_ROUND_TABLE:		return mGuildRoundTable.getInterface();
		case ID.GUILD_ATTEND_REWARD:	return mGuildAttendReward.getInterface();
		case ID.WONDER_POT:				return mWonderPot.getInterface();
		case ID.ITEM_COMPOSE_SHOP:		return mItemComposeShop.getInterface();
		case ID.GUILD_MISSION_SEASON:	return mGuildMissionSeason.getInterface();
		case ID.GUILD_MISSION_ONE:		return mGuildMissionOne.getInterface();
		case ID.PVP_LOTTERY_CARD:		return mPvpLotteryCard.getInterface();
		case ID.PVP_CRYPT_DATA:			return mPvpCryptData.getInterface();
		case ID.PVP_MEDIUM_RARITY:		return mPvpMediumRarity.getInterface();
		case ID.PVP_SEASON_INFO:		return mPvpSeasonInfo.getInterface();
		case ID.PVP_SEASON_REWARD:		return mPvpSeasonReward.getInterface();
		case ID.PVP_SEASON_RANK:		return mPvpSeasonRank.getInterface();
		case ID.CHARA_PROMOTE_PARAM_EXTRA:	return mCharaPromoteParamExtra.getInterface();
		case ID.ITEM_PROMOTE_EXTRA:		return mItemPromoteExtra.getInterface();
		}
		// Reached for INVALID, CLONE_MST, or any integer cast to ID that has no case above.
		return null;
	}
}
