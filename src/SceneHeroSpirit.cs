/*
 * Holds the shared state of a hero, deck and PVP card editing scene: fixed deck sizes, static
 * filter groups, cached lists of heroes, miko and PVP cards, deck data, and references to the
 * scene's UI objects. Filtering works on bit masks. Each enum value becomes one bit, each static
 * list forms one group, and a group check compares an item's bits against the user's selection
 * held in DataManager. There are three parallel mask families: FILTER uses long masks against
 * HeroFilter, FILTER2 uses int masks against HeroFilter2, and FILTER_PVP uses int masks against
 * PvpFilter. Static fields such as HeroList and the mTop values belong to the type rather than to
 * one scene object, so their values remain when a new scene instance is created.
 */
using AEAuth3;
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;


public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// These are compile-time constants, so the compiler inlines their values wherever they are
	/// read. Each pair gives the command count and the member count for one deck kind, and the tag
	/// deck adds a job count and a miko count.
	/// </summary>
	private const int mDeckSingleMax = 10;				//!< ヒーローのデッキコマンド数(mDeckSingle)
	private const int mDeckSingleMember = 5;			//!< ヒーローのデッキメンバー(mDeckSingle_member)
	private const int mDeckRelicsMax = 7;					//!< ヒーローのデッキコマンド数(mDeckRelics)
	private const int mDeckRelicsMember = 5;			//!< ヒーローのデッキメンバー(mDeckRelics_member)
	/// <summary>
	/// mDeckMultiJob equals the length of mMultiColor, so a job index below this constant can also
	/// index that color array.
	/// </summary>
	private const int mDeckMultiJob = 3;				//!< ヒーローのデッキ役職数(mDeckMulti)
	private const int mDeckMultiMax = 6;				//!< ヒーローのデッキコマンド数(mDeckMulti)
	private const int mDeckMultiMember = 2;				//!< ヒーローのデッキメンバー(mDeckMulti_member)
	private const int mDeckMultiMiko = 2;				//!< ヒーローのデッキメンバーの巫女(mDeckMulti_member)
	private const int mDeckPvpMax = 1;					//!< ヒーローのデッキコマンド数(mDeckPvp)

	/// <summary>
	/// HeroList is public and static, so any code can read or replace it, and its contents live as
	/// long as the type is loaded rather than as long as one scene instance.
	/// </summary>
	public static List<int> HeroList = new List<int>();

	private CmnMenu.MENU mNext = CmnMenu.MENU.UNKNOWN;		//!< 進行先(CmnMenu.MENU列挙値|UNKNOWN:キャンセル)

	/// <summary>
	/// Each list here is one filter group for the checks below. Because masks are combined with OR,
	/// the order of entries inside a list does not change the mask it produces.
	/// </summary>
	private static readonly List<FILTER> filterAtr = new List<FILTER>() { FILTER.ten, FILTER.chi, FILTER.jin };
	private static readonly List<FILTER> filterJob = new List<FILTER>() { FILTER.job01, FILTER.job02, FILTER.job03 };
	private static readonly List<FILTER> filterRar = new List<FILTER>() { FILTER.SSR, FILTER.SR, FILTER.R, FILTER.UC, FILTER.C };
	private static readonly List<FILTER> filterPos = new List<FILTER>() { FILTER.front, FILTER.back };
	private static readonly List<FILTER> filterSex = new List<FILTER>() { FILTER.men, FILTER.women };
	private static readonly List<FILTER> filterAtk = new List<FILTER>() { FILTER.atk, FILTER.magic };
	private static readonly List<FILTER> filterLvl = new List<FILTER>() { FILTER.not, FILTER.max };
	private static readonly List<FILTER> filterPrm = new List<FILTER>() { FILTER.not2, FILTER.max2 };
	/// <summary>
	/// filterAdd, filterTrt and filterRss are parallel groups of fourteen entries each, told apart
	/// only by their suffix (none, 2 and 3). Each group is checked on its own through chkFilter.
	/// </summary>
	private static readonly List<FILTER> filterAdd = new List<FILTER>() { FILTER.poison, FILTER.fire, FILTER.stun, FILTER.freeze, FILTER.stone, FILTER.dark, FILTER.block,
																		  FILTER.heart, FILTER.curse, FILTER.trap, FILTER.silent, FILTER.weakness, FILTER.illusion,
																		  FILTER.instant_death };
	private static readonly List<FILTER> filterTrt = new List<FILTER>() { FILTER.poison2, FILTER.fire2, FILTER.stun2, FILTER.freeze2, FILTER.stone2, FILTER.dark2, FILTER.block2,
																		  FILTER.heart2, FILTER.curse2, FILTER.trap2, FILTER.silent2, FILTER.weakness2, FILTER.illusion2,
																		  FILTER.instant_death2 };
	private static readonly List<FILTER> filterRss = new List<FILTER>() { FILTER.poison3, FILTER.fire3, FILTER.stun3, FILTER.freeze3, FILTER.stone3, FILTER.dark3, FILTER.block3,
																		  FILTER.heart3, FILTER.curse3, FILTER.trap3, FILTER.silent3, FILTER.weakness3, FILTER.illusion3,
																		  FILTER.instant_death3 };

	/// <summary>
	/// FILTER2 and FILTER_PVP masks are int, so their enum values must stay below 32. C# keeps only
	/// the low five bits of an int shift count, so a value of 33 would land on the same bit as 1.
	/// </summary>
	private static readonly List<FILTER2> filterAtr2 = new List<FILTER2>() { FILTER2.ten2, FILTER2.chi2, FILTER2.jin2 };
	private static readonly List<FILTER2> filterAcs = new List<FILTER2>() {	FILTER2.jewel, FILTER2.necklace, FILTER2.ring, FILTER2.amulet, FILTER2.artifact, FILTER2.legacy  };

	/// <summary>
	/// filterPvpRar duplicates the rarity names of filterRar but uses FILTER_PVP values, so its
	/// bits are matched against DataManager.PvpFilter instead of HeroFilter.
	/// </summary>
	private static readonly List<FILTER_PVP> filterPvpRar = new List<FILTER_PVP>() { FILTER_PVP.SSR, FILTER_PVP.SR, FILTER_PVP.R, FILTER_PVP.UC, FILTER_PVP.C };
	private static readonly List<FILTER_PVP> filterPvpMiko = new List<FILTER_PVP>() { FILTER_PVP.ruche, FILTER_PVP.midhia, FILTER_PVP.merumeru, FILTER_PVP.ranasha, FILTER_PVP.sakuya, FILTER_PVP.aina, 
																					  FILTER_PVP.sierunoeru, FILTER_PVP.neve, FILTER_PVP.rororia, FILTER_PVP.etc };
	private static readonly List<FILTER_PVP> filterPvpBeast = new List<FILTER_PVP>() { FILTER_PVP.beast_1, FILTER_PVP.beast_2, FILTER_PVP.beast_3, FILTER_PVP.beast_4, 
																						FILTER_PVP.beast_5, FILTER_PVP.beast_6 };

	/// <summary>
	/// The result is the single bit for one FILTER value; for example a value of 5 gives 1L
	/// &lt;&lt; 5 = 32. The shift is on a long, so values up to 63 get distinct bits, and beyond
	/// that C# keeps only the low six bits of the shift count.
	/// </summary>
	private long filterMask(FILTER f)
	{
		return 1L << (int)f;
	}

	/// <summary>
	/// ORs together the bit of every value in the list. For example, values 0, 2 and 3 give 1 | 4 |
	/// 8 = 13. An empty list yields 0, and a duplicate entry has no extra effect.
	/// </summary>
	private long filterMask(List<FILTER> lst)
	{
		long mask = 0;

		foreach (FILTER l in lst)
		{
			mask |= filterMask(l);
		}

		return mask;
	}

	/// <summary>
	/// Unions the masks of every FILTER group except filterAtr, filterJob and filterRar. Callers
	/// can AND this with a selection to test whether any of those eight groups has an option set.
	/// </summary>
	private long filterMore()
	{
		return filterMask(filterPos) | filterMask(filterSex) | filterMask(filterAtk) | filterMask(filterLvl) | filterMask(filterPrm)
				| filterMask(filterAdd) | filterMask(filterTrt) | filterMask(filterRss);
	}

	/// <summary>
	/// Applies one group of the hero selection to an item's filter bits. Masking
	/// DataManager.HeroFilter with the group keeps only the options the user picked from that
	/// group. If none are picked, the mask is 0 and the item passes, so an unused group never hides
	/// anything. Otherwise the item passes when it has at least one picked bit, so options within a
	/// group combine as OR. For example, with ten and chi picked, an item carrying only jin fails,
	/// while an item carrying chi passes.
	/// </summary>
	private bool chkFilter(long filter, List<FILTER> lst)
	{
		long mask = DataManager.HeroFilter & filterMask(lst);
		return mask == 0 || (filter & mask) != 0;
	}

	/// <summary>
	/// Same bit mapping as filterMask, but on int for FILTER2 values, so the valid range is 0 to
	/// 31.
	/// </summary>
	private int filterMask2(FILTER2 f2)
	{
		return 1 << (int)f2;
	}

	/// <summary>
	/// ORs the bits of every FILTER2 value in the list. An empty list yields 0.
	/// </summary>
	private int filterMask2(List<FILTER2> lst2)
	{
		int mask = 0;

		foreach (FILTER2 l2 in lst2)
		{
			mask |= filterMask2(l2);
		}

		return mask;
	}

	/// <summary>
	/// Same rule as chkFilter but against DataManager.HeroFilter2. An empty selection within the
	/// group passes every item, and a non-empty one requires at least one shared bit. For example,
	/// with only ring picked from filterAcs, an item whose filter2 holds the necklace bit fails.
	/// </summary>
	private bool chkFilter2(int filter2, List<FILTER2> lst2)
	{
		int mask = DataManager.HeroFilter2 & filterMask2(lst2);
		return mask == 0 || (filter2 & mask) != 0;
	}

	/// <summary>
	/// Bit for one FILTER_PVP value on int, giving a valid range of 0 to 31.
	/// </summary>
	private int filterMaskPvp(FILTER_PVP f)
	{
		return 1 << (int)f;
	}

	/// <summary>
	/// Combines the bits of every FILTER_PVP value in the list, giving 0 for an empty list.
	/// </summary>
	private int filterMaskPvp(List<FILTER_PVP> lst)
	{
		int mask = 0;

		foreach (FILTER_PVP l in lst)
		{
			mask |= filterMaskPvp(l);
		}

		return mask;
	}

	/// <summary>
	/// Same group rule applied to PVP cards using DataManager.PvpFilter. A group with nothing
	/// selected lets every card through, and otherwise a card must share at least one selected bit.
	/// </summary>
	private bool chkFilterPvp(int filter, List<FILTER_PVP> lst)
	{
		int mask = DataManager.PvpFilter & filterMaskPvp(lst);
		return mask == 0 || (filter & mask) != 0;
	}

	/// <summary>
	/// Unions the miko and beast groups only, leaving out filterPvpRar. It mirrors filterMore for
	/// the PVP filters.
	/// </summary>
	private int filterMorePvp()
	{
		return filterMaskPvp(filterPvpMiko) | filterMaskPvp(filterPvpBeast);
	}

	/// <summary>
	/// The scene starts with mStep at NONE and mMode at PARTY.
	/// </summary>
	private STEP mStep = STEP.NONE;
	private MODE mMode = MODE.PARTY;
	private bool mFromBattle = false;
	private int mFromBattleChara = 0;
	private int mFromGuild = 0;
	private int mGuildRoundTable = 0;

	private bool mSort = false;
	private bool mFilterOpt = false;

	/// <summary>
	/// Accessory removal state. mAcsRmvOld keeps a previous value of mAcsRmvFilter so the two can
	/// be compared, and mAcsRmvLst maps an int key to a list of ints. It starts empty rather than
	/// null, so it can be read before anything is added.
	/// </summary>
	private bool mAcsRmv = false;
	private bool mAcsRmvFilter = false;
	private bool mAcsRmvFilterOld = false;
	private Dictionary<int, List<int>> mAcsRmvLst = new Dictionary<int, List<int>>();
	private ACCERMV mAcsRmvConfirm = ACCERMV.NONE;
	private int mAcsRmvOwn;
	private int mAcsRmvCst;
	private int mAcsRmvStn;
	private bool mAcsRmvStone;
	private int mAcsRmvItm;

	/// <summary>
	/// The mChg fields start at zero. mChgPvp is a long while the other change counters are int,
	/// matching the long keys of mPvpList and mPvpSort.
	/// </summary>
	private int mDeckNo = 0;
	private int mChgDeckSingle = 0;
	private int mChgDeckRelics = 0;
	private int mChgDeckMulti = 0;
	private int mChgDeckTower = 0;
	private int mChgDeckPvp = 0;
	private int mChgCard = 0;
	private int mChgGuild = 0;
	private long mChgPvp = 0;
	private int mChgLeader = 0;
	private int mOldLeader = 0;
	private int mTacticalOld = 0;
	private int mChgTactical = 0;
	private bool mScrTactical = false;
	private bool mChgEquip = false;
	private bool mSortHero = false;
	private bool mSortMiko = false;
	private bool mSortPvp = false;
	private bool mStatHero = false;
	private bool mStatMiko = false;
	private bool mPosition = false;
	private int mRecommend = 0;
	private int mInfoNo = 0;
	private bool mCheckChangeDay = false;
	private bool mPeep = false;
	private string mNameChg = "";
	private int mBossInfo = 0;
	private string mBossInfoName = "";
	/// <summary>
	/// These PVP confirm and slot fields start at -1 rather than 0, while mPvpLvupNew has no
	/// initializer and starts at the int default of 0.
	/// </summary>
	private int mPvpLvupConfirm = -1;
	private int mPvpTakeConfirm = -1;
	private int mPvpPwrupConfirm = -1;
	private int mPvpSaleConfirm = -1;
	private int mPvpLvupSlot = -1;
	private int mPvpTakeSlotL = -1;
	private int mPvpTakeSlotR = -1;
	private bool mPvpTakeSlotInfo = false;
	private int mPvpLvupOld = -1;
	private int mPvpLvupNew;
	private float mPvpLvupGageOld = 0f;
	private float mPvpLvupGageNew = 0f;
	/// <summary>
	/// mPvpBaseTmp is a long starting at -1, the same type and start value as mPvpBaseNo.
	/// mPvpMatTmp starts as an empty list.
	/// </summary>
	private long mPvpBaseTmp = -1;
	private List<long> mPvpMatTmp = new List<long>();
	private int mPvpStrat = 0;
	private int mPvpStratHero = 0;
	/// <summary>
	/// Both the hero and miko start conditions begin at SkillBase.START_COND.ALWAYS with a
	/// parameter of 0.
	/// </summary>
	private SkillBase.START_COND mPvpStratHeroCnd = SkillBase.START_COND.ALWAYS;
	private float mPvpStratHeroPrm = 0.0f;
	private SkillBase.START_COND mPvpStratMikoCnd = SkillBase.START_COND.ALWAYS;
	private float mPvpStratMikoPrm = 0.0f;
	private int mPvpAuth = 0;
	private string mPvpVoice = "";
	private bool mPvpChoice = false;
	/// <summary>
	/// CriAtomExPlayback is a CRI Atom playback handle. mPvpLvupSE is a separate flag stored next
	/// to the handle, and mPvpRsltSE holds a second handle.
	/// </summary>
	private CriAtomExPlayback mPvpLvupSEhdl;
	private bool mPvpLvupSE = false;
	private CriAtomExPlayback mPvpRsltSE;
	private long mPvpRsltBase = 0L;

	/// <summary>
	/// None of these Unity object references has an initializer, so each stays null until the scene
	/// assigns it.
	/// </summary>
	private GameObject mScene;						//!< 本体
	private GameObject mScnHero;					//!< ヒーロー(アウトゲーム),ヒーロー画面(編成メニュー)
	private GameObject mScnHeroOpt;					//!< ヒーロー画面(編成メニュー)
	private GameObject mScnDeck;					//!< 編成デッキ画面
	private GameObject mScnDeckSingle;				//!< 編成デッキ画面
	private GameObject mScnDeckMulti;				//!< 編成デッキ画面
	private GameObject mBtnDeckSingle;				//!< 編成デッキ画面のタブボタン(ひとり)
	private GameObject mBtnDeckRelics;				//!< 編成デッキ画面のタブボタン(遺物)
	private GameObject mBtnDeckMulti;				//!< 編成デッキ画面のタブボタン(タッグ)
	private GameObject mScnDeckStat;				//!< 編成デッキ画面のステータス表示
	private GameObject mScnDeckCost;				//!< 編成デッキ画面のコスト表示
	private GameObject mScnDeckStatPvp;				//!< 編成デッキ画面のステータス表示(PVP)
	private GameObject mScnDeckMiko;				//!< 編成デッキ画面の巫女表示
	private MikoCardIcon mTexDeckMiko;				//!< 編成デッキ画面の巫女
	private UISprite mSprDeckMikoTouch;				//!< 編成デッキ画面の巫女のタッチコライダー用
	private NGUIAEImage mScnTop;					//!< 編成デッキ画面のトップ
	private CharCardScenario mTexTopHero;			//!< 編成デッキ画面のトップ
	private CharCardScenario mTexTopPvp;			//!< 編成デッキ画面のトップ
	private GameObject mScnMenuHero;				//!< 編成デッキ画面のメニュー
	private GameObject mScnMenuPvp;					//!< 編成デッキ画面のメニュー
	private UIButton mBtnMulti;						//!< 編成デッキ画面のタッグボタン
	private UIButton mBtnRelics;					//!< 編成デッキ画面の遺物ボタン
	private UIButton mBtnColor;						//!< 編成デッキ画面の属性ボタン
	private GameObject mScnAll;						//!< ヒーロー(補助1),巫女(補助2),フィルタ(補助2),ソート(補助2)
	private GameObject mScnMiko;					//!< 巫女(補助2)
	private GameObject mScnParty;					//!< 編成デッキ画面(補助4)
	private GameObject mScnPvp;						//!< PVP選択画面(補助2)
	private UILabel mLblPvpInfo;					//!< PVP選択画面(補助2)
	private UILabel mLblPvpMode;					//!< 編成デッキ画面(補助4)
	private UIButton mBtnMain;						//!< メイン表示
	private GameObject mBtnTactical;				//!< 戦術表示
	private GameObject mBtnCostInfo;				//!< コスト説明
	private Transform mBtnPosition;					//!< ポジション設定
	private UIButton mBtnRecommend;					//!< おすすめデッキ表示(なんでもいい画面)
	private UISprite mSprRecommend;					//!< おすすめデッキ表示(なんでもいい画面)
	private UILabel mTxtRecommend;					//!< おすすめデッキ表示(なんでもいい画面)
	private Transform mBtnLeader;					//!< リーダーの画像や攻撃力表示
	private Transform mBtnNameChg;					//!< パーティ名変更
	private UISprite mSprNameChg;					//!< パーティ名変更
	private UILabel mTxtNameChg;					//!< パーティ名変更
	/// <summary>
	/// These floats are stored display positions, one each for the position, leader, recommend and
	/// tactical panels.
	/// </summary>
	private float mPosPosition;						//!< ポジション設定;表示位置
	private float mPosLeader;						//!< リーダーステータス変更;表示位置
	private float mPosRecommend;					//!< おすすめデッキ表示;表示位置
	private float mPosTactical;						//!< 戦術説明;表示位置
	private GameObject mScnSort;					//!< ソート種別
	private UILabel mLblSortNorm;					//!< 通常ソート表示名
	private UILabel mLblSortAcce;					//!< アクセソート表示名
	private Transform mTrsSortNorm;					//!< 通常ソートチェック
	private Transform mTrsSortAcce;					//!< アクセソートチェック
	private GameObject mScnAcceRmv;					//!< アクセサリ除外画面
	private GameObject mBtnAcceRmv;					//!< アクセサリ除外画面の選択用ボタン
	private UILabel mLblAcceRmv;					//!< アクセサリ除外ステート
	private UIButton mBtnAcceRmvDone;				//!< 編成画面に戻る
	private GameObject mScnAcceRmvInf;				//!< アクセサリ除外説明
	private NGUIToggle mTglAcceRmvFilter;			//!< アクセサリ除外フィルター
	private GameObject mScnFilterNorm;				//!< 通常フィルタ
	private GameObject mScnFilterNormMore;			//!< 通常フィルタ詳細
	private GameObject mScnFilterAcce;				//!< アクセフィルタ
	private GameObject mScnFilterOpt;				//!< フィルタ設定
	private List<NGUIToggle> mTglFilter;			//!< フィルタのチェックのリスト
	private List<NGUIToggle> mTglFilter2;			//!< フィルタのチェックのリスト
	private UILabel mLblHeroNum;					//!< 所持数
	private UILabel mLblAcceRmvSel;					//!< 選択数
	private Animation mWinAcceRmv;					//!< ウィンドウアニメーション
	private GameObject mBarAcceRmv;					//!< 進捗バー
	private float mSizBarRmv;						//!< 進捗バーの幅
	private List<Transform> mLstAcceRmv;			//!< セレクトできるアイテム
	private HsScroll mScrAcceRmv;					//!< アクセサリ除外画面の選択用スクロール
	private UIButton mBtnAcceRmvOk;					//!< アクセサリ除外画面内の決定ボタン
	private GameObject mBtnAcceRmvSwitch;			//!< アクセサリ除外選択ウィンドウ切替ボタン
	private UIButton mBtnAcceRmvRslt;				//!< アクセサリ除外結果ウィンドウ切替ボタン
	private UILabel mInfAcceRmv;					//!< 結果説明ラベル
	private GameObject mScnPosition;				//!< ポジション設定
	private GameObject mScnPositionSingle;			//!< ポジション設定ソロ用の画面
	private GameObject mScnPositionMulti;			//!< ポジション設定タッグ用の画面
	private GameObject mDrgPositionSingle;			//!< ポジション設定ソロ用の領域
	private GameObject mDrgPositionMulti;			//!< ポジション設定タッグ用の領域
	/// <summary>
	/// Min and max pairs hold scroll bounds separately for the solo, tag and miko layouts.
	/// </summary>
	private float mMinPositionSgl;					//!< スクロール領域(ソロ)
	private float mMaxPositionSgl;					//!< スクロール領域(ソロ)
	private float mMinPositionMlt;					//!< スクロール領域(マルチ)
	private float mMaxPositionMlt;					//!< スクロール領域(マルチ)
	private float mMinPositionMik;					//!< スクロール領域(巫女用)
	private float mMaxPositionMik;					//!< スクロール領域(巫女用)
	private GameObject mScnPositionPreset;			//!< ポジションプリセット用画面
	private GameObject mScnAuto;
	private GameObject mScnAutoSel;
	private GameObject mScnAutoDeck;
	private UILabel mLblAuto;
	private GameObject mScnTactical;				//!< 戦術説明
	private GameObject mLeaderChange;				//!< リーダー変更
	private Transform mBtnLeaderChange;				//!< リーダー画像をタッチするとき用透明Btn
	private List<NGUIToggle> mTabTactical;			//!< タブボタン(戦術)
	private UILabel mLblTactical;					//!< リーダー変更などで選ばれた戦術
	private List<UISprite> mEffTactical;			//!< リーダー変更で選ばれた戦術用のエフェクト

	private GameObject mCard;
	private GameObject mCardD;						//!< デッキカード
	private GameObject mCardH;						//!< ヒーローカード
	private GameObject mCardM;						//!< 巫女カード
	private GameObject mCardR;						//!< 遺物カード
	private GameObject mIcon;						//!< ヒーローアイコン
	private Transform mScrDeck;						//!< デッキのスクロール籠
	private Transform mScrHero;						//!< ヒーローのスクロール籠
	private UIButton mScrHeroLeft;					//!< ヒーローのスクロールボタン(左)
	private UIButton mScrHeroRight;					//!< ヒーローのスクロールボタン(右)
	private Vector3 mPosHeroRight;					//!< ヒーローのスクロールボタン(右)の位置(表示崩れ対策)
	private Transform mScrMiko;						//!< 巫女のスクロール籠
	private UIButton mScrMikoLeft;					//!< 巫女のスクロールボタン(左)
	private UIButton mScrMikoRight;					//!< 巫女のスクロールボタン(右)
	private Vector2 mCardSize;						//!< アイテムの大きさ
	private GameObject mUnUse;						//!< 使用しないオブジェクト
	private List<NGUIToggle> mTabBtnSingle;			//!< タブボタン(ひとりプレイ)
	private List<NGUIToggle> mTabBtnRelics;			//!< タブボタン(遺物おかわり)
	private List<NGUIToggle> mTabBtnMulti;			//!< タブボタン(タッグプレイ)
	private List<NGUIToggle> mTabBtnJob;			//!< 役職ボタン(タッグプレイ)
	private Transform mPosBtnJob;					//!< 役職ボタンの表示場所
	private UILabel mLblPartyName;					//!< パーティ名
	private Transform mCardStock;					//!< 編成可能カード

	/// <summary>
	/// These arrays have no initializer and stay null until assigned, so they must be created
	/// before they are indexed.
	/// </summary>
	private GameObject[] mTabBtnMain;				//!< メイン表示を設定するオブジェクト
	private UILabel[] mTabBtnName;					//!< メイン表示時のラベル
	private UILabel[] mTabBtnNameMulti;				//!< メイン表示時のラベル(マルチ)
	private UILabel mTouch;							//!< 右クリック表示
	private UILabel mAllPower1;						//!< パワー表示
	private UILabel mAllPower2;						//!< コスト表示
	private UILabel mAllPower3;						//!< コスト表示
	private Animation mWinNameChg;					//!< 開閉処理実行
	private UIInput mInpNameChg;					//!< 名前入力

	private Animation mWinBossInfo;					//!< 閉じるシーケンス再生
	private List<NGUIToggle> mTabBossInfo;			//!< タブリスト
	private Dictionary<string, object> mImgBossInfo;//!< 画像パス
	private UITexture mTexBossInfo;					//!< イメージ

	/// <summary>
	/// Cache of hero data keyed by an int id. It starts empty rather than null.
	/// </summary>
	private Dictionary<int, heroInfo> mHeroList = new Dictionary<int, heroInfo>();

	/// <summary>
	/// Cache of miko data keyed by an int id, also created empty.
	/// </summary>
	private Dictionary<int, mikoInfo> mMikoList = new Dictionary<int, mikoInfo>();

	private Transform mScrPvpSel;					//!< 選択籠
	private Transform mScrPvpLvup;					//!< レベルアップ素材籠
	private GameObject mScnPvpSel;					//!< PVPデッキ画面
	private GameObject mScnPvpFilter;				//!< 通常フィルタ
	private GameObject mScnPvpFilterMore;			//!< 通常フィルタ詳細
	private GameObject mScnPvpSort;					//!< ソート種別
	private GameObject mScnPvpSale;					//!< PVP売却
	private GameObject mScnPvpLvup;					//!< PVPレベルアップ
	private GameObject mScnPvpPwrup;				//!< PVP能力強化
	private GameObject mScnPvpInfo;					//!< PVPデータ
	private GameObject mScnPvpInfoSoul;				//!< PVP魂データ
	private GameObject mScnPvpSaleBtn;				//!< PVP売却ボタン
	private UILabel mLblPvpNum;						//!< 所持数
	private Animation mWinSalePvp;					//!< ウィンドウ
	private GameObject mScnSalePvpConfirm;			//!< PVP売却
	private GameObject mScnSalePvpResult;			//!< PVP売却
	private Animation mWinPwrupPvp;					//!< ウィンドウ
	private Animation mWinLvupPvp;					//!< ウィンドウ
	private Animation mWinChoicePvp;				//!< ウィンドウ
	private NGUIToggle mTglChoicePvpC;				//!< フィルタ
	private NGUIToggle mTglChoicePvpUC;				//!< フィルタ
	private NGUIToggle mTglChoicePvpR;				//!< フィルタ
	private NGUIToggle mTglChoicePvpLv;				//!< フィルタ
	private NGUIToggle mTglChoicePvpAbi;			//!< フィルタ
	private Animation mWinTakePvp;					//!< ウィンドウ
	private MikoCardIcon mWinTakePvpIconBf;			//!< ウィンドウ
	private MikoCardIcon mWinTakePvpIconAf;			//!< ウィンドウ
	private GameObject mIconPvp;					//!< PVPアイコン
	private GameObject mBarPvp;						//!< 進捗バーの大きさ
	private GameObject mBarPvpMat;					//!< 進捗バーの大きさ
	private UILabel mSelect;						//!< 必要素材数
	private GameObject mScnPwrupPvp;				//!< 強化ベース選択
	private GameObject mScnPwrupPvpCardSel;			//!< カード選択確認
	private GameObject mScnPwrupPvpCardTch;			//!< カードタッチ確認
	private GameObject mScnPwrupPvpCard;			//!< カード選択表示
	private MikoCardRich mScnPwrupPvpCardRich;		//!< カード
	private GameObject mScnPwrupPvpLvup;			//!< 強化(レベルアップ)
	private Transform mScnPwrupPvpLvupBf;			//!< 強化(レベルアップ)、表示前
	private GameObject mScnPwrupPvpLvupAf;			//!< 強化(レベルアップ)、表示後
	private GameObject mScnPwrupPvpLvupAfTch;		//!< 強化(レベルアップ)、表示後のカードコライダー
	private Transform mScrPwrupPvpLvup;				//!< 強化(レベルアップ)、表示後のステータス籠
	private GameObject mScnPwrupPvpPwrup;			//!< 強化(能力上限強化)
	private GameObject mScnPwrupPvpPwrupBf;			//!< 強化(能力上限強化)、表示前
	private GameObject mScnPwrupPvpPwrupAf;			//!< 強化(能力上限強化)、表示後
	private Transform mScrPwrupPvpPwrup;			//!< 強化(能力上限強化)、表示後のステータス籠
	private GameObject mScnPwrupPvpTake;			//!< 強化(引き継ぎ)
	private Transform mScnPwrupPvpTakeL;			//!< 強化(引き継ぎ)、表示前(左)
	private Transform mScnPwrupPvpTakeR;			//!< 強化(引き継ぎ)、表示前(右)
	private UISprite mScnPwrupPvpTakeTchL;			//!< 強化(引き継ぎ)、表示前(左)
	private UISprite mScnPwrupPvpTakeTchR;			//!< 強化(引き継ぎ)、表示前(右)
	private Transform mScnPwrupPvpTakeCardL;		//!< 強化(引き継ぎ)、表示後(左)
	private Transform mScnPwrupPvpTakeCardR;		//!< 強化(引き継ぎ)、表示後(右)
	private GameObject mScnResultPvp;				//!< 強化結果
	private GameObject mScnResultPvpInfo;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpLvup;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpTake;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpPwrup;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpLvup2;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpTake2;			//!< 強化結果
	private NGUIAEImage mAnmResultPvpPwrup2;		//!< 強化結果
	private NGUIAEImage mAnmResultPvpLvup3;			//!< 強化結果
	private Transform mScnResultPvpLvupCard;		//!< 強化結果(レベルアップ)
	private Transform mScnResultPvpTakeCard;		//!< 強化結果(引き継ぎ)
	private Transform mScnResultPvpPwrupCard;		//!< 強化結果(能力上限強化)
	private MikoCardIcon mScnResultPvpTakeIcon;		//!< 強化結果(引き継ぎアイコン)
	private List<NGUIToggle> mTglFilterPvp;			//!< フィルタのチェックのリスト
	private UILabel mLblSortPvp;					//!< ソート表示名
	private Transform mTrsSortPvp;                  //!< ソートチェック
	private GameObject mScnPvpStrat;				//!< 編成開始画面
	private CharCardIcon mTexPvpStratHiro;			//!< ヒーロー画像
	private MikoCardIcon mTexPvpStratMiko;			//!< 巫女画像
	private Animation mWinPvpStratHero;				//!< ウィンドウ
	private List<CharCardIcon> mTexPvpStratHiroLst;	//!< ヒーロー画像(リーダー変更)
	private Transform mTrsPvpStratLeader;			//!< リーダーの種類(リーダー変更)
	private Transform mTrsPvpStratCrnt;				//!< 現在の設定(条件以外の効果)
	private Animation mWinPvpStratCond;				//!< ウィンドウ
	private GameObject mBtnPvpStatCond;				//!< バトル条件ボタン
	private GameObject mScnPvpCardInfo;				//!< PVPカード詳細
	/// <summary>
	/// Both UICamera fields and both info parameter objects start null. mCity starts at
	/// default(CityRateParam).
	/// </summary>
	private UICamera mCamera = null;
	private UICamera mOptCamera = null;
	private SceneHeroInfoParam mHeroInfoParam = null;
	private SceneMikoInfoParam mMikoInfoParam = null;
	private CityRateParam mCity = default(CityRateParam);

	/// <summary>
	/// PVP card data is keyed by long, unlike the int keys of mHeroList and mMikoList. mPvpSort,
	/// mPvpRowList and mPvpMatList store those long keys, and the two Transform lists hold the
	/// objects for the selection and material sides.
	/// </summary>
	private Dictionary<long, pvpInfo> mPvpList = new Dictionary<long, pvpInfo>();
	private List<long> mPvpSort = new List<long>();		//!< ソートしたリスト
	private List<long> mPvpRowList = new List<long>();	//!< 選択側のリスト
	private List<Transform> mPvpRowObj = new List<Transform>();	//!< 選択側のオブジェクト
	private List<long> mPvpMatList = new List<long>();	//!< 素材側のリスト
	private List<Transform> mPvpMatObj = new List<Transform>();	//!< 素材側のオブジェクト
	private long mPvpBaseNo = -1;				//!< ベース側
	/// <summary>
	/// mPvpMatNo has no initializer, so it is null until assigned, unlike mPvpMatList, which is
	/// created empty.
	/// </summary>
	private List<long> mPvpMatNo;						//!< 素材側

	/// <summary>
	/// The deck lists have no initializer and are null until assigned. mDeckMulti nests one list
	/// per tag job inside an outer list.
	/// </summary>
	private List<UserDeck> mDeckSingle;					//!< ヒーローデッキ(ひとり)
	private List<UserDeck> mDeckRelics;					//!< ヒーローデッキ(遺物おかわり)
	private List<List<UserDeckMulti>> mDeckMulti;		//!< ヒーローデッキ(タッグ)の3職
	private List<UserDeck> mDeckTower;					//!< ヒーローデッキ(歴戦の塔)
	private List<UserDeckPvp> mDeckPvp;					//!< ヒーローデッキ(PVP)
	private List<memberInfo> mMemberInfo;				//!< 所属人数データ
	private List<iconInfo> mDrgIconSingle;				//!< ドラッグ用アイコン(ひとり)
	private List<iconInfo> mDrgIconMulti;				//!< ドラッグ用アイコン(タッグ)
	private int[] mPositionSingle;						//!< ポジション設定(ひとり)
	private int[] mPositionMulti;						//!< ポジション設定(マルチ)
	private List<recommendInfo> mRecommendList;			//!< おすすめデッキ
	private List<leaderInfo> mLeaderList;				//!< リーダーステータス一覧

	/// <summary>
	/// These static fields are shared by every SceneHeroSpirit instance and keep their values after
	/// a scene instance is gone. mTopMember starts null, so code that reads it before it is
	/// assigned gets null.
	/// </summary>
	private static int mTopDeck = 0;					//!< デッキ
	private static int mTopLeader = 0;					//!< リーダー
	private static List<int> mTopMember = null;			//!< メンバー

	/// <summary>
	/// Tutorial state starts at TUTORIAL.NONE with index and hero set to 0 and mTutorialClick
	/// false.
	/// </summary>
	private TUTORIAL mTutorial = TUTORIAL.NONE;
	private GameObject mTutorialMask;				//!< チュートリアル用のマスク
	private GameObject mTutorialMenu;				//!< チュートリアル用の説明領域(右メニュー)
	private GameObject mTutorialInfo;				//!< チュートリアル用の説明領域(カード詳細)
	private UILabel mTutorialMsg;					//!< チュートリアル用の説明文
	private GameObject mTutorialBlack;				//!< チュートリアルの説明領域(黒塗り背景)
	private GameObject mTutorialTouch;				//!< チュートリアルのタッチ制限用のボタン
	private GameObject mTutorialFrame;				//!< チュートリアルの囲み枠
	private GameObject mTutorialArrow;				//!< チュートリアルの矢印
	private bool mTutorialClick = false;			//!< チュートリアル中にアイコンを押すと反応しなくなってるので、先に押されたかどうかを返す
	private int mTutorialIdx = 0;					//!< チュートリアル用のCSV：クリアしているときり番号を参照する
	private int mTutorialHero = 0;					//!< チュートリアル中だけ選択されたカードのみソートの先頭に表示する

	/// <summary>
	/// The readonly modifier stops the array reference from being reassigned, but its elements can
	/// still be changed. There are fifteen path strings, grouped under HeroSpirit, CardAll and
	/// Tutorial.
	/// </summary>
	private static readonly string[] LoadList = new string[]
	{
		"HeroSpirit/GUI/GUI_Hero",
		"HeroSpirit/GUI/GUI_HeroOpt",
		"HeroSpirit/GUI/Btn_position_preset",
		"HeroSpirit/GUI/AcceRemove_Bar",
		"HeroSpirit/GUI/MikoCard_Icon_List",
		"HeroSpirit/GUI/MikoCard_Confirm_List",
		"HeroSpirit/GUI/MikoCard_ArtSlot",
		"HeroSpirit/GUI/MikoCard_ArtSlot_inherit",
		"HeroSpirit/GUI/PvP_Btn_condition",
		"HeroSpirit/GUI/CardInfo",
		"CardAll/Card_Middle",
		"CardAll/Card_Icon",
		"CardAll/MikoCard_Icon",
		"CardAll/MikoCard_Rich",
		"Tutorial/GUI/GUI_Tutorial_Hero"
	};

	/// <summary>
	/// Being static readonly rather than const, PREFS_KEY is read at run time instead of being
	/// inlined into other assemblies that use this public field.
	/// </summary>
	public static readonly string PREFS_KEY = "TacticalCount";
	private static readonly int PREFS_INIT = 6;

	/// <summary>
	/// Three colors are built from 0 to 255 channel values through ProjectUtil.GetColorFromInt. The
	/// count equals mDeckMultiJob, so each tag job index has exactly one color.
	/// </summary>
	private static readonly Color[] mMultiColor = new Color[3] { ProjectUtil.GetColorFromInt(160, 66, 45, 255), ProjectUtil.GetColorFromInt(45, 98, 160, 255), ProjectUtil.GetColorFromInt(87, 160, 45, 255) };

	/// <summary>
	/// Holds three fixed names as a static list that every instance shares.
	/// </summary>
	private static readonly List<string> mPvpIconOmit = new List<string>() { "Label", "Label_select", "lock" };
}
