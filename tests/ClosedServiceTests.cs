using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClosedServiceTests : IDisposable
{
	/// <summary>
	/// A start of the game on this device past the service end, the player's boot run to the
	/// title's LIVE step: a fresh engine and the statics a new process starts with (SceneManager's
	/// scene map, the custom prefs read once, the asset list version). With an online part, that
	/// runs first (an online session behind the service-end check) on the same device's data.
	/// </summary>
	static SceneTitle ClosedStart(Action<OnlineSession> online = null)
	{
		string dir = null;
		if (online != null)
		{
			using (OnlineSession s = new OnlineSession())
			{
				online(s);
				dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
			}
		}
		Engine.Fresh();
		if (dir != null)
		{
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dir);
		}
		NewProcess();
		Program.Boot();
		Assert.True(Engine.StepUntil(() => SceneManager.GetInstance() != null && SceneManager.GetInstance().Scene is SceneTitle && SceneManager.GetInstance().Scene.IsLive(), 400));
		return (SceneTitle)SceneManager.GetInstance().Scene;
	}

	static void NewProcess()
	{
		((System.Collections.IDictionary)Static(typeof(SceneManager), "mSceneData")).Clear();
		typeof(PlayerPrefsCustom).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(AssetManager).GetField("mCrcVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1L);
	}

	public void Dispose()
	{
		Engine.Fresh();
		NewProcess();
	}

	/// <summary>
	/// The online part of memories mode: the servers report repayment (the auth file's flag,
	/// fetched again as SceneManager's AUTH step does on each (re)start), then what the title does
	/// when the REPAY download's done dialog opens (the title itself can't be built online here:
	/// the asset list isn't served).
	/// </summary>
	static void RepaymentRun(OnlineSession s)
	{
		Assert.Equal(DataManager.CloseModeState.STATE.IN_SERVICE, DataManager.GetCloseModeState().GetState());
		s.Server.Repayment = true;
		AuthenticManager.GetInstance().RequestAuthentic();
		Assert.True(Engine.StepUntil(() => AuthenticManager.GetInstance().IsFisnishAuthentic(), 60));
		Assert.Equal(DataManager.CloseModeState.STATE.REPAY, DataManager.GetCloseModeState().GetState());
		Assert.False(DataManager.GetCloseModeState().IsOpenMemories());
		DataManager.GetCloseModeState().SaveByStorage();
		Assert.True(DataManager.GetCloseModeState().IsOpenMemories());
	}

	static T Field<T>(object obj, string name)
	{
		return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
	}

	static object Static(Type type, string name)
	{
		return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// The engine stand-in's log lines from now on (Application.OpenURL logs the URL it opens).
	static List<string> Logged()
	{
		List<string> lines = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => lines.Add(text));
		return lines;
	}

	// Title in close mode (OFFLINE, no recollection mark): no START and no online buttons; the
	// Information button's handler opens the information page in the browser; the title stays.
	[Fact]
	public void TitleInCloseModeOffersOnlyTheInformationPage()
	{
		SceneTitle title = ClosedStart();
		UIButton start = Field<UIButton>(title, "mBtnStart");
		UIButton info = Field<UIButton>(title, "mBtnInformation");
		Assert.False(start.gameObject.activeSelf);
		Assert.False(Field<UIButton>(title, "mBtnRule").gameObject.activeSelf);
		Assert.True(info.gameObject.activeSelf);

		List<string> log = Logged();
		info.gameObject.SendMessage("OnClick");
		Assert.Contains("OpenURL: https://portal.example/information", log);
		Host.Run(5);
		Assert.False(title.IsEnd());
		Assert.Equal(typeof(SceneTitle), title.NextScene());
	}

	// Memories mode: the repayment run's mark (not written by hand) opens the recollection on the
	// next start past the service end: START reads "scenario recollection" and leads to
	// SceneRecollect, the ED title art is chosen, Information stays.
	[Fact]
	public void RepaymentRunOpensTheRecollectionOnTheClosedTitle()
	{
		SceneTitle title = ClosedStart(RepaymentRun);
		Assert.True(DataManager.GetCloseModeState().IsOpenMemories());
		UIButton start = Field<UIButton>(title, "mBtnStart");
		Assert.True(start.gameObject.activeSelf);
		Assert.Equal("シナリオ回想", start.transform.Find("txt_SRportal").GetComponent<UILabel>().text);
		Assert.True(Field<UIButton>(title, "mBtnInformation").gameObject.activeSelf);
		Assert.True(title.IsChangeTitle());
		Assert.Equal(typeof(SceneRecollect), title.NextScene());
	}

	// Master data: the tables an online session downloaded (CloneMstManager's setup saves them
	// in the custom prefs) are read back from there by the boot's CLONE_MASTER step in close
	// mode, with their revisions forced to 0.
	[Fact]
	public void MastersSavedOnlineAreReadBackOnAClosedStart()
	{
		ClosedStart(s =>
		{
			s.LoadMasters(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.CHARA_PROMOTE_PARAM,
				"[{\"promoteId\":10010,\"name\":\"Ring\",\"gold\":500,\"matItemId\":[10001],\"matItemNum\":[2]}]"));
			Assert.Equal(1, CloneMstManager.GetInstance().mRevesionBySetup[CloneMstData.ID.CHARA_PROMOTE_PARAM]);
		});
		ProtocolMstCharaPromoteParam row = CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamData.getList().Find(r => r.promoteId == 10010);
		Assert.Equal("Ring", row.name);
		Assert.Equal(500, row.gold);
		Assert.Equal(new[] { 2 }, row.matItemNum);
		Assert.Equal(0, CloneMstManager.GetInstance().mRevesionBySetup[CloneMstData.ID.CHARA_PROMOTE_PARAM]);
	}

	// Movies: MovieController (on Initializer's object) sets the CRI player of its movie set up
	// with the movie's path and the BGM option's volume, starts it once Ready, and lets go of it
	// and its object when it has played to its end.
	[Fact]
	public void MoviePlaysToItsEndAtTheBgmVolume()
	{
		ClosedStart();
		Assert.False(MovieController.IsPlay);
		DataManager.GetOptionData().volumeBgm = 4;
		MovieController.Play(AssetManager.MOVIE_ENDING);
		Assert.True(MovieController.IsPlay);
		Host.Step();
		CriManaPlayer player = (CriManaPlayer)Static(typeof(MovieController), "manaPlayer");
		Assert.Equal(CriManaPlayer.Status.Ready, player.GetStatus());
		Assert.EndsWith("Sofdec2/ending.usm", player.moviePath);
		Assert.Equal(0.4f, player.volume, 3);
		Assert.False(player.loop);
		Host.Step();
		Assert.Equal(CriManaPlayer.Status.PlayEnd, player.GetStatus());
		Assert.True(Engine.StepUntil(() => !MovieController.IsPlay, 3));
		Assert.True(Engine.StepUntil(() => Static(typeof(MovieController), "movieObj") == null, 3));
		Assert.True(player == null);
	}

	// Sound: the title starts its BGM through the CRI stand-in's player once its warning is
	// over; SoundManager keeps at most two BGM cue sheets (the oldest goes when a third plays),
	// asking again for the BGM that plays changes nothing, and StopBGM stops the player.
	[Fact]
	public void TitleBgmPlaysAndTwoBgmSheetsStay()
	{
		ClosedStart();
		CriAtomExPlayer bgm = SoundManager.getBgmPlayer();
		Assert.True(Engine.StepUntil(() => bgm.GetStatus() == CriAtomExPlayer.Status.PlayEnd, 200));
		List<string> sheets = Field<List<string>>(SoundManager.GetInstance(), "loadBgmSeetList");
		Assert.Equal(new[] { "srb_bgm001" }, sheets);
		SoundManager.PlayBGM("srb_bgm010");
		SoundManager.PlayBGM("srb_bgm067");
		SoundManager.PlayBGM("srb_bgm067");
		Assert.Equal(new[] { "srb_bgm010", "srb_bgm067" }, sheets);
		SoundManager.StopBGM();
		Assert.Equal(CriAtomExPlayer.Status.Stop, bgm.GetStatus());
	}

	// Asset management in close mode: a prefab on the bundled Resources list loads from there; one
	// on no list is refused at once (nothing to wait for, no object), and a sound that isn't on
	// disk finishes with no object, so a caller waiting for its owner's loads goes on.
	[Fact]
	public void ClosedAssetsComeFromTheResourcesListOnly()
	{
		ClosedStart();
		AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Loading", AssetManager.OWNER.Data);
		AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Menu", AssetManager.OWNER.Data);
		AssetUtil.LoadSound("srb_bgm010", typeof(SceneRecollect));
		Assert.True(AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.Data));
		Assert.False(AssetUtil.IsLoadingAssetBundle("Common/GUI/Cmn_Menu"));
		Assert.True(Engine.StepUntil(() => !AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.Data) && !AssetUtil.IsLoadingAssetBundle(typeof(SceneRecollect)), 30));
		Assert.NotNull(AssetUtil.InstantiateAssetBundle("Cmn_Loading"));
		Assert.Null(AssetUtil.InstantiateAssetBundle("Cmn_Menu"));
		Assert.True(AssetUtil.CheckAssetBundleLoaded("Sounds/srb_bgm010.acb"));
		Assert.Null(AssetUtil.GetAssetBundle("srb_bgm010.acb"));
	}

	// Web views: CmnWindow.OpenURL hands the browser a path under the auth file's portal base (a
	// full URL as it is); SetCmnWindowWebOpen gives the in-app web view a path under the info
	// base, with the default title. The common window as SceneManager's CLONE_MASTER step makes
	// it, its art and the web view's put as loaded bundles.
	[Fact]
	public void WebPagesAreBuiltOnTheAuthFileBases()
	{
		using (OnlineSession s = new OnlineSession())
		{
			List<string> log = Logged();
			CmnWindow.OpenURL("kiyaku/");
			CmnWindow.OpenURL("https://privacy.example/jp/");
			Assert.Equal(new[] { "OpenURL: " + s.Server.BaseUrl + "portal/kiyaku/", "OpenURL: https://privacy.example/jp/" }, log.FindAll(l => l.StartsWith("OpenURL")));

			LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Window"));
			LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Window_Web"));
			AssetUtil.InstantiateAssetBundle("Cmn_Window", null).AddComponent<CmnWindow>();
			CmnWindow.GetInstance().Initialize();
			CmnWindow.GetInstance().SetCmnWindowWebOpen(true, "info/index.do");
			Assert.True(Engine.StepUntil(() => CmnWindow.GetInstance().mWebViewStep == CmnWindow.INFO_OPEN_STEP.LIVE, 10));
			Transform web = CmnWindow.GetInstance().transform.Find("CmnWindowWeb");
			Assert.Equal(s.Server.BaseUrl + "info/info/index.do", web.GetComponent<BsWebView>().m_URL);
			Assert.Equal("お知らせ", web.Find("label_info").GetComponent<UILabel>().text);
			Assert.True(CmnWindow.GetInstance().isActive());
		}
	}

	// Social share: the present scene's hero share (ShareSocial on its scene object) logs the hero
	// page under the auth file's twitter base, sends TwitterEntry with its entry point, takes the
	// screenshot and, once the server has answered, posts and is done.
	[Fact]
	public void HeroShareSendsTwitterEntryAndPosts()
	{
		using (OnlineSession s = new OnlineSession())
		{
			s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\"},\"commonItemList\":[]},\"pvpCardList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 60));
			s.Server.Queue("twitter_entry_request", "{\"cmd\":\"twitter_entry_request\"}");
			List<string> log = Logged();
			ShareSocial share = new GameObject("ScenePresent").AddComponent<ShareSocial>();
			share.ShareTwitterHero(ShareSocial.SELECT_SCENE.PRESENT_HERO, "プレゼント", "Arthur", 1001);
			Assert.Contains(log, l => l.StartsWith("HeroプレゼントArthur1001 URL: " + s.Server.BaseUrl + "twitter/sev/hero.jsp?p="));
			Assert.True(share.IsConnect);
			Assert.True(Engine.StepUntil(() => !share.IsConnect, 60));
			string[] sent = s.Sent("twitter_entry_request");
			Assert.Single(sent);
			Assert.Contains("\"twitterEntryPointId\":" + (int)DataManager.TwitterEntryPoint.PRESENT_HERO, sent[0]);
		}
	}

	// Ads: the boot's DEVICE_CHECK step makes Noah's commit connection also in close mode; the
	// stand-in answers ERROR_NET_UNAVAILABLE, NoahManager's commit handler takes it once and stays
	// unconnected, so the title's banner doesn't open and there is no Noah id to register with push.
	[Fact]
	public void NoahCommitOnAnUnavailableNetworkStaysOff()
	{
		NoahManager.logText = string.Empty;
		ClosedStart();
		Assert.Equal(1, NoahManager.logText.Split(new[] { "OnCommit\nERROR_NET_UNAVAILABLE" }, StringSplitOptions.None).Length - 1);
		Assert.False(NoahManager.OpenBanner());
		Assert.Null(NoahManager.GetNoahId());
	}

	// Launch-link rewards: once the title's login has enabled AtomManagerSRZ (on Initializer's
	// object), with no launch link stored in the prefs it claims nothing and finishes.
	[Fact]
	public void NoStoredLaunchLinkClaimsNothing()
	{
		using (OnlineSession s = new OnlineSession())
		{
			AtomManagerSRZ atom = GameObject.Find("Main").GetComponent<AtomManagerSRZ>();
			Host.Run(5);
			Assert.Equal("REWARD", Field<object>(atom, "step").ToString());
			AtomManagerSRZ.valid = true;
			try
			{
				Assert.True(Engine.StepUntil(() => Field<object>(atom, "step").ToString() == "FINISH", 5));
				Host.Run(30);
				Assert.Empty(s.Sent("atom_reward_request"));
				Assert.Null(DataManager.GetLastAtomRewardRespons());
			}
			finally
			{
				AtomManagerSRZ.valid = false;
			}
		}
	}

	// A recollected episode: the test's ScenarioData prefab with the seat's rows and the
	// full-screen over effects it lists, put as loaded bundles with their art and the GUI's blank
	// art; SceneScenario added as SceneManager adds a scene, and returned.
	internal static AbstractScene StartEpisode(ScenarioSheetData seat, int questId, params ScenarioConstans.ALL_OVER_EFFECT_TYPE[] allEffects)
	{
		GameObject episode = new GameObject("Scenario_M_chapter001_01");
		ScenarioData data = episode.AddComponent<ScenarioData>();
		data.seatDatas = new List<ScenarioSheetData> { seat };
		data.charDatas = new List<ScenarioCharData>();
		data.allAnimeList = new List<ScenarioConstans.ALL_ANIME_TYPE>();
		data.windowList = new List<ScenarioConstans.WINDOW_TYPE>();
		data.allEffectList = new List<ScenarioConstans.ALL_OVER_EFFECT_TYPE>(allEffects);
		data.bgEffectList = new List<ScenarioConstans.BG_ADD_EFFECT_TYPE>();
		data.authStageList = new List<ScenarioConstans.AUTH_STAGE_TYPE>();
		data.authSkyList = new List<ScenarioConstans.AUTH_SKY_TYPE>();
		LoadedAsset.Put(episode);
		foreach (string gui in new[] { "GUI_Scenario_eff", "GUI_Scenario_UI", "Scenario_List_naration", "Scenario_List_select", "Scenario_List_serif", "Scenario_List_text" })
			LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/Scenario/GUI/" + gui));
		foreach (ScenarioConstans.ALL_OVER_EFFECT_TYPE effect in allEffects)
			LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/Scenario/GUI/ALL_Eff/" + ScenarioGUIAllEffect.ALL_OVER_EFFECT_ANIME_NAME_B_OBJ[(int)effect - 1]));
		LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Btn_Skip"));

		SceneManager.GetInstance().ActiveScene(typeof(SceneScenario), new SceneScenarioParam { Id = episode.name, questId = questId, isRecollect = true });
		return ((SceneManager.SceneData)((System.Collections.IDictionary)Static(typeof(SceneManager), "mSceneData"))[typeof(SceneScenario)]).scene;
	}

	static ScenarioRowData Row(ScenarioConstans.ORDER_TYEP type, int intParam0, float floatParam0 = 0)
	{
		ScenarioRowData row = new ScenarioRowData { orderType = type };
		row.intParam[0] = intParam0;
		row.floatParam[0] = floatParam0;
		return row;
	}

	// Story player, recollect mode (memories): SceneScenario, added as SceneManager adds a scene
	// and updated each frame, sends no QuestScenario, loads the episode (the test's ScenarioData
	// prefab and the GUI's blank art put as loaded bundles) and plays its rows to the end: a BGM,
	// an action row whose item isn't there (it plays nothing and doesn't stop), then half a
	// second's wait. Then it goes back to the recollection's list.
	[Fact]
	public void RecollectedEpisodePlaysItsRowsToTheEnd()
	{
		ClosedStart(RepaymentRun);
		ScenarioSheetData seat = new ScenarioSheetData { outLineText = "Outline" };
		seat.RowDatas.Add(Row(ScenarioConstans.ORDER_TYEP.BGM, 1));
		seat.RowDatas.Add(Row(ScenarioConstans.ORDER_TYEP.AUTH, 0));
		seat.RowDatas.Add(Row(ScenarioConstans.ORDER_TYEP.WAIT, 0, 0.5f));
		AbstractScene scene = StartEpisode(seat, 101);
		// SceneManager updates the scenes it keeps, beside the current one (the title).
		Assert.True(Engine.StepUntil(() => scene.IsLive(), 30));
		int frames = 0;
		Assert.True(Engine.StepUntil(() => { if (scene.IsEnd()) return true; frames++; return false; }, 60));
		Assert.InRange(frames, 15, 20);
		Assert.Contains("srb_bgm006", Field<List<string>>(SoundManager.GetInstance(), "loadBgmSeetList"));
		Assert.Equal(typeof(SceneRecollect), scene.NextScene());
		Assert.Equal(ReConstans.JUMP_STATE.FROM_RESULT, ((SceneRecollectParam)scene.GetNextSceneParam()).state);
	}

	// Story player, the episode's data not on the device: SceneScenario made the current scene
	// with the recollection's parameter (handed on here by the title's debug jump, past the
	// common menu the title's START makes) finds no scenario object, ends without going on into
	// AfterLoad, and SceneManager moves on to its next scene, the recollection.
	[Fact]
	public void EpisodeWithoutItsDataEndsAndGoesBackToTheRecollection()
	{
		SceneTitle title = ClosedStart(RepaymentRun);
		new GameObject("Cmn_Menu").AddComponent<CmnMenu>();
		CmnMenu.GetInstance().Initialize();
		List<string> log = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => log.Add(text + "\n" + stack));
		Field<TitleDebug>(title, "titleDebug").dbgNext = typeof(SceneScenario);
		Private.Set(title, "mNextSceneParam", new SceneScenarioParam { Id = "Scenario_M_chapter001_01", questId = 101, isRecollect = true });
		title.IsEnd(true);
		Assert.True(Engine.StepUntil(() => SceneManager.GetInstance().Scene is SceneScenario, 30));
		Assert.True(Engine.StepUntil(() => SceneManager.GetInstance().Scene is SceneRecollect, 120));
		Assert.Contains(log, l => l.Contains("シナリオ用オブジェクトが見つかりません"));
		Assert.DoesNotContain(log, l => l.Contains("AfterLoad"));
	}
}
