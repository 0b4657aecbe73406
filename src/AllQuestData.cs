//----------------------------------------------------------------------
// AllQuestData.cs
// クエスト
//----------------------------------------------------------------------

using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

/// <summary>
/// クエスト
/// </summary>
public partial class AllQuestData : BaseData
{
	/// <summary>
	/// クエストパック
	/// </summary>
	public class SetQuestDataPack
	{
		/// <summary>
		/// The server response fields are gathered into one shape so that both the quest-info
		/// response and the quest-key response feed the same table build in
		/// SetQuestData(SetQuestDataPack).
		/// </summary>
		public List<QuestInfoData>				questInfoList;
		public List<ProtocolUserChapterData>	chapterList;
		public List<ProtocolUserDungeonPack>	dungeonList;
		public List<ProtocolChapterInfo>		multiChapterList;
		public ProtocolProveInfo				proveInfo;
		public ProtocolRookieCampaignInfo		rookieCampaignInfo;
		public ProtocolMultiModeSchedule		multiModeSchedule;

		/// <summary>
		/// The response's lists and objects are assigned by reference, not copied, so the pack and
		/// the response share them.
		/// </summary>
		public SetQuestDataPack( QuestInfoResponse res )
		{
			questInfoList = res.questDataList;
			chapterList = res.chapterDataList;
			dungeonList = res.userDungeonDataList;
			multiChapterList = res.multiChapterList;
			proveInfo = res.proveInfo;
			rookieCampaignInfo = res.rookieCampaignInfo;
			multiModeSchedule = res.multiModeSchedule;
		}

		/// <summary>
		/// A key response carries no prove, rookie campaign or multi-mode schedule data. They are
		/// set to null, which SetQuestData reads as "keep the current prove and schedule" and "no
		/// rookie stamina rate".
		/// </summary>
		public SetQuestDataPack( QuestKeyResponse res )
		{
			questInfoList = res.questDataList;
			chapterList = res.chapterDataList;
			dungeonList = res.userDungeonDataList;
			multiChapterList = res.multiChapterList;
			proveInfo = null;
			rookieCampaignInfo = null;
			multiModeSchedule = null;
		}
	}

	void SetQuestData( SetQuestDataPack pack )
	{
		// If any of the four lists is null, the method returns before any table is touched, so the
		// previous build stays in place. The three optional parts may still be null.
		if ( pack.questInfoList == null ){
			return;
		}
		
		if ( pack.chapterList == null ){
			return;
		}
		
		if ( pack.dungeonList == null ){
			return;
		}
		
		if ( pack.multiChapterList == null ){
			return;
		}

		// Dictionary.Add throws ArgumentException on a repeated key, so each questId in the
		// response must be unique.
		Dictionary<int, QuestInfoData> questInfoMap = new Dictionary<int, QuestInfoData>();
		foreach(QuestInfoData d in pack.questInfoList)
		{
			questInfoMap.Add(d.questId, d);
		}

		Dictionary<int, ProtocolUserChapterData> chapterMap = new Dictionary<int, ProtocolUserChapterData>();
		foreach(ProtocolUserChapterData d in pack.chapterList)
		{
			chapterMap.Add(d.chapterId, d);
		}

		// Dungeon data is keyed by chapterId, not by quest, so at most one pack per chapter is
		// allowed.
		Dictionary<int, ProtocolUserDungeonPack> dungeonMap = new Dictionary<int, ProtocolUserDungeonPack>();
		foreach(ProtocolUserDungeonPack d in pack.dungeonList)
		{
			dungeonMap.Add(d.chapterId, d);
		}

		// The maps let the build look up each base chapter and quest in constant time instead of
		// scanning the response lists.
		SetQuestData(questInfoMap, chapterMap, dungeonMap, pack);
	}
	
