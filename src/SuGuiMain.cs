/*
 * Runs the board-game style map screen. A StateManager built in Initialize moves through these
 * steps: loading textures, an optional start animation, waiting for player input, a server card
 * draw, the character's square-by-square walk, reward and "pitari" animations, and finally the
 * goal animation before ending the main phase. Master data from SugorokuDataManager becomes two
 * parallel routes, red and blue, each with a start square and a goal square added at its ends. The
 * instantiated dungeon prefab supplies a matching "masu_NN" transform for each square's position.
 * Button handlers, UpdateMap and the move states all share the route choice
 * (nowMapType/nextMapType) and the square indexes (nowMasu/nextMasu). ProjectUpdate must be called
 * from outside to advance the current state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SuGuiMain: ProjectBehaviour
{
	public delegate void Callback(bool isDisp, bool isOp);

	/// <summary>
	/// UpdateStateMelMelMove passes this to UpdateCharaPos for every one-square step. With 15, a
	/// step takes 16 calls: 15 interpolated positions (0/15 through 14/15 of the way), then a 16th
	/// call that snaps onto the target square.
	/// </summary>
	private const int DefaultEndFrame = 15;				// デフォルトのキャラが移動するためにかかるフレーム数
	private const string StartAnimeBg = "Textures/Melmelsearch/modeopen/modeopen_start";					// チャプターの開始をプレイする画像
	private const string GoalAnimeBg = "Textures/Melmelsearch/modeopen/modeopen_goal";						// チャプターゴールをプレイする画像

	/*************
	 * 状態の設定  
	 * ***********/
	public enum State
	{
		StateNone 						= -1,
		StateLoad 						= 0,	// ロード
		StatePlayStartAnime				= 1,	// スタートアニメを再生中
		StateUserControl 				= 2,	// ユーザ操作受け付け中
		StateDrawCardConnectWait 		= 3,	// カード抽選
		StatePlayDrawCardAnime 			= 4,	// カードアニメを再生中
		StateMelMelMove 				= 5,	// マップ移動中
		StateMelMelStopAnime			= 6,	// マップ移動し終わってアニメを再生中
		StatePlayGoalAnime				= 7,	// ゴールアニメ再生中
		StatePlayClosePitariChanceAnime	= 8,	// 閉じたぴったりチャンスアニメを再生中
		StatePlayOpenPitariGetAnime		= 9,	// 開いたぴったりチャンスアニメを再生中
		StatePlayClosePitariGetAnime	= 10,	// 閉じたぴったりチャンスアニメを再生中
		
		/// <summary>
		/// Initialize compares the number of registered states with StateMax (11 here). A new state
		/// must be declared before StateMax and also given an entry in stateInfoArray, or no state
		/// is registered at all.
		/// </summary>
		StateMax,
	}

	/*******************
	 * マス情報構造体
	 * ****************/
	public class MasuInfo
	{
		/// <summary>
		/// One square of a route. CreateMapInfo builds the start and goal squares itself; every
		/// other square comes from ConvertMasuInfo.
		/// </summary>
		public bool	startFlg;			// スタートマスか
		public bool	goalFlg;			// ゴールマスか
		public bool	stopFlg;			// 止まるマスか
		public bool	changeFlg;			// 分岐マスか
		public int 	itemId;				// 止まった時にもらえるもののアイテムid
		public int  itemNum;			// 止まった時にもらえる数
		/// <summary>
		/// The default square is no start, no goal, no stop, no junction, and item id and count 0.
		/// </summary>
		public MasuInfo()
		{
			this.SetAll(false, false, false, false, 0, 0);
		}
		public MasuInfo(bool _StartFlg, bool _GoalFlg, bool _StopFlg, bool _ChangeFlg, int _ItemId, int _ItemNum)
		{
			this.SetAll(_StartFlg, _GoalFlg, _StopFlg, _ChangeFlg, _ItemId, _ItemNum);
		}
		public void SetAll(bool _StartFlg, bool _GoalFlg, bool _StopFlg, bool _ChangeFlg, int _ItemId, int _ItemNum)
		{
			startFlg = _StartFlg;
			goalFlg = _GoalFlg;
			stopFlg = _StopFlg;
			changeFlg = _ChangeFlg;
			itemId = _ItemId;
			itemNum = _ItemNum;
		}
	}
	/// <summary>
	/// Holds the square list of one route. MaxMasuSize is the list count taken at construction, so
	/// it does not follow later changes to the list.
	/// </summary>
	public class MapInfo
	{
		private int	maxMasuSize;
		List<MasuInfo>	masuInfoList;
		public MapInfo(List<MasuInfo> _MasuInfoList)
		{
			this.masuInfoList = _MasuInfoList;
			this.maxMasuSize = _MasuInfoList.Count;
		}
		public int MaxMasuSize
		{
			get { return this.maxMasuSize; }
		}
		public List<MasuInfo> MasuInfoList
		{
			get { return this.masuInfoList; }
		}
	}

	/// <summary>
	/// Values double as indexes into mapInfoList and into the dungeon_red/dungeon_blue transform
	/// array. CreateMapInfo also casts the server's junction value (0 or 1) straight to this enum.
	/// </summary>
	public enum MapType
	{
		MapTypeNone = -1,	// 未登録
		MapTypeRed = 0,
		MapTypeBlue = 1,
		MapTypeMax
	}
	
	/*************************
	 * クラスメンバ 
	 * ***********************/
	SuPhaseManager	phaseManager;						// シーンマネージャ
	GameObject 		cardButtonObj;						// カードを引くボタンのオブジェクト
	GameObject		redButtonObj;						// 赤の道を選択するボタンのオブジェクト
	GameObject		blueButtonObj;						// 青の道を選択するボタンのオブジェクト
	GameObject 		playInfoButtonObj;					// プレイ情報のオブジェクト
	GameObject		dungeonObj;							// ダンジョンオブジェクト
	GameObject 		charObj;							// キャラオブジェクト
	GameObject		charMoveObj;						// キャラ移動時オブジェクト
	GameObject		charStopObj;						// キャラ止まった時オブジェクト
	UILabel			mapTitleLabel;						// マップタイトルを表示
	UILabel			dungeonStaminaLabel;				// ダンジョンスタミナを表示
	UILabel			dungeonStaminaMedicineLabel;		// ダンジョンスタミナ回復薬を表示
	MapType			nowMapType;							// 現在どのマップを選択しているか
	/// <summary>
	/// MapTypeNone means no route change is pending. UpdateMap consumes any other value, copies it
	/// into nowMapType and resets this field to MapTypeNone.
	/// </summary>
	MapType			nextMapType;						// 次どのマップを選択するか
	ProtocolSugorokuChapter	psChapterData;				// すごろくのファイナルデータ
	/// <summary>
	/// Index into the current route's MasuInfoList; it is also the number in the "masu_NN"
	/// transform name used for positions.
	/// </summary>
	int				nowMasu;							// 現在のマス
	int				nextMasu;							// 次のマス
	/// <summary>
	/// Square count of a route including the added start and goal, so the goal square is always at
	/// index maxMasu - 1.
	/// </summary>
	int				maxMasu;							// 最大マス数
	bool 			useMedicine;						// 回復薬を使用する
	/// <summary>
	/// Frames elapsed in the current one-square step; UpdateCharaPos resets it to 0 when the step
	/// completes.
	/// </summary>
	int				nowFrame;

	//  状態管理
	StateManager	stateManager;

	//	表示データクラス
	public List<MapInfo> mapInfoList;					// マップ情報のリスト
	/// <summary>
	/// Only the bundles this screen itself started loading; OnDisable unloads these and nothing
	/// from waitTexPathList.
	/// </summary>
	List<string> loadTexPathList;						// ロードするテクスチャのパスをかくクラス
	List<string> waitTexPathList;						// 他で読み込み中のテクスチャのパス
	/// <summary>
	/// Read by UpdateButtonInfo; while false, neither route button can be pressed even on a
	/// junction square.
	/// </summary>
	bool isEnableButtons;								// トグルボタンを動かせるか
	/// <summary>
	/// Ensures the pitari chance popup in UpdateStateUserControl is shown at most once per load;
	/// InitStateLoad clears it.
	/// </summary>
	bool isDispPitari;									// ぴったりチャンスを表示したかどうか
	int  justGoalItemId;								// ぴったりチャンスのアイテムID
	int	 justGoalItemNum;								// ぴったりチャンスのアイテム数
	/// <summary>
	/// Splits UpdateStatePlayGoalAnime into two phases: waiting to start the goal animation, then
	/// waiting for the mission clear display to close.
	/// </summary>
	bool isPlayOpenGoalAnime;							// ゴールアニメをプレイしたかどうか

	
	/*******************************
	* プロジェクトに影響するメソッド
	*******************************/
	//  アクティブ化したときの処理
	public void OnEnable()
	{
		// Before Initialize has created the state manager this does nothing. After that, every
		// activation restarts the screen from StateLoad.
		if( stateManager != null )
		{
			stateManager.StateInit();
			stateManager.SetNextState((int)State.StateLoad);
		}
	}
	//  非アクティブ化したときの処理
	public void OnDisable()
	{
		// Resets states, drops map data and unloads this screen's bundles. It also destroys
		// dungeonObj and charObj, so the next load (EndStateLoad) has to rebuild both.
		if( stateManager != null )
		{
			stateManager.StateInit();
		}
		//  消す
		if(this.mapInfoList != null)
		{
			this.mapInfoList.Clear();
		}
		this.mapInfoList = null;
		if(this.loadTexPathList != null)
		{
			foreach(string loadTexPath in this.loadTexPathList)
			{
				AssetUtil.UnloadAssetBundle(loadTexPath, AssetManager.OWNER.SceneBattleSelector, true);
			}
			this.loadTexPathList.Clear();
		}
		this.loadTexPathList = null;
		//  オフにしたときにダンジョンは削除する
		Object.DestroyObject(dungeonObj);
		Object.DestroyObject(charObj);
	}

	/************************
	 * マップ関連
	 * **********************/
	private MasuInfo ConvertMasuInfo(ProtocolSugorokuMapSquare _ProtocolSugorokuMapSquare)
	{
		// Server flags are ints, and any nonzero value counts as true. Converted squares are never
		// start or goal, because CreateMapInfo adds those around them.
		MasuInfo masuInfo = new MasuInfo();
		bool startFlg = false;		// スタートかフラグ
		bool goalFlg = false;		// ゴールかフラグ
		bool stopFlg = _ProtocolSugorokuMapSquare.isSpecial != 0 ? true : false;		// 止まるかフラグ
		bool changeFlg = _ProtocolSugorokuMapSquare.isJunction != 0 ? true : false;		// 分岐かフラグ
		int itemId = _ProtocolSugorokuMapSquare.itemId;			// アイテムID
		int itemNum = _ProtocolSugorokuMapSquare.itemNum;		// アイテム数
		masuInfo.SetAll(startFlg, goalFlg, stopFlg, changeFlg, itemId, itemNum);
		return masuInfo;
	}

	// マップ情報を作成する
	public void CreateMapInfo()
	{
		// Builds routes 0 (red) and 1 (blue) for the current map id, then takes the starting route
		// from the server's junction value. If the two routes differ in length, it logs and
		// returns early, leaving maxMasu and nextMapType untouched.
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		SugorokuDataManager.MasterData masterData = sdm.getMasterData();
		int activeMapId = sdm.getMapId();
		List<ProtocolSugorokuMapSquare> protocolListRed = masterData.getSugorokuMapSquare(activeMapId, (int)MapType.MapTypeRed);
		List<ProtocolSugorokuMapSquare> protocolListBlue  = masterData.getSugorokuMapSquare(activeMapId, (int)MapType.MapTypeBlue);
		mapInfoList = new List<MapInfo>();
		int tempMaraSize = 0;

		// マップは最低でも２つあるので、２つ分作成
		for(int mapTypeId = 0; mapTypeId < 2; mapTypeId++)
		{
			// マスリストを作成
			List<ProtocolSugorokuMapSquare> protocolList = masterData.getSugorokuMapSquare(activeMapId, mapTypeId);
			// Layout per route is start square (index 0), then the server squares in order, then
			// the goal. For example, 5 server squares give 7 entries, with the goal at index 6.
			// The start square has changeFlg set, so the route can be switched while standing on
			// it.
			List<MasuInfo> masuInfoList = new List<MasuInfo>();
			//	スタートとゴールを作成する
			masuInfoList.Add(new MasuInfo(true, false, false, true,  0, 0));
			foreach(ProtocolSugorokuMapSquare protocol in protocolList)
			{
				masuInfoList.Add(ConvertMasuInfo(protocol));
			}
			masuInfoList.Add(new MasuInfo(false, true, false, false, 0, 0));

			// マップマスを作成する
			mapInfoList.Add(new MapInfo(masuInfoList));

			// 道に設定されているマスの数は等しくないといけない
			if(mapTypeId != 0)
			{
				// The first route only records its size; the second must match it, because square
				// indexes are shared between routes when switching.
				if(tempMaraSize != this.mapInfoList[mapTypeId].MaxMasuSize)
				{
					string errStr = "[Error][SuGuiMain::CreateMapInfo]道に設定されているマスの数に差があります。";
					Debug.LogError(errStr);
					return;
				}
			}
			tempMaraSize = this.mapInfoList[mapTypeId].MaxMasuSize;
		}

		maxMasu = tempMaraSize;	// 最大マス数を代入

		// Only 0 or 1 is accepted; anything else logs and falls back to the red route.
		// CreateDungeon calls UpdateMap right afterwards, which turns this pending choice into
		// nowMapType.
		int nowJunction = sdm.getCurrenJunction();
		if(nowJunction <= -1 || nowJunction >= 2)
		{
			nextMapType = MapType.MapTypeRed;
			
			// エラー
			string errStr = "[Error][SuGuiMain::CreateMapInfo]分岐状態が予期せぬ値になっています。";
			Debug.LogError(errStr);
		}
		else
		{
			nextMapType = (MapType)nowJunction;
		}
	}

	/********************************
	 * プロトタイプデータの初期化処理
	 * ******************************/
	public override void Initialize()
	{
		// Registers each state with its init, end and update callbacks, then resets the manager
		// and queues StateLoad.
		stateManager = new StateManager();
		StateManager.StateInfo[] stateInfoArray = {
			// ロード
			new StateManager.StateInfo((int)State.StateLoad, InitStateLoad, EndStateLoad, UpdateStateLoad),
			// スタート演出
			new StateManager.StateInfo((int)State.StatePlayStartAnime, InitStatePlayStartAnime, EndStatePlayStartAnime, UpdateStatePlayStartAnime),
			// ユーザ操作
			new StateManager.StateInfo((int)State.StateUserControl, InitStateUserControl, EndStateUserControl, UpdateStateUserControl),
			// カード抽選
			new StateManager.StateInfo((int)State.StateDrawCardConnectWait, InitStateDrawCardConnectWait, EndStateDrawCardConnectWait, UpdateStateDrawCardConnectWait),
			// カード抽選演出
			new StateManager.StateInfo((int)State.StatePlayDrawCardAnime, InitStatePlayDrawCardAnime, EndStatePlayDrawCardAnime, UpdateStatePlayDrawCardAnime),
			// マップ移動
			new StateManager.StateInfo((int)State.StateMelMelMove, InitStateMelMelMove, EndStateMelMelMove, UpdateStateMelMelMove),
			// マップ移動し終わった後のアニメ再生
			new StateManager.StateInfo((int)State.StateMelMelStopAnime, InitStateMelMelStopAnime, EndStateMelMelStopAnime, UpdateStateMelMelStopAnime),
			// ゴールアニメ再生
			new StateManager.StateInfo((int)State.StatePlayGoalAnime, InitStatePlayGoalAnime, EndStatePlayGoalAnime, UpdateStatePlayGoalAnime),
			// ぴったりチャンスアニメ(閉じている状態）再生
			new StateManager.StateInfo((int)State.StatePlayClosePitariChanceAnime, InitStatePlayClosePitariChanceAnime, EndStatePlayClosePitariChanceAnime, UpdateStatePlayClosePitariChanceAnime),
			// ぴったりチャンスアニメ(開いてる状態）再生
			new StateManager.StateInfo((int)State.StatePlayOpenPitariGetAnime, InitStatePlayOpenPitariGetAnime, EndStatePlayOpenPitariGetAnime, UpdateStatePlayOpenPitariGetAnime),
			// ぴったりチャンスアニメ(閉じている状態）再生
			new StateManager.StateInfo((int)State.StatePlayClosePitariGetAnime, InitStatePlayClosePitariGetAnime, EndStatePlayClosePitariGetAnime, UpdateStatePlayClosePitariGetAnime),
		};
		// On a mismatch it returns before any AddState, leaving the manager with no states.
		if(stateInfoArray.Length != (int)State.StateMax)
		{
			string errStr = "[Error][SuGuiMain::SuGuiMain]Stateの数とstateInfoArrayの数が一致していません。";
			Debug.LogError(errStr);
			return;
		}
		foreach(StateManager.StateInfo stateInfo in stateInfoArray)
		{
			stateManager.AddState(stateInfo.StateId, stateInfo.InitFunc, stateInfo.EndFunc, stateInfo.UpdateFunc);
		}
		stateManager.StateInit();
		stateManager.SetNextState((int)State.StateLoad);

	}

	/*******************************
	* 受け口からの初期化
	*******************************/
	public void Initialize(SuPhaseManager inPhaseManager)
	{
		// Runs the base setup first so the state manager exists, then finds the child buttons and
		// labels this screen drives.
		Initialize();

		phaseManager = inPhaseManager;
		cardButtonObj = this.transform.Find("Btn_card").gameObject;
		redButtonObj = this.transform.Find("Btn_red").gameObject;
		blueButtonObj = this.transform.Find("Btn_blue").gameObject;
		if(cardButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]cardButtonObjがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(redButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]redButtonObjがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(blueButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]blueButtonObjがnullです。";
			Debug.LogError(errStr);
			return;
		}
		mapTitleLabel = this.transform.Find("txt_maptitle").GetComponent<UILabel>();
		Transform tempMelmelDungeonPoint = this.transform.Find("base_melmeldungeonpoint");
		if(tempMelmelDungeonPoint == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]tempMelmelDungeonPointがnullです。";
			Debug.LogError(errStr);
			return;
		}
		dungeonStaminaLabel = tempMelmelDungeonPoint.Find("txt_point").GetComponent<UILabel>();
		dungeonStaminaMedicineLabel = tempMelmelDungeonPoint.Find("txt_potion").GetComponent<UILabel>();
		playInfoButtonObj = tempMelmelDungeonPoint.Find("Btn_Info").gameObject;
		if(dungeonStaminaLabel == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]dungeonStaminaLabelがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(dungeonStaminaMedicineLabel == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]dungeonStaminaMedicineLabelがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(playInfoButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::Initialize]playInfoButtonObjがnullです。";
			Debug.LogError(errStr);
			return;
		}
		// Both route buttons also get an NGUIToggle, which UpdateButtonInfo uses to mark the
		// current route.
		cardButtonObj.AddComponent<NGUIOnClick>().add(ClickCardButton);
		redButtonObj.AddComponent<NGUIOnClick>().add(ClickRedButton);
		redButtonObj.AddComponent<NGUIToggle>();
		blueButtonObj.AddComponent<NGUIOnClick>().add(ClickBlueButton);
		blueButtonObj.AddComponent<NGUIToggle>();
		playInfoButtonObj.AddComponent<NGUIOnClick>().add(ClickPlayInfoButton);
		// Starts hidden. Activating it later through SetActive fires OnEnable, which queues
		// StateLoad again.
		gameObject.SetActive(false);
		isEnableButtons = false;
	}

	/********************************************
	* カードボタンを押したときの処理
	*******************************************/
	public void ClickCardButton(GameObject obj)
	{
		// Chooses one of three confirmation dialogs. With enough stamina, it offers to spend
		// stamina and sets useMedicine to false. Otherwise, if item 20281 is held, it offers that
		// item instead and sets useMedicine to true. Failing both, it shows an OK-only notice.
		// useMedicine is read later by InitStateDrawCardConnectWait, and a YES is picked up by
		// IsDrawCard while in StateUserControl.
		StaminaInfo staminaInfo = DataManager.GetUserData().getStaminaDungeonInfo();
		int	stamina = staminaInfo.stamina;
		if(psChapterData == null)
		{
			// エラー
			string errStr = "[Error][SuGuiMain::ClickCardButton]プレイするすごろくのチャプターデータが見つかりません。";
			Debug.LogError(errStr);
			return;
		}
		ItemData itemData = DataManager.GetUserItem(20281);
		string tempTitleStr = string.Empty;
		string tempInfoStr = string.Empty;
		CmnWindow.BUTTON_TYPE	buttonType = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK;
		// Example: with needDungeonStamina 5, stamina 3 and two of item 20281, the first test
		// fails and the second branch offers the item.
		if(stamina >= psChapterData.needDungeonStamina)
		{
			tempTitleStr = "カードを引く";
			tempInfoStr = "[ff0000ff]探索ポイントを" + psChapterData.needDungeonStamina.ToString() + "消費[-]してカードを引きます。\nよろしいですか？";
			buttonType = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
			useMedicine = false;
		}
		else if(itemData != null && itemData.GetNum() > 0)
		{
			tempTitleStr = "探索ポイントが足りません";
			tempInfoStr = "カードを引くには[ff0000ff]探索ポイントが" + psChapterData.needDungeonStamina.ToString() + "必要[-]です。\n\n代わりに探索ポイント回復薬を使用して\nカードを引きますか？\n\n所持探索ポイント回復薬 " + itemData.GetNum().ToString() + "個";
			buttonType = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO;
			useMedicine = true;
		}
		else
		{
			tempTitleStr = "探索ポイントが足りません";
			tempInfoStr = "カードを引くための[E6FF00FF]探索ポイントが[-]足りません\n\n※カードを引くには[E6FF00FF]探索ポイントが５必要[-]です。\n\u3000または[E6FF00FF]探索ポイント回復薬[-]が必要です。";
			buttonType = CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK;
		}
		CmnWindow.GetInstance().SetWindowContents(true, tempTitleStr, tempInfoStr, buttonType, true);
	}
	
	/// <summary>
	/// Clamps the target to the goal index, then checks the squares strictly between now and the
	/// target, stopping at the first one with stopFlg. Example: maxMasu 10, now 2, add 4 gives
	/// target 6; squares 3, 4 and 5 are checked, and if 4 is a stop square the result is 4. With
	/// now 8 and add 4 the target 12 is clamped to 9. The target square itself is never checked.
	/// nowMapType must be a valid route index here.
	/// </summary>
	public int AddMasu(int now, int add)
	{
		//  何マス進むかを設定
		int addMasu = now + add;
		if( addMasu >= this.maxMasu )
		{
			addMasu = this.maxMasu - 1;
		}
		
		//  1つずつ足しこんで止まるマスがあったら、そこで停止する
		int mapTypeId = (int)this.nowMapType;
		MapInfo tempMapInfo = this.mapInfoList[mapTypeId];
		for(int masuOffset = now + 1;masuOffset < addMasu;masuOffset++)
		{
			MasuInfo tempMasuInfo = tempMapInfo.MasuInfoList[masuOffset];
			// 止まるマスがあったら止まる
			if(tempMasuInfo.stopFlg == true)
			{
				addMasu = masuOffset;
				break;
			}
		}
		return addMasu;
	}

	// 赤い月が押されたときの処理
	public void ClickRedButton(GameObject obj)
	{
		// 動かせないときは処理を抜ける
		if(!EnableChangeMap())
		{
			return;
		}
		// The choice is only queued; UpdateMap applies it on the next UpdateStateUserControl
		// frame.
		SoundManager.Play("srb_se_click", false, null, false);
		nextMapType = MapType.MapTypeRed;
	}

	// 青い月が押されたときの処理
	public void ClickBlueButton(GameObject obj)
	{
		// 動かせないときは処理を抜ける
		if (!EnableChangeMap())
		{
			return;
		}
		SoundManager.Play("srb_se_click", false, null, false);
		nextMapType = MapType.MapTypeBlue;
	}

	public void ClickPlayInfoButton(GameObject obj)
	{
		CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MELMEL_SEARCH);
	}

	/// <summary>
	/// True only when the current square on the current route has changeFlg set. It is false while
	/// nowMapType is MapTypeNone or no map data exists, which also hides route switching before
	/// UpdateMap has run.
	/// </summary>
	public bool EnableChangeMap()
	{
		int mapTypeId = (int)this.nowMapType;
		if(this.mapInfoList != null && mapTypeId >= 0 && mapTypeId < this.mapInfoList.Count)
		{
			MapInfo tempMapInfo = this.mapInfoList[mapTypeId];
			MasuInfo tempMasuInfo = tempMapInfo.MasuInfoList[nowMasu];
			return tempMasuInfo.changeFlg;
		}
		return false;
	}
	// 外部からのマップ変更時の処理
	public void ChangeMap(MapType mapType)
	{
		// Only queues a change to a different route; UpdateMap applies it.
		if( this.nowMapType != mapType )
		{
			nextMapType = mapType;
		}
	}

	// マップを初期化する
	public void InitMap()
	{
		// For each route, puts a square set (badge, item icon, item count) under every "masu_NN"
		// child except the start and goal squares. After that it sets the background texture, the
		// title and both labels. Any missing object logs and returns, skipping all remaining
		// steps.
		if(this.dungeonObj == null)
		{
			return;
		}
		// タイプを取得
		Transform[] mapTransformArray = { dungeonObj.transform.Find("dungeon_red"),
										  dungeonObj.transform.Find("dungeon_blue") };

		// The array always holds two entries, which matches MapTypeMax (2) as long as the enum
		// keeps two routes.
		if(mapTransformArray.Length != (int)MapType.MapTypeMax)
		{
			string errStr = "[Error][SuGuiMain::InitMap]map_transform_arrayの数とMapTypeの設定数が一致していません。";
			Debug.LogError(errStr);
			return;
		}
		//  MasuInfoListのサイズは等しい
		int maxMasuSize = this.mapInfoList[0].MaxMasuSize;
		foreach(MapInfo mapInfo in this.mapInfoList)
		{
			if(maxMasuSize != mapInfo.MaxMasuSize)
			{
				string errStr = "[Error][SuGuiMain::InitMap]マップの最大マス数が一致していません。";
				Debug.LogError(errStr);
				return;
			}
		}
		
		//  上記で作成出来た雛形にそってマップを作成していく
		const string TempMasuName = "masu_";								// マス名
		for(MapType mapTypeId = MapType.MapTypeRed; mapTypeId < MapType.MapTypeMax; mapTypeId++)
		{
			MapInfo mapInfo = this.mapInfoList[(int)mapTypeId];
			if((int)mapTypeId < 0 || (int)mapTypeId >= mapTransformArray.Length )
			{
				string errStr = "[Error][SuGuiMain::InitMap](int)(mapTypeId)がmapInfoArrayの範囲外です。";
				Debug.LogError(errStr);
				return;
			}
			if(mapTransformArray[(int)mapTypeId] == null)
			{
				string errStr = "[Error][SuGuiMain::InitMap]mapTransformArray[(int)(mapTypeId)]がnullです。";
				Debug.LogError(errStr);
				return;
			}
			Transform tempMapTrans = mapTransformArray[(int)mapTypeId];
			for(int masuOffset = 0;masuOffset < mapInfo.MaxMasuSize;masuOffset++)
			{
				// スタートとゴールのアイコンは表示しない
				if(mapInfo.MasuInfoList[masuOffset].startFlg || mapInfo.MasuInfoList[masuOffset].goalFlg)
				{
					continue;
				}

				// "D2" pads to at least two digits: square 3 becomes "masu_03", and 12 stays
				// "masu_12".
				string tempMasuPath = TempMasuName + masuOffset.ToString("D2");
				Transform tempMasuTrans = tempMapTrans.Find(tempMasuPath);
				if(tempMasuTrans == null)
				{
					// エラー
					string errStr = "[Error][SuGuiMain::InitMap]masuTransがnullです。";
					Debug.LogError(errStr);
					return;
				}
				// マスセットを入れる
				Transform tempMasuSetTransform = AssetUtil.InstantiateAssetBundle("Melmelsearch_MasuSet", null).transform;
				if(tempMasuSetTransform == null)
				{
					string errStr = "[Error][SuGuiMain::InitMap]masuSetTransがnullです。";
					Debug.LogError(errStr);
					return;
				}
				tempMasuSetTransform.SetParent(tempMasuTrans, false);
				tempMasuSetTransform.gameObject.SetActive(true);

				// 止まるマスだけバッヂを表示する
				GameObject tempBadgeObj = ProjectUtil.findObj(tempMasuSetTransform, "badge").gameObject;
				if(tempBadgeObj == null)
				{
					string errStr = "[Error][SuGuiMain::InitMap]badgeObjがnullです。";
					Debug.LogError(errStr);
					return;
				}
				// The badge is shown only on squares where the walk stops.
				tempBadgeObj.SetActive(mapInfo.MasuInfoList[masuOffset].stopFlg);
				// アイテムを表示する
				ItemModel itemModel = ItemUtil.GetItemModel(mapInfo.MasuInfoList[masuOffset].itemId);
				Transform tempItemIconTransform = ProjectUtil.findObj(tempMasuSetTransform, "ItemIcon");
				if(tempItemIconTransform == null)
				{
					string errStr = "[Error][SuGuiMain::InitMap]tempItemIconTransがnullです。";
					Debug.LogError(errStr);
					return;
				}
				ItemIcon.setItemIcon(tempItemIconTransform, itemModel, null);
				// アイテム数を設定
				string tempItemNumStr = mapInfo.MasuInfoList[masuOffset].itemNum.ToString("D");
				Transform tempItemNumTransform = ProjectUtil.findObj(tempMasuSetTransform, "num_stack");
				if(tempItemNumTransform == null)
				{
					string errStr = "[Error][SuGuiMain::InitMap]tempItemNumTransがnullです。";
					Debug.LogError(errStr);
					return;
				}
				UILabel tempUiLabel = tempItemNumTransform.GetComponent<UILabel>();
				if(tempUiLabel == null)
				{
					string errStr = "[Error][SuGuiMain::InitMap]tempUiLabelがnullです。";
					Debug.LogError(errStr);
					return;
				}
				tempUiLabel.text = tempItemNumStr;
			}
		}

		// すごろくタイトルを設定
		if(psChapterData == null)
		{
			string errStr = "[Error][SuGuiMain::CreateMapInfo]psChapterDataがnullです。";
			Debug.LogError(errStr);
			return;
		}
		Transform tempBgTransform = ProjectUtil.findObj(transform, "Bg");
		if(tempBgTransform == null)
		{
			string errStr = "[Error][SuGuiMain::CreateMapInfo]bgTransがnullです。";
			Debug.LogError(errStr);
			return;
		}
		UITexture tempUiTex = tempBgTransform.GetComponent<UITexture>();
		if(tempUiTex == null)
		{
			string errStr = "[Error][SuGuiMain::CreateMapInfo]uiTexがnullです。";
			Debug.LogError(errStr);
			return;
		}
		// テクスチャを差し込む
		Object tempTextureAssetObj = AssetUtil.GetAssetBundle(psChapterData.mapBackGroundPath);
		if(tempTextureAssetObj != null)
		{
			tempUiTex.mainTexture = tempTextureAssetObj as UnityEngine.Texture;
		}
		else
		{
			string errStr = "[Error][SuGuiMain::CreateMapInfo]設定しようとしたテクスチャがありませんでした。";
			Debug.LogError(errStr);
		}

		if(this.mapTitleLabel != null)
		{
			this.mapTitleLabel.text = psChapterData.chapterName;
		}
		else
		{
			string errStr = "[Error][SuGuiMain::CreateMapInfo]mapTitleLabelがnullです。";
			Debug.LogError(errStr);
		}
		UpdateStaminaLabel();				// スタミナラベルを更新
		UpdateStaminaMedicineLabel();		// スタミナ回復薬を更新
	}

	/// <summary>
	/// Shows the dungeon stamina with NGUI color markup: red when it is below the chapter's
	/// needDungeonStamina, white otherwise. For example, stamina 3 against a need of 5 gives
	/// "[ff0000ff]×3[-]". Most update states call this every frame, and it needs psChapterData to
	/// be set.
	/// </summary>
	public void UpdateStaminaLabel()
	{
		// スタミナ情報
		StaminaInfo staminaInfo = DataManager.GetUserData().getStaminaDungeonInfo();
		int nowStamina = staminaInfo.stamina;
		if(dungeonStaminaLabel == null)
		{
			string errStr = "[Error][SuGuiMain::UpdateStaminaLabel]dungeonStaminaLabelがnullです。";
			Debug.LogError(errStr);
			return;
		}
		string tempStr = string.Empty;
		if(nowStamina < psChapterData.needDungeonStamina)
		{
			tempStr = "[ff0000ff]";
		}
		else
		{
			tempStr = "[ffffffff]";
		}
		tempStr = tempStr + "×" + nowStamina.ToString("D") + "[-]";
		dungeonStaminaLabel.text = tempStr;
	}

	/// <summary>
	/// Shows the count of item 20281, in red when none is held (no item data counts as 0) and in
	/// white otherwise.
	/// </summary>
	public void UpdateStaminaMedicineLabel()
	{
		// 持っている回復薬を確認する
		ItemData itemData = DataManager.GetUserItem(20281);
		int tempNumMedicine = 0;
		if(dungeonStaminaMedicineLabel == null)
		{
			string errStr = "[Error][SuGuiMain::UpdateStaminaMedicineLabel]dungeonStaminaMedicineLabelがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(itemData != null)
		{
			tempNumMedicine = itemData.GetNum();
		}
		string tempStr = string.Empty;
		if(tempNumMedicine <= 0)
		{
			tempStr = "[ff0000ff]";
		}
		else
		{
			tempStr = "[ffffffff]";
		}
		tempStr = tempStr + "×" + tempNumMedicine.ToString("D") + "[-]";
		dungeonStaminaMedicineLabel.text = tempStr;

	}

	// 外部からのマップ変更時の処理
	public void UpdateMap()
	{
		// Called every frame in StateUserControl, so most calls end at this guard: MapTypeNone
		// (-1) exits without logging, and only values at or above MapTypeMax log an error.
		// Otherwise it hides both routes, shows the chosen one, makes it nowMapType, clears the
		// pending choice and refreshes the route buttons.
		int activeMapId = (int)this.nextMapType;
		if(activeMapId < 0 || activeMapId >= (int)MapType.MapTypeMax)
		{
			string errStr = "[Error][SuGuiMain::UpdateMap]nextMapTypeの値が範囲外です。";
			if(activeMapId >= (int)MapType.MapTypeMax)
			{
				Debug.LogError(errStr);
			}
			nextMapType = MapType.MapTypeNone;
			return;
		}

		if(this.dungeonObj == null)
		{
			return;
		}
		// タイプを取得
		Transform[] mapTransformArray = { dungeonObj.transform.Find("dungeon_red"),
										  dungeonObj.transform.Find("dungeon_blue") };

		if(mapTransformArray.Length != (int)MapType.MapTypeMax)
		{
			string errStr = "[Error][SuGuiMain::UpdateMap]map_transform_arrayの数とMapTypeの設定数が一致していません。";
			Debug.LogError(errStr);
			nextMapType = MapType.MapTypeNone;
			return;
		}

		// まずはすべて非表示にする
		for(int counter = 0;counter < mapTransformArray.Length;counter++)
		{
			Transform tempTransform = mapTransformArray[counter];
			if(tempTransform == null)
			{
				string errStr = "[Error][SuGuiMain::UpdateMap]transがnullです。";
				Debug.LogError(errStr);
				nextMapType = MapType.MapTypeNone;
				return;
			}
			tempTransform.gameObject.SetActive(false);
		}
		// 次のマップを表示する
		if(activeMapId < 0 || activeMapId >= mapTransformArray.Length)
		{
			string errStr = "[Error][SuGuiMain::UpdateMap]activeMapIdが範囲外です。";
			Debug.LogError(errStr);
			nextMapType = MapType.MapTypeNone;
			return;
		}
		Transform activeTransform = mapTransformArray[activeMapId];
		activeTransform.gameObject.SetActive(true);
		// After this, GetMasuPos, AddMasu and EnableChangeMap all work on the newly shown route.
		nowMapType = nextMapType;
		nextMapType = MapType.MapTypeNone;

		// 搭乗するマップによって赤と青のボタンを動かせるか設定する
		UpdateButtonInfo();
		return;
	}

	/**************************************************
		* 現在のマップとおしてよいボタン状態によってボタンを更新す
		* *************************************************/
	void UpdateButtonInfo()
	{
		// The toggle marks the current route, and only the other route's button may be clickable.
		// Example: on red at a junction with isEnableButtons true, the red toggle is on and only
		// the blue button responds. Off a junction, both "disable" overlays show and neither
		// button works.
		if(redButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::SetEnableButtons]redButtonObjがNULLです";
			Debug.LogError(errStr);
			return;
		}
		if(blueButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::SetEnableButtons]blueButtonObjがNULLです";
			Debug.LogError(errStr);
			return;
		}
		bool redToggle = false;
		bool blueToggle = false;
		bool redButton = false;
		bool blueButton = false;
		switch(nowMapType)
		{
		case MapType.MapTypeRed:
			redToggle = true;
			blueToggle = false;
			redButton = false;
			blueButton = true;
			break;
		case MapType.MapTypeBlue:
			redToggle = false;
			blueToggle = true;
			redButton = true;
			blueButton = false;
			break;
		default:
			break;
		}

		// 斜めになっている時はボタンを押せないように設定する
		if(!EnableChangeMap())
		{
			redButton = false;
			blueButton = false;
		}

		// 通常時
		if(!isEnableButtons)
		{
			redButton = false;
			blueButton = false;
		}

		GameObject disableRedButDisable = redButtonObj.transform.Find("disable").gameObject;
		GameObject disableBlueButDisable = blueButtonObj.transform.Find("disable").gameObject;

		disableRedButDisable.SetActive(!EnableChangeMap());
		disableBlueButDisable.SetActive(!EnableChangeMap());

		redButtonObj.GetComponent<NGUIToggle>().set(redToggle);
		redButtonObj.GetComponent<UIButton>().enabled = redButton;
		redButtonObj.GetComponent<NGUIOnClick>().enabled = redButton;

		blueButtonObj.GetComponent<NGUIToggle>().set(blueToggle);
		blueButtonObj.GetComponent<UIButton>().enabled = blueButton;
		blueButtonObj.GetComponent<NGUIOnClick>().enabled = blueButton;
	}

	
	//  プロジェクトの更新処理
	public void ProjectUpdate()
	{
		// Runs the current state's update, then hides the item-get object once its animation is no
		// longer playing.
		stateManager.StateUpDate();

		// アイテム獲得アニメを終了させる
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		if(!tempSuGuiWindow.IsPlayItemGetAnime())
		{
			tempSuGuiWindow.SetAciveItemGetObj(false);
		}
	}

	public void SetActive(bool isActive, bool isAnim=false)
	{
		// Only toggles the GameObject. Turning it on fires OnEnable, which restarts the load
		// state.
		gameObject.SetActive(isActive);
	}

	public void CreateDungeon()
	{
		// Instantiates the dungeon prefab named by the file-name part of mapImagePath under the
		// "dungeon" child. It then builds the square sets, applies the starting route and places
		// the character on nowMasu. EndStateLoad calls CreateChar and CreateMapInfo first, because
		// InitMap needs mapInfoList and GetMasuPos needs charObj.
		Transform dungeonTrans = this.transform.Find("dungeon");
		if(dungeonTrans == null)
		{
			string errStr = "[Error][SuGuiMain::CreateDungeon]dungeonTransがnullです。";
			Debug.LogError(errStr);
			return;
		}
		if(psChapterData == null)
		{
			// エラー
			string errStr = "[Error][SuGuiMain::CreateDungeon]プレイするすごろくのチャプターデータが見つかりません。";
			Debug.LogError(errStr);
			return;
		}
		string tempDungeonName = System.IO.Path.GetFileName(psChapterData.mapImagePath);
		dungeonObj = AssetUtil.InstantiateAssetBundle(tempDungeonName, null);
		dungeonObj.transform.SetParent(dungeonTrans, false);
		dungeonObj.SetActive(true);
		InitMap();
		UpdateMap();
		if(charObj != null)
		{
			charObj.SetActive(true);
			charMoveObj.SetActive(true);
			charStopObj.SetActive(false);
			// GetMasuPos reads nowMapType, which the UpdateMap call just above has set.
			charObj.transform.position = GetMasuPos(nowMasu);
		}
	}

	public void CreateChar()
	{
		// The character prefab has a walking child (chara_tex01) and a stopped child
		// (chara_tex02), textured from the chapter's player paths. Everything is hidden and its
		// animations stopped until CreateDungeon shows it.
		charObj = AssetUtil.InstantiateAssetBundle("Melmelsearch_chara", null);
		if(charObj == null)
		{
			string errStr = "[Error][SuGuiMain::CreateChar]charObjがnullです。";
			Debug.LogError(errStr);
			return;
		}
		charMoveObj = charObj.transform.Find("chara_tex01").gameObject;
		charStopObj = charObj.transform.Find("chara_tex02").gameObject;
		charMoveObj.GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle(psChapterData.playerPath) as UnityEngine.Texture;
		charStopObj.GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle(psChapterData.playerStopPath) as UnityEngine.Texture;
		Animation animMove = charMoveObj.GetComponent<Animation>();
		Animation animStop = charStopObj.GetComponent<Animation>();
		animMove.Stop();
		animStop.Stop();

		charObj.transform.SetParent(this.transform, false);
		charObj.SetActive(false);
		charMoveObj.SetActive(false);
		charStopObj.SetActive(false);
	}

	// 指定するマスの座標を取得する
	public Vector3 GetMasuPos(int _MasuId)
	{
		// Resolves "dungeon_red" or "dungeon_blue" plus "masu_NN" under the dungeon object; square
		// 7 on blue is "dungeon_blue/masu_07". On any failure it logs and returns the zero vector,
		// so a bad lookup puts the character at the origin rather than throwing.
		Vector3 resultPos = new Vector3();
		if(this.dungeonObj == null)
		{
			string errStr = "[Error][SuGuiMain::GetMasuPos]dungeonObjがnullです。";
			Debug.LogError(errStr);
			return resultPos;
		}
		if(this.charObj == null)
		{
			string errStr = "[Error][SuGuiMain::GetMasuPos]charObjがnullです。";
			Debug.LogError(errStr);
			return resultPos;
		}

		// 足りないデータを設定する
		string tempMapPath = "dungeon_";
		const string TempMasuPath = "masu_";
		string tempMasuPath = TempMasuPath + _MasuId.ToString("D2");
		switch (this.nowMapType)
		{
		case MapType.MapTypeRed:
			tempMapPath += "red";
			break;
		case MapType.MapTypeBlue:
			tempMapPath += "blue";
			break;
		default:
			// エラー
			string errStr = "[Error][SuGuiMain::GetMasuPos]nowMapTypeが不正です。";
			Debug.LogError(errStr);
			return resultPos;
		}
		// マスの三次元座標を取得
		Transform mapTrans = dungeonObj.transform.Find(tempMapPath);
		if(mapTrans == null)
		{
			string errStr = "[Error][SuGuiMain::GetMasuPos]mapTransがnullです。";
			Debug.LogError(errStr);
			return	resultPos;
		}
		Transform masuTrans = mapTrans.Find(tempMasuPath);
		if(masuTrans == null)
		{
			string errStr = "[Error][SuGuiMain::GetMasuPos]masuTransがnullです。";
			Debug.LogError(errStr);
			return resultPos;
		}
		resultPos = masuTrans.position;
		return resultPos;
	}

	public void UpdateCharaPos(int _NeedMoveFrame, int _NextMasu)
	{
		// 移動していないときは呼ばない
		if(nowMasu >= _NextMasu)
		{
			return;
		}

		// Only forward movement is handled; a target at or behind nowMasu leaves everything
		// unchanged.
		Vector3	oldMasuPos = GetMasuPos(nowMasu);
		Vector3 nextMasuPos = GetMasuPos(_NextMasu);
		Vector3 moveTargetPos = charObj.transform.position;
		// A frame count of 0 snaps at once. Otherwise the step ends when nowFrame reaches the
		// count, which also advances nowMasu and resets nowFrame for the next step.
		if(_NeedMoveFrame == 0 || nowFrame == _NeedMoveFrame)
		{
			moveTargetPos = nextMasuPos;
			nowMasu = _NextMasu;
			nowFrame = 0;

			// アニメを止める
			Animation tempAnim = charMoveObj.GetComponent<Animation>();
			tempAnim.Stop("charaicon_move");
		}
		else
		{
			// Linear interpolation from the old square to the next. Example with 15: at nowFrame 5
			// the character is a third of the way there.
			moveTargetPos = oldMasuPos + ((nextMasuPos - oldMasuPos) * (float)nowFrame / (float)_NeedMoveFrame);
			nowFrame++;

			// アニメを動かす
			Animation tempAnim = charMoveObj.GetComponent<Animation>();
			tempAnim.Play("charaicon_move");
		}
		charObj.transform.position = moveTargetPos;
	}

	// テクスチャデータのロードを行う
	public void LoadTexData()
	{
		// リストを作成
		loadTexPathList = new List<string>();
		// Both lists are recreated on every load, so they hold only this load's paths.
		waitTexPathList = new List<string>();

		// プレイしているステージのデータを取得する
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		// psChapterData is read by most other methods. If it is missing, this returns with empty
		// lists, and IsLoadFinish then reports done immediately.
		int chapterId = sdm.getChapterId();
		SugorokuDataManager.MasterData masterData = sdm.getMasterData();
		psChapterData = masterData.getSugorokuChapterData(chapterId);
		if(psChapterData == null)
		{
			// エラー
			string errStr = "[Error][SuGuiMain::LoadTexData]プレイするすごろくのチャプターデータが見つかりません。";
			Debug.LogError(errStr);
			return;
		}

		// 1 マップの背景
		LoadTexData(psChapterData.mapBackGroundPath);

		// 2  ダンジョン
		LoadTexData(psChapterData.mapImagePath);

		// 3 プレイヤーアイコン（動く時）
		LoadTexData(psChapterData.playerPath);

		// 4 プレイヤーアイコン（止まってるとき）
		LoadTexData(psChapterData.playerStopPath);
	}

	public void LoadTexData(string _LoadTexPath)
	{
		// Three cases: not loaded and not loading starts a load owned by this screen; loading
		// elsewhere is only waited on; already loaded needs nothing.
		if(!AssetUtil.CheckAssetBundleLoaded(_LoadTexPath)
		   && !AssetUtil.IsLoadingAssetBundle(_LoadTexPath))
		{
			AssetUtil.LoadAssetBundle(_LoadTexPath, AssetManager.OWNER.SceneBattleSelector, 3);
			loadTexPathList.Add(_LoadTexPath);
		}
		else if(!AssetUtil.CheckAssetBundleLoaded(_LoadTexPath))
		{
			// 他で読み込み中のものは完了を待つ
			waitTexPathList.Add(_LoadTexPath);
		}
	}

	// ロードが完了したか
	public bool IsLoadFinish()
	{
		// True only when every path in both lists reports loaded; empty lists count as finished.
		bool result = true;
		foreach(string assetPath in loadTexPathList)
		{
			if(!AssetUtil.CheckAssetBundleLoaded(assetPath))
			{
				result = false;
			}
		}
		foreach(string assetPath in waitTexPathList)
		{
			if(!AssetUtil.CheckAssetBundleLoaded(assetPath))
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Switches the card button's text, effect and click handler and the info button together. It
	/// stores the flag for UpdateButtonInfo, which it calls at the end to refresh the route
	/// buttons.
	/// </summary>
	public void SetEnableButtons(bool _IsEnable)
	{
		if(cardButtonObj == null)
		{
			string errStr = "[Error][SuGuiMain::SetEnableButtons]cardButtonObjがNULLです";
			Debug.LogError(errStr);
			return;
		}
		isEnableButtons = _IsEnable;

		// カードボタン
		ProjectUtil.findObj(cardButtonObj.transform, "txt_hiku").gameObject.SetActive(_IsEnable);
		ProjectUtil.findObj(cardButtonObj.transform, "Eff_OK").gameObject.SetActive(_IsEnable);
		cardButtonObj.GetComponent<NGUIOnClick>().enabled = _IsEnable;

		// プレイ情報ボタン
		playInfoButtonObj.GetComponent<UIButton>().enabled = _IsEnable;
		playInfoButtonObj.GetComponent<NGUIOnClick>().enabled = _IsEnable;

		// 道の赤と青は状態に合わせて変更
		UpdateButtonInfo();
	}

	/*
	* 各ステートでの初期化
	*/
	/******ロードステート　******/
	void InitStateLoad()
	{
		// ウィンドウのタイトルとテキストを設定
		string titleStr = "メルメル探索";
		// Entry to the load state sets the menu texts, clears the per-load flags, starts the
		// texture loads and locks the buttons until user control begins.
		string infoStr = "カードを引いてください";
		CmnMenu.GetInstance().setTitle(titleStr);
		CmnMenu.GetInstance().setInfo(infoStr);

		// コンポーネントの初期化
		isDispPitari = false;
		isPlayOpenGoalAnime = false;

		// データをロード
		LoadTexData();

		// 読み込み中は動かせない
		SetEnableButtons(false);
	}
	/****** スタートアニメ再生ステート　******/
	void InitStatePlayStartAnime()
	{
		// 開始時のアニメを再生する			
		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		// Plays the chapter opening with the chapter's character, words, name and colors over
		// StartAnimeBg; UpdateStatePlayStartAnime waits for it to reach StateFinish.
		tempSuGuiWindow.PlayStartAnime(psChapterData.startCharacter, 
									   StartAnimeBg, 
									   psChapterData.startWords, 
									   psChapterData.chapterName,
		                               psChapterData.startTopColor,
		                               psChapterData.startBottomColor,
		                               psChapterData.startEffectColor,
		                               "srb_se_sugoroku_start");

	}
	/******ユーザ操作ステート　******/
	void InitStateUserControl()
	{
		// ユーザの操作を受け付ける
		SetEnableButtons(true);
	}
	/***** 　カード抽選（送受信）ステート *******/
	void InitStateDrawCardConnectWait()
	{
		// カードプレゼント取得の送受信を行う
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		// Sends the current route index and the useMedicine choice from ClickCardButton;
		// UpdateStateDrawCardConnectWait moves on once DataManager stops updating.
		sdm.RequestDrawCard((int)nowMapType, useMedicine, DataManager.GetUserData());
	}
	/***** カード抽選アニメ ステート *******/
	void InitStatePlayDrawCardAnime()
	{
		// アニメを再生する
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		SugorokuDataManager.ReceiveReward receiveRewardData = sdm.getReceiveRewardList();
		// "D2" pads the card number, so card 3 loads "card_03".
		string tempPath = "Textures/Melmelsearch/tex/card_" + receiveRewardData.cardNum.ToString("D2");	// カードの番号を２桁で埋める
		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		tempSuGuiWindow.PlayCardAnime(tempPath);

		// カードの音を鳴らす
		SoundManager.Play("srb_se_sugoroku_draw", false, null, false);
	}
	/***** マップ移動ステート *******/
	void InitStateMelMelMove()
	{
		// キャラの移動音を鳴らす
		SoundManager.Play("srb_se_sugoroku_walk", false, null, false);

		// キャラを移動させる
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		SugorokuDataManager.ReceiveReward receiveRewardData = sdm.getReceiveRewardList();
		// Reaching the goal targets the last index (maxMasu - 1); otherwise the target is the
		// square index the server now reports. Either way the walk starts from a fresh frame
		// count.
		if(receiveRewardData.isGoal)
		{
			// ゴールに到達した時の処理
			nextMasu = maxMasu - 1;
		}
		else
		{
			nextMasu = sdm.getCurrenIndex();			// 移動完了した地点の処理
		}
		nowFrame = 0;
	}
	/**** マップ移動アニメ再生ステート　*****/
	void InitStateMelMelStopAnime()
	{
		// プレゼントを獲得したらアニメを再生する
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		SugorokuDataManager.ReceiveReward receiveRewardData = sdm.getReceiveRewardList();
		List<ProtocolItemData> itemDataList = receiveRewardData.rewardList;
		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		// Plays one get-item animation per reward, then clears the list, so a later read of the
		// same reward data finds no items.
		if(itemDataList != null)
		{
			foreach(ProtocolItemData itemData in itemDataList)
			{
				// アイテム名取得
				ItemModel itemModel = ItemUtil.GetItemModel(itemData.itemId);
				// 獲得アイテムを表示
				tempSuGuiWindow.PlayGetItemAnime(itemModel.GetItemName(), itemData.num.ToString());
			}
			itemDataList.Clear();
		}
		// 止まるアイコンを表示
		charMoveObj.SetActive(false);
		charStopObj.SetActive(true);
		Animation tempAnim = charStopObj.GetComponent<Animation>();
		tempAnim.Stop();
		tempAnim.Play("charaicon_stop");

		// プレゼントを獲得した時の効果音
		SoundManager.Play("srb_se_present_joy", false, null, false);
	}
	/**** ゴールアニメ再生ステート　*****/
	void InitStatePlayGoalAnime()
	{
		// ミッションデータを取り直す
		DataManager.InitMissionAllData(false);
	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void InitStatePlayClosePitariChanceAnime()
	{
		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		// Uses the item id and count saved when the pitari chance popup was first shown in
		// UpdateStateUserControl.
		tempSuGuiWindow.PlayPitariChance(justGoalItemId, justGoalItemNum, false);
	}
	/***** ぴったりチャンスアニメ再生（開いている演出）ステート *****/
	void InitStatePlayOpenPitariGetAnime()
	{
		// プレゼントを獲得した時の効果音
		SoundManager.Play("srb_se_sugoroku_pitari", false, null, false);

		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		// Same saved item, in the opened form; UpdateStatePlayOpenPitariGetAnime waits for it to
		// finish and for a touch.
		tempSuGuiWindow.PlayPitariGet(justGoalItemId, true);
	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void InitStatePlayClosePitariGetAnime()
	{
		SuGuiWindow tempSuGuiWindow = this.phaseManager.GetSuGuiWindow();
		// Closing form of the same item; the next state is the goal animation.
		tempSuGuiWindow.PlayPitariGet(justGoalItemId, false);
	}
	/* ****************************
	 * 各ステートでの終了処理
	 * **************************/
	/******ロードステート　******/
	void EndStateLoad()
	{
		//  マップの種類をリセット
		nowMapType = MapType.MapTypeNone;

		// 現在のマスを取得
		SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
		// nowMapType was just reset to MapTypeNone, and nowMasu resumes at the index the server
		// reports, so a returning player starts where they left off.
		nowMasu = sdm.getCurrenIndex();
		nextMasu = 0;
		// Order matters: CreateChar gives GetMasuPos its charObj, CreateMapInfo fills mapInfoList
		// and the starting route, and CreateDungeon then builds the squares, applies the route and
		// places the character.
		nowFrame = 0;

		// キャラ情報を作る
		CreateChar();

		// マップ情報を作る
		CreateMapInfo();

		// ダンジョン情報を作る
		CreateDungeon();
	}
	/****** スタートアニメ再生ステート　******/
	void EndStatePlayStartAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		if(tempSuGuiWindow != null)
		{
			// Hides the start animation window once it has played.
			tempSuGuiWindow.GetSuGuiWindowModeOpen().gameObject.SetActive(false);
		}
	}
	/******ユーザ操作ステート　******/
	void EndStateUserControl()
	{
		// ユーザの操作を受け付けない
		SetEnableButtons(false);
		CmnWindow tempCmnWindow = CmnWindow.GetInstance();
		if(tempCmnWindow != null)
		{
			// Closes the shared window so a confirmation dialog left open does not carry over into
			// the card request.
			tempCmnWindow.SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
		}
	}
	/***** 　カード抽選（送受信）ステート *******/
	void EndStateDrawCardConnectWait()
	{
		// ボタン状態と回復薬の数を再チェックする
		UpdateButtonInfo();
		// The request may have used item 20281, so the count label is refreshed here.
		UpdateStaminaMedicineLabel();
	}
	/***** カード抽選アニメ ステート *******/
	void EndStatePlayDrawCardAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		if(tempSuGuiWindow != null)
		{
			// Hides the card window after its animation finished.
			tempSuGuiWindow.GetSuGuiWindowCard().gameObject.SetActive(false);
		}
	}
	/***** マップ移動ステート *******/
	void EndStateMelMelMove()
	{
		// 走る音は鳴らさない
		SoundManager.Stop("srb_se_sugoroku_walk");
	}
	/**** マップ移動アニメ再生ステート　*****/
	void EndStateMelMelStopAnime()
	{
		// 歩いているアイコンを表示
		charMoveObj.SetActive(true);
		// Back to the walking sprite, ready for the next move.
		charStopObj.SetActive(false);
		Animation tempAnim = charStopObj.GetComponent<Animation>();
		tempAnim.Stop("charaicon_stop");
	}
	/**** ゴールアニメ再生ステート　*****/
	void EndStatePlayGoalAnime()
	{
		// ゴールアニメを非表示にする
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		SuGuiWindowModeOpen tempGoalAnime = tempSuGuiWindow.GetSuGuiWindowModeOpen();
		// Hides the window that showed the goal animation.
		tempGoalAnime.gameObject.SetActive(false);
	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void EndStatePlayClosePitariChanceAnime()
	{

	}
	/***** ぴったりチャンスアニメ再生（開いている演出）ステート *****/
	void EndStatePlayOpenPitariGetAnime()
	{

	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void EndStatePlayClosePitariGetAnime()
	{

	}
	/* *********************************
	 * 各ステートでの更新処理
	 * ********************************/
	/******ロードステート　******/
	void UpdateStateLoad()
	{
		// ロードを待つ
		if(IsLoadFinish())
		{
			// 前の状態がチャプター選択ならスタート演出を再生する
			if(phaseManager.OldPhase == SuConstans.SU_PHASE.CHAPTER_LIST)
			{
				// スタート演出
				stateManager.SetNextState((int)State.StatePlayStartAnime);
			}
			else
			{
				// ユーザ操作
				stateManager.SetNextState((int)State.StateUserControl);
			}
		}
		// Runs every load frame whatever the progress. The check above goes to the start animation
		// only when the previous phase was the chapter list, and straight to user control
		// otherwise.
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/****** スタートアニメ再生ステート　******/
	void UpdateStatePlayStartAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		SuGuiWindowModeOpen tempStartAnime = tempSuGuiWindow.GetSuGuiWindowModeOpen();
		// Waits until the shared start animation reports StateFinish.
		if(tempStartAnime.GetNowState() == SuGuiWindowModeOpen.State.StateFinish)
		{
			// 動かせる状態に
			stateManager.SetNextState((int)State.StateUserControl);
		}
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/******ユーザ操作ステート　******/
	void UpdateStateUserControl()
	{
		// マップを更新する（変更があったら更新）
		UpdateMap();

		// カード引くボタンが押された時の処理
		if(IsDrawCard())
		{
			// カード抽選へ
			stateManager.SetNextState((int)State.StateDrawCardConnectWait);
		}
		// UpdateMap above applies any route choice made by button. A YES in the card confirmation
		// (IsDrawCard) moves on to the server card request.
		UpdateStaminaLabel();				// スタミナ表示を更新

		// ぴったりチャンスが呼ばれていない場合
		if(!isDispPitari)
		{
			// Shows the pitari chance popup once per load when the goal is within one draw. The
			// test is nowMasu >= MaxMasuSize - cardNum - 1. Example: 12 squares and cardNum 6 give
			// a threshold of 5, and from square 5 the goal at index 11 is 6 squares away.
			SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
			int chapterId = sdm.getChapterId();
			int activeMapId = sdm.getMapId();
			ProtocolSugorokuMap tempMap = sdm.getMasterData().getProtocolSugorokuMap(chapterId, activeMapId);
			// nowMapType is a valid index here because CreateDungeon already ran UpdateMap during
			// loading.
			MapInfo nowOpenMap = mapInfoList[(int)nowMapType];
			if(nowOpenMap != null)
			{
				// ゴールに届く範囲に来た場合じゃないと、ぴったりチャンスを発動しない
				if(nowMasu >= (nowOpenMap.MaxMasuSize - tempMap.cardNum - 1))
				{
					// ぴったりチャンスを呼ぶ
					SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();

					// ぴったりチャンスの情報を保存する
					justGoalItemId = tempMap.justGoalItemId;
					justGoalItemNum = tempMap.justGoalItemNum;
					tempSuGuiWindow.PlayPitariChance(tempMap.justGoalItemId, tempMap.justGoalItemNum, true);

					// 既に呼んだのでtrue
					isDispPitari = true;
				}
			}
		}
	}
	/***** 　カード抽選（送受信）ステート *******/
	void UpdateStateDrawCardConnectWait()
	{
		// A false IsUpdating means the card request has completed, so its result can be shown.
		if(!DataManager.IsUpdating())
		{
			// カード抽選
			stateManager.SetNextState((int)State.StatePlayDrawCardAnime);
		}
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/***** カード抽選アニメ ステート *******/
	void UpdateStatePlayDrawCardAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		SuGuiWindowCard tempCardAnime = tempSuGuiWindow.GetSuGuiWindowCard();
		// Waits for the card animation to report StateFinish before walking.
		if(tempCardAnime.GetNowState() == SuGuiWindowCard.State.StateFinish)
		{
			// マス移動演出
			stateManager.SetNextState((int)State.StateMelMelMove);
		}
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/***** マップ移動ステート *******/
	void UpdateStateMelMelMove()
	{
		// キャラ移動
		if(nowMasu < nextMasu)
		{
			// １マスずつ移動する
			UpdateCharaPos(DefaultEndFrame, (nowMasu + 1));
		}
		else
		{
			// マップ移動し終わった時の処理へ
			stateManager.SetNextState((int)State.StateMelMelStopAnime);
		}
		// Each frame moves toward nowMasu + 1, and UpdateCharaPos advances nowMasu when a step
		// completes. Moving from 3 to 5 takes two steps of 16 frames each. If nextMasu is not
		// ahead of nowMasu, it goes straight to the stop animation.
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/**** マップ移動アニメ再生ステート　*****/
	void UpdateStateMelMelStopAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		Animation tempAnim = charStopObj.GetComponent<Animation>();
		// Once the stop animation ends, reaching the goal leads to the pitari chance reveal;
		// otherwise control returns to the player.
		if(!tempAnim.isPlaying)
		{
			SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
			SugorokuDataManager.ReceiveReward receiveRewardData = sdm.getReceiveRewardList();
			if(receiveRewardData.isGoal)
			{
				// ぴったりチャンス演出へ
				stateManager.SetNextState((int)State.StatePlayClosePitariChanceAnime);
			}
			else
			{
				// ユーザ操作状態へ
				stateManager.SetNextState((int)State.StateUserControl);
			}
		}
	}
	/**** ゴールアニメ再生ステート　*****/
	void UpdateStatePlayGoalAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		// First phase: waits for mission data, starts the goal animation once, and returns without
		// touching the stamina label.
		if(!isPlayOpenGoalAnime)
		{
			// ミッションデータを取得するまでアニメを表示しない
			if(DataManager.GetMissionAllData() != null)
			{
				// ゴールアニメを再生する
				tempSuGuiWindow.PlayGoalAnime(psChapterData.goalCharacter, 
											  GoalAnimeBg, 
											  psChapterData.goalWords, 
											  psChapterData.chapterName,
				                              psChapterData.goalTopColor,
				                              psChapterData.goalBottomColor,
				                              psChapterData.goalEffectColor,
				                              "srb_se_sugoroku_goal_ensyutu");
				// 再生済みにする
				isPlayOpenGoalAnime = true;
			}

			return;
		}

		// クリア演出が止まったら終了させる
		CmnMissionClearAuth tempInfoAuth = tempSuGuiWindow.GetCmnMissionClearAuth();
		// Second phase: the main phase ends once the mission clear display reports StateClose.
		if(tempInfoAuth.GetNowState() == CmnMissionClearAuth.State.StateClose)
		{
			// ここでメインを終わらせる
			phaseManager.EndMain();
		}
		UpdateStaminaLabel();				// スタミナ表示を更新
	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void UpdateStatePlayClosePitariChanceAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		// After the closed chance animation, an exact landing (isJust) reveals the item; otherwise
		// it goes straight to the goal animation.
		if(!tempSuGuiWindow.IsPlayPitariChanceAnime())
		{
			// ぴったりじゃなければゴールアニメへ
			SugorokuDataManager sdm = DataManager.GetSugorokuDataManager();
			SugorokuDataManager.ReceiveReward receiveRewardData = sdm.getReceiveRewardList();
			if(receiveRewardData.isJust)
			{
				// ぴったりチャンスのアイテムを表示
				stateManager.SetNextState((int)State.StatePlayOpenPitariGetAnime);
			}
			else
			{
				// ゴールアニメ再生へ
				stateManager.SetNextState((int)State.StatePlayGoalAnime);
			}
		}
	}
	/***** ぴったりチャンスアニメ再生（開いている演出）ステート *****/
	void UpdateStatePlayOpenPitariGetAnime()
	{						
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		// Needs both the reveal animation finished and a touch, so the player dismisses the item.
		if(!tempSuGuiWindow.IsPlayPitariGetAnime() && InputManager.GetAnyTouchDown())
		{
			// アイテムを閉じるアニメーションを再生
			stateManager.SetNextState((int)State.StatePlayClosePitariGetAnime);
		}
	}
	/***** ぴったりチャンスアニメ再生（閉じている演出）ステート *****/
	void UpdateStatePlayClosePitariGetAnime()
	{
		SuGuiWindow tempSuGuiWindow = phaseManager.GetSuGuiWindow();
		// The closing animation must end before the goal animation starts.
		if(!tempSuGuiWindow.IsPlayPitariGetAnime())
		{
			// ゴールアニメ再生へ
			stateManager.SetNextState((int)State.StatePlayGoalAnime);
		}
	}
	/*==============================================
	// カードを引く確認で「はい」が押されたか
	// ============================================*/
	public bool IsDrawCard()
	{
		// Reads the shared window's BtnYES flag. UpdateStateUserControl polls it every frame, and
		// the YES/NO confirmation opened by ClickCardButton is the dialog this screen expects it
		// from.
		CmnWindow tempCmnWindow = CmnWindow.GetInstance();
		if(tempCmnWindow.BtnYES)
		{
			return true;
		}
		return false;
	}
}
