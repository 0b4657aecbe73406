/*
 * Runs the friend screen as a step machine driven by Update: INIT starts loading the bundles and
 * music, WAIT holds until loading is done and user data exists, LIVE handles input and server
 * replies each frame, and SLEEP waits while the scene is hidden and then restarts. Click handlers
 * only set flags such as mSel, mSort, mSearch, mRemove, mCity or mRefuse, and LIVE acts on them
 * later in a fixed order. makeFriendBar builds one bar per friend or received request, setFriend
 * sorts and lays them out, and updateFriend keeps only visible bars under the scroll view. Sort
 * choices persist in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneMenuFriend : AbstractScene {
  /// <summary>
  /// Stored value packs two things: value % 100 is the SORT index and value / 100 nonzero means the
  /// up direction; for example 102 reads as POWER, up, and 1 as RANK, not up.
  /// </summary>
  public static readonly String PREFS_ALL = "FriendSortAll";
  public static readonly String PREFS_REQ = "FriendSortReq";
  /// <summary>
  /// Bundles requested in INIT; they are instantiated by name in initAsset and unloaded once LIVE
  /// starts.
  /// </summary>
  static readonly String[] LoadList = {
    "Menu/GUI/GUI_Friend",
    "Menu/GUI/Friend_Btn_FriendBar",
    "Common/GUI/UserTitle",
    "CardAll/Card_Icon",
  };
  STEP mStep;
  CmnMenu.MENU mNext;
  MODE mMode;
  MODE mSel;
  Boolean mSearch;
  Boolean mConfirm;
  /// <summary>
  /// Set while an accept or refuse reply is pending; LIVE clears it once responseStatus becomes
  /// nonzero.
  /// </summary>
  Boolean mRequest;
  /// <summary>
  /// Set after a friend offer is sent from the search confirmation window; LIVE clears it once
  /// responseStatus becomes nonzero.
  /// </summary>
  Boolean mApply;
  SORT mSortAll;
  Boolean mSortAllUp;
  SORT mSortReq;
  Boolean mSortReqUp;
  Boolean mSort;
  /// <summary>
  /// friendId of the friend waiting on the removal Yes/No window, or null or empty when nothing is
  /// pending.
  /// </summary>
  String mRemove;
  /// <summary>
  /// Friend picked for a city visit while the Yes/No window is open; Yes turns it into a CITY
  /// navigation parameter.
  /// </summary>
  FriendUserData mCity;
  /// <summary>
  /// friendIds to refuse once the Yes/No window is confirmed; it holds one id for a single refusal
  /// and all received offers for the bulk refusal.
  /// </summary>
  List<String> mRefuse;
  Boolean mCheckChangeDay;
  /// <summary>
  /// Height of one bar in layout units; the 200 default is replaced in initAsset by the bar
  /// template's BoxCollider height.
  /// </summary>
  Single mBarSize;
  /// <summary>
  /// Scroll position kept between frames so a re-sort or rebuild can restore it, clamped to the new
  /// range; tab and sort changes reset it to 0.
  /// </summary>
  Single mScrPos;
  GameObject mScene;
  GameObject mGuiFriend;
  UICamera mCamera;
  GameObject mGuiFriendAll;
  GameObject mGuiFriendSearch;
  HsScroll mScrFriendBar;
  GameObject mBarFriendAll;
  GameObject mBarFriendReq;
  GameObject mUserTitle;
  /// <summary>
  /// Inactive holder object; templates and bars that are off screen are parked under it so they are
  /// hidden without being destroyed.
  /// </summary>
  GameObject mUnUse;
  NGUIToggle mBtnFriend;
  NGUIToggle mBtnRequest;
  NGUIToggle mBtnSearch;
  UIButton mBtnAllNG;
  UILabel mLblSort;
  GameObject mObjUp;
  GameObject mObjDown;
  GameObject mWinFriend;
  Transform mBarFriend;
  GameObject mCardIcon;
  UILabel mSearchName;
  GameObject mWinFriendOk;
  GameObject mWinFriendYes;
  GameObject mWinFriendNo;
  UILabel mWinFriendTitle;
  UILabel mWinFriendInfo;
  UILabel mLblRank;
  UILabel mLblPower;
  UILabel mLblCaution;
  /// <summary>
  /// Bars for the current friend list and received requests, rebuilt by makeFriendBar and reordered
  /// in place by setFriend.
  /// </summary>
  List<FriendList> mFriendAll;
  List<FriendList> mFriendReq;
  FriendList mFriendSearch;
  enum STEP {
    INIT, WAIT, LIVE, SLEEP, NONE
  }
  enum MODE {
    NONE, ALL, REQUEST, SEARCH
  }
  enum SORT {
    TIME, RANK, POWER
  }
  /// <summary>
  /// One bar's sort keys and objects: tim is whole seconds since the user's lastUpdateTime, rnk the
  /// user level, power the total hero power; data can be null when no character model is found.
  /// </summary>
  class FriendList {
    public Int32 tim;
    public Int32 rnk;
    public Int64 power;
    public Transform obj;
    public CharData data;
    public CharCardIcon icon;
  }
  /// <summary>
  /// Resets every flag and restores the two saved sort settings; asset setup waits until the WAIT
  /// step.
  /// </summary>
  public override void Initialize() {
    mStep = STEP.INIT;
    mScene = GameObject.Find(GetType().ToString());
    mNext = CmnMenu.MENU.NONE;
    mNextSceneParam = null;
    mSel = mMode = MODE.NONE;
    mSearch = false;
    mConfirm = false;
    mRequest = false;
    mApply = false;
    var tmp = PlayerPrefs.GetInt(PREFS_ALL, 0);
    mSortAll = (SORT)(tmp % 100);
    mSortAllUp = (tmp / 100 != 0);
    tmp = PlayerPrefs.GetInt(PREFS_REQ, 0);
    mSortReq = (SORT)(tmp % 100);
    mSortReqUp = (tmp / 100 != 0);
    mSort = false;
    mRemove = null;
    mCity = null;
    mRefuse = null;
    mCheckChangeDay = false;
    mBarSize = 200.0f;
    mScrPos = 0.0f;
  }
  /// <summary>
  /// Instantiates the bundle prefabs, strips the parts each bar kind doesn't use, and looks up and
  /// wires every label, button and toggle the scene uses; it runs once, from WAIT, after loading
  /// completes.
  /// </summary>
  void initAsset() {
    mGuiFriend = AssetUtil.InstantiateAssetBundle("GUI_Friend", mScene.transform);
    mBarFriendAll = AssetUtil.InstantiateAssetBundle("Friend_Btn_FriendBar", mScene.transform);
    mBarFriendReq = AssetUtil.InstantiateAssetBundle("Friend_Btn_FriendBar", mScene.transform);
    mUserTitle = AssetUtil.InstantiateAssetBundle("UserTitle", mScene.transform);
    mCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", mScene.transform);
    // The template gets a CharCardIcon on its Card child and a click component, so every clone
    // made in makeBar already has them.
    ProjectUtil.findObj(mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
    mCardIcon.AddComponent<NGUIOnClick>();
    mUnUse = new GameObject("UnUse");
    ProjectUtil.destroyComponent<UIPlaySound>(mGuiFriend.transform);
    ProjectUtil.destroyComponent<UIPlaySound>(mBarFriendAll.transform);
    ProjectUtil.destroyComponent<UIPlaySound>(mBarFriendReq.transform);
    ProjectUtil.destroyComponent<UIPlaySound>(mUserTitle.transform);
    ProjectUtil.destroyComponent<UIPlaySound>(mCardIcon.transform);
    // The friend bar template keeps Btn_city and Btn_remove and the request bar template keeps
    // Btn_ok and Btn_ng; each loses the other pair here.
    ProjectUtil.destroyObj(mBarFriendAll.transform, "Btn_ok");
    ProjectUtil.destroyObj(mBarFriendAll.transform, "Btn_ng");
    ProjectUtil.destroyObj(mBarFriendReq.transform, "Btn_city");
    ProjectUtil.destroyObj(mBarFriendReq.transform, "Btn_remove");
    ProjectUtil.destroyObj(mCardIcon.transform, "fnt_get");
    ProjectUtil.destroyObj(mCardIcon.transform, "gacha_info");
    ProjectUtil.destroyObj(mCardIcon.transform, "mark_eventbonus");
    // Deactivating the holder before reparenting the templates keeps the templates hidden; clones
    // made from them later are reparented by makeBar.
    mUnUse.SetActive(false);
    mUnUse.transform.parent = mScene.transform;
    mBarFriendAll.transform.SetParent(mUnUse.transform, false);
    mBarFriendReq.transform.SetParent(mUnUse.transform, false);
    mUserTitle.transform.SetParent(mUnUse.transform, false);
    mCardIcon.transform.SetParent(mUnUse.transform, false);
    // The background variant depends on whether any second-volume quest has been cleared.
    var clearVolume = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
    ProjectUtil.findObj(mGuiFriend.transform, "BgAll").gameObject.SetActive(!clearVolume);
    ProjectUtil.findObj(mGuiFriend.transform, "BgAll_New").gameObject.SetActive(clearVolume);
    mCamera = ProjectUtil.GetComponentFromObj<UICamera>(mGuiFriend, "UICamera");
    mGuiFriendAll = ProjectUtil.findObj(mGuiFriend.transform, "FriendAll").gameObject;
    mGuiFriendSearch = ProjectUtil.findObj(mGuiFriend.transform, "FriendSearch").gameObject;
    // The HsScroll added to the ScrollView both scrolls the list and answers chkIn for
    // updateFriend.
    mScrFriendBar = ProjectUtil.findObj(mGuiFriendAll.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
    mScrFriendBar.setMovement(HsScroll.MOVEMENT.VERTICAL);
    mScrFriendBar.setOff(400.0f);
    mBarFriendAll.AddComponent<HsDragScroll>();
    ProjectUtil.findObj(mBarFriendAll.transform, "Btn_city").gameObject.AddComponent<HsDragScroll>();
    ProjectUtil.findObj(mBarFriendAll.transform, "Btn_remove").gameObject.AddComponent<HsDragScroll>();
    mBarFriendReq.AddComponent<HsDragScroll>();
    ProjectUtil.findObj(mBarFriendReq.transform, "Btn_ok").gameObject.AddComponent<HsDragScroll>();
    ProjectUtil.findObj(mBarFriendReq.transform, "Btn_ng").gameObject.AddComponent<HsDragScroll>();
    mCardIcon.AddComponent<HsDragScroll>();
    // After the HsDragScroll components are added, the UIDragScrollView components on the same
    // templates are removed, so the bars and their buttons drag through HsScroll.
    ProjectUtil.destroyComponent<UIDragScrollView>(mBarFriendAll.transform);
    ProjectUtil.destroyComponent<UIDragScrollView>(mBarFriendReq.transform);
    ProjectUtil.destroyComponent<UIDragScrollView>(mCardIcon.transform);
    // Bar spacing comes from the collider, so layout in setFriend follows the prefab's size.
    mBarSize = mBarFriendAll.GetComponent<BoxCollider>().size.y;
    mBtnFriend = ProjectUtil.findObj(mGuiFriend.transform, "Btn_FriendAll").gameObject.AddComponent<NGUIToggle>();
    mBtnRequest = ProjectUtil.findObj(mGuiFriend.transform, "Btn_Request").gameObject.AddComponent<NGUIToggle>();
    mBtnSearch = ProjectUtil.findObj(mGuiFriend.transform, "Btn_Friendsearch").gameObject.AddComponent<NGUIToggle>();
    mBtnFriend.add(ClickFriend);
    mBtnRequest.add(ClickRequest);
    mBtnSearch.add(ClickSearch);
    mBtnAllNG = ProjectUtil.GetComponentFromObj<UIButton>(mGuiFriendAll, "Btn_AllNG");
    mLblSort = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiFriendAll.transform, "Btn_sort"), "Label");
    mObjUp = ProjectUtil.findObj(ProjectUtil.findObj(mGuiFriendAll.transform, "Btn_yaji"), "img_yaji_up").gameObject;
    mObjDown = ProjectUtil.findObj(ProjectUtil.findObj(mGuiFriendAll.transform, "Btn_yaji"), "img_yaji_down").gameObject;
    mLblRank = ProjectUtil.GetComponentFromObj<UILabel>(mGuiFriendAll, "num_rank");
    mLblPower = ProjectUtil.GetComponentFromObj<UILabel>(mGuiFriendAll, "num_total");
    mLblCaution = ProjectUtil.GetComponentFromObj<UILabel>(mGuiFriendAll, "txt_caution");
    EventDelegate.Add(mBtnAllNG.onClick, ClickAllNG);
    EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiFriendAll, "Btn_sort").onClick, ClickSort);
    EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiFriendAll, "Btn_yaji").onClick, ClickDir);
    EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiFriendSearch, "Btn_search").onClick, ClickSch);
    EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiFriendSearch, "Btn_copyID").onClick, ClickCpy);
    mSearchName = ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(mGuiFriendSearch.transform, "Input_username"), "Label");
    ProjectUtil.GetComponentFromObj<UILabel>(mGuiFriendSearch.transform, "num_userID").text = DataManager.GetUserData().friendId;
    mWinFriend = ProjectUtil.findObj(mGuiFriend.transform, "Cmn_Window_Friend").gameObject;
    ProjectUtil.SetLayer(mWinFriend, LayerMask.NameToLayer("CmnWindow"));
    mBarFriend = ProjectUtil.findObj(mWinFriend.transform, "Cmn_Btn_FriendBar");
    // The search window's bar gets its own UserTitle clone once here; later searches reuse that
    // bar through makeBar.
    UnityEngine.Object.Instantiate(mUserTitle).transform.SetParent(ProjectUtil.findObj(mBarFriend, "UserTitle"), false);
    mWinFriendOk = ProjectUtil.findObj(mWinFriend.transform, "Btn_ok").gameObject;
    mWinFriendYes = ProjectUtil.findObj(mWinFriend.transform, "Btn_yes").gameObject;
    mWinFriendNo = ProjectUtil.findObj(mWinFriend.transform, "Btn_no").gameObject;
    mWinFriendTitle = ProjectUtil.GetComponentFromObj<UILabel>(mWinFriend.transform, "txt_title");
    mWinFriendInfo = ProjectUtil.GetComponentFromObj<UILabel>(mWinFriend.transform, "txt_info");
    // The window buttons act when their tween finishes, not on the click itself; each handler
    // ignores the event unless mConfirm is set.
    EventDelegate.Add(mWinFriendOk.GetComponent<UIPlayTween>().onFinished, ClickWinOk);
    EventDelegate.Add(mWinFriendYes.GetComponent<UIPlayTween>().onFinished, ClickWinYes);
    EventDelegate.Add(mWinFriendNo.GetComponent<UIPlayTween>().onFinished, ClickWinNo);
    mFriendAll = new List<FriendList>();
    mFriendReq = new List<FriendList>();
    mFriendSearch = null;
    mSel = mMode = MODE.NONE;
  }
  /// <summary>
  /// Hides both panels, the bulk refuse button and the search window, fills rank and total power
  /// from user data and clears the counters until makeFriendBar fills them; it runs on first entry
  /// and every wake from SLEEP.
  /// </summary>
  void initDisp() {
    mGuiFriendAll.SetActive(false);
    mGuiFriendSearch.SetActive(false);
    mBtnAllNG.gameObject.SetActive(false);
    mWinFriend.SetActive(false);
    mLblRank.text = DataManager.GetUserData().userLevel.ToString();
    mLblPower.text = DataManager.GetTotalHeroPower().ToString("#,0");
    mLblCaution.text = String.Empty;
    ProjectUtil.GetComponentFromObj<UILabel>(mBtnFriend.transform, "num_friendall").text = String.Empty;
    ProjectUtil.GetComponentFromObj<UILabel>(mBtnRequest.transform, "num_request").text = String.Empty;
  }
  /// <summary>
  /// Advances the step machine once per frame; each case handles one step and most change mStep
  /// only after their conditions are met.
  /// </summary>
  public override void Update() {
    switch (mStep) {
      case STEP.INIT:
        // Loads at priority 0 when the scene is visible and 99 when it is preloading in the
        // background.
        AssetUtil.LoadAssetBundles(LoadList, GetType(), mScene.activeSelf ? 0 : 99);
        AssetUtil.LoadSound("srb_bgm010", GetType(), mScene.activeSelf ? 0 : 99);
        mStep = STEP.WAIT;
        break;
      case STEP.WAIT:
        Boolean wait = false;
        // Hidden scenes stay in WAIT; once visible, any ongoing load is raised to priority 0 and
        // the loading window stays up until it finishes.
        if (!mScene.activeSelf) break;
        if (AssetUtil.IsLoadingAssetBundle(GetType())) {
          AssetUtil.ChangeLoadAssetBundlePriority(GetType(), 0);
          SceneManager.GetInstance().SetLoadingWindow(true);
          wait = true;
        } else SceneManager.GetInstance().SetLoadingWindow(false);
        // User data is needed by initDisp and by the search panel's own ID label, so WAIT also
        // holds until it exists.
        if (DataManager.GetUserData() == null) wait = true;
        if (wait) break;
        SoundManager.PlayBGM("srb_bgm010");
        initAsset();
        initDisp();
        // Starts fetching the friend data; LIVE does nothing until GetFriendAllData returns
        // non-null.
        DataManager.InitFriendAllData(true);
        // The bundles can be released here because initAsset has already instantiated everything
        // it needs from them.
        AssetUtil.UnloadAssetBundle(null, GetType());
        mStep = STEP.LIVE;
        mCheckChangeDay = false;
        break;
      case STEP.LIVE:
        if (DataManager.GetFriendAllData() == null) break;
        // Resolves a pending removal: the window closed or No drops it, Yes sends the cancel
        // request and sets mRequest so the reply is handled below; either way the window contents
        // are reset to the placeholder and hidden.
        if (!String.IsNullOrEmpty(mRemove)) {
          if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO) mRemove = null;
          else if (CmnWindow.GetInstance().BtnYES) {
            DataManager.SetFriendCancelRequest(mRemove);
            mRequest = true;
            mRemove = null;
          }
          // The placeholder reset with false hides the common window, so the next frame no longer
          // sees it as active.
          if (String.IsNullOrEmpty(mRemove)) CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        }
        if (mCity != null) {
          if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO) mCity = null;
          else if (CmnWindow.GetInstance().BtnYES) {
            mNext = CmnMenu.MENU.CITY;
            var bufPrm = new SceneCityParam();
            bufPrm.friend = mCity;
            mNextSceneParam = bufPrm;
            mCity = null;
          }
          if (mCity == null) CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        }
        if (mRefuse != null) {
          if (!CmnWindow.GetInstance().isActive() || CmnWindow.GetInstance().BtnNO) mRefuse = null;
          else if (CmnWindow.GetInstance().BtnYES) {
            foreach (var data in mRefuse) {
              DataManager.SetFriendOfferReplyRequest(data, false);
              mRequest = true;
            }
            mRefuse = null;
          }
          if (mRefuse == null) CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        }
        // The header's return goes through ClickReturn, which closes the search window first if it
        // is open.
        if (CmnMenu.GetInstance().getReturn()) ClickReturn();
        CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
        CmnMenu.GetInstance().setTitle("フレンド");
        CmnMenu.GetInstance().setInfo("フレンドの確認ができます");
        // While a window, search, reply or the hero info overlay is active, menu picks are
        // cancelled; otherwise a pick is only taken when no destination is set yet.
        if (mConfirm || mSearch || mRequest || mApply || SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))) CmnMenu.GetInstance().cancelMenu();
        else if (mNext == CmnMenu.MENU.NONE) mNext = CmnMenu.GetInstance().getMenu();
        // Picking this same screen from the menu does not navigate away; it sets mMode to NONE,
        // which rebuilds the bars below.
        if (mNext == CmnMenu.MENU.FRIEND) {
          mNext = CmnMenu.MENU.NONE;
          CmnMenu.GetInstance().cancelMenu();
          mMode = MODE.NONE;
        }
        // Leaving, either by hiding or by a chosen destination, turns the camera off, reports the
        // scene as ended and waits in SLEEP.
        if (!mScene.activeSelf || mNext != CmnMenu.MENU.NONE) {
          mCamera.enabled = false;
          IsEnd(true);
          mStep = STEP.SLEEP;
          break;
        }
        var info = !SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
        mCamera.enabled = info;
        CmnMenu.GetInstance().setBlur(!info);
        // NONE means bars must be rebuilt; the opening tab is REQUEST when any offers are waiting,
        // else ALL, and the mode switch below applies it this frame.
        if (mMode == MODE.NONE) {
          makeFriendBar();
          mSel = mFriendReq.Count > 0 ? MODE.REQUEST : MODE.ALL;
          mScrPos = 0.0f;
        }
        // An OK-only message window is dismissed on OK here, but only when none of the three
        // Yes/No confirmations owns the window.
        if (CmnWindow.GetInstance().isActive()) {
          if (String.IsNullOrEmpty(mRemove) && mCity == null && mRefuse == null && CmnWindow.GetInstance().BtnOK) CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        } else if (mSearch) {
          // A responseStatus of 1 with a found user opens the confirmation window with that user's
          // bar; mSearch ends and mConfirm takes over.
          if (DataManager.GetFriendAllData().responseStatus == 1 && DataManager.GetFriendAllData().searchFriendUserData != null) {
            mWinFriendTitle.text = "フレンド申請";
            mWinFriendInfo.text = "このプレイヤーにフレンド申請しますか？";
            mWinFriendOk.SetActive(false);
            mWinFriendYes.SetActive(true);
            mWinFriendNo.SetActive(true);
            mFriendSearch = makeBar(DataManager.GetFriendAllData().searchFriendUserData, mBarFriend);
            mFriendSearch.icon.info = mFriendSearch.data;
            mBarFriend.SetParent(mWinFriend.transform, false);
            mConfirm = true;
            mSearch = false;
          } else if (DataManager.GetFriendAllData().responseStatus != 0) {
            var msg = "該当するプレイヤーが見つかりませんでした";
            if (DataManager.GetFriendAllData().responseStatus == 7) msg = "自分自身を検索することはできません";
            if (DataManager.GetFriendAllData().responseStatus == 6) msg = "既にフレンドです";
            if (DataManager.GetFriendAllData().responseStatus == 4) msg = "既に申請済みです";
            if (DataManager.GetFriendAllData().responseStatus == 3) msg = "フレンド数が上限のため\n申請できませんでした";
            if (DataManager.GetFriendAllData().responseStatus == 8) msg = "相手のフレンド数が上限のため\n申請できませんでした";
            CmnWindow.GetInstance().SetWindowContents(true, "フレンド申請", msg, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
            mSearch = false;
          }
        } else if (mApply) {
          // Reply to the offer sent by ClickWinYes; 1 reports success and the other codes pick
          // their message, with unknown codes falling back to the first text.
          if (DataManager.GetFriendAllData().responseStatus != 0) {
            var msg = "該当するプレイヤーが見つかりませんでした";
            if (DataManager.GetFriendAllData().responseStatus == 1) msg = "フレンド申請をおこないました";
            if (DataManager.GetFriendAllData().responseStatus == 7) msg = "自分自身を申請することはできません";
            if (DataManager.GetFriendAllData().responseStatus == 6) msg = "既にフレンドです";
            if (DataManager.GetFriendAllData().responseStatus == 4) msg = "既に申請済みです";
            if (DataManager.GetFriendAllData().responseStatus == 3) msg = "フレンド数が上限のため\n申請できませんでした";
            if (DataManager.GetFriendAllData().responseStatus == 8) msg = "相手のフレンド数が上限のため\n申請できませんでした";
            CmnWindow.GetInstance().SetWindowContents(true, "フレンド申請", msg, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
            mApply = false;
          }
        } else if (mRequest) {
          // Reply to an accept, refuse or removal; success shows no window, and every reply
          // rebuilds the bars.
          if (DataManager.GetFriendAllData().responseStatus != 0) {
            var msg = "該当するプレイヤーが見つかりませんでした";
            // An empty message skips the window, so a successful accept or refusal leaves the list
            // to show the result.
            if (DataManager.GetFriendAllData().responseStatus == 1) msg = String.Empty;
            if (DataManager.GetFriendAllData().responseStatus == 7) msg = "自分自身を承認することはできません";
            if (DataManager.GetFriendAllData().responseStatus == 6) msg = "既にフレンドです";
            if (DataManager.GetFriendAllData().responseStatus == 4) msg = "既に承認済みです";
            if (DataManager.GetFriendAllData().responseStatus == 3) msg = "フレンド数が上限のため\n承認できませんでした";
            if (DataManager.GetFriendAllData().responseStatus == 8) msg = "相手のフレンド数が上限のため\n承認できませんでした";
            if (!String.IsNullOrEmpty(msg)) CmnWindow.GetInstance().SetWindowContents(true, "フレンド承認", msg, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
            mRequest = false;
            // Copying mMode into mSel and then setting mMode to NONE makes the mode switch below
            // re-run setFriendAll or setFriendReq on the rebuilt lists, keeping the same tab and
            // the clamped mScrPos.
            makeFriendBar();
            mSel = mMode;
            mMode = MODE.NONE;
          }
        }
        // Applying a tab change lays out that list and sets the three toggles so only the active
        // tab is on; SEARCH has no list to lay out.
        if (mMode != mSel) {
          mMode = mSel;
          if (mMode == MODE.ALL) {
            setFriendAll();
            mBtnFriend.set(true);
            mBtnRequest.set(false);
            mBtnSearch.set(false);
          } else if (mMode == MODE.REQUEST) {
            setFriendReq();
            mBtnFriend.set(false);
            mBtnRequest.set(true);
            mBtnSearch.set(false);
          } else if (mMode == MODE.SEARCH) {
            mBtnFriend.set(false);
            mBtnRequest.set(false);
            mBtnSearch.set(true);
          }
          // The switch has just laid out the list, so any pending re-sort is dropped.
          mSort = false;
        }
        if (mSort) {
          if (mMode == MODE.ALL) setFriendAll();
          else if (mMode == MODE.REQUEST) setFriendReq();
          mSort = false;
        }
        // In the two list modes only bars inside the scroll view stay under it; in SEARCH the
        // scroll is reset instead.
        if (mMode == MODE.ALL) updateFriend(mFriendAll);
        else if (mMode == MODE.REQUEST) updateFriend(mFriendReq);
        else mScrFriendBar.Reset();
        mScrPos = mScrFriendBar.getPos();
        mGuiFriendAll.SetActive(mMode == MODE.ALL || mMode == MODE.REQUEST);
        mGuiFriendSearch.SetActive(mMode == MODE.SEARCH);
        mBtnAllNG.gameObject.SetActive(mMode == MODE.REQUEST);
        // The bulk refuse button is shown only on the REQUEST tab and is enabled only while
        // received offers exist.
        mBtnAllNG.isEnabled = (DataManager.GetFriendAllData().offerRecvUserDataList.Count > 0);
        mWinFriend.SetActive(mConfirm);
        // Once the search window closes, the reused bar's icon loses its character data and the
        // search result is forgotten.
        if (!mConfirm && mFriendSearch != null) {
          mFriendSearch.icon.info = null;
          mFriendSearch = null;
        }
        // The day-change check runs once per entry into LIVE; WAIT and SLEEP clear the flag again.
        if (!mCheckChangeDay) {
          NetworkManager.GetInstance().CheckChangeDay();
          mCheckChangeDay = true;
        }
        break;
      // When the scene is shown again, pending actions are dropped, the scene reports live again,
      // the display is reset and fresh friend data is requested; mMode NONE then rebuilds the
      // bars.
      case STEP.SLEEP:
        if (mScene.activeSelf) {
          mNext = CmnMenu.MENU.NONE;
          mNextSceneParam = null;
          mRemove = null;
          mCity = null;
          IsEnd(false);
          mStep = STEP.LIVE;
          mSel = mMode = MODE.NONE;
          SoundManager.PlayBGM("srb_bgm010");
          initDisp();
          DataManager.InitFriendAllData(true);
          mCheckChangeDay = false;
        }
        break;
    }
  }
  /// <summary>
  /// Fills a bar from one user's data and parks it under mUnUse; the bar's name becomes the
  /// friendId, which ClickCity, ClickRemove, ClickOK and ClickNG read back through
  /// UIButton.current's parent.
  /// </summary>
  FriendList makeBar(FriendUserData fud, Transform tmp) {
    tmp.name = fud.friendId;
    tmp.SetParent(mUnUse.transform, false);
    var com = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_guildname");
    if (com != null) {
      com.text = fud.guildName;
      com.transform.parent.gameObject.SetActive(!String.IsNullOrEmpty(com.text));
    }
    ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_friendname").text = fud.userName;
    // The guild line is hidden when the guild name is empty, and the total power label is filled
    // only if the bar has one.
    var buf = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(tmp, "UserTitle"));
    buf.SetNickNameID(fud.frontNicknameId, fud.backNicknameId, fud.setNicknameId);
    ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_level").text = fud.userLevel.ToString();
    com = ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_total");
    if (com != null) com.text = fud.totalHeroPower.ToString("#,0");
    ProjectUtil.GetComponentFromObj<UILabel>(tmp, "txt_comment").text = fud.comment;
    // Elapsed time is shown in its largest whole unit: 90000 seconds gives 1 day, 7200 gives 2
    // hours and 300 gives 5 minutes; under a minute shows 0 minutes.
    Int64 bufTim = TimeManager.Now.Ticks - fud.lastUpdateTime;
    bufTim /= TimeSpan.TicksPerSecond;
    var day = bufTim / (24 * 60 * 60);
    var hor = (bufTim % (24 * 60 * 60)) / (60 * 60);
    var min = (bufTim % (60 * 60)) / 60;
    var str = String.Empty;
    if (day > 0) str = str + day.ToString() + "日";
    else if (hor > 0) str = str + hor.ToString() + "時間";
    else str = str + min.ToString() + "分";
    ProjectUtil.GetComponentFromObj<UILabel>(tmp, "num_login").text = str + "前";
    // A bar that already holds an icon reuses it, which is what happens to the search window bar;
    // otherwise a new icon is cloned from the template and wired to ClickHero.
    var cardIcon = ProjectUtil.findObj(tmp, "icon_chara");
    if (cardIcon.childCount > 0) cardIcon = cardIcon.GetChild(0);
    else {
      cardIcon = UnityEngine.Object.Instantiate(mCardIcon).transform;
      cardIcon.GetComponent<NGUIOnClick>().add(ClickHero);
    }
    cardIcon.name = fud.charaData.charaId.ToString("D4");
    cardIcon.SetParent(ProjectUtil.findObj(tmp, "icon_chara"), false);
    var fl = new FriendList();
    fl.tim = (Int32)bufTim;
    fl.rnk = fud.userLevel;
    fl.power = fud.totalHeroPower;
    fl.obj = tmp;
    var mod = ItemUtil.GetItemModel(fud.charaData.charaId) as CharBaseData;
    // With no model for the character id, data stays null and the icon is later given null.
    fl.data = mod == null ? null : new CharData(mod, fud.charaData, DataManager.mCityParam);
    fl.icon = ProjectUtil.GetComponentFromObj<CharCardIcon>(cardIcon, "Card");
    return fl;
  }
  /// <summary>
  /// Destroys every existing bar, updates the friend count (shown against the larger of the limit
  /// and the actual count) and the request count, then builds fresh bars for each friend and each
  /// received offer.
  /// </summary>
  void makeFriendBar() {
    foreach (var fl in mFriendAll) {
      ProjectUtil.destroyObj(fl.obj.gameObject);
      fl.obj = null;
    }
    mFriendAll.Clear();
    foreach (var fl in mFriendReq) {
      ProjectUtil.destroyObj(fl.obj.gameObject);
      fl.obj = null;
    }
    mFriendReq.Clear();
    var num = DataManager.GetFriendAllData().friendDataList.Count;
    var max = DataManager.GetFriendAllData().maxFriendNum;
    // If the friend count exceeds maxFriendNum, the limit shown is raised to the count; for
    // example 52 friends with a limit of 50 shows 52/52.
    if (max < num) max = num;
    var req = DataManager.GetFriendAllData().offerRecvUserDataList.Count;
    ProjectUtil.GetComponentFromObj<UILabel>(mBtnFriend.transform, "num_friendall").text = num.ToString() + "/" + max.ToString();
    ProjectUtil.GetComponentFromObj<UILabel>(mBtnRequest.transform, "num_request").text = req.ToString() + "件";
    mFriendAll = new List<FriendList>();
    foreach (var data in DataManager.GetFriendAllData().friendDataList) {
      var tmp = UnityEngine.Object.Instantiate(mBarFriendAll).transform;
      UnityEngine.Object.Instantiate(mUserTitle).transform.SetParent(ProjectUtil.findObj(tmp, "UserTitle"), false);
      mFriendAll.Add(makeBar(data, tmp));
      EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(tmp, "Btn_city").onClick, ClickCity);
      EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(tmp, "Btn_remove").onClick, ClickRemove);
    }
    mFriendReq = new List<FriendList>();
    foreach (var data in DataManager.GetFriendAllData().offerRecvUserDataList) {
      var tmp = UnityEngine.Object.Instantiate(mBarFriendReq).transform;
      UnityEngine.Object.Instantiate(mUserTitle).transform.SetParent(ProjectUtil.findObj(tmp, "UserTitle"), false);
      mFriendReq.Add(makeBar(data, tmp));
      EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(tmp, "Btn_ok").onClick, ClickOK);
      EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(tmp, "Btn_ng").onClick, ClickNG);
    }
  }
  /// <summary>
  /// Moves each bar that chkIn reports inside the scroll area under the scroll view and gives its
  /// icon the character data; bars outside go back to mUnUse with the icon cleared, so only the
  /// visible part of a long list is active.
  /// </summary>
  void updateFriend(List<FriendList> lst) {
    foreach (var fl in lst) {
      if (mScrFriendBar.chkIn(fl.obj.localPosition.y, 0.0f)) {
        if (fl.obj.parent != mScrFriendBar.transform) {
          fl.obj.SetParent(mScrFriendBar.transform, false);
          fl.icon.info = fl.data;
        }
      } else if (fl.obj.parent == mScrFriendBar.transform) {
        fl.obj.SetParent(mUnUse.transform, false);
        fl.icon.info = null;
      }
    }
  }
  void setFriendAll() {
    setFriend(mFriendAll, mSortAll, mSortAllUp);
    mLblCaution.text = mFriendAll.Count > 0 ? String.Empty : "フレンドがいません";
  }
  void setFriendReq() {
    setFriend(mFriendReq, mSortReq, mSortReqUp);
    mLblCaution.text = mFriendReq.Count > 0 ? String.Empty : "承認待ちのプレイヤーはいません";
  }
  /// <summary>
  /// Parks the bars of both lists first, so the other tab's bars are hidden too, then sorts lst,
  /// updates the sort label and arrow, and stacks the bars downward from the top.
  /// </summary>
  void setFriend(List<FriendList> lst, SORT srt, Boolean up) {
    foreach (var fl in mFriendAll) {
      fl.obj.SetParent(mUnUse.transform, false);
      fl.icon.info = null;
    }
    foreach (var fl in mFriendReq) {
      fl.obj.SetParent(mUnUse.transform, false);
      fl.icon.info = null;
    }
    mLblSort.text = srt == SORT.TIME ? "最終プレイ順" : srt == SORT.RANK ? "ランク順" : "総英霊力順";
    if (srt == SORT.TIME) {
      if (up) lst.Sort(sortTimeUp);
      else lst.Sort(sortTime);
      // Only this local copy of the flag is flipped, so for TIME the arrow shows the opposite of
      // the saved direction; sortTime puts the smallest elapsed time first.
      up = !up;
    } else if (srt == SORT.RANK) {
      if (up) lst.Sort(sortRankUp);
      else lst.Sort(sortRank);
    } else if (srt == SORT.POWER) {
      if (up) lst.Sort(sortPowerUp);
      else lst.Sort(sortPower);
    }
    mObjUp.SetActive(up);
    mObjDown.SetActive(!up);
    // The first bar is centred half a bar below the top and each next one a full bar lower; with
    // 200 and three bars the centres are -100, -300 and -500, pos ends at -700 and the size set is
    // 600.
    var pos = -mBarSize * 0.5f;
    foreach (var fl in lst) {
      fl.obj.localPosition = new Vector3(0.0f, pos, 0.0f);
      pos -= mBarSize;
    }
    mScrFriendBar.setSize(-pos - mBarSize * 0.5f);
    // The saved position is clamped into the new range, so a shorter list cannot leave the view
    // scrolled past its end.
    mScrFriendBar.resetScroll(Mathf.Clamp(mScrPos, mScrFriendBar.getMin(), mScrFriendBar.getMax()));
  }
  /// <summary>
  /// Smallest elapsed time first, ties broken by higher rank, then higher power.
  /// </summary>
  Int32 sortTime(FriendList a, FriendList b) {
    var bufI = a.tim.CompareTo(b.tim);
    if (bufI == 0) bufI = b.rnk.CompareTo(a.rnk);
    if (bufI == 0) bufI = b.power.CompareTo(a.power);
    return bufI;
  }
  /// <summary>
  /// The Up variants swap the arguments, so every key is reversed, tiebreakers included.
  /// </summary>
  Int32 sortTimeUp(FriendList a, FriendList b) {
    return sortTime(b, a);
  }
  Int32 sortRank(FriendList a, FriendList b) {
    var bufI = b.rnk.CompareTo(a.rnk);
    if (bufI == 0) bufI = b.power.CompareTo(a.power);
    if (bufI == 0) bufI = a.tim.CompareTo(b.tim);
    return bufI;
  }
  Int32 sortRankUp(FriendList a, FriendList b) {
    return sortRank(b, a);
  }
  Int32 sortPower(FriendList a, FriendList b) {
    var bufI = b.power.CompareTo(a.power);
    if (bufI == 0) bufI = b.rnk.CompareTo(a.rnk);
    if (bufI == 0) bufI = a.tim.CompareTo(b.tim);
    return bufI;
  }
  Int32 sortPowerUp(FriendList a, FriendList b) {
    return sortPower(b, a);
  }
  /// <summary>
  /// Gate for list and tab actions: it refuses while a tab switch or navigation is pending, a
  /// window, search, confirmation or reply is active, the hero info overlay is open, or the common
  /// menu is open.
  /// </summary>
  Boolean btnOK() {
    if (mMode != mSel) return false;
    if (mNext != CmnMenu.MENU.NONE) return false;
    if (CmnWindow.GetInstance().isActive()) return false;
    if (mSearch) return false;
    if (mConfirm) return false;
    if (mRequest) return false;
    if (mApply) return false;
    if (SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))) return false;
    if (CmnMenu.GetInstance().isMenu()) return false;
    return true;
  }
  /// <summary>
  /// The search window closes first; otherwise the screen leaves for home only when no search or
  /// reply is in flight, and never while a common window is open.
  /// </summary>
  void ClickReturn() {
    if (CmnWindow.GetInstance().isActive()) return;
    if (mConfirm) mConfirm = false;
    else if (!mSearch && !mRequest && !mApply) mNext = CmnMenu.MENU.HOME;
  }
  void ClickFriend(NGUIToggle tgl) {
    if (!btnOK() || mMode == MODE.ALL) return;
    mSel = MODE.ALL;
    mScrPos = 0.0f;
    SoundManager.Play("srb_se_click", false);
  }
  void ClickRequest(NGUIToggle tgl) {
    if (!btnOK() || mMode == MODE.REQUEST) return;
    mSel = MODE.REQUEST;
    mScrPos = 0.0f;
    SoundManager.Play("srb_se_click", false);
  }
  void ClickSearch(NGUIToggle tgl) {
    if (!btnOK() || mMode == MODE.SEARCH) return;
    mSel = MODE.SEARCH;
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Looks up the friend whose id matches the clicked bar's name; with no match nothing opens, and
  /// a match is stored for LIVE to act on after Yes or No.
  /// </summary>
  void ClickCity() {
    if (!btnOK()) return;
    if (UIButton.current == null) return;
    foreach (var data in DataManager.GetFriendAllData().friendDataList) {
      if (data.friendId == UIButton.current.transform.parent.name) {
        mCity = data;
        CmnWindow.GetInstance().SetWindowContents(true, "マールコット訪問", "このフレンドのマールコットに行きますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
        SoundManager.Play("srb_se_click", false);
        break;
      }
    }
  }
  /// <summary>
  /// Only the friendId is stored here; the cancel request is sent from LIVE after Yes.
  /// </summary>
  void ClickRemove() {
    if (!btnOK()) return;
    if (UIButton.current == null) return;
    CmnWindow.GetInstance().SetWindowContents(true, "フレンド解除", "このフレンドを解除します\n本当によろしいですか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
    mRemove = UIButton.current.transform.parent.name;
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Accepting is sent at once without a confirmation window; mRequest then blocks other actions
  /// until the reply arrives.
  /// </summary>
  void ClickOK() {
    if (!btnOK()) return;
    if (UIButton.current == null) return;
    DataManager.SetFriendOfferReplyRequest(UIButton.current.transform.parent.name, true);
    mRequest = true;
    SoundManager.Play("srb_se_decide", false);
  }
  /// <summary>
  /// A single refusal goes through the same mRefuse list as the bulk refusal, so LIVE handles both
  /// the same way.
  /// </summary>
  void ClickNG() {
    if (!btnOK()) return;
    if (UIButton.current == null) return;
    CmnWindow.GetInstance().SetWindowContents(true, "フレンド拒否", "フレンド申請を拒否します\n本当によろしいですか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
    mRefuse = new List<String>();
    mRefuse.Add(UIButton.current.transform.parent.name);
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Collects every received offer's id; with none waiting nothing happens.
  /// </summary>
  void ClickAllNG() {
    if (!btnOK()) return;
    if (DataManager.GetFriendAllData().offerRecvUserDataList.Count <= 0) return;
    CmnWindow.GetInstance().SetWindowContents(true, "フレンド一括拒否", "フレンド申請を一括拒否します\n本当によろしいですか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
    mRefuse = new List<String>();
    foreach (var data in DataManager.GetFriendAllData().offerRecvUserDataList) mRefuse.Add(data.friendId);
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Cycles TIME to RANK to POWER and back for the current tab and saves it with the direction
  /// packed as +100; SEARCH mode ignores the click. It does not check btnOK.
  /// </summary>
  void ClickSort() {
    if (mMode == MODE.ALL) {
      mSortAll = mSortAll == SORT.TIME ? SORT.RANK : mSortAll == SORT.RANK ? SORT.POWER : SORT.TIME;
      var tmp = (Int32)mSortAll;
      if (mSortAllUp) tmp += 100;
      PlayerPrefs.SetInt(PREFS_ALL, tmp);
      mSort = true;
      mScrPos = 0.0f;
      SoundManager.Play("srb_se_click", false);
    } else if (mMode == MODE.REQUEST) {
      mSortReq = mSortReq == SORT.TIME ? SORT.RANK : mSortReq == SORT.RANK ? SORT.POWER : SORT.TIME;
      var tmp = (Int32)mSortReq;
      if (mSortReqUp) tmp += 100;
      PlayerPrefs.SetInt(PREFS_REQ, tmp);
      mSort = true;
      mScrPos = 0.0f;
      SoundManager.Play("srb_se_click", false);
    }
  }
  /// <summary>
  /// Flips the current tab's direction and saves it in the same packed form; the next LIVE frame
  /// re-sorts from the top.
  /// </summary>
  void ClickDir() {
    if (mMode == MODE.ALL) {
      mSortAllUp = !mSortAllUp;
      var tmp = (Int32)mSortAll;
      if (mSortAllUp) tmp += 100;
      PlayerPrefs.SetInt(PREFS_ALL, tmp);
      mSort = true;
      mScrPos = 0.0f;
      SoundManager.Play("srb_se_click", false);
    } else if (mMode == MODE.REQUEST) {
      mSortReqUp = !mSortReqUp;
      var tmp = (Int32)mSortReq;
      if (mSortReqUp) tmp += 100;
      PlayerPrefs.SetInt(PREFS_REQ, tmp);
      mSort = true;
      mScrPos = 0.0f;
      SoundManager.Play("srb_se_click", false);
    }
  }
  /// <summary>
  /// Searching your own friendId is not sent; the response status is set to 7 directly, which LIVE
  /// turns into its own message.
  /// </summary>
  void ClickSch() {
    if (!btnOK() || mSearch) return;
    mSearch = true;
    if (mSearchName.text == DataManager.GetUserData().friendId) DataManager.SetFriendResponseStatus(7);
    else DataManager.SetFriendSearchRequest(mSearchName.text);
    SoundManager.Play("srb_se_click", false);
  }
  void ClickCpy() {
    ProjectUtil.CopyToClipboard(DataManager.GetUserData().friendId);
    SoundManager.Play("srb_se_click", false);
  }
  void ClickWinOk() {
    if (!mConfirm) return;
    mConfirm = false;
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Sends the friend offer to the user found by the last search and closes the window; LIVE shows
  /// the result once mApply's reply arrives.
  /// </summary>
  void ClickWinYes() {
    if (!mConfirm) return;
    DataManager.SetFriendOfferRequest(DataManager.GetFriendAllData().searchFriendUserData.friendId);
    mApply = true;
    mConfirm = false;
    SoundManager.Play("srb_se_decide", false);
  }
  void ClickWinNo() {
    if (!mConfirm) return;
    mConfirm = false;
    SoundManager.Play("srb_se_cancel", false);
  }
  /// <summary>
  /// Finds the clicked icon's user by the name two levels above it, first among friends and then
  /// among received offers; nothing opens if no user or character model matches.
  /// </summary>
  void ClickHero(GameObject obj) {
    if (!btnOK()) return;
    var id = obj.transform.parent.parent.name;
    FriendUserData fud = null;
    foreach (var data in DataManager.GetFriendAllData().friendDataList) {
      if (data.friendId == id) {
        fud = data;
        break;
      }
    }
    if (fud == null) {
      foreach (var data in DataManager.GetFriendAllData().offerRecvUserDataList) {
        if (data.friendId == id) {
          fud = data;
          break;
        }
      }
    }
    if (fud == null) return;
    var mod = ItemUtil.GetItemModel(fud.charaData.charaId) as CharBaseData;
    if (mod == null) return;
    var prm = new SceneHeroInfoParam();
    prm.infoData = new CharData(mod, fud.charaData, DataManager.mCityParam);
    // For the protagonist character the shown name becomes the player's user name.
    if (DataManager.CheckProtagonistId(prm.infoData.id)) {
      prm.infoData.charName = fud.userName;
    }
    prm.isView = true;
    SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), prm);
    SoundManager.Play("srb_se_click", false);
  }
  /// <summary>
  /// Turns the chosen menu destination into the scene type to load next.
  /// </summary>
  public override Type NextScene() {
    return CmnMenu.GetInstance().getSceneType(mNext);
  }
  public override Boolean IsLive() {
    return (mStep == STEP.LIVE);
  }
}