	/// <summary>
	/// The online build: the tables are made from the base tables and the server's progress (quest
	/// states, chapter keys, dungeon data, campaigns, multi chapters). A chapter is listed only when
	/// the server sends at least one of its quests.
	/// </summary>
	void SetQuestData(Dictionary<int, QuestInfoData> questInfoMap, Dictionary<int, ProtocolUserChapterData> chapterMap, Dictionary<int, ProtocolUserDungeonPack> dungeonMap, SetQuestDataPack pack)
	{
		// The tables are indexed by (int)category and sized by the number of enum names, so the
		// category values must run 0..count-1. All four tables are replaced here, so readers never
		// see a mix of old and new entries.
		this.allQuestList = new List<ChapterData>[System.Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];
		this.chapterList = new Dictionary<int, ChapterData>();
		this.questList = new Dictionary<int, QuestData>();
		this.questCharList = new Dictionary<int, CharQuestData>();

		// Only campaigns active at TimeManager.Now are passed to every chapter. A campaign that
		// starts later is picked up only on the next rebuild.
		List<QuestCampaign> campaignList = CloneMstManager.GetInstance().GetCurrentQuestCampaign(TimeManager.Now);
		ProtocolRookieCampaignInfo rookieCampaign = pack.rookieCampaignInfo;

		foreach(BsConstans.QUEST_CATEGORY category in System.Enum.GetValues(typeof(BsConstans.QUEST_CATEGORY))){
			List<ChapterData> chapterItemList = new List<ChapterData>();
			this.allQuestList[(int)category] = chapterItemList;
			// baseQuestList must already be built by SetQuestBaseData. A category beyond its
			// length still gets an empty list, so allQuestList has no null slot.
			if(this.baseQuestList.Length <= (int)category){
				continue;
			}

			foreach(ChapterBaseData baseItem in this.baseQuestList[(int)category]){
				// The rookie campaign's stamina rate applies to its chapters only.
				int staminaRate = 0;
				// Example: staminaRate 50 with chapterIdList [3, 7] gives chapters 3 and 7 a rate
				// of 50. Every other chapter gets 0.
				if(rookieCampaign != null && rookieCampaign.chapterIdList != null && rookieCampaign.chapterIdList.Contains(baseItem.chapterId)){
					staminaRate = rookieCampaign.staminaRate;
				}
				ProtocolUserDungeonPack dungeonData;
				// When the chapter has no dungeon pack, TryGetValue leaves dungeonData null, and
				// ChapterData receives null.
				dungeonMap.TryGetValue(baseItem.chapterId, out dungeonData);
				ChapterData chapterItem = new ChapterData(baseItem, campaignList, dungeonData, staminaRate);

				// isSent records whether the server returned at least one quest of this chapter.
				bool isSent = false;
				foreach(QuestData questItem in chapterItem.questList){
					// The back-reference is set on every quest, including quests that the server
					// did not send.
					questItem.chapter = chapterItem;
					QuestInfoData info;
					// A quest missing from the response keeps whatever state ChapterData gave it
					// when it was constructed.
					if(!questInfoMap.TryGetValue(questItem.questId, out info)){
						continue;
					}
					isSent = true;
					// Open when inside its valid time and released by its parent.
					questItem.isOpen = info.openByTime && info.openByParent;
					questItem.isOpenByTime = info.openByTime;
					questItem.isOpenFirst = info.isOpenFirst;
					questItem.questState = (BsConstans.QUEST_STATE)info.questState;
					questItem.clearTime = info.clearTime;
					questItem.starNum = info.bestStarNum;
				}
				// A chapter with no sent quest is dropped from every table, and so are all of its
				// quests.
				if(!isSent){
					continue;
				}

				ProtocolUserChapterData chapterInfo;
				// A chapter with no key info keeps the isKeyOpen and keyOpenEndTime defaults from
				// ChapterData.
				if(chapterMap.TryGetValue(chapterItem.chapterId, out chapterInfo)){
					chapterItem.isKeyOpen = chapterInfo.keyOpen;
					chapterItem.keyOpenEndTime = ProjectUtil.ConvertTimeToTicks(chapterInfo.lastKeyEndTime);
				}

				// Every quest of a kept chapter is indexed, sent or not. Add throws if the same
				// quest id appears in two kept chapters.
				foreach(QuestData questItem in chapterItem.questList){
					this.questList.Add(questItem.questId, questItem);
				}
				// The chapter goes into both the id map and the category list. Add throws on a
				// repeated chapter id across categories.
				this.chapterList.Add(chapterItem.chapterId, chapterItem);
				chapterItemList.Add(chapterItem);
			}
		}

		// Multi-chapter times only update chapters built in the loop above. Unknown ids are
		// ignored, so this step must come after that loop.
		foreach(ProtocolChapterInfo multiChapter in pack.multiChapterList){
			ChapterData chapterItem;
			if(this.chapterList.TryGetValue(multiChapter.chapterId, out chapterItem)){
				chapterItem.multiOpenEndTime = ProjectUtil.ConvertTimeToTicks(multiChapter.endTime);
			}
		}

		// Sub quest schedule by day, Monday first: a week chapter on its day (openWeek is a
		// DayOfWeek), a guerrilla chapter every day once per time window.
		this.subQuestScheduleList = new List<List<ChapterScheduleData>>();
		// DayOfWeek has seven names, so seven day lists are made. The indexes are the ones
		// returned by ChangeDoW2Index.
		for(int i = 0; i < System.Enum.GetNames(typeof(DayOfWeek)).Length; i++){
			this.subQuestScheduleList.Add(new List<ChapterScheduleData>());
		}
		// Only SUB chapters go into the schedule, and chapters with dispSchedule false are
		// skipped.
		foreach(ChapterData chapterItem in this.allQuestList[(int)BsConstans.QUEST_CATEGORY.SUB]){
			if(!chapterItem.dispSchedule){
				continue;
			}
			if(chapterItem.chapterType == BsConstans.CHAPTER_TYPE.WEEK){
				// A week chapter appears once, with window index 0.
				this.subQuestScheduleList[ProjectUtil.ChangeDoW2Index((DayOfWeek)chapterItem.openWeek)].Add(new ChapterScheduleData(chapterItem, 0));
			}else if(chapterItem.chapterType == BsConstans.CHAPTER_TYPE.GUERRILLA){
				// Example: a guerrilla chapter with two entries in openStartHHmm adds entries for
				// windows 0 and 1 to each of the seven days, 14 entries in total.
				for(int j = 0; j < chapterItem.openStartHHmm.Count; j++){
					foreach(List<ChapterScheduleData> dayList in this.subQuestScheduleList){
						dayList.Add(new ChapterScheduleData(chapterItem, j));
					}
				}
			}
		}

		// A key response carries no prove or schedule data: the last ones are kept.
		if(pack.proveInfo != null){
			// Each info response replaces questProve with a new object built from proveInfo.
			this.questProve = new QuestProve(pack.proveInfo);
		}
		if(pack.multiModeSchedule != null){
			// The schedule object is kept and updated in place, so holders of
			// getMultiModeSchedule's result see the new data.
			this.multiModeSchedule.setServerData(pack.multiModeSchedule);
		}

		// The character and recollection lists are derived from allQuestList and the quest states,
		// so they are rebuilt last.
		SetQuestCharAndScenarioData();
	}

	void SetQuestDataOffLine()
	{
		// The offline build lists every base chapter and every quest as open and cleared, with no
		// campaigns and no dungeon data.
		this.allQuestList = new List<ChapterData>[System.Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];
		this.chapterList = new Dictionary<int, ChapterData>();
		this.questList = new Dictionary<int, QuestData>();
		this.questCharList = new Dictionary<int, CharQuestData>();

		List<QuestCampaign> campaignList = new List<QuestCampaign>();
		// date is passed in the position where the online build passes the stamina rate, so its 0
		// gives every chapter the same value as a chapter outside the rookie campaign.
		int date = 0;

		foreach(BsConstans.QUEST_CATEGORY category in System.Enum.GetValues(typeof(BsConstans.QUEST_CATEGORY))){
			List<ChapterData> chapterItemList = new List<ChapterData>();
			this.allQuestList[(int)category] = chapterItemList;
			if(this.baseQuestList.Length <= (int)category){
				continue;
			}

			List<ChapterBaseData> baseChapterItemList = this.baseQuestList[(int)category];
			for(int i = 0;i < baseChapterItemList.Count;i++){
				ChapterBaseData baseItem = baseChapterItemList[i];
				ChapterData chapterItem = new ChapterData(baseItem, campaignList, null, date);
				// The quest map is written with the indexer instead of Add, so a repeated quest id
				// overwrites instead of throwing. Because the loop runs backwards, the lowest
				// index within a chapter is written last and wins.
				for (int j = chapterItem.questList.Count-1;j >= 0 ;j--){
					QuestData questItem = chapterItem.questList[j];
					questItem.isOpen = true;
					questItem.questState = BsConstans.QUEST_STATE.CLEAR;
					questItem.chapter = chapterItem;
					this.questList[questItem.questId] = questItem;
				}
				// Unlike the quest map, Add here still throws on a repeated chapter id.
				this.chapterList.Add( chapterItem.chapterId , chapterItem );

				chapterItemList.Add( chapterItem );
			}
		}

		SetQuestCharAndScenarioData();
	}

