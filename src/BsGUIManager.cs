/*
 * Builds and drives the battle-selector screen's GUI. Initialize instantiates a shared root and
 * window hierarchy from asset bundles, then loads only the sub-hierarchies for one mode: guild
 * tower, guild multi, guild raid, PvP, or the normal quest selector with optional event pages.
 * Each Get...Incetance method adds the matching controller component to its object the first time
 * it is asked, and wires in the other controllers it needs by calling their getters in turn.
 * ProjectUpdate ticks the controllers whose objects are active. GetJumpScene turns their pending
 * jump requests into one scene to move to. Controllers for objects the chosen mode never loaded
 * stay null.
 */
using UnityEngine;
using ValtaTec.Project;

/// <summary>
/// A plain class with no Unity callbacks of its own. Its owner must call Initialize before any
/// getter, because the getters read phaseManager and mainCamera, and must call ProjectUpdate to
/// drive the child controllers.
/// </summary>
public class BsGUIManager
{
	/// <summary>
	/// Set once in Initialize and passed into most controllers when they are created.
	/// </summary>
	private BsPhaseManager phaseManager;

	/// <summary>
	/// Common selector hierarchy and parent of every mode-specific screen. ProjectUpdate hides it
	/// while a SceneHeroInfo or SceneMikoInfo scene is live.
	/// </summary>
	private GameObject rootObj;

	/// <summary>
	/// Created only in the default (normal quest) mode; that mode's panels are looked up under it.
	/// </summary>
	private GameObject normalRootObj;

	/// <summary>
	/// Common popup-window hierarchy; each mode's window prefabs are parented under it so they show
	/// and hide with it.
	/// </summary>
	private GameObject windowObj;

	private GameObject normalWindowObj;

	/// <summary>
	/// The UICamera child of rootObj; its Camera component is handed to the controllers that take
	/// one.
	/// </summary>
	private GameObject mainCamera;

	/// <summary>
	/// The objects below are filled by Initialize, either by finding a child path or by
	/// instantiating a prefab. Any object the chosen mode does not use stays null, and its getter
	/// then returns null.
	/// </summary>
	private GameObject modeSelectObj;

	private GameObject masterSelectObj;

	private GameObject charListObj;

	private GameObject chapterListObj;

	private GameObject questListObj;

	private GameObject questDetailObj;

	private GameObject friendListObj;

	private GameObject deckSelectObj;

	private GameObject staminaWindowObj;

	private GameObject staminaWindowCheckObj;

	private GameObject itemGetWindowObj;

	private GameObject challengePointGetWindowObj;

	private GameObject leftChapterObj;

	private GameObject cmnTexObj;

	private GameObject eventDispObj;

	private GameObject tutorialObj;

	private GameObject bgObj;

	private GameObject charTextureObj;

	private GameObject dungeonFriendObj;

	private GameObject subScheduleObj;

	private GameObject subItemListObj;

	private GameObject eventResultObj;

	private GameObject dungeonCompleteObj;

	private GameObject questStoryObj;

	private GameObject congratulationObj;

	private GameObject endCongratulationObj;

	/// <summary>
	/// The window hierarchy's Collision child; it starts inactive and is toggled through
	/// SetAllCollision.
	/// </summary>
	private GameObject allColliObj;

	private GameObject leftProveObj;

	private GameObject challengeGetWindowObj;

	private GameObject challengeItemListObj;

	private GameObject proveDeckObj;

	private GameObject proveHiScoreObj;

	private GameObject proveRankingObj;

	private GameObject proveRankItemObj;

	private GameObject eventInvasionObj;

	private GameObject eventSeparateObj;

	private GameObject eventPreRaidObj;

	private GameObject eventGuildRaidObj;

	private GameObject eventChallengeObj;

	private GameObject eventWindowInvasionObj;

	private GameObject eventWindowSeparateObj;

	private GameObject eventWindowPreRaidObj;

	private GameObject eventWindowGuildRaidObj;

	private GameObject eventWindowChallengeObj;

	private GameObject towerObj;

	private GameObject towerQuestListObj;

	private GameObject leftTowerObj;

	private GameObject towerWindowObj;

	private GameObject pvpObj;

	private GameObject pvpTopObj;

	private GameObject pvpFriendListObj;

	private GameObject pvpDeckObj;

	private GameObject pvpWindowObj;

	private GameObject pvpItemGetObj;

	private GameObject volumeAnimeObj;

	/// <summary>
	/// Controller components. Each is null until its getter first runs with a non-null object, and
	/// is then cached for the life of this manager.
	/// </summary>
	private BsGUIModeSelect modeSelect;

	private BsGUIMasterSelect masterSelect;

	private BsGUICharList charList;

	private BsGUIChapterList chapterList;

	private BsGUIQuestList questList;

	private BsGUIQuestDetail questDetail;

	private BsGUIFriendList friendList;

	private BsGUIDeckSelect deckSelect;

	private BsGUIStaminaWindow staminaWindow;

	private BsGUIStaminaWindowCheck staminaWindowCheck;

	private BsGUIItemGetWindow itemGetWindow;

	private BsGUIChallengePointGetWindow challengePointGetWindow;

	private BsGUILeftChapter leftChapter;

	private BsGUICmnTexture cmnTex;

	private BsGUIEventDisp eventDisp;

	private BsGUIBgAnime bgAnime;

	private BsGUICharTexture charTexture;

	private BsGUIDungeonFriendList dungeonFriend;

	private BsGUISubSchedule subSchedule;

	private BsGUISubItemList subItemList;

	private BsGUIEventResultWindow eventResult;

	private BsGUIDungeonComplete dungeonComplete;

	private BsGUIQuestStory questStory;

	private BsGUICongratulation congratulation;

	private BsGUIEndCongratulation endCongratulation;

	private BsGUILeftProve leftProve;

	private BsGUIChallengeGetWindow challengeGetWindow;

	private BsGUIChallengeItemList challengeItemList;

	private BsGUIProveDeck proveDeck;

	private BsGUIProveHiScore proveHiScore;

	private BsGUIProveRanking proveRanking;

	private BsGUIProveRankItem proveRankItem;

	private BsGUIEventPageInvasion eventInvasion;

	private BsGUIEventPageSeparate eventSeparate;

	private BsGUIEventPagePreRaid eventPreRaid;

	private BsGUIEventPageGuildRaid eventGuildRaid;

	private BsGUIEventPageChallenge eventChallenge;

	private BsGUIEventWindowInvasion eventWindowInvasion;

	private BsGUIEventWindowSeparate eventWindowSeparate;

	private BsGUIEventWindowPreRaid eventWindowPreRaid;

	private BsGUIEventWindowGuildRaid eventWindowGuildRaid;

	private BsGUIEventWindowChallenge eventWindowChallenge;

	private BsGUITowerQuestList towerQuestList;

	private BsGUILeftTower leftTower;

	private BsGUITowerWindow towerWindow;

	private BsGUIPVPTop pvpTop;

	private BsGUIPVPFriendList pvpFriendList;

	private BsGUIPVPDeck pvpDeck;

	private BsGUIPVPWindow pvpWindow;

	private BsGUIPvPItemGet pvpItemGet;

	/// <summary>
	/// Index into tutorialText of the line last shown. Initialize sets it to -1, so the first
	/// SetTutorialNextText call shows index 0.
	/// </summary>
	private int tutorialTextNum;

	/// <summary>
	/// The two lines shown in order in the tutorial info window during the TD_3rdBattle tutorial
	/// step.
	/// </summary>
	private readonly string[] tutorialText = new string[2] { "今回からサブメンバーを呼ぶことが出来ます", "サブメンバーはパーティの誰かが倒れた時に\n代わりに戦闘へ参加してくれます" };

