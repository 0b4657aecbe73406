/*
 * Runs the "other" menu screen as a per-frame state machine. INIT requests the two GUI bundles and
 * the BGM. WAIT instantiates the GUI once the bundles are ready and the scene is active, wires
 * every button and hides all dialogs. LIVE handles return, download progress and dialog animation,
 * and SLEEP waits for the scene to be shown again. Click handlers only set mNext, mDL or
 * mDorbetorID, and Update acts on those fields on the next frame. A non-NONE mNext makes the scene
 * go to sleep, and NextScene maps it to the scene to load. updateDisp opens and closes dialogs by
 * comparing those fields with each Animation, and uses playAutomatically to mark a dialog as
 * opened.
 */
using System;
using UnityEngine;
/// <summary>
/// The "other" menu scene. mDL drives the download dialogs: 0 none, 1 confirm, 2 checking, 3
/// loading, 4 finished. mDorbetorID drives the login dialogs: 0 none, 1 not registered, 2
/// registered.
/// </summary>
public class SceneMenu : AbstractScene{
    /// <summary>
    /// Flow is INIT then WAIT then LIVE, after which LIVE and SLEEP alternate as the scene is
    /// hidden and shown.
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
    /// Bundle paths requested in INIT; WAIT instantiates them by their last path segment.
    /// </summary>
    private static readonly string[] LoadList = new string[]
    {
        "Menu/GUI/GUI_MenuTop",
        "Menu/GUI/GUI_MenuWin"
    };
    private SceneMenu.STEP mStep;
    /// <summary>
    /// Menu to leave for; NONE keeps the scene running, and any other value sends LIVE into SLEEP.
    /// </summary>
    private CmnMenu.MENU mNext;
    private int mDL;
    private int mDorbetorID;
    private GameObject mScene;
    private GameObject mGuiMenu;
    private GameObject mGuiWin;
    private Animation mGuiBlack;
    private Animation mGuiDL1;
    private Animation mGuiDL2;
    private Animation mGuiDL3;
    private Animation mGuiDL4;
    private Animation mGuiDorbetorID1;
    private Animation mGuiDorbetorID2;
    private UISprite mGuiDLCheck;
    private UISprite mGuiDLLoad;
    private UILabel mLblDLCheck;
    private UILabel mLblDLLoad;
    private GameObject mBadgeProfile;
    private GameObject mBadgeDL;
    /// <summary>
    /// Makes LIVE call CheckChangeDay once per stay; WAIT and SLEEP clear it so it runs again after
    /// each return.
    /// </summary>
    private bool mCheckChangeDay;
    private UILabel mLblDorbetorID;
    private GameObject mOtherWindow;
    /// <summary>
    /// True from the moment the other window's close animation starts until LIVE deactivates the
    /// window after the animation stops.
    /// </summary>
    private bool mOtherWindowAnim;
    public override void Initialize(){
        mStep = STEP.INIT;
        // The scene root is found by this class's name; its activeSelf decides loading priority,
        // waiting and sleeping.
        mScene = GameObject.Find(GetType().ToString());
        mNext = CmnMenu.MENU.NONE;
        mDL = 0;
        mDorbetorID = 0;
        mCheckChangeDay = false;
    }
    public override void Update(){
        switch (mStep)
        {
        case STEP.INIT:
            // The load priority passed depends on visibility: 0 when the scene is active, 99 when
            // it is not. WAIT changes it to 0 once the scene is shown.
            AssetUtil.LoadAssetBundles(SceneMenu.LoadList, base.GetType(), (!mScene.activeSelf) ? 99 : 0);
            AssetUtil.LoadSound("srb_bgm010", base.GetType(), (!mScene.activeSelf) ? 99 : 0);
            mStep = STEP.WAIT;
            break;
        case STEP.WAIT:
            // Nothing is instantiated while the scene is hidden, even if the bundles have finished
            // loading.
            if (!mScene.activeSelf)
            {
                break;
            }
            // Each frame the bundles are still loading while visible, the priority is set to 0 and
            // the loading window stays up.
            if (AssetUtil.IsLoadingAssetBundle(base.GetType()))
            {
                AssetUtil.ChangeLoadAssetBundlePriority(base.GetType(), 0);
                SceneManager.GetInstance().SetLoadingWindow(true);
            }
            else
            {
                SceneManager.GetInstance().SetLoadingWindow(false);
                DataManager.ClearNicknameAllData (false);
                mGuiMenu = AssetUtil.InstantiateAssetBundle("GUI_MenuTop");
                mGuiWin = AssetUtil.InstantiateAssetBundle("GUI_MenuWin");
                // UIPlaySound is stripped from both GUI roots; the handlers below play their
                // sounds through SoundManager instead.
                ProjectUtil.destroyComponent<UIPlaySound>(mGuiMenu.transform);
                ProjectUtil.destroyComponent<UIPlaySound>(mGuiWin.transform);
                mGuiBlack = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Blackover");
                mGuiDL1 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_game_update01");
                mGuiDL2 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_game_update02");
                mGuiDL3 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_game_update03");
                mGuiDL4 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_game_update04");
                mGuiDorbetorID1 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_SEGAIDrogin01");
                mGuiDorbetorID2 = ProjectUtil.GetComponentFromObj<Animation>(mGuiWin, "Window_SEGAIDrogin02");
                // The check dialog and the load dialog each hold their own gauge and percent
                // label, and LIVE writes progress into them.
                mGuiDLCheck = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL2.transform, "loadinggage_gage");
                mGuiDLLoad = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL3.transform, "loadinggage_gage");
                mLblDLCheck = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL2.transform, "num_percent");
                mLblDLLoad = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL3.transform, "num_percent");
                // Each badge is a child named "badge" under its button.
                mBadgeProfile = ProjectUtil.findObj(ProjectUtil.findObj(mGuiMenu.transform, "Btn_profile"), "badge").gameObject;
                mBadgeDL = ProjectUtil.findObj(ProjectUtil.findObj(mGuiMenu.transform, "Btn_download"), "badge").gameObject;
                mOtherWindow = ProjectUtil.findObj(mGuiMenu.transform, "Window_rule_credit").gameObject;
                mLblDorbetorID = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDorbetorID2.transform, "txt_SEGAID02");
                SoundManager.PlayBGM("srb_bgm010");
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_profile").onClick, ClickProfile);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_dorbetorID").onClick, ClickDorbetorID);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_itemall").onClick, ClickItem);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_scenarioall").onClick, ClickScenario);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_option").onClick, ClickOption);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_chat").onClick, ClickChat);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_download").onClick, ClickDownLoad);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_age").onClick, ClickChangeAge);
                EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_data").onClick, ClickDataTakeover);

                // These dialog buttons test mDL or mDorbetorID rather than btnOK, since btnOK is
                // false while any of these dialogs is open.
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform, "Btn_yes").onClick, ClickDL);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform, "Btn_no").onClick, ClickDLNo);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL2.transform, "Btn_no").onClick, ClickDLCancel);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL3.transform, "Btn_no").onClick, ClickDLCancel);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL4.transform, "Btn_yes").onClick, ClickDLClose);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID1.transform, "Btn_yes").onClick, ClickDorbetorIDTitle);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID1.transform, "Btn_no").onClick, ClickDorbetorIDNo);
				EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID2.transform, "Btn_yes").onClick, ClickDorbetorIDClose);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu.transform, "Btn_rule_credit").onClick, ClickOtherWindowOpen);
                EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mOtherWindow.transform, "Btn_Close").onClick, ClickOtherWindowClose);
                // txt_here is not a UIButton, so an NGUIOnClick is added to it; its handler
                // receives the clicked GameObject.
                NGUIOnClick component = ProjectUtil.findObj(mGuiDorbetorID2.transform, "txt_here").gameObject.AddComponent<NGUIOnClick>();
                component.add(ClickDorbetorIDHere);

				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_ask").onClick, ClickAsk);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mGuiMenu, "Btn_help").onClick, ClickHelp);

				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_credit").onClick, ClickCredit);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_rule").onClick, ClickRule);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_right").onClick, ClickRight);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_commercial").onClick, ClickCommercial);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_money").onClick, ClickMoney);
				EventDelegate.Add (ProjectUtil.GetComponentFromObj<UIButton> (mOtherWindow, "Btn_Policy").onClick, ClickPolicy);
                // Called only after every object needed from the bundles has been instantiated and
                // looked up.
                AssetUtil.UnloadAssetBundle(null, base.GetType(), false);
                mStep = STEP.LIVE;
                mOtherWindow.SetActive(false);
                mGuiBlack.gameObject.SetActive(false);
                mGuiDL1.gameObject.SetActive(false);
                mGuiDL2.gameObject.SetActive(false);
                mGuiDL3.gameObject.SetActive(false);
                mGuiDL4.gameObject.SetActive(false);
                ProjectUtil.findObj(mGuiDL1.transform, "txt_info04").gameObject.SetActive(false);
                mGuiDorbetorID1.gameObject.SetActive(false);
                mGuiDorbetorID2.gameObject.SetActive(false);
                mGuiDLCheck.fillAmount = mGuiDLLoad.fillAmount = 0f;
                mLblDLCheck.text = mLblDLLoad.text = string.Empty;
                // playAutomatically is used as an "opened by updateDisp" marker. Clearing it here
                // makes the first updateDisp treat every dialog as closed.
                mGuiBlack.playAutomatically = false;
                mGuiDL1.playAutomatically = mGuiDL2.playAutomatically = mGuiDL3.playAutomatically = mGuiDL4.playAutomatically = false;
                mGuiDorbetorID1.playAutomatically = mGuiDorbetorID2.playAutomatically = false;
                mDL = 0;
                mDorbetorID = 0;
                mBadgeProfile.SetActive(false);
                mBadgeDL.SetActive(false);
                mCheckChangeDay = false;
                // Picks the background: BgAll_New if anything in the second volume is cleared,
                // BgAll otherwise.
                bool flag = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
                ProjectUtil.findObj(mGuiMenu.transform, "BgAll").gameObject.SetActive(!flag);
                ProjectUtil.findObj(mGuiMenu.transform, "BgAll_New").gameObject.SetActive(flag);
                // Filling the label here lets ClickDorbetorID skip the request when an ID is
                // already known.
                mLblDorbetorID.text = DataManager.GetRegisetdDorbetorId();
            }
            break;
        case STEP.LIVE:
            if (CmnMenu.GetInstance().getReturn())
            {
                ClickReturn();
            }
            // The header title, info and return type are rewritten every frame while LIVE.
            CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
            CmnMenu.GetInstance().setTitle("その他");
			CmnMenu.GetInstance().setInfo("メニューを選択してください");
			// While any dialog or the other window is open, the common menu selection is cancelled
			// so it cannot move to another screen.
			if (mDL > 0 || mDorbetorID > 0 || mOtherWindow.activeSelf)
            {
                CmnMenu.GetInstance().cancelMenu();
            }
            // The common menu choice is read only when nothing is pending and no download or login
            // dialog is open.
            if (mNext == CmnMenu.MENU.NONE && mDL <= 0 && mDorbetorID <= 0)
            {
                mNext = CmnMenu.GetInstance().getMenu();
            }
            // Choosing this screen's own entry (ETCETRA) is ignored.
            if (mNext == CmnMenu.MENU.ETCETRA)
            {
                mNext = CmnMenu.MENU.NONE;
            }
            // The scene leaves when it is hidden or a menu is pending. If a download dialog state
            // is set, queued bundle loads are cancelled and the sleep timeout that ClickDL set to
            // NeverSleep is restored.
            if (!mScene.activeSelf || mNext != CmnMenu.MENU.NONE)
            {
                ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;
                IsEnd(true);
                mStep = STEP.SLEEP;
                if (mDL > 0)
                {
                    AssetManager.GetInstance().CancelAllAssetBundle();
                    Screen.sleepTimeout = SleepTimeout.SystemSetting;
                }
            }
            else
            {
                // Progress is polled only in the checking and loading states. A false result means
                // the work is done, so the state moves to finished (4). Otherwise the first
                // non-negative value picks the phase. Example: value = -1 and value2 = 0.42 gives
                // a load gauge of 0.42, a label of "42%" and mDL = 3.
                if (mDL > 1 && mDL < 4)
                {
                    float value = -1f;
                    float value2 = -1f;
                    if (!AssetManager.GetInstance().IsCheckLoadAllAssetBundle(ref value, ref value2))
                    {
                        Screen.sleepTimeout = SleepTimeout.SystemSetting;
                        mDL = 4;
                    }
                    else if (value >= 0f)
                    {
                        mGuiDLCheck.fillAmount = value;
                        mLblDLCheck.text = value.ToString("0%");
                        mDL = 2;
                    }
                    else if (value2 >= 0f)
                    {
                        mGuiDLLoad.fillAmount = value2;
                        mLblDLLoad.text = value2.ToString("0%");
                        mDL = 3;
                    }
                }
                // Runs after mDL may have changed, so dialog changes start in the same frame.
                updateDisp();
                mBadgeProfile.SetActive(DataManager.GetNicknameAllData() != null && DataManager.GetNicknameAllData().isDispNewBadge());
                // The download badge shows while the AssetManager prefs key is missing or 0.
                mBadgeDL.SetActive(PlayerPrefs.GetInt(AssetManager.PREFS_KEY, 0) == 0);
                if (!mCheckChangeDay)
                {
                    NetworkManager.GetInstance().CheckChangeDay();
                    mCheckChangeDay = true;
                }
                // The other window is deactivated only once its close animation has stopped.
                if (mOtherWindowAnim && !mOtherWindow.GetComponent<Animation>().isPlaying)
                {
                    mOtherWindow.SetActive(false);
                    mOtherWindowAnim = false;
                }
                // The other window is put on the "GUI" layer while the common web view is open,
                // and on the "CmnWindow" layer otherwise.
                if (mOtherWindow.activeSelf && CmnWindow.GetInstance().IsWebViewOpenActive)
                {
                    mOtherWindow.layer = LayerMask.NameToLayer("GUI");
                }
                else if (mOtherWindow.activeSelf)
                {
                    mOtherWindow.layer = LayerMask.NameToLayer("CmnWindow");
                }
                break;
            }
            break;
        case STEP.SLEEP:
            // Once shown again, the scene clears the pending menu, re-enables input, restarts the
            // BGM and hides every dialog at once without animation. Zeroing mDL and mDorbetorID
            // stops updateDisp from reopening them.
            if (mScene.activeSelf)
            {
                mNext = CmnMenu.MENU.NONE;
                IsEnd(false);
                ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;
                mStep = STEP.LIVE;
                SoundManager.PlayBGM("srb_bgm010");
                mDL = 0;
                mDorbetorID = 0;
                mGuiBlack.gameObject.SetActive(false);
                mGuiDL1.gameObject.SetActive(false);
                mGuiDL2.gameObject.SetActive(false);
                mGuiDL3.gameObject.SetActive(false);
                mGuiDL4.gameObject.SetActive(false);
                mGuiDorbetorID1.gameObject.SetActive(false);
                mGuiDorbetorID2.gameObject.SetActive(false);
                mCheckChangeDay = false;
            }
            break;
        }
    }
    /// <summary>
    /// bOpen is taken before any dialog changes, and it counts a dialog that is still closing. A
    /// new download dialog therefore waits until the previous one is fully deactivated. Example:
    /// when mDL goes from 2 to 3, dialog 2 starts closing this frame, and dialog 3 opens on the
    /// first frame after dialog 2 is deactivated.
    /// </summary>
    private void updateDisp()
    {
        bool bOpen = mGuiDL1.gameObject.activeSelf | mGuiDL2.gameObject.activeSelf | mGuiDL3.gameObject.activeSelf | mGuiDL4.gameObject.activeSelf;
        updateDispSub(mDL == 1, mGuiDL1, bOpen);
        updateDispSub(mDL == 2, mGuiDL2, bOpen);
        updateDispSub(mDL == 3, mGuiDL3, bOpen);
        updateDispSub(mDL == 4, mGuiDL4, bOpen);
        // The black overlay opens for any download state. When mDL returns to 0 it plays its close
        // animation, then deactivates once the animation stops.
        if (mDL > 0)
        {
            if (!mGuiBlack.gameObject.activeSelf || !mGuiBlack.playAutomatically)
            {
                mGuiBlack.gameObject.SetActive(true);
                mGuiBlack.Play("cmn_blackover_open");
                mGuiBlack.playAutomatically = true;
            }
        }
        else if (mGuiBlack.gameObject.activeSelf)
        {
            if (mGuiBlack.playAutomatically)
            {
                mGuiBlack.Play("cmn_blackover_close");
                mGuiBlack.playAutomatically = false;
            }
            else if (!mGuiBlack.isPlaying)
            {
                mGuiBlack.gameObject.SetActive(false);
            }
        }
        // The login dialogs open and close with the same marker pattern, but they do not wait for
        // each other and they use the black animation variants.
        if (mDorbetorID == 1)
        {
            if (!mGuiDorbetorID1.gameObject.activeSelf || !mGuiDorbetorID1.playAutomatically)
            {
                mGuiDorbetorID1.gameObject.SetActive(true);
                mGuiDorbetorID1.Play("cmn_window_open_black");
                mGuiDorbetorID1.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null);
            }
        }
        else if (mGuiDorbetorID1.gameObject.activeSelf)
        {
            if (mGuiDorbetorID1.playAutomatically)
            {
                mGuiDorbetorID1.Play("cmn_window_close_black");
                mGuiDorbetorID1.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null);
            }
            else if (!mGuiDorbetorID1.isPlaying)
            {
                mGuiDorbetorID1.gameObject.SetActive(false);
            }
        }
        if (mDorbetorID == 2)
        {
            if (!mGuiDorbetorID2.gameObject.activeSelf || !mGuiDorbetorID2.playAutomatically)
            {
                mGuiDorbetorID2.gameObject.SetActive(true);
                mGuiDorbetorID2.Play("cmn_window_open_black");
                mGuiDorbetorID2.playAutomatically = true;
                SoundManager.Play("srb_se_dialog_disp", false, null);
            }
            // Refreshed every frame so the ID appears once the request sent from ClickDorbetorID
            // completes.
            mLblDorbetorID.text = DataManager.GetRegisetdDorbetorId();
        }
        else if (mGuiDorbetorID2.gameObject.activeSelf)
        {
            if (mGuiDorbetorID2.playAutomatically)
            {
                mGuiDorbetorID2.Play("cmn_window_close_black");
                mGuiDorbetorID2.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null);
            }
            else if (!mGuiDorbetorID2.isPlaying)
            {
                mGuiDorbetorID2.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// b says whether dialog a should show, and o says whether any download dialog was active at
    /// the start of the frame. Opening is held back while o is true. A dialog that is closing keeps
    /// o true, so it cannot reopen until it is deactivated.
    /// </summary>
    private void updateDispSub(bool b, Animation a, bool o)
    {
        if (b)
        {
			if (!a.gameObject.activeSelf || !a.playAutomatically)
            {
				if (o == false)
                {
					a.gameObject.SetActive(true);
					// If the black overlay is already up, the dialog is switching from another
					// one, so the Ver02 open animation is used.
					a.Play (mGuiBlack.gameObject.activeSelf ? "cmn_window_open_clear_Ver02" : "cmn_window_open_clear");
                    a.playAutomatically = true;
                    SoundManager.Play("srb_se_dialog_disp", false, null);
                }
            }
        }
        else if (a.gameObject.activeSelf)
        {
            if (a.playAutomatically)
            {
				// A nonzero mDL means another download dialog follows, so the Ver02 close
				// animation is chosen; otherwise the plain close is used.
				a.Play (mDL > 0 ? "cmn_window_close_clear_Ver02" : "cmn_window_close_clear");
                a.playAutomatically = false;
                SoundManager.Play("srb_se_dialog_close", false, null);
            }
            else if (!a.isPlaying)
            {
                a.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Ignored while a common window is active. The return press closes the first open layer in
    /// this order: download dialog, login dialog, other window. If none is open, it goes home.
    /// Loads are cancelled only in the checking and loading states.
    /// </summary>
    private void ClickReturn()
    {
        if (CmnWindow.GetInstance().isActive())
        {
            return;
        }
        if (mDL > 0)
        {
            if (mDL > 1 && mDL < 4)
            {
                AssetManager.GetInstance().CancelAllAssetBundle();
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
            mDL = 0;
            SoundManager.Play("srb_se_cancel", false, null);
        }
        else if (mDorbetorID > 0)
        {
            mDorbetorID = 0;
            SoundManager.Play("srb_se_cancel", false, null);
        }
        else if (mOtherWindow.activeSelf)
        {
            ClickOtherWindowClose();
        }
        else
        {
            mNext = CmnMenu.MENU.HOME;
        }
    }
    /// <summary>
    /// Gate for the main menu buttons. mOtherWindow is not part of it, so the other window's own
    /// buttons still work while it is open.
    /// </summary>
    private bool btnOK()
    {
        return mNext == CmnMenu.MENU.NONE && mDL <= 0 && mDorbetorID <= 0 && !CmnMenu.GetInstance().isMenu() && !CmnWindow.GetInstance().isActive();
    }
    private void ClickOtherWindowOpen()
    {
        if (btnOK())
        {
            mOtherWindow.SetActive(true);
            SoundManager.Play("srb_se_dialog_disp", false, null);
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    /// <summary>
    /// Only starts the close animation; LIVE deactivates the window when the animation ends.
    /// </summary>
    private void ClickOtherWindowClose()
    {
        mOtherWindowAnim = true;
        mOtherWindow.GetComponent<Animation>().Play("cmn_window_close_black");
        SoundManager.Play("srb_se_dialog_close", false, null);
    }
	private void ClickChangeAge() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowAge(true, CmnWindowAge.TYPE.CHANGE_AGE);
			SoundManager.Play ("srb_se_click", false, null);
		}
	}
    private void ClickProfile()
    {
        if (btnOK())
        {
            mNext = CmnMenu.MENU.PROFILE;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    /// <summary>
    /// Acts only from the confirm state; the screen is kept awake until the download finishes or is
    /// cancelled.
    /// </summary>
    private void ClickDL()
    {
        if (mDL == 1)
        {
            AssetManager.GetInstance().CheckLoadAllAssetBundle();
            mDL = 2;
            SoundManager.Play("srb_se_decide", false, null);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
    /// <summary>
    /// Shared by the Btn_no buttons of the check and load dialogs.
    /// </summary>
    private void ClickDLCancel()
    {
        if (mDL > 0)
        {
            AssetManager.GetInstance().CancelAllAssetBundle();
            mDL = 0;
            SoundManager.Play("srb_se_cancel", false, null);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
    /// <summary>
    /// The confirm dialog has nothing loading, so no cancel call is needed.
    /// </summary>
    private void ClickDLNo()
    {
        if (mDL > 0)
        {
            mDL = 0;
            SoundManager.Play("srb_se_cancel", false, null);
        }
    }
    private void ClickDLClose()
    {
        if (mDL > 0)
        {
            mDL = 0;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    /// <summary>
    /// The registration state picks the dialog: 1 if not registered, 2 if registered. The ID is
    /// requested only when the label is empty, and updateDisp fills the label in later.
    /// </summary>
    private void ClickDorbetorID()
    {
        if (btnOK())
        {
            mDorbetorID = ((!DataManager.IsRegistDorbetorId()) ? 1 : 2);
            SoundManager.Play("srb_se_click", false, null);
            if (mDorbetorID == 2 && string.IsNullOrEmpty(mLblDorbetorID.text))
            {
                DataManager.RequestRegisetdDorbetorId();
            }
        }
    }
    private void ClickDorbetorIDClose()
    {
        if (mDorbetorID > 0)
        {
            mDorbetorID = 0;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    private void ClickDorbetorIDNo()
    {
        if (mDorbetorID > 0)
        {
            mDorbetorID = 0;
            SoundManager.Play("srb_se_cancel", false, null);
        }
    }
    /// <summary>
    /// Not gated by btnOK because the login dialog is open. Setting mNext makes LIVE go to sleep on
    /// the next frame even with the dialog still set.
    /// </summary>
    private void ClickDorbetorIDTitle()
    {
        if (mNext == CmnMenu.MENU.NONE)
        {
            mNext = CmnMenu.MENU.TITLE;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    private void ClickDataTakeover()
    {
        if (btnOK())
        {
            CmnWindow.OpenURL("takeover/");
        }
    }
    private void ClickItem()
    {
        if (btnOK())
        {
            mNext = CmnMenu.MENU.ITEM;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    private void ClickScenario()
    {
        if (btnOK())
        {
            mNext = CmnMenu.MENU.RECOLLECT;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    private void ClickOption()
    {
        if (btnOK())
        {
            mNext = CmnMenu.MENU.OPTION;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    private void ClickChat()
    {
        if (btnOK())
        {
            mNext = CmnMenu.MENU.CHATCSTM;
            SoundManager.Play("srb_se_click", false, null);
        }
    }
    /// <summary>
    /// Opens the confirm dialog and fills its size line from the total asset size, formatted by
    /// SizeCalcManager.
    /// </summary>
    private void ClickDownLoad()
    {
        if (btnOK())
        {
            mDL = 1;
            long allSize = AssetManager.GetInstance().GetLoadAllAssetSize();
            string sizeStr = SizeCalcManager.GetInstance().GetSizeStr(allSize, SizeCalcManager.DrawSize.DrawSize_Auto);
            UILabel uILabel = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL1.transform, "txt_info05");
            uILabel.text = "(最大約 " + sizeStr + ")";
            SoundManager.Play("srb_se_click", false, null);
        }
    }
	private void ClickAsk() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "support/index.do", "お問い合わせ");
			SoundManager.Play("srb_se_click", false, null);
		}
	}
	private void ClickCredit() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "credit/index.do", "クレジット");
			SoundManager.Play("srb_se_click", false, null);
		}
	}
	private void ClickHelp() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "help/index.do", "ヘルプ");
			SoundManager.Play("srb_se_click", false, null);
		}
	}
	private void ClickData() {
		if (btnOK ()) {
			CmnWindow.OpenURL ("takeover/");
		}
	}
	private void ClickCommercial() {
		if (btnOK ()) {
			CmnWindow.OpenURL ("tokutei/");
		}
	}
	private void ClickMoney() {
		if (btnOK ()) {
			CmnWindow.OpenURL ("shikin/");
		}
	}
	private void ClickRule() {
		if (btnOK ()) {
			CmnWindow.OpenURL ("kiyaku/");
		}
	}
	private void ClickPolicy() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "https://privacypolicy.example/jp/", "プライバシーポリシー",true);
		}
	}
	private void ClickRight() {
		if (btnOK ()) {
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "copy/index.do", "権利表記");
			SoundManager.Play("srb_se_click", false, null);
		}
	}
    /// <summary>
    /// Bound to txt_here in the registered dialog and not gated by btnOK.
    /// </summary>
    private void ClickDorbetorIDHere(GameObject obj)
    {
        CmnWindow.OpenURL("segaid_gw/");
    }
    public override Type NextScene()
    {
        // The pending menu is mapped to a scene type through CmnMenu.
        return CmnMenu.GetInstance().getSceneType(mNext);
    }
    public override bool IsLive()
    {
        return mStep == STEP.LIVE;
    }
}
