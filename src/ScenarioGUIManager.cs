/*
 * Builds the whole scenario screen and hands out its parts. Initialize instantiates the UI, effect
 * and movie-skip prefabs, finds named children, and attaches and initializes one controller per
 * part. The order matters where one part takes another: the log feeds the log button and outline,
 * and the outline feeds the skip button. ProjectUpdate drives the character manager, the
 * background and, only while it is open, the log. MovieDisp swaps the scenario screens for the
 * movie player and back.
 */
using UnityEngine;

public class ScenarioGUIManager {
	
	/// <summary>
	/// Roots of the UI and effect prefabs; MovieDisp hides and shows both together.
	/// </summary>
	public GameObject rootUIObj = null;
	public GameObject rootEffObj = null;

	// 縦表示時の動画スキップボタン
	private GameObject movieSkipObj = null;

	private ScenarioGUITextWindow textWindow;
	private ScenarioGUICharManager guiCharManager;
	private ScenarioGUIEffectManager effectManager;
	private ScenarioGUIBgDisp bgDisp;
	private ScenarioGUISelect select;
	private ScenarioGUIAllEffect allEffect;
	private ScenarioGUIAllFade allFade;
	private ScenarioGUISkip skip;
	private ScenarioGUILog log;
	private ScenarioGUIFastDisp fastDisp;
	private ScenarioGUIgauge gauge;
	private ScenarioGUIOutLine outLine;
	private ScenarioGUIColorful colorful;
	private ScenarioGUIAllAnime allAnime;
	private ScenarioGUIWindowAnime windowAnime;
	private ScenarioGUINarration narration;
	private ScenarioGUIPlaceName placeName;
	private ScenarioGUIAuto autoButton;
	private ScenarioGUIMovieSkip movieSkip;
	
	public void Initialize(ScenarioManager inScenarioManager)
	{
		rootUIObj = AssetUtil.InstantiateAssetBundle("GUI_Scenario_UI");
		rootEffObj = AssetUtil.InstantiateAssetBundle("GUI_Scenario_eff");
		movieSkipObj = AssetUtil.InstantiateAssetBundle("Cmn_Btn_Skip");
		
		rootUIObj.SetActive(true);
		rootEffObj.SetActive(true);
		movieSkipObj.SetActive(false);
		
		// クラスに渡すGameObject
		GameObject EffObj = rootEffObj.transform.Find("All").gameObject;
		GameObject WindowObj = rootUIObj.transform.Find("Window_serif").gameObject;
		Camera UIAllCamera = rootUIObj.transform.Find("UICamera").GetComponent<Camera>();
		// 縦表示時用に背景を塗りつぶす
		// カメラがない場合は白く表示される
		Camera fillCam = AssetUtil.InstantiateEmptyGameObject().AddComponent<Camera>();
		// 一番後ろに移す
		fillCam.clearFlags = CameraClearFlags.SolidColor;
		// This camera clears the screen to solid black at depth 0 and, with cullingMask 0, draws
		// no objects.
		fillCam.backgroundColor = Color.black;
		fillCam.depth = 0;
		fillCam.cullingMask = 0;
		
		// 制御クラス
		EffObj.SetActive(true);
		// The character and effect managers are both attached to the All object, and each looks up
		// the same Chara_C, Chara_R and Chara_L slots beneath it.
		guiCharManager = EffObj.AddComponent<ScenarioGUICharManager>();
		guiCharManager.Initialize();
		effectManager = EffObj.AddComponent<ScenarioGUIEffectManager>();
		effectManager.Initialize();
		// 背景のみRootが違うので個別に初期化
		bgDisp = rootEffObj.transform.Find("BG").gameObject.AddComponent<ScenarioGUIBgDisp>();
		bgDisp.Initialize(inScenarioManager.ScenarioData.bgEffectList);
		allFade = rootUIObj.transform.Find("All_Fade_over").gameObject.AddComponent<ScenarioGUIAllFade>();
		allFade.Initialize(EffObj.transform.Find("All_Fade").gameObject);
		allEffect = rootUIObj.transform.Find("All_Effect_over").gameObject.AddComponent<ScenarioGUIAllEffect>();
		allEffect.Initialize(EffObj, inScenarioManager.ScenarioData.allEffectList);
		
		// ログ初期化
		log = rootUIObj.transform.Find("Log").gameObject.AddComponent<ScenarioGUILog>();
		// The log is created before the log button, outline and skip button, which all depend on
		// it directly or through the outline.
		log.Initialize(UIAllCamera, inScenarioManager.PlayVoice, inScenarioManager.SetVoiceName);
		
		// ログボタンはウィンドウの子とする(prefed通り)
		ScenarioGUILogButton logButton = WindowObj.transform.Find("btn_Log").gameObject.AddComponent<ScenarioGUILogButton>();
		logButton.Initialize(log);
		
		textWindow = WindowObj.AddComponent<ScenarioGUITextWindow>();
		// テキスト
		textWindow.Initialize(rootUIObj.transform.Find("TouchAll").gameObject, inScenarioManager.PlayVoice);
		select = rootUIObj.transform.Find("Window_choice").gameObject.AddComponent<ScenarioGUISelect>();
		select.Initialize();
		
		// アウトラインモードかの判定
		int index = inScenarioManager.ScenarioData.seatDatas.Count-1;
		// Uses SeatIndex when it is within seatDatas, otherwise the last seat. With three seats,
		// SeatIndex 5 gives index 2 and SeatIndex 1 gives index 1.
		if( inScenarioManager.ScenarioData.seatDatas.Count > inScenarioManager.SeatIndex )
		{
			index = inScenarioManager.SeatIndex;
		}
		
		GameObject OutLIneObj = rootUIObj.transform.Find("Window_Skip").gameObject;
		// Seats without the outline flag use the Window_Skip_Mini object instead of Window_Skip.
		if( inScenarioManager.ScenarioData.seatDatas[index].isDispOutLine==false )
		{
			OutLIneObj = rootUIObj.transform.Find("Window_Skip_Mini").gameObject;
		}
		outLine = OutLIneObj.AddComponent<ScenarioGUIOutLine>();
		outLine.Initialize(log, inScenarioManager);

		skip = rootUIObj.transform.Find("Btn_Skip").gameObject.AddComponent<ScenarioGUISkip>();
		skip.Initialize(outLine, inScenarioManager);
		fastDisp = rootUIObj.transform.Find("Mark_fast").gameObject.AddComponent<ScenarioGUIFastDisp>();
		fastDisp.Initialize();
		gauge = rootUIObj.transform.Find("timegage").gameObject.AddComponent<ScenarioGUIgauge>();
		gauge.Initialize();

		colorful = rootEffObj.transform.Find("UICamera").gameObject.AddComponent<ScenarioGUIColorful>();
		colorful.Initialize();
		
		// allAnime is a plain object created with new rather than a component, and it is given the
		// prefab roots to work on.
		allAnime = new ScenarioGUIAllAnime();
		allAnime.Initialize(inScenarioManager.ScenarioData.allAnimeList, rootUIObj, rootEffObj);
		
		windowAnime = rootUIObj.transform.Find("mini_top").gameObject.AddComponent<ScenarioGUIWindowAnime>();
		windowAnime.Initialize(inScenarioManager.ScenarioData.windowList);
		
		narration = rootUIObj.transform.Find("txt_narration").gameObject.AddComponent<ScenarioGUINarration>();
		narration.Initialize(rootUIObj.transform.Find("TouchAll").gameObject);
		
		placeName = rootUIObj.transform.Find("txt_position").gameObject.AddComponent<ScenarioGUIPlaceName>();
		placeName.Initialize();
		
		autoButton = rootUIObj.transform.Find("Btn_Auto").gameObject.AddComponent<ScenarioGUIAuto>();
		autoButton.Initialize();
		
		movieSkip = movieSkipObj.AddComponent<ScenarioGUIMovieSkip>();
		// MovieDisp is passed as a callback; it uses movieSkip, which is assigned on this same
		// line.
		movieSkip.Initialize(MovieDisp);
	}

