/*
 * Runs the game's whole screen flow as a per-frame state machine keyed by mStep. Startup builds
 * the fade letterbox, error and loading windows, then waits in turn on authentication, asset
 * manager setup, device and server checks, master data cloning and the first asset download before
 * the title scene starts. After that, UPDATE, CONNECT, FADE and FINISH move between scenes, while
 * DESTROY/REBOOT return to START and REMOVE/REFRESH rebuild the current scene; a queued
 * ConnectActionData picks which of these runs. Scenes live in the static mSceneData map, and the
 * static mScene/mSceneParentObj pair is briefly swapped to each scene being created or updated,
 * then restored. Update dereferences mScene, so Initialize must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン管理
/// </summary>
public class SceneManager : ProjectBehaviour
{
	/// <summary>
	/// Update's switch handles each step. SetServerWindow compares numerically against UPDATE, so
	/// every value declared before UPDATE counts as a startup step; adding or reordering members
	/// changes that test.
	/// </summary>
	public enum SCENE_STEP
	{
		NONE = 0,
		BOOT,
		START,
		AUTH,
		AUTH_WAIT,
		ASSET_MNG,
		ASSET_MNG_WAIT,
		INIT,
		DEVICE_CHECK_REQUEST,
		DEVICE_CHECK_WAIT,
		SERVER_CHECK_REQUEST,
		SERVER_CHECK_WAIT,
		CLONE_MASTER,
		ASSET,
		TITLE,
		UPDATE,
		CONNECT,
		FADE,
		FINISH,
		DESTROY,
		REBOOT,
		REMOVE,
		REFRESH,
		NET_ERROR_ACTION,
		APPLICATION_QUIT,
	}

	/// <summary>
	/// Pairs a scene object with its root GameObject. The root's active flag is what IsActiveScene
	/// reports, and Update skips entries whose parent has been nulled.
	/// </summary>
	public class SceneData
	{
		public AbstractScene	scene;
		public GameObject		parent;
	}

	/// <summary>
	/// A request queued through RequestConnectAction. NET_ERROR_ACTION maps TITLE to DESTROY, maps
	/// REFRESH to REMOVE (or DESTROY on the title scene), and for any other value runs cbFinish at
	/// once and goes to CONNECT.
	/// </summary>
	public class ConnectActionData
	{
		public enum Type
		{
			INVALID = 0,
			REFRESH	= 1,
			TITLE	= 2,
		}

		public delegate void CbFinish();

		public Type action;
		public CbFinish cbFinish;

		public ConnectActionData(Type action, CbFinish cbFinish)
		{
			this.action		= action;
			this.cbFinish	= cbFinish;
		}
	}
	/// <summary>
	/// Set to false in Initialize; isIndividualScene returns this when no listed type matches, so
	/// true would treat every scene as individual.
	/// </summary>
	private bool isTest;
	
	/// <summary>
	/// Type of the scene that was current when REMOVE ran; REFRESH recreates it.
	/// </summary>
	private static Type mRefresh;
	
	private static GameObject		mSceneParentObj;

	private static AbstractScene	sScene = null;

	/// <summary>
	/// PlayerPrefs key holding the major app version written after the ASSET step. updateFirstLoad
	/// reads it with a default of -1, so a fresh install counts as older than any version.
	/// </summary>
	public static readonly string PREFS_KEY = "AppVer";
	
	/// <summary>
	/// Assigning a non-null scene also switches multi-touch on or off for that scene's type.
	/// Assigning null leaves the flag as it was. The temporary swaps in Update and AddScene go
	/// through this setter too, and restoring the original scene resets the flag to match it.
	/// </summary>
	private static AbstractScene mScene
	{
		get
		{
			return sScene;
		}
		set
		{
			sScene = value;
			if (sScene != null)
			{
				InputManager.EnableMultiTouch = isAllowMultiTouchScene(sScene.GetType());
			}
		}
	}

	// シーン常駐管理用一時データ.
	private static Dictionary<Type, SceneData> mSceneData = new Dictionary<Type, SceneData>();

	// シーン管理 static インスタンス.
	private static SceneManager mInstance;

	// 現在のシーンステータス.
	private static SCENE_STEP mStep = SCENE_STEP.NONE;

	// state
	private GameObject	mLetterBox;
	private GameObject	mTouchEffect;
	/// <summary>
	/// Full-screen texture whose alpha Update steps by 0.1 per frame; 1 is opaque, 0 hides it.
	/// </summary>
	private UITexture	mTexFade;
	/// <summary>
	/// True while the fade texture is still moving toward its target alpha.
	/// </summary>
	private bool		mFade;
	/// <summary>
	/// Requested fade target: true asks Update to fade to opaque, false lets it fade out when the
	/// scene is live.
	/// </summary>
	private bool		mFadeReq;
	private GameObject	mErrWindow;
	private GameObject	mConnecting;
	private GameObject	mLogo;
	/// <summary>
	/// Logo timer and state marker. It counts up from 0 while the logo shows, and at 2 seconds it
	/// drops to -1. Once the fade settles it jumps to 10, which swaps the logo children. Values
	/// above 5 mean the logo sequence is done, and values below -5 are the trigger updateFirstLoad
	/// checks.
	/// </summary>
	private float		mLogoTime;
	/// <summary>
	/// Bit field of busy flags: 0x01 from Connecting0, 0x02 from Connecting, 0x04 from Connecting2.
	/// Any set bit shows mConnecting.
	/// </summary>
	private int			mConnect;
	private GameObject	mLoading;
	private GameObject	mLoadTipsWindow;
	private GameObject	mLoadGage;
	private GameObject	mAnimMeru;
	/// <summary>
	/// Current loading phase; with mLoadPhaseMax, SetLoadingPercentage uses it to map a per-phase
	/// ratio onto the whole gauge.
	/// </summary>
	private int			mLoadPhase;
	private int			mLoadPhaseMax;
	private List<CmnWindowTipsData.TipsText> mTipsList;
	/// <summary>
	/// One bit per SetMelmelAnim id; the animation object stays visible while any bit is set.
	/// </summary>
	private int			mFlagMeru;
	private CmnWindowServer mCmnWindowServer;
	private Animation   mCmnWindowFirst;
	/// <summary>
	/// Integer part of the app version before the first dot, compared with the PREFS_KEY value to
	/// decide whether to offer a reload download.
	/// </summary>
	private int         mAppVer;
    /// <summary>
    /// When true at the AUTH step, a restart notice is shown and the state machine parks in
    /// APPLICATION_QUIT. Initialize resets it to false.
    /// </summary>
    private bool        mLoadObbFlg;
	/// <summary>
	/// Scenes kept loaded when leaving them. At quality level 0 the shorter mResidentSceneLow list
	/// is used instead.
	/// </summary>
	static readonly Type[] mResidentSceneDefault = {
		typeof (SceneHome), 
		typeof (SceneHeroSpirit), 
		typeof (SceneHeroInfo),
		typeof (SceneMikoInfo),
		typeof (SceneCity),
		typeof (SceneGuild),
	};
	static readonly Type[] mResidentSceneLow = {
		typeof (SceneHome), 
		typeof (SceneHeroInfo),
		typeof (SceneMikoInfo),
	};
	/// <summary>
	/// 常駐するシーン.
	/// </summary>
	static Type[] mResidentScene
	{
		get
		{
			if (QualitySettings.GetQualityLevel() == 0)
			{
				return mResidentSceneLow;
			}
			return mResidentSceneDefault;
		}
	}
	/// <summary>
	/// Scenes that clear every stored scene before they are entered. The low-quality list adds more
	/// entries to reduce how many scenes are held at once.
	/// </summary>
	static readonly Type[] mIndividualSceneDefault = {
		typeof (SceneInit),
		typeof (SceneTitle),
		typeof (SceneCharBattle),
		typeof (SceneCoopMatching),
	};
	static readonly Type[] mIndividualSceneLow = {
		typeof (SceneInit),
		typeof (SceneTitle),
		typeof (SceneCharBattle),
		typeof (SceneCoopMatching),
		typeof (SceneScenario),
		typeof (SceneCity),
		typeof (SceneBattleSelector),
	};
	/// <summary>
	/// Picks the list by the current quality level on every read, so a quality change takes effect
	/// at the next transition.
	/// </summary>
	static Type[] mIndividualScene
	{
		get
		{
			if (QualitySettings.GetQualityLevel() == 0)
			{
				return mIndividualSceneLow;
			}
			return mIndividualSceneDefault;
		}
	}

	// 複数指のタッチを有効化するシーン.
	private static readonly Type[] mAllowMultiTouchScene = {
		typeof(SceneCity),
		typeof(SceneCharBattle),
	};
	
	//
	// static メソッド.
	//
	
	/// <summary>
	/// シーンマネージャを取得する.
	/// </summary>
	/// <returns>SceneManager</returns>
	public static SceneManager GetInstance()
	{
		// Set in Awake; returns null until this component has been awakened.
		return mInstance;
	}

    /// <summary>
    /// Only read at the AUTH step, and Initialize clears it, so it must be set after Initialize and
    /// before AUTH to take effect.
    /// </summary>
    public bool LoadObbFlg
    {
        set
        {
            mLoadObbFlg = value;
        }
    }
	
	//
	// public メソッド.
	//
	
	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Initialize()
	{
		isTest = false;

		// 初期シーン作成.
		mScene	= new SceneInit();

		// シーン開始.
		mStep = SCENE_STEP.BOOT;

        mLoadObbFlg = false;
	}

	/// <summary>
	/// シーン追加.
	/// </summary>
	/// <param name="nextScene">次のシーンタイプ</param>
	private void AddScene(Type nextScene, SceneParam nextScneParam = null)
	{
		// 指定シーンを取得.
		if(!mSceneData.ContainsKey(nextScene))
		{
			// The current scene and root are saved because the new scene is made current while it
			// is set up. Code reading Scene or SceneParent during SetSceneParam and Initialize
			// then sees the new scene; the originals are put back afterwards. If the type is
			// already stored, nothing happens and the param is ignored.
			AbstractScene	orgScene	= mScene;
			GameObject		orgParent	= mSceneParentObj;
			SceneData sceneData = new SceneData();
			// Needs a public parameterless constructor; the cast throws if the type does not
			// derive from AbstractScene.
			mScene = sceneData.scene = (AbstractScene)Activator.CreateInstance(nextScene);
			mScene.SetSceneParam(nextScneParam);
			mSceneParentObj = sceneData.parent = new GameObject(nextScene.ToString());

			mScene.Initialize();
			
			// 次のシーンを非表示にしておく.
			mSceneParentObj.SetActive(false);
			
			// シーンを保存.
			mSceneData.Add(nextScene, sceneData);

			// 現在シーンを戻す.
			mScene			= orgScene;
			mSceneParentObj	= orgParent;
		}
	}

	/// <summary>
	/// Creates the scene if needed, then sets its param and activates its root, but does not make
	/// it the current scene driven by the state machine.
	/// </summary>
	public void ActiveScene(Type scene, SceneParam sceneParam)
	{
		if(!mSceneData.ContainsKey(scene))
		{
			AddScene(scene, null);			
		}
		
		SceneData sceneData = mSceneData[scene];
		sceneData.scene.SetSceneParam(sceneParam);
		sceneData.parent.SetActive(true);
	}
	
	/// <summary>
	/// Only hides the root; the scene stays stored and keeps receiving Update from the loop over
	/// mSceneData.
	/// </summary>
	public void DisableScene(Type scene)
	{
		if(mSceneData.ContainsKey(scene))
		{
			mSceneData[scene].parent.SetActive(false);
		}
	}
	
	public bool IsActiveScene(Type scene)
	{
		return (mSceneData.ContainsKey(scene) && mSceneData[scene].parent.activeSelf);
	}
	
	public bool IsLiveScene(Type scene)
	{
		return (mSceneData.ContainsKey(scene) && mSceneData[scene].scene.IsLive());
	}
	
	/// <summary>
	/// シーン削除.
	/// </summary>
	/// <param name="scene">シーンタイプ</param>
	private void RemoveScene(Type scene)
	{
		// 指定シーンを取得.
		SceneData data	= null;
		// Tears down one stored scene: Dest on the scene, destroy its root, unload asset bundles
		// owned by its type, then drop the entry. An absent type is ignored.
		if(mSceneData.TryGetValue(scene, out data))
		{
			data.scene.Dest();
			Destroy(data.parent);
			data.scene	= null;
			data.parent	= null;
			AssetUtil.UnloadAssetBundle(null, scene, true);
			// シーンを削除
			mSceneData.Remove(scene);
		}
	}

	/// <summary>
	/// 現在シーンを削除
	/// </summary>
	private void RemoveNow()
	{
		// Unlike RemoveScene, this acts on the current scene and leaves mScene and mSceneParentObj
		// null. The caller must assign a new current scene before the next Update, which calls
		// mScene.GetType(). It also clears object pools and scene sound cue sheets.
		Type scene = mScene.GetType();

		// シーンを削除
		mSceneData.Remove(scene);
		
		// シーンデストラクト
		mScene.Dest();
		mScene	= null;
		Destroy(mSceneParentObj);
		mSceneParentObj	= null;

		AssetUtil.UnloadAssetBundle(null, scene, true);
		ObjectPoolManager.DestAll();
		SoundManager.UnloadSceneCueSheet();
	}

	/// <summary>
	/// 全シーン削除.
	/// </summary>
	private void RemoveAll()
	{
		
		// 全シーンを保持
		List<Type> sceneList = new List<Type>(mSceneData.Keys);
		
		// Iterates over a copy of the keys because RemoveScene removes entries from the dictionary
		// being walked.
		foreach(Type scene in sceneList)
		{
			RemoveScene(scene);
		}

		ObjectPoolManager.DestAll();
		SoundManager.UnloadSceneCueSheet();
	}

	/// <summary>
	/// 常駐シーンチェック.
	/// </summary>
	/// <param name="scn">シーンタイプ</param>
	/// <returns></returns>
	private bool isResidentScene(Type scn)
	{
		//オフライン状態のときにはスルー
		if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE)
		{
			// 本能チュートリアル終了前にキャラクター画面に飛ばされるのを防止
			// 本能は街チュートリアル、ギルドチュートリアルが終了していれば開く
			bool flgFinishFstGuildOpen = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen);

			// Only in the IN_SERVICE close-mode state can a scene count as resident; in any other
			// state every scene is destroyed when left. City stops being resident once the
			// first-guild-open tutorial is done, and Guild is resident only after it.
			foreach (Type ty in mResidentScene)
			{
				if (ty == typeof(SceneCity) && flgFinishFstGuildOpen)
				{
					continue;
				}
				if (ty == typeof(SceneGuild) && !flgFinishFstGuildOpen)
				{
					continue;
				}

				//呼び出し元と一致する場合は常駐シーン
				if (ty == scn)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 単体シーンチェック (他シーンと同時に保持しない).
	/// </summary>
	/// <param name="scn">シーンタイプ</param>
	/// <returns></returns>
	private bool isIndividualScene(Type scn)
	{
		// Linear scan of the quality-dependent list; isTest decides when no type matches.
		foreach (Type ty in mIndividualScene)
		{
			if (ty == scn) return true;
		}
		return isTest;
	}

	/// <summary>
	/// マルチタッチ許可シーンかどうかのチェック.
	/// </summary>
	/// <param name="scn"></param>
	/// <returns></returns>
	static private bool isAllowMultiTouchScene(Type scn)
	{
		// Checked on every assignment to mScene through its setter.
		foreach (Type ty in mAllowMultiTouchScene)
		{
			if (ty == scn) return true;
		}
		return false;
	}

	//0:未処理,1:確認待ち,2:終了
	private int			mUpdateLoadStep;
	/// <summary>
	/// Drives the first asset download during the ASSET step; returning false ends that step.
	/// mUpdateLoadStep goes 0 (build prompt), 1 (wait for OK), 2 (downloading), and 3 once the
	/// opening movie has started.
	/// </summary>
	private bool updateFirstLoad()
	{
		if(mUpdateLoadStep == 0)
		{
			string message = null;
			long size = 0;
			// An initial download takes priority. A reload download is offered only when the
			// stored version is older than mAppVer, e.g. a stored 2 with mAppVer 3. With neither,
			// it returns false while still at step 0, so no prompt or movie is shown.
			if(AssetManager.GetInstance().GetFirstAssetSize() > 0)
			{
				message	= "初期データをダウンロードします";
				size	= AssetManager.GetInstance().GetFirstAssetSize();
			}
			else if(AssetManager.GetInstance().GetReloadAssetSize() > 0
				&& mAppVer > PlayerPrefs.GetInt(PREFS_KEY, -1)
				)
			{
				message	= "最新データをダウンロードします";
				size	=AssetManager.GetInstance().GetReloadAssetSize();
			}
			else
			{
				return false;
			}

			message	=message + "\nダウンロードサイズ:" + SizeCalcManager.GetInstance().GetSizeStr(size, SizeCalcManager.DrawSize.DrawSize_Auto);
			message += "\n";
			message	+= "\n[d53739]※通信容量が大きい為、Wi-Fi環境など";
			message	+= "\n通信の安定した状態を推奨します";
			CmnWindow.GetInstance().SetWindowContents(
				true,
				"確認",
				message,
				CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,
				true);
			mUpdateLoadStep	= 1;
		}
		if(mUpdateLoadStep == 1)
		{
			// Stays waiting while the dialog is open and neither OK nor the back button was
			// pressed; either one closes the dialog and starts step 2.
			if(CmnWindow.GetInstance().isActive() && !CmnWindow.GetInstance().BtnOK && !InputManager.GetBackButtonDown())
			{
				return true;
			}
			CmnWindow.GetInstance().SetWindowContents(
				false,
				"null_title",
				"null_text",
				CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
				true);
			mUpdateLoadStep	= 2;
		}

		// Passed by reference to the asset checks and then to the gauge; it stays -1 if neither
		// check writes a value.
		float totalPercent	= -1.0f;

		// Reload bundles are checked when the first-load bundles are done, so reload data flagged
		// after the initial load is handled here instead of letting the step finish.
		bool isLoad	= AssetManager.GetInstance().IsFirstLoadAssetBundle(ref totalPercent);
		if(!isLoad)
		{
			// 再アセットチェック.
			// 初期アセットロード後に再アセットデータが更新されていると判断される場合があるのに.
			// この時点で処理しないと、アクティブシーンが無くなってしまう.
			isLoad	= AssetManager.GetInstance().IsReloadAssetBundle(ref totalPercent);
		}

		// Until the opening movie has been started, the step cannot end even if loading has
		// finished.
		if(mUpdateLoadStep < 3)
		{
			isLoad	= true;
		}

		// While the movie plays, Skip is told whether loading is finished; if it returns true the
		// movie stops, the fade texture is made opaque and mLogoTime is set below -5 to trigger
		// the next toggle.
		if(MovieController.IsPlay)
		{
			if(CmnLoadingChara.GetInstance().Skip(!isLoad))
			{
				MovieController.Stop();
				mLogoTime			= -10.0f;
				mTexFade.alpha		= 1.0f;
			}
			isLoad					= true;
		}
		else if(isLoad)
		{
			GameObject logoObj	= ProjectUtil.findObj(mLogo.transform, "dorbetor").gameObject;
			// Below -5 and with no fade running, the first pass starts the opening movie, shows
			// the logo and sets step 3; the next pass switches to the character display and hides
			// the logo. Setting 10 stops the toggle repeating.
			if(mLogoTime < -5.0f)
			{
				if(!mFade)
				{
					if(!logoObj.activeSelf)
					{
						MovieController.Play(AssetManager.MOVIE_OPENING);
						CmnLoadingChara.GetInstance().Movie();
						logoObj.SetActive(true);
						mUpdateLoadStep	= 3;
					}
					else
					{
						CmnLoadingChara.GetInstance().Chara();
						logoObj.SetActive(false);
					}
					mLogoTime		= 10.0f;
				}
			}
			else if(logoObj.activeSelf || !CmnLoadingChara.isActive())
			{
				mLogoTime			= -10.0f;
				if(logoObj.activeSelf)
				{
					mTexFade.alpha	= 1.0f;
				}
			}
		}

		CmnLoadingChara.GetInstance().Gage(totalPercent);
		return isLoad;
	}

	//
	// properties
	//
	public bool Connecting0
	{
		// Bit 0x01 is set only after the logo sequence (mLogoTime above 5), so the connecting
		// indicator stays hidden behind the logo even when true is passed.
		set
		{
			if(value && mLogoTime > 5.0f)
			{
				mConnect	|= 0x01;
			}
			else
			{
				mConnect	&= ~0x01;
			}
		}
	}
	public bool Connecting
	{
		set
		{
			if(value)
			{
				mConnect	|= 0x02;
			}
			else
			{
				mConnect	&= ~0x02;
			}
		}
	}
	public bool Connecting2
	{
		set
		{
			if(value)
			{
				mConnect	|= 0x04;
			}
			else
			{
				mConnect	&= ~0x04;
			}
		}
	}

	public int LoadPhase
	{
		get
		{
			return mLoadPhase;
		}
		set
		{
			mLoadPhase	= value;
		}
	}
	public int LoadPhaseMax
	{
		set
		{
			mLoadPhaseMax	= value;
		}
	}

	//
	//public
	//
	private TIPS_TYPE mTipsType = TIPS_TYPE.MAX;
	/// <summary>
	/// MAX means no special tips were requested; GAMEOVER selects tips flagged GameoverShow.
	/// </summary>
	public enum TIPS_TYPE
	{
		GAMEOVER,
		MAX
	} 

	/// <summary>
	/// Read by the next online SetLoadingWindow(true), which then resets it to MAX.
	/// </summary>
	public void SetTipsType(TIPS_TYPE type)
	{
		mTipsType = type;
	}

	/// <summary>
	/// Acts only when flag differs from the window's current active state, so repeated calls with
	/// the same value do nothing. Opening picks a random tip: offline from all tips, a requested
	/// type from its filtered list, in service before the first-chapter tutorial ends from
	/// FirstChapter tips, otherwise from all. Random.Range with ints excludes the upper bound, so
	/// the index stays within the list.
	/// </summary>
	public void SetLoadingWindow(bool flag)
	{
		if (mLoading == null)
		{
			return;
		}
		if(flag ^ mLoading.activeSelf)
		{
			mLoading.SetActive(flag);
			if(flag)
			{
				int _type;
				if (DataManager.IsStateOffLine())
				{
					_type = UnityEngine.Random.Range(0, mTipsList.Count);
					mLoadTipsWindow.SetActive(true);
					ProjectUtil.findObj(mLoadTipsWindow.transform, "label_infomation").gameObject.SetActive(false);
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips_title").text = mTipsList[_type].title;
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips").text = mTipsList[_type].text;
				}
				else if (mTipsType != TIPS_TYPE.MAX)
				{
					var _tips = new List<CmnWindowTipsData.TipsText>();
					foreach (var itr in mTipsList)
					{
						if (mTipsType == TIPS_TYPE.GAMEOVER && itr.GameoverShow) { _tips.Add(itr); };

					}
					_type = UnityEngine.Random.Range(0, _tips.Count);
					mLoadTipsWindow.SetActive(true);
					ProjectUtil.findObj(mLoadTipsWindow.transform, "label_infomation").gameObject.SetActive(false);
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips_title").text = _tips[_type].title;
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips").text = _tips[_type].text;
					mTipsType = TIPS_TYPE.MAX;
				}
				// 本能10回順になるまでの間は1章のTipsを出す
				else if (DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE &&
					DataManager.GetUserData().TutorialNo <= UserData.TutorialData.TD_1stChapter)
				{
					var _tips = new List<CmnWindowTipsData.TipsText>();
					foreach (var itr in mTipsList)
					{
						if (itr.FirstChapter) { _tips.Add(itr); };
					}
					_type = UnityEngine.Random.Range(0, _tips.Count);
					mLoadTipsWindow.SetActive(true);
					ProjectUtil.findObj(mLoadTipsWindow.transform, "label_infomation").gameObject.SetActive(false);
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips_title").text = _tips[_type].title;
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips").text = _tips[_type].text;
				}
				else
				{
					_type	= UnityEngine.Random.Range(0, mTipsList.Count);
					mLoadTipsWindow.SetActive(true);
					ProjectUtil.findObj(mLoadTipsWindow.transform, "label_infomation").gameObject.SetActive(false);
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips_title").text = mTipsList[_type].title;
					ProjectUtil.GetComponentFromObj<UILabel>(mLoadTipsWindow, "txt_tips").text		= mTipsList[_type].text;
				}
				// Opening hides the gauge and zeroes the phases, so the next SetLoadingPercentage
				// starts from phase 0.
				mLoadGage.SetActive(false);
				mLoadPhase		= 0;
    			mLoadPhaseMax	= 0;
			}
			else
			{
				mLoadTipsWindow.SetActive(false);
				mLoadGage.SetActive(false);

				// 読み込み中のタップ数をリセットする
				TouchEffectController.GetInstance().Reset();
			}
			// めるめる
			SetMelmelAnim(flag, 1);
		}
	}

	/// <summary>
	/// id is masked to 0..31 so the shift stays inside an int; for example id 33 sets the same bit
	/// as id 1, which SetLoadingWindow uses.
	/// </summary>
	public void SetMelmelAnim( bool flag, int id )
	{
		if(flag)
		{
			mFlagMeru |= 1<<(id&0x1F);
		}
		else
		{
			mFlagMeru &= ~(1<<(id&0x1F));
		}	
	}


	/// <summary>
	/// A negative value hides the gauge. With phases, the value is the progress inside the current
	/// phase. For example, phase 1 of 4 with 0.5 gives 0.25 × 1.5 = 0.375, and a phase at or past
	/// the maximum gives 1.
	/// </summary>
	public void SetLoadingPercentage(float per)
	{
		if(per < 0.0f)
		{
			mLoadGage.SetActive(false);
		}
		else
		{
			if(!mLoadGage.activeSelf)
			{
				mLoadGage.SetActive(true);
			}
			if(mLoadPhaseMax > 0)
			{
				if(mLoadPhase < mLoadPhaseMax)
				{
					float unit	= 1.0f/mLoadPhaseMax;
					per			= unit*(mLoadPhase + per);
				}
				else
				{
					per			= 1.0f;
				}
			}
			per					= Mathf.Clamp01(per);
			UISprite s			= ProjectUtil.GetComponentFromObj<UISprite>(mLoadGage, "loadinggage_gage");
			// The fill eases a quarter of the gap per call, at least 0.01, and never passes the
			// target. From 0.2 toward 0.375 it moves by 0.04375 to 0.24375 and shows 24%. A target
			// below the current fill snaps the fill down to it.
			float per2			= (per - s.fillAmount)*0.25f;
			if(per2 < 0.01f)
			{
				per2			= 0.01f;
			}
			s.fillAmount		= s.fillAmount + per2;
			if(s.fillAmount > per)
			{
				s.fillAmount	= per;
			}
			int v				= (int)(s.fillAmount*100.0f);
			ProjectUtil.GetComponentFromObj<UILabel>(mLoadGage, "num_percent").text	= "" + v + "％";
		}
	}

	/// <summary>
	/// ロード画面表示チェック.
	/// </summary>
	/// <returns></returns>
	public bool CheckActiveLoadingWindow()
	{
		// Uses activeInHierarchy, so it also returns false when a parent of the loading window is
		// inactive.
		if (mLoading == null)
		{
			return false;
		}
		return mLoading.activeInHierarchy;
	}
	
	/// <summary>
	/// The getter reports whether a fade is still running. The setter only records the target and
	/// marks a fade as started when the request changes. Update performs the alpha steps.
	/// </summary>
	public bool Fade
	{
		get
		{
			return mFade;
		}
		set
		{
			if(mFadeReq != value)
			{
				mFadeReq	= value;
				mFade		= true;
			}
		}
	}

	/// <summary>
	/// Ignored until INIT has found the server window, and again after DESTROY clears it. During
	/// startup steps other than SERVER_CHECK_WAIT, responseStatus.typ is overwritten with RETRY, so
	/// a non-null status must be passed there.
	/// </summary>
	public void SetServerWindow(
		bool							flag,
		ResponseStatus					responseStatus	= null,
		CmnWindowServer.CbOnClickButton	onClickButton	= null)
	{
		if(mCmnWindowServer == null)
		{
			return;
		}
		if(flag)
		{
			if(mStep < SCENE_STEP.UPDATE && mStep != SCENE_STEP.SERVER_CHECK_WAIT)
			{
				// 起動時処理だった場合やり直すようにキャンセルタイプをリトライに.
				responseStatus.typ = ResponseStatus.ActionTypeMask.RETRY;
			}
			mCmnWindowServer.cbOnClickButton = onClickButton;
			mCmnWindowServer.Open(responseStatus);
		}
		else
		{
			mCmnWindowServer.Close();
		}
	}
	
	public void ReSetServerWindow()
	{
		if(mCmnWindowServer != null)
		{
			mCmnWindowServer.Reset();
		}
	}
	
	public bool IsActiveServerWindow()
	{
		return mCmnWindowServer != null && mCmnWindowServer.isActive;
	}
	
	public bool IsLoadServerWindow()
	{
		return mCmnWindowServer != null;
	}

	/// <summary>
	/// typ 1 shows the num_30001 child and the OK button; typ 0 shows num_40000 without a button;
	/// other values hide all three. playAutomatically true marks the window as open for
	/// ClickFirstWindow.
	/// </summary>
	public void SetFirstWindow(int typ)
	{
		if(mCmnWindowFirst == null)
		{
			return;
		}
		ProjectUtil.findObj(mCmnWindowFirst.transform, "num_30001").gameObject.SetActive(typ == 1);
		ProjectUtil.findObj(mCmnWindowFirst.transform, "num_40000").gameObject.SetActive(typ == 0);
		ProjectUtil.findObj(mCmnWindowFirst.transform, "Btn_ok").gameObject.SetActive(typ == 1);
		mCmnWindowFirst.gameObject.SetActive(true);
		mCmnWindowFirst.Play("cmn_window_open_first");
		mCmnWindowFirst.playAutomatically = true;
	}
	
	public bool IsActiveFirstWindow()
	{
		return mCmnWindowFirst != null && mCmnWindowFirst.gameObject.activeSelf;
	}
	
	public bool IsLoadFirstWindow()
	{
		return mCmnWindowFirst != null;
	}

	/// <summary>
	/// Starts the close animation once; clearing playAutomatically lets ChkCloseFirstWindow
	/// deactivate the window when that animation ends.
	/// </summary>
	private void ClickFirstWindow()
	{
		if(mCmnWindowFirst != null && mCmnWindowFirst.gameObject.activeSelf && mCmnWindowFirst.playAutomatically)
		{
			mCmnWindowFirst.Play("cmn_window_close_first");
			mCmnWindowFirst.playAutomatically = false;
		}
	}
	
	private void ChkCloseFirstWindow()
	{
		if(mCmnWindowFirst != null && mCmnWindowFirst.gameObject.activeSelf && !mCmnWindowFirst.playAutomatically && !mCmnWindowFirst.isPlaying)
		{
			mCmnWindowFirst.gameObject.SetActive(false);
		}
	}

	private ConnectActionData mCurrentConnectAction = null;
	/// <summary>
	/// Overwrites any action still pending; the state machine checks for it in SERVER_CHECK_WAIT,
	/// UPDATE and CONNECT.
	/// </summary>
	public void RequestConnectAction(ConnectActionData data)
	{
		mCurrentConnectAction = data;
	}

	private bool isResuestActionByNetManager()
	{
		return mCurrentConnectAction != null;
	}
	/// <summary>
	/// Requires a pending action. It is reached from REBOOT, REMOVE and the fallback branch of
	/// NET_ERROR_ACTION, all of which follow a queued request.
	/// </summary>
	private void DisideResuestActionByNetManager()
	{
		if (mCurrentConnectAction.cbFinish != null)
		{
			mCurrentConnectAction.cbFinish.Invoke();
		}
		mCurrentConnectAction = null;
	}

	//
	// public properties.
	//
	
	/// <summary>
	/// Gets the scene parent.
	/// </summary>
	public GameObject SceneParent
	{
		get { return mSceneParentObj; }
	}

	/// <summary>
	/// Gets the scene.
	/// </summary>
	public AbstractScene Scene
	{
		get { return mScene; }
	}

	//
	// MonoBehavior method.
	//
	private void Awake()
	{
		// Registers the singleton returned by GetInstance.
		mInstance	= this;
	}

	private void QuitWindowOK()
	{
		Application.Quit();
	}

	// Update is called once per frame.
	private void Update()
	{
		// Both values are taken before the switch. scn_key is updated by transition steps so that
		// the loop below skips the new current scene. scn_live lets the resident preload detect
		// the frame on which the current scene becomes live.
		Type scn_key	= mScene.GetType();
		bool scn_live	= mScene.IsLive();

		switch (mStep)
		{
		// Creates the persistent letterbox with an opaque fade and the touch effect; REBOOT
		// returns to START, so these are built once.
		case SCENE_STEP.BOOT:
			mLetterBox			= Instantiate(Resources.Load("LetterBox/LetterBox")) as GameObject;
			mLetterBox.AddComponent<CmnLetterBox>();
			mTexFade			= ProjectUtil.GetComponentFromObj<UITexture>(mLetterBox.transform, "Fade");
			mTexFade.alpha		= 1.0f;
			mTexFade.gameObject.SetActive(true);
			mFade		= false;
			mFadeReq	= false;
			mTouchEffect		= Instantiate(Resources.Load("LetterBox/TouchEffect_Loop")) as GameObject;
			mTouchEffect.AddComponent<TouchEffectController>().Initialize();
			AuthManager.GetInstance();
			Debug.Log("[SceneManager::Update,SCENE_STEP.BOOT]Application.streamingAssetsPath:" + Application.streamingAssetsPath);
			mStep				= SCENE_STEP.START;
			break;

		/// アプリケーション終了.
		case SCENE_STEP.APPLICATION_QUIT:

			break;

		// Rebuilds the error window and the first-connection window and resets the fade and busy
		// flags; this is also where REBOOT restarts.
		case SCENE_STEP.START:
			mErrWindow			= Instantiate(Resources.Load("ErrWindow/ErrWindow")) as GameObject;
			ProjectUtil.findObj(mErrWindow.transform, "UICamera").gameObject.AddComponent<CameraAdjustAspect>();
			mConnecting			= ProjectUtil.findObj(mErrWindow.transform, "Connecting").gameObject;
			mCmnWindowFirst		= (Instantiate(Resources.Load("ErrWindow/ErrorWindow_First")) as GameObject).GetComponent<Animation>();
			mCmnWindowFirst.gameObject.SetActive(false);
			mCmnWindowFirst.playAutomatically = false;
			Debug.Log("[SceneManager::Update,SCENE_STEP.START]Application.streamingAssetsPath:" + Application.streamingAssetsPath);
			EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(mCmnWindowFirst.transform, "Btn_ok").onClick, ClickFirstWindow);
			CloneMstManager.GetInstance().Reset();
			mFadeReq			= false;
			mTexFade.alpha		= 1.0f;
			mConnect			= 0;

			mStep				= SCENE_STEP.AUTH;	// そのまま継続.
			break;

		case SCENE_STEP.AUTH:
			if (!DataManager.IsStateOffLine())
			{
				AuthenticManager.GetInstance().RequestAuthentic();
			}
			// Shows the logo with its game child hidden; mLogoTime 0 starts the logo timer at the
			// end of Update.
			mLogo				= Instantiate(Resources.Load("Logo/Logo")) as GameObject;
			ProjectUtil.findObj(mLogo.transform, "UICamera").gameObject.AddComponent<CameraAdjustAspect>();
			ProjectUtil.findObj(mLogo.transform, "game").gameObject.SetActive(false);
			mLogoTime			= 0.0f;

            // The early return skips the rest of Update for this frame, including fade and scene
            // updates.
            if (mLoadObbFlg)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Common/GUI/Cmn_Window")) as GameObject;
                obj.transform.Find("Cmn_animation").gameObject.SetActive(false);
                obj.transform.Find("Cmn_ShopWindow_New").gameObject.SetActive(false);
                obj.transform.Find("Cmn_window_New").gameObject.SetActive(true);

                var okBtn = ProjectUtil.GetComponentFromObj<UIButton>(obj.transform, "Btn_ok");
                var yesBtn = ProjectUtil.GetComponentFromObj<UIButton>(obj.transform, "Btn_yes");
                var noBtn = ProjectUtil.GetComponentFromObj<UIButton>(obj.transform, "Btn_no");
                okBtn.gameObject.SetActive(true);
                yesBtn.gameObject.SetActive(false);
                noBtn.gameObject.SetActive(false);

                var title = ProjectUtil.GetComponentFromObj<UILabel>(obj.transform, "txt_title");
                var info = ProjectUtil.GetComponentFromObj<UILabel>(obj.transform, "txt_info");

                title.text = "データダウンロード完了";
                info.text = "データダウンロードが完了しました\n\nデータ再構成のため\nゲームを再起動する必要があります";
                EventDelegate.Add(okBtn.onClick, QuitWindowOK);
                mStep = SCENE_STEP.APPLICATION_QUIT;
                return;
            }

			mStep				= SCENE_STEP.AUTH_WAIT;
			break;

		case SCENE_STEP.AUTH_WAIT:
			ChkCloseFirstWindow();
			Connecting0			= true;
			if(!DataManager.IsStateOffLine())
			{
				// Online play moves on once authentication has finished and the asset manager has
				// no CRC version yet. After a connection error, and once the logo has finished,
				// the connection window is shown in its type-0 form.
				if(AuthenticManager.GetInstance().IsFisnishAuthentic() && AssetManager.GetInstance().crcVersion < 0)
				{
					NetworkManager.GetInstance ().InitializeAuth ();
					GuildChatManager.GetInstance().Initialize();
					AssetManager.GetInstance().start();        
					mStep = SCENE_STEP.ASSET_MNG_WAIT;
					ClickFirstWindow();
                }
				else if(AuthenticManager.GetInstance().IsConnectErrorOnce() && mLogoTime > 5.0f && !IsActiveFirstWindow())
				{
					SetFirstWindow(0);
				}
			}
			else
			{
				AssetManager.GetInstance().start();
				mStep = SCENE_STEP.ASSET_MNG_WAIT;
				ClickFirstWindow();
			}

			break;

		case SCENE_STEP.ASSET_MNG_WAIT:		
			ChkCloseFirstWindow();
			Connecting0			= true;
			// Waits for a CRC version, or moves on at once when offline, then queues the sound and
			// loading UI bundles under the ErrWindow owner.
			if(AssetManager.GetInstance().crcVersion > 0 || DataManager.IsStateOffLine())
			{
				AssetUtil.LoadAssetBundle(AssetManager.SOUND_PATH + AssetManager.SOUND_ACF, AssetManager.OWNER.ErrWindow, 0);
				AssetUtil.LoadAssetBundle(AssetManager.SOUND_PATH + AssetManager.SOUND_COMMON + AssetManager.SOUND_ACB, AssetManager.OWNER.ErrWindow, 0);
				AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Loading", AssetManager.OWNER.ErrWindow, 0);
				mStep = SCENE_STEP.INIT;
			}

			break;

		case SCENE_STEP.INIT:
			ChkCloseFirstWindow();
			Connecting0			= true;
			// Runs once every ErrWindow-owned bundle has loaded. It builds the loading UI under
			// the error window and unloads the bundles without destroying the instances. It also
			// destroys the first-connection window, so later SetFirstWindow calls are ignored.
			if(!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.ErrWindow))
			{
				SoundManager.GetInstance().Initialize();

				GameObject cmnLoding = AssetUtil.InstantiateAssetBundle("Cmn_Loading", null);
				ProjectUtil.destroyComponent<UIPlaySound>(cmnLoding.transform);
				cmnLoding.transform.SetParent(mErrWindow.transform, false);
				mLoading			= ProjectUtil.findObj(mErrWindow.transform, "Cmn_loading").gameObject;
				mLoadTipsWindow     = ProjectUtil.findObj(mLoading.transform, "TipsWindow").gameObject;
				mLoadGage			= ProjectUtil.findObj(mLoading.transform, "Loadinggage").gameObject;
				mLoadPhase			= 0;
				mLoadPhaseMax		= 0;
				mTipsList			= cmnLoding.GetComponent<CmnWindowTipsData>().Text;
				mLoading.SetActive(false);
				mAnimMeru			= ProjectUtil.findObj(mErrWindow.transform, "Cmn_loading_melmel").gameObject;
				mFlagMeru			= 0;
				mCmnWindowServer	= ProjectUtil.GetComponentFromObj<CmnWindowServer>(mErrWindow, "Cmn_window_Server");
				AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.ErrWindow, false);
				mStep = SCENE_STEP.DEVICE_CHECK_REQUEST;
				Destroy(mCmnWindowFirst.gameObject);
				mCmnWindowFirst	= null;
				ControlUserTitle.Clear();
			}

			break;

		// デバイスチェック.
		case SCENE_STEP.DEVICE_CHECK_REQUEST:
			DataManager.GetInstance().ResuestGetDpid();
			NoahManager.ConnectCommit();
			mStep = SCENE_STEP.DEVICE_CHECK_WAIT;
			break;
		
		case SCENE_STEP.DEVICE_CHECK_WAIT:
			if (DataManager.GetInstance().isFinishGetDpid())
			{
				mStep = SCENE_STEP.SERVER_CHECK_REQUEST;
			}
			break;
		
		case SCENE_STEP.SERVER_CHECK_REQUEST:
			Connecting0				= true;
			// The server check waits for the logo sequence to finish.
			if(mLogoTime > 5.0f)
			{
				// サーバーチェック通信.
				if(!DataManager.IsStateOffLine())
				{
					NetworkManager.GetInstance().RequestAppFirstCmd();
				}
				mStep			= SCENE_STEP.SERVER_CHECK_WAIT;
			}
			break;

		case SCENE_STEP.SERVER_CHECK_WAIT:
			Connecting0				= true;
			// A queued connect action takes priority; offline play continues without waiting for
			// the app-first command.
			if(isResuestActionByNetManager())
			{
				mStep = SCENE_STEP.NET_ERROR_ACTION;
			}
			else if(DataManager.IsStateOffLine())
			{
					// アセットにロードを任せる.
					CloneMstManager.GetInstance().RequestSetup();
					AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window", AssetManager.OWNER.CmnWindow, 0);
					AssetUtil.LoadAssetBundle("Loading_chara/GUI_Loading_chara", AssetManager.OWNER.CmnWindow, 0);
					mStep = SCENE_STEP.CLONE_MASTER;
			}
			else
			{
				if(NetworkManager.GetInstance().isFisnishAppFirstCmd())
				{
					// アセットにロードを任せる.
					CloneMstManager.GetInstance().RequestSetup();
					AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Window", AssetManager.OWNER.CmnWindow, 0);
					AssetUtil.LoadAssetBundle("Loading_chara/GUI_Loading_chara", AssetManager.OWNER.CmnWindow, 0);
					mStep = SCENE_STEP.CLONE_MASTER;
				}
			}

			break;
		
		case SCENE_STEP.CLONE_MASTER:
			Connecting0				= true;
			// Needs both master data setup and the CmnWindow bundles; common dialogs and the
			// loading character exist from here on. The screen is kept awake during the download
			// that follows.
			if(CloneMstManager.GetInstance().IsFinish() && !AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow))
			{
				AssetUtil.InstantiateAssetBundle("Cmn_Window", null).AddComponent<CmnWindow>();
				CmnWindow.GetInstance().Initialize();
				AssetUtil.InstantiateAssetBundle("GUI_Loading_chara", null).AddComponent<CmnLoadingChara>();
				CmnLoadingChara.GetInstance().Initialize();
			
				AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnWindow, false);

				mStep = SCENE_STEP.ASSET;

				mUpdateLoadStep			= 0;
				Connecting0				= false;
				Screen.sleepTimeout		= SleepTimeout.NeverSleep;
				string version			= DataManager.GetAppVersion();
				int indexDot			= version.IndexOf('.');
				// For example "3.2.1" gives 3; a version with no dot, or one starting with a dot,
				// gives 0.
				mAppVer					= (indexDot > 0)? int.Parse(version.Substring(0, indexDot)): 0;
			}

			break;

		case SCENE_STEP.ASSET:
			// When no download is pending, the CRC and major version are saved, sleep is restored
			// and the title scene is created directly and stored already active. mLogoTime -10 is
			// set for the logo handling below.
			if(!updateFirstLoad())
			{
				AssetManager.GetInstance().WriteCRC();
				PlayerPrefs.SetInt(PREFS_KEY, mAppVer);
				Screen.sleepTimeout	= SleepTimeout.SystemSetting;

				// 初期シーン作成.
				mScene = new SceneTitle();
				mSceneParentObj = new GameObject(mScene.GetType().ToString());
				mScene.Initialize();
				SceneData sceneData = new SceneData();
				sceneData.scene = mScene;
				sceneData.parent = mSceneParentObj;
				mSceneData.Add(mScene.GetType(), sceneData);
				mLogoTime			= -10.0f;
				mStep				= SCENE_STEP.TITLE;
			}

			break;

		case SCENE_STEP.TITLE:
			// Waits until the fade has settled before hiding the logo and entering normal scene
			// updates.
			if(!mTexFade.gameObject.activeSelf || !mFade)
			{
				if(mLogo != null)
				{
					mLogo.SetActive(false);
				}
				CmnLoadingChara.GetInstance().Erase();
				mFadeReq	= false;
				mStep				= SCENE_STEP.UPDATE;	// そのまま継続.
			}
			break;

		case SCENE_STEP.UPDATE:
			if(isResuestActionByNetManager())
			{
				mStep = SCENE_STEP.NET_ERROR_ACTION;
			}
			else if(!IsActiveServerWindow())
			{
				mScene.Update();
				// 現在シーンの更新を経由してから.
				if(DataManager.IsUpdating())
				{
					mStep	= SCENE_STEP.CONNECT;
				}
				else if(mScene.IsEnd())
				{
					mStep	= SCENE_STEP.FADE;
				}
			}
			break;

		case SCENE_STEP.CONNECT:
			if(isResuestActionByNetManager())
			{
				mStep = SCENE_STEP.NET_ERROR_ACTION;
			}
			else if(!IsActiveServerWindow())
			{
				// Stays here until the network is idle and no data update is running; other stored
				// scenes are not updated during this step.
				if(NetworkManager.Stat != NETWORK_STATUS.NONE)
				{
					break;
				}
				if(DataManager.IsUpdating())
				{
					break;
				}
				mStep				= mScene.IsEnd()? SCENE_STEP.FADE: SCENE_STEP.UPDATE;
			}
			break;

		case SCENE_STEP.FADE:
			// The fade block below moves toward opaque once the scene reports IsEnd, so this waits
			// for that fade-in to finish.
			if(!mTexFade.gameObject.activeSelf || !mFade)
			{
				mStep	= SCENE_STEP.FINISH;
			}
			break;

		case SCENE_STEP.FINISH:
			// 現在シーンを非表示.
			mSceneParentObj.SetActive(false);
			Type nextType	= mScene.NextScene();
			
			// The next type must derive directly from AbstractScene; anything else, including
			// null, falls back to the title scene.
			if(nextType == null || !nextType.BaseType.Equals(typeof(AbstractScene)))
			{
				Debug.LogError("next type error");
				nextType	= typeof(SceneTitle);
			}
			SceneParam nextSceneParam = mScene.GetNextSceneParam();

			// バトルセレクター初期コンテンツ設定.
			if (nextType == typeof(SceneBattleSelector) && nextSceneParam == null && CmnMenu.GetInstance().isPvp())
			{
				SceneBattleSelectorParam _battleSelectorParam = new SceneBattleSelectorParam();
				_battleSelectorParam.state	= BsConstans.JUMP_STATE.FOR_PVP;
				nextSceneParam = _battleSelectorParam;
			}

			// These two scenes are hidden on every transition, whatever the next scene is.
			GetInstance().DisableScene(typeof(SceneHeroInfo));
			GetInstance().DisableScene(typeof(SceneMikoInfo));

			// 常駐であれば破棄しない.
			if(!isResidentScene(scn_key))
			{
				RemoveNow();
			}
			// 専用シーン.
			if (isIndividualScene(nextType))
			{
				// 削除
				RemoveAll();
			}

			SceneData next = null;
			// 次シーンがまだ無ければ生成
			if(!mSceneData.TryGetValue(nextType, out next))
			{
				AddScene(nextType, nextSceneParam);
				next = mSceneData[nextType];
			}
			else
			{
				next.scene.SetSceneParam(nextSceneParam);
			}
			mScene	= next.scene;
			mSceneParentObj = next.parent;

			mSceneParentObj.SetActive(true);
			mStep	= SCENE_STEP.UPDATE;

			// Frees unused bundles, draw calls and assets after the switch, then resets the common
			// window and menu for the new scene.
			AssetManager.GetInstance().UpdateAssetBundle();
			UIDrawCall.ReleaseInactive();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			CmnMenu.GetInstance().setType(nextType);
			CmnWindow.GetInstance().BlackOver=false;
			CmnWindow.GetInstance().SetWindowContents(false, string.Empty, string.Empty, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,false);
			CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;
			if( !DataManager.IsStateOffLine() )
			{
				GuildChatManager.GetInstance().DestroyGUI();
			}
			mFadeReq				= false;
			// Makes the loop below treat the new scene as current on this frame.
			scn_key					= nextType;
			break;

		case SCENE_STEP.DESTROY:
			if(mSceneParentObj != null)
			{
				mSceneParentObj.SetActive(false);
			}
			// Tears down every scene and common UI and clears cached user, quest and battle data.
			// A SceneInit is put in place because code later in this frame calls mScene. REBOOT
			// follows on the next frame.
			RemoveNow();
			RemoveAll();

			// 初期シーン作成.
			mScene			= new SceneInit();
			scn_key			= mScene.GetType();
			mSceneParentObj	= null;
			
			DataManager.GetItemTable().ClearData();

			DataManager.ClearAllQuestData();
			DataManager.GetInstance().restart();
			UserUtil.ClearUserLevel();
			UserUtil.ClearModeOpenData();
			CharUtil.ClearCharBaseData();
			CharBattleUtil.ClearDatas();
			CharBattleUtil.ClearSkill();
			mCmnWindowFirst	= null;
			mConnecting		= null;
			mConnect		= 0;
			mLoading		= null;
			mLoadTipsWindow = null;
			mLoadGage		= null;
			mLoadPhase		= 0;
			mLoadPhaseMax	= 0;
			mTipsList		= null;
			mAnimMeru		= null;
			mFlagMeru		= 0;
			mCmnWindowServer= null;
			CmnLoadingChara.Destroy();
			ProjectUtil.destroyObj(GameObject.Find("Cmn_Menu(Clone)"));
			ProjectUtil.destroyObj(GameObject.Find("Cmn_Window(Clone)"));
			Destroy(mErrWindow);
			mErrWindow		= null;

			AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnMenu, true);
			AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnWindow, true);
			AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.ErrWindow, true);

			if(mLogo != null)
			{
				Destroy(mLogo);
				mLogo		= null;
			}

			GuildChatManager.GetInstance().DestroyGUI();
			mStep = SCENE_STEP.REBOOT;
			mFadeReq			= false;
			mTexFade.alpha		= 1.0f;
			break;

		// Finishes the pending connect action and returns to START rather than BOOT, so the
		// letterbox and touch effect are kept.
		case SCENE_STEP.REBOOT:
			UIDrawCall.ReleaseInactive();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			AssetManager.GetInstance().Reboot();
			SoundManager.GetInstance().Destory();
			DisideResuestActionByNetManager();
			AtomManagerSRZ.valid         = false;
			mStep						 = SCENE_STEP.START;
			break;

		case SCENE_STEP.REMOVE:
			// Keeps the common windows but removes every scene, then REFRESH recreates the
			// remembered scene on the next frame.
			mRefresh					= scn_key;
			if(mSceneParentObj != null)
			{
				mSceneParentObj.SetActive(false);
			}
			RemoveNow();
			RemoveAll();

			// 初期シーン作成.
			mScene						= new SceneInit();
			scn_key						= mScene.GetType();
			mSceneParentObj				= null;
			
			AssetManager.GetInstance().UpdateAssetBundle();
			UIDrawCall.ReleaseInactive();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			DisideResuestActionByNetManager();

			mStep						= SCENE_STEP.REFRESH;
			mFadeReq					= false;
			mTexFade.alpha				= 1.0f;
			CmnWindow.GetInstance().BlackOver = false;
			CmnWindow.GetInstance().SetWindowContents(false, string.Empty, string.Empty, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK,false);
			CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;
			GuildChatManager.GetInstance().DestroyGUI();
			break;

		case SCENE_STEP.REFRESH:
			scn_key = mRefresh;
			NetworkManager.GetInstance().LastUpdateMask = 0x7fff;
			// Individual scenes are not recreated here; the home scene is opened instead.
			if (isIndividualScene(scn_key))
			{
				scn_key = typeof(SceneHome);
			}
			AddScene(scn_key, null);
			mScene = mSceneData[scn_key].scene;
			mSceneParentObj = mSceneData[scn_key].parent;

			mSceneParentObj.SetActive(true);
			mStep = SCENE_STEP.UPDATE;
			CmnMenu.GetInstance().setType(scn_key);
			break;

		case SCENE_STEP.NET_ERROR_ACTION:
			if (mCurrentConnectAction.action == ConnectActionData.Type.TITLE)
			{
				mStep = SCENE_STEP.DESTROY;
			}
			else if (mCurrentConnectAction.action == ConnectActionData.Type.REFRESH)
			{
				// A refresh requested on the title scene becomes a full teardown.
				mStep = (scn_key == typeof(SceneTitle)) ? SCENE_STEP.DESTROY : SCENE_STEP.REMOVE;
			}
			else
			{
				DisideResuestActionByNetManager();
				mStep = SCENE_STEP.CONNECT;
			}
			
			break;
		}

		if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE && !scn_live)
		{
			// Runs on the frame the current scene becomes live, if it is not an individual scene.
			// Resident scenes are created hidden; AddScene skips any already stored.
			if(mScene.IsLive() && !isIndividualScene(scn_key))
			{
				// 本能チュートリアル終了前にキャラクター画面に飛ばされるのを防止
				// 本能は街チュートリアル、ギルドチュートリアルが終了していれば開く
				bool flgFinishFstGuildOpen = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstGuildOpen);

				foreach(Type ty in mResidentScene)
				{
					// City is kept loaded only before the first-guild-open tutorial is done, and
					// only once TutorialNo is at least TD_CityOpen. Guild is kept loaded only after that
					// tutorial is done.
					if (ty == typeof(SceneCity) && (flgFinishFstGuildOpen || DataManager.GetUserData().TutorialNo < UserData.TutorialData.TD_CityOpen))	// 街は常駐シーンだが、未発見時は常駐させない
					{
						continue;
					}
					if (ty == typeof(SceneGuild) && !flgFinishFstGuildOpen)	// ギルドは常駐シーンだが、未発見時は常駐させない
					{
						continue;
					}

					AddScene(ty, null);
				}
			}
		}

		// Each other stored scene is made current while it updates, so its code sees itself
		// through Scene and SceneParent. Scenes with a null root are skipped, as are all of them
		// during CONNECT; the current scene is then restored.
		AbstractScene org	= mScene;
		GameObject orgPar	= mSceneParentObj;

		// 全シーンの更新を行っている.
		foreach(SceneData data in mSceneData.Values)
		{
			if(data.parent != null && data.scene.GetType() != scn_key && mStep != SCENE_STEP.CONNECT)
			{
				mScene			= data.scene;
				mSceneParentObj = data.parent;
				mScene.Update();
			}
		}

		// 現在シーンを戻す.
		mScene = org;
		mSceneParentObj = orgPar;

		if(mTexFade != null)
		{
			// Each frame moves alpha by 0.1, so a full fade takes about ten frames. Because &&
			// binds before ||, the texture fades out when the scene is live, not ended and not
			// requesting a fade, or while the logo timer is at 0 or above; otherwise it fades to
			// opaque.
			float time = 0.1f;
			float alpha;
			if(mScene.IsLive() && !mScene.IsEnd() && !mFadeReq || (mLogo != null && mLogoTime >= 0.0f))
			{
				if(mTexFade.gameObject.activeSelf)
				{
					mTexFade.alpha -= time;
					if((alpha = mTexFade.alpha) <= 0.0f)
					{
						mTexFade.alpha	= 0.0f;
						mTexFade.gameObject.SetActive(false);
						mFade = false;
					}
					else
					{
						mFade = true;
					}
				}
			}
			else
			{
				mTexFade.gameObject.SetActive(true);
				mTexFade.alpha += time;
				if((alpha = mTexFade.alpha) >= 1.0f)
				{
					mTexFade.alpha = 1.0f;
					mFade = false;
				}
				else
				{
					mFade = true;
				}
			}
		}
		
		if(mConnecting != null)
		{
			// The connecting indicator shows while any busy bit is set, except during the
			// character battle scene.
			mConnecting.SetActive(mConnect != 0 && scn_key != typeof(SceneCharBattle));
		}
		
		if(mAnimMeru != null)
		{
			mAnimMeru.SetActive(mFlagMeru != 0);
		}

		if(mCmnWindowServer != null)
		{
			mCmnWindowServer.UpdateAction();
		}
		
		if(mLogo != null)
		{
			// The logo is destroyed once the scene is live. Until then the timer counts to 2
			// seconds and drops to -1, and after the fade settles it jumps to 10 and the logo
			// swaps to its game child.
			if(mScene.IsLive())
			{
				Destroy(mLogo);
				mLogo			= null;
			}
			else
			{
				if(mLogoTime < -0.1f)
				{
					if(!mFade && mLogoTime > -5.0f)
					{
						mLogoTime	= 10.0f;
						ProjectUtil.findObj(mLogo.transform, "dorbetor").gameObject.SetActive(false);
						ProjectUtil.findObj(mLogo.transform, "game").gameObject.SetActive(true);
					}
				}
				else if(!mFade && mLogoTime < 5.0f)
				{
					mLogoTime	+= TimeManager.DeltaTime;
					if(mLogoTime >= 2.0f)
					{
						mLogoTime	= -1.0f;
					}
				}
			}
		}
	}

	// Update is called for all frame once per frame.
	private void LateUpdate()
	{
		// Only during UPDATE: the current scene runs LateUpdate first, then each other stored
		// scene with the same temporary swap as Update. The current scene is restored afterwards.
		Type scn_key	= mScene.GetType();
		AbstractScene org	= mScene;
		GameObject orgPar	= mSceneParentObj;

		switch (mStep)
		{
		case SCENE_STEP.UPDATE:
			mScene.LateUpdate();

			// 全シーンの更新を行っている.
			foreach(SceneData data in mSceneData.Values)
			{
				if(data.scene.GetType() != scn_key)
				{
					mScene = data.scene;
					mSceneParentObj = data.parent;
					mScene.LateUpdate();
				}
			}
			break;
		}

		// 現在シーンを戻す.
		mScene = org;
		mSceneParentObj = orgPar;
	}


	// Called when destroying.
	private void OnDestroy()
	{
		// Releases the sound manager when this component is destroyed.
		SoundManager.GetInstance().Destory();
	}
}
