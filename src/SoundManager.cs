/*
 * Manages sound through CriAtom. Each cue sheet is loaded as a child GameObject with its own
 * CriAtomSource under the scene's CriAtom object, with a reference count per sheet and a map from
 * cue name to sheet so callers can play by cue name alone. State lives in the singleton inst, and
 * every static method reads it, so GetInstance and Initialize must run first. BGM plays on a
 * separate CriAtomExPlayer with a fader, and at most BGM_SEET_LOAD_MAX BGM sheets stay loaded, the
 * oldest being unloaded first. Voice cue names are built from a prefix, the sheet name and a
 * suffix taken from per-type tables indexed by enum value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SoundManager {

	/// <summary>
	/// Per-sheet record. count is the number of LoadCueSheet calls not yet matched by
	/// UnloadCueSheet, starting at 1.
	/// </summary>
	private class SourceData {
		public CriAtomSource source = null;
		public GameObject obj = null;
		public List<string> cueNameList;
		public int count;
		public Dictionary<VOICE_TYPE, string> voiceStr;
		/// <summary>
		/// Last voice played on this sheet. It is stopped when the next voice starts, so voices on
		/// one sheet do not overlap.
		/// </summary>
		public CriAtomExPlayback exclusivePlayBack;
		public SourceData(CriAtomSource inSource, GameObject inObj, List<string> inCueNameList, Dictionary<VOICE_TYPE, string> inVoiceStr){
			source = inSource;
			obj = inObj;
			cueNameList = inCueNameList;
			count = 1;
			voiceStr = inVoiceStr;
			exclusivePlayBack = new CriAtomExPlayback();
		}
	}

	private static SoundManager inst;

	/// <summary>
	/// The first sheet to register a cue name keeps it. Later duplicates are only logged.
	/// </summary>
	private Dictionary<string, string> cueToSheetList;
	private Dictionary<string, SourceData> sourceList;

	private GameObject SoundObj;
	private string currentBgm;
	/// <summary>
	/// Oldest-first queue of loaded BGM sheet names, used to evict when the limit is reached.
	/// </summary>
	private List<string> loadBgmSeetList;
	private CriAtomExPlayer bgmPlayer;

	private static string VOICE_PREF_NAME = "cv_";
	private static string VOICE_PREF_PRJ = "srb_";
	public static string BGM_PREF_NAME = "srb_bgm";
	private static int BGM_SEET_LOAD_MAX = 2;

	/// <summary>
	/// The position of each entry equals the int value of the VOICE_TYPE it serves, so the order
	/// must follow that enum. Enum values outside the array are ignored.
	/// </summary>
	private static string[] VoiceNameList = {
		"dmg01",  //DMG = 0,
		"dwn01",  //DWN,
		"skl01",  //SKL,
		"atk01",  //ATK,
		"atk02",  //ATK2,
		"atk03",  //ATK3,
		"bst01",  //BST,
		"wcl01",
		"win01",
		"gch01",
		"prf01",  //PRF,
		"pmt01",  //PMT,
		"lbk01",  //LBK,
		"lup01",  //LUP,
		"cst01",  //CST,
		"axy01",
		"que01",   //QUE,
		"hom01",
		"hom02",
		"hom03",
	};
	/// <summary>
	/// Indexed by the int value of MEDIUM_VOICE_TYPE, in the same way as VoiceNameList.
	/// </summary>
	private static string[] MediumVoiceNameList = {
		"skl01",  //SKL01 = 0,
		"skl02",  //SKL02,
		"skl03",  //SKL03,
		"prf01",  //PRF,  プロフィール画面表示		
		"cst01",  //CST,  限界覚醒		
		"joy01",  //JOY,  親愛度アップ		
		"que01",  //QUE,  クエスト画面に戻ってきた
		"dnl01",  //DNL,  チュートリアル否定的な発言	
		"agr01",  //AGR,  戦力アップ報告		
		"sup01",  //SUP,  クエスト後支援		
		"com01",  //COM01,  クエスト成功
		"com02",  //COM02,  クエスト失敗	
		"com03",  //COM03,  URグレードエピソード読了	
		"com04",  //COM04,  レアリティ開花	
		"cnt01",  //CNT01,  通信エラー		
		"cnt02",  //CNT02,  ログインボーナス		
		"cnt03",  //CNT03,  リセマラショップに行った		
		"cnt04",  //CNT04,  モーダス発言
		"adm01",  //ADM01,  課金時
		"usy01",  //USY01,  課金時
		"lke01",  //LKE01,  ラヴクック発言
	};
	/// <summary>
	/// Indexed by the int value of PVPMEDIUM_VOICE_TYPE.
	/// </summary>
	private static string[] PvpMediumVoiceNameList = {
		"skl01",  //SKL01 = 0,
		"lup01",
		"bst01",
	};

	/// <summary>
	/// サウンド管理の初期設定
	/// </summary>
	/// <returns>void</returns>
	public void Initialize() {
		sourceList = new Dictionary<string, SourceData>();
		cueToSheetList = new Dictionary<string, string>();
		SoundObj = null;

		// Without a "SoundManager" object in the scene, SoundObj stays null, so LoadCueSheet
		// returns null for every sheet and nothing can play.
		GameObject obj = GameObject.Find("SoundManager");
		if(obj != null){
			SoundObj = obj.transform.Find("CriAtom").gameObject;
		}

		if(SoundObj != null){
			SoundObj.SetActive(true);
		}

		// When the data path contains ".obb", the ACF path is prefixed with persistentDataPath.
		if(Application.dataPath.Contains(".obb")){
			CriAtomEx.RegisterAcf(null, AssetManager.persistentDataPath+"/"+AssetManager.GetInstance().GetSoundPath(AssetManager.SOUND_ACF));
		} else {
			CriAtomEx.RegisterAcf(null, AssetManager.GetInstance().GetSoundPath(AssetManager.SOUND_ACF));
		}

		currentBgm = null;
		loadBgmSeetList = new List<string>(BGM_SEET_LOAD_MAX);
		bgmPlayer = new CriAtomExPlayer();

		inst.bgmPlayer.AttachFader();

		//共通SE
		LoadCueSheet(AssetManager.SOUND_COMMON);
	}

	/// <summary>
	/// サウンドの破棄
	/// </summary>
	/// <returns>void</returns>
	public void Destory() {
		if(bgmPlayer != null){
			StopBGM();
		}
		currentBgm = null;
		loadBgmSeetList = null;

		// RemoveCueSheet is called only while the CriAtom component is active and enabled.
		bool isActive = (SoundObj == null)?false:SoundObj.GetComponent<CriAtom>().isActiveAndEnabled;

		foreach(KeyValuePair<string, SourceData> elem in sourceList){
			if(elem.Value.obj != null){
				UnityEngine.Object.Destroy(elem.Value.obj);
				elem.Value.obj = null;
			}
			if(isActive){
				CriAtom.RemoveCueSheet(elem.Key);
			}
		}
		// Static calls that read these dictionaries throw until Initialize runs again.
		sourceList = null;
		cueToSheetList = null;

		if (bgmPlayer != null) {
			bgmPlayer.Dispose();
			bgmPlayer = null;
		}

		CriAtomEx.UnregisterAcf();
	}

	/// <summary>
	/// キューシートのロード
	/// </summary>
	/// <param name="sheetName">Sheet name.</param>
	public static string LoadCueSheet(string sheetName) {
		if(inst.SoundObj == null){
			return null;
		}
		// Loading an already loaded sheet only raises its count, so every load needs a matching
		// UnloadCueSheet.
		if(inst.sourceList.ContainsKey(sheetName)){
			inst.sourceList[sheetName].count ++;
			return sheetName;
		}


		string tmpFilePath = AssetManager.GetInstance().GetSoundPath(sheetName);
		string acbPath = tmpFilePath+AssetManager.SOUND_ACB;
		string awbPath = tmpFilePath+AssetManager.SOUND_AWB;

		// File checks run only for rooted paths. A missing AWB file is allowed and passed as null.
		if(Path.IsPathRooted(tmpFilePath)){
			if(!File.Exists(acbPath)){
				Debug.LogWarning("Cue Sheet not exist : "+acbPath);
				return null;
			}
			if(!File.Exists(awbPath)){
				awbPath = null;
			}
		}

		CriAtomCueSheet cueSheet = CriAtom.AddCueSheet(sheetName, acbPath, awbPath);
		if(cueSheet == null){
			return null;
		}

		// A sheet added without an ACB is removed again and reported as a failure with null.
		if(cueSheet.acb == null){
			CriAtom.RemoveCueSheet(sheetName);
			return null;
		}

		CriAtomEx.CueInfo[] cueInfo = cueSheet.acb.GetCueInfoList();
		if(cueInfo == null){
			return null;
		}
		if(cueInfo.Length <= 0){
			return null;
		}
		Dictionary<VOICE_TYPE, string> voice = new Dictionary<VOICE_TYPE, string>();
		List<string> cueList = new List<string>();
		foreach(var tmpInfo in cueInfo){
			cueList.Add(tmpInfo.name);
			if(inst.cueToSheetList.ContainsKey(tmpInfo.name)){
				Debug.LogWarning("Sound: already exist sound:" + tmpInfo.name + " sheet:" + inst.cueToSheetList[tmpInfo.name] + "  and  " + sheetName);
			} else {
				inst.cueToSheetList.Add(tmpInfo.name, sheetName);
				// For voice sheets, a cue whose name matches the voice name of a VOICE_TYPE stores
				// that cue's userData text under the type. For example, sheet "cv_0012" at index 0
				// compares against "srb_cv_0012_dmg01".
				if(sheetName.StartsWith(VOICE_PREF_NAME)){
					foreach(VOICE_TYPE type in Enum.GetValues(typeof(VOICE_TYPE))) {
						if((int)type >= 0 && (int)type < VoiceNameList.Length){
							string tmpVoiceName = CreateVoiceName(sheetName, VoiceNameList[(int)type]);
							if(tmpInfo.name.Equals(tmpVoiceName)){
								if(voice.ContainsKey(type)){
									continue;
								}
								voice.Add(type, tmpInfo.userData);
								break;
							}
						}
					}
				}
			}
		}

		GameObject obj = new GameObject();
		obj.name = sheetName;
		obj.transform.parent = inst.SoundObj.transform;
		CriAtomSource source = obj.AddComponent<CriAtomSource>();
		source.cueSheet = sheetName;
		// Looping defaults to on, but PlayInternal sets loop again on every play.
		source.loop = true;
		inst.sourceList.Add(sheetName, new SourceData(source, obj, cueList, voice));
		return sheetName;
	}

	/// <summary>
	/// キューシートのアンロード
	/// </summary>
	/// <param name="sheetName">Sheet name.</param>
	/// <returns>void</returns>
	public static void UnloadCueSheet(string sheetName) {
		if(inst.sourceList.ContainsKey(sheetName)){
			SourceData data = inst.sourceList[sheetName];
			data.count -= 1;
			// For example, a count of 2 drops to 1 and the sheet stays. Only at 0 are its cues,
			// object and CriAtom sheet released.
			if(0 < data.count)
			{
				return;
			}

			List<string> nameList = inst.sourceList[sheetName].cueNameList;
			foreach(string name in nameList){
				inst.cueToSheetList.Remove(name);
			}

			UnityEngine.Object.Destroy(data.obj);
			inst.sourceList.Remove(sheetName);
			CriAtom.RemoveCueSheet(sheetName);
		}
	}

	/// <summary>
	/// シーンが保有しているキューシートのアンロード
	/// </summary>
	/// <returns>void</returns>
	public static void UnloadSceneCueSheet(){
		// Removes every sheet not starting with the BGM prefix or "se_common", whatever its count.
		// Keys are gathered first because a dictionary cannot be changed while it is being
		// enumerated.
		List<string> removeList = new List<string>();
		foreach(string key in inst.sourceList.Keys){
			if(!key.StartsWith(SoundManager.BGM_PREF_NAME)){
				if(key.StartsWith("se_common")){
					continue;
				}

				CriAtom.RemoveCueSheet(key);
				SourceData data = inst.sourceList[key];
				foreach(string name in data.cueNameList){
					inst.cueToSheetList.Remove(name);
				}
				if(data.voiceStr != null){
					data.voiceStr.Clear();
				}
				UnityEngine.Object.Destroy(data.obj);
				removeList.Add(key);
			}
		}
		foreach(string sheet in removeList){
			inst.sourceList.Remove(sheet);
		}


	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public static SoundManager GetInstance(){
		// Creates the instance lazily. Initialize must still be called separately.
		if (inst == null) {
			inst = new SoundManager();
		}
		return inst;
	}

	/// <summary>
	/// 効果音生成
	/// </summary>
	/// <param name="name">mix name.</param>
	/// <param name="loop">mix loop.</param>
	/// <param name="change">mix change.</param>
	public static CriAtomExPlayback Play(string name, bool loop = false, GameObject obj = null, bool change = false) {
		// An unknown cue, or a manager that is not initialized, gives a default playback instead
		// of throwing.
		if(inst.cueToSheetList == null){
			return new CriAtomExPlayback();
		}
		if(!inst.cueToSheetList.ContainsKey(name)){
			return new CriAtomExPlayback();
		}
		string sheetName = inst.cueToSheetList[name];
		return PlayInternal(sheetName, name, loop, obj, change);
	}
	private static CriAtomExPlayback PlayInternal(string sheetName, string name, bool loop, GameObject obj, bool change) {
		if(sheetName == null){
			return new CriAtomExPlayback();
		}
		if(!inst.sourceList.ContainsKey(sheetName)){
			return new CriAtomExPlayback();
		}
		if(!inst.cueToSheetList.ContainsKey(name)){
			return new CriAtomExPlayback();
		}
		CriAtomSource atomsource;
		// With obj given, the sound plays on that object's source, which is added if missing.
		// Otherwise it plays on the sheet's shared source.
		if(obj != null){
			atomsource = obj.GetComponent<CriAtomSource>();
			if(atomsource == null){
				atomsource = obj.AddComponent<CriAtomSource>();
			}
			atomsource.cueSheet = sheetName;
		} else {
			SourceData data = inst.sourceList[sheetName];
			atomsource = data.source;
		}
		// When change is true, everything on the source is stopped first.
		if(change){
			atomsource.Stop();
		}
		atomsource.loop = loop;
		CriAtomExPlayback playback = atomsource.Play(name);
		return playback;
	}

	public static void Stop(CriAtomExPlayback playback) {
		playback.Stop();
	}

	public static void Stop(string sheetName) {
		if(!inst.sourceList.ContainsKey(sheetName)){
			return;
		}
		SourceData data = inst.sourceList[sheetName];
		if(data != null) {
			CriAtomSource source = data.source;
			source.Stop();
		}
	}

	public static void SetCategoryVolume(SoundCategory kind, float volume) {
		CriAtom.SetCategoryVolume(Enum.GetName(typeof(SoundCategory), kind), volume);
	}
	public static void SetCategoryVolume(float[] volumeList) {
		Array kindAll = Enum.GetValues(typeof(SoundCategory));
		// The array needs one entry per SoundCategory and is indexed by enum value. A shorter
		// array changes nothing.
		if(volumeList.Length < kindAll.Length){
			return;
		}
		foreach(SoundCategory kind in kindAll) {
			SetCategoryVolume(kind, volumeList[(int)kind]);
		}
	}

	public static List<string> GetCueNameList(string sheetName) {
		if (!inst.sourceList.ContainsKey(sheetName)){
			return null;
		}
		return inst.sourceList[sheetName].cueNameList;
	}

	public static void PlayBGM(string bgmName) {
		PlayBGM(bgmName, 0, 0, 0);
	}
	public static void PlayBGM(string bgmName, int fadeOutTime, int fadeInTime, int startOffset) {
		if(bgmName == null){
			return;
		}
		// Requesting the BGM that is already current does nothing, so it keeps playing without
		// restarting.
		if(bgmName.Equals(inst.currentBgm)){
			return;
		}
		string unloadSheet = null;
		// With a limit of 2 and loaded [A, B], playing C unloads A, leaving [B, C].
		if(BGM_SEET_LOAD_MAX <= inst.loadBgmSeetList.Count){
			unloadSheet = inst.loadBgmSeetList[0];
			UnloadCueSheet(unloadSheet);
			inst.loadBgmSeetList.RemoveAt(0);
		}
		inst.loadBgmSeetList.Add(bgmName);

		LoadCueSheet(bgmName);

		inst.currentBgm = bgmName;
		CriAtomExAcb tacb = null;
		if (!string.IsNullOrEmpty(bgmName))
		{
			tacb = CriAtom.GetAcb(bgmName);
		}
		inst.bgmPlayer.SetCue(tacb, bgmName);
		inst.bgmPlayer.SetFadeOutTime(fadeOutTime);
		inst.bgmPlayer.SetFadeInTime(fadeInTime);
		inst.bgmPlayer.SetFadeInStartOffset(startOffset);
		inst.bgmPlayer.Loop(true);
		CriAtomExPlayback cape = inst.bgmPlayer.Start();
	}

	public static CriAtomExPlayer getBgmPlayer(){ return inst.bgmPlayer; }

	public static void StopBGM() {
		StopBGM(0);
	}
	public static void StopBGM(int fadeOutTime) {
		// Clearing currentBgm lets the same BGM be started again by PlayBGM.
		inst.bgmPlayer.SetFadeOutTime(fadeOutTime);
		inst.bgmPlayer.Stop();
		inst.currentBgm = null;
	}

	//ボイス
	public static void PlayVoice(string sheetName, string name){
		string voice = CreateVoiceName(sheetName, name);
		// Plays without looping on the sheet's shared source. The previous voice is stopped only
		// after the new playback is created.
		CriAtomExPlayback cape = PlayInternal(sheetName, voice, false, null, false);
		if(inst.sourceList.ContainsKey(sheetName)){
			SourceData data = inst.sourceList[sheetName];
			data.exclusivePlayBack.Stop();
			data.exclusivePlayBack = cape;
		}
	}
	public static void PlayVoice(string sheetName, VOICE_TYPE voiceType){
		if((int)voiceType >= 0 && (int)voiceType < VoiceNameList.Length){
			PlayVoice(sheetName, VoiceNameList[(int)voiceType]);
		}
	}
	public static string GetVoiceStr(string sheetName, VOICE_TYPE voiceType){
		if(!inst.sourceList.ContainsKey(sheetName)){
			return string.Empty;
		}
		SourceData data = inst.sourceList[sheetName];
		if(data.voiceStr == null){
			return string.Empty;
		}
		if(!data.voiceStr.ContainsKey(voiceType)){
			return string.Empty;
		}
		return ProjectUtil.ConvertStr(data.voiceStr[voiceType]);
	}

	public static void PlayVoice(string sheetName, MEDIUM_VOICE_TYPE voiceType){
		if((int)voiceType >= 0 && (int)voiceType < MediumVoiceNameList.Length){
			PlayVoice(sheetName, MediumVoiceNameList[(int)voiceType]);
		}
	}
	public static void PlayVoice(string sheetName, PVPMEDIUM_VOICE_TYPE voiceType){
		if((int)voiceType >= 0 && (int)voiceType < PvpMediumVoiceNameList.Length){
			PlayVoice(sheetName, PvpMediumVoiceNameList[(int)voiceType]);
		}
	}

	public static float GetVoiceLength(string sheetName, string name){
		CriAtomExAcb acb = null;
		if(sheetName != null){
			acb = CriAtom.GetAcb(sheetName);
		}
		CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
		if(acb != null && acb.GetCueInfo(CreateVoiceName(sheetName, name), out cueInfo)) {
			// The cue length is in milliseconds and converted to seconds; for example 1500 gives
			// 1.5.
			return cueInfo.length * 0.001f;
		}
		return 0.0f;
	}
	public static float GetVoiceLength(string sheetName, VOICE_TYPE voiceType){
		if((int)voiceType >= 0 && (int)voiceType < VoiceNameList.Length){
			return GetVoiceLength(sheetName, VoiceNameList[(int)voiceType]);
		}
		return 0.0f;
	}

	public static string CharaIdToSheet(int charaId, CharController.CHAR_TYPE type = CharController.CHAR_TYPE.HERO) {
		int tmpId = charaId;
		// For non-hero types or PvpMediumData the last digit is dropped, so 1234 becomes 1230 and
		// "cv_1230". D4 pads short ids, so 12 gives "cv_0012".
		if(!type.IsHeroType() || ItemUtil.GetItemModel(charaId) is PvpMediumData) {
			tmpId = (tmpId / 10) * 10;
		}
		string sheetName = VOICE_PREF_NAME + string.Format("{0:D4}", tmpId);
		return sheetName;
	}

	private static string CreateVoiceName(string sheetName, string name){
		// For example, ("cv_0012", "skl01") gives "srb_cv_0012_skl01".
		string baseName = VOICE_PREF_PRJ + sheetName;
		return baseName + "_" + name;
	}
}