	/// <summary>
	/// Builds the per-character and recollection (scenario) lists from allQuestList; shared by the
	/// offline and the online build.
	/// </summary>
	void SetQuestCharAndScenarioData()
	{
		// CHAR chapters are grouped by charId in list order. Chapters with CHAR_ID_INVALID are
		// left out, and questCharList is the empty map created by the calling build.
		if(this.allQuestList[(int)BsConstans.QUEST_CATEGORY.CHAR] != null && this.allQuestList[(int)BsConstans.QUEST_CATEGORY.CHAR].Count > 0){
			for (int j = 0; j < this.allQuestList[(int)BsConstans.QUEST_CATEGORY.CHAR].Count; j++){
				int charId = this.allQuestList[(int)BsConstans.QUEST_CATEGORY.CHAR][j].charId;
				if(charId == CharBaseData.CHAR_ID_INVALID){
					continue;
				}
				CharQuestData questItem;
				// The first chapter for a character creates its entry, and later chapters append
				// to the same chapterList.
				if (this.questCharList.ContainsKey(charId)){
					questItem = this.questCharList[charId];
				}else{
					this.questCharList.Add( charId, new CharQuestData() );
					this.questCharList[charId].id = charId;
					questItem = this.questCharList[charId];
				}
				if (questItem.chapterList == null){
					questItem.chapterList = new List<ChapterData>();
				}
				questItem.chapterList.Add(this.allQuestList[(int)BsConstans.QUEST_CATEGORY.CHAR][j]);
			}
		}

		// A copy of each chapter is made with its quest list cut down to SCENARIO quests. FindAll
		// returns a new list, so the chapter in allQuestList keeps its own list.
		List<ChapterData>[] chapterCopyList = new List<ChapterData>[System.Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];
		// allQuestList has no null slot after either build, so allQuestList[i].Count is always
		// readable here.
		for (var i = 0; i < this.allQuestList.Length; i++) {
			chapterCopyList[i] = new List<ChapterData>();
			for (var j = 0; j < this.allQuestList[i].Count; j++) {
				chapterCopyList[i].Add (new ChapterData (this.allQuestList [i] [j]));
				chapterCopyList[i] [j].questList = chapterCopyList[i] [j].questList.FindAll (delegate(QuestData item) {
					return item.questType == BsConstans.QUEST_TYPE.SCENARIO;
				});
				for (var k = 0; k < chapterCopyList[i] [j].questList.Count; k++) {
					QuestData quest = chapterCopyList[i] [j].questList [k];
					// Each kept quest is pointed at its copy chapter, so the chapter it reports
					// matches the list it sits in.
					quest.chapter = chapterCopyList [i] [j];
				}
			}
		}

		// The recollection tables are rebuilt from scratch on every build.
		this.allRecollectionScenarioList = new List<ChapterData>[System.Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];
		this.scenarioChapterList = new Dictionary<int, ChapterData>();
		this.senarioQuestList = new Dictionary<int, QuestData>();
		this.senarioQuestCharList = new Dictionary<int, CharQuestData>();
		
		for (var i = 0; i < chapterCopyList.Length; i++) {
			this.allRecollectionScenarioList[i] = new List<ChapterData>();
			// count is the index of the last chapter added to allRecollectionScenarioList[i]. It
			// starts at -1, so the first added chapter is index 0.
			int count = -1;
			for (int j = 0; j < chapterCopyList[i].Count; j++) {
				// Chapters for which IsClearScenario returns false are left out of recollection.
				if (chapterCopyList[i] [j].IsClearScenario() == false) {
					continue;
				}
				count++;
				this.allRecollectionScenarioList[i].Add (new ChapterData (chapterCopyList[i] [j]));
				// This second filter keeps only cleared SCENARIO quests. Example: a chapter with
				// scenario quests in states CLEAR, CLEAR and one other state keeps two quests.
				this.allRecollectionScenarioList[i][count].questList = this.allRecollectionScenarioList[i][count].questList.FindAll (delegate(QuestData item) {
					return item.questType == BsConstans.QUEST_TYPE.SCENARIO && item.questState == BsConstans.QUEST_STATE.CLEAR;
				});
				// Add throws if a chapter id repeats across categories.
				this.scenarioChapterList.Add (this.allRecollectionScenarioList[i][count].chapterId, this.allRecollectionScenarioList[i][count]);
				// CHAR recollection chapters are also grouped by charId. Unlike questCharList,
				// CHAR_ID_INVALID is not skipped here.
				if (i == (int)BsConstans.QUEST_CATEGORY.CHAR) {
					int charId = this.allRecollectionScenarioList[i][count].charId;
					if (this.senarioQuestCharList.ContainsKey (charId) == true) {
						this.senarioQuestCharList[charId].chapterList.Add (this.allRecollectionScenarioList[i][count]);
					} else {
						this.senarioQuestCharList.Add (charId, new CharQuestData ());
						this.senarioQuestCharList [charId].id = charId;
						this.senarioQuestCharList [charId].chapterList = new List<ChapterData> ();
						this.senarioQuestCharList [charId].chapterList.Add (this.allRecollectionScenarioList [i] [count]);
					}
				}

				for (var k = 0; k < this.allRecollectionScenarioList[i][count].questList.Count; k++) {
					QuestData quest = this.allRecollectionScenarioList[i][count].questList[k];
					quest.chapter = this.allRecollectionScenarioList[i][count];
					// Each recollection quest is indexed by questId. Add throws on a repeated id.
					this.senarioQuestList.Add (quest.questId, quest);
				}
			}
		}
	}

