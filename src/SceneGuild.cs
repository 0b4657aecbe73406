/*
 * Drives the guild screen as a per-frame state machine. Update loads the scene's asset bundles and
 * sounds, then waits for them and for the user, character and quest data. It then builds the
 * display and runs the live loop until the scene is hidden or a next menu is set, and sleeps until
 * the scene is shown again, when it rebuilds the display without loading assets again. In the live
 * loop the integer mInit tracks server refreshes: zero on entry, negative while a guild request is
 * pending and one once settled; the result of each request picks the screen mode. The static
 * mChgHero and mReturn carry a hero choice and the pressed button across a visit to another scene.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneGuild : AbstractScene {
	private CmnMenu.MENU		mNext;

	/// <summary>
	/// Loading stage of Update, run as INIT, WAIT, LIVE, NEXT, SLEEP; SLEEP goes back to LIVE when
	/// the scene is shown again.
	/// </summary>
	private STEP				mStep;
	/// <summary>
	/// Screen mode chosen in the live loop; while it is INIT, mFade is set every frame, and the
	/// next successful guild request picks LOBBY or ENTRY from the join state.
	/// </summary>
	private MODE				mMode;
	private BUTTON				mButton;
	private Transform			mSelObj;

	/// <summary>
	/// Set once a day-change check has been sent on this visit. It is cleared on entry and whenever
	/// the mode is switched to the lobby or entry screen, so the check runs again once no window is
	/// open.
	/// </summary>
	private bool				mCheckChangeDay;

	/// <summary>
	/// Player-prefs keys; the two sort keys hold an int whose value modulo 100 is the SORT and
	/// whose quotient by 100, when nonzero, sets the matching Up flag.
	/// </summary>
	public	static readonly string	PREFS_SORT_MEMBER	= "GuildSortMember";
	public	static readonly string	PREFS_SORT_SEARCH	= "GuildSortSearch";
	public	static readonly string	PREFS_GUILD_ROLE	= "GuildRole";

	private	static readonly int	DISP_MEMBER	= 5;

	private	GuildBasicManager			mData;
	/// <summary>
	/// Cached guild and user dictionaries, cleared and set to null on each entry and whenever mInit
	/// is negative after the settling step, so no stale entries survive a refresh.
	/// </summary>
	private	Dictionary<int, GuildBaseData>	mGuild;
	private	Dictionary<string, FriendUserData>	mUser;
	/// <summary>
	/// Refresh state of the live loop: 0 on entry, negative while a request is pending, 1 once
	/// settled. -12 and -11 belong to the full refresh on entry. -9 to -5 and -4 move to -3, and -2
	/// moves to -1, each with a custom-list request; other negative values settle on the next
	/// successful result.
	/// </summary>
	private	int							mInit;
	/// <summary>
	/// Button that led out of this scene, kept static so it survives the visit to another scene;
	/// read on re-entry together with mChgHero and reset to NONE once settled.
	/// </summary>
	private	static BUTTON				mReturn		= BUTTON.NONE;
	/// <summary>
	/// Hero choice brought back from another scene: -1 means none, 0 restores the matching mode
	/// without a change, and a positive value is stored as the hero for the slot named by mReturn.
	/// </summary>
	public static int					mChgHero	= -1;
	public  static bool mLogin = false;
	/// <summary>
	/// When true, the emergency, penalty and unjoined-after-tutorial checks no longer force the
	/// INDEPEND mode.
	/// </summary>
	public static bool mRaid = false;

	private	int							mGuildId;
	private	bool						mTableSetting;
	private	int							mTableSettingHero;
	private	GuildActivityPolicy			mPolicy;
	private	GuildApprovalRule			mRule;
	private	bool						mNameEntry;
	private	bool						mCommentEntry;
	private	bool						mUserEntry;
	private	bool						mGldSearch;
	private	GuildActivityPolicy			mGldSearchPolicy;
	private	GuildApprovalRule			mGldSearchRule;
	private	int							mGldSearchMember;
	private	bool						mMemSearch;
	private	int							mMemSearchTlv;
	private	int							mMemSearchRank;
	private	int							mMemSearchPower;
	private	int							mEntryTab;
	private	int							mMemberIdx;
	private	int[]						mMemIdx;
	private	int							mMemberItvl;
	private	int							mMemberSlot;
	private	int							mGuildInfo;
	private	int							mGuildInfoType;
	private	bool						mApprove;
	private	int							mMemberTab;
	private	string						mMemberSetting;
	private	int							mAttend;
	private	string						mUserInfo;
	private	GuildFacilityId				mPwrup;
	private	bool						mPwrupConfirm;
	private	GuildFacilityId				mPwrupRslt;
	private	int							mPwrupLvl;
	private	int							mPwrupExp;
	private	int							mPwrupItem;
	private	int							mPwrupItemOwn;
	private	int							mPwrupItemMax;
	private	int							mPwrupItemRslt;
	private	int							mPwrupLvlRslt;
	private	int							mTowerResult;
	private	int							mTowerResultFloor;
	private	GuildUserRole				mRole;
	private	bool						mLeave;
	private	int							mBreakup;
	private	bool						mMemRanking;
	private	bool						mGldRanking;
	private	int							mMemRankingTyp;
	private	int							mGldRankingTyp;
	private bool						mFirstTowerParty;

	private	SORT						mSortMember;
	private	bool						mSortMemberUp;
	private	SORT						mSortSearch;
	private	bool						mSortSearchUp;
	private	bool						mCandi;
	private	bool						mJoin;
	private	bool						mRemove;
	private	bool						mTransfer;
	private	string						mFriend;
	private	bool						mFriendApply;
	private	bool						mHome;
	private bool                        mFade;
	private	float						mSizGuildBar;
	private	float						mSizFriendBar;

	private MISSION						mMission;
	private int							mMissionDetail;
	private bool						mMissionOld;
	private int							mMissionLevel;
	private int							mMissionPage;
	private bool						mMissionItem;

	private Dictionary<string, GuildMissionOneData>	mMissionClear;
	private Dictionary<string, GuildMissionLevelData>	mMissionLvComp;

	private bool						mMessage;
	private int							mMessageEdit;

	private	bool						mUnavailable;
	private	bool						mLimited;
	private	string						mIdSearch;

	private bool						mMultiActive;

	private	GameObject					mScene;
	private	UICamera					mCamGui;
	private	UICamera					mCamWin;
	private	GameObject					mBarGuild;
	private	GameObject					mBarFriend;
	private	GameObject					mBarRankUser;
	private	GameObject					mBarRankGuild;
	private	GameObject					mBarAttendReward;
	private	GameObject					mBarUser;
	private	GameObject					mUserTitle;
	private	GameObject					mCardIcon;
	private	GameObject					mBtnHome;
	private	GameObject					mGuiEntry;
	private	GameObject[]				mLblEntry;
	private	HsScroll[]					mScrEntry;
	private	List<Transform>[]			mLstEntry;
	private	GameObject					mGuiEntryCancel;
	private	NGUIToggle[]				mTglEntry;
	private	GameObject					mGuiLobby;
	private	Transform					mGuiLobbyTblBase;
	private	GameObject					mGuiLobbyTblMark;
	private	AEAuth3.NGUIAEImage			mAuthLobbyTbl;
	private	AEAuth3.SourceClip			mClipLobbyTblEff;
	private	AEAuth3.SourceClip			mClipLobbyTblMax;
	private	GameObject					mGuiLobbyTblEff;
	private	UILabel						mLblLobbyName;
	private	UILabel						mLblLobbyLvl;
	private	UILabel						mLblLobbyLmt;
	private	GameObject					mBtnLobbyLmt;
	private	Animation					mAnmLobbyMenu;
	private	UIButton					mBtnMenuMulti;
	private	UIButton					mBtnMenuTower;
	private	GameObject					mBadgeTowerCost;
	private	GameObject					mBadgeMenuApply;
	private	GameObject					mBadgeMenuTower;
	private	GameObject					mBadgeMenuResult;
	private	UIButton					mBtnMenuRaid;
	private	GameObject					mBadgeMenuRaid;
	private	AEAuth3.SourceClip			mClipCharIn;
	private	AEAuth3.SourceClip			mClipCharOut;
	private	Transform[]					mMemInfo;
	private	CharCardScenario[]			mMemChar;
	private	AEAuth3.NGUIAEImage[]		mMemAuth;
	private	GameObject					mGuiApproval;
	private	HsScroll					mScrApproval;
	private	List<Transform>				mLstApproval;
	private	GameObject					mGuiMember;
	private	UILabel						mLblMember;
	private	HsScroll[]					mScrMember;
	private	Transform					mScrMemberIdSearch;
	private	List<Transform>[]			mLstMember;
	private	NGUIToggle[]				mTglMember;
	private	NGUIToggle					mTglMemberIdSearch;
	private	GameObject					mGuiMemberSort;
	private	GameObject					mGuiMemberInvite;
	private	GameObject					mGuiMemberInviteSort;
	private	GameObject					mGuiMemberInviteIdSearch;
	private	UILabel						mLblSortMember;
	private	GameObject					mGuiSortMemberUp;
	private	GameObject					mGuiSortMemberDw;
	private	UILabel						mLblSortSearch;
	private	GameObject					mGuiSortSearchUp;
	private	GameObject					mGuiSortSearchDw;
	private	UIInput						mInpIdSearch;
	private	UILabel						mLblIdSearch;
	private	GameObject					mGuiMenu;
	private	UILabel						mLblMenuName;
	private	UILabel						mLblMenuLvl;
	private	UILabel						mLblMenuLmt;
	private	CharCardScenario			mMenuHero;
	private	GameObject					mGuiEdit;
	private	UILabel						mBtnEditCreate;
	private	GameObject					mBtnEditChange;
	private	UILabel						mLblEditName;
	private	UILabel						mLblEditLvl;
	private	UILabel						mLblEditComment;
	private	Transform					mGuiEditPolicy;
	private	Transform					mGuiEditRule;
	private	NGUIToggle[]				mTglEditPolicy;
	private	NGUIToggle[]				mTglEditRule;
	private	CharCardScenario			mEditHero;
	private	GameObject					mGuiSearch;
	private	UILabel						mLblSearch;
	private	HsScroll					mScrSearch;
	private	List<Transform>				mLstSearch;
	private	GameObject					mGuiHero;
	private	CharCardScenario[]			mHero;
	private	GameObject					mGuiSetting;
	private	GameObject					mGuiSettingMaster;
	private	GameObject					mGuiSettingSub;
	private	GameObject					mGuiSettingMember;
	private	GameObject					mGuiSettingLimit;
	private	GameObject[]				mBtnSettingCandi;
	private	UILabel[]					mLblSettingSubmaster;
	private	UILabel[]					mLblSettingActivity;
	private	CharCardScenario			mSettingHero;
	private	GameObject					mGuiPowerup;
	private	UIButton					mBtnPwrupHp;
	private	UIButton					mBtnPwrupPysic;
	private	UIButton					mBtnPwrupMagic;
	private	GameObject					mWinMemberSearch;
	private	NGUIToggle[]				mTglMemberSearchTlv;
	private	NGUIToggle[]				mTglMemberSearchRank;
	private	NGUIToggle[]				mTglMemberSearchPower;
	private	GameObject					mWinGuildSearch;
	private	UIInput						mInpGuildSearchName;
	private	NGUIToggle[]				mTglGuildSearchPolicy;
	private	NGUIToggle[]				mTglGuildSearchRule;
	private	NGUIToggle[]				mTglGuildSearchMember;
	private	Animation					mWinGuildJoin;
	private	Animation					mWinMemberSetting;
	private	GameObject					mWinGuildCheck;
	private	GameObject					mBtnGuildCheckYes;
	private	GameObject					mBtnGuildCheckNo;
	private	GameObject					mBtnGuildCheckReq;
	private	HsScroll					mScrGuildCheck;
	private	List<Transform>				mLstGuildCheck;
	private	GameObject					mWinTableSetting;
	private	AEAuth3.NGUIAEImage			mAuthTableSetting;
	private	AEAuth3.SourceClip			mClipTableSettingNone;
	private	AEAuth3.SourceClip			mClipTableSettingEff;
	private	AEAuth3.SourceClip			mClipTableSettingMax;
	private	GameObject					mWinTblSetInfo;
	private	ResetScrollGrid				mScrWinTblSetInfo;
	private	Transform					mWinTblSetHero;
	private	GameObject					mWinTblSetBase;
	private	float						mWinTblSetIconPos;
	private	float						mWinTblSetIconScl;
	private	GameObject					mWinGuildInfo;
	private	HsScroll					mScrGuildInfo;
	private	List<Transform>				mLstGuildInfo;
	private	Animation					mWinApproval;
	private	HsScroll					mScrWinApproval;
	private	List<Transform>				mLstWinApproval;
	private	Animation					mWinPowerup;
	private	UIButton					mBtnPwrupMin;
	private	UIButton					mBtnPwrupMinus100;
	private	UIButton					mBtnPwrupMinus;
	private	UIButton					mBtnPwrupPlus;
	private	UIButton					mBtnPwrupPlus100;
	private	UIButton					mBtnPwrupMax;
	private	UILabel						mLblPwrupItem;
	private	UILabel						mLblPwrupItemOwn;
	private	UILabel						mLblPwrupItemAfter;
	private	UISlider					mSldPwrupItem;
	private	Animation					mWinPowerupResult;
	private	AEAuth3.NGUIAEImage			mAuthPowerupResult;
	private	Animation					mWinTextEntry;
	private	UIInput						mInpGuildName;
	private	UIInput						mInpGuildComment;
	private	UIInput						mInpUserComment;
	private	GameObject					mWinRankingMember;
	private	GameObject					mWinRankingGuild;
	private	GuildRankingMember			mScrRankingMember;
	private	GuildRankingGuild			mScrRankingGuild;
	private	List<FriendUserData>		mLstRankingMember;
	private	List<GuildBaseData>			mLstRankingGuild;
	private	List<GuildBaseData>			mLstRankingGuildLevel;
	private	List<GuildBaseData>			mLstRankingGuildPower;
	private	List<GuildBaseData>			mLstRankingGuildEvent;
	private	NGUIToggle[]				mTglRankingMember;
	private	NGUIToggle[]				mTglRankingGuild;
	private	UILabel						mLblRankingMember;
	private	UILabel						mLblRankingGuild;
	private	UILabel						mLblRankingGuildInfo;
	private	Animation					mWinAttend;
	private	AEAuth3.NGUIAEImage			mAuthAttend;
	private	ResetScrollGrid				mGrdAttendReward;
	private	Animation					mWinUserInfo;
	private	CharCardScenario			mWinUserInfoHero;
	private	GameObject					mBtnUserInfoComment;
	private	GameObject					mBtnUserInfoHeroChg;
	private	GameObject					mBtnUserInfoHeroInf;
	private	UILabel						mLblUserComment;
	private	AEAuth3.NGUIAEImage			mAuthTowerResult;
	private	AEAuth3.NGUIAEImage			mAuthTowerResultBack;
	private	Transform					mBtnMission;
	private	GameObject					mWinMission;
	private	UIButton					mBtnMissionSwitch;
	private	NGUIToggle[]				mTglMissionLevel;
	private	UIButton[]					mBtnMissionPanel;
	private	GameObject					mBtnMissionL;
	private	GameObject					mBtnMissionR;
	private	Animation					mWinMissionInfo;
	private	Transform					mBtnMissionInfoSeq;
	private	Animation					mWinMissionClear;
	private	GameObject					mBtnMissionClearL;
	private	GameObject					mBtnMissionClearR;
	private	GameObject					mWinMissionLvComp;
	private	GameObject					mBtnMissionLvCompL;
	private	GameObject					mBtnMissionLvCompR;
	private	AEAuth3.NGUIAEImage			mWinMissionLvCompAuth;
	private	GameObject					mWinMissionAllComp;
	private	AEAuth3.NGUIAEImage			mWinMissionAllCompFront;
	private	AEAuth3.NGUIAEImage			mWinMissionAllCompBack;
	private	Animation					mGuiMessage;
	private	UILabel						mLblMessage;
	private	GameObject					mBtnMessageEdit;
	private	Animation					mWinMessageEdit;
	private	UILabel						mLblMessageEdit;
	private	UIInput						mInpMessageEdit;
	private	UILabel						mLblMessageInfo;
	private	GameObject					mUnUse;
	private	bool						mEventRanking;

	/// <summary>
	/// Asset bundles loaded in the INIT step, along with the guild source-clip folder and the two
	/// sounds.
	/// </summary>
	private	static readonly string[]	LoadList	= new string[] {
		"Guild/GUI/GUI_Guild",
		"Guild/GUI/GUI_GuildWindow",
		"Guild/GUI/Guild_GuildBar",
		"Guild/GUI/Guild_FriendBar",
		"Guild/GUI/GuildRanking_UserBar",
		"Guild/GUI/GuildRanking_GuildBar",
		"Guild/GUI/GuildAttend_ItemBar",
		"Guild/GUI/TableSet_UserList",
		"Common/GUI/UserTitle"	,
		"CardAll/Card_Icon"	,
		"Common/GUI/Cmn_Auth_complete"	,
	};

	/// <summary>
	/// Resets every per-visit field before the first Update. The scene root is found by the runtime
	/// name of this class, so the scene object must carry that name. Sort orders are restored from
	/// player prefs.
	/// </summary>
	public override void Initialize() {
		mScene			= GameObject.Find(GetType().ToString());
		mNext			= CmnMenu.MENU.NONE;
		mNextSceneParam	= null;
		mStep			= STEP.INIT;
		mMode			= MODE.INIT;
		mButton			= BUTTON.NONE;
		mSelObj			= null;
		mCheckChangeDay = false;
		mData			= null;
		mGuild			= null;
		mUser			= null;
		mMemInfo		= null;
		mMemChar		= null;
		mMemAuth		= null;
		mHero			= null;
		mTableSetting	= false;
		mTableSettingHero
						= -1;
		mGuildId		= 0;
		mNameEntry		= mCommentEntry
						= mUserEntry
						= false;
		mGldSearch		= false;
		mGldSearchPolicy= GuildActivityPolicy.NONE;
		mGldSearchRule	= GuildApprovalRule.NONE;
		mGldSearchMember= 0;
		mMemSearch		= false;
		mMemSearchTlv	= 0;
		mMemSearchRank	= 0;
		mMemSearchPower	= 0;
		mEntryTab		= -1;
		mMemberIdx		= 0;
		mMemIdx			= null;
		mMemberItvl		= 0;
		mMemberSlot		= 0;
		mGuildInfo		= 0;
		mGuildInfoType	= 0;
		mApprove		= false;
		mMemberTab		= -1;
		mMemberSetting	= null;
		mAttend			= 0;
		mUserInfo		= null;
		mPwrup			= GuildFacilityId.NONE;
		mPwrupConfirm	= false;
		mPwrupRslt		= GuildFacilityId.NONE;
		mPwrupLvl		= 0;
		mPwrupExp		= 0;
		mPwrupItem		= 0;
		mPwrupItemOwn	= 0;
		mPwrupItemMax	= 0;
		mPwrupItemRslt	= 0;
		mPwrupLvlRslt	= 0;
		mTowerResult	= 0;
		mTowerResultFloor	= 0;
		mRole			= GuildUserRole.NONE;
		mLeave			= false;
		mBreakup		= 0;
		mMemRanking		= false;
		mGldRanking		= false;
		mMemRankingTyp	= 0;
		mGldRankingTyp	= 0;
		int		pref	= PlayerPrefs.GetInt(PREFS_SORT_MEMBER, 0);
		// Example: a stored 103 gives SORT value 3 with mSortMemberUp true; the default 0 gives
		// SORT value 0 with it false.
		mSortMember		= (SORT)(pref % 100);
		mSortMemberUp	= (pref / 100) != 0;
		// The search sort defaults to 1, which decodes to SORT value 1 with mSortSearchUp false.
		pref			= PlayerPrefs.GetInt(PREFS_SORT_SEARCH, 1);
		mSortSearch		= (SORT)(pref % 100);
		mSortSearchUp	= (pref / 100) != 0;
		mCandi			= false;
		mJoin			= false;
		mRemove			= false;
		mTransfer		= false;
		mFriend			= null;
		mFriendApply	= false;
		mHome			= false;
		mFirstTowerParty = false;

		mMission		= MISSION.NONE;
		mMissionDetail	= -1;
		mMissionOld		= false;
		mMissionLevel	= 0;
		mMissionPage	= 0;
		mMissionItem	= false;

		mMissionClear	= null;
		mMissionLvComp	= null;

		mMessage		= false;
		mMessageEdit	= 0;

		mUnavailable		= false;
		mLimited		= false;
		mIdSearch = string.Empty;

		mMultiActive = false;
	}

	/// <summary>
	/// Runs one frame of the step machine. mData is fetched again each frame rather than kept. chk
	/// is used first as a missing-data flag and later as an open-window flag.
	/// </summary>
	public override void Update() {
		mData			= DataManager.getGuildBasicManager();
		bool			chk	= false;

		switch(mStep) {
		case STEP.INIT:
			// An inactive scene loads in the background with priority 99 instead of 0.
			AssetUtil.LoadAssetBundles(LoadList, this.GetType(), mScene.activeSelf ? 0 : 99);

			// 汎用SorceClipの読み込み
			AssetUtil.LoadAssetBundleAll("Guild/GUI/SourceClip", this.GetType(), mScene.activeSelf ? 0 : 99);

			// サウンドデータの読み込み
			AssetUtil.LoadSound("srb_bgm045", this.GetType(), mScene.activeSelf ? 0 : 99);
			AssetUtil.LoadSound("se_guild", this.GetType(), mScene.activeSelf ? 0 : 99);

			mStep			= STEP.WAIT;
			break;

		case STEP.WAIT:
			// Nothing proceeds while the scene object is hidden, even when loading has finished.
			if(!mScene.activeSelf) {
				break;
			}

			// Once the scene is shown, bundles still loading are raised to priority 0, and the
			// loading window stays up until they finish.
			if(AssetUtil.IsLoadingAssetBundle(this.GetType())) {
				AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);
				SceneManager.GetInstance().SetLoadingWindow(true);
			}else{
				SceneManager.GetInstance().SetLoadingWindow(false);

				// The display is built only after the user, character and quest data exist, since
				// the live loop reads quest data every frame.
				if(DataManager.GetUserData() == null) { chk = true; }
				if(DataManager.GetUserCharadata() == null) { chk = true; }
				if(DataManager.GetAllQuestData() == null) { chk = true; }

				if(chk) {
					break;
				}

				// Assets are built only here; waking from SLEEP calls initDisp without initAsset.
				initAsset();
				initDisp();

				SoundManager.PlayBGM("srb_bgm045");
				SoundManager.LoadCueSheet("se_guild");
				AssetUtil.UnloadAssetBundle(null, this.GetType(), false);
				mStep			= STEP.LIVE;
				GuildChatManager.GetInstance().InitializeGUI(0, false, true);
				// Entering with mInit 0 makes the first live frame choose between a full refresh
				// and a return from another scene.
				mInit			= 0;
				mMode			= MODE.INIT;
				mFade			= true;
				mCheckChangeDay	= false;
			}

			break;

		case STEP.LIVE:
			// Chat is shown only while the lobby and its menu animation object are active and that
			// animation plays automatically.
			GuildChatManager.GetInstance().SetGUIDisp(
				mGuiLobby.activeSelf && mAnmLobbyMenu.gameObject.activeSelf
				&& mAnmLobbyMenu.playAutomatically);
			// Everything in the live loop waits for the friend data.
			if(DataManager.GetFriendAllData() == null) { break; }
			if(mMode == MODE.INIT) { mFade = true; }

			// A request is pending; the loop does nothing until DataManager finishes updating.
			if(mInit < 0) {
				if(DataManager.IsUpdating()) { break; }

				if(mData.isSuccessRequest()) {
					int				protagonist	= DataManager.GetProtagonistId();
					GuildUserData	user		= mData.getMyGuildUserData();
					// Unset hero slots (zero or negative) default to the protagonist, so each of
					// the three slots holds a hero id.
					if(user.heroIdByTower
										<= 0) {
							user.heroIdByTower = protagonist;
					}
					if(user.heroIdByLobby
										<= 0) {
							user.heroIdByLobby = protagonist;
					}
					if(user.heroIdByBuff
										<= 0) {
							user.heroIdByBuff = protagonist;
					}

					bool		update		= false;
					// Leaving or breaking up keeps its mode and settles without another request.
					if(mMode == MODE.LEAVE || mMode == MODE.BREAKUP) {
					}else if(!mRaid && (CmnMenu.GetInstance().chkHomeBadge(HomeBadgeType.DISABLE_GUILD_BY_EMERGENCY)
						 || CmnMenu.GetInstance().chkHomeBadge(HomeBadgeType.DISABLE_GUILD_BY_PENALTY))) {
						// Emergency or penalty badges force the INDEPEND mode; the -1 written here
						// is replaced by 1 in the settling step below.
						mMode			= MODE.INDEPEND;
						mInit			= -1;
					}else if(mInit > -10 && DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_JoinGuild) && !mData.isJoinGuild() && !mRaid) {
						mMode			= MODE.INDEPEND;
						mInit			= -1;
					}else if(mInit < -11 || mMode == MODE.INIT || mMode == MODE.CREATE) {
						if(mData.isJoinGuild()) {
							mMode		= MODE.LOBBY;
						}else{
							mMode		= MODE.ENTRY;
						}
						mInit			= (mInit < -10) ? -11 : -1;
						update			= true;
						mCheckChangeDay	= false;
					}else if(mMode == MODE.EDIT) {
						mMode			= MODE.SETTING;
					}else if(mInit > -10 && mInit < -4) {
						if(mData.isJoinGuild()) {
							mMode		= MODE.LOBBY;
							mCheckChangeDay	= false;
						}
						mInit			= -3;
						update			= true;
					}else if(mInit == -4 || mInit == -2) {
						mInit			= mInit + 1;
						update			= true;
					}

					// The lists depend on join state: a member fetches user candidates and guild
					// rankings, a non-member fetches guild candidates. The break leaves mInit
					// negative, so the next frames wait for this request.
					if(update) {
						List<GuildBasicManager.CustomListType> l
										= new List<GuildBasicManager.CustomListType>();
						if(mData.isJoinGuild()) {
							l.Add(GuildBasicManager.CustomListType.USER_Recommend);
							l.Add(GuildBasicManager.CustomListType.USER_RequestJoinFromGuildToUser);
							l.Add(GuildBasicManager.CustomListType.USER_RequestJoinFromUserToGuild);
							l.Add(GuildBasicManager.CustomListType.USER_Friend);

							l.Add(GuildBasicManager.CustomListType.GUILD_TowerRanking);
							l.Add(GuildBasicManager.CustomListType.GUILD_LevelRanking);
							l.Add(GuildBasicManager.CustomListType.GUILD_HeroPowerRanking);
							l.Add(GuildBasicManager.CustomListType.GUILD_QREventRanking);
						}else{
							l.Add(GuildBasicManager.CustomListType.GUILD_Recommend);
							l.Add(GuildBasicManager.CustomListType.GUILD_RequestJoinFromUserToGuild);
							l.Add(GuildBasicManager.CustomListType.GUILD_RequestJoinFromGuildToUser);
							l.Add(GuildBasicManager.CustomListType.GUILD_AnotherFriend);
						}
						mData.RequestGetCustomList(l);

						DataManager.RequestUpdateHomeBadge(true);
						break;
					}else if(mAttend > 0) {
						DataManager.RequestUpdateHomeBadge(true);
					}

				}else{
					// When a first load or a staged refresh (below -2) fails, the cached join
					// state only chooses the mode, if one is not set yet. When an action's request
					// (-2 or -1) fails, the guild request is sent again and the mode reset.
					if(mInit < -2) {
						if(mMode == MODE.INIT) {
							mMode	= mData.isJoinGuild() ? MODE.LOBBY : MODE.ENTRY;
							mCheckChangeDay	= false;
						}
					}else{
						// mInit is left negative here, so the following frames wait for this new
						// request and read its result.
						mData.RequestGetJoinGuildData(true, true, false);
						mMode		= MODE.INIT;
						break;
					}
				}
			}else if(mInit == 0) {
				mMode		= MODE.INIT;
				if(mGuild != null) {
					mGuild.Clear();
				}
				mGuild			= null;
				if(mUser != null) {
					mUser.Clear();
				}
				mUser			= null;

				// Back from hero selection, the mode is restored from the button that left the
				// scene. EDITHERO goes to EDIT only for a guild member, and USERINFOHEROCHG
				// reopens the player's own info in the lobby.
				if(mChgHero >= 0) {
					if(mReturn == BUTTON.EDITHERO) {
						mMode	= mData.isJoinGuild() ? MODE.EDIT : MODE.SETTING;
					}else if(mReturn == BUTTON.USERINFOHEROCHG) {
						mMode	= MODE.LOBBY;
						mUserInfo
								= DataManager.GetUserData().friendId;
					}else{
						mMode	= MODE.HERO;
					}
					// A positive id is written into the slot for that button; EDITHERO and
					// USERINFOHEROCHG both set the lobby hero.
					if(mChgHero > 0) {
						GuildUserData	user	= mData.getMyGuildUserData();
						if(mReturn == BUTTON.HEROTOWER) {
							user.heroIdByTower = mChgHero;
						}else if(mReturn == BUTTON.HEROLOBBY) {
							user.heroIdByLobby = mChgHero;
						}else if(mReturn == BUTTON.HEROBUFF) {
							user.heroIdByBuff = mChgHero;
						}else if(mReturn == BUTTON.EDITHERO) {
							user.heroIdByLobby = mChgHero;
						}else if(mReturn == BUTTON.USERINFOHEROCHG) {
							user.heroIdByLobby = mChgHero;
						}
						// A member's change is sent to the server and settled through mInit -1; a
						// non-member's change stays local.
						if(mData.isJoinGuild()) {
							mData.RequestUpdateGuildUserData(user);
							mInit			= -1;
							break;
						}
					}
				}else if((mReturn == BUTTON.PARTY) || (mReturn == BUTTON.TOWER)) {
					mMode				= MODE.LOBBY;
				}else{
					// Any other entry starts a full refresh at -12 and sets mMessage, which the
					// settling step clears again when mLimited is set.
					mData.RequestGetJoinGuildData(true, true, false);
					mInit				= -12;
					mMessage			= true;
					break;
				}
			}
			// Reached only when no request is pending, so the fade flag is cleared.
			mFade	= false;

			// Settling: after the entry frame or a finished request, setData runs once and the
			// per-visit return state is cleared so it is not applied twice.
			if(mInit < 1) {
				setData();
				mInit			= 1;
				mButton			= BUTTON.NONE;
				mSelObj			= null;
				mChgHero		= -1;
				mReturn			= BUTTON.NONE;
				CmnWindow.GetInstance().mModeJump = CmnWindow.GetInstance().mModeHome = false;
				if(mMessage && mLimited) {
					mMessage	= false;
				}
			}

			// Multi play counts as active when either the QR event or the regular schedule enables
			// it at the current time.
			mMultiActive = DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableByQrEvent( TimeManager.Now ) || DataManager.GetAllQuestData().getMultiModeSchedule().isModeEnableBySchedule( TimeManager.Now );
			decideButton();

			// Hiding the scene or choosing another menu ends the visit: the cameras stop, the
			// scene reports its end, and chat is torn down.
			if(!mScene.activeSelf || mNext != CmnMenu.MENU.NONE) {
				mCamGui.enabled	= false;
				mCamWin.enabled	= false;
				IsEnd(true);
				mStep			= STEP.NEXT;
				GuildChatManager.GetInstance().DestroyGUI();

			}else if(mInit < 0) {
				if(mGuild != null) {
					mGuild.Clear();
				}
				mGuild			= null;
				if(mUser != null) {
					mUser.Clear();
				}
				mUser			= null;

			}else{
				// chk becomes true when any modal window or overlay is open, such as result, info,
				// setting, entry, power-up, search, ranking or mission windows.
				chk = (mTowerResult > 0);
				if(!string.IsNullOrEmpty(mUserInfo)
				|| mGuildInfo > 0
				|| !string.IsNullOrEmpty(mMemberSetting)) {
					chk			= true;
				}
				if(mAttend > 0 || mApprove || mTableSetting
				|| mJoin || mMessageEdit != 0) {
					chk			= true;
				}
				if(mNameEntry || mCommentEntry || mUserEntry) {
					chk			= true;
				}
				if(mPwrup != GuildFacilityId.NONE || mPwrupRslt != GuildFacilityId.NONE) {
					chk			= true;
				}
				if(mGldSearch || mMemSearch) {
					chk			= true;
				}
				if(mMemRanking || mGldRanking) {
					chk			= true;
				}
				if((int)mMission != (int)MISSION.NONE) {
					chk = true;
				}

				// An open window blurs the menu and disables the GUI camera, so the screen beneath
				// it is not touched.
				CmnMenu.GetInstance().setBlur(chk);
				mCamGui.enabled = !chk;
				// The window camera pauses while SceneHeroInfo is the active scene, and its parent
				// object is hidden while that scene is live.
				mCamWin.enabled	= !SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
				mCamWin.transform.parent.gameObject.SetActive(!SceneManager.GetInstance().IsLiveScene(typeof(SceneHeroInfo)));

				// Each area's update runs every live frame, in this order.
				setMenuInfo();
				updateEntry();
				updateLobby();
				updateApproval();
				updateMenu();
				updatePowerup();
				updateSearch();
				updateMember();
				updateHero();
				updateSetting();
				updateEdit();
				updateWindow();

				// The day-change check is sent at most once per visit or mode switch, and only
				// when no window of this scene or CmnWindow is open.
				if(mCheckChangeDay == false && chk == false && !CmnWindow.GetInstance().isActive() ) {
					NetworkManager.GetInstance().CheckChangeDay();
					mCheckChangeDay = true;
				}
			}
			break;

		// Data is cleared and the sound cue sheet released only after the scene is hidden and any
		// fade has finished.
		case STEP.NEXT:
			if(!mScene.activeSelf && !SceneManager.GetInstance().Fade) {
				clrData();
				SoundManager.UnloadCueSheet("se_guild");
				mStep		= STEP.SLEEP;
			}
			break;

		// Shown again, the visit restarts as at the end of WAIT but keeps the loaded assets and
		// rebuilds only the display.
		case STEP.SLEEP:
			if(mScene.activeSelf) {
				mNext			= CmnMenu.MENU.NONE;
				mNextSceneParam	= null;
				IsEnd(false);
				mCamGui.enabled	= true;
				mCamWin.enabled	= true;
				initDisp();
				SoundManager.LoadCueSheet("se_guild");
				SoundManager.PlayBGM("srb_bgm045");
				mStep			= STEP.LIVE;
				GuildChatManager.GetInstance().InitializeGUI(0, false, true);
				mInit			= 0;
				mMode			= MODE.INIT;
				mFade			= true;
				mCheckChangeDay	= false;
			}else{
				break;
			}
			break;
		}
	}
}
