/*
 * Drives the quest selection scene as a per-frame state machine. Initialize only resets flags.
 * Update then walks through four steps. INIT asks DataManager to rebuild quest data and either
 * event or mission data. AWAKE waits for the scene object and every required data set, then queues
 * asset bundles. WAIT waits for the loads, builds the character and medium lookups, creates the
 * phase and GUI managers and runs initData. LIVE picks BGM each frame, gates input, handles the
 * back key and watches for scene jumps. initData chooses the first page from the parameter's jump
 * state and from values NextScene saved in BsStatics on the previous visit. On leaving, NextScene
 * writes the current selection back to BsStatics and builds the parameter object for the next
 * scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fields are reset by Initialize and initData on each entry. Anything that must survive a trip to
/// battle, deck editing or matching and back is written to BsStatics in NextScene and read back in
/// initData. The jump state is remapped the same way in several places, so returns from result,
/// deck or matching land back in tower, guild multi, guild raid or PvP.
/// </summary>
public class SceneBattleSelector : AbstractScene
{
	//-------------------------------------------------------------------------------
	// Phase
	private BsPhaseManager phaseManager;

	//-------------------------------------------------------------------------------
	// GUI
	private BsGUIManager guiManager;

	//-------------------------------------------
	// UI
	private CmnMenu.MENU nextScene;

	//-------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------
	// 使用データ
	private AllQuestData allQuestData;
	/// <summary>
	/// Owned characters keyed by chara id. initAsset rebuilds it on each entry and it is handed to
	/// the phase manager. The hero-growth prompt in LIVE reads a name from it, so jumpHeroId must
	/// be one of its keys when that prompt fires.
	/// </summary>
	private Dictionary<int, CharData> charList;
	/// <summary>
	/// Medium entries grouped by chara id. initAsset only replaces it when DataManager returns
	/// medium data. AWAKE does not advance until that data is non-null.
	/// </summary>
	private Dictionary<int, MikoInfo> mikoList;

	//-------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------
	private enum STEP
	{
		/// <summary>
		/// Set by Initialize. The first Update starts the data rebuilds and moves straight on to
		/// AWAKE without waiting.
		/// </summary>
		INIT,
		/// <summary>
		/// Waits until the scene object is active and every DataManager set this scene needs is
		/// non-null, then queues the asset loads exactly once.
		/// </summary>
		AWAKE,
		/// <summary>
		/// Waits for every bundle tagged with this scene type to finish loading and for DataManager
		/// to stop updating.
		/// </summary>
		WAIT,
		/// <summary>
		/// Normal running state. IsLive reports true only here, and almost all per-frame work
		/// happens in this step.
		/// </summary>
		LIVE,
		/// <summary>
		/// Entered when the phase manager ends towards the quest menu. It holds the scene until
		/// DataManager reports that the quest open check is finished.
		/// </summary>
		ENDWAIT,
		/// <summary>
		/// Leaving for another scene. If the scene object becomes active again while in this step,
		/// Update withdraws the end request and resumes at mode select.
		/// </summary>
		SLEEP,
		/// <summary>
		/// Waits for quest data to exist, refreshes allQuestData and shows the loading window
		/// before moving to REWAIT.
		/// </summary>
		RECONNECT,
		/// <summary>
		/// Waits for this scene's bundles, then reruns initData with the managers that already
		/// exist and returns to LIVE.
		/// </summary>
		REWAIT,
		NONE,
	};
	/// <summary>
	/// Current step of the Update machine. Besides Initialize and Update, only initData writes it,
	/// setting SLEEP on the empty-PvP path and the ENDING2 path.
	/// </summary>
	private STEP step;

	/// <summary>
	/// Progress of the unlock window. NONE means nothing is pending. REQUEST means initData asked
	/// for a window that LIVE opens once no congratulation panel is visible. OPEN means CmnWindow
	/// is showing it.
	/// </summary>
	private enum OPEN_STEP
	{
		NONE,
		REQUEST,
		OPEN,
	};

	/// <summary>
	/// Root object located by this class's type name. Its activeSelf gates AWAKE, selects the load
	/// priority in LoadAssets and wakes the scene from SLEEP.
	/// </summary>
	private GameObject myScene;
	/// <summary>
	/// One-shot request for the hero-growth dialog. The FROM_RESULT character-quest branch sets it,
	/// and LIVE clears it on the frame the dialog opens.
	/// </summary>
	private bool isJumpHero;
	/// <summary>
	/// Character to open in hero growth, or -1 for none. LIVE jumps only when it is above zero and
	/// the dialog's YES button is set.
	/// </summary>
	private int jumpHeroId;
	private OPEN_STEP modeOpenStep;
	/// <summary>
	/// Unlock window type to show or react to. The CHALLANGE value set by Initialize only matters
	/// if a step is raised without a type.
	/// </summary>
	private CmnWindowModeOpen.TYPE modeOpenType;
	/// <summary>
	/// Queues a follow-up info window after the MIKO6 unlock window. It is set only when
	/// DataManager reports that no such id is registered.
	/// </summary>
	private bool isDispDorbetorId;
	/// <summary>
	/// Set whenever a back press was taken by a popup or window instead of stepping the phase back.
	/// </summary>
	private bool isIgnoreReturn;
	/// <summary>
	/// Armed after a first clear of dungeon chapter 30005. Once the dungeon-complete panel is
	/// hidden, LIVE opens the campaign info window if the campaign check passes, then clears this
	/// flag.
	/// </summary>
	private bool isRevew;
	/// <summary>
	/// Pending outbreak notice raised by an event battle result. LIVE shows it once no common
	/// window and no event result panel is active.
	/// </summary>
	private bool isOutBreak;

	//-------------------------------------------------------------------------------
	///<summary>
	/// 新規に必要なソースをロード
	/// UnloadUnusedされてもJumpScene時にメモリに残るもの
	///</summary>
	///
	public static void LoadAssetsInternal (AssetManager.OWNER owner, BsConstans.JUMP_STATE state, int pri)
	{
		// This method is static, so it needs no scene instance. Every bundle it loads is tagged
		// with the owner and priority the caller passes. The seven bundles before the switch are
		// loaded for every mode.
		AssetUtil.LoadAssetBundle("BattleSelector/GUI/GUI_BattleSelector_Cmn", owner, pri);
		AssetUtil.LoadAssetBundle("BattleSelector/GUI/GUI_BattleSelectorWindow_Cmn", owner, pri);
		AssetUtil.LoadAssetBundle("CardAll/Card_Icon", owner, pri);
		AssetUtil.LoadAssetBundle("CardAll/Card_Middle", owner, pri);
		AssetUtil.LoadAssetBundle("CardAll/Card_Rich", owner, pri);
		AssetUtil.LoadAssetBundle("BattleSelector/GUI/Icon_Enemy", owner, pri);
		AssetUtil.LoadAssetBundle("BattleSelector/GUI/ItemIcon_Drag", owner, pri);

		// Returns from result, deck or matching carry no mode of their own, so the mode is
		// recovered from BsStatics. The four checks run in order and a later match overwrites an
		// earlier one. For example, a tower return with isPvP also set resolves to FOR_PVP.
		if (state == BsConstans.JUMP_STATE.FROM_RESULT ||
			state == BsConstans.JUMP_STATE.FROM_DECK ||
			state == BsConstans.JUMP_STATE.FROM_MATCHING
		   ) {
			if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ) state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;
			if( BsStatics.isGuildMulti						) state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI;
			if( BsStatics.isGuildRaid						) state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
			if( BsStatics.isPvP								) state = BsConstans.JUMP_STATE.FOR_PVP;
		}

		// Only the three guild modes and PvP get their own sets. NORMAL, every other FOR_ jump and
		// any unmatched FROM_ return fall to the default story set.
		switch (state) 
		{
		case BsConstans.JUMP_STATE.FOR_GUILD_TOWER:
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildTower", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildTower_Window", 			owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildTower_Bar", 				owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildTower_List_player",		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildTower_Ranking_UserBar",	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_FriendBar",	owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/UserTitle", 							owner, pri);
			break;
		
		// Guild multi adds just three bar bundles on top of the common set; it loads no window or
		// background bundles of its own here.
		case BsConstans.JUMP_STATE.FOR_GUILD_MULTI:
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_Chapter", owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_QuestBar", owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_ItemUseBar", owner, pri);
			break;
			
		case BsConstans.JUMP_STATE.FOR_GUILD_RAID:
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildRaid", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildRaid_Window",			owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/GuildRaid_Bar", 				owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveRanking_UserBar", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_FriendBar",	owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/UserTitle", 							owner, pri);
			break;
			
		case BsConstans.JUMP_STATE.FOR_PVP:
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvPSelector", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvP_Btn_FriendBar", 			owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvP_List_RankingBar", 			owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvPItemGet", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvPItem_List_ClassUpItem", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvPItem_List_RankingItem", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/PvPItem_List_RankingItem_Item",	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelectorWindow_PvP",		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ItemIconInfo_Big", 				owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/UserTitle", 							owner, pri);
			AssetUtil.LoadAssetBundle("CardAll/MikoCard_Icon",  							owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Auth_mission", 					owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Mission_Btn_ListBar", 				owner, pri);
			break;
		
		default: // STORY or 魂の調達
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Main", 				owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelectorWindow_Main", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_Chapter", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_QuestBar", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_ScenarioBar", 	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_FriendBar", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_Btn_ItemUseBar", 	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_List_player", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/BattleSelector_List_schedule", 	owner, pri);
			AssetUtil.LoadAssetBundle("HeroSpirit/GUI/HeroInfo_List_Itemown", 				owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/Cmn_Auth_complete", 						owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/Auth_Congratulation", 				owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/Auth_StoryClear", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveItem_List", 					owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveRanking_List_ScoreItem", 		owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveRanking_List_ScoreItem_Item",	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveRanking_List_HighScoreItem", 	owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ProveRanking_UserBar", 			owner, pri);
			AssetUtil.LoadAssetBundle("BattleSelector/GUI/ItemIconInfo_Big", 				owner, pri);
			AssetUtil.LoadAssetBundle("Common/GUI/UserTitle", 								owner, pri);
			break;
		}
	}

	/// <summary>
	/// Queues every asset the resolved mode needs. The shared set goes through LoadAssetsInternal
	/// under an owner named after this type. Backgrounds, sounds and event bundles are tagged with
	/// GetType(), so WAIT can poll IsLoadingAssetBundle(GetType()) for them. It also starts guild,
	/// raid or PvP server requests. WAIT continues only once DataManager.IsUpdating is false.
	/// </summary>
	private void LoadAssets()
	{
		//-------------------+------------------+-----------------------------------
		// リソース種別		| タイプ			|		備考
		//					|					| 	(自身のシーンで使用するもの)
		//-------------------+------------------+-----------------------------------------
		// 					|					|
		// GarbageCollect	| UnloadUnusedだけ	|	JumpSceneまで利用される
		// 使い方			|  AssetUtil		|
		//-------------------+------------------+-----------------------------------------
		// 	Static			| UnloadUnusedだけ	|	SceneBattleSelector内でのみ利用する
		// 常駐分			| AssetManage		| 	CommonAuthSelectorなどから戻った際
		// 					| 					|	（バトル中も一時的に残る）
		//-------------------+------------------+-----------------------------------------
		// 	個別分			+ UnloadUnusedだけ	+
		// インスタンス		| IncetanceLoader	|
		//-------------------+------------------+-----------------------------------------
		//
		// 常駐分：Listの中にインスタンスが入っているプラハブ
		// インスタンス:前記以外のプラハブ

		int pri = (myScene.activeSelf == true)?(0):(99-2);

		// pri, computed just above, is 0 while the scene object is active and 99-2 = 97 otherwise.
		// AWAKE calls this only after activeSelf is true, so on that path it is always 0.
		SceneBattleSelectorParam param = mSceneParam as SceneBattleSelectorParam;
		// A missing parameter object is treated as a NORMAL entry.
		BsConstans.JUMP_STATE state = (param != null) ? (param.state) : (BsConstans.JUMP_STATE.NORMAL);

		// Same remapping as LoadAssetsInternal. This local copy is what picks backgrounds,
		// requests and BGM below.
		if (state == BsConstans.JUMP_STATE.FROM_RESULT ||
			state == BsConstans.JUMP_STATE.FROM_DECK ||
			state == BsConstans.JUMP_STATE.FROM_MATCHING
		   ) {
			if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ) state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;
			if( BsStatics.isGuildMulti						) state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI;
			if( BsStatics.isGuildRaid						) state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
			if( BsStatics.isPvP								) state = BsConstans.JUMP_STATE.FOR_PVP;
		}
		
		//-------------------------------------------------------------------------------
		// プリロードされていたら開放
		try {
			// OWNER is parsed from this class's type name. If no member matches, Enum.Parse throws
			// and the empty catch skips the shared bundles. Any exception from those loads is
			// swallowed the same way. The per-mode loads below still run either way.
			AssetManager.OWNER owner = (AssetManager.OWNER)Enum.Parse(typeof(AssetManager.OWNER), this.GetType ().ToString());
			LoadAssetsInternal( owner, state, pri );
		} catch {
		}

		switch (state) 
		{
		case BsConstans.JUMP_STATE.FOR_GUILD_TOWER:
			// The background pair depends on whether anything in the second volume is cleared:
			// index 1 if not, index 15 if so. The three guild branches and the default branch all
			// make the same choice; PvP uses index 14 instead.
			bool bCleared = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
			if( bCleared==false ) AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[1],					GetType(), pri);
			else				  AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[15],					GetType(), pri);
			// Starts the joined-guild request. The routing in initData later reads guild state
			// such as isJoinGuild and the tower info.
			DataManager.getGuildBasicManager().RequestGetJoinGuildData(true, false, true);
			
			//-------------------------------------------##
			// 効果音・BGMロード	##
			//-------------------------------------------##
			AssetUtil.LoadSound("srb_bgm046", GetType(), pri);
			
			break;
		
		case BsConstans.JUMP_STATE.FOR_GUILD_MULTI:
			bCleared = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
			if( bCleared==false ) AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[1],					GetType(), pri);
			else				  AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[15],					GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[5],			GetType(), pri);
			// Guild multi asks only for the join and error check, not the full guild data that the
			// tower branch requests.
			DataManager.getGuildBasicManager().RequestCheckJoinAndError();
			break;
		
		case BsConstans.JUMP_STATE.FOR_GUILD_RAID:
			bCleared = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
			if( bCleared==false ) AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[1],					GetType(), pri);
			else				  AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[15],					GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[13],	GetType(), pri);
			// While the pre-raid tutorial is still due, the new-boss flag in PlayerPrefs is reset
			// to 0. The RAID event in the default branch does the same.
			DataManager.getGuildBasicManager().RequestGuildRaid();
			if( DataManager.GetAllEventData().GetEventPreRaidManager().isDispTutorial() ){
				PlayerPrefs.SetInt( BsGUIEventPageGuildRaid.RAID_BOSS_NEW, 0 );
			}
			
			//-------------------------------------------##
			// 効果音・BGMロード	##
			//-------------------------------------------##
			AssetUtil.LoadSound("srb_bgm060", GetType(), pri);
			
			break;
		
		case BsConstans.JUMP_STATE.FOR_PVP:
			AssetUtil.LoadAssetBundle( BsGUIBgAnime.TEXTURE_PATH[14], GetType(), pri);
			// Because FOR_PVP can only come from a parameter, param is non-null here. param.state
			// is the raw state, so a deck return remapped to FOR_PVP skips the PvP info refresh;
			// every other PvP entry requests it.
			if( param.state != BsConstans.JUMP_STATE.FROM_DECK ){
				DataManager.GetQuestPvpManager().RquestUpdateInfo( true, true );
			}
			
			//-------------------------------------------##
			// 効果音・BGMロード	##
			//-------------------------------------------##
			AssetUtil.LoadSound("srb_bgm060", GetType(), pri);

			break;
		
		default: // STORY or 魂の調達
			// チュートリアルで追加になる分
			if( DataManager.GetUserData() != null ) {
				// The tutorial bundle is added only at the third-battle tutorial step.
				if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle ){
					AssetUtil.LoadAssetBundle( "Tutorial/GUI/GUI_Tutorial_BattleSelector", GetType(), pri );	// 戦闘戻った時の☆表示の為
				}
			}
            
			#region イベントクエスト
			// Event assets are skipped during any tutorial and when no event id is set. INVASION
			// loads only while the event itself is enabled. SEPARATE, RAID and CHALLENGE also load
			// during their result period.
			bool checkTut = DataManager.IsNowTutorial();
			if( !checkTut  && 
				DataManager.GetEventData() != null && 
				DataManager.GetEventData().eventId != EventData.EVENT_ID_INVALID
			) {
				switch( DataManager.GetEventData().eventType ){
				case EventData.Type.INVASION:
					if( DataManager.IsEventEnable() ){
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventInvasion",		GetType(), pri );
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventInvasion_Window",		GetType(), pri );
						AssetUtil.LoadAssetBundleAll("BattleSelector/GUI/SourceClip/EventInvasion",	GetType(), pri );	// アニメーションが多いのでクリップは丸ごとロード
						
						AssetUtil.LoadSound("se_event", 	GetType(), pri );
						
						//-------------------------------------------##
						// 効果音・BGMロード	##
						//-------------------------------------------##
						AssetUtil.LoadSound("srb_bgm041", GetType(), pri );
						AssetUtil.LoadSound("srb_bgm042", GetType(), pri );
						
						// Four consecutive background indices for the invasion event. LIVE later
						// chooses between the two invasion tracks loaded above based on the
						// window's boss state.
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[8],		GetType(), pri);
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[9],		GetType(), pri);
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[10],	GetType(), pri);
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[11],	GetType(), pri);
					}
					break;
				case EventData.Type.SEPARATE:
					if( DataManager.IsEventEnable() || DataManager.IsEventResultEnable() ){
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventSeparate",		GetType(), pri );
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventSeparate_Window",		GetType(), pri );
						AssetUtil.LoadAssetBundleAll("BattleSelector/GUI/SourceClip/EventSeparate",	GetType(), pri );
						AssetUtil.LoadSound("se_event", 	GetType(), pri );
						
						//-------------------------------------------##
						// 効果音・BGMロード	##
						//-------------------------------------------##
						AssetUtil.LoadSound("srb_bgm044", 	GetType(), pri );
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[7],	GetType(), pri);
					}
					break;
				case EventData.Type.RAID:
					if( DataManager.IsEventEnable() || DataManager.IsEventResultEnable() ){
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventPreRaid",		GetType(), pri );
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventPreRaid_Window",		GetType(), pri );
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventPreRaid_List_ScoreItem",	GetType(), pri );
						AssetUtil.LoadSound("se_event", 	GetType(), pri );
						
						//-------------------------------------------##
						// 効果音・BGMロード	##
						//-------------------------------------------##
						AssetUtil.LoadSound("srb_bgm058", 	GetType(), pri );
						AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[12],	GetType(), pri);
						// Same new-boss flag reset as the guild raid branch, done whenever the
						// pre-raid tutorial is still due.
						if( DataManager.GetAllEventData().GetEventPreRaidManager().isDispTutorial() ){
							PlayerPrefs.SetInt( BsGUIEventPageGuildRaid.RAID_BOSS_NEW, 0 );
						}
					}
					break;
				case EventData.Type.CHALLENGE:
					if( DataManager.IsEventEnable() || DataManager.IsEventResultEnable() ){
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventChallenge",		GetType(), pri );
						AssetUtil.LoadAssetBundle("BattleSelector/GUI/EventChallenge_Window",		GetType(), pri );
						
						AssetUtil.LoadSound("se_event", 	GetType(), pri );
						//-------------------------------------------##
						// 効果音・BGMロード	##
						//-------------------------------------------##
						AssetUtil.LoadSound("srb_bgm020", 	GetType(), pri );
						AssetUtil.LoadSound("srb_bgm061", 	GetType(), pri );
					}
					break;
				default:
					break;
				}
			}
			#endregion
			
			// Besides the background pair, the default modes always load indices 2 to 6, whatever
			// the event state.
			bCleared = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
			if( bCleared==false ) AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[1],					GetType(), pri);
			else				  AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[15],					GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[2],				GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[3],				GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[4],				GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[5],				GetType(), pri);
			AssetUtil.LoadAssetBundle(BsGUIBgAnime.TEXTURE_PATH[6],				GetType(), pri);
			break;
		}
		
		//-------------------------------------------##
		// 効果音・BGMロード	##
		//-------------------------------------------##
		AssetUtil.LoadSound("srb_bgm015", GetType(), pri);	// ロード中は通常背景BGMを鳴らす
	}

	/// <summary>
	/// Runs on entry before the first Update. It only resets flags and locates the scene object.
	/// phaseManager and guiManager are not created here; initAsset builds them once WAIT completes.
	/// </summary>
	public override void Initialize()
	{
		step = STEP.INIT;
		
		// The scene root must be findable by this class's type name at this point, because AWAKE,
		// LoadAssets and SLEEP read myScene.activeSelf directly.
		myScene = GameObject.Find( GetType().ToString() );
		nextScene = CmnMenu.MENU.NONE;
		
		modeOpenStep		= OPEN_STEP.NONE;
		modeOpenType		= CmnWindowModeOpen.TYPE.CHALLANGE;
		isDispDorbetorId 		= false;
		isIgnoreReturn 		= false;
		isOutBreak			= false;
	}

	/// <summary>
	/// Returns true only when three things hold: the given cloud tutorial is unfinished, the
	/// chapter id is in the phase manager's chapter list, and every NORMAL-mode quest in that
	/// chapter is cleared. A chapter absent from the list counts as not finished. initData uses it
	/// to end cloud tutorials without playing them.
	/// </summary>
	private bool IsFinishCloud( UserData.SingleTutorial tutorial, int chapterId )
	{
		if( DataManager.GetUserData().IsFinishSingleTutorial( tutorial ) )					return false;
		if( phaseManager.ChapterList.ContainsKey( chapterId )==false )						return false;
		if( !phaseManager.ChapterList[ chapterId ].GetIsAllClear( QUEST_MODE.NORMAL ) )		return false;
		return true;
	}
	/// <summary>
	/// Runs after the assets load, and again from REWAIT. It initializes both managers and reloads
	/// one friend or guild member list. It works out unlock windows and tutorial flags, then routes
	/// the phase manager to its first page from the jump state and BsStatics.
	/// </summary>
	private void initData()		// アセットロード後	(※わざわざ関数化した)
	{
		//-----------------------------------------------------------------------------------
		// パラメーター格納も
		SceneBattleSelectorParam param = mSceneParam as SceneBattleSelectorParam;
		// Unlike LoadAssets, this keeps the raw jump state. Remapped modes are detected through
		// BsStatics inside the switches below.
		BsConstans.JUMP_STATE state = (param != null) ? (param.state) : (BsConstans.JUMP_STATE.NORMAL);
		
		IList<UserDeck> userDeck = DataManager.GetUserDeck();
		// The tower deck list replaces the normal one in two cases: a direct tower entry, or a
		// result or deck return from a tower quest. A cancelled matching return keeps the normal
		// decks.
		if (state == BsConstans.JUMP_STATE.FOR_GUILD_TOWER)
		{
			userDeck = DataManager.GetUserDeckTower();
		}
		else if (state == BsConstans.JUMP_STATE.FROM_RESULT ||
			state == BsConstans.JUMP_STATE.FROM_DECK
		   ) {
			if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ) {
				userDeck = DataManager.GetUserDeckTower();
			}
		}
		// Prove, multi and PvP decks are always passed separately; only the first deck list varies
		// with the mode.
		phaseManager.Initialize(guiManager, allQuestData, charList, mikoList, userDeck, DataManager.GetUserDeckProve(), DataManager.GetUserDeckMulti(), DataManager.GetUserDeckPvp());
		
		//-------------------------------------------------------------------------------
		// GUI
		guiManager.Initialize(phaseManager, state);

		// Each case of the switch below sets at most one of the three reload flags, so no more
		// than one member list is refreshed per entry.
		bool isFriendReload 	= false;
		bool isGuildTowerReload = false;
		bool isTowerPreferd		= false;
		bool isGuildMultiReload = false;
		bool isBattleResult 	= false;
		bool isGuildRaidReload	= false;
		// Set only when the cleared story quest is an ENDING2 special quest. The end of initData
		// then sends the player to the title menu.
		bool bTest				= false;
		
		// States not listed here, such as FOR_GUILD_MULTI and FOR_PVP, reload no member list.
		switch (state) 
		{
		case BsConstans.JUMP_STATE.NORMAL:			// メニューから進んできた時
		case BsConstans.JUMP_STATE.FOR_ITEM:		// チュートリアルやアイテムページからの遷移
		case BsConstans.JUMP_STATE.FOR_CHAR:		// 
		case BsConstans.JUMP_STATE.FROM_GACHA:		// 英霊召喚からの遷移
		case BsConstans.JUMP_STATE.FOR_EVENT:		//
		case BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB:
		case BsConstans.JUMP_STATE.FOR_NEW_QUEST:	// 
		case BsConstans.JUMP_STATE.FROM_MATCHING:	// マッチングキャンセル
		case BsConstans.JUMP_STATE.FOR_PROVE:		// 経験の試練へ
		case BsConstans.JUMP_STATE.FROM_CANIPOD:	// 経験の試練へ
		case BsConstans.JUMP_STATE.FOR_MULTI:		// マイメニューからの遷移
		case BsConstans.JUMP_STATE.FOR_DUNGEON:		// 遺跡探索からの遷移
		case BsConstans.JUMP_STATE.FOR_SUB:			// サブクエストからの遷移
			isFriendReload 		= true;
			break;
		case BsConstans.JUMP_STATE.FOR_GUILD_TOWER:	// ギルド案内所・ギルドメニューからタワー
			isGuildTowerReload	= true;
			break;
		case BsConstans.JUMP_STATE.FOR_GUILD_RAID:	// ギルド案内所・ギルドメニューからタワー
			isGuildRaidReload	= true;
			break;
		case BsConstans.JUMP_STATE.FROM_DECK:
			// A PvP deck return reloads nothing. A tower return also sets isTowerPreferd, and a
			// guild raid event return sets isBattleResult. Each becomes the first argument of
			// UpdateGuildMemberList below.
			if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.PVP ){
			} else if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ){
				isGuildTowerReload = true;
				isTowerPreferd = true;
			} else if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.EVENT && BsStatics.isGuildRaid == true ){
				isGuildRaidReload = true;
				isBattleResult = true;
			} else {
				isFriendReload = true;
			}
			break;
		
		case BsConstans.JUMP_STATE.FROM_RESULT:		// バトルリザルトから戻ってきた時
			if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.PVP ){
			} else if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ){
				isGuildTowerReload = true;
			} else if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.EVENT && BsStatics.isGuildRaid == true ){
				isGuildRaidReload = true;
			} else {
				// helperDataList is nulled before UpdateFriendList runs. Every other entry path
				// keeps the cached list.
				DataManager.GetFriendAllData().helperDataList=null;
				isFriendReload = true;
			}
			break;
		}
		
		if( isFriendReload ){
			phaseManager.UpdateFriendList();
		}
		if( isGuildTowerReload ){
			// One method serves both tower and raid members, told apart by the second argument:
			// false here, true for raid.
			phaseManager.UpdateGuildMemberList( isTowerPreferd, false );
		}
		if( isGuildRaidReload ){
			phaseManager.UpdateGuildMemberList( isBattleResult, true );
		}
		
		// Reset on every init. LIVE sets it true again on the first frame with no common window
		// active.
		phaseManager.IsChangeDay = false;
		
		//-------------------------------------------------------------------------------
		// 進出情報
		modeOpenStep						= OPEN_STEP.NONE;
		
		// At the third-battle tutorial step, the selection is fixed to story chapter 0 and quest
		// 0, and the friend list opens directly. Unlock windows, jump routing, cloud checks and
		// the raid ratio reset are all skipped.
		if( DataManager.GetUserData().TutorialNo==UserData.TutorialData.TD_3rdBattle )
		{
			phaseManager.SelectedCategory	= BsConstans.QUEST_CATEGORY.STORY;
			phaseManager.SelectedChapterId	= 0;
			phaseManager.SelectedQuestId		= 0;
			phaseManager.StartFriendList();
		}
		else
		{
			// ~今日の魂の調達 遺跡の探索~
			bool bIsmMvNext = false;
			// Newly opened dungeon chapters are found by comparing against the ids remembered from
			// the previous visit. The first open chapter not in BsStatics.lastOpenDungeonId
			// becomes nextChapterId. For example, remembered {1, 2} with chapters 1, 2 and 3 open
			// gives 3. On a first visit the list is null and nextChapterId stays 0.
			BsConstans.QUEST_CATEGORY category = BsConstans.QUEST_CATEGORY.DUNGEON;
			int nextChapterId = 0;
			if ( BsStatics.lastOpenDungeonId != null )
			{
				List<ChapterData> chapters = phaseManager.AllQuestList[ (int)category ];
				foreach( ChapterData c in chapters ){
					if( c.IsOpen() == false )								continue;
					if( BsStatics.lastOpenDungeonId.Contains( c.chapterId ) ) continue;
					nextChapterId = c.chapterId;
					break;
				}
			}
			
			// When UserUtil has unlock data for that chapter, the window opens at once and the
			// step goes straight to OPEN. An ISEKI1 unlock also sets bIsmMvNext.
			CmnWindowModeOpenDungeonData.ModeOpenDungeon dungeonOpenData = UserUtil.GetModeOpenDungeonData( nextChapterId );
			if( dungeonOpenData != null ){
				CmnWindow.GetInstance().SetCmnWindowModeOpen( true, dungeonOpenData.type );
				modeOpenStep = OPEN_STEP.OPEN;
				modeOpenType = dungeonOpenData.type;
				
				if( dungeonOpenData.type == CmnWindowModeOpen.TYPE.ISEKI1 ){
					bIsmMvNext = true;
				}
			}
			
			// メモリーストア
			BsStatics.lastOpenDungeonId = new List<int>();
			foreach( ChapterData c in phaseManager.AllQuestList[ (int)category ] ){
				if( c.IsOpen() == false ) continue;
				BsStatics.lastOpenDungeonId.Add( c.chapterId );
			}
			
			// -----------------------------------------
			// チュートリアルでの印象都市解放時
			if( DataManager.GetUserData().TutorialNo==UserData.TutorialData.TD_CityOpen )
			{
				// The tutorial chain is checked top to bottom and only the first match applies. It
				// sets REQUEST and its window type, replacing any dungeon OPEN step and type set
				// above.
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.CITY;
			}
			// S-01クリア時のチャレンジとパーティ編成解説
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SubQuestOpen )
			{
				// Ends the current tutorial step locally. Setting bIsmMvNext makes the FROM_RESULT
				// all-clear path open mode select instead of the chapter list.
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.SUBQUEST;
				
				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
				bIsmMvNext = true;
			}
			// プレイ可能クエストが2つ以上（レヴィオス・オルクス）解放
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_MultiQuestOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MULTI;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
				bIsmMvNext = true;
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_1stMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIKO4;
				SceneHome.clear4thChapter();

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_HardQuestOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.HARDMODE;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_2ndMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIKO6;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIKO8;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_4thMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIK10;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_5thMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIK12;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_6thMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIK14;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_7thMikoOpen )
			{
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.MIKO_V2_03;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndThisTutrial();		// 更新リクエストは別のところで走る
			}
			else if( (phaseManager.QuestList.ContainsKey( 50606 ) && phaseManager.QuestList[ 50606 ].questState!=BsConstans.QUEST_STATE.NEW && phaseManager.QuestList[ 50606 ].questState!=BsConstans.QUEST_STATE.NONE_CLEAR )
			   &&(!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_ProveOpen )) ){
				// Fires once quest 50606 exists and is neither NEW nor NONE_CLEAR, provided the
				// prove single tutorial is not finished yet. Ending that flag here keeps the
				// window from repeating on later entries.
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.PROVE;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_ProveOpen );		// 更新リクエストは別のところで走る
				bIsmMvNext = true;
			}
			else if(    DataManager.GetAllQuestData().CheckCanPlayVolume( BsConstans.VOLUME_TYPE.SECOND	)==true
			       &&(!DataManager.GetUserData().IsFinishSingleTutorial2( UserData.SingleTutorial2.ST2_Volume02Open )) ){
				// The volume-two start window is guarded by its own second-series tutorial flag
				// and shown once the second volume is playable.
				modeOpenStep = OPEN_STEP.REQUEST;
				modeOpenType = CmnWindowModeOpen.TYPE.VOLUME2_START_BS;

				// ☆のチュートリアルを終了
				DataManager.GetUserData().EndSingleTutorial2( UserData.SingleTutorial2.ST2_Volume02Open );		// 更新リクエストは別のところで走る
			}
			//-------------------------------------------
			
			
			jumpHeroId			= -1;
			// These per-visit prompts are reset before routing, so only the branches below can
			// raise them.
			isJumpHero			= false;
			isRevew				= false;
			
			
			if (param != null)
			{
				// Routing uses the raw jump state. Each case ends by starting one phase manager
				// page or by ending the scene. Dead ends fall back to StartModeSelect with
				// BsStatics cleared.
				switch (param.state)
				{
				case BsConstans.JUMP_STATE.NORMAL:
					// A plain menu entry forgets everything saved from the previous visit.
					phaseManager.StartModeSelect();
					
					BsStatics.Clear();
					break;
					
				case BsConstans.JUMP_STATE.FOR_ITEM:
					// For an item page jump, the target quest's category, chapter and id become
					// the pickup stored in BsStatics, and returnScene records the way back. Multi
					// opens master select, sub opens the chapter list, and anything else opens the
					// quest list in the quest's mode. An unknown id logs an error and returns to
					// mode select.
					if (allQuestData != null && allQuestData.questList.ContainsKey(param.jumpQuestId))
					{
						QuestData jumpQuest = allQuestData.questList[param.jumpQuestId];
						
						BsStatics.pickupQuestCategory = jumpQuest.chapter.category;
						BsStatics.pickupQuestChapterId = jumpQuest.chapter.chapterId;
						BsStatics.pickupQuestId = param.jumpQuestId;
						BsStatics.returnScene = BsConstans.JUMP_SCENE.HERO_SPIRIT_ITEM;
						
						phaseManager.SelectedCategory = BsStatics.pickupQuestCategory;
						if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
						{
							phaseManager.StartMasterSelect();
						} else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB)
						{
							phaseManager.StartChapterList();
						} else
						{
							phaseManager.SelectedChapterId = BsStatics.pickupQuestChapterId;
							phaseManager.SelectedQuestMode = allQuestData.questList[BsStatics.pickupQuestId].mode;
							
							phaseManager.StartQuestList(false);
						}
					} else
					{
						Debug.LogError("指定されたジャンプ先クエストがありません");
						phaseManager.StartModeSelect();
						
						BsStatics.Clear();
					}
					break;
					
				case BsConstans.JUMP_STATE.FROM_CANIPOD:	// 経験の試練
					phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.SUB;
					phaseManager.StartChapterList();
					break;
					
				case BsConstans.JUMP_STATE.FROM_RESULT:		// バトルリザルトから戻ってきた時
					// PvP results go back to the PvP top page and play the reward animation.
					// Everything below in this case handles quest categories.
					if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.PVP ){
						phaseManager.StartPVPTop();
						phaseManager.PvPGetRewardItemPlay();
					} else {
						//-------------------------------------------
						// 初回クリア報酬
						if (param.isGetItem && BsStatics.lastQuestId > 0 && allQuestData != null && allQuestData.allQuestBaseDataMap.ContainsKey(BsStatics.lastQuestId))
						{
							QuestBaseData data = allQuestData.allQuestBaseDataMap[BsStatics.lastQuestId];
							
							bool willRedirect = false;
							if (param.questEndData != null)
							{
								willRedirect = param.questEndData.gotoPresentByFirstReward;
							}
							guiManager.GetItemWindowIncetance().Play(data.firstClearItemId, data.firstClearItemNum, willRedirect);
						}
						
						// Challenge events show earned points for story, sub and char quests.
						// Because of the else-if, the EVENT branch below runs only when the event
						// type is not CHALLENGE.
						if( DataManager.GetEventData().eventType == EventData.Type.CHALLENGE ){
							if( BsStatics.lastQuestCategory==BsConstans.QUEST_CATEGORY.STORY || BsStatics.lastQuestCategory==BsConstans.QUEST_CATEGORY.SUB || BsStatics.lastQuestCategory==BsConstans.QUEST_CATEGORY.CHAR ){
								if( param.eventReward.getEventPoint > 0 )
								{
									guiManager.GetChallengePointWindowIncetance().Play( param.eventReward.getEventPoint );
								}
							}
						} else 
						
						if (BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.EVENT)
						{
							if (allQuestData != null && allQuestData.questList.ContainsKey(BsStatics.lastQuestId))
							{
								// The event result panel appears only for non-outbreak battle
								// quests that earned points. isOutBreak is then raised if an
								// outbreak quest id exists and none had been recorded when the
								// player left for battle.
								if( allQuestData.questList[BsStatics.lastQuestId].specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.OUTBREAK ){
									if( allQuestData.questList[BsStatics.lastQuestId].questType == BsConstans.QUEST_TYPE.BATTLE ){
										if( param.eventReward.getEventPoint > 0 ){
											guiManager.GetEventResultIncetance().SetActive( true );
											guiManager.GetEventResultIncetance().SetData(
												param.eventReward.getReward,
												param.eventReward.getEventPoint,
												DataManager.GetAllEventData().GetUserEventData().eventPoint,
												DataManager.GetEventData().eventType == EventData.Type.CHARA_GROW,
												param.eventReward.getEventCoin
											);
										}
									}
								}
							}
							
							if( !BsStatics.isOutBreak ){
								if( DataManager.getEventOutbreakQuestId() > 0 ){
									isOutBreak = true;
								}
							}
						}
						
						// If the last quest is no longer in the quest list, the newest open quest
						// in its chapter takes its place. If the chapter is gone or holds no
						// usable quest, the scene resets to mode select; the break leaves the
						// FROM_RESULT case early.
						if (!allQuestData.questList.ContainsKey(BsStatics.lastQuestId))
						{
							if (!allQuestData.chapterList.ContainsKey(BsStatics.lastQuestChapterId))
							{
								phaseManager.StartModeSelect();
								
								BsStatics.Clear();
								break;
							} else
							{
								BsStatics.lastQuestId = -1;
								
								List<QuestData> questList = allQuestData.chapterList[BsStatics.lastQuestChapterId].questList;
								// The scan runs last-to-first, so with open quests at positions 0
								// and 2 the one at 2 is picked. During a challenge event, quests
								// of kind 0 are skipped.
								for (int i = questList.Count - 1; i >= 0; --i)
								{
									if (!questList[i].isOpen) continue;
									
									// チャレンジクエストのメインクエスト調式
									if(	DataManager.GetEventData().eventType == EventData.Type.CHALLENGE ){
										if( DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().getQuestKind(questList[i].questId)==0 )	continue;
									}
									
									BsStatics.lastQuestId = questList[i].questId;
									break;
								}
								
								if (BsStatics.lastQuestId == -1)
								{
									phaseManager.StartModeSelect();
									
									BsStatics.Clear();
									break;
								}
							}
						}

						//-------------------------------------------
						// チュートリアル
						if (BsStatics.lastQuestId == 50201 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_AttributeBlue))
						{
							// After certain quest ids, a one-time info window opens and its single
							// tutorial flag is ended. The else-if chain allows at most one per
							// return.
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.VS_RUNA);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_AttributeBlue);
						}
						else if (BsStatics.lastQuestId == 50401 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_AttributeRed))
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.VS_SOL);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_AttributeRed);
						}
						else if (BsStatics.lastQuestId == 50204 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_Break))
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.BREAK_INFO);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_Break);
						}
						else if (BsStatics.lastQuestId == 19 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_BossAction))
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.BOSS_ACTION);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_BossAction);
						}
						else if (BsStatics.lastQuestId == 73 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_Promote01))
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PROMOTE);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_Promote01);
						}
						else if (BsStatics.lastQuestId == 85 && !DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_Promote02))
						{
							CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PROMOTE);
							DataManager.GetUserData().EndSingleTutorial(UserData.SingleTutorial.ST_Promote02);
						}
						
						//-------------------------------------------
						// 今バトルしたクエストを選択状態にする
						
						if (BsStatics.pickupQuestId != BsStatics.lastQuestId)
						{
							// A pickup from an item jump survives only if the player battled that
							// same quest.
							BsStatics.ClearPickup();
						}
						
						phaseManager.SelectedCategory		= BsStatics.lastQuestCategory;
						phaseManager.SelectedCharId			= BsStatics.lastQuestCharId;
						
						// Tower access is rechecked: the player must be in a guild, the tower must
						// be open now, and allQuestList[8] must have a chapter. If any check
						// fails, the phase ends towards the guild menu.
						if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
						{
							System.DateTime currentDate = TimeManager.Now;
							bool canTower = DataManager.getGuildBasicManager().isJoinGuild();
							canTower &= DataManager.getGuildBasicManager().isEnableTower(currentDate);
							canTower &= allQuestData.allQuestList[8].Count > 0;
							if (!canTower) {
								phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.TOWER;
								phaseManager.NextScene = CmnMenu.MENU.GUILD;
								phaseManager.Phase = BsConstans.BS_PHASE.END;
							} else {
								// タワー初回失敗チュートリアル
								if( !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_TowerFaild ) ){
									// Fires once when the last run was flagged as a first attempt
									// and its floor equals the tower's current
									// playEnableHierarchy.
									GuildUserTower tower = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;
									if( BsStatics.lastHierarchyFirst==true && BsStatics.lastQuestHierarchy==tower.playEnableHierarchy ){
										CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.GUILD_TOWER_FAILED );
										DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_TowerFaild );
									}
								}
								
								phaseManager.SelectedCategory		= BsConstans.QUEST_CATEGORY.TOWER;
								// isEffect is true when playEnableHierarchy differs from the value
								// saved before battle. For example, saved 5 and now 6 gives true.
								// The tower list then plays its effect and StartTowerList receives
								// false.
								bool isEffect = !(BsStatics.lastEnableHierarchy==DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower.playEnableHierarchy);
								guiManager.GetLeftTowerIncetance().IsEffect = isEffect;
								phaseManager.StartTowerList( !isEffect );
							}
						}
						else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
						{
							// チャレンジクエストは前のチャプター最後のクエストが入ってくる
							bool isCurrentQuestChallenge = false;
							// For a challenge event, the first open event chapter (allQuestList
							// index 2) is checked for any open quest of kind 1 or 2. If no chapter
							// is open, chapterId stays 0.
							if( DataManager.GetEventData().eventType == EventData.Type.CHALLENGE ){
								int chapterId = 0;
								List<ChapterData> chapterList = phaseManager.AllQuestList[2];
								for( int i=0; i<chapterList.Count; ++i ){
									if( chapterList[i].IsOpen() == true ){
										chapterId = chapterList[i].chapterId;
										break;
									}
								}
								
								List<QuestData> questList = phaseManager.ChapterList[chapterId].questList;
								for( int i=0; i<questList.Count; ++i ){
									int questKind = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().getQuestKind( questList[i].questId );
									if( questKind==1 || questKind==2 ){
										if( questList[i].isOpen == true ){
											isCurrentQuestChallenge = true;
											break;
										}
									}
									
								}
							}
							
							// ルンファクチュールチュートリアル
							if( DataManager.GetEventData().eventType == EventData.Type.SEPARATE &&
								( DataManager.IsDispSeparateEventTutorial() == DataManager.SeparateTutorial.TUTORIAL ||
								  DataManager.IsDispSeparateEventTutorial() == DataManager.SeparateTutorial.CHOICE_PLACE ||
								  DataManager.IsEventResultEnable() )
							){
								// The separate event goes to the event page while its tutorial or
								// place choice is pending, or while results are showing.
								phaseManager.StartEventPage();
							}
							else if( DataManager.GetEventData().eventType == EventData.Type.RAID ){
								// During the raid result period the player returns to mode select.
								// Guild raid returns go to the raid page if still in a guild, or
								// to the guild menu if not. Pre-raid returns go to the event page
								// with the level saved before battle, or to mode select without a
								// guild.
								if( DataManager.IsEventResultEnable() == true ){
									phaseManager.StartModeSelect();
									
									BsStatics.Clear();
								} else {
									phaseManager.IsGuildRaid = BsStatics.isGuildRaid;
									
									// ギルドレイドだった場合と、イベントページに行く場合で挙動が異なる
									if( phaseManager.IsGuildRaid == true ){
										// ギルドに所属していない場合
										if( DataManager.GetUserEventData().isJoinGuild == false ){
											phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.TOWER;
											phaseManager.NextScene = CmnMenu.MENU.GUILD;
											phaseManager.Phase = BsConstans.BS_PHASE.END;
										}else{
											phaseManager.StartGuildRaid();
										}
									}
									else {
										if( DataManager.GetUserEventData().isJoinGuild == false ){
											phaseManager.StartModeSelect();
											BsStatics.Clear();
										}else{
											// 進化LVセット
											guiManager.GetEventPreRaidIncetance().OldLevel = BsStatics.preRaidLevel;
											
											phaseManager.StartEventPage();
										}
									}
								}
							}
							// チャレンジクエスト
							// サブ、キャラ、チュートリアルクリアはイベントページ直帰
							else if( DataManager.GetEventData().eventType == EventData.Type.CHALLENGE &&
								( DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().getQuestKind( BsStatics.lastQuestId )==0
								 || !isCurrentQuestChallenge )
							){
								// Goes to the event page when the last quest's kind is 0, or when
								// the open chapter holds no open quest of kind 1 or 2.
								phaseManager.StartEventPage();
							}
							else{
								// 通常処理
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								
								// True when the chapter's active NORMAL quest count differs from
								// the count saved on leaving, or when the quest is a scenario. For
								// example, saved 3 and now 4 gives true, so StartQuestList
								// receives false.
								bool willChapterTransit
								=	(BsStatics.lastQuestChapterQuestNum != allQuestData.chapterList[phaseManager.SelectedChapterId].GetActiveQuestNum(QUEST_MODE.NORMAL))	// クリアで次クエストが見れるタイミング
								||	phaseManager.QuestList[BsStatics.lastQuestId].questType == BsConstans.QUEST_TYPE.SCENARIO;												// ストシナでクリア演出を行いたい
								
								// The quest list opens only while a valid event id remains;
								// otherwise the player falls back to mode select.
								if (DataManager.GetEventData() != null && DataManager.GetAllEventData().GetEventData().eventId != EventData.EVENT_ID_INVALID)
									phaseManager.StartQuestList(!willChapterTransit);
								else{
									phaseManager.StartModeSelect();
									BsStatics.Clear();
								}
							}
						}
						else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
						{
							// Multi restores the master, single-multi and guild chat flags. It
							// then reopens the last quest's chapter if that chapter is open, else
							// the chapter list if multi is playable, else mode select. chapterId
							// stays 0 when the quest is unknown.
							phaseManager.SelectedIsMaster = BsStatics.lastQuestIsMaster;
							phaseManager.IsGuildMulti = BsStatics.isGuildMulti;
							phaseManager.FromGuildChat = BsStatics.fromGuildChat;
							phaseManager.SelectedIsSingleMulti = BsStatics.lastQuestIsSingleMulti;
							
							int chapterId = 0;
							if (phaseManager.QuestList.ContainsKey(BsStatics.lastQuestId))
							{
								chapterId = phaseManager.QuestList[BsStatics.lastQuestId].chapter.chapterId;
							}
							
							if (phaseManager.ChapterList.ContainsKey(chapterId) && phaseManager.ChapterList[chapterId].IsOpen())
							{
								phaseManager.SelectedChapterId	= BsStatics.lastQuestChapterId;
								phaseManager.StartQuestList(true);
							} else if (allQuestData.CheckCanPlay(BsConstans.QUEST_CATEGORY.MULTI))
							{
								phaseManager.StartChapterList();
							} else
							{
								phaseManager.StartModeSelect();
								
								BsStatics.Clear();
							}
						}
						else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
						{
							// Without valid prove data the player returns to mode select.
							// Otherwise the left prove panel receives the chapter and the scores
							// before and after the run.
							if( DataManager.GetAllQuestData().questProve == null || !DataManager.GetAllQuestData().questProve.IsEnableData() ){
								phaseManager.StartModeSelect();
								
								BsStatics.Clear();
							}else{
							
								// プレイ前のスコア(=小隊編成に格納しているのか・・・)
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								
								guiManager.GetLeftProveIncetance().OldChapterId = BsStatics.lastQuestChapterId;
								guiManager.GetLeftProveIncetance().OldScore = BsStatics.oldScore;
								guiManager.GetLeftProveIncetance().NewScore = param.proveScore;
								phaseManager.StartChapterList();
							}
						}
						else			// STORY・CHAR・ITEM・EVENT
						{
							// Sub quests return to the chapter list when the chapter is closed or
							// IsKeyOpenTime is false. Otherwise they reopen its quest list.
							if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB &&
								( phaseManager.ChapterList[ BsStatics.lastQuestChapterId ].IsOpen() == false ||		// 初見（開放）の場合は、章一覧に戻る
								  phaseManager.ChapterList[ BsStatics.lastQuestChapterId ].IsKeyOpenTime() == false )	// 解除演出がない場合は、章一覧に戻る
							){
								phaseManager.StartChapterList();
							}
							else if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB ){
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								phaseManager.StartQuestList(true);
							}
							// 最後にバトルしたクエストがピックアップクエストである時
							else if (BsStatics.pickupQuestId == BsStatics.lastQuestId)
							{
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								phaseManager.SelectedQuestMode		= BsStatics.lastQuestMode;
								
								phaseManager.StartQuestList(true);
							}

							//-------------------------------------------------------
							// 次のシナリオが開放されているならば、次のシナリオをいち早く選択したい
							else if( IsJumpNext() )
							{
								// クエスト詳細はスキップしない
								QuestData jumpQuest = phaseManager.QuestList[ phaseManager.QuestList[ BsStatics.lastQuestId ].jumpQuestId ];
								
								// 次のシナリオ情報へ画面更新（選択内容はクリア）
								phaseManager.SelectedCategory      = jumpQuest.chapter.category;
								// When IsJumpNext holds, the next quest is selected directly.
								// IsDirect makes FinishAllPhase skip the lists, reusing the friend
								// from the last battle and the current deck with a fixed matching
								// class. IsDirect also stops NextScene from redirecting a group
								// parent.
								phaseManager.SelectedChapterId     = jumpQuest.chapter.chapterId;
								phaseManager.SelectedQuestId       = jumpQuest.questId;
								
								phaseManager.FriendData = BsStatics.lastQuestFriend;
								
								// クエスト詳細へ飛ばす
								phaseManager.IsDirect = true;
								phaseManager.FinishAllPhase(DataManager.CurrentDeck, null, MediumData.MATCHING_CLASS.ATTACKER);
							}
							
							else if (BsStatics.lastQuestMode != QUEST_MODE.NORMAL)
							{
								// A non-NORMAL mode reopens its quest list. The argument is true
								// only if the quest was already clear before the battle.
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								phaseManager.SelectedQuestMode		= BsStatics.lastQuestMode;
								phaseManager.StartQuestList(BsStatics.lastQuestState == BsConstans.QUEST_STATE.CLEAR);
							}
							else if (BsStatics.lastQuestState == BsConstans.QUEST_STATE.CLEAR)
							{
								// A quest that was already clear before the battle simply reopens
								// the chapter's quest list.
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								
								phaseManager.StartQuestList(true);
							}
							else if (allQuestData.allQuestList[(int)BsStatics.lastQuestCategory] != null && allQuestData.chapterList.ContainsKey(BsStatics.lastQuestChapterId) && allQuestData.chapterList[BsStatics.lastQuestChapterId].GetIsAllClear(QUEST_MODE.NORMAL))		// 全クリアのチェックを行っている
							{
								// isJumpHero becomes true when some chapter is not all clear yet
								// no chapter has quests left by GetRestQuestNum. For example, one
								// chapter all clear plus one with rest 0 but not all clear gives
								// true. Otherwise jumpHeroId returns to -1.
								if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR ) {
									// 全クリア時
									CharQuestData qList = phaseManager.QuestCharList[ BsStatics.lastQuestCharId ];
									jumpHeroId			= BsStatics.lastQuestCharId;
									bool isAllCrear = true;
									bool isSinario = false;
									foreach( ChapterData q in qList.chapterList ){
										if( !q.GetIsAllClear( QUEST_MODE.NORMAL ) ) isAllCrear = false;
										if( q.GetRestQuestNum( QUEST_MODE.NORMAL ) > 0 ) isSinario = true;
									}
									
									isJumpHero = (!isAllCrear && !isSinario);
									if( !isJumpHero ) jumpHeroId = -1;
								}


								//-------------------------------------------------------
								// 遺跡探索 コンプリート演出
								if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.DUNGEON && param.isGetItem == true
								){
									// 戦闘結果から遺跡探索初回クリア
									if( allQuestData != null && allQuestData.questList.ContainsKey(BsStatics.lastQuestId) )
									{
										QuestData data = allQuestData.questList[BsStatics.lastQuestId];
										
										// The dungeon complete panel plays only on a first-clear
										// result. Chapter 30005 also arms the campaign window
										// check in LIVE.
										guiManager.GetDungeonCompleteIncetance().StartComplete( data.chapter.chapterName, data.firstClearItemId, data.firstClearItemNum );
										
										if( data.chapter.chapterId==30005 ){
											isRevew = true;
										}
									}
								}

								//-------------------------------------------------------
								// 全クリア演出
								if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY )
								{
									// existNewQuest is true if any open story chapter has NEW
									// normal quests, and the panels receive its negation. ENDING
									// quests take their item id from the chapter's LAST quest,
									// ENDING2 sets bTest, and other quests use the standard panel.
									QuestData bq1		= allQuestData.questList[BsStatics.lastQuestId];	// clear
									ChapterData bq2		= bq1.chapter;										// clear
									
									bool existNewQuest		= false;
									List<ChapterData> chapters = phaseManager.AllQuestList[ (int)BsConstans.QUEST_CATEGORY.STORY ];
									for( int i=0; i<chapters.Count; ++i ){
										if( chapters[i].IsOpen() == true ){
											existNewQuest |= ( chapters[i].GetNewNum( QUEST_MODE.NORMAL ) > 0 );
										}
									}
									
									if( bq1.specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING ) {
										QuestData bq3 = null;
										foreach( QuestData q in bq1.chapter.questList ){
											if( q.specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.LAST ){
												bq3 = q;
												break;
											}
										}
										guiManager.GetEndCongratulationIncetance( true ).StartCongratulation( bq2.chapterTitle+bq2.chapterName, !existNewQuest, bq3.firstClearItemId );
									}
									else if( bq1.specialQuestType == BsConstans.SPECIAL_QUEST_TYPE.ENDING2	) {
										bTest = true;
									}
									else {
										guiManager.GetCongratulationIncetance( true ).StartCongratulation( bq2.chapterTitle+bq2.chapterName, !existNewQuest );
									}
								}
								
								
								//-------------------------------------------------------
								// 塔猫さんチュートリアル
								switch( BsStatics.lastQuestChapterId ){
                                // Maps the chapter just cleared to its cloud tutorial. LIVE plays
                                // it on the story chapter list and then resets cloudPlaytype to
                                // NONE. Other chapters leave the value unchanged.
                                case 50101: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD01; break;
								case 50201: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD02; break;
								case 50301: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD03; break;
								case 50501: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD04; break;
								case 50701: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD05; break;
								case 50901: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD06; break;
								case 51101: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD07; break;
								case 51201: BsStatics.cloudPlaytype = UserData.SingleTutorial.ST_CLOUD08; break;
								}
								
								
								//-------------------------------------------
								//-------------------------------------------
								// 
								if( bIsmMvNext )
								{
									// An unlock that set bIsmMvNext sends the player to mode
									// select. Otherwise the chapter list opens and
									// lastQuestChapterId is reset to 0.
									phaseManager.StartModeSelect();
									
									BsStatics.Clear();
								}
								//-------------------------------------------
								// 
								else
								{
									//チャプター選択へ戻る
									phaseManager.StartChapterList();
									BsStatics.lastQuestChapterId = 0;
								}
							}
							//---------------------------------------
							// 戻ってきたチャプターの入手したてがコンプリート済みであり、かつ全クリアのチェックは行っていない場合
							else
							{
								// If the chapter is not all clear and the quest was not clear
								// before, the quest list reopens with lastQuestId reset to 0,
								// unless an unlock set bIsmMvNext.
								phaseManager.SelectedChapterId		= BsStatics.lastQuestChapterId;
								BsStatics.lastQuestId						= 0;
								
								if( bIsmMvNext )
								{
									phaseManager.StartModeSelect();
									
									BsStatics.Clear();
								}
								else
								{
									phaseManager.StartQuestList(true);
								}
							}
						}
					}
					break;
					
				// 英霊召喚から「さらにガチャをまわす」で来た時
				case BsConstans.JUMP_STATE.FOR_CHAR:
					// The character chosen on the summon page becomes the selection and its
					// chapter list opens.
					phaseManager.SelectedCategory	= BsConstans.QUEST_CATEGORY.CHAR;
					phaseManager.SelectedCharId = param.jumpCharId;
					
					phaseManager.StartChapterList();
					break;

				// 経験の試練 に戻ってきた
				case BsConstans.JUMP_STATE.FOR_PROVE:
					phaseManager.SelectedCategory	= BsConstans.QUEST_CATEGORY.PROVE;
					phaseManager.StartChapterList();
					break;

				// マルチクエスト
				case BsConstans.JUMP_STATE.FOR_MULTI:
					phaseManager.SelectedCategory	= BsConstans.QUEST_CATEGORY.MULTI;
					
					// Multi opens only while a QR event or the schedule enables it at the current
					// time. Otherwise the common menu is set to QUEST instead of opening master
					// select.
					if ( (!DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableByQrEvent( TimeManager.Now ))
						&&(!DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableBySchedule( TimeManager.Now )) ){
						CmnMenu.GetInstance().setMenu(CmnMenu.MENU.QUEST);
					}else{
						phaseManager.StartMasterSelect();
					}
					break;
					
				// 遺跡探索
				case BsConstans.JUMP_STATE.FOR_DUNGEON:
					phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.DUNGEON;
					phaseManager.StartChapterList();
					break;
				
				// サブクエスト
				case BsConstans.JUMP_STATE.FOR_SUB:
					phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.SUB;
					phaseManager.StartChapterList();
					break;
					
				// 英霊召喚から来た時
				case BsConstans.JUMP_STATE.FROM_GACHA:
					// A summon-page jump opens the given chapter's quest list. An unknown chapter
					// logs an error and falls back to mode select.
					if (allQuestData != null && allQuestData.chapterList.ContainsKey(param.jumpChapterId))
					{
						ChapterData jumpChapter = allQuestData.chapterList[param.jumpChapterId];
						
						phaseManager.SelectedCategory = jumpChapter.category;
						phaseManager.SelectedChapterId = jumpChapter.chapterId;
						
						phaseManager.StartQuestList(false);
					} else
					{
						Debug.LogError("指定されたジャンプ先チャプターがありません");
						phaseManager.StartModeSelect();
						
						BsStatics.Clear();
					}
					break;
				
				// イベント
				case BsConstans.JUMP_STATE.FOR_EVENT:
				case BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB:
					// イベントチャプター存在チェック
					if (allQuestData != null && allQuestData.allQuestList[2].Count > 0)
					{
						if( DataManager.IsEventEnable() )
						{
							// WEBページからの遷移はチュートリアル飛ばし
							if( param.state == BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB && DataManager.IsDispEventTutorial() ){
								// A web entry while the event tutorial is due finishes the
								// tutorial on the server and tells the display to skip it.
								DataManager.RequestFinishEventTutorial();
								guiManager.GetEventDispIncetance().IsSkipTutorial = true;
							}
							
							phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.EVENT;
							List<ChapterData> chapterList = phaseManager.AllQuestList[2];
							// The first open event chapter becomes the selection. If none is open,
							// SelectedChapterId keeps its previous value.
							for( int i=0; i<chapterList.Count; ++i ){
								if( chapterList[i].IsOpen() ){
									phaseManager.SelectedChapterId = chapterList[i].chapterId;
									break;
								}
							}
							
							switch( DataManager.GetEventData().eventType ){
							case EventData.Type.INVASION:
								// Each event type's page is told to skip its tutorial only for web
								// entries.
								guiManager.GetEventInvasionIncetance().IsSkipTutorial = ( param.state == BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB )?(true):(false);
								phaseManager.StartEventPage();
								break;
							case EventData.Type.SEPARATE:
								guiManager.GetEventSeparateIncetance().IsSkipTutorial = ( param.state == BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB )?(true):(false);
								phaseManager.StartEventPage();
								break;
							case EventData.Type.RAID:
								guiManager.GetEventPreRaidIncetance().IsSkipTutorial = ( param.state == BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB )?(true):(false);
								phaseManager.StartEventPage();
								break;
							case EventData.Type.CHALLENGE:
								guiManager.GetEventChallengeIncetance().IsSkipTutorial = ( param.state == BsConstans.JUMP_STATE.FOR_EVENT_FROM_WEB )?(true):(false);
								phaseManager.StartEventPage();
								break;
							default:
								phaseManager.StartQuestList(false);
								break;
							}
						} else if( DataManager.IsEventResultEnable() ){
							phaseManager.StartEventPage();
						} else {
							// With neither the event nor its result period active, an OK dialog
							// opens and the player goes to mode select.
							CmnWindow.GetInstance().SetWindowContents( true, string.Empty, "イベントに参加していないため\n結果がありません", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true );
							phaseManager.StartModeSelect();
							BsStatics.Clear();
						}
					} else
					{
						Debug.LogError("イベントがありません");
						phaseManager.StartModeSelect();
						
						BsStatics.Clear();
					}
					break;
				
				// ストーリーへ戻ってきた時、出現した新クエストへ
				case BsConstans.JUMP_STATE.FOR_NEW_QUEST:
					// Story chapters are scanned from last to first for the latest one with NORMAL
					// quests left. For example, rest counts 0, 2, 1, 0 for chapters 1 to 4 select
					// chapter 3. Id 0 means nothing was found, which falls back to the chapter
					// list.
					phaseManager.SelectedChapterId = 0;
					phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.STORY;
					
					if (allQuestData != null && allQuestData.allQuestList[0].Count > 0)
					{
						List<ChapterData> chapterList = allQuestData.allQuestList[0];
						
						for (int i = chapterList.Count - 1; i >= 0; --i)
						{
							if (chapterList[i].GetRestQuestNum(QUEST_MODE.NORMAL) == 0) continue;
							
							phaseManager.SelectedChapterId = chapterList[i].chapterId;
							phaseManager.StartQuestList(false);
							break;
						}
					}
					
					if (phaseManager.SelectedChapterId == 0)
					{
						phaseManager.StartChapterList();
					}
					break;
				
				// マッチングからキャンセルされて戻ってきた時
				case BsConstans.JUMP_STATE.FROM_MATCHING:
				{
					// The full selection is restored, then class select reopens for the last quest
					// if its chapter is open. Otherwise the same chapter-list and mode-select
					// fallbacks as multi results apply.
					phaseManager.SelectedCategory = BsStatics.lastQuestCategory;
					phaseManager.SelectedIsMaster = BsStatics.lastQuestIsMaster;
					
					phaseManager.SelectedChapterId = BsStatics.lastQuestChapterId;
					phaseManager.SelectedQuestId = BsStatics.lastQuestId;
					phaseManager.IsGuildMulti = BsStatics.isGuildMulti;
					phaseManager.FromGuildChat = BsStatics.fromGuildChat;
					
					int chapterId = 0;
					if (phaseManager.QuestList.ContainsKey(BsStatics.lastQuestId))
					{
						chapterId = phaseManager.QuestList[BsStatics.lastQuestId].chapter.chapterId;
					}
					
					if (phaseManager.ChapterList.ContainsKey(chapterId) && phaseManager.ChapterList[chapterId].IsOpen())
					{
						phaseManager.StartClassSelect(phaseManager.SelectedQuestId, false);
					} else if (allQuestData.CheckCanPlay(BsConstans.QUEST_CATEGORY.MULTI))
					{
						phaseManager.StartChapterList();
					}
					else
					{
						phaseManager.StartModeSelect();
						
						BsStatics.Clear();
					}
					break;
				}
				
				// 戦闘準備キャンセルしたパーティ編成
				case BsConstans.JUMP_STATE.FROM_DECK:
					// Every selection field saved by NextScene is restored, then the page before
					// the deck opens. That is PvP deck select, multi class select, the guild raid
					// page, or deck select with the saved friend index and floor.
					phaseManager.SelectedCategory = BsStatics.lastQuestCategory;
					phaseManager.SelectedChapterId = BsStatics.lastQuestChapterId;
					
					phaseManager.SelectedQuestId = BsStatics.lastQuestId;
					phaseManager.SelectedQuestMode = BsStatics.lastQuestMode;
					phaseManager.SelectedCharId = BsStatics.lastQuestCharId;
					phaseManager.SelectedIsUseBoost = BsStatics.isUseBoost;
					phaseManager.SelectedIsUseBonusAtk = BsStatics.isUseBonusAtk;
					phaseManager.IsGuildRaid = BsStatics.isGuildRaid;
					phaseManager.SelectedIsBossChallenge = BsStatics.isBossChallenge;
					phaseManager.SelectedIsTowerHelp = BsStatics.isTowerHelp;
					
					if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP ){
						phaseManager.SelectedPVPFriendId = BsStatics.pvpFriendId;
						phaseManager.StartDeckSelect(-1, -1);
					}else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
					{
						phaseManager.SelectedIsMaster = BsStatics.lastQuestIsMaster;
						phaseManager.SelectedIsSingleMulti = BsStatics.lastQuestIsSingleMulti;
						phaseManager.IsGuildMulti = BsStatics.isGuildMulti;
						phaseManager.FromGuildChat = BsStatics.fromGuildChat;
						
						int chapterId = 0;
						if (phaseManager.QuestList.ContainsKey(BsStatics.lastQuestId))
						{
							chapterId = phaseManager.QuestList[BsStatics.lastQuestId].chapter.chapterId;
						}
						
						if (phaseManager.ChapterList.ContainsKey(chapterId) && phaseManager.ChapterList[chapterId].IsOpen())
						{
							phaseManager.StartClassSelect(phaseManager.SelectedQuestId, false);
						} else if (allQuestData.CheckCanPlay(BsConstans.QUEST_CATEGORY.MULTI))
						{
							phaseManager.StartChapterList();
						}
						else
						{
							phaseManager.StartModeSelect();
							
							BsStatics.Clear();
						}
					}
					else if(phaseManager.IsGuildRaid)
					{
						phaseManager.StartGuildRaid();
					}
					else
					{
						phaseManager.SelectedFriendIndex = BsStatics.lastFriendIndex;
						
						phaseManager.SelectedHierarchy = BsStatics.lastQuestHierarchy;
						phaseManager.StartDeckSelect(phaseManager.SelectedFriendIndex, -1);
					}
					break;
				
				// ギルドチャットからマルチ
				case BsConstans.JUMP_STATE.FOR_GUILD_MULTI:
					// From guild chat, the quest list opens directly only when the target quest
					// exists and its chapter is open; otherwise no page is started here. Entries
					// from elsewhere open master select.
					phaseManager.IsGuildMulti = true;
					phaseManager.FromGuildChat = param.fromGuildChat;
					if ( (!DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableByQrEvent( TimeManager.Now ))
						&&(!DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableBySchedule( TimeManager.Now )) ){
						CmnMenu.GetInstance().setMenu(CmnMenu.MENU.QUEST);
					}else if ( phaseManager.FromGuildChat )	{
						//クエストが解放された状態であれば直接クエスト一覧へ
						if( phaseManager.QuestList.ContainsKey( param.jumpQuestId ) && phaseManager.QuestList[ param.jumpQuestId ].chapter.IsOpen() ){
							phaseManager.SelectedCategory   = BsConstans.QUEST_CATEGORY.MULTI;
							phaseManager.SelectedIsMaster   = param.isStamina;
							phaseManager.SelectedChapterId  = phaseManager.QuestList[param.jumpQuestId].chapter.chapterId;
							BsStatics.lastQuestId			= param.jumpQuestId;
							phaseManager.StartQuestList(true);
						}
					} else {
						phaseManager.StartMasterSelect();
					}
					break;
					
				// ギルドメニュー・ロビー空間からタワーへ
				case BsConstans.JUMP_STATE.FOR_GUILD_TOWER:
				{
					// Same three tower checks as the result path. Failing any of them ends the
					// phase towards the guild menu.
					System.DateTime currentDate = TimeManager.Now;
					bool canTower = DataManager.getGuildBasicManager().isJoinGuild();
					canTower &= DataManager.getGuildBasicManager().isEnableTower(currentDate);
					canTower &= allQuestData.allQuestList[8].Count > 0;
					if (!canTower) {
						phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.TOWER;
						phaseManager.NextScene = CmnMenu.MENU.GUILD;
						phaseManager.Phase = BsConstans.BS_PHASE.END;
					} else {
						phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.TOWER;
						phaseManager.StartTowerList( false );
					}
					break;
				}
				
				// ギルドメニュー・ロビー空間からギルドパーティーバトルへ
				case BsConstans.JUMP_STATE.FOR_GUILD_RAID:
					// IsGuildRaid stays true even when a player with no guild is sent to the guild
					// menu.
					phaseManager.IsGuildRaid = true;
					
					if( !DataManager.getGuildBasicManager().isJoinGuild() ){
						phaseManager.SelectedCategory = BsConstans.QUEST_CATEGORY.TOWER;
						phaseManager.NextScene = CmnMenu.MENU.GUILD;
						phaseManager.Phase = BsConstans.BS_PHASE.END;
					} else {
						phaseManager.StartGuildRaid();
					}
					break;
				
				// 魂の闘宴
				case BsConstans.JUMP_STATE.FOR_PVP:
					// PvP needs a first chapter in allQuestList index 9 holding at least one
					// quest. Otherwise an end request towards the quest menu is raised.
					if(phaseManager.AllQuestList[9] == null ||
						phaseManager.AllQuestList[9].Count == 0 ||
						phaseManager.AllQuestList[9][0].questList == null ||
						phaseManager.AllQuestList[9][0].questList.Count == 0){
						IsEndRequest(true);
						nextScene = CmnMenu.MENU.QUEST;
						step = STEP.SLEEP;
					}else{
						phaseManager.StartPVPTop();
					}
					break;

				} // ~switch(ジャンプ)
			} else {
				// With no parameter, the entry is treated as a fresh one and saved selections are
				// cleared.
				phaseManager.StartModeSelect();
				BsStatics.Clear();
			}
			
			// Cloud tutorials are ended without playing, in order, for each chapter that is
			// already all clear. This happens only when there is no parameter or no cloud tutorial
			// is waiting. For example, chapters 50101 and 50201 all clear with nothing pending end
			// both ST_CLOUD01 and ST_CLOUD02.
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
			   !DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD01 ) &&
			   IsFinishCloud( UserData.SingleTutorial.ST_CLOUD01, 50101 ) )		// 上から順にチェック
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD01 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD02 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD02, 50201 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD02 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD03 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD03, 50301 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD03 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD04 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD04, 50501 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD04 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD05 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD05, 50701 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD05 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD06 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD06, 50901 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD06 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD07 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD07, 51101 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD07 );
			}
			if ((param == null || BsStatics.cloudPlaytype == UserData.SingleTutorial.NONE) &&
				!DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_CLOUD08 ) &&
				IsFinishCloud( UserData.SingleTutorial.ST_CLOUD08, 51201 ) )
			{
				DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_CLOUD08 );
			}
			
			//-------------------------------------------
			// ギルドチャットからマルチに飛んだ場合は、召喚ページを選択状態にする
			// ギルドタワーに飛ぶ場合も引き継ぐ
			guiManager.SetGuildMulti(phaseManager.IsGuildMulti);
			
			// The raid bonus ratio is reset on every raid event entry except deck and result
			// returns, which keep the current ratio.
			if( DataManager.IsEventEnable() && DataManager.GetEventData().eventType == EventData.Type.RAID ){
				if( param == null || (param.state != BsConstans.JUMP_STATE.FROM_DECK && param.state != BsConstans.JUMP_STATE.FROM_RESULT) ){
					DataManager.GetEventData().resetBonusRatio2();
				}
			}
		}
		
		//-------------------------------------------------------------------------------
		// UIコリジョンON/OFF
		nextScene = CmnMenu.MENU.NONE;
		// The argument is true while an unlock step is pending or a web view is open. It is the
		// same kind of flag LIVE recomputes each frame.
		guiManager.SetAllCollision(((modeOpenStep != OPEN_STEP.NONE) || CmnWindow.GetInstance().IsWebViewOpenActive));
		CmnMenu.GetInstance().hideMenu(false);
		CmnMenu.GetInstance().cancelMenu();

		//------------------------------
		// 魂の調達CLEAR演出用
		if (bTest) {
			// An ENDING2 clear leaves the scene for the title menu.
			nextScene = CmnMenu.MENU.TITLE;
			IsEndRequest( true );
			step = STEP.SLEEP;
		}
	}
	
	/// <summary>
	/// Builds the lookups the phase manager needs from DataManager and loads sound cue sheets. It
	/// then creates new BsPhaseManager and BsGUIManager instances and runs initData. WAIT calls it
	/// once the bundles are loaded, so neither manager exists before that point.
	/// </summary>
	private void initAsset()
	{
		SoundManager.LoadCueSheet("se_common");
		
		#region イベントクエスト
		// The event cue sheet loads for any of the four event types, but only while the event
		// itself is enabled, not during its result period.
		if( DataManager.GetEventData() != null && DataManager.GetEventData().eventId != EventData.EVENT_ID_INVALID ){
			switch( DataManager.GetEventData().eventType ){
			case EventData.Type.INVASION:
				if( DataManager.IsEventEnable() ){
					SoundManager.LoadCueSheet("se_event");
				}
				break;
			case EventData.Type.SEPARATE:
				if( DataManager.IsEventEnable() ){
					SoundManager.LoadCueSheet("se_event");
				}
				break;
			case EventData.Type.RAID:
				if( DataManager.IsEventEnable() ){
					SoundManager.LoadCueSheet("se_event");
				}
				break;
			case EventData.Type.CHALLENGE:
				if( DataManager.IsEventEnable() ){
					SoundManager.LoadCueSheet("se_event");
				}
				break;
			default:
				break;
			}
		}
		#endregion
		
		
		IList<UserCharaData> userChara = DataManager.GetUserCharadata();
		
		//キャラ用処理
		charList = new Dictionary<int, CharData>();
		// Items whose model is not a CharBaseData are skipped. Dictionary.Add throws on a repeated
		// charaId, so the user character data must hold each id once.
		for (int idx = 0; idx < userChara.Count; ++idx)
		{
			int itemId = userChara[idx].charaId;
			CharBaseData data = ItemUtil.GetItemModel(itemId) as CharBaseData;
			
			if (data == null) continue;
			
			charList.Add(itemId, new CharData(data, userChara[idx], DataManager.mCityParam, null, true));
		}
		
		//ミコ用処理
		IList<UserMediumData> userMediumdata = DataManager.GetUserMediumdata();
		if (userMediumdata != null)
		{
			mikoList = new Dictionary<int, MikoInfo>();
			// Entries are grouped by charaId; when several share an id, the last one wins. The
			// model is fetched again only when the stored reference changes.
			foreach (var med in userMediumdata)
			{
				MikoInfo info = null;
				if(!mikoList.TryGetValue(med.charaId, out info))
				{
					info = new MikoInfo();
					info.user = null;
					info.data = null;
					mikoList.Add(med.charaId, info);
				}

				if (info.user != med)
				{
					info.user = med;
					info.data = ItemUtil.GetItemModel(med.charaId) as MediumData;
				}
			}
		}
		
		//-------------------------------------------------------------------------------
		// Managers
		phaseManager = new BsPhaseManager();
		// New managers are created on each call and linked to each other inside initData. REWAIT
		// reuses them rather than calling this method again.
		guiManager = new BsGUIManager();

		initData();
	}

	/// <summary>
	/// 他シーンへの遷移が確定し、読み込みをしていいか設定するメソッド
	/// </summary>
	/// <param name="isEnd">If set to <c>true</c> is end.</param>
	private void IsEndRequest( bool isEnd )
	{
		// The flag is set on the phase manager first, then the base class is told through IsEnd.
		// WAIT clears only the phase manager flag when the scene starts.
		phaseManager.IsEndSceneRequest = isEnd;
		
		IsEnd( isEnd );
	}
	
	//-------------------------------------------------------------------------------
	// Update
	
	public override void Update()
	{
		// Every step except LIVE either waits on a condition or advances once. LIVE runs its whole
		// body every frame.
		switch(step)
		{
		case STEP.INIT:
		{
			// INIT advances immediately. The rebuilds it starts are waited for by AWAKE's null
			// checks.
			step = STEP.AWAKE;
			
			//-----------------------------------------------------------------------------------
			// パラメーター格納も
			SceneBattleSelectorParam param = mSceneParam as SceneBattleSelectorParam;
			BsConstans.JUMP_STATE state = (param != null) ? (param.state) : (BsConstans.JUMP_STATE.NORMAL);
			if (state == BsConstans.JUMP_STATE.FROM_RESULT ||
				state == BsConstans.JUMP_STATE.FROM_DECK ||
				state == BsConstans.JUMP_STATE.FROM_MATCHING
			   ) {
				if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ) state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;
				if( BsStatics.isGuildMulti						) state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI;
				if( BsStatics.isGuildRaid						) state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
				if( BsStatics.isPvP								) state = BsConstans.JUMP_STATE.FOR_PVP;
			}
			
			// PvP entries initialize mission data instead of rebuilding event data, and AWAKE
			// checks the matching set.
			DataManager.InitAllQuestData();
			if( state!=BsConstans.JUMP_STATE.FOR_PVP ){
				DataManager.InitAllEventData(true);
			}else{
				DataManager.InitMissionAllData( false );
			}
			// After this clear, AWAKE waits for GetGachaLineupData to be non-null again.
			DataManager.ClearGachaLineupData();		// 召喚からのガチャ情報
			
			break;
		}
		
		case STEP.AWAKE:
		{
			// Nothing else happens until the scene object is shown.
			if (myScene.activeSelf == false) break;
			
			SceneBattleSelectorParam param = mSceneParam as SceneBattleSelectorParam;
			BsConstans.JUMP_STATE state = (param != null) ? (param.state) : (BsConstans.JUMP_STATE.NORMAL);
			if (state == BsConstans.JUMP_STATE.FROM_RESULT ||
				state == BsConstans.JUMP_STATE.FROM_DECK ||
				state == BsConstans.JUMP_STATE.FROM_MATCHING
			   ) {
				if( BsStatics.lastQuestCategory == BsConstans.QUEST_CATEGORY.TOWER ) state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER;
				if( BsStatics.isGuildMulti						) state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI;
				if( BsStatics.isGuildRaid						) state = BsConstans.JUMP_STATE.FOR_GUILD_RAID;
				if( BsStatics.isPvP								) state = BsConstans.JUMP_STATE.FOR_PVP;
			}

			//-------------------------------------------------------------------------------
			// require
			SceneManager.GetInstance().SetLoadingWindow(true);
			// Each frame shows the loading window and stops at the first missing data set. All of
			// them must be non-null before LoadAssets runs. PvP swaps the multi deck and event
			// checks for mission data.
			if (DataManager.GetUserCharadata() == null) break;
			if (DataManager.GetFriendAllData() == null) break;
			if (DataManager.GetFriendAllData().GetHelperList() == null) break;
			if (DataManager.GetUserMediumdata() == null) break;
			if (DataManager.GetUserDeck() == null) break;
			if ( DataManager.GetAllQuestData() == null	) break;
			if( state!=BsConstans.JUMP_STATE.FOR_PVP ){
				if( DataManager.GetUserDeckMulti() == null	) break;
				if ( DataManager.GetEventData() == null) break;
			}else{
				if( DataManager.GetMissionAllData()==null ) break;
			}
			if ( DataManager.GetGachaLineupData() == null) break;
			
			// LoadAssets runs once per entry because the step advances right after it.
			LoadAssets();
			
			//-------------------------------------------
			allQuestData = DataManager.GetAllQuestData();
			step = STEP.WAIT;
			break;
		}
			
		case STEP.WAIT:
			// Asset loads and DataManager updates must both be idle before the lookups and
			// managers are built.
			if( AssetUtil.IsLoadingAssetBundle( GetType() ) == false && DataManager.IsUpdating() == false )
			{
				initAsset();
				
				//--------------------
				// プリロードしていたソースを開放
				AssetUtil.UnloadAssetBundle( null, AssetManager.OWNER.BattleSelectorPreload, dep:true );
				SceneManager.GetInstance().SetLoadingWindow(false);
				// Clears the end request so the scene counts as running. SLEEP's wake path does
				// the same through IsEndRequest(false).
				phaseManager.IsEndSceneRequest = false;
				step = STEP.LIVE;

			}
			break;
			
		case STEP.LIVE:
			// BGM is picked every frame. The default key applies unless an event track is chosen
			// on the event page, or on any non-mode-select phase with the EVENT category. The
			// tower track overrides both. No event track is picked during a tutorial.
			string key = "srb_bgm015";
			bool checkTut = DataManager.IsNowTutorial();
			if( !checkTut ){
				bool checkEventType = phaseManager.Phase == BsConstans.BS_PHASE.EVENT_PAGE;
				if( (phaseManager.Phase != BsConstans.BS_PHASE.MODE_SELECT) && phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT ){
					checkEventType = true;
				}
				
				if( checkEventType==true && DataManager.GetEventData() != null )
				{
					switch( DataManager.GetEventData().eventType ){
					case EventData.Type.INVASION:
						// Invasion switches tracks based on the invasion window's boss state.
						if( guiManager.GetEventWindowInvasionIncetance().IsBoss == true ){
							key = "srb_bgm041";
						} else {
							key = "srb_bgm042";	
						}
						break;
					case EventData.Type.SEPARATE:
						// ストーリー中はBGMを切り替えない
						if( DataManager.IsDispSeparateEventTutorial() != DataManager.SeparateTutorial.SCENARIO &&
							DataManager.IsDispEventResult() == false
						){
							key = "srb_bgm044";
						}
						break;
					case EventData.Type.RAID:
						// The raid event picks separate tracks for guild raid and pre-raid.
						if( phaseManager.IsGuildRaid ){
							key = "srb_bgm060";
						}else{
							key = "srb_bgm058";
						}
						break;
					case EventData.Type.CHALLENGE:
						int tmp;
						// The enemy id written to tmp is ignored. Only whether a current enemy
						// exists picks the track.
						if( DataManager.GetAllEventData().GetEventChallengeManager().isCurrentEnemy( out tmp ) ){
							key = "srb_bgm061";
						}
						else{
							key = "srb_bgm020";
						}
						break;
					}
				}
			}
			
			// ギルドタワー
			if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER ){
				key = "srb_bgm046";
			}
			
			SoundManager.PlayBGM(key);
			
			//-------------------------------------------------------------------------------
			// モード解放演出
			if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER ||
				phaseManager.IsGuildMulti == true
			){
				// Unlock windows are dropped in the tower and in guild multi. A REQUEST opens its
				// window only once neither congratulation panel is visible.
				modeOpenStep = OPEN_STEP.NONE;
			} else if( modeOpenStep == OPEN_STEP.REQUEST ){
				if( (guiManager.GetCongratulationIncetance(false)==null || !guiManager.GetCongratulationIncetance(false).gameObject.activeInHierarchy) &&
					(guiManager.GetEndCongratulationIncetance(false)==null || !guiManager.GetEndCongratulationIncetance(false).gameObject.activeInHierarchy) &&
					true
				){
					CmnWindow.GetInstance().SetCmnWindowModeOpen( true, modeOpenType );
					modeOpenStep = OPEN_STEP.OPEN;
					// The follow-up info window is queued only for the MIKO6 unlock, and only
					// while no such id is registered.
					isDispDorbetorId = (modeOpenType == CmnWindowModeOpen.TYPE.MIKO6);
					isDispDorbetorId = isDispDorbetorId && (DataManager.IsRegistDorbetorId() == false);
				}
			}
			// When the unlock window reports a jump, city and medium unlocks leave the scene, and
			// ISEKI2 to ISEKI40 reopen the dungeon chapter list in place. Any other type, ISEKI1
			// included, just ends the step.
			if( modeOpenStep == OPEN_STEP.OPEN && CmnWindow.GetInstance().mModeJump ){
				switch (modeOpenType)
				{
				case CmnWindowModeOpen.TYPE.CITY:
					IsEndRequest(true);
					nextScene = CmnMenu.MENU.CITY;
					step = STEP.SLEEP;
					return;
					
				case CmnWindowModeOpen.TYPE.ISEKI2:
				case CmnWindowModeOpen.TYPE.ISEKI3:
				case CmnWindowModeOpen.TYPE.ISEKI4:
				case CmnWindowModeOpen.TYPE.ISEKI5:
				case CmnWindowModeOpen.TYPE.ISEKI6:
				case CmnWindowModeOpen.TYPE.ISEKI7:
				case CmnWindowModeOpen.TYPE.ISEKI8:
				case CmnWindowModeOpen.TYPE.ISEKI9:
				case CmnWindowModeOpen.TYPE.ISEKI10:
				case CmnWindowModeOpen.TYPE.ISEKI11:
				case CmnWindowModeOpen.TYPE.ISEKI12:
				case CmnWindowModeOpen.TYPE.ISEKI13:
				case CmnWindowModeOpen.TYPE.ISEKI14:
				case CmnWindowModeOpen.TYPE.ISEKI15:
				case CmnWindowModeOpen.TYPE.ISEKI16:
				case CmnWindowModeOpen.TYPE.ISEKI17:
				case CmnWindowModeOpen.TYPE.ISEKI18:
				case CmnWindowModeOpen.TYPE.ISEKI19:
				case CmnWindowModeOpen.TYPE.ISEKI20:
				case CmnWindowModeOpen.TYPE.ISEKI21:
				case CmnWindowModeOpen.TYPE.ISEKI22:
				case CmnWindowModeOpen.TYPE.ISEKI23:
				case CmnWindowModeOpen.TYPE.ISEKI24:
				case CmnWindowModeOpen.TYPE.ISEKI25:
				case CmnWindowModeOpen.TYPE.ISEKI26:
				case CmnWindowModeOpen.TYPE.ISEKI27:
				case CmnWindowModeOpen.TYPE.ISEKI28:
				case CmnWindowModeOpen.TYPE.ISEKI29:
				case CmnWindowModeOpen.TYPE.ISEKI30:
				case CmnWindowModeOpen.TYPE.ISEKI31:
				case CmnWindowModeOpen.TYPE.ISEKI32:
				case CmnWindowModeOpen.TYPE.ISEKI33:
				case CmnWindowModeOpen.TYPE.ISEKI34:
				case CmnWindowModeOpen.TYPE.ISEKI35:
				case CmnWindowModeOpen.TYPE.ISEKI36:
				case CmnWindowModeOpen.TYPE.ISEKI37:
				case CmnWindowModeOpen.TYPE.ISEKI38:
				case CmnWindowModeOpen.TYPE.ISEKI39:
				case CmnWindowModeOpen.TYPE.ISEKI40:
					phaseManager.StartChapterList( BsConstans.QUEST_CATEGORY.DUNGEON, 0, false, false );
					break;
					
				case CmnWindowModeOpen.TYPE.MIKO4:
				case CmnWindowModeOpen.TYPE.MIKO6:
				case CmnWindowModeOpen.TYPE.MIKO8:
				case CmnWindowModeOpen.TYPE.MIK10:
				case CmnWindowModeOpen.TYPE.MIK12:
				case CmnWindowModeOpen.TYPE.MIK14:
				case CmnWindowModeOpen.TYPE.MIKO_V2_03:
					IsEndRequest(true);
					nextScene = CmnMenu.MENU.MIKOPRESENT;
					step = STEP.SLEEP;
					return;
				}
				modeOpenStep = OPEN_STEP.NONE;
			}
			// Closing the unlock window without a jump also ends the step.
			if( modeOpenStep == OPEN_STEP.OPEN && CmnWindow.GetInstance().isActive()==false ){
				modeOpenStep = OPEN_STEP.NONE;
			}
			
			//-------------------------------------------------------------------------------
			// エピソードクリア演出
			if( isRevew == true ){
				// The campaign window waits until the dungeon complete panel is hidden. The flag
				// is cleared whether or not the campaign check passes.
				if( guiManager.GetDungeonCompleteIncetance().gameObject.activeSelf == false ){
					if( DataManager.GetUserData().isEnableByReviewCampaign() == true ){
						// レヴュープレゼント
						CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.REVIEW_RUINS );
					}
					
					isRevew = false;
				}
			}

			//-----------------
			bool isModal =  (modeOpenStep != OPEN_STEP.NONE);
			// The combined flag is true while any of these holds: an unlock step, a web view, the
			// hero info scene, a common window, or one of three event windows animating.
			// guiManager.SetAllCollision receives it every frame.
			isModal |=	CmnWindow.GetInstance().IsWebViewOpenActive;
			isModal |=	SceneManager.GetInstance().IsActiveScene( typeof( SceneHeroInfo ) );
			isModal |=	CmnWindow.GetInstance().isActive();
			isModal |=	guiManager.GetEventWindowInvasionIncetance() != null && guiManager.GetEventWindowInvasionIncetance().IsAnimation();
			isModal |=	guiManager.GetEventWindowSeparateIncetance() != null && guiManager.GetEventWindowSeparateIncetance().IsAnimation();
			isModal |=	guiManager.GetEventWindowGuildRaidIncetance() != null && guiManager.GetEventWindowGuildRaidIncetance().IsAnimation();
			
			guiManager.SetAllCollision( isModal );
			
			// The queued follow-up window waits for the common window to close, then shows once.
			if( isDispDorbetorId && CmnWindow.GetInstance().isActive()==false ){
				CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.DORBETOR_ID2 );
				isDispDorbetorId = false;
			}
			
			// チャレンジクエスト発生通知
			if( isOutBreak && CmnWindow.GetInstance().isActive()==false && !guiManager.GetEventResultIncetance().isActiveAndEnabled ){
				// The flag is cleared before the window opens, so the notice shows once per raise.
				isOutBreak = false;
				string str = string.Empty;
				str	+= "チャレンジクエストが発生しました\n";
				str	+= "クリアして豪華報酬をゲットしよう！";
				CmnWindow.GetInstance().SetWindowContents( true, "チャレンジクエスト発生！", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true );
			}
			
			//-------------------------------------------------------------------------------
			// GUI
			guiManager.ProjectUpdate();


			//-------------------------------------------
			if (DataManager.GetUserData().TutorialNo >= UserData.TutorialData.TD_3rdBattle)
			{
				// From the third-battle tutorial step onward, a back press goes to open popups in
				// priority order and the first match consumes it. Sub windows close, celebration
				// panels and any common window absorb the press, and deck, event, tower and PvP
				// windows are asked through CheckBackKey. Only when none applies does ReturnPhase
				// step the phase back.
				bool isReturn = CmnMenu.GetInstance().getReturn();
				if (isReturn
				     && guiManager.GetSubScheduleIncetance() != null
				     && guiManager.GetSubScheduleIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetSubScheduleIncetance().SetActive(false, true);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
				         && guiManager.GetSubItemListIncetance() != null
				         && guiManager.GetSubItemListIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetSubItemListIncetance().SetActive(false, true);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
				         && guiManager.GetDungeonFriendIncetance() != null
				         && guiManager.GetDungeonFriendIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetDungeonFriendIncetance().SetActive(false, true);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
				         && guiManager.GetEventResultIncetance() != null
				         && guiManager.GetEventResultIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetEventResultIncetance().SetActive(false);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
				         && guiManager.GetStaminaWindowIncetance() != null
				         && guiManager.GetStaminaWindowIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetStaminaWindowIncetance().SetActive(false, false, true);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
				         && guiManager.GetStaminaWindowCheckIncetance() != null
				         && guiManager.GetStaminaWindowCheckIncetance().gameObject.activeInHierarchy)
				{
					
					guiManager.GetStaminaWindowCheckIncetance().SetActive(false, true);
					isIgnoreReturn = true;
					
					
				}
				else if (isReturn
						 && guiManager.GetChallengeItemListIncetance() != null
						 && guiManager.GetChallengeItemListIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetChallengeItemListIncetance().SetActive(false, true);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetChallengeGetWindowIncetance() != null
						 && guiManager.GetChallengeGetWindowIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetChallengeGetWindowIncetance().SetActive(false, true);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetProveHiScoreIncetance() != null
						 && guiManager.GetProveHiScoreIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetProveHiScoreIncetance().SetActive(false, true);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetProveDeckIncetance() != null
						 && guiManager.GetProveDeckIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetProveDeckIncetance().SetActive(false, true);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetProveRankingIncetance() != null
						 && guiManager.GetProveRankingIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetProveRankingIncetance().SetActive(false);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetProveRankItemIncetance() != null
						 && guiManager.GetProveRankItemIncetance().gameObject.activeInHierarchy)
				{
					guiManager.GetProveRankItemIncetance().SetActive(false);
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetCongratulationIncetance(false) != null
						 && guiManager.GetCongratulationIncetance(false).gameObject.activeInHierarchy)
				{
					// Congratulation and dungeon complete panels absorb the back press without
					// being closed.
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEndCongratulationIncetance(false) != null
						 && guiManager.GetEndCongratulationIncetance(false).gameObject.activeInHierarchy)
				{
					isIgnoreReturn = true;
				}
				else if( isReturn
						 && guiManager.GetDungeonCompleteIncetance() != null
						 && guiManager.GetDungeonCompleteIncetance().gameObject.activeInHierarchy )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn						// モーダルタイプのウィンドウを最優先に処理する
						 && CmnWindow.GetInstance().isActive() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
				         && guiManager.GetDeckSelectIncetance() != null
				         && guiManager.GetDeckSelectIncetance().CheckBackKey() )
				{
					// A true CheckBackKey result keeps ReturnPhase from running for this press.
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEventWindowInvasionIncetance() != null
						 && guiManager.GetEventWindowInvasionIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEventWindowSeparateIncetance() != null
						 && guiManager.GetEventWindowSeparateIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetTowerWindowIncetance() != null
						 && guiManager.GetTowerWindowIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEventWindowPreRaidIncetance() != null
						 && guiManager.GetEventWindowPreRaidIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEventWindowGuildRaidIncetance() != null
						 && guiManager.GetEventWindowGuildRaidIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetPVPWindowIncetance() != null
						 && guiManager.GetPVPWindowIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetEventWindowChallengeIncetance() != null
						 && guiManager.GetEventWindowChallengeIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn
						 && guiManager.GetPVPTopIncetance() != null
						 && guiManager.GetPVPTopIncetance().CheckBackKey() )
				{
					isIgnoreReturn = true;
				}
				else if (isReturn)
				{
					phaseManager.ReturnPhase();
				}
			}
			
			// A pending cloud tutorial plays only when no unlock step, congratulation panel or
			// common window is showing and the player is on the story chapter list. It is
			// requested once, then cleared.
			if( (BsStatics.cloudPlaytype!=UserData.SingleTutorial.NONE) &&
				DataManager.GetUserData().IsFinishSingleTutorial( BsStatics.cloudPlaytype )==false &&
				(modeOpenStep == OPEN_STEP.NONE)
			){
				if( (guiManager.GetCongratulationIncetance(false)==null || !guiManager.GetCongratulationIncetance(false).gameObject.activeInHierarchy) &&
					(guiManager.GetEndCongratulationIncetance(false)==null || !guiManager.GetEndCongratulationIncetance(false).gameObject.activeInHierarchy) &&
					true
				){
					// 追跡
					if( CmnWindow.GetInstance().isActive()==false &&
						phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY &&
						phaseManager.Phase == BsConstans.BS_PHASE.CHAPTER_LIST
					){
						guiManager.GetChapterListIncetance().RequestCloud( BsStatics.cloudPlaytype );
						BsStatics.cloudPlaytype = UserData.SingleTutorial.NONE;
					}
				}
			}

			//-------------------------------------------
			// 戻るボタンの種類
			if( phaseManager.Phase == BsConstans.BS_PHASE.MODE_SELECT ||
				phaseManager.Phase == BsConstans.BS_PHASE.PVP_TOP ){
				// Mode select and the PvP top page are roots, so their back button is HOME; every
				// other phase gets RETURN.
				CmnMenu.GetInstance().setRetType( CmnMenu.RETURN.HOME );
			} else {
				CmnMenu.GetInstance().setRetType( CmnMenu.RETURN.RETURN );
			}


			//-------------------------------------------
			// 
			// ヘッダータイトル
			string title = "クエスト";
			// The header title and hint follow the current phase, and the category refines them on
			// chapter and quest lists. Phases not listed keep the default quest text.
			string info = "クエストを選択してください";
			if( phaseManager.Phase == BsConstans.BS_PHASE.MASTER_SELECT ){
				title = "マルチクエスト";
				info = "参加形式を選択してください";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.CHAR_SELECT ){
				title = "キャラクエスト";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.GUILD_TOWER ){
				title = "タワー";
				info = "フロアを選択してください";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.CHAPTER_LIST ||
					phaseManager.Phase == BsConstans.BS_PHASE.QUEST_LIST ){
				switch( phaseManager.SelectedCategory ){
				case BsConstans.QUEST_CATEGORY.STORY:	title = "ストーリー";		break;
				case BsConstans.QUEST_CATEGORY.CHAR:	title = "キャラクエスト";	break;
				case BsConstans.QUEST_CATEGORY.EVENT:	title = "イベントクエスト";	break;
				case BsConstans.QUEST_CATEGORY.SUB:		title = "サブクエスト";		break;
				case BsConstans.QUEST_CATEGORY.MULTI:	title = "マルチクエスト";	break;
				case BsConstans.QUEST_CATEGORY.DUNGEON:	title = "遺跡探索";			break;
				case BsConstans.QUEST_CATEGORY.PROVE:	title = "レリクスの試練";	break;
				default:	break;
				}
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.FRIEND_LIST ){
				title = "サブメンバー選択";
				info = "サブメンバーを選択してください";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.DECK_SELECT ){
				switch( phaseManager.SelectedCategory ){
				case BsConstans.QUEST_CATEGORY.PVP:
					title = "パーティ確認";
					info = "対戦用のパーティ確認が行えます";
					break;
				default:
					title = "パーティ選択";
					info = "パーティを選択してください";
					break;
				}
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.EVENT_PAGE ){
				title = "イベント";
				info = "イベント情報を閲覧することができます";
			}else if ( phaseManager.Phase == BsConstans.BS_PHASE.GUILD_RAID ){
				title = "イベント";
				info = "イベント情報を閲覧することができます";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.PVP_TOP ){
				title = "魂の闘宴";
				info = "他プレイヤーと対戦が行えます";
			}
			else if( phaseManager.Phase == BsConstans.BS_PHASE.PVP_FRIEND ){
				title = "模擬戦";
				info = "フレンド・ギルドメンバーと対戦が行えます";
			}
			CmnMenu.GetInstance().setTitle( title );
			CmnMenu.GetInstance().setInfo( info );


			//-------------------------------------------
			// 
			if( isJumpHero ){
				string str = string.Empty;
				// The dialog text uses the character's name from charList. isJumpHero is cleared
				// right after, so the dialog is not rebuilt on the next frame.
				str	+= charList[ jumpHeroId ].charName+"の秘めたる力を解放して"+"\n";
				str	+= "続きのシナリオを見よう！"+"\n";
				str	+= "\n";
				str	+= "今すぐ英霊成長へ移動しますか？";
				CmnWindow.GetInstance().SetWindowContents( true, "英霊を覚醒させよう！", str, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
				isJumpHero = false;
			}
			// jumpHeroId stays set after the dialog opens. A YES press then closes it with
			// placeholder text and leaves for hero growth in PROMOTE mode for that character.
			if( jumpHeroId > 0 && CmnWindow.GetInstance().BtnYES ){
				CmnWindow.GetInstance().SetWindowContents( false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true );
				
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam p = new SceneHeroSpiritParam();
				p.mode = SceneHeroSpiritParam.MODE.PROMOTE;
				p.chara = jumpHeroId;
				jumpHeroId = -1;
				mNextSceneParam = p;
				step = STEP.SLEEP;
			}
			
			//-------------------------------------------
			//
			if( phaseManager.IsChangeDay == false ){
				// Once set true, IsChangeDay is left alone until initData resets it.
				phaseManager.IsChangeDay = !CmnWindow.GetInstance().isActive();
			}
			
			//-------------------------------------------
			//
			switch (guiManager.GetJumpScene())
			{
			// Each GUI jump request sets nextScene and the parameter the target needs, raises the
			// end request and moves to SLEEP. The return skips the rest of the frame.
			case BsConstans.JUMP_SCENE.HERO_SPIRIT_S_DECK:
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam p1 = new SceneHeroSpiritParam();
				// Single-deck editing opens hero spirit in tower, relics, PvP party or single
				// mode, depending on the selected category.
				if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER ){
					p1.mode = SceneHeroSpiritParam.MODE.TOWER;
				}
				else if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE )	{
					p1.mode = SceneHeroSpiritParam.MODE.RELICS;
				}
				else if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP ){
					p1.mode = SceneHeroSpiritParam.MODE.PVPPARTY;
				}else{
					p1.mode = SceneHeroSpiritParam.MODE.SINGLE;
				}
				mNextSceneParam = p1;
				step = STEP.SLEEP;
				return;
				
			case BsConstans.JUMP_SCENE.HERO_SPIRIT_M_DECK:
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam p2 = new SceneHeroSpiritParam();
				p2.mode = SceneHeroSpiritParam.MODE.MULTI;
				mNextSceneParam = p2;
				step = STEP.SLEEP;
				return;
				
			case BsConstans.JUMP_SCENE.EVENT_GACHA:	// イベントガチャ（サーガ）
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.GACHA;
				step = STEP.SLEEP;
				return;

			case BsConstans.JUMP_SCENE.SHOP:	// ショップ
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.SHOP;
				guiManager.SetAllCollision( true );
				step = STEP.SLEEP;
				return;
			
			case BsConstans.JUMP_SCENE.GUILD_RAID:	// ギルドパーティーバトル
			case BsConstans.JUMP_SCENE.PRE_RAID:
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.QUEST;
				step = STEP.SLEEP;
				return;
			
			case BsConstans.JUMP_SCENE.MIKO_SELECTOR:	// 魂の闘宴シーンセレクタースカウト
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.HERO_SPIRIT;
				SceneHeroSpiritParam p3 = new SceneHeroSpiritParam();
				p3.mode = SceneHeroSpiritParam.MODE.PVPMENU;
				mNextSceneParam = p3;
				step = STEP.SLEEP;
				return;

			case BsConstans.JUMP_SCENE.GUILD_RANKING:	// ギルドランキング
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.GUILD;
				SceneGuildParam p4 = new SceneGuildParam();
				p4.isEventRanking = true;
				mNextSceneParam = p4;
				step = STEP.SLEEP;
				return;

			case BsConstans.JUMP_SCENE.MELMEL_SEARCH:	// ルルギメルメル図鑑集め
				IsEndRequest(true);
				nextScene = CmnMenu.MENU.SUGOROKU;
				step = STEP.SLEEP;
				return;

				
			//-------------
			default:
				// A QUEST menu press during ordinary quest browsing resets to mode select without
				// leaving. Guild multi, tower, PvP and guild raid instead leave through the
				// generic branch, and NextScene reloads this scene for them. A PVP menu press
				// while in PvP returns to its top page.
				CmnMenu.MENU menu = CmnMenu.GetInstance().getMenu();
				
				if (menu == CmnMenu.MENU.QUEST && phaseManager.IsGuildMulti == false && phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.TOWER && phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.PVP && !phaseManager.IsGuildRaid)
				{
					BsStatics.Clear();
					phaseManager.StartModeSelect();
					CmnMenu.GetInstance().cancelMenu();
				//---------------------------------------------------
				// 魂の闘宴の場合は最初まで戻る
				}else if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP && menu == CmnMenu.MENU.PVP){
					phaseManager.StartPVPTop();
					CmnMenu.GetInstance().cancelMenu();
				}else if (menu != CmnMenu.MENU.NONE)
				{
					IsEndRequest(true);
					nextScene = menu;

					guiManager.SetAllCollision( true );
					step = STEP.SLEEP;
					return;
				}

				//---------------
				if (phaseManager.Phase == BsConstans.BS_PHASE.END)
				{
					// When the phase ends towards QUEST, the tutorial battle leaves at once.
					// Otherwise DataManager runs the quest open check and ENDWAIT releases the
					// scene afterwards. Any other target is left to directly.
					if (phaseManager.NextScene == CmnMenu.MENU.QUEST)
					{
						if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle ){
							IsEndRequest(true);
						}
						else{
							DataManager.SetQuestOpenCheck( phaseManager );
							
							step = STEP.ENDWAIT;
						}
					} else
					{
						nextScene = phaseManager.NextScene;
						step = STEP.SLEEP;
						IsEndRequest(true);
					}
				}
				break;
			}
			break;
			
			//-------------------------------
			// クエストオープンチェック完了
		case STEP.ENDWAIT:
			// The end request is raised only after the open check completes.
			if( DataManager.IsQuestOpenCheckFinish() ){
				IsEndRequest(true);
			}
			break;
			
			
		case STEP.SLEEP:
			// Input stays blocked while waiting to leave.
			guiManager.SetAllCollision( true );
			// If the scene object becomes active again while in SLEEP, the end request is
			// withdrawn. The scene resumes at mode select without reloading data.
			if (myScene.activeSelf)
			{
				IsEndRequest(false);
				nextScene = CmnMenu.MENU.NONE;
				
				phaseManager.StartModeSelect();
				
				step = STEP.LIVE;
				break;
			}
			break;
			
			
		//-------------------------------------------
		// 画面リサイズへの対策
		//-------------------------------------------
			
		case STEP.RECONNECT:
			if( DataManager.GetAllQuestData() != null )
			{
				allQuestData	= DataManager.GetAllQuestData();;
				SceneManager.GetInstance().SetLoadingWindow(true);
				step = STEP.REWAIT;
			}
			break;
		case STEP.REWAIT:
			// Unlike WAIT, this does not check DataManager.IsUpdating, and it reuses the existing
			// managers.
			if( AssetUtil.IsLoadingAssetBundle( GetType() ) == false )
			{
				SceneManager.GetInstance().SetLoadingWindow(false);
				initData();
				step = STEP.LIVE;
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Called when the scene ends. It may swap a group parent for its child quest. It copies the
	/// selection into BsStatics so initData can restore it on return, then picks the next scene
	/// type and sets mNextSceneParam. Preloaded battle assets are dropped whenever the result is
	/// not a battle.
	/// </summary>
	public override System.Type NextScene()
	{
		QuestData questLastData = null;
		if( allQuestData.questList.ContainsKey( phaseManager.SelectedQuestId ) )
		{
			questLastData = allQuestData.questList[phaseManager.SelectedQuestId];
			
			//-------------------------------------------------------
			// 章持ち→クエストへ跳躍
			if( phaseManager.IsDirect==false && questLastData.specialQuestType==BsConstans.SPECIAL_QUEST_TYPE.GROUP_PARENT )
			{
				// An unfinished group parent picked without IsDirect is swapped for the quest in
				// its belongQuestId. The phase manager's selection follows, so BsStatics records
				// that quest.
				if( questLastData.questState != BsConstans.QUEST_STATE.CLEAR &&
					questLastData.questState != BsConstans.QUEST_STATE.COMPLETE )
				{
					QuestData q = allQuestData.questList[questLastData.belongQuestId];
					phaseManager.SelectedCategory	= q.chapter.category;
					phaseManager.SelectedChapterId	= q.chapter.chapterId;
					phaseManager.SelectedQuestId		= q.questId;
					
					questLastData	= q;
				}
			}
		}
		
		BsStatics.lastQuestCategory	= phaseManager.SelectedCategory;
		BsStatics.lastQuestIsMaster = phaseManager.SelectedIsMaster;
		BsStatics.lastQuestIsSingleMulti = phaseManager.SelectedIsSingleMulti;
		BsStatics.lastQuestChapterId= phaseManager.SelectedChapterId;
		if( allQuestData.chapterList.ContainsKey( phaseManager.SelectedChapterId ) ){
			// The active quest count is saved only when the chapter exists. initData compares it
			// after an event result to compute willChapterTransit.
			BsStatics.lastQuestChapterQuestNum = allQuestData.chapterList[ phaseManager.SelectedChapterId ].GetActiveQuestNum(QUEST_MODE.NORMAL);
		}
		BsStatics.lastQuestCharId			= phaseManager.SelectedCharId;
		BsStatics.lastQuestId				= phaseManager.SelectedQuestId;
		BsStatics.lastQuestMode				= phaseManager.SelectedQuestMode;
		
		if (questLastData != null)
		{
			// lastQuestState holds the state before battle; IsJumpNext and the result routing
			// compare it with the state after. It is left unchanged when no known quest is
			// selected.
			BsStatics.lastQuestState		= questLastData.questState;
		}

		BsStatics.lastFriendIndex			= phaseManager.SelectedFriendIndex;
		BsStatics.isUseBoost				= phaseManager.SelectedIsUseBoost;
		BsStatics.isGuildMulti				= phaseManager.IsGuildMulti;
		BsStatics.fromGuildChat				= phaseManager.FromGuildChat;
		BsStatics.lastQuestHierarchy		= phaseManager.SelectedHierarchy;
		BsStatics.lastHierarchyFirst		= phaseManager.SelectedHierarchyFirst;
		BsStatics.isUseBonusAtk				= phaseManager.SelectedIsUseBonusAtk;
		BsStatics.isGuildRaid				= phaseManager.IsGuildRaid;
		BsStatics.isPvP						= phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP;
		BsStatics.pvpFriendId				= phaseManager.SelectedPVPFriendId;
		BsStatics.isBossChallenge			= phaseManager.SelectedIsBossChallenge;
		BsStatics.isTowerHelp				= phaseManager.SelectedIsTowerHelp;
		
		// FriendData from a direct jump wins over the friend picked in the list. With neither,
		// lastQuestFriend is null.
		BsStatics.lastQuestFriend = null;
		if (phaseManager.FriendData != null)
		{
			BsStatics.lastQuestFriend = phaseManager.FriendData;
		} else if (phaseManager.GetselectedFriendInfo() != null)
		{
			BsStatics.lastQuestFriend = phaseManager.GetselectedFriendInfo().baseData;
		}
		
		if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT ){
			// Records whether an outbreak quest already exists, so the result return only
			// announces new ones.
			BsStatics.isOutBreak = (DataManager.getEventOutbreakQuestId() > 0);
		}
		
		System.Type retSceneType = null;
		// In-mode menu presses for PvP, guild raid, tower and guild multi reload this scene; all
		// other cases build parameters below.
		if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP &&
			phaseManager.Phase != BsConstans.BS_PHASE.END &&
			nextScene == CmnMenu.MENU.QUEST ){
			retSceneType = typeof( SceneBattleSelector );
		}else{
		//---------------
		// 魂の闘宴の場合
		if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP ){
			if (nextScene == CmnMenu.MENU.NONE || nextScene == CmnMenu.MENU.QUEST )
			{
				// A PvP battle carries the quest id, the PvP art skip option and the opponent's
				// friend id.
				SceneCharaBattleParam p = new SceneCharaBattleParam();
				p.questId = phaseManager.SelectedQuestId;
				p.skipSoulArtsAuth		= DataManager.GetOptionData().battleOption.skipSoulArtsAuthPvp;
				p.isPvp					= true;
				p.pvpEnemyFriendId		= phaseManager.SelectedPVPFriendId;
				
				mNextSceneParam = p;
				
				retSceneType = typeof(SceneCharBattle);
			}else{
				retSceneType = CmnMenu.GetInstance().getSceneType(nextScene);
			}
		
		}
		else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT	// ギルドパーティーバトル受付
		   && DataManager.GetEventData().eventType == EventData.Type.RAID
		   && phaseManager.IsForGuildRaid == true
		){
			// The guild raid and pre-raid flags from the event page reenter this scene with the
			// matching jump state.
			SceneBattleSelectorParam p = new SceneBattleSelectorParam();
			p.state				= BsConstans.JUMP_STATE.FOR_GUILD_RAID;
			mNextSceneParam		= p;
			retSceneType		= typeof( SceneBattleSelector );
		}
		else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT	// 進化クエストリストに戻る
		   && DataManager.GetEventData().eventType == EventData.Type.RAID
		   && phaseManager.IsForPreRaid == true
		){
			SceneBattleSelectorParam p = new SceneBattleSelectorParam();
			p.state				= BsConstans.JUMP_STATE.FOR_EVENT;
			mNextSceneParam		= p;
			retSceneType		= typeof( SceneBattleSelector );
		}else if( phaseManager.IsGuildRaid &&
					phaseManager.Phase != BsConstans.BS_PHASE.END &&
					nextScene == CmnMenu.MENU.QUEST )
		{
			retSceneType = typeof(SceneBattleSelector);
		}
		else {
			// タワーだけ通過（選択フェーズがEND）
			if ((phaseManager.IsGuildMulti == true ||
					(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER) )
				&& phaseManager.Phase != BsConstans.BS_PHASE.END
				&& nextScene == CmnMenu.MENU.QUEST
			   ){
				retSceneType = typeof(SceneBattleSelector);
			}
			else if (nextScene == CmnMenu.MENU.NONE || nextScene == CmnMenu.MENU.QUEST)
			{

				// チュートリアル
				if( DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_3rdBattle ){
					SceneCharaBattleParam p = new SceneCharaBattleParam();
					// The tutorial battle takes its helper straight from the helper list by
					// SelectedFriendIndex, and sets no quest id.
					p.friendData	= DataManager.GetFriendAllData().GetHelperList()[ phaseManager.SelectedFriendIndex ];
					mNextSceneParam = p;
					retSceneType	= typeof(SceneCharBattle);
				}
				else if ( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI 
						 && phaseManager.SelectedIsSingleMulti == false
						)
				{
					// Coop matching is used for multi quests that are not single-multi.
					SceneCoopMatchingParam p = new SceneCoopMatchingParam();
					
					p.questData = questLastData;
					p.isGuildMulti = phaseManager.IsGuildMulti;
					p.fromGuildChat = phaseManager.FromGuildChat;
					
					p.isMaster = phaseManager.SelectedIsMaster;

					// classIndex is the chosen class's position in multiClassList, or 0 if absent.
					// Without a preset array, the chosen deck goes into that slot and the other
					// two stay 0. For example, the second class with deck 4 gives {0, 4, 0}. A
					// preset array is copied instead and playerClassIndex becomes -1. CopyTo needs
					// p.deckIndexArray to hold three entries.
					int classIndex = 0;
					for (int i = 0; i < p.questData.multiClassList.Count; ++i)
					{
						if (phaseManager.SelectedClassType == p.questData.multiClassList[i])
						{
							classIndex = i;
							break;
						}
					}
					
					p.playerClassIndex = classIndex;
					if (phaseManager.SelectedDeckIndexArray == null)
					{
						int[] deckIndexArray = new int[3];
						deckIndexArray[classIndex] = phaseManager.SelectedDeckIndex;
						deckIndexArray.CopyTo(p.deckIndexArray, 0);
					} else
					{
						phaseManager.SelectedDeckIndexArray.CopyTo(p.deckIndexArray, 0);
						p.playerClassIndex = -1;
					}
					
					p.isFilter = DataManager.GetOptionData().matchingFilter.isFilter;
					// filterNum is forced to 0 when filtering is off. The password fields are
					// copied regardless.
					p.filterNum = (DataManager.GetOptionData().matchingFilter.isFilter) ? DataManager.GetOptionData().matchingFilter.filterNum : 0;
					p.isPassword = DataManager.GetOptionData().matchingFilter.isPassword;
					p.passwordNum = DataManager.GetOptionData().matchingFilter.passwordNum;
					
					p.skipSoulArtsAuthMulti = DataManager.GetOptionData().battleOption.skipSoulArtsAuthMulti;
					
					mNextSceneParam = p;
					retSceneType = typeof(SceneCoopMatching);
				} else if (phaseManager.QuestList[phaseManager.SelectedQuestId].questType == BsConstans.QUEST_TYPE.BATTLE)
				{
					//------------------------------------
					//　 バトル情報の作成
					SceneCharaBattleParam p = new SceneCharaBattleParam();
					// Battle quests build SceneCharaBattleParam; any other quest type is treated
					// as a scenario below.
					p.questId = phaseManager.SelectedQuestId;
					p.questData = questLastData;
					p.isUseBoost = phaseManager.SelectedIsUseBoost;
					p.hierarchyNum = phaseManager.SelectedHierarchy;
					p.raidStaminaBig = phaseManager.SelectedIsUseBonusAtk;
					p.friendData = BsStatics.lastQuestFriend;
					// Guest quests replace the friend with a dummy built from the guest id at
					// SelectedFriendIndex, so that index must fall inside guestCharIdList.
					if (questLastData.IsGuest()) {
						int tGuestCharId = questLastData.guestCharIdList[phaseManager.SelectedFriendIndex];

						//----------------------------------------##
						// 助っ人ゲスト情報の作成
						UserCharaData userCharaData = CloneMstManager.GetInstance().GetDummyChara( tGuestCharId );
						p.friendData = FriendUserData.CreateDummyDataWithDummyChara( userCharaData );
					}
					
					// The battle takes the id of the deck the phase manager holds at
					// SelectedDeckIndex.
					UserDeck userDeckData = phaseManager.GetDeckData(phaseManager.SelectedDeckIndex);
					p.deckId = userDeckData.deckId;
					
					p.dispQuality = (SceneCharBattle.QUALITY)DataManager.GetOptionData().dispQuality;
					
					p.enableActionRecover	= DataManager.GetUserData().IsFinishSingleTutorial( UserData.SingleTutorial.ST_FirstActCtRecover );

					if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE ){
						// バトルのリザルトおよび継続処理用にプレイ前のスコアを格納
						QuestProve.InfoByWeek tWeek = DataManager.GetAllQuestData().questProve.GetInfoById( phaseManager.SelectedChapterId );
						if( tWeek != null ){
							// The high score from before the run is stored, and the prove result
							// return shows it as the old score.
							BsStatics.oldScore	= tWeek.highScore;
						}
					}
					
					if( phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT && DataManager.GetEventData().eventType == EventData.Type.RAID ){
						p.isRaid = true;
						// ギルドパーティーバトル
						if( phaseManager.IsGuildRaid == true ){
							// Guild raid fights target the guild's current enemy. Pre-raid fights
							// store the boss level that the result return hands to the event page.
							p.raidEnemyId = DataManager.getGuildBasicManager().getEventGuildRaidManager().getCurrentEnemy().enemyId;
						}else{
							BsStatics.preRaidLevel = DataManager.GetAllEventData().GetEventPreRaidManager().getBossInfo().level;
						}
					}
					
					//----------------------------------------##
					// 魂の闘宴
					if( phaseManager.SelectedIsSingleMulti == true ){
						// Single-player multi uses the same class and deck slot logic as coop
						// matching, but keeps playerClassIndex when a preset array exists. It
						// skips the auto-battle options used for normal battles.
						p.isSingleMulti = true;
						
						int classIndex = 0;
						for (int i = 0; i < p.questData.multiClassList.Count; ++i)
						{
							if (phaseManager.SelectedClassType == p.questData.multiClassList[i])
							{
								classIndex = i;
								break;
							}
						}
						
						p.playerClassIndex = classIndex;
						if (phaseManager.SelectedDeckIndexArray == null)
						{
							int[] deckIndexArray = new int[3];
							deckIndexArray[classIndex] = phaseManager.SelectedDeckIndex;
							deckIndexArray.CopyTo(p.deckIndexArray, 0);
						} else
						{
							phaseManager.SelectedDeckIndexArray.CopyTo(p.deckIndexArray, 0);
						}
						
						p.skipSoulArtsAuthMulti = DataManager.GetOptionData().battleOption.skipSoulArtsAuthMulti;
					}
					//----------------------------------------##
					// 通常
					else{
						p.autoBattle			= DataManager.GetOptionData().battleOption.autoBattle;
						p.autoSoulArts			= DataManager.GetOptionData().battleOption.autoSoulArts;
						p.battleSpeedUp			= DataManager.GetOptionData().battleOption.battleSpeedUp;
						p.disableActionSkillCamera	= DataManager.GetOptionData().battleOption.disableActionSkillCamera;
						p.skipSoulArtsAuth		= DataManager.GetOptionData().battleOption.skipSoulArtsAuth;
					}
					
					mNextSceneParam = p;
					
					retSceneType = typeof(SceneCharBattle);
				} else
				{
					SceneScenarioParam p = new SceneScenarioParam();
					
					// Non-battle quests open the scenario scene with the quest's scenario id.
					p.Id = questLastData.scenarioId;
					p.questId = phaseManager.SelectedQuestId;
					
					mNextSceneParam = p;
					retSceneType = typeof(SceneScenario);
				}
			} else
			{
				// Any other menu choice maps straight to that menu's scene type.
				retSceneType = CmnMenu.GetInstance().getSceneType(nextScene);
			}
		}
		}
		//-------------------------------------
		
		if (retSceneType != typeof(SceneCharBattle))
		{
			// Keeping preloaded battle assets makes sense only when the next scene is the battle
			// itself.
			SceneCharBattle.UnloadPreloadedAsset();
		}
		CmnMenu.GetInstance().setTitle(string.Empty);
		return retSceneType;
	}
	
	public override bool IsLive()
	{
		// Only LIVE counts as live; loading, waiting and leaving steps all report false.
		return step == STEP.LIVE;
	}
	
	/// <summary>
	/// Decides whether a result return skips to the quest's jumpQuestId. A group child (not a
	/// parent, belongQuestId positive) jumps while its parent exists and is neither CLEAR nor
	/// COMPLETE; a missing parent means no jump. Any other quest jumps only on a first clear. For
	/// example, NEW before battle and CLEAR now gives true. lastQuestId must be a key of QuestList.
	/// </summary>
	private bool IsJumpNext()
	{
		bool isJump = false;
		
		QuestData questLastData = phaseManager.QuestList[BsStatics.lastQuestId];
		int jumpQuestId = questLastData.jumpQuestId;
		if (jumpQuestId > 0 && phaseManager.QuestList.ContainsKey(jumpQuestId))
		{
			if( questLastData.specialQuestType != BsConstans.SPECIAL_QUEST_TYPE.GROUP_PARENT && questLastData.belongQuestId > 0 )
			{
				if( phaseManager.QuestList.ContainsKey( questLastData.belongQuestId ) )
				{
					BsConstans.QUEST_STATE pQstate = phaseManager.QuestList[ questLastData.belongQuestId ].questState;
					if( pQstate != BsConstans.QUEST_STATE.CLEAR &&
						pQstate != BsConstans.QUEST_STATE.COMPLETE )
					{
						isJump = true;
					}
				}
			}
			else
			{
				BsConstans.QUEST_STATE qState = questLastData.questState;
				
				if (BsStatics.lastQuestState != BsConstans.QUEST_STATE.CLEAR && BsStatics.lastQuestState != BsConstans.QUEST_STATE.COMPLETE && qState != BsConstans.QUEST_STATE.NONE_CLEAR)
				{
					isJump = true;
				}
			}
		}
		
		return isJump;
	}
	
	//-------------------------------------------------------------------------------
	// 使用データ
	public class MikoInfo{
		/// <summary>
		/// Pairs the user's medium record with its model. initAsset compares user by reference to
		/// decide when data must be fetched again.
		/// </summary>
		public UserMediumData user;
		public MediumData data;
	}
}
