using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the home hub, the menus and the common windows, through the game's own code in an
/// online session behind the service-end check.
/// </summary>
public class HomeAndMenuTests
{
	// The online session as SceneTitle leaves it: the masters loaded (empty but the given ones),
	// the user level and item tables made (no level art: empty), logged in past the tutorial with
	// the given items and the app config (the answers as the server gives them), the quest tables
	// set (no table art: empty) and their server state loaded, every update flag raised; the sound
	// manager, the common window and menu made as SceneManager and SceneTitle make them (their art
	// blank placeholders).
	internal static OnlineSession LoggedIn(string info = "", string items = "", params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		List<KeyValuePair<CloneMstData.ID, string>> all = new List<KeyValuePair<CloneMstData.ID, string>>(masters);
		foreach (CloneMstData.ID id in new[] { CloneMstData.ID.QUEST_CAMPAIGN, CloneMstData.ID.CHAPTER_GROUP, CloneMstData.ID.QUEST_INFO,
			CloneMstData.ID.MEDIUM_LEVEL, CloneMstData.ID.MISSION, CloneMstData.ID.CHARA_PROMOTE_PARAM, CloneMstData.ID.ITEM_PRESET, CloneMstData.ID.ACS_RECIPE,
			CloneMstData.ID.ACCESSORY, CloneMstData.ID.ITEM_COMMON, CloneMstData.ID.ITEM_PROMOTE_EXTRA, CloneMstData.ID.PVP_LOTTERY_CARD })
		{
			if (!all.Exists(m => m.Key == id)) all.Add(Mst(id, "[]"));
		}
		s.LoadMasters(all.ToArray());
		UserUtil.ClearUserLevel();
		UserUtil.LoadUserLevel();
		Art("Common/ItemIcon_Set");
		DataManager.GetItemTable().Initialize();
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":"
			+ (int)UserData.TutorialData.Max + info + "},\"commonItemList\":[],"
			+ "\"chatData\":{\"equipChatList\":[1,2,3,4,5,6,7,8,9,10,11,12],\"stockChatList\":[1,2,3,4,5,6,7,8,9,10,11,12,13,14]}},\"pvpCardList\":[]}");
		s.Server.Queue("item_data_get_request", "{\"cmd\":\"item_data_get_request\",\"itemGachaTicketList\":[],\"itemStaminaList\":[],\"itemQuestKeyList\":[],"
			+ "\"itemHeroExpList\":[],\"itemHeroLimitOverList\":[],\"itemMikoPresentList\":[],\"userItemList\":[" + items + "]}");
		s.Server.Queue("quest_info_request", "{\"cmd\":\"quest_info_request\",\"questDataList\":[],\"chapterDataList\":[],\"userDungeonDataList\":[],\"multiChapterList\":[]}");
		s.Server.Queue("app_config_request", "{\"cmd\":\"app_config_request\",\"startTime\":0,\"appConfig\":{\"maxFriendNum\":30,\"staminaHeroStonePrice\":1,\"heroLimitOverMedalNum\":[1,2]}}");
		Assert.True(Engine.StepUntil(() => DataManager.GetAppConfig() != null && DataManager.GetUserData() != null && DataManager.GetItemUserParam() != null, 60));
		DataManager.SetAllQuestData();
		Assert.True(Engine.StepUntil(() => DataManager.GetAllQuestData() != null, 60));
		NetworkManager.GetInstance().LastUpdateMask = 32767;
		SoundManager.GetInstance().Initialize();
		Art("Common/GUI/Cmn_Window");
		AssetUtil.InstantiateAssetBundle("Cmn_Window", null).AddComponent<CmnWindow>();
		CmnWindow.GetInstance().Initialize();
		new GameObject("Cmn_Menu(Clone)").AddComponent<CmnMenu>();
		CmnMenu.GetInstance().Initialize();
		return s;
	}

	// A field the art's inspector would have set.
	static void Field(object obj, string name, object value)
	{
		obj.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(obj, value);
	}

	internal static KeyValuePair<CloneMstData.ID, string> Mst(CloneMstData.ID id, string rows)
	{
		return new KeyValuePair<CloneMstData.ID, string>(id, rows);
	}

	// A scene as SceneManager makes it (AddScene: its own object, named as its type).
	internal static T Scene<T>() where T : AbstractScene, new()
	{
		new GameObject(typeof(T).ToString());
		T scene = new T();
		scene.Initialize();
		return scene;
	}

	// A scene as SceneManager runs it: updated once a frame while no request is pending (the
	// UPDATE/CONNECT steps), until the condition holds.
	internal static void Run(AbstractScene scene, Func<bool> until, int frames = 120)
	{
		Assert.True(Engine.StepUntil(() => {
			if (!DataManager.IsUpdating() && NetworkManager.Stat == NETWORK_STATUS.NONE) scene.Update();
			return until();
		}, frames));
	}

	// Missing art as the stand-in gives it (blank placeholders), put where the loaded bundles are.
	internal static void Art(params string[] paths)
	{
		foreach (string path in paths)
		{
			LoadedAsset.Put(Resources.Load<GameObject>("Prefabs/" + path));
		}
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
			SceneHome home = Scene<SceneHome>();
			Run(home, home.IsEnd);

			Assert.Equal(typeof(SceneLoginBonus), home.NextScene());
			Assert.Single(s.Sent("login_bonus_request"));
			Assert.Equal(1, DataManager.GetLoginBonus().normal.totalLoginNum);
		}
	}

	// Home's entry as SceneManager runs it, after the title's clearStaticWork: the WAIT step asks for
	// the nicknames, friends, missions, challenges, presents, news and home badges, each only while
	// the server's update mask flags it (the title raises them all, MF_HOME_BATCH too); the badges
	// answered are what Home's discount-gacha notice checks (CmnMenu.chkHomeBadge). A later visit
	// asks only for what the answers flagged since (SLEEP's calls are made: LIVE, the way there,
	// needs art and a deck not given here). The art: blank placeholders, with the parts WAIT's
	// build takes from its inspector; the sounds, which can't load without the asset list, are
	// dropped as not found (as the selector and battle tests drop theirs).
	[Fact]
	public void HomeEntryAsksForWhatTheServerFlagged()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("login_bonus_request", "{\"cmd\":\"login_bonus_request\",\"eventLoginBonusList\":[],\"userWonderPotList\":[]}");
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[]}");
			s.Server.Queue("user_city_info_request", "{\"cmd\":\"user_city_info_request\",\"userCityData\":{\"userCityFacilityList\":[],\"userCitySkinList\":[]}}");
			s.Server.Queue("quest_restart_cmd", "{\"cmd\":\"quest_restart_cmd\",\"actionType\":1,\"occurred\":false}");
			for (int i = 0; i < 2; i++)	// the user title's read, then WAIT's
				s.Server.Queue("user_nickname_list_request", "{\"cmd\":\"user_nickname_list_request\",\"nicknameDataList\":[]}");
			s.Server.Queue("friend_start_request", "{\"cmd\":\"friend_start_request\",\"friendList\":[],\"noFriendPlayerList\":[],\"recvOfferPlayerList\":[]}");
			s.Server.Queue("mission_list_request", "{\"cmd\":\"mission_list_request\",\"missionList\":[]}");
			s.Server.Queue("present_list_request", "{\"cmd\":\"present_list_request\",\"presentList\":[],\"recvPresentHistList\":[]}");
			for (int i = 0; i < 2; i++)	// this visit's and the next's
				s.Server.Queue("user_challenge_request", "{\"cmd\":\"user_challenge_request\",\"challengeDataList\":[{\"challengeId\":1,\"challengeIndex\":2,\"clearStatus\":1}]}");
			s.Server.Queue("news_info_request", "{\"cmd\":\"news_info_request\",\"newsInfoList\":[],\"hereGrowCampaignType\":3,\"um\":" + (int)DataManager.UpdateMaskFlag.MF_CHALLENGE + "}");
			s.Server.Queue("home_badge_request", "{\"cmd\":\"home_badge_request\",\"badgeList\":[{\"id\":" + (int)HomeBadgeType.ENABLE_DISCOUNT_TOLL_GACHA + ",\"num\":1}]}");
			GameObject gui = Resources.Load<GameObject>("Prefabs/Home/GUI/GUI_Home");
			gui.transform.Find("Challange/ChallangeInfo_First/Btn_start").gameObject.AddComponent<TweenScale>();
			GameObject title = Resources.Load<GameObject>("Prefabs/Common/GUI/UserTitle");
			Field(title.AddComponent<ControlUserTitle>(), "mThisObj", title);
			LoadedAsset.Put(gui);
			LoadedAsset.Put(title);
			Art("Common/GUI/Cmn_Auth_complete", "Menu/GUI/GUI_MenuWin", "Home/GUI/Window_CaniPod_Rankup");
			SceneHome.clearStaticWork();
			SceneHome home = Scene<SceneHome>();
			home.Update();
			Run(home, () => { AssetUtil.UnloadAssetBundle(null, typeof(SceneHome), true); return home.IsLive(); });
			Assert.True(Engine.StepUntil(() => DataManager.GetHomeBadge() != null && DataManager.GetNewsInfoData() != null, 60));
			Assert.Equal(1, DataManager.GetHomeBadge()[HomeBadgeType.ENABLE_DISCOUNT_TOLL_GACHA]);
			Assert.True(CmnMenu.GetInstance().chkHomeBadge(HomeBadgeType.ENABLE_DISCOUNT_TOLL_GACHA));
			Assert.Equal(2, DataManager.GetChallengeData(1).challengeIndex);
			Assert.Empty(DataManager.GetNewsInfoData()[MstNewsInfo.Category.TOP]);

			// The next visit: only the challenges, which the news answer flagged.
			DataManager.InitFriendAllData();
			DataManager.InitMissionAllData();
			DataManager.UpdateChallengeData();
			DataManager.InitPresentData();
			DataManager.UpdateNewsInfoData();
			DataManager.RequestUpdateHomeBadge(false);
			Host.Run(10);
			foreach (string cmd in new[] { "friend_start_request", "mission_list_request", "present_list_request", "news_info_request", "home_badge_request" })
			{
				Assert.Single(s.Sent(cmd));
			}
			Assert.Equal(2, s.Sent("user_challenge_request").Length);
		}
	}

	// The login bonus screen asks afresh for the presents the bonus went to (its INIT step; its art
	// and sounds can't load here), and the wonder-pot exchange that follows a pot purchase
	// (CmnWindowCanipod's call) sends the pot and takes the server's pot list.
	[Fact]
	public void LoginBonusReloadsPresentsAndThePotExchangeTakesTheServersPots()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("login_bonus_request", "{\"cmd\":\"login_bonus_request\",\"eventLoginBonusList\":[],\"userWonderPotList\":[{\"potId\":5,\"status\":0}]}");
			s.Server.Queue("present_list_request", "{\"cmd\":\"present_list_request\",\"presentList\":[{\"itemId\":20001,\"num\":100}],\"recvPresentHistList\":[]}");
			s.Server.Queue("user_wonderpot_request", "{\"cmd\":\"user_wonderpot_request\",\"questPlayableStatus\":1,\"userWonderPotList\":[{\"potId\":5,\"status\":2,\"receivedCount\":1,\"saleFinishTime\":1500000000000}]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetLoginBonus() != null, 60));
			Run(Scene<SceneLoginBonus>(), () => DataManager.GetUserPresentData() != null);
			Assert.Equal(20001, DataManager.GetUserPresentData().getUserPresentList()[0].itemId);

			DataManager.RequestUserWonderPot(5);
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Contains("\"potId\":5", s.Sent("user_wonderpot_request")[0]);
			Assert.Equal(1, DataManager.GetquestPlayableStatus());
			UserWonderPot pot = DataManager.GetuserWonderPotList()[0];
			Assert.Equal(2, pot.status);
			Assert.Equal(ProjectUtil.ConvertTimeToTicks(1500000000000), pot.saleFinishTime);
		}
	}

	// The age check: in the open stone shop a product's bar opens the age window instead of buying
	// while no birthday is stored; the window's dial gives the birthday, which is sent
	// (UserMiscUpdate birthdayTime); the shop opens again and the bar then buys (the store stand-in
	// doesn't pay, so the bar reports the purchase cancelled). The art: blank placeholders, with the
	// bar and the age window given the parts their inspectors set.
	[Fact]
	public void PurchaseWaitsForTheAgeChecksBirthday()
	{
		using (OnlineSession s = LoggedIn("", "", Mst(CloneMstData.ID.PURCHASE_PRODUCT, "[{\"productIdCommon\":7,\"productIdStore\":\"stone_10\",\"purchaseLimitNum\":5,\"addHeroStoneCharge\":10}]")))
		{
			for (int i = 0; i < 2; i++)
				s.Server.Queue("purchase_info_request", "{\"cmd\":\"purchase_info_request\",\"purchaseInfoList\":[{\"productIdCommon\":7,\"purchaseCount\":0}],\"residuePurchaseNum\":5000}");
			s.Server.Queue("user_misc_update_request", "{\"cmd\":\"user_misc_update_request\"}");
			Transform shop = CmnWindow.GetInstance().transform.Find("Cmn_ShopWindow_New/WindowAll");
			CmnWindowBuyItemBar bar = shop.Find("Cmn_Btn_BuyItem").gameObject.AddComponent<CmnWindowBuyItemBar>();
			foreach (string label in new[] { "mPrice", "mName", "mDetail" })
				Field(bar, label, bar.transform.Find(label).GetComponent<UILabel>());
			Field(bar, "mOmakeDeco", bar.transform.Find("omake").gameObject);
			Field(bar, "mButton", bar.GetComponent<UIButton>());
			Field(bar, "mBuyWindow", shop.Find("Buy_window").gameObject);
			Field(bar, "mTxtInfo", shop.Find("txt_info").gameObject);
			Field(bar, "mBtnOk", shop.Find("Btn_ok").gameObject);
			GameObject age = Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Window_Age");
			CmnWindowAge window = age.AddComponent<CmnWindowAge>();
			Field(window, "mWindowSelf", age);
			foreach (string btn in new[] { "mCloseBtn", "mOkBtn", "mChangeBtn" })
				Field(window, btn, age.transform.Find(btn).GetComponent<UIButton>());
			age.transform.Find("contents_age_dram").gameObject.AddComponent<CmnWindowCheckAgeDram>();
			LoadedAsset.Put(age);
			Func<bool> buy = () => {
				Assert.True(Engine.StepUntil(() => CmnWindow.GetInstance().mEireiWindowStep == CmnWindow.INFO_OPEN_STEP.LIVE, 60));
				Host.Step();
				CmnWindow.GetInstance().GetComponentsInChildren<CmnWindowBuyItemBar>()[0].SendMessage("OnClick");
				return Engine.StepUntil(() => CmnWindow.GetInstance().GetComponentsInChildren<CmnWindowAge>().Length > 0, 10);
			};

			CmnWindow.GetInstance().SetEireiWindow(true);
			Assert.True(buy());
			Transform win = CmnWindow.GetInstance().GetComponentsInChildren<CmnWindowAge>()[0].transform;
			Host.Run(2);
			win.Find("mOkBtn").SendMessage("OnClick");
			Host.Run(3);
			Transform dial = win.Find("contents_age_dram/BirthDayBase");
			dial.Find("YearPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -101 * 50f);
			dial.Find("MonthPanel").GetComponent<UIPanel>().clipOffset = new Vector2(0f, -4 * 50f);
			win.Find("mChangeBtn").SendMessage("OnClick");
			Host.Run(2);
			win.Find("mOkBtn").SendMessage("OnClick");

			Assert.False(buy());
			Assert.True(DataManager.GetUserData().IsEnableBirthday);
			Assert.Contains("\"birthdayTime\":" + ProjectUtil.ConvertTicksToTime(new DateTime(2001, 5, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) + ",", s.Sent("user_misc_update_request")[0]);
			Assert.Equal("英霊石の購入を\nキャンセルしました", shop.Find("txt_info").GetComponent<UILabel>().text);
		}
	}

	// The "Other" menu's account-ID button: with the ID linked (the app-first answer says so, as
	// SceneManager's SERVER_CHECK step takes it) it asks for the linked ID, which its window shows.
	// The menu's art and sounds can't load here, so its handler's calls are made.
	[Fact]
	public void MiscMenuShowsTheLinkedAccountId()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("app_first_request", "{\"cmd\":\"app_first_request\",\"dorbetorIdRegisted\":true}");
			s.Server.Queue("dorbetor_id_get_request", "{\"cmd\":\"dorbetor_id_get_request\",\"dorbetorId\":\"hero-01\"}");
			NetworkManager.GetInstance().RequestAppFirstCmd();
			Assert.True(Engine.StepUntil(NetworkManager.GetInstance().isFisnishAppFirstCmd, 60));

			Assert.True(DataManager.IsRegistDorbetorId());
			DataManager.RequestRegisetdDorbetorId();
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Equal("hero-01", DataManager.GetRegisetdDorbetorId());
			Assert.Single(s.Sent("dorbetor_id_get_request"));
		}
	}

	// Selling from the item list (its sale phase, SceneMenuItem's art can't load here): the item
	// and count go to the server, and the counts it answers replace the owned ones.
	[Fact]
	public void ItemSaleSendsTheItemAndTakesTheNewCounts()
	{
		using (OnlineSession s = LoggedIn("", "{\"itemId\":10001,\"num\":5},{\"itemId\":20001,\"num\":100}"))
		{
			s.Server.Queue("item_sale_request", "{\"cmd\":\"item_sale_request\",\"itemData\":[{\"itemId\":10001,\"num\":3},{\"itemId\":20001,\"num\":160}]}");
			Assert.Equal(5, DataManager.GetUserItem(10001).GetNum());

			DataManager.SaleItem(10001, 2);
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Contains("\"itemId\":10001,\"itemNum\":2", s.Sent("item_sale_request")[0]);
			Assert.Equal(3, DataManager.GetUserItem(10001).GetNum());
			Assert.Equal(160, DataManager.GetUserItem(20001).GetNum());
		}
	}

	// The profile's name and comment changes (its change phases; SceneMenuProfile's art can't load
	// here): each text goes to the server; an accepted one (1) is taken as the server spells it, a
	// rejected one (2: text that can't be shown) leaves the old one and the status the screen
	// reads for its error.
	[Fact]
	public void ProfileTakesAnAcceptedNameAndKeepsTheCommentOnARejection()
	{
		using (OnlineSession s = LoggedIn(",\"comment\":\"hello\""))
		{
			s.Server.Queue("user_name_request", "{\"cmd\":\"user_name_request\",\"userName\":\"Hero II\",\"nameChangeResponseStatus\":1}");
			s.Server.Queue("user_comment_request", "{\"cmd\":\"user_comment_request\",\"comment\":\"\",\"commentChangeResponseStatus\":2}");
			DataManager.SetUserNameRequest("Hero II ");
			DataManager.SetUserCommentRequest("bad words");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));

			Assert.Contains("\"userName\":\"Hero II \"", s.Sent("user_name_request")[0]);
			Assert.Contains("\"comment\":\"bad words\"", s.Sent("user_comment_request")[0]);
			UserData user = DataManager.GetUserData();
			Assert.Equal("Hero II", user.name);
			Assert.Equal(1, user.nameChangeResponseStatus);
			Assert.Equal("hello", user.comment);
			Assert.Equal((int)ConductRequestUser.USER_COMMENT_CHANGE_RESULT.LONG_TEXT_NO_CHANGE_RESULT, user.commentChangeResponseStatus);
		}
	}

	// The profile's title picker (SceneMenuProfile on its art: blank placeholders, the title boxes
	// and titles given the object their inspectors set; the title guide seen): with six front
	// titles and no set title, the set tab shows an empty list, page 1 of 0, and its
	// previous-page button leaves it there, the list repainted.
	[Fact]
	public void ProfileTitlePickerPagesBackOnAnEmptyTab()
	{
		string mst = "", owned = "";
		for (int id = 50002; id < 50008; id++)
		{
			mst += (id == 50002 ? "" : ",") + "{\"nicknameId\":" + id + ",\"kind\":1,\"nicknameStr\":\"T" + id + "\"}";
			owned += (id == 50002 ? "" : ",") + "{\"nicknameId\":" + id + ",\"release\":true}";
		}
		using (OnlineSession s = LoggedIn(",\"singleTutorialFlag\":" + (long)UserData.SingleTutorial.ST_FirstUserTitle, "", Mst(CloneMstData.ID.NICKNAME, "[" + mst + "]")))
		{
			for (int i = 0; i < 2; i++)	// the scene's entry, then the picker's
				s.Server.Queue("user_nickname_list_request", "{\"cmd\":\"user_nickname_list_request\",\"nicknameDataList\":[" + owned + "]}");
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[],\"userDeckList\":[{\"deckId\":1,\"leaderIndex\":0,\"charaId\":[1001,0,0,0,0]}],"
				+ "\"mainDeckIndex\":0,\"userDeckMultiList\":[],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserDeck() != null, 60));
			GameObject art = Resources.Load<GameObject>("Prefabs/Menu/GUI/GUI_TitleAll");
			for (int i = 1; i <= 6; i++)
			{
				GameObject box = art.transform.Find("TitleAll/menu_all/title_menu0" + i).gameObject;
				Field(box.AddComponent<SceneMenuTitleBox>(), "mThisObj", box);
			}
			GameObject title = Resources.Load<GameObject>("Prefabs/Common/GUI/UserTitle");
			Field(title.AddComponent<ControlUserTitle>(), "mThisObj", title);
			LoadedAsset.Put(art);
			LoadedAsset.Put(title);
			Art("Menu/GUI/GUI_Profile", "Common/GUI/UserTitle_mini");
			SceneMenuProfile profile = Scene<SceneMenuProfile>();
			Run(profile, () => Private.Get(profile, "mStep").ToString() == "LIVE");
			ProjectUtil.findObj(((GameObject)Private.Get(profile, "mGuiProfile")).transform, "Btn_changetitle").SendMessage("OnClick");
			Run(profile, () => (int)Private.Get(profile, "mChangeTitlePhase") == 3);

			Transform picker = ((GameObject)Private.Get(profile, "mGuiTitle")).transform.Find("TitleAll");
			UILabel page = picker.Find("number/txt_number").GetComponent<UILabel>();
			picker.Find("tab_set").SendMessage("OnClick");
			Run(profile, () => !(bool)Private.Get(profile, "mTitleUpdate"));
			Assert.Equal("001/000", page.text);
			picker.Find("btn_pointer01").SendMessage("OnClick");
			Run(profile, () => !(bool)Private.Get(profile, "mTitleUpdate"));
			Assert.Equal("001/000", page.text);
			Assert.False(picker.Find("menu_all/title_menu01").gameObject.activeSelf);
		}
	}

	// The friend screen's search, offer, accept and remove (its handlers' calls; SceneMenuFriend's
	// sounds never load here): each sends the friend's ID, and the lists the server answers
	// replace the screen's friends and offers.
	[Fact]
	public void FriendsSearchOfferAcceptAndRemove()
	{
		using (OnlineSession s = LoggedIn())
		{
			Func<string, string> user = id => "{\"friendId\":\"" + id + "\",\"userName\":\"" + id + id + "\",\"beFriendTime\":1,\"charaData\":{\"charaId\":1}}";
			s.Server.Queue("friend_start_request", "{\"cmd\":\"friend_start_request\",\"friendList\":[" + user("A") + "],\"noFriendPlayerList\":[],\"recvOfferPlayerList\":[" + user("B") + "]}");
			s.Server.Queue("friend_search_request", "{\"cmd\":\"friend_search_request\",\"searchFriendData\":" + user("C") + "}");
			s.Server.Queue("friend_offer_request", "{\"cmd\":\"friend_offer_request\",\"friendOfferStatus\":1}");
			s.Server.Queue("friend_offer_reply_request", "{\"cmd\":\"friend_offer_reply_request\",\"friendOfferReplyStatus\":1,\"friendList\":[" + user("A") + "," + user("B") + "],\"recvOfferPlayerList\":[]}");
			s.Server.Queue("friend_cancel_request", "{\"cmd\":\"friend_cancel_request\",\"friendCancelStatus\":1,\"friendList\":[" + user("B") + "]}");
			DataManager.InitFriendAllData(true);
			Assert.True(Engine.StepUntil(() => DataManager.GetFriendAllData() != null, 60));
			FriendAllData friends = DataManager.GetFriendAllData();
			Assert.Equal("B", friends.offerRecvUserDataList[0].friendId);

			DataManager.SetFriendSearchRequest("C");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Equal(1, friends.responseStatus);
			Assert.Equal("CC", friends.searchFriendUserData.userName);
			DataManager.SetFriendOfferRequest(friends.searchFriendUserData.friendId);
			DataManager.SetFriendOfferReplyRequest("B", true);
			DataManager.SetFriendCancelRequest("A");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));

			Assert.Contains("\"friendId\":\"C\"", s.Sent("friend_search_request")[0]);
			Assert.Contains("\"friendId\":\"C\"", s.Sent("friend_offer_request")[0]);
			Assert.Contains("\"approval\":true", s.Sent("friend_offer_reply_request")[0]);
			Assert.Contains("\"friendId\":\"B\"", s.Sent("friend_offer_reply_request")[0]);
			Assert.Contains("\"friendId\":\"A\"", s.Sent("friend_cancel_request")[0]);
			Assert.Empty(friends.offerRecvUserDataList);
			Assert.Equal(new[] { "B" }, friends.friendDataList.ConvertAll(f => f.friendId));
		}
	}

	// The present box's receive-all button: the box asks for its list on entry, the button sends
	// the receive-all; an answer that granted nothing says the presents could not be received,
	// and once that is closed, the next receive-all's items are owned and the screen reports what
	// came (stones and gold summed), not the failure. The art: blank placeholders.
	[Fact]
	public void PresentBoxReceivesAll()
	{
		using (OnlineSession s = LoggedIn("", "{\"itemId\":20001,\"num\":100}"))
		{
			Art("Present/GUI/GUI_Present", "Present/GUI/Present_Btn_ListBar", "CardAll/Card_Icon", "CharBattle/Stage/st_005_a/st_005_sa_a", "CharBattle/Stage/sky/sky_noon_a");
			string presents = "[{\"itemId\":20001,\"num\":50,\"insertTime\":1500000000000},{\"itemId\":20005,\"num\":3,\"insertTime\":1500000000001}]";
			s.Server.Queue("present_list_request", "{\"cmd\":\"present_list_request\",\"presentList\":" + presents + ",\"recvPresentHistList\":[]}");
			s.Server.Queue("present_end_request", "{\"cmd\":\"present_end_request\",\"presentList\":" + presents + ",\"recvPresentList\":[],\"recvPresentHistList\":[]}");
			s.Server.Queue("present_end_request", "{\"cmd\":\"present_end_request\",\"presentList\":[],\"recvPresentList\":" + presents + ",\"recvPresentHistList\":" + presents
				+ ",\"changeUserItemDataList\":[{\"itemId\":20001,\"num\":150},{\"itemId\":20005,\"num\":3}]}");
			ScenePresent box = Scene<ScenePresent>();
			Run(box, box.IsLive);
			Assert.Equal(2, DataManager.GetUserPresentData().getUserPresentList().Count);

			Transform getAll = ProjectUtil.findObj(GameObject.Find("ScenePresent").transform, "Btn_getall");
			Transform window = CmnWindow.GetInstance().transform.Find("Cmn_window_New/WindowAll");
			UILabel message = window.Find("txt_info").GetComponent<UILabel>();
			getAll.SendMessage("OnClick");
			Run(box, () => CmnWindow.GetInstance().isActive());
			Assert.Equal("プレゼントを受け取り切れませんでした", message.text);
			Run(box, () => { window.Find("Btn_ok").SendMessage("OnClick"); return !CmnWindow.GetInstance().isActive(); });

			getAll.SendMessage("OnClick");
			Run(box, () => CmnWindow.GetInstance().isActive());
			Assert.Equal(2, s.Sent("present_end_request").Length);
			Assert.Contains("\"allRecv\":true", s.Sent("present_end_request")[1]);
			Assert.Equal(150, DataManager.GetUserItem(20001).GetNum());
			Assert.Equal(3, DataManager.GetUserItem(20005).GetNum());
			Assert.Equal("英霊石×3\nゴールド×50\nを受け取りました\n\n", message.text);
			Assert.Empty(DataManager.GetUserPresentData().getUserPresentList());
		}
	}

	// The missions' receive-all button: the cleared missions are claimed one after another, each
	// once the server has answered the one before, then the screen says the rewards went to the
	// present box. The art: blank placeholders.
	[Fact]
	public void MissionsClaimTheClearedOnesInTurn()
	{
		string mst = "[{\"missionId\":1,\"category\":1,\"missionTitle\":\"A\",\"sort\":2,\"rewardItemId\":20001,\"rewardItemNum\":10},"
			+ "{\"missionId\":2,\"category\":2,\"missionTitle\":\"B\",\"sort\":1,\"rewardItemId\":20001,\"rewardItemNum\":10},"
			+ "{\"missionId\":3,\"category\":1,\"missionTitle\":\"C\",\"sort\":3,\"rewardItemId\":20001,\"rewardItemNum\":10}]";
		using (OnlineSession s = LoggedIn("", "", Mst(CloneMstData.ID.MISSION, mst)))
		{
			Art("Mission/GUI/GUI_Mission", "Mission/GUI/Mission_Btn_ListBar", "CardAll/Card_Icon");
			s.Server.Queue("mission_list_request", "{\"cmd\":\"mission_list_request\",\"missionList\":[{\"missionId\":1,\"clearNum\":1,\"needNum\":1},"
				+ "{\"missionId\":2,\"clearNum\":3,\"needNum\":3},{\"missionId\":3,\"clearNum\":0,\"needNum\":1}]}");
			for (int i = 0; i < 2; i++)
				s.Server.Queue("mission_clear_request", "{\"cmd\":\"mission_clear_request\",\"missionResponse\":1}");
			SceneMission missions = Scene<SceneMission>();
			Run(missions, () => missions.IsLive() && DataManager.GetMissionAllData() != null);

			ProjectUtil.findObj(GameObject.Find("SceneMission").transform, "Btn_getall").SendMessage("OnClick");
			Run(missions, () => CmnWindow.GetInstance().isActive());
			string[] sent = s.Sent("mission_clear_request");
			Assert.Equal(2, sent.Length);
			Assert.Contains("\"missionId\":2", sent[0]);
			Assert.Contains("\"missionId\":1", sent[1]);
			Assert.Equal("報酬はプレゼントに贈られました", CmnWindow.GetInstance().transform.Find("Cmn_window_New/WindowAll/txt_info").GetComponent<UILabel>().text);
		}
	}

	// The option window (SceneMenuOption builds it on its art: blank placeholders here, the stamina
	// notice's switch with its on/off sprites; the scene's voice sheet never loads, so its build and
	// its leaving call are made): the BGM stepped down twice and the stamina notice switched off are
	// taken into the options when the screen is left, the notices go to the server, and its answer
	// saves them where the next start loads them.
	[Fact]
	public void OptionsAreSentAndSaved()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("option_set_request", "{\"cmd\":\"option_set_request\"}");
			GameObject art = Resources.Load<GameObject>("Prefabs/Menu/GUI/GUI_Option");
			foreach (string btn in new[] { "Btn_01", "Btn_02" })
			{
				UIButton b = art.transform.Find("WindowAll/Page02/01/" + btn).GetComponent<UIButton>();
				b.normalSprite = "btn_off";
				b.pressedSprite = "btn_on";
			}
			LoadedAsset.Put(art);
			GameObject gui = AssetUtil.InstantiateAssetBundle("GUI_Option", null);
			MenuOptionManager manager = gui.AddComponent<MenuOptionManager>();
			manager.Initialize();
			manager.SetGui();
			Transform page = gui.transform.Find("WindowAll");
			page.Find("Page03/01/Btn_01").SendMessage("OnClick");
			page.Find("Page03/01/Btn_01").SendMessage("OnClick");
			page.Find("Page02/01/Btn_02").SendMessage("OnClick");

			manager.Reflect();
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Contains("\"notifyStamina\":0,\"notifyFacility\":1", s.Sent("option_set_request")[0]);
			OptionData saved = new OptionData();
			saved.Load();
			Assert.Equal(8, saved.volumeBgm);
			Assert.Equal(OptionData.VOLUME_MAX, saved.volumeSe);
			Assert.False(saved.notifyStamina);
		}
	}

	// The chat stamp editor: a stock stamp pressed, then an equipped slot, puts it in that slot;
	// leaving through the common menu (to the "Other" menu) sends the new set, and the server's
	// answer becomes the equipped set. The art: blank placeholders.
	[Fact]
	public void ChatStampEditorEquipsAStockStamp()
	{
		using (OnlineSession s = LoggedIn())
		{
			Art("Menu/GUI/GUI_chatcustomize");
			s.Server.Queue("user_chat_equip_request", "{\"cmd\":\"user_chat_equip_request\",\"equipChatList\":[14,2,3,4,5,6,7,8,9,10,11,12]}");
			SceneMenuChat chat = Scene<SceneMenuChat>();
			Run(chat, chat.IsLive);
			Transform gui = GameObject.Find("SceneMenuChat").transform.GetChild(0);
			gui.Find("selectchatstamp/btn_pointer02").SendMessage("OnClick");
			gui.Find("selectchatstamp/stamp/Stamp04").SendMessage("OnPress", true);
			gui.Find("battlechatstamp/stamp/Stamp01").SendMessage("OnPress", true);

			CmnMenu.GetInstance().transform.Find("Btn_menu").SendMessage("OnClick");
			CmnMenu.GetInstance().transform.Find("Menu/menu_btn_contents_etc").SendMessage("OnClick");
			Run(chat, chat.IsEnd);
			Assert.Equal(typeof(SceneMenu), chat.NextScene());
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData().equipChatID[0] == 14, 60));
			Assert.Contains("\"equipChatList\":[14,2,3,4,5,6,7,8,9,10,11,12]", s.Sent("user_chat_equip_request")[0]);
		}
	}

	// The review prompt (Home opens it after an SSR draw): "review now" sends the answer (ACCEPT),
	// takes the campaign state the server answers, then closes the window and opens the
	// store page. The art: blank placeholders, the window given the parts its inspector sets.
	[Fact]
	public void ReviewPromptSendsTheAnswerThenOpensTheStore()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("review_campaign_request", "{\"cmd\":\"review_campaign_request\",\"reviewCampaignStatus\":2}");
			GameObject art = Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Window_Infoopen");
			CmnWindowInfoOpen info = art.AddComponent<CmnWindowInfoOpen>();
			Transform all = art.transform.Find("WindowAll");
			Field(info, "mWindowSelf", all.gameObject);
			foreach (string btn in new[] { "Btn_close", "Btn_back", "Btn_next", "Btn_yes", "Btn_no" })
				Field(info, "mBtn" + btn.Substring(4, 1).ToUpper() + btn.Substring(5), all.Find(btn).GetComponent<UIButton>());
			Field(info, "mReviewBtns", all.Find("ReviewBtns"));
			Field(info, "mTexInfo", all.Find("Texture").GetComponent<UITexture>());
			LoadedAsset.Put(art);
			List<string> opened = new List<string>();
			Application.RegisterLogCallback((text, trace, type) => { if (text.StartsWith("OpenURL: ")) opened.Add(text.Substring(9)); });

			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.REVIEW_SSR);
			Assert.True(Engine.StepUntil(() => CmnWindow.GetInstance().mInfoStep == CmnWindow.INFO_OPEN_STEP.LIVE, 10));
			Host.Run(3);
			CmnWindow.GetInstance().GetComponentsInChildren<CmnWindowInfoOpen>()[0].transform.Find("WindowAll/ReviewBtns/Btn_review").SendMessage("OnClick");
			Assert.True(Engine.StepUntil(() => opened.Count > 0, 30));
			Application.RegisterLogCallback(null);

			Assert.Contains("\"answer\":" + (int)DataManager.ReviewCampaignAnswer.ACCEPT + "}", s.Sent("review_campaign_request")[0]);
			Assert.False(DataManager.GetUserData().isEnableByReviewCampaign());
			Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.example.app" }, opened);
			Assert.True(Engine.StepUntil(() => !CmnWindow.GetInstance().isActive(), 30));
		}
	}

	// The stamina dialog the quest select opens when stamina is short (an hour left for the quest),
	// answered "yes" to pay with stones: the recovery is sent (no item: stones), the stamina the
	// server answers becomes the user's, and the dialog reports the recovery. The art: a blank
	// placeholder.
	[Fact]
	public void StaminaRecoveryWithStonesTakesTheServersStamina()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Queue("recovery_stamina_request", "{\"cmd\":\"recovery_stamina_request\",\"userData\":{\"status\":{\"stamina\":57,\"userLevel\":12}}}");
			BsGUIStaminaWindowCheck check = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/BattleSelector/GUI/Window_Info_Stamina"))).AddComponent<BsGUIStaminaWindowCheck>();
			check.Initialize(null);
			check.SetRestTime(60);
			check.SetData(true, 0, BsGUIStaminaWindowCheck.STAMINA_TYPE.STAMINA);
			check.SetActive(true);
			Assert.Equal("英霊石を1個使用して\nスタミナを回復しますか？", check.transform.Find("WindowAll/txt_info").GetComponent<UILabel>().text);

			check.transform.Find("WindowAll/Btn_yes").SendMessage("OnClick");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			check.ProjectUpdate();
			Assert.Contains("\"useItem\":false,\"itemId\":0,\"itemCount\":1", s.Sent("recovery_stamina_request")[0]);
			Assert.Equal(57, DataManager.GetUserData().getStaminaInfo().stamina);
			Assert.Equal(12, DataManager.GetUserData().userLevel);
			Assert.Equal("スタミナを回復しました", CmnWindow.GetInstance().transform.Find("Cmn_window_New/WindowAll/txt_info").GetComponent<UILabel>().text);
		}
	}

	// The stamina item's use window (CmnWindowStamina's "yes" opens it) tapped "yes" again and again
	// until it has closed: the item is used once, one recovery sent. The art: a blank placeholder,
	// the window given the parts its inspector sets.
	[Fact]
	public void StaminaItemUseWindowSendsOneRecoveryHoweverOftenYesIsTapped()
	{
		using (OnlineSession s = LoggedIn())
		{
			for (int i = 0; i < 2; i++)
				s.Server.Queue("recovery_stamina_request", "{\"cmd\":\"recovery_stamina_request\",\"userData\":{\"status\":{\"stamina\":57,\"userLevel\":12}}}");
			GameObject art = Resources.Load<GameObject>("Prefabs/Common/GUI/Cmn_Window_Use");
			CmnWindowUse use = art.AddComponent<CmnWindowUse>();
			Field(use, "mItemIcon", art.transform.Find("ItemIcon").GetComponent<UISprite>());
			Field(use, "mNumBefore", art.transform.Find("num_before").GetComponent<UILabel>());
			Field(use, "mNumAfter", art.transform.Find("num_after").GetComponent<UILabel>());
			Field(use, "mYesBtn", art.transform.Find("Btn_yes").GetComponent<UIButton>());
			Field(use, "mNoBtn", art.transform.Find("Btn_no").GetComponent<UIButton>());
			LoadedAsset.Put(art);

			CmnWindow.GetInstance().SetCmnWindowUseOpen(true, 20003, 5, 1, "確認", "以下のアイテムを使用して\nスタミナを回復します", true);
			Assert.True(Engine.StepUntil(() => CmnWindow.GetInstance().mWindowUseStep == CmnWindow.INFO_OPEN_STEP.LIVE, 10));
			Host.Run(1);
			Transform yes = CmnWindow.GetInstance().transform.Find("CmnWindowUse/Btn_yes");
			Assert.True(Engine.StepUntil(() => {
				if (!CmnWindow.GetInstance().isCmnWindowUseActive()) return true;
				yes.SendMessage("OnClick");
				return false;
			}, 60));
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Single(s.Sent("recovery_stamina_request"));
			Assert.Contains("\"useItem\":true,\"itemId\":20003,\"itemCount\":1", s.Sent("recovery_stamina_request")[0]);
		}
	}
}
