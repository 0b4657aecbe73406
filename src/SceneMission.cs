/*
 * Runs a mission list screen as a step machine driven from Update: INIT starts the bundle loads,
 * WAIT holds a loading window until they finish and then builds the GUI, LIVE handles navigation,
 * reward claims and tab display, and SLEEP waits for the scene object to come back and rebuilds.
 * makeMission creates one bar per mission into four per-tab lists, and updateMission moves bars
 * between the scroll view and a hidden holder depending on scroll position. The click handlers
 * only set fields (mSel, mMission, mNext), and Update acts on them on a later frame. btnOK blocks
 * input while any of those requests, the menu or a window is pending.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SceneMission : AbstractScene
{
	/// <summary>
	/// Scene to leave for; NONE while staying. It is set by the return key, the common menu or the
	/// present button, and NextScene maps it to a scene type.
	/// </summary>
	private CmnMenu.MENU mNext;
	private SceneMission.STEP mStep;
	/// <summary>
	/// Tab currently built and shown. NONE makes the LIVE step rebuild every bar through
	/// makeMission.
	/// </summary>
	private SceneMission.MODE mMode;
	/// <summary>
	/// Tab requested by a click or by makeMission; when it differs from mMode, the LIVE step
	/// switches to it.
	/// </summary>
	private SceneMission.MODE mSel;

	/// <summary>
	/// Ids still to be claimed; null when no claim is in progress, which btnOK requires before
	/// taking input.
	/// </summary>
	private List<int> mMission;
	private bool mReq;

	/// <summary>
	/// Set by makeMission when a tab has at least one cleared mission; together they enable the
	/// claim-all button.
	/// </summary>
	private bool mMissionNormalClear;
	private bool mMissionDailyClear;
	private bool mMissionWeeklyClear;
	private bool mMissionSpecialClear;

	/// <summary>
	/// Vertical pitch of one bar. makeMission spaces bars by it and setMission sizes the scroll
	/// content from it.
	/// </summary>
	private float mBarSize;
	private GameObject mScene;
	private GameObject mGuiMission;
	private UICamera mGuiCamera;
	private GameObject mBarMission;
	private GameObject mCardIcon;
	private HsScroll mScrMission;
	private NGUIToggle mBtnMissionNormal;
	private NGUIToggle mBtnMissionDaily;
	private NGUIToggle mBtnMissionWeekly;
	private NGUIToggle mBtnMissionSpecial;
	private UIButton mBtnAll;
	private UILabel mInfo;
	/// <summary>
	/// Label text as loaded from the prefab, captured before anything changes it, so it can be
	/// restored.
	/// </summary>
	private string mInfoClr;
	private string mInfoNone;
	/// <summary>
	/// Per-tab badge marks for cleared missions, then per-tab marks for new ones, all found under
	/// the tab toggles.
	/// </summary>
	private GameObject mClearNormal;
	private GameObject mClearDaily;
	private GameObject mClearWeekly;
	private GameObject mClearSpecial;
	private GameObject mNewNormal;
	private GameObject mNewDaily;
	private GameObject mNewWeekly;
	private GameObject mNewSpecial;

	/// <summary>
	/// Bars per tab, cleared missions first, placed top to bottom in list order.
	/// </summary>
	private List<Transform> mMissionNormalList;
	private List<Transform> mMissionDailyList;
	private List<Transform> mMissionWeeklyList;
	private List<Transform> mMissionSpecialList;

	/// <summary>
	/// Inactive holder for the bar and card templates and for any bar not currently inside the
	/// scroll window, which keeps them all hidden.
	/// </summary>
	private GameObject mUnUse;

	private enum STEP
	{
		INIT,
		WAIT,
		LIVE,
		SLEEP,
		NONE
	}

	private enum MODE
	{
		NONE,
		NORMAL,
		DAILY,
		WEEKLY,
		SPECIAL
	}

	public override void Initialize()
	{
		this.mNext = CmnMenu.MENU.NONE;
		this.mStep = SceneMission.STEP.INIT;
		this.mSel = SceneMission.MODE.NONE;
		this.mMode = SceneMission.MODE.NONE;
		this.mMission = null;
		this.mReq = false;
		// The scene root is looked up by this class's type name, so a GameObject with that exact
		// name must exist.
		this.mScene = GameObject.Find(base.GetType().ToString());
		this.mBarSize = 150f;
	}

	public override void Update()
	{
		switch (this.mStep)
		{
		case SceneMission.STEP.INIT:
			// Priority 99 is used while the scene object is inactive and 0 once it is active. Both
			// loads are tagged with this type so they can be checked and unloaded as a group.
			AssetUtil.LoadAssetBundleAll("Mission/GUI", base.GetType(), (!this.mScene.activeSelf) ? 99 : 0);
			AssetUtil.LoadAssetBundle("CardAll/Card_Icon", base.GetType(), (!this.mScene.activeSelf) ? 99 : 0);
			this.mStep = SceneMission.STEP.WAIT;
			break;
		case SceneMission.STEP.WAIT:
		{
			bool loading = false;
			// While inactive the loads go on at the low priority and the loading window is left
			// alone.
			if (!this.mScene.activeSelf)
			{
				break;
			}
			if (AssetUtil.IsLoadingAssetBundle(base.GetType()))
			{
				// Once the scene is visible, any load still running is raised to priority 0 behind
				// the loading window.
				AssetUtil.ChangeLoadAssetBundlePriority(base.GetType(), 0);
				SceneManager.GetInstance().SetLoadingWindow(true);
				loading = true;
			}
			else
			{
				SceneManager.GetInstance().SetLoadingWindow(false);
			}
			if (loading)
			{
				break;
			}
			// The GUI is built before the data is requested, so clrMission has widgets to reset;
			// the LIVE step then waits until mission data exists.
			this.initAsset();

			DataManager.InitMissionAllData(true);
			this.clrMission();
			AssetUtil.UnloadAssetBundle(null, base.GetType(), true);
			this.mStep = SceneMission.STEP.LIVE;
			break;
		}
		case SceneMission.STEP.LIVE:
			// Nothing happens until the mission data requested in WAIT or SLEEP is present.
			if (DataManager.GetMissionAllData() == null)
			{
				break;
			}
			if (CmnWindow.GetInstance().isActive())
			{
				// Pressing OK on an open window calls SetWindowContents with false and placeholder
				// texts, the counterpart of the true call that opens the reward notice below.
				if (CmnWindow.GetInstance().BtnOK)
				{
					CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
			}
			else if (CmnMenu.GetInstance().getReturn() && this.mMission == null && this.mNext == CmnMenu.MENU.NONE)
			{
				this.mNext = CmnMenu.MENU.HOME;
			}
			// Otherwise any selection from the common menu becomes the next scene; if that is NONE
			// the scene stays.
			if (this.mMission == null && this.mNext == CmnMenu.MENU.NONE && !CmnWindow.GetInstance().isActive())
			{
				this.mNext = CmnMenu.GetInstance().getMenu();
			}
			// Leaving, or the scene object being switched off from outside, ends the scene and
			// disables its camera until SLEEP sees the object active again.
			if (!this.mScene.activeSelf || this.mNext != CmnMenu.MENU.NONE)
			{
				this.IsEnd(true);
				this.mGuiCamera.enabled = false;
				this.mStep = SceneMission.STEP.SLEEP;
			}
			else
			{
				CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
				CmnMenu.GetInstance().setTitle("ミッション");
				CmnMenu.GetInstance().setInfo("ミッションの確認ができます");
				// mMission is the claim queue, with one id sent per pass. mReq false means nothing
				// has been sent yet for this queue. Otherwise a further id is taken once the last
				// reply has set a status (MissionAllData resets it to 0 before each send).
				if (this.mMission != null && (!this.mReq || DataManager.GetMissionAllData().missionResponseStatus != 0) && !CmnWindow.GetInstance().isActive())
				{
					// Worked trace for a queue of [5, 9]: the first pass sends 5; once its reply
					// sets a status, 9 is sent; after the next reply the queue is empty and the
					// else branch below runs.
					if (this.mMission.Count > 0)
					{
						DataManager.SetMissionClearRequest(this.mMission[0]);
						this.mMission.RemoveAt(0);
						this.mReq = true;
					}
					else
					{
						this.mMission = null;
						this.mReq = false;
						// Keeping the current tab in mSel and setting mMode to NONE makes the next
						// lines rebuild every bar with fresh data while staying on that tab,
						// because makeMission only picks a tab when mSel is NONE.
						this.mSel = this.mMode;
						this.mMode = SceneMission.MODE.NONE;
						CmnWindow.GetInstance().SetWindowContents(true, "報酬受け取り", "報酬はプレゼントに贈られました", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					}
				}
				// Runs on entry and after each finished claim; it may also set mSel to a default
				// tab.
				if (this.mMode == SceneMission.MODE.NONE)
				{
					this.makeMission();
				}
				if (this.mSel != this.mMode)
				{
					// mMode is assigned inside the condition, before any set call, because
					// setMission reads mMode to choose the info text.
					if ((this.mMode = this.mSel) == SceneMission.MODE.NORMAL)
					{
						this.setMissionNormal();
					}
					else if (this.mMode == SceneMission.MODE.DAILY)
					{
						this.setMissionDaily();
					}
					else if (this.mMode == SceneMission.MODE.WEEKLY)
					{
						this.setMissionWeekly();
					}
					else
					{
						// Also catches any mode not listed above; makeMission leaves mSel set to a
						// real tab, so NONE does not reach here.
						this.setMissionSpecial();
					}
					// Claim-all is enabled when any tab, not only the shown one, has a cleared
					// mission.
					this.mBtnAll.isEnabled = (this.mMissionNormalClear || this.mMissionDailyClear || this.mMissionWeeklyClear || this.mMissionSpecialClear);
					this.setBadge();
				}
				// Runs every frame so bars enter and leave the scroll view as the user scrolls.
				if (this.mMode == SceneMission.MODE.NORMAL)
				{
					this.updateMission(this.mMissionNormalList);
				}
				else if (this.mMode == SceneMission.MODE.DAILY)
				{
					this.updateMission(this.mMissionDailyList);
				}
				else if (this.mMode == SceneMission.MODE.WEEKLY)
				{
					this.updateMission(this.mMissionWeeklyList);
				}
				else
				{
					this.updateMission(this.mMissionSpecialList);
				}
			}
			break;
		case SceneMission.STEP.SLEEP:
			// The GUI is kept while asleep, so on return the step goes straight to LIVE. Both
			// modes set to NONE rebuild the bars and pick the default tab again from fresh data.
			if (!this.mScene.activeSelf)
			{
				break;
			}
			this.mNext = CmnMenu.MENU.NONE;
			this.IsEnd(false);
			this.mGuiCamera.enabled = true;
			this.mStep = SceneMission.STEP.LIVE;
			this.mSel = SceneMission.MODE.NONE;
			this.mMode = SceneMission.MODE.NONE;
			DataManager.InitMissionAllData(true);
			this.clrMission();
			break;
		}
	}

	/// <summary>
	/// Instantiates the screen, a bar template and a card icon template, parks both templates under
	/// the inactive UnUse holder for cloning, and wires every button. Sound components are removed
	/// from the GUI and the bar so that only the handlers in this class play click sounds. The
	/// background variant depends on whether any quest of the second volume is cleared.
	/// </summary>
	private void initAsset()
	{
		this.mGuiMission = AssetUtil.InstantiateAssetBundle("GUI_Mission", this.mScene.transform);
		bool clearedSecond = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
		ProjectUtil.findObj(this.mGuiMission.transform, "BgAll").gameObject.SetActive(!clearedSecond);
		ProjectUtil.findObj(this.mGuiMission.transform, "BgAll_New").gameObject.SetActive(clearedSecond);
		this.mBarMission = AssetUtil.InstantiateAssetBundle("Mission_Btn_ListBar", this.mScene.transform);
		this.mCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", this.mScene.transform);
		this.mUnUse = new GameObject("UnUse");
		ProjectUtil.destroyComponent<UIPlaySound>(this.mGuiMission.transform);
		ProjectUtil.destroyComponent<UIPlaySound>(this.mBarMission.transform);
		this.mUnUse.SetActive(false);
		this.mUnUse.transform.parent = this.mScene.transform;
		// Passing false keeps each template's local transform when it is reparented.
		this.mBarMission.transform.SetParent(this.mUnUse.transform, false);
		this.mCardIcon.transform.SetParent(this.mUnUse.transform, false);
		this.mGuiCamera = ProjectUtil.GetComponentFromObj<UICamera>(this.mGuiMission, "UICamera");
		this.mScrMission = ProjectUtil.findObj(this.mGuiMission.transform, "ScrollView").gameObject.AddComponent<HsScroll>();
		this.mScrMission.setMovement(HsScroll.MOVEMENT.VERTICAL);
		this.mScrMission.setOff(300f);
		// Drag scroll is added to the bar and its get button so that dragging on a bar still
		// scrolls the list.
		this.mBarMission.AddComponent<HsDragScroll>();
		ProjectUtil.findObj(this.mBarMission.transform, "Btn_get").gameObject.AddComponent<HsDragScroll>();
		ProjectUtil.findObj(this.mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
		// The card template keeps only the card face: these overlays and its drag and collider
		// components are removed, so icons cloned from it show the reward and take no input.
		ProjectUtil.destroyObj(this.mCardIcon.transform, "Auth_Limitover");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "Auth_Limitover_color");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "num_lv");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "fnt_get");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "wakeup");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "gacha_info");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "AcceInfo");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "SkllLv");
		ProjectUtil.destroyObj(this.mCardIcon.transform, "mark_explus");
		ProjectUtil.destroyComponent<UIDragScrollView>(this.mCardIcon.transform);
		ProjectUtil.destroyComponent<BoxCollider>(this.mCardIcon.transform);
		this.mBtnMissionNormal = ProjectUtil.findObj(this.mGuiMission.transform, "Btn_Normal").gameObject.AddComponent<NGUIToggle>();
		this.mBtnMissionDaily = ProjectUtil.findObj(this.mGuiMission.transform, "Btn_Daily").gameObject.AddComponent<NGUIToggle>();
		this.mBtnMissionWeekly = ProjectUtil.findObj(this.mGuiMission.transform, "Btn_Weekly").gameObject.AddComponent<NGUIToggle>();
		this.mBtnMissionSpecial = ProjectUtil.findObj(this.mGuiMission.transform, "Btn_Special").gameObject.AddComponent<NGUIToggle>();
		this.mBtnMissionNormal.add(new NGUIToggle.Callback(this.ClickMissionNormal));
		this.mBtnMissionDaily.add(new NGUIToggle.Callback(this.ClickMissionDaily));
		this.mBtnMissionWeekly.add(new NGUIToggle.Callback(this.ClickMissionWeekly));
		this.mBtnMissionSpecial.add(new NGUIToggle.Callback(this.ClickMissionSpecial));
		this.mBtnAll = ProjectUtil.GetComponentFromObj<UIButton>(this.mGuiMission, "Btn_getall");
		EventDelegate.Add(this.mBtnAll.onClick, new EventDelegate.Callback(this.ClickAll));
		UIButton btnPresent = ProjectUtil.GetComponentFromObj<UIButton>(this.mGuiMission, "Btn_present");
		EventDelegate.Add(btnPresent.onClick, new EventDelegate.Callback(this.ClickPresent));
		this.mInfo = ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMission.transform, "txt_information");
		// Read here, while the label still holds its prefab text.
		this.mInfoClr = this.mInfo.text;
		this.mInfoNone = "挑戦できるミッションはありません";
		this.mClearNormal = ProjectUtil.findObj(this.mBtnMissionNormal.transform, "mark_badge").gameObject;
		this.mClearDaily = ProjectUtil.findObj(this.mBtnMissionDaily.transform, "mark_badge").gameObject;
		this.mClearWeekly = ProjectUtil.findObj(this.mBtnMissionWeekly.transform, "mark_badge").gameObject;
		this.mClearSpecial = ProjectUtil.findObj(this.mBtnMissionSpecial.transform, "mark_badge").gameObject;
		this.mNewNormal = ProjectUtil.findObj(this.mBtnMissionNormal.transform, "mark_new").gameObject;
		this.mNewDaily = ProjectUtil.findObj(this.mBtnMissionDaily.transform, "mark_new").gameObject;
		this.mNewWeekly = ProjectUtil.findObj(this.mBtnMissionWeekly.transform, "mark_new").gameObject;
		this.mNewSpecial = ProjectUtil.findObj(this.mBtnMissionSpecial.transform, "mark_new").gameObject;
		this.mSel = SceneMission.MODE.NONE;
		this.mMode = SceneMission.MODE.NONE;
		this.mMissionNormalList = new List<Transform>();
		this.mMissionDailyList = new List<Transform>();
		this.mMissionWeeklyList = new List<Transform>();
		this.mMissionSpecialList = new List<Transform>();
	}

	/// <summary>
	/// Destroys every bar and hides all badges, the info label and claim-all. It is called right
	/// after new data is requested, so stale bars never show while the LIVE step waits.
	/// </summary>
	private void clrMission()
	{
		foreach (Transform bar in this.mMissionNormalList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionNormalList.Clear();
		foreach (Transform bar in this.mMissionDailyList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionDailyList.Clear();
		foreach (Transform bar in this.mMissionWeeklyList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionWeeklyList.Clear();
		foreach (Transform bar in this.mMissionSpecialList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionSpecialList.Clear();
		this.mInfo.gameObject.SetActive(false);
		this.mBtnAll.isEnabled = false;
		this.mClearNormal.SetActive(false);
		this.mClearDaily.SetActive(false);
		this.mClearWeekly.SetActive(false);
		this.mClearSpecial.SetActive(false);
		this.mNewNormal.SetActive(false);
		this.mNewDaily.SetActive(false);
		this.mNewWeekly.SetActive(false);
		this.mNewSpecial.SetActive(false);
		this.mMissionNormalList = new List<Transform>();
		this.mMissionDailyList = new List<Transform>();
		this.mMissionWeeklyList = new List<Transform>();
		this.mMissionSpecialList = new List<Transform>();
	}

	/// <summary>
	/// Bars whose y chkIn accepts are placed under the scroll view and the rest go back to UnUse.
	/// The parent is compared first so SetParent runs only on a change. Bars of other tabs are not
	/// in the list and stay where setMission put them.
	/// </summary>
	private void updateMission(List<Transform> lst)
	{
		foreach (Transform bar in lst)
		{
			if (this.mScrMission.chkIn(bar.localPosition.y, 0f))
			{
				if (bar.parent != this.mScrMission.transform)
				{
					bar.SetParent(this.mScrMission.transform, false);
				}
			}
			else if (bar.parent == this.mScrMission.transform)
			{
				bar.SetParent(this.mUnUse.transform, false);
			}
		}
	}

	/// <summary>
	/// Hides the bars of all four tabs, then sizes the scroll content for the new tab and scrolls
	/// to the top. For example, 4 bars give 150 × 4 + 50 = 650.
	/// </summary>
	private void setMission(int cnt)
	{
		foreach (Transform bar in this.mMissionNormalList)
		{
			bar.SetParent(this.mUnUse.transform, false);
		}
		foreach (Transform bar in this.mMissionDailyList)
		{
			bar.SetParent(this.mUnUse.transform, false);
		}
		foreach (Transform bar in this.mMissionWeeklyList)
		{
			bar.SetParent(this.mUnUse.transform, false);
		}
		foreach (Transform bar in this.mMissionSpecialList)
		{
			bar.SetParent(this.mUnUse.transform, false);
		}
		this.mScrMission.Reset();
		this.mScrMission.setSize(this.mBarSize * (float)cnt + 50f);
		this.mScrMission.resetScroll(0f);
		// The info label shows only when the tab has no bars. On the special tab with no limited
		// mission enabled at the current time it shows mInfoNone, otherwise the prefab text.
		this.mInfo.gameObject.SetActive(cnt <= 0);
		this.mInfo.text = ((this.mMode != SceneMission.MODE.SPECIAL || DataManager.GetMissionAllData().IsEnableLimitedMission(TimeManager.Now)) ? this.mInfoClr : this.mInfoNone);
	}

	/// <summary>
	/// This and the three methods below lay out their tab's bar count and set the toggles so only
	/// that tab is on.
	/// </summary>
	private void setMissionNormal()
	{
		this.setMission(this.mMissionNormalList.Count);
		this.mBtnMissionNormal.set(true);
		this.mBtnMissionDaily.set(false);
		this.mBtnMissionWeekly.set(false);
		this.mBtnMissionSpecial.set(false);
	}

	private void setMissionDaily()
	{
		this.setMission(this.mMissionDailyList.Count);
		this.mBtnMissionDaily.set(true);
		this.mBtnMissionNormal.set(false);
		this.mBtnMissionWeekly.set(false);
		this.mBtnMissionSpecial.set(false);
	}

	private void setMissionWeekly()
	{
		this.setMission(this.mMissionWeeklyList.Count);
		this.mBtnMissionWeekly.set(true);
		this.mBtnMissionNormal.set(false);
		this.mBtnMissionDaily.set(false);
		this.mBtnMissionSpecial.set(false);
	}

	private void setMissionSpecial()
	{
		this.setMission(this.mMissionSpecialList.Count);
		this.mBtnMissionSpecial.set(true);
		this.mBtnMissionNormal.set(false);
		this.mBtnMissionDaily.set(false);
		this.mBtnMissionWeekly.set(false);
	}

	/// <summary>
	/// Rebuilds all four lists from the mission data. For each category in turn (limited, daily,
	/// weekly, default) cleared missions are placed first, then the rest, stepping down from half a
	/// bar below the top. Example: two cleared missions and one uncleared land at y -75, -225 and
	/// -375. The first category that has a cleared mission sets mSel if it is still NONE, so
	/// special wins over daily, weekly and normal. Missions in any other category get no bar.
	/// </summary>
	private void makeMission()
	{
		foreach (Transform bar in this.mMissionNormalList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionNormalList.Clear();
		foreach (Transform bar in this.mMissionDailyList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionDailyList.Clear();
		foreach (Transform bar in this.mMissionWeeklyList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionWeeklyList.Clear();
		foreach (Transform bar in this.mMissionSpecialList)
		{
			ProjectUtil.destroyObj(bar.gameObject);
		}
		this.mMissionSpecialList.Clear();
		this.mMissionNormalList = new List<Transform>();
		this.mMissionDailyList = new List<Transform>();
		this.mMissionWeeklyList = new List<Transform>();
		this.mMissionSpecialList = new List<Transform>();
		this.mMissionNormalClear = false;
		this.mMissionDailyClear = false;
		this.mMissionWeeklyClear = false;
		this.mMissionSpecialClear = false;
		// Each category restarts at this position because each tab has its own list and layout.
		float posY = -this.mBarSize * 0.5f;
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.LIMITED)
			{
				continue;
			}
			if (!md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionSpecialList.Add(bar);
			this.mMissionSpecialClear = true;
			if (this.mSel == SceneMission.MODE.NONE)
			{
				this.mSel = SceneMission.MODE.SPECIAL;
			}
		}
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.LIMITED)
			{
				continue;
			}
			if (md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionSpecialList.Add(bar);
		}
		posY = -this.mBarSize * 0.5f;
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.DAILY)
			{
				continue;
			}
			if (!md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionDailyList.Add(bar);
			this.mMissionDailyClear = true;
			if (this.mSel == SceneMission.MODE.NONE)
			{
				this.mSel = SceneMission.MODE.DAILY;
			}
		}
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.DAILY)
			{
				continue;
			}
			if (md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionDailyList.Add(bar);
		}
		posY = -this.mBarSize * 0.5f;
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.WEEKLY)
			{
				continue;
			}
			if (!md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionWeeklyList.Add(bar);
			this.mMissionWeeklyClear = true;
			if (this.mSel == SceneMission.MODE.NONE)
			{
				this.mSel = SceneMission.MODE.WEEKLY;
			}
		}
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.WEEKLY)
			{
				continue;
			}
			if (md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionWeeklyList.Add(bar);
		}
		posY = -this.mBarSize * 0.5f;
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.DEFAULT)
			{
				continue;
			}
			if (!md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionNormalList.Add(bar);
			this.mMissionNormalClear = true;
			if (this.mSel == SceneMission.MODE.NONE)
			{
				this.mSel = SceneMission.MODE.NORMAL;
			}
		}
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.category != MissionOneData.Category.DEFAULT)
			{
				continue;
			}
			if (md.isClear())
			{
				continue;
			}
			Transform bar = this.makeMissionInfo(md);
			bar.localPosition = new Vector3(0f, posY, 0f);
			posY -= this.mBarSize;
			this.mMissionNormalList.Add(bar);
		}
		// If no mission is cleared and no tab is chosen, the default tab is daily once TutorialNo
		// is at least TD_MultiQuestOpenEnd, and normal before that.
		if (this.mSel == SceneMission.MODE.NONE)
		{
			this.mSel = ((DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_MultiQuestOpenEnd) ? SceneMission.MODE.DAILY : SceneMission.MODE.NORMAL);
		}
	}

	/// <summary>
	/// Clones the bar template and fills it from one mission. The bar is named with the mission id,
	/// which ClickGet parses back from the get button's parent name, so Btn_get must stay a direct
	/// child of the bar.
	/// </summary>
	private Transform makeMissionInfo(MissionOneData md)
	{
		Transform bar = UnityEngine.Object.Instantiate(this.mBarMission).transform;
		bar.name = md.missionId.ToString();
		bar.SetParent(this.mUnUse.transform, false);
		ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_missiontitle").text = md.missionTitle;
		Transform timeObj = ProjectUtil.findObj(bar, "txt_time");
		// Default missions have no time limit shown; other categories show the remaining time.
		if (md.category == MissionOneData.Category.DEFAULT)
		{
			timeObj.gameObject.SetActive(false);
		}
		else
		{
			timeObj.gameObject.SetActive(true);
			UILabel timeLabel = timeObj.GetComponent<UILabel>();
			timeLabel.text = "あと";
			// Remaining ticks are clamped at 0 and converted to whole seconds, then shown in the
			// largest unit reached by truncating division. Example: 90000 s gives 1500 min, then
			// 25 h, then 1 day. 3600 s gives 60 min, which is not above 60, so it shows as 60
			// minutes. A past end time shows 0 seconds.
			long remain = md.endTime - TimeManager.Now.Ticks;
			if (remain < 0L)
			{
				remain = 0L;
			}
			remain /= TimeSpan.TicksPerSecond;
			if (remain > 60L)
			{
				if ((remain /= 60L) > 60L)
				{
					if ((remain /= 60L) > 24L)
					{
						remain /= 24L;
						timeLabel.text = timeLabel.text + remain + "日";
					}
					else
					{
						timeLabel.text = timeLabel.text + remain + "時間";
					}
				}
				else
				{
					timeLabel.text = timeLabel.text + remain + "分";
				}
			}
			else
			{
				timeLabel.text = timeLabel.text + remain + "秒";
			}
		}
		UIButton btnGet = ProjectUtil.GetComponentFromObj<UIButton>(bar, "Btn_get");
		GameObject cleared = ProjectUtil.findObj(bar, "mark_cleared").gameObject;
		UILabel progress = ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_progress");
		UISprite itemBase = ProjectUtil.GetComponentFromObj<UISprite>(bar, "itembase");
		// A cleared mission gets the get button, the cleared mark and the red base sprite. An
		// uncleared one shows its progress as clearNum/needNum on the blue base.
		if (md.isClear())
		{
			btnGet.gameObject.SetActive(true);
			EventDelegate.Add(btnGet.onClick, new EventDelegate.Callback(this.ClickGet));
			cleared.SetActive(true);
			progress.gameObject.SetActive(false);
			itemBase.spriteName = "selcmn_selbar_titlebase_r";
		}
		else
		{
			btnGet.gameObject.SetActive(false);
			cleared.SetActive(false);
			progress.gameObject.SetActive(true);
			progress.text = md.clearNum.ToString() + "/" + md.needNum.ToString();
			itemBase.spriteName = "selcmn_selbar_titlebase_b";
		}
		ItemModel itemModel = ItemUtil.GetItemModel(md.itemId);
		// A character reward gets a clone of the card template, drawn 20 depth units higher under
		// icon_card. If the item model is not a CharBaseData, a blank one is used instead.
		if (ItemUtil.GetItemKind(md.itemId) == ItemKind.CHARA)
		{
			Transform card = UnityEngine.Object.Instantiate(this.mCardIcon).transform;
			ProjectUtil.OffsetDepth(card, 20);
			card.SetParent(ProjectUtil.findObj(bar, "icon_card"), false);
			CharBaseData charBase = itemModel as CharBaseData;
			if (charBase == null)
			{
				charBase = new CharBaseData();
			}
			ProjectUtil.GetComponentFromObj<CharCardIcon>(card, "Card").info = new CharData(charBase, new UserCharaData(), default(CityRateParam), null, true);
		}
		else
		{
			ItemIcon.setItemIcon(ProjectUtil.findObj(bar, "icon_item"), itemModel, null);
		}
		// The name is left null when no item model is found; otherwise it reads as the name, a
		// multiplication sign and the count.
		ProjectUtil.GetComponentFromObj<UILabel>(bar, "txt_itemname").text = ((itemModel == null) ? null : (itemModel.GetItemName() + "×" + md.num.ToString()));
		// The new mark shows only on uncleared missions, because cleared is already set active
		// above.
		ProjectUtil.findObj(bar, "mark_new").gameObject.SetActive(md.isNew && !cleared.activeSelf);
		return bar;
	}

	/// <summary>
	/// Recomputes the tab marks from the data rather than from the bars. A cleared mission never
	/// counts as new, but another uncleared new mission in the same category still lights the new
	/// mark.
	/// </summary>
	private void setBadge()
	{
		bool clearNormal = false;
		bool clearDaily = false;
		bool clearWeekly = false;
		bool clearSpecial = false;
		bool newNormal = false;
		bool newDaily = false;
		bool newWeekly = false;
		bool newSpecial = false;
		foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
		{
			if (md.isClear())
			{
				if (md.category == MissionOneData.Category.DEFAULT)
				{
					clearNormal = true;
				}
				else if (md.category == MissionOneData.Category.DAILY)
				{
					clearDaily = true;
				}
				else if (md.category == MissionOneData.Category.WEEKLY)
				{
					clearWeekly = true;
				}
				else if (md.category == MissionOneData.Category.LIMITED)
				{
					clearSpecial = true;
				}
			}
			else if (md.isNew)
			{
				if (md.category == MissionOneData.Category.DEFAULT)
				{
					newNormal = true;
				}
				else if (md.category == MissionOneData.Category.DAILY)
				{
					newDaily = true;
				}
				else if (md.category == MissionOneData.Category.WEEKLY)
				{
					newWeekly = true;
				}
				else if (md.category == MissionOneData.Category.LIMITED)
				{
					newSpecial = true;
				}
			}
		}
		this.mClearNormal.SetActive(clearNormal);
		this.mClearDaily.SetActive(clearDaily);
		this.mClearWeekly.SetActive(clearWeekly);
		this.mClearSpecial.SetActive(clearSpecial);
		this.mNewNormal.SetActive(newNormal);
		this.mNewDaily.SetActive(newDaily);
		this.mNewWeekly.SetActive(newWeekly);
		this.mNewSpecial.SetActive(newSpecial);
	}

	/// <summary>
	/// Input is taken only when no tab switch, claim queue, navigation, open menu or window is
	/// pending, so a click cannot start a second request before the first is handled.
	/// </summary>
	private bool btnOK()
	{
		return this.mSel == this.mMode && this.mMission == null && this.mNext == CmnMenu.MENU.NONE && !CmnMenu.GetInstance().isMenu() && !CmnWindow.GetInstance().isActive();
	}

	/// <summary>
	/// Each tab handler only records the request; the LIVE step does the switch on a later frame.
	/// </summary>
	private void ClickMissionNormal(NGUIToggle tgl)
	{
		if (this.btnOK() && this.mMode != SceneMission.MODE.NORMAL)
		{
			this.mSel = SceneMission.MODE.NORMAL;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickMissionDaily(NGUIToggle tgl)
	{
		if (this.btnOK() && this.mMode != SceneMission.MODE.DAILY)
		{
			this.mSel = SceneMission.MODE.DAILY;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickMissionWeekly(NGUIToggle tgl)
	{
		if (this.btnOK() && this.mMode != SceneMission.MODE.WEEKLY)
		{
			this.mSel = SceneMission.MODE.WEEKLY;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	private void ClickMissionSpecial(NGUIToggle tgl)
	{
		if (this.btnOK() && this.mMode != SceneMission.MODE.SPECIAL)
		{
			this.mSel = SceneMission.MODE.SPECIAL;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	/// <summary>
	/// UIButton.current is the button being clicked, and its parent is a bar named by
	/// makeMissionInfo. This starts a queue with that single id.
	/// </summary>
	private void ClickGet()
	{
		if (this.btnOK() && UIButton.current != null)
		{
			this.mMission = new List<int>();
			this.mMission.Add(int.Parse(UIButton.current.transform.parent.name));
			this.mReq = false;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	/// <summary>
	/// Queues every cleared mission across all categories. With none, mMission stays null, so the
	/// LIVE step sends nothing.
	/// </summary>
	private void ClickAll()
	{
		if (this.btnOK())
		{
			this.mMission = new List<int>();
			foreach (MissionOneData md in DataManager.GetMissionAllData().missionList)
			{
				if (!md.isClear())
				{
					continue;
				}
				this.mMission.Add(md.missionId);
			}
			if (this.mMission.Count <= 0)
			{
				this.mMission = null;
			}
			this.mReq = false;
			SoundManager.Play("srb_se_decide", false, null, false);
		}
	}

	/// <summary>
	/// The LIVE step sees mNext on a later frame and ends the scene.
	/// </summary>
	private void ClickPresent()
	{
		if (this.btnOK())
		{
			this.mNext = CmnMenu.MENU.PRESENT;
			SoundManager.Play("srb_se_click", false, null, false);
		}
	}

	public override Type NextScene()
	{
		// CmnMenu turns the stored menu into the scene type to load.
		return CmnMenu.GetInstance().getSceneType(this.mNext);
	}

	public override bool IsLive()
	{
		// The scene counts as live only in the LIVE step, not while loading or asleep.
		return this.mStep == SceneMission.STEP.LIVE;
	}
}
