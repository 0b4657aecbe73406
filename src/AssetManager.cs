/*
 * Verifies, downloads, caches and loads Unity asset bundles, falls back to assets listed in
 * Resources, and keeps loaded objects alive through owner lists and reference counts. Update
 * drives UpdateAssetBundle. It first copies streaming assets into the persistent folder. After
 * start(), it fetches the server list of bundle names, sizes and CRC32 values and compares that
 * list with the locally recorded copy to build first-load, reload and removal lists. Callers
 * confirm those passes by polling IsFirstLoadAssetBundle or IsReloadAssetBundle, queue assets with
 * LoadAssetBundle under an OWNER and priority, and release them with UnloadAssetBundle. Most state
 * is static, so Reboot clears it and a later start() rebuilds it. Character battle data and skill
 * packs load whole and are applied through separate Load and Set calls.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Ionic.Zlib;

public class AssetManager : ProjectBehaviour {
	private AssetManager() { }

	public static readonly string ASSET_BASE_PATH  = "Assets/Srb/";
	public static readonly string RESOURCE_BASE_PATH  = "Assets/Resources/";

	public static readonly string PREFAB_PATH = "Prefabs/";
	public static readonly string PREFAB_EXT  = ".prefab";

	public static readonly string MOVIE_PATH  = "Sofdec2/";
	public static readonly string MOVIE_EXT   = ".usm";
	public static readonly string MOVIE_OPENING = "opening";
	public static readonly string MOVIE_ENDING = "ending";
	public static readonly string MOVIE_ENDING2 = "ending2";

	public static readonly string SOUND_PATH  = "Sounds/";
	public static readonly string SOUND_ACF   = "SrbSound.acf";
	public static readonly string SOUND_ACB   = ".acb";
	public static readonly string SOUND_AWB   = ".awb";
	public static readonly string SOUND_COMMON = "se_common";

	/// <summary>
	/// Folder paths built from the bases above; downloaded bundles do not go here but under
	/// BUNDLE_FOLDER_PATH inside persistentDataPath.
	/// </summary>
	public static readonly string ASSET_FOLDER_PATH = ASSET_BASE_PATH + PREFAB_PATH;
	public static readonly string RESOURCE_FOLDER_PATH = RESOURCE_BASE_PATH + PREFAB_PATH;
	public static readonly string MOVIE_FOLDER_PATH = ASSET_BASE_PATH + MOVIE_PATH;
	public static readonly string SOUND_FOLDER_PATH = ASSET_BASE_PATH + SOUND_PATH;
	public static readonly string RESOURCE_SOUND_FOLDER_PATH = "Assets/StreamingAssets/" + SOUND_PATH;
	/// <summary>
	/// File name of the bundle list that CheckAssetBundle fetches from the server into the bundle
	/// folder.
	/// </summary>
	public static readonly string CRC = "abc";
	/// <summary>
	/// File name of the local record that WriteCRC writes and CheckAssetBundle compares against the
	/// fetched list.
	/// </summary>
	public static readonly string ORG = "cab";

	/// <summary>
	/// PlayerPrefs key: set to 0 when there is no local record or the server list gained entries,
	/// and set to 1 after LoadAllAssetBundle completes without a reboot or cancel.
	/// </summary>
	public static readonly string PREFS_KEY = "AssetLoad";
	/// <summary>
	/// Asks the current Android activity for getFilesDir once and caches the absolute path; if any
	/// step gives null, it falls back to Application.persistentDataPath.
	/// </summary>
	public static string persistentDataPath {
		get {
			if( mPersistentPath == null ) {
				AndroidJavaClass  jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				if( jc != null ) {
					AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
					if( jo != null ) {
						AndroidJavaObject fo = jo.Call<AndroidJavaObject>("getFilesDir");
						if( fo != null ) {
							mPersistentPath = fo.Call<string>("getAbsolutePath");
						}
					}
				}
				if( mPersistentPath == null ) {
					mPersistentPath = Application.persistentDataPath;
				}
			}
			return mPersistentPath;
		}
	}
	private static string mPersistentPath = null;
	/// <summary>
	/// Root for downloaded bundles; relative names such as CharBattle/Datas are appended as they
	/// are, so downloaded files keep their subfolders.
	/// </summary>
	public static string BUNDLE_FOLDER_PATH {
		get {
			return persistentDataPath + "/" + PREFAB_PATH;
		}
	}
	/// <summary>
	/// Used both as the manifest bundle's name and as the server folder segment in download URLs;
	/// on disk, only this name and the movie/sound paths keep their original case.
	/// </summary>
	private static readonly string mManifestName = "Android";
	public static readonly string PREFABS_LIST = "List.txt";
	/// <summary>
	/// Resources text assets listing prefab and sound paths, one per line; Awake loads them from
	/// the Prefabs folder by name without extension.
	/// </summary>
	public static readonly string RESOUCE_PREFABS_LIST = "PrefabsList.txt";
	public static readonly string RESOUCE_SOUNDS_LIST = "SoundsList.txt";

	/// <summary>
	/// Packs that LoadCharBattleSkillWWW and LoadCharBattleSkillResources load whole and
	/// concatenate in this order.
	/// </summary>
	public static readonly string[] SKILL_PACK = new string[] {
		"CharBattle/Ability",
		"CharBattle/ActionSkill",
		"CharBattle/AutoSkill",
		"CharBattle/ClassSkill",
		"CharBattle/SoulArts",
	};
	public static readonly string DATA_PACK = "CharBattle/Datas";

	public static readonly string SCENARIO_PATH = "Scenario/Scenarios";
	/// <summary>
	/// Scenario files are not separate bundles. A file under SCENARIO_PATH is served from the first
	/// pack here whose path is its prefix, e.g. Scenario/Scenarios/Char_0300/ep01 comes from the
	/// pack keyed char_0300.
	/// </summary>
	public static readonly string[] SCENARIO_PACK = new string[] {
		SCENARIO_PATH + "/Main",
		SCENARIO_PATH + "/Char_0000",
		SCENARIO_PATH + "/Char_0100",
		SCENARIO_PATH + "/Char_0200",
		SCENARIO_PATH + "/Char_0300",
		SCENARIO_PATH + "/Char_0400",
		SCENARIO_PATH + "/Char_0500",
		SCENARIO_PATH + "/Char_0600",
		SCENARIO_PATH + "/Char_0700",
		SCENARIO_PATH + "/Char_0800",
		SCENARIO_PATH + "/Char_0900",
		SCENARIO_PATH + "/Event",
		SCENARIO_PATH + "/Priestess",
	};

	/// <summary>
	/// Name prefixes fetched on the first pass even when not yet on disk; with the array empty as
	/// declared, only files already present are listed.
	/// </summary>
	private static readonly string[] FIRST_LOAD = new string[] {
	};

	/// <summary>
	/// Cap on parallel downloads in the first, reload and load-all passes; they wait while
	/// mAssetBundleNet holds this many names.
	/// </summary>
	private static readonly int LOADNET_NUM = 3;
	private static readonly int WRITE_SIZ = 1024;       // 書き込みブロックサイズ（KByte）
	private static readonly int WWW_TIMEOUT = 20;       // チェック全体のタイムアウト時間（sec）


	private static AssetManager mInstance = null;

	/// <summary>
	/// Maps a lower-case file name to the path listed in Resources; prefab keys have no extension,
	/// sound keys keep it. Null when the list asset is missing.
	/// </summary>
	private static Dictionary<string, string> mResourcesPrefabsList = null;
	private static Dictionary<string, string> mResourcesSoundsList = null;
	/// <summary>
	/// Loaded or loading entries keyed by lower-case file name, shared by all requests and
	/// dependencies and reference-counted through cnt.
	/// </summary>
	private static Dictionary<string, AssetBundleData> mAssetBundleData = new Dictionary<string, AssetBundleData>();
	/// <summary>
	/// Requests from LoadAssetBundle, keyed by lower-case file name; a request lives while its
	/// owner list is non-empty.
	/// </summary>
	private static Dictionary<string, AssetBundleLoad> mAssetBundleLoad = new Dictionary<string, AssetBundleLoad>();
	/// <summary>
	/// mAssetBundleLoad values in ascending pri order; when null, or when its count differs from
	/// the dictionary's, UpdateAssetBundle rebuilds it.
	/// </summary>
	private static List<AssetBundleLoad> mAssetBundleSort = null;
	/// <summary>
	/// Open scenario pack bundles keyed by lower-case pack name; cnt counts the scenario entries
	/// sharing the pack.
	/// </summary>
	private static Dictionary<string, AssetBundleData> mPackedData = new Dictionary<string, AssetBundleData>();
	/// <summary>
	/// Names being downloaded by LoadAssetBundleNet; callers wait for a name to leave, and the
	/// passes use the count to limit parallel downloads.
	/// </summary>
	private static List<string> mAssetBundleNet = new List<string>();
	/// <summary>
	/// Server bundle list keyed by lower-case file name. Null means not checked yet. An empty
	/// dictionary means the check is running; when offline, it still lets loading proceed.
	/// </summary>
	private static Dictionary<string, AssetBundleInfo> mAssetBundleList = null;
	private static AssetBundleManifest mManifest = null;
	/// <summary>
	/// mFirst and mReload mark a pass that is waiting for the caller's confirmation, and normal
	/// loading continues meanwhile. After confirmation, the matching list stays non-null while the
	/// pass runs, and normal loading waits.
	/// </summary>
	private static bool mFirst = false;
	private static List<string> mFirstList = null;
	/// <summary>
	/// Sum of inf.len for the first-pass files, in bytes; CheckAssetBundleBroken subtracts files
	/// loaded on demand.
	/// </summary>
	private static long mFirstSize = 0;
	private static bool mReload = false;
	private static List<string> mReloadList = null;
	private static long mReloadSize = 0;
	/// <summary>
	/// Files that are on disk but no longer in the server list; ReloadAssetBundle deletes them.
	/// </summary>
	private static List<string> mRemoveList = null;
	/// <summary>
	/// Set by CancelAllAssetBundle; it stops check-all, load-all and running downloads, and is
	/// cleared once both passes are idle.
	/// </summary>
	private static bool mCancelAll = false;
	/// <summary>
	/// mCheckAll and mLoadAll: -1 means idle, 0 means requested, and above 0 counts the entries
	/// processed so far, which also keeps UpdateAssetBundle from starting the pass twice.
	/// </summary>
	private static int mCheckAll = -1;
	private static int mLoadAll = -1;
	/// <summary>
	/// -1 before start() and after a reboot, 0 once start() allows the check, then the version read
	/// from the server list.
	/// </summary>
	private static long mCrcVersion = -1;
	/// <summary>
	/// Count of entries created by LoadAssetBundleInternal whose loader coroutine has not finished
	/// yet.
	/// </summary>
	private static int mLoading = 0;
	/// <summary>
	/// Unload weight: 10 for each bundle UpdateAssetBundle unloads and 1 for each bundle closed
	/// right after its asset loads; at 30, e.g. after three bundle unloads,
	/// Resources.UnloadUnusedAssets runs.
	/// </summary>
	private static int mUnload = 0;
	private static string mError = string.Empty;
	/// <summary>
	/// Set by Reboot; loaders and downloads poll it to stop, and UpdateAssetBundle resets
	/// everything once nothing is loading.
	/// </summary>
	private static bool mReboot = false;

	private GUIStyle style;

	public static AssetManager GetInstance()
	{
		return mInstance;
	}
	public override void Initialize(){
	}
	private void Update () {
		UpdateAssetBundle();
	}
	/// <summary>
	/// Registers the instance and builds the two Resources lookup tables; on a duplicate key the
	/// first path is kept and the later one is only logged.
	/// </summary>
	private void Awake(){
		mInstance = this;
		bool same = false;
		same = false;
		mResourcesPrefabsList = null;
		TextAsset text = Resources.Load(PREFAB_PATH + Path.GetFileNameWithoutExtension(RESOUCE_PREFABS_LIST)) as TextAsset;
		if (text != null)
		{
			mResourcesPrefabsList = new Dictionary<string, string>();
			// Split on '\n'; TrimEnd removes a trailing '\r' left by Windows line endings.
			string[] names = text.text.Split("\n"[0]);
			foreach (string nam in names)
			{
				string file = nam.TrimEnd();
				// Prefab keys drop the extension, e.g. Chara/Hero.prefab gives hero. Sound keys
				// keep it, which is why GetSoundPath looks up name plus .acb or .awb.
				string key = Path.GetFileNameWithoutExtension(file).ToLower();
				if (mResourcesPrefabsList.ContainsKey(key))
				{
				    Debug.LogWarning("重複ファイル名:" + file + ":" + mResourcesPrefabsList[key]);
					same = true;
				}
				else
				{
					mResourcesPrefabsList.Add(key, file);
				}
			}
		}
		else
		{
			Debug.LogWarning(RESOUCE_PREFABS_LIST + "NotFind");
		}
		if (same)
		{
			Debug.LogError ("重複しているファイル名があります");
		}

		same = false;
		mResourcesSoundsList = null;
		TextAsset sound = Resources.Load(PREFAB_PATH + Path.GetFileNameWithoutExtension(RESOUCE_SOUNDS_LIST)) as TextAsset;
		if (sound != null)
		{
			mResourcesSoundsList = new Dictionary<string, string>();
			string[] names = sound.text.Split("\n"[0]);
			foreach (string nam in names)
			{
				string file = nam.TrimEnd();
				string key = Path.GetFileName(file).ToLower();
				if (mResourcesSoundsList.ContainsKey(key))
				{
				    Debug.LogWarning("重複ファイル名:" + file + ":" + mResourcesSoundsList[key]);
					same = true;
				}
				else
				{
					mResourcesSoundsList.Add(key, file);
				}
			}
		}
		else
		{
			Debug.LogWarning(RESOUCE_SOUNDS_LIST + "NotFind");
		}
		if (same)
		{
			Debug.LogError ("重複しているファイル名があります");
		}

		style 			 = new GUIStyle();
		// Font size scales with screen width: 1920 px gives 32.
		style.fontSize	 = Screen.width/60;
		GUIStyleState gss= new GUIStyleState();
		gss.textColor 	 = new Color( (255.0f/255.0f), (255.0f/255.0f), (255.0f/255.0f) );
		style.normal 	 = gss;
	}

	/// <summary>
	/// Reads srcFile from the streaming assets through WWW, which also reaches files packed inside
	/// the Android package, and writes it to the same relative path under persistentDataPath,
	/// replacing any older copy; failures are only logged.
	/// </summary>
	private System.Collections.IEnumerator StreamingAssetsDataCopy( string srcFile )
	{
		string dstPath = persistentDataPath + "/" + srcFile;
		string srcPath = Path.Combine( Application.streamingAssetsPath, srcFile );
		WWW www = new WWW(srcPath);
		Debug.Log("Copy " + srcPath + " to " + dstPath + " is started.");
		while (!www.isDone) { yield return null; } // コピー終了待機

		if (string.IsNullOrEmpty(www.error)) {
			if (!Directory.Exists(Path.GetDirectoryName(dstPath))) {
				Directory.CreateDirectory(Path.GetDirectoryName(dstPath));
			}
			BinaryWriter bw = new BinaryWriter(new FileStream(dstPath, FileMode.Create, FileAccess.Write));
			bw.Write(www.bytes, 0, www.bytes.Length);
			bw.Flush();
			bw.Close();
			// If WWW also opened the bytes as a bundle, that bundle is unloaded with its assets,
			// since only the file copy is used.
			if ( www.assetBundle != null ) {
				www.assetBundle.Unload(true);
				yield return null;
			}
			if(File.Exists(dstPath)){
				Debug.Log ("File successfully saved at: " + dstPath);
			} else {
				Debug.Log ("Failure!! - File does not exist at: " + dstPath);
			}
		} else {
			Debug.Log ("Failure!! - www Load Error: " + www.error);
		}
	}
	/// <summary>
	/// Copies the opening movie, then every Resources-listed sound file one at a time, and finally
	/// sets the flag UpdateAssetBundle waits on; with no sound list nothing is copied and the flag
	/// is set at once.
	/// </summary>
	private System.Collections.IEnumerator StreamingAssetsDataCopy() {
		// コピー
		if (mResourcesSoundsList != null && mResourcesSoundsList.Count > 0) {
			yield return StartCoroutine(StreamingAssetsDataCopy(AssetManager.MOVIE_OPENING +AssetManager.MOVIE_EXT));
			foreach (string srcFile in mResourcesSoundsList.Values){
				if (string.IsNullOrEmpty (srcFile)) {
					continue;
				}
				yield return StartCoroutine(StreamingAssetsDataCopy(srcFile));
				yield return null;
			}
		} 
		
		mIsFinishStreamingAssetsDataCopy = true;
	}

	bool mIsStartFinishStreamingAssetsDataCopy = false;
	bool mIsFinishStreamingAssetsDataCopy = false;

	/// <summary>
	/// Runs once per frame and does at most one phase: copy, list check, first pass, reload pass,
	/// check-all, load-all, reboot, or else the request scheduling and unloading at the end.
	/// Branches that start a coroutine return, so the next frame sees the new state.
	/// </summary>
	public void UpdateAssetBundle() {

		if (mIsStartFinishStreamingAssetsDataCopy == false) {
			StartCoroutine(StreamingAssetsDataCopy());
			mIsStartFinishStreamingAssetsDataCopy = true;
			return;
		}

		if( mIsFinishStreamingAssetsDataCopy == false) {
			return;
		}

		// The empty placeholder marks the check as running so it starts only once; if
		// CheckAssetBundle fails it resets the list to null, and since mCrcVersion is still 0 the
		// check repeats next frame.
		if (mAssetBundleList == null) {
			if( mCrcVersion >= 0 ) {
				mReboot = false;
				mAssetBundleList = new Dictionary<string, AssetBundleInfo>();
				StartCoroutine(CheckAssetBundle());
			}

			return;
		}
		// Online, an empty list means the check has not finished yet.
		if( mAssetBundleList.Count <= 0 && DataManager.IsStateOffLine() == false ) {
			return;
		}

		// The first pass starts only after IsFirstLoadAssetBundle sets mCheckAll to 0 as
		// confirmation; that 0 is consumed here so check-all does not start as well. An empty
		// first list is dropped without running a pass.
		if( mFirst ) {
			if( mCheckAll >= 0 ) {
				mFirst = false;
				mCheckAll = -1;
				if( mFirstList.Count > 0 ) {
					StartCoroutine(FirstLoadAssetBundle());
					return;
				} else {
					mFirstList = null;
					mFirstSize = 0;
				}
			}
		} else {
			// mFirst already cleared but the list still present means FirstLoadAssetBundle is
			// running, and everything below waits for it.
			if( mFirstList != null ) {
				return;
			}
		}


		// The same confirmation handshake for the reload pass, made through IsReloadAssetBundle.
		if( mReload ) {
			if( mCheckAll >= 0 ) {
				mReload = false;
				mCheckAll = -1;
				StartCoroutine(ReloadAssetBundle());
				return;
			}
		} else {
			if( mReloadList != null ) {
				return;
			}
		}
		// Check-all starts only when requested (0) and no load is in flight; while it runs,
		// mCheckAll is positive and this branch just waits. Load-all starts only after check-all
		// is back to -1, so CheckLoadAllAssetBundle runs them in that order.
		if( mCheckAll >= 0 ) {
			if( mLoading <= 0 && mCheckAll == 0 ){
				StartCoroutine(CheckAllAssetBundle());
			}
			return;
		}
		if( mLoadAll >= 0 ) {
			if( mLoading <= 0 && mLoadAll == 0 ){
				StartCoroutine(LoadAllAssetBundle());
			}
			return;
		}
		// Both passes are idle here, so a pending cancel has taken effect and is cleared.
		mCancelAll = false;

		// A reboot waits until no loader is in flight and both passes are idle, then unloads every
		// bundle and resets the static state. An entry that shares a scenario pack counts the pack
		// down instead of unloading it; the second loop then unloads each pack once. Because
		// mCrcVersion returns to -1, nothing is checked again until start() is called.
		if( mReboot == true ) {
			if( mLoading > 0 ) {
				return;
			}
			if( mCheckAll >= 0 || mLoadAll >= 0 ) {
				return;
			}
			foreach( AssetBundleData abd in mAssetBundleData.Values ) {
				abd.obj = null;
				if( abd.bdl != null ) {
					bool same = false;
					foreach( AssetBundleData pak in mPackedData.Values ) {
						if(pak != null && pak.bdl == abd.bdl ) {
							pak.cnt--;
							same = true;
							break;
						}
					}
					if( !same ) {
						abd.bdl.Unload(false);
					}
					abd.bdl = null;
				}
			}
			foreach( AssetBundleData abd in mPackedData.Values ) {
				if( abd != null && abd.bdl != null ) {
					abd.bdl.Unload(false);
					abd.bdl = null;
				}
			}

			mAssetBundleList = null;
			mFirst = mReload = false;
			mRemoveList = null;
			mReloadList = null;
			mFirstList = null;
			mFirstSize = mReloadSize = 0;
			mCancelAll = false;
			mManifest = null;
			mAssetBundleNet = new List<string>();
			mCrcVersion = -1;
			mReboot = false;
			mAssetBundleData = new Dictionary<string, AssetBundleData>();
			mAssetBundleLoad = new Dictionary<string, AssetBundleLoad>();
			mAssetBundleSort = null;
			mPackedData = new Dictionary<string, AssetBundleData>();
			StopCharBattleCoroutine();
			mCharBattleDatas = null;
			mResourceCharBattleDatas = null;
			mCharBattleSkill = null;
			mResourceCharBattleSkill = null;
			return;
		}
		// Ascending pri order puts started requests (-1) first, then the smaller waiting numbers.
		if( mAssetBundleSort == null || mAssetBundleSort.Count != mAssetBundleLoad.Count ) {
			mAssetBundleSort = new List<AssetBundleLoad>(mAssetBundleLoad.Values);
			mAssetBundleSort.Sort((AssetBundleLoad a, AssetBundleLoad b) =>  {
				return a.pri - b.pri;
			});
		}

		// lnum counts loads admitted this frame. wndn and nn count the requests held by the scene
		// showing the loading window and how many of them already have an object.
		int lnum = 0;
		int wndn = 0, nn = 0;
		OWNER                wndo = OWNER.ErrWindow;
		// The active scene's class name is parsed as an OWNER value; a name that does not match
		// leaves ErrWindow, which turns progress reporting off.
		if( SceneManager.GetInstance().CheckActiveLoadingWindow() == true ) {
			try {
				wndo = (OWNER)System.Enum.Parse( typeof( OWNER ), SceneManager.GetInstance().Scene.GetType().ToString() );
			} catch {
				wndo = OWNER.ErrWindow;
			}
		}
				
		foreach(AssetBundleLoad val in mAssetBundleSort) {
			if( wndo != OWNER.ErrWindow ) {
				if( val.own.Contains( wndo ) ) {
					wndn++;
					if( val.bdl != null && val.bdl.obj != null ) {
						nn++;
					}
				}
			}
			if( val.bdl != null ) {
				continue;
			}
			// Waiting requests obey a budget of 10 - pri/10 loads in flight, at least 1: pri 0
			// allows 10, pri 35 allows 7, and pri 95 or more allows 1. Once admitted, pri becomes
			// -1, which exempts the request from the budget and from later priority changes.
			if( val.pri >= 0 ) {
				int pri = val.pri / 10;
				if( ( pri = 10 - pri ) < 1 ) {
					pri = 1;
				}
				if( mLoading + lnum >= pri ) {
					continue;
				}
				val.pri = -1;
			}
			lnum++;
			// Online, on the frame a request is first admitted, only its manifest dependencies are
			// fetched and started as kept bundles. On later frames the request waits until every
			// dependency entry has loaded, then loads the main file. Offline, dependencies are
			// skipped.
			if( DataManager.IsStateOffLine() == false ){
				if( val.dep == null ) {
					val.dep = mManifest.GetAllDependencies( val.file.ToLower() );
					foreach( string f in val.dep ) {
						LoadAssetBundleInternal( f, true );
					}
					continue;
				} else {
					bool first = false;
					foreach( string f in val.dep ) {
						string key = Path.GetFileName(f).ToLower();
						AssetBundleData data = null;
						if( mAssetBundleData.TryGetValue( key, out data ) == true ) {
							if( data.loaded == false ) {
								first = true;
							}
						}
					}
					if( first == true ) {
						continue;
					}
				}
			}
			// Attaching the entry marks the main load as started; the bdl check above skips this
			// request on later frames.
			val.bdl = LoadAssetBundleInternal( val.file, false );
		}
		// E.g. if the window's scene holds 4 requests and 3 have objects, the loading bar shows
		// 0.75.
		if( wndn > 0 ) {
			SceneManager.GetInstance().SetLoadingPercentage( (float)nn / (float) wndn );
		}
		// A request left with no owners gives back one count on its main entry and one on each
		// dependency entry; the entries themselves are freed in the next step.
		List<string> deletelist = new List<string>();
		foreach(KeyValuePair<string, AssetBundleLoad> kvp in mAssetBundleLoad) {
			if( kvp.Value.own.Count <= 0 ) {
				deletelist.Add ( kvp.Key );
			}
		}
		if( deletelist.Count > 0 ) {
			mAssetBundleSort = null;
		}
		foreach( string key in deletelist ) {
			AssetBundleLoad val = mAssetBundleLoad[key];
			if( val.bdl != null ) {
				val.bdl.cnt--;
				val.bdl = null;
			}
			if( val.dep != null ) {
				foreach( string f in val.dep ) {
					string dkey = Path.GetFileName(f).ToLower();
					AssetBundleData data = null;
					if( mAssetBundleData.TryGetValue( dkey, out data ) == true ) {
						data.cnt--;
					}
				}
			}
			val.dep = null;
			val.own = null;
			mAssetBundleLoad.Remove( key );
		}
		deletelist = new List<string>();
		// Only entries that have finished loading are freed; an unreferenced entry still loading
		// is freed on a later frame, after its loader completes.
		foreach(KeyValuePair<string, AssetBundleData> kvp in mAssetBundleData) {
			if( kvp.Value.cnt <= 0 && kvp.Value.loaded == true ) {
				deletelist.Add ( kvp.Key );
			}
		}
		foreach( string key in deletelist ) {
			AssetBundleData val = mAssetBundleData[key];
			val.obj = null;
			if( val.bdl != null ) {
				bool same = false;
				// An entry whose bundle is a scenario pack gives back one pack count instead of
				// unloading the shared bundle.
				foreach( AssetBundleData pak in mPackedData.Values ) {
					if(pak != null && pak.bdl == val.bdl ) {
						pak.cnt--;
						same = true;
						break;
					}
				}
				if( !same ) {
					val.bdl.Unload(false);
				}
				val.bdl = null;
				mUnload+= 10;
			}
			mAssetBundleData.Remove( key );
		}
		// Packs whose last scenario entry was released are unloaded here.
		if( mPackedData.Count > 0 ) {
			deletelist = new List<string>();
			foreach(string key in mPackedData.Keys) {
				if( mPackedData[key] != null && mPackedData[key].cnt <= 0 ) {
					if( mPackedData[key].bdl != null ) {
						mPackedData[key].bdl.Unload(false);
						mPackedData[key].bdl = null;
						mUnload+= 10;
					}
					deletelist.Add( key );
				}
			}
			foreach(string key in deletelist) {
				mPackedData.Remove( key );
			}
		}
		if( mUnload >= 30) {
			Resources.UnloadUnusedAssets();
			mUnload = 0;
		}
	}
	/// <summary>
	/// Returns the shared entry for a file and adds one count if it exists. Otherwise it creates
	/// the entry with count 1, counts it in mLoading and starts a loader. Files whose full path is
	/// a Resources list value load from Resources. Files under SCENARIO_PATH load from their pack,
	/// and all other files are downloaded and opened as bundles. dep is passed on so that
	/// dependency bundles stay open.
	/// </summary>
	private AssetBundleData LoadAssetBundleInternal( string file, bool dep )
	{
		string key = Path.GetFileName(file).ToLower();
		AssetBundleData data = null;
		if( mAssetBundleData.TryGetValue( key, out data ) ) {
			data.cnt++;
		} else {
			data = new AssetBundleData();
			data.bdl = null;
			data.obj = null;
			data.cnt = 1;
			data.loaded = false;
			mAssetBundleData.Add( key, data );
			mLoading++;
			bool isSound = ((mResourcesSoundsList != null) && (mResourcesSoundsList.ContainsValue(file)));
			bool isPrefab = ((mResourcesPrefabsList != null) && (mResourcesPrefabsList.ContainsValue(file)));
			if( isSound == false && isPrefab == false ) {
				// A scenario path that matches no pack prefix is only logged.
				if( file.IndexOf( SCENARIO_PATH ) == 0 ) {
					string pak = null;
					foreach( string spk in SCENARIO_PACK ) {
						if( file.IndexOf( spk ) == 0 ) {
							pak = spk;
							break;
						}
					}
					if( pak != null ) {
						StartCoroutine( LoadPackedBundleWWW( file, pak ) );
					} else {
						mError = "バンドルロード失敗:" + file;
						Debug.LogWarning(mError);
					}
				} else {
					StartCoroutine( LoadAssetBundleWWW( file, dep ) );
				}
			}
			if( isSound == true || isPrefab == true ) {
				StartCoroutine( LoadAssetBundleResources( file ) );
			}
		}
		return data;
	}

	/// <summary>
	/// Downloads the server list and, if it parses, compares it with the local record to choose a
	/// first pass, a reload pass or none. It then loads the manifest and publishes the new version.
	/// A missing or bad list leaves mAssetBundleList null, so UpdateAssetBundle retries.
	/// </summary>
	private System.Collections.IEnumerator CheckAssetBundle() {
		string fn = AssetManager.CRC;
		string str = BUNDLE_FOLDER_PATH + fn;
		yield return StartCoroutine(LoadAssetBundleNet(fn,str));
		while( mAssetBundleNet.Contains(fn) ) {
			yield return null;
		}
		if(File.Exists(str)) {
			long crc1 = -1;
			int nxt = 0;
			Dictionary<string, AssetBundleInfo> dic1 = new Dictionary<string, AssetBundleInfo>();
			string buf1 = null;
			// The decrypted list holds a version line, an entry-count line, then one "name length
			// crc" line per bundle separated by single spaces. A malformed line throws, and a
			// count mismatch discards the whole list.
			try {
				using(FileStream fs = new FileStream(str, FileMode.Open, FileAccess.Read))
				{
					byte[] b = new byte[fs.Length];
					fs.Read(b, 0, b.Length);
					fs.Close();
					MemoryStream ms = new MemoryStream(ProjectUtil.DecryptBinary(b));
					using(StreamReader sr = new StreamReader(ms))
					{
						crc1 = long.Parse( sr.ReadLine() );
						nxt  = int.Parse( sr.ReadLine() );
						while( ( buf1 = sr.ReadLine() ) != null ) {
							string[] sp = buf1.Split( ' ' );
							if( sp.Length != 3 ) {
								throw(new System.Exception("crc data error"));
							}
							AssetBundleInfo inf = new AssetBundleInfo();
							inf.name = sp[0];
							inf.len  = int.Parse( sp[1] );
							inf.crc  = uint.Parse( sp[2] );
							dic1.Add( Path.GetFileName(inf.name).ToLower(), inf );
						}
						sr.Close();
					}
				}
				if( nxt != dic1.Count ) {
					mError = "new file error : " + nxt.ToString() + "," + dic1.Count.ToString();
					Debug.LogWarning( mError );
					crc1 = -1;
					nxt  = 0;
					dic1 = new Dictionary<string, AssetBundleInfo>();
				}
			} catch {
				mError = "new crc error : " + dic1.Count.ToString() + "," + buf1;
				Debug.LogWarning( mError );
				crc1 = -1;
				nxt  = 0;
				dic1 = new Dictionary<string, AssetBundleInfo>();
			}

			yield return null;

			// Only a non-empty list whose count matches its header goes on; otherwise the list
			// stays null and the check repeats.
			if( nxt > 0 && nxt == dic1.Count ) {
				string org = BUNDLE_FOLDER_PATH + ORG;
				long crc2 = -2;
				int prv = 0;
				Dictionary<string, AssetBundleInfo> dic2 = new Dictionary<string, AssetBundleInfo>();
				string buf2 = null;
				// The local record is read leniently: malformed lines are skipped and read errors
				// swallowed. After a read error crc2 stays -2, which differs from any parsed
				// version and so leads to the change branch.
				if(File.Exists(org)) {
					try {
						using(FileStream fs = new FileStream(org, FileMode.Open, FileAccess.Read))
						{
							byte[] b = new byte[fs.Length];
							fs.Read(b, 0, b.Length);
							fs.Close();
							MemoryStream ms = new MemoryStream(ProjectUtil.DecryptBinary(b));
							using(StreamReader sr = new StreamReader(ms))
							{
								crc2 = long.Parse( sr.ReadLine() );
								prv  = int.Parse( sr.ReadLine() );
								while( ( buf2 = sr.ReadLine() ) != null ) {
									string[] sp = buf2.Split( ' ' );
									if( sp.Length != 3 ) {
										continue;
									}
									AssetBundleInfo inf = new AssetBundleInfo();
									inf.name = sp[0];
									inf.len  = int.Parse( sp[1] );
									inf.crc  = uint.Parse( sp[2] );
									dic2.Add( Path.GetFileName(inf.name).ToLower(), inf );
								}
								sr.Close();
							}
						}
					}catch{
					}
					yield return null;
				} else {
					// -12 falls below the -10 threshold tested next and means no local record
					// exists yet.
					crc2 = -12;
				}
				yield return null;


				mFirstSize = 0;
				mReloadList = new List<string>();
				mReloadSize = 0;
				mRemoveList = new List<string>();
				// Without a record, the first pass lists files already on disk, to be verified in
				// FirstLoadAssetBundle, plus names matching FIRST_LOAD; their lengths add up to
				// mFirstSize.
				if( crc2 < -10 ) {
					List<string> loadlist = new List<string>();
					foreach( AssetBundleInfo inf in dic1.Values ) {
						bool load = false;
						if(File.Exists(BUNDLE_FOLDER_PATH + inf.name)) {
							load = true;
						} else {
							string up = inf.name.ToLower();
							foreach(string f in FIRST_LOAD) {
								if(up.IndexOf(f.ToLower()) == 0) {
									load = true;
									break;
								}
							}
						}
						if( load == true ) {
							loadlist.Add( inf.name );
							mFirstSize += inf.len;
						}
					}
					mFirstList = new List<string>(loadlist);
					mFirst = true;
					PlayerPrefs.SetInt( PREFS_KEY, 0 );
				} else if( crc1 != crc2 || nxt != prv ) {
					foreach(KeyValuePair<string, AssetBundleInfo> kvp in dic1) {
						bool reload = false;
						AssetBundleInfo inf = null;
						if(dic2.TryGetValue(kvp.Key, out inf) == false) {
							inf = null;
						}
						if(File.Exists(BUNDLE_FOLDER_PATH + kvp.Value.name)) {
							if( inf == null || kvp.Value.name != inf.name || kvp.Value.crc != inf.crc ) {
								reload = true;
							} else if( inf.len != 0 && kvp.Value.len != inf.len ) {
								reload = true;
							}
						} else if( inf != null && inf.len == 0 ) {
							reload = true;
						} else {
							string up = kvp.Value.name.ToLower();
							foreach(string f in FIRST_LOAD) {
								if(up.IndexOf(f.ToLower()) == 0) {
									reload = true;
									break;
								}
							}
						}
						if( reload == true ) {
							mReloadList.Add( kvp.Value.name );
							mReloadSize += kvp.Value.len;
						}
					}
					yield return null;
					// Files still on disk but dropped from the server list are queued for
					// deletion.
					foreach(KeyValuePair<string, AssetBundleInfo> kvp in dic2) {
						if( dic1.ContainsKey( kvp.Key ) == false ) {
							if(File.Exists(BUNDLE_FOLDER_PATH + kvp.Value.name)) {
								mRemoveList.Add( kvp.Value.name );
							}
						}
					}
					yield return null;
					// More entries than before means new bundles exist, so the completed-load-all
					// flag is cleared.
					if( nxt > prv ) {
						PlayerPrefs.SetInt( PREFS_KEY, 0 );
					}
				}

				// mReload is set in every branch, so a confirmation is always expected. The
				// manifest loads through the normal entry path and is then taken out of
				// mAssetBundleData, so the unload step never releases it.
				mReload = true;
				mAssetBundleList = dic1;
				while( mManifest == null ) {
					string key = mManifestName.ToLower();
					AssetBundleData data = null;
					if( mAssetBundleData.TryGetValue( key, out data ) == true ) {
						if( data.obj != null ) {
							mManifest = data.obj as AssetBundleManifest;
							mAssetBundleData.Remove( key );
							mError = string.Empty;
						}
					} else {
						LoadAssetBundleInternal( mManifestName, false );
					}
					yield return null;
				}
				// The version is published only after the manifest exists.
				mCrcVersion = crc1;
			} else {
				mAssetBundleList = null;
			}
		} else {
			mAssetBundleList = null;
		}
	}
	/// <summary>
	/// Runs the confirmed first pass with at most LOADNET_NUM downloads at once. A local copy is
	/// kept only if its length and CRC32 match the list; otherwise it is deleted and downloaded
	/// again. mLoadAll counts files handed out, for progress, and the record is written only if no
	/// reboot cut the pass short.
	/// </summary>
	private System.Collections.IEnumerator FirstLoadAssetBundle() {
		mLoadAll = 0;
		yield return null;
		int nxt = 0;
		foreach(string str in mFirstList ) {
			while( mAssetBundleNet.Count >= LOADNET_NUM ) {
				yield return null;
			}
			if( mReboot == true ) {
				nxt = -1;
				break;
			}
			AssetBundleInfo inf = null;
			// str == inf.name rejects an entry whose name matches the list only when case is
			// ignored.
			if( mAssetBundleList.TryGetValue( Path.GetFileName(str).ToLower(), out inf ) == true && str == inf.name ) {
				string lcl = BUNDLE_FOLDER_PATH + str;
				if( File.Exists( lcl ) ) {
					try {
						using( FileStream fs = new FileStream( lcl, FileMode.Open, FileAccess.Read ) ) {
							byte[] b= new byte[ fs.Length ];
							fs.Read( b, 0, b.Length );
							fs.Close();
							if( b.Length == inf.len && CRC32.GetValue( b, 0, b.Length ) == inf.crc ) {
								lcl = null;
							}
						}
					}catch{
					}
					if( string.IsNullOrEmpty( lcl ) == false ) {
						try {
							File.Delete( lcl );
						} catch {
						}
					}
					// nxt weighs work between yields: a local read adds 51 and any other file adds
					// 1, so the loop yields after every two file reads or every 100 other files.
					nxt += 50;
				}
				if( string.IsNullOrEmpty( lcl ) == false ) {
					StartCoroutine( LoadAssetBundleNet( str, lcl ) );
				}
			} else {
				mError = "First Error : " + str;
			}
			mLoadAll++;
			if( ++nxt >= 100 ){
				nxt = 0;
				yield return null;
			}
		}
		while( mAssetBundleNet.Count > 0 ) {
			yield return null;
		}
		if( nxt >= 0 ) {
			WriteCRC();
		}
		mLoadAll  = -1;
		mFirstList= null;
		mFirstSize= 0;
	}

	/// <summary>
	/// Checks every listed local file by length and CRC32 and deletes mismatches, so that a
	/// following load-all fetches them again. A read that throws leaves size 0, which counts as
	/// broken. The same 51/1 weighting as the first pass decides when to collect garbage and yield.
	/// </summary>
	private System.Collections.IEnumerator CheckAllAssetBundle() {

		int nxt = 0;
		foreach(AssetBundleInfo inf in mAssetBundleList.Values) {
			if(mReboot == true || mCancelAll == true) {
				break;
			}

			mCheckAll++;
			string str = BUNDLE_FOLDER_PATH + inf.name;
			if(File.Exists(str)) {
				int size = 0;
				uint sum = 0;
				try {
					using(FileStream fs = new FileStream(str, FileMode.Open, FileAccess.Read))
					{
						byte[] b = new byte[fs.Length];
						size = b.Length;
						fs.Read(b, 0, size);
						fs.Close();
						sum = CRC32.GetValue( b , 0 , size );
					}
				}catch{
				}
				if( inf.len != size || inf.crc != sum ) {
					mError = "file broken : " + inf.name;
					Debug.LogWarning( mError );
					try {
						File.Delete( str );
					} catch {
					}
				}
				nxt+= 50;
			}
			if( ++nxt >= 100 ){
				nxt = 0;
				System.GC.Collect();
				yield return null;
			}
		}
		mCheckAll = -1;
	}

	/// <summary>
	/// Downloads every listed file that is neither on disk nor already present as an entry, then
	/// writes the record and sets the prefs flag to 1, unless a reboot or cancel broke the loop.
	/// </summary>
	private System.Collections.IEnumerator LoadAllAssetBundle() {

		int nxt = 0;
		foreach(AssetBundleInfo inf in mAssetBundleList.Values) {
			if(mReboot == true || mCancelAll == true) {
				nxt = -1;
				break;
			}

			mLoadAll++;
			while( mAssetBundleNet.Count >= LOADNET_NUM ) {
				yield return null;
			}
			string fn = inf.name;
			string str = BUNDLE_FOLDER_PATH + fn;
			if(!File.Exists(str) && !mAssetBundleData.ContainsKey(Path.GetFileName(fn).ToLower())) {
				StartCoroutine(LoadAssetBundleNet(fn,str));
			}
			if( ++nxt >= 100 ){
				nxt = 0;
				System.GC.Collect();
				yield return null;
			}
		}
		while( mAssetBundleNet.Count > 0 ) {
			yield return null;
		}
		if( nxt >= 0 ) {
			WriteCRC();
		}
		mLoadAll = -1;
		if( nxt >= 0 ) {
			PlayerPrefs.SetInt( PREFS_KEY, 1 );
		}
	}
	/// <summary>
	/// Deletes removed files and stale copies, then writes the record while mReloadList is still
	/// set, which stores version 0 and length 0 for pending files. If the pass is interrupted, the
	/// next check fetches them again. If load-all is idle, the pass downloads the list itself and
	/// rewrites the record on success. Otherwise it hands over to a full check by setting mCheckAll
	/// to 0.
	/// </summary>
	private System.Collections.IEnumerator ReloadAssetBundle() {
		int nxt = 0;
		foreach( string remove in mRemoveList ) {
			try {
				File.Delete( BUNDLE_FOLDER_PATH + remove );
			} catch {
			}
			// Deletions yield every 50 files.
			if( ++nxt >= 50 ){
				nxt = 0;
				yield return null;
			}
		}
		mRemoveList = null;
		foreach( string remove in mReloadList ) {
			try {
				File.Delete( BUNDLE_FOLDER_PATH + remove );
			} catch {
			}
			if( ++nxt >= 50 ){
				nxt = 0;
				yield return null;
			}
		}
		yield return null;
		if( mReloadList.Count > 0 ) {
			WriteCRC();
		}
		yield return null;

		if( mLoadAll < 0 ) {
			mLoadAll = 0;
			nxt = 0;
			foreach( string remove in mReloadList ) {
				while( mAssetBundleNet.Count >= LOADNET_NUM ) {
					yield return null;
				}
				if( mReboot == true ) {
					nxt = -1;
					break;
				}
				StartCoroutine( LoadAssetBundleNet( remove, BUNDLE_FOLDER_PATH + remove ) );
				mLoadAll++;
				if( ++nxt >= 100 ){
					nxt = 0;
					yield return null;
				}
			}
			while( mAssetBundleNet.Count > 0 ) {
				yield return null;
			}
			if( nxt >= 0 ) {
				mReloadList = null;
				WriteCRC();
			}
			mLoadAll = -1;
		} else {
			mReloadList = null;
			mCheckAll = 0;
		}
		mReloadSize = 0;
	}

	/// <summary>
	/// Writes the local record in the format CheckAssetBundle parses, encrypted by
	/// ProjectUtil.EncryptBinary, from the current server list. While reload entries are pending,
	/// the version is written as 0 and each pending entry's length as 0. Errors are swallowed.
	/// </summary>
	public void WriteCRC() {
		try
		{
			long crc = ( mReloadList == null || mReloadList.Count <= 0 ? mCrcVersion : 0 );
			MemoryStream ms = new MemoryStream();
			using(StreamWriter sw = new StreamWriter(ms))
			{
				sw.WriteLine( crc.ToString() );
				sw.WriteLine( mAssetBundleList.Count.ToString() );
				foreach( AssetBundleInfo inf in mAssetBundleList.Values ) {
					int siz = ( mReloadList == null || !mReloadList.Contains( inf.name ) ? inf.len : 0 );
					sw.WriteLine( inf.name + " " + siz.ToString() + " " + inf.crc.ToString() );
				}
				sw.Flush();
				using(FileStream fs = new FileStream(BUNDLE_FOLDER_PATH + ORG, FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					
					byte[] bytes = ProjectUtil.EncryptBinary(ms.ToArray());
					fs.Write(bytes, 0, bytes.Length);
					fs.Flush();
					fs.Close ();
				}
				sw.Close();
			}
		} catch {
		}
	}
	/// <summary>
	/// Used when a single file loads while a first or reload list exists. It deletes the local copy
	/// if it fails the length and CRC check, and removes the file and its size from those lists, so
	/// the pass does not fetch it again and the reported sizes shrink.
	/// </summary>
	private void CheckAssetBundleBroken( AssetBundleInfo inf ) {
		string str = BUNDLE_FOLDER_PATH + inf.name;
		if(File.Exists(str)) {
			try {
				using(FileStream fs = new FileStream(str, FileMode.Open, FileAccess.Read))
				{
					byte[] b = new byte[fs.Length];
					fs.Read(b, 0, b.Length);
					fs.Close();
					if( b.Length == inf.len && CRC32.GetValue( b , 0 , b.Length ) == inf.crc ) {
						str = null;
					}
				}
			}catch{
			}
			if( string.IsNullOrEmpty(str) == false ) {
				try {
					File.Delete( str );
				} catch {
				}
			}
		}
		if( mFirstList != null && mFirstList.Contains(inf.name) == true ) {
			mFirstList.Remove(inf.name);
			mFirstSize -= inf.len;
		}
		if( mReloadList != null && mReloadList.Contains(inf.name) == true ) {
			mReloadList.Remove(inf.name);
			mReloadSize -= inf.len;
		}
	}

	/// <summary>
	/// Loader for ordinary bundles. It downloads the file if missing, opens it and loads its first
	/// asset, deleting the file and retrying after any failure until an object is obtained or a
	/// reboot occurs. Dependency bundles stay open in the entry; other bundles are closed once
	/// their asset has loaded, keeping the asset. Last, it decrements mLoading and fills the entry
	/// if the entry still exists.
	/// </summary>
	private System.Collections.IEnumerator LoadAssetBundleWWW( string file, bool dep ) {
		string key = Path.GetFileName(file).ToLower();
		if( mFirstList != null || mReloadList != null ){
			if( mAssetBundleList != null && mAssetBundleList.ContainsKey( key ) ) {
				CheckAssetBundleBroken( mAssetBundleList[key] );
			}
		}
		AssetBundle bdl = null;
		UnityEngine.Object obj = null;
		// Names on disk are lower case, except the manifest and movie/sound files, which keep
		// their case.
		string fn = file == mManifestName || isWWWonly(file) ? file : file.ToLower();
		string str = BUNDLE_FOLDER_PATH + fn;
		while(true) {
			if(!File.Exists(str)) {
				yield return StartCoroutine(LoadAssetBundleNet(fn,str));
				while( mAssetBundleNet.Contains(fn) ) {
					yield return null;
				}
			}
			if(mReboot == true) {
				break;
			}
			// Movie and sound files are only downloaded; their entry ends up loaded with a null
			// object.
			if( isWWWonly(file) ) {
				break;
			}
			AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(str);
			yield return abcr;
			while(abcr.isDone == false) {
				yield return abcr;
			}
			if(abcr.assetBundle != null) {
				var anm = abcr.assetBundle.GetAllAssetNames();
				// Only the first asset name is loaded, so each ordinary bundle is treated as one
				// main asset.
				AssetBundleRequest req = abcr.assetBundle.LoadAssetAsync( anm[0] );
				yield return req;
				while(req.isDone == false) {
					yield return req;
				}
				obj = req.asset;
				if( dep == true ) {
					bdl = abcr.assetBundle;
				} else {
					abcr.assetBundle.Unload(false);
					mUnload++;
					yield return abcr;
				}
				if( obj == null ) {
					mError = "バンドルロード失敗:" + file;
					Debug.LogWarning(mError);
				}
			} else {
				mError = "ファイルロード失敗:(" + str + ")";
				Debug.LogWarning(mError);
			}
			yield return null;
			if( obj == null ) {
				try {
					File.Delete( str );
				} catch {
				}
			} else {
				break;
			}
		}
		mLoading--;
		AssetBundleData data = null;
		if( mAssetBundleData.TryGetValue( key, out data ) == true ) {
			data.bdl = bdl;
			data.obj = obj;
			data.loaded = true;
		}
	}
	
	/// <summary>
	/// Loader for scenario files. The first request for a pack creates its mPackedData entry and
	/// downloads and opens the pack, retrying until it succeeds; later requests add a count and
	/// wait for the bundle. The file's asset is then found inside the pack by lower-case file name
	/// and loaded, and the entry keeps a reference to the shared bundle.
	/// </summary>
	private System.Collections.IEnumerator LoadPackedBundleWWW( string file, string pack ) {
		string key = Path.GetFileName(pack).ToLower();
		string fn = pack.ToLower();
		string str = BUNDLE_FOLDER_PATH + fn;
		string pdk = key;
		if( mPackedData.ContainsKey( pdk ) == false ) {
			mPackedData[pdk] = new AssetBundleData();
			mPackedData[pdk].bdl = null;
			mPackedData[pdk].obj = null;
			mPackedData[pdk].cnt = 1;
			mPackedData[pdk].loaded = false;
			if( mFirstList != null || mReloadList != null ){
				if( mAssetBundleList != null && mAssetBundleList.ContainsKey( key ) ) {
					CheckAssetBundleBroken( mAssetBundleList[key] );
				}
			}
			while( mPackedData[pdk].bdl == null ) {
				if(mReboot == true) {
					break;
				}
				if(!File.Exists(str)) {
					yield return StartCoroutine(LoadAssetBundleNet(fn,str));
					while( mAssetBundleNet.Contains(fn) ) {
						yield return null;
					}
				}
				AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(str);
				yield return abcr;
				while(abcr.isDone == false) {
					yield return abcr;
				}
				if(( mPackedData[pdk].bdl = abcr.assetBundle) == null) {
					mError = "ファイルロード失敗:(" + str + ")";
					Debug.LogWarning(mError);
					try {
						File.Delete( str );
					} catch {
					}
				}
			}
		} else {
			mPackedData[pdk].cnt++;
			// Waits for the first requester to open the pack; after a reboot it stops without a
			// bundle and the entry gets a null object.
			while( mPackedData[pdk] != null && mPackedData[pdk].bdl == null ) {
				if(mReboot == true) {
					break;
				}
				yield return null;
			}
		}
		AssetBundle bdl = null;
		UnityEngine.Object obj = null;
		key = Path.GetFileName(file).ToLower();
		if( mPackedData[pdk] != null && mPackedData[pdk].bdl != null ) {
			bdl = mPackedData[pdk].bdl;
			var anm = bdl.GetAllAssetNames();
			int i;
			for( i = 0; i < anm.Length; ++i ) {
				// Pack asset names are full paths, so the file name is matched as a substring
				// after the start, e.g. a path ending in /ep01.asset matches ep01.
				if( anm[i].IndexOf( key ) > 0 ) {
					break;
				}
			}
			if( i < anm.Length ) {
				AssetBundleRequest req = bdl.LoadAssetAsync( anm[i] );
				yield return req;
				while(req.isDone == false) {
					yield return req;
				}
				obj = req.asset;
			}
			if( obj == null ) {
				mError = "バンドルロード失敗:" + file;
				Debug.LogWarning(mError);
			}
		}
		mLoading--;
		AssetBundleData data = null;
		if( mAssetBundleData.TryGetValue( key, out data ) == true ) {
			data.bdl = bdl;
			data.obj = obj;
			data.loaded = true;
		}
	}

	/// <summary>
	/// Downloads fn from the bundle server to local path str and retries until it succeeds or a
	/// reboot or cancel occurs; offline it returns at once without registering. The name stays in
	/// mAssetBundleNet for the whole attempt. StartCoroutine runs the coroutine up to its first
	/// yield, so the name is registered before the caller checks the list.
	/// </summary>
	private System.Collections.IEnumerator LoadAssetBundleNet(string fn, string str)
	{

		if( DataManager.IsStateOffLine() == true ) {
			yield break;
		}

		mAssetBundleNet.Add(fn);

		while(true) {
			if(mReboot == true || mCancelAll == true) {
				break;
			}

			string err = null;
			long tim = System.DateTime.Now.Ticks;
			string url = AuthenticManager.GetInstance().AssetBundleServerBase;
			url += mManifestName + "/" + fn;
			// The tick-count query makes every request URL distinct.
			WWW www = new WWW(url + "?tim=" + tim.ToString());

			yield return null;
			int cnt = 0;
			while(www.isDone == false)
			{
				if(mReboot == true || mCancelAll == true) {
					cnt = -2;
					break;
				}
				// Each wait is timed from tim. After WWW_TIMEOUT seconds, the matching retry
				// dialog is shown and waited on if a server or first window is loaded, and the
				// timer restarts. cnt goes 1, 2, 3, and the third timeout ends this attempt with
				// cnt -1.
				long t = (System.DateTime.Now.Ticks - tim) / System.TimeSpan.TicksPerSecond;
				if(t > WWW_TIMEOUT)
				{
					mError = "TimeOut(" + url + ")";
					Debug.LogWarning(mError);

					if (SceneManager.GetInstance().IsLoadServerWindow())
					{
						if (!SceneManager.GetInstance().IsActiveServerWindow())
						{
							SceneManager.GetInstance().SetServerWindow(true, new ResponseStatus("通信エラー", "通信エラーです\n通信状況をご確認ください", ResponseStatus.ActionTypeMask.RETRY, 30002), null);
						}

						while (SceneManager.GetInstance().IsActiveServerWindow())
						{
							yield return null;
						}
					}
					else if (SceneManager.GetInstance().IsLoadFirstWindow())
					{
						if (!SceneManager.GetInstance().IsActiveFirstWindow())
						{
							SceneManager.GetInstance().SetFirstWindow(1);
						}

						while (SceneManager.GetInstance().IsActiveFirstWindow())
						{
							yield return null;

						}
					}

					//リトライ
					tim = System.DateTime.Now.Ticks;

					if(++cnt > 2) {
						cnt = -1;
						break;
					}
				}

				yield return null;
			}
			// cnt -1 (timeout) and -2 (reboot or cancel) both fail the attempt; the outer loop
			// then stops on reboot or cancel, or else sends a fresh request.
			if(cnt < 0) {
				err = "TimeOut(" + url + ")";
			} else if(string.IsNullOrEmpty(www.error))
			{
				string lpath = Path.GetDirectoryName(str);
				if(!Directory.Exists(lpath)) {
					try {
						Directory.CreateDirectory(lpath);
					} catch {
						err = "CreateDirectory(" + str + ")";
						// Negative tim values are error codes for the dialog below: -3 HTTP error,
						// -4 folder creation, -5 file creation, -6 write. The dialog shows them as
						// 30003 to 30006.
						tim = -4;
					}
					if( string.IsNullOrEmpty(err) == false ) {
						try {
							Directory.Delete(lpath,true);
						} catch {
						}
					}
					yield return null;
				}
				if( string.IsNullOrEmpty(err) == true ) {
					BinaryWriter bw = null;
					try {
						bw = new BinaryWriter(new FileStream(str,FileMode.Create,FileAccess.Write));
					} catch {
						err = "CreateFile(" + str + ")";
						tim = -5;
					}
					if( string.IsNullOrEmpty(err) == true ) {
						int idx = 0;
						int len = www.bytes.Length;
						// Writes in blocks of WRITE_SIZ KB, i.e. 1 MB, yielding between blocks; a
						// 2.5 MB file takes three writes over three frames.
						int siz = WRITE_SIZ * 1024;
						while( len > 0 ) {
							if( siz > len ) {
								siz = len;
							}
							try {
								bw.Write(www.bytes, idx, siz);
							} catch {
								err = "WriteFile(" + str + ")";
								tim = -6;
								break;
							}
							idx += siz;
							len -= siz;
							yield return null;
						}
						bw.Flush();
						bw.Close();
					}
					// A partial file is deleted on error, so later checks see it as missing rather
					// than broken.
					if( string.IsNullOrEmpty(err) == false ) {
						try {
							File.Delete( str );
						} catch {
						}
					}
					yield return null;
				}
				if( www.assetBundle != null ) {
					www.assetBundle.Unload(true);
					yield return null;
				}
			}else {
				err = new string(www.error.ToCharArray()) + "(" + url + ")";
				tim = -3;
			}
			if( string.IsNullOrEmpty(err) == true ) {
				break;
			}
			mError = err;
			Debug.LogWarning(mError);
			// Only coded errors show a dialog here, because a timeout already showed one in the
			// wait loop; the download is retried after the dialog closes.
			if( tim < 0 ) {
				if (SceneManager.GetInstance().IsLoadServerWindow())
				{
					if (!SceneManager.GetInstance().IsActiveServerWindow())
					{
						SceneManager.GetInstance().SetServerWindow(true, new ResponseStatus("通信エラー", "通信エラーです\n通信状況をご確認ください", ResponseStatus.ActionTypeMask.RETRY, 30000 - (int)tim), null);
					}

					while (SceneManager.GetInstance().IsActiveServerWindow())
					{
						yield return null;
					}
				}
				else if (SceneManager.GetInstance().IsLoadFirstWindow())
				{
					if (!SceneManager.GetInstance().IsActiveFirstWindow())
					{
						SceneManager.GetInstance().SetFirstWindow(1);
					}

					while (SceneManager.GetInstance().IsActiveFirstWindow())
					{
						yield return null;

					}
				}
			}
		}
		// Unregistering the name releases waiting callers and a download slot.
		mAssetBundleNet.RemoveAll(
			delegate (string r) {
				return r == fn;
			}
		);
	}

	/// <summary>
	/// Loader for Resources-listed files. It looks the file name up in the prefab list, then in the
	/// sound list, and loads Prefabs/ or Sounds/ plus the listed path asynchronously. With no
	/// result it logs and retries next frame until an object is found or a reboot occurs. Movie and
	/// sound paths stop at once with a null object.
	/// </summary>
	private System.Collections.IEnumerator LoadAssetBundleResources(string file)
	{
		string key = Path.GetFileName(file).ToLower();
		UnityEngine.Object obj = null;
		while(true) {
			if(mReboot == true) {
				break;
			}
			if( isWWWonly(file) ) {
				break;
			}
			if( obj == null && mResourcesPrefabsList != null ) {
				string str = null;
				if (mResourcesPrefabsList.TryGetValue( key , out str ) )
				{
					str = PREFAB_PATH + str;
					ResourceRequest req = Resources.LoadAsync (str);
					yield return req;
					while (req.isDone == false)
					{
						yield return req;
					}
					obj = req.asset;
				}
				yield return obj;
			}
			if( obj == null && mResourcesSoundsList != null ) {
				string str = null;
				if (mResourcesSoundsList.TryGetValue(key , out str ) )
				{
					str = SOUND_PATH + str;
					ResourceRequest req = Resources.LoadAsync (str);
					yield return req;
					while (req.isDone == false)
					{
						yield return req;
					}
					obj = req.asset;
				}
				yield return obj;
			}
			if( obj == null ) {
				Debug.LogWarning("リソースロード失敗:" + file);
			} else {
				break;
			}
		}

		mLoading--;
		AssetBundleData data = null;
		if( mAssetBundleData.TryGetValue( key, out data ) == true ) {
			data.obj = obj;
			data.loaded = true;
		}
	}
	//-------------------
	public long crcVersion {
		get {

			if( mCrcVersion > 0 ) {
				if( mReboot == true ) {
					return 0;
				}
				if( mManifest == null ) {
					return 0;
				}
			}
			return mCrcVersion;
		}
	}
	/// <summary>
	/// Lets UpdateAssetBundle begin the list check; after Reboot it must be called again.
	/// </summary>
	public void start() {
		mCrcVersion = 0;
	}

	/// <summary>
	/// Returns whether the first pass has files and reports its progress in load. While the pass
	/// awaits confirmation, calling this sets mCheckAll to 0, which is the confirmation
	/// UpdateAssetBundle waits for. Progress counts finished files over listed files: 10 files with
	/// mLoadAll 6 and 2 still downloading give 0.4. load is 1 when no pass exists.
	/// </summary>
	public bool IsFirstLoadAssetBundle( ref float load ) {
		load = 1;
		if( mFirstList == null ){
			return false;
		}
		load = 0;
		if( mFirst == true ) {
			mCheckAll = 0;
		} else if( mFirstList != null && mFirstList.Count > 0 && mLoadAll >= 0 ) {
			load = ((float)(mLoadAll - mAssetBundleNet.Count) / (float)mFirstList.Count );
		}
		return ( mFirstList.Count > 0 );
	}
	public long GetFirstAssetSize() {
		return mFirstSize;
	}

	/// <summary>
	/// The same handshake and progress for the reload pass: calling it while mReload is set
	/// confirms the pass.
	/// </summary>
	public bool IsReloadAssetBundle( ref float load ) {
		load = 1;
		if( mReloadList == null ){
			return false;
		}
		load = 0;
		if( mReload == true ) {
			mCheckAll = 0;
		} else if( mReloadList != null && mReloadList.Count > 0 && mLoadAll >= 0 ) {
			load = ((float)(mLoadAll - mAssetBundleNet.Count) / (float)mReloadList.Count );
		}
		return ( mReloadList.Count > 0 );
	}
	public long GetReloadAssetSize() {
		return mReloadSize;
	}
	/// <summary>
	/// Total length in bytes of all listed bundles; mAssetBundleList must be non-null.
	/// </summary>
	public long GetLoadAllAssetSize() {
		long size = 0;
		foreach( AssetBundleInfo inf in mAssetBundleList.Values ) {
			size += inf.len;
		}
		return size;
	}
	/// <summary>
	/// Paths starting with the movie or sound folder are only downloaded as files and never opened
	/// as bundles.
	/// </summary>
	private bool isWWWonly( string file ) {
		return file.IndexOf( MOVIE_PATH ) == 0 || file.IndexOf( SOUND_PATH ) == 0;
	}
	/// <summary>
	/// Queues a request for file under owner own, or extends an existing one. Files outside the
	/// movie and sound folders must be in the server list (a scenario file through its pack) or in
	/// a Resources list, or the request is refused with a warning. A new request starts at pri + 1,
	/// so the check below always lowers it to pri and clears the sort. An existing request gains
	/// another owner entry, so each call needs its own UnloadAssetBundle.
	/// </summary>
	public void LoadAssetBundle( string file, OWNER own, int pri ) {
		string key = Path.GetFileName(file).ToLower();
		if(string.IsNullOrEmpty(key)) {
			mError = "アセット名がＮＵＬＬです";
			Debug.LogError(mError);
			return;
		}
		if( isWWWonly(file) == false ) {
			bool list = false;
			if( mManifest != null && mAssetBundleList != null ) {
				if( file.IndexOf( SCENARIO_PATH ) == 0 ) {
					foreach( string spk in SCENARIO_PACK ) {
						if( file.IndexOf( spk ) == 0 ) {
							if( mAssetBundleList.ContainsKey( Path.GetFileName(spk).ToLower() ) ) {
								list = true;
							}
							break;
						}
					}
				} else if( mAssetBundleList.ContainsKey( key ) ) {
					list = true;
				}
			}
			if( list == false && mResourcesPrefabsList != null && mResourcesPrefabsList.ContainsKey( key ) ) {
				list = true;
			}
			if( list == false && mResourcesSoundsList != null && mResourcesSoundsList.ContainsKey( key ) ) {
				list = true;
			}
			if( list == false ) {
				mError = "アセットが存在しません:" + file;
				Debug.LogWarning(mError);
				return;
			}
		}
		AssetBundleLoad val = null;
		if( !mAssetBundleLoad.TryGetValue( key, out val ) ) {
			val = new AssetBundleLoad();
			val.file = file;
			val.bdl = null;
			val.dep = null;
			val.own = new List<OWNER>();
			val.pri = pri + 1;
			mAssetBundleLoad.Add( key, val );
		}
		val.own.Add( own );
		if( val.pri > pri ) {
			val.pri = pri;
			mAssetBundleSort = null;
		}
	}
	/// <summary>
	/// Requests every bundle whose name starts with the lower-cased path plus "/", and every
	/// Resources-listed path starting with path plus "/", matched case-sensitively. When nothing
	/// matches, it loads the folder with Resources.LoadAll and registers each object, keyed by its
	/// name, as a request with an entry that is already loaded.
	/// </summary>
	public void LoadAssetBundleAll( string path, OWNER own, int pri ) {
		List<string> circle = new List<string>();
		if( mManifest != null && mAssetBundleList != null ) {
			string str = path.ToLower() + "/";
			foreach( AssetBundleInfo inf in mAssetBundleList.Values ) {
				if( inf.name.IndexOf( str ) == 0 ) {
					circle.Add(inf.name);
				}
			} 
		}
		if( mResourcesPrefabsList != null ) {
			string str = path + "/";
			foreach( string lst in mResourcesPrefabsList.Values ) {
				if( lst.IndexOf( str ) == 0 ) {
					circle.Add(lst);
				}
			}
		}
		if( mResourcesSoundsList != null ) {
			string str = path + "/";
			foreach( string lst in mResourcesSoundsList.Values ) {
				if( lst.IndexOf( str ) == 0 ) {
					circle.Add(lst);
				}
			}
		}
		if(circle.Count <= 0) {
			UnityEngine.Object[] objs = Resources.LoadAll( PREFAB_PATH + path + "/" );
			foreach( UnityEngine.Object o in objs ) {
				string key = o.name.ToLower();
				AssetBundleLoad val = null;
				if( !mAssetBundleLoad.TryGetValue( key, out val ) ) {
					val = new AssetBundleLoad();
					val.file = path + "/" + o.name;

					val.bdl = null;
					val.dep = null;
					val.own = new List<OWNER>();
					val.pri = pri + 1;
					mAssetBundleLoad.Add( key, val );
					AssetBundleData data = null;
					if( mAssetBundleData.TryGetValue( key, out data ) ) {
						data.cnt++;
					} else {
						data = new AssetBundleData();
						data.bdl = null;
						data.obj = o;
						data.cnt = 1;
						data.loaded = true;
						mAssetBundleData.Add( key, data );
					}
					val.bdl = data;
				}
				val.own.Add( own );
				if( val.pri > pri ) {
					val.pri = pri;
					mAssetBundleSort = null;
				}
			}
		}
		if(circle.Count > 0) {
			foreach(string load in circle) {
				LoadAssetBundle( load, own, pri);
			}
		} else {
			mError = "全ロードリクエスト失敗:" + path;
			Debug.LogWarning(mError);
		}
	}
	/// <summary>
	/// Only raises the flag; UpdateAssetBundle performs the reset once loads and passes have
	/// stopped.
	/// </summary>
	public void Reboot() {
		mReboot = true;
	}
	/// <summary>
	/// Requests a full check followed by downloads of missing files; UpdateAssetBundle runs
	/// check-all first and load-all after it.
	/// </summary>
	public void CheckLoadAllAssetBundle() {
		mCheckAll = 0;
		mLoadAll = 0;
		mError = string.Empty;
	}
	public void CancelAllAssetBundle() {
		mCancelAll = true;
	}
	/// <summary>
	/// True while either pass is requested or running. check and load are fractions of the list, or
	/// -1 for an idle pass, no list, or a pending reload list. E.g. with 200 listed, mLoadAll 50
	/// and 3 still downloading, load is (50 - 3) / 200 = 0.235.
	/// </summary>
	public bool IsCheckLoadAllAssetBundle(ref float check, ref float load) {
		check = -1;
		load = -1;
		if( mCheckAll >= 0 || mLoadAll >= 0 ) {
			if( mAssetBundleList != null && mAssetBundleList.Count > 0 && mReloadList == null ) {
				if( mCheckAll < 0 || mCheckAll > mAssetBundleList.Count ) {
					check = -1;
				} else {
					check = (float)mCheckAll / (float)mAssetBundleList.Count;
				}
				if( mLoadAll < 0 || mLoadAll > mAssetBundleList.Count ) {
					load = -1;
				} else {
					load = (float)(mLoadAll - mAssetBundleNet.Count) / (float)mAssetBundleList.Count;
				}
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Only waiting requests (pri &gt;= 0) change; started ones keep -1. Unlike LoadAssetBundle,
	/// this can also raise the number.
	/// </summary>
	public void ChangeLoadAssetBundlePriority( string file, int pri ) {
		string key = Path.GetFileName(file).ToLower();
		AssetBundleLoad val = null;
		if( mAssetBundleLoad.TryGetValue( key, out val ) && val.pri >= 0 ) {
			val.pri = pri;
			mAssetBundleSort = null;
		}
	}
	public void ChangeLoadAssetBundlePriority( OWNER own, int pri ) {
		foreach(AssetBundleLoad val in mAssetBundleLoad.Values) {
			if(val.own.Contains( own ) && val.pri >= 0 ) {
				val.pri = pri;
				mAssetBundleSort = null;
			}
		}
	}
	/// <summary>
	/// Removes owner own from one request, or from every request when file is null or empty; with
	/// dep false, requests that have dependencies are left alone. For one file a single owner entry
	/// is removed, while the all-files form removes every entry for own. UpdateAssetBundle drops a
	/// request once its owner list is empty.
	/// </summary>
	public void UnloadAssetBundle( string file, OWNER own, bool dep  ) {
		if(string.IsNullOrEmpty(file)) {
			foreach(KeyValuePair<string, AssetBundleLoad> kvp in mAssetBundleLoad) {
				if(dep == true || kvp.Value.dep == null || kvp.Value.dep.Length <= 0 ) {
					kvp.Value.own.RemoveAll(
						delegate(OWNER r) { 
							return r == own;
						}
					);
				}
			}
		} else {
			string key = Path.GetFileName(file).ToLower();
			AssetBundleLoad val = null;
			if( mAssetBundleLoad.TryGetValue( key, out val ) ) {
				if(dep == true || val.dep == null || val.dep.Length <= 0 ) {
					val.own.Remove( own );
				}
			}
		}
	}

	/// <summary>
	/// With no file, reports whether any loader is in flight. For a file, returns false if it was
	/// never requested, and true if its entry or any dependency entry is missing or not loaded yet.
	/// </summary>
	public bool IsLoadingAssetBundle( string file ) {
		if(string.IsNullOrEmpty(file)) {
			return mLoading > 0;
		} else {
			string key = Path.GetFileName(file).ToLower();
			AssetBundleLoad load = null;
			if( mAssetBundleLoad.TryGetValue( key, out load ) ) {
				AssetBundleData data = null;
				if(mAssetBundleData.TryGetValue( key, out data ) ) {
					if( data.loaded == false ) {
						return true;
					} if( load.dep != null ) {
						foreach(string d in load.dep) {
							string dkey = Path.GetFileName(d).ToLower();
							if(mAssetBundleData.TryGetValue( dkey, out data ) ) {
								if( data.loaded == false ) {
									return true;
								}
							} else {
								return true;
							}
						}
					}
					return false;
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
	}
	/// <summary>
	/// True if any request held by own is not yet attached, has an unloaded entry, or has a
	/// dependency that is missing or unloaded.
	/// </summary>
	public bool IsLoadingAssetBundle( OWNER own ) {
		bool yet = false;
		foreach(AssetBundleLoad load in mAssetBundleLoad.Values) {
			if(load.own.Contains( own )) {
				if( load.bdl == null || load.bdl.loaded == false ) {
					yet = true;
					break;
				} else if( load.dep != null ) {
					foreach(string d in load.dep) {
						string dkey = Path.GetFileName(d).ToLower();
						AssetBundleData data = null;
						if(mAssetBundleData.TryGetValue( dkey, out data ) ) {
							if( data.loaded == false ) {
								yet = true;
								break;
							}
						} else {
							yet = true;
							break;
						}
					}
				}
			}
		}
		return yet;
	}

	/// <summary>
	/// True only for a requested file whose entry and every dependency entry have loaded; a loaded
	/// entry with a null object still counts.
	/// </summary>
	public bool IsLoadedAssetBundle( string file ) {
		string key = Path.GetFileName(file).ToLower();
		AssetBundleLoad load = null;
		if( mAssetBundleLoad.TryGetValue( key, out load ) ) {
			AssetBundleData data = null;
			if(mAssetBundleData.TryGetValue( key, out data ) && data.loaded == true ) {

				if( load.dep != null ) {
					foreach(string d in load.dep) {
						string dkey = Path.GetFileName(d).ToLower();
						if(mAssetBundleData.TryGetValue( dkey, out data ) ) {
							if( data.loaded == false ) {
								return false;
							}
						} else {
							return false;
						}
					}
				}
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	/// <summary>
	/// Returns the loaded object, or null while loading, after release, and for movie or sound
	/// files.
	/// </summary>
	public UnityEngine.Object GetAssetBundle( string file ) {
		string key = Path.GetFileName(file).ToLower();
		AssetBundleData data = null;
		if( mAssetBundleData.TryGetValue( key, out data ) ) {
			return data.obj;
		}
		return null;
	}
	/// <summary>
	/// The opening movie resolves to its bare file name, matching the copy StreamingAssetsDataCopy
	/// puts at the root of persistentDataPath. Other names resolve into the downloaded movie
	/// folder, e.g. ending gives BUNDLE_FOLDER_PATH plus the movie folder plus ending.usm.
	/// </summary>
	public string GetMoviePath( string nam ) {
		string file = nam + MOVIE_EXT;
		if( nam != MOVIE_OPENING ) {
			file = MOVIE_PATH + file;
			file = BUNDLE_FOLDER_PATH + file;
		}
		return file;
	}
	/// <summary>
	/// Names in the Resources sound list, as given or with .acb or .awb, resolve to the relative
	/// Sounds/ path; other names resolve to the downloaded copy under the bundle folder.
	/// </summary>
	public string GetSoundPath( string nam ) {
		string res = SOUND_PATH + nam;
		if( mResourcesSoundsList != null ) {
			if( mResourcesSoundsList.ContainsKey(nam.ToLower() + SOUND_ACB) || 
				mResourcesSoundsList.ContainsKey(nam.ToLower() + SOUND_AWB) || 
				mResourcesSoundsList.ContainsKey(nam.ToLower()) ) {
				res = SOUND_PATH + nam;
			} else {
				res = BUNDLE_FOLDER_PATH + res;
			}
		} else {
			res = BUNDLE_FOLDER_PATH + res;
		}
		return res;
	}

	/// <summary>
	/// Always starts the Resources load, and also the bundle load unless resource-only; poll
	/// IsLoadingCharBattleDatas, then call SetCharBattleDatas.
	/// </summary>
	public void LoadCharBattleDatas(bool _LoadResourceOnlyFlg) {

		if (_LoadResourceOnlyFlg == false) {
			StartCoroutine(LoadCharBattleDatasWWW());
		}
		StartCoroutine(LoadCharBattleDatasResources());
	}
	/// <summary>
	/// Matches the lower-cased file name of the pack path against the server list; mAssetBundleList
	/// must be non-null.
	/// </summary>
	private bool ExistenceAssetBundle( string _CheckString ) {
		string key = _CheckString.ToLower();
		string str = BUNDLE_FOLDER_PATH + key;
		return mAssetBundleList.ContainsKey( Path.GetFileName(str).ToLower() );
	}
	/// <summary>
	/// Substring match of the pack path against every listed prefab path.
	/// </summary>
	private bool ExistenceResource(string _CheckString)
	{
		bool flg = false;
		if (mResourcesPrefabsList != null)
		{
			foreach (string f in mResourcesPrefabsList.Values)
			{
				if (f.IndexOf(_CheckString) >= 0)
				{
					flg = true;
					break;
				}
			}
		}

		return flg;
	}

	private static UnityEngine.Object[] mCharBattleDatas = null;
	private static UnityEngine.Object[] mResourceCharBattleDatas = null;
	/// <summary>
	/// Downloads and opens the data pack, loads all its assets and closes the bundle while keeping
	/// them. An empty result deletes the file and retries until assets load or a reboot occurs. The
	/// array stays null when the pack is not in the server list.
	/// </summary>
	private IEnumerator LoadCharBattleDatasWWW() {
		
		mCharBattleDatas = null;
		UnityEngine.Object[] obj = null;
		string fn = AssetManager.DATA_PACK.ToLower();
		string str = BUNDLE_FOLDER_PATH + fn;
		if( ExistenceAssetBundle( AssetManager.DATA_PACK ) == true ) {
			while(true) {
				if(!File.Exists(str)) {
					yield return StartCoroutine(LoadAssetBundleNet(fn,str));
					while( mAssetBundleNet.Contains(fn) ) {
						yield return null;
					}
				}
				if(mReboot == true) {
					break;
				}
				if(File.Exists(str)) {
					AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(str);
					yield return abcr;
					while(abcr.isDone == false) {
						yield return abcr;
					}
					if(abcr.assetBundle != null) {
						AssetBundleRequest req = abcr.assetBundle.LoadAllAssetsAsync();
						yield return req;
						while(req.isDone == false) {
							yield return req;
						}
						obj = req.allAssets;
						abcr.assetBundle.Unload(false);
						mUnload++;
						yield return abcr;
						if(obj == null || obj.Length <= 0) {
							mError = "バンドルロード失敗:" + AssetManager.DATA_PACK;
							Debug.LogWarning(mError);
						}
					} else {
						mError = "ファイルロード失敗:(" + str + ")";
						Debug.LogWarning(mError);
					}
					yield return null;
				}
				if( obj == null || obj.Length <= 0 ) {
					try {
						File.Delete( str );
					} catch {
					}
				} else {
					break;
				}
			}
			mCharBattleDatas = obj;
		}
	}
	/// <summary>
	/// Loads the data folder from Resources when a listed prefab path contains it, retrying each
	/// frame while the result is empty.
	/// </summary>
	private IEnumerator LoadCharBattleDatasResources() {
		mResourceCharBattleDatas = null;
		if (this.ExistenceResource(DATA_PACK) == true)
		{
			while (true)
			{
				if (mReboot == true)
				{
					break;
				}
				if (mResourceCharBattleDatas == null || mResourceCharBattleDatas.Length <= 0)
				{
					mResourceCharBattleDatas = Resources.LoadAll(PREFAB_PATH + DATA_PACK);
					yield return mResourceCharBattleDatas;
				}
				if (mResourceCharBattleDatas == null || mResourceCharBattleDatas.Length <= 0)
				{
					Debug.LogWarning("リソースロード失敗:" + DATA_PACK);
				}
				else
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Applies the Resources data first, then the bundle data, and clears each object after use.
	/// With coroutines, ten objects are applied per frame, and the bundle coroutine first waits for
	/// the Resources one, so bundle data is always applied after Resources data.
	/// </summary>
	public void SetCharBattleDatas() {
		if (mResourceCharBattleDatas != null) {
			if(UseCharBattleCoroutine()) {
				mResourceCharBattleDatasCoroutine = StartCoroutine(SetResourceCharBattleDatasCoroutine());
				// StartCoroutine runs the coroutine up to its first yield. If it finished there,
				// it has already nulled the array and its handle, and assigning the handle
				// afterwards would leave the bundle coroutine waiting forever, so the handle is
				// cleared.
				if (mResourceCharBattleDatas == null) {
					mResourceCharBattleDatasCoroutine = null;
				}
			} else {
				for (int i = 0; i < mResourceCharBattleDatas.Length; i++) {
					if(mResourceCharBattleDatas[i] == null) {
						continue;
					}
					SetCharBattleDatasInternal((GameObject)mResourceCharBattleDatas[i]);
					mResourceCharBattleDatas[i] = null;
				}
				mResourceCharBattleDatas = null;
			}
		}
		if (mCharBattleDatas != null) {
			if(UseCharBattleCoroutine()) {
				mCharBattleDatasCoroutine = StartCoroutine(SetCharBattleDatasCoroutine());
			} else {
				for (int i = 0; i < mCharBattleDatas.Length; i++) {
					if(mCharBattleDatas[i] == null) {
						continue;
					}
					SetCharBattleDatasInternal((GameObject)mCharBattleDatas[i]);
					mCharBattleDatas[i] = null;
				}
				mCharBattleDatas = null;
			}
		}
	}

	private static Coroutine mCharBattleDatasCoroutine = null;
	private static Coroutine mResourceCharBattleDatasCoroutine = null;
	private IEnumerator SetCharBattleDatasCoroutine() {
		int nn = 10;
		while(mResourceCharBattleDatasCoroutine != null || mResourceCharBattleDatas != null) {
			yield return null;
		}
		for (int i = 0; i < mCharBattleDatas.Length; i++) {
			if(mCharBattleDatas[i] == null) {
				continue;
			}
			SetCharBattleDatasInternal((GameObject)mCharBattleDatas[i]);
			mCharBattleDatas[i] = null;
			if(--nn <= 0) {
				nn = 10;
				yield return null;
			}
		}
		mCharBattleDatas = null;
		mCharBattleDatasCoroutine = null;
		Debug.Log ("SetCharBattleDatas: finish");
	}
	private IEnumerator SetResourceCharBattleDatasCoroutine() {
		int nn = 10;
		for (int i = 0; i < mResourceCharBattleDatas.Length; i++) {
			if(mResourceCharBattleDatas[i] == null) {
				continue;
			}
			SetCharBattleDatasInternal((GameObject)mResourceCharBattleDatas[i]);
			mResourceCharBattleDatas[i] = null;
			if(--nn <= 0) {
				nn = 10;
				yield return null;
			}
		}
		mResourceCharBattleDatas = null;
		mResourceCharBattleDatasCoroutine = null;
		Debug.Log ("SetResourceCharBattleDatas: finish");
	}
	
	/// <summary>
	/// Hands one data object to its table by the first matching component, in this order; objects
	/// with none of them are ignored.
	/// </summary>
	private void SetCharBattleDatasInternal( GameObject obj ) {
		CbDatasChar cbc = obj.GetComponent<CbDatasChar>();
		if(cbc != null) {
			CharBattleUtil.SetDatasChar(cbc);
		} else {
			CbDatasWave cbw = obj.GetComponent<CbDatasWave>();
			if(cbw != null) {
				CharBattleUtil.SetDatasWave(cbw);
			} else {
				CharBaseData cbd = obj.GetComponent<CharBaseData>();
				if(cbd != null) {
					CharUtil.SetCharaBaseData(cbd);
				} else {
					CbDatasStage cbs = obj.GetComponent<CbDatasStage>();
					if(cbs != null) {
						CharBattleUtil.SetDatasStage(cbs);
					} else {
						MediumData mmd = obj.GetComponent<MediumData>();
						if(mmd != null) {
							CharUtil.SetCharaBaseData(mmd);
						} else {
							PvpMediumData pmd = obj.GetComponent<PvpMediumData>();
							if(pmd != null) {
								CharUtil.SetCharaBaseData(pmd);
							} else {
								PvpAbilityData pad = obj.GetComponent<PvpAbilityData>();
								if( pad != null ) {
									DataManager.GetItemTable().SetPvpAbility( pad.param );
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// True while a source that exists for DATA_PACK still has no array.
	/// </summary>
	public bool IsLoadingCharBattleDatas(bool _LoadResourceOnlyFlg) {
		string fn = AssetManager.DATA_PACK;
		if( _LoadResourceOnlyFlg == false ) {
			return (mCharBattleDatas == null && ExistenceAssetBundle(fn)) || 
				(ExistenceResource(fn) && mResourceCharBattleDatas == null);
		} else {
			return (ExistenceResource(fn) && mResourceCharBattleDatas == null);
		}
	}
	/// <summary>
	/// Takes the first object named inName out of both arrays and clears both slots, so
	/// SetCharBattleDatas skips them; the bundle object is returned in preference to the Resources
	/// one.
	/// </summary>
	public UnityEngine.Object GetCharBattleDataObject(string inName) {
		UnityEngine.Object obj = null;

		if (mCharBattleDatas != null) {
			int i = System.Array.FindIndex<UnityEngine.Object>(mCharBattleDatas,
				item=>item != null && item.name == inName);

			if(i >= 0 && i < mCharBattleDatas.Length) {
				UnityEngine.Object tmp = mCharBattleDatas[i];
				mCharBattleDatas[i] = null;
				obj = tmp;
			}
		}
		if(mResourceCharBattleDatas != null) {
			int i=System.Array.FindIndex<UnityEngine.Object>(mResourceCharBattleDatas,
				item=>item != null && item.name == inName);

			if(i >= 0 && i < mResourceCharBattleDatas.Length) {
				UnityEngine.Object tmp = mResourceCharBattleDatas[i];
				mResourceCharBattleDatas[i] = null;
				if(obj == null) {
					obj = tmp;
				}
			}
		}
		return obj;
	}
	
	/// <summary>
	/// Reads the id from the first of four data components present; objects without any of them
	/// give CharBaseData.CHAR_ID_INVALID.
	/// </summary>
	private int GetObjId( UnityEngine.Object inObj ) {
		if(inObj != null) {
			GameObject obj = (GameObject)inObj;
			if(obj.GetComponent<CharBaseData>() != null) {
				return obj.GetComponent<CharBaseData>().id;
			} else if(obj.GetComponent<MediumData>() != null) {
				return obj.GetComponent<MediumData>().id;
			} else if(obj.GetComponent<PvpMediumData>() != null) {
				return obj.GetComponent<PvpMediumData>().id;
			} else if(obj.GetComponent<PvpAbilityData>() != null) {
				return obj.GetComponent<PvpAbilityData>().param.itemId;
			}
		} 
		return CharBaseData.CHAR_ID_INVALID;
	}

	/// <summary>
	/// The same take-out rule as the name lookup, matching by GetObjId.
	/// </summary>
	public UnityEngine.Object GetCharBattleDataObject(int inId) {
		UnityEngine.Object obj = null;
		if (mCharBattleDatas != null) {
			int i = System.Array.FindIndex<UnityEngine.Object>(mCharBattleDatas,
				item=>GetObjId(item) == inId);
				
			if(i >= 0 && i < mCharBattleDatas.Length) {
				UnityEngine.Object tmp = mCharBattleDatas[i];
				mCharBattleDatas[i] = null;
				obj = tmp;
			}
		}
		if(mResourceCharBattleDatas != null) {
			int i=System.Array.FindIndex<UnityEngine.Object>(mResourceCharBattleDatas,
				item=>GetObjId(item) == inId);
				
			if(i >= 0 && i < mResourceCharBattleDatas.Length) {
				UnityEngine.Object tmp = mResourceCharBattleDatas[i];
				mResourceCharBattleDatas[i] = null;
				if(obj == null) {
					obj = tmp;
				}
			}
		}
		return obj;
	}

	/// <summary>
	/// Same pattern as LoadCharBattleDatas, for SKILL_PACK; follow with IsLoadingCharBattleSkill
	/// and SetCharBattleSkill.
	/// </summary>
	public void LoadCharBattleSkill(bool _LoadResourceOnlyFlg) {

		if (_LoadResourceOnlyFlg == false) {
			StartCoroutine(LoadCharBattleSkillWWW());
		}
		StartCoroutine(LoadCharBattleSkillResources());
	}

	private static UnityEngine.Object[] mCharBattleSkill = null;
	private static UnityEngine.Object[] mResourceCharBattleSkill = null;
	/// <summary>
	/// Loads each SKILL_PACK bundle in turn with the same download, open and retry steps as the
	/// data pack, and concatenates all their assets.
	/// </summary>
	private IEnumerator LoadCharBattleSkillWWW() {
		mCharBattleSkill = null;
		List<UnityEngine.Object> list = new List<UnityEngine.Object>();
		foreach( string skl in AssetManager.SKILL_PACK ) {
			if(mReboot == true) {
				break;
			}
			UnityEngine.Object[] obj = null;
			string fn = skl.ToLower();
			string str = BUNDLE_FOLDER_PATH + fn;
			if( ExistenceAssetBundle( skl ) == true ) {
				while(true) {
					if(!File.Exists(str)) {
						yield return StartCoroutine(LoadAssetBundleNet(fn,str));
						while( mAssetBundleNet.Contains(fn) ) {
							yield return null;
						}
					}
					if(mReboot == true) {
						break;
					}
					if(File.Exists(str)) {
						AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(str);
						yield return abcr;
						while(abcr.isDone == false) {
							yield return abcr;
						}
						if(abcr.assetBundle != null) {
							AssetBundleRequest req = abcr.assetBundle.LoadAllAssetsAsync();
							yield return req;
							while(req.isDone == false) {
								yield return req;
							}
							obj = req.allAssets;
							abcr.assetBundle.Unload(false);
							mUnload++;
							yield return abcr;
							if(obj == null || obj.Length <= 0) {
								mError = "バンドルロード失敗:" + skl;
								Debug.LogWarning(mError);
							}
						} else {
							mError = "ファイルロード失敗:(" + str + ")";
							Debug.LogWarning(mError);
						}
						yield return null;
					}
					if( obj == null || obj.Length <= 0 ) {
						try {
							File.Delete( str );
						} catch {
						}
					} else {
						break;
					}
				}
				list.AddRange (obj);
			}
		}
		mCharBattleSkill = list.ToArray ();
	}

	/// <summary>
	/// Loads each SKILL_PACK folder that a listed prefab path contains from Resources, retrying
	/// while empty, and concatenates the results.
	/// </summary>
	private IEnumerator LoadCharBattleSkillResources() {
		mResourceCharBattleSkill = null;
		List<UnityEngine.Object> list = new List<UnityEngine.Object>();
		foreach( string skl in AssetManager.SKILL_PACK ) {
			if(mReboot == true) {
				break;
			}
			UnityEngine.Object[] obj = null;
			if (ExistenceResource(skl) == true)
			{
				while (true)
				{
					if (mReboot == true)
					{
						break;
					}
					if (obj == null || obj.Length <= 0)
					{
						obj = Resources.LoadAll(PREFAB_PATH + skl);
						yield return obj;
					}
					if (obj == null || obj.Length <= 0)
					{
						Debug.LogWarning("リソースロード失敗:" + skl);
					}
					else
					{
						break;
					}
				}
				list.AddRange (obj);
			}
		}
		mResourceCharBattleSkill = list.ToArray ();
	}

	/// <summary>
	/// Same order and per-frame batching as SetCharBattleDatas, passing each object to
	/// CharBattleUtil.SetSkill.
	/// </summary>
	public void SetCharBattleSkill() {
		if (mResourceCharBattleSkill != null) {
			if(UseCharBattleCoroutine()) {
				mResourceCharBattleSkillCoroutine = StartCoroutine(SetResourceCharBattleSkillCoroutine());
				// Same reason as in SetCharBattleDatas: a coroutine that finished before its first
				// yield would otherwise leave a stale handle that blocks the bundle coroutine.
				if (mResourceCharBattleSkill == null) {
					mResourceCharBattleSkillCoroutine = null;
				}
			} else {
				for (int i = 0; i < mResourceCharBattleSkill.Length; i++) {
					if(mResourceCharBattleSkill[i] == null) {
						continue;
					}
					CharBattleUtil.SetSkill(mResourceCharBattleSkill[i]);
					mResourceCharBattleSkill[i] = null;
				}
				mResourceCharBattleSkill = null;
			}
		}
		if (mCharBattleSkill != null) {
			if(UseCharBattleCoroutine()) {
				mCharBattleSkillCoroutine = StartCoroutine(SetCharBattleSkillCoroutine());
			} else {
				for (int i = 0; i < mCharBattleSkill.Length; i++) {
					if(mCharBattleSkill[i] == null) {
						continue;
					}
					CharBattleUtil.SetSkill(mCharBattleSkill[i]);
					mCharBattleSkill[i] = null;
				}
				mCharBattleSkill = null;
			}
		}
	}
	private static Coroutine mCharBattleSkillCoroutine = null;
	private static Coroutine mResourceCharBattleSkillCoroutine = null;
	/// <summary>
	/// Waits until the Resources skill coroutine is done, then applies ten objects per frame.
	/// </summary>
	private IEnumerator SetCharBattleSkillCoroutine() {
		int nn = 10;
		while(mResourceCharBattleSkillCoroutine != null || mResourceCharBattleSkill != null) {
			yield return null;
		}

		for (int i = 0; i < mCharBattleSkill.Length; i++) {
			if(mCharBattleSkill[i] == null) {
				continue;
			}
			CharBattleUtil.SetSkill(mCharBattleSkill[i]);
			mCharBattleSkill[i] = null;
			if(--nn <= 0) {
				nn = 10;
				yield return null;
			}
		}
		mCharBattleSkill = null;
		mCharBattleSkillCoroutine = null;
		Debug.Log ("SetCharBattleSkill: finish");
	}
	private IEnumerator SetResourceCharBattleSkillCoroutine() {
		int nn = 10;
		for (int i = 0; i < mResourceCharBattleSkill.Length; i++) {
			if(mResourceCharBattleSkill[i] == null) {
				continue;
			}
			CharBattleUtil.SetSkill(mResourceCharBattleSkill[i]);
			mResourceCharBattleSkill[i] = null;
			if(--nn <= 0) {
				nn = 10;
				yield return null;
			}
		}
		mResourceCharBattleSkill = null;
		mResourceCharBattleSkillCoroutine = null;
		Debug.Log ("mResourceCharBattleSkill: finish");
	}

	/// <summary>
	/// True while either source has at least one skill pack available and its array is still null.
	/// </summary>
	public bool IsLoadingCharBattleSkill(bool _LoadResourceOnlyFlg) {
		bool flgAssetBundle = false;
		bool flgResources = false;
		foreach( string skl in AssetManager.SKILL_PACK ) {
			if( ExistenceAssetBundle( skl ) == true )		{	flgAssetBundle = true;	}
			if( ExistenceResource( skl ) == true )			{	flgResources = true;	}
		}
		if( _LoadResourceOnlyFlg == false ) {
			return (mCharBattleSkill == null && flgAssetBundle) || 
				(mResourceCharBattleSkill == null && flgResources );
		} else {
			return (mResourceCharBattleSkill == null && flgResources );
		}
	}

	/// <summary>
	/// Same take-out rule as GetCharBattleDataObject, over the skill arrays.
	/// </summary>
	public UnityEngine.Object GetCharBattleSkillObject(string inName) {
		UnityEngine.Object obj = null;

		if (mCharBattleSkill != null) {
			int i = System.Array.FindIndex<UnityEngine.Object>(mCharBattleSkill,
				item=>item != null && item.name == inName);

			if(i >= 0 && i < mCharBattleSkill.Length) {
				UnityEngine.Object tmp = mCharBattleSkill[i];
				mCharBattleSkill[i] = null;
				obj = tmp;
			}
		}
		if(mResourceCharBattleSkill != null) {
			int i=System.Array.FindIndex<UnityEngine.Object>(mResourceCharBattleSkill,
				item=>item != null && item.name == inName);

			if(i >= 0 && i < mResourceCharBattleSkill.Length) {
				UnityEngine.Object tmp = mResourceCharBattleSkill[i];
				mResourceCharBattleSkill[i] = null;
				if(obj == null) {
					obj = tmp;
				}
			}
		}
		return obj;
	}

	/// <summary>
	/// Data is applied within one frame at quality level 0 or when the close-mode state is not IN_SERVICE.
	/// </summary>
	private bool UseCharBattleCoroutine() {
		if(QualitySettings.GetQualityLevel() == 0) {
			return false;
		}
		if(DataManager.GetCloseModeState().GetState() != DataManager.CloseModeState.STATE.IN_SERVICE) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Stops all four apply coroutines and drops their arrays and handles, discarding anything not
	/// yet applied; the reboot step calls it.
	/// </summary>
	public void StopCharBattleCoroutine() {
		if(mCharBattleDatasCoroutine != null) {
			StopCoroutine(mCharBattleDatasCoroutine);
		}
		if(mResourceCharBattleDatasCoroutine != null) {
			StopCoroutine(mResourceCharBattleDatasCoroutine);
		}
		if(mCharBattleSkillCoroutine != null) {
			StopCoroutine(mCharBattleSkillCoroutine);
		}
		if(mResourceCharBattleSkillCoroutine != null) {
			StopCoroutine(mResourceCharBattleSkillCoroutine);
		}
		mCharBattleDatas = null;
		mResourceCharBattleDatas = null;
		mCharBattleSkill = null;
		mResourceCharBattleSkill = null;
		mCharBattleDatasCoroutine = null;
		mResourceCharBattleDatasCoroutine = null;
		mCharBattleSkillCoroutine = null;
		mResourceCharBattleSkillCoroutine = null;
	}
	/// <summary>
	/// Shared entry: bdl stays set only for dependency bundles and scenario packs, obj is the
	/// loaded asset, cnt counts requests and dependents, and loaded turns true when the loader
	/// finishes, even with a null obj.
	/// </summary>
	private class AssetBundleData {
		public AssetBundle bdl;
		public UnityEngine.Object obj;
		public int cnt;
		public bool loaded;
	}
	/// <summary>
	/// One request: dep holds manifest dependencies (null until first admitted), own lists owners
	/// with repeats, pri is the waiting priority or -1 once started, and bdl is the entry once the
	/// main load begins.
	/// </summary>
	private class AssetBundleLoad {
		public string file;
		public AssetBundleData bdl;
		public string[] dep;
		public List<OWNER> own;
		public int pri;
	}
	/// <summary>
	/// One line of the server list or local record: name, byte length and CRC32.
	/// </summary>
	private class AssetBundleInfo {
		public string name;
		public int len;
		public uint crc;
	}

	/// <summary>
	/// Tags requests by owner. Values named after a scene class drive loading-window progress, and
	/// ErrWindow means no owner was matched.
	/// </summary>
	public enum OWNER:int
	{
		ErrWindow = 0,
		CmnWindow,
		CmnMenu,
		Data,
		SceneTitle,
		SceneHome,
		SceneLoginBonus,
		SceneCity,
		SceneHeroSpirit,
		SceneHeroInfo,
		SceneMikoInfo,
		SceneGacha,
		SceneShop,
		SceneMenu,
		ScenePresent,
		SceneMission,
		SceneMikoPresent,
		SceneBattleSelector,
		SceneCharBattle,
		SceneScenario,
		SceneRecollect,
		SceneCoopMatching,
		SceneMenuProfile,
		SceneMenuFriend,
		SceneMenuItem,
		SceneMenuChat,
		SceneMenuOption,
		SceneGuild,
		SceneSugoroku,
		CmnInfo,
		SceneAuth,
		CharBattlePreload,
		MultiCoopPreload,
		GuildChat,
		BattleSelectorPreload,
		CmnMissionClearAuth,
	}
}
