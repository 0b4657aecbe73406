/*
 * Runs a profile menu scene that shows the user's name, comment, friend id, equipped title and
 * lead character, and lets the user edit the name, comment and title. Update drives a step
 * machine. INIT queues the asset bundles, WAIT holds until the bundles and nickname data are ready
 * and then builds the UI once through initAsset, LIVE handles every frame, and SLEEP waits for the
 * scene object to be reactivated. Button handlers only set flags, ids and page numbers, and LIVE
 * reads those fields on later frames to send requests and redraw. Title editing runs on its own
 * phase counter that loads, sorts, seeds and then operates the picker.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene manager drives this scene through the overridden Initialize, Update, NextScene and
/// IsLive. Every UI object is built lazily in WAIT, not in Initialize.
/// </summary>
public class SceneMenuProfile : AbstractScene
{

    /// <summary>
    /// States of Update. INIT starts loading, WAIT blocks until data and assets exist, LIVE is the
    /// interactive state, and SLEEP parks while the scene object is inactive.
    /// </summary>
    private enum STEP
    {
        INIT = 0,
        WAIT,
        LIVE,
        SLEEP,
        NONE,
    }

    /// <summary>
    /// Starts at INIT, and Initialize puts it back there, so each run of the scene queues its
    /// bundles again.
    /// </summary>
    private STEP mStep = STEP.INIT;

    /// <summary>
    /// Menu to leave to, where NONE means stay. LIVE copies it from CmnMenu only while it is NONE,
    /// ClickReturn can set it directly, SLEEP clears it again, and NextScene maps it to a scene
    /// type.
    /// </summary>
    private CmnMenu.MENU mNext;

    /// <summary>
    /// Scene root object whose name equals this class's type name. Its activeSelf chooses the load
    /// priority, gates WAIT, and triggers the LIVE to SLEEP and SLEEP to LIVE switches.
    /// </summary>
    private GameObject mScene = null;

    //  Asset
    private static readonly string[] LoadList = {
		"Menu/GUI/GUI_Profile",
		"Menu/GUI/GUI_TitleAll",
        "Common/GUI/UserTitle",
        "Common/GUI/UserTitle_mini"
    };

    //------------------------ アセット ------------------------
    //  プロフィール
    private GameObject mGuiProfile = null;
    //  称号
    private GameObject mGuiTitle = null;  

    /// <summary>
    /// CharCardScenario component added in initAsset to the CharImage object. An id of 0 means the
    /// lead character still has to be read from the main deck in LIVE.
    /// </summary>
    private CharCardScenario mTexTop = null;

    /// <summary>
    /// Profile rows found by name in initAsset. Each row holds its label and its change button, and
    /// the handlers and DeleteTitles look those children up again through these rows.
    /// </summary>
    private GameObject mUserName = null;
    private GameObject mUserComment = null;
    private GameObject mUserTitle = null;
    private GameObject mUserId = null;

    /// <summary>
    /// One text-entry dialog shared by the name and comment edits. Its SceneMenuProfileTxt
    /// component records which of the two is being edited and holds the typed text.
    /// </summary>
    private GameObject mTxtWindow = null;

    //  稱号
    private System.Collections.Generic.List<NicknameUserData> mUserNicknameList = new System.Collections.Generic.List<NicknameUserData>();
    /// <summary>
    /// These lists hold the stock titles split by master kind in title phase 1. Each list is
    /// cleared and refilled every time that phase runs, and UpdateTitleList pages through the one
    /// matching showTitleKind.
    /// </summary>
    private System.Collections.Generic.List<NicknameUserData> mCombiFrontTitleList = new System.Collections.Generic.List<NicknameUserData>();
    private System.Collections.Generic.List<NicknameUserData> mCombiBackTitleList = new System.Collections.Generic.List<NicknameUserData>();
    private System.Collections.Generic.List<NicknameUserData> mSetTitleList = new System.Collections.Generic.List<NicknameUserData>();
    private System.Collections.Generic.List<NicknameUserData> mEventTitleList = new System.Collections.Generic.List<NicknameUserData>();

    /// <summary>
    /// Title display copied from the UserTitle prefab onto the profile top. initAsset sets it from
    /// the stored ids, and after that only ClickTitleDecision changes it, when a choice is sent.
    /// </summary>
    private GameObject mTopUserTitle = null;
    private GameObject mProfileTop = null;

    //  UserTitleのPrefab
    private GameObject mUserTitlePrefab = null;
    /// <summary>
    /// The instantiated UserTitle bundles sit under the inactive mUnUse holder. They serve only as
    /// templates for the Instantiate calls in initAsset.
    /// </summary>
    private GameObject mUserTitleMiniPrefab = null;

    //  Awake時無効化のコンテナ
    private GameObject mUnUse = null;

    // 変更ボタン
    private bool mChangeName = false;
    /// <summary>
    /// ClickChangeFinish sets mChangeName or mChangeComment, and LIVE clears it after reading the
    /// server result. mChangeTitle is true while the title picker is open and blocks the name,
    /// comment and title buttons.
    /// </summary>
    private bool mChangeComment = false;
    private bool mChangeTitle = false;

    //  スクリーン用の入力テキスト
    private string mChangeTxt = "";

    //  称号の一件はフェーズ管理します
    enum TITLE_PHASE{
        INIT = 0,
        PREPARE,
        WAITLOAD,
        LIVE,
    }

    //  フェーズを保持しておく
    private int mChangePhase;
    /// <summary>
    /// Title picker step run from LIVE. 0 asks for fresh nickname data, 1 waits for it and sorts
    /// it, 2 seeds the choice and builds the view, and 3 repeats every frame until the picker
    /// closes. mChangePhase above is a single counter shared by the name and comment edits: 0
    /// sends, 1 reads the result.
    /// </summary>
    private int mChangeTitlePhase;

    /// <summary>
    /// Chooses which list the picker pages through and which selection id a tapped box writes to.
    /// The value is a field, so it carries over between openings of the picker and starts as
    /// COMBI_FRONT, the zero value.
    /// </summary>
    private enum SHOW_TITLE_KIND{
        COMBI_FRONT = 0,
        COMBI_BACK,
        SET,
        EVENT,
    }

    /// <summary>
    /// Zero-based page index. Page p shows list indices 6p to 6p+5 in the six boxes.
    /// </summary>
    private int mTitlePage = 0;                                                         //  マルチコンテンツのページ数
    /// <summary>
    /// Number of pages for the shown list, equal to Count / 6 rounded up. UpdateTitleList
    /// recomputes it, and ClickTitlePrev and ClickTitleNext wrap against it.
    /// </summary>
    private int mTitlePageDenominator = 0;
    /// <summary>
    /// Set whenever the page or list changes. Title phase 3 redraws and clears it. While it is set,
    /// the tab, half and page handlers ignore taps, so a second tap cannot land before the redraw.
    /// </summary>
    private bool mTitleUpdate = false;                                                  //  ページ更新

    //ボタン初期設定
    private int mNowSelectSetTitleId = 0;
    /// <summary>
    /// Ids chosen in the open picker, with 0 meaning none. The set and event slots are kept apart
    /// because the user data stores both in setNicknameId. DeleteTitles zeroes all four.
    /// </summary>
    private int mNowSelectEventTitleId  = 0;
    private int mNowSelectCombiFrontTitleId = 0;
    private int mNowSelectCombiBackTitleId = 0;

    /// <summary>
    /// Info label inside the picker. Phase 3 rewrites it every frame from showTitleKind.
    /// </summary>
    private UILabel mTitleMenuTxt = null;

    //UI Button制御変数
    private bool mChangeCombi;
    /// <summary>
    /// Say which request ClickTitleDecision sends. ShowSelectButton and every tab or half handler
    /// set exactly one of the three to true.
    /// </summary>
    private bool mChangeSet;
    private bool mChangeEvent;

    /// <summary>
    /// Zero value COMBI_FRONT until phase 2, a tab or a half button changes it.
    /// </summary>
    private SHOW_TITLE_KIND showTitleKind;

    /// <summary>
    /// Counts of titles flagged isDispNew for each kind, taken in phase 1. Any count above zero
    /// switches on that kind's badges in phase 3.
    /// </summary>
    private int mCntNewCombiFront = 0;
    private int mCntNewCombiBack = 0;
    private int mCntNewSet = 0;
    private int mCntNewEvent = 0;

    /// <summary>
    /// Asks LIVE to deactivate the text window once its close animation has stopped. This lets the
    /// animation be seen before the object turns off.
    /// </summary>
    private bool mTxtWindowClose = false;

    //---------------------------- Awake ----------------------------

    public override void Initialize()
    {
        mStep = STEP.INIT;
        // The root is found by the full type name string, so the scene object must carry exactly
        // this class's name. mNext is reset so a fresh run does not leave at once.
        mScene = GameObject.Find(this.GetType().ToString());
        mNext = CmnMenu.MENU.NONE;
    }

    /// <summary>
    /// Builds the whole UI once, after WAIT has confirmed that the bundles and nickname data are
    /// loaded. It instantiates the four bundles by their short names, finds the profile rows, wires
    /// every button to its handler and creates the title displays. It expects stockNicknameDataList
    /// to hold at least six entries, because each of the six picker boxes is first filled from it
    /// here.
    /// </summary>
    private void initAsset()
    {
        //  トップ
        mGuiProfile = AssetUtil.InstantiateAssetBundle("GUI_Profile");
        mGuiTitle = AssetUtil.InstantiateAssetBundle("GUI_TitleAll");

        mUserTitlePrefab = AssetUtil.InstantiateAssetBundle("UserTitle");
        mUserTitleMiniPrefab = AssetUtil.InstantiateAssetBundle("UserTitle_mini");

        //  起動時は無効しておく
        mUnUse = new GameObject("UnUse");
        mGuiTitle.SetActive(false);

        //  主要なトップ部分を取得しておく
        mProfileTop = ProjectUtil.findObj(mGuiProfile.transform, "ProfileTop").gameObject;
        

        mUserName = ProjectUtil.findObj(mGuiProfile.transform, "UserName").gameObject;
        mUserComment = ProjectUtil.findObj(mGuiProfile.transform, "UserComment").gameObject;
        this.mUserTitle = ProjectUtil.findObj(mGuiProfile.transform, "UserTitle").gameObject;
        mUserId = ProjectUtil.findObj(mGuiProfile.transform, "UserID").gameObject;
        mTxtWindow = ProjectUtil.findObj(mGuiProfile.transform, "Window_txtfield").gameObject;

        //  スペシャルエクストラクリアしてるかどうかでアセットを変更！
        var someLevel = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
        ProjectUtil.findObj(mGuiProfile.transform, "BgAll").gameObject.SetActive(!someLevel);
        ProjectUtil.findObj(mGuiProfile.transform, "BgAll_New").gameObject.SetActive(someLevel);

        mUnUse.SetActive(false);

        //  親子関係の修正
        mUnUse.transform.parent = mScene.transform;

        mUserTitlePrefab.transform.parent = mUnUse.transform;
        mUserTitleMiniPrefab.transform.parent = mUnUse.transform;

        // Adds a fresh CharCardScenario here. Its id is left at its initial value for LIVE to fill
        // from the main deck.
        mTexTop = ProjectUtil.findObj(mProfileTop.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();

        //  プロフィール
        EventDelegate.Add(ProjectUtil.findObj(mUserName.transform, "Btn_changename").gameObject.GetComponent<UIButton>().onClick, ClickChangeName);
        EventDelegate.Add(ProjectUtil.findObj(mUserComment.transform, "Btn_changecomment").gameObject.GetComponent<UIButton>().onClick, ClickChangeComment);
        EventDelegate.Add(ProjectUtil.findObj(this.mUserTitle.transform, "Btn_changetitle").gameObject.GetComponent<UIButton>().onClick, ClickChangeTitle);
        EventDelegate.Add(ProjectUtil.findObj(mUserId.transform, "Btn_copyID").gameObject.GetComponent<UIButton>().onClick, ClickCopyID);

        //  称号
        var titles = ProjectUtil.findObj(mGuiTitle.transform, "TitleAll");
        // Picker controls: the pointer buttons turn pages, front and back switch the combination
        // half, and the three tabs switch the title kind.
        EventDelegate.Add(ProjectUtil.findObj(titles, "btn_pointer01").GetComponent<UIButton>().onClick, ClickTitlePrev);
        EventDelegate.Add(ProjectUtil.findObj(titles, "btn_pointer02").GetComponent<UIButton>().onClick, ClickTitleNext);
        EventDelegate.Add(ProjectUtil.findObj(titles, "front").GetComponent<UIButton>().onClick, ClickTitleCombiFrontBtn);//組み合わせ称号フロントボタン
        EventDelegate.Add(ProjectUtil.findObj(titles, "back").GetComponent<UIButton>().onClick, ClickTitleCombiBackBtn);//組み合わせ称号バックボタン
        EventDelegate.Add(ProjectUtil.findObj(titles, "tab_comb").GetComponent<UIButton>().onClick, ClickTitleCombiTab);//ソートタブボタン
        EventDelegate.Add(ProjectUtil.findObj(titles, "tab_event").GetComponent<UIButton>().onClick, ClickTitleEventTab);//イベント称号タブボタン
        EventDelegate.Add(ProjectUtil.findObj(titles, "tab_set").GetComponent<UIButton>().onClick, ClickTitleSetTab);//セット称号タブボタン

        var baseWindow = ProjectUtil.findObj(mGuiTitle.transform, "basewindow");
        // Cancel uses ClickReturn, like the header return, and ClickReturn closes the picker first
        // when it is open.
        EventDelegate.Add(ProjectUtil.findObj(baseWindow, "Btn_cancel").GetComponent<UIButton>().onClick, ClickReturn);
        EventDelegate.Add(ProjectUtil.findObj(baseWindow, "Btn_yes").GetComponent<UIButton>().onClick, ClickTitleDecision);

        // Yes and no both start the dialog's close animation. Only yes copies the entered text
        // into mChangeTxt and flags a change.
        EventDelegate.Add(ProjectUtil.findObj(mTxtWindow.transform, "Btn_yes").gameObject.GetComponent<UIButton>().onClick, ClickChangeFinish);
        EventDelegate.Add(ProjectUtil.findObj(mTxtWindow.transform, "Btn_no").gameObject.GetComponent<UIButton>().onClick, ClickChangeCancel);

        // Stays hidden until ClickChangeName or ClickChangeComment opens it.
        mTxtWindow.SetActive(false);


        //  トップに表示するための固有称号
        mTopUserTitle = (GameObject)GameObject.Instantiate(mUserTitlePrefab);
        mTopUserTitle.transform.parent = mGuiProfile.transform.Find("ProfileTop").Find("UserTitle").Find("usertitle_frame").Find("usertitle");
        mTopUserTitle.name = "UserTitle";

        mTopUserTitle.transform.localPosition = new Vector3(0f, 0f, 0f);
        mTopUserTitle.transform.localScale = new Vector3(1f, 1f, 1f);

        //ここで生やして放置
        mTopUserTitle.GetComponent<ControlUserTitle>().SetNickNameID(DataManager.GetUserData().frontNicknameId,DataManager.GetUserData().backNicknameId,DataManager.GetUserData().setNicknameId);

        //  プレビュー用
        GameObject mUserTitle = (GameObject)GameObject.Instantiate(mUserTitlePrefab);
        mUserTitle.transform.parent = mGuiTitle.transform.Find("TitleAll").Find("UserTitle");
        mUserTitle.name = "UserTitle";
        mUserTitle.layer = LayerMask.NameToLayer("CmnWindow");

        foreach (Transform child in mUserTitle.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
        }

        mUserTitle.transform.localPosition = new Vector3(0f, 0f, 0f);
        mUserTitle.transform.localScale = new Vector3(1f, 1f, 1f);

        // menu_all holds the six boxes named title_menu01 to title_menu06.
        var metaCon = mGuiTitle.transform.Find("TitleAll").Find("menu_all");

        //  選択用の固有称号
        for (int i = 1; i <= 6; i++)
        {
            string btn_name = "title_menu" + i.ToString("D2");

            //  UserTitle
            GameObject userTitle = (GameObject)GameObject.Instantiate(mUserTitlePrefab);
            userTitle.transform.parent = metaCon.Find(btn_name).Find("UserTitle");
            userTitle.name = "UserTitle";

            userTitle.transform.localPosition = new Vector3(0f, 0f, 0f);
            userTitle.transform.localScale = new Vector3(1f, 1f, 1f);
            userTitle.layer = LayerMask.NameToLayer("CmnWindow");

            foreach (Transform child in userTitle.transform)
            {
                child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
            }
            userTitle.SetActive(false);

            //  UserTitle_mini
            GameObject userTitle_mini = (GameObject)GameObject.Instantiate(mUserTitleMiniPrefab);
            userTitle_mini.transform.parent = metaCon.Find(btn_name).Find("UserTitle");
            userTitle_mini.name = "UserTitle_mini";

            userTitle_mini.transform.localPosition = new Vector3(0f, 0f, 0f);
            userTitle_mini.transform.localScale = new Vector3(1f, 1f, 1f);
            userTitle_mini.SetActive(false);

            //  タグに基づいてアコーディオンする
            metaCon.Find(btn_name).gameObject.GetComponent<SceneMenuTitleBox>().SetTitleData(DataManager.GetNicknameAllData().stockNicknameDataList[i-1]);
        }

        // Starts true, so tab, half and page taps are ignored until the picker's first
        // UpdateTitleList in phase 2 clears it.
        mTitleUpdate = true;
        mTitleMenuTxt = mGuiTitle.transform.Find("basewindow").Find("txt_info").GetComponent<UILabel>();
    }


    //---------------------------- Update ----------------------------

    public override void Update()
    {
        // Gathers both wait conditions, so WAIT moves on only in a frame where nickname data
        // exists and no bundle of this scene is still loading.
        bool isLoading = false;

        switch (mStep)
        {
            case STEP.INIT:

                // Bundles load at priority 0 when the scene object is active and at 99 when it is
                // not. WAIT raises the priority to 0 once the scene is shown. Clearing the
                // nickname data makes WAIT wait for a fresh copy.
                AssetUtil.LoadAssetBundles(LoadList, this.GetType(), mScene.activeSelf ? 0 : 99);
                DataManager.ClearNicknameAllData(false, false);

                mStep = STEP.WAIT;

                break;
            case STEP.WAIT:
                // While the scene object is inactive, WAIT does nothing, so a background load
                // never builds the UI or shows the loading window.
                if (!mScene.activeSelf)
                {
                    break;
                }

                if(DataManager.GetNicknameAllData() == null)
                {
                    isLoading = true;
                }

                if (AssetUtil.IsLoadingAssetBundle(this.GetType()))
                {
                    // The scene is visible but still loading, so the remaining bundles are moved
                    // to priority 0 and the loading window stays up until they finish.
                    AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);

                    SceneManager.GetInstance().SetLoadingWindow(true);
                    isLoading = true;
                }
                else
                {
                    SceneManager.GetInstance().SetLoadingWindow(false);
                }

                if (isLoading)
                {
                    break;
                }

                //  プレハブの初期処理を挟む
                initAsset();

                //  音鳴らすのやめて；´Д゜)
                ProjectUtil.destroyComponent<UIPlaySound>(mGuiProfile.transform);

                // 画面表示
                ProjectUtil.findObj(mUserName.transform, "txt_username").GetComponent<UILabel>().text = DataManager.GetUserData().name;
                ProjectUtil.findObj(mUserComment.transform, "txt_usercomment").GetComponent<UILabel>().text = DataManager.GetUserData().comment;
                mGuiProfile.transform.Find("ProfileTop").Find("UserID").Find("num_userID").GetComponent<UILabel>().text = DataManager.GetUserData().friendId;

                // One-shot tutorial. Once tutorial progress reaches the first chapter and this
                // single tutorial is unfinished, the info window opens and the tutorial is marked
                // done, so later visits skip it.
                if (DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_1stChapter &&
                    !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstUserTitle))
                {
                    CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PROFILE);
                    DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstUserTitle);
                }

                mStep = STEP.LIVE;

                break;
            case STEP.LIVE:

                // The header return acts like the cancel button. ClickReturn decides whether to
                // close the picker, close the text window or leave the scene.
                if (CmnMenu.GetInstance().getReturn())
                {
                    ClickReturn();
                }

                // ヘッダー
                CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);
                // The header is rewritten every frame. The info line follows the first active edit
                // in the order name, comment, title, and falls back to the general text.
                CmnMenu.GetInstance().setTitle("プロフィール設定");

                // インフォ表示
                if (mChangeName)
                {
                    CmnMenu.GetInstance().setInfo("ユーザー名を変更できます");
                }
                else if (mChangeComment)
                {
                    CmnMenu.GetInstance().setInfo("コメントを変更できます");
                }
                else if (mChangeTitle)
                {
                    CmnMenu.GetInstance().setInfo("称号を変更できます");
                }
                else
                {
                    CmnMenu.GetInstance().setInfo("プロフィールの設定ができます");
                }

                // Once the common window reports OK, it gets SetWindowContents with false and
                // placeholder texts, the counterpart of the true calls that open the error and
                // copy notices.
                if (CmnWindow.GetInstance().BtnOK)
                {
                    CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
                }

                // mNext is taken from the menu only while it is NONE, so a choice already made by
                // ClickReturn is not overwritten.
                if (mNext == CmnMenu.MENU.NONE)
                {
                    mNext = CmnMenu.GetInstance().getMenu();
                }

                // Leaving the scene: disabling the UICamera stops input, IsEnd(true) reports the
                // end, and zeroing mTexTop.id makes the lead character reload when SLEEP returns
                // to LIVE.
                if (!mScene.activeSelf || mNext != CmnMenu.MENU.NONE)
                {
                    ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;

                    IsEnd(true);

                    //  起動時に破棄しておく
                    mTexTop.id = 0;

                    mStep = STEP.SLEEP;

                    break;
                }

                //  テキスト窓を閉じる予定ならアニメーションが完了したら無効する
                if (mTxtWindowClose && !mTxtWindow.GetComponent<Animation>().isPlaying)
                {
                    mTxtWindow.gameObject.SetActive(false);
                    SoundManager.Play("srb_se_dialog_close", false, null);
                    mTxtWindowClose = false;
                }

                //  称号時以外
                if (!mChangeTitle)
                {
                    //  new
                    var newBadge = mGuiProfile.transform.Find("ProfileTop").Find("UserTitle").Find("badge");
                    var isDispNew = DataManager.GetNicknameAllData().isDispNewBadge();
                    newBadge.gameObject.SetActive(isDispNew);
                }

                // Phase 0 sends the name in mChangeTxt. Phase 1 runs on the next frame and reads
                // nameChangeResponseStatus. On LONG_TEXT_NO_CHANGE_RESULT an error window opens
                // and the label keeps the old name; otherwise the label shows the name now held in
                // user data. Both paths end the edit and reset the shared phase to 0.
                if (mChangeName)
                {
                    switch (mChangePhase)
                    {
                        case 0:
                            DataManager.SetUserNameRequest(mChangeTxt);
                            mChangePhase++;
                            break;
                        case 1:
                            if (DataManager.GetUserData().nameChangeResponseStatus == (int)ConductRequestUser.USER_NAME_CHANGE_RESULT.LONG_TEXT_NO_CHANGE_RESULT)
                            {
                                // 長文出力(エラーを知らしめるためだけ)
                                CmnWindow.GetInstance().SetWindowContents(true, "エラー", "不適切な言葉、および反映できない入力が\n含まれています", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                            }
                            else
                            {
                                mChangeTxt = DataManager.GetUserData().name;
                                ProjectUtil.findObj(mUserName.transform, "txt_username").GetComponent<UILabel>().text = mChangeTxt;
                            }

                            // 終了
                            mChangeName = false;
                            mChangePhase = 0;
                            break;
                    }
                }

                // Same two-frame pattern for the comment. It sends the comment, then reads
                // commentChangeResponseStatus and refreshes the comment label from user data.
                if (mChangeComment)
                {
                    switch (mChangePhase)
                    {
                        case 0:
                            DataManager.SetUserCommentRequest(mChangeTxt);
                            mChangePhase++;
                            break;
                        case 1:
                            if(DataManager.GetUserData().commentChangeResponseStatus == (int)ConductRequestUser.USER_COMMENT_CHANGE_RESULT.LONG_TEXT_NO_CHANGE_RESULT)
                            {
                                // 長文出力(エラーを知らしめるためだけ)
                                CmnWindow.GetInstance().SetWindowContents(true, "エラー", "不適切な言葉、および反映できない入力が\n含まれています", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
                            }
                            else
                            {
                                mChangeTxt = DataManager.GetUserData().comment;
                                ProjectUtil.findObj(mUserComment.transform, "txt_usercomment").GetComponent<UILabel>().text = mChangeTxt;
                            }
                            // 終了
                            mChangeComment = false;
                            mChangePhase = 0;
                            break;
                    }
                }



                if (mChangeTitle)
                {

                    // Blur is switched on every frame while the picker is open, and DeleteTitles
                    // switches it off.
                    CmnMenu.GetInstance().setBlur(true);

                    switch (mChangeTitlePhase)
                    {
                        case 0:
                            // Discards the cached nickname data with both flags true, so phase 1
                            // waits for a fresh copy.
                            DataManager.ClearNicknameAllData(true, true);
                            mChangeTitlePhase++;
                            break;
                        case 1:
                            if (DataManager.GetNicknameAllData() != null)
                            {
                                
                                // Repeats every frame until the data is non-null, then splits the
                                // stock titles by master kind: 1 front, 2 back, 3 set, 4 event.
                                // Entries of any other kind go into no list. For example, stock
                                // kinds 1, 1, 3, 4 with the second entry flagged new give list
                                // sizes 2, 0, 1, 1 and mCntNewCombiFront 1.
                                mUserNicknameList = DataManager.GetNicknameAllData().stockNicknameDataList;

                                mCombiFrontTitleList.Clear();
                                mCombiBackTitleList.Clear();
                                mSetTitleList.Clear();
                                mEventTitleList.Clear();

                                mCntNewCombiFront = 0;
                                mCntNewCombiBack = 0;
                                mCntNewSet = 0;
                                mCntNewEvent = 0;


                                //  取得した情報を整理！

                                foreach (var elem in mUserNicknameList)
                                {
                                    
                                    int kind = elem.getMstData().kind;

                                    switch (kind)
                                    {
									case 1:	//	組み合わせ称号フロントタグ
                                            mCombiFrontTitleList.Add(elem);
                                            if (elem.isDispNew)
                                            {
                                                mCntNewCombiFront++;
                                            }
                                            break;
									case 2:	//	組み合わせ称号バックタグ
                                            mCombiBackTitleList.Add(elem);
                                            if (elem.isDispNew)
                                            {
                                                mCntNewCombiBack++;
                                            }
                                            break;
									case 3:	//	セット称号タグ
                                            mSetTitleList.Add(elem);
                                            if (elem.isDispNew)
                                            {
                                                mCntNewSet++;
                                            }
                                            break;
									case 4:	//	イベント称号タグ
                                            mEventTitleList.Add(elem);
                                            if (elem.isDispNew)
                                            {
                                                mCntNewEvent++;
                                            }
                                            break;
                                    }
                                }

                                
                                // With no event titles, the event tab is disabled and covered.
                                // Otherwise only the cover is removed, and ShowSelectButton
                                // enables the tab.
                                if (mEventTitleList.Count <= 0)
                                {
                                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").GetComponent<UIButton>().isEnabled = false;
                                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").Find("blackcover").gameObject.SetActive(true);
                                }
                                else
                                {    
                                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").Find("blackcover").gameObject.SetActive(false);
                                }

                                mChangeTitlePhase++;
                            }
                            break;
                        case 2:
                            //初期設定したタイトルの艦番号をひっぱてくる同じリストにいなかったらイベントってことがわかる✧
                            
                            mNowSelectSetTitleId = DataManager.GetUserData().setNicknameId;
                            mNowSelectCombiFrontTitleId = DataManager.GetUserData().frontNicknameId;
                            mNowSelectCombiBackTitleId = DataManager.GetUserData().backNicknameId;

                            
                            if (mNowSelectSetTitleId != 0)
                            {
                                if (IsTitleKind(mSetTitleList, mNowSelectSetTitleId) == (int)NicknameKind.SET)
                                {
                                    showTitleKind = SHOW_TITLE_KIND.SET;
                                }
                                else if (IsTitleKind(mEventTitleList, mNowSelectSetTitleId) == (int)NicknameKind.EVENT)
                                {
                                    showTitleKind = SHOW_TITLE_KIND.EVENT;
                                    mNowSelectSetTitleId = 0;
                                    mNowSelectEventTitleId = DataManager.GetUserData().setNicknameId;
                                }
                            }
                            else if (mNowSelectCombiFrontTitleId != 0)
                            {
                                showTitleKind = SHOW_TITLE_KIND.COMBI_FRONT;
                            }

                            // ShowSelectButton must come first. It sets mTitlePage to the page
                            // holding the current choice, and UpdateTitleList then draws that
                            // page.
                            ShowSelectButton();
                            UpdateTitleList();


                            // The preview gets three ids when a set or event title is chosen, and
                            // only the front and back ids otherwise.
                            if (mNowSelectSetTitleId != 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId, mNowSelectSetTitleId);
                            }
                            else if(mNowSelectEventTitleId != 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId, mNowSelectEventTitleId);
                            }
                            else
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId);
                            }

                            
                            // Shows the picker and switches off every badge. Phase 3 switches back
                            // on those whose new counts are above zero.
                            mGuiTitle.SetActive(true);
                            //backトップ位置指定関連
                            mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("front").Find("badge").gameObject.SetActive(false);//new
                            mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("back").Find("badge").gameObject.SetActive(false);//new
                            mGuiTitle.transform.Find("TitleAll").Find("tab_comb").Find("badge").gameObject.SetActive(false);
                            mGuiTitle.transform.Find("TitleAll").Find("tab_set").Find("badge").gameObject.SetActive(false);
                            mGuiTitle.transform.Find("TitleAll").Find("tab_event").Find("badge").gameObject.SetActive(false);

                            mChangeTitlePhase++;

                            break;

                        case 3:
 
                            // Runs every frame while the picker is open. It redraws only when a
                            // handler has set mTitleUpdate.
                            if (mTitleUpdate)
                            {
                                UpdateTitleList();
                            }

                            mGuiTitle.SetActive(true);
                            //newバッジの表示
                            if (mCntNewCombiFront > 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("front").Find("badge").gameObject.SetActive(true);//new
                                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").Find("badge").gameObject.SetActive(true);
                            }
                            if (mCntNewCombiBack > 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("back").Find("badge").gameObject.SetActive(true);//new
                                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").Find("badge").gameObject.SetActive(true);
                            }
                            if (mCntNewSet > 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("tab_set").Find("badge").gameObject.SetActive(true);
                            }
                            if (mCntNewEvent > 0)
                            {
                                mGuiTitle.transform.Find("TitleAll").Find("tab_event").Find("badge").gameObject.SetActive(true);
                            }

                            switch (showTitleKind)
                            {
                                case SHOW_TITLE_KIND.COMBI_FRONT:
                                    mTitleMenuTxt.text = "組み合わせ称号を変更できます";
                                    break;
                                case SHOW_TITLE_KIND.COMBI_BACK:
                                    mTitleMenuTxt.text = "組み合わせ称号を変更できます";
                                    break;
                                case SHOW_TITLE_KIND.SET:
                                    mTitleMenuTxt.text = "セット称号を変更できます";
                                    break;
                                case SHOW_TITLE_KIND.EVENT:
                                    mTitleMenuTxt.text = "イベント称号を変更できます";
                                    break;
                                default:
                                    break;
                            }



                            //  ※※ どれが選択されたかはタグにより判定する ※※
                            
                            var titleElements = mGuiTitle.transform.Find("TitleAll").Find("menu_all").GetComponentsInChildren<SceneMenuTitleBox>();

                            //各ボタンタップの処理
                            foreach (var elem in titleElements)
                            {
                                if (elem.isClick)
                                {
                                    switch (showTitleKind)
                                    {
                                        case SHOW_TITLE_KIND.COMBI_FRONT:
                                            
                                            // The click sound plays only when the tap changes the
                                            // choice, so tapping the chosen box again is silent.
                                            // The matching mCombiFront or mCombiBack flag is set
                                            // on the preview before it redraws with the new pair.
                                            if (mNowSelectCombiFrontTitleId != elem.thisNicknameId)
                                            {
                                                SoundManager.Play("srb_se_click", false, null);
                                            }
                                            mNowSelectCombiFrontTitleId = elem.thisNicknameId;
                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().mCombiFront = true;
                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId);
                                            break;
                                        case SHOW_TITLE_KIND.COMBI_BACK:
                                            
                                            if (mNowSelectCombiBackTitleId != elem.thisNicknameId)
                                            {
                                                SoundManager.Play("srb_se_click", false, null);
                                            }
                                            mNowSelectCombiBackTitleId = elem.thisNicknameId;
                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().mCombiBack = true;
                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId);
                                            break;
                                        case SHOW_TITLE_KIND.SET:
                                            
                                            if (mNowSelectSetTitleId != elem.thisNicknameId)
                                            {
                                                SoundManager.Play("srb_se_click", false, null);
                                            }
                                            mNowSelectSetTitleId = elem.thisNicknameId;

                                            // Set and event choices redraw the preview from a
                                            // single id.
                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectSetTitleId);
                                            break;
                                        case SHOW_TITLE_KIND.EVENT:
                                            
                                            if (mNowSelectEventTitleId != elem.thisNicknameId)
                                            {
                                                SoundManager.Play("srb_se_click", false, null);
                                            }
                                            mNowSelectEventTitleId = elem.thisNicknameId;

                                            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectEventTitleId);
                                            break;
                                        default:
                                            break;
                                    }

                                    elem.isClick = false;
                                }
                                
                                //  IDを比較して、アニメーションのオン・オフを切り替える

                                if (elem.thisNicknameId  == mNowSelectSetTitleId || elem.thisNicknameId == mNowSelectCombiFrontTitleId || elem.thisNicknameId == mNowSelectCombiBackTitleId || elem.thisNicknameId == mNowSelectEventTitleId)
                                {
                                    elem.transform.Find("menu_light").gameObject.SetActive(true);
                                }
                                else
                                {
                                    elem.transform.Find("menu_light").gameObject.SetActive(false);
                                }
                            }

                            break;
                        default:
                            break;
                    }

                }

                //  共通ウィンドウ
                if (CmnWindow.GetInstance().BtnOK)
                {
                    CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
                }

                //  3Dモデル
                if (mTexTop.id == 0)
                {
                    var deckData = DataManager.GetUserDeck();
                    UserDeck mainDeck = deckData[DataManager.MainDeck];
                    int leaderIndex = mainDeck.leaderIndex;

                    mTexTop.id = mainDeck.charaId[leaderIndex];
                }

                break;

            case STEP.SLEEP:

                // Returns to LIVE without rebuilding the UI. It clears mNext, undoes IsEnd and
                // re-enables the camera that LIVE disabled on the way out.
                if (mScene.activeSelf)
                {

                    mNext = CmnMenu.MENU.NONE;

                    IsEnd(false);

                    ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;

                    mStep = STEP.LIVE;
                }

                break;
        }
    }


    //  称号の閲覧更新
    private void UpdateTitleList()
    {
        //  ドラッグは処理せんのでメモリ格納

        System.Collections.Generic.List<NicknameUserData> tag_list = new System.Collections.Generic.List<NicknameUserData>();
        // Draws one page of six boxes from the list of the current kind. serch is the list index
        // for box i, so page 1, box 3 gives 1*6+2 = 8. Boxes past the end of the list are hidden.
        switch (showTitleKind)
        {
            case SHOW_TITLE_KIND.COMBI_FRONT:
                tag_list = mCombiFrontTitleList;
                break;
            case SHOW_TITLE_KIND.COMBI_BACK:
                tag_list = mCombiBackTitleList;
                break;
            case SHOW_TITLE_KIND.SET:
                tag_list = mSetTitleList;
                break;
            case SHOW_TITLE_KIND.EVENT:
                tag_list = mEventTitleList;
                break;
        }

        //統合ウィンドウの称号ボタン

        var userTitleWind = mGuiTitle.transform.Find("TitleAll").Find("menu_all");

        for (int i = 1; i <= 6; i++)
        {
            string btn_name = "title_menu" + i.ToString("D2");
            int serch = mTitlePage * 6 + (i - 1);

            if (serch >= tag_list.Count)
            {
                userTitleWind.Find(btn_name).gameObject.SetActive(false);
            }
            else
            {
                userTitleWind.Find(btn_name).gameObject.SetActive(true);
                userTitleWind.Find(btn_name).gameObject.GetComponent<SceneMenuTitleBox>().SetTitleData(tag_list[serch]);
            }
        }

        //  ページ数更新
        mTitlePageDenominator = tag_list.Count / 6;

        //  端数ページ数
        if (tag_list.Count % 6 != 0)
        {
            // Counts the partial last page. For example, 14 titles give 14 / 6 = 2 plus 1, so page
            // 1 reads 002/003. An empty list gives 0 pages and the label 001/000.
            mTitlePageDenominator++;
        }

        //  更新
        mGuiTitle.transform.Find("TitleAll").Find("number").Find("txt_number").GetComponent<UILabel>().text = (mTitlePage + 1).ToString("D3") + "/" + mTitlePageDenominator.ToString("D3");
        // Clearing the flag lets the tab, half and page handlers accept taps again.
        mTitleUpdate = false;
    }

    /// <summary>
    /// Sets the picker buttons for showTitleKind, disabling the current tab or half and enabling
    /// the others. It also records which request kind a decision would send and moves mTitlePage to
    /// the page holding the current choice. It does not redraw the boxes; UpdateTitleList does
    /// that, called directly or from phase 3.
    /// </summary>
    private void ShowSelectButton()
    {
        System.Collections.Generic.List<NicknameUserData> tag_list = new System.Collections.Generic.List<NicknameUserData>();

        switch (showTitleKind)
        {
            case SHOW_TITLE_KIND.COMBI_FRONT:
                
                mGuiTitle.transform.Find("TitleAll").Find("font_back").gameObject.SetActive(true);
                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("front").GetComponent<UIButton>().isEnabled = false;
                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("back").GetComponent<UIButton>().isEnabled = true;

                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").GetComponent<UIButton>().isEnabled = false;
                mGuiTitle.transform.Find("TitleAll").Find("tab_set").GetComponent<UIButton>().isEnabled = true;
                // The event tab is enabled only when event titles exist, which keeps the phase 1
                // disable in force for an empty list.
                if (mEventTitleList.Count > 0)
                {
                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").GetComponent<UIButton>().isEnabled = true;
                }

                mChangeCombi = true;
                mChangeSet = false;
                mChangeEvent = false;

                tag_list = mCombiFrontTitleList;

                CalcPageNomber(tag_list, mNowSelectCombiFrontTitleId);


                break;
            case SHOW_TITLE_KIND.COMBI_BACK:

                mGuiTitle.transform.Find("TitleAll").Find("font_back").gameObject.SetActive(true);
                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("front").GetComponent<UIButton>().isEnabled = true;
                mGuiTitle.transform.Find("TitleAll").Find("font_back").Find("back").GetComponent<UIButton>().isEnabled = false;

                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").GetComponent<UIButton>().isEnabled = false;
                mGuiTitle.transform.Find("TitleAll").Find("tab_set").GetComponent<UIButton>().isEnabled = true;
                if (mEventTitleList.Count > 0)
                {
                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").GetComponent<UIButton>().isEnabled = true;
                }

                mChangeCombi = true;
                mChangeSet = false;
                mChangeEvent = false;

                tag_list = mCombiBackTitleList;

                CalcPageNomber(tag_list, mNowSelectCombiBackTitleId);
                break;
            case SHOW_TITLE_KIND.SET:
                mGuiTitle.transform.Find("TitleAll").Find("font_back").gameObject.SetActive(false);
                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").GetComponent<UIButton>().isEnabled = true;
                mGuiTitle.transform.Find("TitleAll").Find("tab_set").GetComponent<UIButton>().isEnabled = false;
                if (mEventTitleList.Count > 0)
                {
                    mGuiTitle.transform.Find("TitleAll").Find("tab_event").GetComponent<UIButton>().isEnabled = true;
                }

                mChangeCombi = false;
                mChangeSet = true;
                mChangeEvent = false;

                tag_list = mSetTitleList;

                // When the chosen id is not a set title, the page is computed for the fixed id
                // 50001 instead.
                if (IsTitleKind(tag_list, mNowSelectSetTitleId) == (int)NicknameKind.SET)
                {
                    CalcPageNomber(tag_list, mNowSelectSetTitleId);
                }
                else
                {
                    CalcPageNomber(tag_list, 50001);
                }
                break;
            case SHOW_TITLE_KIND.EVENT:
                mGuiTitle.transform.Find("TitleAll").Find("font_back").gameObject.SetActive(false);
                mGuiTitle.transform.Find("TitleAll").Find("tab_comb").GetComponent<UIButton>().isEnabled = true;
                mGuiTitle.transform.Find("TitleAll").Find("tab_event").GetComponent<UIButton>().isEnabled = false;
                mGuiTitle.transform.Find("TitleAll").Find("tab_set").GetComponent<UIButton>().isEnabled = true;

                mChangeCombi = false;
                mChangeSet = false;
                mChangeEvent = true;

                tag_list = mEventTitleList;

                // With no event choice in the list, the page is computed for the first event
                // title, which is always page 0.
                if (IsTitleKind(tag_list, mNowSelectEventTitleId) == (int)NicknameKind.EVENT)
                {
                    CalcPageNomber(tag_list, mNowSelectEventTitleId);
                }
                else
                {
                    CalcPageNomber(tag_list, tag_list[0].nicknameId);
                }
                break;
        }
    }

    //  IDが該当リストのタグ種別を返却する
    private int IsTitleKind(System.Collections.Generic.List<NicknameUserData> list, int id)
    {
        // Returns the master kind of the first entry with this id, or 0 when nothing matches.
        // Callers can thus test membership and kind with one comparison.
        int kind = 0;

        foreach(var elem in list)
        {

            if (elem.nicknameId == id)
            {
                kind = elem.getMstData().kind;
                break;
            }
        }

        return kind;
    }

    //  ページ計算
    private void CalcPageNomber(System.Collections.Generic.List<NicknameUserData> list,int id)
    {
        // Walks the list counting positions and wraps every six to advance the page. For an id at
        // index 7, the counter reaches 6 after index 5, resets, and page becomes 1, matching 7 /
        // 6. An id not in the list leaves the page at Count / 6, so 12 titles give page 2.
        int nowPosition = 0;
        int page = 0;

        foreach (var elem in list)
        {
            if (elem.nicknameId == id)
            {
                break;
            }

            nowPosition++;

            if (nowPosition > 5)
            {
                nowPosition = 0;
                page++;
            }
        }
        mTitlePage = page;
    }

    //  ボタン操作が可能か否か
    private bool btnOK()
    {
        // Buttons act only when no exit is pending, no common window is open and the common menu
        // is closed.
        return (mNext == CmnMenu.MENU.NONE && !CmnWindow.GetInstance().isActive() &&
            !CmnMenu.GetInstance().isMenu());
    }

    //  称号閲覧終了してプロフィールへ
    private void DeleteTitles()
    {
        // Closes the picker and returns to the profile, re-enabling the four profile buttons that
        // ClickChangeTitle disabled.
        mProfileTop.SetActive(true);
        mGuiTitle.SetActive(false);

        CmnMenu.GetInstance().setBlur(false);

        mChangeTitle = false;

        ProjectUtil.findObj(mUserName.transform, "Btn_changename").gameObject.GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mUserComment.transform, "Btn_changecomment").gameObject.GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mUserTitle.transform, "Btn_changetitle").gameObject.GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mUserId.transform, "Btn_copyID").gameObject.GetComponent<UIButton>().isEnabled = true;

        // Zeroing all four selections means the next ClickChangeTitle finds the front, back and
        // set ids at 0. clearDispNewBadge then drops the new flags.
        mNowSelectSetTitleId = 0;
        mNowSelectEventTitleId = 0;
        mNowSelectCombiFrontTitleId = 0;
        mNowSelectCombiBackTitleId = 0;

        DataManager.GetNicknameAllData().clearDispNewBadge();
    }

    // タイトル系閉じる
    private void ClickReturn()
    {
        // The order matters: an open picker is closed first, then an open text dialog is
        // cancelled, and only when neither is open does the scene leave toward ETCETRA through the
        // next LIVE frame.
        if (mGuiTitle.activeSelf)
        {
            DeleteTitles();

            SoundManager.Play("srb_se_cancel", false, null);
        }
        else if (mTxtWindow.gameObject.activeSelf)
        {

            ClickChangeCancel();
        }
        else
        {
            mNext = CmnMenu.MENU.ETCETRA;
        }
    }

    // 名前の変更をクリック
    private void ClickChangeName()
    {
        // Opens only when buttons are allowed, the dialog is closed and the picker is not open.
        if (btnOK() && !mTxtWindow.activeSelf && !mChangeTitle)
        {
            mTxtWindow.SetActive(true);
            SoundManager.Play("srb_se_dialog_disp", false, null);

            // Sets InputKind before ChangeInputField is called. ClickChangeFinish later reads the
            // same InputKind to decide between name and comment.
            mTxtWindow.GetComponent<SceneMenuProfileTxt>().InputKind = SceneMenuProfileTxt.INPUT_KIND.USERNAME;
            mTxtWindow.GetComponent<SceneMenuProfileTxt>().ChangeInputField();

            SoundManager.Play("srb_se_click", false, null);
        }
    }

    // コメントの変更をクリック
    private void ClickChangeComment()
    {
        if (btnOK() && !mTxtWindow.activeSelf && !mChangeTitle)
        {
            mTxtWindow.SetActive(true);
            SoundManager.Play("srb_se_dialog_disp", false, null);

            mTxtWindow.GetComponent<SceneMenuProfileTxt>().InputKind = SceneMenuProfileTxt.INPUT_KIND.COMMENT;
            mTxtWindow.GetComponent<SceneMenuProfileTxt>().ChangeInputField();

            SoundManager.Play("srb_se_click", false, null);
        }
    }

    // 変更キャンセル
    private void ClickChangeCancel()
    {
        // Only starts the close animation, and LIVE deactivates the dialog once the animation
        // ends. No text is kept.
        mTxtWindowClose = true;
        mTxtWindow.GetComponent<Animation>().Play("cmn_window_close_black");

        SoundManager.Play("srb_se_cancel", false, null);
    }

    // 変更完了
    private void ClickChangeFinish()
    {

        switch (mTxtWindow.GetComponent<SceneMenuProfileTxt>().InputKind)
        {
            case SceneMenuProfileTxt.INPUT_KIND.USERNAME:
                // A value equal to the current label text is not sent. Either way the dialog
                // closes, and any request goes out on the next LIVE frame.
                if (ProjectUtil.findObj(mUserName.transform, "txt_username").GetComponent<UILabel>().text != mTxtWindow.GetComponent<SceneMenuProfileTxt>().Txt)
                {
                    mChangeTxt = mTxtWindow.GetComponent<SceneMenuProfileTxt>().Txt;
                    mChangeName = true;
                }
                break;
            case SceneMenuProfileTxt.INPUT_KIND.COMMENT:
                if (ProjectUtil.findObj(mUserComment.transform, "txt_usercomment").GetComponent<UILabel>().text != mTxtWindow.GetComponent<SceneMenuProfileTxt>().Txt)
                {
                    mChangeTxt = mTxtWindow.GetComponent<SceneMenuProfileTxt>().Txt;
                    mChangeComment = true;
                }
                break;
            default:
                break;
        }

        mTxtWindowClose = true;
        mTxtWindow.GetComponent<Animation>().Play("cmn_window_close_black");

        SoundManager.Play("srb_se_decide", false, null);
    }

    // 称号変更クリック
    private void ClickChangeTitle()
    {
        // Opens the picker. With no front, back or set choice held, loading starts at phase 0;
        // otherwise it goes straight to phase 3 using the lists already built. The four profile
        // buttons stay disabled until DeleteTitles.
        if (btnOK() && !mTxtWindow.activeSelf && !mChangeTitle)
        {
            mChangeTitle = true;

            if (mNowSelectSetTitleId == 0 && mNowSelectCombiFrontTitleId == 0 && mNowSelectCombiBackTitleId == 0) {
                mChangeTitlePhase = 0;
            }
            else {
                mChangeTitlePhase = 3;
            }

            //  ボタンを殺しておく
            ProjectUtil.findObj(mUserName.transform, "Btn_changename").gameObject.GetComponent<UIButton>().isEnabled = false;
            ProjectUtil.findObj(mUserComment.transform, "Btn_changecomment").gameObject.GetComponent<UIButton>().isEnabled = false;
            ProjectUtil.findObj(mUserTitle.transform, "Btn_changetitle").gameObject.GetComponent<UIButton>().isEnabled = false;
            ProjectUtil.findObj(mUserId.transform, "Btn_copyID").gameObject.GetComponent<UIButton>().isEnabled = false;

            // Runs with the lists and showTitleKind as they stand now. Phase 2 runs it again after
            // the data is sorted.
            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //  ソートタブ：組み合わせタブボタン
    private void ClickTitleCombiTab()
    {
        // Switches to the front half of the combination view. Empty front and back choices get the
        // fixed ids 50002 and 50008, so the preview has a pair to draw.
        if (btnOK() && !mTitleUpdate)
        {
            
            showTitleKind = SHOW_TITLE_KIND.COMBI_FRONT;

            mTitlePage = 0;
            mTitleUpdate = true;

            mChangeCombi = true;
            mChangeSet = false;
            mChangeEvent = false;

            if (mNowSelectCombiFrontTitleId == 0)
            {
                mNowSelectCombiFrontTitleId = 50002;
            }
            if (mNowSelectCombiBackTitleId == 0)
            {
                mNowSelectCombiBackTitleId = 50008;
            }
            
            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId, mNowSelectCombiBackTitleId);
            
            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //  ソートタブ：セット称号タブ
    private void ClickTitleSetTab()
    {
        // Switches to set titles. An empty set choice gets the fixed id 50001 before the preview
        // redraws.
        if (btnOK() && !mTitleUpdate)
        {
            showTitleKind = SHOW_TITLE_KIND.SET;

            mTitlePage = 0;
            mTitleUpdate = true;

            mChangeCombi = false;
            mChangeSet = true;
            mChangeEvent = false;

            if (mNowSelectSetTitleId == 0)
            {
                mNowSelectSetTitleId = 50001;
            }

            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectSetTitleId);

            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //  ソートタブ：イベントタブ

    private void ClickTitleEventTab()
    {
        // Switches to event titles. An empty event choice takes the first event title's id.
        if (btnOK() && !mTitleUpdate)
        {
            showTitleKind = SHOW_TITLE_KIND.EVENT;

            mTitlePage = 0;
            mTitleUpdate = true;

            mChangeCombi = false;
            mChangeSet = false;
            mChangeEvent = true;
            if (mNowSelectEventTitleId == 0)
            {
                mNowSelectEventTitleId = mEventTitleList[0].nicknameId;
            }

            mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectEventTitleId);

            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //  フロントタブ
    private void ClickTitleCombiFrontBtn()
    {
        // Switches halves without changing the choices. The page resets to 0, and ShowSelectButton
        // then moves it to the page of the current choice for that half.
        if (btnOK() && !mTitleUpdate) {

            showTitleKind = SHOW_TITLE_KIND.COMBI_FRONT;
            mTitlePage = 0;
            mTitleUpdate = true;

            mChangeCombi = true;
            mChangeSet = false;
            mChangeEvent = false;

            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //  バックタブ
    private void ClickTitleCombiBackBtn()
    {
        if (btnOK() && !mTitleUpdate) {

            showTitleKind = SHOW_TITLE_KIND.COMBI_BACK;
            mTitlePage = 0;
            mTitleUpdate = true;

            mChangeCombi = true;
            mChangeSet = false;
            mChangeEvent = false;

            ShowSelectButton();
            SoundManager.Play("srb_se_click", false, null);
        }
    }

    // 称号変更更新
    private void ClickTitleDecision()
    {
        // The four comparisons are joined by OR, so one differing pair is enough to send. The mode
        // flags decide which request goes out, and a zero set or event id sends nothing for that
        // kind. The combination request always carries front and back together. For example,
        // choosing set id S in the set view sends S, shows it on the profile top and clears the
        // event and combination slots.
        if (btnOK())
        {
            if (DataManager.GetUserData().setNicknameId != mNowSelectSetTitleId ||
                 DataManager.GetUserData().setNicknameId != mNowSelectEventTitleId ||
                 DataManager.GetUserData().frontNicknameId != mNowSelectCombiFrontTitleId ||
                 DataManager.GetUserData().backNicknameId != mNowSelectCombiBackTitleId)
            {

                if (mChangeSet)
                {
                    if (mNowSelectSetTitleId != 0) {
                        DataManager.SetNicknameSetRequest(mNowSelectSetTitleId);
                        mTopUserTitle.GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectSetTitleId);
                        mNowSelectEventTitleId = 0;
                    }

                    mNowSelectCombiFrontTitleId = 0;
                    mNowSelectCombiBackTitleId = 0;
                }

                if (mChangeEvent)
                {
                    if (mNowSelectEventTitleId != 0) {
                        DataManager.SetNicknameSetRequest(mNowSelectEventTitleId);
                        mTopUserTitle.GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectEventTitleId);
                        mNowSelectSetTitleId = 0;
                    }

                    mNowSelectCombiFrontTitleId = 0;
                    mNowSelectCombiBackTitleId = 0;
                }

                if (mChangeCombi)
                {
                    DataManager.SetNicknameSetRequest(mNowSelectCombiFrontTitleId,mNowSelectCombiBackTitleId);
                    mTopUserTitle.GetComponent<ControlUserTitle>().SetNickNameID(mNowSelectCombiFrontTitleId,mNowSelectCombiBackTitleId);

                    mNowSelectSetTitleId = 0;
                    mNowSelectEventTitleId = 0;

                }

               
                // Clears the preview's combination flags so the next opening starts without them.
                mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().mCombiFront = false;
                mGuiTitle.transform.Find("TitleAll").Find("UserTitle").Find("UserTitle").GetComponent<ControlUserTitle>().mCombiBack = false;
                

                // The picker closes in both branches, and the decide sound plays once after
                // either.
                DeleteTitles();

            }
            else
            {
                DeleteTitles();
            }

            

            SoundManager.Play("srb_se_decide", false, null);
        }
    }

    // 称号コンテンツを前のページへ
    private void ClickTitlePrev()
    {
        if (btnOK() && !mTitleUpdate)
        {
            if (mTitlePage > 0)
            {
                mTitlePage--;
                mTitleUpdate = true;
            }
            else
            {
                // Wrapping back from the first page goes to the last one. With zero pages the
                // page stays 0.
                mTitlePage = Mathf.Max(mTitlePageDenominator - 1, 0);
                mTitleUpdate = true;
            }

            SoundManager.Play("srb_se_click", false, null);
        }
    }

    // 称号コンテンツを次のページへ
    private void ClickTitleNext()
    {
        if (btnOK() && !mTitleUpdate)
        {
            // Wraps past the last page. With 3 pages, Next goes from page 1 to 2, then from page 2
            // back to 0.
            if (mTitlePage + 1 < mTitlePageDenominator)
            {
                mTitlePage++;
                mTitleUpdate = true;
            }
            else
            {
                mTitlePage = 0;
                mTitleUpdate = true;
            }

            SoundManager.Play("srb_se_click", false, null);
        }
    }

    // フレンドリクエストID
    private void ClickCopyID()
    {
        // Copies the friend id to the clipboard and confirms in an OK window. LIVE resets that
        // window once OK is pressed.
        if (btnOK())
        {
            ProjectUtil.CopyToClipboard(DataManager.GetUserData().friendId);
            CmnWindow.GetInstance().SetWindowContents(true, "コピーしました", "そのままペーストしてください。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);

            SoundManager.Play("srb_se_click", false, null);
        }
    }

    //---------------------------- other ----------------------------

    public override System.Type NextScene()
    {
        // CmnMenu maps mNext to the next scene type. The value is NONE while the scene stays.
        return CmnMenu.GetInstance().getSceneType(mNext);
    }

    public override bool IsLive()
    {
        // Reports live only in the LIVE step. INIT, WAIT and SLEEP all report false.
        return mStep == STEP.LIVE;
    }
}