	/// <summary>
	/// クエスト情報の設定
	/// </summary>
	public void SetQuestBaseData()
	{
		// The base tables are built once. Later calls return at once, so the offline build below
		// also happens only on the first call.
		if(baseQuestList != null){
			return;
		}

		bool isTutorial = false;

		// オフライン状態の場合はクエストデータを全部表示したい
		// チュートリアル状態の場合は対象クエストのみ表示したい
		if(DataManager.GetCloseModeState().GetState() == DataManager.CloseModeState.STATE.IN_SERVICE) {
			// The tutorial table is considered only while the close-mode state is IN_SERVICE. In
			// any other state the full table is used.
			isTutorial = DataManager.IsNowTutorial();
		}
		
		string tablename = "QuestDataTableFix";
		if  (isTutorial) {
			tablename = "TutorialQuestDataTableFix";
		}
		
		// If the asset or its component is missing, questDataTable is null and every category gets
		// an empty list.
		GameObject go = (GameObject)AssetUtil.GetAssetBundle(tablename);
		QuestDataTable questDataTable = (go == null) ? null : go.GetComponent<QuestDataTable>();
		
		this.baseQuestList = new List<ChapterBaseData>[System.Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length];

		this.allQuestBaseDataMap = new Dictionary<int, QuestBaseData>();
		
		foreach(BsConstans.QUEST_CATEGORY category in System.Enum.GetValues(typeof(BsConstans.QUEST_CATEGORY))){
			this.baseQuestList[(int)category] = new List<ChapterBaseData>();
			
			if(questDataTable == null){
				continue;
			}
			// A table with fewer categories than the enum leaves the remaining categories empty.
			if(questDataTable.questDataTable.Count <= (int)category){
				continue;
			}
			ChapterTable chapters = questDataTable.questDataTable[(int)category];
			for (int i = 0; i < chapters.chapterDataTable.Count; i++){
				ChapterEditData chapterEditData = chapters.chapterDataTable[i];
				ChapterBaseData baseItem = new ChapterBaseData (chapterEditData, category);
				this.baseQuestList[(int)category].Add(baseItem);
				
				foreach(QuestBaseData questItem in baseItem.questList){
					// Add throws if a quest id repeats anywhere in the table.
					this.allQuestBaseDataMap.Add(questItem.questId , questItem);
				}
			}
		}

		// materialChapterMap maps each ACS_MATERIAL item id to the MULTI and DUNGEON chapters
		// whose quests list it. Example: item 5 listed by two quests of chapter 10 gives [10],
		// because each chapter id is stored once per item.
		BsConstans.QUEST_CATEGORY[] categoryList = { BsConstans.QUEST_CATEGORY.MULTI, BsConstans.QUEST_CATEGORY.DUNGEON };
		ItemKind checkItemKind = ItemKind.ACS_MATERIAL;
		this.materialChapterMap = new Dictionary<int, List<int>>();
		foreach (BsConstans.QUEST_CATEGORY category in categoryList) {
			foreach (ChapterBaseData chapterItem in this.baseQuestList[(int)category]) {
				foreach (QuestBaseData questItem in chapterItem.questList) {
					foreach (int itemId in questItem.itemIdList) {
						if (ItemUtil.GetItemKind(itemId) != checkItemKind) {
							continue;
						}
						if (!this.materialChapterMap.ContainsKey(itemId)) {
							this.materialChapterMap.Add(itemId, new List<int>());
						}
						if (!this.materialChapterMap[itemId].Contains(chapterItem.chapterId)) {
							this.materialChapterMap[itemId].Add(chapterItem.chapterId);
						}
					}
				}
			}
		}
		
		// オフラインなら
		if(DataManager.GetCloseModeState().IsOpenMemories()){
			// Offline, the tables are built right away. Online, they wait for the quest-info
			// response requested by RequestData.
			SetQuestDataOffLine();
		}
	}

	/// <summary>
	/// クエスト開始コマンドリクエスト
	/// </summary>
	public int StartQuest( int questId, int deckId, FriendUserData friendData, UserData userData, ItemTable itemTable, bool isUseOnceBoost, int guildTowerHierarchy, DataManager.ParamRaidQuestStart raidParam = null, DataManager.ParamPvpQuestStart pvpPram = null)
	{	
		// SetQuestStartData stores the start result for GetQuestStartData. The user status and
		// item callbacks update those objects when the response arrives.
		QuestStartCmd cmd = new QuestStartCmd(
			new CbQuestStart(this.SetQuestStartData),
			new CbUserStatus(userData.CopyUserStatus),
			new CbSetUserItemList(itemTable.SetUserItemList)
		);
		QuestStartRequest req = cmd.GetRequestData() as QuestStartRequest;
		req.questId = questId;
		req.deckId = deckId;
		req.multiSingle = false;
		// The boost flag is sent as 1 or 0.
		req.useOnceBoost = isUseOnceBoost ? 1 : 0;
		req.guildTowerHierarchy = guildTowerHierarchy;
		cmd.SetFrinedData(friendData);

		// ギルドクエストに必要なパラメータをリクエストに設定 
		if(raidParam != null){
			req.guildRaidEnemyId = raidParam.enemyId;
			req.preRaidStaminaBig = raidParam.staminaBig;
			// The enemy's HP is sent only when the whole manager chain exists and its current
			// enemy matches the requested one. Otherwise guildRaidEnemyHp keeps the request's
			// default.
			if (DataManager.getGuildBasicManager() != null && DataManager.getGuildBasicManager().getEventGuildRaidManager() != null && DataManager.getGuildBasicManager().getEventGuildRaidManager().getCurrentEnemy() != null &&
				DataManager.getGuildBasicManager().getEventGuildRaidManager().getCurrentEnemy().enemyId == req.guildRaidEnemyId) {
				req.guildRaidEnemyHp = DataManager.getGuildBasicManager().getEventGuildRaidManager().getCurrentEnemy().nowHp;
			}
		}
		if(pvpPram != null){
			req.enemyFriendId = pvpPram.enemyFriendId;
			req.pvpSeasonId = DataManager.GetQuestPvpManager().GetSeasonId();
		}
		return NetworkManager.Request( cmd );
	}

	public int RestartQuestAction(QuestRestartCmd.ActionType type, UserData userData, ItemTable itemTable)
	{
		// The flag is cleared before the request, so a true left from an earlier restart is not
		// read while this one is pending. IsPvpLose is not cleared here.
		IsQuestReStart = false;

		QuestRestartCmd cmd = new QuestRestartCmd(
			type,
			new QuestRestartCmd.CallBack(RestartQuestCallBack),
			new CbQuestStart(this.SetQuestStartData),
			new CbUserStatus(userData.CopyUserStatus),
			new CbSetUserItemList(itemTable.SetUserItemList)
			);
		return NetworkManager.Request( cmd );
	}

	private void RestartQuestCallBack(QuestRestartCmd.Response res)
	{
		// Both flags are set from the restart response. They stay as set until the next
		// RestartQuestAction clears IsQuestReStart or this callback runs again.
		IsQuestReStart = res.occurred;
		IsPvpLose      = res.isPvpLose;
	}

	public bool IsCheckQuestReStart()
	{
		return IsQuestReStart;
	}

	public bool IsCheckQuestPvpLose()
	{
		return IsPvpLose;
	}

