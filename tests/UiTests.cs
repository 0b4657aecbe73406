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

	[Fact]
	public void OptionWindowButtonsStepTheVolumeAndSwitchTabs()
	{
		Engine.Fresh();
		SoundManager.GetInstance();
		GameObject gui = OptionGui();
		// As SceneMenuOption builds the window.
		MenuOptionManager manager = gui.AddComponent<MenuOptionManager>();
		manager.Initialize();
		GameObject main = new GameObject("Main");
		main.AddComponent<DataManager>().Initialize();
		GameObject net = new GameObject("NetworkManager");
		net.AddComponent<NetworkManager>().Initialize();
		DataManager.GetOptionData().volumeBgm = 7;
		manager.SetGui();
		MenuOptionPageObj volume = gui.transform.Find("WindowAll/Page03").GetComponent<MenuOptionPageObj>();

		Transform bgm = gui.transform.Find("WindowAll/Page03/01");
		bgm.Find("Btn_02").gameObject.SendMessage("OnClick");
		bgm.Find("Btn_02").gameObject.SendMessage("OnClick");
		bgm.Find("Btn_01").gameObject.SendMessage("OnClick");
		Assert.Equal(8, volume.GetVariable(0));
		Assert.Equal("8", bgm.Find("num/txt").GetComponent<UILabel>().text);
		manager.Reflect();
		Assert.Equal(8, DataManager.GetOptionData().volumeBgm);

		Assert.True(gui.transform.Find("WindowAll/Page01").gameObject.activeSelf);
		gui.transform.Find("WindowAll/Tabbtn03").gameObject.SendMessage("OnClick");
		Assert.True(gui.transform.Find("WindowAll/Page03").gameObject.activeSelf);
		Assert.False(gui.transform.Find("WindowAll/Page01").gameObject.activeSelf);
	}
}
