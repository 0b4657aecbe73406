/*
 * Drives a pod shop window through a per-frame state machine. Update first asks PurchaseManager to
 * set up products, waits for that, then runs InitAsset once to wire buttons and build per-pod UI
 * and lookup tables, fills the panels, and stays in LIVE. Per-pod state lives in three
 * dictionaries keyed by CanipodType: the owned pod record, its matched purchase product, and its
 * UI handles. A purchase needs ClickBuy, then ClickBuySecond; that sets mFlag, and LIVE then steps
 * mNetworkPhase from request to result to a refresh of the data and panels. Closing is handed back
 * to CmnWindow by setting mWindowCanipodStep to FINISH.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/*---------------------------------------------------------*/
/// <summary>
/// カニポッド用共通ウィンドウ.
/// </summary>
/*---------------------------------------------------------*/
public class CmnWindowCanipod : ProjectBehaviour
{
    /// <summary>
    /// Root of the window; every child lookup in this class starts from its transform.
    /// </summary>
    [SerializeField] 
    private GameObject mWindow = null;

    /// <summary>
    /// Close button, wired to ClickClose in InitAsset.
    /// </summary>
    [SerializeField]
    private UIButton mCloseBtn = null;

    /// <summary>
    /// Current phase of the Update state machine; Initialize sets it back to FIRST_CONNECT.
    /// </summary>
    private STEP mStep = STEP.FIRST_CONNECT;
    /// <summary>
    /// Shared info dialog (help, buy confirmation, buy result), resolved in InitAsset; its active
    /// state hides the pod scroll bars in LIVE.
    /// </summary>
    private Transform mWindowInfo = null;
    /// <summary>
    /// Dialog listing the summed rewards of all days for one pod; also hides the scroll bars while
    /// it is active.
    /// </summary>
    private Transform mWindowAllday = null;
    private Transform mLeftmenu = null;
    private Transform mRightMenu = null;
    /// <summary>
    /// Template row under "unUse", given a UIScrollViewController in InitAsset; it is cloned both
    /// as the per-pod scroll controller and as each day row in ShowRightAllday.
    /// </summary>
    public GameObject itemBar;


    /// <summary>
    /// Master pot data keyed by potId, looked up with the potId of an owned pod record.
    /// </summary>
    private Dictionary<int, MstWonderPot> canipodData = null;

    private Dictionary<CanipodManager.CanipodType, UserWonderPot> mUserPodDataDict     = null;    //ポッドの所持データ.
    private Dictionary<CanipodManager.CanipodType, HeroStoneData> mPurchaseDataDict    = null;    //購入可能データ.

    /// <summary>
    /// Pod type picked in ClickBuy, stored as int; -1 means nothing is picked, and LIVE then clears
    /// mFlag instead of buying.
    /// </summary>
    private int mBuyCaniPodType = -1;

    private string caniSerif = "頑張ってるロードに\nカニちゃん特製の壺を\n用意したの\n天才薬師の私の力、\nとくと照覧あれ♪";

    /// <summary>
    /// UI handles per pod type, filled once per type in InitAsset and read in LIVE and the Show
    /// methods.
    /// </summary>
    private Dictionary<CanipodManager.CanipodType, CanipodUi> mCanipodUiDict = null;

    /// <summary>
    /// True while a purchase runs; set by ClickBuySecond, read through ConnectFlag, and cleared
    /// when the purchase ends, fails or has no valid type.
    /// </summary>
    private bool mFlag = false;
    /// <summary>
    /// Purchase sub-step used only while mFlag is true: 0 waits for an idle network and requests, 1
    /// waits for the result, 2 refreshes data, and any other value (3 after success, 99 after
    /// failure) clears mFlag.
    /// </summary>
    private int mNetworkPhase = 0;
    /// <summary>
    /// Set when a sub-dialog is opened; back-button handling in LIVE only acts while it is true.
    /// </summary>
    public bool mSubWinOpen = false;

    /// <summary>
    /// UI handles for one pod panel: the day-list scroll view, the controller that owns its rows,
    /// and the countdown label.
    /// </summary>
    private struct CanipodUi
    {
        public Transform mScrBar;
        public UIScrollViewController mMedalScrollCtrl;
        public UILabel mNumLimit;
    }

    /// <summary>
    /// Phases of Update; FIRST_CONNECT, INIT and SET each run until their condition is met, then
    /// advance.
    /// </summary>
    private enum STEP
    {
        FIRST_CONNECT = 0,
        INIT = 1,
        SET = 2,
        /// <summary>
        /// Steady state: keeps scroll bar visibility, the purchase phases and the countdown labels
        /// up to date every frame.
        /// </summary>
        LIVE = 3,
        /// <summary>
        /// Handled in Update as a no-op.
        /// </summary>
        SLEEP = 4,
        /// <summary>
        /// Has no case in Update, so nothing runs while it is set.
        /// </summary>
        NONE = 5
    }

    /// <summary>
    /// Which content ShowWindowInfoContents puts into mWindowInfo.
    /// </summary>
    private enum infoType
    {
        HELP = 0,           //遊びかた
        BEFORE_BUY = 1,     //購入確認
        AFTER_BUY = 2,      //購入成功
        PURCHASE_ERROR = 3, //購入失敗
        /// <summary>
        /// Default argument of ShowWindowInfoContents; hides the content and buttons but leaves the
        /// dialog's own active state as it is.
        /// </summary>
        MAX = 4
    }

    /// <summary>
    /// Lets other code see whether a purchase is in progress.
    /// </summary>
    public bool ConnectFlag
    {
        get{ return mFlag; }
    }

    /// <summary>
    /// Restarts the state machine, so the next Update starts product setup again.
    /// </summary>
    public override void Initialize()
    {
        mStep = STEP.FIRST_CONNECT;
    }

