/*
 * Shows a detail panel for one character, built either from a user/info data pair or from PVP
 * medium data. Update runs a step machine: INIT starts the asset loads, WAIT builds the UI once
 * loading ends, and SLEEP waits until the scene root is activated with a SceneMikoInfoParam and
 * then moves to LIVE. In LIVE, mInfoType counts down from -1 to -3 while the data is applied and
 * sounds load, then holds the selected tab (0 or 1). mEnd drives the closing fade. The click
 * handlers only flip fields; each LIVE frame of Update turns those fields into panel visibility
 * and animations.
 */
using AEAuth3;
using System.Collections.Generic;
using UnityEngine;

public class SceneMikoInfo : AbstractScene
{
	/// <summary>
	/// States of Update. INIT and WAIT run once at startup; after that the scene moves between
	/// SLEEP (hidden, waiting for activation) and LIVE (shown).
	/// </summary>
	private enum STEP
	{
		INIT,
		WAIT,
		LIVE,
		SLEEP,
		NONE
	}

	/// <summary>
	/// Current state; IsLive returns true only while this is LIVE.
	/// </summary>
	private STEP mStep;

	/// <summary>
	/// Closing counter. 0 means open. 1 means close requested by ClickReturn or a menu button.
	/// Update then sends any lock change, starts the fade and moves to 2, waits at 2 for the fade
	/// and data updates to end, then reaches 3 and sleeps.
	/// </summary>
	private int mEnd;

	/// <summary>
	/// Negative values are the opening countdown: -1 means data not yet applied, -2 means applied
	/// with the voice load requested, -3 means waiting for loads. 0 is the skill tab and 1 the
	/// profile tab. Click handlers ignore input while this is negative.
	/// </summary>
	private int mInfoType;

	/// <summary>
	/// Name of the skill whose large detail panel is open. Null or empty means it is closed and the
	/// episode text shows instead.
	/// </summary>
	private string mInfoSkill;

	/// <summary>
	/// True while the rich card is in its moved state. ClickRich toggles it by playing
	/// cardrich_move or cardrich_move_back.
	/// </summary>
	private bool mInfoRich;

	/// <summary>
	/// When true, Update hides every child of both rich card roots except "Card". ClickRichCard can
	/// set it only while mInfoRich is true.
	/// </summary>
	private bool mInfoRichCard;

	/// <summary>
	/// Requested menu state. Update compares it with the animation's playAutomatically flag to
	/// decide whether to play MenuIn or MenuOut.
	/// </summary>
	private bool mMenu;

	/// <summary>
	/// Lock state last shown on the guard images. Update redraws them when it differs from
	/// mLockNow.
	/// </summary>
	private bool mLock;

	/// <summary>
	/// Lock state the player has chosen. It starts as the PVP data's lockFlag, and on close a lock
	/// or unlock request is sent only if it differs from that flag.
	/// </summary>
	private bool mLockNow;

	private GameObject mScene;

	private GameObject mMikoInfo;

	private GameObject mMikoInfoCard;

	private GameObject mMikoInfoAll;

	private GameObject mMikoInfoEpisode;

	private GameObject mMikoInfoChara;

	private GameObject mMikoInfoSkill;

	private GameObject mMikoInfoSkillAtk;

	private GameObject mMikoInfoSkillDef;

	private GameObject mMikoInfoSkillHeal;

	private GameObject mMikoInfoSkillInfo;

	/// <summary>
	/// Rich card used for the user/info pair; mRichPvp is the one used for PVP data. Both are
	/// reparented under the "Card" node of the main UI.
	/// </summary>
	private GameObject mRich;

	private CharCardRich mTexRichCard;

	/// <summary>
	/// Voice cue sheet name, set only for non-PVP data. It is loaded during the countdown and
	/// unloaded when the data is cleared.
	/// </summary>
	private string mVoice;

	private NGUIToggle mMikoInfoBtnSkill;

	private NGUIToggle mMikoInfoBtnProfile;

	private GameObject mMikoInfoPvp;

	private GameObject mMikoInfoPvpMat;

	private HsScroll mScrPvp;

	private GameObject mRichPvp;

	private MikoCardRich mTexRichPvp;

	/// <summary>
	/// Holds the template blocks that setPvpInfo clones into the scroll view. It stays inactive
	/// itself.
	/// </summary>
	private GameObject mPvpInfo;

	private GameObject mMikoInfoMenu;

	private UIPanel mPnlMikoInfoMenu;

	private GameObject mMikoInfoMenuBtn;

	private Animation mAnmMikoInfoMenu;

	private UIButton mBtnMikoInfoMenuLvup;

	private UIButton mBtnMikoInfoMenuTake;

	private UIButton mBtnMikoInfoMenuPwrup;

	/// <summary>
	/// Guard image on the PVP menu. mAnmMikoInfoLockMat is its twin on the material panel, and
	/// Update copies every timing value to it.
	/// </summary>
	private NGUIAEImage mAnmMikoInfoLock;

	private GameObject mMikoInfoMenuMat;

	private NGUIAEImage mAnmMikoInfoLockMat;

	private GameObject mMikoReturn;

	private UICamera mCamera;

	/// <summary>
	/// The panel shows when mUserData and mInfoData are both set, or when mPvpData is set. With
	/// neither, LIVE closes the scene.
	/// </summary>
	private UserMediumData mUserData;

	private MediumData mInfoData;

	private UserPvpMediumData mPvpData;

	/// <summary>
	/// View-only mode: hides the menu button and leaves empty ability slots without hint text.
	/// </summary>
	private bool mIsView;

	/// <summary>
	/// Gacha mode: allows the SNS button (unless mIsBS or the rich card is moved), skips the guard
	/// images, and gives the first empty ability slot its own hint text.
	/// </summary>
	private bool mIsGacha;

	private bool mIsBS;

	/// <summary>
	/// Bundles loaded in INIT. initAsset instantiates them by the last part of each path.
	/// </summary>
	private static readonly string[] LoadList = new string[4]
	{
		"HeroSpirit/GUI/GUI_MikoInfo",
		"HeroSpirit/GUI/CardInfo",
		"CardAll/Card_Rich",
		"CardAll/MikoCard_Rich"
	};

	private ShareSocial mShareSocial;

	/// <summary>
	/// Resets every field to the closed state. The scene root is found by this class's type name,
	/// and Update must then start from INIT before any other member is used.
	/// </summary>
	public override void Initialize()
	{
		mScene = GameObject.Find(GetType().ToString());
		mStep = STEP.INIT;
		mEnd = 0;
		mInfoType = -1;
		mInfoSkill = null;
		mInfoRich = false;
		mInfoRichCard = false;
		mUserData = null;
		mInfoData = null;
		mPvpData = null;
		mIsView = false;
		mIsGacha = false;
		mIsBS = false;
		mMenu = false;
		mLock = (mLockNow = false);
	}

