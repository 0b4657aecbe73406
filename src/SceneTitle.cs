/*
 * Runs the title screen as a per-frame state machine. Initialize resets the work flags, and each
 * Update call advances mStep through INIT, WAIT, LIVE, UPDATE, LOAD and CONNECT, with an optional
 * naming branch (NAME_START to NAME_END), and ends in SLEEP. INIT clears cached game data and
 * queues the title assets. WAIT builds and wires the GUI. LIVE plays the intro, the warning
 * overlay and the menu dialogs. The loading steps fetch data bundles and wait for server data.
 * Most button handlers only change the shared fields mStart, mRecover, mDL, mDorbetorID,
 * mDorbetorID2, mName and mQuit, which Update and updateDisp read every frame to open or close
 * windows and to move on. NextScene then picks the following scene from the close-mode state and
 * the user's tutorial progress.
 */
using UnityEngine;

/*
 * シーン：タイトル
 */
public class SceneTitle : AbstractScene
{
	/*
	 * ステータス
	 */
	private enum STEP
	{
		/// <summary>
		/// Steps run in declaration order, and IsLive compares their numeric values, so LIVE
		/// through NAME_END count as live while INIT, WAIT and SLEEP do not. Inserting a step
		/// changes that range.
		/// </summary>
		INIT = 0,
		WAIT,
		LIVE,
		UPDATE,
		LOAD,
		CONNECT,
		NAME_START,
		NAME,
		NAME_CHK,
		NAME_END,
		SLEEP,

		NONE
	}

	/// <summary>
	/// PlayerPrefs key for policy consent. A missing key or 0 means not yet accepted: online, the
	/// first-start button is shown instead of START. ClickFirst writes 1.
	/// </summary>
	public static readonly string PREFS_POLICY		= "AgreePolicy";
	/// <summary>
	/// PlayerPrefs key read by IsChangeTitle. A value of 1 switches the title to the ED animation
	/// set and hides the normal background and characters.
	/// </summary>
	public static readonly string PREFS_TITLECHANGE	= "TitleChangeFlg";

	/*
	 * 警告
	 */
	private static int mWarning = 1;
	/// <summary>
	/// Frame budget for the warning overlay that mWarning counts against. Online, WAIT overwrites
	/// it with the server value. Both fields are static, so they keep their values when the title
	/// scene is created again.
	/// </summary>
	private static int WARNING_TIME = 60;

	/*
	 * ワーク
	 */
	private STEP				mStep;
	/// <summary>
	/// Scene root found by the runtime class name. Its activeSelf chooses load priority 0 or 99 in
	/// INIT and gates the whole WAIT step.
	/// </summary>
	private GameObject			mScene;
	private GameObject			mGuiWarning;
	private GameObject			mGuiTitle;
	/// <summary>
	/// In WAIT these are swapped for the ED variants when IsChangeTitle is true. The LIVE step
	/// reads the front image's playInTime, playOutTime and playTime to decide which intro phase it
	/// is in.
	/// </summary>
	private AEAuth3.NGUIAEImage	mAnmFront;
	private AEAuth3.NGUIAEImage	mAnmBack;
	private Transform			mGuiMenu;
	private UICamera			mGuiCamera;
	/// <summary>
	/// Dimming overlay behind the dialogs. updateDisp treats "active and playAutomatically" as
	/// open, and "active but not playAutomatically" as closing.
	/// </summary>
	private Animation			mGuiBlack;
	private Animation			mGuiRecover;
	/// <summary>
	/// Dialogs 1 to 4 of the download flow, shown when mDL equals 1, 2, 3 or 4 respectively.
	/// </summary>
	private Animation			mGuiDL1;
	private Animation			mGuiDL2;
	private Animation			mGuiDL3;
	private Animation			mGuiDL4;
	/// <summary>
	/// Dialogs 1 to 4 of the ID registration flow, shown when mDorbetorID equals 1, 2, 3 or 4
	/// respectively.
	/// </summary>
	private Animation			mGuiDorbetorID1;
	private Animation			mGuiDorbetorID2;
	private Animation			mGuiDorbetorID3;
	private Animation			mGuiDorbetorID4;
	private GameObject			mGuiName;
	/// <summary>
	/// Progress gauges: the check gauge lives in download dialog 2 and the load gauge in dialog 3.
	/// Both share the same child names inside their windows.
	/// </summary>
	private UISprite			mGuiDLCheck;
	private UISprite			mGuiDLLoad;
	private UILabel				mLblDLCheck;
	private UILabel				mLblDLLoad;
	private UIButton			mBtnFirst;
	private UIButton			mBtnStart;
	private UIButton			mBtnDorbetorID;
	private UIButton			mBtnRecovery;
	private UIButton			mBtnRule;
	private UIButton			mBtnSRportal;
	private UIButton			mBtnPolicy;
	private UIButton			mBtnInformation;
	private UIButton			mBtnRepay;
	/// <summary>
	/// Error text inside ID dialog 2, made visible while mDorbetorID2 is negative.
	/// </summary>
	private GameObject			mGuiMiss;
	private UIInput				mInDorbetorID;
	private UIInput				mInPassword;
	/// <summary>
	/// Request to leave the title. The start button, the debug tool and a successful ID login set
	/// it. LIVE acts on it only after the dim overlay has fully closed.
	/// </summary>
	private bool				mStart;
	private bool				mRecover;
	/// <summary>
	/// Download flow stage: 0 none, 1 confirm, 2 checking, 3 downloading, 4 finished.
	/// </summary>
	private int					mDL;
	/// <summary>
	/// Index of the open ID dialog (0 = none). mDorbetorID2 tracks the pending registration request
	/// inside that flow.
	/// </summary>
	private int					mDorbetorID;
	private int					mDorbetorID2;
	private bool				mName;
	/// <summary>
	/// True while the exit confirmation window is up. It blocks most buttons.
	/// </summary>
	private bool				mQuit;
	/// <summary>
	/// Read from DataManager in WAIT. When true, LIVE shows the data-initialisation notice and then
	/// reconnects instead of offering the menu.
	/// </summary>
	private bool				mTakeover;
	private TitleDebug			titleDebug;
	/// <summary>
	/// Captured in UPDATE and reused in LOAD, so the bundle-loading checks poll the same tutorial
	/// or non-tutorial variant that was requested.
	/// </summary>
	private bool				mTutorialFlg;

	/*
	 * 初期化
	 */
	public override void Initialize()
	{
		// Only the work flags are reset here. The GUI references stay null until WAIT builds them,
		// so Update must run INIT and WAIT before anything uses them.
		mStep = STEP.INIT;

		// Finds the scene root object whose name equals the class name.
		mScene = GameObject.Find(this.GetType().ToString());

		mStart		= false;
		mRecover	= false;
		mDL			= 0;
		mDorbetorID		= 0;
		mDorbetorID2	= 0;
		mName		= false;
		mQuit		= false;
	}

	/*
	 * 更新
	 */
	public override void Update()
	{
		switch (mStep)
		{
			//------------------------------
			case STEP.INIT:

				//クリア
				ProjectUtil.destroyObj(GameObject.Find("Cmn_Menu(Clone)"));
				// Discards the item table, quest data, user levels, character and battle data, and
				// the Data and CmnMenu bundles. UPDATE, LOAD and CONNECT rebuild all of these
				// before the scene ends.
				DataManager.GetItemTable().ClearData();

                // ここで明示的にイベントクエストデータを破棄する
                DataManager.ClearAllQuestData();

                DataManager.GetInstance().restart();
				AssetManager.GetInstance().StopCharBattleCoroutine();

				UserUtil.ClearUserLevel();
				UserUtil.ClearModeOpenData();
				CharUtil.ClearCharBaseData();

				CharBattleUtil.ClearDatas();
				CharBattleUtil.ClearSkill();
				AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.Data, true);
				AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnMenu, true);

