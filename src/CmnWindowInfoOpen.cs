/*
 * Shows a paged help window of tutorial images for the screen chosen in mNowScene, as a state
 * machine run from Update. STEP moves INIT → WAIT → LIVE → FINISH → END → NONE: it loads the image
 * bundles, waits for them, shows one page at a time, plays the close animation, then unloads and
 * reports back. CmnWindow is the shared point of contact: its isClose() can force a close, and it
 * receives mInfoStep and mInfoDorbetorID when the window finishes. Two scene groups swap the
 * paging buttons for other button sets: a yes/no pair, and three review buttons whose answer is
 * sent through DataManager before closing.
 */
using UnityEngine;

public class CmnWindowInfoOpen : ProjectBehaviour
{
	/// <summary>
	/// Steps are taken one per frame in Update. NONE has no case there, so after END the component
	/// stays idle until something sets mStep again.
	/// </summary>
	public enum STEP
	{
		INIT = 0,
		WAIT,
		LIVE,
		FINISH,
		END,
		NONE
	};
	/// <summary>
	/// Public, so a caller can see progress. Start sets it to INIT, and the button handlers move it
	/// to FINISH.
	/// </summary>
	public STEP mStep;

	// 現在開いているシーンの情報を取得
	public enum NOW_SCENE
	{
		MULTI_TUTORIAL = 0,			// 結社大決戦
		SUBQUEST,				// サブクエスト
		HARDMODE,				// ハードモード
		DUNGEON,				// 遺跡発掘
		DORBETOR_ID1,           	// DorbetorID タイトルシーン
		DORBETOR_ID2,				// DorbetorID ガチャシーン
		GROWTH,					// グロース
		POSITION,				// ポジション
		MIKO_PRESENT,			// ミコプレゼント
		MIKO_CRAFT,				// ミコクラフト
		MIKO_POWERUP,			// ミコパワーアップ
		PROFILE,				// プロフィール
		ACTCT_RECOVER,    		// 活性化回復
		COMPOSE,				// 合成
		BOSS_ACTION,			// ボス行動
		BREAK_INFO,				// ブレイク情報
		TUTORIAL1,				// チュートリアル(グロース+ポジション)
		TUTORIAL2,				// チュートリアル(ブレイク+スイッチグリッド)
		TYPE_INFO,				// 属性情報
		VS_RUNA,				// ボス Vs ルナ
		VS_SOL,					// ボス Vs ソル
		PROVE,					// 強さ証明
		HERO_COLOR_VARIATIONS,	// 英霊カラーバリエーション
		NPC,					// NPC
		HERO_CAMERA,			// 英雄奥義演出3D
		CANIPOD_FIRST,			// ラビきゅび初回プレイ

		INVASION,				// イベント「侵略者の脅威」
		INVASION_COLLABO,		// イベント「侵略者の脅威」コラボ
		RAID,					// イベント「英雄烈戦」
		PVP,					// PVP
		MEDIUM_GACHA,			// ミコガチャ
		PVP_MIKO_MENU,			// PVP時のミコメニュー
		HERO_PROMOTE_EXTRA,		// 英雄上限解放試練
		HERO_SKILL_LEVEL_UP,	// 英雄スキルレベルアップ
		PVP_FRIEND,				// PvP楽しもう
		PROMOTE,				// 昇進
		CHALLENGE,				// イベント「挑戦！」
		MELMEL_SEARCH,			// メルメル探索

		// ギルド
		GUILD_TOWER_FAILED,		// ギルド 時の塔 初回空襲
		GUILD_TOWER_PARTY,		// ギルド 時の塔 編成最初
		GUILD_ROUNDTABLE,		// ギルド 円卓会議
		GUILD_ENFORCE,			// ギルド 総力戦
		GUILD_ATTENDANCE,		// ギルド 出席簿
		GUILD_LOBBY,			// ギルド ロビー見学
		GUILD_FIRST,			// ギルド 最初の説明
		GUILD_HELP_BUTTON,		// ギルド 時の塔 編成最初
		GUILD_LIMITED,			// ギルド 専用メンバー
		GUILD_MISSION,			// ギルド ミッション

		// レビューキャンペーン
		REVIEW_SSR,				// 英雄招来ガチャでSSR以上が出たら
		REVIEW_4thSTORY,		// 第4部サブクエストクリアで出る
		REVIEW_RUINS,			// 遺跡 赤箱宝箱が出る5～7階が
		NONE
	};

