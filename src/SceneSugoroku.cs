/*
 * Runs the Melmelsearch scene as a per-frame step machine driven by Update. It first loads the
 * scene's asset bundles and BGM. It then waits until the scene object is active and user, quest
 * and event data exist, and after the bundles finish it creates SuPhaseManager and SuGUIManager,
 * each initialized with the other. Next it requests sugoroku master data and, once DataManager
 * stops updating, opens the main phase or the chapter list, or shows an error window when data is
 * missing. While live it forwards the menu return button to the phase manager and ends on an
 * external menu choice or when the phase reaches END.
 */
using UnityEngine;


public class SceneSugoroku : AbstractScene
{
	/// <summary>
	/// Index 0 is an empty entry that LoadAssets skips, so only the four card textures are
	/// requested.
	/// </summary>
	public  string[] TexturePath = new string[]{
		string.Empty,
		"Textures/Melmelsearch/tex/card_01",
		"Textures/Melmelsearch/tex/card_02",
		"Textures/Melmelsearch/tex/card_03",
		"Textures/Melmelsearch/tex/card_04",
	};
	
	private enum OPEN_STEP
	{
		NONE	= 0,	//	なし
		REQUEST,		//	リクエスト
		OPEN,			//	表示
	}
	/*
	 * ステップ
	 */
	private enum STEP
	{
		INIT = 0,
		AWAKE,
		WAIT,	// ウィンドウの起動を待つ.
		LOADCHAPTER,
		SETCHAPTER,
		DISPERROR,		//	エラーウィンドウ表示.
		LIVE,			//	動作中
		SLEEP,			//	終了して次を待つ
		NONE,
	}


	/*
	 * 変数群
	 */
	private SuPhaseManager phaseManager;
	private SuGUIManager guiManager;
	private CmnMenu.MENU nextScene;

	private STEP step	= new STEP();
	private GameObject myScene;


	/***************************************
	 * 説明 : アセット読み込み
	 * IN   : void
	 * RET  : void
	 ***************************************/
	private void LoadAssets()
	{
		// スプライト.
		int delay = myScene.activeSelf ? 0 : 97;
		// Every bundle and the sound below share one delay: 0 when the scene object is already
		// active, 97 otherwise.
		AssetUtil.LoadAssetBundle("Melmelsearch/GUI/GUI_Melmelsearch", GetType(), delay);
		AssetUtil.LoadAssetBundle("Melmelsearch/GUI/Melmelsearch_chapter", GetType(), delay);
		AssetUtil.LoadAssetBundle("Melmelsearch/GUI/Melmelsearch_chara", GetType(), delay);
		AssetUtil.LoadAssetBundle("Melmelsearch/GUI/Melmelsearch_MasuSet", GetType(), delay);
		AssetUtil.LoadAssetBundle("Melmelsearch/GUI/Melmelsearch_window", GetType(), delay);
		
		AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Auth_mission", GetType(), delay);
		AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Mission_Btn_ListBar", GetType(), delay);
		foreach(string path in TexturePath){
			// Null and empty entries are skipped, so index 0 never becomes a load request.
			if(path != null && !path.Equals(string.Empty)){
				AssetUtil.LoadAssetBundle(path, GetType(), delay);
			}
		}

		// 音声
		AssetUtil.LoadSound("srb_bgm070", GetType(), delay);

	}

	/***************************************
	 * 説明 : 初期化
	 * IN   : void
	 * RET  : void
	 ***************************************/
	public override void Initialize()
	{
		// Must run before the first Update, because LoadAssets and the AWAKE step read the myScene
		// found here.
		step = STEP.INIT;

		// シーンゲームオブジェクトの取得.
		myScene = GameObject.Find(GetType().ToString());

		this.nextScene = CmnMenu.MENU.NONE;

	}


	/// <summary>
	/// Needs both managers to exist already; initAsset creates them just before calling this.
	/// </summary>
	private void initData(){

		phaseManager.Initialize(guiManager);
		guiManager.Initialize(phaseManager);

		ReStatics.Clear ();

		//メイン画面用.
		this.nextScene = CmnMenu.MENU.NONE;
		//メニューを表示する.
		CmnMenu.GetInstance().hideMenu(false);
		//メニューを開いていたら閉じる.
		CmnMenu.GetInstance().cancelMenu();
	}

	/// <summary>
	/// Called once, from the WAIT step, after no bundle for this scene type is still loading.
	/// </summary>
	private void initAsset(){
		SoundManager.PlayBGM("srb_bgm070");
		phaseManager = new SuPhaseManager();
		guiManager = new SuGUIManager();
		initData ();
	}