				Banner.Clear();

				//初期化
				mStart		= false;
				mRecover	= false;
				mDL			= 0;
				mDorbetorID		= 0;
				mDorbetorID2	= 0;
				mName		= false;

				DataManager.LoadOptionData();

				// Loads at priority 0 when the scene root is already active, otherwise at 99. WAIT
				// raises the priority to 0 once the root becomes active. The three sound loads
				// below use the same rule.
				AssetUtil.LoadAssetBundleAll("Title/GUI", this.GetType(), (mScene.activeSelf ? 0 : 99));
				AssetUtil.LoadSound("se_title", this.GetType(), (mScene.activeSelf ? 0 : 99));
				AssetUtil.LoadSound("srb_bgm001", this.GetType(), (mScene.activeSelf ? 0 : 99));
				AssetUtil.LoadSound("srb_bgm067", this.GetType(), (mScene.activeSelf ? 0 : 99));

				//次へ
				mStep = STEP.WAIT;

				// シナリオ画面、街画面、ヒーロー一覧画面の値をクリア
				SceneHome.clearStaticWork();
				SceneCity.clearStaticWork();
				SceneHeroSpirit.clearStaticWork();
				break;

			//------------------------------
			case STEP.WAIT:
				// Nothing is built until the scene root is active.
				if (mScene.activeSelf)
				{
					if (AssetUtil.IsLoadingAssetBundle(this.GetType()))
					{
						// While title bundles are still loading, their priority is raised to 0
						// every frame. The GUI is built on the first frame after loading finishes.
						AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);
					}
					else
					{

						mGuiWarning = AssetUtil.InstantiateAssetBundle("GUI_kidswarning", null);
						mGuiTitle = AssetUtil.InstantiateAssetBundle("GUI_Title", null);
						ProjectUtil.findObj(mGuiTitle.transform, "AllWindow_Title").gameObject.SetActive(true);

						// Removes the prefab's own click-sound components. The handlers in this
						// class play their sounds through SoundManager instead.
						ProjectUtil.destroyComponent<UIPlaySound>(mGuiTitle.transform);

						mAnmFront = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthFront");
						mAnmBack = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthBack");

						// ED title: hides and zeroes the normal intro images and the background
						// and character layers. It then points mAnmFront and mAnmBack at the ED
						// images and binds the menu's layer constraint to the ED front image.
						if (IsChangeTitle() == true)
						{
							mAnmFront.gameObject.SetActive(false);
							mAnmBack.gameObject.SetActive(false);

							mAnmFront.playOutTime = 0.0f;
							mAnmBack.playOutTime = 0.0f;

							ProjectUtil.findObj(mGuiTitle.transform, "Bg").gameObject.SetActive(false);
							ProjectUtil.findObj(mGuiTitle.transform, "Char_Main").gameObject.SetActive(false);
							ProjectUtil.findObj(mGuiTitle.transform, "Char_other").gameObject.SetActive(false);

							mAnmFront = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthFrontED");
							mAnmBack = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthBackED");

							ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAELayerConstraint>(mGuiTitle, "Title_menu").player = mAnmFront;
						}
						else
						{
							// Normal title: the ED images and the ED character layer are hidden
							// instead, so only one animation set is ever visible.
							AEAuth3.NGUIAEImage au1 = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthFrontED");
							AEAuth3.NGUIAEImage au2 = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(mGuiTitle, "AuthBackED");

							au1.gameObject.SetActive(false);
							au2.gameObject.SetActive(false);

							ProjectUtil.findObj(mGuiTitle.transform, "Char_other_ed").gameObject.SetActive(false);

							au1.playOutTime = 0.0f;
							au2.playOutTime = 0.0f;
						}
						mGuiMenu = ProjectUtil.findObj(mGuiTitle.transform, "Title_menu");

						UILabel lblVer = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMenu, "txt_ver");
						lblVer.text = "ver" + DataManager.GetAppVersion();

						// The friend ID label is filled only online. Offline it keeps whatever
						// text the prefab has.
						if (DataManager.IsStateOffLine() == false)
						{
							UILabel lblID = ProjectUtil.GetComponentFromObj<UILabel>(mGuiMenu, "txt_ID");
							lblID.text = "ID" + NetworkManager.GetInstance().titleFriendId;
						}
						
						mGuiCamera = ProjectUtil.GetComponentFromObj<UICamera>(mGuiTitle, "UICamera");
						mGuiBlack = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Blackover");

						mGuiRecover = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_recovermenu");

						mGuiDL1 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_game_update01");
						mGuiDL2 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_game_update02");
						mGuiDL3 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_game_update03");
						mGuiDL4 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_game_update04");

						mGuiDorbetorID1 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_SEGAIDrogin01");
						mGuiDorbetorID2 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_SEGAIDrogin02");
						mGuiDorbetorID3 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_SEGAIDrogin03");
						mGuiDorbetorID4 = ProjectUtil.GetComponentFromObj<Animation>(mGuiTitle, "Window_SEGAIDrogin04");
						mGuiName = ProjectUtil.findObj(mGuiTitle.transform, "Window_name").gameObject;

