/*
 * Scene controller for the city map, holding the UI references, per-visit state and resource
 * tables the scene uses. Initialize must run first: it returns every selection, upgrade,
 * collection, crafting and tutorial flag to its default, picks the ground season from the current
 * month and stores the current minute. initUserData then fills caller-supplied area and facility
 * lists for either the player's own city or a visited friend's city, depending on whether
 * mFriendData is set. The static fields outlive any single instance, so cached areas and the
 * chosen season stay shared between visits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using AEAuth3;

//=========================================================================================================
//街－マップシーン
//=========================================================================================================
public partial class SceneCity : AbstractScene {
	/// <summary>
	/// Public, static and not readonly, so any assignment to it changes the value for every reader
	/// in the program.
	/// </summary>
	public static long TIME_BASE = 10000000L;		// 時間計測基準

    private bool mFriendMode;
    private FriendUserData mFriendReq;
    /// <summary>
    /// Decides the data source in initUserData: null reads the player's own facility list and may
    /// reuse cached areas, while a non-null value reads the friend facility list and always derives
    /// areas from scratch.
    /// </summary>
    private FriendUserData mFriendData;
    private CharData mFriendHero;
    /// <summary>
    /// Initialize assigns a fresh instance and calls Clear on it, so nothing carries over from an
    /// earlier friend visit.
    /// </summary>
    private CityRateParam mFriendCity;
	
	// ステップ
	private STEP mStep;
	private int mPlacement;

    private static int ICON_RATE = 10;   // アイコンインデックス中間値
	
	// （下画面）表示カテゴリ
	private CATEGORY mCategory;
	private CATEGORY mCategoryOld;

	// （左画面）カテゴリ選択状態
	private TAB mTab;
	private TAB mTabOld;

	private int mArrange;
	private int mArrangeID;

	//仮処理
	private bool mBtmInfo;
	private bool mBtmUpgrade;
	private int mBtmUpgradeBuyStone;
	private bool mBtmStorage;
	private bool mBtmComplete;
	private bool mBtmCreate;
	private bool mWarning;
	private UserCityFacility mSelFacility;//画面で表示されてる施設
	private UserCityFacility mOldFacility;
	private UserCityFacility mStoFacility;//表示に必要な情報を取得してある施設
	private int mSelCollect = 0;

	private int mBaseLevel;
	private int mBaseMax;
	private bool mUpgradeRank;
	private bool mUpgradeGold;
	private int mUpgradeCost;
    private int mUpgradeCostone;
	private bool mUpgradeStone;
	private bool mUpgradeMat;
	
	private int mCompleteStone;
	
	/// <summary>
	/// Despite the comment, getTime stores the current minute here, not the hour, kept in the range
	/// 0–59.
	/// </summary>
	private int mHour;		// 現在時刻取得
	private bool mEffect;	// 回収で収穫を表示していて回収ボタンを表示していない場合

	// フレンド画面
	private int mSumGold;
	private int mSumWood;
	private int mSumStone;
	private int mSumGem;

	// 情報表示
	private int mAreaInfo;	// 操作していた建物が所属するエリアのID
	private int mCompInfo;	// 情報に指定した建物のID
	private List<int> mCompReq;	// 必要素材

	// 使用するコレクション
	private int mCollect;
	private List<UserCityFacility> mCollectAll;
	private float mCollectAllItvl;

	private bool mCheckChangeDay = false;	// 日付の変更を取得

	// メンバー表示
	private bool mChar = false;			// 表示中
	private bool mCharLuce = false;
	private bool mCharRenato = false;
	private bool mCharMiranda = false;
	private bool mCharRelics = false;

	// 魔方陣
	private bool mNewArea = false;		// 魔方陣が拡張された時反応

	// 制御用
	private float mFriendBarSize;	// UPボタンを押した際のサイズ上限
	private float mFacilityBarSize;	// UPボタンを押した際のサイズ上限

	// マジッククラフト
	private int mItemWorks;					// 0:珍しい素材を壊す 1:素材を生成する
	private float mItemBreakScr;			// 珍しい素材を壊す際のスクロールバー位置保存
	private float mItemMakeScr;				// 素材を生成する際のスクロールバー位置保存
	private int mItemBreak;					// 珍しい素材を壊す数
	private int mItemMake;					// 素材を生成する数
	private int mItemMakeIdx;				// 施設一覧でのインデックス
	private int mItemMakeAble;				// 素材を製造可能かどうか
	private int mItemMakeOwn;				// 素材を素材を生成する素材（石）の量
	private int mItemMakeNed;				// 生成時に必要となる素材の量
	private int mItemMakeReqNum;			// 表示用の変数_生成時に必要となる素材の量
	private bool mItemList;				// リスト表示かどうか
	private int mItemAwakeStackMax;		// 石の素材保有スタック最大数
	private int mItemAwakeOwn;				// 石の素材保有スタック数

	// シーンスタート画面で起動したメニュー
	private CmnMenu.MENU mNext;
	private bool mGoHome = false;			// ホーム遷移要求
	
	// メインルート
	private GameObject mScene;			// シーンルート
	private GameObject mGuiRoot;			// GUIルート
	private GameObject mGuiOpt;			// GUIオプション
	private GameObject mGuiWindow;
	private Transform  mGuiIcon;
	private UICamera mGuiCamera;			// GUIカメラ
	private Camera mCamera;			// シーンカメラ
	
	// 操作（表示のみはCityParts.csへ記入）
	private GameObject mGuiRightCity;
	private UIButton mBtnRightFriend;		// ボタンフレンド
	private UIButton mBtnRightGetAll;		// ボタン全回収
	private UIButton mBtnLeftItemMake;		// ボタンマジッククラフト
	private Animation mAnmGage;			// 収穫容量荷重
	private Animation mAnmWoodUp;			// 木UP
	private Animation mAnmStoneUp;			// 石UP
	private Animation mAnmGemUp;			// 金UP
	private Animation mAnmRightBtn;		// 右ボタン等群
	private Animation mAnmLeftBtn;		// 左ボタン等群
	private Animation mAnmBtm;				// 下オブジェクト群

	private UILabel mGuiBtmName;			// 設備名
	private ResetScrollGrid mGuiBtmGrid;	// 素材リスト
	private GameObject mGuiBtmInfo;		// ボタン施設情報
	private GameObject mGuiBtmUpgrade;		// ボタンを建造物レベルアップ
	private GameObject mGuiBtmStorage;		// チェック保管
	private GameObject mGuiBtmGet;			// ボタン回収
	private GameObject mGuiBtmFinish;		// ボタン製作完了
	private GameObject mGuiBtmCreate;		// ボタン製作
	private GameObject mGuiBtmMove;		// ボタンを移設

	private GameObject mGuiFriend;			// ボタン呼び寄せ（フレンドに戻る）

	private Animation mGuiFacility;		// 施設一覧
	private GameObject mGuiFacilityGage;	// ボタン人・物の大きさ選択
	private GameObject mGuiFacilityReturn;	// ボタンをトップの施設一覧に戻る
	private Transform mGuiCategoryProduct;	// 施設種別：生産
	private Transform mGuiCategoryBuildup;	// 施設種別：強化
	private Transform mGuiCategoryStorage;	// 施設種別：保管
	private UILabel mLblCategory;			// 表示カテゴリ （生産・強化・保管）
	private string mStrCategory;				// 表示カテゴリ （生産・強化・保管）

	private HsScroll mGuiFacilityList;	// 新リスト
	private Transform mGuiFacilityListBar;	// グリッド
	private Transform mGuiTab;				// タブ（生産・強化）

	private GameObject mGuiFriendList;		// フレンド表示エリア
	private HsScroll mScrFriend;			// フレンド一覧
		
	private GameObject mGuiOptClose;		// ボタン一覧を閉じる
	
	private Animation mGuiInfo;
	private UILabel mGuiInfoName;			// ガイド施設名
	private UILabel mGuiInfoLevel;			// ガイドレベル
	private UILabel mGuiInfoLevelMax;		// ガイドレベルMAX
	private UILabel mGuiInfoInfo;			// ガイド施設説明
	private GameObject mGuiInfoRelics;		// 遺物リストタグ
	private GameObject mGuiInfoCreate;		// ガイド制作
	private GameObject mGuiInfoProduct;	// ガイド生産
    private GameObject mGuiInfoBuildup;		// ガイド強化
	private GameObject mGuiInfoLvup;		// ガイド発展
	private UITexture mGuiInfoImg;			// ガイド画像
	
	private Animation mGuiUpgrade;
	private UILabel mGuiUpgradeName;		// 強化施設名
	private UILabel mGuiUpgradeLevel;		// 強化レベル
	private UILabel mGuiUpgradeLevelMax;	// 強化レベルMAX
	private UILabel mGuiUpgradeInfo;		// 強化施設説明
	private GameObject mGuiUpgradeProduct;	// 強化-生産
    private GameObject mGuiUpgradeBuildup;	// 強化-強化
	private UILabel mGuiUpgradeLvup;	// 強化-発展
	private UITexture mGuiUpgradeImg;		// 強化画像
	private ResetScrollGrid mGuiUpgradeItem;	// 強化素材1個
	private UILabel mGuiUpgradeCaution;	// 施設建設・強化の強化不足警告メッセージ
	private UIButton mGuiUpgradeOK;		// ボタンメッセージを読ませる（OK）
	private UIButton mGuiUpgradeSwitch;	// 強化小石購入

	private Animation mGuiComplete;
	private UILabel mGuiCompleteName;		// 施設名
	private UILabel mGuiCompleteLevel;		// カウント
	private UIButton mGuiCompleteOK;		// メッセージを読んだのでOK

	private Animation mGuiCaution;
	private GameObject mGuiCautionLv;			// ガイド施設LV Upの時
	private UILabel mGuiCautionName;		// 施設名
	private UILabel mGuiCautionLevel;		// レベル
	private UILabel mGuiCautionMsg1;		// ステータス上昇量
	private UILabel mGuiCautionMsg2;		// ステータス上昇量
	private GameObject mGuiWarning;			// 危険警告
	private UILabel mGuiWarningMsg;		// 危険メッセージ
	private GameObject mGuiBuyStone;		// 小石購入警告
	
	private Animation mGuiEffect;			// 回収で収穫を表示する際に表示される
	private GameObject mGuiItemStack;			// スタック充足により生成できない施設
	private GameObject mGuiGet;				// 入手施設
	private GameObject mGuiTime;			// 製作中施設
	private GameObject mGuiLvUp;			// LvUP中施設
	
	private GameObject mGuiArrange;		// ボタン撤去
	private GameObject mGuiArrangeOK;		// ボタン撤去決定
	private GameObject mGuiArrangeCancel;	// ボタン撤去破棄

	private GameObject mAnimComplete;		// 製作完了演出
	private GameObject mAnimCoinget;		// 収穫演出

	private GameObject mGuiFacilityInfo;	// 施設情報表示エリア
	private GameObject mGuiFriendBar;		// 右画面フレンド情報

	private Transform mFacilityPlace;	//施設表示用オブジェクトの親
	private List<GameObject> mFacilityProduct;	//mUserFacilityのインデックスと合わない（使われていない可能性のある施設のぶんがない）
	private List<GameObject> mFacilityBuildup;
	private List<GameObject> mFacilityStorage;
	private GameObject mUnUse;

	private GameObject mCardIcon;//カードアイコンのプレファブ
	// キャラ表示
	private NGUIAEImage mAnmChar;
	private NGUIAEImage mAnmCharBg;

    private SourceClip mClipCharLeft;
	private SourceClip mClipCharRight;
	private SourceClip mClipCharInfo;

	private CharCardScenario mCharChar;
	private UILabel mCharLocation;
	private UILabel mCharSerif;
	private UITexture mCharBg;
	private string mCharBgName;

	private GameObject mGuiLuce;		// ガイドルーチェ
	private GameObject mGuiRenato;		// ガイドレナート
	private GameObject mGuiMiranda;		// ガイドミランダ

	private UILabel mLblDevlop1;
	private UILabel mLblDevlop2;
	private UILabel mLblDevlopMax;

	// マジッククラフト
    private GameObject mGuiItemWorks;			// マジッククラフトウィンドウ

	private GameObject mBtnItemBreak;			// 珍しい素材を壊すボタン
	private NGUIToggle mTglItemBreak;
	private NGUIToggle mTglItemMake;
	private Animation  mAnmItemWorksChara;
	private bool mAnmItemWorksCharaAnim;
	private Vector3 mItemWorksCharaBreakInitialPos;
	private Vector3 mItemWorksCharaMakeInitialPos;
	private HsScroll mScrItemBreak;	
	private HsScroll mScrItemMake;	
	private GameObject mBarItemBreak;
	private GameObject mBarItemMake;
	private Animation mAnmItemBreak;				// 珍しい素材を壊す
	private ResetScrollGrid mScrItemBreakChk;	// 選択された素材たち
	private GameObject mBarItemBreakChk;		// 選択された素材たち
	private GameObject mGuiItemBreakIcon;	// 選択された素材たちの対象

	private Animation mAnmItemMake;				// 素材を生成する
	private GameObject mWinItemMakeSetting;		// 洗練度調整ウィンドウ
	private UIButton mBtnItemMakeSettingMin;	// 洗練度調整の最小値ボタン
	private UIButton mBtnItemMakeSettingMinus;	// 洗練度調整のマイナスボタン
	private UIButton mBtnItemMakeSettingPlus;	// 洗練度調整のプラスボタン
	private UIButton mBtnItemMakeSettingMax;	// 洗練度調整の最大値ボタン
	private UIButton mBtnItemMakeSettingYes;	// 洗練度調整の決定ボタン
	private UISlider mSldItemMakeSetting;		// 洗練度調整のスライダー
	private GameObject mWinItemMakeResult;		// 精錬結果表示ウィンドウ

	// リスト表示
	private Animation mAnmItemList;				// リスト表示
	private ResetScrollGrid mScrItemList;		// 素材リスト
	private GameObject mBarItemList;			// リストバー

	private Animation mAnmDorbetorID;
	private bool mWinDorbetorID;

	//フレンド一覧
	private List<FriendList> mFriendList;

	// 画像キャッシュ
	private Dictionary<string, Texture> mImgFacility;

	// キーパーツ管理
	private CityFieldManager mField;

	// ユーザー施設情報
	private List<UserCityFacility> mUserFacility;
	/// <summary>
	/// Keyed dictionaries that hold per-facility data for the scene; Initialize does not reset
	/// them.
	/// </summary>
	private Dictionary<int, int> mOwnFacility;
	private Dictionary<int, GameObject> mTimeFacility;
	private Dictionary<int, GameObject> mCompFacility;
	private Dictionary<int, GameObject> mIconFacility;
	private Dictionary<int, GameObject> mCoinget;
	private Dictionary<int, GameObject> mLvUpFacility;
	private Dictionary<int, int> mStorageFacility;
	private int mComposeLevel;
	private Dictionary<int, BuildCost> mCostFacility;
	private List<int> mCmd;
	private CityCharData mCharData;
	private Dictionary<int, int> mComposeCollaboItem;

	// チュートリアル
	private TUTORIAL mTutorial;
	private GameObject mTutorialMask;			// マスク（幕）
	private GameObject mTutorialColli;			// 下画面等を操作禁止にするコリジョン
	private GameObject mTutorialMenu;
	private GameObject mTutorialInfo;	// 施設情報ウィンドウ
	private UILabel mTutorialMsg;		// メッセージ
	private GameObject mTutorialSuccess;	// 結果ウィンドウ
	private GameObject mTutorialBlack;	// 結果ウィンドウ背景の黒
	private GameObject mTutorialTouch;	// 画面タップで先に進む警告
	private GameObject mTutorialFrame;	// フレーム
	private GameObject mTutorialArrow;	// 矢印
	private GameObject mTutorialBtn;
	private bool mTutorialClick;		// クリックされたらtrue

	private GameObject mInfoAdjustText;

	/// <summary>
	/// Static, so it outlives each scene instance. initUserData only reads it, and only for the
	/// player's own city, where it copies each cached entry instead of recomputing that area.
	/// </summary>
	private static Dictionary<int, UserCityArea> mUserArea = new Dictionary<int, UserCityArea>();
	private static Dictionary<int, BuildNum> mNumFacility = new Dictionary<int, BuildNum>();
	private static bool mGreeting = false;
	private static bool mNewFacility = false;

	/// <summary>
	/// Resource paths kept as a fixed table; the strings are used exactly as written.
	/// </summary>
	private static readonly string[] LoadList = {
		"RenderSettingParameters/RenderSetting_city_noon",
		"RenderSettingParameters/RenderSetting_city_evening",
		"RenderSettingParameters/RenderSetting_city_night",
		"Tutorial/GUI/GUI_Tutorial_City",					// チュートリアル共通オブジェクト
		"City/City_Facility/facility_build",				// 工事景観を作るためだけにある 
		"City/City_Facility/city_001_a",					//キャラセリフウィンドウが使用
		"CardAll/Card_Icon",
		"Menu/GUI/Friend_Btn_FriendBar",
		"Common/GUI/UserTitle"
	};
	private static readonly string[] FieldSpring = {
		"Textures/City/City_Ground/city_ground_spring",
		"Textures/City/City_Ground/city_bg_forest_normal"
	};
	private static readonly string[] FieldSummer = {
		"Textures/City/City_Ground/city_ground_normal",
		"Textures/City/City_Ground/city_bg_forest_normal"
	};
	private static readonly string[] FieldAutumn = {
		"Textures/City/City_Ground/city_ground_autumn",
		"Textures/City/City_Ground/city_bg_forest_autumn"
	};
	private static readonly string[] FieldWinter = {
		"Textures/City/City_Ground/city_ground_winter",
		"Textures/City/City_Ground/city_bg_forest_winter"
	};
	/// <summary>
	/// The outer index is the season code Initialize writes to mFieldSeason: 0 spring, 1 summer, 2
	/// autumn, 3 winter. Each inner array holds a ground texture path followed by a forest
	/// background path.
	/// </summary>
	private static readonly string[][] FieldSeason = {
		FieldSpring,
		FieldSummer,
		FieldAutumn,
		FieldWinter
	};
	/// <summary>
	/// Static and shared. It stays 0 (spring) until Initialize sets it, so getFieldSeason called
	/// before Initialize returns the spring paths.
	/// </summary>
	private static int mFieldSeason = 0;
	/// <summary>
	/// Returns the static inner array itself, not a copy, so a caller that writes into it changes
	/// the table for every later caller.
	/// </summary>
	public static string[] getFieldSeason() {
		return FieldSeason[mFieldSeason];
	}
	public static int getSeason(){
		return mFieldSeason;
	}

	/// <summary>
	/// Resets the scene to its starting state. Call it before any other step, because initUserData
	/// and the season getters read values set here.
	/// </summary>
	public override void Initialize() {
		mFriendMode = false;
		mFriendReq = null;
		mFriendData = null;
		mFriendHero = null;
		mFriendCity = new CityRateParam();
		mFriendCity.Clear();
		
		mNext = CmnMenu.MENU.NONE;
		mNextSceneParam = null;
		// Looks up the root object by the class's type name, so the scene's root GameObject must
		// carry exactly that name; Unity's Find returns null when no active object matches.
		mScene = GameObject.Find(this.GetType().ToString());

		mStep			= STEP.INIT;
		mPlacement	= 0;

		mCategory = mCategoryOld = CATEGORY.NONE;
		mTab = mTabOld = TAB.PRODUCT;

		mSelFacility = null;
		mOldFacility = null;
		mStoFacility = null;
		mArrange = 0;
		mArrangeID = 0;

		mBtmInfo = false;
		mBtmUpgrade = false;
		mBtmUpgradeBuyStone = 0;
		mBtmStorage	= false;
		mBtmComplete = false;
		mBtmCreate = false;
		mWarning = false;
		
		mSelCollect = 0;

		mBaseLevel = 0;
		mBaseMax = 0;
		mUpgradeRank = false;
		mUpgradeGold = false;
		mUpgradeCost = mUpgradeCostone = 0;
		mUpgradeStone = false;
		mUpgradeMat = false;
		mCompleteStone = 0;
		mAreaInfo = 0;
		mCompInfo = 0;

		// mCompReq and mCmd start as empty lists, while mCollectAll stays null until a collect-all
		// pass builds it, so code that reads it must check for null.
		mCompReq = new List<int>();

		mCollect = 0;
		mCollectAll = null;
		mCollectAllItvl = 0.0f;

		mCmd = new List<int>();
        getTime();

		mCheckChangeDay = false;

		// Upper size limits applied when the UP button is pressed, in the same units as the bar
		// sizes.
		mFriendBarSize = 200.0f;
		mFacilityBarSize = 360.0f;

		mChar = mCharLuce = mCharRenato = mCharMiranda = mCharRelics = false;

		mNewArea = false;

		// Winter is the fallback: December, January and February match none of the branches below.
		// For example, month 12 leaves 3, month 4 gives 0 and month 10 gives 2.
		mFieldSeason = 3;

		if (TimeManager.Now.Month >= 3 && TimeManager.Now.Month <= 5) {
			mFieldSeason = 0;
		} else if (TimeManager.Now.Month >= 6 && TimeManager.Now.Month <= 8) {
			mFieldSeason = 1;
		} else if (TimeManager.Now.Month >= 9 && TimeManager.Now.Month <= 11) {
			mFieldSeason = 2;
		}
		
		mGoHome = false;

		mItemWorks = 0;
		mItemBreakScr = mItemMakeScr = 0.0f;
		mItemBreak = 0;
		mItemMake = 0;
		mItemMakeIdx = 0;
		mItemMakeAble = 0;
		mItemMakeOwn = 0;
		mItemMakeNed = 0;
		mItemMakeReqNum = 0;
		mItemList = false;
		mItemAwakeStackMax = 0;
		mItemAwakeOwn = 0;
	}

	/// <summary>
	/// Stores the current minute in mHour. Any value outside 0–59 falls back to 0, so later code
	/// can rely on that range.
	/// </summary>
	private void getTime() {

		mHour = TimeManager.Now.Minute;

		if (mHour < 0 || mHour > 59) {
			mHour = 0;
		}
	}

	// ユーザー（またはフレンド）の施設・エリア情報を作成
	private void initUserData(List<UserCityArea> ual, List<UserCityFacility> ufl) {
		// Both output lists are appended to and never cleared, so the caller must pass empty lists
		// to get only this city's data. The facility pass has to run before the area pass, because
		// area levels are summed from ufl.
		IList<UserCityFacility> facilityList;
		if (mFriendData == null) {
			facilityList = DataManager.GetUserCityFacilityList();
		} else {
			facilityList = DataManager.GetFriendCityFacilityList();
		}

		// 本部レベル
		int baseLevel = 0;
		// A null source list adds no facilities and leaves baseLevel at 0, so only areas whose
		// open level is 0 or lower can be created afresh.
		if (facilityList != null) {
			foreach (UserCityFacility src in facilityList) {
				// Each source entry is wrapped in a new UserCityFacility built from it before
				// being stored in ufl.
				UserCityFacility facility = new UserCityFacility(src);
				ProtocolMstCityFacilityPackData mst = GetCityFacilityData(facility.facilityId);
				// Facilities with no master data are dropped, so they count neither toward the
				// base level nor toward any area's level sum.
				if (mst != null) {
					ufl.Add(facility);
					// Type 0 marks the headquarters; the highest level among those becomes
					// baseLevel. With type-0 facilities at levels 2 and 5, baseLevel ends at 5.
					if (mst.csvCityFacilityData.facilityType == 0 && baseLevel < facility.level) {
						baseLevel = facility.level;
					}
				}
			}
		}

		// Areas are driven by the master list, so an area missing from it is never added, even if
		// it is cached.
		IList<ProtocolMstCityAreaPackData> areaList = GetCityAreaData();
		if (areaList != null) {
			foreach (ProtocolMstCityAreaPackData pack in areaList) {
				CityAreaData csv = pack.csvCityAreaData;
				UserCityArea area = null;
				// For the player's own city a cached area is copied as is, skipping the
				// headquarters check, so it is added even when baseLevel is below that area's open
				// level.
				if (mFriendData == null && mUserArea.ContainsKey(csv.areaId)) {
					area = new UserCityArea(mUserArea[csv.areaId]);
				} else {
					// 本部レベルが足りないエリアは開放しない
					if (csv.openHeadquatersLevel > baseLevel) {
						continue;
					}
					// A freshly derived area starts at level 0 with status 2 and no work time; its
					// level is then raised from the facilities it contains.
					area = new UserCityArea();
					area.areaId = csv.areaId;
					area.level = 0;
					area.status = 2;
					area.workTime = 0L;

					// エリア内の施設レベル合計
					int levelSum = 0;
					// Only facilities already gathered in ufl count, and this includes any entries
					// the caller passed in beforehand.
					foreach (UserCityFacility facility in ufl) {
						if (facility.areaId != area.areaId) {
							continue;
						}
						// Facilities with status 1 or 3 add nothing to the area's level sum.
						if (facility.status == 1 || facility.status == 3) {
							continue;
						}
						levelSum += facility.level;
					}
					// Keeps the highest level whose upFacility threshold is at most levelSum,
					// whatever the order of the list. With thresholds of 0, 10 and 25 for levels
					// 1, 2 and 3 and a levelSum of 12, the area ends at level 2; with no threshold
					// met it stays at 0.
					foreach (CityAreaLevel areaLevel in pack.csvCityAreaLevelList) {
						if (areaLevel.upFacility <= levelSum && area.level < areaLevel.level) {
							area.level = areaLevel.level;
						}
					}
				}
				// Cached copies and freshly derived areas go into the same list, in the order of
				// the master list.
				ual.Add(area);
			}
		}
	}
}