	/// <summary>
	/// クエスト開始コマンドリクエスト
	/// マルチ1人用
	/// </summary>
	public int StartSingleMultiQuest( int questId, int playerIndex, List<int> deckJob, List<int> deckId, UserData userData, ItemTable itemTable)
	{
		QuestStartCmd cmd = new QuestStartCmd(
			new CbQuestStart(this.SetQuestStartData),
			new CbUserStatus(userData.CopyUserStatus),
			new CbSetUserItemList(itemTable.SetUserItemList)
			);
		QuestStartRequest req = cmd.GetRequestData() as QuestStartRequest;
		req.questId = questId;
		// The single-player multi start sends multiSingle true with the player index and the deck
		// lists. deckId is not set on this request, and the deck lists are passed by reference.
		req.multiSingle = true;
		req.msPlayerIndex = playerIndex;
		req.msDeckIdList = deckId;
		req.msDeckJobList = deckJob;

		return NetworkManager.Request( cmd );
	}
	
	/// <summary>
	/// マルチプレイクエスト開始
	/// </summary>
	/// <returns>リクエストID</returns>
	/// <param name="questId">Quest identifier.</param>
	/// <param name="deckJob">Deck job.</param>
	/// <param name="deckId">Deck identifier.</param>
	/// <param name="friendIdList">Friend identifier list.</param>
	/// <param name="userData">User data.</param>
	/// <param name="multiMaster">Multi master.</param>
	public int StartMultiQuest( int questId, int deckJob, int deckId, List<string> friendIdList, UserData userData, bool multiMaster )
	{
		MultiQuestStartCmd cmd = new MultiQuestStartCmd(
			new CbQuestStart(this.SetQuestStartData),
			new CbUserStatus(userData.CopyUserStatus)
			);
		MultiQuestStartRequest req = cmd.GetRequestData() as MultiQuestStartRequest;
		req.deckJob = deckJob;
		req.questId = questId;
		req.deckId = deckId;
		req.multiMaster = multiMaster;
		req.multiFriendIdList = friendIdList;
		// The random seed comes from MatchingManager and is sent with the request.
		req.randomSeed = MatchingManager.GetRandomSeed();

		return NetworkManager.Request( cmd );
	}

	/// <summary>
	/// クエスト開始時性能計測チェック
	/// </summary>
	/// <returns>The ckech quest.</returns>
	/// <param name="bsPhaseManager">Bs phase manager.</param>
	public int OpenCkechQuest(BsPhaseManager bsPhaseManager)
	{
		// The check request is built from the phase manager's current selection.
		QuestOpenCheckCmd.Request req = new QuestOpenCheckCmd.Request();
		req.questId = bsPhaseManager.SelectedQuestId;
		req.deckIndex = bsPhaseManager.SelectedDeckIndex;
		req.jobIndex = (int)bsPhaseManager.SelectedClassType;
		if (bsPhaseManager.GetselectedFriendInfo() != null && bsPhaseManager.GetselectedFriendInfo().charData != null) {
			req.friendCharaId = bsPhaseManager.GetselectedFriendInfo().charData.id;
		}
		req.singleMulti = bsPhaseManager.SelectedIsSingleMulti ? 1 : 0;
		// multiJobId is sent only when the quest is in questList and has a non-empty
		// multiClassList.
		if (questList.ContainsKey(req.questId) && 
		    questList[req.questId].multiClassList != null && 
		    questList[req.questId].multiClassList.Count > 0){
			req.multiJobId = questList[req.questId].multiClassList.ToArray();
		}
		req.multiDeckIndex = bsPhaseManager.SelectedDeckIndexArray;
		req.pvpSeasonId = DataManager.GetQuestPvpManager().GetSeasonId();
		// CbQuestOpenCheck has an empty body, so the response content is not kept.
		QuestOpenCheckCmd cmd = new QuestOpenCheckCmd(req, new CbQuestOpenCheck(this.CbQuestOpenCheck));
		return NetworkManager.Request(cmd);
	}

	/// <summary>
	/// 性能計測結果
	/// </summary>
	/// <param name="data">Data.</param>
	private void CbQuestOpenCheck(QuestOpenCheckCmd.Response data)
	{
	}

	/// <summary>
	/// クエストスタミナ消費の確認
	/// </summary>
	public int QuestSubStamina(int questId, UserData userData)
	{
		// The result is reset to 0, so GetQuestSubStaminaResult returns false until the callback
		// stores 1.
		mSubStaminResult = 0;
		QuestSubStaminaCmd cmd =  new QuestSubStaminaCmd(questId, false, false, new CbQuestSubStaminaResult(SetQuestSubStaminaResult) , new CbUserStatus(userData.CopyUserStatus));
		return NetworkManager.Request( cmd );
	}

	/// <summary>
	/// マルチクエストスタミナ消費の確認
	/// </summary>
	public int MultiQuestSubStamina(int questId, bool multiMaster, UserData userData)
	{
		mSubStaminResult = 0;
		QuestSubStaminaCmd cmd =  new QuestSubStaminaCmd(questId, true, multiMaster, new CbQuestSubStaminaResult(SetQuestSubStaminaResult), new CbUserStatus(userData.CopyUserStatus));
		return NetworkManager.Request(cmd);
	}

	/// <summary>
	/// クエストスタミナ消費の確認結果
	/// </summary>
	public void SetQuestSubStaminaResult(int result)
	{
		mSubStaminResult = result;
	}

	/// <summary>
	/// クエストスタミナ消費の確認結果
	/// </summary>
	public bool GetQuestSubStaminaResult()
	{
		// Only a result of exactly 1 counts as success. Any other value gives false.
		return mSubStaminResult == 1;
	}

	/// <summary>
	/// クエスト開始コマンドの結果取得
	/// </summary>
	public QuestStartData GetQuestStartData()
	{
		// The start data is handed out once. A second call returns null until SetQuestStartData
		// stores new data.
		QuestStartData ret = questStartData;
		questStartData = null;
		
		return ret;
	}

	/// <summary>
	/// クエスト開始コマンドの結果取得
	/// </summary>
	public void SetQuestStartData(QuestStartData data)
	{
		questStartData = data;
	}

