/*
 * Runs the present box screen as a per-frame state machine. Update moves STEP from INIT (queue
 * asset bundles and present data) through WAIT (build the GUI once both are ready) to LIVE, and
 * parks in SLEEP while the scene root is inactive. In LIVE, flags set by the button handlers drive
 * the work: isUpdateList rebuilds one bar per pending and per history entry, isTabSelect lays out
 * the active tab, and updatePresent moves bars in view into the scroll view every frame. Receiving
 * one character or PVP card item plays a card reveal through the integer phases of
 * CardProductionManager. Receive-all sends one request and summarises the result in a dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ScenePresent : AbstractScene
{
    /// <summary>
    /// Menu target chosen while live; zero (NONE) means stay. NextScene maps it to a scene type,
    /// and any nonzero value makes the LIVE step end the scene and switch to SLEEP on that frame.
    /// </summary>
    private CmnMenu.MENU mNext;

    private ScenePresent.STEP mStep;

    private GameObject mScene;

    private GameObject mScnPresent;

    /// <summary>
    /// The "Present_All" child of the GUI, where LIVE looks up the empty-list label.
    /// </summary>
    private GameObject mScnPresentAll;

    private GameObject mPresentBtnListBar;

    private GameObject mCardIcon;

    /// <summary>
    /// Inactive holder for templates and for bars that are not on screen. Anything parented here is
    /// hidden because its ancestor is inactive, so moving a bar here is how it is taken off the
    /// list view.
    /// </summary>
    private GameObject mUnUse;

    private HsScroll mScrPresentBar;

    /// <summary>
    /// Vertical pitch of one bar in local units. Initialize sets it to 160, and setPresent uses it
    /// both to space bars and to size the scroll area.
    /// </summary>
    private float mBarSize;

    /// <summary>
    /// Scroll offset saved when a single present is received. The next setPresent passes it to
    /// resetScroll and then clears it, so the list returns to the user's position once.
    /// </summary>
    private float BarPosY;

    private bool isHistory;

    /// <summary>
    /// Request to re-lay out the active tab on the next LIVE frame. btnOK counts it as busy, so
    /// clicks are ignored until the layout has run.
    /// </summary>
    private bool isTabSelect;

    /// <summary>
    /// Request to destroy and rebuild every bar from DataManager on the next LIVE frame. It starts
    /// true so that the first LIVE frame builds the list.
    /// </summary>
    private bool isUpdateList;

    /// <summary>
    /// List behind the count label and the empty-list text: pending presents on the main tab,
    /// received history on the history tab. The tab handlers switch it, and the receive flows
    /// reload it.
    /// </summary>
    private IList<UserPresentOneData> nowList;

    /// <summary>
    /// True from ClickOneGet until phase 37 of CardProductionManager clears it. While true, LIVE
    /// sends the single-receive request once and then steps the reveal on each frame that no common
    /// window is open.
    /// </summary>
    private bool mOneGet;

    /// <summary>
    /// Receive button that was pressed. It is non-null only until the next LIVE frame, which sends
    /// the request and then clears it.
    /// </summary>
    private GameObject mOneGetObj;

    private float basePos;

    /// <summary>
    /// True from ClickGetAll until the result dialog is opened. mCardPhase 0 means the request is
    /// not sent yet, and any later value means LIVE is waiting to read the result.
    /// </summary>
    private bool mAllGet;

    /// <summary>
    /// Integer step shared by two flows. In the single-receive reveal it runs 0 to 37, in the order
    /// of GACHA_SPIRIT_PRODUCTION. In receive-all only 0 and 1 are used. Both click handlers reset
    /// it to 0.
    /// </summary>
    private int mCardPhase;

    /// <summary>
    /// Item id of the present being received on its own. Every reveal phase reads it to look up the
    /// character model, the user's copy and the voice sheet.
    /// </summary>
    private int itemId;

    private GameObject mAuth;

    private GameObject mCardAuth;

    /// <summary>
    /// Cue sheet name of the revealed character's voice, or null. It is set in SelectCardKind or
    /// SelectMikoCardKind, or in phase 15 for the new-character panel, and cleared or unloaded when
    /// the reveal moves past the voice.
    /// </summary>
    private string mVoice;

    private VOICE_TYPE mVoiceType;

    private GameObject mCardRich;

    private CharCardRich mTexRichCard;

    private GameObject mMikoCardRich;

    private MikoCardRich mTexMikoRichCard;

    private AEAuth3.NGUIAEImage mAuthFade;

    private AEAuth3.NGUIAEImage mFront;

    private AEAuth3.NGUIAEImage mBack;

    /// <summary>
    /// Cut-in name for a new SSR character. It and mNewSSRModel must both be non-empty for phase 3
    /// to play the 3D scene; otherwise that phase jumps straight to phase 6.
    /// </summary>
    private string mNewSSRAuth;

    private string mNewSSRModel;

    /// <summary>
    /// Stage built in WAIT on the "Auth" layer with its grass and tree props, and kept hidden.
    /// Phase 5 shows and tints it, along with mNewSSRSky, while the SSR cut-in plays.
    /// </summary>
    private GameObject mNewSSRStage;

    private GameObject mNewSSRSky;

    /// <summary>
    /// Playback of the rarity sound started by SelectCardKind or SelectMikoCardKind. It is stopped
    /// once the opening animation ends or is skipped by a touch.
    /// </summary>
    private CriAtomExPlayback mEffSE;

    /// <summary>
    /// Key times on the card animation timeline, replaced by the rarity's array from
    /// GachaAuthTiming. Index 0 is where the opening stops, 1 and 2 bound the appearance segment, 3
    /// and 4 bound the idle loop, and 4 is where a touch jumps to play out the end.
    /// </summary>
    private float[] mAuthTiming = new float[5];

    /// <summary>
    /// Rarity word used to build sound cue names. For example, "srare" gives "srb_se_gacha_srare"
    /// when the card is chosen and "srb_se_gacha_srare_appearance" in phase 6 or 26.
    /// </summary>
    private string rarity;

    /// <summary>
    /// Bars for pending presents, in DataManager order. mHistPresent holds the bars for received
    /// history. makePresentBar rebuilds the two together, so each keeps bars for its tab while the
    /// other tab is shown.
    /// </summary>
    private List<ScenePresent.PresentList> mPresentAll;

    private List<ScenePresent.PresentList> mHistPresent;

    private ShareSocial shareSocial;

    /// <summary>
    /// Set by a tap on the background of the new-character panel. Phase 19 waits for it and clears
    /// it.
    /// </summary>
    private bool newComerNext;

    private bool isMikoCard;

    /// <summary>
    /// Bundles requested in INIT under this scene type as owner. WAIT polls the same owner until
    /// they finish, then instantiates the GUI, list bar, card icon, stage, sky and props by asset
    /// name. The later reveal bundles are loaded separately under AssetManager.OWNER.ScenePresent.
    /// </summary>
    private static readonly string[] LoadList = new string[]
    {
        "Present/GUI/GUI_Present",
        "Present/GUI/Present_Btn_ListBar",
        "CardAll/Card_Rich",
        "CardAll/Card_Icon",
        "CharBattle/Stage/st_005_a/st_005_sa_a",
        "CharBattle/Stage/sky/sky_noon_a",
        "CharBattle/Stage/Put/put_grass_a",
        "CharBattle/Stage/Put/put_tree_a",
        "CardAll/MikoCard_Rich"
    };

    /// <summary>
    /// Starting with isUpdateList true makes the first LIVE frame build the bars without any click.
    /// </summary>
    public ScenePresent()
    {
        this.isUpdateList = true;
    }

    /// <summary>
    /// Live only in the LIVE step, so this is false while loading, while building the GUI and while
    /// asleep.
    /// </summary>
    public override bool IsLive()
    {
        return this.mStep == ScenePresent.STEP.LIVE;
    }

    /// <summary>
    /// Resets the step so Update starts loading again. It finds the scene root as the GameObject
    /// named after this class's type name; all GUI built later hangs under that root.
    /// </summary>
    public override void Initialize()
    {
        this.mNext = CmnMenu.MENU.NONE;
        this.mStep = ScenePresent.STEP.INIT;
        this.mScene = GameObject.Find(base.GetType().ToString());
        this.mBarSize = 160f;
    }

    /// <summary>
    /// Translates mNext through the common menu. The LIVE step sets mNext from a button, the return
    /// key or the common menu.
    /// </summary>
    public override Type NextScene()
    {
        return CmnMenu.GetInstance().getSceneType(this.mNext);
    }

    /// <summary>
    /// Called once per frame. Each branch does its work and breaks, so a step change takes effect
    /// on the next call. INIT runs once per load, WAIT repeats until data and bundles are ready,
    /// LIVE handles input and flows, and SLEEP waits to be shown again.
    /// </summary>
    public override void Update()
    {
        bool mIsCharLoading;
        mIsCharLoading = false;

        switch (this.mStep)
        {
            case ScenePresent.STEP.INIT:
            {
                int flags;
                // When the scene root is inactive at load time, the bundle request gets the flag
                // value 97, otherwise 0. How the flags are read is up to AssetUtil.
                flags = (!this.mScene.activeSelf) ? 97 : 0;
                AssetUtil.LoadAssetBundles(ScenePresent.LoadList, base.GetType(), flags);
                // Requests fresh present data. WAIT treats a null GetUserPresentData as still
                // loading.
                DataManager.InitPresentData(true);
                this.mStep = ScenePresent.STEP.WAIT;
                break;
            }
            case ScenePresent.STEP.WAIT:
            {
                // While the scene root is hidden, nothing is built and the loading window is left
                // as it is.
                if (!this.mScene.activeSelf)
                {
                    break;
                }
                if (DataManager.GetUserPresentData() == null)
                {
                    mIsCharLoading = true;
                }
                // While bundles under this owner are loading, each frame raises their priority to
                // 0 and keeps the loading window up. The window is taken down on the first frame
                // that nothing under this owner is loading.
                if (AssetUtil.IsLoadingAssetBundle(base.GetType()))
                {
                    AssetUtil.ChangeLoadAssetBundlePriority(base.GetType(), 0);
                    SceneManager.GetInstance().SetLoadingWindow(true);
                    mIsCharLoading = true;
                }
                else
                {
                    SceneManager.GetInstance().SetLoadingWindow(false);
                }
                // Either missing data or pending bundles keeps the scene in WAIT for another
                // frame. The build below runs once, on the first frame both are ready.
                if (mIsCharLoading)
                {
                    break;
                }
                this.mScnPresent = AssetUtil.InstantiateAssetBundle("GUI_Present", this.mScene.transform);
                this.shareSocial = this.mScnPresent.AddComponent<ShareSocial>();
                this.mPresentBtnListBar = AssetUtil.InstantiateAssetBundle("Present_Btn_ListBar", this.mScene.transform);
                // The card icon template is created with no parent, gets a CharCardIcon on its
                // "Card" child, is stripped further down, and is then parked under mUnUse. makeBar
                // clones it for each character present.
                this.mCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", null);
                Transform mCard = ProjectUtil.findObj(this.mCardIcon.transform, "Card");
                mCard.gameObject.AddComponent<CharCardIcon>();
                this.mScnPresentAll = ProjectUtil.findObj(this.mScnPresent.transform, "Present_All").gameObject;
                // mUnUse is deactivated before the templates are moved under it, so they never
                // render. It is attached to the scene root afterwards.
                this.mUnUse = new GameObject("UnUse");
                // One of two backgrounds is shown, depending on whether any second-volume quest is
                // cleared.
                bool mIsSecondVolumeClear = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
                ProjectUtil.findObj(this.mScnPresent.transform, "BgAll").gameObject.SetActive(!mIsSecondVolumeClear);
                ProjectUtil.findObj(this.mScnPresent.transform, "BgAll_New").gameObject.SetActive(mIsSecondVolumeClear);
                SoundManager.LoadCueSheet("se_gacha");
                ProjectUtil.findObj(this.mScnPresent.transform, "txt_information").gameObject.SetActive(false);
                // Adds HsScroll to the scroll view. setPresent sizes it and updatePresent asks it
                // which bars are in view. The list bar template swaps NGUI's UIDragScrollView for
                // HsDragScroll, so every cloned bar carries the replacement.
                this.mScrPresentBar = ProjectUtil.findObj(this.mScnPresent.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
                this.mScrPresentBar.setMovement(HsScroll.MOVEMENT.VERTICAL);
                this.mScrPresentBar.setOff(80f);
                this.mPresentBtnListBar.AddComponent<HsDragScroll>();
                ProjectUtil.destroyComponent<UIDragScrollView>(this.mPresentBtnListBar.transform);
                this.mUnUse.SetActive(false);
                this.mCardIcon.transform.SetParent(this.mUnUse.transform, false);
                // Removes child objects the bars do not show, plus the drag and collider
                // components, so the icon clones cannot be dragged or clicked.
                ProjectUtil.destroyObj(this.mCardIcon.transform, "wakeup");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "txt_lv");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "num_lv");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "Auth_Limitover_color");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "Auth_Limitover");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "fnt_get");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "gacha_info");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "AcceInfo");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "mark_eventbonus");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "SkllLv");
                ProjectUtil.destroyObj(this.mCardIcon.transform, "mark_explus");
                ProjectUtil.destroyComponent<UIDragScrollView>(this.mCardIcon.transform);
                ProjectUtil.destroyComponent<BoxCollider>(this.mCardIcon.transform);
                this.mUnUse.transform.parent = this.mScene.transform;
                // The four buttons route to the click handlers below, and each handler checks
                // btnOK before acting.
                EventDelegate.Add(ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickGetAll));
                EventDelegate.Add(ProjectUtil.findObj(this.mScnPresent.transform, "Btn_gethistory").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickPresentHistory));
                EventDelegate.Add(ProjectUtil.findObj(this.mScnPresent.transform, "Btn_presentall").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickViewAll));
                EventDelegate.Add(ProjectUtil.findObj(this.mScnPresent.transform, "Btn_mission").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickMission));
                this.nowList = DataManager.GetUserPresentData().getUserPresentList();
                // With no pending presents the receive-all button component is disabled. LIVE
                // later sets its isEnabled from checkCalAllGet on every rebuild.
                if (this.nowList.Count == 0)
                {
                    ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").GetComponent<UIButton>().enabled = true;
                }
                // The list bar template is parked hidden. makePresentBar clones it once per entry.
                this.mPresentBtnListBar.transform.parent = this.mUnUse.transform;
                ProjectUtil.findObj(this.mScnPresent.transform, "Btn_gethistory").GetComponent<UIButton>().isEnabled = true;
                ProjectUtil.findObj(this.mScnPresent.transform, "Btn_presentall").GetComponent<UIButton>().isEnabled = false;
                // The stock label shows pending count over 200; for example, 37 pending presents
                // give "37/200".
                ProjectUtil.findObj(this.mScnPresent.transform, "num_stock").GetComponent<UILabel>().text = new StringBuilder().Append(this.nowList.Count).Append("/200").ToString();
                ProjectUtil.findObj(this.mScnPresent.transform, "txt_information_history").gameObject.SetActive(false);
                // Both bar lists start empty. The first LIVE frame fills them because isUpdateList
                // is true.
                this.mPresentAll = new List<ScenePresent.PresentList>();
                this.mHistPresent = new List<ScenePresent.PresentList>();
                this.mNewSSRModel = null;
                this.mNewSSRAuth = null;
                this.mBack = null;
                this.mFront = null;
                this.mAuth = null;
                // The stage prefab holds a child "put_st_005_sa_a" whose children are placement
                // points. Each point whose name starts with "put_grass_a" or "put_tree_a" gets a
                // clone of the matching prop group, and points with other names get nothing. The
                // two prop groups stay under mUnUse as templates.
                string obj = "st_005_sa_a";
                this.mNewSSRStage = AssetUtil.InstantiateAssetBundle(obj, this.mScene.transform);
                this.mNewSSRStage.name = obj;
                Transform putObj = ProjectUtil.findObj(this.mNewSSRStage.transform, "put_" + obj);
                if (putObj != null)
                {
                    string grName = "put_grass_a";
                    GameObject grGroup = AssetUtil.InstantiateAssetBundle(grName, this.mUnUse.transform);
                    string treName = "put_tree_a";
                    GameObject treGroup = AssetUtil.InstantiateAssetBundle(treName, this.mUnUse.transform);
                    foreach (Transform tmpPut in putObj)
                    {
                        if (tmpPut.name.IndexOf(grName) == 0)
                        {
                            ((GameObject)UnityEngine.Object.Instantiate(grGroup)).transform.SetParent(tmpPut, false);
                        }
                        else
                        {
                            if (tmpPut.name.IndexOf(treName) == 0)
                            {
                                ((GameObject)UnityEngine.Object.Instantiate(treGroup)).transform.SetParent(tmpPut, false);
                            }
                        }
                    }
                }
                // Stage and sky go on the "Auth" layer and start hidden. Phase 5 of
                // CardProductionManager shows them only while an SSR cut-in plays.
                ProjectUtil.SetLayer(this.mNewSSRStage, LayerMask.NameToLayer("Auth"));
                obj = "sky_noon_a";
                this.mNewSSRSky = AssetUtil.InstantiateAssetBundle(obj, this.mScene.transform);
                this.mNewSSRSky.name = obj;
                ProjectUtil.SetLayer(this.mNewSSRSky, LayerMask.NameToLayer("Auth"));
                this.mNewSSRStage.SetActive(false);
                this.mNewSSRSky.SetActive(false);
                this.mStep = ScenePresent.STEP.LIVE;
                break;
            }
            case ScenePresent.STEP.LIVE:
            {
                // The return key goes through ClickReturn, which sets HOME only when btnOK allows.
                // A menu choice from CmnMenu is taken only if nothing is queued yet.
                if (CmnMenu.GetInstance().getReturn())
                {
                    this.ClickReturn();
                }
                if (this.mNext == 0)
                {
                    this.mNext = CmnMenu.GetInstance().getMenu();
                }
                // Leaving: when the root is hidden or a target is set, the scene marks itself
                // ended, disables its UICamera so it takes no input, and sleeps. SLEEP undoes
                // these steps when the root is shown again.
                if (!this.mScene.activeSelf || this.mNext != 0)
                {
                    DataManager.SetTotalHeroPower(false);
                    this.IsEnd(true);
                    ProjectUtil.findObj(this.mScnPresent.transform, "UICamera").GetComponent<UICamera>().enabled = false;
                    this.mStep = ScenePresent.STEP.SLEEP;
                    break;
                }
                // Header, return type and info text are set again every live frame. The info text
                // follows the current tab.
                CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
                CmnMenu.GetInstance().setTitle("プレゼント");
                CmnMenu.GetInstance().setInfo((!this.isHistory) ? "プレゼントの確認ができます" : "プレゼントの受け取り履歴です");
                CmnMenu.GetInstance().hideMenu(false);
                // Single receive. The first frame after the click sends the request, and later
                // frames step the reveal.
                if (this.mOneGet)
                {
                    if (this.mOneGetObj != null)
                    {
                        // A PVP lottery card is requested only if one more card stays within
                        // maxPvpCardNum. For example, with 49 held and a maximum of 50 it is sent;
                        // with 50 held it is not, and phase 0 then routes to phase 36 to show the
                        // limit window. Other kinds are sent without this check.
                        if (ItemUtil.GetItemKind(this.itemId) == ItemKind.PVP_LOTTERY_CARD)
                        {
                            if (DataManager.GetPvpMediumManager().GetAllDataList().Count + 1 <= DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum)
                            {
                                DataManager.SetUserPresentRecvOneRequest(this.mOneGetObj.GetComponent<ScenePresentBarInfo>().DATA);
                            }
                        }
                        else
                        {
                            DataManager.SetUserPresentRecvOneRequest(this.mOneGetObj.GetComponent<ScenePresentBarInfo>().DATA);
                        }
                        // Clearing the button reference marks the request as sent. From the next
                        // frame the else branch runs the reveal.
                        this.mOneGetObj = null;
                    }
                    else
                    {
                        // The reveal steps only while no common window is open, so a result or
                        // limit dialog pauses it until closed. hideMenu receives mOneGet after the
                        // step, so on the call where phase 37 clears the flag the menu is shown
                        // again.
                        if (!CmnWindow.GetInstance().isActive())
                        {
                            this.CardProductionManager();
                            CmnMenu.GetInstance().hideMenu(this.mOneGet);
                            CmnMenu.GetInstance().setTitle(string.Empty);
                        }
                    }
                }
                if (this.mAllGet)
                {
                    // Receive-all in two parts. Phase 0 sends the request and moves to 1. From
                    // then on the block waits for no common window before reading the result once
                    // and clearing mAllGet.
                    if (this.mCardPhase == 0)
                    {
                        DataManager.SetUserPresentAllRecvRequest();
                        this.mCardPhase++;
                    }
                    else
                    {
                        if (!CmnWindow.GetInstance().isActive())
                        {
                            // Reload the pending list and request a rebuild. Then summarise what
                            // the received list holds.
                            this.nowList = DataManager.GetUserPresentData().getUserPresentList();
                            this.isUpdateList = true;
                            this.mAllGet = false;
                            if (DataManager.GetUserPresentData().getRecvPresentList().Count > 0)
                            {
                                int heroGetCnt;
                                int goldGetCnt;
                                int allGetCnt;
                                int recvLimitCnt;
                                bool isOverCounter;
                                heroGetCnt = (goldGetCnt = (allGetCnt = (recvLimitCnt = 0)));
                                isOverCounter = false;
                                // Ids 20002, 20006 and 20005 add their num to heroGetCnt, and
                                // 20001 adds its num to goldGetCnt. Any other item counts 1 per
                                // entry, split by whether it has a time limit. A time-limited item
                                // whose limit is earlier than TimeManager.Now sets isOverCounter
                                // instead of being counted. For example, entries {20001×500,
                                // 20001×300, an untimed item×5} give goldGetCnt 800 and allGetCnt
                                // 1.
                                foreach (UserPresentOneData tmpItemData in DataManager.GetUserPresentData().getRecvPresentList())
                                {
                                    if (tmpItemData.itemId == 20002 || tmpItemData.itemId == 20006 || tmpItemData.itemId == 20005)
                                    {
                                        heroGetCnt += tmpItemData.num;
                                    }
                                    else
                                    {
                                        if (tmpItemData.itemId == 20001)
                                        {
                                            goldGetCnt += tmpItemData.num;
                                        }
                                        else
                                        {
                                            if (CloneMstManager.GetInstance().GetItemTimeLimit(tmpItemData.itemId) != 0)
                                            {
                                                DateTime dateTimeNow;
                                                dateTimeNow = TimeManager.Now;
                                                DateTime startTime;
                                                startTime = DateTime.FromBinary(ProjectUtil.ConvertTimeToTicks(CloneMstManager.GetInstance().GetItemTimeLimit(tmpItemData.itemId)));
                                                if (startTime.CompareTo(dateTimeNow) == -1)
                                                {
                                                    isOverCounter = true;
                                                }
                                                else
                                                {
                                                    recvLimitCnt++;
                                                }
                                            }
                                            else
                                            {
                                                allGetCnt++;
                                            }
                                        }
                                    }
                                }
                                // Each nonzero total adds one line, and if any line exists a
                                // closing sentence and a blank line follow. If an expired item was
                                // seen, a note in NGUI red colour markup is appended. With only
                                // expired items, the dialog holds just that note.
                                string titleMessage;
                                titleMessage = string.Empty;
                                if (heroGetCnt > 0)
                                {
                                    titleMessage = titleMessage + "英霊石×" + heroGetCnt + "\n";
                                }
                                if (goldGetCnt > 0)
                                {
                                    titleMessage = titleMessage + "ゴールド×" + goldGetCnt + "\n";
                                }
                                if (allGetCnt > 0)
                                {
                                    titleMessage = titleMessage + "アイテム×" + allGetCnt + "\n";
                                }
                                if (recvLimitCnt > 0)
                                {
                                    titleMessage = titleMessage + "期限付きアイテム×" + recvLimitCnt + "\n";
                                }
                                if (!string.IsNullOrEmpty(titleMessage))
                                {
                                    titleMessage = new StringBuilder().Append(titleMessage).Append("を受け取りました\n\n").ToString();
                                }
                                if (isOverCounter)
                                {
                                    titleMessage = new StringBuilder().Append(titleMessage).Append("[ff0000]期限切れの\nアイテムがありました[-]").ToString();
                                }
                                CmnWindow.GetInstance().SetWindowContents(true, "確認", titleMessage, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                            }
                            else
                            {
                                // An empty received list gets a fixed message instead of the
                                // summary.
                                CmnWindow.GetInstance().SetWindowContents(true, "確認", "プレゼントを受け取り切れませんでした", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                            }
                        }
                    }
                }
                // The rebuild runs here, on the LIVE frame after the data changed, rather than in
                // the click handlers. It also sets isTabSelect, so the same frame lays the new
                // bars out.
                if (this.isUpdateList)
                {
                    this.makePresentBar();
                    this.isTabSelect = true;
                    // The empty-list text depends on the tab, and both checks use nowList, which
                    // the tab handlers switch. When nowList has entries the label is hidden.
                    if (this.nowList.Count == 0 && !this.isHistory)
                    {
                        ProjectUtil.findObj(this.mScnPresentAll.transform, "txt_information").gameObject.SetActive(true);
                        ProjectUtil.findObj(this.mScnPresentAll.transform, "txt_information").GetComponent<UILabel>().text = "受け取り可能なプレゼントはありません";
                    }
                    else
                    {
                        if (this.nowList.Count == 0 && this.isHistory)
                        {
                            ProjectUtil.findObj(this.mScnPresentAll.transform, "txt_information").gameObject.SetActive(true);
                            ProjectUtil.findObj(this.mScnPresentAll.transform, "txt_information").GetComponent<UILabel>().text = "履歴はありません";
                        }
                        else
                        {
                            ProjectUtil.findObj(this.mScnPresentAll.transform, "txt_information").gameObject.SetActive(false);
                        }
                    }
                    // Receive-all stays disabled when every pending entry is a character item, or
                    // when there are none.
                    ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").GetComponent<UIButton>().isEnabled = this.checkCalAllGet();
                    this.isUpdateList = false;
                }
                if (this.isTabSelect)
                {
                    // The stock label shows pending over 200 on the main tab and history over 50
                    // on the history tab; for example, 12 history entries give "12/50".
                    if (!this.isHistory)
                    {
                        this.setPresent(this.mPresentAll);
                        ProjectUtil.findObj(this.mScnPresent.transform, "num_stock").GetComponent<UILabel>().text = new StringBuilder().Append(this.nowList.Count).Append("/200").ToString();
                    }
                    else
                    {
                        this.setPresent(this.mHistPresent);
                        ProjectUtil.findObj(this.mScnPresent.transform, "num_stock").GetComponent<UILabel>().text = new StringBuilder().Append(this.nowList.Count).Append("/50").ToString();
                    }
                    this.isTabSelect = false;
                }
                // Culling runs every live frame on the active tab's bars, so scrolling brings bars
                // in and out of the scroll view.
                if (this.isHistory)
                {
                    this.updatePresent(this.mHistPresent);
                }
                else
                {
                    this.updatePresent(this.mPresentAll);
                }
                // Pressing OK on the common window closes it by setting it inactive with
                // placeholder texts.
                if (CmnWindow.GetInstance().BtnOK)
                {
                    CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
                }
                // The PVP card limit window can request a jump. This closes the window, resets its
                // flag and leaves for HERO_SPIRIT, opening it in PVPMENU mode through
                // mNextSceneParam.
                if (CmnWindow.GetInstance().mJumpTouenMenu)
                {
                    CmnWindow.GetInstance().ClickMikoCardMaxWindowClose();
                    CmnWindow.GetInstance().mJumpTouenMenu = false;
                    this.mNext = CmnMenu.MENU.HERO_SPIRIT;
                    SceneHeroSpiritParam heroSpiritParam;
                    heroSpiritParam = new SceneHeroSpiritParam();
                    heroSpiritParam.mode = SceneHeroSpiritParam.MODE.PVPMENU;
                    this.mNextSceneParam = heroSpiritParam;
                }
                break;
            }
            case ScenePresent.STEP.SLEEP:
            {
                // Wakes when the root is shown again. It clears mNext so the old target is not
                // reused, turns input back on and re-enters LIVE without rebuilding the list.
                if (this.mScene.activeSelf)
                {
                    this.mNext = CmnMenu.MENU.NONE;
                    this.IsEnd(false);
                    ProjectUtil.findObj(this.mScnPresent.transform, "UICamera").GetComponent<UICamera>().enabled = true;
                    this.mStep = ScenePresent.STEP.LIVE;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Destroys every existing bar in both lists and creates new ones from DataManager: one
    /// template clone per pending present, then one per history entry. When an item model is
    /// missing, makeBar returns null and the entry is skipped. A bar list can then be shorter than
    /// its data list, and a bar's index is its data position, not its list position.
    /// </summary>
    private void makePresentBar()
    {
        foreach (ScenePresent.PresentList tmpPresent in this.mPresentAll)
        {
            ProjectUtil.destroyObj(tmpPresent.obj.gameObject);
            tmpPresent.obj = null;
        }
        this.mPresentAll.Clear();
        foreach (ScenePresent.PresentList tmpPresented in this.mHistPresent)
        {
            ProjectUtil.destroyObj(tmpPresented.obj.gameObject);
            tmpPresented.obj = null;
        }
        this.mHistPresent.Clear();
        this.mPresentAll = new List<ScenePresent.PresentList>();
        int presentCount;
        presentCount = DataManager.GetUserPresentData().getUserPresentList().Count;
        int i;
        i = 0;
        while (i < presentCount)
        {
            Transform sample;
            sample = ((GameObject)UnityEngine.Object.Instantiate(this.mPresentBtnListBar)).transform;
            ScenePresent.PresentList mPresent;
            mPresent = this.makeBar(i, DataManager.GetUserPresentData().getUserPresentList()[i], sample, false);
            if (mPresent != null)
            {
                this.mPresentAll.Add(mPresent);
            }
            i++;
        }
        this.mHistPresent = new List<ScenePresent.PresentList>();
        int presentCount2;
        presentCount2 = DataManager.GetUserPresentData().getRecvPresentHistList().Count;
        int j;
        j = 0;
        while (j < presentCount2)
        {
            Transform sample2;
            sample2 = ((GameObject)UnityEngine.Object.Instantiate(this.mPresentBtnListBar)).transform;
            ScenePresent.PresentList mPresented;
            mPresented = this.makeBar(j, DataManager.GetUserPresentData().getRecvPresentHistList()[j], sample2, true);
            if (mPresented != null)
            {
                this.mHistPresent.Add(mPresented);
            }
            j++;
        }
    }

    /// <summary>
    /// Fills one bar clone from a present entry and returns its record. The clone is named by its
    /// index and parked under mUnUse until updatePresent shows it. Character items get a card icon
    /// clone and a CharData for display; other items get an item icon. History bars show the date
    /// and hide the receive button, while pending bars wire that button to ClickOneGet.
    /// </summary>
    private ScenePresent.PresentList makeBar(int index, UserPresentOneData data, Transform tmp, bool isHist = false)
    {
        ScenePresent.PresentList mPresent;
        mPresent = new ScenePresent.PresentList();
        tmp.name = index.ToString();
        tmp.SetParent(this.mUnUse.transform, false);
        ItemModel mItem;
        mItem = ItemUtil.GetItemModel(data.itemId);
        if (mItem == null)
        {
            Debug.Log(new StringBuilder().Append(data.itemId).Append(" not found.").ToString());
            return null;
        }
        // The name label is the item name, a full-width space and "×" followed by num; for
        // example, an item with num 3 ends in "×3".
        ProjectUtil.findObj(tmp, "txt_itemname").GetComponent<UILabel>().text = new StringBuilder().Append(mItem.GetItemName()).Append("　×").Append(data.num).ToString();
        ProjectUtil.findObj(tmp, "txt_iteminfo").GetComponent<UILabel>().text = data.text;
        // A nonzero time limit from the master data is converted to ticks and printed as year,
        // month, day, hour and minute. The minute is not zero-padded, so hour 9 and minute 5 print
        // as "9：5".
        if (CloneMstManager.GetInstance().GetItemTimeLimit(data.itemId) != 0)
        {
            long limit;
            limit = ProjectUtil.ConvertTimeToTicks(CloneMstManager.GetInstance().GetItemTimeLimit(data.itemId));
            string dateStr;
            dateStr = new StringBuilder().Append(DateTime.FromBinary(limit).Year).Append("年").Append(DateTime.FromBinary(limit).Month).Append("月").Append(DateTime.FromBinary(limit).Day).Append("日").Append(DateTime.FromBinary(limit).Hour).Append("：").Append(DateTime.FromBinary(limit).Minute).ToString();
            ProjectUtil.findObj(tmp, "txt_limit").gameObject.SetActive(true);
            ProjectUtil.findObj(tmp, "txt_limit").GetComponent<UILabel>().text = new StringBuilder().Append("有効期限：").Append(dateStr).Append("まで").ToString();
        }
        else
        {
            ProjectUtil.findObj(tmp, "txt_limit").gameObject.SetActive(false);
        }
        if (ItemUtil.GetItemKind(data.itemId) == ItemKind.CHARA)
        {
            // For the protagonist's id, the player's own name replaces the item name.
            if (DataManager.CheckProtagonistId(data.itemId))
            {
                ProjectUtil.findObj(tmp, "txt_itemname").GetComponent<UILabel>().text = new StringBuilder().Append(DataManager.GetUserData().name).Append("　×").Append(data.num).ToString();
            }
            ProjectUtil.findObj(tmp, "icon_item").gameObject.SetActive(false);
            ProjectUtil.findObj(tmp, "icon_card").gameObject.SetActive(true);
            GameObject card;
            // A card icon clone is created, its depth is offset by 100 with OffsetDepth, and it is
            // placed at the icon slot's origin with unit scale.
            card = (GameObject)UnityEngine.Object.Instantiate(this.mCardIcon);
            ProjectUtil.OffsetDepth(card.transform, 100);
            card.transform.SetParent(ProjectUtil.findObj(tmp, "icon_card"));
            card.transform.localPosition = new Vector3(0f, 0f, 0f);
            card.transform.localScale = new Vector3(1f, 1f, 1f);
            CharBaseData mCharModel = (object)mItem as CharBaseData;
            UserCharaData mCharData;
            mCharData = DataManager.GetUserCharadata(data.itemId);
            // A character the user does not own yet gets level 1, no limit over, no promotions and
            // six unset promotion flags, so a CharData can still be built for the icon.
            if (mCharData == null)
            {
                mCharData = new UserCharaData();
                mCharData.charaId = data.itemId;
                mCharData.level = 1;
                mCharData.limitOverNum = 0;
                mCharData.promoteItem = new bool[6];
                mCharData.promoteNum = 0;
            }
            CityRateParam mCityRate = new CityRateParam();
            mCityRate.Clear();
            // The CharData stays in the record. updatePresent hands it to the icon only while the
            // bar is in view and clears it when the bar leaves.
            mPresent.charData = new CharData(mCharModel, mCharData, mCityRate, null, true);
            mPresent.charIcon = ProjectUtil.findObj(card.transform, "Card").GetComponent<CharCardIcon>();
        }
        else
        {
            ProjectUtil.findObj(tmp, "icon_card").gameObject.SetActive(false);
            ProjectUtil.findObj(tmp, "icon_item").gameObject.SetActive(true);
            ItemIcon.setItemIcon(ProjectUtil.findObj(tmp, "icon_item"), mItem, null);
        }
        string getDate;
        // The gift date comes from gaveTime read with DateTime.FromBinary and is printed as year,
        // month and day only.
        getDate = new StringBuilder().Append(DateTime.FromBinary(data.gaveTime).Year).Append("年").Append(DateTime.FromBinary(data.gaveTime).Month).Append("月").Append(DateTime.FromBinary(data.gaveTime).Day).Append("日").ToString();
        if (isHist)
        {
            ProjectUtil.findObj(tmp, "txt_gettime").gameObject.SetActive(true);
            ProjectUtil.findObj(tmp, "txt_time").gameObject.SetActive(false);
            ProjectUtil.findObj(tmp, "txt_gettime").GetComponent<UILabel>().text = new StringBuilder().Append(getDate).Append("受取済み").ToString();
            ProjectUtil.findObj(tmp, "Btn_get").gameObject.SetActive(false);
        }
        else
        {
            ProjectUtil.findObj(tmp, "txt_gettime").gameObject.SetActive(false);
            ProjectUtil.findObj(tmp, "txt_time").gameObject.SetActive(true);
            ProjectUtil.findObj(tmp, "txt_time").GetComponent<UILabel>().text = new StringBuilder().Append("受取日：").Append(getDate).ToString();
            ProjectUtil.findObj(tmp, "Btn_get").gameObject.SetActive(true);
            Transform btnGet;
            btnGet = ProjectUtil.findObj(tmp, "Btn_get");
            // Pending bars route their button to ClickOneGet and store the entry on the button's
            // ScenePresentBarInfo, which ClickOneGet reads through UIButton.current.
            EventDelegate.Add(btnGet.GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickOneGet));
            ScenePresentBarInfo tmpinfo;
            tmpinfo = btnGet.GetComponent<ScenePresentBarInfo>();
            tmpinfo.DATA = data;
            btnGet.gameObject.AddComponent<HsDragScroll>();
            tmp.Find("btn_base").gameObject.SetActive(true);
        }
        mPresent.obj = tmp;
        mPresent.data = data;
        mPresent.index = index;
        return mPresent;
    }

    /// <summary>
    /// Lays out one tab. Bars of both tabs are first parked under mUnUse, then each bar of lst is
    /// placed 160 below the previous, starting at -80. With three bars y is -80, -240 and -400,
    /// tmpPos ends at -560, and the scroll size is 560 - 80 = 480, that is 3 × 160. An empty list
    /// gives size 0.
    /// </summary>
    private void setPresent(List<ScenePresent.PresentList> lst)
    {
        foreach (ScenePresent.PresentList tmpPresent in this.mPresentAll)
        {
            tmpPresent.obj.SetParent(this.mUnUse.transform, false);
        }
        foreach (ScenePresent.PresentList tmpPresented in this.mHistPresent)
        {
            tmpPresented.obj.SetParent(this.mUnUse.transform, false);
        }
        float tmpPos;
        tmpPos = -this.mBarSize * 0.5f;
        foreach (ScenePresent.PresentList tmpPresent2 in lst)
        {
            tmpPresent2.obj.localPosition = new Vector3(0f, tmpPos, 0f);
            tmpPos -= this.mBarSize;
        }
        this.mScrPresentBar.setSize(-tmpPos - this.mBarSize * 0.5f);
        this.mScrPresentBar.resetScroll(this.BarPosY);
        this.BarPosY = 0f;
    }

    /// <summary>
    /// Keeps bars that HsScroll reports in view under the scroll view. A bar entering the view is
    /// reparented there and its card icon gets its CharData. A bar leaving goes back to mUnUse and
    /// its icon info is cleared. Bars already in the right place are skipped, so each move happens
    /// once per crossing.
    /// </summary>
    private void updatePresent(List<ScenePresent.PresentList> lst)
    {
        foreach (ScenePresent.PresentList tmpPresent in lst)
        {
            if (this.mScrPresentBar.chkIn(tmpPresent.obj.localPosition.y, 0f))
            {
                if (tmpPresent.obj.parent == this.mScrPresentBar.transform)
                {
                    continue;
                }
                tmpPresent.obj.SetParent(this.mScrPresentBar.transform, false);
                if (!(tmpPresent.charIcon != null))
                {
                    continue;
                }
                tmpPresent.charIcon.info = tmpPresent.charData;
            }
            else
            {
                if (tmpPresent.obj.parent != this.mScrPresentBar.transform)
                {
                    continue;
                }
                tmpPresent.obj.SetParent(this.mUnUse.transform, false);
                if (!(tmpPresent.charIcon != null))
                {
                    continue;
                }
                tmpPresent.charIcon.info = null;
            }
        }
    }

    /// <summary>
    /// Returns false when every entry in nowList is a character item, and also when nowList is
    /// empty, since then 0 equals the count. For example, 3 entries of which 2 are characters give
    /// true. The result enables or disables receive-all.
    /// </summary>
    private bool checkCalAllGet()
    {
        bool ret;
        ret = true;
        int cnt;
        cnt = 0;
        foreach (UserPresentOneData tmpData in this.nowList)
        {
            if (ItemUtil.GetItemKind(tmpData.itemId) == ItemKind.CHARA)
            {
                cnt++;
            }
        }
        if (cnt == this.nowList.Count)
        {
            ret = false;
        }
        return ret;
    }

    /// <summary>
    /// Common gate for the click handlers. It refuses while a receive runs, a layout is pending, a
    /// scene change is queued, a common window is open or the menu is open.
    /// </summary>
    private bool btnOK()
    {
        return !this.mOneGet && !this.mAllGet && !this.isTabSelect && this.mNext == 0 && !CmnWindow.GetInstance().isActive() && !CmnMenu.GetInstance().isMenu();
    }

    /// <summary>
    /// btnOK already refuses while mOneGet or mAllGet is set, so once it passes, the only effect is
    /// queueing HOME.
    /// </summary>
    private void ClickReturn()
    {
        if (!this.btnOK())
        {
            return;
        }
        if (this.mOneGet)
        {
            return;
        }
        if (this.mAllGet)
        {
            return;
        }
        this.mNext = CmnMenu.MENU.HOME;
    }

    /// <summary>
    /// Records the pressed button through UIButton.current and reads the item id from the
    /// ScenePresentBarInfo that makeBar filled. It resets the phase and saves the scroll position,
    /// so the layout after the receive restores it.
    /// </summary>
    public void ClickOneGet()
    {
        if (!this.btnOK())
        {
            return;
        }
        this.mOneGet = true;
        this.mOneGetObj = UIButton.current.gameObject;
        this.itemId = UIButton.current.GetComponent<ScenePresentBarInfo>().DATA.itemId;
        this.mCardPhase = 0;
        SoundManager.Play("srb_se_decide", false);
        this.BarPosY = this.mScrPresentBar.getPos();
    }

    /// <summary>
    /// Starts receive-all at phase 0. isUpdateList also makes the next live frame rebuild bars from
    /// the data DataManager holds at that moment. The result block then asks for another rebuild
    /// once the response is read.
    /// </summary>
    private void ClickGetAll()
    {
        if (!this.btnOK())
        {
            return;
        }
        this.mAllGet = true;
        this.mCardPhase = 0;
        this.isUpdateList = true;
        SoundManager.Play("srb_se_decide", false);
    }

    /// <summary>
    /// Switches to the history tab. nowList points at the received history, the tab buttons swap
    /// their enabled state, receive-all is hidden, and a layout is requested. The bars are not
    /// rebuilt, because both lists already exist.
    /// </summary>
    private void ClickPresentHistory()
    {
        if (!this.btnOK())
        {
            return;
        }
        this.isHistory = true;
        this.nowList = DataManager.GetUserPresentData().getRecvPresentHistList();
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_gethistory").GetComponent<UIButton>().isEnabled = false;
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_presentall").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").gameObject.SetActive(false);
        ProjectUtil.findObj(this.mScnPresent.transform, "txt_information_history").gameObject.SetActive(true);
        ProjectUtil.findObj(this.mScnPresent.transform, "txt_information").gameObject.SetActive(false);
        SoundManager.Play("srb_se_click", false);
        this.isTabSelect = true;
    }

    /// <summary>
    /// Switches back to the pending tab, mirroring ClickPresentHistory: nowList reloads pending
    /// presents, receive-all is shown again, and a layout is requested without a rebuild.
    /// </summary>
    private void ClickViewAll()
    {
        if (!this.btnOK())
        {
            return;
        }
        this.isHistory = false;
        this.nowList = DataManager.GetUserPresentData().getUserPresentList();
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_presentall").GetComponent<UIButton>().isEnabled = false;
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_gethistory").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(this.mScnPresent.transform, "Btn_getall").gameObject.SetActive(true);
        ProjectUtil.findObj(this.mScnPresent.transform, "txt_information_history").gameObject.SetActive(false);
        SoundManager.Play("srb_se_click", false);
        this.isTabSelect = true;
    }

    /// <summary>
    /// Queues the mission menu. LIVE ends the scene on the next frame because mNext is nonzero.
    /// </summary>
    private void ClickMission()
    {
        if (!this.btnOK())
        {
            return;
        }
        this.mNext = CmnMenu.MENU.MISSION;
        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Wired to the share button of the new-character panel. It looks up the character for itemId
    /// and passes its name and id to ShareSocial with the present scene tag.
    /// </summary>
    private void ClickSNSShare()
    {
        CharBaseData mCharModel;
        mCharModel = (object)ItemUtil.GetItemModel(this.itemId) as CharBaseData;
        this.shareSocial.ShareTwitterHero(ShareSocial.SELECT_SCENE.PRESENT_HERO, "プレゼント", mCharModel.charName, mCharModel.id);
    }

    /// <summary>
    /// Tap handler on the new-character panel background. The tapped object is not used; only phase
    /// 19 reacts to the flag.
    /// </summary>
    private void ClickNewComer(GameObject obj)
    {
        this.newComerNext = true;
    }

    /// <summary>
    /// Shows the reveal root with only its background on. The skip button, both fades and the
    /// listed rarity, item and limit-over panels start hidden, so SelectCardKind or
    /// SelectMikoCardKind can enable the one card panel it picks.
    /// </summary>
    private void mAuthDefaultSettings()
    {
        this.mAuth.SetActive(true);
        this.mAuth.transform.Find("Btn_Skip").gameObject.SetActive(false);
        this.mAuth.transform.Find("CmnFadeOut").gameObject.SetActive(false);
        this.mAuth.transform.Find("CmnFadeIn").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_C").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_UC").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_R").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_SR").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_SSR").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Item").gameObject.SetActive(false);
        this.mAuth.transform.Find("Bg").gameObject.SetActive(true);
    }

    /// <summary>
    /// Advances the single-receive reveal by at most one phase per call, and LIVE calls it each
    /// frame while no common window is open. Character items use phases 1 to 22, and PVP lottery
    /// cards use 23 to 34; both end in 35 (reload), 36 (dialog) and 37 (finish). Other items go
    /// from 0 straight to 35. The timeline phases compare mFront.playTime with mAuthTiming and move
    /// the in, out and loop points of both layers together.
    /// </summary>
    private void CardProductionManager()
    {
        switch (this.mCardPhase)
        {
        case 0:
        {
            bool flag;
            // Phase 0 picks the route from the item kind. Only character and PVP lottery items get
            // a reveal.
            flag = ItemUtil.GetItemKind(this.itemId) == ItemKind.CHARA || ItemUtil.GetItemKind(this.itemId) == ItemKind.PVP_LOTTERY_CARD;
            if (flag)
            {
                if (ItemUtil.GetItemKind(this.itemId) == ItemKind.PVP_LOTTERY_CARD)
                {
                    // A PVP card that would exceed maxPvpCardNum skips the reveal and goes to
                    // phase 36, which opens the limit window.
                    if (DataManager.GetPvpMediumManager().GetAllDataList().Count + 1 > DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum)
                    {
                        this.mCardPhase = 36;
                        break;
                    }
                    this.mCardPhase = 23;
                    AssetUtil.LoadAssetBundle("CardAll/MikoCard_Rich", AssetManager.OWNER.ScenePresent, 0);
                }
                else
                {
                    if (ItemUtil.GetItemKind(this.itemId) == ItemKind.CHARA)
                    {
                        this.mCardPhase = 1;
                        AssetUtil.LoadAssetBundle("CardAll/Card_Rich", AssetManager.OWNER.ScenePresent, 0);
                        // The new-character panel bundle is loaded only when the user's copy of
                        // this character has limitOverNum 0. Phases 1, 8 and 15 branch on the same
                        // value.
                        if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
                        {
                            AssetUtil.LoadAssetBundle("Gacha/GUI/Gacha_Auth_NewComer", AssetManager.OWNER.ScenePresent, 0);
                        }
                    }
                }
                // A fade starts and the menu is hidden while the bundles load. Phases 1 and 23
                // wait for both to finish.
                SceneManager.GetInstance().Fade = true;
                CmnMenu.GetInstance().hideMenu(true);
                AssetUtil.LoadAssetBundle("Gacha/GUI/Gacha_Auth", AssetManager.OWNER.ScenePresent, 0);
                break;
            }
            // Items with no reveal go straight to reloading the list and showing the dialog.
            this.mCardPhase = 35;
            break;
        }
        case 1:
        {
            // Phase 1 waits until the bundles are loaded and no fade runs. It then builds the
            // reveal root under the scene and the rich card under the GUI. For limitOverNum 0 it
            // also builds a hidden new-character panel with its share button and background tap
            // wired.
            if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.ScenePresent))
            {
                break;
            }
            if (!SceneManager.GetInstance().Fade)
            {
                SceneManager.GetInstance().Fade = false;
            }
            else
            {
                break;
            }
            this.mAuth = AssetUtil.InstantiateAssetBundle("Gacha_Auth", this.mScene.transform);
            this.mAuth.name = "Gacha_Auth";
            this.mAuth.transform.localScale = new Vector3(1f, 1f, 1f);
            this.mAuthFade = this.mAuth.transform.Find("CmnFadeIn").GetComponent<AEAuth3.NGUIAEImage>();
            this.mAuth.transform.Find("Btn_Skip").gameObject.layer = LayerMask.NameToLayer("GUI");
            this.mCardRich = AssetUtil.InstantiateAssetBundle("Card_Rich", this.mScnPresent.transform);
            this.mCardRich.name = "Card_Rich";
            this.mCardRich.transform.localScale = new Vector3(1f, 1f, 1f);
            Transform mCard;
            mCard = ProjectUtil.findObj(this.mCardRich.transform, "Card");
            this.mTexRichCard = mCard.gameObject.AddComponent<CharCardRich>();
            this.mTexRichCard.info = null;
            if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
            {
                GameObject NewComer;
                NewComer = AssetUtil.InstantiateAssetBundle("Gacha_Auth_NewComer", this.mScene.transform);
                NewComer.name = "Auth_NewComer";
                NewComer.transform.localScale = new Vector3(1f, 1f, 1f);
                NewComer.SetActive(false);
                NewComer.transform.Find("Btn_sns").gameObject.SetActive(true);
                EventDelegate.Add(NewComer.transform.Find("Btn_sns").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickSNSShare));
                NewComer.transform.Find("Bg").Find("Bg").gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(this.ClickNewComer));
                this.newComerNext = false;
            }
            // The default settings must run before SelectCardKind, which enables the one rarity
            // panel it picks and reparents the card into it.
            this.mAuthDefaultSettings();
            this.SelectCardKind();
            this.mCardPhase++;
            break;
        }
        case 2:
        {
            // Plays the opening up to mAuthTiming[0], stopping 0.5 earlier when a cut-in name is
            // set; for example, a timing of 3.0 gives an out point of 2.5. Phase 3 uses that
            // shortened out point to start the fade-back.
            float duration;
            duration = this.mAuthTiming[0];
            if (!string.IsNullOrEmpty(this.mNewSSRAuth))
            {
                duration -= 0.5f;
            }
            this.mBack.playOutTime = duration;
            this.mFront.playOutTime = duration;
            NGUIAEImageExt.Play(this.mFront);
            NGUIAEImageExt.Play(this.mBack);
            this.mCardPhase++;
            break;
        }
        case 3:
        {
            // Continues when the opening stops or the screen is touched. Without both a cut-in
            // name and a model, playback jumps to mAuthTiming[0], runs to the full duration, and
            // the phase jumps by three to 6. Otherwise the 3D cut-in starts with
            // "CharBattle/Char/" plus the model name, and the fade runs backwards from timing[0]
            // minus the out point, for example 3.0 - 2.5 = 0.5.
            if (!NGUIAEImageExt.IsPlaying(this.mFront) || InputManager.GetAnyTouchDown())
            {
                SoundManager.Stop(this.mEffSE);
                if (string.IsNullOrEmpty(this.mNewSSRAuth) || string.IsNullOrEmpty(this.mNewSSRModel))
                {
                    float playTime = this.mAuthTiming[0];
                    this.mBack.playTime = playTime;
                    this.mFront.playTime = playTime;
                    this.mFront.playOutTime = this.mFront.duration;
                    this.mBack.playOutTime = this.mBack.duration;
                    this.mCardPhase += 3;
                }
                else
                {
                    AuthCharaData[] charaData;
                    charaData = new AuthCharaData[] { new AuthCharaData("CharBattle/Char/" + this.mNewSSRModel, 1, "A") };
                    AuthData authData;
                    authData = new AuthData(this.mNewSSRAuth, charaData, null, null);
                    SceneAuth.play(authData, true, 17);
                    this.mNewSSRStage.SetActive(false);
                    this.mNewSSRSky.SetActive(false);
                    this.mCardPhase++;
                    this.mAuthFade.playSpeed = -1f;
                    this.mAuthFade.playTime = this.mAuthTiming[0] - this.mFront.playOutTime;
                    float playTime2 = this.mAuthTiming[0];
                    this.mBack.playOutTime = playTime2;
                    this.mFront.playOutTime = playTime2;
                    if (!string.IsNullOrEmpty(this.mVoice))
                    {
                        SoundManager.LoadCueSheet(this.mVoice);
                    }
                }
            }
            break;
        }
        case 4:
        {
            // Once the cut-in has loaded, the card panel and background are hidden, and the fade
            // runs forward from its out point.
            if (!SceneAuth.isLoad())
            {
                this.mCardAuth.SetActive(false);
                this.mAuth.transform.Find("Bg").gameObject.SetActive(false);
                this.mAuthFade.playSpeed = 1f;
                this.mAuthFade.playTime = this.mAuthFade.playOutTime;
                this.mCardPhase++;
            }
            break;
        }
        case 5:
        {
            // While the cut-in plays, tree props turn to face the cut-in camera, and stage and sky
            // are tinted with the light's stage colour, or white when there is no light data. They
            // are shown unless the config disables stage display.
            if (SceneAuth.isPlay())
            {
                Vector3 cameraPosition;
                cameraPosition = AuthManager.GetAuthCamera().cam.transform.position;
                Transform putObj;
                putObj = ProjectUtil.findObj(this.mNewSSRStage.transform, "put_" + this.mNewSSRStage.name);
                if (putObj != null)
                {
                    foreach (Transform tmpPut in putObj)
                    {
                        if (tmpPut.name.IndexOf("put_tree_a") == 0)
                        {
                            foreach (Transform tmpTrans in tmpPut)
                            {
                                tmpTrans.LookAt(cameraPosition);
                            }
                        }
                    }
                }
                AuthLightParam dirLight;
                dirLight = AuthManager.GetAuthLightParam();
                Color ls;
                ls = (dirLight == null) ? Color.white : dirLight.authStageColor;
                this.chgCol(this.mNewSSRStage, ls);
                this.chgCol(this.mNewSSRSky, ls);
                bool disp;
                disp = !AuthManager.GetConfigParam().disableStageDisp;
                this.mNewSSRStage.SetActive(disp);
                this.mNewSSRSky.SetActive(disp);
            }
            // Ends when the cut-in stops, or on a touch when no fade runs. The card panel returns,
            // and playback resumes 0.3 before timing[0] so that phase 6 sees it pass that point.
            if (!SceneAuth.isPlay() || (InputManager.GetAnyTouchDown() && !SceneManager.GetInstance().Fade))
            {
                SceneAuth.stop();
                this.mAuthFade.playTime = 0f;
                this.mAuthFade.playOutTime = 0f;
                this.mCardAuth.SetActive(true);
                this.mAuth.transform.Find("Bg").gameObject.SetActive(true);
                float playTime3 = this.mAuthTiming[0] - 0.3f;
                this.mBack.playTime = playTime3;
                this.mFront.playTime = playTime3;
                this.mFront.playOutTime = this.mFront.duration;
                this.mBack.playOutTime = this.mBack.duration;
                this.mCardPhase++;
                if (!string.IsNullOrEmpty(this.mVoice))
                {
                    SoundManager.UnloadCueSheet(this.mVoice);
                }
            }
            break;
        }
        case 6:
        {
            // Once past timing[0], the appearance sound plays and both layers are bounded to
            // timing[1]..timing[2].
            if (this.mFront.playTime > this.mAuthTiming[0])
            {
                this.mAuthFade.playOutTime = this.mAuthFade.duration;
                SoundManager.Play("srb_se_gacha_" + this.rarity + "_appearance", false);
                this.mFront.playInTime = this.mAuthTiming[1];
                this.mFront.playOutTime = this.mAuthTiming[2];
                this.mBack.playInTime = this.mAuthTiming[1];
                this.mBack.playOutTime = this.mAuthTiming[2];
                this.mCardPhase++;
            }
            break;
        }
        case 7:
        {
            // At the end of the appearance segment, the out point is extended to timing[4].
            if (this.mFront.playTime >= this.mFront.playOutTime)
            {
                this.mFront.playOutTime = this.mAuthTiming[4];
                this.mBack.playOutTime = this.mAuthTiming[4];
                this.mCardPhase++;
            }
            break;
        }
        case 8:
        {
            // Past timing[3], both layers loop between timing[3] and timing[4]. The limit-over
            // panel follows the first received entry: limitOverNum 999 there selects the max panel
            // and sound; otherwise a positive user limitOverNum selects the normal one. With a
            // positive limitOverNum, bonus item 0 fills one panel, and bonus item 1 fills the
            // second only when the list has at least two.
            if (this.mFront.playTime > this.mAuthTiming[3])
            {
                this.mFront.playInTime = this.mAuthTiming[3];
                this.mFront.playLoop = true;
                this.mBack.playInTime = this.mAuthTiming[3];
                this.mBack.playLoop = true;
                if (DataManager.GetUserCharadata(this.itemId).limitOverNum > 0 && DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverNum != 999)
                {
                    this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(true);
                    SoundManager.Play("srb_se_hero_limitbreak", false);
                }
                else
                {
                    if (DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverNum == 999)
                    {
                        this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(true);
                        SoundManager.Play("srb_se_hero_limitbreak_max", false);
                    }
                }
                if (DataManager.GetUserCharadata(this.itemId).limitOverNum > 0)
                {
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(true);
                    if (DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList != null)
                    {
                        ItemModel mItem;
                        mItem = DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList[0].model;
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("Stack").Find("base").Find("num_stack").GetComponent<UILabel>().text = DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList[0].num.ToString();
                        ItemIcon.setItemIcon(this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").Find("ItemIcon"), mItem, null);
                        if (DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList.Count >= 2)
                        {
                            this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(true);
                            mItem = DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList[1].model;
                            this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("Stack").Find("base").Find("num_stack").GetComponent<UILabel>().text = DataManager.GetUserPresentData().getRecvPresentList()[0].limitOverBonusList[1].num.ToString();
                            ItemIcon.setItemIcon(this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").Find("ItemIcon"), mItem, null);
                        }
                    }
                }
                else
                {
                    if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
                    {
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                    }
                }
                this.mCardPhase++;
            }
            break;
        }
        case 9:
        {
            // Whichever limit-over panel is active, its layers and both bonus item panels loop
            // between GachaAuthTiming.Rebirth[1] and Rebirth[2]. With neither panel active, the
            // phase just advances.
            if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
            {
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                this.mCardPhase++;
            }
            else
            {
                if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
                {
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                    this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playLoop = true;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playInTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[1];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mCardPhase++;
                }
                else
                {
                    this.mCardPhase++;
                }
            }
            break;
        }
        case 10:
        {
            // For limit-over reveals, the voice starts once either panel's front reaches 2.2
            // seconds, using mVoiceType from SelectCardKind. For a new character (limitOverNum 0)
            // the phase moves on at once.
            if (DataManager.GetUserCharadata(this.itemId).limitOverNum != 0)
            {
                if (this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playTime >= 2.2f || this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playTime >= 2.2f)
                {
                    if (!string.IsNullOrEmpty(this.mVoice))
                    {
                        SoundManager.LoadCueSheet(this.mVoice);
                        SoundManager.PlayVoice(this.mVoice, this.mVoiceType);
                        this.mCardPhase++;
                    }
                }
            }
            else
            {
                this.mCardPhase++;
            }
            break;
        }
        case 11:
        {
            // A touch ends the limit-over loop. Looping stops, playback jumps to Rebirth[2] and
            // runs to the end. The front layer's duration is used as the out point for all four
            // images.
            if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
            {
                if (InputManager.GetAnyTouchDown())
                {
                    float duration2;
                    duration2 = this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().duration;
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration2;
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration2;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration2;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                    this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration2;
                    this.mCardPhase++;
                }
            }
            else
            {
                if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
                {
                    if (InputManager.GetAnyTouchDown())
                    {
                        float duration3;
                        duration3 = this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().duration;
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration3;
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                        this.mAuth.transform.Find("Gacha_RebirthMax").Find("Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration3;
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration3;
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playTime = this.mAuth.GetComponent<GachaAuthTiming>().Rebirth[2];
                        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = duration3;
                        this.mCardPhase++;
                    }
                }
                else
                {
                    this.mCardPhase++;
                }
            }
            break;
        }
        case 12:
        {
            // Waits until the active limit-over front stops playing, or moves on at once if
            // neither panel is active.
            if (this.mAuth.transform.Find("Gacha_Rebirth").gameObject.activeSelf)
            {
                if (!NGUIAEImageExt.IsPlaying(this.mAuth.transform.Find("Gacha_Rebirth").Find("Front").GetComponent<AEAuth3.NGUIAEImage>()))
                {
                    this.mCardPhase++;
                }
            }
            else
            {
                if (this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.activeSelf)
                {
                    if (!NGUIAEImageExt.IsPlaying(this.mAuth.transform.Find("Gacha_RebirthMax").Find("Front").GetComponent<AEAuth3.NGUIAEImage>()))
                    {
                        this.mCardPhase++;
                    }
                }
                else
                {
                    this.mCardPhase++;
                }
            }
            break;
        }
        case 13:
        {
            // A touch ends the card loop. The front jumps to timing[4] and plays to its end
            // without looping, and the voice sheet is unloaded and cleared.
            if (InputManager.GetAnyTouchDown())
            {
                this.mFront.playTime = this.mAuthTiming[4];
                this.mFront.playOutTime = this.mFront.duration;
                this.mFront.playLoop = false;
                if (!string.IsNullOrEmpty(this.mVoice))
                {
                    SoundManager.UnloadCueSheet(this.mVoice);
                    this.mVoice = null;
                }
                this.mCardPhase++;
            }
            break;
        }
        case 14:
        {
            // When the card animation ends, a fade to black starts, and phase 15 waits for it.
            if (!NGUIAEImageExt.IsPlaying(this.mFront))
            {
                SceneManager.GetInstance().Fade = true;
                this.mCardPhase = 15;
            }
            break;
        }
        case 15:
        {
            // After the fade the reveal is hidden. For limitOverNum 0, the new-character panel is
            // prepared: texts are cleared, another fade starts, and the voice sheet is loaded
            // under this scene's owner for phase 16 to wait on. Otherwise the reveal objects are
            // destroyed, their bundles unloaded, and the flow goes to 35.
            if (!SceneManager.GetInstance().Fade)
            {
                this.mTexRichCard.info = null;
                this.mAuth.SetActive(false);
                this.mCardRich.gameObject.SetActive(false);
                NGUIAEImageExt.Play(this.mAuth.transform.Find("CmnFadeOut").GetComponent<AEAuth3.NGUIAEImage>());
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
                if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
                {
                    this.mCardPhase = 16;
                    SceneManager.GetInstance().Fade = true;
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_heroflaver").GetComponent<UILabel>().text = string.Empty;
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_heroname").GetComponent<UILabel>().text = string.Empty;
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_serif").GetComponent<UILabel>().text = string.Empty;
                    this.mVoice = SoundManager.CharaIdToSheet(this.itemId, CharController.CHAR_TYPE.HERO);
                    AssetUtil.LoadSound(this.mVoice, base.GetType(), 0);
                }
                else
                {
                    this.mCardPhase = 35;
                    CmnMenu.GetInstance().hideMenu(false);
                    this.mTexRichCard.info = null;
                    this.mCardAuth.SetActive(false);
                    this.mCardRich.gameObject.SetActive(false);
                    this.mFront = null;
                    this.mBack = null;
                    this.mAuthFade = null;
                    if (this.mAuth != null)
                    {
                        AssetUtil.DestroyAssetBundle(this.mAuth);
                        this.mAuth = null;
                        AssetUtil.UnloadAssetBundle("Gacha/GUI/Gacha_Auth", AssetManager.OWNER.SceneGacha, true);
                    }
                    if (this.mCardRich != null)
                    {
                        AssetUtil.DestroyAssetBundle(this.mCardRich);
                        this.mCardRich = null;
                        AssetUtil.UnloadAssetBundle("CardAll/Card_Rich", AssetManager.OWNER.SceneGacha, true);
                    }
                }
            }
            break;
        }
        case 16:
        {
            // While the voice bundle loads, this returns instead of breaking, which also skips the
            // back-button check at the end for that call. It then fills the panel, restarts its
            // timeline with an out point of 4 seconds, and opens SceneHeroInfo without a fade for
            // the user's copy of the character.
            if (!SceneManager.GetInstance().Fade)
            {
                if (AssetUtil.IsLoadingAssetBundle(base.GetType()))
                {
                    return;
                }
                SceneManager.GetInstance().Fade = false;
                this.mAuth.SetActive(false);
                this.mScene.transform.Find("Auth_NewComer").gameObject.SetActive(true);
                this.mScene.transform.Find("Auth_NewComer").Find("CharImage").gameObject.AddComponent<CharCardScenario>().id = this.itemId;
                SoundManager.Play("srb_se_hero_newcomer", false);
                CharBaseData mCharModel;
                mCharModel = (object)ItemUtil.GetItemModel(this.itemId) as CharBaseData;
                this.mScene.transform.Find("Auth_NewComer").Find("txt_heroflaver").GetComponent<UILabel>().text = mCharModel.eponymName;
                if (DataManager.CheckProtagonistId(mCharModel.id))
                {
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_heroname").GetComponent<UILabel>().text = DataManager.GetUserData().name;
                }
                else
                {
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_heroname").GetComponent<UILabel>().text = mCharModel.charName;
                }
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Back").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4f;
                // Only the first owned entry with this id opens the info scene. Without one, no
                // info scene opens and phase 22 passes at once.
                foreach (UserCharaData tmpCharaData in DataManager.GetUserCharadata())
                {
                    if (tmpCharaData.charaId != this.itemId)
                    {
                        continue;
                    }
                    CharBaseData mSelectCharModel;
                    mSelectCharModel = (object)ItemUtil.GetItemModel(tmpCharaData.charaId) as CharBaseData;
                    SceneHeroInfoParam infoParam;
                    infoParam = new SceneHeroInfoParam();
                    infoParam.infoData = new CharData(mSelectCharModel, tmpCharaData, DataManager.mCityParam, null, true);
                    infoParam.isView = true;
                    infoParam.isNoFade = true;
                    SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), infoParam);
                    break;
                }
                this.mCardPhase++;
            }
            break;
        }
        case 17:
        {
            // After loading, the voice plays as GACHA01 and its line of text fills the dialogue
            // label. Without a sheet name, the phase still advances.
            if (!AssetUtil.IsLoadingAssetBundle(base.GetType()))
            {
                if (!string.IsNullOrEmpty(this.mVoice))
                {
                    SoundManager.LoadCueSheet(this.mVoice);
                    SoundManager.PlayVoice(this.mVoice, VOICE_TYPE.GACHA01);
                    this.mScene.transform.Find("Auth_NewComer").Find("txt_serif").GetComponent<UILabel>().text = SoundManager.GetVoiceStr(this.mVoice, VOICE_TYPE.GACHA01);
                }
                this.mCardPhase++;
            }
            break;
        }
        case 18:
        {
            // After 2 seconds the in point of both layers becomes 2, so later playback restarts
            // there instead of from 0.
            if (this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playTime >= 2f)
            {
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 2f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Back").GetComponent<AEAuth3.NGUIAEImage>().playInTime = 2f;
                this.mCardPhase++;
            }
            break;
        }
        case 19:
        {
            // Waits for the background tap. The out point is extended to 4.5 and the voice sheet
            // is unloaded.
            if (this.newComerNext)
            {
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4.5f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Back").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4.5f;
                SoundManager.UnloadCueSheet(this.mVoice);
                this.newComerNext = false;
                this.mCardPhase++;
            }
            break;
        }
        case 20:
        {
            // Past 4.3 seconds looping is turned off, and the front plays out to 4.97.
            if (this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playTime > 4.3f)
            {
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playOutTime = 4.97f;
                this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>().playLoop = false;
                this.mCardPhase++;
            }
            break;
        }
        case 21:
        {
            // When the front stops, the panel and the reveal root are hidden.
            if (!NGUIAEImageExt.IsPlaying(this.mScene.transform.Find("Auth_NewComer").Find("Auth_Front").GetComponent<AEAuth3.NGUIAEImage>()))
            {
                this.mScene.transform.Find("Auth_NewComer").gameObject.SetActive(false);
                this.mAuth.gameObject.SetActive(false);
                this.mCardPhase++;
            }
            break;
        }
        case 22:
        {
            // Waits until the user closes SceneHeroInfo, then goes to reload the list.
            if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))
            {
                this.mCardPhase = 35;
            }
            break;
        }
        case 23:
        {
            // Like phase 1, but it also waits for DataManager to finish updating, since
            // SelectMikoCardKind reads pvpCardDbid from the first received entry.
            if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.ScenePresent))
            {
                break;
            }
            if (!SceneManager.GetInstance().Fade)
            {
                SceneManager.GetInstance().Fade = false;
            }
            else
            {
                break;
            }
            if (DataManager.IsUpdating())
            {
                break;
            }
            this.mAuth = AssetUtil.InstantiateAssetBundle("Gacha_Auth", this.mScene.transform);
            this.mAuth.name = "Gacha_Auth";
            this.mAuth.transform.localScale = new Vector3(1f, 1f, 1f);
            this.mAuthFade = this.mAuth.transform.Find("CmnFadeIn").GetComponent<AEAuth3.NGUIAEImage>();
            this.mAuth.transform.Find("Btn_Skip").gameObject.layer = LayerMask.NameToLayer("GUI");
            this.mMikoCardRich = AssetUtil.InstantiateAssetBundle("MikoCard_Rich", this.mScnPresent.transform);
            this.mMikoCardRich.name = "MikoCard_Rich";
            this.mMikoCardRich.transform.localScale = new Vector3(1f, 1f, 1f);
            Transform mMikoCard;
            mMikoCard = ProjectUtil.findObj(this.mMikoCardRich.transform, "Card");
            this.mTexMikoRichCard = mMikoCard.gameObject.AddComponent<MikoCardRich>();
            this.mTexMikoRichCard.info = null;
            this.mAuthDefaultSettings();
            this.SelectMikoCardKind();
            this.mCardPhase++;
            break;
        }
        case 24:
        {
            // The PVP route has no cut-in, so the opening runs to the full timing[0].
            float duration4;
            duration4 = this.mAuthTiming[0];
            this.mBack.playOutTime = duration4;
            this.mFront.playOutTime = duration4;
            NGUIAEImageExt.Play(this.mFront);
            NGUIAEImageExt.Play(this.mBack);
            this.mCardPhase++;
            break;
        }
        case 25:
        {
            // On the opening's end or a touch, the rarity sound stops and playback jumps to
            // timing[0] with the full duration as the out point, as in the no-cut-in branch of
            // phase 3.
            if (!NGUIAEImageExt.IsPlaying(this.mFront) || InputManager.GetAnyTouchDown())
            {
                SoundManager.Stop(this.mEffSE);
                float playTime4 = this.mAuthTiming[0];
                this.mBack.playTime = playTime4;
                this.mFront.playTime = playTime4;
                this.mFront.playOutTime = this.mFront.duration;
                this.mBack.playOutTime = this.mBack.duration;
                this.mCardPhase++;
            }
            break;
        }
        case 26:
        {
            // Phases 26 to 28 repeat phases 6 to 8 with the same timings, without any limit-over
            // panels.
            if (this.mFront.playTime > this.mAuthTiming[0])
            {
                this.mAuthFade.playOutTime = this.mAuthFade.duration;
                SoundManager.Play("srb_se_gacha_" + this.rarity + "_appearance", false);
                this.mFront.playInTime = this.mAuthTiming[1];
                this.mFront.playOutTime = this.mAuthTiming[2];
                this.mBack.playInTime = this.mAuthTiming[1];
                this.mBack.playOutTime = this.mAuthTiming[2];
                this.mCardPhase++;
            }
            break;
        }
        case 27:
        {
            if (this.mFront.playTime >= this.mFront.playOutTime)
            {
                this.mFront.playOutTime = this.mAuthTiming[4];
                this.mBack.playOutTime = this.mAuthTiming[4];
                this.mCardPhase++;
            }
            break;
        }
        case 28:
        {
            if (this.mFront.playTime > this.mAuthTiming[3])
            {
                this.mFront.playInTime = this.mAuthTiming[3];
                this.mFront.playLoop = true;
                this.mBack.playInTime = this.mAuthTiming[3];
                this.mBack.playLoop = true;
                this.mCardPhase++;
            }
            break;
        }
        case 29:
        {
            // Plays the BATTLE_START01 voice when a sheet is set. SelectMikoCardKind sets one only
            // for SSR cards.
            if (!string.IsNullOrEmpty(this.mVoice))
            {
                SoundManager.LoadCueSheet(this.mVoice);
                SoundManager.PlayVoice(this.mVoice, PVPMEDIUM_VOICE_TYPE.BATTLE_START01);
            }
            this.mCardPhase++;
            break;
        }
        case 30:
        {
            // A touch plays the card out from timing[4] and unloads the voice.
            if (InputManager.GetAnyTouchDown())
            {
                this.mFront.playTime = this.mAuthTiming[4];
                this.mFront.playOutTime = this.mFront.duration;
                this.mFront.playLoop = false;
                if (!string.IsNullOrEmpty(this.mVoice))
                {
                    SoundManager.UnloadCueSheet(this.mVoice);
                    this.mVoice = null;
                }
                this.mCardPhase++;
            }
            break;
        }
        case 31:
        {
            // When the card animation ends, a fade to black starts.
            if (!NGUIAEImageExt.IsPlaying(this.mFront))
            {
                SceneManager.GetInstance().Fade = true;
                this.mCardPhase++;
            }
            break;
        }
        case 32:
        {
            // After the fade, the reveal objects are destroyed and their bundles unloaded.
            // SceneMikoInfo is then opened for the card whose pvpCardDbid is on the first received
            // entry.
            if (!SceneManager.GetInstance().Fade)
            {
                this.mTexMikoRichCard.info = null;
                this.mAuth.SetActive(false);
                this.mMikoCardRich.gameObject.SetActive(false);
                NGUIAEImageExt.Play(this.mAuth.transform.Find("CmnFadeOut").GetComponent<AEAuth3.NGUIAEImage>());
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
                this.mCardPhase = 33;
                CmnMenu.GetInstance().hideMenu(false);
                this.mTexMikoRichCard.info = null;
                this.mCardAuth.SetActive(false);
                this.mMikoCardRich.gameObject.SetActive(false);
                this.mFront = null;
                this.mBack = null;
                this.mAuthFade = null;
                if (this.mAuth != null)
                {
                    AssetUtil.DestroyAssetBundle(this.mAuth);
                    this.mAuth = null;
                    AssetUtil.UnloadAssetBundle("Gacha/GUI/Gacha_Auth", AssetManager.OWNER.SceneGacha, true);
                }
                if (this.mMikoCardRich != null)
                {
                    AssetUtil.DestroyAssetBundle(this.mMikoCardRich);
                    this.mMikoCardRich = null;
                    AssetUtil.UnloadAssetBundle("CardAll/MikoCard_Rich", AssetManager.OWNER.SceneGacha, true);
                }
                SceneMikoInfoParam infoParam;
                infoParam = new SceneMikoInfoParam();
                infoParam.pvpData = DataManager.GetPvpMediumManager().GetDataByDbid(DataManager.GetUserPresentData().getRecvPresentList()[0].pvpCardDbid);
                infoParam.isView = true;
                SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), infoParam);
            }
            break;
        }
        case 33:
        {
            // Passes to phase 34 on the next call, one call after SceneMikoInfo was opened.
            this.mCardPhase++;
            break;
        }
        case 34:
        {
            // Waits until the user closes SceneMikoInfo.
            if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
            {
                this.mCardPhase = 35;
            }
            break;
        }
        case 35:
        {
            // Reloads pending presents and requests a rebuild, so the received bar is gone on the
            // next LIVE frame.
            this.nowList = DataManager.GetUserPresentData().getUserPresentList();
            this.isUpdateList = true;
            this.mCardPhase++;
            break;
        }
        case 36:
        {
            // A PVP card still over the limit opens the limit window, whose jump request LIVE may
            // act on. Otherwise, once no fade runs, a dialog describes the first received entry:
            // expired, time-limited and received, or a plain single receive. An empty received
            // list gets its own fixed message.
            if (ItemUtil.GetItemKind(this.itemId) == ItemKind.PVP_LOTTERY_CARD && DataManager.GetPvpMediumManager().GetAllDataList().Count + 1 > DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum)
            {
                CmnWindow.GetInstance().SetMikoCardMaxWindow(true);
                this.mCardPhase++;
            }
            else
            {
                if (!SceneManager.GetInstance().Fade)
                {
                    SceneManager.GetInstance().Fade = false;
                }
                else
                {
                    break;
                }
                if (DataManager.GetUserPresentData().getRecvPresentList().Count > 0)
                {
                    if (CloneMstManager.GetInstance().GetItemTimeLimit(DataManager.GetUserPresentData().getRecvPresentList()[0].itemId) != 0)
                    {
                        DateTime dateTimeNow;
                        dateTimeNow = TimeManager.Now;
                        DateTime startDateTime;
                        startDateTime = DateTime.FromBinary(ProjectUtil.ConvertTimeToTicks(CloneMstManager.GetInstance().GetItemTimeLimit(DataManager.GetUserPresentData().getRecvPresentList()[0].itemId)));
                        if (startDateTime.CompareTo(dateTimeNow) == -1)
                        {
                            CmnWindow.GetInstance().SetWindowContents(true, "確認", "有効期限が過ぎていたため\nプレゼントを受け取れませんでした", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                        }
                        else
                        {
                            CmnWindow.GetInstance().SetWindowContents(true, "確認", "期限付きのアイテムを\n受け取りました", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                        }
                    }
                    else
                    {
                        CmnWindow.GetInstance().SetWindowContents(true, "確認", "プレゼントを1件受け取りました", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                    }
                }
                else
                {
                    CmnWindow.GetInstance().SetWindowContents(true, "確認", "所持上限に達しているため\nプレゼントを受け取れませんでした", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                }
                this.mCardPhase++;
            }
            break;
        }
        case 37:
        {
            // Ends the single receive. On this same call, LIVE's hideMenu(mOneGet) shows the menu
            // again, and phase 0 is ready for the next click.
            this.mOneGet = false;
            if (this.mCardAuth != null)
            {
                this.mCardAuth.SetActive(false);
            }
            this.mCardPhase = 0;
            break;
        }
        default:
        {
            // Any phase outside 0 to 37 stops the cut-in, hides the reveal and drops mAuth,
            // rewinds both card layers and returns to phase 0.
            SceneAuth.stop();
            if (this.mAuth != null)
            {
                this.mAuth.SetActive(false);
            }
            if (this.mCardRich != null)
            {
                this.mTexRichCard.info = null;
                this.mCardRich.gameObject.SetActive(false);
            }
            if (this.mAuth != null)
            {
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
                this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
                this.mAuth = null;
            }
            if (this.mFront != null)
            {
                this.mFront.playTime = 0f;
                this.mFront.playInTime = 0f;
                this.mFront.playLoop = false;
                this.mBack.playTime = 0f;
                this.mBack.playInTime = 0f;
                this.mBack.playLoop = false;
            }
            this.mCardPhase = 0;
            break;
        }
        }
        // While the new-character panel is shown, the common menu's back button is disabled. This
        // runs after every phase except the early return in phase 16.
        Transform newComer;
        newComer = this.mScene.transform.Find("Auth_NewComer");
        if (newComer != null && newComer.gameObject.activeSelf)
        {
            CmnMenu.GetInstance().invalidBackButton = true;
        }
    }

    /// <summary>
    /// Sets "_Color" on every material of inObj's MeshRenderer, then recurses into each child, so
    /// the whole hierarchy is tinted depth first.
    /// </summary>
    private void chgCol(GameObject inObj, Color col)
    {
        MeshRenderer mMeshRenderer;
        mMeshRenderer = inObj.GetComponent<MeshRenderer>();
        if (mMeshRenderer != null)
        {
            foreach (Material material in mMeshRenderer.materials)
            {
                material.SetColor("_Color", col);
            }
        }
        foreach (Transform tmpTrans in inObj.transform)
        {
            this.chgCol(tmpTrans.gameObject, col);
        }
    }

    /// <summary>
    /// Picks the rarity panel for itemId and prepares it. Timings come from the matching
    /// GachaAuthTiming array, the rich card moves under the panel's "Card" child and gets its
    /// CharData, and mFront and mBack point at the panel's layers. The rarity sound and voice sheet
    /// load start. Cut-in name and model are cleared first, so only a new SSR sets them.
    /// </summary>
    private void SelectCardKind()
    {
        this.mNewSSRAuth = this.mNewSSRModel = null;
        CharBaseData mChara;
        mChara = (object)ItemUtil.GetItemModel(this.itemId) as CharBaseData;
        CharData mCharData;
        mCharData = null;
        UserCharaData userCharaData;
        userCharaData = DataManager.GetUserCharadata(this.itemId);
        // Same fallback as makeBar: an unowned character still gets a level-1 CharData.
        if (userCharaData == null)
        {
            userCharaData = new UserCharaData();
            userCharaData.charaId = this.itemId;
            userCharaData.level = 1;
            userCharaData.limitOverNum = 0;
            userCharaData.promoteItem = new bool[6];
            userCharaData.promoteNum = 0;
        }
        CityRateParam mCityParam;
        mCityParam = new CityRateParam();
        mCityParam.Clear();
        mCharData = new CharData(mChara, userCharaData, mCityParam, null, true);
        if (mCharData != null)
        {
            if (mCharData.rarelity == CharController.RARELITY.SSR)
            {
                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SSR").gameObject;
                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().SSR;
                // The skill object is created only to read its SoulArtsCode cut-in name, and is
                // destroyed right after.
                if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
                {
                    GameObject cgo;
                    cgo = CharBattleUtil.GetSkill(mCharData.soulArts.actionObjectName);
                    SoulArtsCode code;
                    code = cgo.GetComponent<SoulArtsCode>();
                    if (code != null)
                    {
                        this.mNewSSRAuth = code.authName;
                    }
                    UnityEngine.Object.Destroy(cgo);
                    cgo = null;
                    this.mNewSSRModel = mCharData.modelPrefabName;
                }
            }
            else
            {
                if (mCharData.rarelity == CharController.RARELITY.SR)
                {
                    this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SR").gameObject;
                    this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().SR;
                }
                else
                {
                    if (mCharData.rarelity == CharController.RARELITY.R)
                    {
                        this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_R").gameObject;
                        this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().R;
                    }
                    else
                    {
                        if (mCharData.rarelity == CharController.RARELITY.UC)
                        {
                            this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_UC").gameObject;
                            this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().UC;
                        }
                        else
                        {
                            // Rarity 0, or any value not matched above, uses the C panel and
                            // timings.
                            if ((int)mCharData.rarelity == 0)
                            {
                                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_C").gameObject;
                                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().C;
                            }
                            else
                            {
                                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_C").gameObject;
                                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_C").gameObject;
                                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().C;
                            }
                        }
                    }
                }
            }
            this.mCardRich.transform.SetParent(ProjectUtil.findObj(this.mCardAuth.transform, "Card"), false);
        }
        else
        {
            this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SSR").gameObject;
            this.mCardRich.transform.SetParent(ProjectUtil.findObj(this.mCardAuth.transform, "Card"), false);
            Debug.Log("charaData is NULL!!");
        }
        this.mFront = this.mCardAuth.transform.Find("Front").GetComponent<AEAuth3.NGUIAEImage>();
        this.mBack = this.mCardAuth.transform.Find("Back").GetComponent<AEAuth3.NGUIAEImage>();
        this.mCardAuth.SetActive(true);
        ProjectUtil.findObj(this.mCardAuth.transform, "Card").gameObject.SetActive(true);
        // The "new" mark shows only for limitOverNum 0.
        if (DataManager.GetUserCharadata(this.itemId).limitOverNum == 0)
        {
            this.mCardAuth.transform.Find("fnt_new").gameObject.SetActive(true);
        }
        else
        {
            this.mCardAuth.transform.Find("fnt_new").gameObject.SetActive(false);
        }
        this.mTexRichCard.info = mCharData;
        this.mVoice = null;
        if (mCharData != null)
        {
            // Rarity maps to the word used in sound names; for example, SSR gives "ssrare" and
            // plays "srb_se_gacha_ssrare" now. Unmatched values fall back to "common".
            switch (mCharData.rarelity)
            {
            case CharController.RARELITY.SSR:
                this.rarity = "ssrare";
                break;
            case CharController.RARELITY.SR:
                this.rarity = "srare";
                break;
            case CharController.RARELITY.R:
                this.rarity = "rare";
                break;
            case CharController.RARELITY.UC:
                this.rarity = "uncommon";
                break;
            case CharController.RARELITY.C:
                this.rarity = "common";
                break;
            default:
                this.rarity = "common";
                break;
            }
            this.mEffSE = SoundManager.Play("srb_se_gacha_" + this.rarity, false);
            this.mVoice = SoundManager.CharaIdToSheet(mCharData.id, CharController.CHAR_TYPE.HERO);
            AssetUtil.LoadSound(this.mVoice, base.GetType(), 0);
            // Limit-over copies use VOICE_TYPE value 12, and others use GACHA01. Phase 10 plays
            // mVoice with this type.
            this.mVoiceType = userCharaData.limitOverNum > 0 ? (VOICE_TYPE)12 : VOICE_TYPE.GACHA01;
        }
    }

    /// <summary>
    /// Same preparation for a PVP card, using the "_Miko" panels and the card found by pvpCardDbid
    /// on the first received entry. Only SSR cards load a voice sheet here. Any playing cut-in is
    /// stopped and destroyed, the "new" mark is hidden, and the four limit-over panels are switched
    /// off.
    /// </summary>
    private void SelectMikoCardKind()
    {
        this.mNewSSRAuth = this.mNewSSRModel = null;
        UserPvpMediumData mPvpCharData;
        mPvpCharData = DataManager.GetPvpMediumManager().GetDataByDbid(DataManager.GetUserPresentData().getRecvPresentList()[0].pvpCardDbid);
        if (mPvpCharData != null)
        {
            CharController.RARELITY rarelity;
            rarelity = mPvpCharData.GetPvpMediumData().rarelity;
            if (rarelity == CharController.RARELITY.SSR)
            {
                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SSR_Miko").gameObject;
                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().SSR;
            }
            else
            {
                if (rarelity == CharController.RARELITY.SR)
                {
                    this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SR_Miko").gameObject;
                    this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().SR;
                }
                else
                {
                    if (rarelity == CharController.RARELITY.R)
                    {
                        this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_R_Miko").gameObject;
                        this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().R;
                    }
                    else
                    {
                        if (rarelity == CharController.RARELITY.UC)
                        {
                            this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_UC_Miko").gameObject;
                            this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().UC;
                        }
                        else
                        {
                            if ((int)rarelity == 0)
                            {
                                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_C_Miko").gameObject;
                                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().C;
                            }
                            else
                            {
                                this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_C_Miko").gameObject;
                                this.mAuthTiming = this.mAuth.GetComponent<GachaAuthTiming>().C;
                            }
                        }
                    }
                }
            }
            this.mMikoCardRich.transform.SetParent(ProjectUtil.findObj(this.mCardAuth.transform, "Card"), false);
            if (rarelity == CharController.RARELITY.SSR)
            {
                this.rarity = "ssrare";
            }
            else
            {
                if (rarelity == CharController.RARELITY.SR)
                {
                    this.rarity = "srare";
                }
                else
                {
                    if (rarelity == CharController.RARELITY.R)
                    {
                        this.rarity = "rare";
                    }
                    else
                    {
                        if (rarelity == CharController.RARELITY.UC)
                        {
                            this.rarity = "uncommon";
                        }
                        else
                        {
                            if ((int)rarelity == 0)
                            {
                                this.rarity = "common";
                            }
                            else
                            {
                                this.rarity = "common";
                            }
                        }
                    }
                }
            }
            this.mEffSE = SoundManager.Play("srb_se_gacha_" + this.rarity, false);
            if (rarelity == CharController.RARELITY.SSR)
            {
                this.mVoice = SoundManager.CharaIdToSheet(mPvpCharData.charaId, CharController.CHAR_TYPE.HERO);
                AssetUtil.LoadSound(this.mVoice, base.GetType(), 0);
            }
        }
        else
        {
            this.mCardAuth = ProjectUtil.findObj(this.mAuth.transform, "Gacha_SSR_Miko").gameObject;
            this.mMikoCardRich.transform.SetParent(ProjectUtil.findObj(this.mCardAuth.transform, "Card"), false);
            Debug.Log("userPvpMediumData is NULL!!");
        }
        // The layers are taken from the chosen panel, so phases 24 to 31 drive this card's
        // animation.
        this.mFront = this.mCardAuth.transform.Find("Front").GetComponent<AEAuth3.NGUIAEImage>();
        this.mBack = this.mCardAuth.transform.Find("Back").GetComponent<AEAuth3.NGUIAEImage>();
        if (SceneAuth.isPlay())
        {
            SceneAuth.stop();
        }
        SceneAuth.destory();
        this.mCardAuth.SetActive(true);
        ProjectUtil.findObj(this.mCardAuth.transform, "Card").gameObject.SetActive(true);
        this.mCardAuth.transform.Find("fnt_new").gameObject.SetActive(false);
        this.mTexMikoRichCard.info = mPvpCharData;
        this.mAuth.transform.Find("Gacha_Rebirth_ItemGet").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Rebirth_ItemGetSP").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_Rebirth").gameObject.SetActive(false);
        this.mAuth.transform.Find("Gacha_RebirthMax").gameObject.SetActive(false);
    }

    /// <summary>
    /// Record for one list bar: its data position, its entry and its transform. For character items
    /// it also holds the CharData and the icon that updatePresent connects only while the bar is in
    /// view.
    /// </summary>
    private class PresentList
    {
        public int index;

        public UserPresentOneData data;

        public Transform obj;

        public CharData charData;

        public CharCardIcon charIcon;

        public PresentList()
        {
        }
    }

    /// <summary>
    /// Member order gives ordinals 0 to 37 (MAX is 38) that line up with the integer phases
    /// CardProductionManager switches on. For example, 23 is MIKOCARD_PREPARATION, 35 is
    /// UPDATELIST_PREPARATION and 37 is FINISH.
    /// </summary>
    private enum GACHA_SPIRIT_PRODUCTION
    {
        SELECT_SHOW_KIND,
        PREPARATION,
        MOVIE_STOP,
        BEFORE_SWINGING_SKIP,
        SA_LOAD,
        SA_PLAY,
        RARITY_LOOP,
        RARITY_LOOP_WAIT,
        LOOP_PREPARATION,
        LIMITOVER,
        CARD_VOICE,
        LIMITOVER_TOUCH_SCREEN,
        WAIT_LIMIT_OVER_END,
        TOUCH_SCREEN,
        WHILE_MOVIE_STOP,
        WAIT_BLACK_OUT_END,
        NEW_SPIRIT,
        NEW_SPIRIT_VOICE,
        NEW_SPIRIT_LOOP,
        NEW_SPIRIT_TOUCH_NEXT,
        NEW_SPIRIT_END,
        SPIRIT_DETAIL,
        HERODETAIL_ACTIVE,
        MIKOCARD_PREPARATION,
        MIKOCARD_MOVIE_STOP,
        MIKOCARD_BEFORE_SWINGING_SKIP,
        MIKOCARD_RARITY_LOOP,
        MIKOCARD_RARITY_LOOP_WAIT,
        MIKOCARD_LOOP_PREPARATION,
        MIKOCARD_CARD_VOICE,
        MIKOCARD_TOUCH_SCREEN,
        MIKOCARD_WHILE_MOVIE_STOP,
        MIKOCARD_WAIT_BLACK_OUT_END,
        MIKOCARD_DETAIL,
        MIKOCARD_DETAIL_ACTIVE,
        UPDATELIST_PREPARATION,
        SHOW_INFO,
        FINISH,
        MAX,
    }

    /// <summary>
    /// Stages of Update in their normal order. SLEEP returns to LIVE when the scene root is shown
    /// again.
    /// </summary>
    private enum STEP
    {
        INIT,
        WAIT,
        LIVE,
        SLEEP,
        NONE,
    }
}
