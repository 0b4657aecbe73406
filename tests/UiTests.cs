using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UiTests
{
	// The option window's art (GUI_Option) as MenuOptionManager looks it up: four tabs with their
	// pages; rows of toggle buttons; the volume page's steppers ("-" Btn_01, "+" Btn_02, num/txt).
	static GameObject OptionGui()
	{
		GameObject gui = new GameObject("GUI_Option");
		int[][] rows = { new[] { 3, 1, 2 }, new[] { 2, 2, 2, 2, 2 }, new int[0], new[] { 3, 2 } };
		for (int p = 0; p < 4; p++) {
			UIButton tab = Art(gui.transform, "WindowAll/Tabbtn0" + (p + 1)).AddComponent<UIButton>();
			tab.normalSprite = "tab_off";
			tab.pressedSprite = "tab_on";
			Transform page = Art(gui.transform, "WindowAll/Page0" + (p + 1)).transform;
			for (int r = 0; r < rows[p].Length; r++) {
				for (int b = 0; b < rows[p][r]; b++) {
					Art(page, "0" + (r + 1) + "/Btn_0" + (b + 1)).AddComponent<UIButton>();
				}
			}
		}
		for (int v = 1; v <= 3; v++) {
			Transform step = Art(gui.transform, "WindowAll/Page03/0" + v).transform;
			Art(step, "Btn_01").AddComponent<UIButton>();
			Art(step, "Btn_02").AddComponent<UIButton>();
			Art(step, "num/txt").AddComponent<UILabel>();
		}
		return gui;
	}

	// The object at the path under root, made where missing.
	static GameObject Art(Transform root, string path)
	{
		Transform t = root;
		foreach (string name in path.Split('/')) {
			Transform next = t.Find(name);
			if (next == null) {
				next = new GameObject(name).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	// The option window as SceneMenuOption builds it over the options DataManager holds.
	static MenuOptionManager OptionWindow(GameObject gui)
	{
		new GameObject("Main").AddComponent<DataManager>().Initialize();
		MenuOptionManager manager = gui.AddComponent<MenuOptionManager>();
		manager.Initialize();
		return manager;
	}

	static void Click(Transform root, string path)
	{
		root.Find(path).gameObject.SendMessage("OnClick");
	}

	[Fact]
	public void OptionWindowButtonsStepTheVolumeAndSwitchTabs()
	{
		Engine.Fresh();
		SoundManager.GetInstance();
		GameObject gui = OptionGui();
		MenuOptionManager manager = OptionWindow(gui);
		DataManager.GetOptionData().volumeBgm = 7;
		manager.SetGui();

		Click(gui.transform, "WindowAll/Page03/01/Btn_02");
		Click(gui.transform, "WindowAll/Page03/01/Btn_02");
		Click(gui.transform, "WindowAll/Page03/01/Btn_01");
		Assert.Equal(8, gui.transform.Find("WindowAll/Page03").GetComponent<MenuOptionPageObj>().GetVariable(0));
		Assert.Equal("8", gui.transform.Find("WindowAll/Page03/01/num/txt").GetComponent<UILabel>().text);

		Assert.True(gui.transform.Find("WindowAll/Page01").gameObject.activeSelf);
		Click(gui.transform, "WindowAll/Tabbtn03");
		Assert.True(gui.transform.Find("WindowAll/Page03").gameObject.activeSelf);
		Assert.False(gui.transform.Find("WindowAll/Page01").gameObject.activeSelf);
		Assert.True(gui.transform.Find("WindowAll/Tabbtn03").GetComponent<NGUIToggle>().get());
		Assert.False(gui.transform.Find("WindowAll/Tabbtn01").GetComponent<NGUIToggle>().get());
	}

	// A volume stays in 0..VOLUME_MAX: the button that would pass an end is hidden there.
	[Fact]
	public void VolumeStepperHidesTheButtonAtEachEnd()
	{
		Engine.Fresh();
		SoundManager.GetInstance();
		GameObject gui = OptionGui();
		MenuOptionManager manager = OptionWindow(gui);
		DataManager.GetOptionData().volumeSe = 1;
		manager.SetGui();
		Transform bgm = gui.transform.Find("WindowAll/Page03/01");
		Transform se = gui.transform.Find("WindowAll/Page03/02");

		Assert.False(bgm.Find("Btn_02").gameObject.activeSelf);
		Click(bgm, "Btn_01");
		Assert.Equal("9", bgm.Find("num/txt").GetComponent<UILabel>().text);
		Assert.True(bgm.Find("Btn_02").gameObject.activeSelf);

		Click(se, "Btn_01");
		Assert.Equal("0", se.Find("num/txt").GetComponent<UILabel>().text);
		Assert.False(se.Find("Btn_01").gameObject.activeSelf);
	}

	// A skill window's close button (NGUIOnClick) closes on a tap: a press, then the click. A drag
	// or a long hold in between, or a click with no press, does not close it.
	[Theory]
	[InlineData("press click", false)]
	[InlineData("press drag click", true)]
	[InlineData("press hold click", true)]
	[InlineData("click", true)]
	public void CloseButtonTakesOnlyATap(string input, bool staysOpen)
	{
		Engine.Fresh();
		SoundManager.GetInstance();
		new GameObject("Main").AddComponent<TimeManager>();
		GameObject win = new GameObject("SkillWindow", typeof(Animation));
		foreach (string name in new[] { "txt_leaderskill", "txt_leaderskill_info", "txt_friend_skill", "txt_friend_skill_info" }) {
			Art(win.transform, "friendskill/" + name).AddComponent<UILabel>();
		}
		GameObject close = Art(win.transform, "Btn_close");
		BsGUISkillWindow skill = win.AddComponent<BsGUISkillWindow>();
		skill.Initialize();
		Host.Step();

		foreach (string step in input.Split(' ')) {
			if (step == "press") close.SendMessage("OnPress", true);
			if (step == "drag") close.SendMessage("OnDrag", new Vector2(30f, 0f));
			if (step == "hold") for (int i = 0; i < 40; i++) Host.Step();
			if (step == "click") {
				close.SendMessage("OnPress", false);
				close.SendMessage("OnClick");
			}
		}
		skill.ProjectUpdate();
		Assert.Equal(staysOpen, win.activeSelf);
	}

	// The co-op deck screen's matching filter dialog (BsGUIDeckSelect builds it when the phase
	// manager opens the deck select for a recruiter's multi quest; art blank placeholders, the card
	// parts plain, each field's UIInput given its num_filter label as the inspector does). Both
	// numbers cleared and the fields left: the screen's update pads the password to 0000, and yes
	// saves both as 0 and runs the deck screen's callback (the filter button turns on).
	[Fact]
	public void MatchingFilterSavesClearedNumbersAsZero()
	{
		using (OnlineSession s = QuestGuildEventTests.Session(QuestGuildEventTests.QuestMasters))
		{
			AllQuestData quests = QuestGuildEventTests.Quests(s);
			string decks = string.Join(",", Enumerable.Range(0, 18).Select(i => "{\"deckJob\":" + i / 6 + ",\"deckId\":" + (i % 6 + 1) + ",\"name\":\"P\",\"mediumId\":[2001,2002]}"));
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[],\"userDeckList\":[{\"deckId\":1,\"charaId\":[0,0,0,0,0]}],\"mainDeckIndex\":0,"
				+ "\"userDeckMultiList\":[" + decks + "],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserDeck() != null, 60));
			HomeAndMenuTests.Art("BattleSelector/GUI/GUI_BattleSelector_Cmn", "BattleSelector/GUI/GUI_BattleSelectorWindow_Cmn", "BattleSelector/GUI/BattleSelector_Main",
				"BattleSelector/GUI/BattleSelectorWindow_Main", "Common/GUI/Cmn_Auth_complete", "BattleSelector/GUI/Auth_Congratulation", "BattleSelector/GUI/Auth_StoryClear");
			foreach (string c in new[] { "Card_Middle", "Card_Icon" }) {
				GameObject card = Resources.Load<GameObject>("Prefabs/CardAll/" + c);
				new GameObject("Card").transform.SetParent(card.transform, false);
				LoadedAsset.Put(card);
			}
			BsPhaseManager phase = new BsPhaseManager();
			BsGUIManager gui = new BsGUIManager();
			var mediums = new Dictionary<int, SceneBattleSelector.MikoInfo> { { 2001, new SceneBattleSelector.MikoInfo() }, { 2002, new SceneBattleSelector.MikoInfo() } };
			phase.Initialize(gui, quests, new Dictionary<int, CharData>(), mediums, DataManager.GetUserDeck(), DataManager.GetUserDeckProve(), DataManager.GetUserDeckMulti(), DataManager.GetUserDeckPvp());
			gui.Initialize(phase, BsConstans.JUMP_STATE.NORMAL);
			phase.SelectedCategory = BsConstans.QUEST_CATEGORY.MULTI;
			phase.SelectedIsMaster = true;
			phase.SelectedChapterId = 5;
			phase.StartClassSelect(501, false);
			BsGUIDeckSelect deck = gui.GetDeckSelectIncetance();
			OptionData option = DataManager.GetOptionData();
			option.matchingFilter.filterNum = 1200;
			option.matchingFilter.passwordNum = 42;
			option.matchingFilter.isPassword = true;

			Transform button = deck.transform.Find("Btn_filter");
			Tap(button);
			Transform win = ((Component)Private.Get(deck, "filterWindow")).transform;
			foreach (string side in new[] { "Left", "Right" }) {
				UIInput field = win.Find(side + "/Btn_num").GetComponent<UIInput>();
				field.label = field.transform.Find("num_filter").GetComponent<UILabel>();
				field.SendMessage("OnSelect", true);
				field.value = "";
				field.SendMessage("OnSelect", false);
			}
			deck.ProjectUpdate();
			Assert.Equal("0000", win.Find("Right/Btn_num/num_filter").GetComponent<UILabel>().text);
			Tap(win.Find("btn_yes"));
			Assert.Equal(0, option.matchingFilter.filterNum);
			Assert.Equal(0, option.matchingFilter.passwordNum);
			Assert.True(option.matchingFilter.isPassword);
			Assert.False(button.Find("txt_off").gameObject.activeSelf);
			Assert.Equal("selcmn_filter_act", button.Find("Background").GetComponent<UISprite>().spriteName);
		}
	}

	static void Tap(Transform button)
	{
		button.SendMessage("OnPress", true);
		button.SendMessage("OnPress", false);
		button.SendMessage("OnClick");
	}

	// The scenario's auto button flips once per tap: on the press, not again on the release.
	[Fact]
	public void AutoButtonFlipsOncePerTap()
	{
		Engine.Fresh();
		SoundManager.GetInstance();
		GameObject obj = new GameObject("Btn_auto");
		UIButton art = obj.AddComponent<UIButton>();
		art.normalSprite = "btn_auto_off";
		art.pressedSprite = "btn_auto_on";
		ScenarioGUIAuto auto = obj.AddComponent<ScenarioGUIAuto>();
		auto.Initialize();

		bool[] seen = new bool[2];
		for (int i = 0; i < 2; i++) {
			obj.SendMessage("OnPress", true);
			obj.SendMessage("OnPress", false);
			obj.SendMessage("OnClick");
			seen[i] = auto.IsOn;
			Assert.Equal(auto.IsOn, obj.GetComponent<NGUIToggle>().get());
		}
		Assert.Equal(new[] { true, false }, seen);
	}
}