	/// <summary>
	/// クエスト終了コマンドリクエスト
	/// </summary>
	public int EndQuest(QuestStatus status, int clearTime, int starNum, DataManager.QuestPlayCounter questResult, long proveScore, int provePhase, UserData user, AllCharData charaData, ItemTable itemTable, DataManager.ParamRaidQuestEnd raidParam = null, DataManager.ParamPvpQuestEnd pvpParam = null, DataManager.ParamChallengeQuestEnd challengeParam = null)
    {
        // SetQuestEndData builds the result. The other callbacks update the user, character and
        // item data from the response.
        QuestEndCmd cmd = new QuestEndCmd(
			status,
			clearTime,
			starNum,
			questResult,
			proveScore,
			provePhase,
			new CbSetQuestEndData(SetQuestEndData),
			new CbUserData(user.CopyUserData),
			new CbSetUserCharadata(charaData.SetUserCharadata),
			new CbSetUserItemList(itemTable.SetUserItemList),
			new CbSetUserTacticalFormData(charaData.SetUserTacticalFormData)
		);
		cmd.userLevel = user.userLevel;

		// ギルドクエストに必要なパラメータをリクエストに設定 
		if(raidParam != null){
			cmd.req.raidAddDamage = raidParam.addDamage;
		}
		if(pvpParam != null){
			cmd.req.isWin = pvpParam.isWin;
			cmd.req.lastHpByMine = pvpParam.lastHpByMine;
			cmd.req.lastHpByEnemy = pvpParam.lastHpByEnemy;
			cmd.req.isTimeup = pvpParam.isTimeup;
			cmd.req.addTotalDamage = pvpParam.addTotalDamage;
			cmd.req.recvTotalDamage = pvpParam.recvTotalDamage;
		}
		if(challengeParam != null){
			cmd.req.challengeBossHp = challengeParam.challengeBossHp;
			cmd.req.challengeBossPartsHp = challengeParam.challengeBossPartsHp;
		}

		// questEndData is reset to an empty QuestEndData before the request. GetQuestEndData
		// returns that placeholder until SetQuestEndData replaces it.
		questEndData = new QuestEndData();
		return NetworkManager.Request(cmd);
	}

	/// <summary>
	/// クエスト終了コマンド結果のセット
	/// </summary>
	public void SetQuestEndData(
		int before,
		int after,
		ProtocolUserLevelUpResult result,
		QuestEndEventReward eventReward,
		int starNum,
		List<ProtocolItemData> itemDataList,
		QuestEndResponse res)
	{
		QuestEndData data = new QuestEndData();

		// If result is null, every flag stays false, including isLevelUpFacility, which is worked
		// out from before and after only when result is present.
		UserLevelUpResult reporocol = new UserLevelUpResult();
		if ( result != null )
		{
			reporocol.isLevelUp = result.rankUp;
			reporocol.isStaminaFull = result.staminaFull;
			reporocol.isStaminaMaxUp = result.staminaMaxUp;
			reporocol.isRaidStaminaFull = result.raidStaminaFull;
			reporocol.isLevelUpFacility = SceneCity.isLevelUpFacility(before, after);
		}
		data.levelUpResult = reporocol;
		data.eventReward = eventReward;
		data.starNum = starNum;

		// afterGold is the num of the first entry whose itemId is 20001, or 0 if there is none.
		// itemDataList and res must be non-null.
		ProtocolItemData goldItem = itemDataList.Find(delegate (ProtocolItemData item) {
			return item.itemId == 20001;
		});
		data.afterGold = goldItem != null ? goldItem.num : 0;
		data.gotoPresentByFirstReward = res.gotoPresentByFirstReward;
		data.outBreakQuestId = res.outBreakQuestId;

		questEndData = data;
	}

	/// <summary>
	/// クエスト終了コマンドの結果の取得
	/// </summary>
	public QuestEndData GetQuestEndData()
	{
		return questEndData;	
	}
	
	/// <summary>
	/// クエストキー解除コマンドリクエスト
	/// </summary>
	public int UseQuestKey( int chapterId, bool isKey , ItemTable itemTable , UserData user  )
	{
		// The refresh delegate rebuilds the quest tables through SetQuestData when the key
		// response arrives.
		QuestKeyCmd cmd = new QuestKeyCmd( 
			chapterId , 
			isKey , 
			new QuestDataRefresh( SetQuestData ) , 
			new CbSetUserItemList( itemTable.SetUserItemList ) , 
			new CbUserData( user.CopyUserData )
		);
		return NetworkManager.Request( cmd );
	}

	/// <summary>
	/// クエスト続きからプレイをリクエスト
	/// </summary>
	/// <returns>The quest.</returns>
	/// <param name="useItem">Use item.</param>
	/// <param name="itemId">Item identifier.</param>
	public int ContinueQuest(bool useItem, int itemId, ItemTable itemTable, UserData user)
	{
		QuestContinueCmd cmd = new QuestContinueCmd(
			useItem,
			itemId,
			new CbSetUserItem( itemTable.SetUserItem ),
			new CbUserData(user.CopyUserData)
			);
		return NetworkManager.Request(cmd);
	}

	protected override int RequestData()
    {
		// In memories mode no request is made and 0 is returned, and IsRequestDone reports the
		// load as finished.
		if(DataManager.GetCloseModeState().IsOpenMemories()){
			return 0;
		}

		mQuestInfoCmd = new QuestInfoCmd();
		// The response is fed to SetQuestData through the refresh delegate. The command is kept in
		// mQuestInfoCmd.
		mQuestInfoCmd.refresh = new QuestDataRefresh( SetQuestData );

        return NetworkManager.Request(mQuestInfoCmd);
    }

	/// <summary>
	/// データ再取得に必要なフラグ破棄
	/// </summary>
	public void InitData() {
		mInit = false;
		mReq = false;
	}

	protected override bool IsRequestDone()
	{
		if(DataManager.GetCloseModeState().IsOpenMemories()){
			return true;
		}

		return NetworkManager.IsDone( mReqId );
	}

	public bool CheckCampaign( BsConstans.QUEST_CATEGORY inCategory ){
		
		bool bRet = false;
		
		// allQuestList must already be built. The method returns true on the first chapter flagged
		// by either the stamina campaign or the release campaign.
		foreach ( ChapterData item in this.allQuestList[(int)inCategory] ) {
			if(false == item.isCampaignByStamina && false == item.isCampaignByRelease){
				continue;//キャンペーン対象ではない
			}
			
			bRet = true;
			break;
		}
		
		return bRet;
	}
	
	public bool CheckCanPlay( BsConstans.QUEST_CATEGORY inCategory ){
		
		bool bRet = false;
		
		// A chapter counts as playable when it is open, its key is open and IsKeyOpenTime holds.
		// The method stops at the first such chapter.
		foreach ( ChapterData item in this.allQuestList[(int)inCategory] ) {
			if(false == item.IsOpen()){
				continue;//クリアしていない
			}
			if(false == item.isKeyOpen){
				continue;
			}
			if(false == item.IsKeyOpenTime()){
				continue;//アンロック時間の前
			}
			
			bRet = true;
			break;
		}
		
		return bRet;
	}
	