	/***************************************
	 * 説明 : 更新処理
	 * IN   : void
	 * RET  : void
	 ***************************************/
	public override void Update()
	{
		switch(this.step){
		case STEP.INIT:
			LoadAssets();
			step	= STEP.AWAKE;
			DataManager.InitAllQuestData();
			
			break;
		case STEP.AWAKE:
			// Each check breaks and retries next frame, so the step stays AWAKE until the scene is
			// active and user chara, quest and event data are all non-null.
			if(!this.myScene.activeSelf){
				break;
			}
			if(DataManager.GetUserCharadata() == null){
				break;
			}
			if(DataManager.GetAllQuestData () == null)
			{
				break;
			}
			if (DataManager.GetEventData () == null) {
				break;
			}
			SceneManager.GetInstance().SetLoadingWindow(true);
			this.step	= STEP.WAIT;
			break;
		case STEP.WAIT:				// ウィンドウの準備を待つ.
			if(!AssetUtil.IsLoadingAssetBundle(GetType())){
				SceneManager.GetInstance().SetLoadingWindow(false);
				
				initAsset();
				this.step	= STEP.LOADCHAPTER;
			}
			break;
			
		case STEP.LOADCHAPTER:
		{
			SugorokuDataManager mgr = DataManager.GetSugorokuDataManager();
			// SETCHAPTER waits for DataManager.IsUpdating to turn false before reading what this
			// request returned.
			mgr.RequestSugorokuMstData(DataManager.GetUserData());
			step = STEP.SETCHAPTER;
		}
		break;

		case STEP.SETCHAPTER:
		{
			SugorokuDataManager mgr = DataManager.GetSugorokuDataManager();
			if(!DataManager.IsUpdating())
			{
				// Missing master or user data after the request shows a notice; pressing OK sends
				// the player to HOME.
				if(mgr.getMasterData() == null || mgr.getUserData() == null)
				{
					CmnWindow window = CmnWindow.GetInstance();
					string title = "現在プレイできません";
					string message = "現在メルメル探索はプレイできません。";
					
					window.SetWindowContents(true, title, message, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true );
					step	= STEP.DISPERROR;
				}
				else
				{
					// isPlaying is true only when the user record's isPlaying is 1, which resumes
					// the board; otherwise the chapter list opens.
					if(mgr.isPlaying)
					{
						phaseManager.StartMain();
					}
					else
					{
						phaseManager.StartChapterList();
					}
					step	= STEP.LIVE;
				}
			}
		}
		break;

		case STEP.DISPERROR:
			if(CmnWindow.GetInstance().BtnOK)
			{
				nextScene	= CmnMenu.MENU.HOME;
				step = STEP.SLEEP;
				this.IsEnd(true);
			}
			break;
		case STEP.LIVE:
		{
			guiManager.ProjectUpdate();
			
			// Return is ignored while a movie plays, and the return type is reset to RETURN every
			// frame.
			if(CmnMenu.GetInstance().getReturn() && !MovieController.IsPlay)
			{
				phaseManager.ReturnPhase();
			}
			CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);

			// メニュー状態.
			CmnMenu.MENU extMenu = CmnMenu.GetInstance().getMenu();
			// An external menu choice wins over the phase reaching END when both happen in the
			// same frame.
			if(extMenu != CmnMenu.MENU.NONE){
				this.nextScene = extMenu;
				step = STEP.SLEEP;
				this.IsEnd(true);
			}else
			if(phaseManager.NowPhase == SuConstans.SU_PHASE.END)
			{
				nextScene	= phaseManager.NextScene;
				step = STEP.SLEEP;
				this.IsEnd(true);
			}
		}
		break;
		case STEP.SLEEP:
			// When the scene object is active again, the existing managers are kept and the flow
			// restarts at LOADCHAPTER, requesting master data afresh without reloading assets.
			if(this.myScene.activeSelf){
				this.IsEnd(false);
				this.nextScene = CmnMenu.MENU.NONE;
				step = STEP.LOADCHAPTER;
			}
			break;
		}
	}

	/***************************************
	 * 説明 : 次のシーンを返す
	 * IN   : void
	 * RET  : System.Type
	 ***************************************/
	public override System.Type NextScene()
	{
		System.Type tp = null;
		// Also clears the menu title, so each call has that side effect.
		tp = CmnMenu.GetInstance().getSceneType(this.nextScene);
		CmnMenu.GetInstance().setTitle( string.Empty );	//	タイトル情報をクリア
		return tp;
	}


	/***************************************
	 * 説明 : まだ存在しているかどうかを返す
	 * IN   : void
	 * RET  : bool		false	:		死亡
	 ***************************************/
	public override bool IsLive()
	{
		// DISPERROR counts as live so the error window stays up; loading steps and SLEEP report
		// not live.
		return (step == STEP.LIVE || step == STEP.DISPERROR);
	}

	
	/***************************************
	 *説明  : 終了処理
	 * IN   : void
	 * RET  : void
	 ***************************************/
	public override void Dest()
	{
	}
}
