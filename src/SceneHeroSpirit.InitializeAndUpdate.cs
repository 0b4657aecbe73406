/*
 * Runs this scene as a per-frame state machine. Initialize resets every field and sets the step to
 * INIT. Update then moves through these steps: INIT queues asset and sound loads; WAIT holds until
 * the scene is visible, bundles are loaded and all required DataManager data exists; LIVE handles
 * each frame's input, tutorial popups, confirm windows and list refreshes; CONNECT writes the
 * edited decks back; NEXT tears down on deactivation; SLEEP waits for reactivation; RECONNECT
 * rebuilds. The mode taken from mSceneParam in WAIT and SLEEP picks the background, the BGM and
 * which guides LIVE may show.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// Puts every field into its starting state and sets the step to INIT, so the next Update call
	/// begins loading. Several fields start at -1 rather than 0, and Update's LIVE and SLEEP
	/// branches restore the same -1 values when they reset.
	/// </summary>
	public override void Initialize()
	{
		mNext = CmnMenu.MENU.NONE;
		// Looks up the root object by the class name, so the scene's root GameObject must carry
		// exactly that name. If no object matches, GameObject.Find returns null, and the first
		// activeSelf check in Update throws.
		mScene = GameObject.Find(GetType().ToString());
		mStep = STEP.INIT;
		mMode = MODE.TOP;
		mFromBattle = false;
		mFromBattleChara = 0;
		mFromGuild = 0;
		mGuildRoundTable = 0;
		mSort = false;
		mFilterOpt = false;
		mAcsRmv = false;
		// mAcsRmvFilterOld mirrors mAcsRmvFilter. LIVE rebuilds accessory info whenever the two
		// differ, so both must start equal.
		mAcsRmvFilter = mAcsRmvFilterOld = false;
		mAcsRmvLst = new Dictionary<int, List<int>>();
		mAcsRmvConfirm = ACCERMV.NONE;
		mAcsRmvStone = false;
		mDeckNo = -1;
		mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = mChgCard = mChgGuild = 0;
		mChgPvp = 0;
		mChgLeader = -1;
		mOldLeader = -1;
		mTacticalOld = -1;
		mChgTactical = -1;
		mScrTactical = false;
		mChgEquip = false;
		mSortHero = false;
		mSortMiko = false;
		mSortPvp = false;
		mStatHero = false;
		mStatMiko = false;
		mPosition = false;
		mRecommend = 0;
		mCardSize = new Vector2(198, 465);
		mHeroInfoParam = null;
		mMikoInfoParam = null;
		mCity = new CityRateParam(); mCity.Clear();
		mHeroList = new Dictionary<int, heroInfo>();
		mMikoList = new Dictionary<int, mikoInfo>();
		mPvpList = new Dictionary<long, pvpInfo>();
		mPvpSort = new List<long>();
		mPvpRowList = new List<long>();
		mPvpRowObj = new List<Transform>();
		mPvpMatList = new List<long>();
		mPvpMatObj = new List<Transform>();
		mInfoNo = 0;
		mCheckChangeDay = false;
		mNextSceneParam = null;
		// Caches references from the CmnWindow singleton once, at initialization.
		mTouch = CmnWindow.GetInstance().Touch;
		mSelect = CmnWindow.GetInstance().Select;
		mPeep = false;
		mNameChg = null;
		mBossInfo = -1;
		mImgBossInfo = new Dictionary<string, object>();
		mBossInfoName = null;
		mPvpLvupConfirm = mPvpTakeConfirm = mPvpPwrupConfirm = mPvpSaleConfirm = 0;
		mPvpBaseNo = 0;
		mPvpMatNo = new List<long>();
		mPvpLvupSlot = 0;
		mPvpTakeSlotL = mPvpTakeSlotR = 0;
		mPvpTakeSlotInfo = false;
		mPvpLvupOld = mPvpLvupNew = 0;
		mPvpLvupGageOld = mPvpLvupGageNew = 0.0f;
		mPvpBaseTmp = 0;
		mPvpMatTmp = new List<long>();
		mPvpStrat = 0;
		mPvpStratHero = 0;
		mPvpStratHeroCnd = SkillBase.START_COND.ALWAYS;
		mPvpStratHeroPrm = 0.0f;
		mPvpStratMikoCnd = SkillBase.START_COND.ALWAYS;
		mPvpStratMikoPrm = 0.0f;
		mPvpAuth = 0;
		mPvpVoice = null;
		mPvpChoice = false;
		mPvpLvupSE = false;
		mPvpRsltBase = 0;
	}

	/// <summary>
	/// Returns true while either the hero or the miko info scene is active. LIVE uses this to
	/// suppress clicks and tutorial popups underneath the overlay.
	/// </summary>
	private bool isActiveInfo()
	{
		return SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))
			|| SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo));
	}

	public override void Update()
	{
		bool loading = false;
		int priority = 0;

		switch (mStep)
		{
		case STEP.INIT:
			// While the scene object is still inactive, loads are queued at priority 91 instead of
			// 0. Once the scene becomes visible, WAIT raises the bundle priority to 0.
			priority = mScene.activeSelf ? 0 : 91;
			AssetUtil.LoadAssetBundles(LoadList, GetType(), priority);
			AssetUtil.LoadSound("srb_bgm010", GetType(), priority);
			AssetUtil.LoadSound("srb_bgm045", GetType(), priority);
			AssetUtil.LoadSound("se_selector", GetType(), priority);
			mStep = STEP.WAIT;
			break;
		case STEP.WAIT:
			// WAIT does nothing while the scene is hidden, so queued loads keep running without
			// any UI being built.
			if (!mScene.activeSelf)
				break;

			// While bundles are still loading, each frame promotes them to priority 0 and shows
			// the loading window. The window is hidden on the first frame after loading finishes.
			if (AssetUtil.IsLoadingAssetBundle(GetType()))
			{
				AssetUtil.ChangeLoadAssetBundlePriority(GetType(), 0);
				SceneManager.GetInstance().SetLoadingWindow(true);
				loading = true;
			}
			else
			{
				SceneManager.GetInstance().SetLoadingWindow(false);
			}

			// Each missing DataManager table keeps loading true. The checks run again every frame,
			// so WAIT only proceeds on the frame when all fourteen tables are non-null.
			if (DataManager.GetUserData() == null)
				loading = true;
			if (DataManager.GetUserCharadata() == null)
				loading = true;
			if (DataManager.GetUserMediumdata() == null)
				loading = true;
			if (DataManager.GetUserDeck() == null)
				loading = true;
			if (DataManager.GetUserDeckMulti() == null)
				loading = true;
			if (DataManager.GetUserDeckProve() == null)
				loading = true;
			if (DataManager.GetUserDeckTower() == null)
				loading = true;
			if (DataManager.GetItemUserParam() == null)
				loading = true;
			if (DataManager.GetUserItemCommon() == null)
				loading = true;
			if (DataManager.GetUserItemHeroExp() == null)
				loading = true;
			if (DataManager.GetUserItemHeroLimitOver() == null)
				loading = true;
			if (DataManager.GetUserItemPromote() == null)
				loading = true;
			if (DataManager.GetUserItemAccessory() == null)
				loading = true;
			if (DataManager.GetAllQuestData() == null)
				loading = true;
			if (loading) break;

			// Resets the entry state before applying the parameter. Without a parameter, or with
			// an unmatched mode, the scene opens at TOP. The static SceneGuild.mChgHero is set to
			// -1 here because LIVE leaves for the guild menu once it becomes greater than 0.
			mMode = MODE.TOP;
			mFromBattle = false;
			mFromBattleChara = 0;
			mFromGuild = 0;
			mGuildRoundTable = 0;
			SceneGuild.mChgHero = -1;
			mChgGuild = -1;
			if (mSceneParam != null) {
				// mSceneParam must be a SceneHeroSpiritParam whenever it is non-null. Otherwise
				// param is null and reading param.mode throws.
				SceneHeroSpiritParam param = mSceneParam as SceneHeroSpiritParam;
				// Maps the entry mode to a scene mode. Battle entry points (SINGLE, RELICS, MULTI,
				// TOWER, PVPPARTY) set mFromBattle. PROMOTE stores param.chara in
				// mFromBattleChara, so LIVE opens that card. GUILD_PARTY reuses TOWER mode but
				// records the guild. This switch is repeated in SLEEP, and the two copies must
				// stay identical.
				switch (param.mode) {
				case SceneHeroSpiritParam.MODE.SINGLE:
					mMode = MODE.PARTY;
					mFromBattle = true;
					break;
				case SceneHeroSpiritParam.MODE.RELICS:
					mMode = MODE.RELICS;
					mFromBattle = true;
					break;
				case SceneHeroSpiritParam.MODE.MULTI:
					mMode = MODE.MULTI;
					mFromBattle = true;
					break;
				case SceneHeroSpiritParam.MODE.TOWER:
					mMode = MODE.TOWER;
					mFromBattle = true;
					break;
				case SceneHeroSpiritParam.MODE.PROMOTE:
					mMode = MODE.GROWTH;
					mFromBattleChara = param.chara;
					break;
				case SceneHeroSpiritParam.MODE.GACHA_PARTY:
					mMode = MODE.PARTY;
					break;
				case SceneHeroSpiritParam.MODE.GACHA_GROWTH:
					mMode = MODE.GROWTH;
					break;
				case SceneHeroSpiritParam.MODE.ACCESSORY:
					mMode = MODE.ACCESSORY;
					break;
				case SceneHeroSpiritParam.MODE.GUILD:
					mMode = MODE.GUILD;
					mChgGuild = param.chara;
					mFromGuild = param.guild;
					mSortHero = mStatHero = true;
					break;
				case SceneHeroSpiritParam.MODE.GUILD_PARTY:
					mMode = MODE.TOWER;
					mFromGuild = param.guild;
					break;
				case SceneHeroSpiritParam.MODE.PVPMENU:
					mMode = MODE.TOP2;
					break;
				case SceneHeroSpiritParam.MODE.PVPPARTY:
					mMode = MODE.PVPPARTY;
					mFromBattle = true;
					break;
				}
			}
			SoundManager.LoadCueSheet("se_selector");
			// Guild mode plays srb_bgm045; every other mode plays srb_bgm010. Both were queued in
			// INIT.
			SoundManager.PlayBGM((mMode == MODE.GUILD) ? "srb_bgm045" : "srb_bgm010");

			initDeck();
			initAsset();
			initDisp();
			initTutorial();
			// Runs after the init calls, and the card-frame, light-map and clip bundles are then
			// queued at priority 0 before initTab runs.
			AssetUtil.UnloadAssetBundle(null, GetType(), false);
			AssetUtil.LoadAssetBundleAll("Textures/CardFrame/Icon", GetType(), 0);
			AssetUtil.LoadAssetBundleAll("Textures/CardFrame/Middle", GetType(), 0);
			AssetUtil.LoadAssetBundleAll("Textures/CardFrame/Line", GetType(), 0);
			AssetUtil.LoadAssetBundleAll("Textures/CardLightMap", GetType(), 0);
			AssetUtil.LoadAssetBundleAll("CardAll/SourceClip", GetType(), 0);
			initTab();

			mStep = STEP.LIVE;
			mCheckChangeDay = false;

			// The variable loading is reused here to mean "guild or tower mode". Exactly one
			// background is shown. For example, TOWER mode shows only BgAll2, while TOP mode with
			// a SECOND-volume quest cleared shows only BgAll_New.
			loading = ((mMode == MODE.GUILD) || (mMode == MODE.TOWER));
			var quest = DataManager.GetAllQuestData();
			// Missing quest data is treated as "not cleared", which selects BgAll.
			bool vol = (quest == null) ? false : quest.CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
			ProjectUtil.findObj(mScnHero.transform, "BgAll").gameObject.SetActive(!loading && !vol);
			ProjectUtil.findObj(mScnHero.transform, "BgAll_New").gameObject.SetActive(!loading && vol);
			ProjectUtil.findObj(mScnHero.transform, "BgAll2").gameObject.SetActive(loading);
			{
				// Requests guild join data only when no tower config is held yet. RECONNECT
				// repeats the same check.
				if (DataManager.getGuildBasicManager().getGuildTowerConfig() == null) {
					DataManager.getGuildBasicManager().RequestGetJoinGuildData(false, false, false);
				}
			}
			break;
		case STEP.LIVE:
			{
				// Clicks are blocked while an info overlay is up, and also while a card opened
				// from another scene (mFromBattleChara) is still pending.
				bool noClick = isActiveInfo();
				if (mFromBattleChara > 0) {
					noClick = true;
				}
				if (mHeroInfoParam != null) {
					// A non-negative jumpChara means the info screen asked to jump to the quest
					// selector for that character. The scene then leaves through mNext, and the
					// CONNECT step saves decks first. Otherwise the parameter is kept until the
					// overlay closes and clicks are allowed again.
					if (mHeroInfoParam.jumpChara >= 0) {
						SceneBattleSelectorParam info = new SceneBattleSelectorParam();
						info.state = BsConstans.JUMP_STATE.FOR_CHAR;
						info.jumpCharId = mHeroInfoParam.jumpChara;

						mNext = CmnMenu.MENU.QUEST;
						mNextSceneParam = info;

						mHeroInfoParam = null;
					}
					else if (!noClick) {
						mHeroInfoParam = null;
					}
				}
				else if (mMikoInfoParam != null) {
					// A return mode from the miko info screen changes the mode only while in
					// PVPSALE. For example, RETMODE.LVUP switches to PVPLVUPBASE, and with pvpData
					// present its dbid becomes mPvpBaseTmp before ClickPvpMatDecideSub runs. The
					// parameter is dropped after one use whatever the mode.
					if (mMikoInfoParam.retmode != SceneMikoInfoParam.RETMODE.NONE) {
						if (mMode == MODE.PVPSALE) {
							if (mMikoInfoParam.retmode == SceneMikoInfoParam.RETMODE.PWRUP) {
								mMode = MODE.PVPPWRUPBASE;
							}
							else if (mMikoInfoParam.retmode == SceneMikoInfoParam.RETMODE.LVUP) {
								mMode = MODE.PVPLVUPBASE;
							}
							else if (mMikoInfoParam.retmode == SceneMikoInfoParam.RETMODE.TAKE) {
								mMode = MODE.PVPTAKEBASE;
							}
							clearFlag();
							if ((mMode != MODE.PVPSALE) && (mMikoInfoParam.pvpData != null)) {
								mPvpBaseTmp = mMikoInfoParam.pvpData.dbid;
								ClickPvpMatDecideSub();
							}
						}
						mMikoInfoParam = null;
					}
					else if (!noClick) {
						mMikoInfoParam = null;
					}
				}

				if (mMode == MODE.PARTY || mMode == MODE.RELICS)
				{
					if (!noClick) {
						if (!CmnWindow.GetInstance().isActive()) {
							// The type-info guide takes precedence. The position guide is checked
							// only after ST_FirstTypeInfo is finished, so at most one guide opens
							// per frame.
							if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstTypeInfo)) {
								// Guides are shown only once the tutorial has advanced far enough
								// (TD_1stChapter for type info, TD_SubQuestOpenEnd for positions), and each shows at most
								// once because it is marked finished right away.
								if (DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_1stChapter) {
									CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.TYPE_INFO);
									DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstTypeInfo);
								}
							} else if ((!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPartyPosition)) && (DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_SubQuestOpenEnd)) {
								CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.POSITION);
								DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstPartyPosition);
								// Stores the current tactical tab count in PlayerPrefs at the
								// moment the position guide is shown.
								PlayerPrefs.SetInt(PREFS_KEY, mTabTactical.Count);
							}
						}
					}
				}

				if (mMode == MODE.TOWER) {
					if (!noClick) {
						if (!CmnWindow.GetInstance().isActive()) {
							// Shown once, on the first tower-party visit, since it is marked
							// finished immediately.
							if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstTowerParty)) {
								CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.GUILD_TOWER_PARTY);
								DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstTowerParty);
							}
						}
					}
				}

				// Relies on every PvP companion mode sorting at or after MODE.PVPPARTY in the enum.
				if ((mMode == MODE.TOP2) || (mMode >= MODE.PVPPARTY)) {
					if (!noClick) {
						if (!CmnWindow.GetInstance().isActive()) {
							if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpMikoMenu)) {
								CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PVP_MIKO_MENU);
								DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstPvpMikoMenu);
							}
						}
					}
				}

				// While a common window is open, it alone takes input. In BUYCONFIRM, NO returns
				// to CONFIRM, and YES moves to BUY and opens the purchase window. On any answer,
				// the YES/NO window contents are closed. Outside BUYCONFIRM, an OK press closes
				// the window.
				if (CmnWindow.GetInstance().isActive()) {
					if (mAcsRmvConfirm == ACCERMV.BUYCONFIRM) {
						if (CmnWindow.GetInstance().BtnNO) {
							mAcsRmvConfirm = ACCERMV.CONFIRM;
						} else if (CmnWindow.GetInstance().BtnYES) {
							mAcsRmvConfirm = ACCERMV.BUY;
							CmnWindow.GetInstance().SetEireiWindow(true, false);
						}
						if (mAcsRmvConfirm != ACCERMV.BUYCONFIRM) {
							CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
						}
					} else if (CmnWindow.GetInstance().BtnOK) {
						CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
					}
				} else if (CmnMenu.GetInstance().getReturn()) {
					ClickReturn();
				} else if (mMode == MODE.GUILD && SceneGuild.mChgHero > 0) {
					mNext = CmnMenu.MENU.GUILD;
				}
				// If the buy prompt closed without a YES or NO being read, the state falls back to
				// CONFIRM so the prompt is not left pending.
				if (mAcsRmvConfirm == ACCERMV.BUYCONFIRM && !CmnWindow.GetInstance().isActive()) {
					mAcsRmvConfirm = ACCERMV.CONFIRM;
				}
				// After a YES, the remove cost is recomputed only once the purchase window has
				// closed, and the state then returns to CONFIRM.
				if (mAcsRmvConfirm == ACCERMV.BUY && !CmnWindow.GetInstance().isActive()) {
					makeRemoveCost();
					mAcsRmvConfirm = ACCERMV.CONFIRM;
				}
				if (mAcsRmvConfirm == ACCERMV.USECONFIRM) {
					// Closing the use window, or pressing No, cancels the removal. Yes calls
					// reqRemoveAcce and leaves the state at USECONFIRM.
					if (!CmnWindow.GetInstance().isCmnWindowUseActive() || CmnWindow.GetInstance().GetCmnWindowUseNoBtn()) {
						mAcsRmvConfirm = ACCERMV.NONE;
					} else if (CmnWindow.GetInstance().GetCmnWindowUseYesBtn()) {
						reqRemoveAcce();
					}
				}

				// The top menus (TOP, TOP2) return home; all other modes go back within the scene.
				CmnMenu.GetInstance().setRetType((mMode == MODE.TOP || mMode == MODE.TOP2) ? CmnMenu.RETURN.HOMEBACK : CmnMenu.RETURN.BACK);
				setTitle();

				// Reads a menu selection only when no destination is already pending, so a jump
				// set earlier this frame wins.
				if (mNext == CmnMenu.MENU.NONE)
				{
					mNext = CmnMenu.GetInstance().getMenu();
				}
				// Selecting this scene's own menu does not leave it. It returns to TOP2 from PvP
				// modes (those at or above PVPPARTY) and to TOP otherwise, discards in-progress
				// edits and restores the default background and BGM.
				if (mNext == CmnMenu.MENU.HERO_SPIRIT)
				{
					mNext = CmnMenu.MENU.NONE;
					mMode = (mMode >= MODE.PVPPARTY) ? MODE.TOP2 : MODE.TOP;
					mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = 0;
					mChgPvp = 0;
					mChgLeader = -1;
					mPosition = false;
					mRecommend = 0;
					mSort = false;
					mFilterOpt = false;
					mAcsRmv = false;
					mAcsRmvFilter = false;
					mAcsRmvLst = new Dictionary<int, List<int>>();
					mAcsRmvConfirm = ACCERMV.NONE;
					mAcsRmvStone = false;
					mPvpLvupConfirm = mPvpTakeConfirm = mPvpPwrupConfirm = mPvpSaleConfirm = 0;
					mPvpBaseNo = 0;
					mPvpMatNo = new List<long>();
					mPvpLvupSlot = 0;
					mPvpTakeSlotL = mPvpTakeSlotR = 0;
					mPvpTakeSlotInfo = false;
					mPvpLvupOld = mPvpLvupNew = 0;
					mPvpLvupGageOld = mPvpLvupGageNew = 0.0f;
					mPvpBaseTmp = 0;
					mPvpMatTmp = new List<long>();
					mPvpStrat = 0;
					mPvpStratHero = 0;
					mPvpStratHeroCnd = SkillBase.START_COND.ALWAYS;
					mPvpStratHeroPrm = 0.0f;
					mPvpStratMikoCnd = SkillBase.START_COND.ALWAYS;
					mPvpStratMikoPrm = 0.0f;
					mPvpAuth = 0;
					mPvpVoice = null;
					mPvpChoice = false;
					mPvpLvupSE = false;
					mPvpRsltBase = 0;
					CmnMenu.GetInstance().cancelMenu();
					mFromBattle = false;
					mChgGuild = -1;
					mFromGuild = 0;
					mGuildRoundTable = 0;
					ProjectUtil.findObj(mScnHero.transform, "BgAll").gameObject.SetActive(true);
					ProjectUtil.findObj(mScnHero.transform, "BgAll_New").gameObject.SetActive(false);
					ProjectUtil.findObj(mScnHero.transform, "BgAll2").gameObject.SetActive(false);
					SoundManager.PlayBGM("srb_bgm010");
				}

				// Leaving, whether through deactivation or a chosen destination, disables both
				// cameras and skips the rest of this frame. CONNECT then saves the decks on the
				// next frame.
				if (!mScene.activeSelf || mNext != CmnMenu.MENU.NONE)
				{
					mCamera.enabled = false;
					mOptCamera.enabled = false;
					mStep = STEP.CONNECT;
					break;
				}

				checkChara();
				checkDeck();
				// mChgEquip rebuilds promote, extra and accessory info for every hero with data.
				// It also syncs mAcsRmvFilterOld, so the filter block below does not rebuild
				// accessories a second time.
				if (mChgEquip) {
					foreach (var hero in mHeroList.Values) {
						if (hero.data == null) continue;
						setEquipInfo(out hero.promote, hero.data);
						setExtraInfo(out hero.extra, hero.data);
						setAccessoryInfo(out hero.accessory, hero.data);
					}
					mChgEquip = false;
					mAcsRmvFilterOld = mAcsRmvFilter;
				}
				if (mAcsRmvFilterOld != mAcsRmvFilter) {
					foreach (var hero in mHeroList.Values) {
						if (hero.data == null) continue;
						setAccessoryInfo(out hero.accessory, hero.data);
					}
					mAcsRmvFilterOld = mAcsRmvFilter;
				}

				updateTop();
				updateDeck();
				updatePosition();
				updateRecommend();
				// Each sort or stat flag is a one-shot request. It is cleared before its handler
				// runs, so a handler that sets the flag again gets one more pass on the next
				// frame.
				if (mSortHero) {
					mSortHero = false;
					sortHero();
				}
				if (mSortMiko) {
					mSortMiko = false;
					sortMiko();
				}
				if (mSortPvp) {
					mSortPvp = false;
					// After a PvP sort, the material list and level-up info are rebuilt with it,
					// using slot 0.
					sortPvp();
					setPvpMat();
					setPvpLvupInfo(0);
				}
				if (mStatHero) {
					mStatHero = false;
					setHeroStat();
				}
				if (mStatMiko) {
					mStatMiko = false;
					setMikoStat();
				}
				updateHero();
				updateMiko();
				updatePvp();
				// A positive mGuildRoundTable shows the notice once, when btnOK1 and btnOK2 both
				// return true. Setting the value to -1 stops the check from firing again.
				if (mGuildRoundTable > 0) {
					if (btnOK1() && btnOK2()) {
						CmnWindow.GetInstance().SetWindowContents(true, "注意", "変更可能な英霊を所持していません\n\n※現在の円卓支援対象となる\n\u3000英霊のみ表示されます", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
						mGuildRoundTable = -1;
					}
				}
				updateDisp(noClick);

				updateWindow();

				// Opens the requested card once its list object exists, passing mode flags for
				// growth, accessory or color-change views, and then queues a hero re-sort and stat
				// refresh. If the object is not built yet, the request waits for a later frame. A
				// hero missing from the list, or one without data, drops the request.
				if (mFromBattleChara > 0) {
					heroInfo hero;
					if (mHeroList.TryGetValue(mFromBattleChara, out hero)) {
						if (hero.data != null) {
							if (hero.obj != null) {
								ClickCardInfo(hero.obj.gameObject, (mMode == MODE.GROWTH), (mMode == MODE.ACCESSORY), (mMode == MODE.COLCHG));
								mFromBattleChara = 0;
								mSortHero = mStatHero = true;
							}
						} else {
							mFromBattleChara = 0;
						}
					} else {
						mFromBattleChara = 0;
					}
				}

				updateTutorial();

				// Checks the day rollover at most once per entry into LIVE, and only with no
				// tutorial running, the camera on and no window open. WAIT and RECONNECT clear the
				// flag.
				if (!mCheckChangeDay) {
					if (mTutorial == TUTORIAL.NONE) {
						if (mCamera.enabled) {
							if (!CmnWindow.GetInstance().isActive()) {
								NetworkManager.GetInstance().CheckChangeDay();
								mCheckChangeDay = true;
							}
						}
					}
				}
			}
			break;
		case STEP.CONNECT:
			// Runs for one frame. checkTopMember is called first, then each deck set is written
			// back to DataManager.
			checkTopMember();
			DataManager.SetUserDeckSingle(mDeckSingle, DataManager.MainDeck);
			DataManager.SetUserDeckProve(mDeckRelics);
			List<UserDeckMulti> deckMulti = new List<UserDeckMulti>();
			// mDeckMulti is grouped per room and flattened in room order, so a first room of 2
			// decks and a second of 3 give 5 entries, with the first room's decks first.
			foreach (List<UserDeckMulti> roomList in mDeckMulti) {
				foreach (UserDeckMulti deck in roomList) {
					deckMulti.Add(deck);
				}
			}
			DataManager.SetUserDeckMulti(deckMulti);
			DataManager.SetUserDeckTower(mDeckTower);
			DataManager.SetUserDeckPvp(mDeckPvp);
			DataManager.SetTotalHeroPower(false);
			IsEnd(true);

			mStep = STEP.NEXT;
			break;
		case STEP.NEXT:
			// Waits until the scene object is deactivated, then disables both info scenes, clears
			// card images and unloads the selector cue sheet before sleeping.
			if (!mScene.activeSelf) {
				SceneManager.GetInstance().DisableScene(typeof(SceneHeroInfo));
				SceneManager.GetInstance().DisableScene(typeof(SceneMikoInfo));
				clrCardImg();
				SoundManager.UnloadCueSheet("se_selector");

				mStep = STEP.SLEEP;
			}
			break;
		case STEP.SLEEP:
			// On reactivation, the entry mode is rebuilt from mSceneParam as in WAIT, and
			// in-progress edits are cleared. Unlike WAIT, this path calls IsEnd(false) and
			// initDisp but not initAsset or initTutorial.
			if (mScene.activeSelf)
			{
				mNext = CmnMenu.MENU.NONE;
				mNextSceneParam = null;
				mMode = MODE.TOP;
				mFromBattle = false;
				mFromBattleChara = 0;
				mFromGuild = 0;
				mGuildRoundTable = 0;
				SceneGuild.mChgHero = -1;
				mChgGuild = -1;
				if (mSceneParam != null) {
					SceneHeroSpiritParam param = mSceneParam as SceneHeroSpiritParam;
					switch (param.mode) {
					case SceneHeroSpiritParam.MODE.SINGLE:
						mMode = MODE.PARTY;
						mFromBattle = true;
						break;
					case SceneHeroSpiritParam.MODE.RELICS:
						mMode = MODE.RELICS;
						mFromBattle = true;
						break;
					case SceneHeroSpiritParam.MODE.MULTI:
						mMode = MODE.MULTI;
						mFromBattle = true;
						break;
					case SceneHeroSpiritParam.MODE.TOWER:
						mMode = MODE.TOWER;
						mFromBattle = true;
						break;
					case SceneHeroSpiritParam.MODE.PROMOTE:
						mMode = MODE.GROWTH;
						mFromBattleChara = param.chara;
						break;
					case SceneHeroSpiritParam.MODE.GACHA_PARTY:
						mMode = MODE.PARTY;
						break;
					case SceneHeroSpiritParam.MODE.GACHA_GROWTH:
						mMode = MODE.GROWTH;
						break;
					case SceneHeroSpiritParam.MODE.ACCESSORY:
						mMode = MODE.ACCESSORY;
						break;
					case SceneHeroSpiritParam.MODE.GUILD:
						mMode = MODE.GUILD;
						mChgGuild = param.chara;
						mFromGuild = param.guild;
						mSortHero = mStatHero = true;
						break;
					case SceneHeroSpiritParam.MODE.GUILD_PARTY:
						mMode = MODE.TOWER;
						mFromGuild = param.guild;
						break;
					case SceneHeroSpiritParam.MODE.PVPMENU:
						mMode = MODE.TOP2;
						break;
					case SceneHeroSpiritParam.MODE.PVPPARTY:
						mMode = MODE.PVPPARTY;
						mFromBattle = true;
						break;
					}
				}
				mSort = false;
				mFilterOpt = false;
				mAcsRmv = false;
				mAcsRmvFilter = false;
				mAcsRmvLst = new Dictionary<int, List<int>>();
				mAcsRmvConfirm = ACCERMV.NONE;
				mAcsRmvStone = false;
				mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = 0;
				mChgPvp = 0;
				mChgLeader = -1;
				mPosition = false;
				mRecommend = 0;
				mNameChg = null;
				mPvpLvupConfirm = mPvpTakeConfirm = mPvpPwrupConfirm = mPvpSaleConfirm = 0;
				mPvpBaseNo = 0;
				mPvpMatNo = new List<long>();
				mPvpLvupSlot = 0;
				mPvpTakeSlotL = mPvpTakeSlotR = 0;
				mPvpTakeSlotInfo = false;
				mPvpLvupOld = mPvpLvupNew = 0;
				mPvpLvupGageOld = mPvpLvupGageNew = 0.0f;
				mPvpBaseTmp = 0;
				mPvpMatTmp = new List<long>();
				mPvpStrat = 0;
				mPvpStratHero = 0;
				mPvpStratHeroCnd = SkillBase.START_COND.ALWAYS;
				mPvpStratHeroPrm = 0.0f;
				mPvpStratMikoCnd = SkillBase.START_COND.ALWAYS;
				mPvpStratMikoPrm = 0.0f;
				mPvpAuth = 0;
				mPvpVoice = null;
				mPvpChoice = false;
				mPvpLvupSE = false;
				mPvpRsltBase = 0;
				IsEnd(false);
				initDisp();

				mStep = STEP.RECONNECT;
				SoundManager.PlayBGM((mMode == MODE.GUILD) ? "srb_bgm045" : "srb_bgm010");
				SoundManager.LoadCueSheet("se_selector");

				loading = ((mMode == MODE.GUILD) || (mMode == MODE.TOWER));
				// Unlike WAIT, this call does not check the quest data for null.
				bool clearedSecond = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
				ProjectUtil.findObj(mScnHero.transform, "BgAll").gameObject.SetActive(!loading && !clearedSecond);
				ProjectUtil.findObj(mScnHero.transform, "BgAll_New").gameObject.SetActive(!loading && clearedSecond);
				ProjectUtil.findObj(mScnHero.transform, "BgAll2").gameObject.SetActive(loading);
			}
			break;
		case STEP.RECONNECT:
			// Only the six character and deck tables are waited on here. The other tables checked
			// in WAIT are not checked again.
			if (DataManager.GetUserCharadata() == null)
				loading = true;
			if (DataManager.GetUserMediumdata() == null)
				loading = true;
			if (DataManager.GetUserDeck() == null)
				loading = true;
			if (DataManager.GetUserDeckMulti() == null)
				loading = true;
			if (DataManager.GetUserDeckProve() == null)
				loading = true;
			if (DataManager.GetUserDeckTower() == null)
				loading = true;
			if (loading) break;

			// Forces the first LIVE frame to rebuild equip and accessory info for every hero.
			mChgEquip = true;

			initDeck();
			initTab();
			setTutorial();

			mStep = STEP.LIVE;
			mCheckChangeDay = false;

			if (DataManager.getGuildBasicManager().getGuildTowerConfig() == null) {
				DataManager.getGuildBasicManager().RequestGetJoinGuildData(false, false, false);
			}
			break;
		}
	}
}