	public bool CheckCanPlayVolume( BsConstans.VOLUME_TYPE inType ){
		
		bool bRet = false;

		// Only STORY chapters of the given volume are checked, using the same three tests as
		// CheckCanPlay.
		foreach ( ChapterData item in this.allQuestList[(int)BsConstans.QUEST_CATEGORY.STORY] ) {
			if(item.volumeType != inType){
				continue;
			}
			
			if(false == item.IsOpen()){
				continue;//クリアしていない
			}
			if(false == item.isKeyOpen){
				continue;
			}
			if(false == item.IsKeyOpenTime()){
				continue;//アンロック時間の前
			}
			
			bRet = true;
			break;
		}
		
		return bRet;
	}
	
	public bool CheckclearAnythingVolume( BsConstans.VOLUME_TYPE inType ){
		
		bool bRet = false;

		foreach ( ChapterData item in this.allQuestList[(int)BsConstans.QUEST_CATEGORY.STORY] ) {
			if(item.volumeType != inType){
				continue;
			}
			
			if(false == item.IsOpen()){
				continue;//クリアしていない
			}
			if(false == item.isKeyOpen){
				continue;
			}
			if(false == item.IsKeyOpenTime()){
				continue;//アンロック時間の前
			}
			
			// Besides being playable, the chapter must also report at least one NORMAL clear from
			// GetClearNum.
			if (item.GetClearNum(QUEST_MODE.NORMAL, false) <= 0){
				continue;//クリアしていない
			}

			bRet = true;
			break;
		}
		
		return bRet;
	}

	/**
	 * @return フレンドマルチの予約スケジュール
	 */
	public MultiModeSchedule getMultiModeSchedule(){
		// The same object is returned every time, and SetQuestData updates it in place.
		return this.multiModeSchedule;
	}

	//----
	/// <summary>
	/// 全クエスト情報
	/// UIに渡すのはこちら
	/// </summary>
	public 	List<ChapterData>[]							allQuestList;
	
	/// <summary>
	/// 章のイベント情報
	/// UIに渡すのはこちら
	/// </summary>
	public	Dictionary<int, ChapterData>				chapterList;
	
	/// <summary>
	/// クエストリスト
	/// [リストキー:クエストID [値:QuestData]
	/// </summary>
	public 	Dictionary<int, QuestData>					questList;
	
	/// <summary>
	/// キャラ別シナリオクエストリスト
	/// </summary>
	public	Dictionary<int, CharQuestData>				questCharList;

	/// <summary>
	/// キャラ別思い出シナリオクエストリスト
	/// </summary>
	public 	List<ChapterData>[]							allRecollectionScenarioList;

	/// <summary>
	/// 思い出シナリオ章のイベント情報
	/// UIに渡すのはこちら
	/// </summary>
	public	Dictionary<int, ChapterData>				scenarioChapterList;

	/// <summary>
	/// 思い出シナリオクエストリスト
	/// [リストキー:クエストID [値:QuestData]
	/// </summary>
	public 	Dictionary<int, QuestData>					senarioQuestList;

	/// <summary>
	/// キャラ別思い出シナリオクエストリスト
	/// </summary>
	public	Dictionary<int, CharQuestData>				senarioQuestCharList;

	/// <summary>
	/// クエストの予約日時スケジュール
	/// </summary>
	public List<List<ChapterScheduleData>> subQuestScheduleList;

	/// <summary>
	/// クエスト情報
	/// DBから取った状態のみ
	/// 内部処理専用
	/// </summary>
	private List<ChapterBaseData>[]						baseQuestList;

	/// <summary>
	/// 詳細を見る用のクエスト情報
	/// MapでなくそのままListにしたほうがよい
	/// </summary>
	public Dictionary<int, QuestBaseData> 				allQuestBaseDataMap;

	/// <summary>
	/// イベントデータ
	/// </summary>
	public 	QuestInfoCmd								mQuestInfoCmd;

	/// <summary>
	/// クエスト開始データ
	/// </summary>
	private QuestStartData								questStartData;
	
	/// <summary>
	/// クエスト終了データ
	/// </summary>
    private QuestEndData                                questEndData;
	
	/// <summary>
	/// 証データ
	/// </summary>
	public QuestProve									questProve;

	/// <summary>
	/// ドロップアイテムのチャプターID
	/// </summary>
	public Dictionary<int, List<int>> 					materialChapterMap; // アイテムIDとバトル系クエストのチャプターIDマップ

	/// <summary>
	/// Set only by RestartQuestCallBack and cleared at the start of RestartQuestAction.
	/// </summary>
	bool IsQuestReStart = false;							// バトルクエストの中でリスタートダイアログの表示
	/// <summary>
	/// Set only by RestartQuestCallBack. It holds the last restart response's value.
	/// </summary>
	bool IsPvpLose;											// PVP敗北フラグ
	/// <summary>
	/// 0 while a stamina check is pending. It holds whatever value the callback stored.
	/// </summary>
	int mSubStaminResult = 0;								// スタミナ消費の結果

	/// <summary>
	/// マルチモードのスケジュール.
	/// </summary>
	private MultiModeSchedule multiModeSchedule = new MultiModeSchedule();
}

/// <summary>
/// クエスト開始データ
/// </summary>
public class QuestStartData 
{
	/// <summary>
	/// These properties read questData, which starts as a new QuestBaseData. They only fail if
	/// questData is replaced with null.
	/// </summary>
	public bool disableContinue{
		get{ return this.questData.disableContinue; }
	}
	/// <summary>
	/// The star result is shown only for STORY quests.
	/// </summary>
	public bool isDispStarResult { get {return this.questData.category == BsConstans.QUEST_CATEGORY.STORY;} }
	/// <summary>
	/// Any nonzero dummyDeckId marks a dummy deck.
	/// </summary>
	public bool isDummyDeck { get {return this.questData.dummyDeckId != 0;} }

	public int questId = 0;
	public QuestBaseData questData = new QuestBaseData();
	public List<ProtocolQuestWaveItem> waveItemList = null;//課題クエスト達成情報
	public List<UserCharaData> charaDataList = null;//味方キャラ情報
	public List<UserMediumData> mediumDataList = null;//媒介情報
	public int leader = 0;
	public int friend = 0;//フレンドキャラID
	public int tacticalFormIndex = 0;//部隊スキルのインデックス
	public bool firstClearItem = false;//初回クリアボーナスがあるか
	public ProtocolItemData multiLeaderItem;//リーダーにもアイテムを渡す場合
	public int rewardGold = 0;
	public int rewardUserExp = 0;
	public int rewardHeroExp = 0;
	public int rewardTacticalFormExp = 0;
	public string questName;
	public int continueHeroStonePrice = 0;		// コンティニュー時に必要なヒーロー石の数
	public int continueItemId = 0;				// コンティニュー時に必要なアイテムID（使うと、ヒーロー石はいらない）
	public List<FriendUserData> friendData;
	public int multiClassLeaderIndex 
	{
		get{return this.questData.multiClassLeaderIndex;}
	}
	public int multiClassMineIndex = 0;
	public EventData.Type eventType = EventData.Type.INVALID;
	public int totalEventBonusRatio = 0;
	public string waveObjName;	// バトル背景のプレハブの名前
	public bool isRestartBattle = false;
	public bool isRestartWithContinue;
	public bool isRestartSingleMulti;

