using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Private;

/// <summary>
/// Jobs of the quest select, battle, co-op, board-game, guild, guild chat and event-page screens,
/// through the scenes' own steps and handlers and the managers they call, against the game server
/// stand-in.
/// </summary>
public class QuestGuildEventTests
{
	// The online session (with the sound manager and server window of SceneManager's INIT step),
	// the given masters loaded through CloneMstManager's setup, logged in past the tutorial.
	internal static OnlineSession Session(params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		if (masters.Length > 0) s.LoadMasters(masters);
		s.LoadServerWindow();
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"friendId\":\"123456789\",\"nowTutNo\":999},\"commonItemList\":[]},\"pvpCardList\":[]}");
		Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 120));
		return s;
	}

	// Guild chat: GuildChatManager's poll (what the chat window's update and the title's CONNECT
	// step call) and a post, on its own Client at the chat base of the auth file; the polled logs
	// are kept and the next poll asks only for what is newer.
	[Fact]
	public void GuildChatPollsOnItsOwnClientAndKeepsTheLog()
	{
		using (OnlineSession s = Session())
		{
			GuildChatManager chat = GuildChatManager.GetInstance();
			Assert.Equal(s.Server.BaseUrl + "chat", Get(Get(chat, "client"), "mUrl"));
			s.Server.Queue("chat_read_request", "{\"cmd\":\"chat_read_request\",\"chatData\":{\"guildId\":5,\"logChatList\":["
				+ "{\"userName\":\"A\",\"text\":\"hi\",\"postTime\":1500000000000},{\"userName\":\"B\",\"text\":\"yo\",\"postTime\":1500000001000}],"
				+ "\"logMultiList\":[],\"logActivityList\":[],\"lastChatLogId\":12,\"lastMultiLogId\":3,\"lastActivityLogId\":4}}");
			s.Server.Queue("chat_write_request", "{\"cmd\":\"chat_write_request\"}");
			s.Server.Queue("chat_read_request", "{\"cmd\":\"chat_read_request\",\"chatData\":{\"guildId\":5,\"logChatList\":["
				+ "{\"userName\":\"Hero\",\"text\":\"hello\",\"postTime\":1500000002000}],\"logMultiList\":[],\"logActivityList\":[],\"lastChatLogId\":13,\"lastMultiLogId\":3,\"lastActivityLogId\":4}}");
			chat.ReqUpdate();
			Assert.True(Engine.StepUntil(() => GuildChatManager.IsDone(1), 60));
			chat.ReqSendChat("hello", 0);
			chat.ReqUpdate();
			Assert.True(Engine.StepUntil(() => GuildChatManager.IsDone(3), 60));

			Assert.Contains("\"cmdType\":1,\"text\":\"hello\",\"stampId\":0", s.Sent("chat_write_request")[0]);
			string[] reads = s.Sent("chat_read_request");
			Assert.Contains("\"lastChatLogId\":0,\"lastMultiLogId\":0,\"lastActivityLogId\":0", reads[0]);
			Assert.Contains("\"lastChatLogId\":12,\"lastMultiLogId\":3,\"lastActivityLogId\":4", reads[1]);
			Queue<GuildChatData.LogChat> log = (Queue<GuildChatData.LogChat>)Get(chat, "chatLog");
			Assert.Equal(new[] { "hi", "yo", "hello" }, Array.ConvertAll(log.ToArray(), l => l.text));
			Assert.Equal(ProjectUtil.ConvertTimeToTicks(1500000002000L), log.ToArray()[2].postTime);
		}
	}

	// Guild search: SceneGuild's search-window handler (the SEARCH button, its name, policy, rule
	// and member-count choices as the window's toggles set them) sends GuildSearchAction with list
	// type GUILD_Search; the found guilds are kept as the search list. The scene's art-heavy
	// Initialize doesn't run; the handler's window parts are blank placeholders.
	[Fact]
	public void GuildSearchSendsTheChosenConditionsAndKeepsTheFoundGuilds()
	{
		using (OnlineSession s = Session())
		{
			SceneGuild scene = new SceneGuild();
			GuildBasicManager guild = DataManager.getGuildBasicManager();
			Set(scene, "mData", guild);
			UIInput name = new GameObject("Input").AddComponent<UIInput>();
			name.value = "Knights";
			Set(scene, "mInpGuildSearchName", name);
			NGUIToggle[] members = new NGUIToggle[3];
			string[] ranges = { "1～9", "10～20", "21～30" };
			for (int i = 0; i < 3; i++)
			{
				members[i] = new GameObject("Btn_0" + (i + 1)).AddComponent<NGUIToggle>();
				GameObject txt = new GameObject("txt");
				txt.transform.SetParent(members[i].transform, false);
				txt.AddComponent<UILabel>().text = ranges[i];
			}
			Set(scene, "mTglGuildSearchMember", members);
			Set(scene, "mGldSearchPolicy", GuildActivityPolicy.TYPE_2);
			Set(scene, "mGldSearchRule", GuildApprovalRule.AUTO);
			Set(scene, "mGldSearchMember", 2);
			Set(scene, "mGldSearch", true);
			s.Server.Queue("guild_search_action_request", "{\"cmd\":\"guild_search_action_request\",\"guildTypeList\":[1],"
				+ "\"guildDataList\":[[{\"pid\":42,\"nam\":\"Knights of Dawn\",\"memNum\":12,\"actP\":2,\"appR\":0}]],\"userTypeList\":[],\"userDataList\":[]}");
			Call(scene, "decideGuildSearch", false, Enum.Parse(typeof(SceneGuild).GetNestedType("BUTTON", Any), "SEARCH"), null);
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));

			string sent = s.Sent("guild_search_action_request")[0];
			Assert.Contains("\"listType\":[1],\"guildName\":\"Knights\",\"activityPolicy\":2,\"approvalRule\":1,\"memberNumLow\":10,\"memberNumHigh\":20,", sent);
			Assert.True(guild.isSuccessRequest());
			GuildBaseData found = guild.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_Search)[0];
			Assert.Equal(42, found.publicId);
			Assert.Equal("Knights of Dawn", found.guildName);
			Assert.Equal(12, found.memberNum);
			Assert.Equal("SEARCH", Get(scene, "mMode").ToString());
			Assert.False((bool)Get(scene, "mGldSearch"));
		}
	}

	// Board-game event: SceneSugoroku's LOADCHAPTER step fetches the board (SugorokuAction type 3:
	// the chapters, maps and squares, and the player's place); the board screen's draw-card state
	// sends SugorokuAction type 2 on the chosen path, and the answer's landing square (1-based, on
	// that path's squares) gives the square's item and is where the piece moves; a draw reaching
	// the goal gives the answer's goal rewards. The screen's art isn't here: its states are entered
	// directly on a bare SuGuiMain.
	[Fact]
	public void SugorokuDrawCardMovesToTheLandingSquareAndGivesItsItem()
	{
		using (OnlineSession s = Session())
		{
			string squares = "[[{\"mapId\":7,\"itemId\":20001,\"itemNum\":100},{\"mapId\":7,\"itemId\":20001,\"itemNum\":200},{\"mapId\":7,\"itemId\":20001,\"itemNum\":300}]]";
			string blue = "[[{\"mapId\":7,\"itemId\":20281,\"itemNum\":1},{\"mapId\":7,\"itemId\":20281,\"itemNum\":2},{\"mapId\":7,\"itemId\":20281,\"itemNum\":3}]]";
			s.Server.Queue("sugoroku_action_request", "{\"cmd\":\"sugoroku_action_request\",\"cmdType\":3,\"sugorokuDataPack\":{"
				+ "\"sugorokuChapterList\":[{\"chapterId\":3,\"needDungeonStamina\":5}],\"sugorokuMapList\":[[{\"mapId\":7,\"chapterId\":3,\"cardNum\":4}]],"
				+ "\"sugorokuMapSquareList0\":" + squares + ",\"sugorokuMapSquareList1\":" + blue + "},"
				+ "\"userSugorokuData\":{\"isPlaying\":1,\"chapter_id\":[3],\"map_id\":[7],\"current_index\":[0],\"current_junction\":[1]}}");
			SceneSugoroku scene = new SceneSugoroku();
			Set(scene, "step", Enum.Parse(typeof(SceneSugoroku).GetNestedType("STEP", Any), "LOADCHAPTER"));
			scene.Update();
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			SugorokuDataManager board = DataManager.GetSugorokuDataManager();
			Assert.True(board.isPlaying);

			SuGuiMain main = new GameObject("SuGuiMain").AddComponent<SuGuiMain>();
			Set(main, "nowMapType", SuGuiMain.MapType.MapTypeBlue);
			s.Server.Queue("sugoroku_action_request", "{\"cmd\":\"sugoroku_action_request\",\"cmdType\":2,\"chapterId\":3,\"mapId\":7,\"junction\":1,"
				+ "\"cardNum\":2,\"afterIndex\":2,\"isGoal\":0,\"changeUserItemDataList\":[],"
				+ "\"userSugorokuData\":{\"isPlaying\":1,\"chapter_id\":[3],\"map_id\":[7],\"current_index\":[2],\"current_junction\":[1]}}");
			Call(main, "InitStateDrawCardConnectWait");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));

			string[] sent = s.Sent("sugoroku_action_request");
			Assert.Contains("\"cmdType\":3,", sent[0]);
			Assert.Contains("\"cmdType\":2,\"chapterId\":3,\"mapId\":7,\"junction\":1,\"isUseItem\":false", sent[1]);
			SugorokuDataManager.ReceiveReward reward = board.getReceiveRewardList();
			Assert.Equal(2, reward.cardNum);
			Assert.False(reward.isGoal);
			Assert.Equal(20281, reward.rewardList[0].itemId);
			Assert.Equal(2, reward.rewardList[0].num);
			Call(main, "InitStateMelMelMove");
			Assert.Equal(2, Get(main, "nextMasu"));

			// A draw that reaches the goal gives the rewards the answer lists.
			s.Server.Queue("sugoroku_action_request", "{\"cmd\":\"sugoroku_action_request\",\"cmdType\":2,\"chapterId\":3,\"mapId\":7,\"junction\":1,"
				+ "\"cardNum\":3,\"afterIndex\":3,\"isGoal\":1,\"changeUserItemDataList\":[],\"rewardItemList\":[{\"itemId\":20001,\"num\":500}],"
				+ "\"userSugorokuData\":{\"isPlaying\":1,\"chapter_id\":[3],\"map_id\":[7],\"current_index\":[3],\"current_junction\":[1]}}");
			Call(main, "InitStateDrawCardConnectWait");
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			reward = board.getReceiveRewardList();
			Assert.True(reward.isGoal);
			ProtocolItemData goal = Assert.Single(reward.rewardList);
			Assert.Equal(20001, goal.itemId);
			Assert.Equal(500, goal.num);
		}
	}

	// Event pages (one representative, the challenge event): the event getter sends EventInfo and
	// keeps the event and the user's challenge state; the challenge page's door (its confirm
	// window's YES) sends EventChallenge type 1 for the chosen boss with the key flag, and the
	// answer makes that boss the current enemy (HP and drops from the event master) and gives the
	// door's reward.
	[Fact]
	public void ChallengeEventPageOpensADoorOnTheEventFromEventInfo()
	{
		using (OnlineSession s = Session(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.EVENT_DATA,
			"[{\"eventId\":30,\"challengeQuestList\":[{\"questId\":801,\"maxhp\":5000,\"difficulty\":1,\"dropItemId\":[0,20001],\"dropItemNum\":[0,500]},"
			+ "{\"questId\":802,\"maxhp\":9000,\"difficulty\":2,\"dropItemId\":[20281],\"dropItemNum\":[3]}]}]")))
		{
			string user = "{\"eventId\":30,\"finishTutorial\":1,\"challenge\":{\"questIdList\":[801,802],\"statusList\":[STATUS],\"currentQuestId\":CURRENT,\"currentBossHp\":HP,\"dispTutorial\":true}}";
			s.Server.Queue("event_info_request", "{\"cmd\":\"event_info_request\",\"eventInfo\":{\"eventId\":30,\"eventType\":6,\"eventName\":\"Trial\"},\"bonusCharaList\":[],"
				+ "\"userEventData\":" + user.Replace("STATUS", "1,0").Replace("CURRENT", "0").Replace("HP", "0") + "}");
			Assert.True(Engine.StepUntil(() => DataManager.GetEventData() != null, 60));
			Assert.Equal(30, DataManager.GetEventData().eventId);
			Assert.Equal(EventData.Type.CHALLENGE, DataManager.GetEventData().eventType);
			EventChallengeManager challenge = DataManager.GetAllEventData().GetEventChallengeManager();
			int current;
			Assert.False(challenge.isCurrentEnemy(out current));

			s.Server.Queue("event_challenge_request", "{\"cmd\":\"event_challenge_request\",\"cmdType\":1,\"questId\":801,\"questStatus\":2,\"changeUserItemDataList\":[],"
				+ "\"userEventData\":" + user.Replace("STATUS", "2,0").Replace("CURRENT", "801").Replace("HP", "5000") + "}");
			challenge.RequestOpenDoor(challenge.getQuestIdList()[0], true);
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));

			Assert.Contains("\"cmdType\":1,\"questId\":801,\"useRelicsKey\":true", s.Sent("event_challenge_request")[0]);
			Assert.True(challenge.isCurrentEnemy(out current));
			Assert.Equal(0, current);
			EventChallengeManager.EnemyInfo enemy = challenge.getEnemyInfo();
			Assert.Equal(801, enemy.questId);
			Assert.Equal(5000, enemy.maxHp);
			Assert.Equal(5000, enemy.nowHp);
			EventChallengeManager.ReceiveReward reward = challenge.getAndClearReceiveReward();
			Assert.Equal(20001, reward.rewardList[0].itemId);
			Assert.Equal(500, reward.rewardList[0].num);
			Assert.Null(challenge.getAndClearReceiveReward());
		}
	}

	// A character's data registered as the title registers it, with the promote sets the master
	// lists by their number (here set 2 alone): each set is read by its number, the others empty.
	[Fact]
	public void ACharactersPromoteSetsAreReadByTheirNumber()
	{
		using (OnlineSession s = Session(HomeAndMenuTests.Mst(CloneMstData.ID.CHARA_PROMOTE_EQUEP, "[{\"charaId\":1001,\"promoteNum\":2,\"promoteId\":[10010,10011,0,0,0,0]}]")))
		{
			CharUtil.ClearCharBaseData();
			Chara(1001, CharController.CHAR_TYPE.HERO, CharController.ATTRIBUTE.RED, 1000, 300, 100, "");
			CharPromoteData promote = ((CharBaseData)CharUtil.GetCharaBaseData(1001)).promoteData;
			Assert.Equal(10011, promote.GetPromoteId(2, 1));
			Assert.Equal(ItemData.ITEM_ID_INVALID, promote.GetPromoteId(0, 0));
		}
	}

	// A running event the user has no record of yet: EventInfo answers without userEventData and
	// the command makes a zero record (tutorial not finished) for the event.
	[Fact]
	public void AnEventWithoutAUserRecordGetsAFreshOne()
	{
		using (OnlineSession s = Session(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.EVENT_DATA, "[{\"eventId\":30}]")))
		{
			s.Server.Queue("event_info_request", "{\"cmd\":\"event_info_request\",\"eventInfo\":{\"eventId\":30,\"eventType\":6},\"bonusCharaList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetEventData() != null, 60));
			UserEventData user = DataManager.GetUserEventData();
			Assert.Equal(30, user.eventId);
			Assert.Equal(0, user.eventPoint);
			Assert.True(DataManager.GetAllEventData().IsDispTutorial());
		}
	}

	// Pre-raid event page: the boss info button fills the boss window and then opens it (as
	// BsGUIEventPagePreRaid.ClickBossInfo does); a boss image still loading then is put in place by
	// the window's update once its bundle has loaded.
	[Fact]
	public void PreRaidBossInfoShowsTheBossImageOnceItLoads()
	{
		using (OnlineSession s = Session())
		{
			HomeAndMenuTests.Art("Event/EventPreRaid_List_ScoreItem", "Common/Card_Icon");
			GameObject root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Event/EventWindow_PreRaid"));
			BsGUIEventWindowPreRaid window = root.AddComponent<BsGUIEventWindowPreRaid>();
			window.Initialize(null, new GameObject("Camera").AddComponent<Camera>());
			window.SetActive(true);

			window.SetDataBossInfo(1000, "Boss", CharController.ATTRIBUTE.RED, "boss_image", 10, new List<ProtocolItemData>());
			window.SetActiveWindow(BsGUIEventWindowPreRaid.WINDOW_PRERAID.BOSS_INFO, true, true);
			UITexture image = (UITexture)Get(window, "bossInfoTex");
			Assert.Null(image.mainTexture);
			// The image's bundle loads: its load request (as the page's LoadAssetBundle makes it)
			// and the loaded texture.
			Texture2D boss = new Texture2D(4, 4) { name = "boss_image" };
			IDictionary loads = (IDictionary)typeof(AssetManager).GetField("mAssetBundleLoad", Any).GetValue(null);
			loads[boss.name] = Activator.CreateInstance(typeof(AssetManager).GetNestedType("AssetBundleLoad", Any), true);
			LoadedAsset.Put(boss);
			try
			{
				window.ProjectUpdate();
				Assert.Same(boss, image.mainTexture);
			}
			finally
			{
				loads.Remove(boss.name);
				LoadedAsset.Remove(boss.name);
			}
		}
	}

	// The quest masters the quest build reads (none running).
	internal static readonly KeyValuePair<CloneMstData.ID, string>[] QuestMasters = {
		HomeAndMenuTests.Mst(CloneMstData.ID.QUEST_CAMPAIGN, "[]"), HomeAndMenuTests.Mst(CloneMstData.ID.CHAPTER_GROUP, "[]"), HomeAndMenuTests.Mst(CloneMstData.ID.QUEST_INFO, "[]"), HomeAndMenuTests.Mst(CloneMstData.ID.MEDIUM_LEVEL, "[]"), HomeAndMenuTests.Mst(CloneMstData.ID.DEMMY_DECK, "[]") };

	// The quest data as the title builds it (the user level table, SetAllQuestData over the
	// QuestDataTableFix table: a story chapter 1 with battle quest 101, a multi chapter 5 with
	// quest 501 for the three classes) and the quest getter fetches it (QuestInfo).
	internal static AllQuestData Quests(OnlineSession s)
	{
		GameObject table = new GameObject("QuestDataTableFix");
		ChapterEditData chapter = new ChapterEditData { chapterId = 1 };
		chapter.questList.Add(new QuestEditData { questId = 101, questName = "Forest", questType = BsConstans.QUEST_TYPE.BATTLE, staminaConsume = 8 });
		ChapterEditData multi = new ChapterEditData { chapterId = 5 };
		multi.questList.Add(new QuestEditData { questId = 501, questType = BsConstans.QUEST_TYPE.BATTLE,
			multiClassList = new List<MediumData.MATCHING_CLASS> { MediumData.MATCHING_CLASS.ATTACKER, MediumData.MATCHING_CLASS.TANKER, MediumData.MATCHING_CLASS.HEALER } });
		List<ChapterTable> categories = new List<ChapterTable>();
		for (int i = 0; i <= (int)BsConstans.QUEST_CATEGORY.MULTI; i++) categories.Add(new ChapterTable { chapterDataTable = new List<ChapterEditData>() });
		categories[(int)BsConstans.QUEST_CATEGORY.STORY].chapterDataTable.Add(chapter);
		categories[(int)BsConstans.QUEST_CATEGORY.MULTI].chapterDataTable.Add(multi);
		table.AddComponent<QuestDataTable>().questDataTable = categories;
		GameObject levels = new GameObject("UserLevelData");
		levels.AddComponent<UserLevelData>().levelTable = new List<UserLevelData.UserLevel> { new UserLevelData.UserLevel { level = 9, staminaMax = 60 } };
		LoadedAsset.Put(table);
		LoadedAsset.Put(levels);
		UserUtil.ClearUserLevel();
		UserUtil.LoadUserLevel();
		DataManager.SetAllQuestData();
		LoadedAsset.Remove(table.name);
		LoadedAsset.Remove(levels.name);
		s.Server.Queue("quest_info_request", "{\"cmd\":\"quest_info_request\",\"questDataList\":[{\"qid\":101,\"om\":1},{\"qid\":501,\"om\":1}],\"chapterDataList\":[{\"chapterId\":1},{\"chapterId\":5}],\"userDungeonDataList\":[],\"multiChapterList\":[]}");
		Assert.True(Engine.StepUntil(() => DataManager.GetAllQuestData() != null, 60));
		return DataManager.GetAllQuestData();
	}

	// Quest select: with quest 101, the helper and the second deck chosen,
	// SceneBattleSelector.NextScene hands the battle scene its quest, deck and helper, and the
	// battle scene (built as SceneManager.AddScene builds it) sends QuestStart with them; the
	// answer is kept as the quest start data. The stamina is taken as the battle's PREPARATION
	// step takes it (QuestSubStamina for the started quest: the battle's loading steps before it
	// need art) and the server's new stamina is kept.
	[Fact]
	public void StartingAQuestSendsQuestStartWithTheDeckAndHelperAndTakesTheStamina()
	{
		using (OnlineSession s = Session(QuestMasters))
		{
			AllQuestData quests = Quests(s);
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[{\"charaId\":1001}],"
				+ "\"userDeckList\":[{\"deckId\":1,\"name\":\"A\",\"charaId\":[1001,0,0,0,0]},{\"deckId\":2,\"name\":\"B\",\"charaId\":[1001,0,0,0,0]}],\"mainDeckIndex\":0,"
				+ "\"userDeckMultiList\":[],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			s.Server.Queue("app_config_request", "{\"cmd\":\"app_config_request\",\"appConfig\":{\"continueHeroStonePrice\":5}}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserDeck() != null && DataManager.GetAppConfig() != null, 60));
			SceneBattleSelector selector = Selector(quests, 1, 101);
			BsPhaseManager phase = (BsPhaseManager)Get(selector, "phaseManager");
			FriendUserData helper = new FriendUserData(new ProtocolFriendUserData { friendId = "F-77", userName = "Ally", charaData = new ProtocolUserCharaData { charaId = 3001 } });
			Set(phase, "friendList", new List<BsFriendData> { new BsFriendData { friendId = "F-77", baseData = helper } });
			phase.SelectedFriendIndex = 0;
			Set(phase, "selectedDeckIndex", 1);
			Assert.Equal(typeof(SceneCharBattle), selector.NextScene());

			s.Server.Queue("quest_start_request", "{\"cmd\":\"quest_start_request\",\"questName\":\"Forest\",\"rewardGold\":300}");
			typeof(SceneManager).GetMethod("AddScene", Any).Invoke(SceneManager.GetInstance(), new object[] { typeof(SceneCharBattle), selector.GetNextSceneParam() });
			((System.Collections.IDictionary)typeof(SceneManager).GetField("mSceneData", Any).GetValue(null)).Remove(typeof(SceneCharBattle));
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Contains("\"questId\":101,\"deckId\":2,\"friendId\":\"F-77\",\"friendCharaId\":3001,\"multiSingle\":false,", s.Sent("quest_start_request")[0]);
			QuestStartData start = DataManager.GetQuestStartData();
			Assert.Equal(101, start.questId);
			Assert.Equal("Forest", start.questName);
			Assert.Equal(300, start.rewardGold);
			Assert.Same(quests.questList[101].baseData, start.questData);

			long now = (TimeManager.Now.Ticks - ProjectUtil.ConvertTimeToTicks(0)) / TimeSpan.TicksPerMillisecond;
			s.Server.Queue("quest_substamina_request", "{\"cmd\":\"quest_substamina_request\",\"result\":1,\"userData\":{\"status\":{\"stamina\":22,\"staminaBaseTime\":" + now + ",\"userLevel\":9}}}");
			DataManager.SetQuestSubStamina(start.questId);
			Assert.True(Engine.StepUntil(() => !DataManager.IsUpdating(), 60));
			Assert.Contains("\"questId\":101,\"isMulti\":false,\"isMaster\":false", s.Sent("quest_substamina_request")[0]);
			Assert.True(DataManager.QuestSubStaminaResult());
			Assert.Equal(22, DataManager.GetUserData().getStaminaInfo().stamina);
			Assert.Equal(60, DataManager.GetUserData().getStaminaInfo().max);
		}
	}

	// Co-op matching on the native matching library's stand-in (a room on this machine with only
	// this player). With the recruiter's multi quest, class and deck chosen,
	// SceneBattleSelector.NextScene hands the matching scene its quest, class slot and deck slots;
	// the scene, made as SceneManager.AddScene makes it (its art blank placeholders), runs its own
	// steps: LOGIN sends the match parameters and has MatchingManager ask the auth file again for
	// the matching servers and log in to the one listed; LOGIN_WAIT waits for the room; ROOM takes
	// the chosen class's slot and sends the deck through MultiDataManager, which keeps what it sent
	// as that slot's data. The leave button logs out and says so; OK ends the scene, back to the
	// quest select.
	[Fact]
	public void CoopMatchingLogsInWithThePartyChoicesSendsTheDeckAndLeaves()
	{
		using (OnlineSession s = Session(BattleMasters().Append(HomeAndMenuTests.Mst(CloneMstData.ID.NICKNAME, "[]")).ToArray()))
		{
			AllQuestData quests = Quests(s);
			// The multi decks, six a class, the third tanker deck with two heroes and two mediums.
			string decks = string.Join(",", Enumerable.Range(0, 18).Select(i => "{\"deckJob\":" + i / 6 + ",\"deckId\":" + (i % 6 + 1)
				+ (i == 8 ? ",\"charaId\":[1001,1002],\"mediumId\":[2001,2002]" : "") + "}"));
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[{\"charaId\":1001},{\"charaId\":1002}],\"userDeckList\":[],\"mainDeckIndex\":0,"
				+ "\"userMediumList\":[{\"charaId\":2001},{\"charaId\":2002}],\"userDeckMultiList\":[" + decks + "],"
				+ "\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserDeck() != null, 60));
			SceneBattleSelector selector = Selector(quests, 5, 501);
			BsPhaseManager phase = (BsPhaseManager)Get(selector, "phaseManager");
			phase.SelectedCategory = BsConstans.QUEST_CATEGORY.MULTI;
			phase.SelectedIsMaster = true;
			Set(phase, "selectedDeckIndex", 2);
			Set(phase, "selectedClassType", MediumData.MATCHING_CLASS.TANKER);
			Assert.Equal(typeof(SceneCoopMatching), selector.NextScene());
			object party = selector.GetNextSceneParam();
			Assert.Same(quests.questList[501], Get(party, "questData"));
			Assert.Equal(1, Get(party, "playerClassIndex"));
			Assert.Equal(new[] { 0, 2, 0 }, Get(party, "deckIndexArray"));
			Assert.Equal(true, Get(party, "isMaster"));

			// The deck's heroes' and mediums' data as the title's setup registers it from the data
			// bundles (a class skill a class for the mediums).
			CharUtil.ClearCharBaseData();
			Chara(1001, CharController.CHAR_TYPE.HERO, CharController.ATTRIBUTE.RED, 1000, 300, 100, "");
			Chara(1002, CharController.CHAR_TYPE.HERO, CharController.ATTRIBUTE.BLUE, 1000, 300, 100, "");
			foreach (int id in new[] { 2001, 2002 })
			{
				MediumData medium = Serialized<MediumData>(new GameObject("medium" + id));
				medium.id = id;
				medium.classSkillList = Array.ConvertAll(medium.classSkillList, _ => new MediumData.ClassSkillData());
				CharUtil.SetCharaBaseData(medium);
			}
			HomeAndMenuTests.Art("Common/GUI/Cmn_Window", "MultiMatching/GUI/GUI_MultiMatching", "MultiMatching/GUI/GUI_ChatWindow", "MultiMatching/RenderChara");
			GameObject title = Resources.Load<GameObject>("Prefabs/Common/GUI/UserTitle");
			Set(title.AddComponent<ControlUserTitle>(), "mThisObj", title);
			LoadedAsset.Put(title);
			// The middle card's card part plain: a placeholder's, answering every name, would never
			// end the card's count of accessory slots.
			GameObject card = Resources.Load<GameObject>("Prefabs/CardAll/Card_Middle");
			new GameObject("Card").transform.SetParent(card.transform, false);
			LoadedAsset.Put(card);
			AssetUtil.InstantiateAssetBundle("Cmn_Window", null).AddComponent<CmnWindow>();
			CmnWindow.GetInstance().Initialize();
			typeof(SceneManager).GetMethod("AddScene", Any).Invoke(SceneManager.GetInstance(), new object[] { typeof(SceneCoopMatching), party });
			System.Collections.IDictionary scenes = (System.Collections.IDictionary)typeof(SceneManager).GetField("mSceneData", Any).GetValue(null);
			SceneCoopMatching scene = (SceneCoopMatching)Get(scenes[typeof(SceneCoopMatching)], "scene");
			// Shown as SceneManager's FINISH shows the next scene, and run here rather than in the background.
			((GameObject)Get(scenes[typeof(SceneCoopMatching)], "parent")).SetActive(true);
			scenes.Remove(typeof(SceneCoopMatching));
			// Its bundles can't load in this session (no asset list): dropped as not found.
			HomeAndMenuTests.Run(scene, () => { AssetUtil.UnloadAssetBundle(null, typeof(SceneCoopMatching), true); return Get(scene, "mStep").ToString() == "ROOM"; });
			AuthenticManager.VsServerData vs = Assert.Single(AuthenticManager.GetInstance().VsServerBase);
			Assert.Equal("127.0.0.1:" + new Uri(s.Server.BaseUrl).Port, vs.url + ":" + vs.port);
			// The titles the players' title parts ask for.
			s.Server.Queue("user_nickname_list_request", "{\"cmd\":\"user_nickname_list_request\",\"nicknameDataList\":[]}");
			MultiDataManager data = MultiDataManager.GetInstance();
			HomeAndMenuTests.Run(scene, () => data.ReceivedUserDataCount > 0);
			Assert.Equal(new[] { 2, 0, 0 }, Get(scene, "deckList"));
			Assert.Equal(new short[] { 0, -1, -1 }, Get(scene, "liveList"));
			Assert.Equal("123456789", data.GetMultiUserData(1).friendId);
			Assert.Equal(new[] { 1001, 1002 }, data.GetMultiDeckData(1).charDataList.ConvertAll(c => c.charaId));

			((UIButton)Get(Get(scene, "matchingGUIManager"), "buttonNG")).SendMessage("OnClick");
			HomeAndMenuTests.Run(scene, () => Get(scene, "mStep").ToString() == "ERROR");
			Assert.True(MatchingManager.IsReady());
			Assert.Equal("退出しました。", CmnWindow.GetInstance().transform.Find("Cmn_window_New/WindowAll/txt_info").GetComponent<UILabel>().text);
			HomeAndMenuTests.Run(scene, () => { CmnWindow.GetInstance().transform.Find("Cmn_window_New/WindowAll/Btn_ok").SendMessage("OnClick"); return scene.IsEnd(); });
			Assert.Equal(typeof(SceneBattleSelector), scene.NextScene());
		}
	}

	// SceneBattleSelector with its phase manager ended on the chosen quest (the quest list, friend
	// list and deck screens set the choices; FinishAllPhase's jump to END needs their art, so END is
	// set directly), and the common menu's title parts its NextScene clears.
	static SceneBattleSelector Selector(AllQuestData quests, int chapterId, int questId)
	{
		CmnMenu menu = new GameObject("CmnMenu").AddComponent<CmnMenu>();
		Set(menu, "mTitleObj", new GameObject("Title"));
		Set(menu, "mTitleLabel", new GameObject("Label").AddComponent<UILabel>());
		BsPhaseManager phase = new BsPhaseManager();
		phase.Initialize(null, quests, new Dictionary<int, CharData>(), new Dictionary<int, SceneBattleSelector.MikoInfo>(),
			DataManager.GetUserDeck(), DataManager.GetUserDeckProve(), DataManager.GetUserDeckMulti(), DataManager.GetUserDeckPvp());
		phase.SelectedChapterId = chapterId;
		phase.SelectedQuestId = questId;
		phase.Phase = BsConstans.BS_PHASE.END;
		SceneBattleSelector selector = new SceneBattleSelector();
		Set(selector, "phaseManager", phase);
		Set(selector, "allQuestData", quests);
		return selector;
	}

	// Battle: quest 101 with the hero 1001 (red, attack 300) against one monster 5001 (green, HP
	// 500, defences 100), the battle scene made the current scene as SceneManager's FINISH makes it
	// and run through its own steps and battle loop. Its data bundles' components are registered as
	// the title's battle-data setup registers them, the art as blank placeholders (BattleData). The
	// battle's GUI is art: INIT_MANAGER builds every battle manager and then stops at the GUI's
	// prefab, so its last lines (the wave count, the win-scene choice) are run here and the scene
	// goes on from LOAD. The frames run while no command is pending, as SceneManager waits in
	// CONNECT. The hero's shot hits for 300 x 1.5 (red beats green) x 600 / (600 + 100)
	// (defence against the base defence 600) = 385; the second kills, the enemy formation is
	// destroyed on the last wave: a win, and QuestEnd reports it with the clear rank and the counts.
	[Fact]
	public void ABattleWonByKillingTheEnemySendsQuestEnd()
	{
		using (OnlineSession s = Session(BattleMasters()))
		{
			Quests(s);
			s.Server.Queue("app_config_request", "{\"cmd\":\"app_config_request\",\"appConfig\":{}}");
			s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\",\"userCharaList\":[{\"charaId\":1001}],\"userDeckList\":[],\"mainDeckIndex\":0,"
				+ "\"userDeckMultiList\":[],\"userDeckTowerList\":[],\"userDeckProveList\":[],\"userDeckPvpList\":[]}");
			Assert.True(Engine.StepUntil(() => DataManager.GetAppConfig() != null && DataManager.GetUserCharadata() != null, 60));
			ItemTable items = DataManager.GetItemTable();
			items.itemUserParamTable = new Dictionary<int, ItemCommonData>();
			ItemDef.SetItemUserParam(ref items.itemUserParamTable);
			List<string> art = BattleData();
			try
			{
				s.Server.Queue("quest_start_request", "{\"cmd\":\"quest_start_request\",\"leader\":0,\"charDataList\":[{\"charaId\":1001,\"level\":1}]}");
				s.Server.Queue("quest_substamina_request", "{\"cmd\":\"quest_substamina_request\",\"result\":1}");
				s.Server.Queue("quest_end_request", "{\"cmd\":\"quest_end_request\",\"starNum\":3,\"userItemList\":[{\"itemId\":20001,\"num\":1300}],"
					+ "\"userLevelUpResult\":{\"rankUp\":true},\"userData\":{\"status\":{\"userLevel\":9}}}");
				SceneCharBattle scene = new SceneCharBattle();
				scene.SetSceneParam(new SceneCharaBattleParam { questId = 101, deckId = 1, questData = DataManager.GetAllQuestData().questList[101] });
				typeof(SceneManager).GetProperty("mScene", Any).SetValue(null, scene);
				typeof(SceneManager).GetField("mSceneParentObj", Any).SetValue(null, new GameObject("SceneCharBattle"));
				// The loading window of SceneManager's INIT step (its art), blank.
				Set(SceneManager.GetInstance(), "mLoading", new GameObject("Cmn_loading"));
				Set(SceneManager.GetInstance(), "mLoadTipsWindow", new GameObject("TipsWindow"));
				Set(SceneManager.GetInstance(), "mLoadGage", new GameObject("Loadinggage"));
				scene.Initialize();
				// A frame of the scene: its bundles can't load in this session (no asset list), so
				// they are dropped as not found; it runs while no command is pending.
				Action frame = () => {
					AssetUtil.UnloadAssetBundle(null, typeof(SceneCharBattle), true);
					AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CharBattlePreload, true);
					if (!DataManager.IsUpdating()) scene.Update();
				};
				Func<string> step = () => Get(scene, "mStep").ToString();
				Assert.True(Engine.StepUntil(() => { if (step() != "INIT_MANAGER") frame(); return step() == "INIT_MANAGER"; }, 30));
				Assert.Throws<NullReferenceException>(() => scene.Update());
				GameManager game = (GameManager)Get(scene, "gameManager");
				game.MaxWave = 1;
				game.LoadAsset();
				Set(scene, "mStep", Enum.Parse(Get(scene, "mStep").GetType(), "LOAD"));
				TeamManager teams = (TeamManager)Get(scene, "teamManager");
				CharController monster = teams.GetTeamByType(TeamController.TEAM_TYPE.ENEMY).CurrentFormation.CharList[0];
				int afterFirstHit = 0;
				// Until QuestEnd is answered (the result screens after it are art).
				Assert.True(Engine.StepUntil(() => {
					if (s.Sent("quest_end_request").Length > 0 && !DataManager.IsUpdating()) return true;
					frame();
					if (afterFirstHit == 0 && monster.Hp < 500) afterFirstHit = monster.Hp;
					return false; }, 600));

				Assert.Equal(500 - 385, afterFirstHit);
				Assert.True(monster.IsDead());
				Assert.Equal(GameManager.WIN_STATE.FRIEND_WIN, game.WinState);
				Assert.Contains("\"questId\":101,\"isMulti\":false", s.Sent("quest_substamina_request")[0]);
				Assert.Contains("\"questStatus\":2,\"clearTime\":0,\"starNum\":3,\"questResult\":{\"breakNum\":0,\"maxChainNum\":0,\"singleMaximumDamage\":385,\"bosslBreakNum\":0,\"heroActionList\":[{\"charaId\":1001,",
					Assert.Single(s.Sent("quest_end_request")));
				QuestEndData end = DataManager.GetQuestEndData();
				Assert.True(end.levelUpResult.isLevelUp);
				Assert.Equal(1300, end.afterGold);
			}
			finally
			{
				foreach (string name in art) LoadedAsset.Remove(name);
			}
		}
	}

	// Continue after a lost battle: the continue window's yes button (its handler) sends
	// QuestContinue, and the battle stays stopped (GameManager in CONTINUE, the camera still blurred)
	// while the answer is in flight; once it has arrived the window resumes the battle (PLAYING,
	// blur off). The battle's GUI is art (see the battle test above), so the window's parts are set
	// as its Initialize and Open leave them, and the stopped battle's managers as GameManager's
	// CONTINUE step leaves them (no team left to revive); the frames run the window's update as the
	// battle GUI's update does.
	[Fact]
	public void ContinueResumesTheBattleOnlyAfterTheServerAnswers()
	{
		using (OnlineSession s = Session(QuestMasters))
		{
			Quests(s);
			GameManager game = new GameManager();
			Set(game, "gameState", GameManager.GAME_STATUS.CONTINUE);
			TeamManager teams = new TeamManager();
			Set(teams, "teamList", new List<TeamController>());
			Set(game, "teamManager", teams);
			Set(game, "skillManager", new SkillManager());
			Set(game, "charBattleGUIManager", new CharBattleGUIManager());
			game.SpeedRate = 1f;
			ContinueWindow window = new GameObject("Window_Continue").AddComponent<ContinueWindow>();
			UnityStandardAssets.ImageEffects.Blur blur = new GameObject("MainCamera").AddComponent<UnityStandardAssets.ImageEffects.Blur>();
			Set(window, "continueData", new ContinueWindow.Data { needStone = 1 });
			Set(window, "gameManager", game);
			Set(window, "anim", window.gameObject.AddComponent<Animation>());
			Set(window, "mainCameraBlur", blur);
			Set(window, "proc", Enum.Parse(typeof(ContinueWindow).GetNestedType("Proc", Any), "OPEN"));
			blur.enabled = true;
			s.Server.Hold();
			s.Server.Queue("quest_continue_request", "{\"cmd\":\"quest_continue_request\",\"updateResult\":1}");
			Call(window, "ClickContinue");
			Assert.True(Engine.StepUntil(() => { window.ProjectUpdate(); return s.Sent("quest_continue_request").Length == 1; }, 30));
			for (int i = 0; i < 5; i++) { window.ProjectUpdate(); Host.Step(); }
			Assert.Equal(GameManager.GAME_STATUS.CONTINUE, game.GameState);
			Assert.True(blur.enabled);

			s.Server.Release();
			Assert.True(Engine.StepUntil(() => { window.ProjectUpdate(); return game.GameState == GameManager.GAME_STATUS.PLAYING; }, 60));
			Assert.False(DataManager.IsUpdating());
			Assert.False(blur.enabled);
		}
	}

	// The masters a battle reads: the quest masters, the promote sets of the characters (five
	// empty sets each), a town without facilities and the empty hero, colour, promote and
	// accessory tables.
	static KeyValuePair<CloneMstData.ID, string>[] BattleMasters()
	{
		List<string> promote = new List<string>();
		foreach (int id in new[] { 1001, 1002, 5001 })
			for (int n = 0; n < CharPromoteData.PROMOTE_SET_MAX; n++) promote.Add("{\"charaId\":" + id + ",\"promoteNum\":" + n + ",\"promoteId\":[0,0,0,0,0,0]}");
		List<KeyValuePair<CloneMstData.ID, string>> masters = new List<KeyValuePair<CloneMstData.ID, string>>(QuestMasters);
		masters.Add(HomeAndMenuTests.Mst(CloneMstData.ID.CHARA_PROMOTE_EQUEP, "[" + string.Join(",", promote) + "]"));
		masters.Add(HomeAndMenuTests.Mst(CloneMstData.ID.CITY, "[{\"cityAreaPackList\":[],\"cityFacilityPackList\":[]}]"));
		foreach (CloneMstData.ID id in new[] { CloneMstData.ID.HERO_EXPANSION, CloneMstData.ID.CHARA_COLOR, CloneMstData.ID.CHARA_COLOR_CATEGORY,
			CloneMstData.ID.CHARA_PROMOTE_PARAM, CloneMstData.ID.CHARA_PROMOTE_PARAM_EXTRA, CloneMstData.ID.ITEM_PROMOTE_EXTRA, CloneMstData.ID.ACCESSORY, CloneMstData.ID.ACCESSORY_CONFIG })
			masters.Add(HomeAndMenuTests.Mst(id, "[]"));
		return masters.ToArray();
	}

	// The battle data as the title's setup registers it from the data bundles (characters, wave,
	// enemy deck, stage, skills), cleared first as the title clears it; and the art the battle
	// instantiates (camera, effects, character models) as blank placeholders in the loaded-asset
	// map, with the parts their prefabs carry. Returns the placeholders' names.
	static List<string> BattleData()
	{
		CharUtil.ClearCharBaseData();
		CharBattleUtil.ClearDatas();
		CharBattleUtil.ClearSkill();
		List<GameObject> art = new List<GameObject>();
		art.Add(Chara(1001, CharController.CHAR_TYPE.HERO, CharController.ATTRIBUTE.RED, 1000, 300, 100, "HeroShot"));
		art.Add(Chara(5001, CharController.CHAR_TYPE.MONSTER, CharController.ATTRIBUTE.GREEN, 500, 100, 100, ""));
		CbDatasWave wave = Serialized<CbDatasWave>(new GameObject("DatasWave00101"));
		wave.defenceLayout.Add(new CbDatasDeckLayout { deckName = "DatasChar_E" });
		wave.loadStageDataName = "StageData001";
		CharBattleUtil.SetDatasWave(wave);
		CharBattleUtil.SetDatasStage(Serialized<CbDatasStage>(new GameObject("StageData001")));
		CbDatasChar enemy = Serialized<CbDatasChar>(new GameObject("DatasChar_E"));
		enemy.editChar = new CharBattleEditDatas { charDataList = new List<UserCharaData> { new UserCharaData { charaId = 5001, level = 1 } },
			formationPosX = new List<float>(), appearCondition = new List<FormationController.AppearCondition>(), leader = -1 };
		CharBattleUtil.SetDatasChar(enemy);
		GameObject shot = new GameObject("HeroShot");
		ActionCodeAttack attack = Serialized<ActionCodeAttack>(shot);
		attack.damageType = UnitBase.DAMAGE_TYPE.PHYSICS;
		attack.speed = 30f;
		attack.coolDownTime = attack.interval = 0.5f;
		CharBattleUtil.SetSkill(shot);
		GameObject dummy = new GameObject("DummyAction"); Serialized<DummyAction>(dummy); CharBattleUtil.SetSkill(dummy);
		GameObject charmed = new GameObject("CharmedAction"); Serialized<ActionCodeAttack>(charmed); CharBattleUtil.SetSkill(charmed);
		GameObject arts = new GameObject("DummySkl"); Serialized<DummyArts>(arts); CharBattleUtil.SetSkill(arts);

		GameObject cam = new GameObject("CharBattleCamera");
		cam.AddComponent<Camera>();
		Serialized<CameraPlayingParam>(cam); Serialized<CameraSoulArtsParam>(cam); Serialized<CameraIntervalParam>(cam);
		Serialized<CameraStartParam>(cam).MOVE_TIME = 0.5f;
		cam.AddComponent<CC_AnalogTV>(); cam.AddComponent<CC_FastVignette>(); cam.AddComponent<CC_BrightnessContrastGamma>(); cam.AddComponent<CC_RadialBlur>(); cam.AddComponent<MultipleGaussianBloom>();
		art.Add(cam);
		foreach (string effect in (string[])typeof(UnitBase).GetField("effectNameList", Any).GetValue(null)) art.Add(new GameObject(effect));
		foreach (object effect in (Array)typeof(CharEffectController).GetField("effectInfoList", Any).GetValue(null)) art.Add(new GameObject((string)Get(effect, "name")));
		art.ForEach(LoadedAsset.Put);
		return art.ConvertAll(a => a.name);
	}

	// A character's data component (flat stats at every level, one auto attack) registered as its
	// data bundle's is; returns its model, a blank placeholder with the animation parts a model has.
	static GameObject Chara(int id, CharController.CHAR_TYPE type, CharController.ATTRIBUTE attr, int hp, float atk, float def, string autoAttack)
	{
		CharBaseData c = Serialized<CharBaseData>(new GameObject("chara" + id));
		c.id = id; c.charType = type; c.attribute = attr; c.position = CharController.POSITION.FRONT;
		c.collisionRadius = 0.5f; c.height = 1.5f;
		c.hpParam = Flat<CharBaseData.GrouthIntParam, int>(hp);
		c.physicsAttackParam = c.magicAttackParam = Flat<CharBaseData.GrouthFloatParam, float>(atk);
		c.physicsDefenceParam = c.magicDefenceParam = Flat<CharBaseData.GrouthFloatParam, float>(def);
		c.autoAttackList.Add(new CharBaseData.ActionData { actionObjectName = autoAttack });
		c.rotationList.Add(0);
		CharUtil.SetCharaBaseData(c);
		GameObject model = new GameObject("ch_" + id.ToString("D4") + "_a");
		model.AddComponent<Animation>();
		Serialized<MotionListData>(model);
		return model;
	}

	// A growth parameter as the serializer makes it (no constructor runs), the same at every level.
	static P Flat<P, V>(V value) where P : CharBaseData.GrouthParam<V>
	{
		P p = (P)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(P));
		p.lv1 = p.lvmaxNolimit = p.lvmaxLimit = value;
		return p;
	}

	// A component as a prefab holds it: the serializer leaves no list, array, string or plain
	// serialized object (e.g. an AnimationCurve) null.
	static T Serialized<T>(GameObject obj) where T : Component
	{
		T c = obj.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null) continue;
			if (f.FieldType == typeof(string)) f.SetValue(c, "");
			else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(f.FieldType));
		}
		return c;
	}
}
