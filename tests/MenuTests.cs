using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Private;

public class MenuTests
{
	// The common menu as SceneTitle makes it (its blank prefab here; the missing parts are made).
	static CmnMenu Menu()
	{
		new GameObject("Cmn_Menu(Clone)").AddComponent<CmnMenu>();
		CmnMenu.GetInstance().Initialize();
		return CmnMenu.GetInstance();
	}

	static void Click(CmnMenu menu, string path)
	{
		menu.transform.Find(path).gameObject.SendMessage("OnClick");
	}

	// A menu entry chosen from the list gives the MENU a scene's NextScene hands to getSceneType;
	// SceneManager makes that type (Activator) only if it derives from AbstractScene directly.
	[Theory]
	[InlineData("home", typeof(SceneHome))]
	[InlineData("quest", typeof(SceneBattleSelector))]
	[InlineData("pvp", typeof(SceneBattleSelector))]
	[InlineData("guild", typeof(SceneGuild))]
	[InlineData("etc", typeof(SceneMenu))]
	public void MenuEntryLeadsToItsScene(string entry, Type scene)
	{
		Engine.Fresh();
		CmnMenu menu = Menu();
		Click(menu, "Btn_menu");
		Assert.True(menu.isMenu());
		Click(menu, "Menu/menu_btn_contents_" + entry);

		Type next = menu.getSceneType(menu.getMenu());
		Assert.Equal(scene, next);
		Assert.Equal(typeof(AbstractScene), next.BaseType);
		Assert.IsType(scene, Activator.CreateInstance(next));
		// SceneManager's FINISH gives the selector its PvP start for this entry alone.
		Assert.Equal(entry == "pvp", menu.isPvp());
	}

	// Every destination is a scene SceneManager can make; NONE and UNKNOWN lead nowhere (SceneManager
	// then goes to the title). Closing the list drops a choice not taken.
	[Fact]
	public void EveryMenuRouteIsASceneSceneManagerCanMake()
	{
		Engine.Fresh();
		CmnMenu menu = Menu();
		foreach (CmnMenu.MENU m in Enum.GetValues(typeof(CmnMenu.MENU))) {
			Type next = menu.getSceneType(m);
			if (m == CmnMenu.MENU.NONE || m == CmnMenu.MENU.UNKNOWN) {
				Assert.Null(next);
				continue;
			}
			Assert.True(next != null && next.BaseType == typeof(AbstractScene), m.ToString());
			Assert.NotNull(Activator.CreateInstance(next));
		}

		Click(menu, "Btn_menu");
		Click(menu, "Menu/menu_btn_contents_shop");
		Click(menu, "Btn_menu");
		Assert.False(menu.isMenu());
		Assert.Equal(CmnMenu.MENU.NONE, menu.getMenu());
	}

