using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the home hub, the menus and the common windows, through the game's own code in an
/// online session behind the service-end check.
/// </summary>
public class JobTests2
{
	// The online session as SceneTitle leaves it: the masters loaded (empty but the given ones),
	// logged in past the tutorial (the login answer as the server gives it), the quest tables set
	// (no table art: empty) and their server state loaded, every update flag raised, the common
	// menu made.
	static OnlineSession LoggedIn(string info = "", string items = "", params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		List<KeyValuePair<CloneMstData.ID, string>> all = new List<KeyValuePair<CloneMstData.ID, string>>(masters);
		foreach (CloneMstData.ID id in new[] { CloneMstData.ID.QUEST_CAMPAIGN, CloneMstData.ID.CHAPTER_GROUP, CloneMstData.ID.QUEST_INFO, CloneMstData.ID.MEDIUM_LEVEL })
		{
			if (!all.Exists(m => m.Key == id)) all.Add(Mst(id, "[]"));
		}
		s.LoadMasters(all.ToArray());
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":"
			+ (int)UserData.TutorialData.Max + info + "},\"commonItemList\":[" + items + "]},\"pvpCardList\":[]}");
		s.Server.Queue("quest_info_request", "{\"cmd\":\"quest_info_request\",\"questDataList\":[],\"chapterDataList\":[],\"userDungeonDataList\":[],\"multiChapterList\":[]}");
		Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 60));
		DataManager.SetAllQuestData();
		Assert.True(Engine.StepUntil(() => DataManager.GetAllQuestData() != null, 60));
		NetworkManager.GetInstance().LastUpdateMask = 32767;
		new GameObject("Cmn_Menu(Clone)").AddComponent<CmnMenu>();
		CmnMenu.GetInstance().Initialize();
		return s;
	}

	static KeyValuePair<CloneMstData.ID, string> Mst(CloneMstData.ID id, string rows)
	{
		return new KeyValuePair<CloneMstData.ID, string>(id, rows);
	}

	// A scene as SceneManager runs it: made as AddScene makes it (its own object, named as its
	// type), then updated once a frame while no request is pending (the UPDATE/CONNECT steps),
	// until the condition holds.
	static T Scene<T>(Func<T, bool> until, int frames = 120) where T : AbstractScene, new()
	{
		new GameObject(typeof(T).ToString());
		T scene = new T();
		scene.Initialize();
		Assert.True(Engine.StepUntil(() => {
			if (!DataManager.IsUpdating() && NetworkManager.Stat == NETWORK_STATUS.NONE) scene.Update();
			return until(scene);
		}, frames));
		return scene;
	}

	// Home on a login: the daily bonus is asked for, and with one to show the scene leaves for the
	// login bonus screen (CmnMenu LOGINBONUS), with the heroes and the town loaded first.
	[Fact]
	public void HomeOnLoginGoesToTheLoginBonus()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("login_bonus_request", "{\"cmd\":\"login_bonus_request\",\"loginBonus\":{\"loginBonusItemList\":[{\"itemId\":20001,\"num\":100}],\"recvLoginBonusDayIndex\":0,\"totalLoginBonusDayNum\":7,\"totalLoginNum\":1},\"eventLoginBonusList\":[],\"userWonderPotList\":[]}");
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[]}");
			s.Server.Queue("user_city_info_request", "{\"cmd\":\"user_city_info_request\",\"userCityData\":{\"userCityFacilityList\":[],\"userCitySkinList\":[]}}");
			SceneHome home = Scene<SceneHome>(h => h.IsEnd());

			Assert.Equal(typeof(SceneLoginBonus), home.NextScene());
			Assert.Single(s.Sent("login_bonus_request"));
			Assert.Equal(1, DataManager.GetLoginBonus().normal.totalLoginNum);
		}
	}
}
