/*
 * Builds and drives the battle screen's 2D interface. Initialize instantiates the
 * "GUI_CharBattle_New" prefab, finds its named child panels and attaches display and cut-in
 * components to them; in PvP it also instantiates "PvPAll" and moves pieces of it into those
 * panels in place of the regular ones. ProjectUpdate is meant to be called each frame with an
 * unscaled delta: some components keep ticking while time is stopped, and the rest only when no
 * stop is active and the game is not in its result state. Other battle code starts and polls
 * effects through small Start/Stop/IsPlaying wrappers, which do nothing when a component was not
 * built for the current game type. Dest or DestChild tear the screen down, and after that the
 * destInternal flag makes most calls return early.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  【CharBattle】戦闘GUIマネージャクラス
///     メニュー画面生成
/// </summary>
public class CharBattleGUIManager
{
	/// <summary>
	/// Root of the instantiated GUI prefab. It is null before Initialize and after Dest, and most
	/// public methods return at once while it is null.
	/// </summary>
	GameObject				guiRoot;		// GUIルートオブジェクト
	/// <summary>
	/// These six panels are shown and hidden together by SetActiveRegularInfo, so a new panel must
	/// be added there as well to follow pause and result hiding.
	/// </summary>
	GameObject				leftTopObj;		// 左上表示
	GameObject				rightBtmObj;	// 右下表示
	GameObject				rightTopObj;	// 右上表示
	GameObject				leftBtmObj;		// 左下表示
	GameObject				cardObj;		// キャラカードボタン
	GameObject				charObj;		// キャラクター表示

	// クラス変数
	Camera					guiCamera;					// スプライト付きの2Dカメラ

	/// <summary>
	/// Its GameObject is toggled on its own by SetActiveRegularInfo and ActiveToggleButton, apart
	/// from its parent panel.
	/// </summary>
	SystemPauseButton		systemPauseButton;			// ポーズ画面呼び出しボタン

	CharButtonManager		charButtonManager;			// キャラボタン
	SkillGaugeDispManager	skillGaugeDispManager;		// スキルゲージ表示
	/// <summary>
	/// Built only in PvP, for the opponent's gauge, and null otherwise. Every use checks for null.
	/// </summary>
	SkillGaugeDispManager	skillGaugeDispManager2P;		// スキルゲージ表示 相手

	DeathCutin				friendDeath;				// 味方戦闘不能
	DeathEnemyCutin			enemyDeath;					// 敵戦闘不能演出

	/// <summary>
	/// Holds the soul-arts cut-in that is playing now, either one of the three rarity cut-ins or a
	/// PvP skill cut-in, which is why it has the common CutinController type. StartSoulArtsCutin
	/// sets it and StopSoulArtsCutin clears it.
	/// </summary>
	CutinController			soulArtsCutin;				// ソウルアーツ演出
	/// <summary>
	/// Also serves as the fallback for every rarity other than SR and SSR.
	/// </summary>
	SoulArtsCutin			soulArtsCutinR;				// ソウルアーツ演出
	SoulArtsCutin			soulArtsCutinSR;			// ソウルアーツ演出
	SoulArtsCutin			soulArtsCutinSSR;			// ソウルアーツ演出

	ClassSkillCutin			classSkillCutin;			// 補助スキル演出
	BossInCutin				bossInCutin;				// ボス登場演出
	BossAuthCutin			bossAuthCutin;				// ボス演舞2D
	BossOutCutin			bossOutCutin;				// ボス演舞退場演出
	BossSkillCutin			bossSkillCutin;				// ボススキル演出
	BossBreakCutin			bossBreakCutin;				// 撃退ミッション演出

	LastBossInCutin			lastBossInCutin;			// 魔王登場カットイン
	BossAuthCutin			lastBossAuthCutin;			// 魔王演舞2D
	BossOutCutin			lastBossOutCutin;			// 魔王演舞退場演出

	/// <summary>
	/// Not built in Initialize. StartResultCutin creates it on demand, and it is the only effect
	/// ProjectUpdate still advances after internal teardown.
	/// </summary>
	AEAnimCutin				resultCutin;				// リザルト演出
	CharBattleHUDManager	charBattleHUDManager;		// キャラHUD
	TimeDisp				timeDisp;					// 経過時間
	CbChainDisp				chainDisp;					// Chain数
	CbChainDisp				chainDisp2P;					// Chain数
	CbScoreDisp				scoreDisp;					// 試用クエスト:スコア演出
	StartRunCutin			startRunCutin;				// 出撃演出
	AEAnimCutin				wipeOutCutin;				// 殲滅演出
	CountDownCutin			countDownCutin;				// タイムカウントダウン演出
	AEAnimCutin				timeLimitCutin;				// 時間
	WaveCutin				waveCutin;					// ウェーブ演出
	WaveDisp				waveDisp;					// ウェーブ数
	AEAnimCutin				pvpStartCutin;				// 対人戦:スタート演出
	PvPFinishCutin			pvpFinishCutin;				// 対人戦:戦闘結果発表
	StartRunPvPCutin		pvpStartRunCutin1P;			// 対人戦:出撃演出 1P
	StartRunPvPCutin		pvpStartRunCutin2P;			// 対人戦:出撃演出 2P
	PvPSkillCutin			pvpSkillCutin1P;			// 対人戦:ソウルアーツ演出 1P
	PvPSkillCutin			pvpSkillCutin2P;			// 対人戦:ソウルアーツ演出 2P

	RewardTreasureBox			rewardTreasureBox;			// 獲得報酬状況
	ContinueWindow				continueWindow;			// コンティニュー確認
	PauseWindow					pauseWindow;				// ポーズウインドウ
	AutoBattleButton			autoButton;					// 自動戦闘ボタン
	BattleSpeedButton			spdButton;					// 速度変更ボタン

	GameManager					gameManager;				// ゲームマネージャ
	TeamManager					teamManager;				// チームマネージャ
	TimeStopManager				timeStopManager;			// 時間停止マネージャ
	CharAtlasManager			charAtlasManager;			// キャラアトラスマネージャ

	/// <summary>
	/// Set once by DestInternal. From then on updates, late updates and visibility changes return
	/// early, while guiRoot may still exist.
	/// </summary>
	bool						destInternal;				// 内部解放済み

	#region [プロパティ]
	/// <summary>
	/// キャラボタンのX座標オフセット
	/// </summary>
	public float CharButtonOffsetX { get { return charButtonManager.ButtonOffsetX; } }

	/// <summary>
	/// ユーザーインターフェースの描画カメラ
	/// </summary>
	public Camera GUICamera { get { return guiCamera; } }

	/// <summary>
	/// 戦闘オートボタンの状態
	/// </summary>
	public bool AutoButton
	{
		// Reports false when the auto button was never built or has been released.
		get { return autoButton != null? autoButton.Sw: false; }
	}

	/// <summary>
	/// 戦闘速度ボタンの状態
	/// </summary>
	public bool SpeedButton
	{
		get { return spdButton != null? spdButton.Sw: false; }
	}

	/// <summary>
	/// 現在の戦闘速度
	/// </summary>
	public int NowSpeedType
	{
		// Returns 0 when there is no speed button; real speed types are 1 to 3, as SetNowSpeedType
		// enforces.
		get { return spdButton != null? spdButton.NowSpeedType: 0; }
	}
	#endregion // プロパティ

	#region [一般メソッド]
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="inGameManager">GameManager</param>
	/// <param name="inTeamManager">TeamManager</param>
	/// <param name="inCbComboManager">CbComboManager</param>
	public void Initialize( GameManager inGameManager, TeamManager inTeamManager,
							TimeStopManager inTimeStopMangaer, CharAtlasManager inCharAtlasManager, CbComboManager inCbComboManager, CameraManager inCameraManager,
							ContinueWindow.Data inContinueData
	)
	{
		gameManager = inGameManager;
		teamManager = inTeamManager;
		timeStopManager = inTimeStopMangaer;
		charAtlasManager = inCharAtlasManager;
		// The two request queues must exist before SetActiveAll or SetActiveRegularInfo is called
		// without immediate, and before ProjectUpdate drains them.
		reqActiveAll = new Queue<bool>();
		reqActiveRegularInfo = new Queue<bool>();

		GameObject tmpObj;

		// GUIルートオブジェクト追加
		guiRoot = AssetUtil.InstantiateAssetBundle(				"GUI_CharBattle_New" );
		// The camera lives on the child named "UICamera". DestChild relies on this to spare that
		// child when it clears the rest of the root.
		guiCamera = ProjectUtil.GetComponentFromObj<Camera>( guiRoot, "UICamera" );
		// The player's current formation feeds the skill gauge, the auto button and the character
		// card buttons further down.
		FormationController tmpFormation = teamManager.GetTeamByType( TeamController.TEAM_TYPE.FRIEND ).CurrentFormation;
		GameObject pvpAllObj = null;
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// PvP-only parts come from a second prefab. It is parented under guiRoot, so parts
			// that are not moved out, such as the PvP cut-ins, still live under the root and go
			// away with it.
			pvpAllObj = AssetUtil.InstantiateAssetBundle(	"PvPAll" );
			pvpAllObj.transform.SetParent(			guiRoot.transform, false );
		}

		// 「左上」表示追加
		leftTopObj = guiRoot.transform.Find(				"LeftTopInfo" ).gameObject;
		GameObject chainObj = leftTopObj.transform.Find(				"Auth_Chain" ).gameObject;
		chainDisp = chainObj.AddComponent< CbChainDisp >();
		// The chain display is bound to combo controller 0 for the player. In PvP a second display
		// is bound to controller 1 for the opponent.
		chainDisp.Initialize( inCbComboManager.ComboControllerList[0], charAtlasManager, timeStopManager, "CharBattle/GUI/SourceClip/CharBattle_chain" );
		// 対人戦では二つ目のチェーン
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			GameObject chainObj2 = pvpAllObj.transform.Find(	"Auth_ChainR" ).gameObject;
			// SetParent with worldPositionStays true keeps the position the element had inside the
			// PvP prefab while it moves under the left-top panel.
			chainObj2.transform.SetParent(		leftTopObj.transform, true );
			chainDisp2P = chainObj2.AddComponent< CbChainDisp >();
			chainDisp2P.Initialize( inCbComboManager.ComboControllerList[1], charAtlasManager, timeStopManager, "CharBattle/GUI/SourceClip/CharBattle_chainR" );
		} else {
			chainDisp2P = null;
		}
		GameObject waveObj = leftTopObj.transform.Find(				"Wave" ).gameObject;
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// PvP has no wave counter, so waveDisp stays null and WaveDispInvisible does nothing
			// there.
			waveObj.SetActive( false );
			waveDisp = null;
		} else {
			waveDisp = waveObj.AddComponent< WaveDisp >();
			waveDisp.Initialize( gameManager );
		}

		// 「右下」表示追加
		rightBtmObj = guiRoot.transform.Find(				"RightBottom" ).gameObject;
		GameObject skillGageObj = rightBtmObj.transform.Find( "SkillGage").gameObject;
		// 対人戦は個人表示
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// In PvP the shared gauge is destroyed and replaced by two user blocks, each labelled
			// with a name. The 2P block gets its own manager for the enemy formation. The 1P gauge
			// is left in skillGageObj, so the main manager below attaches to it.
			ProjectUtil.destroyObj( skillGageObj );
			skillGageObj = pvpAllObj.transform.Find(		"UserInfo_2P").gameObject;
			skillGageObj.transform.SetParent(				rightBtmObj.transform, true );
			ProjectUtil.GetComponentFromObj<UILabel>(		skillGageObj, "txt_username" ).text = gameManager.QuestData.pvpEnemyName;
			skillGageObj = skillGageObj.transform.Find(		"SkillGage").gameObject;
			skillGaugeDispManager2P = skillGageObj.AddComponent< SkillGaugeDispManager >();
			skillGaugeDispManager2P.Initialize( gameManager, teamManager.GetTeamByType( TeamController.TEAM_TYPE.ENEMY ).CurrentFormation );
			skillGageObj = pvpAllObj.transform.Find(		"UserInfo_1P").gameObject;
			skillGageObj.transform.SetParent(				rightBtmObj.transform, true );
			ProjectUtil.GetComponentFromObj<UILabel>(		skillGageObj, "txt_username" ).text = DataManager.GetUserData().name;
			skillGageObj = skillGageObj.transform.Find(		"SkillGage").gameObject;
		} else {
			skillGaugeDispManager2P = null;
		}
		// Outside PvP this is the prefab's original SkillGage; in PvP it is the 1P gauge chosen
		// above.
		skillGaugeDispManager = skillGageObj.AddComponent< SkillGaugeDispManager >();
		skillGaugeDispManager.Initialize( gameManager, tmpFormation );
		GameObject tresureBoxObj = rightBtmObj.transform.Find( "TresureBox").gameObject;
		rewardTreasureBox = tresureBoxObj.AddComponent< RewardTreasureBox >();
		rewardTreasureBox.Initialize();

		// 「右上」表示追加
		rightTopObj = guiRoot.transform.Find(				            "RightTop_Info" ).gameObject;
		GameObject timeObj = rightTopObj.transform.Find(                "Time").gameObject;
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// In PvP the time display comes from the PvP prefab instead, and the "img_info_atr"
			// child of the right-top panel is removed as well.
			ProjectUtil.destroyObj( timeObj );
			timeObj = pvpAllObj.transform.Find( "Time").gameObject;
			timeObj.transform.SetParent(                                rightTopObj.transform, true );
			// 不要な部分を消しておく
			ProjectUtil.destroyObj( rightTopObj.transform,              "img_info_atr" );
		}
		// TimeDisp is only added here. Its Initialize runs near the end of this method, because it
		// needs countDownCutin and timeLimitCutin, which are built later.
		timeDisp = timeObj.AddComponent< TimeDisp >();
		// PROVE hides the timer, but the component is still initialized and still updated each
		// frame.
		if ( gameManager.GameType == GameManager.GAME_TYPE.PROVE ) {
			timeDisp.gameObject.SetActive( false );
		}

		// 「左下」表示追加
		leftBtmObj = guiRoot.transform.Find(				"LeftBottom" ).gameObject;
		GameObject playBtnObj = leftBtmObj.transform.Find(	"PlayButton" ).gameObject;
		GameObject playBtnSrcObj = playBtnObj.transform.Find(	"Play_button_play" ).gameObject;
		// 対人戦は非表示
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			ProjectUtil.destroyObj( playBtnSrcObj );
			playBtnSrcObj = pvpAllObj.transform.Find(	"Play_button_play" ).gameObject;
			playBtnSrcObj.transform.SetParent(			playBtnObj.transform, true );
		}
		systemPauseButton = playBtnSrcObj.AddComponent< SystemPauseButton >();
		systemPauseButton.Initialize( gameManager, timeStopManager, this );
		// Tutorial and multi matching hide the whole play button container. The SystemPauseButton
		// component still exists and is still updated.
		if ( gameManager.IsTutorial || gameManager.IsMultiMatching ) {
			playBtnObj.SetActive( false );
		}
		autoButton = leftBtmObj.transform.Find(	"Btn_auto" ).gameObject.AddComponent< AutoBattleButton >();
		autoButton.Initialize( tmpFormation );
		GameObject spdObj = leftBtmObj.transform.Find(	"Btn_baisoku" ).gameObject;
		// Cached because the speed button setup below branches on PvP twice.
		bool isPvp = gameManager.GameType == GameManager.GAME_TYPE.PVP;
		if ( isPvp ) {
			ProjectUtil.destroyObj( spdObj );
			spdObj = pvpAllObj.transform.Find(		"Btn_baisoku" ).gameObject;
			spdObj.transform.SetParent(				leftBtmObj.transform, true );
			// PvP replaces the speed button with its own version and hides the auto button.
			autoButton.gameObject.SetActive( false );
		}
		spdButton = spdObj.AddComponent< BattleSpeedButton >();
		spdButton.Initialize( gameManager, isPvp );
		// 「チュートリアル」では非表示
		if ( gameManager.IsTutorial || gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
			autoButton.gameObject.SetActive( false );
			spdButton.gameObject.SetActive( false );
		}
		if ( isPvp ) {
			// In PvP the speed button uses its own sprite for each speed type from 1 to 3.
			spdButton.SetSpeedTypeSprite( 1, "img_tousoku" );
			spdButton.SetSpeedTypeSprite( 2, "img_baisoku" );
			spdButton.SetSpeedTypeSprite( 3, "img_sanbai" );
		}

		// 「スコア」生成
		scoreDisp = null;
		if ( gameManager.GameType == GameManager.GAME_TYPE.PROVE ) {
			// The score display exists only in PROVE. Its prefab is placed under the left-bottom
			// panel with its local transform kept.
			GameObject scoreObj = AssetUtil.InstantiateAssetBundle(	"ProveAll" );
			scoreDisp = scoreObj.AddComponent< CbScoreDisp >();
			scoreDisp.transform.SetParent(	leftBtmObj.transform, false );
			scoreDisp.Initialize( gameManager );
		}

		// 「カード」表示追加
		cardObj = guiRoot.transform.Find(					"Card" ).gameObject;
		charButtonManager = cardObj.AddComponent< CharButtonManager >();
		charButtonManager.Initialize( gameManager, tmpFormation, charAtlasManager );

		// 戦闘不能カットイン表示追加
		tmpObj = guiRoot.transform.Find(					"Auth_CutinLose" ).gameObject;
		friendDeath = tmpObj.AddComponent< DeathCutin >();
		// Each death cut-in wraps an object already present in the prefab and gets its own sound
		// name.
		friendDeath.Initialize( tmpObj, charAtlasManager, "srb_se_ui_without" );
		tmpObj = guiRoot.transform.Find(					"Auth_CutinWin" ).gameObject;
		enemyDeath = tmpObj.AddComponent< DeathEnemyCutin >();
		enemyDeath.Initialize( tmpObj, charAtlasManager, "srb_se_ui_defeat" );

		// ソウルアーツ演出生成
		soulArtsCutin = null;
		// Each rarity cut-in comes from its own bundle. If a bundle fails to load, that field
		// stays unset while the others are still built. All three get the same sound name and the
		// same numeric argument.
		tmpObj = AssetUtil.InstantiateAssetBundle(			"Auth_Cutin_SA_R" );
		if ( tmpObj != null ) {
			SetChildObject( tmpObj );
			soulArtsCutinR = tmpObj.AddComponent<SoulArtsCutin>();
			soulArtsCutinR.Initialize( tmpObj, charAtlasManager, gameManager, "srb_se_ui_skill_cutin", 5.7f );
		}
		tmpObj = AssetUtil.InstantiateAssetBundle(			"Auth_Cutin_SA_SR" );
		if ( tmpObj != null ) {
			SetChildObject( tmpObj );
			soulArtsCutinSR = tmpObj.AddComponent< SoulArtsCutin >();
			soulArtsCutinSR.Initialize( tmpObj, charAtlasManager, gameManager, "srb_se_ui_skill_cutin", 5.7f );
		}
		tmpObj = AssetUtil.InstantiateAssetBundle(			"Auth_Cutin_SA_SSR" );
		if ( tmpObj != null ) {
			SetChildObject( tmpObj );
			soulArtsCutinSSR = tmpObj.AddComponent< SoulArtsCutin >();
			soulArtsCutinSSR.Initialize( tmpObj, charAtlasManager, gameManager, "srb_se_ui_skill_cutin", 5.7f );
		}

		// 補助スキル演出生成
		classSkillCutin = null;
		// The support-skill cut-in is built only for MULTI_COOP; StartClassSkillCutin does nothing
		// elsewhere.
		if ( gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP ) {
			tmpObj = AssetUtil.InstantiateAssetBundle(		"Auth_Cutin_Support" );
			SetChildObject( tmpObj );
			classSkillCutin = tmpObj.AddComponent< ClassSkillCutin >();
			classSkillCutin.Initialize( tmpObj, charAtlasManager, gameManager, "srb_se_ui_skill_cutin" );
		}

		// ボス登場演出生成
		bossInCutin = null;
		bossAuthCutin = null;
		bossOutCutin = null;
		bossSkillCutin = null;
		bossBreakCutin = null;
		lastBossInCutin = null;
		lastBossAuthCutin = null;
		lastBossOutCutin = null;
		bool hasBoss = false;
		bool hasBossAuthData = false;
		// hasBoss becomes true if any enemy formation is a boss formation. hasBossAuthData becomes
		// true only if such a formation also has a non-empty BossAuthName. For example, a single
		// boss formation with an empty name gives true and false, so only the skill and break
		// cut-ins below are built.
		foreach ( FormationController form in inTeamManager.GetTeamByType( TeamController.TEAM_TYPE.ENEMY ).FormationList ) {
			if ( form.IsBossFormation() ){
				hasBoss = true;
				if ( form.BossAuthName != string.Empty ){
					hasBossAuthData = true;
				}
			}
		}
		if ( hasBoss ) {
			if ( hasBossAuthData ) {
				tmpObj = AssetUtil.InstantiateAssetBundle(		"Auth_Cutin_BossIn" );
				SetChildObject( tmpObj );
				bossInCutin = tmpObj.AddComponent< BossInCutin >();
				bossInCutin.Initialize( tmpObj, inCameraManager.MainCamera );
				tmpObj = AssetUtil.InstantiateAssetBundle(		"Auth_Cutin_BossAuth2d" );
				SetChildObject( tmpObj );
				// The exit and performance cut-ins share one instantiated object. The exit one is
				// built first because the performance cut-in's Initialize takes it, so that one
				// can flow into the other.
				bossOutCutin = tmpObj.AddComponent< BossOutCutin >();
				bossOutCutin.Initialize( tmpObj );
				bossAuthCutin = tmpObj.AddComponent< BossAuthCutin >();
				bossAuthCutin.Initialize( tmpObj, charAtlasManager, bossOutCutin );
				// 魔王用の追加データ生成
				if ( gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS ){
					GameObject lastInObj = AssetUtil.InstantiateAssetBundle(		"Auth_Cutin_LastBossIn" );
					SetChildObject( lastInObj );
					lastBossInCutin = lastInObj.AddComponent< LastBossInCutin >();
					//対人戦は、勇者と魔王で別カメラとなるのでオーソリティー側のカメラを設定する
					lastBossInCutin.Initialize( lastInObj, AuthManager.GetAuthCamera().cam, guiCamera );
					GameObject lastTmpObj = AssetUtil.InstantiateAssetBundle(		"Auth_Cutin_LastBossAuth2d" );
					SetChildObject( lastTmpObj );
					lastBossOutCutin = lastTmpObj.AddComponent< BossOutCutin >();
					lastBossOutCutin.Initialize( lastTmpObj );
					lastBossAuthCutin = lastTmpObj.AddComponent< BossAuthCutin >();
					lastBossAuthCutin.Initialize( lastTmpObj, charAtlasManager, lastBossOutCutin );
				}
			}
			// The skill and break cut-ins use objects already in the GUI prefab, so any boss
			// formation gets them, whether or not it has performance data.
			tmpObj = guiRoot.transform.Find(				"Auth_CutinBoss" ).gameObject;
			bossSkillCutin = tmpObj.AddComponent< BossSkillCutin >();
			bossSkillCutin.Initialize( tmpObj, charAtlasManager, "srb_se_info_bossact_start" );
			tmpObj = guiRoot.transform.Find(				"Auth_BreakMission" ).gameObject;
			// LASTBOSS swaps the prefab's break mission object for one loaded from a separate
			// bundle before the component is attached.
			if ( gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS ){
				ProjectUtil.destroyObj( tmpObj );
				tmpObj = AssetUtil.InstantiateAssetBundle(		"Auth_BreakMission_Last" );
				SetChildObject( tmpObj );
			}
			bossBreakCutin = tmpObj.AddComponent< BossBreakCutin >();
			bossBreakCutin.Initialize( tmpObj, "srb_se_info_bossact_break" );
		}

		// リザルト演出生成
		resultCutin = null;

		// ウェーブカットイン生成
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP || gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS )
		{
			// PvP and LASTBOSS have no wave cut-in. On the other branch waveDisp is always
			// non-null, since only PvP leaves it unset.
			waveCutin = null;
		}
		else
		{
			tmpObj = guiRoot.transform.Find(				"Auth_Wave" ).gameObject;
			waveCutin = tmpObj.AddComponent< WaveCutin >();
			waveCutin.Initialize( tmpObj, "", waveDisp, gameManager, null );
		}

		// 出撃演出生成
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// PvP uses the per-player pvpStartRunCutin1P and 2P instead, reached through
			// StartStartRunCutinPvP.
			startRunCutin = null;
		} else {
			tmpObj = guiRoot.transform.Find(				"Auth_StartCutin" ).gameObject;
			startRunCutin = tmpObj.AddComponent< StartRunCutin >();
			startRunCutin.Initialize( tmpObj, charAtlasManager, "srb_se_ui_battle_start" );
		}

		// 殲滅演出生成
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP || gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS )
		{
			wipeOutCutin = null;
		}
		else
		{
			tmpObj = guiRoot.transform.Find(				"Auth_WipeOut" ).gameObject;
			wipeOutCutin = tmpObj.AddComponent< AEAnimCutin >();
			wipeOutCutin.Initialize( tmpObj, "srb_se_ui_annihilate", null );
		}

		// タイムカウントダウン演出生成
		tmpObj = guiRoot.transform.Find(					"Num_CountDown" ).gameObject;
		// The countdown and the time-limit caption are built for every game type, because TimeDisp
		// takes both.
		countDownCutin = tmpObj.AddComponent< CountDownCutin >();
		countDownCutin.Initialize( tmpObj, "", gameManager );

		// 時間テロップ演出生成
		tmpObj = guiRoot.transform.Find(					"Auth_Time30" ).gameObject;
		timeLimitCutin = tmpObj.AddComponent< AEAnimCutin >();
		timeLimitCutin.Initialize( tmpObj, "", null );

		// 対人戦演出
		pvpStartCutin = null;
		pvpFinishCutin = null;
		pvpStartRunCutin1P = pvpStartRunCutin2P = null;
		pvpSkillCutin1P = pvpSkillCutin2P = null;
		// Every PvP cut-in attaches to a child of pvpAllObj. For other game types all of them stay
		// null and their wrappers do nothing.
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			// スタート演出
			pvpStartCutin = pvpAllObj.transform.Find(		"Auth_BattleStart" ).gameObject.AddComponent< AEAnimCutin >();
			pvpStartCutin.Initialize( null, "", null );
			// フィニッシュ演出
			pvpFinishCutin = pvpAllObj.transform.Find(		"Auth_BattleFinish" ).gameObject.AddComponent< PvPFinishCutin >();
			pvpFinishCutin.Initialize( "srb_se_ui_pvp_battle_finish" );
			// 小隊演出
			pvpStartRunCutin1P = pvpAllObj.transform.Find(	"Auth_StartIn_1p" ).gameObject.AddComponent< StartRunPvPCutin >();
			pvpStartRunCutin1P.Initialize( "srb_se_ui_pvp_sortie", charAtlasManager );
			pvpStartRunCutin2P = pvpAllObj.transform.Find(	"Auth_StartIn_2p" ).gameObject.AddComponent< StartRunPvPCutin >();
			pvpStartRunCutin2P.Initialize( "srb_se_ui_pvp_sortie", charAtlasManager );
			// ソウルアーツ演出
			pvpSkillCutin1P = pvpAllObj.transform.Find(		"Auth_MikoArts_1p" ).gameObject.AddComponent< PvPSkillCutin >();
			pvpSkillCutin1P.Initialize( "srb_se_ui_pvp_m_sk", charAtlasManager );
			pvpSkillCutin2P = pvpAllObj.transform.Find(		"Auth_MikoArts_2p" ).gameObject.AddComponent< PvPSkillCutin >();
			pvpSkillCutin2P.Initialize( "srb_se_ui_pvp_m_sk", charAtlasManager );

			// キャラクター名_共通をとめ
			var charName = ProjectUtil.GetComponentFromObj< AEAuth3.NGUIAEImage >(		pvpAllObj, "Auth_Cutin_SA_Playername" );
			// The shared player-name animation is stopped and has autoplay turned off, then it is
			// handed to each rarity cut-in that loaded, so those cut-ins can drive it.
			charName.autoPlay = false;
			NGUIAEImageExt.Stop( charName );
			// ソウルアーツ演出に渡しておく
			if ( soulArtsCutinR != null ) soulArtsCutinR.SetNameAnim( charName );
			if ( soulArtsCutinSR != null ) soulArtsCutinSR.SetNameAnim( charName );
			if ( soulArtsCutinSSR != null ) soulArtsCutinSSR.SetNameAnim( charName );
		}

		// キャラクター表示
		charObj = guiRoot.transform.Find(					"Hp_null" ).gameObject;
		// The HUD manager receives both cameras' context and keeps units' HUDs, which DestInternal
		// later detaches.
		charBattleHUDManager = charObj.AddComponent< CharBattleHUDManager>();
		charBattleHUDManager.Initialize( gameManager, teamManager, inCameraManager, timeStopManager, guiCamera );

		// 経過時間
		timeDisp.Initialize( gameManager, countDownCutin, timeLimitCutin );

		// コンティニュー確認
		GameObject					contObj = guiRoot.transform.Find( "Window_Continue" ).gameObject;
		// The continue window gets the continue data passed to Initialize, and later receives
		// treasure updates through AddTreasureBox.
		continueWindow = contObj.AddComponent< ContinueWindow >();
		continueWindow.Initialize( inContinueData, gameManager, inCameraManager.MainCamera );

		// ポーズ表示
		GameObject					pauseObj= guiRoot.transform.Find( "Window_Pause" ).gameObject;
		pauseWindow = pauseObj.AddComponent< PauseWindow >();
		// The pause window gets the card button manager along with the atlas manager and the main
		// camera.
		pauseWindow.Initialize( gameManager, charButtonManager, charAtlasManager, inCameraManager.MainCamera );
	}

	/// <summary>
	/// Runs only once. It detaches every unit's HUD, releases the HUD manager and drops all
	/// component references, but it destroys no GameObjects and leaves guiRoot in place; Dest and
	/// DestChild do that afterwards.
	/// </summary>
	void DestInternal()
	{
		if ( destInternal ) return;

		foreach ( TeamController team in teamManager.TeamList ) {
			foreach ( UnitBase unit in team.UnitList ) {
				// HUD links on units are cleared first, so no unit keeps a HUD that belongs to the
				// released manager.
				unit.GuiHud = null;
			}
		}
		charBattleHUDManager.Dest(); charBattleHUDManager = null;

		leftTopObj = null; rightBtmObj = null; rightTopObj = null; leftBtmObj = null; cardObj = null; charObj = null;
		guiCamera = null;
		systemPauseButton = null;
		charButtonManager = null;
		skillGaugeDispManager = null;
		skillGaugeDispManager2P = null;
		friendDeath = null;
		enemyDeath = null;
		soulArtsCutin = null;
		soulArtsCutinR = null;
		soulArtsCutinSR = null;
		soulArtsCutinSSR = null;
		classSkillCutin = null;
		bossInCutin = null; bossAuthCutin = null; bossOutCutin = null;
		bossSkillCutin = null; bossBreakCutin = null;
		lastBossInCutin = null; lastBossAuthCutin = null; lastBossOutCutin = null;
		resultCutin = null;
		timeDisp = null;
		chainDisp = null;
		chainDisp2P = null;
		scoreDisp = null;
		startRunCutin = null;
		wipeOutCutin = null;
		countDownCutin = null;
		timeLimitCutin = null;
		waveCutin = null;
		waveDisp = null;
		pvpStartCutin = null; pvpFinishCutin = null;
		pvpStartRunCutin1P = null; pvpStartRunCutin2P = null;
		pvpSkillCutin1P = null; pvpSkillCutin2P = null;
		rewardTreasureBox = null;
		continueWindow = null;
		pauseWindow = null;
		autoButton = null;
		spdButton = null;

		// Set last. From here the public update and visibility paths return early, and
		// null-checked wrappers become no-ops.
		destInternal = true;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Dest()
	{
		// Calling it before Initialize or a second time does nothing, because guiRoot is null
		// then.
		if ( guiRoot == null ) return;

		DestInternal();

		guiCamera = null;
		resultCutin = null;

		// Destroying the root also removes the reparented PvP prefab and every cut-in placed under
		// it with SetChildObject.
		AssetUtil.DestroyAssetBundle( guiRoot );
		guiRoot = null;
	}

	/// <summary>
	/// Releases components like Dest does, but keeps guiRoot and the UI camera alive and destroys
	/// only the root's other direct children.
	/// </summary>
	public void DestChild()
	{
		if ( guiRoot == null ) return;

		// Saved because DestInternal clears guiCamera, and it is needed afterwards to recognise
		// which child to keep.
		Camera cam = guiCamera;

		DestInternal();

		guiCamera = cam;

		// Children are collected first and destroyed afterwards, since destroying inside the index
		// loop would shift the remaining children and skip some of them.
		Stack< GameObject > delete = new Stack< GameObject >();

		// テクスチャ削除済みのゲームオブジェクト（UIパネルも含める）
		for ( int i=0; i<guiRoot.transform.childCount; ++i ) {
			// The camera child is matched by transform reference and kept.
			if ( guiRoot.transform.GetChild( i ) == guiCamera.transform ) continue;
			delete.Push( guiRoot.transform.GetChild( i ).gameObject );
		}

		while ( delete.Count > 0 ) {
			Object.DestroyImmediate( delete.Pop() );
		}
	}

	/// <summary>
	/// TimeScaleを無視した更新
	/// </summary>
	public void ProjectUpdate( float deltaTime )
	{
		// Does nothing before Initialize or after Dest. The result cut-in is advanced before the
		// teardown check, so one started after DestChild still plays under the kept root.
		if ( guiRoot == null ) return;

		// 戦闘が止まっても更新してよい処理はここから上に書く
		if ( resultCutin != null )			resultCutin.ProjectUpdate( deltaTime );

		// After internal teardown nothing else runs. Before that, queued visibility requests are
		// applied first, in the order they were made, with immediate set.
		if ( destInternal ) return;

		// 非表示化要求
		while ( reqActiveAll.Count > 0 )			SetActiveAll( reqActiveAll.Dequeue(), true );
		while ( reqActiveRegularInfo.Count > 0 )	SetActiveRegularInfo( reqActiveRegularInfo.Dequeue(), true );

		// 戦闘不能演出は止めない
		friendDeath.ProjectUpdate( deltaTime );
		// The death cut-ins are built on every path through Initialize, so they are called without
		// a null check and keep playing during time stops.
		enemyDeath.ProjectUpdate( deltaTime );

		if ( soulArtsCutin != null )		soulArtsCutin.ProjectUpdate( deltaTime );
		if ( classSkillCutin != null )		classSkillCutin.ProjectUpdate( deltaTime );
		if ( bossInCutin != null )			bossInCutin.ProjectUpdate( deltaTime );
		if ( bossAuthCutin != null )		bossAuthCutin.ProjectUpdate( deltaTime );
		if ( bossOutCutin != null )			bossOutCutin.ProjectUpdate( deltaTime );
		if ( lastBossInCutin != null )		lastBossInCutin.ProjectUpdate( deltaTime );
		if ( lastBossAuthCutin != null )	lastBossAuthCutin.ProjectUpdate( deltaTime );
		if ( lastBossOutCutin != null )		lastBossOutCutin.ProjectUpdate( deltaTime );

		// Buttons, HUD, chain, score, timer effects, windows and toggles are all advanced even
		// while time is stopped, so pause and continue remain usable.
		systemPauseButton.ProjectUpdate();
		charBattleHUDManager.ProjectUpdate( deltaTime );
		chainDisp.ProjectUpdate();
		if ( chainDisp2P != null )			chainDisp2P.ProjectUpdate();
		if ( scoreDisp != null )			scoreDisp.ProjectUpdate( deltaTime );
		if ( startRunCutin != null )		startRunCutin.ProjectUpdate( deltaTime );
		if ( wipeOutCutin != null )			wipeOutCutin.ProjectUpdate( deltaTime );
		countDownCutin.ProjectUpdate( deltaTime );
		timeLimitCutin.ProjectUpdate( deltaTime );
		if ( waveCutin != null )			waveCutin.ProjectUpdate( deltaTime );
		if ( pvpStartCutin != null )		pvpStartCutin.ProjectUpdate( deltaTime );
		if ( pvpFinishCutin != null )		pvpFinishCutin.ProjectUpdate( deltaTime );
		if ( pvpStartRunCutin1P != null )	pvpStartRunCutin1P.ProjectUpdate( deltaTime );
		if ( pvpStartRunCutin2P != null )	pvpStartRunCutin2P.ProjectUpdate( deltaTime );
		if ( pvpSkillCutin1P != null )		pvpSkillCutin1P.ProjectUpdate( deltaTime );
		if ( pvpSkillCutin2P != null )		pvpSkillCutin2P.ProjectUpdate( deltaTime );
		rewardTreasureBox.ProjectUpdate( deltaTime );
		continueWindow.ProjectUpdate();
		pauseWindow.ProjectUpdate();
		autoButton.ProjectUpdate();
		spdButton.ProjectUpdate();

		// Everything below stops while any time stop is active.
		if ( timeStopManager.IsAnyStop() ) return;

		// リザルト用
		if ( gameManager.GameState == GameManager.GAME_STATUS.RESULT ) {
			// In the result state the chain displays are hidden every frame, and the card buttons,
			// gauges, timer and boss effects are no longer updated.
			chainDisp.gameObject.SetActive( false );
			if ( chainDisp2P != null )		chainDisp2P.gameObject.SetActive( false );
			return;
		}

		charButtonManager.ProjectUpdate();
		skillGaugeDispManager.ProjectUpdate( deltaTime );
		if ( skillGaugeDispManager2P != null )		skillGaugeDispManager2P.ProjectUpdate( deltaTime );
		timeDisp.ProjectUpdate();
		if ( bossSkillCutin != null )		bossSkillCutin.ProjectUpdate( deltaTime );
		if ( bossBreakCutin != null )		bossBreakCutin.ProjectUpdate( deltaTime );
	}

	/// <summary>
	/// Only the HUD needs a late update. It is skipped before Initialize and after any teardown.
	/// </summary>
	public void ProjectLateUpdate()
	{
		if ( guiRoot == null ) return;
		if ( destInternal ) return;

		charBattleHUDManager.ProjectLateUpdate();
	}

	/// <summary>
	/// 引数で渡されたオブジェクトを、guiRootの子オブジェクトにする
	/// </summary>
	/// <param name="inObj">対象オブジェクト</param>
	public void SetChildObject(GameObject inObj)
	{
		// Does nothing while no root exists. worldPositionStays false keeps the object's local
		// layout from its prefab.
		if ( guiRoot == null ) return;

		inObj.transform.SetParent( guiRoot.transform , false );
	}

	/// <summary>
	/// 戦闘画面全体の表示切替
	/// </summary>
	public void SetActiveAll( bool isActive, bool immediate = false )
	{
		// Without immediate, the request is queued and applied at the next ProjectUpdate. For
		// example, SetActiveAll(false) followed by SetActiveAll(true) in one frame leaves the
		// screen visible after both are applied in order.
		if ( guiRoot == null ) return;
		if ( destInternal ) return;

		if ( immediate ) {
			guiRoot.SetActive( isActive );
		} else {
			reqActiveAll.Enqueue( isActive );
		}
	}

	/// <summary>
	/// ゲーム中の説明表示を非表示にする
	///   (リザルト、ポーズ時などの非表示用)
	/// </summary>
	public void SetActiveRegularInfo( bool isActive, bool immediate = false )
	{
		if ( guiRoot == null ) return;
		if ( destInternal ) return;

		if ( immediate ) {
			// Hides or shows the six panels, the pause button, and the boss skill and break
			// effects when they exist, while guiRoot itself stays active.
			leftTopObj.SetActive( isActive );
			rightBtmObj.SetActive( isActive );
			rightTopObj.SetActive( isActive );
			leftBtmObj.SetActive( isActive );
			cardObj.SetActive( isActive );
			charObj.SetActive( isActive );
			systemPauseButton.gameObject.SetActive( isActive );
			if ( bossSkillCutin != null )	bossSkillCutin.SetActive( isActive );
			if ( bossBreakCutin != null )	bossBreakCutin.SetActive( isActive );
		} else {
			// Deferred like SetActiveAll, and drained after the full-screen queue in
			// ProjectUpdate.
			reqActiveRegularInfo.Enqueue( isActive );
		}
	}

	/// <summary>
	/// Created in Initialize and filled only by the non-immediate paths of the two visibility
	/// methods.
	/// </summary>
	private Queue< bool > reqActiveAll;
	private Queue< bool > reqActiveRegularInfo;

	/// <summary>
	/// GUI全体のタッチ判定切替
	/// </summary>
	/// <param name="isEnable">切替</param>
	public void SetTouchEnable(bool isEnable)
	{
		if ( charButtonManager != null ) {
			// 対人戦ではソウルアーツを使用不能に(もちこまれてしまうので、かなり強引に)
			if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
				// In PvP touch is always disabled on the card buttons, whatever the caller asks
				// for.
				isEnable = false;
			}
			charButtonManager.SetTouchEnable( isEnable );
		}
	}

	/// <summary>
	/// キャラボタン設定
	/// </summary>
	/// <param name="inIndex">スロット</param>
	/// <param name="inCharCtrl">キャラコントローラ</param>
	public void SetCharButton(int inIndex, CharController inCharCtrl)
	{
		if ( charButtonManager != null ) charButtonManager.SetChar( inIndex, inCharCtrl );
	}

	/// <summary>
	/// キャラボタン置き換え
	/// </summary>
	/// <param name="inNewChar">新規キャラ</param>
	/// <param name="inOldChar">古いキャラ</param>
	public void ChangeCharButton(CharController inNewChar, CharController inOldChar)
	{
		if ( charButtonManager != null ) charButtonManager.ChangeChar( inNewChar, inOldChar );
	}

	/// <summary>
	/// 交代ボタン表示切替
	/// </summary>
	/// <param name="inSw">切替</param>
	public void SetActiveReserverButton(bool inSw)
	{
		if ( charButtonManager != null ) charButtonManager.SetActiveReserverButton( inSw );
	}

	/// <summary>
	/// 控えキャラクターが残っているかの確認
	/// </summary>
	public bool CheckEnableReserver()
	{
		// False when the button manager is absent, either before Initialize or after teardown.
		return charButtonManager != null? charButtonManager.CheckEnableReserver(): false;
	}

	/// <summary>
	/// キャラカード名作成
	/// </summary>
	/// <param name="num">キャラID</param>
	public static string CreateCardName( int num ) { return "card_"+ num.ToString( "D4" ); }

	/// <summary>
	/// 戦闘不能キャラカットイン開始
	/// </summary>
	/// <param name="inChar">対象キャラ</param>
	public void StartDeathCutin( CharController inChar )
	{
		// Friendly characters play the friend cut-in by ID; any other team plays the enemy cut-in
		// with the whole controller.
		int charId = inChar.Id;
		if ( inChar.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND ) {
			if ( friendDeath != null ) friendDeath.StartCutin( charId );
		} else {
			if ( enemyDeath != null ) enemyDeath.StartCutin( inChar );
		}
	}

	/// <summary>
	/// ソウルアーツカットイン開始
	/// </summary>
	/// <param name="inChar">対象キャラ</param>
	public void StartSoulArtsCutin( CharController inChar )
	{
		// Any cut-in still tracked is stopped first, so at most one soul-arts cut-in plays at a
		// time.
		StopSoulArtsCutin();

		// レアリティに合わせたカットイン演出を開始する
		SoulArtsCutin retCutin;
		// SSR and SR have their own cut-ins, and every other rarity uses the R one.
		switch ( inChar.Rarelity ) {
		case CharController.RARELITY.SSR:	retCutin = soulArtsCutinSSR;	break;
		case CharController.RARELITY.SR:	retCutin = soulArtsCutinSR;		break;
		default:							retCutin = soulArtsCutinR;		break;	// Rをデフォルトに設定
		}
		retCutin.StartCutin( inChar, inChar.Id, inChar.CharName, inChar.SoulArts );
		soulArtsCutin = retCutin;
	}
	/// <summary>
	/// PvP overload: the skill's team picks the 1P cut-in for FRIEND and the 2P cut-in otherwise.
	/// Outside PvP both are null, so this only stops the current cut-in and starts nothing.
	/// </summary>
	public void StartSoulArtsCutin( int inId, string inName, SkillBase inSkill )
	{
		StopSoulArtsCutin();
		PvPSkillCutin pScutin = inSkill.TeamType == TeamController.TEAM_TYPE.FRIEND? pvpSkillCutin1P: pvpSkillCutin2P;
		if ( pScutin != null ) {
			pScutin.StartCutin( inId, inSkill );
			soulArtsCutin = pScutin;
		}
	}

	/// <summary>
	/// ソウルアーツカットイン停止
	/// </summary>
	public void StopSoulArtsCutin()
	{
		// Clearing the field makes IsPlayingSoulArtsAnime and IsSkippedSoulArtsAuth report false
		// until the next start.
		if ( soulArtsCutin != null ) {
			soulArtsCutin.StopCutin();
			soulArtsCutin = null;
		}
	}

	/// <summary>
	/// 補助スキルカットイン再生
	/// </summary>
	/// <param name="inIsPlayer">フレンドならtrue</param>
	/// <param name="inMediumId">補助スキルID</param>
	/// <param name="inClassSkill">補助スキル</param>
	public void StartClassSkillCutin( bool inIsPlayer, int inMediumId, ActionBase inClassSkill )
	{
		if ( classSkillCutin != null ) classSkillCutin.StartCutin( inIsPlayer, inMediumId, inClassSkill );
	}

	/// <summary>
	/// ボス登場演出開始
	/// </summary>
	public void StartBossInCutin()
	{
		if ( bossInCutin != null )	bossInCutin.StartCutin();
	}

	/// <summary>
	/// ボス登場演出再生中
	/// </summary>
	public bool IsPlayingBossInCutin()
	{
		// False when no entrance cut-in was built, which happens when no boss formation has
		// performance data.
		if ( bossInCutin != null )	return bossInCutin.IsPlaying;
		return false;
	}

	/// <summary>
	/// ボス登場演出尺
	/// </summary>
	public float GetBossInCutinLength()
	{
		// A length of 0 means there is no entrance cut-in, so callers waiting on it do not wait.
		return bossInCutin != null? bossInCutin.Length: 0f;
	}

	/// <summary>
	/// 「魔王登場演出」開始
	/// </summary>
	public void StartLastBossInCutin( float inDelayTime )
	{
		if ( lastBossInCutin != null )
			lastBossInCutin.StartCutin( inDelayTime );
	}

	/// <summary>
	/// 「魔王登場演出」終了
	/// </summary>
	public void StopLastBossInCutin()
	{
		if ( lastBossInCutin != null )
			lastBossInCutin.StopCutin();
	}

	/// <summary>
	/// ボス演舞演出開始
	/// </summary>
	/// <param name="inChar">キャラ</param>
	/// <param name="inRaidSuppotUserList">他プレイヤーのデータリスト 対戦ボスなら不要</param>
	public void StartBossAuthCutin( CharController inChar, CharBattleQuestData.RaidSupportUser [] inRaidSuppotUserList )
	{
		// Built only when some boss formation has BossAuthName set.
		if ( bossAuthCutin != null ) {
			bossAuthCutin.StartCutin(inChar, inRaidSuppotUserList );
		}
	}

	/// <summary>
	/// 魔王演舞演出開始
	/// </summary>
	/// <param name="inChar">キャラ</param>
	public void StartLastBossAuthCutin( CharController inChar )
	{
		if ( lastBossAuthCutin != null ) {
			// The last-boss performance is started without a support user list.
			lastBossAuthCutin.StartCutin(inChar, null );
		}
	}

	/// <summary>
	/// ボス演舞演出停止
	/// </summary>
	public void StopBossAuthCutin()
	{
		// Both the regular and the last-boss performances are stopped, whichever exist.
		if ( bossAuthCutin != null )	bossAuthCutin.StopCutin();
		if ( lastBossAuthCutin != null )	lastBossAuthCutin.StopCutin();
	}

	/// <summary>
	/// ボス演舞演出再生中
	/// </summary>
	public bool IsPlayingBossAuthCutin()
	{
		// 演舞自体が、フェードアウトしながら終わり、そのまま退場演出に繋がる挙動が続いているため
		// 退場演出の再生状態もとるようにした

		if ( bossAuthCutin != null && bossAuthCutin.IsPlaying )	return true;
		// The exit cut-ins count as well, so callers keep waiting through the hand-over from
		// performance to exit.
		if ( bossOutCutin != null && bossOutCutin.IsPlaying )	return true;
		if ( lastBossAuthCutin != null && lastBossAuthCutin.IsPlaying )	return true;
		if ( lastBossOutCutin != null && lastBossOutCutin.IsPlaying )	return true;
		return false;
	}

	/// <summary>
	/// ボススキル演出開始
	/// </summary>
	/// <param name="inBossId">ボスID（立ち絵取得用）</param>
	/// <param name="inSkillName">ボススキル名</param>
	/// <param name="inPreparationTime">チャージアニメーション尺</param>
	public void StartBossSkillCutin( int inBossId, string inSkillName, float inPreparationTime )
	{
		if ( bossSkillCutin != null )	bossSkillCutin.StartCutin( inBossId, inSkillName, inPreparationTime );
	}

	/// <summary>
	/// ボススキル演出停止
	/// </summary>
	public void StopBossSkillCutin()
	{
		if ( bossSkillCutin != null )	bossSkillCutin.StopCutin();
	}

	/// <summary>
	/// 撃退ミッション演出開始
	/// </summary>
	/// <param name="inAction">スキル</param>
	/// <param name="inMode">演出を出すか</param>
	public void StartBossBreakCutin( ActionBase inAction, BossBreakCutin.MODE inMode )
	{
		if ( bossBreakCutin != null )	bossBreakCutin.StartCutin( inAction, inMode );
	}

	/// <summary>
	/// False when no break cut-in was built, that is, when there is no boss formation.
	/// </summary>
	public bool IsPlayingBossBreakCutin()
	{
		return bossBreakCutin != null? bossBreakCutin.IsPlaying: false;
	}

	/// <summary>
	/// 「制御 XX%」の演出再生
	/// </summary>
	/// <param name="inPhase">切り替わった制御度</param>
	public void StartProvePhaseCutin( int inPhase )
	{
		if ( scoreDisp != null )	scoreDisp.StartCutin( inPhase );
	}

	/// <summary>
	/// リザルト演出開始
	/// </summary>
	/// <param name="inAssetName">演出の種類</param>
	/// <param name="isWin">勝利状態かどうか</param>
	/// <param name="inClearRank">クリアランク</param>
	public void StartResultCutin( string inAssetName, bool isWin, int inClearRank )
	{
		// Any earlier result cut-in is stopped before a new one is instantiated from inAssetName.
		StopResultCutin();
		GameObject tmpObj = AssetUtil.InstantiateAssetBundle( inAssetName );
		if ( tmpObj != null ) {
			// The default sound depends on win or loss. The branches below may replace it, and
			// also the image's source clip.
			string se = isWin? "srb_se_ui_win": "srb_se_ui_lose";
			if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
				// 対人戦ならNGUIAEImageにソースクリップ設定
				string tmpName = isWin? "CharBattleResult_Result_Win": "CharBattleResult_Result_Lose";
				// In PvP only the clip changes, picked by win or loss, and only when that clip
				// loads.
				var clip = AssetUtil.GetAssetBundle( tmpName ) as AEAuth3.SourceClip;
				if ( clip != null ) {
					var resultImage = tmpObj.GetComponent< AEAuth3.NGUIAEImage >();
					resultImage.sourceClip = clip;
				}
			} else if ( isWin ) {
				// 勝利演出はクリアランクによってAuth変える
				string tmpAuthName = "CharBattleResult_Result_Clear" ;
				// A rank above 0 adds a two-digit suffix: rank 2 gives
				// "CharBattleResult_Result_Clear02" with the two-star sound, while rank 4 gives
				// "...Clear04" and keeps the plain win sound. Rank 0 keeps the base name.
				if ( inClearRank > 0 ) {
					tmpAuthName += inClearRank.ToString( "D2" );
					switch( inClearRank ) {
					case 1:	se = "srb_se_win_star_one";		break;
					case 2:	se = "srb_se_win_star_two";		break;
					case 3:	se = "srb_se_win_star_three";	break;
					default:									break;
					}
				}
				var clip = AssetUtil.GetAssetBundle( tmpAuthName ) as AEAuth3.SourceClip;
				if ( clip != null ) {
					var resultImage = tmpObj.GetComponent< AEAuth3.NGUIAEImage >();
					resultImage.sourceClip = clip;
				}
			} else if ( inAssetName == "Auth_ResultChallengeNext" ) {
				// たんれんモードのリザルトでは 敗北演出かわる
				se = "srb_se_ui_challenge_nexttime";
			}

			SetChildObject( tmpObj );
			resultCutin = tmpObj.AddComponent< AEAnimCutin >();
			resultCutin.Initialize( tmpObj, se, null );
		}
		// If instantiation failed, resultCutin keeps its earlier value, and that earlier cut-in is
		// started again here.
		if ( resultCutin != null )		resultCutin.StartCutin();

		// 出撃演出＆ウェーブ演出は残っていた場合止める
		if ( startRunCutin != null )	startRunCutin.StopCutin();
		// Start and wave cut-ins that are still showing are stopped, so they do not overlap the
		// result.
		if ( waveCutin != null )		waveCutin.StopCutin();
	}

	/// <summary>
	/// リザルト演出停止
	/// </summary>
	public void StopResultCutin()
	{
		if ( resultCutin != null ) resultCutin.StopCutin();
	}

	/// <summary>
	/// ウェーブ演出開始
	/// </summary>
	public void StartWaveCutin( )
	{
		if ( waveCutin != null ) waveCutin.StartCutin( );
	}

	/// <summary>
	/// 出撃演出開始
	/// </summary>
	/// <param name="inFormation">編成オブジェクト</param>
	public void StartStartRunCutin( FormationController inFormation, bool isMulti )
	{
		// In PvP this always plays the 1P start cut-in, and isMulti is not used.
		if ( gameManager.GameType == GameManager.GAME_TYPE.PVP ) {
			StartStartRunCutinPvP( inFormation, false );
		} else {
			if ( startRunCutin != null ) startRunCutin.StartCutin( inFormation, isMulti );
		}
	}

	public void StartStartRunCutinPvP( FormationController inFormation, bool p2 )
	{
		// The 2P path also plays the battle-start cut-in, after the opponent's entry, using the
		// opponent's name, score and rank from the quest data.
		if ( p2 ) {
			if ( pvpStartRunCutin2P != null )
				pvpStartRunCutin2P.StartCutin( inFormation, gameManager.QuestData.pvpEnemyName,	gameManager.QuestData.pvpEnemyScore,	gameManager.QuestData.pvpEnemyRank );
			if ( pvpStartCutin != null )
				pvpStartCutin.StartCutin();
		} else {
			// The 1P entry shows the local user's name with the score and rank from before the
			// match.
			if ( pvpStartRunCutin1P != null )
				pvpStartRunCutin1P.StartCutin( inFormation, DataManager.GetUserData().name,	gameManager.QuestData.pvpBeforeScore,	gameManager.QuestData.pvpBeforeRank );
		}
	}

	/// <summary>
	/// The damage flag and values are passed straight to the finish cut-in. Outside PvP nothing
	/// happens.
	/// </summary>
	public void StartPvpFinish( bool dmg = false, int dmg1p = 0, int dmg2p = 0 )
	{
		if ( pvpFinishCutin != null ) {
			pvpFinishCutin.StartCutin( dmg, dmg1p, dmg2p );
		}
	}
	public bool IsPlayingPvpFinish()
	{
		// False outside PvP, where no finish cut-in is built.
		return pvpFinishCutin != null? pvpFinishCutin.IsPlaying: false;
	}

	/// <summary>
	/// 殲滅演出開始
	/// </summary>
	public void StartWipeOutCutin()
	{
		if ( wipeOutCutin != null ) wipeOutCutin.StartCutin();
	}

	/// <summary>
	/// ソウルアーツカットインのアニメーション再生中
	/// </summary>
	/// <returns>
	///		アニメーション再生中ならtrue
	/// </returns>
	public bool IsPlayingSoulArtsAnime()
	{
		// False when nothing is tracked, including after StopSoulArtsCutin.
		return soulArtsCutin != null? soulArtsCutin.IsPlaying: false;
	}
	/// <summary>
	/// ソウルアーツカットイン演出でIntroが突破された
	/// </summary>
	public bool IsSkippedSoulArtsAuth()
	{
		// Only rarity cut-ins report skipping. A tracked PvP skill cut-in fails the cast and
		// yields false.
		if ( soulArtsCutin != null && ( soulArtsCutin as SoulArtsCutin ) != null ) {
			return ( soulArtsCutin as SoulArtsCutin ).IsSkipped;
		}
		return false;
	}

	/// <summary>
	/// 戦闘不能演出中
	/// </summary>
	/// <returns>
	///		戦闘不能演出中ならtrue
	/// </returns>
	public bool IsPlayingDeathAnime()
	{
		// True if either the friend or the enemy death cut-in is playing.
		if ( friendDeath != null && friendDeath.IsPlaying ) return true;
		if ( enemyDeath != null && enemyDeath.IsPlaying ) return true;
		return false;
	}

	/// <summary>
	/// リザルト演出中
	/// </summary>
	/// <returns>
	///		リザルト演出中ならtrue
	/// </returns>
	public bool IsPlayingResultAnime()
	{
		// Stays false until StartResultCutin has built a cut-in.
		if ( resultCutin != null && resultCutin.IsPlaying ) return true;
		return false;
	}

	/// <summary>
	/// ウェーブ演出中
	/// </summary>
	/// <returns>
	///		ウェーブ演出中ならtrue
	/// </returns>
	public bool IsPlayingWaveCutin()
	{
		// Always false in PvP and LASTBOSS, where no wave cut-in exists.
		return waveCutin != null? waveCutin.IsPlaying: false;
	}

	/// <summary>
	/// 出撃演出中
	/// </summary>
	/// <returns>
	///		出撃演出中ならtrue
	/// </returns>
	public bool IsPlayingStartRunCutin()
	{
		// Always false in PvP, which uses the per-player start cut-ins instead.
		return startRunCutin != null? startRunCutin.IsPlaying: false;
	}

	/// <summary>
	/// 殲滅演出中
	/// </summary>
	/// <returns>
	///		殲滅演出中ならtrue
	/// </returns>
	public bool IsPlayingWipeOutCutin()
	{
		// Always false in PvP and LASTBOSS.
		return wipeOutCutin != null? wipeOutCutin.IsPlaying: false;
	}

	// ターゲッティングするユニットのマーカー表示
	public void SetAimedMarker( List< UnitBase > unitList )
	{
		// All HUD wrappers become no-ops once DestInternal has released the HUD manager.
		if ( charBattleHUDManager != null ) charBattleHUDManager.SetAimedMarker( unitList );
	}

	/// <summary>
	/// キャラクターHUD追加
	/// </summary>
	/// <param name="inUnit">キャラ</param>
	public void AddHud( UnitBase inUnit )
	{
		if ( charBattleHUDManager != null ) charBattleHUDManager.AddHud( inUnit );
	}

	/// <summary>
	/// キャラクターHUD除外
	/// </summary>
	/// <param name="inHud">キャラHUD</param>
	public void RemoveHud( CharBattleHUD inHud )
	{
		if ( charBattleHUDManager != null ) charBattleHUDManager.RemoveHud( inHud );
	}

	/// <summary>
	/// 選択中のユニットを取得
	/// </summary>
	public UnitBase GetTouchedUnit()
	{
		// Null when there is no HUD manager, as well as when no unit is selected.
		return charBattleHUDManager != null? charBattleHUDManager.TouchedUnit: null;
	}

	/// <summary>
	/// 選択中のユニットをセット
	/// </summary>
	/// <param name="inUnit">キャラ</param>
	public void SetTouchedUnit(UnitBase inUnit)
	{
		if ( charBattleHUDManager != null ) charBattleHUDManager.TouchedUnit = inUnit;
	}

	/// <summary>
	/// Wave情報を一旦消す。取ったウェーブ数を更新するため
	/// </summary>
	public void WaveDispInvisible()
	{
		// Only the wave counter is involved, so this does nothing in PvP.
		if ( waveDisp != null ) waveDisp.UpdateWaveNum( false );
	}

	/// <summary>
	/// 宝箱追加
	/// </summary>
	/// <param name="inItem">回収アイテム情報</param>
	public void AddTreasureBox( int inItem )
	{
		// The same item goes to the on-screen treasure box and to the continue window, so both
		// show the same rewards.
		if ( rewardTreasureBox != null ) rewardTreasureBox.AddTreasureBox( inItem );
		if ( continueWindow != null ) continueWindow.AddTreasureBox( inItem );
	}

	/// <summary>
	/// コンティニュー確認表示
	/// </summary>
	public void OpenContinueWindow()
	{
		// Does nothing after teardown, since the window reference is cleared.
		if ( continueWindow != null ) continueWindow.Open();
	}

	/// <summary>
	/// ポーズ表示開け
	/// </summary>
	public void OpenPauseWindow()
	{
		if ( pauseWindow != null ) pauseWindow.Open();
	}

	/// <summary>
	/// ポーズ表示閉じ
	/// </summary>
	public void ClosePauseWindow()
	{
		if ( pauseWindow != null ) pauseWindow.Close();
	}

	/// <summary>
	/// オプションボタンを押されたか
	/// </summary>
	public bool CheckPauseOption()
	{
		// The three pause checks report false when no pause window exists; each asks the window
		// about one button.
		return pauseWindow != null? pauseWindow.IsOption(): false;
	}

	/// <summary>
	/// 再戦ボタンを押されたか
	/// </summary>
	public bool CheckPauseRestart()
	{
		return pauseWindow != null? pauseWindow.IsRestart(): false;
	}

	/// <summary>
	/// 撤退ボタンを押されたか
	/// </summary>
	public bool CheckPauseAbort()
	{
		return pauseWindow != null? pauseWindow.IsAbort(): false;
	}

	/// <summary>
	/// ボタンの表示切り替え
	/// </summary>
	/// <param name="isActive">表示</param>
	public void ActiveToggleButton(bool isActive)
	{
		// Hides or shows the whole left-bottom panel along with the pause button, which sits in
		// that panel.
		if ( leftBtmObj != null ) leftBtmObj.SetActive( isActive );
		if ( systemPauseButton != null ) systemPauseButton.gameObject.SetActive( isActive );
	}

	/// <summary>
	/// トグルボタンの設定
	/// </summary>
	/// <param name="inAutoSw">自動戦闘ボタンの値</param>
	/// <param name="inSpdSw">速度変更ボタンの値</param>
	public void SetToggleButton( bool inAutoSw = false, bool inSpdSw = false )
	{
		// Called with no arguments, this switches both toggles off.
		if ( autoButton != null ) autoButton.Reset( inAutoSw );
		if ( spdButton != null ) spdButton.Reset( inSpdSw );
	}

	/// <summary>
	/// トグルボタンの設定+現在設定を取得
	/// </summary>
	/// <param name="inAutoSw">自動戦闘ボタンの値</param>
	/// <param name="inSpdSw">速度変更ボタンの値</param>
	public void ResetToggleButton( ref bool inAutoSw, ref bool inSpdSw )
	{
		// The current toggle states are read into the ref arguments before both buttons are reset
		// to off, so the caller can restore them later with SetToggleButton.
		inAutoSw = AutoButton;
		inSpdSw = SpeedButton;
		SetToggleButton();
	}

	/// <summary>
	/// キャラアトラス追加
	/// </summary>
	/// <param name="inCharId">キャラId</param>
	/// <returns>読み込み成功したらTrue</returns>
	public bool PreloadCharAtlas(int inCharId)
	{
		// True when the atlas manager returns an atlas for the ID, false when it returns null.
		return charAtlasManager.GetCharAtlas( inCharId ) != null;
	}

	/// <summary>
	/// キャラアトラス削除
	/// </summary>
	/// <param name="inCharId">キャラId</param>
	public void DeleteCharAtlas(int inCharId)
	{
		charAtlasManager.DeleteCharAtlas( inCharId );
	}

	// 戦闘画面の横でポーズ表示にしておく判定
	public void SetPauseChainDisp( bool inSw )		{ if ( chainDisp != null ) chainDisp.Pause( inSw ); }

	// 再戦時の速度初期化
	public void SetNowSpeedType( int inNowSpeedType ) {
		if ( spdButton != null ) {
			// Values from 1 to 3 are used as they are. Any other value falls back on the button's
			// switch: on gives 2 and off gives 1, so 0 with the switch on becomes 2 and 5 with it
			// off becomes 1.
			if ( inNowSpeedType > 0 && inNowSpeedType < 4 ) {
				spdButton.NowSpeedType = inNowSpeedType;
			} else {
				if ( spdButton.Sw )			spdButton.NowSpeedType = 2;		// 2倍速
				else						spdButton.NowSpeedType = 1;		// 通常
			}
		}
	}
	#endregion // 一般メソッド
}