	/// <summary>
	/// Read only in the INIT step, so it must be set before the first Update after Start. Its int
	/// value indexes tutorialLoadList directly. NONE (51) is out of range, which gives an empty
	/// window with no images.
	/// </summary>
	public NOW_SCENE mNowScene = NOW_SCENE.NONE;

	[SerializeField]
	GameObject mWindowSelf;

	[SerializeField]
	UIButton mBtnClose;

	[SerializeField]
	UIButton mBtnBack;
	[SerializeField]
	UIButton mBtnNext;

	[SerializeField]
	UIButton mBtnYes;
	[SerializeField]
	UIButton mBtnNo;

	[SerializeField]
	Transform mReviewBtns;

	[SerializeField]
	UITexture mTexInfo;

	/// <summary>
	/// Zero-based index of the page shown. It is kept within 0..mShowMaxNum-1 by ClickNext and
	/// ClickBack.
	/// </summary>
	int mShowNo;
	/// <summary>
	/// Set by the paging clicks and on entering LIVE. It makes LIVE reassign the texture and page
	/// label once, then it is cleared.
	/// </summary>
	bool mTexChange;

	int mShowMaxNum;

	/// <summary>
	/// Row of tutorialLoadList for the current scene, or null when mNowScene is out of range. It is
	/// also the list of bundles loaded under the CmnInfo owner.
	/// </summary>
	string[] mShowList;

	private readonly static string[] multiTutorialLoadList = {
		"Textures/Tutorial/Multi/tutorial_multi_001" ,
		"Textures/Tutorial/Multi/tutorial_multi_002" ,
		"Textures/Tutorial/Multi/tutorial_multi_003" ,
		"Textures/Tutorial/Multi/tutorial_multi_004" ,
		"Textures/Tutorial/Multi/tutorial_multi_005" ,
	};
	private readonly static string[] subquestTutorialLoadList = {
		"Textures/Tutorial/Subquest/tutorial_subquest_001" ,
		"Textures/Tutorial/Subquest/tutorial_subquest_002" ,
	};
	private readonly static string[] dungeonTutorialLoadList = {
		"Textures/Tutorial/Iseki/tutorial_iseki_001" ,
	};
	private readonly static string[] segaid1TutorialLoadList = {
		"Textures/Tutorial/DorbetorID/tutorial_segaid_001" ,
	};
	private readonly static string[] segaid2TutorialLoadList = {
		"Textures/Tutorial/DorbetorID/tutorial_segaid_002" ,
	};
	private readonly static string[] growthTutorialLoadList = {
		"Textures/Tutorial/Charbattle/tutorial_charabattle_001" ,
		"Textures/Tutorial/Charbattle/tutorial_charabattle_002" ,
		"Textures/Tutorial/Charbattle/tutorial_charabattle_003" ,
	};

	private readonly static string[] positionTutorialLoadList = {
		"Textures/Tutorial/Charbattle/tutorial_charabattle_004" ,
		"Textures/Tutorial/Charbattle/tutorial_charabattle_005" ,
	};

