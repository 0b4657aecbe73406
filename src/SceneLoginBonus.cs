/*
 * Runs the login-bonus scene: it loads the GUI bundles, banners, sounds and present data, then
 * plays each pending bonus presentation in turn before handing over to the home scene. Update
 * moves mStep through INIT, WAIT and LIVE. In LIVE it calls LoginBonusUpdate, a per-frame state
 * machine on mEffectStep that shows the event bonuses from eventList (comeback, start dash,
 * campaign), then the normal seven-day board with an optional total reward, then one Canipod
 * presentation per pot type. SET_NEXT_BONUS is the hub that every presentation returns to, using
 * the shared counters mCntEventLogin and mNowCanipodType to choose what comes next. The skip
 * buttons jump mEffectStep through NowPlayLoginBonusEnd. Reaching MAX clears the normal data and
 * calls IsEnd(true).
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using AEAuth3;
using Ionic.Zlib;

/// <summary>
/// ログイン認証
/// </summary>
public class SceneLoginBonus : AbstractScene
{
	/// <summary>
	/// 演出の状態リスト
	/// </summary>
	private enum EFFECT_STEP
	{
		/// <summary>
		/// Plays the start sound and shows one of the two skip buttons, chosen from the player's
		/// all-skip option.
		/// </summary>
		INITIALIZE,
		/// <summary>
		/// Waits for the shared intro animation under the GUI root to reach its out time.
		/// </summary>
		CMN_LOGINAUTH,
		/// <summary>
		/// Hub state: each presentation returns here, and it picks the next event, the normal
		/// board, a Canipod pot, or MAX.
		/// </summary>
		SET_NEXT_BONUS,

		/// <summary>
		/// Comeback group, chosen when eventType is 1. Within each group the steps advance with
		/// mEffectStep++, and NowPlayLoginBonusEnd tests ranges of enum values, so the members must
		/// stay in this order.
		/// </summary>
		COMEBACK_INITIALIZE,
		COMEBACK_MERUMERU_SERIF,
		COMEBACK_LUCE_SERIF,
		COMEBACK_STAMP_ON,
		COMEBACK_STAMP_SOUND,
		COMEBACK_STAMP_WAIT,
		COMEBACK_STAMP_OUT,
		COMEBACK_FINISH,

		/// <summary>
		/// Start-dash group, chosen when eventType is 2; it has no second character line, so it has
		/// one fewer step than the comeback group.
		/// </summary>
		STARTDASH_INITIALIZE,
		STARTDASH_LUCE_SERIF,
		STARTDASH_STAMP,
		STARTDASH_STAMP_SOUND,
		STARTDASH_STAMP_WAIT,
		STARTDASH_STAMP_OUT,
		STARTDASH_FINISH,

		/// <summary>
		/// Campaign group, chosen when eventType is 3; the character and message come from the
		/// event data.
		/// </summary>
		CAMPAIGN_INITIALIZE,
		CAMPAIGN_CHARA_SERIF,
		CAMPAIGN_STAMP,
		CAMPAIGN_STAMP_SOUND,
		CAMPAIGN_STAMP_WAIT,
		CAMPAIGN_STAMP_OUT,
		CAMPAIGN_FINISH,

		/// <summary>
		/// Normal seven-day board. NORMAL_BOARD_CHANGE is reached only on a seventh day (dayCnt 0),
		/// and NORMAL_TOTAL only when the total-login target is reached; otherwise the code jumps
		/// past these steps.
		/// </summary>
		NORMAL_INITIALIZE,
		NORMAL_IN,
		NORMAL_STAMP_ON,
		NORMAL_STAMP_SOUND,
		NORMAL_STAMP_WAIT,
		NORMAL_STAMP_OUT,
		NORMAL_BOARD_CHANGE,
		NORMAL_NEXT,
		NORMAL_NEXT_HIGHLIGHT,
		NORMAL_TOTAL,
		NORMAL_TOTAL_STAMP,
		NORMAL_TOTAL_STAMP_SOUND,
		NORMAL_TOTAL_STAMP_WAIT,
		NORMAL_TOTAL_STAMP_OUT,
		NORMAL_OUT,

		/// <summary>
		/// Canipod group. CANIPOD_INITIALIZE jumps straight to CANIPOT_TXTCAUTION, which then moves
		/// to CANIPOD_ANIMATION_END, so here the order of play is not the order of the enum.
		/// </summary>
		CANIPOD_INITIALIZE,
		CANIPOD_ANIMATION_END,
		CANIPOT_TXTCAUTION,
        CANIPOD_TOUCH_NEXT,
		// 終了
		MAX,
	}

	/// <summary>
	/// シーンの状態リスト
	/// 初期化処理、ロード待ち、メイン処理、スリープ、無効
	/// </summary>
	private enum STEP
	{
		/// <summary>
		/// Scene-level state driven by Update; INIT runs once, and WAIT repeats until the data and
		/// bundles are ready.
		/// </summary>
		INIT,
		WAIT,
		/// <summary>
		/// LIVE is the only state in which IsLive returns true and LoginBonusUpdate runs.
		/// </summary>
		LIVE,
		SLEEP,
		NONE,
	}

	/// <summary>
	/// Bundles queued in INIT. InitializeAssets later instantiates them by short name, so it must
	/// not run until WAIT sees that loading has finished.
	/// </summary>
	private static readonly string[] LoadList = new string[] 
	{
		"Home/GUI/GUI_LoginBonus_New",
		"Home/GUI/LoginBonus_ItemAll_05",
		"Home/GUI/LoginBonus_ItemAll_07",
		"Home/GUI/LoginBonus_ItemAll_10",
		"CardAll/Card_Icon"
	};
	/// <summary>
	/// Current scene-level state; Initialize sets it to INIT.
	/// </summary>
	private STEP mStep;

	// 管理用ゲームオブジェクト
	private GameObject mScene = null;
	/// <summary>
	/// Instance of the GUI bundle under the scene root; every window, skip button and pop-up is
	/// looked up beneath it.
	/// </summary>
	private GameObject mScnLogin = null;

	// 通常ログイン
	private GameObject mNormalLoginWindow = null;
	// 共通キャンペーン
	private GameObject mCmnCampaign = null;
	// 復帰ボーナス
	private GameObject mComeback = null;
	// スタートダッシュ
	private GameObject mStartDash = null;
	// カニポッド
	private GameObject mCanipod = null;

	// ログインセル(5マス)
	private GameObject mLoginCells05 = null;
	// ログインセル(7マス)
	private GameObject mLoginCells07 = null;
	// ログインセル(10マス)
	private GameObject mLoginCells10 = null;
	// アイテムアイコン
	private GameObject mCardIcon = null;
	
	// 通常時取得アイテム
	private Transform mAuthGetNormal = null;
	// トータル時取得アイテム
	private Transform mAuthGetTotal = null;

	/// <summary>
	/// The item_NN group under PresentToday picked for today's item count; CANIPOD_INITIALIZE sets
	/// it, and the later Canipod steps read its Auth_Stamp animation.
	/// </summary>
	private Transform mCanipodTodayTrans = null;
	/// <summary>
	/// The item_NN group under PresentTomorrow, or null when no next-day preview is shown; later
	/// Canipod steps check it for null before using it.
	/// </summary>
	private Transform mCanipodNextTrans = null;

	/// <summary>
	/// Seven-cell daily board in the normal window; NORMAL_INITIALIZE assigns it to mLoginCells so
	/// that SetIcon fills it.
	/// </summary>
	private GameObject mNormalDailyBonus;
	/// <summary>
	/// Total-login panel of the normal window, filled in NORMAL_INITIALIZE and stamped in
	/// NORMAL_TOTAL_STAMP.
	/// </summary>
	private GameObject mNormalTotalBonus;
	/// <summary>
	/// Special pickup panel; it is hidden when the data has no pickup item.
	/// </summary>
	private GameObject mPickupBonus;

	//テスト用、ログイン通常ログインのセリフ
	private UILabel mNormalCharSerif = null;

	/// <summary>
	/// Animation of the normal window. The normal steps seek it along a timeline using playTime and
	/// playOutTime marks at 2, 3, 4, 5, 6, 7, 7.3 and 8.17.
	/// </summary>
	private NGUIAEImage mNormalAnim = null;

	// ログインの日付表示部分
	private GameObject mLoginCells = null;

	/// <summary>
	/// Inactive holder for the cell and card-icon templates, so that the templates stay hidden
	/// while they are cloned with Instantiate.
	/// </summary>
	private GameObject mUnUse = null;

	/// <summary>
	/// Playback handle of the Canipod stamp sound, kept so that CANIPOT_TXTCAUTION can stop it in
	/// its non-looping branch.
	/// </summary>
	private CriAtomExPlayback mEffSE;
	/// <summary>
	/// Shown when all-skip is off; both buttons call ClickSkip.
	/// </summary>
	private UIButton mNormalSkipButton;
	private UIButton mAllSkipButton;
    /// <summary>
    /// The next Canipod type to search from. It rises by one after each Canipod presentation, so
    /// the search in SET_NEXT_BONUS resumes at the following type.
    /// </summary>
    private CanipodManager.CanipodType mNowCanipodType;

	// その他
	private int mCntEventLogin = 0;
	/// <summary>
	/// totalLoginNum modulo 7; 0 stands for the seventh cell. For example, 15 gives 1 (Item01) and
	/// 14 gives 0 (Item07).
	/// </summary>
	private int dayCnt;
	/// <summary>
	/// Presentation state advanced by LoginBonusUpdate and ClickSkip; MAX tells Update to end the
	/// scene.
	/// </summary>
	private EFFECT_STEP mEffectStep = EFFECT_STEP.INITIALIZE;

	/// <summary>
	/// 初期化する
	/// </summary>
	/// 
	public override void Initialize()
	{
		// Only resets the state and finds the root. All asset work waits for Update, because the
		// bundles are not loaded yet.
		mStep = STEP.INIT;
		// The scene root is the GameObject named after this class's type name, so that object must
		// exist with exactly that name.
		mScene = GameObject.Find( this.GetType().ToString () );
	}

	/// <summary>
	/// Runs once from WAIT after the data and bundles are ready. mScnLogin has to exist before the
	/// window lookups below it.
	/// </summary>
	private void InitializeAssets()
	{
		mScnLogin = AssetUtil.InstantiateAssetBundle("GUI_LoginBonus_New", mScene.transform);
		mUnUse = new GameObject("UnUse");
		mLoginCells05 = AssetUtil.InstantiateAssetBundle("LoginBonus_ItemAll_05", mUnUse.transform);
		mLoginCells07 = AssetUtil.InstantiateAssetBundle("LoginBonus_ItemAll_07", mUnUse.transform);
		mLoginCells10 = AssetUtil.InstantiateAssetBundle("LoginBonus_ItemAll_10", mUnUse.transform);
		mCardIcon = AssetUtil.InstantiateAssetBundle("Card_icon", mUnUse.transform);
		// Adding CharCardIcon to the template's Card child means every clone already carries it,
		// and the card-icon code later reads it with GetComponent.
		ProjectUtil.findObj(mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
		// These children are removed from the template, so none of the clones carry them.
		ProjectUtil.destroyObj(mCardIcon.transform, "fnt_get");
		ProjectUtil.destroyObj(mCardIcon.transform, "num_lv");
		ProjectUtil.destroyObj(mCardIcon.transform, "wakeup");
		ProjectUtil.destroyObj(mCardIcon.transform, "gacha_info");
		ProjectUtil.destroyObj(mCardIcon.transform, "mark_eventbonus");
		ProjectUtil.destroyObj(mCardIcon.transform, "mark_explus");

		mNormalLoginWindow = ProjectUtil.findObj(mScnLogin.transform, "LoginBonus_Auth_Normal").gameObject;
		mCmnCampaign = ProjectUtil.findObj(mScnLogin.transform, "LoginBonus_Auth_CmnCampaign").gameObject;
		mComeback = ProjectUtil.findObj(mScnLogin.transform, "LoginBonus_Auth_Comeback").gameObject;
		mStartDash = ProjectUtil.findObj(mScnLogin.transform, "LoginBonus_Auth_StartDash").gameObject;
		mCanipod = ProjectUtil.findObj(mScnLogin.transform, "LoginBonus_CaniPod").gameObject;
		// Deactivating the holder keeps the cell and card templates out of view; the visible
		// copies are Instantiate clones that are reparented under the windows.
		mUnUse.SetActive(false);
		mUnUse.transform.parent = mScene.transform;

		mAuthGetNormal = ProjectUtil.findObj(mScnLogin.transform, "Auth_get_normal");
		mAuthGetTotal = ProjectUtil.findObj(mScnLogin.transform, "Auth_get_total");

		mNormalDailyBonus = ProjectUtil.findObj(mNormalLoginWindow.transform, "Window_Daily").gameObject;
		mNormalTotalBonus = ProjectUtil.findObj (mNormalLoginWindow.transform, "Window_Total").gameObject;
		mPickupBonus = ProjectUtil.findObj (mNormalLoginWindow.transform, "Window_Special").gameObject;

		mNormalCharSerif = ProjectUtil.GetComponentFromObj<UILabel>(mNormalLoginWindow, "txt_serif");
		mNormalAnim = mNormalLoginWindow.GetComponent<NGUIAEImage>();

		// Both skip buttons call ClickSkip, and it reads the all-skip option at click time to
		// decide between skipping one presentation and skipping everything.
		mNormalSkipButton = ProjectUtil.findObj(mScnLogin.transform, "Btn_Skip").GetComponent<UIButton>();
		mAllSkipButton = ProjectUtil.findObj(mScnLogin.transform, "Btn_AllSkip").GetComponent<UIButton>();

		EventDelegate.Add(mNormalSkipButton.onClick, ClickSkip);
		EventDelegate.Add(mAllSkipButton.onClick, ClickSkip);

		// Both buttons stay hidden until the INITIALIZE step shows the one that matches the
		// option.
		mNormalSkipButton.gameObject.SetActive(false);
		mAllSkipButton.gameObject.SetActive(false);

		// Sets a fixed character id and face on the normal window's left image.
		CharCardScenario norimaki = ProjectUtil.findObj(mNormalLoginWindow.transform, "CharImage_Left").gameObject.AddComponent<CharCardScenario>();
		norimaki.id = 2003;
		norimaki.face = CharCardScenario.FACE.FINE;

        // The Canipod search starts from the first type; the types are walked with ++ up to
        // CaniPodType_End.
        mNowCanipodType = CanipodManager.CanipodType.CaniPodType_First;
	}

	public override void Update ()
	{
		// Becomes true if any of the checks below is still pending; any single pending check keeps
		// the scene in WAIT for another frame.
		bool loadWait = false;

		switch ( mStep )
		{
			case STEP.INIT:
			{
				// Queues every bundle in LoadList under this scene's type, which is the key that
				// IsLoadingAssetBundle polls in WAIT.
				AssetUtil.LoadAssetBundles(LoadList, this.GetType(), 0);
				// One banner bundle is queued per event, under the same path prefix that the event
				// steps later read with GetAssetBundle.
				foreach (LoginBonusDataEvent data in DataManager.GetLoginBonus().eventList)
				{
					string path = "Textures/Bunner/LoginBonus/" + data.bannerPath;
					AssetUtil.LoadAssetBundle(path, this.GetType(), 0);
				}
				AssetUtil.LoadSound("srb_bgm023", this.GetType(), 0);
				AssetUtil.LoadSound("se_home", this.GetType(), 0);

				// Requests the present data; WAIT then polls GetUserPresentData until it is no
				// longer null.
				DataManager.InitPresentData(true);

				// INIT runs once; from here WAIT is polled every frame.
				mStep = STEP.WAIT;
			}
			break;
			
			case STEP.WAIT:
			{
				// シーンのゲームオブジェクトがアクティブになるまでウェイト
				if ( !mScene.activeSelf )
				{
					// Returns before any loading checks, so the loading window is left unchanged
					// while the scene object is inactive.
					return;
				}
				// ロード待ち
				// プレゼントデータ
				if (DataManager.GetUserPresentData() == null)
				{
					loadWait = true;
				}
				// ログインボーナスデータ
				if (DataManager.GetLoginBonus() == null)
				{
					loadWait = true;
				}
				// The loading window is shown only while this scene's bundles are still loading,
				// and it is turned off as soon as they finish.
				if (AssetUtil.IsLoadingAssetBundle(this.GetType()))
				{
					AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);
					SceneManager.GetInstance().SetLoadingWindow(true);
					loadWait = true;
				}
				else
				{
					SceneManager.GetInstance().SetLoadingWindow(false);
				}
				// Data checks and bundle checks all feed loadWait, so setup waits for the last of
				// them.
				if (loadWait) break;

				// Safe to instantiate only now, because every name used by InitializeAssets comes
				// from the bundles loaded above.
				InitializeAssets();
				//次のシーンのサウンドロード
				SoundManager.LoadCueSheet("se_home");
				// ここでBGM再生開始
				SoundManager.PlayBGM("srb_bgm023");

				// From the next frame on, LoginBonusUpdate runs on every frame.
				mStep = STEP.LIVE;
			}
			break;
			
			case STEP.LIVE:
			{
				// Advances the presentation by at most one step per frame.
				LoginBonusUpdate();
				// mEffectStep is not reset here. If the scene comes back to LIVE from SLEEP, this
				// branch runs again on the first LIVE frame.
				if(mEffectStep == EFFECT_STEP.MAX)
				{
					DataManager.GetLoginBonus().normal = null;
					DataManager.SetTotalHeroPower(false);
					mStep = STEP.SLEEP;
					// Tells the scene manager that the scene is finished; NextScene supplies the
					// home scene.
					IsEnd(true);
				}

				//UIボタンを連打するとロードウインドウが起動する不具合対処
				if (CmnWindow.GetInstance().BtnOK)
				{
					/// UI部分を処理させるためだけの、分岐無しのwindow呼び出し
					CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
				}
			}
			break;
			
			case STEP.SLEEP:
			{
				// While asleep, the scene waits for its root object to be reactivated and then
				// resumes LIVE.
				if ( mScene.activeSelf )
				{
					mStep = STEP.LIVE;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Each call handles only the current step. Most steps wait for an animation's playTime to pass
	/// a mark, and a touch before the mark seeks the animation straight to it, so a tap
	/// fast-forwards and the next frame moves on.
	/// </summary>
	private void LoginBonusUpdate()
	{
		//テスト用
		string imgPath = null;
		// Reused as the CharCardScenario component added to the character images by the event
		// setup steps.
		CharCardScenario ccs = null;

		switch (mEffectStep)
		{
			case EFFECT_STEP.INITIALIZE:
			{
				SoundManager.Play("srb_se_login_start"); // SE
				OptionData opt = DataManager.GetOptionData();
				// Exactly one skip button is visible, matching the branch that ClickSkip will
				// take.
				mNormalSkipButton.gameObject.SetActive(!opt.loginBonusAllSkip);
				mAllSkipButton.gameObject.SetActive(opt.loginBonusAllSkip);
				mEffectStep++;
			} break;

			case EFFECT_STEP.CMN_LOGINAUTH:
			{
				NGUIAEImage anim = mScnLogin.transform.Find("Cmn_LoginAuth").GetComponent<NGUIAEImage>();
				// Moves on once the intro reaches its out time; a touch jumps it there, and the
				// step advances on the following frame.
				if (anim.playTime >= anim.playOutTime)
				{
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					anim.playTime = anim.playOutTime;
				}
			} break;

			case EFFECT_STEP.SET_NEXT_BONUS:
			{
				// The Canipod branch is taken only after normal and eventList are both null, which
				// NORMAL_OUT and skip-all arrange. It scans types from mNowCanipodType and selects
				// the first type holding a pot in WaitGet or Difficulty status. If no type has
				// one, the scene goes straight to MAX.
				if (DataManager.GetLoginBonus().normal == null && DataManager.GetLoginBonus().eventList == null && DataManager.GetLoginBonus().userWonderPotList != null)
				{
                    // Relies on CanipodType values being contiguous, since the loop increments the
                    // enum up to CaniPodType_End.
                    for (CanipodManager.CanipodType type = mNowCanipodType; type < CanipodManager.CanipodType.CaniPodType_End; ++type)
                    {
                        foreach (UserWonderPot uwp in CanipodManager.GetInstance().GetUserWonderpot(type))
                        {
                            if (uwp.status == (int)CanipodManager.CanipodStatus.WaitGet ||
                                uwp.status == (int)CanipodManager.CanipodStatus.Difficulty)
                            {
                                mEffectStep = EFFECT_STEP.CANIPOD_INITIALIZE;
                                mNowCanipodType = type;
                                // Starts a fade; CANIPOD_INITIALIZE does nothing until
                                // SceneManager reports Fade as false again.
                                SceneManager.GetInstance().Fade = true;
                                return;
                            }
                        }
                    }
					mEffectStep = EFFECT_STEP.MAX;
					return;
				}
				// Event bonuses come first, one per entry in eventList, indexed by mCntEventLogin;
				// the FINISH steps and the skip path move the index on.
				if (DataManager.GetLoginBonus().eventList != null && DataManager.GetLoginBonus().eventList.Count != 0)
				{
					//イベント全部消化してたら終了
					if (mCntEventLogin >= DataManager.GetLoginBonus().eventList.Count)
					{
						// Once every event has been shown, control passes to the normal board,
						// which ends at MAX if normal is null.
						mEffectStep = EFFECT_STEP.NORMAL_INITIALIZE;
						break;
					}
					//次のイベント
					int type = DataManager.GetLoginBonus().eventList[mCntEventLogin].eventType;
					switch (type)
					{
						//復帰ボーナス
						case 1:
						{
							mEffectStep = EFFECT_STEP.COMEBACK_INITIALIZE;
						} break;
						
						//スタートダッシュ
						case 2:
						{
							mEffectStep = EFFECT_STEP.STARTDASH_INITIALIZE;
						} break;
						
						//共通キャンペーン
						case 3:
						{
							mEffectStep = EFFECT_STEP.CAMPAIGN_INITIALIZE;
						} break;
					}
				}
				else
				{
					// With no events (a null or empty list), control goes straight to the normal
					// board.
					mEffectStep = EFFECT_STEP.NORMAL_INITIALIZE;
				}
			} break;
			
			// Builds the comeback window: a clone of the 5-, 7- or 10-cell template chosen by the
			// event's item count is placed under Window_Bonus, and its cells, dates and banner are
			// filled in.
			case EFFECT_STEP.COMEBACK_INITIALIZE:
			{
				//テスト用
				mComeback.SetActive(true);
				// Adds new scenario components to both character images and gives each one a fixed
				// id.
				ccs = ProjectUtil.findObj(mComeback.transform, "CharImage_Left").gameObject.AddComponent<CharCardScenario>();
				ccs.id = 2003;
				ccs.face = CharCardScenario.FACE.FINE;
				ccs = ProjectUtil.findObj(mComeback.transform, "CharImage_Right").gameObject.AddComponent<CharCardScenario>();
				ccs.id = 2000;
				ccs.face = CharCardScenario.FACE.FINE;
				mLoginCells = null;

				// The number of event items selects the template; only counts of 5, 7 and 10 have
				// a template here.
				int bonusNum = DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList.Count;
				switch (bonusNum)
				{
					case 5:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells05) as GameObject;
					} break;
					case 7:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells07) as GameObject;
					} break;
					
					case 10:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells10) as GameObject;
					} break;
				}

				// The clone is reparented first and then its local scale and position are set, so
				// the board sits at the same spot in each event window.
				mLoginCells.transform.SetParent(mComeback.transform.Find("Window_Bonus"));
				mLoginCells.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				mLoginCells.transform.localPosition = new Vector3(0.0f, -362.0f, 0.0f);

				LoginBonusDataEvent ld = DataManager.GetLoginBonus().eventList[mCntEventLogin];
				// SetIcon stamps every day before recvLoginBonusDayIndex. For example, with an
				// index of 3, Item01 and Item02 get stamped and Item03 is left for
				// COMEBACK_STAMP_ON.
				for (int i = 0; i < ld.loginBonusItemList.Count; ++i)
				{
					SetIcon(i, ld.loginBonusItemList[i], ld.recvLoginBonusDayIndex);
				}
				//日にち
				string st = ld.startTime.Year.ToString() + "年" + ld.startTime.Month.ToString() + "月" + ld.startTime.Day.ToString() + "日";
				// The parts are concatenated without padding, so a month of 1 prints as 1, not 01.
				string ed = ld.endTime.Year.ToString() + "年" + ld.endTime.Month.ToString() + "月" + ld.endTime.Day.ToString() + "日";
				// Holds the event period text; the receive-limit text is appended after a
				// full-width space only when isEnableRecvLimit is set.
				string ymd = "開催期間：" + st + "～" + ed;
				if (ld.isEnableRecvLimit)
				{
					ymd += "　受け取り期間：" + ld.recvLimitTime.Year.ToString() + "年" + ld.recvLimitTime.Month.ToString() + "月" + ld.recvLimitTime.Day.ToString() + "日";
				}
				mComeback.transform.Find("Window_Bonus").Find("num_open").GetComponent<UILabel>().text = ymd;
				//バナー
				mComeback.transform.Find("Window_Bonus").Find("Bunner").GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle("Textures/Bunner/LoginBonus/" + ld.bannerPath) as Texture2D;
				// AnimeSE : アウター開閉
				SoundManager.Play ("srb_se_login_signboard" );
				// The window animation starts playing in the next step.
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.COMEBACK_MERUMERU_SERIF:
			{
				// Turns on autoplay and caps the window animation at 1.0, the point where the
				// first character line is shown.
				NGUIAEImage wndanim = mComeback.GetComponent<NGUIAEImage>();
				wndanim.autoPlay = true;
				wndanim.playOutTime = 1.0f;
				ProjectUtil.findObj(mComeback.transform, "Window_Serif_L").Find("txt_serif").GetComponent<UILabel>().text = "いまだけの特別な\nアイテムをプレゼントするよ！";

				mEffectStep++;
			} break;
			
			case EFFECT_STEP.COMEBACK_LUCE_SERIF:
			{
				// The window holds at 1.0 until a touch arrives. A touch before 1.0 only seeks
				// there, and a touch after it extends playback to 2.0 and shows the right-hand
				// line.
				const float wait = 1.0f;
				NGUIAEImage wndanim = mComeback.GetComponent<NGUIAEImage>();
				if (wndanim.playTime >= wait)
				{
					if (InputManager.GetAnyTouchDown() == true)
					{
						wndanim.playOutTime = 2.0f;
						ProjectUtil.findObj(mComeback.transform, "Window_Serif_R").Find("txt_serif").GetComponent<UILabel>().text = "また一緒にがんばりましょうね！";
						
						mEffectStep++;
					}
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					wndanim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.COMEBACK_STAMP_ON:
			{
				NGUIAEImage wndanim = mComeback.GetComponent<NGUIAEImage>();
				// Once the window reaches 2.0, a touch lets it run to 4.0 and stamps today's cell.
				if (wndanim.playTime >= 2.0f)
				{
					if (InputManager.GetAnyTouchDown() == true)
					{
						wndanim.playOutTime = 4.0f;

						// The cell name is Item plus the 1-based day index padded to two digits;
						// for example, 3 gives Item03.
						Transform item = mLoginCells.transform.Find("Item" + DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex.ToString("D2"));
						item.Find("auth_stamp").gameObject.SetActive(true);
						SoundManager.Play ("srb_se_login_stamp" );

						// The item list is 0-based while recvLoginBonusDayIndex is 1-based, which
						// is why 1 is subtracted; day 3 reads element 2.
						ItemModel im = ItemUtil.GetItemModel(DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList[DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex - 1].itemId);
						mAuthGetNormal.gameObject.SetActive(true);
						ItemIcon.setItemIcon(mAuthGetNormal.Find("ItemIcon"), im);
						NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
						// The get pop-up and its Back layer both loop between 2.0 and 3.0 until a
						// touch releases them in the WAIT step.
						NGAnim.playInTime = 2.0f;
						NGAnim.playOutTime = 3.0f;
						NGAnim.playLoop = true;

						NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
						NGAnimB.playInTime = 2.0f;
						NGAnimB.playOutTime = 3.0f;
						NGAnimB.playLoop = true;
						
						mEffectStep++;
					}
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					wndanim.playTime = 2.0f;
				}
			} break;
			
			case EFFECT_STEP.COMEBACK_STAMP_SOUND:
			{
				// Plays the item-get sound once the pop-up reaches 0.8; a touch jumps to that
				// point.
				const float wait = 0.8f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					SoundManager.Play ("srb_se_login_item_get" );
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.COMEBACK_STAMP_WAIT:
			{
				// A touch ends the loop and sends both layers from 3.0 to 4.33, the pop-up's out
				// point.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();

					NGAnim.playTime = 3.0f;
					NGAnim.playOutTime = 4.33f;
					NGAnim.playLoop = false;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playTime = 3.0f;
					NGAnimB.playOutTime = 4.33f;
					NGAnimB.playLoop = false;
					
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.COMEBACK_STAMP_OUT:
			{
				const float wait = 4.33f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					// After the pop-up ends, the window is allowed to play to its full duration,
					// and both pop-up layers are rewound to 0 so the next presentation starts them
					// afresh.
					NGUIAEImage night = mComeback.GetComponent<NGUIAEImage>();
					night.playOutTime = night.duration;
					mAuthGetNormal.gameObject.SetActive(false);
					NGAnim.playTime = 0.0f;
					mAuthGetNormal.Find("Back").GetComponent<NGUIAEImage>().playTime = 0.0f;
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.COMEBACK_FINISH:
			{
				// When the window stops playing, the step hides it, rewinds it, destroys the
				// cloned board, moves mCntEventLogin to the next event and returns to the hub. A
				// touch jumps the window to its end.
				NGUIAEImage wndanim = mComeback.GetComponent<NGUIAEImage>();
				if (!wndanim.IsPlaying())
				{
					mComeback.gameObject.SetActive(false);
					wndanim.autoPlay = false;
					wndanim.playTime = 0.0f;
					mAuthGetNormal.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(mLoginCells);
					mLoginCells = null;
					mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
					mCntEventLogin++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					wndanim.playTime = wndanim.duration;
				}
			} break;
			
			// Same flow as the comeback setup, except that it uses one character image, hides the
			// period label and reads the line from the event's charaMessage.
			case EFFECT_STEP.STARTDASH_INITIALIZE:
			{
				//テスト用
				mStartDash.SetActive(true);
				ccs = ProjectUtil.findObj(mStartDash.transform, "CharImage_Right").gameObject.AddComponent<CharCardScenario>();
				ccs.id = 2000;
				ccs.face = CharCardScenario.FACE.FINE;

				int bonusNum = DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList.Count;
				switch (bonusNum)
				{
					case 5:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells05) as GameObject;
					} break;
					case 7:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells07) as GameObject;
					} break;
					
					case 10:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells10) as GameObject;
					} break;
				}

				mLoginCells.transform.SetParent(mStartDash.transform.Find("Window_Bonus"));
				mLoginCells.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				mLoginCells.transform.localPosition = new Vector3(0.0f, -362.0f, 0.0f);

				LoginBonusDataEvent ld = DataManager.GetLoginBonus().eventList[mCntEventLogin];
				for (int i = 0; i < ld.loginBonusItemList.Count; ++i)
				{
					SetIcon(i, ld.loginBonusItemList[i], ld.recvLoginBonusDayIndex);
				}
				mStartDash.transform.Find("Window_Bonus").Find("num_open").gameObject.SetActive(false);
				//バナー
				mStartDash.transform.Find("Window_Bonus").Find("Bunner").GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle("Textures/Bunner/LoginBonus/" + ld.bannerPath) as Texture2D;

				// AnimeSE : アウター開閉
				SoundManager.Play ("srb_se_login_signboard" );
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.STARTDASH_LUCE_SERIF:
			{
				NGUIAEImage wndanim = mStartDash.GetComponent<NGUIAEImage>();
				// The line is set and the window is capped at 2.0 in a single step, so this group
				// has no separate wait-for-line step.
				wndanim.autoPlay = true;
				wndanim.playOutTime = 2.0f;
				ProjectUtil.findObj(mStartDash.transform, "txt_serif").GetComponent<UILabel>().text = DataManager.GetLoginBonus().eventList[mCntEventLogin].charaMessage;
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.STARTDASH_STAMP:
			{
				// This step does not wait for the window first. Any touch seeks it to 2.0, lets it
				// run to 4.0 and stamps today's cell.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage wndanim = mStartDash.GetComponent<NGUIAEImage>();
					wndanim.playTime = 2.0f;
					wndanim.playOutTime = 4.0f;

					Transform item = mLoginCells.transform.Find("Item" + DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex.ToString("D2"));
					item.Find("auth_stamp").gameObject.SetActive(true);

					// As in the comeback group, the 1-based day index minus one selects the item
					// from the 0-based list.
					ItemModel im = ItemUtil.GetItemModel(DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList[DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex - 1].itemId);
					mAuthGetNormal.gameObject.SetActive(true);
					ItemIcon.setItemIcon(mAuthGetNormal.Find("ItemIcon"), im );
					// AnimeSE : アイテムポップアップ
					SoundManager.Play ("srb_se_login_stamp" );

					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
					NGAnim.playInTime = 2.0f;
					NGAnim.playOutTime = 3.0f;
					NGAnim.playLoop = true;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playInTime = 2.0f;
					NGAnimB.playOutTime = 3.0f;
					NGAnimB.playLoop = true;

					mEffectStep++;
				}
			} break;

			case EFFECT_STEP.STARTDASH_STAMP_SOUND:
			{
				// Same 0.8 sound mark as the other groups; a touch jumps to it.
				const float wait = 0.8f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					// AnimeSE : ログインアイテム獲得SE
					SoundManager.Play ("srb_se_login_item_get" );
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;

			case EFFECT_STEP.STARTDASH_STAMP_WAIT:
			{
				// A touch ends the pop-up loop and plays both layers out from 3.0 to 4.33.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();

					NGAnim.playTime = 3.0f;
					NGAnim.playOutTime = 4.33f;
					NGAnim.playLoop = false;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playTime = 3.0f;
					NGAnimB.playOutTime = 4.33f;
					NGAnimB.playLoop = false;
				
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.STARTDASH_STAMP_OUT:
			{
				const float wait = 4.33f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					// After the pop-up, the window plays to its duration and both pop-up layers
					// are rewound.
					NGUIAEImage night = mStartDash.GetComponent<NGUIAEImage>();
					night.playOutTime = night.duration;
					mAuthGetNormal.gameObject.SetActive(false);
					NGAnim.playTime = 0.0f;
					mAuthGetNormal.Find("Back").GetComponent<NGUIAEImage>().playTime = 0.0f;
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.STARTDASH_FINISH:
			{
				// Teardown matches the comeback finish: the window is hidden, the board is
				// destroyed, the counter moves on and control returns to the hub.
				NGUIAEImage wndanim = mStartDash.GetComponent<NGUIAEImage>();
				if (!wndanim.IsPlaying())
				{
					mStartDash.gameObject.SetActive(false);
					wndanim.autoPlay = false;
					wndanim.playTime = 0.0f;
					mAuthGetNormal.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(mLoginCells);
					mLoginCells = null;
					mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
					mCntEventLogin++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					wndanim.playTime = wndanim.duration;
				}
			} break;
			
			// Campaign setup. The left character comes from charaTexturePath: a value that parses
			// as a number is used as a character id, and any other value is set as a texture path.
			case EFFECT_STEP.CAMPAIGN_INITIALIZE:
			{
				//テスト用
				mCmnCampaign.SetActive(true);
				ccs = ProjectUtil.findObj(mCmnCampaign.transform, "CharImage_Left").gameObject.AddComponent<CharCardScenario>();
				if (IsNumeric(DataManager.GetLoginBonus().eventList[mCntEventLogin].charaTexturePath))
				{
					int id = int.Parse(DataManager.GetLoginBonus().eventList[mCntEventLogin].charaTexturePath);
					ccs.id = id;
				}
				else
				{
					ccs.tex = DataManager.GetLoginBonus().eventList[mCntEventLogin].charaTexturePath;
				}
				ccs.face = CharCardScenario.FACE.FINE;

				// Uses the same 5-, 7- or 10-cell template choice and cell filling as the other
				// event groups.
				int bonusNum = DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList.Count;
				switch (bonusNum)
				{
					case 5:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells05) as GameObject;
					} break;
					case 7:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells07) as GameObject;
					} break;
					
					case 10:
					{
						mLoginCells = UnityEngine.Object.Instantiate(mLoginCells10) as GameObject;
					} break;
				}

				mLoginCells.transform.SetParent(mCmnCampaign.transform.Find("Window_Bonus"));
				mLoginCells.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				mLoginCells.transform.localPosition = new Vector3(0.0f, -362.0f, 0.0f);

				LoginBonusDataEvent ld = DataManager.GetLoginBonus().eventList[mCntEventLogin];
				for (int i = 0; i < ld.loginBonusItemList.Count; ++i)
				{
					SetIcon(i, ld.loginBonusItemList[i], ld.recvLoginBonusDayIndex);
				}
				//日にち
				string st = ld.startTime.Year.ToString() + "年" + ld.startTime.Month.ToString() + "月" + ld.startTime.Day.ToString() + "日";
				string ed = ld.endTime.Year.ToString() + "年" + ld.endTime.Month.ToString() + "月" + ld.endTime.Day.ToString() + "日";
				string ymd = "開催期間：" + st + "～" + ed;
				// The receive-limit date is appended only when the event enables it, as in the
				// comeback window.
				if (ld.isEnableRecvLimit)
				{
					ymd += "　受け取り期間：" + ld.recvLimitTime.Year.ToString() + "年" + ld.recvLimitTime.Month.ToString() + "月" + ld.recvLimitTime.Day.ToString() + "日";
				}
				mCmnCampaign.transform.Find("Window_Bonus").Find("num_open").GetComponent<UILabel>().text = ymd;
				//バナー
				mCmnCampaign.transform.Find("Window_Bonus").Find("Bunner").GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle("Textures/Bunner/LoginBonus/" + ld.bannerPath) as Texture2D;

				// AnimeSE : アウター開閉
				SoundManager.Play ("srb_se_login_signboard" );
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.CAMPAIGN_CHARA_SERIF:
			{
				// Sets the event's message line and lets the window autoplay up to 2.0.
				NGUIAEImage wndanim = mCmnCampaign.GetComponent<NGUIAEImage>();
				mCmnCampaign.transform.Find("Window_Serif").Find("txt_serif").GetComponent<UILabel>().text = DataManager.GetLoginBonus().eventList[mCntEventLogin].charaMessage;
				wndanim.autoPlay = true;
				wndanim.playOutTime = 2.0f;
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.CAMPAIGN_STAMP:
			{
				// A touch seeks the window to 2.0, lets it run to 4.0 and stamps today's cell.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage wndanim = mCmnCampaign.GetComponent<NGUIAEImage>();
					wndanim.playTime = 2.0f;
					wndanim.playOutTime = 4.0f;


					Transform item = mLoginCells.transform.Find("Item" + DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex.ToString("D2"));
					item.Find("auth_stamp").gameObject.SetActive(true);

					ItemModel im = ItemUtil.GetItemModel(DataManager.GetLoginBonus().eventList[mCntEventLogin].loginBonusItemList[DataManager.GetLoginBonus().eventList[mCntEventLogin].recvLoginBonusDayIndex - 1].itemId);
					mAuthGetNormal.gameObject.SetActive(true);
					ItemIcon.setItemIcon(mAuthGetNormal.Find("ItemIcon"), im);
					// AnimeSE : アイテムポップアップ
					SoundManager.Play ("srb_se_login_stamp" );

					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
					NGAnim.playInTime = 2.0f;
					NGAnim.playOutTime = 3.0f;
					NGAnim.playLoop = true;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playInTime = 2.0f;
					NGAnimB.playOutTime = 3.0f;
					NGAnimB.playLoop = true;
					
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.CAMPAIGN_STAMP_SOUND:
			{
				// Plays the item-get sound at 0.8 on the pop-up timeline.
				const float wait = 0.8f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					// AnimeSE : ログインアイテム獲得SE
					SoundManager.Play ("srb_se_login_item_get" );
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.CAMPAIGN_STAMP_WAIT:
			{
				// A touch plays both pop-up layers out from 3.0 to 4.33 without looping.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();

					NGAnim.playTime = 3.0f;
					NGAnim.playOutTime = 4.33f;
					NGAnim.playLoop = false;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playTime = 3.0f;
					NGAnimB.playOutTime = 4.33f;
					NGAnimB.playLoop = false;
					
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.CAMPAIGN_STAMP_OUT:
			{
				const float wait = 4.33f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					// Lets the campaign window finish and rewinds the pop-up.
					NGUIAEImage night = mCmnCampaign.GetComponent<NGUIAEImage>();
					night.playOutTime = night.duration;
					mAuthGetNormal.gameObject.SetActive(false);
					NGAnim.playTime = 0.0f;
					mAuthGetNormal.Find("Back").GetComponent<NGUIAEImage>().playTime = 0.0f;
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.CAMPAIGN_FINISH:
			{
				// When playback stops, the window is torn down and control returns to the hub with
				// the next event index.
				NGUIAEImage wndanim = mCmnCampaign.GetComponent<NGUIAEImage>();
				if (!wndanim.IsPlaying())
				{
					mCmnCampaign.gameObject.SetActive(false);
					wndanim.autoPlay = false;
					wndanim.playTime = 0.0f;
					mAuthGetNormal.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(mLoginCells);
					mLoginCells = null;
					mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
					mCntEventLogin++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					wndanim.playTime = wndanim.duration;
				}
			} break;
			
			// Fills the whole normal window in one frame: total-login text, total item, optional
			// pickup item and the seven daily cells. If normal is null there is nothing to show,
			// so the presentation ends at MAX.
			case EFFECT_STEP.NORMAL_INITIALIZE:
			{
				if (DataManager.GetLoginBonus().normal == null)
				{
					mEffectStep = EFFECT_STEP.MAX;
					return;
				}
				dayCnt = DataManager.GetLoginBonus().normal.totalLoginNum % 7;
				mLoginCells = mNormalDailyBonus;

				//トータル日付
				mNormalTotalBonus.transform.Find("num_totalday").GetComponent<UILabel>().text = DataManager.GetLoginBonus().normal.totalLoginNum.ToString() + "日目";
				//トータルまでの日数
				int cnt = (DataManager.GetLoginBonus().normal.totalLoginBonusDayNum - DataManager.GetLoginBonus().normal.totalLoginNum);
				mNormalTotalBonus.transform.Find("num_day").GetComponent<UILabel>().text = cnt.ToString() + "日";


				//アイコン設定(キャラだったらキャラアイコンを表示)
				ItemModel icon = ItemUtil.GetItemModel(DataManager.GetLoginBonus().normal.totalLoginBonusItem.itemId);
				// Character rewards get a cloned card icon, and any other item gets the plain item
				// icon; only one of the two children is left active.
				if (ItemUtil.GetItemKind(DataManager.GetLoginBonus().normal.totalLoginBonusItem.itemId) == ItemKind.CHARA)
				{
					mNormalTotalBonus.transform.Find("Item_Total").Find("CardIcon").gameObject.SetActive(true);
					mNormalTotalBonus.transform.Find("Item_Total").Find("ItemIcon").gameObject.SetActive(false);
					
					GameObject go = UnityEngine.Object.Instantiate(mCardIcon) as GameObject;
					// Raises the clone's draw depth by 100 so it draws above the panel.
					ProjectUtil.OffsetDepth(go.transform, 100);
					go.transform.SetParent(mNormalTotalBonus.transform.Find("Item_Total").Find("CardIcon"));
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					CharBaseData bd = icon as CharBaseData;
					UserCharaData ud = DataManager.GetUserCharadata(icon.GetItemId());
					// If the player does not own the character, a default record at level 1 with
					// no promotions is built, so the card can still be drawn.
					if (ud == null )
					{
						ud = new UserCharaData();
						ud.charaId = icon.GetItemId();
						ud.level = 1;
						ud.limitOverNum = 0;
						// Six promote flags, all false on a fresh record.
						ud.promoteItem = new bool[6];
						ud.promoteNum = 0;
					}
					CityRateParam city = new CityRateParam();
					city.Clear();
					CharData cd = new CharData(bd, ud, city, null, true);
					ProjectUtil.findObj(go.transform, "Card").GetComponent<CharCardIcon>().info = cd;
				}
				else
				{
					mNormalTotalBonus.transform.Find("Item_Total").Find("CardIcon").gameObject.SetActive(false);
					mNormalTotalBonus.transform.Find("Item_Total").Find("ItemIcon").gameObject.SetActive(true);
					ItemIcon.setItemIcon(mNormalTotalBonus.transform.Find("Item_Total").Find("ItemIcon"), icon );
				}

				//トータルω日目
				mNormalTotalBonus.transform.Find("Item_Total").Find("txt_day").GetComponent<UILabel>().text = DataManager.GetLoginBonus().normal.totalLoginBonusDayNum.ToString() + "日目";
				//×N数
				mNormalTotalBonus.transform.Find("Item_Total").Find("num_item").GetComponent<UILabel>().text = "×" + DataManager.GetLoginBonus().normal.totalLoginBonusItem.num.ToString();

				//特別なログインボーナスがあるか
				if ( DataManager.GetLoginBonus().normal.pickupTotalLoginBonusItem != null )
				{
					// The pickup panel repeats the same character-or-item choice for
					// pickupTotalLoginBonusItem.
					icon = ItemUtil.GetItemModel(DataManager.GetLoginBonus().normal.pickupTotalLoginBonusItem.itemId);
					if (ItemUtil.GetItemKind(DataManager.GetLoginBonus().normal.pickupTotalLoginBonusItem.itemId) == ItemKind.CHARA)
					{
						mPickupBonus.transform.Find("Item_Special").Find("CardIcon").gameObject.SetActive(true);
						mPickupBonus.transform.Find("Item_Special").Find("ItemIcon").gameObject.SetActive(false);
						
						GameObject go = UnityEngine.Object.Instantiate(mCardIcon) as GameObject;
						ProjectUtil.OffsetDepth(go.transform, 100);
						go.transform.SetParent(mPickupBonus.transform.Find("Item_Special").Find("CardIcon"));
						go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						
						CharBaseData bd = icon as CharBaseData;
						UserCharaData ud = DataManager.GetUserCharadata(icon.GetItemId());
						if (ud == null )
						{
							ud = new UserCharaData();
							ud.charaId = icon.GetItemId();
							ud.level = 1;
							ud.limitOverNum = 0;
							ud.promoteItem = new bool[6];
							ud.promoteNum = 0;
						}
						CityRateParam city = new CityRateParam();
						city.Clear();
						CharData cd = new CharData(bd, ud, city, null, true);
						ProjectUtil.findObj(go.transform, "Card").GetComponent<CharCardIcon>().info = cd;
					}
					else
					{
						mPickupBonus.transform.Find("Item_Special").Find("CardIcon").gameObject.SetActive(false);
						mPickupBonus.transform.Find("Item_Special").Find("ItemIcon").gameObject.SetActive(true);
						ItemIcon.setItemIcon(mPickupBonus.transform.Find("Item_Special").Find("ItemIcon"), icon );
					}

					//Lip日目
					mPickupBonus.transform.Find("num_specialday").GetComponent<UILabel>().text = DataManager.GetLoginBonus().normal.pickupTotalLoginNum.ToString() + "日目";
					//lip指定のアイテム×n数
					mPickupBonus.transform.Find("Item_Special").Find("num_item").GetComponent<UILabel>().text = "×" + DataManager.GetLoginBonus().normal.pickupTotalLoginBonusItem.num.ToString();
				
				} else {
					// Without a pickup item, the special panel is hidden completely.
					mPickupBonus.SetActive(false);
				}

				for (int i = 0; i < 7; i++)
				{
					SetIcon(i, DataManager.GetLoginBonus().normal.loginBonusItemList[i], DataManager.GetLoginBonus().normal.recvLoginBonusDayIndex + 1);
				}
				// AnimeSE : アウター開閉
				SoundManager.Play ("srb_se_login_signboard" );
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.NORMAL_IN:
			{
				// Autoplay, the line and the 2.0 cap are reapplied on every frame until the window
				// reaches 2.0 or is touched; then the window continues to 3.0.
				mNormalLoginWindow.transform.GetComponent<NGUIAEImage>().autoPlay = true;
				//テスト用
				mNormalCharSerif.text = "今日はこれをプレゼントするよ！";
				mNormalAnim.playOutTime = 2.0f;
				if (mNormalAnim.playTime >= 2.0f || InputManager.GetAnyTouchDown() == true)
				{
					mNormalAnim.playTime = 2.0f;
					mNormalAnim.playOutTime = 3.0f;
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_STAMP_ON:
			{
				//何日目判定
				if (dayCnt != 0)
				{
					// Cell names are built as Item0 plus one digit, which holds because the board
					// has seven cells; a dayCnt of 0 maps to Item07.
					imgPath = "Item0" + dayCnt.ToString();
				}
				else if (dayCnt == 0)
				{
					imgPath = "Item0" + 7.ToString();
				}
				ProjectUtil.findObj(ProjectUtil.findObj(mNormalDailyBonus.transform, imgPath), "auth_stamp").gameObject.SetActive(true);

				// Today's item is read with the 0-based index as stored, unlike the event groups,
				// which subtract one.
				ItemModel icon = ItemUtil.GetItemModel(DataManager.GetLoginBonus().normal.loginBonusItemList[DataManager.GetLoginBonus().normal.recvLoginBonusDayIndex].itemId);
				mAuthGetNormal.gameObject.SetActive(true);
				ItemIcon.setItemIcon(mAuthGetNormal.Find("ItemIcon"),icon );
				SoundManager.Play ("srb_se_login_stamp" );

				// Both pop-up layers loop between 2.0 and 3.0 until the WAIT step releases them.
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				NGAnim.playInTime = 2.0f;
				NGAnim.playOutTime = 3.0f;
				NGAnim.playLoop = true;
				
				NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
				NGAnimB.playInTime = 2.0f;
				NGAnimB.playOutTime = 3.0f;
				NGAnimB.playLoop = true;

				mEffectStep++;
			} break;
			
			case EFFECT_STEP.NORMAL_STAMP_SOUND:
			{
				// Plays the item-get sound at 0.8 on the pop-up.
				const float wait = 0.8f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					SoundManager.Play ("srb_se_login_item_get" );
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_STAMP_WAIT:
			{
				// A touch plays both pop-up layers out to 4.33.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();

					NGAnim.playTime = 3.0f;
					NGAnim.playOutTime = 4.33f;
					NGAnim.playLoop = false;

					NGUIAEImage NGAnimB = mAuthGetNormal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playTime = 3.0f;
					NGAnimB.playOutTime = 4.33f;
					NGAnimB.playLoop = false;
					
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_STAMP_OUT:
			{
				const float wait = 4.33f;
				NGUIAEImage NGAnim = mAuthGetNormal.GetComponent<NGUIAEImage>();
				// After the pop-up, a seventh day moves on to NORMAL_BOARD_CHANGE, clears all
				// seven stamps and lets the window run to 4.0. Any other day skips the board
				// change and seeks the window to the 4.0 to 5.0 span.
				if (NGAnim.playTime >= wait)
				{
					mAuthGetNormal.gameObject.SetActive(false);
					//次のステップへ
					if (dayCnt == 0)
					{
						mEffectStep++;
						//スタンプ解除
						for (int cnt = 0; cnt < 7; cnt++)
						{
							imgPath = "Item0" + (cnt + 1).ToString();
							ProjectUtil.findObj(ProjectUtil.findObj(mNormalDailyBonus.transform, imgPath).transform, "auth_stamp").gameObject.SetActive(false);
							mNormalAnim.playOutTime = 4.0f;
						}
					}
					else
					{
						mEffectStep = EFFECT_STEP.NORMAL_NEXT;
						mNormalAnim.playTime = 4.0f;
						mNormalAnim.playOutTime = 5.0f;
					}
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_BOARD_CHANGE:
			{
				// Waits for the board-change segment to reach 4.0, or a touch, then runs the
				// window on to 5.0.
				if (mNormalAnim.playTime >= 4.0f || InputManager.GetAnyTouchDown() == true)
				{
					mNormalAnim.playTime = 4.0f;
					mNormalAnim.playOutTime = 5.0f;
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_NEXT:
			{
				//テスト用
				mNormalCharSerif.text = "次のプレゼントはこれだよ！";
				// Shows the next-present line and advances at 5.0 or on a touch, running the
				// window on to 6.0.
				if (mNormalAnim.playTime >= 5.0f || InputManager.GetAnyTouchDown() == true)
				{
					mNormalAnim.playTime = 5.0f;
					mNormalAnim.playOutTime = 6.0f;
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_NEXT_HIGHLIGHT:
			{
				//何日目判定
				if (dayCnt != 0)
				{
					// Highlights tomorrow's cell: dayCnt plus 1, or Item01 after a seventh day.
					imgPath = "Item0" + (dayCnt + 1).ToString();
				}
				else if (dayCnt == 0)
				{
					imgPath = "Item0" + 1.ToString();
				}
				// The highlight is switched on every frame until a touch, then switched off.
				ProjectUtil.findObj(ProjectUtil.findObj(mNormalDailyBonus.transform, imgPath), "auth_highlight").gameObject.SetActive(true);
				if (InputManager.GetAnyTouchDown() == true)
				{
					mNormalAnim.playTime = 6.0f;
					mNormalAnim.playOutTime = 7.0f;
					ProjectUtil.findObj(ProjectUtil.findObj(mNormalDailyBonus.transform, imgPath), "auth_highlight").gameObject.SetActive(false);
					//トータルの判定
					if (DataManager.GetLoginBonus().normal.totalLoginBonusDayNum == DataManager.GetLoginBonus().normal.totalLoginNum)
					{
						mEffectStep++;
						break;
					}
					mEffectStep = EFFECT_STEP.NORMAL_OUT;
					mNormalAnim.playTime = 7.3f;
					mNormalAnim.playOutTime = 8.17f;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_TOTAL:
			{
				//テスト用
				mNormalCharSerif.text = "おまけにこれもプレゼントー！";
				// Shows the extra line and waits for a touch, then runs the window from 7.0 to
				// 8.0.
				if (InputManager.GetAnyTouchDown() == true)
				{
					mNormalAnim.playTime = 7.0f;
					mNormalAnim.playOutTime = 8.0f;
					mEffectStep++;
				}
			} break;
			
			// Stamps the total panel and fills mAuthGetTotal with a card icon (depth offset 510)
			// or an item icon, using the same default character record as elsewhere.
			case EFFECT_STEP.NORMAL_TOTAL_STAMP:
			{
				mNormalTotalBonus.transform.Find("Item_Total").Find("auth_stamp").gameObject.SetActive(true);
				ItemModel icon = ItemUtil.GetItemModel(DataManager.GetLoginBonus().normal.totalLoginBonusItem.itemId);
				mAuthGetTotal.gameObject.SetActive(true);
				SoundManager.Play ("srb_se_login_stamp" );

				if (ItemUtil.GetItemKind(DataManager.GetLoginBonus().normal.totalLoginBonusItem.itemId) == ItemKind.CHARA)
				{
					mAuthGetTotal.transform.Find("CardIcon").gameObject.SetActive(true);
					mAuthGetTotal.transform.Find("ItemIcon").gameObject.SetActive(false);

					GameObject go = UnityEngine.Object.Instantiate(mCardIcon) as GameObject;
					ProjectUtil.OffsetDepth(go.transform, 510);
					go.transform.SetParent(mAuthGetTotal.transform.Find("CardIcon"));
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					
					CharBaseData bd = icon as CharBaseData;
					UserCharaData ud = DataManager.GetUserCharadata(icon.GetItemId());
					if (ud == null )
					{
						ud = new UserCharaData();
						ud.charaId = icon.GetItemId();
						ud.level = 1;
						ud.limitOverNum = 0;
						ud.promoteItem = new bool[6];
						ud.promoteNum = 0;
					}
					CityRateParam city = new CityRateParam();
					city.Clear();
					CharData cd = new CharData(bd, ud, city, null, true);
					ProjectUtil.findObj(go.transform, "Card").GetComponent<CharCardIcon>().info = cd;
				}
				else
				{
					mAuthGetTotal.transform.Find("CardIcon").gameObject.SetActive(false);
					mAuthGetTotal.transform.Find("ItemIcon").gameObject.SetActive(true);
					ItemIcon.setItemIcon(mAuthGetTotal.Find("ItemIcon"), icon);
				}
				// The total pop-up uses the same 2.0 to 3.0 loop as the daily pop-up.
				NGUIAEImage NGAnim = mAuthGetTotal.GetComponent<NGUIAEImage>();
				NGAnim.playInTime = 2.0f;
				NGAnim.playOutTime = 3.0f;
				NGAnim.playLoop = true;
				
				NGUIAEImage NGAnimB = mAuthGetTotal.transform.Find("Back").GetComponent<NGUIAEImage>();
				NGAnimB.playInTime = 2.0f;
				NGAnimB.playOutTime = 3.0f;
				NGAnimB.playLoop = true;
				
				mEffectStep++;
			} break;
			
			case EFFECT_STEP.NORMAL_TOTAL_STAMP_SOUND:
			{
				// Plays the item-get sound at 0.8 on the total pop-up.
				const float wait = 0.8f;
				NGUIAEImage NGAnim = mAuthGetTotal.GetComponent<NGUIAEImage>();
				if (NGAnim.playTime >= wait)
				{
					SoundManager.Play ("srb_se_login_item_get" );
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_TOTAL_STAMP_WAIT:
			{
				// A touch plays both total pop-up layers out to 4.33.
				if (InputManager.GetAnyTouchDown() == true)
				{
					NGUIAEImage NGAnim = mAuthGetTotal.GetComponent<NGUIAEImage>();
					
					NGAnim.playTime = 3.0f;
					NGAnim.playOutTime = 4.33f;
					NGAnim.playLoop = false;
					
					NGUIAEImage NGAnimB = mAuthGetTotal.transform.Find("Back").GetComponent<NGUIAEImage>();
					NGAnimB.playTime = 3.0f;
					NGAnimB.playOutTime = 4.33f;
					NGAnimB.playLoop = false;
					
					mEffectStep++;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_TOTAL_STAMP_OUT:
			{
				const float wait = 4.33f;
				NGUIAEImage NGAnim = mAuthGetTotal.GetComponent<NGUIAEImage>();
				// Waits for the total pop-up to reach 4.33 and then moves to NORMAL_OUT.
				if (NGAnim.playTime >= wait)
				{
					mEffectStep++;
				}
				else if (InputManager.GetAnyTouchDown() == true)
				{
					NGAnim.playTime = wait;
				}
			} break;
			
			case EFFECT_STEP.NORMAL_OUT:
			{
				// Clearing both normal and eventList sends the hub into the Canipod branch, and
				// the normal board is not shown again.
				DataManager.GetLoginBonus().normal = null;
				DataManager.GetLoginBonus().eventList = null;
				mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
			} break;
			
			//カニポッドランプ点灯アニメーション
			case EFFECT_STEP.CANIPOD_INITIALIZE:
			{
				// Without any pot list the presentation ends here.
				if (DataManager.GetLoginBonus().userWonderPotList == null)
				{
					mEffectStep = EFFECT_STEP.MAX;
					return;
				}
				//フェード終わってたらアニメーション
				if (SceneManager.GetInstance().Fade == false)
				{
					NGUIAEImage cpAnim = mCanipod.transform.Find("Auth").GetComponent<NGUIAEImage>();

					ProjectUtil.findObj(mCanipod.transform, "icon_tubo").GetComponent<UISprite>().spriteName = CanipodManager.GetInstance().GetPodSpriteName(mNowCanipodType);
					ProjectUtil.findObj(mCanipod.transform, "dec_tubo").GetComponent<UISprite>().spriteName = CanipodManager.GetInstance().GetAddSpriteName(mNowCanipodType);

					cpAnim.playTime = 0.0f;
					mCanipod.SetActive(true);
					mEffSE = SoundManager.Play ("srb_se_kani_stamp" );
					mCanipod.transform.Find("txt_caution").gameObject.SetActive(true);

					//落ちたポット判定
					Dictionary<int, MstWonderPot> cpData = CanipodManager.GetInstance().GetMstWonderPodData();
					UserWonderPot pot = null;
					int dropID = 0;
                    // Takes the first pot of the current type in WaitGet, Difficulty or AlreadyGet
                    // status. This set includes AlreadyGet, so it is wider than the hub's
                    // selection test.
                    foreach (UserWonderPot p in CanipodManager.GetInstance().GetUserWonderpot(mNowCanipodType))
					{
						if ( p.status == (int)CanipodManager.CanipodStatus.WaitGet || 
                             p.status == (int)CanipodManager.CanipodStatus.Difficulty ||
                             p.status == (int)CanipodManager.CanipodStatus.AlreadyGet )
						{
							dropID = p.potId;
							pot = p;
							break;
						}
					}
					// If no pot matched, the step returns without changing state, so the same
					// search runs again on the next frame.
					if ( dropID == 0 )
					{
						Debug.Log("no podID.");
						return;
					}
					if (pot == null )
					{
						Debug.Log("no UserWonderPod.");
						return;
					}


					/// ポットの判定が終わったタイミングでUIに設定
					mCanipod.transform.Find("icon_tubo").Find("itemname_base").Find("txt_itemname").GetComponent<UILabel>().text = cpData[dropID].potName;
					if (cpData[dropID].isBasePot == 0)
					{
						mCanipod.transform.Find("icon_tubo").Find("dec_tubo").gameObject.SetActive(true);
					}
					else
					{
						mCanipod.transform.Find("icon_tubo").Find("dec_tubo").gameObject.SetActive(false);
					}
					/// ここまで

					int itemID = cpData[dropID].presetItemId[pot.receivedCount - 1];
					int itemNum = cpData[dropID].presetItemNum[pot.receivedCount - 1];
					List<ItemData> todayItem = ItemUtil.CreateItemListByPreset(itemID, itemNum);

					Transform today = ProjectUtil.findObj(mCanipod.transform, "PresentToday");
					Transform item01 = ProjectUtil.findObj(today, "item_01");
					Transform item02 = ProjectUtil.findObj(today, "item_02");
					Transform item03 = ProjectUtil.findObj(today, "item_03");
					// The three group sizes are all hidden first; only the group matching the item
					// count is shown, for example item_02 for two items.
					item01.gameObject.SetActive(false);
					item02.gameObject.SetActive(false);
					item03.gameObject.SetActive(false);
					string itemNumName = "item_" + todayItem.Count.ToString("D2");
					mCanipodTodayTrans = ProjectUtil.findObj(today, itemNumName);
					mCanipodTodayTrans.gameObject.SetActive(true);
					// Fills Item01, Item02 and so on inside the chosen group, each with its icon
					// and a ×count label.
					for (int cnt = 1; cnt <= todayItem.Count; ++cnt)
					{
						string localItemName = "Item" + cnt.ToString("D2");
						ItemIcon.setItemIcon(ProjectUtil.findObj(ProjectUtil.findObj(mCanipodTodayTrans, localItemName), "ItemIcon"), todayItem[cnt - 1].model);
						
						mCanipodTodayTrans.Find(localItemName).Find("num_item").GetComponent<UILabel>().text = "×" + todayItem[cnt - 1].num.ToString();
					}

					// By default the Canipod animation loops with an out point of 6.0; the
					// no-preview branch below changes this to a single run ending at 3.0.
					cpAnim.playOutTime = 6.0f;
					cpAnim.playLoop = true;

					System.DateTime now = TimeManager.Now;
					// receiveFinishTime holds a DateTime in binary form, and only the date parts
					// are compared, so the time of day does not matter.
					System.DateTime receiveFinishTime = System.DateTime.FromBinary(pot.receiveFinishTime);
					int compare = System.DateTime.Compare(receiveFinishTime.Date, now.Date);

					mCanipodNextTrans = null;
					// A next-day preview is shown only when receipts remain and the finish date is
					// later than today's date; otherwise the final line is shown and no preview
					// group is set.
					if (pot.receivedCount < cpData[dropID].receiveCount && compare > 0)
					{
						int nextItemID = cpData[dropID].presetItemId[pot.receivedCount];
						int nextItemNum = cpData[dropID].presetItemNum[pot.receivedCount];
						List<ItemData> nextItem = ItemUtil.CreateItemListByPreset(nextItemID, nextItemNum);

						Transform next = ProjectUtil.findObj(mCanipod.transform, "PresentTomorrow");
						Transform next01 = ProjectUtil.findObj(next, "item_01");
						Transform next02 = ProjectUtil.findObj(next, "item_02");
						Transform next03 = ProjectUtil.findObj(next, "item_03");
						next01.gameObject.SetActive(false);
						next02.gameObject.SetActive(false);
						next03.gameObject.SetActive(false);
						string nextItemNumName = "item_" + nextItem.Count.ToString("D2");
						mCanipodNextTrans = ProjectUtil.findObj(next, nextItemNumName);
						mCanipodNextTrans.gameObject.SetActive(true);
						for (int cnt = 1; cnt <= nextItem.Count; ++cnt)
						{
							string localItemName = "Item" + cnt.ToString("D2");
							ItemIcon.setItemIcon(ProjectUtil.findObj(ProjectUtil.findObj(mCanipodNextTrans, localItemName), "ItemIcon"), nextItem[cnt - 1].model);
							
							mCanipodNextTrans.Find(localItemName).Find("num_item").GetComponent<UILabel>().text = "×" + nextItem[cnt - 1].num.ToString();
						}

						ProjectUtil.findObj(mCanipod.transform, "Window_Serif").Find("txt_serif01").GetComponent<UILabel>().text = "うん、ここまでは順調ね";

					}
					else
					{
						cpAnim.playOutTime = 3.0f;
						cpAnim.playLoop = false;
						ProjectUtil.findObj(mCanipod.transform, "Window_Serif").Find("txt_serif01").GetComponent<UILabel>().text = "これでお終い……";
					}

					ProjectUtil.findObj(mCanipod.transform, "Window_Serif").Find("txt_serif02").GetComponent<UILabel>().text = "先はまだ長いわ。\nまた明日も待ってるわね";

					// Jumps over CANIPOD_ANIMATION_END, which comes later in play order.
					SceneManager.GetInstance().Fade = false;
					mEffectStep = EFFECT_STEP.CANIPOT_TXTCAUTION;
				}
			} break;
			
			//アニメーション終了後前
			case EFFECT_STEP.CANIPOT_TXTCAUTION:
			{
				// Reads the mode set up in CANIPOD_INITIALIZE: the looping case waits until 4.0,
				// and the single-run case waits until 2.9 and then stops the stamp sound. A touch
				// seeks the main animation to that mark and the today and next animations to their
				// ends.
				NGUIAEImage cpAnim = mCanipod.transform.Find("Auth").GetComponent<NGUIAEImage>();
				NGUIAEImage cpTodayAnim = mCanipodTodayTrans.Find("Auth_Stamp").GetComponent<NGUIAEImage>();
				NGUIAEImage cpNextAnim = null;
				if (mCanipodNextTrans != null)
				{
					cpNextAnim = mCanipodNextTrans.Find("Auth_NextLight").GetComponent<NGUIAEImage>();
				}

				if (cpAnim.playLoop == true)
				{
					const float waitTime = 4.0f;
					if ( cpAnim.playTime >= waitTime )
					{
						mCanipod.transform.Find("txt_caution").gameObject.SetActive(true);
						mEffectStep = EFFECT_STEP.CANIPOD_ANIMATION_END;
					}
					else if (InputManager.GetAnyTouchDown() == true)
					{
						cpAnim.playTime = waitTime;
						cpTodayAnim.playTime = cpTodayAnim.duration;
						if (cpNextAnim != null)
                        {
							cpNextAnim.playTime = cpNextAnim.duration;
						}
					}
				}
				else
				{
					const float waitTime = 2.9f;
					if ( cpAnim.playTime >= waitTime )
					{
						mCanipod.transform.Find("txt_caution").gameObject.SetActive(true);
						mEffectStep = EFFECT_STEP.CANIPOD_ANIMATION_END;
						SoundManager.Stop(mEffSE);
					}
					else if (InputManager.GetAnyTouchDown() == true)
					{
						cpAnim.playTime = waitTime;
						cpTodayAnim.playTime = cpTodayAnim.duration;
						if (cpNextAnim != null)
                        {
							cpNextAnim.playTime = cpNextAnim.duration;
						}
					}
				}

			} break;
			
			//アニメーション終了
			case EFFECT_STEP.CANIPOD_ANIMATION_END:
			{
				// In the looping case it waits until 5.0, or a touch, then sets playInTime to 5.0
				// before waiting for a touch. The single-run case moves on at once.
				NGUIAEImage cpAnim = mCanipod.transform.Find("Auth").GetComponent<NGUIAEImage>();
				if (cpAnim.playLoop == true)
				{
					const float animEnd = 5.0f;
					if (cpAnim.playTime >= animEnd)
					{
						cpAnim.playInTime = animEnd;
						mEffectStep = EFFECT_STEP.CANIPOD_TOUCH_NEXT;
					}
					else
					{
						NGUIAEImage cpTodayAnim = mCanipodTodayTrans.Find("Auth_Stamp").GetComponent<NGUIAEImage>();
						NGUIAEImage cpNextAnim = null;
						if (mCanipodNextTrans != null)
                        {
							cpNextAnim = mCanipodNextTrans.Find("Auth_NextLight").GetComponent<NGUIAEImage>();
						}
						if (InputManager.GetAnyTouchDown() == true)
						{
							// A touch seeks the main animation to 5.0 and finishes the today and
							// next animations, so the next frame passes the 5.0 test.
							cpAnim.playTime = animEnd;
							cpTodayAnim.playTime = cpTodayAnim.duration;
							if (cpNextAnim != null)
                            {
								cpNextAnim.playTime = cpNextAnim.duration;
							}
						}
					}
				}
				else
				{
					mEffectStep = EFFECT_STEP.CANIPOD_TOUCH_NEXT;
				}
			} break;
			
			//タッチすると次に進む
			case EFFECT_STEP.CANIPOD_TOUCH_NEXT:
			{
				// Moving to the next type means each type gets at most one Canipod presentation,
				// and the hub then searches the remaining types.
				if (InputManager.GetAnyTouchDown() == true)
				{
                    mNowCanipodType += 1;
					mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
				}
			} break;
			
			// MAX does nothing here; Update detects it and ends the scene.
			case EFFECT_STEP.MAX:
			default:
			{

			} break;
		}
	}

	/// <summary>
	/// Fills one cell of mLoginCells. index is 0-based, and recvIndex is the 1-based day being
	/// received now. Cells whose day is before recvIndex are shown as already stamped.
	/// </summary>
	private void SetIcon(int index, ItemData data, int recvIndex)
	{
		int id = data.itemId;
		// Cell names are 1-based and padded to two digits; for example, an index of 9 gives
		// Item10, which the 10-cell board needs.
		string name = "Item" + (index + 1).ToString("D2");

		ItemModel im = ItemUtil.GetItemModel(id);
		Transform item = mLoginCells.transform.Find(name);
		if (ItemUtil.GetItemKind(id) == ItemKind.CHARA)
		{
			// Character items get a cloned card icon under ItemIcon, drawn 100 above its parent,
			// using a default level-1 record when the player does not own the character.
			GameObject go = UnityEngine.Object.Instantiate(mCardIcon) as GameObject;
			ProjectUtil.OffsetDepth(go.transform, 100);
			go.transform.SetParent(item.Find("ItemIcon"));
			go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			CharBaseData bd = im as CharBaseData;
			UserCharaData ud = DataManager.GetUserCharadata(id);
			if (ud == null)
			{
				ud = new UserCharaData();
				ud.charaId = id;
				ud.level = 1;
				ud.limitOverNum = 0;
				ud.promoteItem = new bool[6];
				ud.promoteNum = 0;
			}
			CityRateParam city = new CityRateParam();
			city.Clear();
			CharData cd = new CharData(bd, ud, city, null, true);

			ProjectUtil.findObj(go.transform, "Card").GetComponent<CharCardIcon>().info = cd;
		}
		else
		{
			ItemIcon.setItemIcon(item.Find("ItemIcon"), im );
		}
		//個数セット
		item.Find("num_item").GetComponent<UILabel>().text = "×" + data.num.ToString();
		// Labels the cell with its 1-based day number followed by 日目.
		item.Find("txt_day").GetComponent<UILabel>().text = (index + 1).ToString() + "日目";

		//取得済み判定
		if ((index + 1) < recvIndex)
		{
			Transform auth_stamp = item.Find("auth_stamp");
			auth_stamp.gameObject.SetActive(true);
			// Sets the stamp animation's time to 0.96 instead of starting it from the beginning.
			auth_stamp.GetComponent<NGUIAEImage>().playTime = 0.96f;
		}
	}

	public override Type NextScene()
	{
		// The scene that follows is always the one registered for the home menu entry.
		return CmnMenu.GetInstance().getSceneType(CmnMenu.MENU.HOME);
	}

	/// <summary>
	/// スキップボタン取る
	/// </summary>
	private void ClickSkip()
	{
		// Reads the option at click time, so it matches the button shown in INITIALIZE.
		OptionData opt = DataManager.GetOptionData();
		
		if(opt.loginBonusAllSkip)
		{
			SkipAllLoginBonusDirector();
		}
		else
		{
			SkipNowPlayLoginBonusDirector();
		}
		SoundManager.Play("srb_se_click");
	}

	//今の表示中のボーナスの演出終了処理部分
	private void NowPlayLoginBonusEnd()
	{
		//復帰ボーナスの演出終了処理
		if ((int)mEffectStep >= (int)EFFECT_STEP.COMEBACK_MERUMERU_SERIF && (int)mEffectStep <= (int)EFFECT_STEP.COMEBACK_STAMP_OUT)
		{
			// Covers the comeback steps from the first line through STAMP_OUT, does the same
			// teardown as COMEBACK_FINISH and moves to the next event. Skipping from other states,
			// such as CMN_LOGINAUTH, does nothing.
			NGUIAEImage wndanim = mComeback.GetComponent<NGUIAEImage>();
			mComeback.gameObject.SetActive(false);
			wndanim.autoPlay = false;
			wndanim.playTime = 0.0f;
			mAuthGetNormal.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(mLoginCells);
			mLoginCells = null;
			mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
			mCntEventLogin++;
		}
		//スタートダッシュの演出終了処理
		else if ((int)mEffectStep >= (int)EFFECT_STEP.STARTDASH_LUCE_SERIF && (int)mEffectStep <= (int)EFFECT_STEP.STARTDASH_STAMP_OUT)
		{
			// Covers the start-dash steps from the line through STAMP_OUT, with the same teardown
			// and counter increment.
			NGUIAEImage wndanim = mStartDash.GetComponent<NGUIAEImage>();
			mStartDash.gameObject.SetActive(false);
			wndanim.autoPlay = false;
			wndanim.playTime = 0.0f;
			mAuthGetNormal.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(mLoginCells);
			mLoginCells = null;
			mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
			mCntEventLogin++;
		}
		//共通キャンペーンの演出終了処理
		else if ((int)mEffectStep >= (int)EFFECT_STEP.CAMPAIGN_CHARA_SERIF && (int)mEffectStep <= (int)EFFECT_STEP.CAMPAIGN_STAMP_OUT)
		{
			// Covers the campaign steps from the line through STAMP_OUT, with the same teardown
			// and counter increment.
			NGUIAEImage wndanim = mCmnCampaign.GetComponent<NGUIAEImage>();
			mCmnCampaign.gameObject.SetActive(false);
			wndanim.autoPlay = false;
			wndanim.playTime = 0.0f;
			mAuthGetNormal.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(mLoginCells);
			mLoginCells = null;
			mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
			mCntEventLogin++;
		}
		//通常ログインボーナスの演出終了処理
		else if ((int)mEffectStep >= (int)EFFECT_STEP.NORMAL_IN && (int)mEffectStep <= (int)EFFECT_STEP.NORMAL_TOTAL_STAMP_OUT)
		{
			// Any normal step after setup jumps to NORMAL_OUT, which clears the data on the next
			// frame and sends the hub to the Canipod branch.
			mEffectStep = EFFECT_STEP.NORMAL_OUT;
		}
        else if ((int)mEffectStep >= (int)EFFECT_STEP.CANIPOD_ANIMATION_END && (int)mEffectStep <= (int)EFFECT_STEP.CANIPOD_TOUCH_NEXT)
        {
            // Covers ANIMATION_END, TXTCAUTION and TOUCH_NEXT (their enum values lie in that
            // range), moving to the next type as TOUCH_NEXT does; CANIPOD_INITIALIZE is not
            // covered.
            mNowCanipodType += 1;
			mEffectStep = EFFECT_STEP.SET_NEXT_BONUS;
        }
	}

	//全スキップの時
	private void SkipAllLoginBonusDirector()
	{
		// Runs the per-presentation teardown first so the open window is closed, then forces MAX,
		// which also skips any Canipod presentations.
		NowPlayLoginBonusEnd();
		
		mEffectStep = EFFECT_STEP.MAX;

		DataManager.GetLoginBonus().normal = null;
		// Clearing the data as well keeps the hub from choosing another bonus; on the next LIVE
		// frame Update sees MAX and ends the scene.
		DataManager.GetLoginBonus().eventList = null;
	}

	//次のカットスキップの時
	private void SkipNowPlayLoginBonusDirector()
	{
		// Ends only the current presentation, and the hub picks the next one on a later frame.
		NowPlayLoginBonusEnd();
	}

	/// <summary>
	/// 数値以外が出たら抜ける処理
	/// </summary>
	public static bool IsNumeric(string stTarget)
	{
		double dTemp;
		// Accepts anything that parses as a double in the current culture with NumberStyles.Any; a
		// null string returns false.
		return double.TryParse (stTarget, NumberStyles.Any, null, out dTemp);
	}

	/// <summary>
	/// 動作中か
	/// </summary>
	public override bool IsLive()
	{
		// True only after setup has finished and until MAX moves the scene to SLEEP.
		return mStep == STEP.LIVE;
	}
};
