/*
 * Hosts the game's shared popups: a built-in message window with OK, YES and NO buttons, a
 * purchase list window for hero stones, and several dialogs loaded from asset bundles on demand.
 * Callers open a dialog through its Set method, which sets an active flag and puts that dialog's
 * step at INIT. From there Update moves it forward one stage per frame: load the bundle, wait,
 * instantiate and name the child, then sit in LIVE until something sets FINISH, then close,
 * destroy and unload. Callers learn results by polling the click flags, the public step fields and
 * the jump fields. The back key reaches every dialog through one shared one-shot flag, set by
 * closeWindow and consumed by isClose. Initialize must run before Update or SetWindowContents can
 * use the window references.
 */
using System;
using UnityEngine;

/// <summary>
/// The single reachable instance is kept in mInstance. Initialize, inherited from ProjectBehaviour,
/// has to be called before the built-in window works.
/// </summary>
public class CmnWindow : ProjectBehaviour {

    //ボタンの番号
    public enum BUTTON_TYPE
    {
        BUTTON_TYPE_YES_NO,         //"YES/NO"のボタン
        BUTTON_TYPE_RECONNECTION,    //"リトライ/戻る"のボタン
        BUTTON_TYPE_OK,             //"OK"のボタン
        BUTTON_TYPE_TITLE,          //"戻る"のボタン

        /// <summary>
        /// Has no case of its own in SwitchWindowType, so it falls to the default there and shows
        /// YES and NO.
        /// </summary>
        BUTTON_TYPE_MAX
    }

    /// <summary>
    /// One shared step scale for every dialog. The info window advances with ++, so INIT, WAIT,
    /// FIRST_SHOW and LIVE must stay in this order. Only the age window goes on past END to MAX,
    /// where it runs one last frame of follow-up work.
    /// </summary>
    public enum INFO_OPEN_STEP {
        INIT,
        WAIT,
        FIRST_SHOW,
        LIVE,
        FINISH,
        END,
        MAX,
    }

    /// <summary>
    /// Whether this object is active is the open state of the built-in window. The click handlers,
    /// the back-key check, the close-animation check and isActive all read it.
    /// </summary>
    GameObject     mWindow;            //共通のウィンドウ
    UILabel        mTxt;               //ウィンドウの文
    UILabel        mTitleName;         //ウィンドウのタイトル(課金の英霊石の文字部分)
    GameObject     mEireiWindow;       //英霊石用のウィンドウ
    GameObject     mEireiBuyWindow;
    GameObject     mEireiScroll;
    GameObject     mEireiBtn;
    GameObject     mBtn_ok;            //ボタン:OK
    GameObject     mBtn_yes;           //ボタン:YES
    GameObject     mBtn_no;            //ボタン:NO
    /// <summary>
    /// These stay true once set, until the window opens, the window closes or a mode-open dialog
    /// starts. A caller reading BtnOK on every frame keeps seeing true until one of those happens.
    /// </summary>
    bool     mClickOK;           //ボタン:OKが押されたかどうか
    bool     mClickYES;          //ボタン:YESが押されたかどうか
    bool     mClickNO;           //ボタン:NOが押されたかどうか
    GameObject     mBtn_close;         //┬黒塗りのウィンドウのボタン:yesまたはokの扱い
    bool     mClickClose;        //┴黒塗りのウィンドウが押されたかどうか
    // 英霊石：ショップカテゴリID
    public   int        mJumpShopCategoryId;
    // インフォメーション：オープン中フラグ
    private  bool       isInfoOpenActive = false;
    // インフォメーション：オープンステップ
    public INFO_OPEN_STEP mInfoStep;
    // インフォオープン：SEGAIDを表示するフラグ
    public  bool        mInfoDorbetorID;
    // WebView：オープン中フラグ
    private  bool       isWebViewOpenActive = false;
    // WebView：オープンステップ
    public INFO_OPEN_STEP mWebViewStep;
    // WebViewオープン：URLで指定したアドレスを表示する
    public BsWebView.STATE mWebJumpState;
    // WebViewオープン：ガチャへ飛ぶときのガチャID
    public int mJumpGachaId;
    // WebView：スプライト
    private GameObject mWebWindow;
    // 英霊石：オープン中フラグ
    private bool isEireiWin = false;
    // 英霊石：オープンステップ
    public INFO_OPEN_STEP mEireiWindowStep;
    // 英霊石：商品を選択したかどうか
    // @memo 商品を選択したら他の操作ができないようになる
    public  bool       isSelectProduct = false;
    // WindowAge：オープン中フラグ
    private bool isWindowAge = false;
    // WindowAge：オープンステップ
    public INFO_OPEN_STEP mWindowAgeStep;
    // WindowAge：表示モード
    private CmnWindowAge.TYPE mWindowAgeType;
    // 英霊石：オープンするかどうか
    public bool isAfterOpenEireiWindow = false;
    //Window Use：オープン中フラグ
    private bool isWindowUseActive = false;
    //Window Useオープンステップ
    public INFO_OPEN_STEP mWindowUseStep;
    //Window Use　アイテムのIcon
    private int mWindowUseIconId;
    //Window Use　アイテムの使用前の個数
    private int mWindowUseBeforeNum;
    //Window Use　アイテムの使用数
    private int mWindowUseUseNum;
    //Window Use タイトル
    private string mWindowUseTitle;
    //Window Use 説明文
    private string mWindowUseMsg;
    //Window Use スタミナフラグ
    private bool   mIsStamina;
    //ModeOpen：オープン中フラグ
    private bool isModeOpenActive = false;
    //ModeOpenオープンステップ
    public INFO_OPEN_STEP mModeOpenStep;
    //ModeOpen：どう演出を使用するかのタイプ
    private CmnWindowModeOpen.TYPE mModeOpenType = CmnWindowModeOpen.TYPE.NONE;
    // WebView：URL
    private string mWebUrl = string.Empty;
    // インフォメーション：参照シーン
    private CmnWindowInfoOpen.NOW_SCENE mInfoScene = CmnWindowInfoOpen.NOW_SCENE.NONE;
    // WebView：タイトル
    private string mWebTitle = string.Empty;
    //ModeOpen ジャンプするかどうか
    public bool   mModeJump;
    //ModeOpen ホームに戻る
    public bool   mModeHome;
    //Stamina演出 
    private bool isWindowStamina = false;
    /// <summary>
    /// Set to INIT by SetStaminaWindow. After that only Update and outside writers move it. Nothing
    /// in this class sets FINISH from LIVE.
    /// </summary>
    public INFO_OPEN_STEP mWindowStaminaStep;
    /// <summary>
    /// Handed to CmnWindowStamina.ItemID when the stamina dialog is instantiated.
    /// </summary>
    private int mStaminaItemId;
    /// <summary>
    /// Written only by SetStaminaWindow. The item-use dialog also copies it, so it carries whatever
    /// value the last stamina request left.
    /// </summary>
    private UserData.StaminaInfoType staminaInfoType;
    //掛け持ち制限
    private bool isWindowHeroTheory = false;
    /// <summary>
    /// Like the other step fields, it stays at LIVE until other code writes FINISH.
    /// </summary>
    public INFO_OPEN_STEP mWindowHeroTheoryStep;
    /// <summary>
    /// Guards against a second open while a canipod dialog is running. It is cleared only at the
    /// end of the close animation.
    /// </summary>
    private bool isWindowCanipod = false;
    public INFO_OPEN_STEP mWindowCanipodStep;
    public bool mCanipodJumpQuest;
    public CmnMenu.MENU mNext;
    public SceneParam mNextSceneParam;
    //巫女カード管理 最大数オーバー
    private bool isWindowMikoCardOver = false;
    /// <summary>
    /// Reaches FINISH through ClickMikoCardMaxWindowClose, which is wired to the dialog's close
    /// button and is also called on the back key.
    /// </summary>
    public INFO_OPEN_STEP mWindowMikoCardOverStep;
    /// <summary>
    /// Cleared each time the card-over dialog is built and set by its OK button. That button does
    /// not close the dialog, so callers poll this and close it themselves.
    /// </summary>
    public bool mJumpTouenMenu;

