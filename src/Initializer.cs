using UnityEngine;
using System.IO;

/*! @brief アプリケーション開始時に呼ばれるクラス
 */
public class Initializer : ProjectBehaviour
{
	/*! @brief ステートマネージャー */
	private enum State
	{
		StatePermissionRequest	= 0,	///< ファイルのI/Oの許可をもらう
		StateObbCheck,					///< obbがあるかどうかのチェック。なければstreamingアセットパスからコピー
		StateInitialize,				///< 各マネージャーの初期化
		StateNone,						///< 何もしない
		StateMax,
	};
	
	//////////////////////////////////////////////////////////////////////////
	//!< 変数
	//////////////////////////////////////////////////////////////////////////
	/*! @brief ステートマネージャー */
	public StateManager mStateManager;		

	//!< 画面解像度
	[System.NonSerialized]                         //!< シリアライズされなくなるので、Insp上には見えなくなる
	public Resolution initialResolution = new Resolution(); //!< 設定解像度値（カメラが設定して出力設定のための使用）
	[System.NonSerialized] 
	public Resolution hwResolution = new Resolution(); //!< デバイス解像度
	
	//!< Obbダウンロード有無
	private bool mObbLoad;	

   	private static bool isCallFox = false;

	//!< パーミッション許可取得ダイアログ有無
	private bool mRequestPerMission;
	//////////////////////////////////////////////////////////////////////////
	//!< 関数
	//////////////////////////////////////////////////////////////////////////
	/*! @brief コンストラクタ */
	private Initializer()
	{
	}

	/*! @brief 初期化処理
	* @return　none
	*/
	public override void Initialize()
	{
		Debug.logger.logEnabled = Debug.isDebugBuild; // デバッグビルド時のみログ出力

		System.DateTime endDate = new System.DateTime(2019, 08, 30, 16, 00, 00);
		System.DateTime nowDate = System.DateTime.Now;
		bool closemode = (endDate.CompareTo(nowDate) < 0);
		
		mObbLoad = false;

		//!< 変数初期化
		mRequestPerMission = false;

		//!< ステートマネージャークラスのインスタンスを作成
		mStateManager = new StateManager();

		//!< ステートマネージャークラスへの登録処理
		StateManager.StateInfo[] stateInfoArray = {
			new StateManager.StateInfo(
				(int)State.StatePermissionRequest,
			    new StateManager.InitStateFunc(InitStatePermissionRequest),
			    new StateManager.EndStateFunc (EndStatePermissionRequest),
			    new StateManager.UpdateStateFunc(UpdateStatePermissionRequest)),					//!< ファイルのI/Oの許可をもらう
			
			new StateManager.StateInfo(
				(int)State.StateObbCheck,
			    new StateManager.InitStateFunc(InitStateObbCheck),
			    new StateManager.EndStateFunc (EndStateObbCheck),
			    new StateManager.UpdateStateFunc(UpdateStateObbCheck)),								//!< Obbのチェック及びコピー

			new StateManager.StateInfo(
				(int)State.StateInitialize,
				new StateManager.InitStateFunc(InitStateInitialize),
				new StateManager.EndStateFunc(EndStateInitialize),
				new StateManager.UpdateStateFunc(UpdateStateInitialize)),							//!< 各マネージャーの初期化

			new StateManager.StateInfo(
				(int)State.StateNone,
				new StateManager.InitStateFunc(InitStateNone),
				new StateManager.EndStateFunc(EndStateNone),
				new StateManager.UpdateStateFunc(UpdateStateNone)),									//!< 何もしない
		};

		//!< Stateの登録チェック
		if (stateInfoArray.Length != (int)State.StateMax)
		{
			string error = "[Error][Initializer::Initialize]Stateの数とstateInfoArrayの数が一致していません。";
			Debug.LogError(error);
			return;
		}

		//!< ステートマネージャーへの登録
		foreach(StateManager.StateInfo stateInfo in stateInfoArray)
		{
			mStateManager.AddState(
				stateInfo.StateId, 
				stateInfo.InitFunc, 
				stateInfo.EndFunc, 
				stateInfo.UpdateFunc);
		}

		//!< ステート初期化
		mStateManager.StateInit();

		//!< 最初のステートへ遷移
		mStateManager.SetNextState((byte)State.StatePermissionRequest);
	}

	/*! @brief Awake
	* @return　none
	*/
	void Awake()
	{
		Initialize();
	}

	/*! @brief Update
	* @return　none
	*/
	void Update()
	{
		//!< ステート更新
		mStateManager.StateUpDate();
	}