	public void ProjectUpdate ()
	{
		guiCharManager.ProjectUpdate();
		bgDisp.ProjectUpdate();
		
		// The log's own update runs only while its object is active, so its touch handling is idle
		// while the log is closed.
		if(GetLogIncetance().gameObject.activeInHierarchy == true)
		{
			log.ProjectUpdate();
		}
	}

	/// <summary>
	/// These accessors return the parts created in Initialize and are null before it runs.
	/// </summary>
	public ScenarioGUITextWindow GetTextWindowIncetance()
	{
		return textWindow;
	}
	public ScenarioGUICharManager GetGuiCharManagerIncetance()
	{
		return guiCharManager;
	}
	
	public ScenarioGUIEffectManager GetEffectManagerIncetance()
	{
		return effectManager;
	}
	
	public ScenarioGUIBgDisp GetBgDispIncetance()
	{
		return bgDisp;
	}
	
	public ScenarioGUISelect GetSelectIncetance()
	{
		return select;
	}
	public ScenarioGUIAllEffect GetAllEffectIncetance()
	{
		return allEffect;
	}
	public ScenarioGUISkip GetSkipIncetance()
	{
		return skip;
	}
	
	public ScenarioGUILog GetLogIncetance()
	{
		return log;
	}
	public ScenarioGUIAllFade GetAllFadeIncetance()
	{
		return allFade;
	}
	public ScenarioGUIFastDisp GetFastDispIncetance()
	{
		return fastDisp;
	}
	public ScenarioGUIgauge GetGaugeIncetance()
	{
		return gauge;
	}
	public ScenarioGUIOutLine GetOutLineIncetance()
	{
		return outLine;
	}
	public ScenarioGUIColorful GetColorfulIncetance()
	{
		return colorful;
	}
	public ScenarioGUIAllAnime GetAllAnimeIncetance()
	{
		return allAnime;
	}
	public ScenarioGUIWindowAnime GetWindowAnimeIncetance()
	{
		return windowAnime;
	}
	public ScenarioGUINarration GetNarrationIncetance()
	{
		return narration;
	}
	public ScenarioGUIPlaceName GetPlaceNameIncetance()
	{
		return placeName;
	}
	public ScenarioGUIAuto GetAutoIncetance()
	{
		return autoButton;
	}
	public ScenarioGUIMovieSkip GetMovieSkipIncetance()
	{
		return movieSkip;
	}
	/// <summary>
	/// type defaults to the enum's zero value and is used as the index into MOVIE_NAME.
	/// </summary>
	public void MovieDisp(bool inDisp, ScenarioConstans.MOVIE_TYPE type = default(ScenarioConstans.MOVIE_TYPE))
	{
		if( inDisp==true )
		{
			// Showing a movie hides both scenario roots, shows its skip button and stops the BGM
			// before playing. Hiding it reverses the visibility and stops the movie without
			// restarting the BGM.
			rootUIObj.SetActive(false);
			rootEffObj.SetActive(false);
			movieSkip.SetActive(true);
			SoundManager.StopBGM();
			
			MovieController.Play(ScenarioConstans.MOVIE_NAME[(int)type]);
		}
		else
		{
			rootUIObj.SetActive(true);
			rootEffObj.SetActive(true);
			movieSkip.SetActive(false);
			
			MovieController.Stop();
		}
	}
}