	private readonly static string[] mikopresentTutorialLoadList = {
		"Textures/Tutorial/Miko/tutorial_miko_001" ,
		"Textures/Tutorial/Miko/tutorial_miko_002" ,
		"Textures/Tutorial/Miko/tutorial_miko_003" ,
	};
	private readonly static string[] mikocraftTutorialLoadList = {
		"Textures/Tutorial/Accessory/tutorial_accessory_001" ,
	};
	private readonly static string[] mikopowerupTutorialLoadList = {
		"Textures/Tutorial/gradeup/tutorial_gradeup_001" ,
		"Textures/Tutorial/gradeup/tutorial_gradeup_002" ,
		"Textures/Tutorial/gradeup/tutorial_gradeup_003" ,
		"Textures/Tutorial/gradeup/tutorial_gradeup_004" ,
	};
	private readonly static string[] profileTutorialLoadList = {
		"Textures/Tutorial/Profile/tutorial_profile_001" ,
		"Textures/Tutorial/Profile/tutorial_profile_002" ,
	};
	private readonly static string[] actctTutorialLoadList = {
		"Textures/Tutorial/ActCTrecover/tutorial_actctrecover_001" ,
		"Textures/Tutorial/ActCTrecover/tutorial_actctrecover_002" ,
	};
	private readonly static string[] composeTutorialLoadList = {
		"Textures/Tutorial/Drilling/tutorial_drilling_001" ,
		"Textures/Tutorial/Drilling/tutorial_drilling_002" ,
	};
	private readonly static string[] bossTutorialLoadList = {
		"Textures/Tutorial/Bossaction/tutorial_bossaction_001" ,
		"Textures/Tutorial/Bossaction/tutorial_bossaction_002" ,
		"Textures/Tutorial/Bossaction/tutorial_bossaction_003" ,
	};
	private readonly static string[] breakTutorialLoadList = {
		"Textures/Tutorial/Breakinfo/tutorial_breakinfo_001" ,
		"Textures/Tutorial/Breakinfo/tutorial_breakinfo_002" ,
		"Textures/Tutorial/Breakinfo/tutorial_breakinfo_003" ,
	};
	private readonly static string[] tutorial1TutorialLoadList = {
		"Textures/Tutorial/Tutorial/tutorial_Tutorial_001" ,
	};
	private readonly static string[] tutorial2TutorialLoadList = {
		"Textures/Tutorial/Tutorial/tutorial_Tutorial_002" ,
	};
	private readonly static string[] typeTutorialLoadList = {
		"Textures/Tutorial/Typeinfo/tutorial_typeinfo_001" ,
		"Textures/Tutorial/Typeinfo/tutorial_typeinfo_002" ,
	};
	private readonly static string[] vsrunaTutorialLoadList = {
		"Textures/Tutorial/Vsruna/tutorial_vsruna_001" ,
		"Textures/Tutorial/Vsruna/tutorial_vsruna_002" ,
	};
	private readonly static string[] vssolTutorialLoadList = {
		"Textures/Tutorial/Vssol/tutorial_vssol_001" ,
		"Textures/Tutorial/Vssol/tutorial_vssol_002" ,
	};
	private readonly static string[] proveTutorialLoadList = {
		"Textures/Tutorial/Prove/tutorial_prove_001" ,
		"Textures/Tutorial/Prove/tutorial_prove_002" ,
		"Textures/Tutorial/Prove/tutorial_prove_003" ,
		"Textures/Tutorial/Prove/tutorial_prove_004" ,
	};
	private readonly static string[] heroColorVariationsTutorialLoadList = {
		"Textures/Tutorial/Colorchange/tutorial_colorchange_001" ,
	};
	private readonly static string[] NPCTutorialLoadList = {
		"Textures/Tutorial/Npc/tutorial_npc_001" ,
	};
	private readonly static string[] HeroCameraLoadList = {
		"Textures/Tutorial/Camera/tutorial_camera_001" ,
	};
	private readonly static string[] CanipodFirstLoadList = {
		"Textures/Tutorial/Canipod/tutorial_canipod_001" ,
	};

	private readonly static string[] InvasionList = {
		"Textures/Tutorial/EventInvation/tutorial_invation_001" ,
		"Textures/Tutorial/EventInvation/tutorial_invation_002" ,
	};
	private readonly static string[] InvasionCollaboList = {
		"Textures/Tutorial/EventInvation/tutorial_invation_collabo_001" ,
		"Textures/Tutorial/EventInvation/tutorial_invation_collabo_002" ,
	};
	private readonly static string[] RaidList = {
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_001" ,
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_002" ,
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_003" ,
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_004" ,
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_005" ,
		"Textures/Tutorial/EventPreRaid/tutorial_preraid_006" ,
	};
	private readonly static string[] PvpList = {
		"Textures/Tutorial/PvP/tutorial_PvP_001" ,
		"Textures/Tutorial/PvP/tutorial_PvP_002" ,
		"Textures/Tutorial/PvP/tutorial_PvP_003" ,
		"Textures/Tutorial/PvP/tutorial_PvP_004" ,
		"Textures/Tutorial/PvP/tutorial_PvP_005" ,
		"Textures/Tutorial/PvP/tutorial_PvP_006" ,
		"Textures/Tutorial/PvP/tutorial_PvP_007" ,
	};
	private readonly static string[] MediumGachaList = {
		"Textures/Tutorial/MikoGacha/tutorial_mikogacha_001" ,
		"Textures/Tutorial/MikoGacha/tutorial_mikogacha_002" ,
		"Textures/Tutorial/MikoGacha/tutorial_mikogacha_003" ,
	};
	private readonly static string[] PvpMikoMenuList = {
		"Textures/Tutorial/MikoMenu/tutorial_mikomenu_001" ,
		"Textures/Tutorial/MikoMenu/tutorial_mikomenu_002" ,
		"Textures/Tutorial/MikoMenu/tutorial_mikomenu_003" ,
		"Textures/Tutorial/MikoMenu/tutorial_mikomenu_004" ,
		"Textures/Tutorial/MikoMenu/tutorial_mikomenu_005" ,
	};
	private readonly static string[] HeroPromoteExtraList = {
		"Textures/Tutorial/RebirthEx/tutorial_rebirthex_001" ,
		"Textures/Tutorial/RebirthEx/tutorial_rebirthex_002" ,
	};
	private readonly static string[] HeroSkillLevelUpList = {
		"Textures/Tutorial/SkillLvup/tutorial_skilllvup_001" ,
	};
	private readonly static string[] PvpFriendList = {
		"Textures/Tutorial/PvPFriend/tutorial_PvPFriend_001" ,
	};
	
