using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The online session behind the service-end check: what Initializer creates when it is not past
/// the date (its date check is not run), talking to the game server stand-in.
/// </summary>
public sealed class OnlineSession : IDisposable
{
	public readonly GameServer.Server Server;

	public OnlineSession()
	{
		Engine.Fresh();
		// Statics a process keeps, put back as a fresh start has them: no asset-list version yet
		// (AUTH_WAIT waits for that), the masters' save file not read yet.
		SetStatic(typeof(AssetManager), "mCrcVersion", -1L);
		SetStatic(typeof(PlayerPrefsCustom), "mInstance", null);
		Server = new GameServer.Server(Engine.ClientKey);
		Environment.SetEnvironmentVariable("UNITY_STANDIN_HTTP", Server.BaseUrl);

		// Initializer.InitStateInitialize, the branch taken when not past the date (less the screen
		// resolution and the ad conversion, which no command needs).
		GameObject net = new GameObject();
		net.name = "NetworkManager";
		net.AddComponent<NetworkManager>().Initialize();
		net.AddComponent<GuildChatManager>();

		GameObject main = new GameObject("Main");
		main.AddComponent<AuthenticManager>();
		main.AddComponent<ConfigManager>();
		main.AddComponent<AssetManager>();
		main.AddComponent<DataManager>();
		main.AddComponent<ObjectPoolManager>();
		main.AddComponent<TimeManager>();
		main.AddComponent<InputManager>();
		main.AddComponent<SceneManager>();
		main.AddComponent<MovieController>();
		main.AddComponent<CloneMstManager>();
		main.AddComponent<PurchaseManager>();
		main.AddComponent<MatchingManager>();
		main.AddComponent<NoahManager>();
		main.AddComponent<PnoteManager>();
		main.AddComponent<FoxAnalyticsSession>();
		main.AddComponent<AtomManagerSRZ>();
		AuthenticManager.GetInstance().Initialize();
		ConfigManager.GetInstance().Initialize();
		AssetManager.GetInstance().Initialize();
		DataManager.GetInstance().Initialize();
		ObjectPoolManager.GetInstance().Initialize();
		NoahManager.GetInstance().Initialize();
		PnoteManager.GetInstance().Initialize();
		DataManager.GetCloseModeState().IsOffLine = false;
		SceneManager.GetInstance().Initialize();

		// SceneManager's own boot steps, online: AUTH fetches the auth file, AUTH_WAIT gives
		// NetworkManager its API URL, initialises GuildChatManager and starts AssetManager, whose
		// asset list the stand-in doesn't serve: the boot waits in ASSET_MNG_WAIT from then on.
		if (!Engine.StepUntil(() => AssetManager.GetInstance().crcVersion >= 0, 60))
		{
			throw new InvalidOperationException("the boot did not pass AUTH_WAIT");
		}
	}

	/// <summary>Runs frames until the request is done; false if it is not within the frames.</summary>
	public bool RunUntilDone(int reqId, int frames = 120)
	{
		return Engine.StepUntil(() => NetworkManager.IsDone(reqId), frames);
	}

	/// <summary>The decoded requests the server got for the command name.</summary>
	public string[] Sent(string cmd)
	{
		return Array.FindAll(Server.Received, r => r.Contains("\"cmd\":\"" + cmd + "\""));
	}

	/// <summary>
	/// CloneMstManager's online setup (SceneManager's CLONE_MASTER step, past where this boot
	/// waits): the server's revision list names each table, then each is downloaded.
	/// </summary>
	public void LoadMasters(params KeyValuePair<CloneMstData.ID, string>[] tables)
	{
		StringBuilder revisions = new StringBuilder();
		foreach (KeyValuePair<CloneMstData.ID, string> t in tables)
		{
			revisions.Append(revisions.Length == 0 ? "" : ",").Append("{\"cloneMstId\":" + (int)t.Key + ",\"revision\":1}");
		}
		Server.Queue("clone_mst_request", "{\"mstDataList\":[" + revisions + "]}");
		foreach (KeyValuePair<CloneMstData.ID, string> t in tables)
		{
			Server.Queue("clone_mst_request", "{\"mstDataList\":" + t.Value + "}");
		}
		CloneMstManager.GetInstance().RequestSetup();
		if (!Engine.StepUntil(() => CloneMstManager.GetInstance().IsFinish(), 120))
		{
			throw new InvalidOperationException("the master setup did not finish");
		}
	}

	/// <summary>
	/// What SceneManager's INIT step (past where this boot waits) does for the server window: the
	/// sound manager, then the window from the loading art, built here as the art has it.
	/// </summary>
	public CmnWindowServer LoadServerWindow()
	{
		SoundManager.GetInstance().Initialize();
		GameObject obj = new GameObject("Cmn_window_Server");
		CmnWindowServer window = obj.AddComponent<CmnWindowServer>();
		window.mTitleName = Child(obj, "txt_title").AddComponent<UILabel>();
		window.mTxt = Child(obj, "txt_info").AddComponent<UILabel>();
		window.mAnimation = obj.AddComponent<Animation>();
		window.buttonC = Button(window, "Btn_C");
		window.buttonL = Button(window, "Btn_L");
		window.buttonR = Button(window, "Btn_R");
		obj.SetActive(false);
		typeof(SceneManager).GetField("mCmnWindowServer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SceneManager.GetInstance(), window);
		return window;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject c = new GameObject(name);
		c.transform.SetParent(parent.transform, false);
		return c;
	}

	private static GameObject Button(CmnWindowServer window, string name)
	{
		GameObject b = Child(window.gameObject, name);
		Child(b, "txt").AddComponent<UILabel>();
		EventDelegate.Add(b.AddComponent<UIButton>().onClick, window.OnClickButton);
		return b;
	}

	private static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	public void Dispose()
	{
		Server.Dispose();
		Engine.Fresh();
	}
}