    /////文字演出
    private UIScrollViewController mScrollCtrl;
    /// <summary>
    /// Left null when no Cmn_animation child exists. In that case all three label getters below
    /// return null.
    /// </summary>
    private Transform mAnimation;   //アニメーション
    private UILabel mKira;    //きららん
    private UILabel mTouch;   //ふたば
    private UILabel mSelect;  //ふたば

    //ウィンドウが消えるフラグ
    private bool mClose = false;

    //アニメーション中
    private bool isAnim = false;
    // ミニゲーム後シリアルID表示フラグ
    public  bool isShowDorbetorId = false;    
    // イベントクエストにて開かれたか
    public  bool isNowBattle = false;
    /// <summary>
    /// The constructor is private, so instances come only from the engine. The static reference is
    /// set in Awake.
    /// </summary>
    private CmnWindow() { }
    /// <summary>
    /// Holds the most recently awakened instance. It is null before any Awake and after OnDestroy.
    /// </summary>
    static CmnWindow mInstance = null;

    /////外部参照用のget///////////
    //OKボタンが押されたかどうかを返す
    public bool BtnOK { get { return mClickOK; } }
    //YESボタンが押されたかどうかを返す
    public bool BtnYES { get { return mClickYES; } }
    //NOボタンが押されたかどうかを返す
    public bool BtnNO { get { return mClickNO; } }
    ////文字演出
    public UILabel Kira { get { return mKira; } }
    public UILabel Touch { get { return mTouch; } }
    public UILabel Select { get { return mSelect; } }
    //Web Viewをオープンしているかどうか
    public bool IsWebViewOpenActive { get { return isWebViewOpenActive; } }
    /// <summary>
    /// Cleared in the mode-open FINISH step, in the same frame the dialog object is destroyed.
    /// </summary>
    public bool IsModeOpenActive { get { return isModeOpenActive; } }
    public CmnWindowModeOpen.TYPE ModeOpenType { get { return mModeOpenType; } }


    //ウィンドウの文章を変更する
    public string CmnWindowText { set { mTxt.text = value.ToString(); } }

    //ウィンドウのタイトルを変更する
    public string CmnWindowTitleText { set { mTitleName.text = value; } }

    public bool BlackOver {
        set {
            // Looks up the UICamera child on every set. Assigning true makes that camera clear to
            // solid black; assigning false makes it clear depth only, so cameras drawn before it
            // stay visible.
            UnityEngine.Camera cam = ProjectUtil.GetComponentFromObj<UnityEngine.Camera>(gameObject, "UICamera");
            if (value) {
                cam.clearFlags = CameraClearFlags.SolidColor;
                cam.backgroundColor = UnityEngine.Color.black;
            }else { 
                cam.clearFlags = CameraClearFlags.Depth;
            }
        }
    }

    /// <summary>
    /// Returns null until some instance has run Awake, and again after that instance is destroyed.
    /// </summary>
    public static CmnWindow GetInstance()
    {
        return mInstance;
    }

