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
}
