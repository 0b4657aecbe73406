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