						// Each gauge is taken from its own dialog because both windows use the
						// same child names.
						mGuiDLCheck = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL2.transform, "loadinggage_gage");
						mGuiDLLoad = ProjectUtil.GetComponentFromObj<UISprite>(mGuiDL3.transform, "loadinggage_gage");

						mLblDLCheck = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL2.transform, "num_percent");
						mLblDLLoad = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL3.transform, "num_percent");

						mGuiMiss = ProjectUtil.findObj(mGuiDorbetorID2.transform, "txt_misstake").gameObject;

						mInDorbetorID = ProjectUtil.GetComponentFromObj<UIInput>(mGuiDorbetorID2.transform, "input_ID");
						mInPassword = ProjectUtil.GetComponentFromObj<UIInput>(mGuiDorbetorID2.transform, "input_Pass");

						mBtnFirst = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_START_First");
						mBtnStart = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_START");
						mBtnDorbetorID = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_SEGAIDLogin");
						mBtnRecovery = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_Recovery");
						mBtnRule = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_Rule");
						mBtnSRportal = ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_SRportal");
						mBtnPolicy	= ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_Policy");
						mBtnInformation	= ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_information");
						mBtnRepay	= ProjectUtil.GetComponentFromObj<UIButton>(mGuiMenu, "Btn_Repayment");

						//イベント
						EventDelegate.Add(mBtnFirst.onClick, ClickFirst);
						EventDelegate.Add(mBtnStart.onClick, ClickStart);
						EventDelegate.Add(mBtnDorbetorID.onClick, ClickDorbetorID);
						EventDelegate.Add(mBtnRecovery.onClick, ClickRecover);
						EventDelegate.Add(mBtnRule.onClick, ClickTerms);
						EventDelegate.Add(mBtnSRportal.onClick, ClickPortal);
						EventDelegate.Add(mBtnPolicy.onClick, ClickPolicy);
						EventDelegate.Add(mBtnInformation.onClick, ClickInfomaion);
						EventDelegate.Add(mBtnRepay.onClick, ClickRepay);
						
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiRecover.transform, "Btn_Close").onClick, ClickRecoverClose);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiRecover.transform, "Btn_addDL").onClick, ClickRecoverDL);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiRecover.transform, "Btn_Takeover").onClick, ClickRecoverTO);
						
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform, "Btn_yes").onClick, ClickDL);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL1.transform, "Btn_no").onClick, ClickDLNo);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL2.transform, "Btn_no").onClick, ClickDLCancel);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL3.transform, "Btn_no").onClick, ClickDLCancel);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDL4.transform, "Btn_yes").onClick, ClickDLClose);

						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID1.transform, "Btn_yes").onClick, ClickDorbetorIDConfirm);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID1.transform, "Btn_no").onClick, ClickDorbetorIDClose);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID1.transform, "Btn_attention").onClick, ClickDorbetorIDAttention);
						// These "here" text links are not buttons, so an NGUIOnClick component is
						// added to receive their clicks. Its callbacks take the clicked
						// GameObject.
						ProjectUtil.findObj(mGuiDorbetorID1.transform, "txt_here").gameObject.AddComponent<NGUIOnClick>().add(ClickDorbetorIDNew);

						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID2.transform, "Btn_yes").onClick, ClickDorbetorIDEntry);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID2.transform, "Btn_no").onClick, ClickDorbetorIDClose);
						ProjectUtil.findObj(mGuiDorbetorID2.transform, "txt_here").gameObject.AddComponent<NGUIOnClick>().add(ClickDorbetorIDRemind);

						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID3.transform, "Btn_yes").onClick, ClickDorbetorIDLogin);
						ProjectUtil.findObj(mGuiDorbetorID3.transform, "txt_here").gameObject.AddComponent<NGUIOnClick>().add(ClickDorbetorIDHere);

						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID4.transform, "Btn_yes").onClick, ClickDorbetorIDForce);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID4.transform, "Btn_no").onClick, ClickDorbetorIDClose);
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiDorbetorID4.transform, "Btn_attention").onClick, ClickDorbetorIDAttention);
						
						EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mGuiName, "Btn_yes").onClick, ClickName);
						
						// サウンドバンクのロード
						SoundManager.LoadCueSheet( "se_title" );

						// Releases the title bundles. The objects already instantiated from them
						// stay in the scene.
						AssetUtil.UnloadAssetBundle(null, this.GetType());

						// Both intro images loop from time zero. LIVE later moves them on by
						// writing playOutTime and playInTime.
						mAnmFront.autoPlay = mAnmBack.autoPlay = true;
						mAnmFront.playLoop = mAnmBack.playLoop = true;
						mAnmFront.playOutTime = mAnmBack.playOutTime = 0.0f;
						mAnmFront.playInTime = mAnmBack.playInTime = 0.0f;
						mAnmFront.playTime = mAnmBack.playTime = 0.0f;

						// Every dialog and the overlay start hidden. updateDisp opens them only
						// when the matching flag changes.
						mGuiBlack.gameObject.SetActive(false);
						mGuiRecover.gameObject.SetActive(false);
						mGuiDL1.gameObject.SetActive(false);
						mGuiDL2.gameObject.SetActive(false);
						mGuiDL3.gameObject.SetActive(false);
						mGuiDL4.gameObject.SetActive(false);
						mGuiDorbetorID1.gameObject.SetActive(false);
						mGuiDorbetorID2.gameObject.SetActive(false);
						mGuiDorbetorID3.gameObject.SetActive(false);
						mGuiDorbetorID4.gameObject.SetActive(false);
						ProjectUtil.findObj(mGuiDorbetorID4.transform, "attention_eireiseki").gameObject.SetActive(false);
						mGuiName.SetActive(false);

						// Start-button visibility. Example: online with the key at 0, only the
						// first-start button is shown. After ClickFirst stores 1, START appears,
						// plus the ID button if no ID is registered yet.
						int	flag = PlayerPrefs.GetInt(PREFS_POLICY, 0);
						mBtnFirst.gameObject.SetActive((DataManager.IsStateOffLine() == false && flag == 0));
						// START appears in the REPAY state, offline with memories open, or in
						// service once the policy has been accepted.
						mBtnStart.gameObject.SetActive((DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY || (DataManager.IsStateOffLine() == true && DataManager.GetCloseModeState().IsOpenMemories() == true) || (DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE && flag != 0)));
						mBtnDorbetorID.gameObject.SetActive((DataManager.IsStateOffLine() == false && flag != 0 && DataManager.IsRegistDorbetorId() == false));
						mBtnRecovery.gameObject.SetActive(DataManager.IsStateOffLine() == false);
						mBtnRule.gameObject.SetActive(DataManager.IsStateOffLine() == false);
						mBtnSRportal.gameObject.SetActive(DataManager.IsStateOffLine() == false);
						mBtnPolicy.gameObject.SetActive(DataManager.IsStateOffLine() == false);
						mBtnInformation.gameObject.SetActive(DataManager.IsStateOffLine() == true);
						mBtnRepay.gameObject.SetActive(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY);
						
						mGuiDLLoad.fillAmount = mGuiDLCheck.fillAmount = 0.0f;
						mLblDLLoad.text = mLblDLCheck.text = string.Empty;

						// Sets playAutomatically to false on every dialog and the overlay.
						// updateDisp and updateDispSub use this property as their open marker, so
						// false means closed.
						mGuiRecover.playAutomatically = mGuiBlack.playAutomatically = false;
						mGuiDL1.playAutomatically = mGuiDL2.playAutomatically = mGuiDL3.playAutomatically = mGuiDL4.playAutomatically = false;
						mGuiDorbetorID1.playAutomatically = mGuiDorbetorID2.playAutomatically = mGuiDorbetorID3.playAutomatically = mGuiDorbetorID4.playAutomatically = false;

						mInDorbetorID.value = string.Empty;
						mInPassword.value = string.Empty;

						ProjectUtil.GetComponentFromObj<UILabel>(mGuiDorbetorID2.transform, "txt_ID").text = string.Empty;
						ProjectUtil.GetComponentFromObj<UILabel>(mGuiDorbetorID2.transform, "txt_Pass").text = string.Empty;

						// シナリオ回想
						var StartBtnText = "START";
						// The START label reads as scenario recollection when memories are open,
						// as additional download in REPAY, and otherwise START. updateDisp
						// reapplies the same choice every frame.
						if(DataManager.GetCloseModeState().IsOpenMemories())
						{
							StartBtnText = "シナリオ回想";
						}
						else if( DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY)
						{
							StartBtnText = "追加ダウンロード";
						}else{
							StartBtnText = "START";
						}
						ProjectUtil.findObj(mBtnStart.transform, "txt_SRportal").GetComponent<UILabel>().text = StartBtnText;
						

						//デバッグ
						titleDebug = AssetUtil.InstantiateEmptyGameObject(null).AddComponent<TitleDebug>();
						titleDebug.gameObject.name = "TitleDebug";
						// The debug component stays disabled until the intro has finished.
						titleDebug.enabled = false;

						mStep = STEP.LIVE;
						// The step moves to LIVE before the warning settings below are computed.
						// The warning overlay is attached in the same frame.
						mTakeover = DataManager.IsTakeover();

						if (DataManager.IsStateOffLine() == false)
						{
							// The server's display time replaces the static default. Because the
							// field is static, the value is kept for later visits to the title.
							WARNING_TIME = NetworkManager.GetInstance().dispSGNGuidelineTime;
						}
						// Recomputed only while the warning is still pending. Once mWarning has
						// reached 0 it stays 0, so later title visits skip the overlay. A time of
						// 0 clears it at once.
						if(mWarning > 0){
							mWarning = (WARNING_TIME > 0 ? 1 : 0);
						}

						// Reparents the warning under the title GUI without keeping its world
						// position (SetParent with false), so it uses the title's layout.
						mGuiWarning.transform.SetParent(mGuiTitle.transform,false);
						mGuiWarning.SetActive(mWarning > 0);
					}
				}
				break;
			//------------------------------
			case STEP.LIVE:
				// Warning counter example with WARNING_TIME 60: mWarning rises by 1 on each frame
				// the fade is off. At 61 IsLive turns false. At 66, with the fade off, the counter
				// resets to 0, the overlay hides and IsLive turns true again.
				mGuiWarning.SetActive((mWarning > 0));
				if(mWarning > 0){
					if(mWarning > WARNING_TIME || SceneManager.GetInstance().Fade == false)
					{
						mWarning++;
						if(mWarning > (WARNING_TIME + 5) && SceneManager.GetInstance().Fade == false)
						{
							mWarning = 0;
						}
					}
				}
				// Intro phases. While playInTime is below 2, the intro plays only after the
				// warning has cleared: playOutTime jumps to the full duration, and the BGM and
				// logo sound start. Once playTime reaches 3, playInTime is set to 3, which moves
				// the next frames into the menu branches below.
				if (mAnmFront.playInTime < 2.0f)
				{
					if (mAnmFront.playOutTime < 1.0f)
					{
						if (mWarning <= 0)
						{
							mAnmFront.playOutTime = mAnmFront.duration;
							mAnmBack.playOutTime = mAnmBack.duration;

							// The collaboration BGM is chosen when the current time falls in the
							// collaboration window. Otherwise the default title BGM plays.
							if (DataManager.isEnableCollabByTime(TimeManager.Now) == true) {
								SoundManager.PlayBGM ("srb_bgm067");
							} else {
								SoundManager.PlayBGM ("srb_bgm001");
							}

							SoundManager.Play("srb_se_title_logo", false);

							NoahManager.OpenBanner ();
						}
					}
					else if (mAnmFront.playTime >= 3.0f)
					{
						mAnmFront.playInTime = mAnmBack.playInTime = 3.0f;
						if (mTakeover)
						{
							// For a device whose data has been taken over, the menu and the debug
							// tool stay disabled. Only this OK notice is shown.
							CmnWindow.GetInstance().SetWindowContents(true, "ゲームデータの初期化", "この端末のゲームデータは\n他の端末に引き継ぎ済みです\n\nアプリを再起動し\n新しくゲームデータを作成します", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
						}
						else
						{
							titleDebug.enabled = true;
						}
					}
				}
				else if (mTakeover)
				{
					// Once the notice is closed or OK is pressed, the UUID is cleared and a title
					// reconnect is requested. This check repeats on every frame while the
					// condition holds.
					if (CmnWindow.GetInstance().isActive() == false || CmnWindow.GetInstance().BtnOK)
					{
						DataManager.ClearUuid();
						SceneManager.GetInstance().RequestConnectAction(new SceneManager.ConnectActionData(SceneManager.ConnectActionData.Type.TITLE, null));
					}
				}
				else
				{
					//終了
					if (mQuit)
					{
						// The exit prompt's YES quits the application. NO clears mQuit and resets
						// the common window with false and placeholder strings, the same call the
						// NAME step uses after OK.
						if (CmnWindow.GetInstance().BtnYES)
						{
							Application.Quit();
						}
						else if (CmnWindow.GetInstance().BtnNO)
						{
							mQuit = false;
							CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
						}
					}

					//キャンセル
					if (InputManager.GetBackButtonDown() || mStart)
					{
						// Runs for the back key and also whenever mStart is set, so a pending
						// start first closes any common window. Only the first matching branch
						// runs each frame: common window, exit prompt, download, ID success
						// dialog, other dialogs, and finally the exit prompt.
						if (CmnWindow.GetInstance().isActive())
						{
							CmnWindow.GetInstance().closeWindow();
						}
						else if (mQuit)
						{
							mQuit = false;
						}
						else if (mDL > 0)
						{
							// Asset loading is cancelled only at stage 2 or 3, where it is
							// running. Stages 1 and 4 only close the dialog.
							if (mDL > 1 && mDL < 4)
								AssetManager.GetInstance().CancelAllAssetBundle();

							mDL = 0;
							SoundManager.Play("srb_se_cancel", false);
						}
						else if (mDorbetorID == 3)
						{
							// Backing out of the ID success dialog acts like its OK button. In
							// service, it also starts the game.
							mDorbetorID = 0;
							mDorbetorID2 = 0;

							if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE)
							{
								mStart = true;
							}
						}
						else if (mRecover || mDorbetorID > 0)
						{
							mRecover = false;

							mDorbetorID = 0;
							mDorbetorID2 = 0;
							SoundManager.Play("srb_se_cancel", false);
						}
						else if(!mStart)
						{
							// The !mStart test keeps a pending start from opening the exit prompt
							// when nothing else is open.
							CmnWindow.GetInstance().SetWindowContents(true, "ゲーム終了確認", "アプリを終了しますか？", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
							mQuit = true;
						}
					}

					//ダウンロード

					if (mDL > 1 && mDL < 4)
					{

						// Both values start at -1 so the poll can report which phase is active. A
						// false result means loading has finished and the flow moves to dialog 4.
						// Example: dload 0.42 sets the check gauge to 0.42, shows "42%", and keeps
						// mDL at 2.
						float dload = -1.0f;
						float dfile = -1.0f;

						if (AssetManager.GetInstance().IsCheckLoadAllAssetBundle(ref dload, ref dfile) == false)
						{
							// Restores the system sleep timeout that ClickDL switched to
							// NeverSleep.
							Screen.sleepTimeout = SleepTimeout.SystemSetting;
							mDL = 4;
						}
						else if (dload >= 0.0f)
						{
							mGuiDLCheck.fillAmount = dload;
							mLblDLCheck.text = dload.ToString("0%");
							mDL = 2;
						}
						else if (dfile >= 0.0f)
						{
							mGuiDLLoad.fillAmount = dfile;
							mLblDLLoad.text = dfile.ToString("0%");
							mDL = 3;
						}
					}

					//DORBETOR ID
					if (mDorbetorID == 2)
					{
						// mDorbetorID2 is 1 while a registration request is in flight and -1 after
						// a failed attempt, which shows the mistake text. From the checks here,
						// result 1 moves to the success dialog, 2 moves to the confirm dialog
						// (step 4), 3 sets the mistake state, and 0 keeps waiting.
						if (mDorbetorID2 > 0)
						{
							int ret = DataManager.GetResistDorbetorIdResult();
							if (ret == 3)
							{
								mDorbetorID2 = -1;
							}
							else
							{
								if (ret == 1)
								{
									mDorbetorID = 3;
									mDorbetorID2 = 0;
									// After a successful registration the ID button on the menu is
									// hidden.
									mBtnDorbetorID.gameObject.SetActive(false);
								}
								else if (ret == 2)
								{
									mDorbetorID = 4;
									mDorbetorID2 = 0;
								}
							}
						}
					}
					else if (mDorbetorID == 4)
					{
						// In confirm dialog 4, a pending forced registration finishing with result
						// 1 opens the success dialog. Any other non-zero result returns to the
						// entry dialog with the error text shown. Result 0 keeps waiting.
						if (mDorbetorID2 > 0)
						{
							int ret = DataManager.GetResistDorbetorIdResult();
							if (ret == 1)
							{
								mDorbetorID = 3;
								mDorbetorID2 = 0;
								mBtnDorbetorID.gameObject.SetActive(false);
							}
							else if (ret != 0)
							{
								mDorbetorID = 2;
								mDorbetorID2 = -1;
							}
						}
					}

					// Turns the flag values from this frame into dialog open and close animations.
					updateDisp();

					// The debug tool runs only while no start is pending, no overlay is shown and
					// no common window is open. Its isEnd acts like a start press and is cleared
					// after use.
					titleDebug.enabled = mStart == false && mGuiBlack.gameObject.activeSelf == false && CmnWindow.GetInstance().isActive() == false;

					if ( titleDebug.enabled && titleDebug.isEnd )
					{
						mStart = true;
						titleDebug.isEnd = false;
					}

					//開始
					if (mStart && mGuiBlack.gameObject.activeSelf == false)
					{
						// The start is delayed until the dim overlay has fully closed, so dialogs
						// never stay on screen while the scene moves to UPDATE.
						SoundManager.Play("srb_se_title_touch", false);

						//次へ
						mStep = STEP.UPDATE;
						titleDebug.enabled = false;
						// Disabling the title camera stops NGUI input, so no more buttons fire
						// after the start.
						mGuiCamera.enabled = false;
						SceneManager.GetInstance().Fade = true;
					}
				}
				break;
			//------------------------------
			case STEP.UPDATE:
				// The full data path runs only when the service is in IN_SERVICE. Other states
				// load a reduced bundle set without any server requests.
				if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE)
				{

					// Waits for user data. While updateReload reports a reload in progress or the
					// fade is still on, the step returns and retries next frame.
					if (DataManager.GetUserData() == null)
					{
						break;
					}

					if (updateReload() == true || SceneManager.GetInstance().Fade == true)
					{
						break;
					}

					// The master data setup starts here. LOAD waits for it to finish unless
					// memories are open.
					CloneMstManager.GetInstance().RequestSetup();

					// Debug override of the tutorial number, applied only below
					// UserData.TutorialData.Max. Number 0 also resets both single-tutorial flags.
					if( titleDebug.isTutorial )
					{
						if( titleDebug.tutorialNo < UserData.TutorialData.Max )
						{
							DataManager.GetUserData().setNowTutNo((int)titleDebug.tutorialNo);
							if((int)titleDebug.tutorialNo == 0)
							{
								DataManager.GetUserData().mSingleTutorialFlag = 0;
								DataManager.GetUserData().mSingleTutorial2Flag = 0;
								DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.NONE);
							}
						}
					}

					// Stored so that LOAD polls the same tutorial or non-tutorial battle data
					// requested below.
					mTutorialFlg = DataManager.IsNowTutorial();

					//bundleの読み込み
					AssetUtil.LoadAssetBundle("Item/ItemIcon_2", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Item/ItemIcon_Set", AssetManager.OWNER.Data, 0);
					//チュートリアルかどうか
					if(DataManager.IsNowTutorial())
					{
						// The tutorial and regular quest tables are mutually exclusive. Only the
						// set matching the current tutorial state is loaded.
						AssetUtil.LoadAssetBundle("Common/DataList/TutorialQuestDataTableDebug", AssetManager.OWNER.Data, 0);
						AssetUtil.LoadAssetBundle("Common/DataList/TutorialQuestDataTableFix", AssetManager.OWNER.Data, 0);
					}
					else
					{
						AssetUtil.LoadAssetBundle("Common/DataList/QuestDataTableDebug", AssetManager.OWNER.Data, 0);
						AssetUtil.LoadAssetBundle("Common/DataList/QuestDataTableFix", AssetManager.OWNER.Data, 0);
					}
					AssetUtil.LoadAssetBundle("Common/DataList/CharLevelData", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/LimitOverParamList", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/MikoFaceData", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/ModeOpenData", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/NameListData", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/TacticalFormData", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/UserLevelData", AssetManager.OWNER.Data, 0);

					//武者データ、スレイブ管理の読み込み
					AssetManager.GetInstance().LoadCharBattleDatas(mTutorialFlg);
					AssetManager.GetInstance().LoadCharBattleSkill(mTutorialFlg);

					//通信
					DataManager.GetAppConfig();

					// Connecting2 stays true through LOAD and CONNECT. It is cleared when the
					// scene ends, or in NAME_START for the naming branch.
					SceneManager.GetInstance().Connecting2 = true;
				}
				else
				{
					// Reduced set: item icons, limit-over parameters, quest tables, the name list
					// and the non-tutorial battle data.
					AssetUtil.LoadAssetBundle("Item/ItemIcon_2", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Item/ItemIcon_Set", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/LimitOverParamList", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/QuestDataTableDebug", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/QuestDataTableFix", AssetManager.OWNER.Data, 0);
					AssetUtil.LoadAssetBundle("Common/DataList/NameListData", AssetManager.OWNER.Data, 0);

					//武者データ、スレイブ管理の読み込み
					AssetManager.GetInstance().LoadCharBattleDatas(false);
					AssetManager.GetInstance().LoadCharBattleSkill(false);
				}
				// The step moves to LOAD on the same frame, whichever branch ran.
				mStep = STEP.LOAD;
				break;
			//------------------------------
			case STEP.LOAD:
				// LOAD first waits for every Data bundle, then for the battle data and skill
				// loads.
				if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.Data))
				{
					break;
				}
				if (AssetManager.GetInstance().IsLoadingCharBattleDatas(mTutorialFlg) || AssetManager.GetInstance().IsLoadingCharBattleSkill(mTutorialFlg))
				{
					break;
				}
				// With memories closed, the step also waits for the master data setup, then
				// applies user level, mode-open, character level, face, tactical form and PvP
				// data.
				if(DataManager.GetCloseModeState().IsOpenMemories() == false)
				{
					if(CloneMstManager.GetInstance().IsFinish() == false)
					{
						break;
					}
					else
					{
						//データの設定
						UserUtil.LoadUserLevel();
						UserUtil.LoadModeOpenData();
						CharUtil.SetCharLevelData();
						CharUtil.SetMikoFaceData();
						TacticalForm.SetTacticalFormData();
						PvpCryptData.SetAllData();
					}
				}
				// Runs in every mode once loading is done. The item table and quest data are
				// rebuilt here, after INIT cleared them.
				DataManager.GetItemTable().Initialize();
				DataManager.SetAllQuestData();

				//武者データ、スレイブ管理の設定
				AssetManager.GetInstance().SetCharBattleDatas();
				CharUtil.SetNameListData();
				CharUtil.SetLimitOverParam();
				AssetManager.GetInstance().SetCharBattleSkill();

				// The Data bundles are released only with memories closed. In memories mode they
				// stay loaded.
				if(DataManager.GetCloseModeState().IsOpenMemories() == false)
				{
					AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.Data, true);
				}

				// Queues the common menu bundles. CONNECT waits for them before instantiating the
				// menu.
				AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Menu", AssetManager.OWNER.CmnMenu, 0);
				AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Btn_home", AssetManager.OWNER.CmnMenu, 0);
				AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Btn_return", AssetManager.OWNER.CmnMenu, 0);

				mStep = STEP.CONNECT;
				break;
			//------------------------------
			case STEP.CONNECT:
				// The empty branches only wait. The step stays here while updateConnect reports
				// missing server data or a busy network, or the menu bundles are still loading.
				if (updateConnect())
				{
				}
				else if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnMenu))
				{
				}
				else
				{
					if(DataManager.GetCloseModeState().IsOpenMemories() == false)
					{
						//1VS1戦のダブり防止
						DataManager.GetPvpMediumManager().UpdateByServerData(DataManager.PvPCardList);

						//Gatyaの為に更新をMaskしていたのを戻す
						NetworkManager.GetInstance().LastUpdateMask = 32767;

						// With memories closed, the step sets up store products, requests the
						// user's limited items and refreshes the guild chat log once all data is
						// present.
						PurchaseManager.GetInstance().SetupProduct();
						DataManager.GetInstance().RequestGetUserLimitItem();

						//ギルドチャット
						GuildChatManager.GetInstance().ResetLog();
						GuildChatManager.GetInstance().ReqUpdate();
					}

					// Builds the shared menu from its bundle. INIT destroys this "Cmn_Menu(Clone)"
					// object on the next title visit.
					GameObject obj = AssetUtil.InstantiateAssetBundle("Cmn_Menu", null);
					obj.AddComponent<CmnMenu>();
					CmnMenu.GetInstance().Initialize();
					// Unloads the CmnMenu bundles with false as the last argument, unlike the true
					// used in INIT and LOAD.
					AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnMenu, false);
					//追加
					if (DataManager.GetCloseModeState().IsOpenMemories() == false)
					{
						// The ID is registered with the server only when NoahManager returns one.
						// The user's friend ID goes with it.
						if(NoahManager.GetNoahId() != null)
						{
							DataManager.RegistNoahId(NoahManager.GetNoahId(), DataManager.GetUserData().friendId);
						}

						NoahManager.CloseBanner();

						PnoteManager.regist(DataManager.GetUserData().friendId, NoahManager.GetNoahId());

						AtomManagerSRZ.valid = true;

						//次へ
						if (DataManager.GetUserData() != null && DataManager.GetUserData().TutorialNo <= 0)
						{
							// A user whose TutorialNo is 0 or below goes to the naming screen. The
							// illustration component loads its texture, and NAME_START waits until
							// it reports that it is displayed.
							ProjectUtil.findObj(mGuiName.transform, "Illust_hero").gameObject.AddComponent<CharCardScenario>().tex = "hero/hero_egao";
							mStep = STEP.NAME_START;
							mGuiMenu.gameObject.SetActive(false);
						}
						else
						{
							// The other paths end the scene here: SLEEP, IsEnd(true), Connecting2
							// cleared and the loading character destroyed.
							mStep = STEP.SLEEP;
							IsEnd(true);
							SceneManager.GetInstance().Connecting2 = false;
							CmnLoadingChara.Destroy();
						}
					}
					else
					{
						mStep = STEP.SLEEP;
						IsEnd(true);
						SceneManager.GetInstance().Connecting2 = false;
						CmnLoadingChara.Destroy();
					}
				}
				break;
			//------------------------------
			case STEP.NAME_START:
				// Nothing changes until the hero illustration is displayed. Then the fade is
				// lifted and the name window and input are enabled.
				if (ProjectUtil.GetComponentFromObj<CharCardScenario>(mGuiName, "Illust_hero").isDisp())
				{
					if (CmnLoadingChara.GetInstance() != null)
					{
						CmnLoadingChara.GetInstance().Erase();
					}

					SceneManager.GetInstance().Fade = false;
					mGuiName.SetActive(true);
					mGuiCamera.enabled = true;

					mStep = STEP.NAME;
					SceneManager.GetInstance().Connecting2 = false;
					// Sets the intro times to 3, the value LIVE uses for a finished intro, so the
					// animation does not replay behind the name window.
					mAnmFront.playInTime = mAnmBack.playInTime = 3.0f;
					mAnmFront.playTime = mAnmBack.playTime = 3.0f;
				}
				break;
			//------------------------------
			case STEP.NAME:
				//本介入
				if (CmnWindow.GetInstance().isActive() && CmnWindow.GetInstance().BtnOK)
				{
					// Dismisses the error window once OK has been pressed on it.
					CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}

				//開始
				if (mName)
				{
					// Sends the label text as the requested name. mName is set only by ClickName,
					// and NAME_CHK clears it again on rejection.
					DataManager.SetUserNameRequest(ProjectUtil.GetComponentFromObj<UILabel>(mGuiName, "Label").text);
					mStep = STEP.NAME_CHK;
				}
				break;
			//------------------------------
			case STEP.NAME_CHK:
				//確認
				if (DataManager.GetUserData().nameChangeResponseStatus == 2)
				{
					// Status 2 rejects the name and returns to NAME for another try. Status 1 ends
					// this tutorial step and fades out. Any other value keeps waiting.
					CmnWindow.GetInstance().SetWindowContents(true, "エラー", "不適切な言葉、および反映できない入力が\n含まれています", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
					mName = false;
					mStep = STEP.NAME;
				}
				else
				if (DataManager.GetUserData().nameChangeResponseStatus == 1)
				{
					DataManager.GetUserData().EndThisTutrial();

					SceneManager.GetInstance().Fade = true;
					mStep = STEP.NAME_END;
				}
				break;
			//------------------------------
			case STEP.NAME_END:
				// After the fade has finished, the name window is hidden, the illustration id is
				// reset to 0, input is disabled and the scene ends.
				if (SceneManager.GetInstance().Fade == false)
				{
					mGuiName.gameObject.SetActive(false);
					ProjectUtil.GetComponentFromObj<CharCardScenario>(mGuiName, "Illust_hero").id = 0;
					mGuiCamera.enabled = false;

					mStep = STEP.SLEEP;
					IsEnd(true);
					CmnLoadingChara.Destroy();
				}
				break;
			//------------------------------
			case STEP.SLEEP:
				// Terminal state. Update does nothing here.
				break;
		}
	}

	/*
	 * 表示状況の更新
	 */
	private void updateDisp()
	{
		// True when any dialog is active, including one still playing its close animation. It is
		// computed before the calls below.
		bool hidden = mGuiRecover.gameObject.activeSelf;
		hidden |= mGuiDL1.gameObject.activeSelf | mGuiDL2.gameObject.activeSelf | mGuiDL3.gameObject.activeSelf | mGuiDL4.gameObject.activeSelf;
		hidden |= mGuiDorbetorID1.gameObject.activeSelf | mGuiDorbetorID2.gameObject.activeSelf | mGuiDorbetorID3.gameObject.activeSelf | mGuiDorbetorID4.gameObject.activeSelf;
		// Switch example, mDL 1 to 2: dialog 1 starts closing. Dialog 2 cannot open while dialog 1
		// stays active, so it opens on the first frame after dialog 1 deactivates.
		updateDispSub(mRecover, mGuiRecover, hidden);
		updateDispSub(mDL == 1, mGuiDL1, hidden);
		updateDispSub(mDL == 2, mGuiDL2, hidden);
		updateDispSub(mDL == 3, mGuiDL3, hidden);
		updateDispSub(mDL == 4, mGuiDL4, hidden);
		updateDispSub(mDorbetorID == 1, mGuiDorbetorID1, hidden);
		updateDispSub(mDorbetorID == 2, mGuiDorbetorID2, hidden);
		updateDispSub(mDorbetorID == 3, mGuiDorbetorID3, hidden);
		updateDispSub(mDorbetorID == 4, mGuiDorbetorID4, hidden);
		// The error text follows mDorbetorID2, which is -1 after a failed registration.
		mGuiMiss.SetActive(mDorbetorID2 < 0);

		// The overlay opens while any flow is active and closes in two stages: first the close
		// animation starts, then the object is deactivated once the animation stops.
		if (mRecover || mDL > 0 || mDorbetorID > 0)
		{
			if (mGuiBlack.gameObject.activeSelf == false || mGuiBlack.playAutomatically == false)
			{
				mGuiBlack.gameObject.SetActive(true);
				mGuiBlack.Play("cmn_blackover_open");
				mGuiBlack.playAutomatically = true;
			}
		}
		else
		{
			if (mGuiBlack.gameObject.activeSelf)
			{
				if (mGuiBlack.playAutomatically)
				{
					mGuiBlack.Play("cmn_blackover_close");
					mGuiBlack.playAutomatically = false;
				}
				else if (mGuiBlack.isPlaying == false)
				{
					mGuiBlack.gameObject.SetActive(false);
				}
			}
		}


		// シナリオ回想
		var StartBtnText = "START";
		// Reapplied every frame, so the label follows changes to the close-mode state while the
		// title is shown.
		if(DataManager.GetCloseModeState().IsOpenMemories())
		{
			StartBtnText = "シナリオ回想";
		}
		else if( DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY)
		{
			StartBtnText = "追加ダウンロード";
		}else{
			StartBtnText = "START";
		}
		var SRportalLbl = ProjectUtil.findObj(mBtnStart.transform, "txt_SRportal");
		SRportalLbl.GetComponent<UILabel>().text = StartBtnText;
	}
	/// <summary>
	/// Parameter b asks for window a to be open, and o reports that some dialog is already visible.
	/// A window opens only when nothing else is showing, using the Ver02 animation if the overlay
	/// is already up. It closes over two frames, like the overlay.
	/// </summary>
	private void updateDispSub(bool b, Animation a, bool o)
	{
		if (b)
		{
			if (a.gameObject.activeSelf == false || a.playAutomatically == false)
			{
				if (o == false)
				{
					a.gameObject.SetActive(true);
					a.Play((mGuiBlack.gameObject.activeSelf ? "cmn_window_open_clear_Ver02" : "cmn_window_open_clear"));
					a.playAutomatically = true;

					SoundManager.Play("srb_se_dialog_disp", false);

					// Opening the finished-download dialog in the REPAY state saves the close-mode
					// state to storage.
					if( a == mGuiDL4 && DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY )
					{
						DataManager.GetCloseModeState().SaveByStorage();
					}
				}
			}
		}
		else
		{
			if (a.gameObject.activeSelf)
			{
				if (a.playAutomatically)
				{
					// The Ver02 close animation is used when another flow is still active, so the
					// dim overlay stays in place.
					a.Play((mRecover || mDL > 0 || mDorbetorID > 0 ? "cmn_window_close_clear_Ver02" : "cmn_window_close_clear"));
					a.playAutomatically = false;

					SoundManager.Play("srb_se_dialog_close", false);
				}
				else if (a.isPlaying == false)
				{
					a.gameObject.SetActive(false);
				}
			}
		}
	}

	/*
	 * ロードの更新
	 */
	private bool updateReload()
	{
		//Loading表示
		float down = -1.0f;
		// Returns true while a bundle reload runs, showing the loading character and passing the
		// progress value to its gauge. Otherwise it turns the fade on and returns false.
		if (AssetManager.GetInstance().IsReloadAssetBundle(ref down))
		{
			//画面が見えない＆フェード中じゃない＆ローディング中でない場合ローディング表示
			if (CmnLoadingChara.isActive() == false && SceneManager.GetInstance().Fade == false)
			{
				CmnLoadingChara.GetInstance().Chara();
				SceneManager.GetInstance().Fade = false;
			}

			CmnLoadingChara.GetInstance().Gage(down);
			return true;
		}

		//表示を戻す
		SceneManager.GetInstance().Fade = true;
		return false;
	}

	/*
	 * 接続の更新
	 */
	private bool updateConnect()
	{
		// Memories mode never waits and always returns false. Otherwise it returns true while a
		// network request is in progress or while app config, user data, item parameters or quest
		// data are still null.
		bool load = false;

		if(DataManager.GetCloseModeState().IsOpenMemories() == false)
		{
			if (NetworkManager.Stat != NETWORK_STATUS.NONE)
			{
				load = true;
			}
			else if (DataManager.GetAppConfig() == null)
			{
				load = true;
			}
			else if (DataManager.GetUserData() == null)
			{
				load = true;
			}
			else if (DataManager.GetItemUserParam() == null)
			{
				load = true;
			}
			else if (DataManager.GetAllQuestData() == null)
			{
				load = true;
			}
			else{
				load = false;
			}
		}

		return load;
	}

	/*
	 * 決定時の処理
	 */
	private void ClickFirst()
	{
		// Like most handlers, this acts only when no other flow or exit prompt is active and the
		// data has not been taken over.
		if (mQuit == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			// Consent is stored, so later visits show START directly.
			PlayerPrefs.SetInt(PREFS_POLICY, 1);
			mBtnFirst.gameObject.SetActive(false);
			mBtnStart.gameObject.SetActive(true);
			// The ID button appears only when no ID is registered yet.
			mBtnDorbetorID.gameObject.SetActive(DataManager.IsRegistDorbetorId() == false);

			SoundManager.Play("srb_se_click", false);
		}
	}
	private void ClickStart()
	{
		// This guard does not test mStart.
		if (mQuit == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			// 追加ダウンロード
			if (DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.REPAY && DataManager.GetCloseModeState().IsOpenMemories() == false)
			{
				// In the REPAY state START opens the download confirm dialog with the second text
				// set (Title02, info05 to info08) instead of starting the game. ClickRecoverDL
				// shows the first text set.
				mDL = 1;

				// The full download size is formatted automatically and shown as an upper bound in
				// txt_info07.
				long downAll = AssetManager.GetInstance().GetLoadAllAssetSize();
				string size = SizeCalcManager.GetInstance().GetSizeStr(downAll, SizeCalcManager.DrawSize.DrawSize_Auto);
				UILabel info07 = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL1.transform, "txt_info07");
				info07.text = "(最大約 " + size + ")";

				ProjectUtil.findObj(mGuiDL1.transform, "txt_Title").gameObject.SetActive(false);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info01").gameObject.SetActive(false);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info02").gameObject.SetActive(false);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info03").gameObject.SetActive(false);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info04").gameObject.SetActive(false);

				ProjectUtil.findObj(mGuiDL1.transform, "txt_Title02").gameObject.SetActive(true);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info05").gameObject.SetActive(true);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info06").gameObject.SetActive(true);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info07").gameObject.SetActive(true);
				ProjectUtil.findObj(mGuiDL1.transform, "txt_info08").gameObject.SetActive(true);

				SoundManager.Play("srb_se_click", false);
			}
			else
			{
				// Any other state leaves the title. The back-key chain and LIVE pick up mStart on
				// the next frame.
				mStart = true;
			}
		}
	}
	private void ClickRecover()
	{
		// Opens the recovery menu.
		if (mQuit == false && mStart == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			mRecover = true;

			SoundManager.Play("srb_se_click", false);
		}
	}
	private void ClickRecoverClose()
	{
		if (mRecover)
		{
			mRecover = false;

			SoundManager.Play("srb_se_cancel", false);
		}
	}
	private void ClickRecoverTO()
	{
		// Opens the takeover page through CmnWindow and closes the recovery menu. There is no flag
		// guard.
		CmnWindow.OpenURL("takeover/");
		mRecover = false;
	}
	private void ClickRecoverDL()
	{
		// Requires no download flow to be active. Clearing mRecover and setting mDL together lets
		// updateDisp close the recovery menu before the download dialog opens.
		if (mDL == 0)
		{
			mRecover = false;
			mDL = 1;

			long downAll = AssetManager.GetInstance().GetLoadAllAssetSize();
			string size = SizeCalcManager.GetInstance().GetSizeStr(downAll, SizeCalcManager.DrawSize.DrawSize_Auto);
			UILabel info07 = ProjectUtil.GetComponentFromObj<UILabel>(mGuiDL1.transform, "txt_info07");
			info07.text = "(最大約 " + size + ")";

			ProjectUtil.findObj(mGuiDL1.transform, "txt_Title").gameObject.SetActive(true);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info01").gameObject.SetActive(true);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info02").gameObject.SetActive(true);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info03").gameObject.SetActive(true);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info04").gameObject.SetActive(true);

			ProjectUtil.findObj(mGuiDL1.transform, "txt_Title02").gameObject.SetActive(false);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info05").gameObject.SetActive(false);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info06").gameObject.SetActive(false);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info07").gameObject.SetActive(true);
			ProjectUtil.findObj(mGuiDL1.transform, "txt_info08").gameObject.SetActive(false);

			SoundManager.Play("srb_se_click", false);
		}
	}
	private void ClickDL()
	{
		if (mDL == 1)
		{
			// Starts the asset check and clears the stored master data. The screen is kept awake
			// until the flow finishes or is cancelled.
			AssetManager.GetInstance().CheckLoadAllAssetBundle();
			CloneMstManager.GetInstance().ClearStorageData();

			mDL = 2;

			SoundManager.Play("srb_se_decide", false);
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
	private void ClickDLCancel()
	{
		if (mDL > 0)
		{
			// Used by dialogs 2 and 3, where loading is running, so it cancels loading and
			// restores the sleep timeout. ClickDLNo and ClickDLClose only reset the stage.
			AssetManager.GetInstance().CancelAllAssetBundle();
			mDL = 0;

			SoundManager.Play("srb_se_cancel", false);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
	private void ClickDLNo()
	{
		if (mDL > 0)
		{
			mDL = 0;

			SoundManager.Play("srb_se_cancel", false);
		}
	}
	private void ClickDLClose()
	{
		if (mDL > 0)
		{
			mDL = 0;

			SoundManager.Play("srb_se_click", false);
		}
	}
	private void ClickTerms()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			// Opens the terms page through CmnWindow.OpenURL with a relative path. ClickPortal
			// uses the same guard for another page.
			CmnWindow.OpenURL("kiyaku/");
		}
	}
	private void ClickPortal()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			CmnWindow.OpenURL("zero/");
		}
	}

	private void ClickDorbetorID()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			// Opens ID dialog 1 and clears any earlier request state.
			mDorbetorID = 1;
			mDorbetorID2 = 0;

			SoundManager.Play("srb_se_click", false);
		}
	}
	private void ClickDorbetorIDClose()
	{
		// Shared by dialogs 1, 2 and 4 to leave the ID flow with no pending request state.
		if (mDorbetorID > 0)
		{
			mDorbetorID = 0;
			mDorbetorID2 = 0;

			SoundManager.Play("srb_se_cancel", false);
		}
	}

	private void ClickDorbetorIDConfirm()
	{
		// Advances from the notice dialog to the ID and password entry dialog.
		if (mDorbetorID == 1)
		{
			mDorbetorID = 2;
			mDorbetorID2 = 0;

			SoundManager.Play("srb_se_click", false);
		}
	}

	private void ClickDorbetorIDEntry()
	{
		// A value of 1 means a request is already pending, so presses are ignored until Update
		// stores a result. A value of -1, after a failure, allows a retry.
		if (mDorbetorID2 <= 0)
		{
			mDorbetorID2 = 1;
			// The typed values are sent as they are. The result is polled in LIVE through
			// GetResistDorbetorIdResult.
			DataManager.RegistDorbetorId(mInDorbetorID.value, mInPassword.value);

			SoundManager.Play("srb_se_decide", false);
		}
	}

	private void ClickDorbetorIDLogin()
	{
		// The OK button in the success dialog closes the flow. In service, it also starts the
		// game.
		if (mDorbetorID > 0)
		{
			mDorbetorID = 0;
			mDorbetorID2 = 0;
			if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE)
			{
				mStart = true;
			}
		}
	}
	private void ClickDorbetorIDForce()
	{
		// Same pending rule as the entry button, but sends a forced registration without the typed
		// values.
		if (mDorbetorID2 <= 0)
		{
			mDorbetorID2 = 1;
			DataManager.ForceRegistDorbetorId();

			SoundManager.Play("srb_se_decide", false);
		}
	}
	private void ClickDorbetorIDAttention()
	{
		// Opens a notice page through CmnWindow. The three link handlers below do the same and
		// ignore their GameObject argument.
		CmnWindow.OpenURL("segaid_caution/");
	}

	private void ClickDorbetorIDNew(GameObject obj)
	{
		CmnWindow.OpenURL("segaid_new/");
	}
	private void ClickDorbetorIDRemind(GameObject obj)
	{
		CmnWindow.OpenURL("segaid_remind/");
	}
	private void ClickDorbetorIDHere(GameObject obj)
	{
		CmnWindow.OpenURL("segaid_gw/");
	}

	private void ClickName()
	{
		// There is no guard. The NAME step reads the flag and NAME_CHK clears it after a
		// rejection.
		mName = true;
		SoundManager.Play("srb_se_decide", false);
	}

	/*
	 * 決定時の処理
	 */
		///プライバシーポリシー
	private void ClickPolicy()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			// Shows the policy in the in-app web window. The information and refund handlers below
			// open the external browser through Application.OpenURL instead.
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "https://privacy.example/jp/", "プライバシーポリシー", true);
		}
	}

		///お知らせ
	private void ClickInfomaion()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			string url = string.Empty;
				url = "https://portal.example/information";
			Application.OpenURL(url);
		}
	}

	///返却受付
	private void ClickRepay()
	{
		if (mQuit == false && mStart == false && mRecover == false && mDorbetorID == 0 && mDL == 0 && mTakeover == false)
		{
			string url = string.Empty;
			// The user's web view ID is appended as a query value.
			url = "https://portal.example/repayment?id="+NetworkManager.GetInstance().WebViewID;
			Application.OpenURL(url);
		}
	}

	/*
	 * ユーティリティ
	 */
	public override System.Type NextScene()
	{
		// SceneHome is the default when no other rule applies.
		System.Type type = typeof(SceneHome);

		// The debug tool's choice takes precedence over every rule below.
		if(titleDebug.dbgNext != null)
		{
			return titleDebug.dbgNext;
		}
		else if(DataManager.GetCloseModeState().IsOpenMemories())
		{
			// Open memories lead to the recollection scene. Any state other than IN_SERVICE
			// reloads the title.
			type = typeof(SceneRecollect);
			return type;
		}
		else if(DataManager.GetCloseModeState().GetState() != DataManager.CloseModeState.STATE.IN_SERVICE)
		{
			type = typeof(SceneTitle);
			return type;
		}

		// The tutorial step selects the scene. The hero steps and any value not listed keep
		// SceneHome.
		switch(DataManager.GetUserData().TutorialNo)
		{
		case UserData.TutorialData.TD_1stScenario:
		case UserData.TutorialData.TD_2ndScenario:
		case UserData.TutorialData.TD_3rdScenario:
		case UserData.TutorialData.TD_4thScenario:
		case UserData.TutorialData.TD_5thScenario:
			type = typeof(SceneScenario);
			break;
		case UserData.TutorialData.TD_1stBattle:
		case UserData.TutorialData.TD_2ndBattle:
			{
				SceneCharaBattleParam param = new SceneCharaBattleParam();
				// The battle steps hand an empty parameter object to the next scene through
				// mNextSceneParam.
				mNextSceneParam = param;
				type = typeof(SceneCharBattle);
				break;
			}
		case UserData.TutorialData.TD_3rdBattle:
			type = typeof(SceneBattleSelector);
			break;
		case UserData.TutorialData.TD_SpiritGacha:
			type = typeof(SceneGacha);
			break;
		case UserData.TutorialData.TD_HeroDeck:
		case UserData.TutorialData.TD_HeroEquip:
		case UserData.TutorialData.TD_HeroPromote:
			break;
		case UserData.TutorialData.TD_CityOpen:
		case UserData.TutorialData.TD_CityBuild:
		case UserData.TutorialData.TD_CityGold:
		case UserData.TutorialData.TD_CityUpgrade:
		case UserData.TutorialData.TD_CityEnd:
			type = typeof(SceneCity);
			break;
		}

		//チュートリアルを終わらせている場合はログイン受付を行う
		if ( type == typeof(SceneHome) && DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_1stChapter )
		{
			// The login bonus is requested only when the next scene is home and the user has
			// reached TD_1stChapter.
			DataManager.GetLoginBonus();
		}

		return type;
	}
	public override bool IsLive()
	{
		// Example: in LIVE with the warning cleared (mWarning 0), this returns true. In INIT, WAIT
		// or SLEEP, or while the warning counter is above WARNING_TIME, it returns false.
		return ((int)mStep >= (int)STEP.LIVE && (int)mStep < (int)STEP.SLEEP && mWarning <= WARNING_TIME);
	}

	public bool IsChangeTitle()
	{
		// Open memories also force the ED title, whatever the stored flag says.
		if (PlayerPrefs.GetInt(PREFS_TITLECHANGE, 0) == 1 || DataManager.GetCloseModeState().IsOpenMemories())
		{
			return true;
		}
		return false;
	}
}