	//////////////////////////////////////////////////////////////////////////
	//!< パーミッション要求
	//////////////////////////////////////////////////////////////////////////
	/*! @brief パーミッション要求: ステート初期化
	* @return　none
	*/
	private void InitStatePermissionRequest()
	{
        try
		{
			//=== AndroidManifeest >= Android 6.0対応
			AndroidJavaClass activityClass = new AndroidJavaClass("com.dorbetor.srzero.SrzeroAppActivity");

			AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("CheckPermission");
			mRequestPerMission = activityClass.GetStatic<bool>("mRequestPermission");
			Debug.Log("[Initializer::Initializer]requestPerMission:" + mRequestPerMission.ToString());
		}
		catch
		{
			Debug.Log("try Failed");
		}
	}
	/*! @brief パーミッション要求: ステート更新
	* @return　none
	*/
	private void UpdateStatePermissionRequest()
	{
		//!< 不許可
		bool isPermission = false;
		
		if (mRequestPerMission == true)
		{
			bool resPerMission = false;
			bool resultPermissions = false;
			
			try
			{
				// === AndroidManifeest >= Android 6.0対応
				AndroidJavaClass activityClass = new AndroidJavaClass("com.dorbetor.srzero.SrzeroAppActivity");
				resPerMission = activityClass.GetStatic<bool>("mResPermission");
				resultPermissions = activityClass.GetStatic<bool>("mResultPermission");
				Debug.Log("[Initializer::Initializer]resPerMission:" + resPerMission.ToString());
				
				if (resPerMission == true)
				{
					isPermission = true;
				}
			}
			catch
			{
				Debug.Log("try Failed");
			}
		}
		else
		{
			isPermission = true;
		}
		

		//===  アプリケーション許可
		if (isPermission)
		{
			mStateManager.SetNextState((byte)State.StateObbCheck);
		}
	}
	/*! @brief パーミッション要求: ステート終了
	* @return　none
	*/
	private void EndStatePermissionRequest()
	{
		//!< 不使用
	}
	
	
	//////////////////////////////////////////////////////////////////////////
	//!< Obbチェック
	//////////////////////////////////////////////////////////////////////////
	/*! @brief Obbチェック: ステートの初期化
	* @return　none
	*/
	private void InitStateObbCheck()
	{
#if UNITY_ANDROID
		var expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null)
		{
			Debug.Log("External storage is not available!");
		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			Debug.Log("Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));
			if (string.IsNullOrEmpty(mainPath))
			{
				Debug.Log("FetchOBB!");
				GooglePlayDownloader.FetchOBB();
				// UpdateStateObbCheck waits for the file frame by frame.
				mObbLoad = true;
			}
		}
#endif // UNITY_ANDROID
	}
	
	/*! @brief Obbチェック: ステート更新
	* @return　none
	*/
	private void UpdateStateObbCheck()
	{
#if UNITY_ANDROID
		bool bObbNext = false;
		if (mObbLoad)
		{
			var expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				Debug.Log("External storage is not available!");
			}
			else
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if (!string.IsNullOrEmpty(mainPath))
				{
					bObbNext = true;
				}
			}
		}
		else
		{
			bObbNext = true;
		}
		
		if (bObbNext)
		{
			//===  アプリケーション遷移
			mStateManager.SetNextState((byte)State.StateInitialize);
		}
