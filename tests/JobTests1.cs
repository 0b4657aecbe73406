using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class JobTests1 : IDisposable
{
	readonly ITestOutputHelper o;
	public JobTests1(ITestOutputHelper o) { this.o = o; }

	public void Dispose()
	{
		Engine.Fresh();
		NewProcess();
	}

	/// <summary>
	/// A start of the game on this device: the data folder given (or a new one), a fresh engine,
	/// and the statics a new process starts with (SceneManager's scene map, the custom prefs read
	/// once, the asset list version).
	/// </summary>
	static void Start(string dir = null)
	{
		Engine.Fresh();
		if (dir != null)
		{
			Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dir);
		}
		NewProcess();
	}

	static void NewProcess()
	{
		((System.Collections.IDictionary)typeof(SceneManager).GetField("mSceneData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		typeof(PlayerPrefsCustom).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(AssetManager).GetField("mCrcVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1L);
	}

	/// <summary>The player's boot in close mode (in the current data folder) run to the title's LIVE step.</summary>
	static SceneTitle BootToTitle()
	{
		Program.Boot();
		Assert.True(Engine.StepUntil(() => SceneManager.GetInstance() != null && SceneManager.GetInstance().Scene is SceneTitle && SceneManager.GetInstance().Scene.IsLive(), 400));
		return (SceneTitle)SceneManager.GetInstance().Scene;
	}

	static T Field<T>(object obj, string name)
	{
		return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
	}

	static List<string> Logged()
	{
		List<string> lines = new List<string>();
		Application.RegisterLogCallback((text, stack, type) => lines.Add(text));
		return lines;
	}

	[Fact]
	public void TitleInCloseModeOffersOnlyTheInformationPage()
	{
		Start();
		SceneTitle title = BootToTitle();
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

	// Memories mode: an online run while the servers reported repayment (the auth file's flag)
	// stores the close-mode mark; the next start, past the service end, offers the recollection.
	[Fact]
	public void RepaymentRunOpensTheRecollectionOnTheClosedTitle()
	{
		string dir;
		using (OnlineSession s = new OnlineSession())
		{
			dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
			Assert.Equal(DataManager.CloseModeState.STATE.IN_SERVICE, DataManager.GetCloseModeState().GetState());
			// The auth file fetched again as SceneManager's AUTH step does on each (re)start.
			s.Server.Repayment = true;
			AuthenticManager.GetInstance().RequestAuthentic();
			Assert.True(Engine.StepUntil(() => AuthenticManager.GetInstance().IsFisnishAuthentic(), 60));
			Assert.Equal(DataManager.CloseModeState.STATE.REPAY, DataManager.GetCloseModeState().GetState());
			Assert.False(DataManager.GetCloseModeState().IsOpenMemories());
			// What the title does when the REPAY download's done dialog opens (the title itself
			// can't be built online here: the asset list isn't served).
			DataManager.GetCloseModeState().SaveByStorage();
			Assert.True(DataManager.GetCloseModeState().IsOpenMemories());
		}
		Start(dir);
		SceneTitle title = BootToTitle();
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
		string dir;
		using (OnlineSession s = new OnlineSession())
		{
			dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
			s.LoadMasters(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.CHARA_PROMOTE_PARAM,
				"[{\"promoteId\":10010,\"name\":\"Ring\",\"gold\":500,\"matItemId\":[10001],\"matItemNum\":[2]}]"));
			Assert.Equal(1, CloneMstManager.GetInstance().mRevesionBySetup[CloneMstData.ID.CHARA_PROMOTE_PARAM]);
		}
		Start(dir);
		BootToTitle();
		ProtocolMstCharaPromoteParam row = CloneMstManager.GetInstance().cloneMstData.mCharaPromoteParamData.getList().Find(r => r.promoteId == 10010);
		Assert.Equal("Ring", row.name);
		Assert.Equal(500, row.gold);
		Assert.Equal(new[] { 2 }, row.matItemNum);
		Assert.Equal(0, CloneMstManager.GetInstance().mRevesionBySetup[CloneMstData.ID.CHARA_PROMOTE_PARAM]);
	}

	static object Static(Type type, string name)
	{
		return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// Movies: MovieController (on Initializer's object) sets the CRI player of its movie set up
	// with the movie's path and the BGM option's volume, starts it once Ready, and lets go of it
	// and its object when it has played to its end.
	[Fact]
	public void MoviePlaysToItsEndAtTheBgmVolume()
	{
		Start();
		BootToTitle();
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
		Start();
		BootToTitle();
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
		Start();
		BootToTitle();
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

	// Ads: the boot's DEVICE_CHECK step connects Noah also in close mode; the stand-in answers
	// ERROR_NET_UNAVAILABLE, NoahManager retries three times and stays unconnected, so the
	// title's banner doesn't open and there is no Noah id to register with push.
	[Fact]
	public void NoahRetriesAnUnavailableNetworkThreeTimesAndStaysOff()
	{
		Start();
		NoahManager.logText = string.Empty;
		BootToTitle();
		Assert.Equal(4, NoahManager.logText.Split(new[] { "OnConnect\nERROR_NET_UNAVAILABLE" }, StringSplitOptions.None).Length - 1);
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
}