	// The QUEST entry as SceneManager follows it: the selector made as AddScene makes it and run
	// through its loading steps onto the mode page. The server opens quests 101 (story) and 501
	// (multi) and the multi schedule all day; no helper is kept (the stand-in helper's character is
	// a data bundle, not here); the art is blank placeholders and the sound, which can't load
	// without the asset list, is dropped as not found. The story button opens the story chapters;
	// back on the mode page (ReturnPhase, as the back button), the multi button the co-op top.
	[Fact]
	public void TheQuestSelectorsModePageOpensItsModes()
	{
		using (OnlineSession s = HomeAndMenuTests.LoggedIn("", "", QuestGuildEventTests.QuestMasters))
		{
			QuestGuildEventTests.Quests(s);
			s.Server.Queue("quest_info_request", "{\"cmd\":\"quest_info_request\",\"questDataList\":[{\"qid\":101,\"om\":3},{\"qid\":501,\"om\":3}],\"chapterDataList\":[],"
				+ "\"userDungeonDataList\":[],\"multiChapterList\":[],\"multiModeSchedule\":{\"ostm\":[0],\"cstm\":[1440]}}");
			s.Server.Queue("event_info_request", "{\"cmd\":\"event_info_request\",\"eventInfo\":{\"eventId\":0},\"bonusCharaList\":[]}");
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[],\"userDeckList\":[],\"mainDeckIndex\":0,"
				+ "\"userDeckMultiList\":[],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			s.Server.Queue("friend_start_request", "{\"cmd\":\"friend_start_request\",\"friendList\":[],\"noFriendPlayerList\":[],\"recvOfferPlayerList\":[]}");
			s.Server.Queue("gacha_info_request", "{\"cmd\":\"gacha_info_request\",\"info\":{\"infoList\":[]}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetFriendAllData() != null, 60));
			DataManager.GetFriendAllData().helperDataList = new List<FriendUserData>();
			HomeAndMenuTests.Art("BattleSelector/GUI/GUI_BattleSelector_Cmn", "BattleSelector/GUI/GUI_BattleSelectorWindow_Cmn", "BattleSelector/GUI/BattleSelector_Main",
				"BattleSelector/GUI/BattleSelectorWindow_Main", "Common/GUI/Cmn_Auth_complete", "BattleSelector/GUI/Auth_Congratulation", "BattleSelector/GUI/Auth_StoryClear",
				"HeroSpirit/GUI/HeroInfo_List_Itemown", "CardAll/Card_Icon", "BattleSelector/GUI/BattleSelector_Btn_Chapter", "BattleSelector/GUI/ProveItem_List",
				"BattleSelector/GUI/ProveRanking_List_ScoreItem", "BattleSelector/GUI/ProveRanking_List_ScoreItem_Item", "BattleSelector/GUI/ProveRanking_List_HighScoreItem",
				"BattleSelector/GUI/ProveRanking_UserBar", "Common/GUI/UserTitle");
			CmnMenu menu = CmnMenu.GetInstance();
			Click(menu, "Btn_menu");
			Click(menu, "Menu/menu_btn_contents_quest");
			Assert.Equal(typeof(SceneBattleSelector), menu.getSceneType(menu.getMenu()));
			SceneBattleSelector selector = HomeAndMenuTests.Scene<SceneBattleSelector>();
			HomeAndMenuTests.Run(selector, () => {
				AssetUtil.UnloadAssetBundle(null, typeof(SceneBattleSelector), true);
				return Get(selector, "step").ToString() == "LIVE"; });
			BsPhaseManager phase = (BsPhaseManager)Get(selector, "phaseManager");
			BsGUIManager gui = (BsGUIManager)Get(selector, "guiManager");
			Assert.Equal(BsConstans.BS_PHASE.MODE_SELECT, phase.Phase);
			Transform page = gui.GetModeSelectIncetance().transform;

			page.Find("Btn_story").gameObject.SendMessage("OnClick");
			Assert.Equal(BsConstans.BS_PHASE.CHAPTER_LIST, phase.Phase);
			Assert.Equal(BsConstans.QUEST_CATEGORY.STORY, phase.SelectedCategory);
			Assert.True(gui.GetChapterListIncetance().gameObject.activeSelf);

			phase.ReturnPhase();
			Assert.Equal(BsConstans.BS_PHASE.MODE_SELECT, phase.Phase);
			page.Find("Btn_multi").gameObject.SendMessage("OnClick");
			Assert.Equal(BsConstans.BS_PHASE.MASTER_SELECT, phase.Phase);
			Assert.Equal(BsConstans.QUEST_CATEGORY.MULTI, phase.SelectedCategory);
		}
	}

	// The return button counts once per press, and only while the scene shows it.
	[Theory]
	[InlineData(CmnMenu.RETURN.RETURN, true)]
	[InlineData(CmnMenu.RETURN.NONE, false)]
	[InlineData(CmnMenu.RETURN.OFF, false)]
	public void ReturnButtonCountsOncePerPress(CmnMenu.RETURN type, bool counted)
	{
		Engine.Fresh();
		CmnMenu menu = Menu();
		menu.setRetType(type);
		Click(menu, "Btn_return");
		Assert.Equal(counted, menu.getReturn());
		Assert.False(menu.getReturn());
	}

	// The character list's scroll view as BsGUICharList sets it up (its art: a horizontal grid
	// panel with a collider, a scroll bar), filled with cards as its SetData adds them.
	static CharListScrollView CharList(int cards)
	{
		new GameObject("Main").AddComponent<InputManager>();
		GameObject list = new GameObject("CharList");
		GameObject view = new GameObject("ScrollView", typeof(UIPanel), typeof(UIGrid), typeof(BoxCollider));
		view.transform.SetParent(list.transform, false);
		GameObject bar = new GameObject("Scroll_Bar", typeof(UIScrollBar));
		bar.transform.SetParent(list.transform, false);
		CharListScrollView scroll = view.AddComponent<CharListScrollView>();
		scroll.Initialize(null, bar.GetComponent<UIScrollBar>());
		for (int i = 0; i < cards; i++) {
			scroll.Add(new GameObject("card" + i));
		}
		scroll.CalcActiveObjNum();
		scroll.SetPositionIndex(0);
		return scroll;
	}

	// At rest: the panel stands exactly on the current card, one card width (198) a card.
	static bool AtRest(CharListScrollView scroll)
	{
		return scroll.transform.localPosition.x == -198f * scroll.CurrentIndex;
	}

	static bool Settle(CharListScrollView scroll)
	{
		int same = 0;
		float last = float.NaN;
		return Engine.StepUntil(() => {
			float x = scroll.transform.localPosition.x;
			same = (x == last) ? same + 1 : 0;
			last = x;
			return same >= 3 && AtRest(scroll);
		}, 300);
	}

	[Fact]
	public void CharListComesToRestOnTheCardItIsMovedTo()
	{
		Engine.Fresh();
		CharListScrollView scroll = CharList(10);

		scroll.SetPositionIndex(3);
		Assert.Equal(3, scroll.CurrentIndex);
		Assert.True(Settle(scroll));
		Assert.Equal(3, scroll.CurrentIndex);

		// As the gacha list is moved: RequestIndex, then cleared once CurrentIndex reaches it.
		scroll.RequestIndex = 7;
		Assert.True(Engine.StepUntil(() => scroll.CurrentIndex == 7 && AtRest(scroll), 300));
		scroll.RequestIndex = -1;
		Assert.True(Settle(scroll));
		Assert.Equal(7, scroll.CurrentIndex);

		// The left arrow glides back over some cards and the list settles on one.
		scroll.SetScrollLR(true);
		Assert.True(Settle(scroll));
		Assert.InRange(scroll.CurrentIndex, 0, 6);
	}

	// The index stays on the list: the log opens at GetObjNum (one past the last entry), a request
	// or an arrow glide past either end stops on the end card.
	[Theory]
	[InlineData("position 10", 9)]
	[InlineData("request 15", 9)]
	[InlineData("right 8", 9)]
	[InlineData("left 1", 0)]
	public void CharListIndexStopsAtTheEnds(string move, int expected)
	{
		Engine.Fresh();
		CharListScrollView scroll = CharList(10);
		string[] m = move.Split(' ');
		int n = int.Parse(m[1]);
		if (m[0] == "position") scroll.SetPositionIndex(n);
		if (m[0] == "request") scroll.RequestIndex = n;
		if (m[0] == "right" || m[0] == "left") {
			scroll.SetPositionIndex(n);
			scroll.SetScrollLR(m[0] == "left");
		}
		Assert.True(Settle(scroll));
		Assert.Equal(expected, scroll.CurrentIndex);
	}
}
