/*
 * Drives the quest-select scene as a state machine over BsConstans.BS_PHASE, remembering what the
 * player has chosen (category, chapter, quest, helper, deck, class) for the next scene to read.
 * Initialize must run first: it stores the GUI manager and the downloaded quest, character, miko
 * and deck data, and lays out the multi-deck grid. The Start* methods record a choice, load data
 * into the matching GUI, and then call RequestPhaseJump, which hides the old phase's GUI, shows
 * the new one and swaps the background. ReturnPhase goes back one step, picking the earlier phase
 * from the current phase and category. FinishAllPhase and GoScenario end the flow in phase END.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

///<summary>
/// クエスト選択シーンの処理遷移
///</summary>
public class BsPhaseManager
{
	/// <summary>
	/// Decks per job in the multi-deck grid; Initialize builds deckMultiMax&gt;&gt;1 job rows,
	/// which is 3 rows of 6 decks.
	/// </summary>
	public const int deckMultiMax = 6;
	/// <summary>
	/// Current phase, set by RequestPhaseJump. ReturnPhase also sets it straight to END when
	/// leaving the scene, which skips the GUI hide/show and background steps.
	/// </summary>
	private BsConstans.BS_PHASE phase;
	private BsGUIManager guiManager;
	private AllQuestData allQuestData;
	private Dictionary<int, CharData> charList;
	private List<BsFriendData> friendList;
	private List<BsFriendData> guildMemberList;
	private Dictionary<int, SceneBattleSelector.MikoInfo> mikoList;
	private IList<UserDeck> deckList;
	/// <summary>
	/// Used in place of deckList by GetDeckData while the selected category is PROVE.
	/// </summary>
	private IList<UserDeck> deckProveList;
	private IList<UserDeckPvp> deckPvpList;
	/// <summary>
	/// Grid indexed as [deckJob][deckId - 1]. Every slot exists after Initialize, so a valid index
	/// never finds a missing deck.
	/// </summary>
	private List<List<UserDeckMulti>> deckMultiList;

	private BsConstans.QUEST_CATEGORY selectedCategory;
	private bool  selectedIsMaster;
	private bool selectedIsSingleMulti;
	private int  selectedCharId;
	private int  selectedChapterId;
	private int  selectedQuestId;
	/// <summary>
	/// Index into friendList or guildMemberList. -1 means no helper, as set by StartProveDeckSelect
	/// and by StartDeckSelect when called with a quest id.
	/// </summary>
	private int  selectedFriendIndex;
	private int  selectedDeckIndex;
	/// <summary>
	/// Filled only by FinishAllPhase, which copies the caller's array, or set to null when no array
	/// is given.
	/// </summary>
	private int[] selectedDeckIndexArray;
	private MediumData.MATCHING_CLASS selectedClassType;
	private QUEST_MODE selectedQuestMode;
	private bool selectedIsUseBoost;
	private bool isGuildMulti;
	private bool fromGuildChat;
	private int selectedHierarchy;
	private bool selectedHierarchyFirst;
	private bool isGuildRaid;
	private bool selectedIsUseBonusAtk;
	/// <summary>
	/// Non-empty when PVP was entered from the friend list; ReturnPhase from DECK_SELECT then goes
	/// back to StartPvPFriend instead of StartPVPTop.
	/// </summary>
	private string selectedPVPFriendId;
	private bool selectedIsBossChallenge;
	private bool selectedIsTowerHelp;

	/// <summary>
	/// When true, each phase jump ends with a day-change check. The first-time tutorial windows set
	/// it false before their jump, so the check does not run alongside them.
	/// </summary>
	private bool isChangeDay;
	/// <summary>
	/// Scene to load after phase reaches END. It defaults to QUEST, and ReturnPhase switches it to
	/// HOME or GUILD.
	/// </summary>
	private CmnMenu.MENU nextScene;
	private bool isEndSceneRequest;
	private bool isForGuildRaid;
    private bool isForPreRaid;
	private FriendUserData friendData;
	private bool isDirect;
	
	#region 選択情報のGetter
	public BsConstans.BS_PHASE Phase{
		get{
			return phase;
		}
		set{
			this.phase = value;
		}
	}
	public CmnMenu.MENU NextScene{
		get{
			return nextScene;
		}
		set{
			nextScene = value;
		}
	}
	public BsConstans.QUEST_CATEGORY SelectedCategory{
		get{
			return selectedCategory;
		}
		set{
			this.selectedCategory = value;
		}
	}
	public bool SelectedIsMaster{
		get{
			return selectedIsMaster;
		}
		set{
			this.selectedIsMaster = value;
		}
	}
	public bool SelectedIsSingleMulti {
		get {
			return selectedIsSingleMulti;
		}
		set {
			this.selectedIsSingleMulti = value;
		}
	}
	public int SelectedCharId{
		get{
			return selectedCharId;
		}
		set{
			this.selectedCharId = value;
		}
	}
	public int SelectedChapterId{
		get{
			return selectedChapterId;
		}
		set{
			this.selectedChapterId = value;
		}
	}
	public int SelectedQuestId{
		get{
			return selectedQuestId;
		}
		set{
			this.selectedQuestId = value;
		}
	}
	public int SelectedFriendIndex{
		get{
			return selectedFriendIndex;
		}
		set{
			this.selectedFriendIndex = value;
		}
	}
	/// <summary>
	/// Read-only; only FinishAllPhase writes the field.
	/// </summary>
	public int[] SelectedDeckIndexArray{
		get{
			return selectedDeckIndexArray;
		}
	}
	public int SelectedDeckIndex{
		get{
			return selectedDeckIndex;
		}
	}	
	public bool SelectedIsUseBoost{
		get{
			return selectedIsUseBoost;
		}
		set{
			this.selectedIsUseBoost = value;
		}
	}
	public int SelectedHierarchy{
		get{
			return selectedHierarchy;
		}
		set{
			this.selectedHierarchy = value;
		}
	}
	public bool SelectedHierarchyFirst{
		get{
			return selectedHierarchyFirst;
		}
		set{
			this.selectedHierarchyFirst = value;
		}
	}
	/// <summary>
	/// Read-only; set by FinishAllPhase, whose class argument defaults to ATTACKER.
	/// </summary>
	public MediumData.MATCHING_CLASS SelectedClassType{
		get{
			return selectedClassType;
		}
	}
	public QUEST_MODE SelectedQuestMode{
		get{
			return selectedQuestMode;
		}
		set{
			this.selectedQuestMode = value;
		}
	}
	public bool IsGuildMulti{
		get{
			return isGuildMulti;
		}
		set{
			this.isGuildMulti = value;
		}
	}
	public bool FromGuildChat{
		get{
			return fromGuildChat;
		}
		set{
			this.fromGuildChat = value;
		}
	}
	public bool IsGuildRaid{
		get{
			return isGuildRaid;
		}
		set{
			this.isGuildRaid = value;
		}
	}
	public bool SelectedIsUseBonusAtk{
		get{
			return selectedIsUseBonusAtk;
		}
		set{
			this.selectedIsUseBonusAtk = value;
		}
	}
	public string SelectedPVPFriendId{
		get{
			return selectedPVPFriendId;
		}
		set{
			this.selectedPVPFriendId = value;
		}
	}
	public bool SelectedIsBossChallenge{
		get{
			return selectedIsBossChallenge;
		}
		set{
			this.selectedIsBossChallenge = value;
		}
	}
	public bool SelectedIsTowerHelp{
		get{
			return selectedIsTowerHelp;
		}
		set{
			this.selectedIsTowerHelp = value;
		}
	}
	public bool IsForGuildRaid{
		get{
			return isForGuildRaid;
		}
		set{
			this.isForGuildRaid = value;
		}
	}
    public bool IsForPreRaid
    {
        get
        {
            return isForPreRaid;
        }
        set
        {
            this.isForPreRaid = value;
        }
    }
	#endregion
	#region ダウンロード済みの各種リスト系Getter
	/// <summary>
	/// Array indexed by a QUEST_CATEGORY cast to int. Each entry is that category's chapter list,
	/// for example AllQuestList[(int)QUEST_CATEGORY.EVENT].
	/// </summary>
	public List<ChapterData>[] AllQuestList{
		get{
			return allQuestData.allQuestList;
		}
	}
	public Dictionary<int, CharQuestData> QuestCharList{
		get{
			return allQuestData.questCharList;
		}
	}
	public Dictionary<int, ChapterData> ChapterList{
		get{
			return allQuestData.chapterList;
		}
	}
	public Dictionary<int, QuestData> QuestList{
		get{
			return allQuestData.questList;
		}
	}
	public Dictionary<int, CharData> CharList{
		get{
			return charList;
		}
	}
	public Dictionary<int, SceneBattleSelector.MikoInfo> MikoList{
		get{
			return mikoList;
		}
	}
	public List<List<UserDeckMulti>> DeckMultiList{
		get{
			return deckMultiList;
		}
	}
	public IList<UserDeckPvp> DeckPvpList{
		get{
			return deckPvpList;
		}
	}
	#endregion
	public bool IsChangeDay{
		get{return isChangeDay;}
		set{isChangeDay = value;}
	}
	public bool IsEndSceneRequest{
		get{return isEndSceneRequest;}
		set{isEndSceneRequest = value;}
	}

	public FriendUserData FriendData
	{
		get { return friendData; }
		set { friendData = value; }
	}
	
	public bool IsDirect
	{
		get { return isDirect; }
		set { isDirect = value; }
	}

	/// <summary>
	/// BsPhaseManager初期化
	/// </summary>
	/// <param name="inGuiManager">Incetanceが格納されているGUIManager</param>
	/// <param name="inAllQuestData">取得済みのクエストデータ</param>
	/// <param name="inDeckList">取得済みのデッキデータ</param>
	public void Initialize(
				BsGUIManager   inGuiManager,
				AllQuestData   inAllQuestData,
				Dictionary<int, CharData> inCharList,
				Dictionary<int, SceneBattleSelector.MikoInfo> inMikoList,
				IList<UserDeck> inDeckList,
				IList<UserDeck> inDeckProveList,
				IList<UserDeckMulti> inDeckMultiList,
				IList<UserDeckPvp> inDeckPvpList
			){

		// Starting in START means the first RequestPhaseJump hides nothing, because START has no
		// hide case.
		this.phase       = BsConstans.BS_PHASE.START;
		guiManager       = inGuiManager;
		allQuestData     = inAllQuestData;
		charList		= inCharList;
		mikoList		= inMikoList;
		deckList		= inDeckList;
		deckProveList	= inDeckProveList;
		deckPvpList		= inDeckPvpList;
		
		// Sets up a full 3×6 grid of placeholder decks first, then overwrites the slots the server
		// sent, so lookups never meet a gap.
		IList<UserDeckMulti> inMultiList = inDeckMultiList;
		deckMultiList = new List<List<UserDeckMulti>>();
		// Shift binds tighter than <, so this runs for i = 0, 1, 2 (6 >> 1 = 3 job rows).
		for(int i=0;i<BsPhaseManager.deckMultiMax>>1;i++){
			List<UserDeckMulti> jobList = new List<UserDeckMulti>();
			for(int u=0;u<BsPhaseManager.deckMultiMax;u++){
				UserDeckMulti udm = new UserDeckMulti();
				udm.deckJob = i;
				udm.deckId = u+1;
				udm.name = "dummy";
				// Placeholder deck: the first character in slot 0, no second character and no
				// mediums, named "dummy", with deckId numbered from 1.
				udm.charaId[0] = DataManager.GetFirstCharaId();
				udm.charaId[1] = 0x00;
				udm.mediumId[0] = udm.mediumId[1] = 0x00;
				udm.leaderIndex = 0;
				jobList.Add(udm);
			}
			deckMultiList.Add(jobList);
		}
		// A deck with deckJob 2 and deckId 4 replaces slot [2][3]. deckJob must be 0–2 and deckId
		// 1–6, or the list indexer throws. Each deck is copied through the UserDeckMulti
		// constructor before it is stored.
		foreach(UserDeckMulti udm in inMultiList){
			deckMultiList[udm.deckJob][udm.deckId-1] = new UserDeckMulti(udm);
		}
		
		//選択肢の初期化
		selectedCategory	= BsConstans.QUEST_CATEGORY.STORY;
		// Unlike ClearSelected, this also resets the PVP friend id and the tower-help flag, but it
		// does not touch quest mode, boost or bonus attack.
		selectedIsMaster	= false;
		selectedIsSingleMulti = false;
		selectedCharId		= 0;
		selectedChapterId	= 0;
		selectedQuestId		= 0;
		selectedFriendIndex	= 0;
		selectedDeckIndex	= 0;
		selectedClassType   = MediumData.MATCHING_CLASS.ATTACKER;
		selectedPVPFriendId = string.Empty;
		selectedIsBossChallenge = false;
		selectedIsTowerHelp = false;

		// Event and guild flags start off, so later branches such as StartFriendList take the
		// normal helper path until a caller sets them.
		nextScene = CmnMenu.MENU.QUEST;
		isEndSceneRequest = false;
		//イベントの初期化
		isGuildMulti = false;
		isGuildRaid  = false;
        isForPreRaid = false;
		isForGuildRaid = false;

		friendData = null;
		isDirect = false;
	}


	#region Start系の処理

	//フェーズの変更を要求する
	//1. 各GUIのSetActiveを呼んでGUIの生成/削除を行い
	//2. 現在のフェーズを変更する
	private void RequestPhaseJump(BsConstans.BS_PHASE inPhase){
		
		// Jumping to the current phase does nothing at all: no GUI refresh, no background change
		// and no day-change check.
		if(phase == inPhase)	return;
		
		// Captured before phase is overwritten, so SetBgDisp receives the phase being left as its
		// "before" argument.
		BsConstans.BS_PHASE nextPhase = phase;
		
		//Hide Phase
		switch(phase){
			// Phases without a case here, START and END among them, have no GUI to hide.
			default:{
				break;
			}
			case BsConstans.BS_PHASE.MODE_SELECT:{
				guiManager.GetModeSelectIncetance().SetActive(false, true);
				break;
			}
			case BsConstans.BS_PHASE.MASTER_SELECT:{
				guiManager.GetMasterSelectIncetance().SetActive(false, true);
				break;
			}
			case BsConstans.BS_PHASE.CHAR_SELECT:{
				guiManager.GetCharListIncetance().SetActive(false, true);
				break;
			}
			case BsConstans.BS_PHASE.CHAPTER_LIST:{
				guiManager.GetChapterListIncetance().SetActive(false, true);
				break;
			}
			case BsConstans.BS_PHASE.EVENT_PAGE:{
				// The event GUI depends on the live event type. If the type changes between show
				// and hide, a different panel would be hidden than the one shown.
				switch(DataManager.GetEventData().eventType){
				case	EventData.Type.INVASION: 	{guiManager.GetEventInvasionIncetance().SetActive(false, true);break;}
				case	EventData.Type.SEPARATE:	{guiManager.GetEventSeparateIncetance().SetActive(false, true);break;}
				case	EventData.Type.RAID:		{ guiManager.GetEventPreRaidIncetance().SetActive(false, true); break; }
				case	EventData.Type.CHALLENGE:	{ guiManager.GetEventChallengeIncetance().SetActive(false, true); break; }
				}
				break;
			}
			case BsConstans.BS_PHASE.QUEST_LIST:{
				guiManager.GetQuestListIncetance().SetActive(false,true);
				// The quest detail panel is only hidden when leaving, never shown on entry. Its
				// second argument is false here, unlike every other hide call.
				guiManager.GetQuestDetailIncetance().SetActive(false,false);
				break;
			}
			case BsConstans.BS_PHASE.FRIEND_LIST:{
				guiManager.GetFriendListIncetance().SetActive(false,true);
				// Closes any open detail view, so returning to this phase starts on the plain
				// list.
				guiManager.GetFriendListIncetance().IsDetail = false;
				break;
			}
			case BsConstans.BS_PHASE.DECK_SELECT:{
				guiManager.GetDeckSelectIncetance().SetActive(false,true);
				guiManager.GetDeckSelectIncetance().IsDetail = false;
				// In PVP the deck screen has an extra overlay, which is hidden and shown together
				// with the deck panel.
				if(selectedCategory == BsConstans.QUEST_CATEGORY.PVP){
					guiManager.GetPVPDeckIncetance().SetActive(false, true);
				}
				break;
			}
			case BsConstans.BS_PHASE.GUILD_TOWER:{
				guiManager.GetTowerQuestListIncetance().SetActive(false, true);
				guiManager.GetQuestDetailIncetance().SetActive(false, false);
				break;
			}
			case BsConstans.BS_PHASE.GUILD_RAID:{
				guiManager.GetEventGuildRaidIncetance().SetActive(false, true);
				break;
			}
			case BsConstans.BS_PHASE.PVP_TOP:{
				guiManager.GetPVPTopIncetance().SetActive(false);
				break;
			}
			case BsConstans.BS_PHASE.PVP_FRIEND: {
				guiManager.GetPVPFriendListIncetance().SetActive(false, true);
				break;
			}
		}
		// The new phase is set between hiding and showing, so the show switch and SetBgDisp both
		// see the new value.
		phase = inPhase;
		
		//Show Phase
		switch(phase){
			// Entering END or START shows nothing. The scene's exit is left to whoever watches
			// Phase and NextScene.
			default:{
				break;
			}
			case BsConstans.BS_PHASE.MODE_SELECT:{
				guiManager.GetModeSelectIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.MASTER_SELECT:{
				guiManager.GetMasterSelectIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.CHAR_SELECT:{
				guiManager.GetCharListIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.CHAPTER_LIST:{
				guiManager.GetChapterListIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.EVENT_PAGE:{
				switch(DataManager.GetEventData().eventType){
				case	EventData.Type.INVASION: 	{guiManager.GetEventInvasionIncetance().SetActive(true, true);break;}
				case	EventData.Type.SEPARATE:	{guiManager.GetEventSeparateIncetance().SetActive(true, true);break;}
				case	EventData.Type.RAID:		{ guiManager.GetEventPreRaidIncetance().SetActive(true, true); break; }
				case	EventData.Type.CHALLENGE:	{ guiManager.GetEventChallengeIncetance().SetActive(true, true); break; }
				}
				break;
			}
			// Only the list is shown; the detail panel opens separately and ReturnPhase folds it
			// first.
			case BsConstans.BS_PHASE.QUEST_LIST:{
				guiManager.GetQuestListIncetance().SetActive(true, true);
				break;
			}			
			case BsConstans.BS_PHASE.FRIEND_LIST:{
				guiManager.GetFriendListIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.DECK_SELECT:{
				guiManager.GetDeckSelectIncetance().SetActive(true, true);
				if(selectedCategory == BsConstans.QUEST_CATEGORY.PVP){
					guiManager.GetPVPDeckIncetance().SetActive(true, true);
				}
				break;
			}
			case BsConstans.BS_PHASE.GUILD_TOWER:{
				guiManager.GetTowerQuestListIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.GUILD_RAID:{
				guiManager.GetEventGuildRaidIncetance().SetActive(true, true);
				break;
			}
			case BsConstans.BS_PHASE.PVP_TOP:{
				guiManager.GetPVPTopIncetance().SetActive(true);
				break;
			}
			case BsConstans.BS_PHASE.PVP_FRIEND: {
				guiManager.GetPVPFriendListIncetance().SetActive(true, true );
				break;
			}
		}

		//背景を変更する
		SetBgDisp(selectedCategory, nextPhase, phase);
		
		// The check runs after the new GUI is up, on every real phase change while isChangeDay is
		// true.
		if(isChangeDay){
			NetworkManager.GetInstance().CheckChangeDay();
		}
	}

	//モード選択画面を開く
	public void StartModeSelect(){
		// Drops any pickup target so that mode selection, and the lists opened after it, start
		// without a preselected chapter or quest.
		BsStatics.ClearPickup();
		//フェーズ変更
		RequestPhaseJump(BsConstans.BS_PHASE.MODE_SELECT);

		//変数の初期化
		ClearSelected();
		
		//次のシーンを初期化
		nextScene = CmnMenu.MENU.QUEST;
	}


	//マスター選択画面を開く
	public void StartMasterSelect(){

		//チュートリアル戦闘用処理
		selectedCategory = BsConstans.QUEST_CATEGORY.MULTI;
		//Cmnwindowを開く
		if(selectedCategory == BsConstans.QUEST_CATEGORY.MULTI) {
			// Shows the first-multi tutorial window once. The tutorial is marked finished at once,
			// so later calls skip it.
			if(!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstMulti120)) {
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.MULTI_TUTORIAL);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstMulti120);
				isChangeDay = false;
			}

		}
		//フェーズ変更
		RequestPhaseJump(BsConstans.BS_PHASE.MASTER_SELECT);

	}
	
	//キャラ選択画面を開く
	public void StartCharSelect(){
		BsStatics.ClearPickup();
		// StartCharSelect always forces category CHAR, so ReturnPhase from CHAPTER_LIST will come
		// back here.
		selectedCategory = BsConstans.QUEST_CATEGORY.CHAR;

		//選択中のキャラに対象を合わせる
		guiManager.GetCharListIncetance().StartCurrentCharId = selectedCharId;
		//データを入れてsetactiveを呼ぶ
		guiManager.GetCharListIncetance().SetData();
		
		//フェーズ変更
		RequestPhaseJump(BsConstans.BS_PHASE.CHAR_SELECT);
	}

	//章リストのフェーズに投げる
	public void StartChapterList(BsConstans.QUEST_CATEGORY inCategory, int inCharId = 0, bool inMaster = false, bool isSingleMulti = false) {
		// Stores the category and the parent ids first, because the parameterless overload and its
		// GUI read them from this object.
		selectedCategory = inCategory;
		selectedCharId = inCharId;
		selectedIsMaster = inMaster;
		selectedIsSingleMulti = isSingleMulti;
		
		//カテゴリと親IDを入れた上で章リストのスタートを呼ぶ
		StartChapterList();
	}

	public void StartChapterList(){
		// A pickupQuestChapterId of -1 means there is no pickup, so the chapter list keeps its own
		// starting position.
		if(BsStatics.pickupQuestChapterId != -1){
			//選択中のチャプターに対象を合わせる
			guiManager.GetChapterListIncetance().StartCurrentChapterId = BsStatics.pickupQuestChapterId;
		}

		//データをセットしてチャプターリストフェーズへ
		guiManager.GetChapterListIncetance().SetData(BsStatics.pickupQuestId);
		// DUNGEON, SUB and PROVE each show their own first-time tutorial window once, before the
		// jump.
		if(selectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON){
			if(!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstDungeon)){
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true,CmnWindowInfoOpen.NOW_SCENE.DUNGEON);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstDungeon);
				isChangeDay = false;
			}
		}
		else if(selectedCategory == BsConstans.QUEST_CATEGORY.SUB)
		{
			if(!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstSubQuest))
			{
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.SUBQUEST);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstSubQuest);
				isChangeDay = false;
			}
		}
		else if(selectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
		{
			if(!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstProve))
			{
				CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PROVE);
				DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstProve);
				isChangeDay = false;
			}
			
		}
		// A PROVE chapter skips QUEST_LIST: StartProveDeckSelect goes from this list straight to
		// deck select.
		RequestPhaseJump(BsConstans.BS_PHASE.CHAPTER_LIST);
	}	
	
	public void StartEventPage(){
		selectedCategory = BsConstans.QUEST_CATEGORY.EVENT;
		RequestPhaseJump(BsConstans.BS_PHASE.EVENT_PAGE);
	}
	
	//クエストリストを開くにはchapterIdを指定する
	public void StartQuestList(int inId){
		// The empty branch keeps the pickup only if the picked-up quest exists and lies in the
		// requested chapter; any other case clears it.
		if(allQuestData.questList.ContainsKey(BsStatics.pickupQuestId) && inId == allQuestData.questList[BsStatics.pickupQuestId].chapter.chapterId) { 
		}else{
			BsStatics.ClearPickup();
		}
		
		selectedChapterId = inId;
		StartQuestList(false);
	}
	
	public void StartEventQuestList(){
		if(allQuestData.questList.ContainsKey(BsStatics.pickupQuestId) && allQuestData.questList[BsStatics.pickupQuestId].chapter.category == BsConstans.QUEST_CATEGORY.EVENT) { 
		}else{
			BsStatics.ClearPickup();
		}
		
		selectedCategory = BsConstans.QUEST_CATEGORY.EVENT;
		
		// Picks the first open event chapter in list order. If none is open, selectedChapterId
		// keeps its previous value.
		List<ChapterData> eventChapterList = AllQuestList[(int)BsConstans.QUEST_CATEGORY.EVENT];
		for(int i=0; i<eventChapterList.Count; i++){
			if(eventChapterList[i].IsOpen()){
				selectedChapterId = eventChapterList[i].chapterId;
				break;
			}
		}
				
		StartQuestList(false);
	}
	
	//クエストリストを開く
	public void StartQuestList(bool isLastQuest = false){

		// A pickup quest takes priority over the last played quest. When neither applies, the
		// list's own StartCurrentQuestId is left as it was.
		if(BsStatics.pickupQuestId != -1){
			//選択中のクエストに対象を合わせる
			guiManager.GetQuestListIncetance().StartCurrentQuestId = BsStatics.pickupQuestId;
		}else if (isLastQuest == true){
			//前回選択したクエストを開く場合
			guiManager.GetQuestListIncetance().StartCurrentQuestId = BsStatics.lastQuestId;
		}
		
		//データをセットしてクエストリストフェーズへ
		guiManager.GetQuestListIncetance().SetData(BsStatics.pickupQuestId);
		
		RequestPhaseJump(BsConstans.BS_PHASE.QUEST_LIST);
	}
	
	//フレンドリストを開く
	public void StartFriendList(int inId, int inHierarchy = 0, bool isFirst = false){
		//走破率の処理の為selectedを保持しておく
		selectedQuestId = inId;
		selectedHierarchy = inHierarchy;
		selectedHierarchyFirst = isFirst;
		if( selectedIsBossChallenge ){
			// A boss challenge enters without a chapter choice, so the chapter is taken from the
			// quest. The quest id must be a QuestList key.
			selectedChapterId = QuestList[selectedQuestId].chapter.chapterId;
		}
		
		// The pickup is kept only when it is the quest just chosen.
		if(BsStatics.pickupQuestId == selectedQuestId) { 
		}else{
			BsStatics.ClearPickup();
		}
		
		StartFriendList();
	}
	
	//フレンドリストを開く
	public void StartFriendList(){

		//チュートリアル時の処理
		bool self = DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle;
		if(self) {
			guiManager.SetTutorialNextText(null);

			//次のシーン用アセットのリソースを読んでおく
			SceneCharBattle.ReqPreloadAsset(90);
		}

		//ギルドタワー or レイド なら全てギルド
		if(selectedCategory == BsConstans.QUEST_CATEGORY.TOWER) {
			// friendList and guildMemberList are filled only by UpdateFriendList and
			// UpdateGuildMemberList, which must have run before this. Tower uses guild members
			// without sorting.
			guiManager.GetFriendListIncetance().SetData(null, null, guildMemberList, BsGUIFriendList.SORT_TYPE.NONE);
		}else if(isGuildRaid) {
			// Guild raid uses guild members sorted in event order.
			guiManager.GetFriendListIncetance().SetData(null, null, guildMemberList, BsGUIFriendList.SORT_TYPE.EVENT);
		} else if(!self && QuestList[selectedQuestId].IsGuest()) {
			//ゲストキャラを指定しているクエストはダミーのゲストからデータ作成
			List<CharData> guestCharDataList = new List<CharData>();
			// A quest with guest characters offers only those guests, each built from a dummy
			// character clone through the same CharData constructor the real helpers use.
			foreach(int id in QuestList[SelectedQuestId].guestCharIdList) {
				UserCharaData userChara = CloneMstManager.GetInstance().GetDummyChara(id);
				CharBaseData charaBase = ItemUtil.GetItemModel(userChara.charaId) as CharBaseData;
				guestCharDataList.Add(new CharData(charaBase, userChara, DataManager.mCityParam));
			}
			guiManager.GetFriendListIncetance().SetData(null, new List<CharData>(guestCharDataList), null, BsGUIFriendList.SORT_TYPE.NONE);
		}else{
			// Ordinary quests list helper friends, with EVENT sorting for event quests and NORMAL
			// otherwise.
			var sortType = BsGUIFriendList.SORT_TYPE.NORMAL;
			if(selectedCategory == BsConstans.QUEST_CATEGORY.EVENT) { sortType = BsGUIFriendList.SORT_TYPE.EVENT; }
			guiManager.GetFriendListIncetance().SetData(friendList, null, null, sortType);
		}
		
		//フェーズ変更
		RequestPhaseJump(BsConstans.BS_PHASE.FRIEND_LIST);
	}
	
	//デッキ選択が必要かは中でAllQuestDataを見て見る
	public void StartDeckSelect(int inFriendIndex, int inQuestId = -1){
		// A positive inQuestId means the quest was opened directly, with no helper, so the friend
		// index becomes -1 and the quest id replaces the stored one.
		selectedFriendIndex = inFriendIndex;

		// クエストからの開始
		if(inQuestId > 0) {
			selectedFriendIndex = -1;
			selectedQuestId = inQuestId;
		}

		//フレンドのデータ設定など
		bool self = DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle;
		// In the tutorial battle the deck screen is skipped and the flow goes straight to END with
		// the current selections.
		if(self) {
			FinishAllPhase();
		}

		else {
			//デッキ画面へ
			StartDeckSelect();
			//次のシーン用アセットのリソースを読んでおく
			SceneCharBattle.ReqPreloadAsset(90);
		}
	}
	
	//討伐戦から開始の特殊処理
	public void StartProveDeckSelect(int inId){
		selectedChapterId = inId;
		// No helper in this mode; the quest is always the first quest of the chapter's questList.
		selectedFriendIndex = -1;
		
		//討伐では先頭のクエストだけ見ます
		selectedQuestId = ChapterList[selectedChapterId].questList[0].questId;
		
		//デッキ画面へ
		StartDeckSelect();
		//次のシーン用アセットのリソースを読んでおく
		SceneCharBattle.ReqPreloadAsset(90);
	}
	
	public void StartDeckSelect(){
		// PVP has no quest entry here, so the deck screen gets no QuestData. Every other category
		// needs selectedQuestId to be a questList key.
		if(selectedCategory == BsConstans.QUEST_CATEGORY.PVP) {
			//何もしない
		}else{
			//クエストデータを取り出して入れておく
			guiManager.GetDeckSelectIncetance().QuestData = allQuestData.questList[selectedQuestId];
		}
		
		//デッキ画面へ
		RequestPhaseJump(BsConstans.BS_PHASE.DECK_SELECT);
	}
	
	//デッキ選択が必要かは中でAllQuestDataを見て見る
	public void StartClassSelect(int inId, bool isClassWindow)
	{
		selectedQuestId = inId;
		
		if(BsStatics.pickupQuestId == selectedQuestId) { 
		}else{
			BsStatics.ClearPickup();
		}
		
		// Set before StartDeckSelect so the deck GUI already knows whether to show the class
		// window when it becomes active.
		guiManager.GetDeckSelectIncetance().IsClassWindow = isClassWindow;

		StartDeckSelect();		
	}
	
	//ギルドタワーリスト
	public void StartTowerList( bool isLastQuest = false ){
		// Without isLastQuest the tower list keeps whatever hierarchy was set earlier, for example
		// by ReturnPhase from FRIEND_LIST.
		if( isLastQuest == true ){
			//前回選択したクエストを開く場合
			guiManager.GetTowerQuestListIncetance().StartCurrentHierarchy = BsStatics.lastQuestHierarchy;
		}
		//データをセットしてクエストリストフェーズへ
		guiManager.GetTowerQuestListIncetance().SetData();
		
		RequestPhaseJump(BsConstans.BS_PHASE.GUILD_TOWER);
	}
	
	public void StartGuildRaid(){
		// Guild raid counts as EVENT, which ReturnPhase and the friend-list sorting rely on.
		selectedCategory = BsConstans.QUEST_CATEGORY.EVENT;
		RequestPhaseJump(BsConstans.BS_PHASE.GUILD_RAID);
	}

	public void StartPVPTop(){
		selectedCategory = BsConstans.QUEST_CATEGORY.PVP;
		// Shows the first-PVP window once, then always jumps to PVP_TOP. If PVP_TOP is already
		// current, the jump does nothing.
		if(!DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvPSelecter)) {
			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true,CmnWindowInfoOpen.NOW_SCENE.PVP);
			DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstPvPSelecter);
			isChangeDay = false;
		}

		RequestPhaseJump(BsConstans.BS_PHASE.PVP_TOP); 
	}

	public void PvPGetRewardItemPlay() {
		//シミュレート中は再生しない
		if(	guiManager.GetPVPTopIncetance().IsSimulatedGame == false ) {
			guiManager.GetPVPTopIncetance().IsDispPlayReward = true;
		}
	}

	public void SetPvPSimulatedGameFlg( bool _Flg ) {
		guiManager.GetPVPTopIncetance().IsSimulatedGame = _Flg;
	}

	public void StartPvPFriend(){

		// Same one-time tutorial pattern as StartPVPTop, with its own tutorial flag.
		if( !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvPFriend) ) {
			CmnWindow.GetInstance().SetCmnWindowInfoOpen(true,CmnWindowInfoOpen.NOW_SCENE.PVP_FRIEND);
			DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_FirstPvPFriend);
			isChangeDay = false;
		}

		RequestPhaseJump(BsConstans.BS_PHASE.PVP_FRIEND); 
	}

	#endregion
	
	#region 終了系の処理
	
	//デッキを選択した上で終了
	public void FinishAllPhase(int inIndex, int[] inIndexArray, MediumData.MATCHING_CLASS inClass = MediumData.MATCHING_CLASS.ATTACKER){
		selectedDeckIndex = inIndex;
		selectedClassType = inClass;

		// Copies the indices so later changes to the caller's array do not alter the stored
		// selection.
		if(inIndexArray!=null){
			selectedDeckIndexArray = new int[inIndexArray.Length];
			inIndexArray.CopyTo(selectedDeckIndexArray, 0);
		}
		else{
			selectedDeckIndexArray = null;
		}
		
		if(selectedCategory == BsConstans.QUEST_CATEGORY.PVP) {
			// PVP has no chosen quest, so the first quest of the first PVP chapter stands in as
			// the selected quest id.
			selectedQuestId = AllQuestList[(int)BsConstans.QUEST_CATEGORY.PVP][0].questList[0].questId;
		}
			
		FinishAllPhase();
	}

	public void FinishAllPhase()
	{
		RequestPhaseJump(BsConstans.BS_PHASE.END);
	}
	
	//シナリオ周回
	public void GoScenario(int questId)
	{
		// Takes category and chapter from the quest itself, so the next scene gets a consistent
		// selection whatever was chosen before. The quest id must be a QuestList key.
		selectedCategory = QuestList[(int)questId].chapter.category;
		selectedChapterId = QuestList[(int)questId].chapter.chapterId;
		selectedQuestId = questId;
			
		RequestPhaseJump(BsConstans.BS_PHASE.END);
	}

	// 戻る挙動
	public void ReturnPhase(){
		// Each case either calls a Start* method, which moves the phase through RequestPhaseJump,
		// or sets nextScene and phase END directly, which leaves the scene without hiding any GUI
		// here.
		switch(phase){

		// 殆どの場合で戻る必要がない
		case BsConstans.BS_PHASE.START:	break;

		// ホーム画面に戻る
		case BsConstans.BS_PHASE.MODE_SELECT:
		{
			// Leaving mode select exits to home.
			nextScene = CmnMenu.MENU.HOME;
			phase = BsConstans.BS_PHASE.END;
			break;
		}

		// ギルドから出現
		case BsConstans.BS_PHASE.MASTER_SELECT:
		{
			// Master select opened from the guild returns to the guild; otherwise it returns to
			// mode select.
			if(isGuildMulti){
				nextScene = CmnMenu.MENU.GUILD;
				phase = BsConstans.BS_PHASE.END;
			}
			else{
				//モード選択に戻る
				StartModeSelect();
			}

			break;
		}
		
		// モード選択に戻る
		case BsConstans.BS_PHASE.CHAR_SELECT:	{ StartModeSelect(); break; }
		
		// キャラ選択、モード選択、マスター選択
		case BsConstans.BS_PHASE.CHAPTER_LIST:
		{
			// Goes back to whichever screen led to the chapter list: character select for CHAR,
			// master select for MULTI, and mode select for anything else.
			if(selectedCategory == BsConstans.QUEST_CATEGORY.CHAR)		{ StartCharSelect(); }
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.MULTI)	{ StartMasterSelect(); }
			else														{ StartModeSelect(); }

			break;
		}

		// モード選択に戻る
		case BsConstans.BS_PHASE.EVENT_PAGE: { StartModeSelect(); break; }


		// A back press first folds an open detail panel. The phase changes only when no detail is
		// showing.
		case BsConstans.BS_PHASE.QUEST_LIST:
		{
			// クエスト詳細が存在するならそれを畳むだけ
			if(guiManager.GetQuestDetailIncetance().gameObject.activeSelf)	{ guiManager.GetQuestDetailIncetance().SetActive(false, true); }

			// ギルチャから出発した場合
			else if(isGuildMulti && fromGuildChat) { nextScene = CmnMenu.MENU.GUILD; phase = BsConstans.BS_PHASE.END; }

			// その他は章リストに戻る
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.EVENT)	{ StartModeSelect(); }
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.TOWER)	{
				nextScene = CmnMenu.MENU.GUILD;
				phase = BsConstans.BS_PHASE.END;
			}
			else													{ guiManager.GetChapterListIncetance().StartCurrentChapterId = allQuestData.chapterList[selectedChapterId].chapterId;
																	  StartChapterList();
																	 }
			
			break;
		}

		// Back steps in order: fold the detail, then return to tower, raid or event page, then to
		// the boss-challenge page, and otherwise to the quest list on the same quest.
		case BsConstans.BS_PHASE.FRIEND_LIST:
		{
			// 再び詳細を畳む
			if(guiManager.GetFriendListIncetance().IsDetail) { guiManager.GetFriendListIncetance().IsDetail = false; }
			
			// ギルドから出発した場合はギルドに戻る
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.TOWER) {
				// Reopens the tower at the hierarchy stored by StartFriendList.
				guiManager.GetTowerQuestListIncetance().StartCurrentHierarchy = selectedHierarchy;
				StartTowerList(false);
			}
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.EVENT
				&& DataManager.GetEventData().eventType == EventData.Type.RAID) {
				// For RAID events, the guild raid flag decides between the guild raid screen and
				// the event page.
				if(isGuildRaid) { StartGuildRaid(); }
				else { StartEventPage(); }
			}
			else if(selectedIsBossChallenge) {
				StartEventPage();
			}
			
			// その他はクエストに戻る
			else{ guiManager.GetQuestListIncetance().StartCurrentQuestId = selectedQuestId;
				  StartQuestList(false);
				 }
			
			break;
		}

		case BsConstans.BS_PHASE.DECK_SELECT:
		{
			// 詳細を畳む
			if(guiManager.GetDeckSelectIncetance().IsDetail)	{ guiManager.GetDeckSelectIncetance().IsDetail = false; }

			// 討伐戦の場合子クエストリストに戻る
			else if(selectedCategory == BsConstans.QUEST_CATEGORY.PROVE)	{ StartChapterList(); }
				
				// PVP画面に戻る
				else if (selectedCategory == BsConstans.QUEST_CATEGORY.PVP)
				{
					// PVPフレンドからの遷移
					if (!string.IsNullOrEmpty(selectedPVPFriendId))
					{
						StartPvPFriend();
					}
					// PVP直の遷移
					else
					{
						StartPVPTop();
					}
				}
				// マルチ、ダンジョン、助っ人無しクエストの場合は子クエストリストに戻る
				else if(selectedCategory == BsConstans.QUEST_CATEGORY.MULTI ||
						selectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON ||
						QuestList[selectedQuestId].IsDummyDeck() ||
						QuestList[selectedQuestId].disableHelper
			){
					// MULTI, DUNGEON, dummy-deck quests and quests with disableHelper never showed
					// a helper list, so back goes to the quest list instead. The condition reads
					// QuestList[selectedQuestId], so the quest id must be a key for the other
					// categories.
					guiManager.GetQuestListIncetance().StartCurrentQuestId = selectedQuestId;
					StartQuestList(false);
				}
				
				// フレンド一覧に戻る
			else{
					// Returns to the helper list on the helper that was chosen. In every case
					// except the detail fold, the assets preloaded for battle are then unloaded.
					guiManager.GetFriendListIncetance().StartCurrentIndex = selectedFriendIndex;
					StartFriendList();
				}
			
				//次シーン用アセットのロードをキャンセルしておく
				SceneCharBattle.UnloadPreloadedAsset();
			
			break;
		}
		// Tower and guild raid both fold the detail first and otherwise exit to the guild scene.
		case BsConstans.BS_PHASE.GUILD_TOWER:{
			// クエスト詳細が存在するならそれを畳むだけ
			if(guiManager.GetQuestDetailIncetance().gameObject.activeSelf)	{ guiManager.GetQuestDetailIncetance().SetActive(false, true); }	
			// ギルドタワーリストなのでギルドに戻る
			else{
				nextScene = CmnMenu.MENU.GUILD;
				phase = BsConstans.BS_PHASE.END;
			}
			break;
		}
		case BsConstans.BS_PHASE.GUILD_RAID:{
			// クエスト詳細が存在するならそれを畳むだけ
			if(guiManager.GetQuestDetailIncetance().gameObject.activeSelf)	{ guiManager.GetQuestDetailIncetance().SetActive(false, true); }	
			// ギルドレイドなのでギルドに戻る
			else{
				nextScene = CmnMenu.MENU.GUILD;
				phase = BsConstans.BS_PHASE.END;
			}
			break;
		}
		// PVP top exits to home, and PVP friend goes back to PVP top.
		case BsConstans.BS_PHASE.PVP_TOP: {
			// ホーム画面に戻る
			nextScene = CmnMenu.MENU.HOME;
			phase = BsConstans.BS_PHASE.END;
			break;
		}
		case BsConstans.BS_PHASE.PVP_FRIEND: {
			// PVPトップに戻る
			StartPVPTop();
			break;
		}
	}
	}
	
	#endregion 終了系　　

	
	
	//デッキ情報
	public UserDeck GetDeckData(int inIndex)
	{
		UserDeck deck = null;

		// PROVE decks come from their own list; every other category uses deckList.
		IList<UserDeck> list = (selectedCategory == BsConstans.QUEST_CATEGORY.PROVE) ? deckProveList : deckList;
		// An index past the end returns null instead of throwing.
		if (inIndex < list.Count)
		{
			deck = list[inIndex];
		}

		return deck;
	}

	//デッキからキャラ情報を取得
	public CharData GetCharInfoFromDeck(int inDeckIndex, int inCharIndex)
	{
		CharData charData = null;

		UserDeck deck = GetDeckData(inDeckIndex);
		// Returns null when the deck is missing, the slot is out of range, or the character id is
		// not in charList.
		if (deck != null && inCharIndex < deck.charaId.Length)
		{
			int charId = deck.charaId[inCharIndex];
			if (charList.ContainsKey(charId))
			{
				charData = charList[charId];
			}
		}

		return charData;
	}

	//デッキからキャラ情報を取得
	public CharData GetCharInfoFromDeckMulti(int classIndex, int inDeckIndex, int inCharIndex)
	{
		CharData charData = null;

		UserDeckMulti deck = null;
		// classIndex is the job row of the grid. The same bounds checks as the single deck apply,
		// with null returned on any miss.
		if(classIndex < deckMultiList.Count && inDeckIndex < deckMultiList[classIndex].Count && inCharIndex < deckMultiList[classIndex][inDeckIndex].charaId.Length){
			deck = deckMultiList[classIndex][inDeckIndex];
			int charId = deck.charaId[inCharIndex];
			if (charList.ContainsKey(charId))
			{
				charData = charList[charId];
			}
		}
		
		return charData;
	}

	///[memo]
	///ミコのmediumIdからミコ情報を取り出す
	///charIdと同じで何かのニーズに応えなければならなくなったら実装して下さい
	///デッキの枠数は決まっている
	public SceneBattleSelector.MikoInfo GetMikoInfoFromDeckMulti(int classIndex, int inDeckIndex, int inMikoIndex)
	{
		SceneBattleSelector.MikoInfo info = null;
		
		UserDeckMulti deck = null;
		// Same lookup as the character version, but it reads mediumId and resolves ids through
		// mikoList.
		if(classIndex < deckMultiList.Count && inDeckIndex < deckMultiList[classIndex].Count && inMikoIndex < deckMultiList[classIndex][inDeckIndex].mediumId.Length){
			deck = deckMultiList[classIndex][inDeckIndex];
			int mikoId = deck.mediumId[inMikoIndex];
			if(mikoList.ContainsKey(mikoId)){
				info = mikoList[mikoId];
			}
		}
		
		return info;
	}

	//PvPデッキからキャラ情報を取得
	public CharData GetCharInfoFromDeckPVP(int inCharIndex)
	{
		CharData charData = null;

		// Only the first PVP deck is ever read.
		UserDeckPvp deck = deckPvpList[0];
		if (deck != null && inCharIndex < deck.charaId.Length)
		{
		  int charId = deck.charaId[inCharIndex];
		  if (charList.ContainsKey(charId))
		  {
			  charData = charList[charId];
		  }
		}


		return charData;
	}

	//フレンド情報
	public BsFriendData GetselectedFriendInfo(){
		BsFriendData data = null;
		
		// For TOWER, index 0 returns null. When UpdateGuildMemberList builds a non-raid list, slot
		// 0 is the empty placeholder it inserts.
		if(selectedCategory == BsConstans.QUEST_CATEGORY.TOWER) {
			if(selectedFriendIndex > 0 && selectedFriendIndex < guildMemberList.Count)
				data = guildMemberList[selectedFriendIndex];
		} else if(isGuildRaid) {
			// The raid case indexes guildMemberList directly, with no range check.
			data = guildMemberList[selectedFriendIndex];
		} else if(friendList != null && selectedFriendIndex >= 0 && selectedFriendIndex < friendList.Count)
			data = friendList[selectedFriendIndex];
		
		return data;
	}
	
	//施策CHK
	public bool CheckCampaign(BsConstans.QUEST_CATEGORY inCategory){
		return allQuestData.CheckCampaign(inCategory);
	}
	

	//全選択肢のクリア
	public void ClearSelected(){
		// Resets quest mode, boost and bonus attack as well. It leaves the PVP friend id, the
		// tower-help flag and the guild flags unchanged, so those persist across StartModeSelect.
		selectedCategory	= BsConstans.QUEST_CATEGORY.STORY;
		selectedIsMaster	= false;
		selectedIsSingleMulti = false;
		selectedCharId		= 0;
		selectedChapterId	= 0;
		selectedQuestId		= 0;
		selectedFriendIndex	= 0;
		selectedDeckIndex	= 0;
		selectedClassType   = MediumData.MATCHING_CLASS.ATTACKER;
		selectedQuestMode	= QUEST_MODE.NORMAL;
		selectedIsUseBoost = false;
		selectedIsUseBonusAtk = false;
		selectedIsBossChallenge = false;
	}
	
	
	#region 背景表示把握
	
	public void SetBgDisp(BsConstans.QUEST_CATEGORY inCategory, BsConstans.BS_PHASE inBefore, BsConstans.BS_PHASE inAfter){
		
		// Both backgrounds are set each time: the first with true and the second with false (NONE
		// means the selected chapter's own map). The fade animation plays only when the two types
		// differ.
		BsGUIBgAnime.TEXTURE_TYPE bgType1 = GetBgType(inCategory, inBefore);
		BsGUIBgAnime.TEXTURE_TYPE bgType2 = GetBgType(inCategory,  inAfter);
		
		// NONE resolves to the selected chapter's map, so selectedChapterId must be a ChapterList
		// key whenever either phase maps to NONE.
		if(bgType1 != BsGUIBgAnime.TEXTURE_TYPE.NONE){ guiManager.GetBgAnimeIncetance().SetTexture(bgType1, true); }
		else{ guiManager.GetBgAnimeIncetance().SetTexture(ChapterList[selectedChapterId].mapPath, true); }
		if(bgType2 != BsGUIBgAnime.TEXTURE_TYPE.NONE){ guiManager.GetBgAnimeIncetance().SetTexture(bgType2, false); }
		else{ guiManager.GetBgAnimeIncetance().SetTexture(ChapterList[selectedChapterId].mapPath, false); }
		BsGUIBgAnime.ANIMATION_TYPE type = BsGUIBgAnime.ANIMATION_TYPE.CMN_FADE;
		// Example: STORY going from CHAPTER_LIST (WORLDMAP) to QUEST_LIST (NONE) gives two
		// different types, so the fade plays. CHAR going from CHAR_SELECT to CHAPTER_LIST is
		// CHARQUEST both times, so there is no fade.
		if(bgType1 != bgType2){guiManager.GetBgAnimeIncetance().SetAnimation(type);}
	}
	
	//フェーズ単位で背景を指定
	private BsGUIBgAnime.TEXTURE_TYPE GetBgType(BsConstans.QUEST_CATEGORY inCategory, BsConstans.BS_PHASE inPhase){
		// The fallback background switches to the second-volume variant once anything in the
		// second volume has been cleared.
		bool isSecondVolume = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
		BsGUIBgAnime.TEXTURE_TYPE bgType = (isSecondVolume) ? BsGUIBgAnime.TEXTURE_TYPE.CMN_SECOND : BsGUIBgAnime.TEXTURE_TYPE.CMN;

		//PVP共通
		if(inCategory == BsConstans.QUEST_CATEGORY.PVP) {

				// PVP is tested first, so every PVP phase uses the PVP background whatever the
				// phase.
				bgType = BsGUIBgAnime.TEXTURE_TYPE.PVP;

		//章リスト背景
		}else if((inCategory == BsConstans.QUEST_CATEGORY.STORY) && (inPhase == BsConstans.BS_PHASE.QUEST_LIST)){
			// The checks are ordered: a category-and-phase match wins, and the phase-only
			// EVENT_PAGE and GUILD_RAID cases are reached only when none of the pairs above match.
			bgType = BsGUIBgAnime.TEXTURE_TYPE.NONE;
		
		}else if((inCategory == BsConstans.QUEST_CATEGORY.PROVE) && (inPhase == BsConstans.BS_PHASE.CHAPTER_LIST)){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.PROVE;	
		
		}else if((inCategory == BsConstans.QUEST_CATEGORY.EVENT) && (inPhase == BsConstans.BS_PHASE.QUEST_LIST)){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT;	
			
		//章リスト背景
		}else if((inCategory == BsConstans.QUEST_CATEGORY.CHAR) && (inPhase == BsConstans.BS_PHASE.CHAR_SELECT || inPhase == BsConstans.BS_PHASE.CHAPTER_LIST || inPhase == BsConstans.BS_PHASE.QUEST_LIST)){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.CHARQUEST;	
		}else if((inCategory == BsConstans.QUEST_CATEGORY.STORY) && (inPhase == BsConstans.BS_PHASE.CHAPTER_LIST)){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.WORLDMAP;	
		}else if((inCategory == BsConstans.QUEST_CATEGORY.SUB || inCategory == BsConstans.QUEST_CATEGORY.DUNGEON) && (inPhase == BsConstans.BS_PHASE.CHAPTER_LIST || inPhase == BsConstans.BS_PHASE.QUEST_LIST)){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.QUESTCMN;	

		//イベント固有の実装
		}else if(inPhase == BsConstans.BS_PHASE.EVENT_PAGE){
			// Invasion events step the background up with the boss warning level: small gives 02,
			// middle gives 03, large or occurring gives 04, and any other status gives 01.
			switch(DataManager.GetEventData().eventType){
				case EventData.Type.INVASION:
				{//エンカウントハンターイベントのマルチ挑戦開始時
					EventInvasionManager.BossInfo.EscBossStatus s = DataManager.GetAllEventData().GetEventInvasionManager().bossInfo.escBossStatus;
					if(s == EventInvasionManager.BossInfo.EscBossStatus.SIGN_SMALL){
						bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_02;
					}
					else if(s == EventInvasionManager.BossInfo.EscBossStatus.SIGN_MIDDLE){
						bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_03;
					}
					else if(s == EventInvasionManager.BossInfo.EscBossStatus.SIGN_LARGE || s == EventInvasionManager.BossInfo.EscBossStatus.OCCURRENCE){
						bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_04;
					}else{
						bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_01;
					}
					break;
				}
				// Any event type other than INVASION and RAID uses the generic event page
				// background.
				case EventData.Type.RAID:{  bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_PRERAID; break; }
				default: {  bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENTPAGE; break; }
			}
		}else if(inPhase == BsConstans.BS_PHASE.GUILD_RAID){
			bgType = BsGUIBgAnime.TEXTURE_TYPE.EVENT_GUILDRAID;
		}
		
		return bgType;
	}
	
	#endregion
	
	#region フレンドリスト生成
	public void UpdateFriendList(){
		//今のところ、データはAllFriendDataから取得なのでここでエキストラフレンド以外の処理は出来ないのです
		//一覧化は纏めないと行けないよねー
		IList<FriendUserData> friends = DataManager.GetFriendAllData().GetHelperList();
		
		// Rebuilds the whole list on each call from the current helper list; the old list object
		// is replaced, not cleared.
		friendList = new List<BsFriendData>();
		for(int i=0;i<friends.Count;i++){
			friendList.Add(new BsFriendData());
			friendList[i].friendId  		= friends[i].friendId;
			friendList[i].userName  		= friends[i].userName;
			friendList[i].userLevel 		= friends[i].userLevel;
			// followState is 1 for friends and 0 for others.
			friendList[i].followState 		= (friends[i].isFriend) ? 1 : 0;
			friendList[i].comment 			= friends[i].comment;
			friendList[i].frontNicknameId 	= friends[i].frontNicknameId;
			friendList[i].backNicknameId 	= friends[i].backNicknameId;
			friendList[i].setNicknameId 	= friends[i].setNicknameId;
			friendList[i].guildName 		= friends[i].guildName;
			friendList[i].baseData 			= friends[i];
			
			//フレンドポイント数取得
			AppConfig appConfig = DataManager.GetAppConfig();
			// Friends earn the first friend-point value when isPoint is true at the current time,
			// and the second value otherwise. Non-friends get the non-friend value, and all get 0
			// when there is no app config.
			if(appConfig != null) {
				if(friends[i].isFriend) {
					friendList[i].rewardNum = ( friends[i].isPoint(TimeManager.Now) ) ? 
						appConfig.getFriendPointByFriend : appConfig.getFriendPointByFriendSecond;
				}
				else {
					friendList[i].rewardNum = appConfig.getFriendPointByNoFriend;
				}
			}
			else {
				friendList[i].rewardNum = 0;
			}
			int charaId = friends[i].charaData.charaId;
			CharBaseData cData = ItemUtil.GetItemModel(charaId) as CharBaseData;
			friendList[i].charData 			= new CharData(cData, friends[i].charaData, DataManager.mCityParam);

			//主人公の名前プレイヤー名から追加
			if( DataManager.CheckProtagonistId( charaId ) ){
				// A protagonist character shows the player's user name in place of its own name.
				friendList[i].charData.charName = friendList[i].userName;
			}
		}
	}
	
	public void UpdateGuildMemberList(bool isOld, bool isRaid){
		// With isOld set, a non-empty cached list from an earlier call is reused as is, with no
		// refiltering and no re-sort.
		if( isOld && BsStatics.guildMemberList != null && BsStatics.guildMemberList.Count > 0 ){
			guildMemberList = BsStatics.guildMemberList;
			return ;
		}
		
		List<FriendUserData> allGuildList 		= DataManager.getGuildBasicManager().getJoinGuildMemberList();
		
		GuildTowerInfo info = DataManager.getGuildBasicManager().getGuildTowerInfo();
		List<FriendUserData> guildMembers = DataManager.getGuildBasicManager().getJoinGuildMemberList();
		guildMemberList = new List<BsFriendData>();
		DateTime now = TimeManager.Now;
		for( int i=0; i<guildMembers.Count; i++ ){
			// The entry at index i of allGuildList is checked and the same index of guildMembers
			// is copied. The player's own entry is skipped.
			if( DataManager.GetUserData().friendId == allGuildList[i].friendId ){
				//自分自身は除く
				continue;
			}
			
			// Outside raids, members in the tower's todayUseMemberList are left out of the list.
			if( !isRaid && info.todayUseMemberList.Contains( allGuildList[i].friendId ) ){
				continue;
			}
			
			guildMemberList.Add(new BsFriendData());
			int index = guildMemberList.Count - 1;
			guildMemberList[index].friendId		= guildMembers[i].friendId;
			guildMemberList[index].userName		= guildMembers[i].userName;
			guildMemberList[index].userLevel 	= guildMembers[i].userLevel;
			guildMemberList[index].comment 		= guildMembers[i].comment;
			guildMemberList[index].frontNicknameId 	= guildMembers[i].frontNicknameId;
			guildMemberList[index].backNicknameId 	= guildMembers[i].backNicknameId;
			guildMemberList[index].setNicknameId 	= guildMembers[i].setNicknameId;
			// lastUpdateTime is read as ticks, and the gap to now is stored in whole seconds.
			TimeSpan subtime = now - new DateTime(guildMembers[i].lastUpdateTime);
			guildMemberList[index].fromlastUpdateTime = (int)subtime.TotalSeconds;
			
			guildMemberList[index].baseData		= guildMembers[i];
			int charaId = guildMembers[i].charaData.charaId;
			CharBaseData cData = ItemUtil.GetItemModel(charaId) as CharBaseData;
			guildMemberList[index].charData 	= new CharData(cData, guildMembers[i].charaData, DataManager.mCityParam);
			
			
			//ソート用データセット
			CharData ccData = guildMemberList[index].charData;
			int sortNum = 0;
			// Example: attribute 2, rarity 5, id 123, level 80 gives 100000000 − 20000000 +
			// 5000000 + 12300 + 80 = 85012380, so lower attribute values rank above higher rarity,
			// then id, then level.
			sortNum += 100000000 - (int)ccData.attribute * 10000000;
			sortNum += (int)ccData.rarelity * 1000000;
			sortNum += ccData.id * 100;
			sortNum += ccData.userData.level;
			guildMemberList[index].sortNum = sortNum;
			
			//主人公の名前プレイヤー名から追加
			if( DataManager.CheckProtagonistId( charaId ) ){
				guildMemberList[index].charData.charName = guildMemberList[index].userName;
			}
		}
		//ソートかけるぜ
		guildMemberList.Sort((BsFriendData data1, BsFriendData data2) =>
                {
                  // Subtracting data1 from data2 sorts by sortNum from high to low.
                  return data2.sortNum - data1.sortNum;
                } );
                
        //デバッガーのことを考慮してレイドに友達いないときはダミーデータ入れる
        if( isRaid ){
			// A raid with no eligible members gets one dummy member, so the raid helper list is
			// never empty. The dummy has no sortNum and no protagonist rename.
			if( guildMemberList.Count <= 0 ){
				guildMemberList.Add(new BsFriendData());
				FriendUserData data = FriendUserData.CreateDummyData();
				int index = guildMemberList.Count - 1;
				guildMemberList[index].friendId		= data.friendId;
				guildMemberList[index].userName		= data.userName;
				guildMemberList[index].userLevel 	= data.userLevel;
				guildMemberList[index].comment 		= data.comment;
				guildMemberList[index].frontNicknameId 	= data.frontNicknameId;
				guildMemberList[index].backNicknameId 	= data.backNicknameId;
				guildMemberList[index].setNicknameId 	= data.setNicknameId;
				TimeSpan subtime = now - new DateTime(data.lastUpdateTime);
				guildMemberList[index].fromlastUpdateTime = (int)subtime.TotalSeconds;
				
				guildMemberList[index].baseData		= data;
				int charaId = data.charaData.charaId;
				CharBaseData cData = ItemUtil.GetItemModel(charaId) as CharBaseData;
				guildMemberList[index].charData 	= new CharData(cData, data.charaData, DataManager.mCityParam);
			}
		}else{
			// Outside raids, an empty entry goes to index 0 after sorting, so it always stays
			// first. GetselectedFriendInfo treats index 0 as no helper for TOWER.
			guildMemberList.Insert( 0, new BsFriendData() ); //空で入れるぜ
			guildMemberList[0].isEmpty = true;
		}
		// Cached in BsStatics for the next call that passes isOld.
		BsStatics.guildMemberList = guildMemberList;
	}
	
	//施策クエストのプレイ可否
	public bool CheckCanPlay(BsConstans.QUEST_CATEGORY inCategory) {
		// Passes straight to AllQuestData with the same category.
		return allQuestData.CheckCanPlay(inCategory);
	}

#endregion

	/// <summary>
	/// PvP報酬アイテムゲットのアニメを再生
	/// </summary>
	/// <param name="_InText">'Get' or 'ミコゲット'</param>
	public void PlayPvPItemGetAnime( string _InText )
	{
		// GUI取得
		BsGUIPvPItemGet tmpIncetance				= this.guiManager.GetPVPItemGetIncetance();
		// 再生
		tmpIncetance.Play( _InText );
	}
}