	public override void Update()
	{
		switch (mStep)
		{
		case STEP.INIT:
		{
			// Loads at priority 0 if the scene is already visible and at 90 otherwise. WAIT drops
			// the priority to 0 once the scene turns active while loading is still running.
			int num = mScene.activeSelf ? 0 : 90;
			AssetUtil.LoadAssetBundles(LoadList, GetType(), num);
			AssetUtil.LoadSound("se_selector", GetType(), num);
			mStep = STEP.WAIT;
			break;
		}
		case STEP.WAIT:
			// Nothing is built until the scene root is active.
			if (!mScene.activeSelf)
			{
				break;
			}
			if (AssetUtil.IsLoadingAssetBundle(GetType()))
			{
				AssetUtil.ChangeLoadAssetBundlePriority(GetType(), 0);
				break;
			}
			// The UI must exist before initDisp can hide its parts. After that, the step goes to
			// SLEEP, which on the next frame sees the still-active scene and reads the parameters.
			initAsset();
			initDisp();
			AssetUtil.UnloadAssetBundle(null, GetType(), false);
			mStep = STEP.SLEEP;
			mCamera.enabled = false;
			mMikoInfo.SetActive(false);
			break;
		case STEP.LIVE:
			// A close request from the common menu is handled the same way as the return button.
			if (CmnMenu.GetInstance().getInfoClose())
			{
				ClickReturn();
			}
			// Input is taken only after the opening countdown and while no close is in progress.
			mCamera.enabled = mInfoType >= 0 && mEnd <= 0;
			// Closing path, entered when the root was deactivated elsewhere, a close was
			// requested, or there is no data to show.
			if (!mScene.activeSelf || mEnd > 0 || ((mUserData == null || mInfoData == null) && mPvpData == null))
			{
				if (mEnd == 1)
				{
					// The server lock request is sent only once at close and only if the choice
					// changed; its direction follows the current server-side flag.
					if (mPvpData != null && mPvpData.lockFlag != mLockNow)
					{
						if (mPvpData.lockFlag)
						{
							DataManager.GetPvpMediumManager().RequestActionUnLock(mPvpData.dbid);
						}
						else
						{
							DataManager.GetPvpMediumManager().RequestActionLock(mPvpData.dbid);
						}
					}
					SceneManager.GetInstance().Fade = true;
					mEnd++;
				}
				else if (mEnd == 2 && !SceneManager.GetInstance().Fade && !DataManager.IsUpdating())
				{
					mEnd++;
				}
				// Sleeps and clears the data. Because the data is now null, the else branch
				// further down also runs in this same call and deactivates the scene root.
				if (!mScene.activeSelf || mEnd > 2 || ((mUserData == null || mInfoData == null) && mPvpData == null))
				{
					SoundManager.UnloadCueSheet("se_selector");
					mUserData = null;
					mInfoData = null;
					mPvpData = null;
					mStep = STEP.SLEEP;
					mCamera.enabled = false;
					mMikoInfo.SetActive(false);
					SceneManager.GetInstance().Fade = false;
				}
			}
			if (mUserData != null && mInfoData != null || mPvpData != null)
			{
				// Countdown step 1 (-1 to -2): resets the per-view flags and fills the panel for
				// the kind of data given.
				if (mInfoType == -1)
				{
					mInfoType--;
					mInfoSkill = null;
					mInfoRich = false;
					mInfoRichCard = false;
					mMenu = false;
					mLock = false;
					if (mPvpData == null)
					{
						mLockNow = false;
						mMikoInfoAll.SetActive(true);
						mMikoInfoPvp.SetActive(false);
						mMikoInfoPvpMat.SetActive(false);
						setMikoInfo();
						mTexRichCard.miko = mInfoData;
						DataManager.clrNewMiko(mInfoData.id);
					}
					else
					{
						mLockNow = mPvpData.lockFlag;
						mMikoInfoAll.SetActive(false);
						PvpMediumData pvpMediumData = mPvpData.GetPvpMediumData();
						// A null medium record still shows the normal PVP panel. Only an almighty
						// soul-arts medium switches to the material panel instead.
						mMikoInfoPvp.SetActive(pvpMediumData == null || !pvpMediumData.IsAlmightySoulArts());
						mMikoInfoPvpMat.SetActive(!mMikoInfoPvp.activeSelf);
						setPvpInfo();
						mTexRichPvp.info = mPvpData;
						// The new-card flag is cleared only when SceneHeroSpirit is the active
						// scene.
						if (SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroSpirit)))
						{
							DataManager.GetPvpMediumManager().clrNewCard(mPvpData.dbid);
						}
					}
				}
				else if (mInfoType == -2)
				{
					mInfoType--;
					// Countdown step 2 (-2 to -3): a voice sheet is looked up only for non-PVP
					// data, and the load is queued under this scene type.
					mVoice = ((mPvpData != null) ? null : SoundManager.CharaIdToSheet(mInfoData.id, CharController.CHAR_TYPE.HERO));
					if (!string.IsNullOrEmpty(mVoice))
					{
						AssetUtil.LoadSound(mVoice, GetType(), 0);
					}
				}
				else if (mInfoType == -3 && !AssetUtil.IsLoadingAssetBundle(GetType()) && mTexRichCard.isDisp() && mTexRichPvp.isDisp() && !SceneManager.GetInstance().Fade)
				{
					SceneManager.GetInstance().Fade = false;
					mMikoInfo.SetActive(true);
					if (!string.IsNullOrEmpty(mVoice))
					{
						SoundManager.LoadCueSheet(mVoice);
					}
					if (mPvpData == null)
					{
						mRich.SetActive(true);
						mRichPvp.SetActive(false);
					}
					else
					{
						mRich.SetActive(false);
						mRichPvp.SetActive(true);
					}
					mInfoType = 0;
					mCamera.enabled = true;
					mScrPvp.resetScroll(0f);
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
				}
				// The close button hides while the rich card is moved, because ClickReturn would
				// only move it back.
				mMikoReturn.SetActive(!mInfoRich && mInfoType >= 0);
				ProjectUtil.findObj(mMikoInfoPvp.transform, "Btn_sns").gameObject.SetActive(mIsGacha && !mIsBS && !mInfoRich);
			}
			else
			{
				// No data: resets to the countdown start and deactivates the scene root, so SLEEP
				// waits for the next activation.
				mEnd = 0;
				if (mInfoType != -1)
				{
					mTexRichCard.miko = null;
					mInfoType = -1;
					mInfoSkill = null;
					mRich.SetActive(false);
					mRichPvp.SetActive(false);
					mScene.SetActive(false);
				}
				if (!string.IsNullOrEmpty(mVoice))
				{
					SoundManager.UnloadCueSheet(mVoice);
					mVoice = null;
				}
			}
			// Panel visibility is rebuilt every frame from mInfoType and mInfoSkill. The skill
			// bars show on tab 0 (and during the countdown), the profile shows on tab 1, and the
			// skill detail replaces the episode text.
			mMikoInfoEpisode.SetActive(string.IsNullOrEmpty(mInfoSkill));
			mMikoInfoSkill.SetActive(mInfoType <= 0);
			mMikoInfoChara.SetActive(mInfoType > 0);
			mMikoInfoSkillInfo.SetActive(!string.IsNullOrEmpty(mInfoSkill));
			// In card-only mode only the "Card" child stays visible; otherwise all children are
			// shown.
			foreach (Transform item in mRich.transform)
			{
				item.gameObject.SetActive(item.name == "Card" || !mInfoRichCard);
			}
			foreach (Transform item2 in mRichPvp.transform)
			{
				item2.gameObject.SetActive(item2.name == "Card" || !mInfoRichCard);
			}
			// The menu appears only after the countdown, and its button is hidden in view mode.
			mMikoInfoMenu.SetActive(mInfoType >= 0);
			mMikoInfoMenuMat.SetActive(mMikoInfoMenu.activeSelf);
			mMikoInfoMenuBtn.SetActive(!mIsView);
			// playAutomatically works as the menu-is-in flag. Opening raises the panel to depth
			// 18000 and sorting order 8000 and plays MenuIn; closing restores 16000 and 6000,
			// plays MenuOut, and deactivates the object once ProjectUtil.isAnimation reports the
			// animation has ended.
			if (mMikoInfoMenuBtn.activeSelf && mMenu)
			{
				if (!mAnmMikoInfoMenu.gameObject.activeSelf || !mAnmMikoInfoMenu.playAutomatically)
				{
					mPnlMikoInfoMenu.depth = 18000;
					mPnlMikoInfoMenu.sortingOrder = 8000;
					mAnmMikoInfoMenu.gameObject.SetActive(true);
					mAnmMikoInfoMenu.Play("MenuIn");
					mAnmMikoInfoMenu.playAutomatically = true;
					SoundManager.Play("srb_se_dialog_disp", false, null, false);
				}
			}
			else if (mAnmMikoInfoMenu.gameObject.activeSelf)
			{
				if (mAnmMikoInfoMenu.playAutomatically)
				{
					mPnlMikoInfoMenu.depth = 16000;
					mPnlMikoInfoMenu.sortingOrder = 6000;
					mAnmMikoInfoMenu.Play("MenuOut");
					mAnmMikoInfoMenu.playAutomatically = false;
					SoundManager.Play("srb_se_dialog_close", false, null, false);
				}
				else if (!ProjectUtil.isAnimation(mAnmMikoInfoMenu))
				{
					mAnmMikoInfoMenu.gameObject.SetActive(false);
				}
			}
			// Refreshes the guard images for PVP data outside gacha mode, when the lock choice
			// changes or on the first frame after initDisp, which leaves autoPlay false.
			if (mMikoInfoMenu.activeSelf && !mIsGacha && mPvpData != null && ((mLock != mLockNow) | !mAnmMikoInfoLock.autoPlay))
			{
				mLock = mLockNow;
				mAnmMikoInfoLock.gameObject.SetActive(true);
				// If the guard is already running, a change sets an in/out range: 0 to 1/3 when
				// locking, 1/3 to 2/3 when unlocking. On first display, all three times collapse
				// to one point: 1/3 when locked, 0 when unlocked.
				if (mLock)
				{
					if (mAnmMikoInfoLock.autoPlay)
					{
						float playTime = (mAnmMikoInfoLock.playInTime = (mAnmMikoInfoLock.playOutTime = 0f));
						mAnmMikoInfoLock.playTime = playTime;
						mAnmMikoInfoLock.playOutTime = 1f / 3f;
					}
					else
					{
						float playInTime = (mAnmMikoInfoLock.playOutTime = 1f / 3f);
						float playInTime2 = (mAnmMikoInfoLock.playTime = playInTime);
						mAnmMikoInfoLock.playInTime = playInTime2;
					}
				}
				else if (mAnmMikoInfoLock.autoPlay)
				{
					float playTime = (mAnmMikoInfoLock.playInTime = 1f / 3f);
					mAnmMikoInfoLock.playTime = playTime;
					mAnmMikoInfoLock.playOutTime = 2f / 3f;
				}
				else
				{
					float playInTime = (mAnmMikoInfoLock.playOutTime = 0f);
					float playInTime2 = (mAnmMikoInfoLock.playTime = playInTime);
					mAnmMikoInfoLock.playInTime = playInTime2;
				}
				// Marks the guard as initialised so only lock changes trigger this block again,
				// then mirrors its values onto the material-panel copy.
				mAnmMikoInfoLock.autoPlay = true;
				mAnmMikoInfoLockMat.gameObject.SetActive(true);
				mAnmMikoInfoLockMat.autoPlay = mAnmMikoInfoLock.autoPlay;
				mAnmMikoInfoLockMat.playTime = mAnmMikoInfoLock.playTime;
				mAnmMikoInfoLockMat.playInTime = mAnmMikoInfoLock.playInTime;
				mAnmMikoInfoLockMat.playOutTime = mAnmMikoInfoLock.playOutTime;
			}
			break;
		// SLEEP: on activation it starts the fade, hides the panel and resets the display before
		// reading the parameters.
		case STEP.SLEEP:
			if (mScene.activeSelf)
			{
				SceneManager.GetInstance().Fade = true;
				mMikoInfo.SetActive(false);
				initDisp();
				// With no parameter object, all data is cleared, so LIVE takes the closing path on
				// its first frame.
				if (mSceneParam == null)
				{
					mUserData = null;
					mInfoData = null;
					mPvpData = null;
					mIsView = false;
					mIsGacha = false;
				}
				else
				{
					SceneMikoInfoParam sceneMikoInfoParam = mSceneParam as SceneMikoInfoParam;
					mUserData = sceneMikoInfoParam.userData;
					mInfoData = sceneMikoInfoParam.infoData;
					mPvpData = sceneMikoInfoParam.pvpData;
					mIsView = sceneMikoInfoParam.isView;
					mIsGacha = sceneMikoInfoParam.isGacha;
					mIsBS = sceneMikoInfoParam.isBS;
					// retmode is reset on each open, so it stays NONE unless a menu button sets it
					// before close.
					sceneMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.NONE;
				}
				mEnd = 0;
				mStep = STEP.LIVE;
				SoundManager.LoadCueSheet("se_selector");
			}
			break;
		}
	}

	/// <summary>
	/// Instantiates the four bundles under the scene root and looks up every node Update needs. It
	/// trims and reparents the rich cards, attaches scroll, toggle and click components, and
	/// registers all click handlers. Must run once, before initDisp or Update's LIVE step.
	/// </summary>
	private void initAsset()
	{
		mMikoInfo = AssetUtil.InstantiateAssetBundle("GUI_MikoInfo", mScene.transform);
		mPvpInfo = AssetUtil.InstantiateAssetBundle("CardInfo", mScene.transform);
		mRich = AssetUtil.InstantiateAssetBundle("Card_Rich", mScene.transform);
		mRichPvp = AssetUtil.InstantiateAssetBundle("MikoCard_Rich", mScene.transform);
		mVoice = null;
		// The handlers below play their own sounds through SoundManager, so the prefab's sound
		// components are removed.
		ProjectUtil.destroyComponent<UIPlaySound>(mMikoInfo.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(mPvpInfo.transform);
		mMikoReturn = ProjectUtil.findObj(mMikoInfo.transform, "Btn_Close").gameObject;
		mMikoInfoCard = ProjectUtil.findObj(mMikoInfo.transform, "Card").gameObject;
		mMikoInfoAll = ProjectUtil.findObj(mMikoInfo.transform, "RightAll").gameObject;
		mMikoInfoEpisode = ProjectUtil.findObj(mMikoInfoAll.transform, "CharEpisode").gameObject;
		SceneHeroInfo.setText(ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoEpisode, "txt_story"), " \n ");
		mMikoInfoChara = ProjectUtil.findObj(mMikoInfoAll.transform, "CharmoreInfo").gameObject;
		mMikoInfoSkill = ProjectUtil.findObj(mMikoInfoAll.transform, "SkillAll").gameObject;
		mMikoInfoSkillAtk = ProjectUtil.findObj(mMikoInfoSkill.transform, "SkillBar_atk").gameObject;
		mMikoInfoSkillDef = ProjectUtil.findObj(mMikoInfoSkill.transform, "SkillBar_def").gameObject;
		mMikoInfoSkillHeal = ProjectUtil.findObj(mMikoInfoSkill.transform, "SkillBar_hea").gameObject;
		mMikoInfoSkillInfo = ProjectUtil.findObj(mMikoInfoAll.transform, "SkillInfo_big").gameObject;
		mMikoInfoPvp = ProjectUtil.findObj(mMikoInfo.transform, "CardInfoAll").gameObject;
		// The PVP list scrolls vertically. Its content is rebuilt by setPvpInfo, which also sets
		// the scroll size.
		mScrPvp = ProjectUtil.findObj(mMikoInfoPvp.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		mScrPvp.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrPvp.setOff(340f);
		mMikoInfoPvpMat = ProjectUtil.findObj(mMikoInfo.transform, "LevelUpInfoAll").gameObject;
		ProjectUtil.SetLayer(mRich, mMikoInfo.layer);
		ProjectUtil.SetLayer(mRichPvp, mMikoInfo.layer);
		// Children are collected first and destroyed afterwards, so the transform enumeration is
		// not changed in the middle of the loop.
		List<Transform> list = new List<Transform>();
		foreach (Transform item in mRich.transform)
		{
			// Card and Frame are kept but start hidden. Inside "option" only txt_heroname is kept,
			// and every other child of the rich card is destroyed.
			if (item.name == "Card" || item.name == "Frame")
			{
				item.gameObject.SetActive(false);
				continue;
			}
			if (item.name == "option")
			{
				item.gameObject.SetActive(false);
				{
					foreach (Transform item2 in item)
					{
						if (item2.name != "txt_heroname")
						{
							list.Add(item2);
						}
					}
					continue;
				}
			}
			list.Add(item);
		}
		foreach (Transform item3 in list)
		{
			ProjectUtil.destroyObj(item3.gameObject);
		}
		// Both rich cards become children of the same "Card" node, so ClickRich finds the same
		// Animation through either one's parent.
		mRich.transform.SetParent(mMikoInfoCard.transform, false);
		mTexRichCard = ProjectUtil.findObj(mRich.transform, "Card").gameObject.AddComponent<CharCardRich>();
		mTexRichCard.info = null;
		mRichPvp.transform.SetParent(mMikoInfoCard.transform, false);
		mTexRichPvp = ProjectUtil.findObj(mRichPvp.transform, "Card").gameObject.AddComponent<MikoCardRich>();
		mTexRichPvp.info = null;
		ProjectUtil.SetLayer(mPvpInfo, mMikoInfo.layer);
		// Added to the templates so every clone made by setPvpInfo can drag the scroll view.
		foreach (Transform item4 in mPvpInfo.transform)
		{
			item4.gameObject.AddComponent<HsDragScroll>();
		}
		mPvpInfo.SetActive(false);
		mMikoInfoMenu = ProjectUtil.findObj(mMikoInfoPvp.transform, "MikoInfoMenu").gameObject;
		mPnlMikoInfoMenu = mMikoInfoMenu.GetComponent<UIPanel>();
		mMikoInfoMenuBtn = ProjectUtil.findObj(mMikoInfoMenu.transform, "Btn_Menu").gameObject;
		mAnmMikoInfoMenu = ProjectUtil.GetComponentFromObj<Animation>(mMikoInfoMenu, "Anim");
		ProjectUtil.initAnimation(mAnmMikoInfoMenu);
		mBtnMikoInfoMenuLvup = ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoMenu.transform, "Btn_ArtPowerup");
		mBtnMikoInfoMenuTake = ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoMenu.transform, "Btn_InheritArt");
		mBtnMikoInfoMenuPwrup = ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoMenu.transform, "Btn_MikoArtPowerup");
		mAnmMikoInfoLock = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mMikoInfoMenu, "MikoinfoGuard");
		// Equalising the three times with autoPlay false puts the guard in its initial state,
		// which Update's guard block detects.
		mAnmMikoInfoLock.autoPlay = false;
		float playTime = (mAnmMikoInfoLock.playInTime = mAnmMikoInfoLock.playOutTime);
		mAnmMikoInfoLock.playTime = playTime;
		mMikoInfoMenuMat = ProjectUtil.findObj(mMikoInfoPvpMat.transform, "MikoInfoMenu").gameObject;
		mAnmMikoInfoLockMat = ProjectUtil.GetComponentFromObj<NGUIAEImage>(mMikoInfoMenuMat, "MikoinfoGuard");
		mAnmMikoInfoLockMat.autoPlay = false;
		float playTime2 = (mAnmMikoInfoLockMat.playInTime = mAnmMikoInfoLockMat.playOutTime);
		mAnmMikoInfoLockMat.playTime = playTime2;
		// Hidden labels that store each skill's full description. setSkill writes them and
		// ClickInfoSkill copies them to the detail panel.
		mMikoInfoSkillAtk.AddComponent<UILabel>().enabled = false;
		mMikoInfoSkillDef.AddComponent<UILabel>().enabled = false;
		mMikoInfoSkillHeal.AddComponent<UILabel>().enabled = false;
		// The SNS button starts active here, but Update sets its visibility every LIVE frame.
		EventDelegate.Add(ProjectUtil.findObj(mMikoInfoPvp.transform, "Btn_sns").GetComponent<UIButton>().onClick, ClickSNSShare);
		ProjectUtil.findObj(mMikoInfoPvp.transform, "Btn_sns").gameObject.SetActive(true);
		mShareSocial = mMikoInfoPvp.gameObject.AddComponent<ShareSocial>();
		mCamera = ProjectUtil.GetComponentFromObj<UICamera>(mMikoInfo, "UICamera");
		mMikoInfoBtnSkill = ProjectUtil.findObj(mMikoInfoAll.transform, "Btn_skill").gameObject.AddComponent<NGUIToggle>();
		mMikoInfoBtnProfile = ProjectUtil.findObj(mMikoInfoAll.transform, "Btn_profile").gameObject.AddComponent<NGUIToggle>();
		mMikoInfoBtnSkill.add(ClickInfoSkillAll);
		mMikoInfoBtnProfile.add(ClickInfoProfile);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mMikoInfoAll, "Btn_voice").onClick, ClickInfoVoice);
		mMikoInfoSkillAtk.AddComponent<NGUIOnClick>().add(ClickInfoSkill);
		mMikoInfoSkillDef.AddComponent<NGUIOnClick>().add(ClickInfoSkill);
		mMikoInfoSkillHeal.AddComponent<NGUIOnClick>().add(ClickInfoSkill);
		mMikoInfoSkillInfo.AddComponent<NGUIOnClick>().add(ClickInfoSkillClose);
		mRich.AddComponent<NGUIOnClick>().add(ClickRich);
		mRichPvp.AddComponent<NGUIOnClick>().add(ClickRich);
		ProjectUtil.findObj(mMikoInfoCard.transform, "bg").gameObject.AddComponent<NGUIOnClick>().add(ClickRichCard);
		EventDelegate.Add(mMikoReturn.GetComponent<UIButton>().onClick, ClickReturn);
		EventDelegate.Add(mMikoInfoMenuBtn.GetComponent<UIButton>().onClick, ClickInfoMenu);
		ProjectUtil.findObj(mAnmMikoInfoMenu.transform, "blackover").gameObject.AddComponent<NGUIOnClick>().add(ClickInfoMenuClose);
		EventDelegate.Add(mBtnMikoInfoMenuLvup.onClick, ClickInfoMenuLvup);
		EventDelegate.Add(mBtnMikoInfoMenuTake.onClick, ClickInfoMenuTake);
		EventDelegate.Add(mBtnMikoInfoMenuPwrup.onClick, ClickInfoMenuPwrup);
		// All four lock/unlock buttons share one handler that flips mLockNow.
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoLock.transform, "Btn_Lock").onClick, ClickInfoMenuLock);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoLock.transform, "Btn_UnLock").onClick, ClickInfoMenuLock);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoLockMat.transform, "Btn_Lock").onClick, ClickInfoMenuLock);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mAnmMikoInfoLockMat.transform, "Btn_UnLock").onClick, ClickInfoMenuLock);
	}

	/// <summary>
	/// Returns every part of the panel to hidden: skill tab selected, menu at its lower depth and
	/// closed, guards back to autoPlay false. Called before each opening so no state from the
	/// previous character stays visible.
	/// </summary>
	private void initDisp()
	{
		mMikoInfoAll.SetActive(false);
		mMikoInfoPvp.SetActive(false);
		mMikoInfoPvpMat.SetActive(false);
		mMikoInfoEpisode.SetActive(false);
		mMikoInfoSkill.SetActive(false);
		mMikoInfoChara.SetActive(false);
		mMikoInfoSkillInfo.SetActive(false);
		mRich.SetActive(false);
		mRichPvp.SetActive(false);
		mMikoReturn.SetActive(false);
		mMikoInfoBtnSkill.set(true);
		mMikoInfoBtnProfile.set(false);
		mMikoInfoMenu.SetActive(false);
		mMikoInfoMenuBtn.SetActive(false);
		mMikoInfoMenuMat.SetActive(false);
		mPnlMikoInfoMenu.depth = 16000;
		mPnlMikoInfoMenu.sortingOrder = 6000;
		mAnmMikoInfoMenu.gameObject.SetActive(false);
		mAnmMikoInfoMenu.playAutomatically = false;
		mAnmMikoInfoLock.gameObject.SetActive(false);
		mAnmMikoInfoLock.autoPlay = false;
		float playInTime = (mAnmMikoInfoLock.playInTime = mAnmMikoInfoLock.playOutTime);
		mAnmMikoInfoLock.playTime = playInTime;
		mAnmMikoInfoLockMat.gameObject.SetActive(false);
		mAnmMikoInfoLockMat.autoPlay = false;
		float playInTime2 = (mAnmMikoInfoLockMat.playInTime = mAnmMikoInfoLockMat.playOutTime);
		mAnmMikoInfoLockMat.playTime = playInTime2;
	}

	/// <summary>
	/// Fills the profile and skill labels from mUserData and mInfoData. classSkillList must have at
	/// least three entries, because indices 0, 1 and 2 feed the attack, defence and heal bars.
	/// </summary>
	private void setMikoInfo()
	{
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoAll, "num_lv").text = mUserData.level.ToString();
		SceneHeroInfo.setText(ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoEpisode, "txt_story"), mInfoData.backgroundText);
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_age").text = mInfoData.age + "歳";
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_birthday").text = mInfoData.birthday;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_tall").text = mInfoData.height;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_like").text = mInfoData.favorite;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_hate").text = mInfoData.dislike;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_hobby").text = mInfoData.hobby;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_illustrator").text = mInfoData.illustratorName;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_castname").text = mInfoData.castName;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoChara, "txt_writer").text = mInfoData.writerName;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkill, "num_lv").text = mUserData.level.ToString();
		setSkill(mInfoData.classSkillList[0], mMikoInfoSkillAtk);
		setSkill(mInfoData.classSkillList[1], mMikoInfoSkillDef);
		setSkill(mInfoData.classSkillList[2], mMikoInfoSkillHeal);
	}

	/// <summary>
	/// Instantiates the skill object named by the data to read its parameters, writes the
	/// description, name, level, cooldown and icon into the bar, then destroys the temporary
	/// object.
	/// </summary>
	private void setSkill(MediumData.ClassSkillData dat, GameObject inf)
	{
		GameObject skill = CharBattleUtil.GetSkill(dat.actionObjectName);
		ActionParamBase component = skill.GetComponent<ActionParamBase>();
		AbnormalStatus[] components = skill.GetComponents<AbnormalStatus>();
		inf.GetComponent<UILabel>().text = SceneHeroInfo.actionSklMsg(dat.actionText, component, components, mUserData.skillLevel);
		ProjectUtil.GetComponentFromObj<UILabel>(inf, "txt_skill").text = dat.actionName;
		ProjectUtil.GetComponentFromObj<UILabel>(inf, "num_lv").text = mUserData.skillLevel.ToString();
		UILabel componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(inf, "num_ct");
		// Cooldown text: blank without an ActionParamBase, the base value when cooldown does not
		// grow with level, otherwise a value computed from growthRate and the user's skill level.
		if (component == null)
		{
			componentFromObj.text = string.Empty;
		}
		else if ((component.growthMask & ActionParamBase.GROWTH.COOLDOWN_TIME) == 0)
		{
			componentFromObj.text = component.coolDownTime.ToString();
		}
		else
		{
			componentFromObj.text = SceneHeroInfo.calcGrowthCT(component.coolDownTime, component.growthRate, mUserData.skillLevel);
		}
		ProjectUtil.GetComponentFromObj<UISprite>(inf, "icon_skill").spriteName = ((component == null) ? null : component.GetSkillIconName());
		Object.Destroy(skill);
	}

	/// <summary>
	/// Rebuilds the PVP scroll list by clearing it and then stacking cloned template blocks from
	/// the top down: formation title and formation, soul-arts title and art, then an ability title
	/// and one row per slot. It also enables or disables the menu buttons based on what it finds.
	/// </summary>
	private void setPvpInfo()
	{
		Transform transform = ProjectUtil.findObj(mMikoInfoPvp.transform, "ScrollView");
		List<Transform> list = new List<Transform>();
		foreach (Transform item in transform)
		{
			list.Add(item);
		}
		foreach (Transform item2 in list)
		{
			ProjectUtil.destroyObj(item2.gameObject);
		}
		PvpMediumData pvpMediumData = mPvpData.GetPvpMediumData();
		// Running y offset of the next block's top edge. Each block is centred half its collider
		// height below that edge, and the edge then moves down by the other half. For example, a
		// 40-high title sits at -20, and a 100-high block after it sits at -90, leaving the offset
		// at -140.
		float num = 0f;
		if (pvpMediumData != null)
		{
			PvpCryptData pvpCryptData = mPvpData.GetPvpCryptData();
			// The formation index comes from crypt data by rarity, or 0 when there is no crypt
			// data.
			TacticalFormData.TacticalFormParam tacticalFormParam = TacticalForm.GetTacticalFormParam((pvpCryptData != null) ? pvpCryptData.GetTacticalFormIndexByRarelity(pvpMediumData.rarelity) : 0);
			Transform transform2 = ProjectUtil.findObj(mPvpInfo.transform, "MikoFormation_title");
			transform2 = Object.Instantiate(transform2.gameObject).transform;
			transform2.SetParent(transform, false);
			float num2 = transform2.GetComponent<BoxCollider>().size.y * 0.5f;
			num -= num2;
			transform2.localPosition = new Vector3(0f, num, 0f);
			num -= num2;
			transform2 = ProjectUtil.findObj(mPvpInfo.transform, "MikoFormation");
			transform2 = Object.Instantiate(transform2.gameObject).transform;
			transform2.SetParent(transform, false);
			UILabel componentFromObj = ProjectUtil.GetComponentFromObj<UILabel>(transform2, "txt_mikoart_name");
			componentFromObj.text = tacticalFormParam.formName;
			UISprite componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(transform2, "Rarity");
			switch (pvpMediumData.rarelity)
			{
			case CharController.RARELITY.C:
				componentFromObj2.spriteName = "fnt_rarity_c";
				break;
			case CharController.RARELITY.UC:
				componentFromObj2.spriteName = "fnt_rarity_uc";
				break;
			case CharController.RARELITY.R:
				componentFromObj2.spriteName = "fnt_rarity_r";
				break;
			case CharController.RARELITY.SR:
				componentFromObj2.spriteName = "fnt_rarity_sr";
				break;
			case CharController.RARELITY.SSR:
				componentFromObj2.spriteName = "fnt_rarity_ssr";
				break;
			default:
				componentFromObj2.spriteName = string.Empty;
				break;
			}
			// Walks position_eff01, position_eff02, … until a sprite is not found. Positions past
			// the parameter array get no effects and are drawn grey.
			int num3 = 0;
			while (true)
			{
				componentFromObj2 = ProjectUtil.GetComponentFromObj<UISprite>(transform2, "position_eff0" + (num3 + 1));
				if (componentFromObj2 == null)
				{
					break;
				}
				int num4 = 0;
				int num5 = 0;
				List<string> list2 = new List<string>();
				if (tacticalFormParam.param != null && num3 < tacticalFormParam.param.Length)
				{
					TacticalFormData.TacticalFormParamOne param = tacticalFormParam.GetParam(num3, UserUtil.GetMaxTacticalFormLevel());
					// Coefficient to percent change, rounded: 1.15 gives (int)115.5 - 100 = 15,
					// shown as "+15%"; 0.9 gives (int)90.5 - 100 = -10, where the negative number
					// supplies its own minus sign.
					int num6 = (int)(param.hpCoeff * 100f + 0.5f) - 100;
					if (num6 > 0)
					{
						num4++;
						list2.Add("HP+" + num6 + "%");
					}
					else if (num6 < 0)
					{
						num5++;
						list2.Add("HP" + num6 + "%");
					}
					num6 = (int)(param.physicsAttackCoeff * 100f + 0.5f) - 100;
					if (num6 > 0)
					{
						num4++;
						list2.Add("物攻+" + num6 + "%");
					}
					else if (num6 < 0)
					{
						num5++;
						list2.Add("物攻" + num6 + "%");
					}
					num6 = (int)(param.physicsDefenceCoeff * 100f + 0.5f) - 100;
					if (num6 > 0)
					{
						num4++;
						list2.Add("物防+" + num6 + "%");
					}
					else if (num6 < 0)
					{
						num5++;
						list2.Add("物防" + num6 + "%");
					}
					num6 = (int)(param.magicAttackCoeff * 100f + 0.5f) - 100;
					if (num6 > 0)
					{
						num4++;
						list2.Add("魔攻+" + num6 + "%");
					}
					else if (num6 < 0)
					{
						num5++;
						list2.Add("魔攻" + num6 + "%");
					}
					num6 = (int)(param.magicDefenceCoeff * 100f + 0.5f) - 100;
					if (num6 > 0)
					{
						num4++;
						list2.Add("魔防+" + num6 + "%");
					}
					else if (num6 < 0)
					{
						num5++;
						list2.Add("魔防" + num6 + "%");
					}
				}
				// Colour by effect mix: gains only is blue, losses only is red, both is yellow,
				// none is grey. Each case pairs a fill colour with a darker label outline colour.
				Color white = Color.white;
				if (num4 > 0)
				{
					if (num5 > 0)
					{
						componentFromObj2.color = ProjectUtil.GetColorFromInt(255, 216, 43, 255);
						white = ProjectUtil.GetColorFromInt(112, 91, 0, 255);
					}
					else
					{
						componentFromObj2.color = ProjectUtil.GetColorFromInt(43, 199, 255, 255);
						white = ProjectUtil.GetColorFromInt(0, 113, 153, 255);
					}
				}
				else if (num5 > 0)
				{
					componentFromObj2.color = ProjectUtil.GetColorFromInt(255, 79, 44, 255);
					white = ProjectUtil.GetColorFromInt(151, 25, 0, 255);
				}
				else
				{
					componentFromObj2.color = ProjectUtil.GetColorFromInt(67, 67, 67, 255);
					white = ProjectUtil.GetColorFromInt(67, 67, 67, 255);
				}
				ProjectUtil.findObj(componentFromObj2.transform, "img_yaji_up").gameObject.SetActive(num4 > 0 && num5 <= 0);
				ProjectUtil.findObj(componentFromObj2.transform, "img_yaji_down").gameObject.SetActive(num4 <= 0 && num5 > 0);
				ProjectUtil.findObj(componentFromObj2.transform, "img_yaji_updown").gameObject.SetActive(num4 > 0 && num5 > 0);
				// Only the first two effect strings fit; any more are not shown.
				for (int i = 0; i < 2; i++)
				{
					UILabel componentFromObj3 = ProjectUtil.GetComponentFromObj<UILabel>(componentFromObj2.transform, "txt_eff0" + (i + 1));
					componentFromObj3.effectColor = white;
					componentFromObj3.text = ((i < list2.Count) ? list2[i] : string.Empty);
				}
				num3++;
			}
			// The formation block is placed after its contents are filled in, using its own
			// collider height.
			num2 = transform2.GetComponent<BoxCollider>().size.y * 0.5f;
			num -= num2;
			transform2.localPosition = new Vector3(0f, num, 0f);
			num -= num2;
		}
		bool flag = false;
		// The soul-arts block appears only when the medium has a soul-arts action object name.
		if (pvpMediumData != null && !string.IsNullOrEmpty(pvpMediumData.pvpSoulArts.actionObjectName))
		{
			Transform transform3 = ProjectUtil.findObj(mPvpInfo.transform, "MikoAtr_title");
			transform3 = Object.Instantiate(transform3.gameObject).transform;
			transform3.SetParent(transform, false);
			float num6 = transform3.GetComponent<BoxCollider>().size.y * 0.5f;
			num -= num6;
			transform3.localPosition = new Vector3(0f, num, 0f);
			num -= num6;
			transform3 = ProjectUtil.findObj(mPvpInfo.transform, "MikoArt");
			transform3 = Object.Instantiate(transform3.gameObject).transform;
			transform3.SetParent(transform, false);
			GameObject skill = CharBattleUtil.GetSkill(pvpMediumData.pvpSoulArts.actionObjectName);
			SoulArtsParameter[] array = ((skill == null) ? null : skill.GetComponents<SoulArtsParameter>());
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "txt_mikoart_name").text = pvpMediumData.pvpSoulArts.actionName;
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "txt_info").text = SceneHeroInfo.soulartsSklMsg(pvpMediumData.pvpSoulArts.actionText, array, mPvpData.soulArtsLevel, calcOnly: false);
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "num_lv").text = mPvpData.soulArtsLevel.ToString().PadLeft(2);
			// A negative cost is shown as "ALL". Numbers are padded to two characters.
			ProjectUtil.GetComponentFromObj<UILabel>(transform3, "num_cost").text = ((pvpMediumData.pvpSoulArts.cost >= 0) ? pvpMediumData.pvpSoulArts.cost.ToString().PadLeft(2) : "ALL");
			UISprite componentFromObj4 = ProjectUtil.GetComponentFromObj<UISprite>(transform3, "img_atc");
			UISprite componentFromObj5 = ProjectUtil.GetComponentFromObj<UISprite>(transform3, "img_art");
			if (array == null || array.Length <= 0)
			{
				componentFromObj4.spriteName = null;
				componentFromObj5.spriteName = null;
			}
			else
			{
				// Power-up is allowed only if the skill has soul-arts parameters and its level is
				// below the server's maximum.
				if (mPvpData.soulArtsLevel < DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpSoulartsLevel)
				{
					flag = true;
				}
				componentFromObj4.spriteName = string.Empty;
				// Uses the last non-empty skill type name, but stops at the first one containing
				// "atack". A name of five or more characters is reduced to its last five and given
				// the icon_skillkind_ prefix; a shorter one is kept as it is.
				for (int j = 0; j < array.Length; j++)
				{
					string skillTypeName = array[j].GetSkillTypeName();
					if (!string.IsNullOrEmpty(skillTypeName))
					{
						componentFromObj4.spriteName = skillTypeName;
						if (componentFromObj4.spriteName.Contains("atack"))
						{
							break;
						}
					}
				}
				if (componentFromObj4.spriteName.Length >= 5)
				{
					componentFromObj4.spriteName = "icon_skillkind_" + componentFromObj4.spriteName.Substring(componentFromObj4.spriteName.Length - 5);
				}
				componentFromObj5.spriteName = array[0].GetSkillIconName();
			}
			if (skill != null)
			{
				Object.Destroy(skill);
			}
			num6 = transform3.GetComponent<BoxCollider>().size.y * 0.5f;
			num -= num6;
			transform3.localPosition = new Vector3(0f, num, 0f);
			num -= num6;
		}
		mBtnMikoInfoMenuPwrup.isEnabled = flag;
		// Rarity master row for this medium; null when there is no medium data.
		MstPvpMediumRarity pvpMediumRarity = ((pvpMediumData == null) ? null : DataManager.GetPvpMediumManager())?.GetPvpMediumRarity(pvpMediumData.rarelity);
		bool flag2 = false;
		mBtnMikoInfoMenuTake.isEnabled = pvpMediumRarity != null && pvpMediumRarity.equipNum > 0;
		if (pvpMediumRarity != null && pvpMediumRarity.equipNum > 0)
		{
			Transform transform4 = ProjectUtil.findObj(mPvpInfo.transform, "ArtTitle");
			transform4 = Object.Instantiate(transform4.gameObject).transform;
			transform4.SetParent(transform, false);
			float num7 = transform4.GetComponent<BoxCollider>().size.y * 0.5f;
			num -= num7;
			transform4.localPosition = new Vector3(0f, num, 0f);
			num -= num7;
			// One row per equip slot. If abilityList is shorter than equipNum, the missing slots
			// use the default value, whose id of 0 makes them empty.
			for (int k = 0; k < pvpMediumRarity.equipNum; k++)
			{
				UserPvpMediumData.AbilityData abilityData = ((mPvpData.abilityList != null && mPvpData.abilityList.Length > k) ? mPvpData.abilityList[k] : default(UserPvpMediumData.AbilityData));
				transform4 = ProjectUtil.findObj(mPvpInfo.transform, "Art");
				transform4 = Object.Instantiate(transform4.gameObject).transform;
				transform4.SetParent(transform, false);
				ItemPvpAbility itemPvpAbility = ((abilityData.id <= 0) ? null : (ItemUtil.GetItemModel(abilityData.id) as ItemPvpAbility));
				GameObject skill2 = ((itemPvpAbility == null) ? null : CharBattleUtil.GetSkill(itemPvpAbility.ability.actionObjectName));
				AbilityParameter[] array2 = ((skill2 == null) ? null : skill2.GetComponents<AbilityParameter>());
				if (abilityData.id <= 0)
				{
					UISprite componentFromObj6 = ProjectUtil.GetComponentFromObj<UISprite>(transform4, "txtbase");
					Color colorFromInt = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					transform4.GetComponent<UISprite>().color = colorFromInt;
					componentFromObj6.color = colorFromInt;
				}
				ProjectUtil.GetComponentFromObj<UISprite>(transform4, "icon_srot").spriteName = ((abilityData.id > 0) ? "art_act" : "art_non");
				UILabel componentFromObj7 = ProjectUtil.GetComponentFromObj<UILabel>(transform4, "txt_art_name");
				if (abilityData.id > 0)
				{
					// A filled slot whose item model is not found shows its raw id in angle
					// brackets.
					componentFromObj7.text = ((itemPvpAbility == null) ? ("<" + abilityData.id + ">") : itemPvpAbility.GetItemName());
				}
				else
				{
					componentFromObj7.text = "設定なし";
					componentFromObj7.gradientBottom = ProjectUtil.GetColorFromInt(161, 161, 161, 255);
					componentFromObj7.gradientTop = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
					componentFromObj7.color = ProjectUtil.GetColorFromInt(255, 255, 255, 255);
				}
				componentFromObj7 = ProjectUtil.GetComponentFromObj<UILabel>(transform4, "num_lv");
				componentFromObj7.gameObject.SetActive(abilityData.id > 0);
				if (abilityData.id > 0)
				{
					componentFromObj7.text = abilityData.level.ToString().PadLeft(2);
				}
				// Info text: formatted ability text for a filled slot with a model, or a
				// placeholder if the model is missing. An empty slot gets the gacha hint on slot 0
				// in gacha mode, blank text in view mode, and the inherit hint otherwise.
				ProjectUtil.GetComponentFromObj<UILabel>(transform4, "txt_info").text = ((abilityData.id > 0) ? ((itemPvpAbility == null) ? "<データがありません>" : SceneHeroInfo.abilitySklMsg(itemPvpAbility.GetItemInfo(), array2, abilityData.level)) : ((mIsGacha && k == 0) ? "(抽選された巫術が入ります)" : (mIsView ? string.Empty : "(巫術を継承できます)")));
				if (skill2 != null)
				{
					Object.Destroy(skill2);
				}
				num7 = transform4.GetComponent<BoxCollider>().size.y * 0.5f;
				num -= num7;
				transform4.localPosition = new Vector3(0f, num, 0f);
				num -= num7;
				// Level-up is enabled if any filled slot still has experience needed for its next
				// level.
				if (abilityData.id > 0 && UserUtil.GetNextPvpMediumAbilityLevelExp(abilityData.level) > 0)
				{
					flag2 = true;
				}
			}
		}
		mBtnMikoInfoMenuLvup.isEnabled = flag2;
		// The scroll size equals the total stacked height, which is the negated final offset.
		mScrPvp.setSize(0f - num);
		mScrPvp.resetScroll(0f);
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoPvpMat.transform, "txt_name").text = ((pvpMediumData == null) ? string.Empty : pvpMediumData.charName);
	}

	/// <summary>
	/// Ignored during the opening countdown. A moved rich card is moved back first; otherwise the
	/// close starts, and only once while mEnd is 0.
	/// </summary>
	public void ClickReturn()
	{
		if (mInfoType < 0)
		{
			return;
		}
		if (mInfoRich)
		{
			ClickRich(mRich);
		}
		else if (mEnd <= 0)
		{
			mEnd = 1;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	/// <summary>
	/// Switches to the skill tab. It closes any open skill detail and does nothing if that tab is
	/// already selected.
	/// </summary>
	private void ClickInfoSkillAll(NGUIToggle tgl)
	{
		if (mInfoType >= 0 && mInfoType != 0)
		{
			mInfoType = 0;
			mMikoInfoBtnSkill.set(true);
			mMikoInfoBtnProfile.set(false);
			mInfoSkill = null;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickInfoProfile(NGUIToggle tgl)
	{
		if (mInfoType >= 0 && mInfoType != 1)
		{
			mInfoType = 1;
			mMikoInfoBtnSkill.set(false);
			mMikoInfoBtnProfile.set(true);
			mInfoSkill = null;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Plays a voice line only when a voice sheet was set for non-PVP data.
	/// </summary>
	private void ClickInfoVoice()
	{
		if (mInfoType >= 0 && !string.IsNullOrEmpty(mVoice))
		{
			SoundManager.PlayVoice(mVoice, MEDIUM_VOICE_TYPE.SKILL01);
		}
	}

	/// <summary>
	/// Tapping the skill that is already open closes its detail. Otherwise it copies the tapped
	/// bar's labels, hidden description and icon into the large panel, taking the skill kind from
	/// the "label_skill" node under the bar's parent.
	/// </summary>
	private void ClickInfoSkill(GameObject obj)
	{
		if (mInfoType < 0)
		{
			return;
		}
		string text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "txt_skill").text;
		if (!string.IsNullOrEmpty(mInfoSkill) && mInfoSkill == text)
		{
			mInfoSkill = null;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
			return;
		}
		mInfoSkill = text;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkillInfo, "txt_skillkind").text = ProjectUtil.GetComponentFromObj<UILabel>(obj.transform.parent, "label_skill").text;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkillInfo, "txt_skillname").text = text;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkillInfo, "num_lv").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "num_lv").text;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkillInfo, "num_ct").text = ProjectUtil.GetComponentFromObj<UILabel>(obj, "num_ct").text;
		ProjectUtil.GetComponentFromObj<UILabel>(mMikoInfoSkillInfo, "txt_info").text = obj.GetComponent<UILabel>().text;
		ProjectUtil.GetComponentFromObj<UISprite>(mMikoInfoSkillInfo, "icon_skill").spriteName = ProjectUtil.GetComponentFromObj<UISprite>(obj, "icon_skill").spriteName;
		SoundManager.Play("srb_se_dialog_disp", false, null, false);
	}

	private void ClickInfoSkillClose(GameObject obj)
	{
		if (!string.IsNullOrEmpty(mInfoSkill))
		{
			mInfoSkill = null;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	/// <summary>
	/// Takes the Animation from the shared parent "Card" node, which is why ClickReturn can pass
	/// mRich even while the PVP card is showing. Moving the card back also leaves card-only mode.
	/// </summary>
	private void ClickRich(GameObject obj)
	{
		if (mInfoType >= 0)
		{
			mInfoRich = !mInfoRich;
			GameObject gameObject = obj.transform.parent.gameObject;
			Animation component = gameObject.GetComponent<Animation>();
			if (mInfoRich)
			{
				component.Play("cardrich_move");
				SoundManager.Play("srb_se_dialog_disp", false, null, false);
				return;
			}
			component.Play("cardrich_move_back");
			mInfoRichCard = false;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	/// <summary>
	/// Card-only mode can turn on only while the card is moved, and any tap while not moved forces
	/// it off. The click sound plays only when the value changes; for example, a tap with both
	/// flags false changes nothing and plays nothing.
	/// </summary>
	private void ClickRichCard(GameObject obj)
	{
		bool flag = mInfoRichCard;
		mInfoRichCard = mInfoRich && !mInfoRichCard;
		if (flag ^ mInfoRichCard)
		{
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickInfoMenu()
	{
		if (mInfoType >= 0)
		{
			mMenu = !mMenu;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Each menu action records its own retmode in the shared parameter object and starts the
	/// normal close. It works only with the menu open, PVP data present and no close running.
	/// </summary>
	private void ClickInfoMenuPwrup()
	{
		if (mInfoType >= 0 && mMenu && mEnd <= 0 && mSceneParam != null && mPvpData != null)
		{
			mEnd = 1;
			SceneMikoInfoParam sceneMikoInfoParam = mSceneParam as SceneMikoInfoParam;
			sceneMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.PWRUP;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	private void ClickInfoMenuLvup()
	{
		if (mInfoType >= 0 && mMenu && mEnd <= 0 && mSceneParam != null && mPvpData != null)
		{
			mEnd = 1;
			SceneMikoInfoParam sceneMikoInfoParam = mSceneParam as SceneMikoInfoParam;
			sceneMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.LVUP;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	private void ClickInfoMenuTake()
	{
		if (mInfoType >= 0 && mMenu && mEnd <= 0 && mSceneParam != null && mPvpData != null)
		{
			mEnd = 1;
			SceneMikoInfoParam sceneMikoInfoParam = mSceneParam as SceneMikoInfoParam;
			sceneMikoInfoParam.retmode = SceneMikoInfoParam.RETMODE.TAKE;
			SoundManager.Play("srb_se_dialog_close", false, null, false);
		}
	}

	private void ClickInfoMenuClose(GameObject obj)
	{
		if (mMenu)
		{
			mMenu = false;
			SoundManager.Play("srb_se_cancel", false, null, false);
		}
	}

	/// <summary>
	/// Works only with the menu closed. It flips the chosen lock state; Update redraws the guard,
	/// and the server request waits until close.
	/// </summary>
	private void ClickInfoMenuLock()
	{
		if (mInfoType >= 0 && !mMenu && mEnd <= 0 && mSceneParam != null && mPvpData != null)
		{
			mLockNow = !mLockNow;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// Always shares with the gacha-result scene type and an argument of 0, whatever opened this
	/// panel.
	/// </summary>
	private void ClickSNSShare()
	{
		mShareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.GACHA_RESULT, 0);
	}

	public override bool IsLive()
	{
		return mStep == STEP.LIVE;
	}
}
