/*
 * Debug browser for effect prefabs. Update moves seq from LOAD through LOAD_WAIT and INIT to
 * UPDATE: it requests the effect bundles and four sound cue sheets, waits for bundles owned by
 * CmnWindow to finish loading, then lists the prefab names found on disk. Once seq is in UPDATE,
 * OnGUI draws one button per name, and a click replaces the single test effect; pause, speed and
 * deactivate controls act on that effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class EffectTestControl : MonoBehaviour {
	private DBG_EFF_SEQ seq;

	static readonly string[] loadPathList = new string[] {
		"CharBattle/Effect",
		"City/Effect",
	};
	List<string> assetNameList = new List<string>();

	GameObject testObj = null;
	public DebugCamera camera	= null;
	Vector2 scrollViewVec		= Vector2.zero;
	float speed					= 1.0f;

	public void Initialize()
	{
		testObj	= null;
		camera	= Camera.main.GetComponent<DebugCamera>();
	}

	public void Update()
	{
		if (IsScenePlaying() == false) {
			return;
		}
		switch(seq)
		{
		// Each step runs once and advances; only LOAD_WAIT holds, polling every frame.
		case DBG_EFF_SEQ.LOAD:
			LoadSeq();
			seq = DBG_EFF_SEQ.LOAD_WAIT;
			break;

		case DBG_EFF_SEQ.LOAD_WAIT:
			if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnWindow) == true) {
				break;
			}
			seq = DBG_EFF_SEQ.INIT;
			break;

		case DBG_EFF_SEQ.INIT:
			InitSeq();
			seq = DBG_EFF_SEQ.UPDATE;
			break;

		case DBG_EFF_SEQ.UPDATE:
			UpdateSeq();
			break;
		}
	}
	private void LoadSeq()
	{
		foreach(string loadPath in loadPathList) {
			AssetUtil.LoadAssetBundleAll(loadPath, AssetManager.OWNER.CmnWindow);
		}
		SoundManager.LoadCueSheet("se_cb");
		SoundManager.LoadCueSheet("se_cb_gui");
		SoundManager.LoadCueSheet("se_common");
		SoundManager.LoadCueSheet("se_gacha");
	}
	private void InitSeq()
	{
		foreach(string loadPath in loadPathList) {
			var pathNameList = new List<string>();

			// Both the asset and resource copies of each folder are searched recursively, and a
			// missing folder is skipped; a name found in both appears twice.
			if (Directory.Exists(AssetManager.ASSET_FOLDER_PATH + loadPath)) {
				string[] files = Directory.GetFiles(AssetManager.ASSET_FOLDER_PATH + loadPath, "*.prefab", SearchOption.AllDirectories);
				pathNameList.AddRange(files);
			}
			if (Directory.Exists(AssetManager.RESOURCE_FOLDER_PATH + loadPath)) {
				string[] files = Directory.GetFiles(AssetManager.RESOURCE_FOLDER_PATH + loadPath, "*.prefab", SearchOption.AllDirectories);
				pathNameList.AddRange(files);
			}
			foreach(string pathName in pathNameList) {
				string assetName = Path.GetFileNameWithoutExtension(pathName);
				assetNameList.Add(assetName);
			}
		}
	}
	private void UpdateSeq()
	{
	}

	public static void DbgModelWindow()
	{
	}
	private bool IsScenePlaying()
	{
		return true;
	}
	void OnGUI()
	{
		if (IsScenePlaying() == false) {
			return;
		}
		if (seq != DBG_EFF_SEQ.UPDATE) {
			return;
		}

		// This changes the shared GUI skin, so every later button that uses it is also top-left
		// aligned.
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		// Content height is 20 per name plus 10: with three names it is 70, and the buttons sit at
		// y 20, 40 and 60.
		scrollViewVec = GUI.BeginScrollView(new Rect(10, 10, 220, 500), scrollViewVec, new Rect(10, 10, 100, 20*(assetNameList.Count) + 10));
		int cnt = 1;
		foreach(string assetName in assetNameList) {
			if(GUI.Button(new Rect(10, 20*cnt, 200, 20), assetName)) {
				// Only one effect is kept, so the previous one is destroyed before the new one is
				// created.
				if (testObj != null) {
					EffectManager.Dest(testObj);
				}
				GameObject effObj = EffectManager.InstantiateEffect(assetName);
				testObj = effObj;
			}
			cnt ++;
		}
		GUI.EndScrollView();

		string pauseStr = "SystemPause";
		// The label names the action a click will take; clicks do nothing while no effect exists.
		if (EffectManager.IsSystemPause() == true) {
			pauseStr = "SystemPlay";
		}
		if (GUI.Button(new Rect(230, 20, 100, 20), pauseStr)) {
			if (testObj != null) {
				EffectManager.SystemPause (!EffectManager.IsSystemPause ());
			}
		}

		//---------------
		//Speed
		//---------------
		GUILayout.BeginArea(new Rect(400, 10, 300, 120), string.Empty);
		GUILayout.BeginVertical();
		GUILayout.Label("Speed ");
		// The text field and the slider both edit speed in the same pass, and the value is applied
		// to the effect on every OnGUI call.
		string speedStr = speed.ToString("0.00");
		speedStr = GUILayout.TextField(speedStr);
		speed = float.Parse(speedStr);
		speed = GUILayout.HorizontalSlider(speed, 0.0f, 10.0f);
		if (testObj != null) {
			EffectManager.SetSpeed(testObj, speed);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();

		if(GUI.Button(new Rect(230, 40, 100, 20), "active")) {
			if (testObj != null) {
				EffectManager.SetActive(testObj, false);
			}
		}
	}
}
