/*
 * Plays one scenario as a scene, driven by Update through a step machine. INIT picks the scenario
 * id, replacing it during some tutorial steps, and derives the data folder from the id prefix. It
 * also queues bundles and sound and may send a quest start request. WAIT holds until the scene
 * object is active, the network is idle and the bundles are loaded, then builds the managers and
 * queues per-scenario assets. AFTER_LOAD waits for that second batch and sets up the GUI, and LIVE
 * runs the scenario each frame and handles the back button. NextScene picks the next scene from
 * the recollect flag, the tutorial step and the episode type.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SceneScenario: AbstractScene {

	//----------------------------------------------------------------
	// define
	//----------------------------------------------------------------
	private enum STEP {
		INIT = 0,
		WAIT,
		AFTER_LOAD,
		LIVE,
		NONE
	};

	//----------------------------------------------------------------
	// param
	//----------------------------------------------------------------
	private SceneScenarioParam sceneParam = null;

	//----------------------------------------------------------------
	// manager
	//----------------------------------------------------------------
	private ScenarioManager scenarioManager = null;
	private ScenarioGUIManager guiManager = null;
	/// <summary>
	/// Sent only for quest scenarios outside recollect mode; NextScene reads it to set isGetItem.
	/// </summary>
	private QuestScenarioCmd startCmd = null;

	//----------------------------------------------------------------
	// member
	//----------------------------------------------------------------
	private STEP step = STEP.INIT;
    /// <summary>
    /// Looked up by the class name in Initialize; WAIT does nothing until this object is active.
    /// </summary>
    GameObject myScene = null;
	/// <summary>
	/// Set in INIT from the id prefix; NextScene sends PRIESTESS episodes to a scene of their own.
	/// </summary>
	ScenarioConstans.EPISODE_TYPE nowType;

    // 初期化.
	public override void Initialize() {
		this.step = STEP.INIT;
        this.myScene = GameObject.Find(this.GetType().ToString());
		startCmd = null;
	}

	// シナリオ用のアセットの初期化.
	private void initAsset() {
		// INIT already ends the scene when sceneParam is null, so this return guards direct calls
		// only.
		if( this.sceneParam == null ){
			return;
		}
		this.scenarioManager = new ScenarioManager();
		this.guiManager = new ScenarioGUIManager();

		// On failure the scene is marked ended, and WAIT then skips AfterLoad because IsEnd() is
		// true.
		if (!scenarioManager.Initialize(this.sceneParam.Id, this.guiManager)) {
			this.IsEnd(true);
			return;
		}
	}
	//ロード後にアセットを取得
	private void AfterLoad(){
		//全体演出
		foreach( ScenarioConstans.ALL_ANIME_TYPE allAnime in this.scenarioManager.ScenarioData.allAnimeList ) {
			if( allAnime == ScenarioConstans.ALL_ANIME_TYPE.NONE ) {
				continue;
			}
			// These GUI name tables are indexed by enum value minus one, while the stage and sky
			// tables below use the enum value itself.
			AssetUtil.LoadAssetBundle("Scenario/GUI/All/" + ScenarioGUIAllAnime.ALL_ANIME_OBJ[ (int)allAnime - 1 ], this.GetType() );
		}
		//背景エフェクト
		foreach( ScenarioConstans.BG_ADD_EFFECT_TYPE bgEffect in this.scenarioManager.ScenarioData.bgEffectList ) {
			if( bgEffect == ScenarioConstans.BG_ADD_EFFECT_TYPE.NONE ) {
				continue;
			}
			AssetUtil.LoadAssetBundle("Scenario/GUI/BG_Eff/" + ScenarioGUIBgDisp.BG_EFFECT_OBJ_NAME[ (int)bgEffect - 1 ], this.GetType() );
		}
		//全体エフェクト
		foreach( ScenarioConstans.ALL_OVER_EFFECT_TYPE allEffect in this.scenarioManager.ScenarioData.allEffectList ) {
			if( allEffect == ScenarioConstans.ALL_OVER_EFFECT_TYPE.NONE ) {
				continue;
			}
			AssetUtil.LoadAssetBundle("Scenario/GUI/ALL_Eff/" + ScenarioGUIAllEffect.ALL_OVER_EFFECT_ANIME_NAME_B_OBJ[ (int)allEffect - 1 ], this.GetType() );
		}
		//ウインドウ
		foreach( ScenarioConstans.WINDOW_TYPE windowAnime in this.scenarioManager.ScenarioData.windowList ) {
			if( windowAnime == ScenarioConstans.WINDOW_TYPE.NONE ) {
				continue;
			}
			AssetUtil.LoadAssetBundle("Scenario/GUI/Window/" + ScenarioGUIWindowAnime.WINDOW_ANIME_OBJ[ (int)windowAnime - 1 ], this.GetType() );
		}
		//キャラバトル用背景
		foreach( ScenarioConstans.AUTH_STAGE_TYPE authStage in this.scenarioManager.ScenarioData.authStageList ) {
			if( authStage == ScenarioConstans.AUTH_STAGE_TYPE.NONE ) {
				continue;
			}
			AssetUtil.LoadAssetBundle("CharBattle/Stage/" + ScenarioConstans.AUTH_STAGE_NAME[ (int)authStage ], this.GetType() );
		}
		//キャラバトル用空
		foreach( ScenarioConstans.AUTH_SKY_TYPE authSky in this.scenarioManager.ScenarioData.authSkyList ) {
			if( authSky == ScenarioConstans.AUTH_SKY_TYPE.NONE ) {
				continue;
			}
			AssetUtil.LoadAssetBundle("CharBattle/Stage/sky/" + ScenarioConstans.AUTH_SKY_NAME[ (int)authSky ], this.GetType() );
		}
		//エンディング
		if( this.sceneParam.Id.Equals( "Scenario_M_chapter018_11" ) ){
			AssetUtil.LoadMovie( AssetManager.MOVIE_ENDING, this.GetType() );
		}
		if( this.sceneParam.Id.Equals( "Scenario_M_2chapter012_09" ) ){ //2部
			AssetUtil.LoadMovie( AssetManager.MOVIE_ENDING2, this.GetType() );
		}
	}
	// 入力を受け付ける
	public override void Update() {

		switch( this.step ) {
			case STEP.INIT:
				// The as-cast yields null when the base param has another type, which ends the
				// scene below.
				this.sceneParam = mSceneParam as SceneScenarioParam;
				// Outside memories mode, the scenario tutorial steps replace the passed param with
				// fixed ids, while the battle and promote steps keep it.
				if( !DataManager.GetCloseModeState().IsOpenMemories() && DataManager.GetUserData() != null ){ // チュートリアルの表示
					switch (DataManager.GetUserData().TutorialNo) {
						case UserData.TutorialData.TD_3rdBattle:
							break;
						case UserData.TutorialData.TD_HeroPromote:
							break;
						case UserData.TutorialData.TD_1stScenario:
							mSceneParam = new SceneScenarioParam() { Id = "Scenario_M_importation_01" };
							this.sceneParam = mSceneParam as SceneScenarioParam;
							// Steps 1 and 3 preload battle assets because NextScene sends them on
							// to SceneCharBattle.
							SceneCharBattle.ReqPreloadAsset(90);
							break;
						case UserData.TutorialData.TD_2ndScenario:
							mSceneParam = new SceneScenarioParam() { Id = "Scenario_M_importation_02" };
							this.sceneParam = mSceneParam as SceneScenarioParam;
							break;
						case UserData.TutorialData.TD_3rdScenario:
							mSceneParam = new SceneScenarioParam() { Id = "Scenario_M_importation_03" };
							this.sceneParam = mSceneParam as SceneScenarioParam;
							SceneCharBattle.ReqPreloadAsset(90);
							break;
						case UserData.TutorialData.TD_4thScenario:
							mSceneParam = new SceneScenarioParam() { Id = "Scenario_M_importation_04" };
							this.sceneParam = mSceneParam as SceneScenarioParam;
							break;
						case UserData.TutorialData.TD_5thScenario:
							mSceneParam = new SceneScenarioParam() { Id = "Scenario_M_importation_05" };
							this.sceneParam = mSceneParam as SceneScenarioParam;
							break;
						default:
							break;
					}
				}
				if (sceneParam == null) {
					this.IsEnd(true);
					return;
				}

				bool check = false;
				string dataFolder = ScenarioConstans.LOAD_PATH;
				// The prefix and folder tables are indexed by episode type, and the first matching
				// prefix wins, so their order matters.
				for ( int i = 0; i < Enum.GetNames(typeof(ScenarioConstans.EPISODE_TYPE)).Length; i++){
					if( sceneParam.Id.StartsWith( ScenarioConstans.PREFAB_NAME_PREFIX[i] ) ){
						nowType = (ScenarioConstans.EPISODE_TYPE)i;
						dataFolder += ScenarioConstans.DATA_FOLDER[i];
						if( nowType == ScenarioConstans.EPISODE_TYPE.CHAR ){
							dataFolder += "_";
							// For CHAR episodes, the first four-digit run in the id is rounded
							// down to hundreds: a run of 0123 gives 100, and the folder gets
							// "_0100".
							System.Text.RegularExpressions.Match 
								m = System.Text.RegularExpressions.Regex.Match(sceneParam.Id,"\\d{4}");
							int dfChar = int.Parse(m.Value);
							dfChar = dfChar / 100 * 100;
							dataFolder += dfChar.ToString("D4");
						}
						check = true;
						break;
					}
				}
				// An id with no known prefix ends the scene without loading anything.
				if( check == false ){
					this.IsEnd(true);
					return;
				}
				if( this.sceneParam.Id.Equals( "Scenario_M_2chapter012_08" ) ){ //2部
					PlayerPrefs.SetInt(SceneTitle.PREFS_TITLECHANGE,1);
				}
				// Every load is tagged with this type, so IsLoadingAssetBundle(this.GetType())
				// waits for all of them together.
				AssetUtil.LoadAssetBundle(dataFolder + "/" + sceneParam.Id, this.GetType());
				AssetUtil.LoadAssetBundle("Scenario/GUI/GUI_Scenario_eff", this.GetType() );
				AssetUtil.LoadAssetBundle("Scenario/GUI/GUI_Scenario_UI", this.GetType() );
				AssetUtil.LoadAssetBundle("Scenario/GUI/Scenario_List_naration", this.GetType() );
				AssetUtil.LoadAssetBundle("Scenario/GUI/Scenario_List_select", this.GetType() );
				AssetUtil.LoadAssetBundle("Scenario/GUI/Scenario_List_serif", this.GetType() );
				AssetUtil.LoadAssetBundle("Scenario/GUI/Scenario_List_text", this.GetType() );
				AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Btn_Skip", this.GetType() );
				// The sound loaded depends on tutorial state, yet WAIT always loads the
				// "se_scenario" cue sheet.
				if( !DataManager.GetCloseModeState().IsOpenMemories() && DataManager.IsNowTutorial() ){
					AssetUtil.LoadSound("se_scenario_tutorial",this.GetType());
				} else {
					AssetUtil.LoadSound("se_scenario",this.GetType());
				}
				// Only a positive questId outside recollect mode sends the start request;
				// NextScene reads its result.
				if( this.sceneParam.questId > 0 && !this.sceneParam.isRecollect) {
					this.startCmd = new QuestScenarioCmd( this.sceneParam.questId );
					NetworkManager.Request( startCmd );
				}

				step = STEP.WAIT;
				break;
			case STEP.WAIT:
				if( !myScene.activeSelf ){
					break;
				}

				// Two load phases: one is counted after the first batch, and the loading window
				// closes after the second.
				SceneManager.GetInstance().SetLoadingWindow( true );
				SceneManager.GetInstance().LoadPhaseMax = 2;

				// Outside memories mode, WAIT waits until the network is idle, which includes the
				// quest start request.
				if( !DataManager.GetCloseModeState().IsOpenMemories() && NetworkManager.Stat != NETWORK_STATUS.NONE ){
					break;
				}

				if( !AssetUtil.IsLoadingAssetBundle(this.GetType()) ) {
					SoundManager.LoadCueSheet("se_scenario");
					this.initAsset();
					if( this.IsEnd() ){
						break;
					}
					// AfterLoad queues more bundles, and AFTER_LOAD waits for them before the GUI
					// is set up.
					this.AfterLoad();
					this.step = STEP.AFTER_LOAD;
					SceneManager.GetInstance().LoadPhase++;
				}
				break;
			case STEP.AFTER_LOAD:
				if( !AssetUtil.IsLoadingAssetBundle(this.GetType()) ) {
					this.guiManager.Initialize( this.scenarioManager );
					SceneManager.GetInstance().SetLoadingWindow( false );
					this.step = STEP.LIVE;
				}
				break;
			case STEP.LIVE:
				float deltaTime = UnityEngine.Time.deltaTime;
				// The manager's return value becomes the end flag, so the scene ends when it
				// returns true.
				this.IsEnd( this.scenarioManager.ProjectUpdate( deltaTime ) );
				this.guiManager.ProjectUpdate();

				// ブリッジボタン
				if( InputManager.GetBackButtonDown() ) {
					if( this.guiManager.GetLogIncetance().gameObject.activeInHierarchy ) {
						if( !this.guiManager.GetLogIncetance().GetButtonActive() ) {
							this.guiManager.GetLogIncetance().SetActive( false );
						}
					}
					else
					if(  this.guiManager.GetOutLineIncetance().IsDisp ) {
						this.guiManager.GetOutLineIncetance().SetDisp( false );
					}
					else
					if( this.guiManager.GetSkipIncetance().gameObject.activeInHierarchy ) {
						this.guiManager.GetOutLineIncetance().SetTitle( this.scenarioManager.ScenarioData.titleName );
						// Clamps to the last seat: with 5 seats and SeatIndex 7, index stays 4.
						int index = this.scenarioManager.ScenarioData.seatDatas.Count - 1;
						if( this.scenarioManager.ScenarioData.seatDatas.Count > this.scenarioManager.SeatIndex ) {
							index = this.scenarioManager.SeatIndex;
						}
						this.guiManager.GetOutLineIncetance().SetText( this.scenarioManager.ScenarioData.seatDatas[ index ].outLineText );
						this.guiManager.GetOutLineIncetance().SetDisp( true );
					}

				}
				break;
		}
	}
	// 次のシーンの名前を返す
	public override System.Type NextScene() {
		// Recollect mode returns to SceneRecollect before any tutorial check.
		if (this.sceneParam != null) {
			if (this.sceneParam.isRecollect == true) {
				SceneRecollectParam param = new SceneRecollectParam();
				param.state = ReConstans.JUMP_STATE.FROM_RESULT;
				this.mNextSceneParam = new SceneRecollectParam(param);
				return typeof(SceneRecollect);
			}
		}
		// Each scenario tutorial step advances the tutorial before leaving: steps 1 and 3 go to
		// battle, 2 to gacha, 4 to the battle selector and 5 to home.
		if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_1stScenario ||
			DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdScenario) { // チュートリアルの表示
			DataManager.GetUserData().NextTutorial();
			SceneCharaBattleParam param = new SceneCharaBattleParam();
			this.mNextSceneParam = param;
			return typeof(SceneCharBattle);
		} else if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_2ndScenario ){
			DataManager.GetUserData().NextTutorial();
			return typeof(SceneGacha);
		} else if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_4thScenario ){
			DataManager.GetUserData().NextTutorial();
			return typeof(SceneBattleSelector);
		} else if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_5thScenario ){
			DataManager.GetUserData().NextTutorial();
			return typeof(SceneHome);
		}else{
			// Priestess episodes go to their own scene without setting a next-scene param.
			if( nowType == ScenarioConstans.EPISODE_TYPE.PRIESTESS ){ //巫女専用
				return typeof(SceneMikoPresent);
			}
			SceneBattleSelectorParam param = new SceneBattleSelectorParam();
			param.state = BsConstans.JUMP_STATE.FROM_RESULT;
			// isGetItem is true only when a start request was sent and it reports a first-clear
			// item.
			param.isGetItem = this.startCmd != null && this.startCmd.getFirstClearItem();
			this.mNextSceneParam = new SceneBattleSelectorParam(param);
			return typeof(SceneBattleSelector);
		}
	}
	// 読み込み中かどうか
	public override bool IsLive() {
		// True only once the GUI is set up and the scenario is running.
		return this.step == STEP.LIVE;
	}
}

// シナリオシーンのパラメータ
public class SceneScenarioParam: SceneParam {

	/// <summary>
	/// Its prefix picks the episode type and data folder, and the full id names the scenario
	/// bundle.
	/// </summary>
	public string Id = "";
	/// <summary>
	/// Only a value above 0 sends the quest start request.
	/// </summary>
	public int questId = 0;
	/// <summary>
	/// When true, no quest start request is sent and NextScene returns to SceneRecollect.
	/// </summary>
	public bool isRecollect = false;
}