    /// <summary>
    /// Runs once when product setup is done: wires buttons, makes per-pod UI, picks each type's
    /// owned pod and its product, and disables panels with no product.
    /// </summary>
    private void InitAsset()
    {
        /////////////////////////////////////
        // ボタンイベント.
        /////////////////////////////////////
        EventDelegate.Add(mCloseBtn.onClick, ClickClose);
        // The window's own info mark opens the help dialog.
        EventDelegate.Add(ProjectUtil.findObj(mWindow.transform, "mark_info").GetComponent<UIButton>().onClick, ClickInfo);

        // Master data is read here, after product setup, and later indexed by potId.
        canipodData = CanipodManager.GetInstance().GetMstWonderPodData();

        // Right menu holds one panel per pod type, named canipod_Btn_pod01, canipod_Btn_pod02 and
        // so on.
        mRightMenu = ProjectUtil.findObj(mWindow.transform, "Rightmenu");
        mCanipodUiDict = new Dictionary<CanipodManager.CanipodType, CanipodUi>();

        // The template row lives under the inactive "unUse" node; the controller is added before
        // any cloning so every clone carries one.
        itemBar = mWindow.transform.Find("unUse").Find("Cmn_canipod_Itemset").gameObject;
        itemBar.AddComponent<UIScrollViewController>();

        // Walks every pod type from 0 up to but not including CaniPodType_End; the same loop shape
        // recurs throughout this class.
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            // Type 0 gives "canipod_Btn_pod01" and type 1 gives "canipod_Btn_pod02", because of
            // the +1 and the two-digit "D2" format.
            string selectCaniPodTypeName = "canipod_Btn_pod" + ((int)type + 1).ToString("D2");
            CanipodUi podUi = new CanipodUi();
            Transform selectCaniPodType = ProjectUtil.findObj(mRightMenu, selectCaniPodTypeName);
            // The pod's info mark and buy button each get a handler with this loop's type bound
            // in, so the shared ClickAllday and ClickBuy know which pod was pressed.
            EventDelegate.Add(ProjectUtil.findObj(selectCaniPodType, "mark_info").GetComponent<UIButton>().onClick, BoostBind.GetInstance().ActionBind((System.Action<CanipodManager.CanipodType>)ClickAllday, type).Invoke);
            EventDelegate.Add(ProjectUtil.findObj(selectCaniPodType, "Btn_buy").GetComponent<UIButton>().onClick, BoostBind.GetInstance().ActionBind((System.Action<CanipodManager.CanipodType>)ClickBuy, type).Invoke);

            // The day list sits in the panel's "window_poditem_day" child; its ScrollView becomes
            // the parent of day rows.
            Transform podItemDay = ProjectUtil.findObj(selectCaniPodType, "window_poditem_day");
            podUi.mScrBar = podItemDay.Find("ScrollView");
            // One clone of the template per pod serves only as that pod's scroll controller; it is
            // parked under "unUse" and pointed at the pod's ScrollView.
            GameObject scr = Instantiate(itemBar) as GameObject;
            scr.transform.SetParent(mWindow.transform.Find("unUse"));
            podUi.mMedalScrollCtrl = scr.GetComponent<UIScrollViewController>();
            podUi.mMedalScrollCtrl.Initialize(podUi.mScrBar.gameObject);
            //残り購入可能数、残り受け取り可能日数表示用.
            podUi.mNumLimit = ProjectUtil.findObj(selectCaniPodType, "num_limit").GetComponent<UILabel>();
            // The countdown label starts hidden; ShowRightMenuBuy shows it only while a purchase
            // or continued-purchase check passes.
            podUi.mNumLimit.gameObject.SetActive(false); ;
            // Each type is added once here, so later mCanipodUiDict[type] lookups always find a
            // key.
            mCanipodUiDict.Add(type, podUi);

            // ベース画像の入っているオブジェクトの場所を取得.
            selectCaniPodType.Find("txt_podname").GetComponent<UILabel>().text = string.Empty;
            // Pod icon and its overlay sprite come from CanipodManager by type; ShowRightMenuBuy
            // later decides whether the overlay is shown.
            ProjectUtil.findObj(selectCaniPodType, "icon_pod").GetComponent<UISprite>().spriteName = CanipodManager.GetInstance().GetPodSpriteName(type);
            ProjectUtil.findObj(selectCaniPodType, "tex_pod").GetComponent<UISprite>().spriteName = CanipodManager.GetInstance().GetAddSpriteName(type);
        }

        // Info dialog buttons: OK and cancel both close it, buy confirms the purchase.
        mWindowInfo = ProjectUtil.findObj(mWindow.transform, "Window_info");
        EventDelegate.Add(ProjectUtil.findObj(mWindowInfo, "Btn_ok").GetComponent<UIButton>().onClick, ClickCloseInfo);
        EventDelegate.Add(ProjectUtil.findObj(mWindowInfo, "Btn_buy").GetComponent<UIButton>().onClick, ClickBuySecond);
        EventDelegate.Add(ProjectUtil.findObj(mWindowInfo, "Btn_cancel").GetComponent<UIButton>().onClick, ClickCloseInfo);

        // The all-days dialog has only a close button.
        mWindowAllday = ProjectUtil.findObj(mWindow.transform, "Window_Allday");
        EventDelegate.Add(ProjectUtil.findObj(mWindowAllday, "Btn_Close").GetComponent<UIButton>().onClick, ClickCloseAllday);

        mLeftmenu = ProjectUtil.findObj(mWindow.transform, "Leftmenu");