	private readonly static string[] PromoteList = {
		"Textures/Tutorial/Charbattle/tutorial_charabattle_006" ,
	};
	private readonly static string[] ChallengeList = {
		"Textures/Tutorial/EventChallenge/tutorial_challenge_001" ,
		"Textures/Tutorial/EventChallenge/tutorial_challenge_002" ,
		"Textures/Tutorial/EventChallenge/tutorial_challenge_003" ,
		"Textures/Tutorial/EventChallenge/tutorial_challenge_004" ,
		"Textures/Tutorial/EventChallenge/tutorial_challenge_005" ,
		"Textures/Tutorial/EventChallenge/tutorial_challenge_006" ,
	};
	private readonly static string[] MelMelSearchList = {
		"Textures/Tutorial/Melmelsearch/tutorial_Melmelsearch_001" ,
		"Textures/Tutorial/Melmelsearch/tutorial_Melmelsearch_002" ,
		"Textures/Tutorial/Melmelsearch/tutorial_Melmelsearch_003" ,
	};

	private readonly static string[] GuildTowerFailedLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_tower_failed_001" ,
	};
	private readonly static string[] GuildTowerPartyLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_tower_welcome_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_tower_deck_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_tower_deck_002" ,
		"Textures/Tutorial/Guild/tutorial_guild_tower_welcome_002" ,
	};
	private readonly static string[] GuildRoundTableLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_roundtable_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_roundtable_002" ,
	};
	private readonly static string[] GuildEnforceLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_enforce_001" ,
	};
	private readonly static string[] GuildAttendanceLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_attendance_001" ,
	};
	private readonly static string[] GuildLobbyLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_robby_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_robby_002" ,
	};
	private readonly static string[] GuildFirstLoadList = {
		"Textures/Tutorial/Guild/tutorial_guild_first_001" ,
	 	"Textures/Tutorial/Guild/tutorial_guild_first_002" ,
	};
	private readonly static string[] GuildHelpButtonList = {
		"Textures/Tutorial/Guild/tutorial_guild_tower_failed_002" ,
	};
	private readonly static string[] GuildLimitedList = {
		"Textures/Tutorial/Guild/tutorial_guild_limitedguild_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_limitedguild_002" ,
		"Textures/Tutorial/Guild/tutorial_guild_limitedguild_003" ,
	};
	private readonly static string[] GuildMissionList = {
		"Textures/Tutorial/Guild/tutorial_guild_mission_001" ,
		"Textures/Tutorial/Guild/tutorial_guild_mission_002" ,
	};

	// レビューキャンペーン
	private readonly static string[] reviewSsrLoadList = {
		"Textures/Tutorial/Review/tutorial_review_001" ,
	};
	private readonly static string[] review4thStoryLoadList = {
		"Textures/Tutorial/Review/tutorial_review_002" ,
	};
	private readonly static string[] reviewRuinsLoadList = {
		"Textures/Tutorial/Review/tutorial_review_003" ,
	};


	/// <summary>
	/// Rows must stay in NOW_SCENE order, because the enum value is the row index.
	/// subquestTutorialLoadList appears twice, so SUBQUEST (1) and HARDMODE (2) show the same two
	/// pages. A new scene needs its enum member and its row added at the same position, before
	/// NONE.
	/// </summary>
	private readonly static string[][] tutorialLoadList = {
		multiTutorialLoadList,
		subquestTutorialLoadList,
		subquestTutorialLoadList,
		dungeonTutorialLoadList,
		segaid1TutorialLoadList,
		segaid2TutorialLoadList,
		growthTutorialLoadList,
		positionTutorialLoadList,
		mikopresentTutorialLoadList,
		mikocraftTutorialLoadList,
		mikopowerupTutorialLoadList,
		profileTutorialLoadList,
		actctTutorialLoadList,
		composeTutorialLoadList,
		bossTutorialLoadList,
		breakTutorialLoadList,
		tutorial1TutorialLoadList,
		tutorial2TutorialLoadList,
		typeTutorialLoadList,
		vsrunaTutorialLoadList,
		vssolTutorialLoadList,
		proveTutorialLoadList,
		heroColorVariationsTutorialLoadList,
		NPCTutorialLoadList,
		HeroCameraLoadList,
		CanipodFirstLoadList,
		InvasionList,
		InvasionCollaboList,
		RaidList,
		PvpList,
		MediumGachaList,
		PvpMikoMenuList,
		HeroPromoteExtraList,
		HeroSkillLevelUpList,
		PvpFriendList,
		PromoteList,
		ChallengeList,
		MelMelSearchList,
		GuildTowerFailedLoadList,
		GuildTowerPartyLoadList,
		GuildRoundTableLoadList,
		GuildEnforceLoadList,
		GuildAttendanceLoadList,
		GuildLobbyLoadList,
		GuildFirstLoadList,
		GuildHelpButtonList,
		GuildLimitedList,
		GuildMissionList,
		reviewSsrLoadList,
		review4thStoryLoadList,
		reviewRuinsLoadList,
	};

	/// <summary>
	/// Animation on mWindowSelf, used for both the open and close clips. END polls it to know when
	/// closing is done.
	/// </summary>
	UnityEngine.Animation mAnimation;

	public override void Initialize()
	{
		// nothing.
	}

	/// <summary>
	/// Wires every button to its handler and hides the yes/no and paging buttons until INIT decides
	/// which set the scene needs.
	/// </summary>
	void Start()
	{
		EventDelegate.Add(mBtnNext.onClick , this.ClickNext);
		EventDelegate.Add(mBtnBack.onClick , this.ClickBack);
		EventDelegate.Add(mBtnClose.onClick, this.CloseWindow);
		EventDelegate.Add(mBtnYes.onClick, this.ClickYes);
		EventDelegate.Add(mBtnNo.onClick, this.ClickNo);

		// The three review buttons are found by child name under mReviewBtns, so renaming those
		// children in the prefab breaks this lookup.
		EventDelegate.Add(mReviewBtns.Find("Btn_no").GetComponent<UIButton>().onClick, this.ClickReviewNo);
		EventDelegate.Add(mReviewBtns.Find("Btn_review_after").GetComponent<UIButton>().onClick, this.ClickReviewAfter);
		EventDelegate.Add(mReviewBtns.Find("Btn_review").GetComponent<UIButton>().onClick, this.ClickReviewNow);

		mAnimation = mWindowSelf.GetComponent<UnityEngine.Animation>();
		// The open clip is started explicitly in INIT, so the window does not animate before its
		// content is set up.
		mAnimation.playAutomatically = false;

		mBtnYes.gameObject.SetActive(false);
		mBtnNo.gameObject.SetActive(false);
		mBtnNext.gameObject.SetActive(false);
		mBtnBack.gameObject.SetActive(false);

		mStep = STEP.INIT;

		// Resets the review request so only a click in this session starts the DataManager
		// exchange in LIVE.
		isRequest = false;
		reviewStep = 0;
	}


	/// <summary>
	/// Drives the window one step per frame. Button handlers only change fields, and this method
	/// acts on them on the next frame.
	/// </summary>
	void Update()
	{
		switch (mStep)
		{
		case STEP.INIT:
			mShowNo = 0;
			// Range check on the enum value. Out-of-range values leave no list, zero pages and
			// nothing to load.
			if (mNowScene >= 0 && (int)mNowScene < tutorialLoadList.Length)
			{
				mShowList = tutorialLoadList[(int)mNowScene];
				mShowMaxNum = mShowList.Length;

				// Starts asynchronous loading under the CmnInfo owner. WAIT polls that owner, and
				// END unloads it.
				AssetUtil.LoadAssetBundles(mShowList, AssetManager.OWNER.CmnInfo);
			}
			else
			{
				mShowList = null;
				mShowMaxNum = 0;
			}

			// Hidden by default, and shown again only in the review branch below.
			mReviewBtns.gameObject.SetActive(false);

			// The DorbetorID screens offer only yes/no. With no close button, the window ends only
			// through ClickYes, ClickNo or a close from CmnWindow.
			if (mNowScene == NOW_SCENE.DORBETOR_ID1 || mNowScene == NOW_SCENE.DORBETOR_ID2)
			{
				mBtnYes.gameObject.SetActive(true);
				mBtnNo.gameObject.SetActive(true);
				mBtnNext.gameObject.SetActive(false);
				mBtnBack.gameObject.SetActive(false);

				mBtnClose.gameObject.SetActive(false);

				ProjectUtil.findObj(mWindowSelf.transform, "txt_page").gameObject.SetActive(false);
			}
			else if (mNowScene == NOW_SCENE.REVIEW_SSR || mNowScene == NOW_SCENE.REVIEW_4thSTORY || mNowScene == NOW_SCENE.REVIEW_RUINS)
			{
				// The review screens show only the three review buttons. The close path is
				// ClickNo, which LIVE calls after the answer has been sent.
				mBtnYes.gameObject.SetActive(false);
				mBtnNo.gameObject.SetActive(false);
				mBtnNext.gameObject.SetActive(false);
				mBtnBack.gameObject.SetActive(false);

				mBtnClose.gameObject.SetActive(false);

				mReviewBtns.gameObject.SetActive(true);

				ProjectUtil.findObj(mWindowSelf.transform, "txt_page").gameObject.SetActive(false);
			}
			else
			{
				mBtnYes.gameObject.SetActive(false);
				mBtnNo.gameObject.SetActive(false);
				// Paging controls appear only for multi-page lists. For example, GROWTH with 3
				// images shows them, and DUNGEON with 1 image hides them.
				mBtnNext.gameObject.SetActive(mShowMaxNum > 1);
				mBtnBack.gameObject.SetActive(mShowMaxNum > 1);

				mBtnClose.gameObject.SetActive(true);

				ProjectUtil.findObj(mWindowSelf.transform, "txt_page").gameObject.SetActive(mShowMaxNum > 1);
				// The label is 1-based, so the first of three pages reads "1/3".
				ProjectUtil.GetComponentFromObj<UILabel>(mWindowSelf.transform, "txt_page").text = (mShowNo + 1).ToString() + "/" + mShowMaxNum.ToString();
			}

			mAnimation.Play("cmn_window_open_black");
			mStep = STEP.WAIT;
			break;

		case STEP.WAIT:
			// Stays in WAIT for as long as any bundle under the CmnInfo owner is still loading, so
			// the texture is not read before it exists.
			if (AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.CmnInfo))
			{
				// nothing.
			}
			else
			{
				// Forces the first texture and label assignment on the first LIVE frame.
				mTexChange = true;
				mStep = STEP.LIVE;
			}
			break;

		case STEP.LIVE:
			// A close requested through CmnWindow goes down the same path as the close button,
			// including its sound.
			if (CmnWindow.GetInstance().isClose())
			{
				CloseWindow();
			}

			if (mTexChange)
			{
				// The texture is fetched by the path of the current page. With no list, it is
				// cleared to null.
				mTexInfo.mainTexture = mShowList != null ? AssetUtil.GetAssetBundle(mShowList[mShowNo]) as Texture2D : null;
				mTexChange = false;

				ProjectUtil.GetComponentFromObj<UILabel>(mWindowSelf.transform, "txt_page").text = (mShowNo + 1).ToString() + "/" + mShowMaxNum.ToString();
			}

			// Re-evaluated every frame from mShowNo. With 3 pages, Next is disabled at index 2 and
			// Back at index 0. With 0 or 1 page, both are disabled.
			if (mShowNo >= mShowMaxNum - 1)
			{
				mBtnNext.isEnabled = false;
			}
			else
			{
				mBtnNext.isEnabled = true;
			}
			if (mShowNo <= 0)
			{
				mBtnBack.isEnabled = false;
			}
			else
			{
				mBtnBack.isEnabled = true;
			}


			// Sends the review answer in three frames' worth of steps: send, wait until
			// DataManager is no longer updating, then close.
			if (isRequest)
			{
				switch (reviewStep)
				{
				// reviewStatus was set by whichever review button was clicked.
				case 0:
					DataManager.RequestReviewCampaignAnswer(reviewStatus);
					reviewStep++;
					break;
				case 1:
					if (DataManager.IsUpdating() == false)
						reviewStep++;
					break;
				// ClickNo moves to FINISH and clears isRequest. Only an ACCEPT answer also opens
				// the external store page. reviewStep ends at 3, which no case handles.
				case 2:
					ClickNo();
					if (reviewStatus == DataManager.ReviewCampaignAnswer.ACCEPT)
					{
						Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
					}
					reviewStep++;
					isRequest = false;
					break;
				}
			}

			break;
			
		// Runs for one frame only: it starts the close clip and moves on, so the clip is not
		// restarted every frame.
		case STEP.FINISH:
			mAnimation.Play("cmn_window_close_black");
			mStep = STEP.END;
			break;
			
		case STEP.END:
			// Unloading waits until the close animation has finished, so the image stays visible
			// while the window closes.
			if (!mAnimation.isPlaying)
			{
				// The texture reference is dropped before the CmnInfo bundles are unloaded, so the
				// UI does not keep pointing at unloaded data.
				mTexInfo.mainTexture = null;
				AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.CmnInfo, true);

				// Tells CmnWindow the info window is done. Moving to NONE stops all further
				// processing here.
				CmnWindow.GetInstance().mInfoStep = CmnWindow.INFO_OPEN_STEP.FINISH;
				mStep = STEP.NONE;
			}
			break;
		}
	}

	/// <summary>
	/// Only moves the index and sets mTexChange. LIVE applies the new page and the button states on
	/// the next frame. At the last page the index is unchanged but the click sound still plays.
	/// </summary>
	void ClickNext()
	{
		if (mShowNo < mShowMaxNum - 1)
		{
			mShowNo++;
		}

		mTexChange = true;

		SoundManager.Play("srb_se_click");
	}

	/// <summary>
	/// Mirror of ClickNext: the index does not go below 0, and the redraw happens in LIVE.
	/// </summary>
	void ClickBack()
	{
		if (mShowNo > 0)
		{
			mShowNo--;
		}

		mTexChange = true;

		SoundManager.Play("srb_se_click");
	}

	/// <summary>
	/// Used for the close button, for a close from CmnWindow, and as the target of the FINISH
	/// transition that both yes/no handlers share.
	/// </summary>
	void CloseWindow()
	{
		mStep = STEP.FINISH;

		SoundManager.Play("srb_se_dialog_close");
	}

	/// <summary>
	/// The result of the account-link choice is reported by setting mInfoDorbetorID on CmnWindow.
	/// ClickNo leaves that flag as it was.
	/// </summary>
	void ClickYes()
	{
		CmnWindow.GetInstance().mInfoDorbetorID = true;
		mStep = STEP.FINISH;

		SoundManager.Play("srb_se_click");
	}

	/// <summary>
	/// Also called from the review sequence in LIVE, which is why it clears isRequest.
	/// </summary>
	void ClickNo()
	{
		mStep = STEP.FINISH;

		SoundManager.Play("srb_se_dialog_close");

		isRequest = false;
	}

	/// <summary>
	/// Answer chosen by the last review button clicked, and sent by LIVE in reviewStep 0.
	/// </summary>
	DataManager.ReviewCampaignAnswer reviewStatus;
	/// <summary>
	/// Set by any review button. While true, LIVE advances reviewStep each frame it is allowed to.
	/// </summary>
	bool isRequest;
	/// <summary>
	/// 0 = send, 1 = wait for DataManager, 2 = close. Start resets it to 0.
	/// </summary>
	int reviewStep;

	/// <summary>
	/// The three review handlers differ only in the answer stored. None of them closes directly,
	/// because LIVE does that after the request completes.
	/// </summary>
	void ClickReviewNo()
	{
		reviewStatus = DataManager.ReviewCampaignAnswer.REJECT;
		isRequest = true;
	}
	
	void ClickReviewAfter()
	{
		reviewStatus = DataManager.ReviewCampaignAnswer.PENDING;
		isRequest = true;
	}
	
	void ClickReviewNow()
	{
		reviewStatus = DataManager.ReviewCampaignAnswer.ACCEPT;
		isRequest = true;
	}
}