	public long proveHighScore;	// ハイスコア

	/// <summary>
	/// The guild tower ratios default to 100.
	/// </summary>
	public int guildTowerRatioByHp = 100;
	public int guildTowerRatioByAtk = 100;
	public int guildTowerRatioByDef = 100;
	public int guildTowerHierarchy = 0;	//ギルドタワー限定クエストへの挑戦権を行使して挑んだ場合の挑戦を受けたフロア

	public QuestStartDataByRaid raidData;		// ギルド討伐のパラメータ
	public QuestStartDataByPvp pvpData;		// PVPのパラメータ
	public QuestStartDataByChallenge challengeData;//チャレンジクエストのパラメータ
}

/// <summary>
/// クエスト開始データバイPVP
/// </summary>
public class QuestStartDataByPvp
{
	public UserPvpMediumData userPvpMediumData;
	
	public int soulartsCharaIndex; //発動するキャラのmHeroCharaDataのインデックス
	
	public SkillBase.START_COND  charaSoulartsCond;
	public float  charaSoulartsParam;

	public SkillBase.START_COND  mediumSoulartsCond;
	public float mediumSoulartsParam;
	
	public QuestPvpEnemyInfo pvpEnemyInfo;
	
	public long beforeScore;
	public QuestPvpUserData.Rank beforeScoreRank;
	
	public long afterScoreByWin;
	public QuestPvpUserData.Rank afterScoreRankByWin;
	
	public long afterScoreByLose;
	public QuestPvpUserData.Rank afterScoreRankByLose;
}

/// <summary>
/// クエスト開始データバイギルド 
/// </summary>
public class QuestStartDataByRaid
{
	public bool	isGuildRaid;							//< ギルド討伐クエストフラグ
	public int	enemyNowHp;								// 敵の現在HP
	public int	enemyMaxHp;								// 敵の最大HP
	/// <summary>
	/// The battle time defaults to 60 unless it is set from the start response.
	/// </summary>
	public int	battleTimeBySecond = 60;				// バトル時間
	public int	prevTotalDamage;						// 前回までの合計ダメージ
	public int	enemyLevel;								// 敵のレベル
	
	public int enemyRatioByPAtk = 100;					// 敵物理攻撃比率
	public int enemyRatioByMAtk = 100;					// 敵魔法攻撃比率
	public int enemyRatioByPDef = 100;					// 敵物理防御比率
	public int enemyRatioByMDef = 100;					// 敵魔法防御比率
	public int enemyRatioByOptionHP = 100;				// 敵HP最大値比率
	
	public int staminaBonusAddBySp = 0;					// 毎秒付加スタミナボーナス（戦闘終了時に付加）
	public int staminaBonusRatioByHp = 100;				// スタミナボーナス遅延HP部分の追加率(%)
	public int staminaBonusRatioByPAtk = 100;			// スタミナボーナス物理攻撃力部分の追加率(%)
	public int staminaBonusRatioByMAtk = 100;			// スタミナボーナス魔法攻撃力部分の追加率(%)
	public int staminaBonusRatioByPDef = 100;			// スタミナボーナス物理防御力部分の追加率(%)
	public int staminaBonusRatioByMDef = 100;			// スタミナボーナス魔法防御力部分の追加率(%)
	
	/// <summary>
	/// The bonus map and both damage lists start empty rather than null, so they can be enumerated
	/// without a check.
	/// </summary>
	public Dictionary<int, int> eventBonusRatio = new Dictionary<int, int>();		// イベント入手ボーナスの比率
	public List<GuildRaidDamageInfo> firstEffectInfo = new List<GuildRaidDamageInfo>();		// 自身の最初ダメージ情報
	public List<GuildRaidDamageInfo> damageRanking = new List<GuildRaidDamageInfo>();			// ダメージランキング情報
}

public class GuildRaidDamageInfo{
	public string userName;
	public int addDamage;
	public bool isMine;
	public int charaId;
	public long updateTime;
}

public class QuestStartDataByChallenge
{
	public int	enemyMaxHp;								// 敵の最大HP
	public int	enemyNowHp;								// 敵の現在HP
	public List<int> enemyNowPartsHp;					// 敵の部位の現在HP
	public int	battleTimeBySecond;						// バトル時間
	public int	battleCount;							// 挑戦回数

	public int bonusRatioByHp = 100;					// ボーナスHP比率
	public int bonusRatioByPAtk = 100;					// ボーナス物理攻撃力比率
	public int bonusRatioByMAtk = 100;					// ボーナス魔法攻撃力比率
	public int bonusRatioByPDef = 100;					// ボーナス物理防御力比率
	public int bonusRatioByMDef = 100;					// ボーナス魔法防御力比率
}

/// <summary>
/// クエスト終了データ
/// </summary>
public class QuestEndData 
{
	/// <summary>
	/// Stars are shown only when starNum is nonzero. SetQuestEndData takes the value from the end
	/// response.
	/// </summary>
	public bool isDispStar { get {return this.starNum != 0;} }

	public int starNum = 0;			//獲得スター数
	public int afterGold = 0;	//所持ゴールド
	public UserLevelUpResult levelUpResult = new UserLevelUpResult();	//レベルアップ情報
	public QuestEndEventReward eventReward = new QuestEndEventReward();//イベント情報
	public bool gotoPresentByFirstReward = false;
	public int outBreakQuestId = 0;	//遷移するかもしれないクエストID
}

public class UserLevelUpResult
{
	public bool isLevelUp = false;		//メダルランク
	public bool isLevelUpFacility = false;	//施設レベル解放
	public bool isStaminaMaxUp = false;	//スタミナ上限
	public bool isStaminaFull = false;	//スタミナ全回復
	public bool isRaidStaminaFull = false;	//レイドスタミナ全回復
}

public class QuestCampaign
{
	public int campaignId;
	public string campaignName;
	public bool staminaEnableFlag;
	public bool releaseEnableFlag;
	public DateTime startTime;
	public DateTime endTime;
	
	/// <summary>
	/// A campaign lists its chapters separately for the stamina effect and the release effect. Each
	/// list goes with its own enable flag.
	/// </summary>
	public List<int> chapterListByStamina;
	public List<int> chapterListByRelease;
}