#endif // UNITY_ANDROID
	}
	
	/*! @brief Obbチェック: ステート終了
	* @return　none
	*/
	private void EndStateObbCheck()
	{
		//!< Streamingassetsにあるassets.datを取り出し、それをpersistentDataPathに置いてそれを以降読み込みへ使う
		if (Application.dataPath.Contains(".obb"))
		{
			string source = "cwa.dat";
            string dest = AssetManager.persistentDataPath + "/" + source;
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, source);

			WWW www = new WWW(path);
			Debug.Log("Copy " + path + " to " + dest + " is started.");

			while (!www.isDone)
			{ 
				Debug.Log("Wait Load");
			}
			if (string.IsNullOrEmpty(www.error))
			{
				//!< persistentフォルダに格納先のフォルダがなかったら作る
				if (!Directory.Exists(Path.GetDirectoryName(dest)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(dest));
				}

				BinaryWriter bw = new BinaryWriter(new FileStream(dest, FileMode.Create, FileAccess.Write));

				bw.Write(www.bytes, 0, www.bytes.Length);

				bw.Flush();
				bw.Close();

				if (www.assetBundle != null)
				{
					www.assetBundle.Unload(true);
				}

				if (File.Exists(dest))
				{
					Debug.Log("File successfully saved at: " + dest);
				}
				else
				{
					Debug.Log("Failure!! - File does not exist at: " + dest);
				}
			}
			else
			{
				Debug.Log("Failure!! - www Load Error: " + www.error);
			}
		}
	}

	/*! @brief Initialize: ステートの初期化
	* @return　none
	*/
	private void InitStateInitialize()
	{
		//!< ========================================================
		
		System.DateTime endDate = new System.DateTime(2019, 08, 30, 16, 00, 00);
		System.DateTime nowDate = System.DateTime.Now;
		bool closemode = (endDate.CompareTo(nowDate) < 0);
		
		//!< クリエーションテクニカル
		CriWareInitializer criwareInitializer = GameObject.Find("CriWareLibraryInitializer").GetComponent<CriWareInitializer>();
		criwareInitializer.Initialize();
		
		//!< -------------------------------------------------------
		//!< ネットワーク初期化

		//!< ネットワークマネージャー
		if (!closemode)
		{	
			GameObject networkManagerObj = new GameObject();
			networkManagerObj.name = "NetworkManager";
			NetworkManager networkManager = networkManagerObj.AddComponent<NetworkManager>();
			networkManager.Initialize();
			networkManagerObj.AddComponent<GuildChatManager>();

			hwResolution = Screen.currentResolution;
			initialResolution = hwResolution;
            
			if (!isCallFox)
			{
				FoxPlugin.sendConversion("com.dorbetor.srzero.fox://");
				isCallFox = true;
			}
		}

		float aspect = (float)hwResolution.width / (float)hwResolution.height;

		if(aspect > CameraAdjustAspect.defaultAspectRatio)
		{
			initialResolution.height = Mathf.Min(CameraAdjustAspect.defaultHeight, hwResolution.height);
			initialResolution.width = Mathf.RoundToInt(initialResolution.height * aspect);
		}
		else
		{
			initialResolution.width = Mathf.Min(CameraAdjustAspect.defaultWidth, hwResolution.width);
			initialResolution.height = Mathf.RoundToInt(initialResolution.width * (1 / aspect));
		}

		if (hwResolution.width != initialResolution.width)
		{
			Screen.SetResolution(initialResolution.width, initialResolution.height, true);
		}

		//!< ===============================================================
		
		gameObject.AddComponent<AuthenticManager>();
		gameObject.AddComponent<ConfigManager>();
		gameObject.AddComponent<AssetManager>();
		gameObject.AddComponent<DataManager>();
		gameObject.AddComponent<ObjectPoolManager>();
		gameObject.AddComponent<TimeManager>();
		gameObject.AddComponent<InputManager>();
		gameObject.AddComponent<SceneManager>();
		gameObject.AddComponent<MovieController>();
		gameObject.AddComponent<CloneMstManager>();
		gameObject.AddComponent<PurchaseManager>();
		gameObject.AddComponent<MatchingManager>();
		gameObject.AddComponent<NoahManager>();
		gameObject.AddComponent<PnoteManager>();
		gameObject.AddComponent<FoxAnalyticsSession>();
		gameObject.AddComponent<AtomManagerSRZ>();


		//!< ----------------	各マネージャーの初期化 ----------------
		AuthenticManager.GetInstance().Initialize();
		ConfigManager.GetInstance().Initialize();
		AssetManager.GetInstance().Initialize();
		DataManager.GetInstance().Initialize();
		ObjectPoolManager.GetInstance().Initialize();
		NoahManager.GetInstance().Initialize();
		PnoteManager.GetInstance().Initialize();
		DataManager.GetCloseModeState().IsOffLine = closemode;

		//!< シーンマネージャーの初期化
		SceneManager.GetInstance().Initialize();
		SceneManager.GetInstance().LoadObbFlg = mObbLoad;

		QualitySettings.SetQualityLevel(1);
		if(NativeManager.AndroidLargeMemory < 480 && SystemInfo.graphicsMemorySize < 1024)
		{
			QualitySettings.SetQualityLevel(0);
		}
	}
	
	/*! @brief Initialize: ステート更新
	* @return　none
	*/
	private void UpdateStateInitialize()
	{
		//!< ==============================================================
		
		//===  アプリケーション遷移
		mStateManager.SetNextState((byte)State.StateNone);
	}
	
	/*! @brief Initialize: ステート終了
	* @return　none
	*/
	private void EndStateInitialize()
	{
		
	}
	
	//////////////////////////////////////////////////////////////////////////
	//!< Noneステート
	//////////////////////////////////////////////////////////////////////////
	private void InitStateNone()
	{
	}
	private void UpdateStateNone()
	{
	}
	private void EndStateNone()
	{
	}
}
