/*
 * Runs the home screen as a per-frame step machine. INIT queues asset bundles and sounds. LOGIN
 * waits for user data and runs the login-bonus and quest-restart dialogs. WAIT builds the GUI once
 * the bundles finish loading. LIVE, every frame, drives popups, banners, the challenge window, the
 * optional full download, the hero card carousel and the choice of the next menu. NEXT releases
 * per-visit resources after the scene object is deactivated, and SLEEP returns to LOGIN when it is
 * activated again. Handlers only set fields (mNext, mView, mRookie, mDL and others) that Update
 * reads on a later frame. isActiveWindow keeps a new popup from opening while another modal is up,
 * and the static fields keep their values when the scene is re-entered.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneHome : AbstractScene {
	/// <summary>
	/// Maps a card's carousel rank p (0..4, counted from the current deck index plus the leader) to
	/// a layout slot index into mPos, mScl, mDepth and mColor. Slot 4 (mChara.Count - 1) is the
	/// back slot that updateHero animates separately. For example, rank 1 uses slot 2 and rank 4
	/// uses slot 3.
	/// </summary>
	private static int[] HeroSort = new int[] {0,2,4,3,1};


	/// <summary>
	/// Current phase of Update's state machine. Update advances it and IsLive reads it.
	/// </summary>
	private SceneHome.STEP mStep;				// シーン

	private bool mQuit = false;					// 終了ボタン

	/// <summary>
	/// True while the home buttons are hidden and the cards move to the CharaAll_view layout.
	/// ClickView toggles it and ClickReturn clears it.
	/// </summary>
	private bool mView = false;					// 表示モード
	/// <summary>
	/// Character id of the card now in the front slot. ClickVoice uses it to choose the voice cue
	/// sheet, and it is 0 when that deck slot is empty.
	/// </summary>
	private int mViewId = 0;					// インデックス
	/// <summary>
	/// Blend from 0 (normal layout) to 1 (view layout). updateHero moves it by twice the frame
	/// delta toward whichever end mView selects.
	/// </summary>
	private float mViewRate = 0.0f;				// 加速
	/// <summary>
	/// Horizontal drag offset in card widths. After wrapping in updateHero it stays within
	/// -0.5..0.5, and it eases back to 0 when the touch ends.
	/// </summary>
	private float mViewScr = 0.0f;				// スクロール
	/// <summary>
	/// Vertical drag amount. Its absolute value past 0.75 fades the cards and the status panel in
	/// updateHero.
	/// </summary>
	private float mViewAlpha = 0.0f;			// 非表示スクロール

	private bool mCharScr = false;				// キャラスクロール
	/// <summary>
	/// Challenge category passed to DataManager.GetChallengeData. It starts at 1 and moves to the
	/// next category once the current one has no master entry left.
	/// </summary>
	private int mChallangeTyp;					// チャレンジチャラ追加
	/// <summary>
	/// Which challenge window page is open. NONE closes the window in updateDisp and sets the
	/// challenge button animation to loop.
	/// </summary>
	private CHALLANGE mChallange = CHALLANGE.NONE;// チャレンジ表示
	private int mChallangeIdx = 0;				// チャレンジ番号
	/// <summary>
	/// Reward flow state. 0 means idle, 1 means a reward was requested, 2 means the reward dialog
	/// is up, and 3 means the dialog has been dismissed. 11 through 14 are the phases of the
	/// completion animation that updateDisp plays, and any value above 0 counts as an open window
	/// in isActiveWindow.
	/// </summary>
	private int mChallangeComplete = 0;			// チャレンジ報酬

	/// <summary>
	/// Name of the voice cue sheet now loaded for the front hero, or null when none is loaded. It
	/// is unloaded in NEXT and when ClickVoice switches to another sheet.
	/// </summary>
	private string mVoice = null;				// ボイス
	private float mVoiceTime = 0.0f;			// ボイス時間
	private bool mDorbetorID = false;				// SEGAID

	private bool mCheckChangeDay = false;		// 日付変更チェック

	/// <summary>
	/// Download modal state. 0 means closed, 1 is the confirm window, 2 is checking, 3 is loading
	/// and 4 is finished. The value selects which of mGuiDL1 to mGuiDL4 updateDisp shows, and any
	/// value above 0 keeps the black overlay up.
	/// </summary>
	private int mDL = 0;						// DLモーダル

	private string mBgName = null;				// 背景

	/// <summary>
	/// Static, so the news web view opens at most once until clearStaticWork resets it, even across
	/// several visits to the home screen.
	/// </summary>
	private static bool mNews = false;			// お知らせ

	/// <summary>
	/// A positive value is a helper-use count waiting to be announced. A negative value counts
	/// frames while the message is shown, and cleanup happens at -76. 0 means there is nothing to
	/// show.
	/// </summary>
	private long mHelper = 0;					// 別アカウント経由通知

	private bool mWebView = false;				// WEB画面起動

	private bool mNoah = false;					// noah

	private bool mLogin = false;				// ログイン可能

	private bool mCani = false;
	/// <summary>
	/// DateTime tick value when the earliest continued-purchase sale ends, or 0 when no sale is
	/// running. updateDisp formats the time left as a countdown.
	/// </summary>
	private long mCaniSale = 0;

	/// <summary>
	/// Campaign window state kept across visits. -1 means dismissed, so the small banner may show.
	/// 0 asks for the window, 1 means it is open, 2 means jump to quest and 3 means jump to gacha.
	/// </summary>
	private static int mRookie = 0;				// 初心者キャンペーンウインドウ

	/// <summary>
	/// Set to 1 only on the login-bonus path. LOGIN turns any other value into -1, and LIVE plays
	/// the discount gacha animation at most once while it is 1.
	/// </summary>
	private static int mOhaGacha = 0;			// おはガチャチケット

	private int mEvent;							// イベント

	private bool mRaidBoss;

	/// <summary>
	/// Set once every TOP news entry has been checked without finding an unseen static banner, so
	/// the PlayerPrefs scan in LIVE stops running each frame.
	/// </summary>
	private bool mIsBannerAllCheck;				// 静的バナーチェック済み

	/// <summary>
	/// Menu chosen for the next scene. HOME is folded back to NONE in LIVE, and a value other than
	/// NONE ends the scene.
	/// </summary>
	private CmnMenu.MENU mNext = CmnMenu.MENU.NONE;
	/// <summary>
	/// Scene type chosen directly by a banner link. When it is set, NextScene prefers it over
	/// mNext.
	/// </summary>
	private Type mNextType = null;

	/// <summary>
	/// Bundles queued in INIT under this scene's type. WAIT waits until none are still loading, and
	/// initAsset then instantiates them by their short names.
	/// </summary>
	private static readonly string[] LoadList = new string[] {
		"Home/GUI/GUI_Home",
		"Common/GUI/Cmn_Auth_complete",
		"Common/GUI/UserTitle",
		"Menu/GUI/GUI_MenuWin",
		"Tutorial/GUI/GUI_Tutorial_City",
		"Home/GUI/Window_CaniPod_Rankup"
	};

	private GameObject mScene;
	private GameObject mGuiRoot;
	private GameObject mGuiWin;
	private UICamera mGuiCamera;

	private Animation mAnmMenu;
	private GameObject mBtnMission;
	private UILabel mLblMission;
	private GameObject mMrkMission;
	private GameObject mBtnPresent;
	private UILabel mLblPresent;
	private Animation mBtnChallange;
	private UILabel mLblView;

	private GameObject mWinSerif;
	private UILabel mLblSerif;

	private UISprite mSprBannarS;
	private UISprite mSprBannarL;
	/// <summary>
	/// Scroll components added at runtime to the short and long banner rows. setOff gets a fixed
	/// offset per row: -22 for the short row and 120 for the long row.
	/// </summary>
	private HsScroll mScrBannerS = null;
	private HsScroll mScrBannerL = null;
	private GameObject mBarBannerS;
	private GameObject mBarBannerL;
	/// <summary>
	/// Bundle names for the extra banner textures. They load from "Textures/Bunner/Home/" plus the
	/// name and are checked with the bare name through CheckAssetBundleLoaded.
	/// </summary>
	private static readonly string BannerDorbetorID = "homebunner_segaid_popup";
	private UITexture mTexBannerDorbetorID = null;
	private static readonly string BannerNoah = "homebunner_noah";
	private UITexture mTexBannerNoah = null;
	/// <summary>
	/// Inactive holder for the banner template objects. The templates stay hidden while their
	/// clones are placed in the scroll views.
	/// </summary>
	private GameObject mUnUse = null;

	private GameObject mBadgePresent;
	private GameObject mBadgeMission;
	private GameObject mBadgeTitle;

	private Animation mWinChallange;
	private GameObject mWinChallangeChallange;
	private GameObject mWinChallangeChallangeFirst;
	private GameObject mWinChallangeChallangeGet;
	private GameObject mWinChallangeItem;
	private GameObject mWinChallangeComplete;

	private GameObject mWinCanipodRankup;

	private Transform mHeroStatus;

	private Transform mUserInfo;
	private ControlUserTitle mUserTitle;

	private NGUIToggle mTglChallange;
	private NGUIToggle mTglItem;

	/// <summary>
	/// Parallel lists indexed by card 0..4, filled in initAsset. mPos, mScl, mDepth and mColor come
	/// from the CharaAll layout, and mPosView and mSclView come from CharaAll_view.
	/// </summary>
	private List<Transform> mHero;
	private List<CharCardScenario> mChara;
	private List<UITexture> mImage;
	private List<float> mAlpha;
	private List<Vector3> mPos;
	private List<Vector3> mScl;
	private List<Vector3> mPosView;
	private List<Vector3> mSclView;
	private List<int> mDepth;
	private List<Color> mColor;
	/// <summary>
	/// Back-slot positions shifted 20 units left and 10 units right. The hidden card passes through
	/// them as it crosses between the two layouts.
	/// </summary>
	private Vector3 mPos5;
	private Vector3 mPosView5;
	/// <summary>
	/// X offset of the speech window from the front card. updateHero adds it to the status panel's
	/// x so the window follows the panel.
	/// </summary>
	private float mPosSerif;

	private Animation mGuiBlack;
	private Animation mGuiDL1;
	private Animation mGuiDL2;
	private Animation mGuiDL3;
	private Animation mGuiDL4;
	private UISprite mGuiDLCheck;
	private UISprite mGuiDLLoad;
	private UILabel mLblDLCheck;
	private UILabel mLblDLLoad;

	private GameObject mBg;
	private GameObject mBgBlack;
	private GameObject mBnrEvent;

	private GameObject mGuiHelper;
	private UILabel mLblHelper;

	private Animation mWinCampaign;
	private Transform mBnrCampaign;
	private UITexture mTexBannerCampaign = null;
	private readonly static string BannerCampaign = "homebunner_newcampaign";
	private Transform mBtnCaniPod;
	private UILabel mLblCaniPod;
	private UISprite mSprCaniPod;
	private AEAuth3.NGUIAEImage mAnmOhaGacha;

	/// <summary>
	/// PlayerPrefs key for the comma-separated gacha ids whose popup has already been shown.
	/// </summary>
	public static readonly string GACHA_POPUP = "GachaPopup";
	private List<ProtocolMstGachaBaseData> mGachaList;

	/// <summary>
	/// PlayerPrefs key holding "guildId,eventId,enemyId,status" for the last raid state seen. LIVE
	/// compares it with the current raid data.
	/// </summary>
	public static readonly string RAID_BOSS = "RaidBoss";
	
	/// <summary>
	/// PlayerPrefs key for the comma-separated static banner ids already opened.
	/// </summary>
	public static readonly string STATIC_BANNER = "StaticBanner";
	
	/// <summary>
	/// Result of CheckBannerUrlStaticInfo. It pairs the banner link with the id parsed from its
	/// "id=" part.
	/// </summary>
	private class BannerUrlStaticInfo
	{
		//　各Get
		public string Url{get{return mUrl;}set{mUrl=value;}}
		public int Id{get{return mId;}set{mId=value;}}
		
		public BannerUrlStaticInfo()
		{
			mUrl = string.Empty;
			mId = 0;
		}
		
		
		private string mUrl;
		private int mId;
	}
	
	/// <summary>
	/// One CharData per deck slot, with null for empty or unknown slots. Setting it to null makes
	/// updateHero rebuild it and refresh the status panel.
	/// </summary>
	private List<CharData> mHeroInfo;

	/// <summary>
	/// Steps of Update: INIT, then LOGIN, then WAIT (first visit only), then LIVE, then NEXT, then
	/// SLEEP, and back to LOGIN.
	/// </summary>
	private enum STEP : int {
		INIT,
		LOGIN,
		WAIT,
		LIVE,
		NEXT,
		SLEEP,
		NONE,
	}


	/// <summary>
	/// Resets instance state. Static fields such as mRookie, mNews and mRestart are left alone;
	/// clearStaticWork resets those.
	/// </summary>
	public override void Initialize() {
		mNext = CmnMenu.MENU.NONE;
		mNextSceneParam = null;
		mNextType = null;
		mScene = GameObject.Find(this.GetType().ToString());
		mStep = STEP.INIT;
		mQuit = false;
		mView = false;
		mViewId = 0;
		mViewRate = 0.0f;
		mViewScr = 0.0f;
		mViewAlpha = 0.0f;
		mCharScr = false;
		mChallangeTyp = 1;
		mChallange = CHALLANGE.NONE;
		mChallangeIdx = 0;
		mChallangeComplete = 0;
		mVoice = null;
		mVoiceTime = 0.0f;
		mDorbetorID = false;
		mCheckChangeDay = false;
		mDL = 0;
		mBgName = null;
		mHelper = 0;
		mWebView = false;

		mNoah = false;

		mLogin = false;

		//キャニポッドウォンダーガシャについて
		mCani = false;
		mCaniSale = 0;	//0：セール中ではない

		//ワンダーポッドマスターデータ更新時にwebview表示区切り用フラグ初期化
		CanipodManager.GetInstance().InitMstWonderPotData();

		mEvent = 0;

		mRaidBoss = false;

		mIsBannerAllCheck = false;

		// Stores 1 in PREFS_TITLECHANGE once the tutorial has reached TD_ScenarioEnd, otherwise 0.
		UserData.TutorialData tData = DataManager.GetUserData().TutorialNo;
		if(tData >= UserData.TutorialData.TD_ScenarioEnd){
			PlayerPrefs.SetInt(SceneTitle.PREFS_TITLECHANGE, 1);
		}
		// 初回起動終了後はタイトルのﾎﾞﾀﾝによる暗転を行う
		else{
			PlayerPrefs.SetInt(SceneTitle.PREFS_TITLECHANGE, 0);
		}
	}

	/// <summary>
	/// Builds the home GUI from the bundles loaded in INIT, so WAIT calls it only after loading has
	/// finished. It looks up child objects by name, attaches handlers and captures the card
	/// layouts. It must run before initDisp, which uses the references stored here.
	/// </summary>
	private void initAsset() {
		mGuiRoot = AssetUtil.InstantiateAssetBundle("GUI_Home",mScene.transform);
		mGuiWin = AssetUtil.InstantiateAssetBundle("GUI_MenuWin",mScene.transform);
		mWinChallangeComplete = AssetUtil.InstantiateAssetBundle("Cmn_Auth_complete",mScene.transform);
		mWinCanipodRankup = AssetUtil.InstantiateAssetBundle("Window_CaniPod_Rankup",mScene.transform);

		mUnUse=new GameObject("UnUse");
		mUnUse.SetActive(false);
		mUnUse.transform.parent=mScene.transform;

		// UIPlaySound is stripped from every instantiated tree. The handlers in this class play
		// their sounds through SoundManager instead.
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiRoot.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mGuiWin.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mWinChallangeComplete.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mWinCanipodRankup.transform);
		ProjectUtil.destroyObj(mWinChallangeComplete.transform,"Dungeon");
		ProjectUtil.destroyObj(mWinChallangeComplete.transform,"GuildMission");
		mWinChallangeComplete.transform.SetParent(mGuiRoot.transform, false);	// 伝承解放報酬は英霊召喚で出すから

		// This camera is turned off when the scene moves to NEXT and back on in SLEEP.
		mGuiCamera = ProjectUtil.GetComponentFromObj<UICamera>(mGuiRoot, "UICamera");

		mWinSerif = ProjectUtil.findObj ( mGuiRoot.transform , "Window_Serif" ).gameObject;

		mWinChallange = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot, "Challange");

		mHeroStatus = ProjectUtil.findObj ( mGuiRoot.transform , "HeroStatus" );

		mUserInfo = ProjectUtil.findObj ( mGuiRoot.transform , "UserInfo" );
		mUserTitle = AssetUtil.InstantiateAssetBundle("UserTitle",mScene.transform).GetComponent<ControlUserTitle>();
		mUserTitle.transform.SetParent(ProjectUtil.findObj(mUserInfo,"UserTitle"), false);

		mAnmMenu = ProjectUtil.findObj ( mGuiRoot.transform , "Home_menu" ).GetComponent<Animation>();
		ProjectUtil.initAnimation(mAnmMenu);
		mSprBannarS = ProjectUtil.GetComponentFromObj<UISprite>(mAnmMenu.transform,"Bunner_Short");
		mSprBannarL = ProjectUtil.GetComponentFromObj<UISprite>(mAnmMenu.transform,"Bunner_Long");
		// HsScroll components are added to both banner rows and set to horizontal movement.
		mScrBannerS = ProjectUtil.findObj(mSprBannarS.transform,"ScrollView").gameObject.AddComponent<HsScroll>();
		mScrBannerS.setMovement(HsScroll.MOVEMENT.HORIZONTAL);
		mScrBannerS.setOff(-22.0f);
		mScrBannerL = ProjectUtil.findObj(mSprBannarL.transform,"ScrollView").gameObject.AddComponent<HsScroll>();
		mScrBannerL.setMovement(HsScroll.MOVEMENT.HORIZONTAL);
		mScrBannerL.setOff(120.0f);
		mBtnMission = ProjectUtil.findObj ( mAnmMenu.transform , "Btn_mission" ).gameObject;
		mBadgeMission = ProjectUtil.findObj ( mBtnMission.transform , "mark_badge" ).gameObject;
		mLblMission = ProjectUtil.GetComponentFromObj<UILabel>(mBadgeMission, "num_number");
		mMrkMission = ProjectUtil.findObj ( mBtnMission.transform , "mark_new" ).gameObject;
		mBtnPresent = ProjectUtil.findObj ( mAnmMenu.transform , "Btn_present" ).gameObject;
		mBadgePresent = ProjectUtil.findObj ( mBtnPresent.transform , "mark_badge" ).gameObject;
		mLblPresent = ProjectUtil.GetComponentFromObj<UILabel>(mBadgePresent, "num_number");
		mBadgeTitle = ProjectUtil.findObj ( ProjectUtil.findObj ( mAnmMenu.transform , "Btn_option" ) , "mark_badge" ).gameObject;
		// Turning off auto-play lets LIVE start and stop the button animation itself, with a loop
		// or once wrap mode.
		mBtnChallange = ProjectUtil.GetComponentFromObj<Animation>(mAnmMenu.transform,"Btn_challange");
		mBtnChallange.playAutomatically = false;
		mLblView = ProjectUtil.GetComponentFromObj<UILabel>(mAnmMenu.transform,"txt_off");
		mLblSerif = ProjectUtil.GetComponentFromObj<UILabel>(mWinSerif, "txt_serif");

		mWinChallangeChallange = ProjectUtil.findObj ( mWinChallange.transform , "ChallangeInfo" ).gameObject;
		mWinChallangeChallangeFirst = ProjectUtil.findObj ( mWinChallange.transform , "ChallangeInfo_First" ).gameObject;
		mWinChallangeChallangeGet = ProjectUtil.findObj ( mWinChallangeChallange.transform , "Btn_get" ).gameObject;
		mWinChallangeItem = ProjectUtil.findObj ( mWinChallange.transform , "ItemInfo" ).gameObject;

		mLblSerif.text = string.Empty;

		mBgBlack = ProjectUtil.findObj ( mGuiRoot.transform , "BgBlack" ).gameObject;
		mBnrEvent = ProjectUtil.findObj ( mAnmMenu.transform , "Bunner_Event" ).gameObject;
		mBnrEvent.AddComponent<Banner>();
		mGuiHelper = ProjectUtil.findObj ( mGuiRoot.transform , "Helper" ).gameObject;
		mLblHelper = ProjectUtil.GetComponentFromObj<UILabel>(mGuiHelper.transform,"txt_helper");
		mLblHelper.text = string.Empty;
		mBtnCaniPod = ProjectUtil.findObj(mAnmMenu.transform,"Btn_canipod");
		mLblCaniPod = ProjectUtil.GetComponentFromObj<UILabel>(mBtnCaniPod,"num_limit");
		mLblCaniPod.text = string.Empty;
		mSprCaniPod = ProjectUtil.GetComponentFromObj<UISprite>(mBtnCaniPod,"batch_canipod");
		mSprCaniPod.gameObject.SetActive(true);
		mSprCaniPod.spriteName = string.Empty;
		mAnmOhaGacha = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mAnmMenu.transform, "Gacha_info");
		mAnmOhaGacha.autoPlay = true;
		mAnmOhaGacha.playLoop = false;
		mAnmOhaGacha.playOutTime = mAnmOhaGacha.playInTime = mAnmOhaGacha.playTime = 0;
		// The gacha animation is wrapped in a new panel one sorting order above the common menu's
		// panel, on the same layer, so it draws over that menu.
		GameObject obj = new GameObject("OhaGacha");
		obj.transform.SetParent(mAnmOhaGacha.transform.parent, false);
		mAnmOhaGacha.transform.SetParent(obj.transform, false);
		obj.AddComponent<UIPanel>().sortingOrder = CmnMenu.GetInstance().gameObject.GetComponent<UIPanel>().sortingOrder + 1;
		obj.SetLayer(CmnMenu.GetInstance().gameObject.layer);

		EventDelegate.Add ( mBtnPresent.GetComponent<UIButton>().onClick, ClickPresent );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mAnmMenu.transform, "Btn_option").onClick, ClickOption );
		EventDelegate.Add ( mBtnMission.GetComponent<UIButton>().onClick, ClickMission );
		EventDelegate.Add ( mBtnChallange.GetComponent<UIButton>().onClick, ClickChallange );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mAnmMenu.transform,"Btn_view").onClick, ClickView );

		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mWinChallange.transform, "Btn_close").onClick, ClickChallangeClose );

		// Tab toggles for the challenge window. They are added as components here and set and
		// enabled by setChallange and the tab handlers.
		mTglChallange = ProjectUtil.findObj ( mWinChallange.transform, "Btn_tab_challange").gameObject.AddComponent<NGUIToggle>();
		mTglItem = ProjectUtil.findObj ( mWinChallange.transform, "Btn_tab_item").gameObject.AddComponent<NGUIToggle>();
		mTglChallange.add ( ClickChallangeChallange );
		mTglItem.add ( ClickChallangeItem );

		// The start button fires when its tween finishes, not on click.
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UITweener>(mWinChallangeChallangeFirst,"Btn_start").onFinished, ClickChallangeStart );
		EventDelegate.Add ( mWinChallangeChallangeGet.GetComponent<UIButton>().onClick, ClickChallangeGet );
		// Completion animation clicks go to ClickChallangeComplete, which only acts in state 12.
		ProjectUtil.findObj ( mWinChallangeComplete.transform , "Auth_Front" ).gameObject.AddComponent<NGUIOnClick>().add ( ClickChallangeComplete );
		// A tap on the status panel plays a voice, and a press starts a card drag. The card area
		// (CharaAll) starts a drag only in view mode, through ClickChar2.
		mHeroStatus.gameObject.AddComponent<NGUIOnClick>().add ( ClickVoice );
		mHeroStatus.GetComponent<NGUIOnClick>().addPress ( ClickChar );
		ProjectUtil.findObj ( mGuiRoot.transform, "CharaAll" ).gameObject.AddComponent<NGUIOnClick>().addPress ( ClickChar2 );
		mUserInfo.gameObject.AddComponent<NGUIOnClick>().add ( ClickProfile );

		EventDelegate.Add( mBnrEvent.GetComponent<UIButton>().onClick, ClickBannerEvent );

		EventDelegate.Add( mBtnCaniPod.GetComponent<UIButton>().onClick, ClickCaniPod );

		// The card lists are rebuilt whenever initAsset runs, and their order matches
		// Char01..Char05.
		mHero = new List<Transform>() { };
		mChara = new List<CharCardScenario>() { };
		mImage = new List<UITexture>() { };
		mAlpha = new List<float>() { };
		mPos = new List<Vector3>() { };
		mScl = new List<Vector3>() { };
		mPosView = new List<Vector3>() { };
		mSclView = new List<Vector3>() { };
		mDepth = new List<int>() { };
		mColor = new List<Color>() { };
		Transform out0 = ProjectUtil.findObj ( mGuiRoot.transform , "CharaAll" );
		Transform out1 = ProjectUtil.findObj ( mGuiRoot.transform , "CharaAll_view" );
		// Both layouts must contain Char01 to Char05. Five cards are captured, which matches the
		// five entries in HeroSort.
		for ( int num = 1 ; num <= 5 ; num++ ) {
			string name = "Char0" + num;
			Transform obj0 = ProjectUtil.findObj ( out0 , name );
			mHero.Add ( obj0 );
			mChara.Add ( obj0.gameObject.AddComponent<CharCardScenario>() );
			UITexture img = obj0.GetComponent<UITexture>();
			mImage.Add ( img );
			mAlpha.Add ( 0.0f );
			mPos.Add ( obj0.localPosition );
			mScl.Add ( obj0.localScale );
			mDepth.Add ( img.depth );
			mColor.Add ( img.color );
			Transform obj1 = ProjectUtil.findObj ( out1 , name );
			mPosView.Add ( obj1.localPosition );
			mSclView.Add ( obj1.localScale );
		}
		// Index 4 is the back slot, the one whose HeroSort value is mChara.Count - 1.
		mPos5 = mPos[4];
		mPos5.x -= 20.0f;
		mPosView5 = mPosView[4];
		mPosView5.x += 10.0f;
		// For example, with the speech window at x 300 and card 0 at x 100, the offset is 200.
		mPosSerif = mWinSerif.transform.localPosition.x - mPos[0].x;

		mHeroInfo = null;
		// CharaAll_view only provides target transforms, so it is hidden once they have been read.
		out1.gameObject.SetActive(false);

		// The templates are moved under the inactive holder. Each banner clone made later in LIVE
		// carries the HsDragScroll added here.
		mBarBannerS = ProjectUtil.findObj(mScrBannerS.transform,"Bunner").gameObject;
		mBarBannerS.transform.SetParent(mUnUse.transform, false);
		mBarBannerS.AddComponent<HsDragScroll>();
		mBarBannerL = ProjectUtil.findObj(mScrBannerL.transform,"Bunner").gameObject;
		mBarBannerL.transform.SetParent(mUnUse.transform, false);
		mBarBannerL.AddComponent<HsDragScroll>();
		mTexBannerDorbetorID = null;
		mTexBannerNoah = null;

		// Download modals. Windows 2 and 3 each show a fill gauge and a percent label updated from
		// AssetManager progress.
		mGuiBlack = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin,"Blackover");
		mGuiDL1 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin,"Window_game_update01");
		mGuiDL2 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin,"Window_game_update02");
		mGuiDL3 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin,"Window_game_update03");
		mGuiDL4 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin,"Window_game_update04");
		mGuiDLCheck = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL2.transform,"loadinggage_gage");
		mGuiDLLoad = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL3.transform,"loadinggage_gage");
		mLblDLCheck = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL2.transform,"num_percent");
		mLblDLLoad = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL3.transform,"num_percent");
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform,"Btn_yes").onClick, ClickDL );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform,"Btn_no").onClick, ClickDLNo );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL2.transform,"Btn_no").onClick, ClickDLCancel );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL3.transform,"Btn_no").onClick, ClickDLCancel );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL4.transform,"Btn_yes").onClick, ClickDLClose );

		// These two login windows in the menu GUI are always hidden here.
		ProjectUtil.findObj ( mGuiWin.transform , "Window_SEGAIDrogin01" ).gameObject.SetActive(false);
		ProjectUtil.findObj ( mGuiWin.transform , "Window_SEGAIDrogin02" ).gameObject.SetActive(false);
		mGuiDLCheck.fillAmount = mGuiDLLoad.fillAmount = 0;
		mLblDLCheck.text = mLblDLLoad.text = string.Empty;

		// Campaign window buttons set mRookie, and Update acts on the new value on a later frame.
		mWinCampaign = ProjectUtil.GetComponentFromObj<Animation>(mGuiRoot,"Window_Campaign");
		ProjectUtil.GetComponentFromObj<UITexture>(mWinCampaign.transform,"Banner").mainTexture = null;
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_quest").onClick, ClickRookieQuest );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_gacha").onClick, ClickRookieGacha );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_Close").onClick, ClickRookieClose );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_ok").onClick, ClickRookieOk );
		// The small campaign banner reopens the window through ClickRookieOpen.
		mBnrCampaign = ProjectUtil.findObj ( mAnmMenu.transform , "Campaign" );
		mBnrCampaign.gameObject.AddComponent<NGUIOnClick>().add ( ClickRookieOpen );
		mTexBannerCampaign = null;
	}

	/// <summary>
	/// Resets visible state. It is called on the first build in WAIT, when the scene is deactivated
	/// in NEXT, and when it is reactivated in SLEEP.
	/// </summary>
	private void initDisp() {
		mWinSerif.SetActive ( false );

		mWinChallange.gameObject.SetActive ( false );
		mWinChallange.playAutomatically = false;

		mWinChallangeComplete.SetActive( false );
		mWinCanipodRankup.SetActive(false);

		// Clearing the card ids and mHeroInfo makes updateHero rebuild the deck view on its next
		// call.
		foreach ( CharCardScenario chara in mChara ) {
			chara.id = 0;
		}
		mHeroInfo = null;

		ProjectUtil.GetComponentFromObj<UILabel>(mUserInfo, "txt_username").text = DataManager.GetUserData().name;
		mUserTitle.Initialize();
		mUserTitle.SetNickNameID(DataManager.GetUserData().frontNicknameId, DataManager.GetUserData().backNicknameId, DataManager.GetUserData().setNicknameId);

		mBtnChallange.gameObject.SetActive ( false );
		mBadgeMission.SetActive ( false );
		mBadgePresent.SetActive ( false );
		mBadgeTitle.SetActive(false);
		mMrkMission.SetActive ( false );
		mLblMission.text = string.Empty;
		mLblPresent.text = string.Empty;

		CmnMenu.GetInstance().setTitle(null);
		CmnMenu.GetInstance().setInfo(null);
		mView = false;
		mCharScr = false;
		mChallangeTyp = 1;
		mChallange = CHALLANGE.NONE;
		mChallangeIdx = 0;
		mDorbetorID = false;
		mCheckChangeDay = false;
		mDL = 0;
		mGuiBlack.gameObject.SetActive ( false );
		mGuiDL1.gameObject.SetActive ( false );
		mGuiDL2.gameObject.SetActive ( false );
		mGuiDL3.gameObject.SetActive ( false );
		mGuiDL4.gameObject.SetActive ( false );
		mGuiBlack.playAutomatically = mGuiDL1.playAutomatically = mGuiDL2.playAutomatically = mGuiDL3.playAutomatically = mGuiDL4.playAutomatically = false;
		mBnrEvent.SetActive(false);
		mGuiHelper.SetActive(false);
		// A negative helper countdown (message on screen) is cleared, but a pending positive count
		// is kept and announced again.
		if(mHelper < 0){
			mHelper = 0;
		}

		mWebView = false;
		mSprBannarS.alpha = mSprBannarL.alpha = 0;

		mWinCampaign.gameObject.SetActive(false);
		mWinCampaign.playAutomatically = false;
		mBnrCampaign.gameObject.SetActive(false);
		// A campaign window that was open or pending is treated as dismissed, so it is not
		// reopened.
		if(mRookie > 0){
			mRookie = -1;
		}
		mAnmOhaGacha.gameObject.SetActive(false);
	}
	/// <summary>
	/// Handles one STEP per call. Several steps end early with break and retry on the next frame
	/// while data, bundles or dialogs are not ready.
	/// </summary>
	public override void Update() {
		bool update = false;

		switch ( mStep ) {
		case STEP.INIT:
			// Bundles and sounds are queued with priority 70. WAIT changes the priority to 0 while
			// it is waiting on them.
			AssetUtil.LoadAssetBundles(LoadList,this.GetType(),70);
			AssetUtil.LoadSound("srb_bgm023",this.GetType(),70);
			AssetUtil.LoadSound("srb_bgm067",this.GetType(),70);
			AssetUtil.LoadSound("se_home",this.GetType(),70);
			mStep = STEP.LOGIN;
			break;
		case STEP.LOGIN:
			// LOGIN does nothing until the scene object is active.
			if ( !mScene.activeSelf ) break;
			mNext = CmnMenu.MENU.NONE;
			IsEnd(false);
			mLogin = false;
			// Login bonus and quest restart handling apply only once the tutorial is over (TD_1stChapter).
			if( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_1stChapter )
			{
				// mLogin allows the login-time popups in LIVE: news, gacha popups, campaign and
				// Canipod.
				mLogin = true;
				// No login bonus data yet: update stays true and the step remains LOGIN until
				// later frames find it.
				if ( DataManager.GetLoginBonus() == null ) // ログインボーナス
				{
					update = true;
				}
				else if ( DataManager.GetLoginBonus().normal == null ) // 別アカウント経由
				{
					// With no normal bonus, only the helper count is taken. LIVE announces it
					// later.
					mHelper = DataManager.GetLoginBonus().usedHelperNum;
				}
				else
				{
					// A normal login bonus needs character and city data. Once both exist, the
					// scene ends toward the LOGINBONUS menu.
					if ( DataManager.GetUserCharadata() == null ) {
						update = true;
					}
					if ( DataManager.GetUserCityData() == null ) {
						update = true;
					}
					if ( update == false ) {
						calcCityParam();
						mNext = CmnMenu.MENU.LOGINBONUS;
						IsEnd(true);
						// On a re-entry the background name is already set, so the step moves to
						// NEXT. On a first entry it stays in LOGIN.
						if ( !string.IsNullOrEmpty ( mBgName ) ) {
							mStep = STEP.NEXT;
						}
						SceneGuild.mLogin = true;	// 初期化に使用
						mOhaGacha = 1;	// 起動時、ログインのローディング時のみ可能
					}
					break;
				}

				// Quest restart sub-machine. mRestart is static and starts at REQUEST, and each
				// frame advances at most one state. The break keeps the step in LOGIN until
				// mRestart drops to NONE.
				if(update == false && mRestart >= RESTART.REQUEST)
				{
					if(mRestart == RESTART.REQUEST)
					{
						// The check request goes out once, and CHECK waits until DataManager has
						// stopped updating.
						DataManager.RequestCheckQuestReStart();
						mRestart = RESTART.CHECK;
					}
					else if(mRestart == RESTART.CHECK)
					{
						if(!DataManager.IsUpdating())
						{
							// An interrupted PvP loss is reported before any quest restart offer.
							if(DataManager.IsCheckQuestPvpLose())
							{
								CmnWindow.GetInstance().BlackOver = true;
								mRestart = RESTART.PVPLOSE;
							}
							else if(DataManager.IsCheckQuestReStart())
							{
								CmnWindow.GetInstance().BlackOver = true;
								mRestart = RESTART.CONFIRM;
							}
							else
							{
								mRestart = RESTART.NONE;
							}
						}
					}
					else if(mRestart == RESTART.PVPLOSE)
					{
						// Each dialog opens only after any other common window has closed.
						if(!CmnWindow.GetInstance().isActive())
						{
							string body = "魂の闘宴対戦中にアプリが終了しました";
							body += "\n対戦中のアプリ終了は敗北として処理されます";
							CmnWindow.GetInstance().SetWindowContents(true,"お知らせ",body,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,true);
							mRestart = RESTART.PVPLOSECHK;
						}
					}
					else if(mRestart == RESTART.PVPLOSECHK)
					{
						// The PvP notice ends on OK or when the window is closed another way.
						if(CmnWindow.GetInstance().BtnOK || !CmnWindow.GetInstance().isActive()){
							CmnWindow.GetInstance().SetWindowContents(false);
							mRestart = RESTART.FINISH;
						}
					}
					else if(mRestart == RESTART.CONFIRM)
					{
						// The first restart offer. A yes answer leads to APPLY and a no answer
						// leads to a second warning.
						if(!CmnWindow.GetInstance().isActive())
						{
							string body = "前回のクエストでエラーが発生したため";
							body += "\nクエストの最初から再開できます";
							body += "\n（スタミナは消費しません）";
							body += "\n\nクエストを再開しますか？";
							CmnWindow.GetInstance().SetWindowContents(true,"クエスト再開確認",body,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,true);
							mRestart = RESTART.RESTART;
						}
					}
					else if(mRestart == RESTART.RESTART)
					{
						// YES confirms the restart to the server. NO, or a window closed some
						// other way, moves to the second confirmation.
						if(CmnWindow.GetInstance().BtnYES){
							CmnWindow.GetInstance().SetWindowContents(false);
							DataManager.RequestAnswerQuestReStart(true);
							mRestart = RESTART.APPLY;
						}
						else if(CmnWindow.GetInstance().BtnNO || !CmnWindow.GetInstance().isActive()){
							CmnWindow.GetInstance().SetWindowContents(false);
							mRestart = RESTART.RECONFIRM;
						}
					}
					else if(mRestart == RESTART.RECONFIRM)
					{
						// Second confirmation. YES gives up the restart, and NO goes back to the
						// original offer in CONFIRM.
						if(!CmnWindow.GetInstance().isActive())
						{
							string body = "クエストを再開しなかった場合";
							body += "\nホーム画面へ移動します";
							body += "\n（※消費されたスタミナは回復せず";
							body += "\nあとからクエストも再開できません）";
							body += "\n\n本当によろしいですか？";
							CmnWindow.GetInstance().SetWindowContents(true,"クエスト再開確認",body,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,true);
							mRestart = RESTART.RECHECK;
						}
					}
					else if(mRestart == RESTART.RECHECK)
					{
						// Only this YES sends the refusal. NO loops back to CONFIRM.
						if(CmnWindow.GetInstance().BtnYES){
							CmnWindow.GetInstance().SetWindowContents(false);
							DataManager.RequestAnswerQuestReStart(false);
							mRestart = RESTART.FINISH;
						}
						else if(CmnWindow.GetInstance().BtnNO || !CmnWindow.GetInstance().isActive()){
							CmnWindow.GetInstance().SetWindowContents(false);
							mRestart = RESTART.CONFIRM;
						}
					}
					else if(!SceneManager.GetInstance().Fade && !DataManager.IsUpdating())
					{
						if(mRestart == RESTART.APPLY)
						{
							// The restarted battle needs city parameters, so it waits until city
							// data is present.
							if(DataManager.GetUserCityData() == null ) break;
							calcCityParam();
							// Battle options are copied from the saved option data, and
							// isRestartBattle marks this as a restart.
							SceneCharaBattleParam sceneParam = new SceneCharaBattleParam();
							sceneParam.isRestartBattle = true;
							OptionData opt = DataManager.GetOptionData();
							sceneParam.dispQuality = 	(SceneCharBattle.QUALITY)opt.dispQuality;
							sceneParam.enableActionRecover =	DataManager.GetUserData()
																.IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstActCtRecover);
							BattleOptionData battleOpt = opt.battleOption;
							sceneParam.autoBattle = 			battleOpt.autoBattle;
							sceneParam.autoSoulArts = 			battleOpt.autoSoulArts;
							sceneParam.battleSpeedUp = 			battleOpt.battleSpeedUp;
							sceneParam.disableActionSkillCamera=battleOpt.disableActionSkillCamera;
							sceneParam.skipSoulArtsAuth = 		battleOpt.skipSoulArtsAuth;
							sceneParam.skipSoulArtsAuthMulti = 	battleOpt.skipSoulArtsAuthMulti;
							sceneParam.skipSoulArtsAuthMulti = 	battleOpt.skipSoulArtsAuthPvp;
							mNext = CmnMenu.MENU.BATTLE;
							mNextSceneParam = sceneParam;
							IsEnd(true);
						}

						// APPLY and FINISH both clear the black overlay and end the sub-machine.
						CmnWindow.GetInstance().BlackOver = false;
						mRestart = RESTART.NONE;
					}

					break;
				}
			}
			else
			{
				// Before TD_1stChapter the restart flow is skipped entirely.
				mRestart = RESTART.NONE;
			}
			// All five data sets must be present before leaving LOGIN. If any is null, the step
			// stays here and checks again next frame.
			if ( DataManager.GetUserData() == null ) {
				update = true;
			}
			if ( DataManager.GetUserCharadata() == null ) {
				update = true;
			}
			if ( DataManager.GetUserDeck() == null ) {
				update = true;
			}
			if ( DataManager.GetUserCityData() == null ) {
				update = true;
			}
			if ( DataManager.GetAllQuestData() == null ) {
				update = true;
			}
			if ( update ) break;

			//キャニポッドウォンダーガシャ関連
			mCani = false;
			mCaniSale = 0;
			// Canipod master data is requested only on the logged-in path.
			if(mLogin) CanipodManager.GetInstance().GetMstWonderPodData();

			mRaidBoss = false;

			// The first visit goes to WAIT to build the GUI. A re-entry already has a background
			// name and goes straight to LIVE.
			mStep = string.IsNullOrEmpty ( mBgName ) ? STEP.WAIT : STEP.LIVE;
			CmnWindow.GetInstance().mModeJump = false;
			// Only a value of 1 set on this login pass survives. Anything lower becomes -1, so the
			// gacha animation cannot play twice.
			if(mOhaGacha < 1){	// 重複報酬受け取り防止
				mOhaGacha = -1;
			}

			// Gacha popups available at this time are collected once per LOGIN pass, and LIVE
			// reads the list.
			mGachaList = CloneMstManager.GetInstance().GetEnableDispPopupGachaIdByTime(TimeManager.Now);
			break;
		case STEP.WAIT:
			if ( !mScene.activeSelf ) break;
			// While bundles are still loading, the loading window stays up and the step waits.
			if ( AssetUtil.IsLoadingAssetBundle(this.GetType()) ) {
				AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(),0);
				SceneManager.GetInstance().SetLoadingWindow ( true );
				break;
			}

			SceneManager.GetInstance().SetLoadingWindow ( false );
			SoundManager.LoadCueSheet("se_home");
			// The BGM depends on whether a collaboration is active at the current time. SLEEP
			// makes the same choice.
			if(DataManager.isEnableCollabByTime(TimeManager.Now)){
				SoundManager.PlayBGM("srb_bgm067");
			}else{
				SoundManager.PlayBGM("srb_bgm023");
			}
			// The order matters: assets first, then display reset, then the tutorial mask that
			// setTutorial needs.
			initAsset();
			initDisp();
			initTutorial();
			DataManager.ClearNicknameAllData();
			DataManager.InitFriendAllData();
			DataManager.InitMissionAllData();
			DataManager.UpdateChallengeData();
			DataManager.InitPresentData();
			DataManager.UpdateNewsInfoData();
			DataManager.RequestUpdateHomeBadge(false);
			AssetUtil.UnloadAssetBundle(null,this.GetType(),false);
			setTutorial();
			calcCityParam();
			mStep = STEP.LIVE;

			// The black cover hides the screen until LIVE has faded the background in.
			mBgBlack.SetActive(true);
			mBg = null;
			mBgName = getBgName();
			AssetUtil.LoadAssetBundle("Home/Bg/"+mBgName,this.GetType(),0);
			break;
		case STEP.LIVE:
			// The background is instantiated once its bundle has loaded, starting at alpha 0.
			if ( mBg == null ) {
				if ( AssetUtil.CheckAssetBundleLoaded( mBgName ) ) {
					mBg = AssetUtil.InstantiateAssetBundle(mBgName);
					mBg.transform.SetParent(ProjectUtil.findObj ( mGuiRoot.transform , "BgAll" ),false);
					AssetUtil.UnloadAssetBundle ( mBgName , this.GetType() );

					UITexture bgtex = mBg.GetComponent<UITexture>();
					if(bgtex != null){
						bgtex.alpha = 0;
					}
				}
			}
			else if(mBgBlack.activeSelf){
				// Fades in by 0.1 per frame, about ten frames, then removes the black cover.
				UITexture bgtex = mBg.GetComponent<UITexture>();
				if(bgtex != null){
					bgtex.alpha += 0.1f;
					if(bgtex.alpha > 1){
						bgtex.alpha = 1;
						mBgBlack.SetActive(false);
					}
				}
			}

			// 初心者キャンペーン期間中か
			bool rookieCamp = mLogin;
			// Builds the campaign countdown as total hours:mm:ss. For example, 1 day 2 h 3 m 4 s
			// left gives "26:03:04". When the end time has passed, the campaign flag in the login
			// bonus data is cleared.
			if(rookieCamp){
				string limit = "00:00:00";
				if(DataManager.GetLoginBonus().rookieCampEnable == 0){
					rookieCamp = false;
				}
				else{
					TimeSpan sa = new DateTime(DataManager.GetLoginBonus().rookieCampEnd) - TimeManager.Now;
					if(sa.TotalSeconds > 0){
						int days = sa.Days;
						int hours = sa.Hours;
						int hours24 = days * 24 + hours;

						limit = hours24.ToString() + ":" + sa.Minutes.ToString("D2") + ":" + sa.Seconds.ToString("D2");
						// The campaign banner texture is requested once. The code further down
						// assigns it when the bundle is ready.
						if(mTexBannerCampaign == null){
							mTexBannerCampaign = ProjectUtil.findObj(mAnmMenu.transform, "Campaign_banner").GetComponent<UITexture>();
							mTexBannerCampaign.mainTexture = null;
							AssetUtil.LoadAssetBundle("Textures/Bunner/Home/"+BannerCampaign,this.GetType(),1);
						}
					}
					else{
						DataManager.GetLoginBonus().rookieCampEnable = 0;
						rookieCamp = false;
					}
				}
				ProjectUtil.GetComponentFromObj<UILabel>(mWinCampaign.transform,"num_time").text = limit;
				ProjectUtil.GetComponentFromObj<UILabel>(mBnrCampaign,"num_limit").text = limit;
				// Copies the loaded texture into both the menu banner and the campaign window.
				if(mTexBannerCampaign != null && mTexBannerCampaign.mainTexture == null && AssetUtil.CheckAssetBundleLoaded(BannerCampaign)){
					mTexBannerCampaign.mainTexture = AssetUtil.GetAssetBundle(BannerCampaign) as Texture2D;
					ProjectUtil.GetComponentFromObj<UITexture>(mWinCampaign.transform,"Banner").mainTexture = mTexBannerCampaign.mainTexture;
				}
			}

			// The window shows while the campaign runs and mRookie is 0, or whenever mRookie is 1.
			// playAutomatically serves as the open flag, so the open animation plays only once.
			if( (rookieCamp && mRookie == 0) || mRookie == 1 ){
				if(!mWinCampaign.gameObject.activeSelf || !mWinCampaign.playAutomatically){
					if(!isActiveWindow()){
						mWinCampaign.gameObject.SetActive(true);
						mWinCampaign.Play("cmn_window_open_black");
						mWinCampaign.playAutomatically = true;
						SoundManager.Play("srb_se_dialog_disp");
						// If the campaign tutorial is done, the window offers gacha and quest
						// buttons. Otherwise it only offers OK.
						bool canUseRookie = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_RookieCampaign);
						ProjectUtil.GetComponentFromObj<UILabel>(mWinCampaign.transform,"txt_title").text = "初心者限定キャンペーン" + (canUseRookie ? "中" : "解放") + "！";
						ProjectUtil.findObj(mWinCampaign.transform,"Btn_Close").gameObject.SetActive(canUseRookie);
						ProjectUtil.findObj(mWinCampaign.transform,"Btn_ok").gameObject.SetActive(!canUseRookie);
						ProjectUtil.findObj(mWinCampaign.transform,"Btn_gacha").gameObject.SetActive(canUseRookie);
						ProjectUtil.findObj(mWinCampaign.transform,"Btn_quest").gameObject.SetActive(canUseRookie);
						mRookie = 1;
					}
				}
				ProjectUtil.findObj(mWinCampaign.transform,"txt_last").gameObject.SetActive(rookieCamp);
				ProjectUtil.findObj(mWinCampaign.transform,"num_time").gameObject.SetActive(rookieCamp);
				ProjectUtil.findObj(mWinCampaign.transform,"txt_end").gameObject.SetActive(!rookieCamp);
				bool campaignGacha = (DataManager.GetLoginBonus().rookieCampGachaId != 0);
				ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_gacha").isEnabled = (campaignGacha && rookieCamp);
				ProjectUtil.GetComponentFromObj<UIButton>(mWinCampaign.transform,"Btn_quest").isEnabled = rookieCamp;
				ProjectUtil.findObj(mWinCampaign.transform,"txt_campaign02").gameObject.SetActive(campaignGacha);
				ProjectUtil.findObj(mWinCampaign.transform,"txt_campagin_gacha").gameObject.SetActive(campaignGacha);
				ProjectUtil.GetComponentFromObj<UILabel>( ProjectUtil.findObj(mWinCampaign.transform,"Btn_gacha") ,"txt_caution").enabled = !campaignGacha;
			}
			else if(mWinCampaign.gameObject.activeSelf){
				// Closing takes two steps. The first frame plays the close animation and marks the
				// campaign tutorial done, and a later frame hides the window once the animation
				// stops.
				if(mWinCampaign.playAutomatically){
					mWinCampaign.Play("cmn_window_close_black");
					mWinCampaign.playAutomatically = false;
					SoundManager.Play("srb_se_dialog_close");
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_RookieCampaign);
				}
				else if(!mWinCampaign.isPlaying){
					mWinCampaign.gameObject.SetActive(false);
				}
			}
			// The small campaign banner shows only while the campaign runs and the window has been
			// dismissed.
			if ( rookieCamp && mRookie < 0 ) {
				if(!mBnrCampaign.gameObject.activeSelf){
					mBnrCampaign.gameObject.SetActive(true);
				}
			}
			else if(mBnrCampaign.gameObject.activeSelf){
				mBnrCampaign.gameObject.SetActive(false);
			}

			// News opens once per session, and only after login.
			if ( !mNews && mLogin && !isActiveWindow() ) {
				CmnWindow.GetInstance().SetCmnWindowWebOpen(true,"info/index.do","お知らせ",false);
				mWebView = true;
				mNews = true;
			}

			// Compares the current raid state with the one saved in PlayerPrefs. A missing,
			// unparsable or different field in order (guild, event, enemy, status) marks it as
			// new. Empty prefs split into a single empty string, which fails to parse and so
			// counts as new.
			if(mLogin && !isActiveWindow() && DataManager.GetHomeBadge() != null)
			{
				// A default instance is used when no raid matches the current event, so the saved
				// fields still get written.
				EventRaidHomeInfo raidInfo = new EventRaidHomeInfo();
				if(DataManager.getEventRaidHomeInfo() != null && DataManager.IsEventEnable() 
					&& DataManager.GetAllEventData().GetEventData().eventId == DataManager.getEventRaidHomeInfo().eventId)
				{
					raidInfo = DataManager.getEventRaidHomeInfo();
				}
				char[] delimiter = new char[]{ ',' };
				string[] raidBossInfoList = PlayerPrefs.GetString(RAID_BOSS,string.Empty).Split(delimiter);
				bool isRaidBossSet = false;
				int temp = 0;
				if(raidBossInfoList.Length<=0 || !(int.TryParse( raidBossInfoList[0], out temp )) || raidInfo.guildId != temp)
				{
					isRaidBossSet = true;
				}
				else if(raidBossInfoList.Length<=1 || !(int.TryParse( raidBossInfoList[1], out temp )) || raidInfo.eventId != temp)
				{
					isRaidBossSet = true;
				}
				else if(raidBossInfoList.Length<=2 || !(int.TryParse( raidBossInfoList[2], out temp )) || raidInfo.enemyId != temp)
				{
					isRaidBossSet = true;
				}
				else if(raidBossInfoList.Length<=3 || !(int.TryParse( raidBossInfoList[3], out temp )) || (int)raidInfo.enemyStatus != temp)
				{
					isRaidBossSet = true;
				}
				if(isRaidBossSet)
				{
					// A popup opens only for the not-yet-seen alive state or the
					// dead-but-unclaimed state. Any change is saved. For example, saved
					// "12,3,40,1" and a new status of 2 saves "12,3,40,2".
					if(raidInfo.enemyStatus == EventRaidHomeInfo.EnemyStatus.ALIVE_NO_LOOK)
					{
						CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.RAIDBOSS_START);
					}
					else if(raidInfo.enemyStatus == EventRaidHomeInfo.EnemyStatus.DEAD_NO_GET)
					{
						CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.RAIDBOSS_END);
					}
					Array.Resize(ref raidBossInfoList,4);
					raidBossInfoList[0] = raidInfo.guildId.ToString();
					raidBossInfoList[1] = raidInfo.eventId.ToString();
					raidBossInfoList[2] = raidInfo.enemyId.ToString();
					raidBossInfoList[3] = ((int)raidInfo.enemyStatus).ToString();
					PlayerPrefs.SetString(RAID_BOSS, string.Join(",", raidBossInfoList));
				}
			}

			// Recomputes Canipod state every frame while no modal is up. Without master data,
			// mCani stays false and the button is hidden.
			if(mLogin && !isActiveWindow())
			{
				//キャニポッドウォンダーガシャ関連表示
				mCani = false;
				mCaniSale = 0;
				if(CanipodManager.GetInstance().GetMstWonderPodData() != null)
				{
					bool isPod = false;
					long finishTime = 0;
					// Finds the earliest sale end among pods under continued purchase. A
					// finishTime of 0 or less means nothing has been found yet.
					for(CanipodManager.CanipodType i = CanipodManager.CanipodType.CaniPodType_First ; i < CanipodManager.CanipodType.CaniPodType_End ; i++)
					{
						if(CanipodManager.GetInstance().CheckContinuedPurchasePod(i))
						{
							isPod = true;
							long wkTime = CanipodManager.GetInstance().GetContinuedPurchasePodSaleFinishTime(i);
							if(finishTime <= 0 || finishTime > wkTime){
								finishTime = wkTime;
							}
						}
					}
					// A running sale shows the buy badge. Otherwise any purchased pod shows the
					// receipt badge, and with neither the sprite keeps its current value.
					if(isPod)
					{
						mCaniSale = finishTime;
						mSprCaniPod.spriteName = "batch_buy";
					}
					else
					{
						for(CanipodManager.CanipodType i = CanipodManager.CanipodType.CaniPodType_First ; i < CanipodManager.CanipodType.CaniPodType_End ; i++)
						{
							if(CanipodManager.GetInstance().CheckPurchasePod(i))
							{
								mSprCaniPod.spriteName = "batch_receipt";
								break;
							}
						}
					}
					// At most one rank-up window opens per frame: the first evolved pod whose
					// animation has not played. Pods that have not evolved get a stale played flag
					// cleared.
					for(CanipodManager.CanipodType i = CanipodManager.CanipodType.CaniPodType_First ; i < CanipodManager.CanipodType.CaniPodType_End ; i++){
						if(CanipodManager.GetInstance().IsEvolutionPod(i)){
							if(!CanipodManager.GetInstance().CheckPlayEvolutionFlg(i)){
								mWinCanipodRankup.GetComponent<CanipodRankup>().ShowCanipodRankup(true,i);
								CanipodManager.GetInstance().EndEvolutionFlg(i);
								break;
							}
						}
						else if(CanipodManager.GetInstance().CheckPlayEvolutionFlg(i)){
							CanipodManager.GetInstance().InitEvolutionFlg(i);
						}
					}

					mCani = CanipodManager.GetInstance().CanUseCanipod();
				}
			}

			if(mLogin && !isActiveWindow())
			{
				/////// ホームガチャバナー表示
				// 表示したガチャIDを保存
				char[] delimiter = new char[]{ ',' };
				// Keeps only saved ids still in the current gacha list, which drops expired ones.
				// It then opens the first gacha not yet shown and saves the list. For example,
				// saved "5,9" with the list {9,11} shows 11 and saves "9,11".
				string[] gachaBannerList = PlayerPrefs.GetString(GACHA_POPUP,string.Empty).Split(delimiter);
				List<int> dispGachaIdList = new List<int>();
				foreach( string strGachaId in gachaBannerList){
					int gachaId = 0;
					if(Int32.TryParse( strGachaId, out gachaId )){
						if(mGachaList.Find (item => item.gachaId == gachaId) != null){
							dispGachaIdList.Add(gachaId);
						}
					}
				}
				// The break limits this to one popup per frame. mWebView then blocks the next one
				// until the view closes.
				foreach( ProtocolMstGachaBaseData gachaData in mGachaList ){
					if(!dispGachaIdList.Contains(gachaData.gachaId)){
						dispGachaIdList.Add(gachaData.gachaId);
						CmnWindow.GetInstance().SetCmnWindowWebOpen(true,gachaData.urlPath,"ガチャ",false);
						mWebView = true;
						break;
					}
				}
				Array.Resize(ref gachaBannerList,dispGachaIdList.Count);
				for(int i=0;i<dispGachaIdList.Count;i++){
					gachaBannerList[i] = (dispGachaIdList[i]).ToString();
				}
				PlayerPrefs.SetString(GACHA_POPUP, string.Join(",", gachaBannerList));
			}

			// The prove guide opens only if its tutorial is done and this week's chapter is
			// present and open in allQuestList[6]. The flag in the login bonus data is cleared
			// either way.
			if ( mLogin && DataManager.GetLoginBonus().isDispProveInfo && !isActiveWindow() ) {
				update = false;
				if(DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_ProveOpen)){
					QuestProve pr = DataManager.GetAllQuestData().questProve;
					if ( pr != null && pr.IsEnableData() ) {
						QuestProve.InfoByWeek bw = pr.GetCurrentInfo( TimeManager.Now );
						if ( bw != null )
						{
							List<ChapterData> list = DataManager.GetAllQuestData().allQuestList[ 6 ];
							for ( int n = 0; n < list.Count; n++ ) {
								if ( bw.chapterId == list[ n ].chapterId && list[ n ].IsOpen() ) {
									update = true;
									break;
								}
							}
						}
					}
				}
				if(update){
					CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.PROVE_GUIDE);
				}
				DataManager.GetLoginBonus().isDispProveInfo = false;
			}
			// 初めての儀に通常召喚へ通知
			update = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen);
			// One-time introductions. Each one ends its single-tutorial flag as it opens, so it
			// appears once. Because each checks isActiveWindow, only the first due one opens per
			// frame.
			if( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_MultiQuestOpenEnd && !update && !isActiveWindow())
			{
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.GUILD);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen);
			}
			update = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMikoOpen);
			if( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_MultiQuestOpenEnd && !update && !isActiveWindow())
			{
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.MIKO3);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMikoOpen);
			}
			update = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen);
			if( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_7thMikoOpen && !update && !isActiveWindow())
			{
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.PVP);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen);
			}
			update = DataManager.GetUserData().IsFinishSingleTutorial2(UserData.SingleTutorial2.ST2_Volume02Open);
			if( DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_7thMikoOpen && !update && DataManager.GetAllQuestData().CheckCanPlayVolume(BsConstans.VOLUME_TYPE.SECOND) && !isActiveWindow())
			{
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.VOLUME2_START_TOP);
				DataManager.GetUserData().EndSingleTutorial2(UserData.SingleTutorial2.ST2_Volume02Open);
			}

			// 静的お知らせバナーのチェック
			if(!isActiveWindow() && DataManager.GetNewsInfoData() != null && !mIsBannerAllCheck){
				List<NewsInfoData> listNews = null;
				if(!DataManager.GetNewsInfoData().TryGetValue(MstNewsInfo.Category.TOP,out listNews)){
					listNews = null;
				}

				if(listNews != null){
					// TOP news is sorted here with sortNews before the loop.
					listNews.Sort(sortNews);
					for(int i=0; i < listNews.Count; i++ ){
						MstNewsInfo ni = listNews[i].GetMstData();
						if(chkNews(ni) == false){
							continue;
						}

						BannerUrlStaticInfo outBannerUrlStaticInfo = null;
						// The id is parsed from the news link.
						CheckBannerUrlStaticInfo(ni.linkUrl, out outBannerUrlStaticInfo);
						if(outBannerUrlStaticInfo != null)
						{
							// 表示したIDを保存
							char[] delimiter = new char[]{ ',' };
							// Unparsable stored entries become 0, so empty prefs become the list
							// [0].
							string[] dispedStaticBannerIdsStr = PlayerPrefs.GetString(STATIC_BANNER,string.Empty).Split(delimiter);
							List<int> dispedStaticBannerIds = new List<int>();
							foreach(string staticIdStr in dispedStaticBannerIdsStr){
								int staticId = 0;
								Int32.TryParse( staticIdStr, out staticId );
								dispedStaticBannerIds.Add(staticId);
							}
							// The new id is appended, and the whole list is written back as a
							// comma-separated string.
							dispedStaticBannerIds.Add(outBannerUrlStaticInfo.Id);

							Array.Resize(ref dispedStaticBannerIdsStr,dispedStaticBannerIds.Count);
							for(int j=0;j<dispedStaticBannerIds.Count;j++){
								dispedStaticBannerIdsStr[j] = (dispedStaticBannerIds[j]).ToString();
							}

							PlayerPrefs.SetString(STATIC_BANNER, string.Join(",", dispedStaticBannerIdsStr));
							CmnWindow.GetInstance().SetCmnWindowWebOpen(true,outBannerUrlStaticInfo.Url,string.Empty,false);
							// Returning ends this Update call, so updateHero and updateDisp skip
							// this frame. The scan resumes on later frames.
							return; // 全てのお知らせチェックはしない
						}
					}
					// Reached only when the loop ends without opening a banner. If there is no TOP
					// list, the check runs again next frame.
					mIsBannerAllCheck = true;
				}
			}

			// ミッションバッジ表示
			if ( string.IsNullOrEmpty ( mLblMission.text ) && DataManager.GetMissionAllData() != null && DataManager.GetMissionAllData().missionList != null ) {
				int clearNum = 0;
				bool isNewMission = false;
				foreach ( MissionOneData mission in DataManager.GetMissionAllData().missionList ) {
					if ( mission.isClear() ) {
						clearNum++;
					}
					else if ( mission.isNew ) {
						isNewMission = true;
					}
				}
				mLblMission.text = clearNum.ToString();
				mBadgeMission.SetActive ( clearNum > 0 );
				mMrkMission.SetActive ( isNewMission );
			}

			// チャレンジ案内
			if ( mLogin && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstChallange) && !isActiveWindow() ) {
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.CHALLANGE);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstChallange);
			}
			// The second challenge introduction applies only after the category has moved to 2.
			if ( mLogin && mChallangeTyp == 2 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_SecondChallange) && !isActiveWindow() ) {
				CmnWindow.GetInstance().SetCmnWindowModeOpen(true,CmnWindowModeOpen.TYPE.CHALLANGE2);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_SecondChallange);
			}

			// チャレンジ表示
			UserChallengeData challengeData = DataManager.GetChallengeData(mChallangeTyp);
			if ( !mBtnChallange.gameObject.activeSelf && challengeData != null ) {
				mChallangeIdx = 0;
				MstChallengeData mstChallenge = challengeData.GetMstData();
				// A missing master entry means the current category is used up. mChallangeIdx -1
				// marks that state, and when more categories exist and no reward flow is running,
				// the next one is chosen.
				if ( mstChallenge == null ) {
					mChallangeIdx = -1;
					List<UserChallengeData> challengeList = DataManager.GetChallengeDataList();
					if ( challengeList != null && challengeList.Count > mChallangeTyp && mChallangeComplete == 0 ) {
						mChallangeTyp++;
						if ( !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_SecondChallange) ) {
							DataManager.GetUserData().mSingleTutorialFlag = DataManager.GetUserData().mSingleTutorialFlag & ~0x400L;
						}
					}
				}
				// State 1: if the reward response holds items, a dialog opens (state 2). Otherwise
				// the flow skips to 3.
				if ( mChallangeComplete == 1 ) {
					ItemData reward = DataManager.GetChallengeResponseReward();
					if ( reward != null && reward.num > 0 ) {
						ItemModel rewardModel = ItemUtil.GetItemModel(reward.itemId);
						string msg = rewardModel.GetItemName() + " × " + reward.num.ToString() + "\n\n報酬はプレゼントに贈られました";
						CmnWindow.GetInstance().SetWindowContents(true,"報酬受け取り",msg,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,true);
						mChallangeComplete = 2;
					}
					else {
						mChallangeComplete = 3;
					}
				}
				else if ( mChallangeComplete == 3 ) {
					// State 3 starts the completion animation (11) when the whole category is
					// cleared. Otherwise it returns to idle. Present data is refreshed either way.
					mChallangeComplete = ( mstChallenge == null && challengeData.clearStatus == UserChallengeData.ClearStatus.ALL_CLEAR ) ? 11 : 0;
					DataManager.InitPresentData();
				}
				else if ( mChallangeComplete == 0 && mstChallenge != null && !mView && mHelper == 0 ) {
					mBtnChallange.gameObject.SetActive ( true );
					ProjectUtil.GetComponentFromObj<UISprite>(mBtnChallange.transform,"fnt_challange").spriteName = ( mChallangeTyp == 2 ) ? "fnt_icon_challange_acce" : "fnt_icon_challange";
					ProjectUtil.GetComponentFromObj<UISprite>(mBtnChallange.transform,"Background").spriteName = ( mChallangeTyp == 2 ) ? "home_btn_challange_acce" : "home_btn_challange";
					ProjectUtil.GetComponentFromObj<UISprite>(mBtnChallange.transform,"Add").spriteName = ( mChallangeTyp == 2 ) ? "home_btn_challange_acce" : "home_btn_challange";
					mChallangeIdx = mstChallenge.challengeIndex;
					bool isIndexClear = challengeData.clearStatus == UserChallengeData.ClearStatus.INDEX_CLEAR;
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeChallange,"txt_title").text = mChallangeIdx.ToString() + ".";
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeChallange,"txt_challange").text = mstChallenge.termsString;
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeChallange,"txt_challange_root").text = isIndexClear ? string.Empty : mstChallenge.routeString;
					ProjectUtil.findObj ( mWinChallangeChallange.transform , "fnt_clear" ).gameObject.SetActive ( isIndexClear );
					mWinChallangeChallangeGet.SetActive ( isIndexClear );
					ItemModel itemModel = ItemUtil.GetItemModel(mstChallenge.rewardItemId);
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeChallange,"txt_itemname").text = itemModel.GetItemName() + " × " + mstChallenge.rewardItemNum.ToString();
					ItemIcon.setItemIcon(ProjectUtil.findObj ( mWinChallangeChallange.transform , "icon_item" ), itemModel, null);
					List<MstChallengeData> mstList = CloneMstManager.GetInstance().GetMstChallengeDataList(mChallangeTyp);
					// Progress counts cleared challenges. Index 5 not yet cleared gives 4, and
					// index 5 with INDEX_CLEAR gives 5.
					int progress = mChallangeIdx;
					if ( !isIndexClear ) {
						progress--;
					}
					// Example: with 30 challenges and progress 4, the labels read "(4/30)" and the
					// gauge fills to about 0.13.
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeChallangeFirst,"txt_info02").text = "・全" + mstList.Count.ToString() + "問を全てクリアすると";
					ProjectUtil.GetComponentFromObj<UILabel>(mBtnChallange.transform,"num_challange").text = "(" + progress.ToString() + "/" + mstList.Count.ToString() + ")";
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeItem,"num_progress").text = progress.ToString() + "/" + mstList.Count.ToString();
					ProjectUtil.GetComponentFromObj<UISprite>(mWinChallangeItem,"progress_gage").fillAmount = (float)progress / (float)mstList.Count;
					// The reward scale uses integer thirds. A count of 30 gives 10, 20, 30, and a
					// count of 31 gives 10, 20, 31.
					progress = mstList.Count / 3;
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeItem,"txt_10").text = progress.ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeItem,"txt_20").text = ( progress + progress ).ToString();
					ProjectUtil.GetComponentFromObj<UILabel>(mWinChallangeItem,"txt_30").text = mstList.Count.ToString();
					// Fills up to three pickup rewards into iteminfo01..03. If a fourth is found,
					// the counter reaches 4 and the loop stops.
					progress = 0;
					foreach ( MstChallengeData mstData in mstList ) {
						if ( mstData.isRewardPickup ) {
							if ( ++progress > 3 ) {
								break;
							}
							GameObject itemInfo = ProjectUtil.findObj ( mWinChallangeItem.transform , "iteminfo0" + progress.ToString() ).gameObject;
							itemInfo.SetActive ( true );
							ProjectUtil.GetComponentFromObj<UILabel>(itemInfo,"txt_houshuu").text = mstData.challengeIndex.ToString();
							itemModel = ItemUtil.GetItemModel(mstData.rewardItemId);
							ProjectUtil.GetComponentFromObj<UILabel>(itemInfo,"txt_itemname").text = itemModel.GetItemName();
						}
					}
					// Hides the slots left unused. For example, two pickups hide iteminfo03.
					while ( ++progress <= 3 ) {
						ProjectUtil.findObj ( mWinChallangeItem.transform , "iteminfo0" + progress.ToString() ).gameObject.SetActive ( false );
					}
					mChallange = CHALLANGE.NONE;
					setChallange();
				}
			}
			// The button animation loops while the window is closed. Once the window is open it
			// finishes the current cycle and stops.
			if ( mChallange == CHALLANGE.NONE ) {
				if ( !mBtnChallange.isPlaying ) {
					mBtnChallange.wrapMode = WrapMode.Loop;
					mBtnChallange.Play();
				}
			}
			else {
				mBtnChallange.wrapMode = WrapMode.Once;
			}

			// ダウンロード
			if ( mDL > 1 && mDL < 4 ) {
				float checkRate = -1.0f;
				float loadRate = -1.0f;
				if ( !AssetManager.GetInstance().IsCheckLoadAllAssetBundle(ref checkRate, ref loadRate) ) {
					UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
					mDL = 4;
				}
				else if ( checkRate >= 0.0f ) {
					mGuiDLCheck.fillAmount = checkRate;
					mLblDLCheck.text = checkRate.ToString("0%");
					mDL = 2;
				}
				else if ( loadRate >= 0.0f ) {
					mGuiDLLoad.fillAmount = loadRate;
					mLblDLLoad.text = loadRate.ToString("0%");
					mDL = 3;
				}
			}
			else if ( mDL <= 0 && mLogin && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstDownload) && !isActiveWindow() ) {
				// The first-download offer is marked done before the check. The modal opens only
				// if AssetManager.PREFS_KEY is still 0.
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstDownload);
				if ( PlayerPrefs.GetInt(AssetManager.PREFS_KEY, 0) == 0 ) {
					mDL = 1;
					long size = AssetManager.GetInstance().GetLoadAllAssetSize();
					string sizeStr = SizeCalcManager.GetInstance().GetSizeStr(size, SizeCalcManager.DrawSize.DrawSize_Auto);
					UILabel lblSize = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL1.transform,"txt_info05");
					lblSize.text = "(最大約 " + sizeStr + ")";
				}
			}

			// 別アカウント経由通知
			if ( mHelper > 0 && !isActiveWindow() ) {
				string helperMsg = "あなたのリーダー英霊が\n他のプレイヤーの元で" + mHelper.ToString() + "回活躍しました！";
				mLblHelper.text = helperMsg;
				DataManager.GetLoginBonus().usedHelperNum = 0;
				mHelper = -1;
			}
			if ( mHelper < 0 ) {
				// Any view mode, drag, common window or web view clears the message at once.
				// Otherwise it lasts until the countdown passes -75, about 75 frames.
				if ( mView || mCharScr || CmnWindow.GetInstance().isActive() || mWebView ) {
					mHelper = 0;
				}
				else if ( --mHelper < -75 ) {
					mHelper = 0;
				}
			}

			// おはガチャ
			if ( mAnmOhaGacha.gameObject.activeSelf ) {
				if ( !mAnmOhaGacha.IsPlaying() ) {
					mAnmOhaGacha.playOutTime = mAnmOhaGacha.playInTime = mAnmOhaGacha.playTime = 0;
					mAnmOhaGacha.gameObject.SetActive(false);
				}
			}
			else if ( mOhaGacha > 0 && !isActiveWindow() && DataManager.GetHomeBadge() != null ) {
				// It is shown only when the home badge reports the discount gacha. mOhaGacha is
				// set to -1 whether or not it was shown.
				if ( CmnMenu.GetInstance().chkHomeBadge(HomeBadgeType.ENABLE_DISCOUNT_TOLL_GACHA) ) {
					mAnmOhaGacha.gameObject.SetActive(true);
					mAnmOhaGacha.playOutTime = mAnmOhaGacha.duration;
					mAnmOhaGacha.playTime = 0;
				}
				mOhaGacha = -1;
			}

			// A pending reward message is shown once and then cleared. It waits until no helper
			// message is on screen.
			if ( DataManager.GetLastAtomRewardRespons() != null && mHelper == 0 && !isActiveWindow() ) {
				CmnWindow.GetInstance().SetWindowContents(true,string.Empty,DataManager.GetLastAtomRewardRespons().message,CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,true);
				DataManager.ClearLastAtomRewardRespons();
			}

			// お知らせバナー表示
			if(mScrBannerL.transform.childCount <= 0 && DataManager.GetNewsInfoData() != null){
				List<NewsInfoData> listNews = null;
				if(!DataManager.GetNewsInfoData().TryGetValue(MstNewsInfo.Category.TOP,out listNews)){
					listNews = null;
				}

				// Each banner steps left by the long banner's collider width. For example, three
				// news banners with a width of 500 end at x -1500.
				Vector3 posDef = Vector3.zero;
				Vector3 all;
				all = mBarBannerL.GetComponent<BoxCollider>().size;
				float sizeDef = all.x;
				if(listNews != null){
					listNews.Sort(sortNews);
					for(int i=0; i < listNews.Count; i++ ){
						MstNewsInfo ni = listNews[i].GetMstData();
						if(chkNews(ni) == false){
							continue;
						}

						// The short and long clones are named with the news id, which ClickBanner
						// parses back with int.Parse.
						GameObject go = GameObject.Instantiate(mBarBannerS);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerS.transform, false);
						go.AddComponent<Banner>().banner=ni.banner;
						go.name = ni.newsId.ToString();
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickBanner );
						go.GetComponent<HsDragScroll>().setLoop(true);
						go = GameObject.Instantiate(mBarBannerL);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerL.transform, false);
						go.AddComponent<Banner>().banner=ni.banner;
						go.name = ni.newsId.ToString();
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickBanner );
						go.GetComponent<HsDragScroll>().setLoop(true);
						posDef.x -= sizeDef;
					}
				}

				// 連携時同意をしていない場合は、フェイスシナリオ開始まで表示
				bool nowTutorial = DataManager.IsNowTutorial();
				if(nowTutorial == false){
					// The DorbetorID banner's texture is assigned later, when its bundle finishes
					// loading.
					if(DataManager.IsRegistDorbetorId() == false){
						GameObject go = GameObject.Instantiate(mBarBannerS);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerS.transform, false);
						mTexBannerDorbetorID = go.GetComponent<UITexture>();
						mTexBannerDorbetorID.mainTexture = null;
						go.name = "DorbetorID";
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickDorbetorID );
						go.GetComponent<HsDragScroll>().setLoop(true);
						go = GameObject.Instantiate(mBarBannerL);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerL.transform, false);
						go.GetComponent<UITexture>().mainTexture = null;
						go.name = "DorbetorID";
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickDorbetorID );
						go.GetComponent<HsDragScroll>().setLoop(true);
						AssetUtil.LoadAssetBundle("Textures/Bunner/Home/"+BannerDorbetorID,this.GetType(),1);
						posDef.x -= sizeDef;
					}

					// Noah広告チェック処理
					if(NoahManager.GetOfferFlag()){
						GameObject go = GameObject.Instantiate(mBarBannerS);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerS.transform, false);
						mTexBannerNoah = go.GetComponent<UITexture>();
						mTexBannerNoah.mainTexture = null;
						go.name = "Noah";
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickNoah );
						go.GetComponent<HsDragScroll>().setLoop(true);
						go = GameObject.Instantiate(mBarBannerL);
						go.transform.localPosition = posDef;
						go.transform.SetParent(mScrBannerL.transform, false);
						go.GetComponent<UITexture>().mainTexture = null;
						go.name = "Noah";
						EventDelegate.Add ( go.GetComponent<UIButton>().onClick, ClickNoah );
						go.GetComponent<HsDragScroll>().setLoop(true);
						AssetUtil.LoadAssetBundle("Textures/Bunner/Home/"+BannerNoah,this.GetType(),1);
						posDef.x -= sizeDef;
					}
				}

				// Both rows get the total length built above, start at position 0 and start
				// disabled. The next block enables the short row.
				mScrBannerS.setSize(-posDef.x);
				mScrBannerS.resetScroll(0.0f);
				mScrBannerS.setLoop(sizeDef);
				mScrBannerS.setEnable(false);
				mScrBannerL.setSize(-posDef.x);
				mScrBannerL.resetScroll(0.0f);
				mScrBannerL.setLoop(sizeDef);
				mScrBannerL.setEnable(false);

				//  バナー表示の初期化
				mSprBannarS.alpha = mSprBannarL.alpha = 0.0f;

				// イベントバナー表示
				mEvent = 0;
				// The event banner uses the first PICKUP entry in priority order that passes
				// chkNews. mEvent 0 hides it.
				if(!DataManager.GetNewsInfoData().TryGetValue(MstNewsInfo.Category.PICKUP,out listNews)){
					listNews = null;
				}
				if(listNews != null){
					listNews.Sort ( sortNews );
					for ( int i = 0; i < listNews.Count; i++ ) {
						MstNewsInfo ni = listNews[i].GetMstData();
						if(chkNews(ni)){
							mEvent = ni.newsId;
							mBnrEvent.GetComponent<Banner>().banner = ni.banner;
							// A "Latest_quest" link hides the open and effect marks on the event
							// banner.
							bool isQuickMoveText = ni.linkUrl == "Latest_quest";
							ProjectUtil.findObj( mBnrEvent.transform , "fnt_open" ).gameObject.SetActive( !isQuickMoveText );
							ProjectUtil.findObj( mBnrEvent.transform , "eff_active" ).gameObject.SetActive( !isQuickMoveText );
							break;
						}
					}
				}
			}
			// While the challenge button shows or the challenges are used up, the long row fades
			// out by 0.2 per frame and the short row fades in by 0.1 per frame.
			if(mScrBannerL.transform.childCount > 0){
				if(mBtnChallange.gameObject.activeSelf || mChallangeIdx < 0){
					mScrBannerL.setEnable(false);
					mSprBannarL.alpha -= 0.2f;
					if(mSprBannarL.alpha < 0.0f){
						mSprBannarL.alpha = 0.0f;
						mSprBannarS.alpha += 0.1f;
						if(mSprBannarS.alpha > 1.0f){
							mSprBannarS.alpha = 1.0f;
						}
						// The short row starts from the long row's scroll position before it is
						// enabled.
						if(!mScrBannerS.isEnable()){	// 一度スクロールさせて透明化のバグ修正
							mScrBannerS.resetScroll(mScrBannerL.getPos());
							mScrBannerS.setEnable(true);
						}
					}
				}
			}

			// SEGAIDバナーテクスチャ表示
			if(mTexBannerDorbetorID != null && mTexBannerDorbetorID.mainTexture == null && AssetUtil.CheckAssetBundleLoaded( BannerDorbetorID )){
				// The texture is assigned once loaded, then copied to the long-row clone, which is
				// found by its name.
				mTexBannerDorbetorID.mainTexture = AssetUtil.GetAssetBundle(BannerDorbetorID) as Texture2D;
				UITexture tex = ProjectUtil.GetComponentFromObj<UITexture>(mScrBannerL.transform,"DorbetorID");
				if ( tex != null ) {
					tex.mainTexture = mTexBannerDorbetorID.mainTexture;
				}
			}
			// noahバナーテクスチャ表示
			if(mTexBannerNoah != null && mTexBannerNoah.mainTexture == null && AssetUtil.CheckAssetBundleLoaded( BannerNoah )){
				mTexBannerNoah.mainTexture = AssetUtil.GetAssetBundle(BannerNoah) as Texture2D;
				UITexture tex = ProjectUtil.GetComponentFromObj<UITexture>(mScrBannerL.transform,"Noah");
				if ( tex != null ) {
					tex.mainTexture = mTexBannerNoah.mainTexture;
				}
			}

			// dorbetor id info.
			if ( mDorbetorID && !isActiveWindow() ) {
				// mDorbetorID is a one-frame request. It is cleared right after, so a click made
				// while a window is active is dropped.
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.DORBETOR_ID2);
			}
			mDorbetorID = false;

			// ガチャ上位レアレビュー
			if ( ( mReview & ( 0x01 << (int)REVIEW.GACHA_SSR ) ) != 0 && !isActiveWindow() ) {
				// Review flags are bits in the static mReview. Each is consumed once, and the
				// popup appears only if the review campaign is enabled.
				if ( DataManager.GetUserData().isEnableByReviewCampaign() ) {
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.REVIEW_SSR);
				}
				// The flag bit is cleared whether or not the review popup was shown.
				mReview &= ~( 0x01 << (int)REVIEW.GACHA_SSR );
			}

			// 四章開始レビュー
			if ( ( mReview & ( 0x01 << (int)REVIEW.CHAPTER_4TH ) ) != 0 && !isActiveWindow() ) {
				if ( DataManager.GetUserData().isEnableByReviewCampaign() ) {
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.REVIEW_4thSTORY);
				}
				mReview &= ~( 0x01 << (int)REVIEW.CHAPTER_4TH );
			}

			// Noahウォール表示要求があれば表示
			if (mNoah) {
				// The NoahManager offer is shown once per click.
				NoahManager.Offer();
				mNoah = false;
			}

			// Dialog answers and the back button are handled only when no tutorial is active.
			if (mTutorial == TUTORIAL.NONE) {

				// Quit dialog: YES exits the app, NO closes the dialog, and a window closed any
				// other way just drops the flag.
				if ( mQuit ) {
					if ( CmnWindow.GetInstance().BtnYES ) {
						Application.Quit();
					}
					else if ( CmnWindow.GetInstance().BtnNO ) {
						mQuit = false;
						CmnWindow.GetInstance().SetWindowContents(false);
					}
					else if ( !CmnWindow.GetInstance().isActive() ) {
						mQuit = false;
					}
				}
				else if(mRaidBoss)
				{
					if(CmnWindow.GetInstance().BtnYES){
						if(mNext == CmnMenu.MENU.NONE){
							SceneBattleSelectorParam param = new SceneBattleSelectorParam();
							param.state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
							mNextSceneParam = param;
							mNext = CmnMenu.MENU.QUEST;
						}
						CmnWindow.GetInstance().SetWindowContents(false);
					}
					else if(CmnWindow.GetInstance().BtnNO){
						mRaidBoss = false;
						CmnWindow.GetInstance().SetWindowContents(false);
					}
					else if(!CmnWindow.GetInstance().isActive()){
						mRaidBoss = false;
					}
				}
				else if(mChallangeComplete == 2){
					// Dismissing the reward dialog moves the flow to state 3, which the challenge
					// block resolves on a later frame.
					if(!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnOK){
						mChallangeComplete = 3;
						CmnWindow.GetInstance().SetWindowContents(false);
					}
				}
				else if(CmnWindow.GetInstance().isActive()){
					if(CmnWindow.GetInstance().BtnOK){
						CmnWindow.GetInstance().SetWindowContents(false);
					}
				}
				else if ( CmnMenu.GetInstance().getReturn() ) {
					// The back button acts only when no higher-priority dialog branch above
					// applies.
					ClickReturn();
				}
			}

			CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.OFF);	// 戻るスキップ

			// Scene jumps are taken only when no quit dialog, campaign window, common window,
			// reward flow or rank-up window is open.
			if ( !mQuit && !mWinCampaign.gameObject.activeSelf && !CmnWindow.GetInstance().isActive() && mChallangeComplete <= 0 && mWinCanipodRankup.activeSelf == false) {
				// A closed web view may have asked for a jump. The state is read once and reset to
				// NONE.
				if ( mWebView ) {
					if(mNext == CmnMenu.MENU.NONE){
						// The jump state is read from CmnWindow and mapped to a menu and scene
						// parameter.
						BsWebView.STATE state = CmnWindow.GetInstance().mWebJumpState;
						if( state == BsWebView.STATE.REQUEST_JUMP_GACHA)
						{
							mNext = CmnMenu.MENU.GACHA;
							CmnWindow.GetInstance().mJumpGachaId = 0;
						}
						else if(state == BsWebView.STATE.REQUEST_EVENT_QUEST)
						{
							SceneBattleSelectorParam param = new SceneBattleSelectorParam();
							param.state = BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB;
							mNextSceneParam = param;
							mNext = CmnMenu.MENU.QUEST;
						}
						else if(state == BsWebView.STATE.REQUEST_GUILD_RANKING)
						{
							SceneGuildParam param = new SceneGuildParam();
							param.isEventRanking = true;
							mNextSceneParam = param;
							mNext = CmnMenu.MENU.GUILD;
						}
						else if(state == BsWebView.STATE.REQUEST_JUMP_PVP)
						{
							// A PvP jump that is not yet open shows an error and stays on the home
							// screen.
							if( CmnMenu.GetInstance().IsOpenPvp() ){
								SceneBattleSelectorParam param = new SceneBattleSelectorParam();
								param.state = BsConstans.JUMP_STATE.FOR_PVP;
								mNextSceneParam = param;
								mNext = CmnMenu.MENU.PVP;
							}
							else{
								CmnWindow.GetInstance().SetWindowContents(true,"エラー","魂の闘宴が未開放です",CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,true);
							}
						}
						CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;
					}
					mWebView = false;
				}
				else if ( mRookie > 1 ) {
					// mRookie 2 jumps to quest and 3 jumps to gacha with the campaign gacha id. It
					// then becomes -1.
					if(mNext == CmnMenu.MENU.NONE){
						if ( mRookie == 2 ) {
							mNextSceneParam = null;
							mNext = CmnMenu.MENU.QUEST;
						}
						else {
							mNext = CmnMenu.MENU.GACHA;
							CmnWindow.GetInstance().mJumpGachaId = DataManager.GetLoginBonus().rookieCampGachaId;
						}
					}
					mRookie = -1;
				}
				else if(CmnWindow.GetInstance().mModeJump)
				{
					// Jumps requested from mode windows. Each one clears mModeJump so it fires
					// once.
					if(CmnWindow.GetInstance().ModeOpenType == CmnWindowModeOpen.TYPE.PROVE_GUIDE)
					{
						SceneBattleSelectorParam param = new SceneBattleSelectorParam();
						param.state = BsConstans.JUMP_STATE.FOR_PROVE;
						mNextSceneParam = param;
						mNext = CmnMenu.MENU.QUEST;
						CmnWindow.GetInstance().mModeJump = false;
					}
					else if(CmnWindow.GetInstance().ModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_START
						||  CmnWindow.GetInstance().ModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_END)
					{
						SceneBattleSelectorParam param = new SceneBattleSelectorParam();
						param.state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
						mNextSceneParam = param;
						mNext = CmnMenu.MENU.QUEST;
						CmnWindow.GetInstance().mModeJump = false;
					}
					else if(CmnWindow.GetInstance().ModeOpenType == CmnWindowModeOpen.TYPE.VOLUME2_START_TOP)
						{
						SceneBattleSelectorParam param = new SceneBattleSelectorParam();
						param.state = BsConstans.JUMP_STATE.NORMAL;
						mNextSceneParam = param;
						mNext = CmnMenu.MENU.QUEST;
						CmnWindow.GetInstance().mModeJump = false;
					}

				}
				//キャニポッドウォンダーガシャ関連
				else if(CmnWindow.GetInstance().mCanipodJumpQuest) 
				{
					// Takes the destination that the Canipod window left in CmnWindow and clears
					// it there.
					mNext = CmnWindow.GetInstance().mNext;
					mNextSceneParam = CmnWindow.GetInstance().mNextSceneParam;
					CmnWindow.GetInstance().mCanipodJumpQuest = false;
					CmnWindow.GetInstance().mNext = CmnMenu.MENU.NONE;
					CmnWindow.GetInstance().mNextSceneParam = null;
				}

				// If nothing above chose a destination, the common menu's selection is used.
				if ( mNext == CmnMenu.MENU.NONE ) {
			    mNext = CmnMenu.GetInstance().getMenu();
				}
				// Choosing HOME while already home is treated as no choice.
				if ( mNext == CmnMenu.MENU.HOME ) {
					mNext = CmnMenu.MENU.NONE;
				}

				// A deactivated scene object, a chosen menu or a chosen type ends the scene. The
				// camera is turned off and any running download is cancelled.
				if ( !mScene.activeSelf || mNext != CmnMenu.MENU.NONE || mNextType != null ) {
					IsEnd ( true );
					mGuiCamera.enabled = false;
					mStep = STEP.NEXT;
					if ( mDL > 0 ) {
						AssetManager.GetInstance().CancelAllAssetBundle();
					}
					break;
				}

				// The day-change check runs once per visit, after the mission button, challenge
				// data and banners are ready and no card drag is running.
				if ( !mCheckChangeDay && !isActiveWindow() && mBtnMission.activeSelf && (mBtnChallange.gameObject.activeSelf || (challengeData != null)) && (mScrBannerL.transform.childCount > 0 && !mCharScr)  ) {
					NetworkManager.GetInstance().CheckChangeDay();
					mCheckChangeDay = true;
				}

			}

			// These run every LIVE frame unless an earlier return or break has ended the frame.
			updateTutorial();
			updateHero();
			updateDisp();

			// The present count is set once per visit. The badge appears only when the count is
			// above 0.
			if ( string.IsNullOrEmpty ( mLblPresent.text ) && DataManager.GetUserPresentData () != null ) {
				int cnt = ( DataManager.GetUserPresentData().getUserPresentList() == null ) ? 0 : DataManager.GetUserPresentData().getUserPresentList().Count;
				mLblPresent.text = cnt.ToString();
				if ( cnt > 0 ) {
					mBadgePresent.SetActive ( true );
				}
			}

			// The title badge is recomputed every frame from the nickname data.
			mBadgeTitle.SetActive(DataManager.GetNicknameAllData() != null && DataManager.GetNicknameAllData().isDispNewBadge());
			break;
		// NEXT waits until the scene object is deactivated before releasing per-visit resources.
		case STEP.NEXT:
			if ( !mScene.activeSelf ) {
				initDisp();
				// Clearing the texture references lets the next visit's LIVE request the banner
				// bundles again.
				if(mTexBannerDorbetorID != null){
					mTexBannerDorbetorID.mainTexture = null;
					mTexBannerDorbetorID = null;
					AssetUtil.UnloadAssetBundle("Textures/Bunner/Home/"+BannerDorbetorID,this.GetType(),true);
				}
				if(mTexBannerNoah != null){
					mTexBannerNoah.mainTexture = null;
					mTexBannerNoah = null;
					AssetUtil.UnloadAssetBundle("Textures/Bunner/Home/"+BannerNoah,this.GetType(),true);
				}
				// Children are collected before destroying so the transform enumeration is not
				// changed while it runs.
				List<Transform> destroyList = new List<Transform>();
				foreach ( Transform child in mScrBannerS.transform ){
					destroyList.Add(child);
				}
				foreach ( Transform child in mScrBannerL.transform ){
					destroyList.Add(child);
				}
				foreach (Transform child in destroyList) {
					ProjectUtil.destroyObj(child.gameObject);
				}
				// Zero sizes and positions leave the scroll rows empty for the rebuild in LIVE.
				mScrBannerS.setSize(0.0f);
				mScrBannerS.resetScroll(0.0f);
				mScrBannerS.setLoop(0.0f);
				mScrBannerL.setSize(0.0f);
				mScrBannerL.resetScroll(0.0f);
				mScrBannerL.setLoop(0.0f);
				mEvent = 0;
				mBnrEvent.GetComponent<Banner>().banner = null;
				if(mTexBannerCampaign != null){
					mTexBannerCampaign.mainTexture = null;
					mTexBannerCampaign = null;
					AssetUtil.UnloadAssetBundle("Textures/Bunner/Home/"+BannerCampaign,this.GetType(),true);
				}

				// The voice sheet is unloaded and the speech state cleared, so ClickVoice reloads
				// on the next visit.
				if ( !string.IsNullOrEmpty ( mVoice ) ) {
					SoundManager.UnloadCueSheet(mVoice);
				}
				mVoice = null;
				mVoiceTime = 0;

				SoundManager.UnloadCueSheet("se_home");
				mStep = STEP.SLEEP;
			}
			break;
		// SLEEP waits for reactivation, then resets state and reruns the data setup of WAIT
		// without rebuilding the GUI.
		case STEP.SLEEP:
			if ( mScene.activeSelf ) {
				mNext = CmnMenu.MENU.NONE;
				mNextSceneParam = null;
				mNextType = null;
				IsEnd ( false );
				mGuiCamera.enabled = true;
				mQuit = false;
				initDisp();
				SoundManager.LoadCueSheet("se_home");
				if(DataManager.isEnableCollabByTime(TimeManager.Now)){
					SoundManager.PlayBGM("srb_bgm067");
				}else{
					SoundManager.PlayBGM("srb_bgm023");
				}
				DataManager.ClearNicknameAllData();
				DataManager.InitFriendAllData();
				DataManager.InitMissionAllData();
				DataManager.UpdateChallengeData();
				DataManager.InitPresentData();
				DataManager.UpdateNewsInfoData();
				DataManager.RequestUpdateHomeBadge(false);
				setTutorial();
				calcCityParam();
				// Going back to LOGIN repeats the data and restart checks for this visit.
				mStep = STEP.LOGIN;
				string bgname = getBgName();
				// The background is reloaded behind the black cover only if the time-based name
				// has changed.
				if ( mBgName != bgname )
				{
					AssetUtil.DestroyAssetBundle(mBg);
					mBgBlack.SetActive(true);
					mBg = null;
					mBgName = bgname;
					AssetUtil.LoadAssetBundle("Home/Bg/"+mBgName,this.GetType(),0);
				}
			}
			break;
		}
	}

	/// <summary>
	/// True while any modal, pending jump, tutorial or reward flow is active. Popups in LIVE check
	/// it so they do not stack.
	/// </summary>
	private bool isActiveWindow() {
		return
				mTutorial != 0								||	// チュートリアル
				mQuit										||	// ゲーム終了ボタンウィンドウ表示
				mDL > 0										||	// ダウンロード
				mRookie > 0									||	// 初心者キャンペーン
				mWebView									||	// WEB画面起動
				mChallangeComplete > 0						||	// チャレンジクリア報酬
				mWinCampaign.gameObject.activeSelf			||	// 初心者キャンペーン
				CmnWindow.GetInstance().isActive()			||	// ウィンドウ
				mWebView									||	// WEB画面起動
				CmnWindow.GetInstance().mModeJump ||				// ウィンドウ経由遷移
				mWinCanipodRankup.activeSelf ||						//キャニポッドウォンダーガシャ関連
				mRaidBoss;
	}

	/// <summary>
	/// Orders news by ascending priority value, so lower values come first.
	/// </summary>
	private int sortNews ( NewsInfoData a , NewsInfoData b ) {
		return a.GetMstData().priority.CompareTo ( b.GetMstData().priority );
	}
	/// <summary>
	/// Decides whether a news banner may show. A null entry is rejected. For SCENE_MOVE links,
	/// "Multiselector" needs TD_CityGold and "DungeonselectorByHard" needs at least one open hard
	/// dungeon in allQuestList[5]. Everything else is accepted.
	/// </summary>
	private bool chkNews ( MstNewsInfo ni ) {
		bool ret = true;
		if ( ni == null ) {
			ret = false;
		}
		// 行先のシナリオが開放されていなければバナーは出さない
		else if ( ni.clickActionType == MstNewsInfo.ClickActionType.SCENE_MOVE ) {
			if ( ni.linkUrl == "Multiselector" ) {
				if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_CityGold ) {
					ret = false;
				}
			}
			else if ( ni.linkUrl == "DungeonselectorByHard" ) {
				List<ChapterData> list = DataManager.GetAllQuestData().allQuestList[ 5 ];
				foreach ( ChapterData dat in list ) {
					if ( dat.hardDungeon == true && dat.IsOpen() ) {
						// Setting the list to null marks that an open hard dungeon was found.
						list = null; // 一つでも解放されているならバナーを出す
						break;
					}
				}
				if(list != null){
					ret = false;
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Uses the master's background for the current time. Without one, it picks a scenario image by
	/// tutorial progress and adds the "homebg_" prefix. For example, progress before TD_2ndBattle
	/// but at or past TD_3rdScenario gives "homebg_scenario_002".
	/// </summary>
	private string getBgName() {
		string ret = CloneMstManager.GetInstance().GetTopBackGroundTexturePath( TimeManager.Now );
		if(string.IsNullOrEmpty(ret)){
			ret = "scenario_000";
			if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_3rdScenario ) {
				ret = "scenario_001";
			}
			else if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_2ndBattle ) {
				ret = "scenario_002";
			}
			else if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_HeroEquip ) {
				ret = "scenario_003";
			}
			else if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_ScenarioEnd ) {
				ret = "scenario_004";
			}
		}
		return "homebg_"+ret;
	}

	/// <summary>
	/// Bit mask of pending review popups, one bit per REVIEW value. getGachaSSR and clear4thChapter
	/// set the bits and LIVE consumes them.
	/// </summary>
	private static int mReview = 0;
	private enum REVIEW : int {
		GACHA_SSR,
		CHAPTER_4TH,
	}


	/// <summary>
	/// Each frame this rebuilds the deck data if needed, applies drag input, blends the five cards
	/// between the two layouts and rotation slots, and refreshes the front card's status panel when
	/// the front card changes.
	/// </summary>
	private void updateHero() {
		bool update = false;
		// The deck's charaId array must have at least mChara.Count entries, because it is indexed
		// by card.
		UserDeck deck = DataManager.GetUserDeck()[ DataManager.CurrentDeck ];

		if ( mHeroInfo == null ) {
			IList<UserCharaData> list = DataManager.GetUserCharadata();
			mHeroInfo = new List<CharData>() { };
			// Matches each deck slot to the user's character data. Empty or non-character slots
			// stay null, and each found hero's voice sheet is queued.
			for ( int i = 0; i < deck.charaId.Length; i++ ) {
				CharData dat = null;
				foreach ( UserCharaData baseData in list ) {
					if ( baseData.charaId == deck.charaId[i] ) {
						CharBaseData cbase = ItemUtil.GetItemModel( baseData.charaId ) as CharBaseData;
						if(cbase != null){
							dat = new CharData(cbase, baseData, DataManager.mCityParam, null);
							AssetUtil.LoadSound(SoundManager.CharaIdToSheet(dat.id, CharController.CHAR_TYPE.HERO),this.GetType(),0);
						}
						break;
					}
				}
				mHeroInfo.Add ( dat );
			}
			for ( int i = 0; i < mChara.Count; i++ ) {
				// Rank of card i from the front. For example, with CurrentIdx 1 and leaderIndex 2,
				// card 0 gets -3, which wraps to 2.
				int p = i - ( DataManager.CurrentIdx + deck.leaderIndex );
				while ( p < 0 ) p += mChara.Count;
				mChara[i].pri = p;
				mChara[i].id = deck.charaId[i];
			}
			mViewRate = 0.0f; mViewScr = 0.0f; mViewAlpha = 0.0f;
			mCharScr = false;
			update = true;
		}

		// Scroll, fade and view blends all move at twice the frame time, which takes half a second
		// from 0 to 1.
		float delta = TimeManager.DeltaTime * 2.0f;

		TouchData touch = InputManager.GetTouchData();
		if ( mCharScr && touch != null && touch.isTouch() ) {
			// Converts the pixel drag to card widths on a 1280-wide reference with 290 units per
			// card. On a 640-pixel screen, a 145-pixel drag gives one card.
			mViewScr += touch.deltaPosition.x * 1280.0f / ( 290.0f * Screen.width );
			// Each half card dragged shifts CurrentIdx by one with wraparound, keeping mViewScr
			// within -0.5..0.5.
			while ( mViewScr > 0.5f ) {
				mViewScr--;
				if ( --DataManager.CurrentIdx < 0 ) DataManager.CurrentIdx += mChara.Count;
				update = true;
			}
			while ( mViewScr < -0.5f ) {
				mViewScr++;
				if ( ++DataManager.CurrentIdx >= mChara.Count ) DataManager.CurrentIdx -= mChara.Count;
				update = true;
			}
			// Vertical drag uses a 720-high reference and feeds the fade applied below.
			mViewAlpha += touch.deltaPosition.y * 720.0f / ( 290.0f * Screen.height );
		}
		else {
			// When the touch ends, both offsets ease back to 0 and dragging stops.
			if ( mViewScr < 0.0f ) {
				mViewScr += delta;
				if ( mViewScr > 0.0f ) mViewScr = 0.0f;
			}
			else {
				mViewScr -= delta;
				if ( mViewScr < 0.0f ) mViewScr = 0.0f;
			}
			if ( mViewAlpha < 0.0f ) {
				mViewAlpha += delta;
				if ( mViewAlpha > 0.0f ) mViewAlpha = 0.0f;
			}
			else {
				mViewAlpha -= delta;
				if ( mViewAlpha < 0.0f ) mViewAlpha = 0.0f;
			}
			mCharScr = false;
		}

		if ( mView ) {
			mViewRate += delta;
			if ( mViewRate > 1.0f ) mViewRate = 1.0f;
		}
		else {
			mViewRate -= delta;
			if ( mViewRate < 0.0f ) mViewRate = 0.0f;
		}

		// Places each card between two neighbouring slots according to the drag offset.
		for ( int i = 0; i < mChara.Count; i++ ) {
			int p = i - ( DataManager.CurrentIdx + deck.leaderIndex );
			while ( p < 0 ) p += mChara.Count;
			int p1 = HeroSort[p];
			int n1;
			int n2;
			float t1;
			// A negative offset blends from the previous rank's slot with t = offset + 1. For
			// example, -0.25 at rank 2 goes from slot 2 to slot 4 at t 0.75.
			if ( mViewScr < 0.0f ) {
				int n = p - 1;
				if ( n < 0 ) n += mChara.Count;
				n1 = HeroSort[n];
				n2 = p1;
				t1 = mViewScr + 1.0f;
			}
			else {
				n1 = p1;
				int n = p + 1;
				if ( n >= mChara.Count ) n -= mChara.Count;
				n2 = HeroSort[n];
				t1 = mViewScr;
			}

			// Interpolates position, scale and tint in both layouts, then blends the two by
			// mViewRate.
			Vector3 pos1 = Vector3.Lerp ( mPos[n1] , mPos[n2] , t1 );
			Vector3 scl1 = Vector3.Lerp ( mScl[n1] , mScl[n2] , t1 );
			Color col1 = Color.Lerp ( mColor[n1] , mColor[n2] , t1 );
			Vector3 pos2 = Vector3.Lerp ( mPosView[n1] , mPosView[n2] , t1 );
			Vector3 scl2 = Vector3.Lerp ( mSclView[n1] , mSclView[n2] , t1 );
		
			Vector3 pos = Vector3.zero;
			Vector3 scl = Vector3.zero;
			Color col = Color.clear;
			// Normal slots blend straight across and tint toward white in view mode.
			if ( p1 < mChara.Count - 1 ) {
				pos = Vector3.Lerp ( pos1 , pos2 , mViewRate );
				scl = Vector3.Lerp ( scl1 , scl2 , mViewRate );
				col = Color.Lerp ( col1 , Color.white , mViewRate );
			}
			else {

				// The back slot shrinks to 0.6 and fades out toward mPos5 in the first half of the
				// blend, then grows back in from mPosView5.
				Color out_clear = new Color ( 0.0f , 0.0f , 0.0f , 0.0f );
				Vector3 out_scl = new Vector3 ( 0.6f , 0.6f , 1.0f );

				if ( mViewRate < 0.5f ) {
					float t2 = mViewRate * 2.0f;
					pos = Vector3.Lerp ( pos1 , mPos5 , t2 );
					scl = Vector3.Lerp ( scl1 , out_scl , t2 );
					col = Color.Lerp ( col1 , out_clear , t2 );
				}
				else {
					float t2 = ( mViewRate - 0.5f ) * 2.0f;
					pos = Vector3.Lerp ( mPosView5 , pos2 , t2 );
					scl = Vector3.Lerp ( out_scl , scl2 , t2 );
					col = Color.Lerp ( out_clear , Color.white , t2 );
				}
			}

			// Each card fades in by 0.1 per frame once its texture is present, and it stays
			// transparent without one.
			if ( mImage[i].mainTexture == null ) {
				mAlpha[i] = 0.0f;
			}
			else {
				mAlpha[i] += 0.1f;
				if ( mAlpha[i] > 1.0f ) mAlpha[i] = 1.0f;
			}
			col.a *= mAlpha[i];

			mHero[i].localPosition = pos;
			mHero[i].localScale = scl;
			mImage[i].color = col;
			// Depth follows the slot, so the front card draws over the others.
			mImage[i].depth = mDepth[p1];
			// The status panel is refreshed only on a rebuild or a rank change, using the card now
			// in slot 0.
			if ( update && p1 == 0 ) {
				CharData dat = mHeroInfo[i];
				if ( dat == null ) {
					mHeroStatus.gameObject.SetActive ( false );
					mViewId = 0;
				}
				else {
					mViewId = dat.id;
					mHeroStatus.gameObject.SetActive ( true );
					ProjectUtil.GetComponentFromObj<UILabel>(mHeroStatus, "txt_name").text = dat.charName;
					UISprite rare = ProjectUtil.GetComponentFromObj<UISprite>(mHeroStatus, "img_rarity");
					string rareStr = "c";
					if(dat.rarelity == CharController.RARELITY.SSR){
						rareStr = "ssr";
					}
					else if(dat.rarelity == CharController.RARELITY.SR){
						rareStr = "sr";
					}
					else if(dat.rarelity == CharController.RARELITY.R){
						rareStr = "r";
					}
					else if(dat.rarelity == CharController.RARELITY.UC){
						rareStr = "uc";
					}
					rare.spriteName = "fnt_heroname_" + rareStr;
					// The plus mark is blank unless isAllExtra is set, and its sprite follows the
					// rarity suffix.
					ProjectUtil.GetComponentFromObj<UISprite>(rare.transform, "mark_plus").spriteName = (dat.userData.isAllExtra == 0 ) ? "" : "mark_explus_" + rareStr;
					ProjectUtil.GetComponentFromObj<UILabel>(mHeroStatus, "num_lv").text = dat.userData.level.ToString().PadLeft(2);
					Transform ss = ProjectUtil.findObj(mHeroStatus,"Limitover");
					// Fills four pips. A limitOverNum of 2 lights pips 1 and 2 and leaves 3 and 4
					// off. The rebirth pips below work the same with promoteNum.
					for ( int j = 1; j <= 4; j++ ) {
						UISprite spr = ProjectUtil.GetComponentFromObj<UISprite>(ss, "memori0" + j.ToString());
						spr.spriteName = ( dat.userData.limitOverNum < j ) ? "hero_limit_memori_nor" : "hero_limit_memori_act" ;
					}
					ss = ProjectUtil.findObj(mHeroStatus,"Rebirth");
					for ( int j = 1; j <= 4; j++ ) {
						UISprite spr = ProjectUtil.GetComponentFromObj<UISprite>(ss, "memori0" + j.ToString());
						spr.spriteName = ( dat.userData.promoteNum < j ) ? "hero_rebirth_memori_nor" : "hero_rebirth_memori_act";
					}
					UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(mHeroStatus, "txt_version");
					lbl.text = dat.variationName;
					lbl.gameObject.SetActive ( !string.IsNullOrEmpty ( lbl.text ) );
				}
			}
		}

		// The status panel slides between the front slot's x in each layout, and the speech window
		// keeps its captured offset from it.
		Vector3 vec = mHeroStatus.localPosition;
		vec.x = Mathf.Lerp ( mPos[0].x , mPosView[0].x , mViewRate );
		mHeroStatus.localPosition = vec;

		float posSerif = vec.x + mPosSerif;
		vec = mWinSerif.transform.localPosition;
		vec.x = posSerif;
		mWinSerif.transform.localPosition = vec;

		// The speech window stays up while this countdown, set by ClickVoice, is above 0.
		mVoiceTime -= TimeManager.DeltaTime;

		Color color = Color.white;
		// Alpha is full until |mViewAlpha| reaches 0.75 and is zero at 1.25. For example, 1.0
		// gives 0.5.
		color.a = 1.0f - Mathf.Clamp01 ( ( Mathf.Abs(mViewAlpha) - 0.75f ) * 2.0f );

		ProjectUtil.GetComponentFromObj<UISprite>(mGuiRoot, "CharaAll").color = color;
		mHeroStatus.GetComponent<UISprite>().color = color;

		// Buttons hide only in view mode and only after the cards have faded below 0.05.
		bool btn = !mView || color.a > 0.05f;

		mUserInfo.gameObject.SetActive ( btn );
		mAnmMenu.gameObject.SetActive ( btn );
		CmnMenu.GetInstance().hideInfo ( !btn );
	}

	/// <summary>
	/// Syncs the menu, the challenge window, the completion animation, the download modals and the
	/// Canipod button with the state fields each frame.
	/// </summary>
	private void updateDisp() {
		// 表示ボタン
		if ( mView ) {
			// The menu animation plays only when the common menu's open state disagrees with
			// mView, so it triggers once per change.
			if ( CmnMenu.GetInstance().isMenu() ) {
				mAnmMenu.Play ( "Home_btn_out" );
				CmnMenu.GetInstance().cancelMenu();
			}
		}
		else {
			if ( !CmnMenu.GetInstance().isMenu() ) {
				mAnmMenu.Play ( "Home_btn_in" );
				CmnMenu.GetInstance().openMenu();
			}
		}
		// The view button label switches between show and hide text.
		mLblView.text = ( mView ) ? "ボタン\n表示" : "ボタン\n非表示";

		// 英霊セリフ
		mWinSerif.SetActive ( mVoiceTime > 0.0f );

		// チャレンジ追加
		if ( mChallange == CHALLANGE.NONE ) {
			// Two-step close. The first frame plays the close animation and clears the open flag,
			// and a later frame hides the window when the animation stops.
			if ( mWinChallange.gameObject.activeSelf ) {
				if ( mWinChallange.playAutomatically ) {
					mWinChallange.Play ( "Home_challange_close" );
					mWinChallange.playAutomatically = false;
				}
				else if ( !mWinChallange.isPlaying ) {
					mWinChallange.gameObject.SetActive ( false );
				}
			}
		}
		else {
			// Opens once, then switches the visible page to match mChallange.
			if ( !mWinChallange.gameObject.activeSelf || !mWinChallange.playAutomatically ) {
				mWinChallange.gameObject.SetActive ( true );
				mWinChallange.Play ( "Home_challange_open" );
				mWinChallange.playAutomatically = true;
			}
			mWinChallangeChallange.SetActive ( mChallange == CHALLANGE.CHALLANGE );
			mWinChallangeChallangeFirst.SetActive ( mChallange == CHALLANGE.FIRST );
			mWinChallangeItem.SetActive ( mChallange == CHALLANGE.ITEM );
		}

		// チャレンジ報酬表示
		if ( mChallangeComplete > 10 ) {
			// Completion animation phases. 11 activates it with looping. It moves to 12 after 2
			// seconds and loops from there. A click changes 12 to 13, which sets the out point and
			// stops looping (14). 14 hides it when it ends.
			AEAuth3.NGUIAEImage front = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mWinChallangeComplete, "Auth_Front");
			AEAuth3.NGUIAEImage back = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mWinChallangeComplete, "Auth_Back");
			// The 11 phase keeps the window up until front.playTime passes 2 seconds.
			if ( mWinChallangeComplete.activeSelf ) {
				if ( mChallangeComplete > 13 ) {
					if ( !front.IsPlaying() ) {
						mChallangeComplete = 0;
						mWinChallangeComplete.SetActive( false );
					}
				}
				else if ( mChallangeComplete > 12 ) {
					// Runs once: moves to 14 and lets both layers play through to the end.
					mChallangeComplete++;
					front.playOutTime = front.duration;
					front.playLoop = back.playLoop = false;
					back.playOutTime = front.playOutTime;
				}
				else if ( front.playTime > 2.0f ) {
					// Holds at 12, looping from 2 seconds, until a click.
					mChallangeComplete = 12;
					front.playInTime = back.playInTime = 2.0f;
				}
			}
			else {
				// First frame: starts both layers from 0 with a 3-second out point and looping,
				// and plays the jingle.
				front.playInTime = back.playInTime =
				front.playTime = back.playTime = 0.0f;
				front.playOutTime = back.playOutTime = 3.0f;
				front.playLoop = back.playLoop =
				front.autoPlay = back.autoPlay = true;

				mWinChallangeComplete.SetActive ( true );
				SoundManager.Play( "srb_se_configuration_jingle" );
			}
		}

		// ダウンロードモーダル・ブラック表示
		bool o = mGuiDL1.gameObject.activeSelf || mGuiDL2.gameObject.activeSelf || mGuiDL3.gameObject.activeSelf || mGuiDL4.gameObject.activeSelf;
		// Whether any modal is visible is computed before these calls. A new modal waits until the
		// previous one has fully closed, because updateDispSub opens only when none are active.
		updateDispSub ( mDL == 1 , mGuiDL1 , o );
		updateDispSub ( mDL == 2 , mGuiDL2 , o );
		updateDispSub ( mDL == 3 , mGuiDL3 , o );
		updateDispSub ( mDL == 4 , mGuiDL4 , o );
		// The black overlay stays up while any download state is set.
		if ( mDL > 0 ) {
			if ( !mGuiBlack.gameObject.activeSelf || !mGuiBlack.playAutomatically ) {
				mGuiBlack.gameObject.SetActive ( true );
				mGuiBlack.Play( "cmn_blackover_open" );
				mGuiBlack.playAutomatically = true;
				SoundManager.Play( "srb_se_dialog_disp" );
			}
		}
		else if ( mGuiBlack.gameObject.activeSelf ) {
			if ( mGuiBlack.playAutomatically ) {
				mGuiBlack.Play( "cmn_blackover_close" );
				mGuiBlack.playAutomatically = false;
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else if ( !mGuiBlack.isPlaying ) {
				mGuiBlack.gameObject.SetActive ( false );
			}
		}

		// The event banner hides while the discount gacha animation shows.
		mBnrEvent.SetActive ( ( mEvent > 0 ) && !mAnmOhaGacha.gameObject.activeSelf );
		// The helper label shows only during the negative countdown.
		mGuiHelper.SetActive ( mHelper < 0 );

		// The Canipod button slides 20 units per frame toward -14 when the challenge button shows
		// and toward -118 otherwise. From -118 to -14 takes six frames.
		Vector3 off = mBtnCaniPod.localPosition;
		float tgt = mBtnChallange.gameObject.activeSelf ? -14.0f : -118.0f;
		if ( off.x > tgt ) {
			off.x -= 20.0f; if ( off.x < tgt ) off.x = tgt;
		}
		if ( off.x < tgt ) {
			off.x += 20.0f; if ( off.x > tgt ) off.x = tgt;
		}
		mBtnCaniPod.localPosition = off;

		// The button shows only when Canipod is usable, as computed in LIVE.
		mBtnCaniPod.gameObject.SetActive(mCani);
		string str = "";
		// Turns the sale end ticks into whole seconds left, with a floor of 0. It is formatted as
		// hours:MM:SS with at least two digits for hours, so 3725 seconds shows "01:02:05".
		if(mCaniSale > 0){
			long tim = (mCaniSale - TimeManager.Now.Ticks)/TimeSpan.TicksPerSecond;
			if(tim < 0){
				tim = 0;
			}
			str = (tim % 60).ToString("D2") + str;
			tim = tim/60;
			str = (tim % 60).ToString("D2") + ":" + str;
			tim = tim/60;
			str = tim.ToString("D2") + ":" + str;
		}
		mLblCaniPod.text = str;
	}
	/// <summary>
	/// Opens or closes one download window. b means it should be visible, a is its animation, and o
	/// means some download window was already active this frame.
	/// </summary>
	private void updateDispSub ( bool b , Animation a , bool o ) {
		if ( b ) {
			// Opening uses the Ver02 animation when the black overlay is already up.
			if ( !a.gameObject.activeSelf || !a.playAutomatically ) {
				if ( !o ) {
					a.gameObject.SetActive ( true );
					a.Play ( mGuiBlack.gameObject.activeSelf ? "cmn_window_open_clear_Ver02" : "cmn_window_open_clear" );
					a.playAutomatically = true;
					SoundManager.Play( "srb_se_dialog_disp" );
				}
			}
		}
		else {
			if ( a.gameObject.activeSelf ) {
				if ( a.playAutomatically ) {
					// The Ver02 close animation is used while another download state is still set.
					a.Play ( mDL > 0 ? "cmn_window_close_clear_Ver02" : "cmn_window_close_clear" );
					a.playAutomatically = false;
					SoundManager.Play( "srb_se_dialog_close" );
				}
				else if ( !a.isPlaying ) {
					a.gameObject.SetActive ( false );
				}
			}
		}
	}

	/// <summary>
	/// Builds city rate parameters from the user's facility list into DataManager.mCityParam, which
	/// updateHero passes to each CharData.
	/// </summary>
	private void calcCityParam () {
		List<UserCityFacility> list = new List<UserCityFacility>(DataManager.GetUserCityFacilityList());
		DataManager.mCityParam = ( list == null ) ? new CityRateParam() : SceneCity.CalcCityParam ( list );
	}

	/// <summary>
	/// Buttons act only when no menu is already chosen, no modal is open and no NoahManager request
	/// is pending.
	/// </summary>
	private bool btnOk() {
		return mNext == CmnMenu.MENU.NONE && !isActiveWindow() && !mNoah;
	}

	// 持ち物
	private void ClickPresent() {
		if ( !mView ) {
			setNext ( CmnMenu.MENU.PRESENT );
		}
	}

	// オプション
	private void ClickOption() {
		if ( !mView ) {
			setNext ( CmnMenu.MENU.ETCETRA );
		}
	}

	// ミッション
	private void ClickMission() {
		if ( !mView ) {
			setNext ( CmnMenu.MENU.MISSION );
		}
	}
	// メニューへ移動
	private void setNext ( CmnMenu.MENU menu ) {
		// A click is ignored while btnOk refuses it; otherwise the menu is taken on the next LIVE
		// frame.
		if ( btnOk() ) {
			mNext = menu;
			SoundManager.Play( "srb_se_click" );
		}
	}

	/// <summary>
	/// Challenge window pages. FIRST is the introduction shown until the start button is pressed.
	/// </summary>
	private enum CHALLANGE {
		NONE,
		FIRST,
		CHALLANGE,
		ITEM,
	}
	/// <summary>
	/// Before the challenge start tutorial, this opens the FIRST page with both tabs disabled.
	/// After it, this opens the challenge tab.
	/// </summary>
	private void setChallange() {
		if ( DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_ChallangeStart) ) {
			mChallange = CHALLANGE.CHALLANGE;
			mTglChallange.set(true);
			mTglItem.set(false);
		}
		else {
			mChallange = CHALLANGE.FIRST;
			mTglChallange.isEnabled = false;
			mTglItem.isEnabled = false;
			mTglChallange.set(false);
			mTglItem.set(false);
		}
	}
	// チャレンジ追加
	private void ClickChallange() {
		// Opens the challenge window only when it is closed and outside view mode.
		if ( !mView && btnOk() ) {
			if ( mChallange == CHALLANGE.NONE ) {
				setChallange();
				SoundManager.Play( "srb_se_dialog_disp" );
			}
		}
	}

	/// <summary>
	/// Closing sets the page to NONE, and updateDisp plays the close animation.
	/// </summary>
	private void ClickChallangeClose() {
		if ( mChallange != CHALLANGE.NONE ) {
			mChallange = CHALLANGE.NONE;
			SoundManager.Play( "srb_se_dialog_close" );
		}
	}
	/// <summary>
	/// Tab handlers ignore input on the introduction page and when the tab is already selected.
	/// </summary>
	private void ClickChallangeChallange ( NGUIToggle tgl ) {
		if ( mView ) return;
		if ( mChallange == CHALLANGE.FIRST ) return;

		if ( mChallange != CHALLANGE.CHALLANGE ) {
			mChallange = CHALLANGE.CHALLANGE;
			mTglChallange.set(true);
			mTglItem.set(false);
			SoundManager.Play( "srb_se_click" );
		}
	}
	private void ClickChallangeItem ( NGUIToggle tgl ) {
		if ( mView ) return;
		if ( mChallange == CHALLANGE.FIRST ) return;

		if ( mChallange != CHALLANGE.ITEM ) {
			mChallange = CHALLANGE.ITEM;
			mTglChallange.set(false);
			mTglItem.set(true);
			SoundManager.Play( "srb_se_click" );
		}
	}
	/// <summary>
	/// Fired when the start tween finishes. It ends the introduction tutorial, enables the tabs and
	/// shows the challenge tab.
	/// </summary>
	private void ClickChallangeStart() {
		if ( mView ) return;

		DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_ChallangeStart);
		mTglChallange.isEnabled = true;
		mTglItem.isEnabled = true;
		mChallange = CHALLANGE.CHALLANGE;
		mTglChallange.set(true);
		mTglItem.set(false);
		SoundManager.Play( "srb_se_decide" );
	}
	/// <summary>
	/// Starts the reward flow: state 1, button hidden so the challenge block in LIVE runs again,
	/// and the reward requested.
	/// </summary>
	private void ClickChallangeGet() {
		if ( !mView && btnOk() ) {
			mChallange = CHALLANGE.NONE;
			// Requires idle state and a real challenge index. An index of -1 or 0 does nothing.
			if ( mChallangeComplete == 0 &&
				 mChallangeIdx > 0
			) {
				mChallangeComplete = 1;
				mBtnChallange.gameObject.SetActive ( false );
				DataManager.RequestGetChallengeReward(mChallangeTyp,mChallangeIdx);
				SoundManager.Play( "srb_se_decide" );
			}
		}
	}

	/// <summary>
	/// A click only matters during the looping phase (12), where it starts the exit.
	/// </summary>
	private void ClickChallangeComplete ( GameObject obj ) {
		if ( mChallangeComplete == 12 ) {
			mChallangeComplete = 13;
			SoundManager.Play( "srb_se_click" );
		}
	}

	/// <summary>
	/// Starts checking all bundles and keeps the screen awake until the download ends or is
	/// cancelled.
	/// </summary>
	private void ClickDL() {
		if ( mDL == 1 ) {
			AssetManager.GetInstance().CheckLoadAllAssetBundle();
			mDL = 2;
			SoundManager.Play( "srb_se_decide" );
			UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
	/// <summary>
	/// Cancel from the checking or loading windows stops the download and restores the sleep
	/// setting.
	/// </summary>
	private void ClickDLCancel() {
		if ( mDL > 0 ) {
			AssetManager.GetInstance().CancelAllAssetBundle();
			mDL = 0;
			SoundManager.Play( "srb_se_cancel" );
			UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
	/// <summary>
	/// Declines the confirm window without starting anything.
	/// </summary>
	private void ClickDLNo() {
		if ( mDL > 0 ) {
			mDL = 0;
			SoundManager.Play( "srb_se_cancel" );
		}
	}
	/// <summary>
	/// Closes the finished window.
	/// </summary>
	private void ClickDLClose() {
		if ( mDL > 0 ) {
			mDL = 0;
			SoundManager.Play( "srb_se_click" );
		}
	}
	/// <summary>
	/// Toggles view mode, which also closes the challenge window.
	/// </summary>
	private void ClickView() {
		if ( btnOk() ) {
			mView = !mView;
			mChallange = CHALLANGE.NONE;
			SoundManager.Play( (mView) ? "srb_se_dialog_disp" : "srb_se_dialog_close" );
		}
	}

	// 英霊タップ
	private void ClickVoice ( GameObject obj ) {
		// Switches the loaded voice sheet to the front hero's sheet. If the previous sheet's
		// bundle is still loading, mVoice is cleared and no voice plays.
		string out_sheet = SoundManager.CharaIdToSheet ( mViewId, CharController.CHAR_TYPE.HERO );
		if ( out_sheet != mVoice ) {
			if ( !string.IsNullOrEmpty ( mVoice ) ) {
				SoundManager.UnloadCueSheet ( mVoice );
			}
			if ( AssetUtil.IsLoadingAssetBundle ( mVoice ) ) {
				mVoice = null;
			}
			else {
				mVoice = out_sheet;
				SoundManager.LoadCueSheet ( mVoice );
			}
		}
		if ( !string.IsNullOrEmpty ( mVoice ) ) {
			// Random.Range with ints returns 0, 1 or 2, so one of the three home voices is picked
			// with its text.
			int idx = UnityEngine.Random.Range ( 0 , 3 );
			VOICE_TYPE type = VOICE_TYPE.HOME01;
			if ( idx == 1 ) type = VOICE_TYPE.HOME02;
			else if ( idx == 2 ) type = VOICE_TYPE.HOME03;
			mLblSerif.text = SoundManager.GetVoiceStr ( mVoice , type );
			SoundManager.PlayVoice ( mVoice , type );
			// The speech window stays open for the voice length plus half a second.
			mVoiceTime = SoundManager.GetVoiceLength ( mVoice , type ) + 0.5f;
		}
	}

	// キャラ左右回転
	private void ClickChar ( GameObject obj ) {
		// A press on the status panel always starts a drag. updateHero clears mCharScr when the
		// touch ends.
		mCharScr = true;
	}
	/// <summary>
	/// A press on the card area starts a drag only in view mode.
	/// </summary>
	private void ClickChar2 ( GameObject obj ) {
		if ( mView ) mCharScr = true;
	}

	// プロフィール
	private void ClickProfile ( GameObject obj ) {
		// Opens the profile through the same gate as the other menu buttons.
		setNext ( CmnMenu.MENU.PROFILE );
	}

	// 連絡バナー
	private void ClickBanner () {
		// The clicked clone's name is the news id set when the banner row was built.
		if ( !mView && btnOk() && UIButton.current != null ) {
			execBanner(int.Parse(UIButton.current.name));
		}
	}

	// 連絡イベントバナー
	private void ClickBannerEvent () {
		// Uses the event banner's news id chosen in LIVE.
		if ( !mView && btnOk() && mEvent > 0) {
			execBanner(mEvent);
		}
	}

	// バナー処理実行
	private void execBanner ( int bid ) {
		// Searches TOP and PICKUP news for the id. The break leaves only the inner loop, so a
		// match in a later category replaces an earlier one.
		Dictionary<MstNewsInfo.Category , List<NewsInfoData>> dict = DataManager.GetNewsInfoData();
		MstNewsInfo dat = null;
		if ( dict != null ) {
			foreach ( KeyValuePair<MstNewsInfo.Category , List<NewsInfoData>> pair in dict ) {
				if ( pair.Key != MstNewsInfo.Category.TOP && pair.Key != MstNewsInfo.Category.PICKUP ) continue;
				foreach ( NewsInfoData dat0 in pair.Value ) {
					if ( bid == dat0.newsInfoId ) {
						dat = dat0.GetMstData();
						if ( dat != null ) break;
					}
				}
			}
		}
		if ( dat != null ) {
			if ( dat.clickActionType == MstNewsInfo.ClickActionType.SCENE_MOVE ) {
				// Named links map to quest selector states. "Gacha" links may carry an id, and any
				// other name is resolved as a "Scene" type.
				if ( dat.linkUrl == "Latest_quest" ) {
					SceneBattleSelectorParam param = new SceneBattleSelectorParam();
					param.state = BsConstans.JUMP_STATE.FOR_NEW_QUEST;
					mNextSceneParam = param;
					mNext = CmnMenu.MENU.QUEST;
				}
				else if ( dat.linkUrl == "Eventselector" ) {
					SceneBattleSelectorParam param = new SceneBattleSelectorParam();
					param.state = BsConstans.JUMP_STATE.FOR_EVENT;
					mNextSceneParam = param;
					mNext = CmnMenu.MENU.QUEST;
				}
				else if ( dat.linkUrl == "Multiselector" )
				{
					SceneBattleSelectorParam param = new SceneBattleSelectorParam();
					param.state = BsConstans.JUMP_STATE.FOR_MULTI;
					mNextSceneParam = param;
					mNext = CmnMenu.MENU.QUEST;
				}
				else if ( dat.linkUrl == "DungeonselectorByHard" )
				{
					SceneBattleSelectorParam param = new SceneBattleSelectorParam();
					param.state = BsConstans.JUMP_STATE.FOR_DUNGEON;
					mNextSceneParam = param;
					mNext = CmnMenu.MENU.QUEST;
				}
				else if ( dat.linkUrl.IndexOf ( "Gacha" ) == 0 ) {
					mNext = CmnMenu.MENU.GACHA;
					// "Gacha=123" has "=" at index 5 and more than six characters, so it gives
					// 123. A bare "Gacha" gives 0.
					CmnWindow.GetInstance().mJumpGachaId = dat.linkUrl.Length > 6 && dat.linkUrl.IndexOf("=") == 5 ? int.Parse(dat.linkUrl.Substring(6)) : 0;
				}
				else {
					// For example, "City" looks up SceneCity. Type.GetType returns null if no such
					// type exists.
					mNextType = Type.GetType("Scene" + dat.linkUrl);
				}
			}
			else if ( dat.clickActionType == MstNewsInfo.ClickActionType.WEB_VIEW ) {
				// Web view actions set mWebView, so a jump requested from inside the view is
				// handled once it closes.
				CmnWindow.GetInstance().SetCmnWindowWebOpen(true,dat.linkUrl,dat.title,false);
				mWebView = true;
			}
			else if ( dat.clickActionType == MstNewsInfo.ClickActionType.OPEN_BROWSER ) {
				CmnWindow.OpenURL(dat.linkUrl);
			}
			SoundManager.Play( "srb_se_click" );
		}
	}

	// dorbetor id
	private void ClickDorbetorID() {
		// Sets a one-frame request that LIVE turns into the info window.
		if ( !mView && btnOk() ) {
			mDorbetorID = true;
			SoundManager.Play( "srb_se_click" );
		}
	}

	// noah クリックイベント
	private void ClickNoah() {
		// Sets the request that LIVE passes to NoahManager. btnOk refuses other clicks while it is
		// set.
		if (!mView && btnOk()) {
			mNoah = true;
			SoundManager.Play( "srb_se_click" );
		}
	}


	/// <summary>
	/// Static entry points that queue review popups. LIVE shows and clears them on the home screen.
	/// </summary>
	public static void getGachaSSR() {
		mReview |= 0x01 << (int)REVIEW.GACHA_SSR;
	}
	public static void clear4thChapter() {
		mReview |= 0x01 << (int)REVIEW.CHAPTER_4TH;
	}

	/// <summary>
	/// The quest and gacha buttons work only while the window is open. They set mRookie 2 or 3,
	/// which the transition block turns into a jump.
	/// </summary>
	private void ClickRookieQuest() {
		if ( mRookie == 0 || mRookie == 1 ) {
			if ( mWinCampaign.gameObject.activeSelf ) {
				mRookie = 2;
				SoundManager.Play( "srb_se_click" );
			}
		}
	}
	private void ClickRookieGacha() {
		if ( mRookie == 0 || mRookie == 1 ) {
			if ( mWinCampaign.gameObject.activeSelf ) {
				mRookie = 3;
				SoundManager.Play( "srb_se_click" );
			}
		}
	}
	/// <summary>
	/// Close and OK both dismiss the window (-1), which lets the small banner show while the
	/// campaign runs.
	/// </summary>
	private void ClickRookieClose() {
		if ( mRookie == 0 || mRookie == 1 ) {
			if ( mWinCampaign.gameObject.activeSelf ) {
				mRookie = -1;
				SoundManager.Play( "srb_se_cancel" );
			}
		}
	}
	private void ClickRookieOk() {
		if ( mRookie == 0 || mRookie == 1 ) {
			if ( mWinCampaign.gameObject.activeSelf ) {
				mRookie = -1;
				SoundManager.Play( "srb_se_click" );
			}
		}
	}
	/// <summary>
	/// The small banner reopens the window by setting mRookie to 0.
	/// </summary>
	private void ClickRookieOpen ( GameObject obj ) {
		if ( mRookie < 0 && btnOk() ) {
			mRookie = 0;
			SoundManager.Play( "srb_se_click" );
		}
	}

	// 戻るボタン処理
	private void ClickReturn() {
		// The back button does one thing per press, in priority order: quit flag, rank-up window,
		// completion animation, download, campaign window, view mode, and finally the quit dialog.
		if(mTutorial == TUTORIAL.NONE){
			if(mQuit){
				mQuit = false;
			}
			else if(!CmnWindow.GetInstance().isActive()){
				if(mWinCanipodRankup.activeSelf){
					mWinCanipodRankup.GetComponent<CanipodRankup>().ShowCanipodRankup(false);
				}
				else if(mChallangeComplete == 12){
					mChallangeComplete = 13;
				}
				else if(mChallangeComplete <= 0){
					// A running check or load is cancelled before the modal closes.
					if(mDL > 0){
						if(mDL > 1 && mDL < 4){
							AssetManager.GetInstance().CancelAllAssetBundle();
						}
						mDL = 0;
					}
					else if(mWinCampaign.gameObject.activeSelf){
						if(mRookie == 0 || mRookie == 1){
							mRookie = -1;
						}
					}
					else if(mView){
						mView = false;
					}
					else if( mNext == CmnMenu.MENU.NONE ) {
						// The quit dialog opens only when nothing else is pending and no menu is
						// chosen.
						CmnWindow.GetInstance().SetWindowContents(true,"ゲーム終了確認","アプリを終了しますか？",CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,true);
						mQuit = true;
					}
				}
			}
		}
	}

	//キャニポッドウォンダーガシャ関連
	private void ClickCaniPod()
	{
		// Opens the Canipod window. Any jump it requests comes back through mCanipodJumpQuest.
		if ( !mView && btnOk() ) {
			CmnWindow.GetInstance().SetCanipodWindow(true);
			SoundManager.Play( "srb_se_click" );
		}
	}


	//-------------------------------------------------------------
	// チュートリアル処理
	//-------------------------------------------------------------
	private enum TUTORIAL {
		/// <summary>
		/// NONE means no home tutorial. MENU shows a copied menu button to press. 50 to 52 are the
		/// end-of-scenario sequence, and MAX means the scene is ending.
		/// </summary>
		NONE = 0,			// チュートリアルチェック
		MENU = 1,			// チュートリアルメニュー表示状態
		SCENARIO_END_START = 50,
		SCENARIO_END_INFO = 51,
		SCENARIO_END_END = 52,
		MAX = 53,			// チュートリアル終了
	}
	/// <summary>
	/// Tutorial state. Any value other than NONE makes isActiveWindow true and blocks normal input.
	/// </summary>
	private TUTORIAL mTutorial = TUTORIAL.NONE;
	/// <summary>
	/// Tutorial mask and its parts. They exist only when initTutorial created the mask.
	/// </summary>
	private GameObject mTutorialMask;
	private GameObject mTutorialMenu;
	private GameObject mTutorialInfo;
	private UILabel mTutorialMsg;
	private GameObject mTutorialBlack;
	private GameObject mTutorialTouch;
	private GameObject mTutorialArrow;
	/// <summary>
	/// Clears the tutorial references and builds the mask from GUI_Tutorial_City only before
	/// TD_2ndChapter.
	/// </summary>
	private void initTutorial(){
		mTutorial = TUTORIAL.NONE;
		mTutorialMask = null;
		mTutorialMenu = null;
		mTutorialInfo = null;
		mTutorialMsg = null;
		mTutorialBlack = null;
		mTutorialTouch = null;
		mTutorialArrow = null;
		// The tutorial mask is built only before TD_2ndChapter (past the city tutorial). setTutorial uses its child
		// objects for tutorial stages.
		if ( DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_2ndChapter ) {	// 通常ここではも図っ点にならないが一応入れてある
			// The mask moves to the CmnMenu layer under the home GUI, and its success object is
			// removed.
			mTutorialMask = AssetUtil.InstantiateAssetBundle("GUI_Tutorial_City",mScene.transform);
			ProjectUtil.destroyComponent<UIPlaySound>(mTutorialMask.transform);
			ProjectUtil.destroyObj(mTutorialMask.transform,"tutorial_success");
			mTutorialMask.SetLayer(LayerMask.NameToLayer("CmnMenu"));
			mTutorialMask.transform.SetParent(mGuiRoot.transform, false);
			mTutorialInfo = ProjectUtil.findObj(mTutorialMask.transform , "Window_info" ).gameObject;
			mTutorialMsg = ProjectUtil.findObj(mTutorialInfo.transform , "txt_window_info" ).GetComponent<UILabel>();
			mTutorialTouch = ProjectUtil.findObj(mTutorialInfo.transform , "txt_touch" ).gameObject;
			mTutorialBlack = ProjectUtil.findObj(mTutorialMask.transform , "BlackOver" ).gameObject;
			ProjectUtil.findObj(mTutorialMask.transform , "Act_frame01" ).gameObject.SetActive(false);
			mTutorialArrow = ProjectUtil.findObj(mTutorialMask.transform , "img_yajirushi" ) .gameObject;
		}
	}
	/// <summary>
	/// Chooses the tutorial stage from TutorialNo. Any stage other than NONE relies on the mask
	/// that initTutorial built.
	/// </summary>
	private void setTutorial(){
		// Removes the previous button copy before a new one is made.
		if ( mTutorialMenu != null ) {
			ProjectUtil.destroyObj ( mTutorialMenu );
			mTutorialMenu = null;
		}
		// Past TD_CityEnd, or exactly at TD_1stChapter, there is no home tutorial and the mask is
		// hidden.
		if ( DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_CityEnd || DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_1stChapter )
		{
			mTutorial = TUTORIAL.NONE;
			if ( mTutorialMask != null ) mTutorialMask.SetActive(false);
		}
		else {
			mTutorial = TUTORIAL.MENU;
			string btn = null;
			EventDelegate.Callback cal = null;
			// Each stage sets the hint text, which menu button to copy and the handler that picks
			// the next menu.
			switch ( DataManager.GetUserData().TutorialNo ) {
case UserData.TutorialData.TD_1stScenario:
case UserData.TutorialData.TD_2ndScenario:
case UserData.TutorialData.TD_3rdScenario:
case UserData.TutorialData.TD_4thScenario:
case UserData.TutorialData.TD_5thScenario:
				mTutorialMsg.text = "シナリオチュートリアル中なのでシナリオへ";btn = "quest";cal = ClickMenuScenario;	break;
case UserData.TutorialData.TD_1stBattle:
case UserData.TutorialData.TD_2ndBattle:
				mTutorialMsg.text = "戦闘チュートリアル中なので戦闘へ";btn = "quest";cal = ClickMenuBattle;		break;
case UserData.TutorialData.TD_3rdBattle:
				mTutorialMsg.text = "クエストチュートリアル中なのでクエスト選択へ";btn = "quest";cal = ClickMenuQuest;	break;
case UserData.TutorialData.TD_HeroEquip:
				mTutorialMsg.text = "戦闘で覚醒結晶を入手したので、英霊の封印コードを解放しましょう";btn = "hero";cal = ClickMenuHero;break;
case UserData.TutorialData.TD_HeroDeck:
				mTutorialMsg.text = "召喚した英霊たちを編成して戦いに備えましょう";btn = "hero";cal = ClickMenuHero;	break;
case UserData.TutorialData.TD_HeroPromote:
				mTutorialMsg.text = "覚醒結晶が集まり、英霊が覚醒できるようになりました";btn = "hero";cal = ClickMenuHero;	break;
case UserData.TutorialData.TD_SpiritGacha:
				mTutorialMsg.text = "ガチャチュートリアル中なのでガチャへ";btn = "gacha";cal = ClickMenuGacha;		break;
case UserData.TutorialData.TD_ScenarioEnd:
				mTutorial = TUTORIAL.SCENARIO_END_START;	break;
case UserData.TutorialData.TD_CityOpen:
case UserData.TutorialData.TD_CityBuild:
case UserData.TutorialData.TD_CityGold:
case UserData.TutorialData.TD_CityUpgrade:
case UserData.TutorialData.TD_CityEnd:
				mTutorialMsg.text = "マールコットチュートリアル中なのでマールコットへ";
				btn = "city";cal = ClickMenuCity;
				break;
			default:
				// Unlisted stages end the current tutorial step and request HOME.
				DataManager.GetUserData().EndThisTutrial();
				mNext = CmnMenu.MENU.HOME;	// メニューリロード
				break;
			}
			// Copies the real menu button onto the mask with the stage's handler, and shows the
			// arrow, hint and black cover.
			if ( !string.IsNullOrEmpty ( btn ) && cal != null ) {
				GameObject obj = ProjectUtil.findObj(CmnMenu.GetInstance().getMenuObj().transform, "menu_btn_contents_"+btn).gameObject;
				mTutorialMenu = (GameObject)GameObject.Instantiate ( obj );
				mTutorialMenu.name = obj.name;
				mTutorialMenu.transform.SetParent(mTutorialMask.transform, false);
				mTutorialMenu.SetLayer(mTutorialMask.layer);
				EventDelegate.Add ( mTutorialMenu.GetComponent<UIButton>().onClick, cal );
				mTutorialArrow.SetActive(true);
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(false);
				mTutorialBlack.SetActive(true);
			}
			else {
				// Stages without a button, such as the scenario end, hide the hint, arrow and
				// cover.
				mTutorialInfo.SetActive(false);
				mTutorialArrow.SetActive(false);
				mTutorialBlack.SetActive(false);
			}
			mTutorialMask.SetActive(true);

			// Runs once right away so the copied button and arrow are positioned before the first
			// frame.
			updateTutorial();
		}
	}
	/// <summary>
	/// Advances the tutorial each LIVE frame. Once the scene is ending it moves to MAX and stops.
	/// </summary>
	private void updateTutorial() {
		if ( mTutorial == TUTORIAL.NONE ) return;
		if ( IsEnd() ) {
			mTutorial = TUTORIAL.MAX;
			return;
		}

		switch ( mTutorial ) {
		case TUTORIAL.MENU:
			// Keeps the copy over the real button and places the arrow 136 units above it.
			if ( mTutorialMenu != null ) {
				Transform trs = ProjectUtil.findObj ( CmnMenu.GetInstance().getMenuObj().transform , mTutorialMenu.name );
				mTutorialMenu.transform.position = trs.position;
				Vector3 pos = mTutorialMenu.transform.localPosition;
				pos.y += 136.0f;
				mTutorialArrow.transform.localPosition = pos;
			}
			break;
		// Opens the info window once, then waits in the next state.
		case TUTORIAL.SCENARIO_END_START:
			CmnWindow.GetInstance().SetCmnWindowInfoOpen ( true, CmnWindowInfoOpen.NOW_SCENE.TUTORIAL1 );
			mTutorial++;
			break;
		// When the info window closes, this ends the tutorial step and returns to the title.
		case TUTORIAL.SCENARIO_END_INFO:
			if ( !CmnWindow.GetInstance().isActive() ) {
				DataManager.GetUserData().EndThisTutrial();
				mNext = CmnMenu.MENU.TITLE;
				mTutorial++;
			}
			break;
		// Re-runs setTutorial for the new TutorialNo.
		case TUTORIAL.SCENARIO_END_END:
			setTutorial();
			break;
		}
	}

	// シナリオ
	private void ClickMenuScenario() {
		// Tutorial button handlers each set the menu for the current stage and play a click.
		mNext = CmnMenu.MENU.SCENARIO;
		SoundManager.Play( "srb_se_click" );
	}
	// 戦闘テスト
	private void ClickMenuBattle() {
		// The battle stage starts with default battle parameters.
		mNextSceneParam = new SceneCharaBattleParam();
		mNext = CmnMenu.MENU.BATTLE;
		SoundManager.Play( "srb_se_click" );
	}
	// クエスト
	private void ClickMenuQuest() {
		// The quest stage opens the selector with no jump state.
		mNextSceneParam = null;
		mNext = CmnMenu.MENU.QUEST;
		SoundManager.Play( "srb_se_click" );
	}
	// 英霊
	private void ClickMenuHero() {
		mNext = CmnMenu.MENU.HERO_SPIRIT;
		SoundManager.Play( "srb_se_click" );
	}
	// ガチャ
	private void ClickMenuGacha() {
		// The gacha stage clears any pending gacha id first.
		mNext = CmnMenu.MENU.GACHA;
		CmnWindow.GetInstance().mJumpGachaId = 0;
		SoundManager.Play( "srb_se_click" );
	}
	// マールコット
	private void ClickMenuCity() {
		mNext = CmnMenu.MENU.CITY;
		SoundManager.Play( "srb_se_click" );
	}


	// シーン遷移
	public override System.Type NextScene() {
		// Returns the banner-chosen type if set, otherwise the scene type for mNext.
		return( mNextType == null ) ? CmnMenu.GetInstance().getSceneType(mNext) : mNextType;
	}
	// シーン継続
	public override bool IsLive() {
		// Keeps the scene live while a restart dialog (PVPLOSE through RECHECK) is in progress,
		// even though the step is LOGIN.
		if ( mRestart > RESTART.CHECK && mRestart < RESTART.APPLY) {
			return true;
		}
		return mStep == STEP.LIVE;
	}

// 静的変数をクリアする
	public static void clearStaticWork () {
		// Resets the per-session statics, so news and the restart check run again and the campaign
		// window may reappear.
		mNews = false;
		mReview = 0;
		mRookie = 0;
		mRestart = RESTART.REQUEST;
    }

	/// <summary>
	/// Static, so the quest restart check runs once per session rather than on every visit.
	/// </summary>
	private static RESTART mRestart = RESTART.REQUEST;	// 再開
	/// <summary>
	/// States of the quest restart flow, in the order LOGIN walks through them.
	/// </summary>
	private enum RESTART : int
	{
		NONE,
		REQUEST,
		CHECK,
		PVPLOSE,
		PVPLOSECHK,
		CONFIRM,
		RESTART,
		RECONFIRM,
		RECHECK,
		APPLY,
		FINISH,
	}
	
    /// <summary>
    /// Accepts links containing "staticinfo" and "id=". The rest after the first "id=" must parse
    /// as an int, so "staticinfo?id=42" gives 42 and "staticinfo?id=42&amp;x=1" fails and logs. An
    /// id already saved in STATIC_BANNER gives a null result.
    /// </summary>
    private void CheckBannerUrlStaticInfo(string _Url, out BannerUrlStaticInfo _OutBannerUrlStaticInfo)
    {
    	_OutBannerUrlStaticInfo = null;
    	
    	// Links without both markers return null without logging.
    	if( _Url.IndexOf("staticinfo") >= 0 &&
    	    _Url.IndexOf( "id=" ) >= 0 )
    	{
			string strId = _Url.Substring(_Url.IndexOf( "id=" ) + 3);
			int id = 0;
			if(Int32.TryParse( strId, out id ))
			{
				bool dispBanner = true;
				
				// 表示済みでなければ表示
				char[] delimiter = new char[]{ ',' };
				// Stored ids that cannot be parsed count as 0.
				string[] dispedStaticBannerIdsStr = PlayerPrefs.GetString(STATIC_BANNER,string.Empty).Split(delimiter);
				List<int> dispedStaticBannerIds = new List<int>();
				foreach(string staticIdStr in dispedStaticBannerIdsStr){
					int staticId = 0;
					Int32.TryParse( staticIdStr, out staticId );
					dispedStaticBannerIds.Add(staticId);
				}
				dispBanner = !dispedStaticBannerIds.Contains(id);

				if(dispBanner)
				{
					BannerUrlStaticInfo staticInfo = new BannerUrlStaticInfo();
					staticInfo.Id = id;
					staticInfo.Url = _Url;
					_OutBannerUrlStaticInfo = staticInfo;
				}
			}
			else{
				string str = "[Error][SceneHome::CheckBannerUrlStaticInfo]Id取得に失敗しました。";
				Debug.Log(str);
			}
		}
    }
	
}
