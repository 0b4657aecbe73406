using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static ChapterEditData Chapter(int id, params int[] quests)
	{
		ChapterEditData c = new ChapterEditData { chapterId = id };
		foreach (int q in quests) c.questList.Add(new QuestEditData { questId = q });
		return c;
	}

	// The online build from the server's quest info: a STORY table of chapter 1 (quests 101-103)
	// and chapter 2 (201); the server sends 101 and 102 only.
	[Fact]
	public void QuestInfoOpensAndClearsTheSentQuests()
	{
		Engine.Fresh();
		GameObject main = new GameObject("Main");
		main.AddComponent<AssetManager>();
		main.AddComponent<DataManager>();
		main.AddComponent<TimeManager>();
		main.AddComponent<CloneMstManager>();
		AssetManager.GetInstance().Initialize();
		DataManager.GetInstance().Initialize();
		// Logged in, past the tutorial (the login reply copied, the login counted as done).
		UserData user = DataManager.GetItemTable().userData;
		user.CopyUserData(new ProtocolUserData { info = new ProtocolUserInfo { nowTutNo = (int)UserData.TutorialData.Max } });
		user.mInit = true;
		// The masters the build reads, as the server's clone_mst answers give them (none
		// running), and their revisions as the setup keeps them.
		CloneMstData mst = CloneMstManager.GetInstance().cloneMstData;
		mst.mQuestCampaign.mCmd.ProcessData("{\"mstDataList\":[]}");
		mst.mChapterGroup.mCmd.ProcessData("{\"mstDataList\":[]}");
		mst.mQuestInfo.mCmd.ProcessData("{\"mstDataList\":[]}");
		CloneMstManager.GetInstance().mRevesionBySetup = new Dictionary<CloneMstData.ID, int> { { CloneMstData.ID.QUEST_INFO, 1 } };

		GameObject table = new GameObject("QuestDataTableFix");
		QuestDataTable qdt = table.AddComponent<QuestDataTable>();
		qdt.questDataTable = new List<ChapterTable> {
			new ChapterTable { chapterDataTable = new List<ChapterEditData> { Chapter(1, 101, 102, 103), Chapter(2, 201) } } };
		AllQuestData quests = new AllQuestData();
		LoadedAsset.Put(table);
		try
		{
			quests.SetQuestBaseData();
		}
		finally
		{
			LoadedAsset.Remove(table.name);
		}
		QuestInfoCmd cmd = new QuestInfoCmd();
		cmd.refresh = (QuestDataRefresh)Delegate.CreateDelegate(typeof(QuestDataRefresh), quests, "SetQuestData");
		cmd.ProcessData("{\"cmd\":\"quest_info\",\"questDataList\":["
			+ "{\"qid\":101,\"om\":3,\"ct\":1200,\"qs\":2,\"bsn\":3,\"iof\":1},"
			+ "{\"qid\":102,\"om\":1,\"ct\":0,\"qs\":0,\"bsn\":0,\"iof\":0}],"
			+ "\"chapterDataList\":[{\"chapterId\":1,\"keyOpen\":false,\"lastKeyEndTime\":0}],"
			+ "\"userDungeonDataList\":[],\"multiChapterList\":[]}");

		Assert.Equal(new[] { 1 }, quests.allQuestList[(int)BsConstans.QUEST_CATEGORY.STORY].ConvertAll(c => c.chapterId));
		Assert.False(quests.chapterList.ContainsKey(2));
		Assert.False(quests.questList.ContainsKey(201));
		Assert.False(quests.chapterList[1].isKeyOpen);

		QuestData q101 = quests.questList[101];
		Assert.True(q101.isOpen);
		Assert.Equal(BsConstans.QUEST_STATE.CLEAR, q101.questState);
		Assert.Equal(3, q101.starNum);
		Assert.Equal(1200, q101.clearTime);
		Assert.True(q101.isOpenFirst);
		// Inside its time but its parent not cleared: not open.
		QuestData q102 = quests.questList[102];
		Assert.False(q102.isOpen);
		Assert.True(q102.isOpenByTime);
		Assert.Equal(BsConstans.QUEST_STATE.NEW, q102.questState);
		// Not sent: listed with its chapter, closed.
		Assert.False(quests.questList[103].isOpen);
		Assert.Same(quests.chapterList[1], q101.chapter);
	}

	// Memories mode (offline, the recollection opened): the offline build lists every quest of
	// the table by its id, open and cleared.
	[Fact]
	public void OfflineBuildListsEveryQuestById()
	{
		Engine.Fresh();
		FieldInfo prefs = typeof(PlayerPrefsCustom).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static);
		prefs.SetValue(null, null);
		GameObject main = new GameObject("Main");
		main.AddComponent<AssetManager>();
		main.AddComponent<DataManager>();
		main.AddComponent<CloneMstManager>();
		AssetManager.GetInstance().Initialize();
		DataManager.GetInstance().Initialize();
		CloneMstManager.GetInstance().cloneMstData.mQuestInfo.mCmd.ProcessData("{\"mstDataList\":[]}");
		CloneMstManager.GetInstance().mRevesionBySetup = new Dictionary<CloneMstData.ID, int> { { CloneMstData.ID.QUEST_INFO, 0 } };
		DataManager.GetCloseModeState().IsOffLine = true;
		DataManager.GetCloseModeState().SaveByStorage();

		GameObject table = new GameObject("QuestDataTableFix");
		table.AddComponent<QuestDataTable>().questDataTable = new List<ChapterTable> {
			new ChapterTable { chapterDataTable = new List<ChapterEditData> { Chapter(1, 101, 102), Chapter(2, 201) } } };
		AllQuestData quests = new AllQuestData();
		LoadedAsset.Put(table);
		try
		{
			quests.SetQuestBaseData();
		}
		finally
		{
			LoadedAsset.Remove(table.name);
			prefs.SetValue(null, null);
		}

		List<int> ids = new List<int>(quests.questList.Keys);
		ids.Sort();
		Assert.Equal(new[] { 101, 102, 201 }, ids);
		Assert.True(quests.questList[201].isOpen);
		Assert.Equal(BsConstans.QUEST_STATE.CLEAR, quests.questList[101].questState);
		Assert.Same(quests.chapterList[2], quests.questList[201].chapter);
	}

	// Story player, full-screen effects (ALL_EFFECT rows), an episode replayed from the
	// recollection list online: SceneScenario, added as SceneManager adds a scene (the episode and
	// the GUI's blank art put as loaded bundles), plays a white flash under the scene, then the
	// fade-to-black over it, then clears the under effect. The fade stays shown, and clearing the
	// under effect hides the flash (the over row didn't make itself the under effect).
	[Fact]
	public void ScenarioOverEffectRowLeavesTheUnderEffectItsOwn()
	{
		using (OnlineSession s = QuestGuildEventTests.Session())
		{
			ScenarioSheetData seat = new ScenarioSheetData { outLineText = "Outline" };
			foreach (int[] p in new[] { new[] { 1, (int)ScenarioConstans.ALL_UNDER_EFFECT_TYPE.FLASH }, new[] { 0, (int)ScenarioConstans.ALL_OVER_EFFECT_TYPE.FADEOUT_BLACK }, new[] { 1, 0 } })
			{
				ScenarioRowData row = new ScenarioRowData { orderType = ScenarioConstans.ORDER_TYEP.ALL_EFFECT };
				row.intParam[0] = p[0];
				row.intParam[1] = p[1];
				seat.RowDatas.Add(row);
			}
			AbstractScene scene = ClosedServiceTests.StartEpisode(seat, 0, ScenarioConstans.ALL_OVER_EFFECT_TYPE.FADEOUT_BLACK);
			// The sound bank can't load in this session (no asset list): dropped as not found, if
			// it is still waited on.
			Assert.True(Engine.StepUntil(() => scene.IsLive() || AssetUtil.IsLoadingAssetBundle(typeof(SceneScenario)), 30));
			AssetUtil.UnloadAssetBundle(AssetManager.SOUND_PATH + "se_scenario" + AssetManager.SOUND_ACB, typeof(SceneScenario));
			Assert.True(Engine.StepUntil(() => scene.IsLive(), 30));
			Assert.True(Engine.StepUntil(() => scene.IsEnd(), 60));
			ScenarioGUIAllEffect all = ((ScenarioGUIManager)Private.Get(scene, "guiManager")).GetAllEffectIncetance();
			Assert.True(((GameObject[])Private.Get(all, "objOverList"))[1].activeSelf);
			Assert.False(((GameObject[])Private.Get(all, "objUnderList"))[2].activeSelf);
		}
	}
}

/// <summary>
/// AssetManager's map of loaded assets: the art isn't here, so a test puts its own prefab in it as
/// if its bundle were loaded (under the object's name, as AssetManager keys it).
/// </summary>
public static class LoadedAsset
{
	static IDictionary Map()
	{
		return (IDictionary)typeof(AssetManager).GetField("mAssetBundleData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	public static void Put(UnityEngine.Object obj)
	{
		Type t = typeof(AssetManager).GetNestedType("AssetBundleData", BindingFlags.NonPublic);
		object data = Activator.CreateInstance(t, true);
		t.GetField("obj").SetValue(data, obj);
		t.GetField("cnt").SetValue(data, 1);
		t.GetField("loaded").SetValue(data, true);
		Map()[obj.name.ToLower()] = data;
	}

	public static void Remove(string name)
	{
		Map().Remove(name.ToLower());
	}
}
