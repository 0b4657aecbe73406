/*
 * Boots a debug scene for previewing auth sequences and holds two small helper types. AuthTest
 * adds and initializes the game's managers on its own GameObject, then forwards each frame's
 * Update and LateUpdate to an AuthTestDbg attached under the scene parent. AuthTestDbg steps
 * through load, wait, init and update phases. It then lists the sorted debug auth entries as IMGUI
 * buttons, and a click is handled on the next update by tearing down the previous auth and
 * starting the chosen one.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Pairs a character with an action flag; the parameterless constructor gives null and false.
/// </summary>
public class ChainCheck{
	public CharController checkChar;
	public bool           isAction;
	public ChainCheck(){
		checkChar = null;
		isAction  = false;
	}
	public ChainCheck(CharController inChar,bool inAction){
		checkChar	= inChar;
		isAction	= inAction;
	}
}

public class AuthTest : MonoBehaviour {
		private AuthTestDbg dbg;
		
private string mDispStr = string.Empty;
	public AuthTest(string str)
	{
		mDispStr = str;
	}
	public AuthTest()
	{
	}
	/// <summary>
	/// Every manager component is added before any GetInstance call. The debug component is
	/// attached only after SceneManager is initialized, because it goes onto SceneManager's
	/// SceneParent.
	/// </summary>
	void Awake () {
		AuthTestInfo abc = gameObject.AddComponent<AuthTestInfo>();
		gameObject.AddComponent<AssetManager>();
		gameObject.AddComponent<DataManager>();
		gameObject.AddComponent<ObjectPoolManager>();
		gameObject.AddComponent<SceneManager>();

		AssetManager.GetInstance().Initialize();
		AssetManager.GetInstance().start();
		
		DataManager.GetInstance().Initialize();

		ObjectPoolManager.GetInstance().Initialize();

		SceneManager.GetInstance().Initialize();
		ModelManager.GetInstance().Initialize(null);
		MotionManager.GetInstance().Initialize();

		EffectManager.GetInstance().Initialize();
		SoundManager.GetInstance().Initialize();
		
		dbg = SceneManager.GetInstance().SceneParent.AddComponent<AuthTestDbg>();
		dbg.Initialize();

	}

	// Update is called once per frame
	void Update () {
				// The debug state machine runs before the managers' per-frame updates, so an auth
				// started in this frame is updated by those managers in the same frame.
				dbg.ProjectUpdate();
		
				ModelManager.ProjectUpdate();
				MotionManager.ProjectUpdate();
				EffectManager.ProjectUpdate();
	}

	void LateUpdate(){
				dbg.ProjectLateUpdate();
	}
}
public class AuthTestDbg : ProjectBehaviour{
	private int selIndex = -1;
	private AuthData currentAuthData;
	List<GameObject> authObjectList;
	private Color authStageColor;
	private int frmCount;
		
	private Vector2 scrollViewVec = Vector2.zero;
	private Vector2 scrollViewVec2 = Vector2.zero;
	/// <summary>
	/// Current phase: LOAD, then LOAD_WAIT, then INIT, then UPDATE, where it stays.
	/// </summary>
	private DBG_AUTH_SEQ seq;
	private DebugAuthData dbgAuthData;
	
	public override void Initialize(){
		seq      = DBG_AUTH_SEQ.LOAD;
		selIndex = -1;
	}
	/// <summary>
	/// Queues all asset loads under the CmnWindow owner; the LOAD_WAIT phase polls that owner until
	/// loading ends.
	/// </summary>
	public void LoadSeq(){
		SoundManager.LoadCueSheet("se_cb");
		AssetUtil.LoadAssetBundleAll("CharBattle/GUI",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("CharBattle/Auth",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("CharBattle/Effect/auth",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("CharBattle/Char",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("CharBattle/Light",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("CharBattle/Stage",AssetManager.OWNER.CmnWindow);
		AssetUtil.LoadAssetBundleAll("RenderSettingParameters", AssetManager.OWNER.CmnWindow);
		CharUtil.ClearCharBaseData();
		CharBattleUtil.ClearDatas();
		AssetManager.GetInstance().LoadCharBattleDatas(false);
	}
	
	public void InitSeq(){
		AuthManager.GetInstance().Initialize(null);

				GameObject  dbgAuthDataObject = AssetUtil.InstantiateAssetBundle("DebugAuthData");
				dbgAuthData = dbgAuthDataObject.GetComponent<DebugAuthData>();
				// Sorted by name so the button order in OnGUI and selIndex both refer to this
				// sorted array.
				dbgAuthData.DebugAuthMain = dbgAuthData.DebugAuthMain.OrderBy(elem => elem.AuthName).ToArray();
		
		
		// The render setting object is only needed long enough to apply its parameters to the
		// scene, so it is destroyed right after.
		GameObject  renderSettingObject = AssetUtil.InstantiateAssetBundle("RenderSetting_Auth_0001");
		RenderSettingParam renderSettingParam = renderSettingObject.GetComponent<RenderSettingParam>();
		renderSettingParam.Param2Scene();
		AssetUtil.DestroyAssetBundle(renderSettingObject);
		
		AssetManager.GetInstance().SetCharBattleDatas();

		authObjectList = new List<GameObject>();		
		CbDatasStage datasStage = CharBattleUtil.GetDatasStage("AuthTestStageData");
		if (datasStage != null) {
			authStageColor = datasStage.authStageColor;
			foreach (CbDatasStage.ObjectData objectData in datasStage.authObjectList) {
				GameObject obj = AssetUtil.InstantiateAssetBundle(objectData.dispObject);
				// Stage objects that fail to instantiate are skipped, so authObjectList may hold
				// fewer objects than the stage data lists.
				if (obj == null) {
					continue;
				}
				ProjectUtil.SetLayer(obj, AuthManager.AUTH_LAYER);
				authObjectList.Add(obj);
			}
		}		
	}
	public void changeColor(Color col){
		foreach (GameObject obj in authObjectList) {
			chgColor(obj, col);
		}
	}
	/// <summary>
	/// Recolors the object and its direct children only; deeper descendants keep their color.
	/// </summary>
	private void chgColor(GameObject inObj,Color col){
		chgCol(inObj, col);
		
		foreach (Transform chTran in inObj.transform) {
			chgCol(chTran.gameObject, col);
		}
	}
	
	/// <summary>
	/// Sets "_Color" on every material of the object's MeshRenderer; objects without one are left
	/// as they are.
	/// </summary>
	private void chgCol(GameObject inObj,Color col){
		
		MeshRenderer mr = inObj.GetComponent<MeshRenderer>();
		if( mr != null){
			foreach (Material mat in mr.materials) {
				mat.SetColor("_Color", col);
			}
		}
	}
	public void ProjectUpdate(){
		switch(seq){
		case DBG_AUTH_SEQ.LOAD:
			LoadSeq();
			seq = DBG_AUTH_SEQ.LOAD_WAIT;
			break;
		// Stays in this phase, checked once per frame, until both the bundle loads and the char
		// battle data loads report done.
		case DBG_AUTH_SEQ.LOAD_WAIT:
			if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) == true) {
				break;
			}
			if (AssetManager.GetInstance().IsLoadingCharBattleDatas(false) == true) {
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
		default:
			break;
		}
	}

	/// <summary>
	/// A selIndex of zero or more is a click from OnGUI. The previous auth and its voice cue sheets
	/// are released before the new one is built.
	/// </summary>
	private void UpdateSeq(){

		if (0 <= selIndex){
			if (currentAuthData != null) {
				foreach (AuthCharaData data in currentAuthData.CharaList) {
					// Cue sheet names use a four-digit padded id, so charaId 12 gives "cv_0012".
					SoundManager.UnloadCueSheet("cv_" + string.Format("{0:D4}", data.charaId));
				}
				AuthManager.AuthDestroy(true);
				currentAuthData = null;
			}

							DebugAuthMainData debugAuthMainData = dbgAuthData.DebugAuthMain[selIndex];
							// If the auth bundle or any character bundle is not loaded, the
							// request is dropped. The old auth is already destroyed at that point,
							// and currentAuthData stays null.
							if (AssetUtil.CheckAssetBundleLoaded("CharBattle/Auth/"+debugAuthMainData.AuthName) == false) {
								Debug.Log("AuthTestControl updatereq unloaded asset : "+debugAuthMainData.AuthName);
								selIndex = -1;
								return;
							}
							AuthCharaData[]  authchardata= new AuthCharaData[debugAuthMainData.DebugAuthCharaData.Length];
							for (int i = 0; i < authchardata.Length; i++){
									DebugAuthCharaData debugAuthCharaData = debugAuthMainData.DebugAuthCharaData[i];
									if (AssetUtil.CheckAssetBundleLoaded("CharBattle/Char/"+debugAuthCharaData.CharaName) == false) {
										Debug.Log("AuthTestControl invalid Chara: "+debugAuthMainData.AuthName+" : "+debugAuthCharaData.CharaName);
										selIndex = -1;
										return;
									}
									authchardata[i] = new AuthCharaData(debugAuthCharaData.CharaName, debugAuthCharaData.index, debugAuthCharaData.CharaKind); 
								}
							
							currentAuthData = new AuthData( debugAuthMainData.AuthName, authchardata, null, null);
			
			foreach (AuthCharaData data in currentAuthData.CharaList) {
				SoundManager.LoadCueSheet("cv_" + string.Format("{0:D4}", data.charaId));
			}
		
			AuthManager.AuthInitialize(currentAuthData, Vector3.zero);
				
				AuthLightParam aParam = AuthManager.GetAuthLightParam();
				// The auth's own light parameter wins when present; otherwise the stage default
				// read in InitSeq is used.
				changeColor(aParam != null ? aParam.authStageColor : authStageColor);
			
			if (AuthManager.GetRenderSettingParam() != null) {
				AuthManager.GetRenderSettingParam().Param2Scene();
			}
			// The frame counter restarts for each new auth and only counts frames while the auth
			// is playing.
			frmCount = 0;
		}
		if (AuthManager.IsPlaying()) {
			frmCount++;
		}
		
		// Cleared so each click is handled exactly once.
		selIndex = -1;

	}
		
	private void OnGUI(){

				// dbgAuthData only exists after InitSeq, so nothing is drawn before the UPDATE
				// phase.
				if (seq != DBG_AUTH_SEQ.UPDATE) {
						return;
				}		
		// The content height is 20 per entry plus 10, so five entries give 110.
		scrollViewVec = GUI.BeginScrollView(new Rect(10,20,320,200),scrollViewVec, new Rect(40,40,100,20 * dbgAuthData.DebugAuthMain.Length+10));
		for (int i = 0;i < dbgAuthData.DebugAuthMain.Length; i++){
			if (GUI.Button(new Rect(40,40 + 20 * i,300,20), dbgAuthData.DebugAuthMain[i].AuthName)){
				selIndex = i;
			}
		}
		GUI.EndScrollView();		
		
		if (GUI.Button(new Rect(400,20,100,20), "Play")){
			AuthManager.Play();
		}

		string pauseStr = "Resume";
		if (AuthManager.IsPlaying()) {
			pauseStr = "Pause";
		}
		if (GUI.Button(new Rect(500, 20, 100, 20), pauseStr)){
				// Passing the current playing state means a click pauses a playing auth and
				// resumes a paused one, matching the label.
				AuthManager.Pause(AuthManager.IsPlaying());
		}


		GUI.Label(new Rect(Screen.width - 60, 40, 100, 20), "frame:" + frmCount);
	}

	public void ProjectLateUpdate() {
		if (seq != DBG_AUTH_SEQ.UPDATE) {
			return;
		}
		AuthManager.ProjectLateUpdate();

	}
		
}
/// <summary>
/// All three Union fields sit at offset 0, so they share the same four bytes. The constructor
/// zeroes them and sets key from Random.Next, which is never negative, so key stays below 2^31. The
/// protected constructor means only subclasses can create it.
/// </summary>
public class ScrVal{protected ScrVal() { val.i = 0; key = (uint)(new System.Random()).Next(); } [StructLayout(LayoutKind.Explicit)] protected struct Union { [FieldOffset(0)] public uint u; [FieldOffset(0)] public int i; [FieldOffset(0)] public float f; }; protected Union val;protected uint key;}