	/// <summary>
	/// Must run before any other member, since every getter reads the fields set here. The state
	/// argument picks which mode's objects are built. Prefabs parented with worldPositionStays
	/// false keep their prefab-local layout under the new parent.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsConstans.JUMP_STATE state)
	{
		phaseManager = inPhaseManager;
		// Both common prefabs are instantiated first because every later Find and SetParent is
		// relative to them.
		rootObj = AssetUtil.InstantiateAssetBundle("GUI_BattleSelector_Cmn");
		windowObj = AssetUtil.InstantiateAssetBundle("GUI_BattleSelectorWindow_Cmn");
		windowObj.SetActive(true);
		mainCamera = rootObj.transform.Find("UICamera").gameObject;
		// Quest list, quest detail, common texture, friend select, deck select, the item and point
		// windows, Collision and BgAll all live in the common prefabs, so they exist in every
		// mode.
		questListObj = rootObj.transform.Find("Right_Selector_Quest").gameObject;
		questDetailObj = windowObj.transform.Find("Window_QuestInfo").gameObject;
		cmnTexObj = rootObj.transform.Find("Left_Cmn_Texture").gameObject;
		friendListObj = rootObj.transform.Find("FriendSelect").gameObject;
		deckSelectObj = rootObj.transform.Find("DeckSelect").gameObject;
		// Deck select starts hidden; the other found objects keep the active state their prefab
		// was saved with.
		deckSelectObj.SetActive(value: false);
		itemGetWindowObj = windowObj.transform.Find("Window_Info_get").gameObject;
		challengePointGetWindowObj = windowObj.transform.Find("Window_Challenge_pt").gameObject;
		allColliObj = windowObj.transform.Find("Collision").gameObject;
		allColliObj.SetActive(value: false);
		bgObj = rootObj.transform.Find("BgAll").gameObject;
		// When returning from a result, deck or matching flow, saved statics override state so the
		// player lands back in the mode they came from. Each later match overwrites the earlier
		// one, so the priority is PvP, then guild raid, then guild multi, then tower. For example,
		// with lastQuestCategory TOWER and isPvP both set, state ends as FOR_PVP.
		if (state == BsConstans.JUMP_STATE.FROM_RESULT || state == BsConstans.JUMP_STATE.FROM_DECK || state == BsConstans.JUMP_STATE.FROM_MATCHING)
		{
			if (BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER)
			{
				state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;
			}
			if (BsStatics.isGuildMulti)
			{
				state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI;
			}
			if (BsStatics.isGuildRaid)
			{
				state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
			}
			if (BsStatics.isPvP)
			{
				state = BsConstans.JUMP_STATE.FOR_PVP;
			}
		}
		// Each case builds only what its mode needs; the fields it skips stay null, so their
		// getters return null.
		switch (state)
		{
		// Tower screen: one prefab split into Right (quest list) and Left panels, plus a separate
		// window prefab placed under windowObj.
		case BsConstans.JUMP_STATE.FOR_GUILD_TOWER:
			towerObj = AssetUtil.InstantiateAssetBundle("GuildTower");
			towerObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
			towerQuestListObj = towerObj.transform.Find("Right").gameObject;
			leftTowerObj = towerObj.transform.Find("Left").gameObject;
			towerWindowObj = AssetUtil.InstantiateAssetBundle("GuildTower_Window");
			towerWindowObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			break;
		// Guild multi reuses children already inside the common root and window prefabs; this case
		// instantiates nothing.
		case BsConstans.JUMP_STATE.FOR_GUILD_MULTI:
			chapterListObj = rootObj.transform.Find("Right_Selector_Chapter").gameObject;
			masterSelectObj = rootObj.transform.Find("MultiTop").gameObject;
			staminaWindowObj = windowObj.transform.Find("Window_ItemUse").gameObject;
			staminaWindowCheckObj = windowObj.transform.Find("Window_Info_Stamina").gameObject;
			break;
		// The guild raid page and window prefabs start hidden; the stamina check window comes from
		// the common window prefab.
		case BsConstans.JUMP_STATE.FOR_GUILD_RAID:
			eventGuildRaidObj = AssetUtil.InstantiateAssetBundle("GuildRaid");
			eventGuildRaidObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
			eventGuildRaidObj.SetActive(value: false);
			eventWindowGuildRaidObj = AssetUtil.InstantiateAssetBundle("GuildRaid_Window");
			staminaWindowCheckObj = windowObj.transform.Find("Window_Info_Stamina").gameObject;
			eventWindowGuildRaidObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			eventWindowGuildRaidObj.SetActive(value: false);
			break;
		// PvP: the three screens inside PvPSelector start hidden. PvPItemGet is parented with the
		// default SetParent, which keeps its world position rather than its local one, unlike the
		// other prefabs here.
		case BsConstans.JUMP_STATE.FOR_PVP:
			pvpObj = AssetUtil.InstantiateAssetBundle("PvPSelector");
			pvpObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
			pvpTopObj = pvpObj.transform.Find("SelectorTop").gameObject;
			pvpTopObj.SetActive(value: false);
			pvpFriendListObj = pvpObj.transform.Find("PvPFriendSelect").gameObject;
			pvpFriendListObj.SetActive(value: false);
			pvpDeckObj = pvpObj.transform.Find("DeckAdd").gameObject;
			pvpDeckObj.SetActive(value: false);
			pvpWindowObj = AssetUtil.InstantiateAssetBundle("BattleSelectorWindow_PvP");
			pvpWindowObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			staminaWindowCheckObj = windowObj.transform.Find("Window_Info_Stamina").gameObject;
			pvpItemGetObj = AssetUtil.InstantiateAssetBundle("PvPItemGet").gameObject;
			pvpItemGetObj.transform.SetParent(rootObj.transform);
			pvpItemGetObj.SetActive(value: false);
			break;
		// Normal quest selector: builds the main root and window prefabs and finds each panel
		// under them. The completion and congratulation animations are separate prefabs that start
		// hidden under windowObj.
		default:
		{
			normalRootObj = AssetUtil.InstantiateAssetBundle("BattleSelector_Main");
			normalRootObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
			normalWindowObj = AssetUtil.InstantiateAssetBundle("BattleSelectorWindow_Main");
			normalWindowObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			modeSelectObj = normalRootObj.transform.Find("QuestTop").gameObject;
			masterSelectObj = rootObj.transform.Find("MultiTop").gameObject;
			charListObj = normalRootObj.transform.Find("Hero_All").gameObject;
			chapterListObj = rootObj.transform.Find("Right_Selector_Chapter").gameObject;
			staminaWindowObj = windowObj.transform.Find("Window_ItemUse").gameObject;
			staminaWindowCheckObj = windowObj.transform.Find("Window_Info_Stamina").gameObject;
			leftChapterObj = normalRootObj.transform.Find("Left_Chapter").gameObject;
			questStoryObj = normalRootObj.transform.Find("Left_Quest").gameObject;
			eventDispObj = normalRootObj.transform.Find("Left_Event").gameObject;
			charTextureObj = normalRootObj.transform.Find("Left_Charactor").gameObject;
			dungeonFriendObj = normalWindowObj.transform.Find("Window_dungeon").gameObject;
			subScheduleObj = normalWindowObj.transform.Find("Window_Subquest").gameObject;
			subItemListObj = normalWindowObj.transform.Find("Window_ItemAll").gameObject;
			eventResultObj = normalWindowObj.transform.Find("Window_EventResult").gameObject;
			dungeonCompleteObj = AssetUtil.InstantiateAssetBundle("Cmn_Auth_complete");
			dungeonCompleteObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			dungeonCompleteObj.SetActive(value: false);
			congratulationObj = AssetUtil.InstantiateAssetBundle("Auth_Congratulation");
			congratulationObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			congratulationObj.SetActive(value: false);
			endCongratulationObj = AssetUtil.InstantiateAssetBundle("Auth_StoryClear");
			endCongratulationObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
			endCongratulationObj.SetActive(value: false);
			leftProveObj = normalRootObj.transform.Find("Left_Prove").gameObject;
			challengeGetWindowObj = normalWindowObj.transform.Find("Window_ItemGet").gameObject;
			challengeItemListObj = normalWindowObj.transform.Find("Window_ProveItemLineup").gameObject;
			proveDeckObj = normalWindowObj.transform.Find("Window_ProveRanking_UserParty").gameObject;
			proveHiScoreObj = normalWindowObj.transform.Find("Window_ProveScoreHistory").gameObject;
			proveRankingObj = normalWindowObj.transform.Find("Window_ProveRanking").gameObject;
			proveRankingObj.SetActive(value: false);
			proveRankItemObj = normalWindowObj.transform.Find("Window_ProveScoreItemAll").gameObject;
			// The version-change animation has no controller of its own; it is handed directly to
			// BsGUILeftChapter.
			volumeAnimeObj = normalWindowObj.transform.Find("anime_verchange").gameObject;
			// Event pages are not loaded during a tutorial, when there is no event data, or when
			// the event id equals EVENT_ID_INVALID.
			bool flag = DataManager.IsNowTutorial();
			if (!flag && DataManager.GetEventData() != null && DataManager.GetEventData().eventId != EventData.EVENT_ID_INVALID)
			{
				switch (DataManager.GetEventData().eventType)
				{
				// An invasion event loads only while the event itself is enabled. The other event
				// types also load while only their result period is enabled.
				case EventData.Type.INVASION:
					if (DataManager.IsEventEnable())
					{
						eventInvasionObj = AssetUtil.InstantiateAssetBundle("EventInvasion");
						eventInvasionObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
						eventInvasionObj.SetActive(value: false);
						eventWindowInvasionObj = AssetUtil.InstantiateAssetBundle("EventInvasion_Window");
						eventWindowInvasionObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
						eventWindowInvasionObj.SetActive(value: false);
					}
					break;
				case EventData.Type.SEPARATE:
					if (DataManager.IsEventEnable() || DataManager.IsEventResultEnable())
					{
						eventSeparateObj = AssetUtil.InstantiateAssetBundle("EventSeparate");
						eventSeparateObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
						eventSeparateObj.SetActive(value: false);
						eventWindowSeparateObj = AssetUtil.InstantiateAssetBundle("EventSeparate_Window");
						eventWindowSeparateObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
						eventWindowSeparateObj.SetActive(value: false);
					}
					break;
				case EventData.Type.RAID:
					if (DataManager.IsEventEnable() || DataManager.IsEventResultEnable())
					{
						eventPreRaidObj = AssetUtil.InstantiateAssetBundle("EventPreRaid");
						eventPreRaidObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
						eventPreRaidObj.SetActive(value: false);
						eventWindowPreRaidObj = AssetUtil.InstantiateAssetBundle("EventPreRaid_Window");
						eventWindowPreRaidObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
						eventWindowPreRaidObj.SetActive(value: false);
					}
					break;
				case EventData.Type.CHALLENGE:
					if (DataManager.IsEventEnable() || DataManager.IsEventResultEnable())
					{
						eventChallengeObj = AssetUtil.InstantiateAssetBundle("EventChallenge");
						eventChallengeObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
						eventChallengeObj.SetActive(value: false);
						eventWindowChallengeObj = AssetUtil.InstantiateAssetBundle("EventChallenge_Window");
						eventWindowChallengeObj.transform.SetParent(windowObj.transform, worldPositionStays: false);
						eventWindowChallengeObj.SetActive(value: false);
					}
					break;
				default:
					break;
				}
			}
			break;
		}
		}
		// In the TD_3rdBattle step a tutorial overlay is added under rootObj; its BlackOver_menu
		// child starts hidden and is revealed later by SetTutorialNextText. Only the overlay
		// root's layer is set to CmnMenu; its children keep their own layers.
		if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle)
		{
			tutorialObj = AssetUtil.InstantiateAssetBundle("GUI_Tutorial_BattleSelector").gameObject;
			tutorialObj.transform.Find("BlackOver_menu").gameObject.SetActive(value: false);
			tutorialObj.transform.SetParent(rootObj.transform, worldPositionStays: false);
			tutorialObj.layer = LayerMask.NameToLayer("CmnMenu");
		}
		// Each click on the overlay's BlackOver object calls SetTutorialNextText to advance the
		// tutorial.
		if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle)
		{
			(ProjectUtil.findObj(tutorialObj.transform, "BlackOver") as Transform).gameObject.AddComponent<NGUIOnClick>().add(SetTutorialNextText);
		}
		// The root is activated only after all mode objects have been attached under it.
		rootObj.SetActive(value: true);
		// The overlay stays hidden until the first SetTutorialNextText call moves tutorialTextNum
		// from -1 to 0.
		if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle)
		{
			tutorialTextNum = -1;
			tutorialObj.SetActive(value: false);
		}
	}

	/// <summary>
	/// Ticks every controller whose object is active in the hierarchy, in the order the checks are
	/// written. Each check goes through a getter, so the first call also creates the controller for
	/// every object the mode loaded, active or not.
	/// </summary>
	public void ProjectUpdate()
	{
		if (GetModeSelectIncetance() != null && GetModeSelectIncetance().gameObject.activeInHierarchy)
		{
			GetModeSelectIncetance().ProjectUpdate();
		}
		if (GetChapterListIncetance() != null && GetChapterListIncetance().gameObject.activeInHierarchy)
		{
			GetChapterListIncetance().ProjectUpdate();
		}
		if (GetQuestListIncetance() != null && GetQuestListIncetance().gameObject.activeInHierarchy)
		{
			GetQuestListIncetance().ProjectUpdate();
		}
		if (GetDeckSelectIncetance() != null && GetDeckSelectIncetance().gameObject.activeInHierarchy)
		{
			GetDeckSelectIncetance().ProjectUpdate();
		}
		if (GetLeftChapterIncetance() != null && GetLeftChapterIncetance().gameObject.activeInHierarchy)
		{
			GetLeftChapterIncetance().ProjectUpdate();
		}
		if (GetCmnTextureIncetance() != null && GetCmnTextureIncetance().gameObject.activeInHierarchy)
		{
			GetCmnTextureIncetance().ProjectUpdate();
		}
		if (GetQuestDetailIncetance() != null && GetQuestDetailIncetance().gameObject.activeInHierarchy)
		{
			GetQuestDetailIncetance().ProjectUpdate();
		}
		if (GetStaminaWindowIncetance() != null && GetStaminaWindowIncetance().gameObject.activeInHierarchy)
		{
			GetStaminaWindowIncetance().ProjectUpdate();
		}
		// The stamina check window is ticked whenever it exists, even while hidden.
		if (GetStaminaWindowCheckIncetance() != null)
		{
			GetStaminaWindowCheckIncetance().ProjectUpdate();
		}
		if (GetEventDispIncetance() != null && GetEventDispIncetance().gameObject.activeInHierarchy)
		{
			GetEventDispIncetance().ProjectUpdate();
		}
		if (GetFriendListIncetance() != null && GetFriendListIncetance().gameObject.activeInHierarchy)
		{
			GetFriendListIncetance().ProjectUpdate();
		}
		if (GetCharListIncetance() != null && GetCharListIncetance().gameObject.activeInHierarchy)
		{
			GetCharListIncetance().ProjectUpdate();
		}
		if (GetMasterSelectIncetance() != null && GetMasterSelectIncetance().gameObject.activeInHierarchy)
		{
			GetMasterSelectIncetance().ProjectUpdate();
		}
		if (GetCharTextureIncetance() != null && GetCharTextureIncetance().gameObject.activeInHierarchy)
		{
			GetCharTextureIncetance().ProjectUpdate();
		}
		if (GetDungeonFriendIncetance() != null && GetDungeonFriendIncetance().gameObject.activeInHierarchy)
		{
			GetDungeonFriendIncetance().ProjectUpdate();
		}
		if (GetSubScheduleIncetance() != null && GetSubScheduleIncetance().gameObject.activeInHierarchy)
		{
			GetSubScheduleIncetance().ProjectUpdate();
		}
		if (GetSubItemListIncetance() != null && GetSubItemListIncetance().gameObject.activeInHierarchy)
		{
			GetSubItemListIncetance().ProjectUpdate();
		}
		if (GetDungeonCompleteIncetance() != null && GetDungeonCompleteIncetance().gameObject.activeInHierarchy)
		{
			GetDungeonCompleteIncetance().ProjectUpdate();
		}
		if (GetItemWindowIncetance() != null && GetItemWindowIncetance().gameObject.activeInHierarchy)
		{
			GetItemWindowIncetance().ProjectUpdate();
		}
		if (GetChallengePointWindowIncetance() != null && GetChallengePointWindowIncetance().gameObject.activeInHierarchy)
		{
			GetChallengePointWindowIncetance().ProjectUpdate();
		}
		if (GetQuestStoryIncetance() != null && GetQuestStoryIncetance().gameObject.activeInHierarchy)
		{
			GetQuestStoryIncetance().ProjectUpdate();
		}
		if (GetBgAnimeIncetance() != null && GetBgAnimeIncetance().gameObject.activeInHierarchy)
		{
			GetBgAnimeIncetance().ProjectUpdate();
		}
		if (GetCongratulationIncetance() != null && GetCongratulationIncetance().gameObject.activeInHierarchy)
		{
			GetCongratulationIncetance().ProjectUpdate();
		}
		if (GetEndCongratulationIncetance() != null && GetEndCongratulationIncetance().gameObject.activeInHierarchy)
		{
			GetEndCongratulationIncetance().ProjectUpdate();
		}
		if (GetLeftProveIncetance() != null && GetLeftProveIncetance().gameObject.activeInHierarchy)
		{
			GetLeftProveIncetance().ProjectUpdate();
		}
		if (GetChallengeGetWindowIncetance() != null && GetChallengeGetWindowIncetance().gameObject.activeInHierarchy)
		{
			GetChallengeGetWindowIncetance().ProjectUpdate();
		}
		if (GetChallengeItemListIncetance() != null && GetChallengeItemListIncetance().gameObject.activeInHierarchy)
		{
			GetChallengeItemListIncetance().ProjectUpdate();
		}
		if (GetProveDeckIncetance() != null && GetProveDeckIncetance().gameObject.activeInHierarchy)
		{
			GetProveDeckIncetance().ProjectUpdate();
		}
		if (GetProveHiScoreIncetance() != null && GetProveHiScoreIncetance().gameObject.activeInHierarchy)
		{
			GetProveHiScoreIncetance().ProjectUpdate();
		}
		if (GetProveRankingIncetance() != null && GetProveRankingIncetance().gameObject.activeInHierarchy)
		{
			GetProveRankingIncetance().ProjectUpdate();
		}
		if (GetProveRankItemIncetance() != null && GetProveRankItemIncetance().gameObject.activeInHierarchy)
		{
			GetProveRankItemIncetance().ProjectUpdate();
		}
		if (GetEventInvasionIncetance() != null && GetEventInvasionIncetance().gameObject.activeInHierarchy)
		{
			GetEventInvasionIncetance().ProjectUpdate();
		}
		if (GetEventWindowInvasionIncetance() != null && GetEventWindowInvasionIncetance().gameObject.activeInHierarchy)
		{
			GetEventWindowInvasionIncetance().ProjectUpdate();
		}
		if (GetEventSeparateIncetance() != null && GetEventSeparateIncetance().gameObject.activeInHierarchy)
		{
			GetEventSeparateIncetance().ProjectUpdate();
		}
		if (GetEventWindowSeparateIncetance() != null && GetEventWindowSeparateIncetance().gameObject.activeInHierarchy)
		{
			GetEventWindowSeparateIncetance().ProjectUpdate();
		}
		if (GetEventPreRaidIncetance() != null && GetEventPreRaidIncetance().gameObject.activeInHierarchy)
		{
			GetEventPreRaidIncetance().ProjectUpdate();
		}
		if (GetEventWindowPreRaidIncetance() != null && GetEventWindowPreRaidIncetance().gameObject.activeInHierarchy)
		{
			GetEventWindowPreRaidIncetance().ProjectUpdate();
		}
		if (GetEventGuildRaidIncetance() != null && GetEventGuildRaidIncetance().gameObject.activeInHierarchy)
		{
			GetEventGuildRaidIncetance().ProjectUpdate();
		}
		if (GetEventWindowGuildRaidIncetance() != null && GetEventWindowGuildRaidIncetance().gameObject.activeInHierarchy)
		{
			GetEventWindowGuildRaidIncetance().ProjectUpdate();
		}
		if (GetEventChallengeIncetance() != null && GetEventChallengeIncetance().gameObject.activeInHierarchy)
		{
			GetEventChallengeIncetance().ProjectUpdate();
		}
		if (GetEventWindowChallengeIncetance() != null && GetEventWindowChallengeIncetance().gameObject.activeInHierarchy)
		{
			GetEventWindowChallengeIncetance().ProjectUpdate();
		}
		if (GetTowerQuestListIncetance() != null && GetTowerQuestListIncetance().gameObject.activeInHierarchy)
		{
			GetTowerQuestListIncetance().ProjectUpdate();
		}
		if (GetLeftTowerIncetance() != null && GetLeftTowerIncetance().gameObject.activeInHierarchy)
		{
			GetLeftTowerIncetance().ProjectUpdate();
		}
		if (GetTowerWindowIncetance() != null && GetTowerWindowIncetance().gameObject.activeInHierarchy)
		{
			GetTowerWindowIncetance().ProjectUpdate();
		}
		if (GetPVPTopIncetance() != null && GetPVPTopIncetance().gameObject.activeInHierarchy)
		{
			GetPVPTopIncetance().ProjectUpdate();
		}
		if (GetPVPFriendListIncetance() != null && GetPVPFriendListIncetance().gameObject.activeInHierarchy)
		{
			GetPVPFriendListIncetance().ProjectUpdate();
		}
		if (GetPVPDeckIncetance() != null && GetPVPDeckIncetance().gameObject.activeInHierarchy)
		{
			GetPVPDeckIncetance().ProjectUpdate();
		}
		if (GetPVPWindowIncetance() != null && GetPVPWindowIncetance().gameObject.activeInHierarchy)
		{
			GetPVPWindowIncetance().ProjectUpdate();
		}
		// flag becomes true while a SceneHeroInfo or SceneMikoInfo scene is live and no fade is
		// running.
		bool flag = false;
		flag |= (SceneManager.GetInstance().IsLiveScene(typeof(SceneHeroInfo)) && !SceneManager.GetInstance().Fade);
		flag |= (SceneManager.GetInstance().IsLiveScene(typeof(SceneMikoInfo)) && !SceneManager.GetInstance().Fade);
		// Acts only when the root's state disagrees with the wanted one. If the root is active
		// while flag is true, root and window are hidden. If the root is inactive while flag is
		// false, both are shown again. Otherwise nothing changes here.
		if (rootObj.activeSelf == flag)
		{
			rootObj.SetActive(!flag);
			windowObj.SetActive(!flag);
			// After the toggle, the PvP item-get component is found under rootObj by its
			// instantiated name. If its object is not active in the hierarchy, as right after the
			// root was hidden, the component is told to deactivate.
			BsGUIPvPItemGet componentFromObj = ProjectUtil.GetComponentFromObj<BsGUIPvPItemGet>(rootObj, "PvPItemGet(Clone)");
			if (componentFromObj != null && !componentFromObj.gameObject.activeInHierarchy)
			{
				componentFromObj.SetActive(_IsActive: false);
			}
		}
		// Once the common window is active and has an OK or NO press recorded, its contents are
		// reset with placeholder title and text and a false first argument.
		if (CmnWindow.GetInstance().isActive() && (CmnWindow.GetInstance().BtnOK || CmnWindow.GetInstance().BtnNO))
		{
			CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
		}
	}

	/// <summary>
	/// Getter pattern shared by every Get...Incetance below. The component is added and initialised
	/// only on the first call where the cached field is null and the object exists; later calls
	/// return the cache. If the mode never loaded the object, every call returns null.
	/// </summary>
	public BsGUIModeSelect GetModeSelectIncetance()
	{
		if (modeSelect == null && modeSelectObj != null)
		{
			modeSelect = modeSelectObj.AddComponent<BsGUIModeSelect>();
			modeSelect.Initialize(phaseManager);
		}
		return modeSelect;
	}

	public BsGUIMasterSelect GetMasterSelectIncetance()
	{
		if (masterSelect == null && masterSelectObj != null)
		{
			masterSelect = masterSelectObj.AddComponent<BsGUIMasterSelect>();
			masterSelect.Initialize(phaseManager);
		}
		return masterSelect;
	}

	/// <summary>
	/// Passes the UICamera's Camera component, which relies on Initialize having set mainCamera.
	/// </summary>
	public BsGUICharList GetCharListIncetance()
	{
		if (charList == null && charListObj != null)
		{
			charList = charListObj.AddComponent<BsGUICharList>();
			charList.Initialize(phaseManager, mainCamera.GetComponent<Camera>());
		}
		return charList;
	}

	/// <summary>
	/// Creating the chapter list also creates the panels and windows it talks to, since their
	/// getters run as arguments. In guild multi mode most of those objects were not loaded, so null
	/// is passed for them.
	/// </summary>
	public BsGUIChapterList GetChapterListIncetance()
	{
		if (chapterList == null && chapterListObj != null)
		{
			chapterList = chapterListObj.AddComponent<BsGUIChapterList>();
			chapterList.Initialize(phaseManager, GetLeftChapterIncetance(), GetCmnTextureIncetance(), GetCharTextureIncetance(), GetSubScheduleIncetance(), GetSubItemListIncetance(), GetLeftProveIncetance(), mainCamera.GetComponent<Camera>());
		}
		return chapterList;
	}

	/// <summary>
	/// The detail, stamina, left-panel, event, story and result controllers are created here in
	/// argument order if they do not yet exist, then handed to the quest list.
	/// </summary>
	public BsGUIQuestList GetQuestListIncetance()
	{
		if (questList == null && questListObj != null)
		{
			questList = questListObj.AddComponent<BsGUIQuestList>();
			questList.Initialize(phaseManager, GetQuestDetailIncetance(), GetStaminaWindowIncetance(), GetStaminaWindowCheckIncetance(), GetLeftChapterIncetance(), GetCmnTextureIncetance(), GetCharTextureIncetance(), GetEventDispIncetance(), mainCamera.GetComponent<Camera>(), GetSubItemListIncetance(), GetQuestStoryIncetance(), GetEventResultIncetance());
		}
		return questList;
	}

	public BsGUIQuestDetail GetQuestDetailIncetance()
	{
		if (questDetail == null && questDetailObj != null)
		{
			questDetail = questDetailObj.AddComponent<BsGUIQuestDetail>();
			questDetail.Initialize(mainCamera.GetComponent<Camera>());
		}
		return questDetail;
	}

	public BsGUIFriendList GetFriendListIncetance()
	{
		if (friendList == null && friendListObj != null)
		{
			friendList = friendListObj.AddComponent<BsGUIFriendList>();
			friendList.Initialize(phaseManager, mainCamera.GetComponent<Camera>());
		}
		return friendList;
	}

	/// <summary>
	/// Deck select and PvP deck reference each other. The field is assigned before Initialize, so
	/// when GetPVPDeckIncetance asks back for deck select it gets this same, not yet initialised,
	/// component instead of recursing. Outside PvP mode pvpDeckObj is null and null is passed.
	/// </summary>
	public BsGUIDeckSelect GetDeckSelectIncetance()
	{
		if (deckSelect == null && deckSelectObj != null)
		{
			deckSelect = deckSelectObj.AddComponent<BsGUIDeckSelect>();
			deckSelect.Initialize(phaseManager, windowObj, GetPVPDeckIncetance());
		}
		return deckSelect;
	}

	public BsGUIItemGetWindow GetItemWindowIncetance()
	{
		if (itemGetWindow == null && itemGetWindowObj != null)
		{
			itemGetWindow = itemGetWindowObj.AddComponent<BsGUIItemGetWindow>();
			itemGetWindow.Initialize();
		}
		return itemGetWindow;
	}

	public BsGUIChallengePointGetWindow GetChallengePointWindowIncetance()
	{
		if (challengePointGetWindow == null && challengePointGetWindowObj != null)
		{
			challengePointGetWindow = challengePointGetWindowObj.AddComponent<BsGUIChallengePointGetWindow>();
			challengePointGetWindow.Initialize();
		}
		return challengePointGetWindow;
	}

	/// <summary>
	/// Stamina window and stamina check reference each other, and whichever getter runs first
	/// assigns its field before initialising. Trace when this one runs first: the window is added;
	/// the check is created and initialised with that window from the cache; then the window is
	/// initialised with the check.
	/// </summary>
	public BsGUIStaminaWindow GetStaminaWindowIncetance()
	{
		if (staminaWindow == null && staminaWindowObj != null)
		{
			staminaWindow = staminaWindowObj.AddComponent<BsGUIStaminaWindow>();
			staminaWindow.Initialize(GetStaminaWindowCheckIncetance(), mainCamera.GetComponent<Camera>());
		}
		return staminaWindow;
	}

	/// <summary>
	/// The same mutual pairing as GetStaminaWindowIncetance, seen from the check window's side.
	/// </summary>
	public BsGUIStaminaWindowCheck GetStaminaWindowCheckIncetance()
	{
		if (staminaWindowCheck == null && staminaWindowCheckObj != null)
		{
			staminaWindowCheck = staminaWindowCheckObj.AddComponent<BsGUIStaminaWindowCheck>();
			staminaWindowCheck.Initialize(GetStaminaWindowIncetance());
		}
		return staminaWindowCheck;
	}

	/// <summary>
	/// Also creates the dungeon friend and sub item windows, and receives the raw volumeAnimeObj
	/// rather than a controller.
	/// </summary>
	public BsGUILeftChapter GetLeftChapterIncetance()
	{
		if (leftChapter == null && leftChapterObj != null)
		{
			leftChapter = leftChapterObj.AddComponent<BsGUILeftChapter>();
			leftChapter.Initialize(GetDungeonFriendIncetance(), GetSubItemListIncetance(), volumeAnimeObj);
		}
		return leftChapter;
	}

	public BsGUICmnTexture GetCmnTextureIncetance()
	{
		if (cmnTex == null && cmnTexObj != null)
		{
			cmnTex = cmnTexObj.AddComponent<BsGUICmnTexture>();
			cmnTex.Initialize();
		}
		return cmnTex;
	}

	public BsGUIEventDisp GetEventDispIncetance()
	{
		if (eventDisp == null && eventDispObj != null)
		{
			eventDisp = eventDispObj.AddComponent<BsGUIEventDisp>();
			eventDisp.Initialize(phaseManager, GetStaminaWindowIncetance(), GetStaminaWindowCheckIncetance(), GetEventResultIncetance(), GetQuestDetailIncetance());
		}
		return eventDisp;
	}

	/// <summary>
	/// The background controller is also handed to the invasion event page.
	/// </summary>
	public BsGUIBgAnime GetBgAnimeIncetance()
	{
		if (bgAnime == null && bgObj != null)
		{
			bgAnime = bgObj.AddComponent<BsGUIBgAnime>();
			bgAnime.Initialize();
		}
		return bgAnime;
	}

	public BsGUICharTexture GetCharTextureIncetance()
	{
		if (charTexture == null && charTextureObj != null)
		{
			charTexture = charTextureObj.AddComponent<BsGUICharTexture>();
			charTexture.Initialize();
		}
		return charTexture;
	}

	public BsGUIDungeonFriendList GetDungeonFriendIncetance()
	{
		if (dungeonFriend == null && dungeonFriendObj != null)
		{
			dungeonFriend = dungeonFriendObj.AddComponent<BsGUIDungeonFriendList>();
			dungeonFriend.Initialize(mainCamera.GetComponent<Camera>());
		}
		return dungeonFriend;
	}

	public BsGUISubSchedule GetSubScheduleIncetance()
	{
		if (subSchedule == null && subScheduleObj != null)
		{
			subSchedule = subScheduleObj.AddComponent<BsGUISubSchedule>();
			subSchedule.Initialize(mainCamera.GetComponent<Camera>());
		}
		return subSchedule;
	}

	public BsGUISubItemList GetSubItemListIncetance()
	{
		if (subItemList == null && subItemListObj != null)
		{
			subItemList = subItemListObj.AddComponent<BsGUISubItemList>();
			subItemList.Initialize(mainCamera.GetComponent<Camera>());
		}
		return subItemList;
	}

	public BsGUIEventResultWindow GetEventResultIncetance()
	{
		if (eventResult == null && eventResultObj != null)
		{
			eventResult = eventResultObj.AddComponent<BsGUIEventResultWindow>();
			eventResult.Initialize();
		}
		return eventResult;
	}

	public BsGUIDungeonComplete GetDungeonCompleteIncetance()
	{
		if (dungeonComplete == null && dungeonCompleteObj != null)
		{
			dungeonComplete = dungeonCompleteObj.AddComponent<BsGUIDungeonComplete>();
			dungeonComplete.Initialize();
		}
		return dungeonComplete;
	}

	public BsGUIQuestStory GetQuestStoryIncetance()
	{
		if (questStory == null && questStoryObj != null)
		{
			questStory = questStoryObj.AddComponent<BsGUIQuestStory>();
			questStory.Initialize();
		}
		return questStory;
	}

	/// <summary>
	/// Only a call with isNew true can create this controller. Calls with the default false just
	/// return the cache, which stays null until such a call has happened, so ProjectUpdate never
	/// creates it.
	/// </summary>
	public BsGUICongratulation GetCongratulationIncetance(bool isNew = false)
	{
		if (isNew && congratulation == null && congratulationObj != null)
		{
			congratulation = congratulationObj.AddComponent<BsGUICongratulation>();
			congratulation.Initialize();
		}
		return congratulation;
	}

	/// <summary>
	/// Follows the same isNew rule as GetCongratulationIncetance.
	/// </summary>
	public BsGUIEndCongratulation GetEndCongratulationIncetance(bool isNew = false)
	{
		if (isNew && endCongratulation == null && endCongratulationObj != null)
		{
			endCongratulation = endCongratulationObj.AddComponent<BsGUIEndCongratulation>();
			endCongratulation.Initialize();
		}
		return endCongratulation;
	}

	/// <summary>
	/// Creates the prove-related windows it drives; the ranking window's getter in turn creates the
	/// prove deck controller.
	/// </summary>
	public BsGUILeftProve GetLeftProveIncetance()
	{
		if (leftProve == null && leftProveObj != null)
		{
			leftProve = leftProveObj.AddComponent<BsGUILeftProve>();
			leftProve.Initialize(phaseManager, GetChallengeGetWindowIncetance(), GetChallengeItemListIncetance(), GetProveHiScoreIncetance(), GetProveRankingIncetance(), GetProveRankItemIncetance());
		}
		return leftProve;
	}

	public BsGUIChallengeGetWindow GetChallengeGetWindowIncetance()
	{
		if (challengeGetWindow == null && challengeGetWindowObj != null)
		{
			challengeGetWindow = challengeGetWindowObj.AddComponent<BsGUIChallengeGetWindow>();
			challengeGetWindow.Initialize();
		}
		return challengeGetWindow;
	}

	public BsGUIChallengeItemList GetChallengeItemListIncetance()
	{
		if (challengeItemList == null && challengeItemListObj != null)
		{
			challengeItemList = challengeItemListObj.AddComponent<BsGUIChallengeItemList>();
			challengeItemList.Initialize(mainCamera.GetComponent<Camera>());
		}
		return challengeItemList;
	}

	public BsGUIProveDeck GetProveDeckIncetance()
	{
		if (proveDeck == null && proveDeckObj != null)
		{
			proveDeck = proveDeckObj.AddComponent<BsGUIProveDeck>();
			proveDeck.Initialize();
		}
		return proveDeck;
	}

	public BsGUIProveHiScore GetProveHiScoreIncetance()
	{
		if (proveHiScore == null && proveHiScoreObj != null)
		{
			proveHiScore = proveHiScoreObj.AddComponent<BsGUIProveHiScore>();
			proveHiScore.Initialize(phaseManager);
		}
		return proveHiScore;
	}

	public BsGUIProveRanking GetProveRankingIncetance()
	{
		if (proveRanking == null && proveRankingObj != null)
		{
			proveRanking = proveRankingObj.AddComponent<BsGUIProveRanking>();
			proveRanking.Initialize(mainCamera.GetComponent<Camera>(), GetProveDeckIncetance());
		}
		return proveRanking;
	}

	public BsGUIProveRankItem GetProveRankItemIncetance()
	{
		if (proveRankItem == null && proveRankItemObj != null)
		{
			proveRankItem = proveRankItemObj.AddComponent<BsGUIProveRankItem>();
			proveRankItem.Initialize(mainCamera.GetComponent<Camera>());
		}
		return proveRankItem;
	}

	/// <summary>
	/// Event page and window pairs: the page receives its window, and the window receives method
	/// groups bound to the page (BossCallRequest, DispUpdate, DispUpdateBoss). Because each field
	/// is assigned before Initialize, calling either getter first ends with both created and the
	/// back reference resolved from the cache.
	/// </summary>
	public BsGUIEventPageInvasion GetEventInvasionIncetance()
	{
		if (eventInvasion == null && eventInvasionObj != null)
		{
			eventInvasion = eventInvasionObj.AddComponent<BsGUIEventPageInvasion>();
			eventInvasion.Initialize(phaseManager, GetEventWindowInvasionIncetance(), GetBgAnimeIncetance());
		}
		return eventInvasion;
	}

	/// <summary>
	/// If this runs first, the page is created during the first GetEventInvasionIncetance call
	/// here, and the page's own call back to this getter returns this window from the cache.
	/// </summary>
	public BsGUIEventWindowInvasion GetEventWindowInvasionIncetance()
	{
		if (eventWindowInvasion == null && eventWindowInvasionObj != null)
		{
			eventWindowInvasion = eventWindowInvasionObj.AddComponent<BsGUIEventWindowInvasion>();
			eventWindowInvasion.Initialize(phaseManager, GetEventInvasionIncetance().BossCallRequest, GetEventInvasionIncetance().DispUpdate, GetEventInvasionIncetance().DispUpdateBoss);
		}
		return eventWindowInvasion;
	}

	public BsGUIEventPageSeparate GetEventSeparateIncetance()
	{
		if (eventSeparate == null && eventSeparateObj != null)
		{
			eventSeparate = eventSeparateObj.AddComponent<BsGUIEventPageSeparate>();
			eventSeparate.Initialize(phaseManager, GetEventWindowSeparateIncetance());
		}
		return eventSeparate;
	}

	/// <summary>
	/// Besides the page callbacks, also receives the event result window, whose object exists only
	/// in the normal mode.
	/// </summary>
	public BsGUIEventWindowSeparate GetEventWindowSeparateIncetance()
	{
		if (eventWindowSeparate == null && eventWindowSeparateObj != null)
		{
			eventWindowSeparate = eventWindowSeparateObj.AddComponent<BsGUIEventWindowSeparate>();
			eventWindowSeparate.Initialize(phaseManager, GetEventResultIncetance(), GetEventSeparateIncetance().DispUpdate, GetEventSeparateIncetance().ReturnRequest);
		}
		return eventWindowSeparate;
	}

	public BsGUIEventPagePreRaid GetEventPreRaidIncetance()
	{
		if (eventPreRaid == null && eventPreRaidObj != null)
		{
			eventPreRaid = eventPreRaidObj.AddComponent<BsGUIEventPagePreRaid>();
			eventPreRaid.Initialize(phaseManager, GetEventWindowPreRaidIncetance(), GetStaminaWindowCheckIncetance());
		}
		return eventPreRaid;
	}

	public BsGUIEventWindowPreRaid GetEventWindowPreRaidIncetance()
	{
		if (eventWindowPreRaid == null && eventWindowPreRaidObj != null)
		{
			eventWindowPreRaid = eventWindowPreRaidObj.AddComponent<BsGUIEventWindowPreRaid>();
			eventWindowPreRaid.Initialize(phaseManager, mainCamera.GetComponent<Camera>());
		}
		return eventWindowPreRaid;
	}

	/// <summary>
	/// Guild raid follows the same pairing: the window gets the page's BossCallRequest, and the
	/// page gets the window and the stamina check.
	/// </summary>
	public BsGUIEventPageGuildRaid GetEventGuildRaidIncetance()
	{
		if (eventGuildRaid == null && eventGuildRaidObj != null)
		{
			eventGuildRaid = eventGuildRaidObj.AddComponent<BsGUIEventPageGuildRaid>();
			eventGuildRaid.Initialize(phaseManager, GetEventWindowGuildRaidIncetance(), GetStaminaWindowCheckIncetance());
		}
		return eventGuildRaid;
	}

	public BsGUIEventWindowGuildRaid GetEventWindowGuildRaidIncetance()
	{
		if (eventWindowGuildRaid == null && eventWindowGuildRaidObj != null)
		{
			eventWindowGuildRaid = eventWindowGuildRaidObj.AddComponent<BsGUIEventWindowGuildRaid>();
			eventWindowGuildRaid.Initialize(phaseManager, mainCamera.GetComponent<Camera>(), GetEventGuildRaidIncetance().BossCallRequest);
		}
		return eventWindowGuildRaid;
	}

	public BsGUIEventPageChallenge GetEventChallengeIncetance()
	{
		if (eventChallenge == null && eventChallengeObj != null)
		{
			eventChallenge = eventChallengeObj.AddComponent<BsGUIEventPageChallenge>();
			eventChallenge.Initialize(phaseManager, GetEventWindowChallengeIncetance());
		}
		return eventChallenge;
	}

	public BsGUIEventWindowChallenge GetEventWindowChallengeIncetance()
	{
		if (eventWindowChallenge == null && eventWindowChallengeObj != null)
		{
			eventWindowChallenge = eventWindowChallengeObj.AddComponent<BsGUIEventWindowChallenge>();
			eventWindowChallenge.Initialize(phaseManager, mainCamera.GetComponent<Camera>());
		}
		return eventWindowChallenge;
	}

	/// <summary>
	/// Tower chain: the quest list creates the left panel, which creates the quest detail and the
	/// tower window.
	/// </summary>
	public BsGUITowerQuestList GetTowerQuestListIncetance()
	{
		if (towerQuestList == null && towerQuestListObj != null)
		{
			towerQuestList = towerQuestListObj.AddComponent<BsGUITowerQuestList>();
			towerQuestList.Initialize(phaseManager, mainCamera.GetComponent<Camera>(), GetLeftTowerIncetance());
		}
		return towerQuestList;
	}

	public BsGUILeftTower GetLeftTowerIncetance()
	{
		if (leftTower == null && leftTowerObj != null)
		{
			leftTower = leftTowerObj.AddComponent<BsGUILeftTower>();
			leftTower.Initialize(phaseManager, GetQuestDetailIncetance(), GetTowerWindowIncetance());
		}
		return leftTower;
	}

	public BsGUITowerWindow GetTowerWindowIncetance()
	{
		if (towerWindow == null && towerWindowObj != null)
		{
			towerWindow = towerWindowObj.AddComponent<BsGUITowerWindow>();
			towerWindow.Initialize(mainCamera.GetComponent<Camera>(), phaseManager);
		}
		return towerWindow;
	}

	public BsGUIPVPTop GetPVPTopIncetance()
	{
		if (pvpTop == null && pvpTopObj != null)
		{
			pvpTop = pvpTopObj.AddComponent<BsGUIPVPTop>();
			pvpTop.Initialize(mainCamera.GetComponent<Camera>(), phaseManager, GetPVPWindowIncetance(), GetStaminaWindowCheckIncetance());
		}
		return pvpTop;
	}

	/// <summary>
	/// ProjectUpdate does not use this getter; it reaches the component by object name instead.
	/// </summary>
	public BsGUIPvPItemGet GetPVPItemGetIncetance()
	{
		if (pvpItemGet == null && pvpItemGetObj != null)
		{
			pvpItemGet = pvpItemGetObj.AddComponent<BsGUIPvPItemGet>();
			pvpItemGet.Initialize();
		}
		return pvpItemGet;
	}

	public BsGUIPVPFriendList GetPVPFriendListIncetance()
	{
		if (pvpFriendList == null && pvpFriendListObj != null)
		{
			pvpFriendList = pvpFriendListObj.AddComponent<BsGUIPVPFriendList>();
			pvpFriendList.Initialize(mainCamera.GetComponent<Camera>(), phaseManager, GetPVPWindowIncetance());
		}
		return pvpFriendList;
	}

	public BsGUIPVPDeck GetPVPDeckIncetance()
	{
		if (pvpDeck == null && pvpDeckObj != null)
		{
			pvpDeck = pvpDeckObj.AddComponent<BsGUIPVPDeck>();
			pvpDeck.Initialize(phaseManager, GetDeckSelectIncetance(), GetPVPWindowIncetance());
		}
		return pvpDeck;
	}

	/// <summary>
	/// The PvP top, friend list and deck controllers each receive this same window instance.
	/// </summary>
	public BsGUIPVPWindow GetPVPWindowIncetance()
	{
		if (pvpWindow == null && pvpWindowObj != null)
		{
			pvpWindow = pvpWindowObj.AddComponent<BsGUIPVPWindow>();
			pvpWindow.Initialize(mainCamera.GetComponent<Camera>(), phaseManager);
		}
		return pvpWindow;
	}

	/// <summary>
	/// Click handler for the tutorial overlay; it does nothing outside TD_3rdBattle. Tracing from
	/// -1: the first call shows tutorialText[0] and the second shows tutorialText[1]. The third
	/// (index 2) reveals BlackOver_menu and hides Window_info and BlackOver. The fourth hides the
	/// whole overlay, and later calls keep counting and hide it again.
	/// </summary>
	public void SetTutorialNextText(GameObject obj = null)
	{
		if (DataManager.GetUserData().TutorialNo != UserData.TutorialData.TD_3rdBattle)
		{
			return;
		}
		tutorialTextNum++;
		// Any index outside the text array ends the text phase; what happens next depends on
		// whether the menu overlay is already showing.
		if (tutorialTextNum < 0 || tutorialTextNum >= tutorialText.Length)
		{
			if (!tutorialObj.transform.Find("BlackOver_menu").gameObject.activeSelf)
			{
				tutorialObj.transform.Find("BlackOver_menu").gameObject.SetActive(value: true);
				tutorialObj.transform.Find("Window_info").gameObject.SetActive(value: false);
				tutorialObj.transform.Find("BlackOver").gameObject.SetActive(value: false);
			}
			else
			{
				tutorialObj.SetActive(value: false);
			}
		}
		else
		{
			(ProjectUtil.findObj(tutorialObj.transform, "txt_window_info") as Transform).GetComponent<UILabel>().text = tutorialText[tutorialTextNum];
			tutorialObj.SetActive(value: true);
		}
	}

	/// <summary>
	/// Checks jump requests in a fixed priority order and returns the first match, or NONE. A
	/// nonzero deck-select jump scene wins over everything, then come event display, left prove,
	/// each event page, PvP shop, PvP miko, common texture and mode select. Several branches also
	/// set the shop category on CmnWindow and disable the event display's webview.
	/// </summary>
	public BsConstans.JUMP_SCENE GetJumpScene()
	{
		BsConstans.JUMP_SCENE result = BsConstans.JUMP_SCENE.NONE;
		if (GetDeckSelectIncetance().JumpScene != 0)
		{
			result = GetDeckSelectIncetance().JumpScene;
		}
		else if (GetEventDispIncetance() != null && GetEventDispIncetance().IsJumpRequest)
		{
			// An event-display request maps to the event gacha and turns that display's webview
			// off.
			result = BsConstans.JUMP_SCENE.EVENT_GACHA;
			GetEventDispIncetance().IsDisableWebview = true;
		}
		else if (GetLeftProveIncetance() != null && GetLeftProveIncetance().IsJumpRequest)
		{
			// A prove-panel request goes to the shop with a fixed category id.
			result = BsConstans.JUMP_SCENE.SHOP;
			GetEventDispIncetance().IsDisableWebview = true;
			CmnWindow.GetInstance().mJumpShopCategoryId = 4;
		}
		else if (GetEventInvasionIncetance() != null && GetEventInvasionIncetance().IsJumpRequest)
		{
			// Invasion shop jumps take the category from the current event's shopId.
			result = BsConstans.JUMP_SCENE.SHOP;
			GetEventDispIncetance().IsDisableWebview = true;
			CmnWindow.GetInstance().mJumpShopCategoryId = DataManager.GetAllEventData().GetEventData().shopId;
		}
		else if (GetEventPreRaidIncetance() != null && GetEventPreRaidIncetance().IsJumpRequest)
		{
			// The pre-raid page's request goes to the guild raid scene when the phase manager is
			// set up for a guild raid, and otherwise to the event shop.
			if (phaseManager.IsForGuildRaid)
			{
				result = BsConstans.JUMP_SCENE.GUILD_RAID;
			}
			else
			{
				result = BsConstans.JUMP_SCENE.SHOP;
				GetEventDispIncetance().IsDisableWebview = true;
				CmnWindow.GetInstance().mJumpShopCategoryId = DataManager.GetAllEventData().GetEventData().shopId;
			}
		}
		else if (GetEventGuildRaidIncetance() != null && GetEventGuildRaidIncetance().IsJumpRequest)
		{
			// Mirror of the pre-raid case: a guild raid page request goes to pre-raid when the
			// phase manager flags it. Otherwise it goes to the shop, and this shop branch leaves
			// the webview flag unchanged.
			if (phaseManager.IsForPreRaid)
			{
				result = BsConstans.JUMP_SCENE.PRE_RAID;
			}
			else
			{
				result = BsConstans.JUMP_SCENE.SHOP;
				CmnWindow.GetInstance().mJumpShopCategoryId = DataManager.GetAllEventData().GetEventData().shopId;
			}
		}
		else if (GetEventChallengeIncetance() != null && GetEventChallengeIncetance().IsJumpRequest)
		{
			result = BsConstans.JUMP_SCENE.SHOP;
			GetEventDispIncetance().IsDisableWebview = true;
			CmnWindow.GetInstance().mJumpShopCategoryId = DataManager.GetAllEventData().GetEventData().shopId;
		}
		else if (GetPVPTopIncetance() != null && GetPVPTopIncetance().IsJumpRequest)
		{
			// The PvP shop takes its category from the PvP manager's shop id and also leaves the
			// webview flag unchanged.
			result = BsConstans.JUMP_SCENE.SHOP;
			CmnWindow.GetInstance().mJumpShopCategoryId = DataManager.GetQuestPvpManager().GetShopId();
		}
		else if (GetPVPTopIncetance() != null && GetPVPTopIncetance().IsJumpRequestMiko)
		{
			// A separate PvP request moves to the miko selector.
			result = BsConstans.JUMP_SCENE.MIKO_SELECTOR;
		}
		else if (GetCmnTextureIncetance() != null && GetCmnTextureIncetance().IsJumpRequest)
		{
			result = BsConstans.JUMP_SCENE.GUILD_RANKING;
		}
		else if (GetModeSelectIncetance() != null && GetModeSelectIncetance().IsJumpRequest)
		{
			result = BsConstans.JUMP_SCENE.MELMEL_SEARCH;
		}
		// The event display's request is cleared whichever branch matched, so one call consumes
		// it; this method does not clear the other controllers' request flags.
		if (GetEventDispIncetance() != null)
		{
			GetEventDispIncetance().IsJumpRequest = false;
		}
		return result;
	}

	/// <summary>
	/// Shows or hides the full-screen Collision object from the window hierarchy, which starts
	/// hidden.
	/// </summary>
	public void SetAllCollision(bool isActive)
	{
		allColliObj.SetActive(isActive);
	}

	/// <summary>
	/// Shows or hides the mark_guildmulti object, looked up by name under rootObj.
	/// </summary>
	public void SetGuildMulti(bool isDisp)
	{
		(ProjectUtil.findObj(rootObj.transform, "mark_guildmulti") as Transform).gameObject.SetActive(isDisp);
	}
}
