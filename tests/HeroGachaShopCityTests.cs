using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Private;

/// <summary>
/// Jobs of the hero, priestess, gacha, shop and town screens, through the scenes' own steps and
/// handlers and the managers they call, against the game server stand-in.
/// </summary>
public class HeroGachaShopCityTests
{
	// A scene as SceneManager.AddScene makes it (its parent object, Initialize), with the art its
	// WAIT step finds in its GUI prefabs (not here) as blank objects in its fields.
	static T Scene<T>() where T : AbstractScene, new()
	{
		new GameObject(typeof(T).ToString());
		T scene = new T();
		scene.Initialize();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (f.GetValue(scene) != null) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(scene, new GameObject(f.Name));
			else if (f.FieldType == typeof(Transform)) f.SetValue(scene, new GameObject(f.Name).transform);
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) f.SetValue(scene, new GameObject(f.Name).AddComponent(f.FieldType));
		}
		return scene;
	}

	// The online session with the masters (the medium levels the user_chara answer reads, and
	// the given tables), logged in past the tutorial (the login answer) with the user's heroes and
	// decks (the user_chara answer), as the scenes' WAIT steps fetch them. The common window (its
	// art a blank, not updated) and menu are there; the character cache is cleared as SceneTitle's
	// start clears it, the sound manager started as SceneManager's INIT step starts it.
	static OnlineSession Session(string chara, params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		CmnWindow window = new GameObject("CmnWindow").AddComponent<CmnWindow>();
		window.enabled = false;
		Set(window, "mWindow", new GameObject("Cmn_window_New"));
		((GameObject)Get(window, "mWindow")).SetActive(false);
		new GameObject("Cmn_Menu(Clone)").AddComponent<CmnMenu>().Initialize();
		List<KeyValuePair<CloneMstData.ID, string>> tables = new List<KeyValuePair<CloneMstData.ID, string>>(masters);
		tables.Add(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.MEDIUM_LEVEL, "[]"));
		s.LoadMasters(tables.ToArray());
		CharUtil.ClearCharBaseData();
		SoundManager.GetInstance().Initialize();
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":" + (int)UserData.TutorialData.Max + "},\"commonItemList\":[]},\"pvpCardList\":[]}");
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
			SceneHeroSpirit scene = Scene<SceneHeroSpirit>();
			Call(scene, "initDeck");
			UserDeck party = ((List<UserDeck>)Get(scene, "mDeckSingle"))[0];
			party.charaId[2] = 1003;
			party.leaderIndex = 2;
			Set(scene, "mStep", Enum.Parse(Get(scene, "mStep").GetType(), "CONNECT"));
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

	// The character quests the quest select's character list reads (the quest table as the title
	// loads it, filled by the QuestInfo fetch): a COMPLETE quest counts as cleared in the progress
	// the list's cards show as "N%" and sort on.
	[Fact]
	public void CharQuestProgressCountsCompletedQuestsAsCleared()
	{
		using (OnlineSession s = QuestGuildEventTests.Session(QuestGuildEventTests.QuestMasters))
		{
			GameObject table = new GameObject("QuestDataTableFix");
			ChapterEditData chapter = new ChapterEditData { chapterId = 2, charId = 1001 };
			foreach (int id in new[] { 201, 202, 203, 204 }) chapter.questList.Add(new QuestEditData { questId = id, questType = BsConstans.QUEST_TYPE.BATTLE });
			List<ChapterTable> categories = new List<ChapterTable>();
			for (int i = 0; i <= (int)BsConstans.QUEST_CATEGORY.CHAR; i++) categories.Add(new ChapterTable { chapterDataTable = new List<ChapterEditData>() });
			categories[(int)BsConstans.QUEST_CATEGORY.CHAR].chapterDataTable.Add(chapter);
			table.AddComponent<QuestDataTable>().questDataTable = categories;
			LoadedAsset.Put(table);
			DataManager.SetAllQuestData();
			LoadedAsset.Remove(table.name);
			// Two COMPLETE, one CLEAR, one NONE_CLEAR.
			s.Server.Queue("quest_info_request", "{\"cmd\":\"quest_info_request\",\"questDataList\":[{\"qid\":201,\"om\":3,\"qs\":3},{\"qid\":202,\"om\":3,\"qs\":3},"
				+ "{\"qid\":203,\"om\":3,\"qs\":2},{\"qid\":204,\"om\":3,\"qs\":1}],\"chapterDataList\":[{\"chapterId\":2}],\"userDungeonDataList\":[],\"multiChapterList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetAllQuestData() != null, 60));
			Assert.Equal(75, DataManager.GetAllQuestData().questCharList[1001].GetProgressPer());
		}
	}

	// ---- Hero detail -------------------------------------------------------------------------

	// SceneHeroInfo's level-up: the confirm button (ClickGrowthOk) reads the chosen items from
	// the confirm list it built (rows of slots, each icon named by the item id with its count in
	// num_stack; built here as ClickGrowthUse builds it, whose item art isn't here) and sends
	// HeroGrow; the answer's hero, items and grow result are kept where the result step reads them.
	[Fact]
	public void HeroInfoLevelUpSendsHeroGrowAndKeepsTheGrownHero()
	{
		using (OnlineSession s = Session("\"userCharaList\":[{\"charaId\":1001,\"level\":1,\"exp\":0}],\"userDeckList\":[]"))
		{
			SceneHeroInfo scene = Scene<SceneHeroInfo>();
			GameObject list = new GameObject("ScrollView");
			Transform slot = new GameObject("Item01").transform;
			slot.SetParent(new GameObject("bar").transform, false);
			slot.parent.SetParent(list.transform, false);
			UILabel stack = new GameObject("num_stack").AddComponent<UILabel>();
			stack.text = "3";
			stack.transform.SetParent(new GameObject("110001").transform, false);
			stack.transform.parent.SetParent(slot, false);
			Set(scene, "mScrGrowthInfo", list.AddComponent<ResetScrollGrid>());
			Set(scene, "mInfoType", Enum.Parse(Get(scene, "mInfoType").GetType(), "LVUP"));
			Set(scene, "mGrowth", 1001);
			Set(scene, "mGrowthConfirm", true);
			s.Server.Queue("hero_grow_request", "{\"charaData\":{\"charaId\":1001,\"level\":5,\"exp\":120},\"growResult\":2,\"changeItemList\":[{\"itemId\":110001,\"num\":7}]}");
			Call(scene, "ClickGrowthOk");

			Assert.Equal(1, Get(scene, "mGrowthAuth"));
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 120));
			Assert.Contains("\"charaId\":1001,\"useItemDataList\":[{\"itemId\":110001,\"num\":3}]", Assert.Single(s.Sent("hero_grow_request")));
			Assert.Equal(5, DataManager.GetUserCharadata(1001).level);
			Assert.Equal(2, DataManager.GetHeroGrowItemResponseStatus());
			Assert.Equal(7, DataManager.GetItemTable().userItemCommonData[110001].num);
		}
	}

	// ---- Priestess detail ----------------------------------------------------------------------

	// SceneMikoInfo over a PvP priestess card (the login's card list, taken in as the title's
	// CONNECT step takes it): the lock button flips the lock, the return button starts the close,
	// and the close step sends UserPvpMedium LOCK; the answer's card is kept by the card manager.
	[Fact]
	public void MikoInfoLockIsSentOnClose()
	{
		using (OnlineSession s = Session(null))
		{
			s.Server.Queue("app_config_request", "{\"appConfig\":{\"maxPvpCardNum\":100}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetAppConfig() != null, 120));
			DataManager.PvPCardList = new List<ProtocolUserPvpCardData> { new ProtocolUserPvpCardData { daId = 77, mdId = 5001, abLst = new List<ProtocolUserPvpCardData.ProtocolAbilityData>() } };
			DataManager.GetPvpMediumManager().UpdateByServerData(DataManager.PvPCardList);
			SceneMikoInfo scene = Scene<SceneMikoInfo>();
			SceneParam param = (SceneParam)Activator.CreateInstance(typeof(SceneMikoInfo).Assembly.GetType("SceneMikoInfoParam"), true);
			Set(param, "pvpData", DataManager.GetPvpMediumManager().GetDataByDbid(77));
			scene.SetSceneParam(param);
			Set(scene, "mPvpData", Get(param, "pvpData"));
			Set(scene, "mStep", Enum.Parse(Get(scene, "mStep").GetType(), "LIVE"));
			Set(scene, "mInfoType", 0);
			new GameObject("Btn_sns").transform.SetParent(((GameObject)Get(scene, "mMikoInfoPvp")).transform, false);
			s.Server.Queue("user_pvp_medium_cmd", "{\"cmdType\":2,\"changePvpCardData\":[{\"daId\":77,\"mdId\":5001,\"lf\":1,\"abLst\":[]}]}");
			Call(scene, "ClickInfoMenuLock");
			scene.ClickReturn();
			scene.Update();

			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 120));
			Assert.Contains("\"cmdType\":2,\"targetAbIndexByBase\":0,\"targetAbIndexByFeed\":0,\"targetPvpCardDataIdList\":[77]", Assert.Single(s.Sent("user_pvp_medium_cmd")));
			Assert.True(DataManager.GetPvpMediumManager().GetDataByDbid(77).lockFlag);
		}
	}

	// ---- Priestess present -------------------------------------------------------------------

	// SceneMikoPresent's present: the chosen item dropped on the priestess (the drag released
	// inside the drop area) sends MikoPresent with the chosen count; once answered, the next
	// frame takes the priestess's new affection level from the answer and announces it.
	[Fact]
	public void MikoPresentDropSendsThePresentAndRaisesTheAffection()
	{
		using (OnlineSession s = Session("\"userCharaList\":[],\"userMediumList\":[{\"charaId\":5001,\"level\":1,\"exp\":0}],\"userDeckList\":[]"))
		{
			SceneMikoPresent scene = Scene<SceneMikoPresent>();
			Camera camera = ((UICamera)Get(scene, "mCamWin")).gameObject.AddComponent<Camera>();
			FitsScrollView list = (FitsScrollView)Get(scene, "mScrPresent");
			list.gameObject.AddComponent<UIPanel>();
			list.gameObject.AddComponent<UIGrid>();
			list.Initialize(camera, null);
			list.Add(new GameObject("20601"));
			new GameObject("txt_lv").AddComponent<UILabel>().transform.SetParent((Transform)Get(scene, "mSelMiko"), false);
			Set(scene, "mMikoSerif", new MikoSerifData.MikoSerif());
			Set(scene, "mPreRewardList", new List<Transform>());
			Set(scene, "mMikoId", 5001);
			Set(scene, "mMikoLv", 1);
			Set(scene, "mMikoOld", 1);
			Set(scene, "mItemId", 20601);
			Set(scene, "mSelOwn", 5);
			Set(scene, "mSelNum", 2);
			Set(scene, "mSelItem", new GameObject("20601"));
			Set(scene, "mDrpClick", new GameObject("drag").AddComponent<NGUIOnClick>());
			s.Server.Queue("miko_present_request", "{\"responseStatus\":1,\"itemData\":{\"itemId\":20601,\"num\":3},\"userMedium\":{\"charaId\":5001,\"level\":2,\"exp\":150}}");
			Call(scene, "updateCenterItem");

			Assert.Equal("DROP", Get(scene, "mAuth").ToString());
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 120));
			Assert.Contains("\"charaId\":5001,\"itemId\":20601,\"itemNum\":2}", Assert.Single(s.Sent("miko_present_request")));
			Call(scene, "updateCenterItem");
			Assert.Equal(2, Get(scene, "mMikoLv"));
			Assert.Equal(150, Get(scene, "mMikoExp"));
			Assert.Equal("START", Get(scene, "mAuth").ToString());
			Assert.EndsWith("の親愛度がLV.2になりました！", ((UILabel)Get(scene, "mLblPreLvUp")).text);
		}
	}

	// SceneMikoPresent's craft list (makeRecipeList): the enabled recipes in the recipe master's
	// order; an enabled id the master lacks is left out.
	[Fact]
	public void MikoCraftListLeavesOutAnEnabledRecipeWithoutData()
	{
		using (OnlineSession s = HomeAndMenuTests.LoggedIn("", "", HomeAndMenuTests.Mst(CloneMstData.ID.ACS_RECIPE, "[{\"itemId\":90001,\"itemName\":\"Ring\",\"sortIndex\":1}]")))
		{
			Set(DataManager.getItemCraftManager(), "mEnableRecipeList", new List<int> { 90001, 90002 });
			SceneMikoPresent scene = Scene<SceneMikoPresent>();
			Set(scene, "mCraftData", DataManager.getItemCraftManager());
			FitsScrollView list = (FitsScrollView)Get(scene, "mScrRecipe");
			list.gameObject.AddComponent<UIPanel>();
			list.gameObject.AddComponent<UIGrid>();
			list.Initialize(((UICamera)Get(scene, "mCamWin")).gameObject.AddComponent<Camera>(), null);
			((GameObject)Get(scene, "mBarRecipe")).AddComponent<NGUIOnClick>();
			Call(scene, "makeRecipeList");
			Assert.Equal(1, list.GetObjNum());
			Assert.Equal("000-90001", list.GetObj(0).name);
		}
	}

	// ---- Gacha -------------------------------------------------------------------------------

	// SceneGacha's draw: the lineup is the server's gacha info over the gacha master (the play
	// parameters taken as the scene's button list takes them; its banners are art), the "yes" of
	// the draw confirm (ClickInfoYes) for the 10-draw sends UserGachaAction with the gacha and the
	// play type; the answer's heroes, items and result list are kept where the result step reads
	// them.
	[Fact]
	public void GachaDrawSendsTheChosenLineupAndKeepsTheResult()
	{
		using (OnlineSession s = Session("\"userCharaList\":[],\"userDeckList\":[]", new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.GACHA_INFO,
			"[{\"baseData\":{\"gachaId\":301,\"kind\":1,\"priceItemId\":20002,\"playNum\":[1,10],\"price\":[50,500],\"campaignType\":[0,0],\"campaignPrice\":[0,0],"
			+ "\"bonusItemId\":[0,0],\"bonusNum\":[0,0],\"subPriceItemId\":[0,0],\"sortIndex\":1}}]")))
		{
			s.Server.Queue("gacha_info_request", "{\"info\":{\"infoList\":[{\"id\":301,\"playParam\":[{\"isEnable\":true},{\"isEnable\":true}]}]}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetGachaLineupData() != null, 120));
			SceneGacha scene = Scene<SceneGacha>();
			GachaData gacha = Assert.Single(DataManager.GetGachaLineupData().GetGachaDataList());
			((List<GachaData.PlayParam>)Get(scene, "gachaParamMultiple")).Add(gacha.GetPlayParam(GachaData.PlayType.MULTI));
			GameObject list = new GameObject("ScrollView");
			list.AddComponent<UIScrollView>();
			list.AddComponent<UIPanel>();
			((UIScrollViewController)Get(scene, "scrollCtrl")).Initialize(list);
			GameObject buttons = new GameObject("RightButtons");
			buttons.transform.SetParent(((GameObject)Get(scene, "mGachaAll")).transform, false);
			new GameObject("ScrollView").AddComponent<BoxCollider>().transform.SetParent(buttons.transform, false);
			Set(scene, "mMode", Enum.Parse(Get(scene, "mMode").GetType(), "MODE_MAX"));
			Set(scene, "mSelectGachaAmount", Enum.Parse(Get(scene, "mSelectGachaAmount").GetType(), "MANY"));
			Set(scene, "mSelectGachaId", gacha.id);
			s.Server.Queue("gacha_action_request", "{\"gachaResultList\":[{\"itemData\":{\"itemId\":1001,\"num\":1}},{\"itemData\":{\"itemId\":20401,\"num\":2}}],"
				+ "\"getBonusItemList\":[],\"userCharaList\":[{\"charaId\":1001,\"level\":1}],\"changeItemData\":[{\"itemId\":20401,\"num\":2}]}");
			Call(scene, "ClickInfoYes");

			Assert.True((bool)Get(scene, "isGachaResult"));
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 120));
			Assert.Contains("\"tutorialFlag\":false,\"gachaId\":301,\"playTypeIndex\":1}", Assert.Single(s.Sent("gacha_action_request")));
			Assert.Equal(new[] { 1001, 20401 }, DataManager.GetGachaLineupData().GetLastGachaResult().gachaResultList.ConvertAll(r => r.itemData.itemId));
			Assert.NotNull(DataManager.GetUserCharadata(1001));
			Assert.Equal(2, DataManager.GetItemTable().userItemCommonData[20401].num);
		}
	}

	// ---- Shop --------------------------------------------------------------------------------

	// The medal shop: SceneShop's WAIT step fetches the shop (ItemShopList over the shop
	// masters); the medal window, opened on a listed item with the count range its bar setup
	// leaves (the bar's art isn't here), runs in the frame loop: its exchange button sends
	// ItemShopEnd with the item and the count on the slider, and the answer's OK shows the finish
	// panel and refreshes the items and the shop list.
	[Fact]
	public void MedalShopExchangeSendsItemShopEndAndShowsTheResult()
	{
		using (OnlineSession s = Session(null,
			new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.ITEM_SHOP, "[{\"id\":7,\"category\":1,\"itemId\":20001,\"num\":1000,\"priceItemId\":20004,\"price\":10,\"maxExchangeNum\":5,\"endTime\":4102444800000}]"),
			new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.ITEM_SHOP_CATEGORY, "[{\"category\":1,\"priceItemId\":20004}]")))
		{
			// The currencies' item table, as ItemTable.Initialize builds it (its icon art isn't here).
			DataManager.GetItemTable().itemUserParamTable = new Dictionary<int, ItemCommonData>();
			ItemDef.SetItemUserParam(ref DataManager.GetItemTable().itemUserParamTable);
			s.Server.Queue("item_shop_list_request", "{\"shopCategoryList\":[1],\"shopItemList\":[{\"id\":7,\"nowExchangeNum\":1}]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetItemShopData() != null, 120));
			ItemShopOneData item = Assert.Single(DataManager.GetItemShopData().getMedalShopList());
			Assert.Equal(4, item.getExchangeableNum());

			GameObject art = new GameObject("Window_item");
			foreach (string path in new[] { "txt_ok/Btn_yes", "txt_ok/have_item/img_item", "txt_ok/have_item/num_item", "txt_ok/txt_itemname", "txt_ok/num_item",
				"txt_ok/txt_exchange", "item/btn_plus", "item/btn_minus", "item/btn_max", "item/btn_min", "item/Btn_yes", "item/Btn_no",
				"item/item_change/num_change", "item/need_item/num_change", "item/txt_disable", "specialset_bar" })
			{
				Transform t = art.transform;
				foreach (string name in path.Split('/'))
				{
					Transform next = t.Find(name);
					if (next == null) (next = new GameObject(name).transform).SetParent(t, false);
					t = next;
				}
				if (t.name.ToLower().StartsWith("btn")) t.gameObject.AddComponent<UIButton>();
				else if (t.name.StartsWith("img")) t.gameObject.AddComponent<UISprite>();
				else t.gameObject.AddComponent<UILabel>();
			}
			SceneShopMedalWindow window = art.AddComponent<SceneShopMedalWindow>();
			Set(window, "mThisWindow", art);
			Set(window, "mSlideBar", new GameObject("slider").AddComponent<UISlider>());
			window.ItemData = item;
			Set(window, "maxNum", 4);
			Set(window, "mSlideMinUnit", 0.25f);
			((UISlider)Get(window, "mSlideBar")).value = 0.5f;
			s.Server.Queue("item_shop_end_request", "{\"itemShopResponseStatus\":1,\"shopCategoryList\":[1],\"shopItemList\":[{\"id\":7,\"nowExchangeNum\":3}],"
				+ "\"changeUserItemDataList\":[{\"itemId\":20004,\"num\":30},{\"itemId\":20001,\"num\":2000}]}");
			Host.Run(2);
			art.transform.Find("item/Btn_yes").gameObject.SendMessage("OnClick");

			Assert.True(Engine.StepUntil(() => !(bool)Get(window, "flag"), 120));
			Assert.Contains("\"id\":7,\"buyNum\":2}", Assert.Single(s.Sent("item_shop_end_request")));
			Assert.Equal(ItemShopData.ResponseStatus.OK, DataManager.GetItemShopDataBuyStatus());
			Assert.True(art.transform.Find("txt_ok").gameObject.activeSelf);
			Assert.Equal("×2", art.transform.Find("txt_ok/num_item").GetComponent<UILabel>().text);
			Assert.Equal(2000, DataManager.GetUserItem(20001).num);
			Assert.Equal(2, Assert.Single(DataManager.GetItemShopData().getMedalShopList()).getExchangeableNum());
		}
	}

	// ---- Town --------------------------------------------------------------------------------

	// SceneCity's level-up: with a facility selected on the field (CityFieldManager) and the
	// costs met (as setGuiBtmInfo leaves them), the last level-up button sends UserCityAction
	// UPGRADE_REQUEST for it; the answer's facility is merged into the user's town, and the city
	// bonus (CalcCityParam, as calcFacility takes it) still counts the training ground while it
	// upgrades, at its level's values.
	[Fact]
	public void CityUpgradeSendsUserCityActionAndTheBonusFollows()
	{
		using (OnlineSession s = Session(null, new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.CITY,
			"[{\"cityAreaPackList\":[],\"cityFacilityPackList\":[{\"csvCityFacilityData\":{\"facilityId\":40011,\"facilityType\":2,\"faciltyEffect\":[35001,35003,0,0,0]},"
			+ "\"csvCityFacilityBuildList\":[],\"csvCityFacilityLevelList\":["
			+ "{\"level\":1,\"effectValue\":[50,20,0,0,0],\"needMaterial\":[0,0,0,0,0],\"needMaterialValue\":[0,0,0,0,0]},"
			+ "{\"level\":2,\"effectValue\":[100,40,0,0,0],\"needMaterial\":[0,0,0,0,0],\"needMaterialValue\":[0,0,0,0,0]}]}]}]")))
		{
			s.Server.Queue("user_city_info_request", "{\"userCityData\":{\"userCityFacilityList\":[{\"dataId\":5,\"facilityId\":40011,\"level\":1,\"status\":4,\"areaId\":2}]}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetUserCityData() != null, 120));
			UserCityFacility ground = Assert.Single(DataManager.GetUserCityData().userCityFacilityList);

			SceneCity scene = Scene<SceneCity>();
			CityFieldManager field = (CityFieldManager)Get(scene, "mField");
			Set(field, "mSelObj", new GameObject("0005"));
			Set(field, "mSelFacility", new UserCityFacility(ground));
			foreach (string met in new[] { "mBtmUpgrade", "mUpgradeRank", "mUpgradeGold", "mUpgradeMat" }) Set(scene, met, true);
			s.Server.Queue("user_city_action_request", "{\"result\":{\"errorState\":0,\"actionType\":4,\"userCityData\":{\"userCityFacilityList\":["
				+ "{\"dataId\":5,\"facilityId\":40011,\"level\":1,\"status\":2,\"areaId\":2}]},\"updateItemList\":[{\"itemId\":20001,\"num\":400}]}}");
			Call(scene, "ClickUpgrade");

			Assert.Single((List<int>)Get(scene, "mCmd"));
			Assert.True(Engine.StepUntil(() => DataManager.GetUserCityData().isRequestActionDone(((List<int>)Get(scene, "mCmd"))[0]), 120));
			Assert.Contains("\"actionType\":4,\"dataId\":5,\"facilityId\":0", Assert.Single(s.Sent("user_city_action_request")));
			Assert.Equal((int)SceneCity.FACILITY_STATUS.UPGRADE, ground.status);
			Assert.Equal(400, DataManager.GetUserItem(20001).num);
			CityRateParam bonus = SceneCity.CalcCityParam(DataManager.GetUserCityData().userCityFacilityList);
			Assert.Equal(0.05f, bonus.hp, 4);
			Assert.Equal(0.02f, bonus.magicAttack, 4);
		}
	}

	// SceneCity's move: a placed idle facility (status NONE) held on the field and dropped on a
	// free cell (the area and cell as checkPosition leaves them; the frame loop's arrange id for
	// it), the arrange OK button (ClickArrangeOk) sends UserCityAction SET_MOVE with the new place,
	// and the answer's place is merged into the user's town.
	[Fact]
	public void CityMoveOfAPlacedFacilitySendsTheMove()
	{
		using (OnlineSession s = Session(null))
		{
			s.Server.Queue("user_city_info_request", "{\"userCityData\":{\"userCityFacilityList\":[{\"dataId\":5,\"facilityId\":40011,\"level\":1,\"status\":0,\"areaId\":2}]}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetUserCityData() != null, 120));
			UserCityFacility ground = Assert.Single(DataManager.GetUserCityData().userCityFacilityList);

			SceneCity scene = Scene<SceneCity>();
			CityFieldManager field = (CityFieldManager)Get(scene, "mField");
			GameObject held = new GameObject("0005");
			Set(field, "mSelObj", held);
			Set(field, "mHoldObj", held);
			Set(field, "mSelFacility", new UserCityFacility(ground));
			Set(field, "mSelArea", 3);
			Set(field, "mSelPosX", 20);
			Set(field, "mSelPosY", 40);
			Set(scene, "mArrangeID", 5);
			s.Server.Queue("user_city_action_request", "{\"result\":{\"errorState\":0,\"actionType\":8,\"userCityData\":{\"userCityFacilityList\":["
				+ "{\"dataId\":5,\"facilityId\":40011,\"level\":1,\"status\":0,\"areaId\":3,\"posX\":20,\"posY\":40}]},\"updateItemList\":[]}}");
			Call(scene, "ClickArrangeOk");

			Assert.Single((List<int>)Get(scene, "mCmd"));
			Assert.True(Engine.StepUntil(() => DataManager.GetUserCityData().isRequestActionDone(((List<int>)Get(scene, "mCmd"))[0]), 120));
			Assert.Contains("\"actionType\":8,\"dataId\":5,\"facilityId\":40011,\"areaId\":3,\"val0\":20,\"val1\":40", Assert.Single(s.Sent("user_city_action_request")));
			Assert.Equal(3, ground.areaId);
		}
	}
}
