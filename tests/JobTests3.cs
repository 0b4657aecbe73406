using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the hero, priestess, gacha, shop and town screens, through the scenes' own steps and
/// handlers and the managers they call, against the game server stand-in.
/// </summary>
public class JobTests3
{
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	// A scene's private member (field, or method called with the arguments).
	static object F(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
	static void Set(object o, string name, object v) { o.GetType().GetField(name, Any).SetValue(o, v); }
	static object Call(object o, string name, params object[] a) { return o.GetType().GetMethod(name, Any).Invoke(o, a); }

	// The online session with the masters (the medium levels the user_chara answer reads, and
	// the given tables), logged in (the login answer) with the user's heroes and decks (the
	// user_chara answer), as the scenes' WAIT steps fetch them. The common window is there, its
	// art not (not updated); the character cache cleared as SceneTitle's start clears it.
	static OnlineSession Session(string chara, params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		new GameObject("CmnWindow").AddComponent<CmnWindow>().enabled = false;
		List<KeyValuePair<CloneMstData.ID, string>> tables = new List<KeyValuePair<CloneMstData.ID, string>>(masters);
		tables.Add(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.MEDIUM_LEVEL, "[]"));
		s.LoadMasters(tables.ToArray());
		CharUtil.ClearCharBaseData();
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":999},\"commonItemList\":[]},\"pvpCardList\":[]}");
		if (chara != null)
		{
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\"," + chara + "}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetUserDeck() != null, 120));
		}
		return s;
	}

	// ---- Heroes / party -----------------------------------------------------------------------

	// SceneHeroSpirit's exit (its CONNECT step) writes every deck back. Its WAIT step's art
	// (initAsset) can't be built from blank placeholders, so the scene (made as AddScene makes it)
	// runs its own initDeck over the server's decks, the members are placed as the member drag
	// places them, and the CONNECT step runs through Update.
	[Fact]
	public void HeroSpiritExitSavesTheChosenParty()
	{
		using (OnlineSession s = Session("\"userCharaList\":[{\"charaId\":1001},{\"charaId\":1002},{\"charaId\":1003}],"
			+ "\"userDeckList\":[{\"deckId\":1,\"name\":\"A\",\"leaderIndex\":0,\"charaId\":[1001,1002,0,0,0]}],\"mainDeckIndex\":0,"
			+ "\"userDeckMultiList\":[],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]"))
		{
			new GameObject(typeof(SceneHeroSpirit).ToString());
			SceneHeroSpirit scene = new SceneHeroSpirit();
			scene.Initialize();
			Call(scene, "initDeck");
			UserDeck party = ((List<UserDeck>)F(scene, "mDeckSingle"))[0];
			party.charaId[2] = 1003;
			party.leaderIndex = 2;
			Set(scene, "mStep", Enum.Parse(F(scene, "mStep").GetType(), "CONNECT"));
			// The answers, in the order the step sends: party, relics, multi, tower, PvP.
			s.Server.Queue("userdeck_single_end_request", "{\"userDeckList\":[{\"deckId\":1,\"name\":\"A\",\"leaderIndex\":2,\"charaId\":[1001,1002,1003,0,0]}],\"mainDeckIndex\":0}");
			s.Server.Queue("userdeck_single_end_request", "{\"userDeckList\":[]}");
			s.Server.Queue("userdeck_multi_end_request", "{}");
			s.Server.Queue("userdeck_single_end_request", "{\"userDeckList\":[]}");
			s.Server.Queue("user_deck_pvp_end_request", "{\"deckList\":[]}");
			scene.Update();

			Assert.True(scene.IsEnd());
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 120));
			string[] sent = s.Sent("userdeck_single_end_request");
			Assert.Equal(3, sent.Length);
			Assert.Contains("{\"deckId\":1,\"name\":\"A\",\"leaderIndex\":2,\"tacticalFormIndex\":0,\"charaId\":[1001,1002,1003,0,0]}", sent[0]);
			Assert.EndsWith("\"mainDeckIndex\":0,\"deckType\":1}", sent[0]);
			Assert.Contains("\"deckType\":3}", sent[1]);
			Assert.Contains("\"deckType\":2}", sent[2]);
			Assert.Single(s.Sent("userdeck_multi_end_request"));
			Assert.Single(s.Sent("user_deck_pvp_end_request"));
			Assert.Equal(new[] { 1001, 1002, 1003, 0, 0 }, DataManager.GetUserDeck()[0].charaId);
			Assert.Equal(2, DataManager.GetUserDeck()[0].leaderIndex);
		}
	}
}
