/*
 * Debug viewer for battle character models, driven by two state machines. Update first runs seq
 * through LOAD, LOAD_WAIT, INIT and UPDATE to load option effects, a render setting and character
 * battle data; once seq reaches UPDATE, OnGUI shows kind buttons, a filtered model list and model
 * controls. Picking a model sets charName and restarts charSeq at LOAD, so UpdateSeq loads,
 * instantiates and equips that model, then each frame runs the eye and mouth ramps, motion looping
 * and the surface request. Initialize must run before Update or OnGUI, since it allocates dispOpt
 * and resets both sequences.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ModelTestControl : MonoBehaviour {
	private DBG_MODEL_SEQ seq;
	private DBG_MODEL_SEQ charSeq;

	/// <summary>
	/// Labels of the four kind buttons; the index of the clicked button goes to ChangeModelKind,
	/// which maps it to a range of name digits.
	/// </summary>
	private string[] modelKind	= new string[] { "英霊", "ボス", "闇英霊", "モンスター" };

	static readonly string[] loadPathList = new string[] {
		"CharBattle/Effect/option",
	};
	private string charName;
	private List<string> charNames;

	private GameObject testObj;
	private List<GameObject> testOpt;
	private List<string> motList;
	private bool[] dispOpt;
	private GameObject baseLight;
	private RenderSettingParam renderSetting;
	private int modelKindIndex;
	/// <summary>
	/// bodyParam and bodyParamName are parallel by index; bodyParamIdx is reset to -1 whenever the
	/// model is cleared or replaced.
	/// </summary>
	private BODY_PARAM[] bodyParam = new BODY_PARAM[3] {
		BODY_PARAM.ORIGINAL,
		BODY_PARAM.NORMAL,
		BODY_PARAM.AUTHORING,
	};
	private string[] bodyParamName = new string[] {
		"param org ",
		"param norm",
		"param auth",
	};
	private int bodyParamIdx;
	/// <summary>
	/// surfType and surfName are parallel, so surfIdx picks both the value sent to ReqSurf each
	/// frame and the label on the cycling button, and the two arrays must keep the same length and
	/// order.
	/// </summary>
	private SURF_TYPE[] surfType = new SURF_TYPE[7] {
		SURF_TYPE.NONE,
		SURF_TYPE.STEEL,
		SURF_TYPE.ACTION,
		SURF_TYPE.STONE,
		SURF_TYPE.FREEZE,
		SURF_TYPE.STUN,
		SURF_TYPE.WEIGHT,
	};
	private string[] surfName = new string[] {
		"none",
		"steel",
		"action",
		"stone",
		"freeze",
		"stun",
		"weight",
	};
	private int surfIdx;

	private List<string> modelList = new List<string>();
	private Vector2 scrollViewVec = Vector2.zero;
	private Vector2 scrollViewVec2 = Vector2.zero;
	private bool loopMotion;
	private string lastMotion;
	public DebugCamera camera	= null;
	private bool shadow;
	/// <summary>
	/// Holds the row count from the previous list pass plus one; OnGUI sizes the scroll content
	/// from it before recounting, so the content height lags one GUI pass behind a change to the
	/// filter.
	/// </summary>
	private int listCount;
	private string searchText = string.Empty;
	/// <summary>
	/// Rise times in seconds of the eye and mouth ramps; each fall takes as long again, so one eye
	/// cycle lasts about 0.2 s and one mouth cycle about 1.0 s.
	/// </summary>
	private float eyeAnimeTime = 0.1f;
	private float mouthAnimeTime = 0.5f;
	private float eyeAnimeNowTime = 0f;
	private float mouthAnimeNowTime = 0f;
	private bool isEyeLoop = false;
	private bool isMouthLoop = false;
	private DBG_MODEL_ANIME eyeAnime;
	private DBG_MODEL_ANIME mouthAnime;

	public static void DbgModelWindow()
	{
	}
	public static bool IsScenePlaying()
	{
		return true;
	}
	public void Initialize()
	{
		seq						= DBG_MODEL_SEQ.LOAD;
		// charSeq starts at UPDATE rather than LOAD, so no character loads until a list button
		// sets charName and LOAD.
		charSeq					= DBG_MODEL_SEQ.UPDATE;
		charName				= null;
		charNames				= null;
		testObj					= null;
		testOpt					= null;
		motList					= null;
		dispOpt					= new bool[5];
		// -1 matches no kind button index, so the first kind click always rebuilds the model list.
		modelKindIndex			= -1;
		modelList				= new List<string>();
		bodyParamIdx			= -1;
		loopMotion				= false;
		lastMotion				= null;
		camera = Camera.main.GetComponent<DebugCamera>();
		surfIdx = 0;
	}
	public void Update()
	{
		if (IsScenePlaying() == false) {
			return;
		}
		switch(seq)
		{
		case DBG_MODEL_SEQ.LOAD:
			LoadSeq();
			seq = DBG_MODEL_SEQ.LOAD_WAIT;
			break;

		// Stays here while any bundle owned by CmnWindow or the character battle data is still
		// loading, and moves on only when both are done.
		case DBG_MODEL_SEQ.LOAD_WAIT:
			if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) == true) {
				break;
			}
			if (AssetManager.GetInstance().IsLoadingCharBattleDatas(false) == true) {
				break;
			}
			seq = DBG_MODEL_SEQ.INIT;
			break;

		case DBG_MODEL_SEQ.INIT:
			InitSeq();
			seq = DBG_MODEL_SEQ.UPDATE;
			break;

		case DBG_MODEL_SEQ.UPDATE:
			UpdateSeq();
			break;
		}
	}

	private void LoadSeq()
	{
		foreach(string loadPath in loadPathList) {
			AssetUtil.LoadAssetBundleAll(loadPath, AssetManager.OWNER.CmnWindow);
		}
		AssetUtil.LoadAssetBundle("RenderSettingParameters/RenderSetting_HeroCmn", AssetManager.OWNER.CmnWindow);
		CharUtil.ClearCharBaseData();
		CharBattleUtil.ClearDatas();
		AssetManager.GetInstance().LoadCharBattleDatas(false);
	}
	private void InitSeq()
	{
		baseLight = GameObject.Find("Base Light");
		// The render setting is instantiated while its bundle from LoadSeq is still held, and only
		// then is that bundle unloaded; RenderSettingParam is read from the instance.
		GameObject obj = AssetUtil.InstantiateAssetBundle("RenderSetting_HeroCmn");
		renderSetting = obj.GetComponent<RenderSettingParam>();
		AssetUtil.UnloadAssetBundle("RenderSettingParameters/RenderSetting_HeroCmn", AssetManager.OWNER.CmnWindow, true);
		baseLight.SetActive(true);
		renderSetting.Param2Scene();
		AssetManager.GetInstance().SetCharBattleDatas();
	}
	private void UpdateSeq()
	{
		switch(charSeq)
		{
		case DBG_MODEL_SEQ.LOAD:
			// The same charName is used in INIT to instantiate the prefab from this bundle.
			AssetUtil.LoadAssetBundle("CharBattle/Char/" + charName, AssetManager.OWNER.CmnWindow);
			charSeq = DBG_MODEL_SEQ.LOAD_WAIT;
			break;

		case DBG_MODEL_SEQ.LOAD_WAIT:
			if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) == true) {
				break;
			}
			charSeq = DBG_MODEL_SEQ.INIT;
			break;

		case DBG_MODEL_SEQ.INIT:
			GameObject charObj = AssetUtil.InstantiateAssetBundle(charName);
			if (charObj != null) {
				charObj.name = charName;
			}
			testObj = charObj;
			// A new model always starts with its shadow off, and the assignment also resets the
			// shadow toggle to match.
			ModelManager.SetShadow(testObj, shadow = false);
			testOpt = new List<GameObject>();
			// The item ID is read from the four characters after the first three, so for abc1234_x
			// it parses 1234; charName needs at least seven characters with digits in that span.
			CharBaseData charBaseData = ItemUtil.GetItemModel(
				int.Parse(charName.Substring(
					3,
					4
				))
			) as CharBaseData;
			// Up to five option slots: each non-empty optName is instantiated and parented,
			// keeping its local transform, under the model's matching option transform, or left
			// inactive when that transform is missing; each instance goes into testOpt so it can
			// be destroyed later.
			for (int i=0; i < 5; ++i) {
				dispOpt[i] = true;
				if ((charBaseData != null) &&
					i < charBaseData.optName.Count &&
					!string.IsNullOrEmpty(charBaseData.optName[i])) {
					GameObject obj = AssetUtil.InstantiateAssetBundle(charBaseData.optName[i]);
					if (obj != null) {
						Transform tf = ModelManager.GetCharaOpt(testObj, i);
						if (tf == null) {
							obj.SetActive(false);
						} else {
							obj.SetActive(true);
							obj.transform.SetParent(tf, false);
						}
						testOpt.Add(obj);
					}
				}
			}
			
			//motList
			Animation anime = MotionManager.GetAnimation(testObj);
			motList = new List<string>();
			foreach(AnimationState ani in anime) {
				motList.Add(ani.name);
			}
			charSeq = DBG_MODEL_SEQ.UPDATE;
			break;

		case DBG_MODEL_SEQ.UPDATE:
			// UP adds frame time and feeds the 0 to 1 ratio to SetEyeAnimation until eyeAnimeTime
			// is reached, then clamps to 1 and switches to DOWN, which counts back to 0. For
			// example, with 0.02 s frames the values are roughly 0.2, 0.4, 0.6, 0.8, 1, then back
			// down. At zero the ramp repeats only if isEyeLoop is set; otherwise it stops at NONE.
			switch (eyeAnime) {
			case DBG_MODEL_ANIME.START:
				eyeAnime = DBG_MODEL_ANIME.UP;
				break;
			case DBG_MODEL_ANIME.UP:
				eyeAnimeNowTime += TimeManager.DeltaTime;
				if (eyeAnimeNowTime < eyeAnimeTime) {
					ModelManager.SetEyeAnimation(testObj, eyeAnimeNowTime / eyeAnimeTime);
				} else {
					ModelManager.SetEyeAnimation(testObj, 1.0f);
					eyeAnimeNowTime = eyeAnimeTime;
					eyeAnime = DBG_MODEL_ANIME.DOWN;
				}
				break;
			case DBG_MODEL_ANIME.DOWN:
				eyeAnimeNowTime -= TimeManager.DeltaTime;
				if (0 < eyeAnimeNowTime) {
					ModelManager.SetEyeAnimation(testObj, eyeAnimeNowTime / eyeAnimeTime);
				} else {
					ModelManager.SetEyeAnimation(testObj, 0f);
					eyeAnimeNowTime = 0f;
					if (isEyeLoop == true) {
						eyeAnime = DBG_MODEL_ANIME.UP;
					} else {
						eyeAnime = DBG_MODEL_ANIME.NONE;
					}
				}
				break;
			}
			// The mouth ramp works the same way with mouthAnimeTime and isMouthLoop, independently
			// of the eye ramp.
			switch (mouthAnime) {
			case DBG_MODEL_ANIME.START:
				mouthAnime = DBG_MODEL_ANIME.UP;
				break;
			case DBG_MODEL_ANIME.UP:
				mouthAnimeNowTime += TimeManager.DeltaTime;
				if (mouthAnimeNowTime < mouthAnimeTime) {
					ModelManager.SetMouthAnimation(testObj, mouthAnimeNowTime / mouthAnimeTime);
				} else {
					ModelManager.SetMouthAnimation(testObj, 1.0f);
					mouthAnimeNowTime = mouthAnimeTime;
					mouthAnime = DBG_MODEL_ANIME.DOWN;
				}
				break;
			case DBG_MODEL_ANIME.DOWN:
				mouthAnimeNowTime -= TimeManager.DeltaTime;
				if (0 < mouthAnimeNowTime) {
					ModelManager.SetMouthAnimation(testObj, mouthAnimeNowTime / mouthAnimeTime);
				} else {
					ModelManager.SetMouthAnimation(testObj, 0f);
					mouthAnimeNowTime = 0f;
					if (isMouthLoop == true) {
						mouthAnime = DBG_MODEL_ANIME.UP;
					} else {
						mouthAnime = DBG_MODEL_ANIME.NONE;
					}
				}
				break;
			}
			break;
		}
		// This runs in every charSeq state; with loop on, the last motion picked from the list is
		// replayed once MotionManager reports it has finished.
		if (testObj != null) {
			if (loopMotion == true &&
				lastMotion != null &&
				MotionManager.IsFinished(testObj) == true) {
				MotionManager.Play(testObj, lastMotion);
			}
			// The current surface type is sent every frame, not only when it changes.
			ModelManager.ReqSurf(testObj, surfType[surfIdx]);
		}
	}

	void OnGUI()
	{
		if (IsScenePlaying() == false) {
			return;
		}
		// Until the load sequence reaches UPDATE, only its state name is drawn; a character load
		// in progress shows its state but leaves the rest of the GUI usable.
		if (seq != DBG_MODEL_SEQ.UPDATE) {
			GUI.Label(new Rect(400, 3, 300, 17), seq.ToString());
			return;
		}
		if (charSeq != DBG_MODEL_SEQ.UPDATE) {
			GUI.Label(new Rect(400, 3, 300, 17), charSeq.ToString());
		}

		for (int i=0; i < modelKind.Length; i++) {
			if(GUI.Button(new Rect(10, 20*(i+1), 80, 20), modelKind[i])) {
				ChangeModelKind(i);
			}
		}

		GUILayout.BeginArea(new Rect(10, 110, 80, 20));
		searchText = GUILayout.TextField(searchText);
		GUILayout.EndArea();

		// Content height uses the previous pass's listCount; listCount is then reset to 1 and
		// counts the drawn rows, so each row's y is 20 times its position among the visible names.
		scrollViewVec = GUI.BeginScrollView(new Rect(10, 130, 220, 200), scrollViewVec, new Rect(10, 10, 100, 20*(listCount) + 10));
		int cnt = 1;
		listCount = 1;
		foreach(string name in modelList) {
			// A case-sensitive substring filter; an empty search shows every name.
			if (string.IsNullOrEmpty(searchText) == false && name.IndexOf(searchText) < 0) {
				continue;
			}
			// Picking a name destroys the current model and its options, then restarts charSeq at
			// LOAD, so UpdateSeq loads the new model on following frames.
			if(GUI.Button(new Rect(10, 20*listCount, 100, 20), name)) {
				if (testOpt != null) {
					foreach (GameObject testOptObj in testOpt) {
						AssetUtil.DestroyAssetBundle(testOptObj);
					}
				}
				if (testObj != null) {
					AssetUtil.DestroyAssetBundle(testObj);
					testObj = null;
				}
				bodyParamIdx	= -1;
				charName		= name;
				charSeq			= DBG_MODEL_SEQ.LOAD;
				// charNames collects the other entries that start with the first two
				// underscore-separated parts of the chosen name: picking a_b_c gathers a_b_d and
				// also a_bx, since only the prefix is compared. The name needs at least one
				// underscore.
				charNames = new List<string>();
				string[] idstrs = charName.Split('_');
				foreach (string iname in modelList) {
					if (iname == charName) {
						continue;
					}
					if (iname.StartsWith(idstrs[0] + "_" + idstrs[1])) {
						charNames.Add(iname);
					}
				}
			}
			listCount ++;
		}
		GUI.EndScrollView();

		if(testObj != null) {
			if(GUI.Button(new Rect(240, 20, 120, 20), "damage")) {
				ModelManager.ReqCharaDamage(testObj);
				ModelManager.ReqCharaDie(testObj,-1);
			}

			if(GUI.Button(new Rect(240, 40, 120, 20), "bone")) {
				Debug.Log(ModelManager.GetCharaBone(testObj, BONE_KIND.PELVIS).position);
			}

			loopMotion = GUI.Toggle( new Rect(380, 20, 50, 20), loopMotion, "loop" );

			// Clearing lastMotion keeps the loop toggle from restarting an earlier motion after
			// DIE.
			if(GUI.Button(new Rect(500, 20, 100, 20), "die")) {
				ModelManager.ReqCharaDie(testObj, 2.0f);
				MotionManager.Play(testObj, MotionManager.MOTION_TYPE.DIE);
				lastMotion = null;
			}
			if(GUI.Button(new Rect(500, 50, 100, 20), surfName[surfIdx])) {
				// Cycles through all seven surface types and wraps, so index 6 goes back to 0.
				surfIdx = (surfIdx + 1) % surfType.Length;
			}

			bool newShadow = GUI.Toggle( new Rect(430, 20, 60, 20), shadow, "shadow" );
			// XOR is true only when the toggle changed, so SetShadow runs just on a change and
			// shadow is updated in the same step.
			if (shadow ^ newShadow ) {
				ModelManager.SetShadow(testObj, shadow = newShadow);
			}

			// motList is set here, because the INIT step that sets testObj also builds motList.
			scrollViewVec2 = GUI.BeginScrollView(new Rect(400, 100, 220, 400), scrollViewVec2, new Rect(10, 10, 100, 20*(motList.Count) + 10));
			cnt = 1;
			foreach(string motName in motList) {
				// Picking a motion plays it, remembers it for the loop toggle and passes -1 to
				// ReqCharaDie.
				if(GUI.Button(new Rect(10, 20*cnt, 200, 20), motName)) {
					MotionManager.Play(testObj, motName);
					lastMotion = motName;
					ModelManager.ReqCharaDie(testObj, -1);
				}
				cnt ++;
			}
			GUI.EndScrollView();

			if(GUI.Button(new Rect(400, 0, 100, 20), "ttt")) {
				ModelManager.SetAllSpeed(0.5f);
			}
		}
	}

	/// <summary>
	/// Picking the same kind again does nothing, so the list is rescanned only when the kind
	/// changes; otherwise the current model and its options are destroyed and modelList is refilled
	/// from the prefab names in both char folders.
	/// </summary>
	private void ChangeModelKind(int index) {
		if (modelKindIndex == index) {
			return;
		}
		modelKindIndex = index;
		if (testOpt != null) {
			foreach (GameObject testOptObj in testOpt) {
				AssetUtil.DestroyAssetBundle(testOptObj);
			}
		}
		testOpt = null;
		if (testObj != null) {
			AssetUtil.DestroyAssetBundle(testObj);
		}
		testObj					= null;
		bodyParamIdx			= -1;

		modelList.Clear();
		string[] files1 = Directory.GetFiles(AssetManager.ASSET_FOLDER_PATH + "CharBattle/Char", "*.prefab");
		string[] files2 = Directory.GetFiles(AssetManager.RESOURCE_FOLDER_PATH + "CharBattle/Char", "*.prefab");
		var list = new List<string>();
		list.AddRange(files1);
		list.AddRange(files2);
		foreach(string path in list) {
			string fileName = Path.GetFileNameWithoutExtension(path);
			string modelName = null;
			// The kind index maps to the digit after PREFIX_CHARA: 0 takes digits 0 to 6, 1 takes
			// 7, 2 takes 8 and 3 takes 9, so each name fits at most one kind.
			switch (index) {
			case 0:
				if(fileName.StartsWith(AssetKindData.PREFIX_CHARA+"0") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"1") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"2") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"3") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"4") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"5") ||
					fileName.StartsWith(AssetKindData.PREFIX_CHARA+"6")) {
					modelName = fileName;
				}
				break;
			case 1:
				if(fileName.StartsWith(AssetKindData.PREFIX_CHARA+"7")) {
					modelName = fileName;
				}
				break;
			case 2:
				if(fileName.StartsWith(AssetKindData.PREFIX_CHARA+"8")) {
					modelName = fileName;
				}
				break;
			case 3:
				if(fileName.StartsWith(AssetKindData.PREFIX_CHARA+"9")) {
					modelName = fileName;
				}
				break;
			}
			if (modelName != null) {
				modelList.Add(fileName);
			}
		}
	}
}
