/*
 * Runs a scene with several modes (top, present, scenario, craft, power-up and their result views)
 * through a step machine that advances once per frame. Initialize resets selection, craft and
 * power-up state, then activates SceneAuth. Update queues asset bundle and sound loads, waits for
 * those loads and five user data sets, builds the display, waits for quest data, and then runs the
 * per-mode updates every frame while LIVE. When the scene object is deactivated or a menu
 * destination is set, it parks in SLEEP, and on reactivation it rebuilds the display and returns
 * to the quest wait. LateUpdate acts only in LIVE, where it animates the selection marker, the
 * announce labels, the present panel and the empty-list label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEAuth3;

public partial class SceneMikoPresent : AbstractScene
{
	/// <summary>
	/// Menu destination chosen by the player; any value other than NONE makes the LIVE step leave
	/// the scene and go to SLEEP.
	/// </summary>
	private CmnMenu.MENU mNext;
	/// <summary>
	/// Current stage of the loading and running state machine in Update.
	/// </summary>
	private STEP mStep;
	/// <summary>
	/// Active screen of the scene; it picks the menu title in setMenuInfo, which first-use tutorial
	/// is shown, and whether the present panel slides in.
	/// </summary>
	private MODE mMode;
	private BUTTON mButton;
	/// <summary>
	/// Makes the day-change check run once each time LIVE is entered, on the first frame the GUI
	/// camera is enabled and no common window is open.
	/// </summary>
	private bool mCheckChangeDay;

	private GameObject				mScene;

	private UICamera				mCamGui;
	private UICamera				mCamWin;

	private Animation				mAnmTop;
	private GameObject				mGuiBg;

	private Animation				mAnmSelector;
	private UILabel					mLblSelector;
	private ResetScrollGrid			mScrSelector;
	private GameObject				mArwSelectorL;
	private GameObject				mArwSelectorR;
	private GameObject				mBarSelector;
	/// <summary>
	/// Rest positions such as this one and mPosPrePresent are used as slide targets for panels.
	/// </summary>
	private float					mPosSelector;
	private Color					mColSelector = ProjectUtil.GetColorFromInt(200, 200, 200, 255);

	private Transform				mSelMiko;
	private Transform				mSelObj;
	private Transform				mLongObj;
	private int						mMikoId;

	private GameObject				mGuiPresent;
	private CharCardScenario		mImgPreChar;
	private UILabel					mLblPreChar;
	private float					mPosPreChar;
	private BoxCollider				mColMikoLike;
	private BoxCollider				mColMikoDislike;
	private BoxCollider				mColMelLike;
	private BoxCollider				mColMelDislike;

	private Transform				mWinPreSerif;
	private UILabel					mLblPreSerif;

	private Transform				mWinPrePresent;
	private float					mPosPrePresent;
	private UIButton				mBtnPreMin;
	private UIButton				mBtnPreMinus;
	private UIButton				mBtnPrePlus;
	private UIButton				mBtnPreMax;
	private UILabel					mDrpNum;
	private Transform				mGuiPreStatus;
	private UIButton				mBtnPreGetItem;
	private Transform				mGuiPreList;
	private FitsScrollView			mScrPresent;
	private UILabel					mNonItem;
	private UISprite				mSelMark;
	private Transform				mGuiPreInfo;
	private UISprite				mSelAnounce;
	private UILabel					mDrpAnounce;

	private Animation				mWinPreRewardInfo;
	private HsScroll				mScrPreRewardInfo;
	private float					mPosPreRewardInfo;

	private GameObject				mLstPresent;

	private NGUIAEImage				mAnmPreAuth;
	private SourceClip				mClipPreNormal;
	private SourceClip				mClipPreFine;

	private NGUIAEImage				mAnmPreLvUp;
	private UILabel					mLblPreLvUp;
	private bool					mPreReward = false;

	private MikoSerifData			mMikoSerifData;
	private string					mMikoVoice;
	private MikoSerifData.MikoSerif	mMikoSerif;
	private List<Transform>			mPreRewardList;

	private GameObject				mSelItem;
	private int						mItemId;
	private int						mItemCat;
	private int						mItemExp;
	private int						mItemExp2;
	private NGUIOnClick				mSelClick;
	private int						mSelOwn;
	private int						mSelNum;
	private int						mSelNumAdd;
	private int						mMikoLv;
	private int						mMikoOld;
	private int						mMikoExp;
	private int						mBadTouch;

	private AUTH					mAuth;
	/// <summary>
	/// Five rows of four values; each row sums to 100.
	/// </summary>
	private static readonly int[,]	mAuth3DList = new int[,]
	{
		{ 100, 0, 0, 0 },
		{ 90, 10, 0, 0 },
		{ 20, 80, 0, 0 },
		{ 5, 25, 70, 0 },
		{ 5, 10, 20, 65 }
	};

	private GameObject				mDrpItem;
	private NGUIOnClick				mDrpClick;
	private GameObject				mIcnPresent;

	private long					mFavorite;
	private bool					mPreWarning;
	/// <summary>
	/// Set only when it must be rendered as this colour.
	/// </summary>
	private float					mPreBarSize;

	private GameObject				mGuiScenario;
	private CharCardScenario		mImgStoryChar;
	private float					mPosStoryChar;
	private Transform				mWinStoryInfo;
	private ResetScrollGrid			mScrStoryInfo;
	private GameObject				mBarScenario;

	private ItemCraftManager		mCraftData = null;

	private GameObject				mGuiCraft;
	private UIButton				mBtnCraft;
	private GameObject				mBarRecipe;
	private FitsScrollView			mScrRecipe;
	private UILabel					mLblCraftRecipeName;
	private int						mCraftRecipeId;
	private int						mCraftCostGold;
	private int						mCraftCostStone;
	private bool					mCraftEnough;
	private bool					mCraftCostEnough;

	private CharCardScenario		mImgCraftChar;
	private SourceClip				mClipCraftGageS2;
	private SourceClip				mClipCraftGageS3;
	private SourceClip				mClipCraftGageS4;
	private SourceClip				mClipCraftGageMax;
	private SourceClip				mClipCraftGageOver;
	private int						mCraftMikoId;

	private ResetScrollGrid			mScrCraftFront;
	private FitsScrollView			mScrCraftBack;
	private GameObject				mMatCraftFront;
	private GameObject				mMatCraftBack;
	private GameObject				mBtnCraftYajiL;
	private GameObject				mBtnCraftYajiR;
	private MikoCraftFaceData		mMikoCraftFaceData;

	private GameObject				mGuiCraftRslt;
	private GameObject				mGuiCraftRsltReBtn;
	private Transform				mGuiCraftRsltBase;
	private ShareSocial				mShareSocial;

	private NGUIAEImage						mAnmCraftRsltFront;
	private NGUIAEImage						mAnmCraftRsltBack;
	private NGUIAEImage						mAnmCraftRsltCutin;
	private SourceClip						mClipCraftRsltFrontSSR;
	private SourceClip						mClipCraftRsltBackSSR;
	private SourceClip						mClipCraftRsltFrontSR;
	private SourceClip						mClipCraftRsltBackSR;
	private SourceClip						mClipCraftRsltR3;
	private SourceClip						mClipCraftRsltR2;
	private SourceClip						mClipCraftRsltR1;
	private SourceClip						mClipCraftRsltCutin;
	private CharCardScenario				mImgCraftRsltCharIn;
	private UITexture						mTexCraftRsltCutin;
	private string							mNamCraftRsltCutin = null;
	private CriAtomExPlayback				mSndCraftRsltCutin;
	private CharCardScenario				mImgCraftRsltChar;

	private Animation						mWinCraftConfirm;
	private ResetScrollGrid					mScrCraftBefore;
	private FitsScrollView					mScrCraftAfter;
	private GameObject						mMatCraftAfter;
	private GameObject						mBtnChoiceYajiL;
	private GameObject						mBtnChoiceYajiR;
	private bool							mCraftConfirm = false;
	private int								mCraftBuy = 0;
	private bool							mCraftStone = false;

	private bool							mCraftChoice = false;
	private Animation						mWinCraftChoice;
	private CharCardScenario				mImgCraftChoice;
	private FitsScrollView					mScrCraftChoice;
	private GameObject						mBarCraftChoice;
	private List<ProtocolItemData>			mLstCraftChoice;
	private int								mCraftSoul;
	private int								mCraftSoulLimit;

	private Animation						mWinCraftInfo;
	private ResetScrollGrid					mScrCraftInfo;
	private GameObject						mBarCraftInfo;
	private int								mSelCraftAcs = 0;
	private int								mSelCraftAcsStar = 0;

	private Animation						mWinCraftQuest;
	private GameObject						mBtnCraftQuestBack;
	private UILabel							mLblCraftChapter;
	private NGUIToggle						mBtnCraftQuestRuins;
	private NGUIToggle						mBtnCraftQuestMulti;

	private Animation						mWinCraftQuestConfirm;
	private int								mSelCraftMat = 0;
	private bool							mSelCraftMulti = false;
	private int								mSelCraftChapter;
	private int								mSelCraftQuest;

	private FitsScrollView					mScrCraftChapter;
	private GameObject						mBarCraftChapter;
	private GameObject						mBarCraftQuest;
	private List<ChapterData>				mCraftChapter;
	private List<QuestData>					mCraftQuest;
	private string							mCraftVoice;

	private int								mCraftRecipeIdRe;
	private bool							mCraftStoneRe;
	private int								mCraftSoulRe;
	private List<ProtocolItemData>			mLstCraftChoiceRe;
	private bool							mIsReRequest = false;

	private GameObject						mStgCraftIdle;
	private GameObject						mStgCraftAuth;
	private GameObject						mLgtCraft;
	private UnityEngine.Camera				mCamCraft;

	/// <summary>
	/// Any value above zero hides the menu buttons and blanks the title and info in setMenuInfo.
	/// </summary>
	private int								mAuth3D = 0;
	private float							mAuthDelay = 0.0f;
	private string							mAuthSE;
	private bool							mAuthSkip;

	/// <summary>
	/// Static, so it keeps its value across scene activations; while it is above zero, quest data
	/// is reinitialised on entry and on wake-up.
	/// </summary>
	public static int						mMikoReturn = 0;

	private Animation						mAnmPwrupTop;
	private Animation						mAnmPwrup;
	private GameObject						mBarPwrup;
	private ResetScrollGrid					mScrPwrup;
	private GameObject						mGuiPwrupItem;
	private GameObject						mGuiPwrupRslt;
	private Transform						mGuiPwrupRsltBase;
	private NGUIAEImage						mAnmPwrupRslt;
	private SourceClip						mClipPwrupRslt;

	private Animation						mWinPwrupConFirm;
	private ResetScrollGrid					mScrPwrupConfirm;
	private GameObject						mIcnPwrup;
	private UIButton						mBtnChgStar;
	private Animation						mWinSelStar;

	private ItemCraftManager.RFType			mPwrupTyp;
	private List<int>						mPwrupItem;
	private int								mPwrupRslt = 0;
	private bool							mPupConfirm = false;
	private bool							mChgStar = false;
	private Transform						mPupItemInfo = null;
	private int								mPupStarRare = 0;
	private GameObject						mGuiPwrupCaution;

	private RenderSettingParam				mRenderSetting;
	private GameObject						mUnUse;

	/// <summary>
	/// Runs every LIVE frame. The menu is hidden while the craft result view or the power-up result
	/// view is active, or while mAuth3D is positive. In that case title and info stay null and are
	/// passed on as null.
	/// </summary>
	private void setMenuInfo()
	{
		String title = null;
		String info = null;
		bool showBtn = (mGuiCraftRslt.activeSelf || mGuiPwrupRslt.activeSelf || mAuth3D > 0);

		if (!showBtn)
		{
			if (mMode == MODE.PRESENT)
			{
				title = "プレゼント";
				info = "巫女を選択してください";
			}
			else if (mMode == MODE.SCENARIO)
			{
				title = "シナリオ";
				info = "巫女を選択してください";
			}
			else if (mMode == MODE.CRAFT || mMode == MODE.CRAFTRSLT)
			{
				title = "クラフト";
				info = "アクセサリを作成できます";
			}
			else if (mMode == MODE.PWRUPTOP || mMode == MODE.PWRUP || mMode == MODE.PWRUPRSLT)
			{
				title = "アクセサリ強化";
				info = "アクセサリを強化できます";
			}
			else
			{
				title = "ルーチェの家";
				info = "選択してください";
			}
		}
		// Only the top screen returns with BACK; every other mode returns to the top page.
		CmnMenu.GetInstance().setRetType(
			(mMode == MODE.TOP) ? CmnMenu.RETURN.BACK : CmnMenu.RETURN.TOPPAGE);
		CmnMenu.GetInstance().setTitle(title);
		CmnMenu.GetInstance().setInfo(info);
		CmnMenu.GetInstance().hideMenu(showBtn);
	}

	/// <summary>
	/// Clears per-visit state and re-creates the lists, so a fresh Initialize never sees old
	/// selections. Update does the actual loading.
	/// </summary>
	public override void Initialize()
	{
		// The scene root is found by the class's type name, so the GameObject must carry exactly
		// that name.
		mScene = GameObject.Find(this.GetType().ToString());
		mNext = CmnMenu.MENU.NONE;

		mStep = STEP.INIT;
		mMode = MODE.TOP;
		mButton = BUTTON.NONE;
		mCheckChangeDay = false;

		mSelMiko = null;
		mAuth = AUTH.NONE;
		mSelObj = null;
		mLongObj = null;

		mCraftConfirm = false;
		mCraftBuy = 0;
		mCraftStone = false;
		mCraftChoice = false;

		mNamCraftRsltCutin = null;

		mPwrupTyp = ItemCraftManager.RFType.INVALID;
		mPwrupItem = new List<int>();
		mPwrupRslt = 0;
		mPupConfirm = false;
		mChgStar = false;
		mPupItemInfo = null;
		mPupStarRare = 0;

		mCraftData = null;

		mPreRewardList = new List<Transform>();

		mIsReRequest = false;

		// Activates the auth scene alongside this one; its playing state later drives which craft
		// stage is visible.
		SceneManager.GetInstance().ActiveScene(typeof(SceneAuth), null);
	}
	public override void Update()
	{
		switch (mStep)
		{
			case STEP.INIT:
				// Loads queued while the scene is inactive get priority 99. WAIT lowers this to 0
				// once the scene becomes active.
				int load_opt = (mScene.activeSelf) ? 0 : 99;
				AssetUtil.LoadAssetBundleAll("MikoPresent", GetType(), load_opt);
				AssetUtil.LoadAssetBundle("CharBattle/Stage/st_gacha_craft_a/craft_machine_idling_a", GetType(), load_opt);
				AssetUtil.LoadAssetBundle("CharBattle/Stage/st_gacha_craft_a/st_gacha_craft_a", GetType(), load_opt);
				AssetUtil.LoadAssetBundle("CharBattle/Light/Light_Craft_machine_idling_a", GetType(), load_opt);
				AssetUtil.LoadAssetBundle("RenderSettingParameters/RenderSetting_Craft_machine_idling_a", GetType(), load_opt);
				AssetUtil.LoadSound("srb_bgm043", GetType(), load_opt);
				AssetUtil.LoadSound("se_miko", GetType(), load_opt);
				mStep = STEP.WAIT;
				break;
			// Stays in this step until the scene is active, no bundle for this type is still
			// loading, and the medium data and all four user item sets are present.
			case STEP.WAIT:
				bool wait = false;
				// While inactive, the loading window is left untouched and nothing is built.
				if (!mScene.activeSelf)
				{
					break;
				}
				if (AssetUtil.IsLoadingAssetBundle(GetType()))
				{
					AssetUtil.ChangeLoadAssetBundlePriority(GetType(), 0);
					SceneManager.GetInstance().SetLoadingWindow(true);
					wait = true;
				}
				else
				{
					SceneManager.GetInstance().SetLoadingWindow(false);
				}
				if (DataManager.GetUserMediumdata() == null)
				{
					wait = true;
				}
				if (DataManager.GetItemUserParam() == null)
				{
					wait = true;
				}
				if (DataManager.GetUserItemCommon() == null)
				{
					wait = true;
				}
				if (DataManager.GetUserItemMikoPresent() == null)
				{
					wait = true;
				}
				if (DataManager.GetUserItemAccessory() == null)
				{
					wait = true;
				}
				if (wait)
				{
					break;
				}
				// The se_miko cue sheet is loaded before initAsset and initDisp, and the bundles
				// for this type are unloaded only after them, so the loaded assets are available
				// while the display is built.
				SoundManager.LoadCueSheet("se_miko");
				initAsset();
				initDisp();
				SoundManager.PlayBGM("srb_bgm043");
				if (mRenderSetting != null)
				{
					mRenderSetting.Param2Scene();
				}
				AssetUtil.UnloadAssetBundle(null, GetType(), true);
				// A positive mMikoReturn reinitialises quest data, and the QUEST step then waits
				// until GetAllQuestData is non-null again.
				if (mMikoReturn > 0)
				{
					DataManager.InitAllQuestData();
				}
				mStep = STEP.QUEST;
				break;
			// Entering LIVE also re-arms the day-change check.
			case STEP.QUEST:
				if (DataManager.GetAllQuestData() == null)
				{
					break;
				}
				mStep = STEP.LIVE;
				mCheckChangeDay = false;
				break;
			case STEP.LIVE:
				// Each first-use tutorial window opens at most once: only in its mode, only once
				// its panel is active, only when no common window is open, and the tutorial is
				// marked finished in the same frame.
				if (mMode == MODE.PRESENT && mAnmSelector.gameObject.activeSelf &&
					!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMikoPresent) &&
					!CmnWindow.GetInstance().isActive())
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MIKO_PRESENT);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMikoPresent);
				}
				if (mMode == MODE.CRAFT && mGuiCraft.activeSelf &&
					!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMikoCraft) &&
					!CmnWindow.GetInstance().isActive())
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MIKO_CRAFT);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMikoCraft);
				}
				if (mMode == MODE.PWRUPTOP && mAnmPwrupTop.gameObject.activeSelf &&
					!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMikoPowerup) &&
					!CmnWindow.GetInstance().isActive())
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MIKO_POWERUP);
					DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMikoPowerup);
				}
				// decideButton runs before the exit check, so a button that sets mNext this frame
				// leaves the scene before any update below runs.
				decideButton();
				if ((!mScene.activeSelf) || (mNext != CmnMenu.MENU.NONE))
				{
					// On exit, the scene object's own RenderSettingParam is applied and the
					// se_miko cue sheet is released; SLEEP reloads the cue sheet on return.
					IsEnd(true);
					mScene.GetComponent<RenderSettingParam>().Param2Scene();
					SoundManager.UnloadCueSheet("se_miko");
					mStep = STEP.SLEEP;
					break;
				}
				setMenuInfo();
				updateMenu();
				updateMiko();
				updateCenterItem();
				updateRewardInfo();
				updateStoryInfo();
				updateCraft();
				updatePowerup();

				// The GUI camera takes input only when no miko is selected and no craft confirm,
				// buy, info, material or choice window is up, and no power-up confirm or star
				// change is open. The menu is blurred exactly when it is disabled.
				mCamGui.enabled = (mSelMiko == null && !mCraftConfirm && mCraftBuy == 0 &&
					mSelCraftAcs <= 0 && mSelCraftMat <= 0 && !mCraftChoice && !mPupConfirm && !mChgStar);
				CmnMenu.GetInstance().setBlur(!mCamGui.enabled);
				// While SceneAuth is playing, the craft camera and idle stage are hidden and the
				// auth stage is shown; otherwise the reverse.
				mCamCraft.gameObject.SetActive(!SceneAuth.isPlay());
				mStgCraftIdle.SetActive(!SceneAuth.isPlay());
				mStgCraftAuth.SetActive(SceneAuth.isPlay());
				if ((!mCheckChangeDay) && (mCamGui.enabled) && !CmnWindow.GetInstance().isActive())
				{
					NetworkManager.GetInstance().CheckChangeDay();
					mCheckChangeDay = true;
				}
				break;
			// Waits silently until the scene object is active again. Because waking goes to QUEST
			// rather than WAIT, assets are not reloaded; only the display, BGM, cue sheet and
			// render settings are restored.
			case STEP.SLEEP:
				if (mScene.activeSelf)
				{
					mNext = CmnMenu.MENU.NONE;
					IsEnd(false);
					if (mMikoReturn > 0)
					{
						DataManager.InitAllQuestData();
					}
					mStep = STEP.QUEST;
					initDisp();
					SoundManager.PlayBGM("srb_bgm043");
					SoundManager.LoadCueSheet("se_miko");
					if (mRenderSetting != null)
					{
						mRenderSetting.Param2Scene();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Skipped until the scene is LIVE, since the panels it animates are built in WAIT by initDisp.
	/// </summary>
	public override void LateUpdate()
	{
		if (mStep != STEP.LIVE)
		{
			return;
		}

		Color colMark = mSelMark.color;
		Color colAnoun = mSelAnounce.color;
		Color colDrop = mDrpAnounce.color;
		// Marker alpha falls at 5 per second and rises at 3 per second. From fully visible it
		// vanishes in 0.2 s, and it is deactivated once it reaches 0. From 0 it takes about 0.33 s
		// to reach 1.
		if (mSelItem == null)
		{
			colMark.a -= Time.deltaTime * 5.0f;
			if (colMark.a < 0.0f)
			{
				colMark.a = 0.0f;
				mSelMark.gameObject.SetActive(false);
			}
		}
		else
		{
			mSelMark.gameObject.SetActive(true);
			colMark.a += Time.deltaTime * 3.0f;
			if (colMark.a > 1.0f)
			{
				colMark.a = 1.0f;
			}
			// While an item is selected, the marker is moved onto it every frame, so it follows
			// the item when the list scrolls.
			mSelMark.transform.position = mSelItem.transform.position;
		}
		mSelMark.color = colMark;
		// With items listed, the announce label fades out as the marker fades in (marker 0.4 gives
		// announce 0.6). With an empty list, it tracks the marker instead.
		colAnoun.a = (mScrPresent.GetObjNum() > 0) ? (1.0f - colMark.a) : colMark.a;
		mSelAnounce.color = colAnoun;
		colDrop.a = colMark.a;
		mDrpAnounce.color = colDrop;

		// The present window slides at 3600 units per second. It moves left to mPosPrePresent only
		// in PRESENT mode with an item selected and no AUTH in progress; otherwise it moves right
		// to mPosPrePresent + 600. The full 600-unit trip takes 1/6 s.
		Vector3 panel = mWinPrePresent.localPosition;
		float add = Time.deltaTime * 3600;
		if (mMode == MODE.PRESENT && mSelItem != null && mAuth == AUTH.NONE)
		{
			panel.x -= add;
			if (panel.x < mPosPrePresent)
			{
				panel.x = mPosPrePresent;
			}
		}
		else
		{
			panel.x += add;
			if (panel.x > mPosPrePresent + 600)
			{
				panel.x = mPosPrePresent + 600;
			}
		}
		mWinPrePresent.localPosition = panel;

		// The no-item label reuses the marker's fade rates: it fades out at 5 per second while the
		// list has objects and fades in at 3 per second while the list is empty.
		colMark = mNonItem.color;
		if (mScrPresent.GetObjNum() > 0)
		{
			colMark.a -= Time.deltaTime * 5.0f;
			if (colMark.a < 0.0f)
			{
				colMark.a = 0.0f;
			}
		}
		else
		{
			colMark.a += Time.deltaTime * 3.0f;
			if (colMark.a > 1.0f)
			{
				colMark.a = 1.0f;
			}
		}
		mNonItem.color = colMark;
	}
}