    public override void Initialize() {
        // Detaching makes this a root object.
        transform.parent = null;
        mClickOK = mClickYES = mClickNO = false;

        //共通ウインドウの初期化
        mWindow = ProjectUtil.findObj(transform, "Cmn_window_New").gameObject;
        mTxt = mWindow.transform.Find("WindowAll").Find("txt_info").GetComponent<UILabel>();
        mTitleName = mWindow.transform.Find("WindowAll").Find("Title").Find("txt_title").GetComponent<UILabel>();
        mBtn_ok =  mWindow.transform.Find("WindowAll").Find("Btn_ok").gameObject;
        mBtn_yes = mWindow.transform.Find("WindowAll").Find("Btn_yes").gameObject;
        mBtn_no =  mWindow.transform.Find("WindowAll").Find("Btn_no").gameObject;
        // These three callbacks only set flags. Opening and closing is done by callers through
        // SetWindowContents.
        EventDelegate.Add(mBtn_ok.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickOkButton));
        EventDelegate.Add(mBtn_yes.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickYesButton));
        EventDelegate.Add(mBtn_no.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickNoButton));
       
        //課金用のウィンドウの初期化
        mEireiWindow = ProjectUtil.findObj(transform, "Cmn_ShopWindow_New").gameObject;
        mEireiBuyWindow = mEireiWindow.transform.Find("WindowAll").Find("Buy_window").gameObject;
        mEireiScroll = mEireiBuyWindow.transform.Find("ScrollView").gameObject;
        mEireiBtn = mEireiWindow.transform.Find("WindowAll").Find("Cmn_Btn_BuyItem").gameObject;
        // This hidden bar is only a template. Update clones it once for each product shown.
        mEireiBtn.SetActive(false);
        isEireiWin = false;
        // Added at run time, so the scroll controller exists only after Initialize.
        mScrollCtrl = mEireiScroll.AddComponent<UIScrollViewController>();
        mScrollCtrl.Initialize(mEireiScroll);

        mEireiScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Top;
        UIGrid g = mEireiScroll.GetComponent<UIGrid>();
        // No sorting plus top pivot lays the bars out top-down in the order they are added, which
        // is the product list order.
        g.sorting = UIGrid.Sorting.None;
        g.pivot = UIWidget.Pivot.Top;
        g.repositionNow = true;
        mEireiScroll.GetComponent<UIScrollView>().showScrollBars = UIScrollView.ShowCondition.Always;

        // Both the close button and the OK button of the shop window go to ClickCloseButton. That
        // handler does nothing once a product has been selected.
        mScrollCtrl.SetActive(false);
        EventDelegate.Add(ProjectUtil.findObj(mEireiWindow.transform, "Btn_Close").gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickCloseButton));
        EventDelegate.Add(ProjectUtil.findObj(mEireiWindow.transform, "Btn_ok").gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickCloseButton));
        EventDelegate.Add(ProjectUtil.findObj(mEireiWindow.transform, "Btn_caution").gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickEireiCaution));

        // Both windows start hidden. The built-in one opens through SetWindowContents and the shop
        // one through SetEireiWindow.
        mWindow.SetActive(false);
        mEireiWindow.SetActive(false);

        //メッセージ演出の初期化
        mAnimation = ProjectUtil.findObj(transform, "Cmn_animation");
        // A missing animation root is allowed. Each label below is also null-checked separately.
        if (mAnimation == null) {
            mKira = mTouch = mSelect = null;
        } else {
            mAnimation.gameObject.SetActive(true);
            mKira = ProjectUtil.GetComponentFromObj<UILabel>(mAnimation,"Kira");
            mTouch = ProjectUtil.GetComponentFromObj<UILabel>(mAnimation, "Touch");
            mSelect = ProjectUtil.GetComponentFromObj<UILabel>(mAnimation, "Select");
            if (mKira != null) { mKira.gameObject.SetActive(true); }
            if (mTouch != null) { mTouch.gameObject.SetActive(true); }
            if (mSelect != null) { mSelect.gameObject.SetActive(true); }
        }
        // Drops any back-key press made before Initialize.
        mClose = false;
    }

    void Update() {
        //ウィンドウが有効でバックキーが押されたら発動
        if (mWindow.activeSelf && isClose()) {
            if (mBtn_no.activeSelf) { ClickNoButton(); }
            else if (mBtn_ok.activeSelf) { ClickOkButton(); }
            else if (mBtn_yes.activeSelf) { ClickYesButton(); }
            else { SetWindowContents(false, "null_title", "null_text",CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO); }    //失敗！強制で見えなくする
        }
        //英霊石
        if (isEireiWin) {
            if (mEireiWindow.activeSelf) {
                // Re-reads the stone balance every frame while the window is visible, so a
                // finished purchase shows without reopening.
                ProjectUtil.GetComponentFromObj<UILabel>(mEireiWindow, "txt_num_eireiseki").text = DataManager.GetUserData().GetHeroStone() + ResourceUtil.GetUnit(PRICE_TYPE.HERO_STONE);
                if (isClose()) { ClickCloseButton(); }
            }else {
                // While the shop window is not yet visible (INIT or WAIT), back presses are
                // consumed and thrown away. They cannot reach the dialogs handled below.
                isClose();
            }
            switch (mEireiWindowStep) {
                case INFO_OPEN_STEP.INIT:
                    // Asks for the product list once, then WAIT polls until the setup reports
                    // finished.
                    PurchaseManager.GetInstance().SetupProduct();
                    mEireiWindowStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    //課金アイテムを取得するまで待つ
                    if (!PurchaseManager.GetInstance().IsFinishSetupProduct()) { break; }
                    mEireiWindow.GetComponent<Animation>().Play("cmn_window_open_black");
                    mEireiWindow.transform.Find("blackover").gameObject.SetActive(true);
                    //アイテムの表示
                    if (PurchaseManager.GetInstance().GetPurchaseProductList().Count == 0) {
                        ProjectUtil.findObj(mEireiWindow.transform, "txt_info").GetComponent<UILabel>().text = "購入できるコンテンツはありません";
                        ProjectUtil.findObj(mEireiWindow.transform, "txt_info").gameObject.SetActive(true);
                        ProjectUtil.findObj(mEireiWindow.transform, "Btn_ok").gameObject.SetActive(true);
                        mEireiBuyWindow.SetActive(false);
                    } else {
                        mEireiBuyWindow.SetActive(true);
                        mScrollCtrl.OffsetPos = 0.0f;
                        for (int i = 0; i < PurchaseManager.GetInstance().GetPurchaseProductList().Count; ++i) {
                            // Only products whose potId is 0 get a bar. A list with potIds 0, 3
                            // and 0 produces two bars.
                            if (PurchaseManager.GetInstance().GetPurchaseProductList()[i].potId != 0) continue;
                            GameObject obj = GameObject.Instantiate(mEireiBtn) as GameObject;
                            obj.SetActive(true);
                            obj.transform.SetParent(mEireiScroll.transform, false);
                            CmnWindowBuyItemBar cmn_btn = obj.GetComponent<CmnWindowBuyItemBar>();
                            cmn_btn.SetContents(PurchaseManager.GetInstance().GetPurchaseProductList()[i]);
                            // The bar keeps the product id, not its list position.
                            cmn_btn.Index = PurchaseManager.GetInstance().GetPurchaseProductList()[i].id;
                            mScrollCtrl.Add(obj);
                        }
                        // Clears any drag and puts the list back at its start, so a reopened
                        // window begins at the top.
                        mScrollCtrl.RequestDragAmount(0f, 0f, false);
                        mScrollCtrl.ResetPosition();
                        // The label gets its purchase message now but stays hidden while the list
                        // is shown.
                        ProjectUtil.findObj(mEireiWindow.transform, "txt_info").GetComponent<UILabel>().text = "英霊石を購入しました";
                        ProjectUtil.findObj(mEireiWindow.transform, "txt_info").gameObject.SetActive(false);
                        ProjectUtil.findObj(mEireiWindow.transform, "Btn_ok").gameObject.SetActive(false);
                    }
                    Transform w = mEireiWindow.transform.Find("WindowAll").Find("Own_Eireiseki");
                    ProjectUtil.findObj(w, "txt_num_eireiseki").gameObject.GetComponent<UILabel>().text = DataManager.GetUserData().GetHeroStone() + ResourceUtil.GetUnit(PRICE_TYPE.HERO_STONE);
                    mEireiWindow.SetActive(true);
                    mEireiScroll.SetActive(true);
                    // Each opening starts with no product selected, so the close and caution
                    // buttons work again.
                    isSelectProduct = false;
                    mEireiWindowStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;
                // Entered only from SetEireiWindow(false), which has already started the close
                // animation. Cleanup waits until that animation stops.
                case INFO_OPEN_STEP.FINISH:
                    //終了する前に課金アイテムを全削除する
                    if (!mEireiWindow.GetComponent<Animation>().isPlaying) {
                        // The cloned bars are cleared before hiding, so the next opening builds a
                        // fresh list.
                        mScrollCtrl.Clear();
                        mEireiWindow.SetActive(false);
                        mEireiScroll.SetActive(false);
                        isEireiWin = false;
                        // ハートストーン購入確認時にシリアルID表示
                        if (isShowDorbetorId && !isNowBattle) {
                            GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.DORBETOR_ID1);
                            isShowDorbetorId = false;
                            // チュートリアルの1ボタン下げを終了
                            DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstBuyHeroStone);
                        }
                        mEireiWindowStep = INFO_OPEN_STEP.END;
                    }
                    break;
                case INFO_OPEN_STEP.END:
                    break;
            }
        }

        // Completes an animated close started by SetWindowContents. isAnim blocks clicks and
        // repeat closes until the window is deactivated here.
        if (mWindow.activeSelf && isAnim) {
            if (mWindow.GetComponent<Animation>().isPlaying == false) {
                mWindow.SetActive(false);
                isAnim = false;
            }
        }
        // WindowAge
        if (isWindowAge) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowAgeStep != INFO_OPEN_STEP.LIVE) {
                // Every step except LIVE swallows the back key. In LIVE the flag is left alone for
                // the dialog or later blocks to read.
                isClose();
            }
            switch (mWindowAgeStep) {
                case INFO_OPEN_STEP.INIT:
                    // Holds the age dialog at INIT while the shop window is open. Loading starts
                    // only after the shop has fully closed.
                    if (isEireiWin) {
                        break;
                    }
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_Age", AssetManager.OWNER.CmnWindow);
                    mWindowAgeStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winAge = AssetUtil.InstantiateAssetBundle("Cmn_Window_Age", transform);
                    winAge.SetActive(true);
                    winAge.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    // The fixed name is how the FINISH and END steps find this child again with
                    // transform.Find.
                    winAge.name = "CmnWindowAge";
                    winAge.GetComponent<CmnWindowAge>().mShowType = mWindowAgeType;
                    mWindowAgeStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                // Nothing in this class moves the step from LIVE to FINISH. Other code must write
                // the public step field.
                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowAge").GetComponent<Animation>().Play("cmn_window_close_black");
                    SoundManager.Play("srb_se_dialog_close", false);
                    mWindowAgeStep = INFO_OPEN_STEP.END;
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowAge").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle(transform.Find("CmnWindowAge").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_Age", AssetManager.OWNER.CmnWindow);
                        mWindowAgeStep = INFO_OPEN_STEP.MAX;
                    }
                    break;
                // Runs for a single frame. It can chain into the shop window, passing the stored
                // battle flag, and then clears both flags so the follow-up does not repeat.
                case INFO_OPEN_STEP.MAX:
                    if (isAfterOpenEireiWindow) GetInstance().SetEireiWindow(true, isNowBattle);
                    isWindowAge = false;
                    isAfterOpenEireiWindow = false;
                    break;
            }
        }

        //アイテムの使用演出
        if (isWindowUseActive) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowUseStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWindowUseStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_Use", AssetManager.OWNER.CmnWindow);
                    mWindowUseStep = INFO_OPEN_STEP.WAIT;
                    // Unlike the age dialog, the open sound plays when loading starts, not when
                    // the request is made.
                    SoundManager.Play("srb_se_dialog_disp", false);
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winUse = AssetUtil.InstantiateAssetBundle("Cmn_Window_Use", transform);
                    winUse.SetActive(true);
                    winUse.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winUse.name = "CmnWindowUse";
                    //タイトルまたは説明が入力してあれば返還する
                    if (!string.IsNullOrEmpty(mWindowUseTitle)) {
                        ProjectUtil.GetComponentFromObj<UILabel>(winUse, "txt_title").text = mWindowUseTitle;
                    }
                    if (!string.IsNullOrEmpty(mWindowUseMsg)) {
                        ProjectUtil.GetComponentFromObj<UILabel>(winUse, "txt_info").text = mWindowUseMsg;
                    }
                    // Icon id, count before use and count used go to the dialog in one call. The
                    // stamina fields are copied right after.
                    winUse.GetComponent<CmnWindowUse>().SetUseItemInfo(mWindowUseIconId, mWindowUseBeforeNum, mWindowUseUseNum);
                    winUse.GetComponent<CmnWindowUse>().mIsStamina = mIsStamina;
                    winUse.GetComponent<CmnWindowUse>().staminaInfoType = staminaInfoType;
                    mWindowUseStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowUse").GetComponent<Animation>().Play("cmn_window_close_black");
                    mWindowUseStep = INFO_OPEN_STEP.END;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowUse").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle(transform.Find("CmnWindowUse").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_Use", AssetManager.OWNER.CmnWindow);
                        // The flag clears only after the close animation ends, so
                        // isCmnWindowUseActive stays true during the close.
                        isWindowUseActive = false;
                    }
                    break;
            }
        }

        // Web Viewをオープンしているかどうか
        if (isWebViewOpenActive) {
            // LIVE以外がセットされたらすぐに消す
            if (mWebViewStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWebViewStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_Web", AssetManager.OWNER.CmnWindow);
                    // The jump state is reset for every opening. A close button may set it, and
                    // callers should read it after the dialog is gone.
                    mWebJumpState = BsWebView.STATE.NONE;
                    mWebViewStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winWeb = AssetUtil.InstantiateAssetBundle("Cmn_Window_Web", transform);
                    winWeb.SetActive(true);
                    SoundManager.Play("srb_se_dialog_disp", false);
                    winWeb.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winWeb.name = "CmnWindowWeb";
                    // mWebUrl has already been built by SetCmnWindowWebOpen, either as given or
                    // prefixed with the info server base.
                    winWeb.GetComponent<BsWebView>().m_URL = mWebUrl;
                    mWebViewStep = INFO_OPEN_STEP.LIVE;
                    winWeb.transform.Find("label_info").GetComponent<UILabel>().text = mWebTitle;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                // Unlike the other dialogs, the web view is destroyed in the same frame with no
                // close animation. The step stays at FINISH because the flag is already cleared.
                case INFO_OPEN_STEP.FINISH:
                    AssetUtil.DestroyAssetBundle(transform.Find("CmnWindowWeb").gameObject);
                    AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_Web", AssetManager.OWNER.CmnWindow);
                    isWebViewOpenActive = false;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
            }
        }

        // インフォメーションをオープンしているかどうか
        if (isInfoOpenActive) {
            // LIVE以外がセットされたらすぐに消す
            if (mInfoStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mInfoStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_Infoopen", AssetManager.OWNER.CmnWindow);
                    // ++ relies on INIT coming right before WAIT in INFO_OPEN_STEP.
                    mInfoStep++;
                    mInfoDorbetorID = false;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winInfo = AssetUtil.InstantiateAssetBundle("Cmn_Window_Infoopen", transform);
                    winInfo.SetActive(true);
                    winInfo.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winInfo.name = "CmnWindowInfo";
                    winInfo.GetComponent<CmnWindowInfoOpen>().mNowScene = mInfoScene;
                    // The child dialog runs its own step machine, started here at its INIT.
                    winInfo.GetComponent<CmnWindowInfoOpen>().mStep = CmnWindowInfoOpen.STEP.INIT;
                    // 開始が遅いので、最初はボタンを隠す
                    winInfo.transform.Find("WindowAll").Find("txt_page").gameObject.SetActive(false);
                    winInfo.transform.Find("WindowAll").Find("Btn_close").gameObject.SetActive(false);
                    winInfo.transform.Find("WindowAll").Find("Btn_next").gameObject.SetActive(false);
                    winInfo.transform.Find("WindowAll").Find("Btn_back").gameObject.SetActive(false);
                    SoundManager.Play("srb_se_dialog_disp", false);
                    mInfoStep++;
                    break;
                // Spends exactly one frame between instantiation and LIVE.
                case INFO_OPEN_STEP.FIRST_SHOW:
                    mInfoStep++;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                // Destroyed at once with no close animation. Like the web view, the step is left
                // at FINISH.
                case INFO_OPEN_STEP.FINISH:
                    AssetUtil.DestroyAssetBundle(transform.Find("CmnWindowInfo").gameObject);
                    AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_Infoopen", AssetManager.OWNER.CmnWindow);
                    isInfoOpenActive = false;
                    // mInfoDorbetorID is cleared at INIT; if it was set while open, closing returns
                    // to the title menu.
                    if (mInfoDorbetorID) {
                        CmnMenu.GetInstance().setMenu(CmnMenu.MENU.TITLE);
                    }
                    break;
                case INFO_OPEN_STEP.END:
                    break;
                default:
                    break;
            }
        }

        // 強制ゲートモードオープン処理
        if (isModeOpenActive) {
            // LIVE以外がセットされたらすぐに消す
            if (mModeOpenStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mModeOpenStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Auth_open", AssetManager.OWNER.CmnWindow);
                    // The type chosen here decides which pair of clip bundles is loaded. FINISH
                    // repeats the same test so it unloads the same pair.
                    if (mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_START || mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_END) {
                        AssetUtil.LoadAssetBundle("Common/GUI/SourceClip/CmnAuth_RaidBoss_Open_Front", AssetManager.OWNER.CmnWindow);
                        AssetUtil.LoadAssetBundle("Common/GUI/SourceClip/CmnAuth_RaidBoss_Open_Back", AssetManager.OWNER.CmnWindow);
                    } else {
                        AssetUtil.LoadAssetBundle("Common/GUI/SourceClip/CmnAuth_CmnRelicsOpen_Front", AssetManager.OWNER.CmnWindow);
                        AssetUtil.LoadAssetBundle("Common/GUI/SourceClip/CmnAuth_CmnRelicsOpen_Back", AssetManager.OWNER.CmnWindow);
                    }
                    mModeOpenStep = INFO_OPEN_STEP.WAIT;
                    mModeJump = mModeHome = false;
                    // Clears the built-in window's click flags too, so an earlier answer cannot be
                    // mistaken for one made during this sequence.
                    mClickOK = mClickYES = mClickNO = false;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winOpen = AssetUtil.InstantiateAssetBundle("Cmn_Auth_open", transform);
                    // The relics clips are assigned for three types and the raid clips for the two
                    // raid types. Any other type gets no clip assigned here.
                    if (mModeOpenType == CmnWindowModeOpen.TYPE.PROVE_GUIDE ||
                        mModeOpenType == CmnWindowModeOpen.TYPE.GUILD_JOIN ||
                        mModeOpenType == CmnWindowModeOpen.TYPE.GUILD_RELEASE) {
                        // Instantiate makes a copy of the clip asset from the bundle, which is
                        // then given to the front image and the back image.
                        AEAuth3.SourceClip sc = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("CmnAuth_CmnRelicsOpen_Front")) as AEAuth3.SourceClip;
                        ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(winOpen,"Auth_Front").sourceClip = sc;
                        sc = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("CmnAuth_CmnRelicsOpen_Back")) as AEAuth3.SourceClip;
                        ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(winOpen,"Auth_Back").sourceClip = sc;
                    } else if (mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_START ||
                        mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_END) {
                        AEAuth3.SourceClip sc = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("CmnAuth_RaidBoss_Open_Front")) as AEAuth3.SourceClip;
                        ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(winOpen, "Auth_Front").sourceClip = sc;
                        sc = UnityEngine.Object.Instantiate(AssetUtil.GetAssetBundle("CmnAuth_RaidBoss_Open_Back")) as AEAuth3.SourceClip;
                        ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(winOpen, "Auth_Back").sourceClip = sc;
                    }

                    UISprite uiSprite = ProjectUtil.findObj(winOpen.transform, "Title").GetComponent<UISprite>();
                    UILabel uiLabel = ProjectUtil.findObj(uiSprite.transform, "txt_info").GetComponent<UILabel>();
                    // Only RAIDBOSS_START gets the red base and red gradient. Every other type,
                    // RAIDBOSS_END included, gets the gold styling.
                    if (mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_START) {
                        uiSprite.spriteName = "infobase_red";
                        Color gold;
                        ColorUtility.TryParseHtmlString("#FFCF36", out gold);
                        uiLabel.gradientTop = gold;
                        Color red;
                        ColorUtility.TryParseHtmlString("#FF0000", out red);
                        uiLabel.gradientBottom = red;
                        Color edge;
                        ColorUtility.TryParseHtmlString("#A60000", out edge);
                        uiLabel.effectColor = edge;
                    } else {
                        uiSprite.spriteName = "infobase_gold";
                        Color gold;
                        ColorUtility.TryParseHtmlString("#FFFFFF", out gold);
                        uiLabel.gradientTop = gold;
                        Color red;
                        ColorUtility.TryParseHtmlString("#FFF9BA", out red);
                        uiLabel.gradientBottom = red;
                        Color edge;
                        ColorUtility.TryParseHtmlString("#584D07", out edge);
                        uiLabel.effectColor = edge;
                    }

                    winOpen.SetActive(true);
                    winOpen.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winOpen.name = "CmnModeOpen";
                    // The mode-open component is added at run time, not taken from the prefab, and
                    // is given this request's type and a starting step.
                    CmnWindowModeOpen cmnModeOpen = winOpen.AddComponent<CmnWindowModeOpen>();
                    cmnModeOpen.mStep = CmnWindowModeOpen.STEP.INIT;
                    cmnModeOpen.mType = mModeOpenType;
                    mModeOpenStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;
                case INFO_OPEN_STEP.FINISH:
                    // winOpen was declared in the WAIT section and is in scope for the whole
                    // switch, but it has no value in this section, so it is looked up again by
                    // name.
                    winOpen = transform.Find("CmnModeOpen").gameObject;
                    AssetUtil.DestroyAssetBundle(winOpen);
                    winOpen = null;
                    AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Auth_open", AssetManager.OWNER.CmnWindow);
                    if (mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_START || mModeOpenType == CmnWindowModeOpen.TYPE.RAIDBOSS_END) {
                        AssetUtil.UnloadAssetBundle("Common/GUI/SourceClip/CmnAuth_RaidBoss_Open_Front", AssetManager.OWNER.CmnWindow);
                        AssetUtil.UnloadAssetBundle("Common/GUI/SourceClip/CmnAuth_RaidBoss_Open_Back", AssetManager.OWNER.CmnWindow);
                    } else {
                        AssetUtil.UnloadAssetBundle("Common/GUI/SourceClip/CmnAuth_CmnRelicsOpen_Front", AssetManager.OWNER.CmnWindow);
                        AssetUtil.UnloadAssetBundle("Common/GUI/SourceClip/CmnAuth_CmnRelicsOpen_Back", AssetManager.OWNER.CmnWindow);
                    }
                    mModeOpenStep = INFO_OPEN_STEP.END;
                    // The step ends at END and the flag clears in the same frame, with no close
                    // animation waited on.
                    isModeOpenActive = false;
                    break;
                default:
                    break;
            }
        }

        //Staminaの使用演出
        if (isWindowStamina) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowStaminaStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWindowStaminaStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_stamina", AssetManager.OWNER.CmnWindow);
                    mWindowStaminaStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winStamina = AssetUtil.InstantiateAssetBundle("Cmn_Window_stamina", transform);
                    winStamina.SetActive(true);
                    winStamina.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winStamina.name = "CmnWindowStamina";
                    // ItemID is set before SetUseStaminaInfo, so the dialog fills its display from
                    // this request's item.
                    winStamina.GetComponent<CmnWindowStamina>().ItemID = mStaminaItemId;
                    winStamina.GetComponent<CmnWindowStamina>().SetUseStaminaInfo();
                    SoundManager.Play("srb_se_dialog_disp", false);
                    mWindowStaminaStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowStamina").GetComponent<Animation>().Play("cmn_window_close_black");
                    mWindowStaminaStep = INFO_OPEN_STEP.END;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowStamina").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle( transform.Find("CmnWindowStamina").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_stamina", AssetManager.OWNER.CmnWindow);
                        isWindowStamina = false;
                    }
                    break;
            }
        }

        //掛け持ち制限画面
        if (isWindowHeroTheory) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowHeroTheoryStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWindowHeroTheoryStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_KotowariLimit", AssetManager.OWNER.CmnWindow);
                    mWindowHeroTheoryStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winHeroTheory = AssetUtil.InstantiateAssetBundle("Cmn_Window_KotowariLimit", transform);
                    winHeroTheory.SetActive(true);
                    winHeroTheory.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    // The object is named CmnWindowTheoryLimit, not after the bundle. FINISH and
                    // END must use this name.
                    winHeroTheory.name = "CmnWindowTheoryLimit";
                    SoundManager.Play("srb_se_dialog_disp", false);
                    mWindowHeroTheoryStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    break;

                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowTheoryLimit").GetComponent<Animation>().Play("cmn_window_close_black");
                    mWindowHeroTheoryStep = INFO_OPEN_STEP.END;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowTheoryLimit").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle( transform.Find("CmnWindowTheoryLimit").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_KotowariLimit", AssetManager.OWNER.CmnWindow);
                        isWindowHeroTheory = false;
                    }
                    break;
            }
        }

        // canipodのウインド制御
        if (isWindowCanipod) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowCanipodStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWindowCanipodStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_canipod", AssetManager.OWNER.CmnWindow);
                    mWindowCanipodStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winCanipod = AssetUtil.InstantiateAssetBundle("Cmn_Window_canipod", transform);
                    winCanipod.SetActive(true);
                    winCanipod.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winCanipod.name = "CmnWindowCaniPod";
                    winCanipod.GetComponent<CmnWindowCanipod>().Initshow();
                    SoundManager.Play("srb_se_dialog_disp", false);
                    mWindowCanipodStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    // Back in LIVE is handled here. If a sub window is open and no request is
                    // running, back closes only the sub window. During a request, back is consumed
                    // and ignored. With no sub window open, back closes the dialog.
                    if (isClose()) {
                        // 通信中はバックキー無効
                        if (transform.Find("CmnWindowCaniPod").GetComponent<CmnWindowCanipod>().mSubWinOpen) {
                            if (!transform.Find("CmnWindowCaniPod").GetComponent<CmnWindowCanipod>().ConnectFlag) {
                                transform.Find("CmnWindowCaniPod").GetComponent<CmnWindowCanipod>().mSubWinOpen = false;
                            }
                        } else {
                            mWindowCanipodStep = INFO_OPEN_STEP.FINISH;
                        }
                    }
                    break;
                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowCaniPod").GetComponent<Animation>().Play("cmn_window_close_black");
                    mWindowCanipodStep = INFO_OPEN_STEP.END;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowCaniPod").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle( transform.Find("CmnWindowCaniPod").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_canipod", AssetManager.OWNER.CmnWindow);
                        isWindowCanipod = false;
                    }
                    break;
            }
        }
        // 巫女カード最大数オーバー ウインド制御
        if (isWindowMikoCardOver) {
            // LIVE以外がセットされたらすぐに消す
            if (mWindowMikoCardOverStep != INFO_OPEN_STEP.LIVE) {
                isClose();
            }
            switch (mWindowMikoCardOverStep) {
                case INFO_OPEN_STEP.INIT:
                    AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window_MikoCard_over", AssetManager.OWNER.CmnWindow);
                    mWindowMikoCardOverStep = INFO_OPEN_STEP.WAIT;
                    break;
                case INFO_OPEN_STEP.WAIT:
                    // 読み込みが終わるまで待つ
                    if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
                        break;
                    }
                    GameObject winMiko = AssetUtil.InstantiateAssetBundle("Cmn_Window_MikoCard_over", transform);
                    winMiko.SetActive(true);
                    winMiko.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    winMiko.name = "CmnWindowMikoCardOver";

                    Transform ws = winMiko.transform.Find("WindowAll");

                    // Shows the owned card count over the server maximum. 48 cards with a limit of
                    // 50 shows "48/50".
                    ws.Find("num_Item").GetComponent<UILabel>().text = DataManager.GetPvpMediumManager().GetAllDataList().Count.ToString() + "/" + DataManager.GetPvpMediumManager().GetPvpServerConfig().maxPvpCardNum.ToString();
                    
                    // These callbacks are added to a new instance on each opening, so each dialog
                    // object gets one pair.
                    EventDelegate.Add(ws.Find("Btn_Close").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickMikoCardMaxWindowClose));
                    EventDelegate.Add(ws.Find("Btn_ok").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickMikoMenu));
                    mJumpTouenMenu = false;
                    
                    SoundManager.Play("srb_se_dialog_disp", false);
                    mWindowMikoCardOverStep = INFO_OPEN_STEP.LIVE;
                    break;
                case INFO_OPEN_STEP.LIVE:
                    // Back does the same as the close button.
                    if (isClose()) {
                        ClickMikoCardMaxWindowClose();
                    }
                    break;
                case INFO_OPEN_STEP.FINISH:
                    transform.Find("CmnWindowMikoCardOver").GetComponent<Animation>().Play("cmn_window_close_black");
                    mWindowMikoCardOverStep = INFO_OPEN_STEP.END;
                    SoundManager.Play("srb_se_dialog_close", false);
                    break;
                case INFO_OPEN_STEP.END:
                    if (!transform.Find("CmnWindowMikoCardOver").GetComponent<Animation>().isPlaying) {
                        AssetUtil.DestroyAssetBundle( transform.Find("CmnWindowMikoCardOver").gameObject);
                        AssetUtil.UnloadAssetBundle("Common/GUI/Cmn_Window_MikoCard_over", AssetManager.OWNER.CmnWindow);
                        isWindowMikoCardOver = false;
                    }
                    break;
            }
        }
    }

    //どのウィンドウを"有効化・非表示化"するか
    public void SetWindowContents(bool flag, string title = "null_title", string txt = "null_text", CmnWindow.BUTTON_TYPE type = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, bool anim = true)
    {
        // Does nothing until Initialize has set the window reference, since Awake clears it.
        if (mWindow == null) {return;}
        //有効状態にする
        if (flag == true)
        {
            // A second open while the window is visible, or still playing its close animation, is
            // ignored. The new title and text are dropped.
            if (mWindow.activeSelf == true) { return; }
            mWindow.SetActive(flag);
            // A null or empty title hides the title bar. Its text is still assigned below.
            mWindow.transform.Find("WindowAll").Find("Title").gameObject.SetActive((string.IsNullOrEmpty(title) ? false : true));
            // Every part is re-enabled because a close with no animation switched them off.
            // SwitchWindowType then hides the buttons this type does not use.
            mWindow.transform.Find("WindowAll").Find("windowbase").gameObject.SetActive(true);
            mWindow.transform.Find("WindowAll").Find("txt_info").gameObject.SetActive(true);
            mWindow.transform.Find("WindowAll").Find("Btn_ok").gameObject.SetActive(true);
            mWindow.transform.Find("WindowAll").Find("Btn_yes").gameObject.SetActive(true);
            mWindow.transform.Find("WindowAll").Find("Btn_no").gameObject.SetActive(true);

            mWindow.GetComponent<Animation>().Play("cmn_window_open_black");
            isAnim = false;
            CmnWindowTitleText = title;
            CmnWindowText = txt;
            SwitchWindowType(type);
            // Clears answers left from the previous use, so polling starts from false.
            mClickOK = mClickYES = mClickNO = false;
            SoundManager.Play("srb_se_dialog_disp", false);
        }
        else //無効状態にする
        {
            // A close is ignored when the window is already hidden or already animating closed.
            if (mWindow.activeSelf == false || isAnim) { return; }
            mClickOK = mClickYES = mClickNO = false;
            // Without animation, the window and its parts are switched off at once. With
            // animation, Update deactivates the window when the clip stops.
            if (!anim) {
                mWindow.transform.Find("WindowAll").Find("Title").gameObject.SetActive(false);
                mWindow.transform.Find("WindowAll").Find("windowbase").gameObject.SetActive(false);
                mWindow.transform.Find("WindowAll").Find("txt_info").gameObject.SetActive(false);
                mWindow.transform.Find("WindowAll").Find("Btn_ok").gameObject.SetActive(false);
                mWindow.transform.Find("WindowAll").Find("Btn_yes").gameObject.SetActive(false);
                mWindow.transform.Find("WindowAll").Find("Btn_no").gameObject.SetActive(false);
                mWindow.SetActive(false);
            } else {
                mWindow.GetComponent<Animation>().Play("cmn_window_close_black");
                isAnim = true;
                SoundManager.Play("srb_se_dialog_close", false);
            }
        }
    }

    //表示するボタンの種類を変更する
    private void SwitchWindowType(BUTTON_TYPE id)
    {
        // Only OK shows the OK button and only YES_NO, or any value without its own case, shows
        // YES and NO. RECONNECTION and TITLE show no buttons.
        switch (id)
        {
            case CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO:
                //"YES/NO"の場合
                mBtn_ok.SetActive(false);
                mBtn_yes.SetActive(true);
                mBtn_no.SetActive(true);
            break;
            case CmnWindow.BUTTON_TYPE.BUTTON_TYPE_RECONNECTION:
                //"リトライ/戻る"の場合
                mBtn_ok.SetActive(false);
                mBtn_yes.SetActive(false);
                mBtn_no.SetActive(false);
            break;
            case CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK:
                //"OK"の場合
                mBtn_ok.SetActive(true);
                mBtn_yes.SetActive(false);
                mBtn_no.SetActive(false);
            break;
            case CmnWindow.BUTTON_TYPE.BUTTON_TYPE_TITLE:
                //"戻る"の場合
                mBtn_ok.SetActive(false);
                mBtn_yes.SetActive(false);
                mBtn_no.SetActive(false);
            break;
            default:
                //初期化
                mBtn_ok.SetActive(false);
                mBtn_yes.SetActive(true);
                mBtn_no.SetActive(true);
            break;
        }
    }
    //ボタンを押した際の動き
    private void ClickOkButton()
    {
        // Clicks are ignored while the window is hidden or closing. The flag is set but the window
        // is not closed; closing is left to the caller.
        if (!mWindow.activeSelf || isAnim) { return; }
        mClickOK = true;
        SoundManager.Play("srb_se_click", false);
    }
    private void ClickYesButton()
    {
        if (!mWindow.activeSelf || isAnim) { return; }
        mClickYES = true;
        SoundManager.Play("srb_se_decide", false);
    }
    private void ClickNoButton()
    {
        if (!mWindow.activeSelf || isAnim) { return; }
        mClickNO = true;
        SoundManager.Play("srb_se_cancel", false);
    }
    //黒塗りのウィンドウのボタンを押した際の動き
    private void ClickCloseButton()
    {
        // Once a product has been selected, closing is refused. Otherwise the call has effect only
        // in LIVE, because of the check in SetEireiWindow.
        if (!isSelectProduct) {
            mClickClose = false;
            SetEireiWindow(mClickClose);
        }
    }
    // 英霊石の特定商取引法を押した
    private void ClickEireiCaution() {
        if (!isSelectProduct) {
            // Refused after a product is selected. The relative path gets the portal server base
            // in OpenURL.
            OpenURL("tokutei_shikin/");
        }
    }

    // WebViewのオープン閉じる処理
    private void ClickWebOkButton() {
        if (!isWebViewOpenActive) {
            return;
        }
        // Setting FINISH makes the next Update destroy the web dialog and clear its flag.
        mWebViewStep = INFO_OPEN_STEP.FINISH;
        SoundManager.Play("srb_se_click", false);
    }
    // WebViewを使ったイベント画面に遷移する処理
    private void ClickWebEventButton() {
        if (!isWebViewOpenActive) {
            return;
        }
        mWebViewStep = INFO_OPEN_STEP.FINISH;
        mWebJumpState = BsWebView.STATE.REQUEST_EVENT_QUEST;
        SoundManager.Play("srb_se_click", false);
    }
    // WebViewを使ったガチャ画面に遷移する処理
    private void ClickWebGachaButton() {
        if (!isWebViewOpenActive) {
            return;
        }
        mWebViewStep = INFO_OPEN_STEP.FINISH;
        mWebJumpState = BsWebView.STATE.REQUEST_JUMP_GACHA;
        // The gacha id is reset to 0 when this button is used.
        mJumpGachaId = 0;
        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Only opening is handled, and a false flag does nothing. Closing goes through the step field,
    /// and a second open while active is ignored.
    /// </summary>
    public void SetCanipodWindow(bool flag) {
        if (flag) {
            if (isWindowCanipod) {
                return;
            }
            mWindowCanipodStep = INFO_OPEN_STEP.INIT;
            isWindowCanipod = flag;
        }
    }
    /// <summary>
    /// 巫女カード最大数オーバー ウインド制御
    /// </summary>
    /// <param name="flag"></param>
    public void SetMikoCardMaxWindow(bool flag) {
        if (flag) {
            if (isWindowMikoCardOver) {
                return;
            }
            mWindowMikoCardOverStep = INFO_OPEN_STEP.INIT;
            isWindowMikoCardOver = flag;
        }
    }

    /// <summary>
    /// 巫女カード最大数オーバー ウインド制御クローズ
    /// </summary>
    public void ClickMikoCardMaxWindowClose() {
        // The next Update plays the close animation. Calling this before LIVE skips the remaining
        // setup steps.
        mWindowMikoCardOverStep = INFO_OPEN_STEP.FINISH;
    }

    /// <summary>
    /// 巫女カード最大数オーバー ウインド制御 メニュー選択
    /// </summary>
    void ClickMikoMenu() {
        // Only records the choice. The dialog stays open until its step is set to FINISH.
        mJumpTouenMenu = true;
    }

    /// <summary>
    /// スタミナ演出のオープン処理
    /// </summary>
    public void SetStaminaWindow(bool flag, int itemId, UserData.StaminaInfoType sit)
    {
        // A request made while a stamina dialog is active is dropped, including its item id and
        // info type.
        if (flag) {
            if (isWindowStamina) {
                return;
            }
            mWindowStaminaStep = INFO_OPEN_STEP.INIT;
            isWindowStamina = flag;
            mStaminaItemId = itemId;
            staminaInfoType = sit;
        }
    }

    /// <summary>
    /// 掛け持ち制限演出のオープン処理
    /// </summary>
    public void SetHeroTheoryWindow(bool flag)
    {
        // Opening only, with duplicates ignored. Closing is done by setting the public step to
        // FINISH.
        if (flag) {
            if (isWindowHeroTheory) {
                return;
            }
            mWindowHeroTheoryStep = INFO_OPEN_STEP.INIT;
            isWindowHeroTheory = flag;
        }
    }

    /// <summary>
    /// アイテム使用演出のオープン処理
    /// </summary>
    /// <param name="flag">オープンステイトにしてよいかどうか</param>
    /// <param name="itemId">使用するアイテムのID</param>
    /// <param name="beforeNum">使用前の個数</param>
    /// <param name="useNum">使用する数</param>
    /// <param name="title">ウインドウ上のタイトル</param>
    /// <param name="msg">ウインドウ上の説明</param>
    /// <param name="stamina">スタミナかどうか</param>
    public void SetCmnWindowUseOpen(bool flag, int itemId, int beforeNum, int useNum, string title = null, string msg = null, bool stamina= false)
    {
        // The values are copied when requested. Changing them during the WAIT frames does not
        // affect the shown dialog.
        if (flag) {
            if (isWindowUseActive) {
                return;
            }
            mWindowUseStep = INFO_OPEN_STEP.INIT;
            isWindowUseActive = true;
            mWindowUseIconId = itemId;
            mWindowUseBeforeNum = beforeNum;
            mWindowUseUseNum = useNum;
            mWindowUseTitle = title;
            mWindowUseMsg = msg;
            mIsStamina = stamina;
        }
    }

    /// <summary>
    /// Cmn_Window_Useをオープンしているかどうか
    /// </summary>
    public bool isCmnWindowUseActive()
    {
        // Stays true from the request through the whole close animation. It is cleared only after
        // the object is destroyed.
        return isWindowUseActive;
    }

    /// <summary>
    /// 共通ウィンドウのYesボタンを押したかどうか
    /// </summary>
    /// <returns>押してたらtrue、押してなかったらfalse</returns>
    public bool GetCmnWindowUseYesBtn() {
        // The child exists only between WAIT and the end of END. Outside that span this returns
        // false.
        Transform tr_use = transform.Find("CmnWindowUse");
        if (tr_use != null) {
            return tr_use.GetComponent<CmnWindowUse>().mClickYesFlag;
        }

        return false;
    }

    /// <summary>
    /// 共通ウィンドウのNoボタンを押したかどうか
    /// </summary>
    /// <returns>押してたらtrue、押してなかったらfalse</returns>
    public bool GetCmnWindowUseNoBtn() {
        // Returns false whenever no dialog object exists, before it is built and after it is
        // destroyed.
        Transform tr_use = transform.Find("CmnWindowUse");
        if (tr_use != null) {
            return tr_use.GetComponent<CmnWindowUse>().mClickNoFlag;
        }

        return false;
    }

    /// <summary>
    /// The scene picks which page the info dialog shows. While one is open, a new request with a
    /// different scene is ignored.
    /// </summary>
    public void SetCmnWindowInfoOpen(bool flag, CmnWindowInfoOpen.NOW_SCENE scene) {
        if (flag) {
            if (isInfoOpenActive) {
                return;
            }
            mInfoStep = INFO_OPEN_STEP.INIT;
            mInfoScene = scene;
            isInfoOpenActive = true;
        }
    }

    /// <summary>
    /// Cmn_Window_Age を開く
    /// </summary>
    public void SetCmnWindowAge(bool flag, CmnWindowAge.TYPE type) {
        // The open sound plays at request time. If the shop window is open, the dialog itself
        // appears only after the shop has closed.
        if (flag) {
            if (isWindowAge) {
                return;
            }
            mWindowAgeStep = INFO_OPEN_STEP.INIT;
            isWindowAge = true;
            mWindowAgeType = type;
            SoundManager.Play("srb_se_dialog_disp", false);
        }
    }

    public void SetCmnWindowWebOpen(bool flag, string url, string title = "", bool isDirectUrl = false) {
        if (flag) {
            if (isWebViewOpenActive) {
                return;
            }
            mWebViewStep = INFO_OPEN_STEP.INIT;
            isWebViewOpenActive = true;
            // A direct URL is used as is. Otherwise the path is added after the info server base,
            // so "news/1" becomes that base followed by "news/1".
            if (isDirectUrl) {
                mWebUrl = url;
            }else {
                mWebUrl = AuthenticManager.GetInstance().InfoServerBase + url;
            }
            // Only an empty string is replaced by the default title. A null title is stored as
            // null.
            if (title == string.Empty) {
                title = "お知らせ";
            }
            mWebTitle = title;
        }
    }

    /// <summary>
    /// 英霊石購入のウインドウ制御
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="nowBattle">戦闘中かどうか</param>
    public void SetEireiWindow(bool flag, bool nowBattle = false) {
        if (flag) {
            if (isEireiWin) {
                return;
            }
            isEireiWin = true;
            mEireiWindowStep = INFO_OPEN_STEP.INIT;
            // Kept for the post-close check, so the info page is skipped when the shop was opened
            // during battle.
            isNowBattle = nowBattle;
            SoundManager.Play("srb_se_dialog_disp", false);
        } else {
            // Closing takes effect only from LIVE. A close requested during INIT or WAIT is
            // dropped and the window still opens.
            if (!isEireiWin || mEireiWindowStep != INFO_OPEN_STEP.LIVE) {
                return;
            }
            // The animation starts here and FINISH cleanup in Update waits for it to stop.
            mEireiWindow.GetComponent<Animation>().Play("cmn_window_close_black");
            mEireiWindowStep = INFO_OPEN_STEP.FINISH;
            SoundManager.Play("srb_se_dialog_close", false);
        }
    }

    public void SetCmnWindowModeOpen(bool flag, CmnWindowModeOpen.TYPE type) {
        if (flag) {
            if (isModeOpenActive) {
                return;
            }
            mModeOpenStep = INFO_OPEN_STEP.INIT;
            mModeOpenType = type;
            isModeOpenActive = true;
            // Jump and home results start false for each opening, so stale answers are not read.
            mModeJump = mModeHome = false;
        }
    }

    public bool isActive() {
        // True while any dialog here is open or closing, or while the scene manager reports its
        // server window. The built-in window counts until its close animation ends.
        return mWindow.activeSelf || isEireiWin || isWindowAge || isWebViewOpenActive || isWindowUseActive || isInfoOpenActive || isModeOpenActive || isWindowStamina || isWindowHeroTheory || isWindowCanipod  || isWindowMikoCardOver || SceneManager.GetInstance().IsActiveServerWindow();
    }
    
    //ウィンドウが消えるフラグを建てる
    public void closeWindow() { mClose = true; }
    //ウィンドウが消えるフラグを確認する
    public bool isClose()
    {
        // Reading clears the flag, so one press is seen by one caller only. If closeWindow is
        // called once, the first isClose in Update returns true and every later call returns
        // false.
        bool close = mClose;
        mClose = false;
        return close;
    }

    //初期化
    void Awake()
    {
        // The window reference is cleared so that SetWindowContents returns early until Initialize
        // has run.
        mInstance = this;
        mWindow = null;
    }

    //破棄
    void OnDestroy()
    {
        // GetInstance returns null from here on.
        mInstance = null;
    }

    // URL開く
    static public void OpenURL(string url) {
        // A URL starting with "http", which includes "https", opens as is. Anything else gets the
        // portal server base in front, so "tokutei_shikin/" becomes that base followed by the
        // path.
        string header = url.IndexOf("http") == 0 ? string.Empty : AuthenticManager.GetInstance().PortalServerBase;
        Application.OpenURL(header + url);
    }
}
