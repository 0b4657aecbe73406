/*
 * A debug viewer that lets a developer pick an auth entry from a list, load its character, effect
 * and light bundles, and play it against a selectable stage and sky, with an optional character
 * override and movie capture. Update steps a top-level sequence once per frame: ListInit scans the
 * asset folders, LoadSeq queues bundles, LOAD_WAIT polls until loading ends, InitSeq builds the
 * scene, and then UpdateSeq runs every frame. UpdateSeq swaps the stage or sky and advances a
 * character-load phase machine one step per frame. OnGUI only sets indices and flags such as
 * selIndex, stageIndex, skyIndex, changeAuth and seq, and Update acts on them in later frames.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using UnityEngine;

public class AuthTestController : MonoBehaviour {

	/// <summary>
	/// Index into dbgAuthData.DebugAuthMain for the entry to load. -1 means nothing is selected;
	/// InitSeq sets it to 0 and the auth list buttons set it afterwards.
	/// </summary>
	int selIndex = -1;
	/// <summary>
	/// While true, UpdateSeq advances mLoadCharaPhase by one step per frame; AUTH_PLAY clears it.
	/// The Play button sets it, and so does loop mode once playback has stopped.
	/// </summary>
	private bool changeAuth = false;
	private string currentAuthName = null;

	/// <summary>
	/// The loaded auth. It stays null until the first load reaches CHECK_ASSET, and the capture
	/// states skip straight to CAPTURE_END while it is null.
	/// </summary>
	private AuthData currentAuthData;

	/// <summary>
	/// Pending stage selection into mStageList. A value of 0 or more means a swap is pending, and
	/// OnGUI then shows a loading label instead of the stage list; UpdateSeq resets it to -1 after
	/// its swap attempt.
	/// </summary>
	private int stageIndex = -1;
	private string currentStageName = null;
	/// <summary>
	/// Pending sky selection into mSkyList, handled the same way as stageIndex.
	/// </summary>
	private int skyIndex = -1;
	private string currentSkyName = null;
	/// <summary>
	/// Fixed stage names. ListInit appends each one to mStageList after the scanned prefabs, and
	/// the entry at the same index in stagePathArray gives its path relative to the stage folder.
	/// </summary>
	private string[] stageArray = new string[]{
		"st_gacha_a",
		"st_gacha_craft_a"
	};
	private string[] stagePathArray = new string[] {
		"st_gacha_a/st_gacha_a",
		"st_gacha_craft_a/st_gacha_craft_a"
	};
	/// <summary>
	/// Holds the stage and sky instances; changeColor recolors everything in it, and the swap code
	/// finds entries by their GameObject name.
	/// </summary>
	private List<GameObject> authObjectList = null;
	/// <summary>
	/// Fallback stage color for MAKE_MODEL when AuthManager returns no AuthLightParam.
	/// </summary>
	private Color authStageColor;
	
	/// <summary>
	/// Found on, or added to, the "UICamera" object the first time a capture starts, then reused.
	/// </summary>
	private AuthMovieCapture movieCapture;
	/// <summary>
	/// Frame numbers used for the capture waits; -1 means not yet recorded.
	/// </summary>
	private int movieCaptureStartFrame;
	private int movieCaptureEndFrame;
	
	/// <summary>
	/// Scroll positions for the auth, effect, stage and sky lists, in that order.
	/// </summary>
	private Vector2 scrollViewVec = Vector2.zero;
	private Vector2 scrollViewVec2 = Vector2.zero;
	private Vector2 scrollViewVec3 = Vector2.zero;
	private Vector2 scrollViewVec4 = Vector2.zero;
	/// <summary>
	/// Text box contents for the character override id.
	/// </summary>
	private string testStr = string.Empty;
	/// <summary>
	/// Disabled for the length of a capture and enabled again in CAPTURE_END; the capture states
	/// dereference it, so Initialize must have supplied it.
	/// </summary>
	private AuthTestInfo info;
	/// <summary>
	/// Set in LOAD_ASSET: true when no light prefab named after the auth exists in either the asset
	/// or the resource folder.
	/// </summary>
	private bool isNewLight = false;

	/// <summary>
	/// The current stage and sky instances, replaced in place when the user picks another entry.
	/// </summary>
	private GameObject mAuthStage;
	private GameObject mAuthSky;

	/// <summary>
	/// Returns null for any input; it creates no controller.
	/// </summary>
	static public AuthTestController DbgAuthWindow( AuthTestInfo info )
	{
		return null;
	}
	
	/// <summary>
	/// Resets the top-level sequence to LOAD, leaves the stage and sky with no pending swap, and
	/// clears loop mode, the character override and the light flag. It also stores info for use by
	/// the capture states.
	/// </summary>
	public void Initialize( AuthTestInfo info ) {
		seq = DBG_AUTH_SEQ.LOAD;
		stageSeq = DBG_AUTH_SEQ.UPDATE;
		skySeq = DBG_AUTH_SEQ.UPDATE;

		selIndex = -1;
		stageIndex = -1;
		skyIndex = -1;
		this.info = info;
		mIsLoop = false;
		isChangeChara = false;
		changeCharaNum = 0;
		isUpdateLight = false;
	}
	/// <summary>
	/// Rebuilds the stage, sky and character lists from disk. Each scanned prefab adds its bundle
	/// path to the path list and its file name to the name list at the same time, so the display
	/// name and load path share one position.
	/// </summary>
	public void ListInit() {
		mStageList = new List<string>();
		mStagePathList = new List<string>();
		string STAGE_FOLDER_PATH = "CharBattle/Stage";
		string STAGE_BASE_PATH = AssetManager.ASSET_FOLDER_PATH + STAGE_FOLDER_PATH;
		string STAGE_RESOURCE_BASE_PATH = AssetManager.RESOURCE_FOLDER_PATH + STAGE_FOLDER_PATH;

		// Recursive search for stage prefabs whose names match st_*_sa_*.
		string[] stageArr = Directory.GetFiles( STAGE_BASE_PATH, "st_*_sa_*.prefab", SearchOption.AllDirectories);
		foreach (string s in stageArr) {
			// Converts a file path into a bundle path: the prefix is removed, backslashes become
			// slashes and the extension is dropped. For example,
			// "Assets/Srb/Prefabs/CharBattle/Stage/x/st_a_sa_b.prefab" becomes
			// "CharBattle/Stage/x/st_a_sa_b", and its name becomes "st_a_sa_b".
			string res = s.Replace("Assets/Srb/Prefabs/", string.Empty);
			res = res.Replace("\\", "/");
			res = res.Replace(".prefab", string.Empty);
			mStagePathList.Add( res );
			mStageList.Add( Path.GetFileNameWithoutExtension( res ) );
		}
		string[] resourceStageArr = Directory.GetFiles( STAGE_RESOURCE_BASE_PATH, "st_*_sa_*.prefab", SearchOption.AllDirectories);
		foreach (string s in resourceStageArr) {
			// Resource-folder prefabs are stripped of RESOURCE_FOLDER_PATH rather than the literal
			// asset prefix.
			string res = s.Replace( AssetManager.RESOURCE_FOLDER_PATH, string.Empty);
			res = res.Replace("\\", "/");
			res = res.Replace(".prefab", string.Empty);
			mStagePathList.Add( res );
			mStageList.Add( Path.GetFileNameWithoutExtension( res ) );
		}
		
		// For each fixed stage, the asset folder wins if a directory with that name exists there.
		// Otherwise the resource folder is used, and if neither has one, only the name is added.
		// These paths keep their base-folder prefix.
		for ( int i = 0; i < stageArray.Length; i++ ) {
			string[] fileArr = Directory.GetDirectories( STAGE_BASE_PATH, stageArray[ i ], SearchOption.AllDirectories);
			string[] resourceFileArr = Directory.GetDirectories( STAGE_RESOURCE_BASE_PATH, stageArray[ i ], SearchOption.AllDirectories);
			
			if ( fileArr.Length > 0 ) {
				mStagePathList.Add( STAGE_BASE_PATH + "/" + stagePathArray[ i ] );
			} else if( resourceFileArr.Length > 0 ){
				mStagePathList.Add( STAGE_RESOURCE_BASE_PATH + "/" + stagePathArray[ i ] );
			}
			mStageList.Add( stageArray[ i ] );
		}
		
		mSkyList = new List<string>();
		mSkyPathList = new List<string>();
		// Sky prefabs are read only from the "sky" subfolder directly, with no recursion.
		string[] skyArr = Directory.GetFiles( STAGE_BASE_PATH + "/sky", "*.prefab" );
		foreach (string s in skyArr) {
			string res = s.Replace("Assets/Srb/Prefabs/", string.Empty);
			res = res.Replace("\\", "/");
			res = res.Replace(".prefab", string.Empty);
			mSkyPathList.Add( res );
			mSkyList.Add( Path.GetFileNameWithoutExtension( res ) );
		}
		string[] resourceSkyArr = Directory.GetFiles( STAGE_RESOURCE_BASE_PATH + "/sky", "*.prefab" );
		foreach (string s in resourceSkyArr) {
			string res = s.Replace(AssetManager.RESOURCE_FOLDER_PATH, string.Empty);
			res = res.Replace("\\", "/");
			res = res.Replace(".prefab", string.Empty);
			mSkyPathList.Add( res );
			mSkyList.Add( Path.GetFileNameWithoutExtension( res ) );
		}
		
		string CHAR_FOLDER_PATH = "CharBattle/Char";
		string CHAR_BASE_PATH = AssetManager.ASSET_FOLDER_PATH + CHAR_FOLDER_PATH;
		string CHAR_RESOURCE_BASE_PATH = AssetManager.RESOURCE_FOLDER_PATH + CHAR_FOLDER_PATH;
		// Character ids are parsed from file names: "ch_0046_a" becomes "0046" and then 46. The
		// HashSet keeps one copy of an id found in both folders, and int.Parse throws if anything
		// other than digits is left.
		mCharList = new HashSet<int>();
		string[] charArr = Directory.GetFiles( CHAR_BASE_PATH, "*_a.prefab" );
		foreach (string s in charArr) {
			string res = Path.GetFileNameWithoutExtension( s );
			res = res.Replace("ch_","");
			res = res.Replace("_a","");
			mCharList.Add( int.Parse(res) );
		}
		string[] resourceCharArr = Directory.GetFiles( CHAR_RESOURCE_BASE_PATH, "*_a.prefab" );
		foreach (string s in resourceCharArr) {
			string res = Path.GetFileNameWithoutExtension( s );
			res = res.Replace("ch_","");
			res = res.Replace("_a","");
			mCharList.Add( int.Parse(res) );
		}
	}
	
	private DBG_AUTH_SEQ seq = DBG_AUTH_SEQ.LOAD;
	private DBG_AUTH_SEQ stageSeq = DBG_AUTH_SEQ.UPDATE;
	private DBG_AUTH_SEQ skySeq = DBG_AUTH_SEQ.UPDATE;
	private List<string> mStageList = null;
	private List<string> mStagePathList = null;
	private List<string> mSkyList = null;
	private List<string> mSkyPathList = null;

	private bool mIsLoop = false;
	private bool isChangeChara = false;
	private int changeCharaNum = 0;
	private HashSet<int> mCharList = null;
	
	/// <summary>
	/// Queues every bundle that InitSeq needs under the CmnWindow owner. Only the first stage and
	/// sky are loaded because InitSeq instantiates index 0, so ListInit must already have run.
	/// </summary>
	public void LoadSeq() {
		SoundManager.LoadCueSheet( "se_cb" );
		//カメラプレハブをロード
		AssetUtil.LoadAssetBundle( "CharBattle/Auth/AuthCamera" , AssetManager.OWNER.CmnWindow );
		//シナリオデータプレハブをロード
		AssetUtil.LoadAssetBundle( "CharBattle/Auth/DebugAuthData", AssetManager.OWNER.CmnWindow );
		//ステージカラー変更用NewLightをロード
		AssetUtil.LoadAssetBundle( "CharBattle/Light/SA_Light_OT_0001_a", AssetManager.OWNER.CmnWindow );
		AssetUtil.LoadAssetBundle( "CharBattle/Light/SA_Light_OT_0001_b", AssetManager.OWNER.CmnWindow );
		//ステージをロード
		if ( mStagePathList != null && mStagePathList.Count > 0 ) {
			AssetUtil.LoadAssetBundle( mStagePathList[ 0 ], AssetManager.OWNER.CmnWindow );
		}
		if ( mSkyPathList != null && mSkyPathList.Count > 0 ) {
			AssetUtil.LoadAssetBundle( mSkyPathList[ 0 ], AssetManager.OWNER.CmnWindow );
		}
		//シーンセッティングをロード
		AssetUtil.LoadAssetBundleAll( "RenderSettingParameters", AssetManager.OWNER.CmnWindow );
		//カットインをロード
		AssetUtil.LoadAssetBundle( "CharBattle/GUI/Auth_Cutin_SA_R", AssetManager.OWNER.CmnWindow );

		// Character data is cleared and then reloaded; LOAD_WAIT polls IsLoadingCharBattleDatas
		// with the same false argument.
		CharUtil.ClearCharBaseData();
		CharBattleUtil.ClearDatas();
		AssetManager.GetInstance().LoadCharBattleDatas( false );
	}

	/// <summary>
	/// Runs once, after LOAD_WAIT sees every queued load finished.
	/// </summary>
	public void InitSeq() {
		
		//オーソリコントローラー初期化
		AuthManager.GetInstance().Initialize( null );

		//シナリオデータ作成
		GameObject scenarioObj = AssetUtil.InstantiateAssetBundle("DebugAuthData");
		dbgAuthData = scenarioObj.GetComponent<DebugAuthData>();
		// Sorting by AuthName defines the order that the GUI list and selIndex refer to.
		dbgAuthData.DebugAuthMain = dbgAuthData.DebugAuthMain.OrderBy(elem => elem.AuthName ).ToArray();

		//シーン設定プレハブを適応
		GameObject renderSetObj = AssetUtil.InstantiateAssetBundle( "RenderSetting_Auth_0001" );
		RenderSettingParam rsParam = renderSetObj.GetComponent<RenderSettingParam>();
		// The render settings are pushed into the scene, then the temporary instance is destroyed.
		rsParam.Param2Scene();
		AssetUtil.DestroyAssetBundle( renderSetObj );

		AssetManager.GetInstance().SetCharBattleDatas();
		
		authObjectList = new List<GameObject>();
		// Index 0 of both lists must exist here, or the indexer throws.
		currentStageName = mStageList[0];
		currentSkyName = mSkyList[0];

		mAuthStage = AssetUtil.InstantiateAssetBundle(currentStageName);
		// The instance is renamed to its list name because UpdateSeq finds the stage to replace by
		// name.
		mAuthStage.name = currentStageName;
		ProjectUtil.SetLayer(mAuthStage, AuthManager.AUTH_LAYER );
		authObjectList.Add(mAuthStage);
		
		mAuthSky = AssetUtil.InstantiateAssetBundle(currentSkyName);
		mAuthSky.name = currentSkyName;
		ProjectUtil.SetLayer(mAuthSky, AuthManager.AUTH_LAYER );
		authObjectList.Add(mAuthSky);

		// The "GUI" object stays hidden until the frame toggle in OnGUI turns it on through
		// UpdateSeq.
		mGUIobj = GameObject.Find( "GUI" );
		GameObject cutinPref = AssetUtil.InstantiateAssetBundle("Auth_Cutin_SA_R");
		cutinPref.transform.SetParent(mGUIobj.transform, false);

		//チラ見せ防止の為、カットインの中身を削除
		foreach(Transform child in cutinPref.transform)
		{
		   GameObject.Destroy(child.gameObject);
		}
		
		// The cut-in does not start by itself; playTime is set to 2.
		AEAuth3.NGUIAEImage cutinAEImage = cutinPref.GetComponent<AEAuth3.NGUIAEImage>();
		cutinAEImage.autoPlay = false;
		cutinAEImage.playTime = 2;
		
		mGUIobj.SetActive(false);
		
		// The first sorted entry is selected, but changeAuth is still false, so nothing loads
		// until Play is pressed or loop mode fires.
		selIndex = 0;
		//オートの対象キャラ初期化
		mainData = dbgAuthData.DebugAuthMain[selIndex];
		currentAuthName = mainData.AuthName;

		//キャラ初回ロード処理
		mLoadCharaPhase = LOAD_CHARA.LOAD_ASSET;
	}
	/// <summary>
	/// Sets "_Color" on each object in authObjectList and on its direct children only. A
	/// grandchild, such as stage, then child, then grandchild, is not recolored.
	/// </summary>
	public void changeColor( Color col ) {
		foreach (GameObject authObj in authObjectList) {
			chgColor( authObj, col );
		}
	}
	private void chgColor( GameObject inObj, Color col ) {
		chgCol( inObj, col );
		foreach ( Transform child in inObj.transform ) {
			chgCol( child.gameObject, col );
		}
	}

	private void chgCol( GameObject inObj, Color col ) {
		MeshRenderer mr = inObj.GetComponent<MeshRenderer>();
		if ( mr != null ) {
			// Renderer.materials returns this renderer's own material instances, so only this
			// object's colors change.
			foreach (Material m in mr.materials) {
				m.SetColor("_Color", col);
			}
		}
	}

	/// <summary>
	/// Advances the top-level sequence by one step per frame.
	/// </summary>
	public void Update() {
		
		// IsScenePlaying returns true here, so this branch is not taken.
		if ( !IsScenePlaying() ) {
			selIndex = -1;
			return;
		}

		switch ( seq ) {
		case DBG_AUTH_SEQ.LOAD:
			// ListInit must come first because LoadSeq reads mStagePathList and mSkyPathList.
			ListInit();
			LoadSeq();
			seq = DBG_AUTH_SEQ.LOAD_WAIT;
			break;

		case DBG_AUTH_SEQ.LOAD_WAIT:
			// Waits until both the bundle queue and the character battle data have finished
			// loading.
			if ( AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) ) {
				break;
			}
			if ( AssetManager.GetInstance().IsLoadingCharBattleDatas( false ) ) {
				break;
			}

			seq = DBG_AUTH_SEQ.INIT;
			break;

		case DBG_AUTH_SEQ.INIT:
			InitSeq();
			seq = DBG_AUTH_SEQ.UPDATE;
			break;

		case DBG_AUTH_SEQ.UPDATE:
			UpdateSeq();
			break;
			
		case DBG_AUTH_SEQ.CAPTURE_INIT:
			info.enabled = false;
			// With no loaded auth there is nothing to record, so the sequence goes straight to the
			// end.
			if ( currentAuthData == null ) {
				seq = DBG_AUTH_SEQ.CAPTURE_END;
				break;
			}
			
			AuthCamera authCamera = AuthManager.GetAuthCamera();
			authCamera.SetActive(false);
			
			if ( movieCapture == null ) {
				GameObject obj = GameObject.Find( "UICamera" );
				movieCapture = obj.GetComponent<AuthMovieCapture>();
				if ( movieCapture == null ) {
					movieCapture = obj.AddComponent<AuthMovieCapture>();
				}
			}
			movieCapture.width = 1280;
			movieCapture.height = 720;
			// The file is named after the first character's id in four digits, so id 46 gives
			// "0046.m4v".
			movieCapture.filePath = string.Format( "{0}.m4v", currentAuthData.CharaList[0].charaId.ToString( "D4" ) );
			movieCapture.CapturePrepare();
			movieCaptureStartFrame = -1;
			movieCaptureEndFrame = -1;
			seq = DBG_AUTH_SEQ.CAPTURE_INIT_WAIT;
			break;
			
		case DBG_AUTH_SEQ.CAPTURE_INIT_WAIT:
			// Waits for preparation, then records the start frame and begins capturing. After 5
			// more frames it unpauses and plays, so a start at frame 100 means playback at frame
			// 105.
			if ( movieCapture.IsPreparing() ) {
				// 待機
			} else if ( movieCaptureStartFrame < 0 ) {
				movieCaptureStartFrame = Time.frameCount;
				movieCapture.CaptureStart();
			} else if ( Time.frameCount - movieCaptureStartFrame < 5 ) {
				// Capture開始から5フレーム待つ
			} else {
				AuthManager.Pause( false );
				AuthManager.Play();
				seq = DBG_AUTH_SEQ.CAPTURE_UPDATE;
			}
			break;
			
		case DBG_AUTH_SEQ.CAPTURE_UPDATE:
			// After playback ends, the end frame is recorded and the capture stops 30 frames
			// later: an end at frame 400 stops at frame 430.
			if ( AuthManager.IsPlaying() ) {
				// 待機
			} else if ( movieCaptureEndFrame < 0 ) {
				movieCaptureEndFrame = Time.frameCount;
			} else if ( Time.frameCount - movieCaptureEndFrame < 30 ) {
				// オーソリ終了から30フレーム待つ
			} else {
				movieCapture.CaptureStop();
				seq = DBG_AUTH_SEQ.CAPTURE_END;
			}
			break;
			
		case DBG_AUTH_SEQ.CAPTURE_END:
			info.enabled = true;
			seq = DBG_AUTH_SEQ.UPDATE;
			break;
		}
	}
	
	/// <summary>
	/// Option instances and names, indexed 0 to 4; only slots 2 to 4 are used.
	/// </summary>
	private GameObject[] mOption = null;
	private string[] mOptionName = null;
	
	DebugAuthMainData mainData = null;
	AuthCharaData[] charaData = null;
	GameObject mGUIobj;

	private bool mIsFrame = false;

	/// <summary>
	/// Phases advance with ++, so their declared order is the order in which they run.
	/// </summary>
	enum LOAD_CHARA {
		LOAD_ASSET,
		CHECK_ASSET,
		LOAD_LIGHT,
		MAKE_MODEL,
		MAKE_OPT,
		AUTH_PLAY
	};
	private LOAD_CHARA mLoadCharaPhase = LOAD_CHARA.LOAD_ASSET;
	
	private void UpdateSeq() {

		// Keeps the "GUI" object's active state matching the frame toggle.
		if ( mGUIobj.activeInHierarchy != mIsFrame ) {
			mGUIobj.SetActive( mIsFrame );
		}
		
		// If the chosen stage bundle is already loaded, the LOAD step is skipped and the swap
		// happens in this same frame. Otherwise the sequence runs LOAD, then LOAD_WAIT, then
		// UPDATE.
		if ( stageSeq == DBG_AUTH_SEQ.LOAD ) {
			if (AssetUtil.CheckAssetBundleLoaded( mStageList[ stageIndex ])) {
				stageSeq = DBG_AUTH_SEQ.UPDATE;
			}
		}
		switch ( stageSeq ) {
		case DBG_AUTH_SEQ.LOAD:
			AssetUtil.LoadAssetBundle( mStagePathList[ stageIndex ], AssetManager.OWNER.CmnWindow, 0 );
			stageSeq = DBG_AUTH_SEQ.LOAD_WAIT;
			break;
		case DBG_AUTH_SEQ.LOAD_WAIT:
			if ( AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) ) {
				break;
			}
			stageSeq = DBG_AUTH_SEQ.UPDATE;
			break;
		case DBG_AUTH_SEQ.UPDATE:
				// Finds the current stage by name, destroys it and instantiates the chosen one.
				// The loop breaks right after changing authObjectList because a foreach cannot
				// continue over a modified list. stageIndex is reset either way, which makes the
				// list appear again.
				if (0 <= stageIndex) {
				foreach (GameObject authObj in authObjectList) {
					//名前が一致したらステージを置き換える
					if (authObj.name == currentStageName) {
						AssetUtil.DestroyAssetBundle(mAuthStage);
						
						authObjectList.Remove(mAuthStage);
						mAuthStage = null;
						
						mAuthStage = AssetUtil.InstantiateAssetBundle(mStageList[stageIndex]);
						// If instantiation fails, mAuthStage stays null and has already been
						// removed from authObjectList.
						if (mAuthStage == null) {
							break;
						}
						mAuthStage.name = mStageList[stageIndex];
						currentStageName = mStageList[stageIndex];

						ProjectUtil.SetLayer(mAuthStage, AuthManager.AUTH_LAYER );

						authObjectList.Add(mAuthStage);
						
						mAuthStage.SetActive(!AuthManager.GetConfigParam().disableStageDisp);
						break;
					}
				}
				stageIndex = -1;
			}
			break;
		}
		
		if ( skySeq == DBG_AUTH_SEQ.LOAD ) {
			// The sky goes through the same load and swap steps as the stage.
			if ( AssetUtil.CheckAssetBundleLoaded( mSkyList[ skyIndex ] ) ) {
				skySeq = DBG_AUTH_SEQ.UPDATE;
			}
		}
		switch ( skySeq ) {
		case DBG_AUTH_SEQ.LOAD:
			AssetUtil.LoadAssetBundle( mSkyList[ skyIndex ], AssetManager.OWNER.CmnWindow, 0 );
			skySeq = DBG_AUTH_SEQ.LOAD_WAIT;
			break;
		case DBG_AUTH_SEQ.LOAD_WAIT:
			if ( AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) ) {
				break;
			}
			skySeq = DBG_AUTH_SEQ.UPDATE;
			break;
		case DBG_AUTH_SEQ.UPDATE:
				if ( 0 <= skyIndex ) {
				foreach (GameObject authObj in authObjectList) {
					//名前が一致したら空を置き換える
					if (authObj.name == currentSkyName) {
						AssetUtil.DestroyAssetBundle(mAuthSky);
						
						authObjectList.Remove(mAuthSky);
						mAuthSky = null;
						
						mAuthSky = AssetUtil.InstantiateAssetBundle(mSkyList[skyIndex]);
						if (mAuthSky == null) {
							break;
						}
						mAuthSky.name = mSkyList[skyIndex];
						currentSkyName = mSkyList[skyIndex];

						ProjectUtil.SetLayer(mAuthSky, AuthManager.AUTH_LAYER );

						authObjectList.Add(mAuthSky);
						
						mAuthSky.SetActive(!AuthManager.GetConfigParam().disableStageDisp);
						break;
					}
				}
				skyIndex = -1;
			}
			break;
		}

		// Loop mode requests a reload of the same selection each time playback stops.
		if ( mIsLoop == true ) {
			if ( AuthManager.IsPlaying() == false ) {
				changeAuth = true;
			}
		}

		if ( changeAuth ) {
			switch (mLoadCharaPhase) {
			// 1.キャラのアセットをロード
			case LOAD_CHARA.LOAD_ASSET:
				// Unloads the previous characters' voice cue sheets (for example "cv_0046"),
				// including the override's, and destroys the old auth before loading the new one.
				charaData = null;
				mainData = null;

				if ( currentAuthData != null ) {
					foreach( AuthCharaData ch in currentAuthData.CharaList ) {
						SoundManager.UnloadCueSheet( "cv_" + string.Format( "{0:D4}", ch.charaId ) );
					}
					if ( isChangeChara ) {
						SoundManager.UnloadCueSheet( "cv_" + string.Format( "{0:D4}", changeCharaNum ) );
					}
					AuthManager.AuthDestroy(true);
					currentAuthData = null;
				}

				// selIndex must be valid here; InitSeq or an auth list button sets it.
				mainData = dbgAuthData.DebugAuthMain[selIndex];
				currentAuthName = mainData.AuthName;
				
				AssetUtil.LoadAssetBundle( "CharBattle/Auth/" + mainData.AuthName, AssetManager.OWNER.CmnWindow, 0);
				AssetUtil.LoadAssetBundleAll( "CharBattle/Effect/auth/" + mainData.AuthName, AssetManager.OWNER.CmnWindow , 0);

				charaData = new AuthCharaData[mainData.DebugAuthCharaData.Length];
				for (int i = 0; i < charaData.Length; i++) {
					DebugAuthCharaData charaObj = mainData.DebugAuthCharaData[i];
					
					string charName = charaObj.CharaName;
					// The override replaces the character only if its id was found on disk, so 46
					// becomes "ch_0046_a".
					if ( isChangeChara && mCharList.Contains( changeCharaNum ) ) {
						charName = "ch_"+ changeCharaNum.ToString( "D4" ) + "_a";
					}
				
					Regex regNum = new Regex("[^0-9]");
					// The item id always comes from the original CharaName, with non-digits
					// removed, so the option names come from the original character's data even
					// when it is overridden.
					string tmpName = regNum.Replace(mainData.DebugAuthCharaData[i].CharaName, string.Empty);
					int itemId = int.Parse(tmpName);
					CharBaseData charBaseData = ItemUtil.GetItemModel(itemId) as CharBaseData;

					AssetUtil.LoadAssetBundle( "CharBattle/Char/" + charName, AssetManager.OWNER.CmnWindow, 0);

					// Reallocated for each character, so MAKE_OPT reads the names left by the last
					// character.
					mOptionName = new string[5];
					if (charBaseData != null) {
						for (int j = 2; j < 5; j++) {
							mOptionName[j] = charBaseData.optName[j];
							if ( string.IsNullOrEmpty( mOptionName[j] ) ) {
								continue;
							}
							AssetUtil.LoadAssetBundle("CharBattle/Effect/option/" + mOptionName[j], AssetManager.OWNER.CmnWindow, 0);
						}
					}
					charaData[i] = new AuthCharaData( charName , charaObj.index, charaObj.CharaKind );
				}

				//オーソリプレハブが新環境でないかチェック
				string newLightName = mainData.AuthName.Replace("AT@AT_SA", "SA_Light");
				newLightName = newLightName.Replace("AT@AT_BOS", "SA_Light_BOS");
				newLightName += "a";
				string lightPath = AssetManager.ASSET_FOLDER_PATH + "CharBattle/Light/" + newLightName + ".prefab";
				string lightPath_res = AssetManager.RESOURCE_FOLDER_PATH + "CharBattle/Light/" + newLightName + ".prefab";
				if ( File.Exists( lightPath ) == false && File.Exists(lightPath_res) == false ) {
					isNewLight = true;
				} else {
					isNewLight = false;
				}
				++mLoadCharaPhase;
				break;
				// 2.全体のアセットロード待ち
			case LOAD_CHARA.CHECK_ASSET:
				// Once loading is done, the auth data is built and the auth prefab is instantiated
				// briefly to read its light names. Lights not already loading or loaded are
				// queued, and then the temporary instance is destroyed.
				if (!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
					currentAuthData = new AuthData( mainData.AuthName, charaData, null, null );
					Debug.Log( currentAuthData.CharaList[ 0 ].charaId );
					
					//ニューライト比較用
					GameObject oldAuthObj = AssetUtil.InstantiateAssetBundle(currentAuthData.Name);
					AuthLightParam oldAuthLight = oldAuthObj.GetComponent<AuthLightParam>();
					foreach (string s in oldAuthLight.authLight) {
						if ( string.IsNullOrEmpty( s ) ) {
							continue;
						}
						// 既にロード中のLightは対象外
						if ( AssetUtil.IsLoadingAssetBundle( "CharBattle/Light/" + s ) || AssetUtil.CheckAssetBundleLoaded( "CharBattle/Light/" + s ) ) {
							continue;
						}
						AssetUtil.LoadAssetBundle("CharBattle/Light/" + s, AssetManager.OWNER.CmnWindow);
					}
					GameObject.Destroy(oldAuthObj);
					++mLoadCharaPhase;
				}
				break;
			// 3. Light用アセットロード待ち
			case LOAD_CHARA.LOAD_LIGHT:
				// Waits for the light bundles queued in CHECK_ASSET.
				if (!AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow)) {
					++mLoadCharaPhase;
				}
				break;
			// 4.モデル生成
			case LOAD_CHARA.MAKE_MODEL:
				
				// Loads the voice cue sheets and creates the auth at the origin. ctrlFlg is
				// resized to match the effect controllers, which clears the effect toggles on
				// every load.
				foreach (AuthCharaData ch in currentAuthData.CharaList) {
					SoundManager.LoadCueSheet( "cv_" + string.Format( "{0:D4}", ch.charaId ) );
				}
				
				AuthManager.AuthInitialize( currentAuthData, Vector3.zero );
				ctrlList = AuthManager.GetEfCtrlList();
				if ( ctrlList != null ) {
					ctrlFlg = new bool[ ctrlList.Count ];
				} else {
					ctrlFlg = null;
				}
				
				//ステージカラーを変更
				AuthLightParam authLight = AuthManager.GetAuthLightParam();
				// Uses the auth's own stage color when it has a light parameter, and
				// authStageColor otherwise.
				changeColor( authLight != null ? authLight.authStageColor : authStageColor );
				
				//シーン設定プレハブがあれば適応
				if ( AuthManager.GetRenderSettingParam() != null ) {
					AuthManager.GetRenderSettingParam().Param2Scene();
				}
				
				mAuthStage.SetActive(!AuthManager.GetConfigParam().disableStageDisp);
				mAuthSky.SetActive(!AuthManager.GetConfigParam().disableStageDisp);
				++mLoadCharaPhase;
				break;
			// 5.オプション付加
			case LOAD_CHARA.MAKE_OPT:
				// Instantiates each named option and attaches it to option slot i on the first
				// character, on the "Auth" layer. That character stays hidden until AUTH_PLAY runs
				// on the next frame.
				mOption = new GameObject[5];
				for (int i = 2; i < 5; i++) {
					if (mOption[i] == null && !string.IsNullOrEmpty( mOptionName[ i ] ) ) {
						mOption[i] = AssetUtil.InstantiateAssetBundle(mOptionName[i]);
						if ( mOption[ i ] != null ) {
							Transform opt = ModelManager.GetCharaOpt( currentAuthData.CharaList[0].Obj.gameObject , i ); 
							mOption[i].transform.SetParent( opt, false );
							ProjectUtil.SetLayer( mOption[i], LayerMask.NameToLayer( "Auth" ) );
						}
						if ( mOption[ i ] != null ) {
							mOption[i].SetActive(true);
						}
					}
				}
				mLoadCharaPhase = LOAD_CHARA.AUTH_PLAY;
				currentAuthData.CharaList[0].Obj.gameObject.SetActive(false);
				break;
			// Starts playback, shows the character, and rearms the phase machine for the next
			// load.
			case LOAD_CHARA.AUTH_PLAY:
				AuthManager.Play();
				currentAuthData.CharaList[0].Obj.gameObject.SetActive(true);
				mLoadCharaPhase = LOAD_CHARA.LOAD_ASSET;
				changeAuth = false;
				break;
			}
		}
	}

	/// <summary>
	/// Returns true in every case.
	/// </summary>
	private bool IsScenePlaying()
	{
		return true;
	}

	DebugAuthData dbgAuthData = null;
	/// <summary>
	/// One flag per effect name, matched by the order in which ctrlList is enumerated.
	/// </summary>
	private bool[] ctrlFlg = null;
	private HashSet<String> ctrlList = null;
	private bool isUpdateLight = false;

	/// <summary>
	/// Draws the controls; it only sets state that Update acts on in later frames.
	/// </summary>
	void OnGUI() {
		
		if ( !IsScenePlaying() ) {
			return;
		}

		// シーケンスがUPDATE以外ならガイドは全表示しない
		if ( seq != DBG_AUTH_SEQ.UPDATE ) {
			GUI.Label( new Rect( 400, 3, 300, 17 ), seq.ToString() );
			return;
		}

		//オーソリのリスト
		scrollViewVec = GUI.BeginScrollView(new Rect(10, 20, 320, 200), scrollViewVec,
		new Rect(40, 40, 100, 20 * dbgAuthData.DebugAuthMain.Length + 10));
		for ( int i = 0; i < dbgAuthData.DebugAuthMain.Length; i++ )
		{
			string authName = dbgAuthData.DebugAuthMain[ i ].AuthName;
			GUI.backgroundColor = ( authName == currentAuthName ) ? Color.blue : Color.white;
			// Each row sits at y = 40 + 20 * i, so i = 3 is at 100. A click selects the entry but
			// does not load it until Play is pressed.
			if ( GUI.Button( new Rect(40 , 40 + 20 * i, 300, 20 ), authName)) {
				selIndex = i;
				mainData = dbgAuthData.DebugAuthMain[ selIndex ];
				currentAuthName = mainData.AuthName;
				
				mLoadCharaPhase = LOAD_CHARA.LOAD_ASSET;
			}
		}
		
		GUI.EndScrollView();

		GUI.backgroundColor = Color.white;
		
		// Collects the checked effect names, which are handed to AuthManager on Play or
		// CaptureMP4.
		HashSet<String> ignoreList = new HashSet<string>();
		
		if ( ctrlList != null ) {
			//エフェクトのリスト
			scrollViewVec2 = GUI.BeginScrollView(new Rect(10, 300, 220, 200), scrollViewVec2,
			new Rect(40, 40, 100, 20 * ctrlList.Count + 10));
			
			int i = 0;
			foreach ( string s in ctrlList ) {
				ctrlFlg[ i ] = GUI.Toggle( new Rect(40, 40 + 20 * i, 100, 20 ), ctrlFlg[ i ], s );
	
				if ( ctrlFlg[ i ] ) {
					ignoreList.Add( s );
				}
				++i;
			}
			
			GUI.EndScrollView();
		}
		
		if ( GUI.Button( new Rect(400, 20, 100, 20 ), "Play" ) ) {
			AuthManager.SetIgnoreList( ignoreList );
			
			changeAuth = true;
		}
		
		// Turns loop mode on or off; UpdateSeq restarts the selected auth whenever playback stops
		// while this is on.
		mIsLoop = GUI.Toggle(new Rect(400, 110, 100, 20 ), mIsLoop, "ループ再生" );
		
		string btnStr = "Resume";
		// One button handles both: while playing it calls Pause(true), and otherwise Pause(false)
		// resumes.
		if ( AuthManager.IsPlaying() ) {
			btnStr = "Pause";
		}
		
		if ( GUI.Button( new Rect(500, 20, 100, 20 ), btnStr ) ) {
			AuthManager.Pause( AuthManager.IsPlaying() );
		}
		
		// Shown only once an auth is loaded; Update enters the capture states on the next frame.
		if ( currentAuthData != null && GUI.Button( new Rect(600, 20, 100, 20 ), "CaptureMP4" ) ) {
			AuthManager.SetIgnoreList( ignoreList );
			seq = DBG_AUTH_SEQ.CAPTURE_INIT;
		}
		
			
		// ステージ差し替え
		if ( stageIndex >= 0 ) {
				// 待機
				GUI.Label(new Rect(460, 170, 300, 20), "データロード中です");
		} else {
			//ステージのリスト
			scrollViewVec3 = GUI.BeginScrollView(new Rect(400, 150, 320, 200), scrollViewVec3,
			new Rect(40, 70, 100, 20 * mStageList.Count + 10));
			for ( int i = 0; i < mStageList.Count; i++ ) {
				string stageName = mStageList[ i ];
				GUI.backgroundColor = ( stageName == currentStageName ) ? Color.blue : Color.white;
				if ( GUI.Button( new Rect(40 , 70 + 20 * i, 300, 20 ), stageName)) {
					// Starts the load step for the chosen stage; UpdateSeq swaps it in once the
					// bundle is ready.
					stageSeq = DBG_AUTH_SEQ.LOAD;
					stageIndex = i;
				}
			}
			GUI.EndScrollView();
		}
		
		// 空差し替え
		if ( skyIndex >= 0 ) {
				// 待機
				GUI.Label(new Rect(860, 170, 300, 20), "データロード中です");
		} else {
			//空のリスト
			scrollViewVec4 = GUI.BeginScrollView(new Rect(800, 150, 320, 200), scrollViewVec4,
			new Rect(40, 70, 100, 20 * mSkyList.Count + 10));
			for ( int i = 0; i < mSkyList.Count; i++ ) {
				string skyName = mSkyList[ i ];
				GUI.backgroundColor = ( skyName == currentSkyName ) ? Color.blue : Color.white;
				if ( GUI.Button( new Rect(40 , 70 + 20 * i, 300, 20 ), skyName)) {
					// Starts the load step for the chosen sky, handled like the stage.
					skySeq = DBG_AUTH_SEQ.LOAD;
					skyIndex = i;
				}
			}
			GUI.EndScrollView();
		}
		
		// UpdateSeq reads this toggle to show or hide the "GUI" object.
		mIsFrame = GUI.Toggle(new Rect(400, 130, 100, 20), mIsFrame, "フレーム表示");

		GUI.Label(new Rect(10, 225, 240, 20), "※キャラIDを入力（例：46）");
		GUI.Label(new Rect(10, 240, 60, 20), "キャラ変更");

		testStr = GUI.TextArea(new Rect(80, 240, 150, 20), testStr);

		if (GUI.Button(new Rect(240, 240, 60, 20), "変更"))
		{
			// Allowing at most 9 digits keeps int.Parse within int range, since 999,999,999 is
			// less than int.MaxValue. An id missing from mCharList clears the override, and a
			// valid override takes effect on the next load.
			isChangeChara = Regex.IsMatch(testStr, @"^\d{1,9}$");
			if (isChangeChara)
			{
				isChangeChara = mCharList.Contains(int.Parse(testStr));
			}

			if (isChangeChara)
			{
				changeCharaNum = int.Parse(testStr);
			}
		}

		// Shows the override id in four digits, or the original-character label.
		string message = "表示キャラ： ";
		if (isChangeChara)
			message += changeCharaNum.ToString("D4");
		else
			message += "オリジナル";

		GUI.Label(new Rect(10, 260, 200, 20), message);
	}

	/// <summary>
	/// Forwards to AuthManager only once seq is no longer less than UPDATE; the comparison depends
	/// on the declaration order of DBG_AUTH_SEQ.
	/// </summary>
	public void ProjectLateUpdate() {
		
		// カメラ操作は、シナリオのロード後から。
		if ( seq < DBG_AUTH_SEQ.UPDATE ) {
			return;
		}
		
		AuthManager.ProjectLateUpdate();
	}
}