        // Every type gets a key with null first, so lookups never fail even for types with no
        // usable pod.
        mUserPodDataDict = new Dictionary<CanipodManager.CanipodType, UserWonderPot>();
        //購入可能なポッドのみ保持するように変更.
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < (CanipodManager.CanipodType)CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            mUserPodDataDict.Add(type, null);
            // From the type's pods, the first one in list order with status 1 or 2 is kept; with
            // none, the entry stays null and the panel is skipped by the Show methods.
            List<UserWonderPot> userWonderPotList = CanipodManager.GetInstance().GetUserWonderpot(type);
            foreach (UserWonderPot userWonderPot in userWonderPotList)
            {
                if (userWonderPot.status == 1 || userWonderPot.status == 2)
                {
                    mUserPodDataDict[type] = userWonderPot;
                    break;
                }
            }
        }

        // Also seeded with null for every type; SetPurchaseDataDict fills the entries it can
        // match.
        mPurchaseDataDict = new Dictionary<CanipodManager.CanipodType, HeroStoneData>();
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            mPurchaseDataDict.Add(type, null);
        }

        // Needs mUserPodDataDict filled first, since matching goes from the owned pod's potId to a
        // product.
        SetPurchaseDataDict();

        // Second pass over the panels, after both dictionaries are ready.
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            string selectCaniPodTypeName = "canipod_Btn_pod" + ((int)type + 1).ToString("D2");
            Transform selectCaniPodType = mRightMenu.transform.Find(selectCaniPodTypeName);
            //購入データがない場合.
            if(mPurchaseDataDict[type] == null )
            {
                //購入ボタンの無効化.
                GameObject buyButton = selectCaniPodType.Find("Btn_buy").gameObject;
                // With no product, the buy button is disabled and the all-days mark is hidden,
                // since ShowWindowAlldayContents needs product data anyway.
                GameObject allButton = selectCaniPodType.Find("mark_info").gameObject;
                UIButton buyUIButton = buyButton.GetComponent<UIButton>();
                buyUIButton.isEnabled = false;
                //全日分ボタンを非表示にする.
                allButton.SetActive(false);
            }
            //ポッドのデータがある場合.
            if(mUserPodDataDict[type] != null)
            {
                //一時的に表示.
                selectCaniPodType.gameObject.SetActive(true);
            }
        }

        // Cleared on every setup; ClickQuest sets it to true when the player jumps to quests.
        CmnWindow.GetInstance().mCanipodJumpQuest = false;
    }

    /// <summary>
    /// Resets every pod panel to a hidden, blank state and hides the quest button and comment text
    /// in the left menu.
    /// </summary>
    public void Initshow()
    {
        // Each pass also hides the panel's buy button, icon and countdown label, so nothing shows
        // until the Show methods run.
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            string selectCaniPodTypeName = "canipod_Btn_pod" + ((int)type + 1).ToString("D2");

            Transform selectCaniPodType = ProjectUtil.findObj(mWindow.transform, "Rightmenu").Find(selectCaniPodTypeName);
            selectCaniPodType.gameObject.SetActive(false);
            selectCaniPodType.Find("txt_podname").GetComponent<UILabel>().text = string.Empty;
            ProjectUtil.findObj(ProjectUtil.findObj(mWindow.transform, "Leftmenu"), "canicomment").Find("txt_caniqueset").GetComponent<UILabel>().text = string.Empty;
            ProjectUtil.findObj(ProjectUtil.findObj(mWindow.transform, "Leftmenu"), "canicomment").Find("Btn_quest").gameObject.SetActive(false);
            // Wires the left menu's quest button to ClickQuest.
            EventDelegate.Add(ProjectUtil.findObj(ProjectUtil.findObj(mWindow.transform, "Leftmenu"), "canicomment").Find("Btn_quest").GetComponent<UIButton>().onClick, ClickQuest);
            ProjectUtil.findObj(selectCaniPodType, "Btn_buy").gameObject.SetActive(false);

            selectCaniPodType.Find("icon_pod").gameObject.SetActive(false);     //アイコンを一時的に非表示にする.
            ProjectUtil.findObj(selectCaniPodType, "num_limit").gameObject.SetActive(false);    //残り購入可能数、残り受け取り可能日数の表示.
        }
    }

    /// <summary>
    /// ポッドの所持データと購入データを結びつける.
    /// 所持データから購入データ検索.
    /// 無駄に購入データ取得コールして、不要なメモリ消費防止.
    /// </summary>
    public void SetPurchaseDataDict()
    {
        // For each type with an owned pod, the first product in PurchaseManager's list with the
        // same potId is stored; types without an owned pod keep their current entry.
        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
        {
            // Types with no owned pod are skipped, so no product list search runs for them.
            if (mUserPodDataDict[type] == null)
                continue;

            // The product list is read fresh on each call, so calling again after products change
            // picks up new matches.
            foreach (HeroStoneData purchaseData in PurchaseManager.GetInstance().GetPurchaseProductList())
            {
                if (purchaseData.potId == mUserPodDataDict[type].potId)
                {
                    mPurchaseDataDict[type] = purchaseData;
                    break;
                }
            }
        }
    }

    /*---------------------------------------------------------*/
    //! @brief 更新
    /*---------------------------------------------------------*/
    void Update()
    {
        // One step of the state machine runs per frame; INIT and the purchase phases simply break
        // and try again next frame while they wait.
        switch (mStep)
        {
            case STEP.FIRST_CONNECT:
                {
                    // Product setup is started once; INIT then polls for its end.
                    PurchaseManager.GetInstance().SetupProduct();
                    mStep = STEP.INIT;
                }
                break;
            case STEP.INIT:
                {
                    // Nothing is built until products are ready, because InitAsset matches owned
                    // pods against the product list.
                    if (PurchaseManager.GetInstance().IsFinishSetupProduct() == false)
                    {
                        break;
                    }
                    // After InitAsset, the step becomes SET, so the panels are filled on the next
                    // frame.
                    InitAsset();
                    mStep = STEP.SET;
					//! カニポッド系初回チュートリアル中なら通信終了後に出すので他はここでは出さない.
					if (!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_CaniPotFirst))
                    {
                        // On the first visit, the shared info window is asked to open in
                        // first-visit mode and the tutorial is marked done, so it only shows once.
                        CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.CANIPOD_FIRST);
                        DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_CaniPotFirst);
                    }
                }
                break;
            case STEP.SET:
                {
                    // Fills the comment text and every pod panel once, then settles in LIVE.
                    ShowCaniSerif();
                    ShowLeftMenu();
                    for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
                    {
                        ShowRightMenu(type);
                    }
                    mStep = STEP.LIVE;
                }
                break;
            case STEP.LIVE:
                {
                    //ポッドスクロールバー表示切替え
                    //Window無い場合は表示する(スクロールバーがWindow情報表示中も表示されていた為)
                    for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
                    {
                        // CanipodUi is a struct, so this is a copy; it is only read here.
                        CanipodUi mCanipodUi = mCanipodUiDict[type];
                        if (mCanipodUi.mScrBar == null)
                            continue;

                        // Day lists show only when neither sub-dialog is active.
                        mCanipodUi.mScrBar.gameObject.SetActive(!mWindowAllday.gameObject.activeSelf && !mWindowInfo.gameObject.activeSelf);
                    }

                    if (mFlag)
                    {
                        // mBuyCaniPodType is -1 unless ClickBuy accepted a type, so -1 ends here
                        // and clears mFlag.
                        CanipodManager.CanipodType _buyType = (CanipodManager.CanipodType)mBuyCaniPodType;
                        //何も押下してなかったらふてくされる.
                        if (_buyType < 0 || _buyType >= CanipodManager.CanipodType.CaniPodType_End)
                        {
                            mFlag = false;
                           return;
                        }

                        // Without a matched product the purchase cannot start; matching is retried
                        // and the purchase waits, because mFlag stays true.
                        if (mPurchaseDataDict[_buyType] == null)
                        {
                            SetPurchaseDataDict();
                            return;
                        }
                    
                        switch (mNetworkPhase)
                        {
                            //開始
                            case 0:
                                {
                                    // The purchase is only requested once the network is idle (NONE).
                                    // Until then phase 0 is repeated on the next frame.
                                    if (NetworkManager.Stat != NETWORK_STATUS.NONE)
                                    {
                                        break;
                                    }
                                    // Requests the purchase by the product's id, then moves to
                                    // phase 1 to wait for its result.
                                    PurchaseManager.GetInstance().ResuestPurchase(mPurchaseDataDict[_buyType].id);
                                    mNetworkPhase++;
                                }
                                break;
                            //購入終了を待つ.
                            case 1:
                                {
                                    // Waits each frame until PurchaseManager reports the purchase
                                    // finished.
                                    if (PurchaseManager.GetInstance().IsFinishPurchase() == false)
                                    {
                                        break;
                                    }

                                    // On success the local pod list is updated before the server
                                    // refresh in phase 2.
                                    if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.SUCCESS)
                                    {
                                        // ローカルのポッドのステータスを変更.
                                        List<UserWonderPot> userWonderPotList = DataManager.GetLoginBonusByNoRequest().userWonderPotList;
                                        foreach (UserWonderPot userWonderPot in userWonderPotList)
                                        {
                                            if (userWonderPot.potId == mPurchaseDataDict[_buyType].potId)
                                            {
                                                // The bought pod is set to status 2 with
                                                // receivedCount 1 locally, and its change is sent to
                                                // the server.
                                                userWonderPot.status = 2;                                               // 有効.
                                                userWonderPot.receivedCount = 1;                                        // 日数も1に(Ⅲで日割分を受取済みに表示しなくてはいけない為).
                                                DataManager.RequestUserWonderPot(mUserPodDataDict[_buyType].potId);     //ステータスの変化をサーバーに送る.
                                                break;
                                            }
                                        }

                                        //売り切れのポッドなら.
                                        {
                                            // The pod whose potId matches the bought pod's
                                            // beforePotId, if its status is 3 or 4, is set back to
                                            // status 0 and its receivedCount is raised by one.
                                            foreach (UserWonderPot userWonderPot in userWonderPotList)
                                            {
                                                if (userWonderPot.potId == mUserPodDataDict[_buyType].beforePotId)
                                                {
                                                    // 決済済みか購入済みなら.
                                                    if (userWonderPot.status == 3 || userWonderPot.status == 4)
                                                    {
                                                        userWonderPot.status = 0;                                       // 前提条件を満たし期間内.
                                                        userWonderPot.receivedCount++;                                  // 増やす.
                                                    }
                                                }
                                            }
                                        }
                                        // Only success moves to phase 2; a result that is neither
                                        // success nor a listed failure keeps phase 1 polling.
                                        mNetworkPhase++;
                                    }
                                    else if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.FAILURE_LIMIT_AGE)
                                    {
                                        // Age-limit failure shows an error in the common window,
                                        // hides the info dialog, and sets phase 99 so the default
                                        // case clears mFlag next frame.
                                        CmnWindow.GetInstance().SetWindowContents(true, "エラー", "年齢認証がされていません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                                        ShowWindowInfoContents(infoType.PURCHASE_ERROR);
                                        this.mNetworkPhase = 99;
                                    }
                                    else if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.FAILURE_COMMON)
                                    {
                                        // Any other listed failure ends the same way, with a
                                        // different message.
                                        CmnWindow.GetInstance().SetWindowContents(true, "エラー", "購入できませんでした", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                                        ShowWindowInfoContents(infoType.PURCHASE_ERROR);
                                        this.mNetworkPhase = 99;
                                    }
                                }
                                break;
                            //終了.
                            case 2:
                                {
                                    // Waits for DataManager to finish updating, which includes the
                                    // request sent in phase 1.
                                    if (DataManager.IsUpdating())
                                    {
                                        break;
                                    }
                                    // Shows the bought pod's name in the info dialog.
                                    ShowWindowInfoContents(infoType.AFTER_BUY, (CanipodManager.CanipodType)mBuyCaniPodType);

                                    // Replaces the local pod list with the one DataManager now
                                    // holds, then points the bought type at its fresh record by
                                    // product potId.
                                    DataManager.GetLoginBonusByNoRequest().userWonderPotList.Clear();
                                    DataManager.GetLoginBonusByNoRequest().userWonderPotList = DataManager.GetuserWonderPotList();
                                    //! ポッドデータをリセット.
                                    List<UserWonderPot> podList = DataManager.GetLoginBonusByNoRequest().userWonderPotList;
                                    foreach (UserWonderPot userWonderPot in podList)
                                    {
                                        // 購入したポッドのユーザーポッドデータが見つかったら.
                                        if (userWonderPot.potId == mPurchaseDataDict[_buyType].potId)
                                        {
                                            mUserPodDataDict[_buyType] = userWonderPot;
                                            break;
                                        }
                                    }

                                    //購入データをセット.
                                    SetPurchaseDataDict();

                                    for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
                                    {
                                        ShowRightMenu(type);
                                    }
                                    ShowLeftMenu();

                                    //Ⅱの場合.
                                    ShowCaniSerif();

                                    // Clearing mFlag ends the purchase; the phase moves to 3, and
                                    // the next ClickBuySecond resets it to 0.
                                    mFlag = false;
                                    mNetworkPhase++;
                                }
                                break;
                            default:
                                mFlag = false;
                                break;
                        }
                    }
                    else
                    {
                        //back押下時の制御.
                        if (InputManager.GetBackButtonDown())
                        {
                            // Back closes only one dialog at a time, the all-days dialog first,
                            // then the info dialog.
                            if (mSubWinOpen == true)
                            {
                                if (this.mWindowAllday.gameObject.activeSelf)
                                {
                                    ClickCloseAllday();
                                }
                                else if (this.mWindowInfo.gameObject.activeSelf)
                                {
                                    ClickCloseInfo();
                                }
                            }
                        }

                        //期限系の制御.
                        for (CanipodManager.CanipodType type = (CanipodManager.CanipodType)0; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
                        {
                            // Countdowns are refreshed each frame only for labels ShowRightMenuBuy
                            // made visible.
                            CanipodUi mCanipodUi = mCanipodUiDict[type];
                            if (mCanipodUi.mNumLimit == null)
                                continue;

                            if (mCanipodUi.mNumLimit.gameObject.activeSelf)
                            {
                                //詰み回避のために、先に残り続けて購入をチェック.
                                if (CanipodManager.GetInstance().CheckContinuedPurchasePod(type))
                                {
                                    // saleFinishTime is read as ticks; e.g. 1 day 3 h 5 min 9 s
                                    // left gives "27:05:09", because whole days are folded into
                                    // the hours.
                                    TimeSpan finishTime = new DateTime(mUserPodDataDict[type].saleFinishTime) - TimeManager.Now;
                                    string restsalePeriodSerif = "購入可能期間　あと";

                                    // Once the time is past, the label shows "00:00:00" instead of
                                    // a negative value.
                                    if (finishTime.TotalSeconds > 0)
                                    {
                                        restsalePeriodSerif += (finishTime.Days * 24 + finishTime.Hours).ToString("D2")
                                                            + ":" + finishTime.Minutes.ToString("D2")
                                                            + ":" + finishTime.Seconds.ToString("D2");
                                    }
                                    else
                                    {
                                        restsalePeriodSerif += "00:00:00";
                                    }
                                    mCanipodUiDict[type].mNumLimit.text = restsalePeriodSerif;
                                }
                                else if (CanipodManager.GetInstance().CheckPurchasePod(type))
                                {
                                    //残り受け取り可能日数の表示.
                                    DateTime serverTime     = TimeManager.Now;
                                    // receiveFinishTime is read with DateTime.FromBinary, then
                                    // compared with the current time.
                                    DateTime receiveFinish  = DateTime.FromBinary(mUserPodDataDict[type].receiveFinishTime);
                                    TimeSpan days           = receiveFinish - serverTime;
                                    // Despite the names, hour holds days, minute holds hours and
                                    // second holds minutes of the remaining time.
                                    int hour    = days.Days;                    //日.
                                    int minute  = 0;                            //時間.
                                    int second  = 0;                            //分.
                                    //17時間は24時間に満たないので切り捨ててしまう.
                                    if (hour <= 0) { minute = days.Hours; }     //日が経過していたら無効化(鯖落ち対策).
                                    if (minute <= 0) { second = days.Minutes; } //時間が経過していたら無効化(鯖落ち対策).

                                    string showTime = "受取期間　残り：";
                                    // E.g. 2 days left shows "2日", 0 days 5 hours shows "5時間", and
                                    // 0 days 0 hours 40 minutes shows "40分".
                                    if (hour > 0)
                                    {
                                        showTime += hour.ToString() + "日";
                                    }
                                    else if (hour <= 0 && minute > 0)
                                    {
                                        showTime += minute.ToString() + "時間";
                                    }
                                    else if (hour <= 0 && minute <= 0)
                                    {
                                        showTime += second.ToString() + "分";
                                    }
                                    mCanipodUiDict[type].mNumLimit.text = showTime;
                                }
                            }
                        }
                    }
                }
                break;
            // SLEEP does nothing each frame.
            case STEP.SLEEP: break;
        }
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウ全日分のクリック.(各ボタンから直接参照しないのでprivate)
    /*-----------------------------------------------*/
    private void ClickAllday(CanipodManager.CanipodType _SelectCanipodType)
    {
        // Out-of-range types are ignored, so a stray call cannot index the dictionaries.
        if (_SelectCanipodType < 0 || _SelectCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        ShowWindowAlldayContents(_SelectCanipodType);
        SoundManager.Play("srb_se_click");
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウ全日分を閉じる.(各ボタンから直接参照しないのでprivate)
    /*-----------------------------------------------*/
    private void ClickCloseAllday()
    {
        // Only hides the dialog; mSubWinOpen is left as it is.
        mWindowAllday.gameObject.SetActive(false);

        SoundManager.Play("srb_se_click");
        SoundManager.Play("srb_se_dialog_close");
    }

    /*-----------------------------------------------*/
    //! @brief	購入確認.
    /*-----------------------------------------------*/
    private void ClickBuy(CanipodManager.CanipodType _SelectCanipodType)
    {
        //一旦リセット.
        this.mBuyCaniPodType = -1;

        // The reset above runs first, so a rejected type or an age-unverified user leaves no pod
        // picked.
        if (_SelectCanipodType < 0 || _SelectCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        // Only a user with a verified birthday gets the confirmation dialog and a stored type;
        // others get the age window, and nothing is stored.
        if (DataManager.GetUserData().IsEnableBirthday)
        {
            //! 年齢確認が取れているなら普通に購入画面を開く.
            //早いもの順にポッドを渡すために、ここで保存.
            this.mBuyCaniPodType = (int)_SelectCanipodType;
            // The confirmation dialog's buy button leads to ClickBuySecond, which starts the
            // purchase for the type stored here.
            ShowWindowInfoContents(infoType.BEFORE_BUY);
            this.mSubWinOpen = true;
        }
        else
        {
            //! 年齢確認が取れていないなら「年齢確認」画面を開く.
            CmnWindow.GetInstance().SetCmnWindowAge(true, CmnWindowAge.TYPE.CANIPOD);
        }
        SoundManager.Play("srb_se_decide");
    }

    /*-----------------------------------------------*/
    //! @brief	遊び方.
    /*-----------------------------------------------*/
    private void ClickInfo()
    {
        // Opens the info dialog in help mode, with only the OK button.
        ShowWindowInfoContents(infoType.HELP);
        mSubWinOpen = true;

        SoundManager.Play("srb_se_click");
    }

    /*-----------------------------------------------*/
    //! @brief	遊び方OK.
    /*-----------------------------------------------*/
    private void ClickCloseInfo()
    {
        //リセット.
        mBuyCaniPodType = -1;
        // Clearing mBuyCaniPodType above means a later ClickBuySecond without a new ClickBuy ends
        // at once in LIVE.
        mWindowInfo.gameObject.SetActive(false);

        SoundManager.Play("srb_se_click");
        SoundManager.Play("srb_se_dialog_close");
    }

    /*-----------------------------------------------*/
    //! @brief	購入確定.
    /*-----------------------------------------------*/
    private void ClickBuySecond()
    {
        // The dialog itself stays active with its content hidden until the purchase result
        // replaces it.
        mWindowInfo.Find("CanipodInfo").gameObject.SetActive(false);
        mWindowInfo.Find("Btn_buy").gameObject.SetActive(false);
        mWindowInfo.Find("Btn_cancel").gameObject.SetActive(false);

        // Starts the purchase phases in LIVE from phase 0.
        mFlag = true;
        mNetworkPhase = 0;

        SoundManager.Play("srb_se_decide");
    }
  
     /*-----------------------------------------------*/
     //! @brief	かにポッド⇒クエスト画面.
     /*-----------------------------------------------*/
     private void ClickQuest()
    {
        // Below tutorial number TD_SubQuestOpenEnd, only a notice is shown and no scene jump is set up.
        if (DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_SubQuestOpenEnd)
        {
            CmnWindow.GetInstance().SetWindowContents(true, "確認", "サブクエストが解放されていないため、\n特別クエストに挑戦できません。\n\n※サブクエストは\nストーリー２章クリアで解放されます。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
        }
        else
        {
            // The quest jump is only requested here: CmnWindow gets the next menu, a parameter
            // marking the jump as from the pod window, the jump flag, and FINISH as the window
            // step.
            SceneBattleSelectorParam mParam = new SceneBattleSelectorParam();
            mParam.state = BsConstans.JUMP_STATE.FROM_CANIPOD;

            CmnWindow.GetInstance().mNext = CmnMenu.MENU.QUEST;
            CmnWindow.GetInstance().mNextSceneParam = mParam;
            CmnWindow.GetInstance().mCanipodJumpQuest = true;
            CmnWindow.GetInstance().mWindowCanipodStep = CmnWindow.INFO_OPEN_STEP.FINISH;
        }
        SoundManager.Play("srb_se_click");
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウ閉じるクリック.(各ボタンから直接参照しないのでprivate)
    /*-----------------------------------------------*/
    private void ClickClose()
    {
        // Only acts while the window step is LIVE, so repeat presses after FINISH are ignored.
        if (CmnWindow.GetInstance().mWindowCanipodStep == CmnWindow.INFO_OPEN_STEP.LIVE)
        {
            CmnWindow.GetInstance().mWindowCanipodStep = CmnWindow.INFO_OPEN_STEP.FINISH;		//	終了状態に変更.
            SoundManager.Play("srb_se_dialog_close");
        }
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウの遊び方情報.
    /*-----------------------------------------------*/
    private void ShowWindowInfoContents(infoType type = infoType.MAX, CanipodManager.CanipodType _CanipodType = CanipodManager.CanipodType.CaniPodType_End)
    {
        // Does nothing before InitAsset has resolved the dialog.
        if (mWindowInfo == null)
            return;

        GameObject canipodbuy   = ProjectUtil.findObj(mWindowInfo, "Canipodbuy").gameObject;
        GameObject canipodinfo  = ProjectUtil.findObj(mWindowInfo, "CanipodInfo").gameObject;
        GameObject btn_buy      = ProjectUtil.findObj(mWindowInfo, "Btn_buy").gameObject;
        GameObject btn_cancel   = ProjectUtil.findObj(mWindowInfo, "Btn_cancel").gameObject;
        GameObject btn_ok       = ProjectUtil.findObj(mWindowInfo, "Btn_ok").gameObject;

        // Each case sets which of the content blocks and OK, buy and cancel buttons show.
        switch (type)
        {
            //遊び方.
            case infoType.HELP:
                // Help and buy confirmation share content; help shows only OK, and confirmation
                // shows buy and cancel.
                mWindowInfo.gameObject.SetActive(true);
                canipodinfo.SetActive(true);
                canipodbuy.SetActive(false);
                btn_ok.SetActive(true);
                btn_buy.SetActive(false);
                btn_cancel.SetActive(false);
                SoundManager.Play("srb_se_dialog_disp");
                break;
            //購入する.
            case infoType.BEFORE_BUY:
                mWindowInfo.gameObject.SetActive(true);
                canipodinfo.SetActive(true);
                canipodbuy.SetActive(false);
                btn_ok.SetActive(false);
                btn_buy.SetActive(true);
                btn_cancel.SetActive(true);
                SoundManager.Play("srb_se_dialog_disp");
                break;
            //購入しました.
            case infoType.AFTER_BUY:
                // AFTER_BUY needs a valid type with a matched product, because the item name comes
                // from master data by the product's potId.
                if (_CanipodType < 0 || _CanipodType >= CanipodManager.CanipodType.CaniPodType_End)
                    return;

                if (mPurchaseDataDict[_CanipodType] == null)
                    return;

                mWindowInfo.gameObject.SetActive(true);
                canipodbuy.SetActive(true);
                canipodbuy.transform.Find("null_Itemname").GetComponent<UILabel>().text = this.canipodData[mPurchaseDataDict[_CanipodType].potId].potName;
                btn_ok.SetActive(true);
                btn_buy.SetActive(false);
                btn_cancel.SetActive(false);
                break;
            //購入失敗.
            case infoType.PURCHASE_ERROR:
                // On failure the whole dialog is hidden, since the common window shows the error.
                mWindowInfo.gameObject.SetActive(false);
                canipodbuy.gameObject.SetActive(false);
                canipodinfo.gameObject.SetActive(false);
                btn_buy.gameObject.SetActive(false);
                btn_cancel.gameObject.SetActive(false);
                btn_ok.gameObject.SetActive(false);
                break;
            case infoType.MAX:
                // MAX hides the content but, unlike the other cases, leaves the dialog's own
                // active state alone.
                canipodbuy.gameObject.SetActive(false);
                canipodinfo.gameObject.SetActive(false);
                btn_buy.gameObject.SetActive(false);
                btn_cancel.gameObject.SetActive(false);
                btn_ok.gameObject.SetActive(false);
                break;
        }
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウの右メニュー.
    /*-----------------------------------------------*/
    private void ShowRightMenu(CanipodManager.CanipodType _ShowCanipodType)
    {
        // Skips types out of range, types with no owned pod, and a right menu not yet resolved.
        if (_ShowCanipodType < 0 || _ShowCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        if (mUserPodDataDict[_ShowCanipodType] == null)
            return;

        if (mRightMenu == null)
            return;

        // Master data is looked up by the owned pod's potId before the day list and buy area are
        // drawn.
        MstWonderPot mstPotData = this.canipodData[mUserPodDataDict[_ShowCanipodType].potId];
        if (mstPotData == null)
            return;

        ShowRightAllday(_ShowCanipodType);
        ShowRightMenuBuy(_ShowCanipodType);
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウの右メニューの購入.
    /*-----------------------------------------------*/
    private void ShowRightMenuBuy(CanipodManager.CanipodType _ShowCanipodType)
    {
        // Repeats the range and owned-pod guards, since it reads both dictionaries.
        if (_ShowCanipodType < 0 || _ShowCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        if (mUserPodDataDict[_ShowCanipodType] == null)
            return;

        MstWonderPot mstPotData = this.canipodData[mUserPodDataDict[_ShowCanipodType].potId];

        // Same naming as in InitAsset: type 0 is canipod_Btn_pod01.
        string selectCaniPodTypeName = "canipod_Btn_pod" + ((int)_ShowCanipodType + 1).ToString("D2");
        Transform selectCaniPodType = mRightMenu.transform.Find(selectCaniPodTypeName);

        selectCaniPodType.Find("Btn_buy").gameObject.SetActive(true);
        selectCaniPodType.Find("txt_podname").GetComponent<UILabel>().text = mstPotData.potName;
        selectCaniPodType.Find("icon_pod").gameObject.SetActive(true);

        // ベース部分の表示.
        if (mstPotData.isBasePot == 1)      //1.ベースポッド
            selectCaniPodType.Find("icon_pod").Find("tex_pod").gameObject.SetActive(false);      //装飾を外す.
        else                                //0.ベースポッドじゃない
            selectCaniPodType.Find("icon_pod").Find("tex_pod").gameObject.SetActive(true);       //装飾を付ける.

        // 取得済みの表示.
        selectCaniPodType.Find("icon_pod").Find("txt_podafter").gameObject.SetActive(mUserPodDataDict[_ShowCanipodType].status == 2);

        // 残数.
        //! 販売情報から
        if (mPurchaseDataDict[_ShowCanipodType] != null)
        {
            //リリースで取得許可取るまでブロック.
            if (PurchaseManager.GetInstance().GetPurchaseProductList().Count <= 0)
            {
                selectCaniPodType.Find("Btn_buy").Find("num_use_few").GetComponent<UILabel>().text = "-";    //売り切れと同じ扱い.
                //active = 2(ベースポッドは初めから有効状態で始まる).
                if (mUserPodDataDict[_ShowCanipodType].status == 1)
                {
                    //リリース時に取得許可が取れるまで購入表示テキストを変更.
                    selectCaniPodType.Find("Btn_buy").Find("txt_error").gameObject.SetActive(true);
                    //! 購入ボタンを無効にする為.
                    selectCaniPodType.Find("Btn_buy").GetComponent<UIButton>().isEnabled = false;
                }
            }
            else
            {
                //リリース時に取得許可が取れるまで購入表示テキストを変更.
                selectCaniPodType.Find("Btn_buy").Find("txt_error").gameObject.SetActive(false);
                // With products available, the error text is hidden and the price shows followed
                // by "円", e.g. 480 shows "480円".
                selectCaniPodType.Find("Btn_buy").Find("num_use_few").GetComponent<UILabel>().text = mPurchaseDataDict[_ShowCanipodType].price.ToString() + "円";
            }
        }
        //! ポッド情報から判断.
        else
        {
            // 購入可能期間でなければ(現在時刻より展開時期が前)
            if (!CanipodManager.GetInstance().CheckPurchasePod(_ShowCanipodType))
            {
                var openText                = selectCaniPodType.Find("icon_pod").Find("txt_podafter").GetComponent<UILabel>();
                openText.gameObject.SetActive(true);
                openText.text               = "購入不可";
            }
        }

        //ユーザーポッドステータスが有効じゃなかった場合(期限切れ等も含めて).
        if (mUserPodDataDict[_ShowCanipodType].status != 1)
        {
            //! 購入ボタンを無効にする為.
            selectCaniPodType.Find("Btn_buy").GetComponent<UIButton>().isEnabled = false;
        }

        //! 期限表示.
        //特定の条件下以外はオブジェクトを無効にしておきたい.
        if (mCanipodUiDict[_ShowCanipodType].mNumLimit != null)
        {
            // The countdown label shows if either purchase check passes; LIVE then fills in its
            // text every frame.
            if (CanipodManager.GetInstance().CheckContinuedPurchasePod(_ShowCanipodType) ||
                CanipodManager.GetInstance().CheckPurchasePod(_ShowCanipodType))
            {
                mCanipodUiDict[_ShowCanipodType].mNumLimit.gameObject.SetActive(true);
            }
            else
            {
                mCanipodUiDict[_ShowCanipodType].mNumLimit.gameObject.SetActive(false);
            }
        }
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウの右メニューの日数.
    /*-----------------------------------------------*/
    private void ShowRightAllday(CanipodManager.CanipodType _ShowCanipodType)
    {
        if (_ShowCanipodType < 0 || _ShowCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        if (mUserPodDataDict[_ShowCanipodType] == null)
            return;

        // The pod's master data gives the preset item ids, counts and number of days shown.
        MstWonderPot mstPotData = this.canipodData[mUserPodDataDict[_ShowCanipodType].potId];

        if (mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl == null || mCanipodUiDict[_ShowCanipodType].mScrBar == null) 
            return;

        // Old rows are cleared and the offset reset to 0 before rebuilding, so redraws after a
        // purchase do not pile up rows.
        mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.Clear();
        if (mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.OffsetPos != 0.0f)
            mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.OffsetPos = 0.0f;

        int receveCount = 0;
        // Rows stop at receiveCount or at the end of presetItemId, whichever is smaller; e.g. 10
        // presets with receiveCount 7 gives 7 rows. presetItemNum is read at the same index.
        for (int j = 0; j < mstPotData.presetItemId.Count; j++)
        {
            if (receveCount >= mstPotData.receiveCount)
                break;

            List<ItemData> GetItem = ItemUtil.CreateItemListByPreset(mstPotData.presetItemId[j], mstPotData.presetItemNum[j]);
 
            // Each day row is a fresh clone of the template, made visible here since the template
            // sits under the inactive node.
            GameObject scr = Instantiate(itemBar) as GameObject;
            scr.transform.SetParent(mCanipodUiDict[_ShowCanipodType].mScrBar.transform, false); //「.transform」を付けることによりスケールが0になることを防ぐ.
            scr.SetActive(true);
            // Rows are labelled from 1, so j = 0 shows "1日目".
            scr.transform.Find("txt_day").GetComponent<UILabel>().text = ((j + 1)).ToString() + "日目";
            // Each row has three item slots; a preset with 2 items hides Item03, and items past
            // the third are not shown.
            for (int i = 0; i < 3; i++)
            {
                Transform _getitem = scr.transform.Find("Item0" + (i + 1));
                if (GetItem.Count <= i)
                {
                    _getitem.gameObject.SetActive(false);
                    continue;
                }

                ItemIcon.setItemIcon(_getitem, GetItem[i].model);
                _getitem.Find("txt_item0" + (i + 1)).GetComponent<UILabel>().text = "×" + GetItem[i].num;
            }

            ///////////////////////////////
            /// 一日分受取完了表示.
            ///////////////////////////////
            scr.transform.Find("disable").gameObject.SetActive((mUserPodDataDict[_ShowCanipodType].receivedCount - 1 >= j));
            mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.Add(scr);
            receveCount++;
        }

        //スクロールバーを一番上に戻すため.
        mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.RequestDragAmount(0, -0f);
        // Both the controller and the scroll view are reset, so the list shows from the top after
        // every rebuild.
        mCanipodUiDict[_ShowCanipodType].mMedalScrollCtrl.ResetPosition();
        mCanipodUiDict[_ShowCanipodType].mScrBar.GetComponent<UIScrollView>().ResetPosition();
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウのキャラ表示.
    /*-----------------------------------------------*/
    private void ShowLeftMenu()
    {
        // Only checks that the left menu was resolved.
        if (mLeftmenu == null)
            return;
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウのキャラ表示.
    /*-----------------------------------------------*/
    private void ShowCaniSerif()
    {
        // Shows the fixed comment text in the left menu and hides the quest button; it needs
        // mLeftmenu from InitAsset.
        Transform mCaniCommnetObj= ProjectUtil.findObj(mLeftmenu, "canicomment");
        mCaniCommnetObj.Find("txt_caniqueset").gameObject.SetActive(true);
        mCaniCommnetObj.Find("Btn_quest").gameObject.SetActive(false);
        mCaniCommnetObj.Find("txt_caniqueset").GetComponent<UILabel>().text = caniSerif;
    }

    /*-----------------------------------------------*/
    //! @brief	ウィンドウの情報.
    /*-----------------------------------------------*/
    private void ShowWindowAlldayContents(CanipodManager.CanipodType _SelectCanipodType)
    {
        // Opens only for a valid type that has both an owned pod and a matched product.
        if (_SelectCanipodType < 0 || _SelectCanipodType >= CanipodManager.CanipodType.CaniPodType_End)
            return;

        if (mWindowAllday == null)
            return;

        if (mUserPodDataDict[_SelectCanipodType] == null)
            return;

        if (mPurchaseDataDict[_SelectCanipodType] == null)
            return;

        SoundManager.Play("srb_se_dialog_disp");

        // The dialog title is the pod's master name.
        MstWonderPot mstPotData = this.canipodData[mUserPodDataDict[_SelectCanipodType].potId];
        Transform iteminfo = ProjectUtil.findObj(mWindowAllday, "Iteminfo");
        iteminfo.Find("txt_info01").GetComponent<UILabel>().text = mstPotData.potName;

        //全日分のデータを合計して表示する用.
        Dictionary<int, int> itemDict = new Dictionary<int, int>();

        int tempHeroStoneData = 0;
        //購入データが取得されていたら.
        if (mPurchaseDataDict[_SelectCanipodType] != null)
        {
            // Product counts go first, under keys 20005 and 20006, and only when they are above
            // zero.
            if (mPurchaseDataDict[_SelectCanipodType].chargeNum > 0)
            {
                itemDict.Add(20005, mPurchaseDataDict[_SelectCanipodType].chargeNum);
            }
            if (mPurchaseDataDict[_SelectCanipodType].freeNum > 0)
            {
                itemDict.Add(20006, mPurchaseDataDict[_SelectCanipodType].freeNum);
            }
        }

        //プリセットIDから直接ポッドマスタデータを取得(ポッド保有データが回収できないため仕方なし.)
        int receveCount = 0;
        // Uses the same day limit as ShowRightAllday, with tempHeroStoneData as the index into
        // presetItemNum.
        foreach (int presetItemId in mstPotData.presetItemId)
        {
            if (receveCount >= mstPotData.receiveCount)
                break;

            List<ItemData> GetPresetItem = ItemUtil.CreateItemListByPreset(presetItemId, mstPotData.presetItemNum[tempHeroStoneData]);
            for (int i = 0; i < GetPresetItem.Count; i++)
            {
                //既に存在していたら追加.
                if (itemDict.ContainsKey(GetPresetItem[i].itemId))
                {
                    itemDict[GetPresetItem[i].itemId] = itemDict[GetPresetItem[i].itemId] + GetPresetItem[i].num;
                }
                else
                {
                    itemDict.Add(GetPresetItem[i].itemId, GetPresetItem[i].num);
                }
            }
            tempHeroStoneData++;
            receveCount++;
        }

        int tempItemLoopNum = 0;
        //keysはKeyCollection classでindex参照出来ない.
        foreach (int itemID in itemDict.Keys)
        {
            // Slots are named Item01, Item02 and so on, filled in key order.
            Transform GetItemTransform = ProjectUtil.findObj(iteminfo, "Item" + (tempItemLoopNum + 1).ToString().PadLeft(2, '0'));
            GetItemTransform.gameObject.SetActive(true);
            ItemIcon.setItemIcon(GetItemTransform, ItemUtil.GetItemModel(itemID));
            string itemNum = "×" + itemDict[itemID].ToString();
            //有償無償の表示.
            if (itemID == 20005)
            {
                itemNum += "\n[有償]";
            }
            else if (itemID == 20006)
            {
                itemNum += "\n[無償]";
            }
            GetItemTransform.Find("txt_item").GetComponent<UILabel>().text = itemNum;

            /////////////////////////////
            // ここからが一覧で使用するので区別しておく
            /////////////////////////////
            tempItemLoopNum++;
        }

        // Unused slots up to Item16 are hidden; e.g. 5 distinct items hide Item06 through Item16.
        for(int i = tempItemLoopNum; i < 16; i++){
            ProjectUtil.findObj(iteminfo, "Item" + (i + 1).ToString().PadLeft(2, '0')).gameObject.SetActive(false);
        }

        // The dialog shows only after it is filled, and mSubWinOpen is set so the back button can
        // close it.
        mWindowAllday.gameObject.SetActive(true);
        mSubWinOpen = true;
    }
}
