/*
 * Runs a step-by-step tutorial script over one of three scripted battles, picked by the
 * TutorialData given to the constructor. Initialize must run before ProjectUpdate. It caches the
 * friend formation and the managers, adjusts character values for the chosen battle, sets the
 * starting step and text index, and builds the overlay from the GUI_Tutorial_CharBattle asset
 * bundle. ProjectUpdate is then called each frame and moves the Proc step forward on a screen tap,
 * when the wait timer runs out, on a formation state change, or when a flag set by the collider
 * event handlers turns true. Along the way it shows texts from CharBattleTutorialText and pauses
 * or resumes play through TimeStopManager.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

/// <summary>
/// キャラバトルのチュートリアル管理
/// </summary>
public class CharBattleTutorialManager
{
	/// <summary>
	/// プロセス名
	/// </summary>
	enum Proc
	{
		/// <summary>
		/// Values run consecutively from 0, so proc++ moves to the next listed entry. Names missing
		/// from a series, such as CHAIN_04 or SOULARTS_05, have no value at all, and inserting or
		/// reordering entries changes where every proc++ lands. Steps that start a section or end a
		/// battle assign proc directly instead.
		/// </summary>
		AUTOATTACK_01      = 0,
		AUTOATTACK_02      = 1,
		AUTOATTACK_03      = 2,
		AUTOATTACK_04      = 3,
		AUTOATTACK_05      = 4,
		AUTOATTACK_06      = 5,
		AUTOATTACK_07      = 6,
		ACTIONSKILL_01     = 7,
		ACTIONSKILL_02     = 8,
		ACTIONSKILL_03     = 9,
		ACTIONSKILL_04     = 10,
		ACTIONSKILL_05     = 11,
		ACTIONSKILL_06     = 12,
		ACTIONSKILL_07     = 13,
		SUMMARY1_01        = 14,
		CHAIN_01           = 15,
		CHAIN_02           = 16,
		CHAIN_03           = 17,
		CHAIN_05           = 18,
		CHAIN_06           = 19,
		CHAIN_07           = 20,
		CHAIN_08           = 21,
		CHAIN_09           = 22,
		CHAIN_10           = 23,
		CHAIN_11           = 24,
		CHAIN_12           = 25,
		CHAIN_13           = 26,
		CHAIN_14           = 27,
		CHAIN_15           = 28,
		CHAIN_16           = 29,
		CHAIN_17           = 30,
		CHAIN_19           = 31,
		CHAIN_20           = 32,
		SOULARTS_01        = 33,
		SOULARTS_02        = 34,
		SOULARTS_03        = 35,
		SOULARTS_06        = 36,
		SOULARTS_08        = 37,
		SOULARTS_10        = 38,
		SOULARTS_11        = 39,
		SOULARTS_12        = 40,
		SOULARTS_13        = 41,
		SOULARTS_14        = 42,
		SOULARTS_15        = 43,
		SOULARTS_16        = 44,
		SOULARTS_17        = 45,
		SOULARTS_18        = 46,
		BREAK_01           = 47,
		BREAK_02           = 48,
		BREAK_03           = 49,
		BREAK_04           = 50,
		BREAK_05           = 51,
		BREAK_06           = 52,
		BREAK_07           = 53,
		BREAK_08           = 54,
		BREAK_09           = 55,
		BREAK_10           = 56,
		BREAK_11           = 57,
		BREAK_12           = 58,
		BREAK_13           = 59,
		BREAK_14           = 60,
		BREAK_15           = 61,
		BREAK_16           = 62,
		BREAK_17           = 63,
		BREAK_18           = 64,
		BREAK_19           = 65,
		BREAK_20           = 66,
		BREAK_21           = 67,
		BREAK_22           = 68,
		BREAK_23           = 69,
		BREAK_24           = 70,
		BREAK_25           = 71,
		BREAK_26           = 72,
		BREAK_27           = 73,
		BREAK_28           = 74,
		BREAK_29           = 75,
		BREAK_30           = 76,
		/// <summary>
		/// ProjectUpdate has no case for END, so once it is reached each update only reads the tap
		/// and counts down wait.
		/// </summary>
		END                = 77,
	};

	/// <summary>
	/// CharID
	/// </summary>
	const int CHARID_PROTAGONIST      = 233;
	/// <summary>
	/// These IDs are compared with CharController.Id in GetCharIndexById to choose which character
	/// a step watches and whose button the mask covers. The boss ID is searched in the enemy
	/// formation rather than the friend one.
	/// </summary>
	const int CHARID_ARTHUR           = 19;
	const int CHARID_MARINCA          = 85;
	const int CHARID_BOSS             = 9056;

	/// <summary>
	/// テキストの数
	/// </summary>
	const int TEXT_COUNT              = 47;

	/// <summary>
	/// メンバー
	/// </summary>
	private UserData.TutorialData					tutorialNo;

	/// <summary>
	/// Current step of the script. Initialize sets it, and ProjectUpdate advances it mostly with
	/// proc++, which relies on the consecutive enum values.
	/// </summary>
	private CharBattleTutorialManager.Proc			proc;
	/// <summary>
	/// Root of the tutorial overlay. It is created in Initialize and hidden again by the last step
	/// of each battle; it stays null when Initialize took the default branch.
	/// </summary>
	private GameObject								guiRoot						= null;
	/// <summary>
	/// Collider on guiRoot, turned on by the first step of each battle.
	/// </summary>
	private BoxCollider								collisionMask				= null;
	private GameObject								infoWin						= null;
	private UILabel									infoWinText					= null;
	private UILabel									infoWinTouch				= null;
	private UILabel									infoWinTitle				= null;
	private GameObject								infoSuccess					= null;
	/// <summary>
	/// Saved home position of the info window. Some steps move the window to Vector3.zero and later
	/// restore it from here, and the success image is shifted by this same offset in matched pairs.
	/// </summary>
	private Vector3									infoWinBasePos;
	private GameObject								arrowIcon					= null;
	/// <summary>
	/// Highlight frames for the character list, the soul arts list, the skill list and the HP
	/// break. Steps show and hide them, and Initialize starts them all hidden.
	/// </summary>
	private GameObject								actFrame01					= null;
	private GameObject								actFrame02					= null;
	private GameObject								actFrame03					= null;
	private GameObject								actFrame04					= null;
	private GameObject								actFrame05					= null;
	/// <summary>
	/// Touch mask placed over a single character button. Its x is set per character, and its y is
	/// either its base value (shown) or 10000 (hidden); see SetActiveMask01.
	/// </summary>
	private GameObject								mask01						= null;
	private Vector3									mask01BasePos;
	/// <summary>
	/// Parent that the arrows and touch effects are moved under, so they follow the mask to the
	/// chosen button.
	/// </summary>
	private Transform								mask01TouchRoot				= null;
	private GameObject								actionArrow					= null;
	private GameObject								soulArtsArrow				= null;
	private NGUIAEImage								soulArtsInfo				= null;
	private NGUIAEImage								cancelInfo					= null;

	private FormationController						currentFormation			= null;
	private TimeStopManager							timeStopManager				= null;
	private CameraManager							cameraManager				= null;
	private CharBattleGUIManager					guiManager					= null;
	private CharAtlasManager						charAtlasManager            = null;

	/// <summary>
	/// Holds the Text array that every step indexes. Titles sit at fixed indices 0, 5, 11, 13, 24
	/// and 34, and body texts are read through textIndex.
	/// </summary>
	private CharBattleTutorialText					textData					= null;
	/// <summary>
	/// Index of the next body text. Steps read Text[textIndex++], so each text advances it by one.
	/// Example for the first battle: 1 and 2 at the start, 3 and 4 after auto attack, then it is
	/// reset to 6 because 5 is a title.
	/// </summary>
	private int										textIndex					= 0;
	/// <summary>
	/// Countdown in the units of deltaTime. ProjectUpdate lowers it each frame and clamps it at 0,
	/// and steps test wait &lt;= 0 to delay their next action.
	/// </summary>
	private float									wait						= 0f;
	/// <summary>
	/// One bit per CharList index, set once that character has been seen auto attacking.
	/// </summary>
	private int										charMask					= 0;
	/// <summary>
	/// Character the current step watches or commands. It is reassigned when the script moves
	/// between the protagonist, other party members and the boss.
	/// </summary>
	private CharController							tmpChar						= null;
	/// <summary>
	/// Gates the mask press and release handlers. It is true only while a step is waiting for the
	/// player to touch the masked button.
	/// </summary>
	private bool									touchEnable					= false;
	/// <summary>
	/// Flags written by the event handlers and polled by ProjectUpdate. A step clears its flag
	/// before it starts waiting, so an earlier touch does not count.
	/// </summary>
	private bool									onTriggerAction				= false;
	private bool									onTriggerSoulArts			= false;
	private bool									onTriggerLockOn				= false;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharBattleTutorialManager( UserData.TutorialData inTutorialNo )
	{
		// Only stores the battle number; everything else waits for Initialize.
		tutorialNo = inTutorialNo;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void	Initialize( TeamManager inTeanManager, TimeStopManager inTimeStopManager, CameraManager inCameraManager, 
							CharBattleGUIManager inGuiManager, CharAtlasManager inCharAtlasManager )
	{
		// マネージャを退避
		currentFormation		= inTeanManager.GetTeamByType( TeamController.TEAM_TYPE.FRIEND ).CurrentFormation;
		timeStopManager			= inTimeStopManager;
		cameraManager			= inCameraManager;
		guiManager				= inGuiManager;
		charAtlasManager        = inCharAtlasManager;

		// メンバ初期化
		wait					= 0f;
		charMask				= 0;
		tmpChar					= null;
		touchEnable				= false;
		onTriggerAction			= false;
		onTriggerSoulArts		= false;
		onTriggerLockOn			= false;

		// Each case pairs its starting step with the first body text index that follows its title:
		// 1 after title 0, 14 after 13, and 35 after 34. The default case returns before any GUI
		// is loaded and leaves proc at END, so ProjectUpdate then does nothing.
		switch ( tutorialNo )
		{
			// 1戦目
			case UserData.TutorialData.TD_1stBattle:
			{
				// プロセス開始
				proc			= Proc.AUTOATTACK_01;
				textIndex		= 1;

				// 敵ゲージ補正
				foreach ( CharController enemy in inTeanManager.GetTeamByType( TeamController.TEAM_TYPE.ENEMY ).CharList )
				{
					// Applies -100 to every enemy's drop gauge rate in the first battle; in the
					// second battle CHAIN_01 instead adds 1 to the target formation's enemies.
					enemy.AddDropGaugeRate( -100f );
				}

				// 味方魂芸禁止
				foreach ( CharController friend in currentFormation.CharList )
				{
					// Soul arts stay deselected for the whole first battle; only CHAIN_20 in the
					// second battle turns them back on.
					friend.SoulArts.IsSelected	= false;
					friend.DelayTime = 2f;
				}

				break;
			}

			// 2戦目
			case UserData.TutorialData.TD_2ndBattle:
			{
				// プロセス開始
				proc			= Proc.CHAIN_01;
				textIndex		= 14;

				// 味方魂芸禁止、クールタイムをちょっと減らす、AIはじめの待機に余裕をもたせる
				foreach ( CharController friend in currentFormation.CharList )
				{
					friend.SoulArts.IsSelected						= false;
					friend.ActionSkill.CoolDownInitialRate			= 0.1f;
					// Raises DelayTime to at least 5 and keeps any larger value. For example, 3
					// becomes 5 and 7 stays 7.
					friend.DelayTime								= Mathf.Max( 5f, friend.DelayTime );
				}

				break;
			}

			// 3戦目
			case UserData.TutorialData.TD_3rdBattle:
			{
				// プロセス開始
				proc			= Proc.BREAK_01;
				textIndex		= 35;

				// 味方AIはじめの待機に余裕をもたせる
				foreach ( CharController friend in currentFormation.CharList )
				{
					friend.DelayTime	= Mathf.Max( 5f, friend.DelayTime );
				}

				// ボスのクールダウン初期値を固定
				foreach ( CharController enemy in inTeanManager.GetTeamByType( TeamController.TEAM_TYPE.ENEMY ).CharList )
				{
					// Only the enemy whose Id matches CHARID_BOSS gets the fixed, non-random
					// initial cooldown.
					if ( enemy.Id == CHARID_BOSS )
					{
						enemy.ActionSkill.CoolDownInitialRate	= 0.05f;
						enemy.ActionSkill.CoolDownInitialRandom = false;
					}
				}

				break;
			}

			// チュートリアル中ではない
			default:
			{
				proc		= Proc.END;
				return;
			}
		}

		// リソース読み込み
		guiRoot							= AssetUtil.InstantiateAssetBundle( "GUI_Tutorial_CharBattle", null );
		// The z offset below is applied after SetChildObject, so it is taken from the local
		// position under that parent.
		guiManager.SetChildObject( guiRoot );
		Vector3 pos						= guiRoot.transform.localPosition;
		pos.z							-= 10f;
		guiRoot.transform.localPosition = pos;
		// This collider stays as loaded here; the first step of each battle turns it on.
		collisionMask					= guiRoot.GetComponent< BoxCollider >();
		infoWin							= guiRoot.transform.Find( "Window_info" ).gameObject;
		infoWinText						= ProjectUtil.GetComponentFromObj< UILabel >( infoWin, "txt_window_info" );
		infoWinTouch					= ProjectUtil.GetComponentFromObj< UILabel >( infoWin, "txt_touch" );
		infoWinTitle					= ProjectUtil.GetComponentFromObj< UILabel >( infoWin.transform.Find( "tutorial_Title" ), "txt_Title" );
		// Every overlay piece starts hidden, and the steps show each one when its explanation
		// comes up.
		infoWin.SetActive( false );
		infoWinBasePos					= infoWin.gameObject.transform.localPosition;
		infoSuccess						= guiRoot.transform.Find( "tutorial_success").gameObject;
		infoSuccess.SetActive(false);
		arrowIcon						= guiRoot.transform.Find( "img_yajirushi" ).gameObject;
		arrowIcon.SetActive( false );
		actFrame01						= guiRoot.transform.Find( "Act_frame01" ).gameObject;		// キャラ一覧（アクティブ化でStopやFinishintargetをframeに知らせていく）
		actFrame01.SetActive( false );
		actFrame02						= guiRoot.transform.Find( "Act_frame02" ).gameObject;		// 右のList（魂芸）
		actFrame02.SetActive( false );
		actFrame03						= guiRoot.transform.Find( "Act_frame03" ).gameObject;		// 右のList（奥義）
		actFrame03.SetActive( false );
		actFrame04						= guiRoot.transform.Find( "Act_frame04" ).gameObject;		// HPブレイク
		actFrame04.SetActive( false );
		actFrame05						= guiRoot.transform.Find( "Collision02" ).gameObject;		// ロックオン
		// Clicking Collision02 sets onTriggerLockOn through ClickHandler01; BREAK_08 waits for
		// that flag.
		UIEventTrigger triggers			= actFrame05.AddComponent< UIEventTrigger >();
		if ( triggers != null )
		{
			EventDelegate.Add( triggers.onClick, ClickHandler01 );
		}
		// Parks the lock-on target at y 10000, the same value SetActiveMask01 uses to hide mask01.
		// BREAK_07 later moves it onto the boss HUD.
		actFrame05.transform.localPosition	= new Vector3( actFrame05.transform.localPosition.x, 10000f, actFrame05.transform.localPosition.z );

		mask01							= guiRoot.transform.Find( "Collision01" ).gameObject;
		UIEventTrigger trigger			= mask01.AddComponent< UIEventTrigger >();
		if ( trigger != null )
		{
			// These handlers drive the action skill touch. SOULARTS_01 swaps them for the soul
			// arts pair.
			EventDelegate.Add( trigger.onPress, PressHandler01 );
			EventDelegate.Add( trigger.onRelease, ReleaseHandler01 );
		}
		mask01TouchRoot					= mask01.transform.Find( "TouchAnime_Null" );
		// The base position must be saved before SetActiveMask01 runs below, because hiding
		// overwrites y with 10000.
		mask01BasePos					= mask01.transform.localPosition;
		SetActiveMask01( false ); 

		// 操作シンボル
		actionArrow						= mask01.transform.Find( "img_yajirushi01" ).gameObject;
		actionArrow.SetActive( false );
		soulArtsArrow					= mask01.transform.Find( "img_yajirushi02" ).gameObject;
		soulArtsArrow.SetActive( false );

		// タップ演出
		Transform touchParent			= guiRoot.transform.Find( "TouchAnime" );
		touchParent.gameObject.SetActive( false );
		soulArtsInfo					= ProjectUtil.GetComponentFromObj< NGUIAEImage >( touchParent, "touch_soularts" );
		soulArtsInfo.gameObject.SetActive( false );
		// The press handlers move these effects under mask01TouchRoot before playing them.
		cancelInfo						= ProjectUtil.GetComponentFromObj< NGUIAEImage >( touchParent, "touch_cancel" );
		cancelInfo.gameObject.SetActive( false );

		// テキスト
		textData						= guiRoot.GetComponent< CharBattleTutorialText >();
		// A mismatch is only logged and initialization goes on. The highest index the steps read
		// is 46, the last entry of a 47-entry array.
		if ( textData.Text.Length != TEXT_COUNT )
		{
			Debug.LogError( "テキストの数が一致しません(CharBattleTutorialManager.cs)" );
		}

		// チュートリアル表示開始
		guiRoot.SetActive( true );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void	ProjectUpdate( float deltaTime )
	{
		// タップ状態チェック
		bool tap		= InputManager.GetAnyTouchDown();

		// 開始前待機
		wait			= Mathf.Max( 0f, wait - deltaTime );

		// プロセス進行
		switch ( proc )
		{
			//-----------------------------------
			// AUTOATTACK
			//-----------------------------------
			case Proc.AUTOATTACK_01:
			{
				// コライダを有効化
				collisionMask.enabled		= true;

				// 終了判定
				if ( currentFormation.FormState == FormationController.FORMATION_STATE.BATTLE )
				{
					// STOP
					infoWin.SetActive( true );
					// Title Text[0] for the first battle; the body starts at Text[1].
					infoWinTitle.text		= textData.Text[0];
					infoWinText.text		= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			// Both steps only advance the text on a tap; proc++ then leads to AUTOATTACK_03 or
			// AUTOATTACK_07 respectively.
			case Proc.AUTOATTACK_02:
			case Proc.AUTOATTACK_06:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.AUTOATTACK_03:
			{
				if ( tap )
				{
					// STOP
					infoWinTouch.gameObject.SetActive( false );
					timeStopManager.SetGameStop( false );

					// 味方キャラのオートアタック状態の確認( 全部のキャラが行うまで監視 )
					charMask			= 0;

					// 主人公だけマーク
					int charIndex		= GetCharIndexById( CHARID_PROTAGONIST, currentFormation );
					// If the protagonist is missing, GetCharIndexById returns 0 and the first
					// character is used.
					tmpChar				= currentFormation.CharList[charIndex];

					// マスク位置は主人公のとこだけ
					mask01.transform.localPosition = mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.AUTOATTACK_04:
			{
				// Bits stay set once set, so the characters do not need to be auto attacking in
				// the same frame, only each at some point.
				for ( int i = 0; i < currentFormation.CharList.Count; i++ )
				{
					if ( ( charMask & ( 1 << i ) ) == 0 )
					{
						CharController chara	= currentFormation.CharList[i];
						if ( chara.IsAutoAttackNow() )
						{
							// The & 0x1F keeps the shift count within 0..31.
							charMask			|= ( 1 << ( i & 0x1F ) );	// intでも32ビット使い切らないのはShiftはオーバーフローしたらおかしなことになるため
						}
					}
				}

				// 全キャラがオートアタック中の時
				if ( charMask == (int)Mathf.Pow( 2f, currentFormation.CharList.Count ) - 1 )
				{
					// 少し待つ
					wait				= 1f;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.AUTOATTACK_05:
			{
				// 条件成立から少しだけ待機してからポップアップし、STOP
				if ( wait <= 0f )
				{
					infoWinText.text			= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.AUTOATTACK_07:
			{
				if ( tap )
				{
					// 終了
					infoWin.SetActive( false );
					timeStopManager.SetGameStop( false );

					// アクションスキルの操作説明を始める
					wait				= 1f;

					// 次のプロセスへ
					proc				= Proc.ACTIONSKILL_01;
				}
				break;
			}

			//-----------------------------------
			// ACTIONSKILL
			//-----------------------------------
			case Proc.ACTIONSKILL_01:
			{
				// 少しだけ待つ
				if ( wait <= 0f )
				{
					// アクションスキルが発動するまで監視
					if ( tmpChar.ActionSkill.CanAction( false ) )
					{
						// STOP
						textIndex					= 6;
						infoWin.SetActive( true );
						infoWinTitle.text			= textData.Text[5];
						infoWinText.text			= textData.Text[textIndex++];
						infoWinTouch.gameObject.SetActive( true );
						timeStopManager.SetGameStop( true );

						// 次のプロセスへ
						proc++;
					}
				}
				break;
			}
			case Proc.ACTIONSKILL_02:
			{
				if ( tap )
				{
					// 次のテキストにタッチさせる
					infoWinText.text				= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					 SetActiveMask01( true );
					actionArrow.transform.SetParent( mask01TouchRoot, false );
					actionArrow.SetActive( true );
					touchEnable						= true;
					// Cleared so that a release from before this step cannot finish ACTIONSKILL_03
					// at once.
					onTriggerAction					= false;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.ACTIONSKILL_03:
			{
				// タブしたら読むを進める
				if ( onTriggerAction )
				{
					// 解除
					infoWin.SetActive( false );
					SetActiveMask01( false );
					actionArrow.SetActive( false );
					timeStopManager.SetGameStop( false );
					// The action is started by the tutorial only after play resumes; the wait of
					// 1.5 then delays the success popup in ACTIONSKILL_04.
					tmpChar.StartAction( false );
					touchEnable						= false;
					wait							= 1.5f;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.ACTIONSKILL_04:
			{
				if ( wait <= 0f )
				{
					// STOP
					infoWin.SetActive( true );
					infoWinText.text				= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					infoSuccess.SetActive(true);
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.ACTIONSKILL_05:
			{
				if ( tap )
				{
					infoWinText.text				= textData.Text[textIndex++];
					infoSuccess.SetActive(false);

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.ACTIONSKILL_06:
			{
				// ダメージの数値にタッチさせる
				if ( tap )
				{
					// 次のテキストにタッチさせる
					infoWinText.text				= textData.Text[textIndex++];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.ACTIONSKILL_07:
			{
				// スキルに対する「！」でストップ時間を延ばそう
				if ( tap )
				{
					// Sets textIndex to 12 without incrementing it; SUMMARY1_01 only closes the
					// window, so Text[12] is the last body text of the first battle.
					textIndex						= 12;
					infoWinTitle.text				= textData.Text[11];
					infoWinText.text				= textData.Text[textIndex];

					// 次のプロセスへ
					proc							= Proc.SUMMARY1_01;
				}
				break;
			}

			//-----------------------------------
			// SUMMARY1
			//-----------------------------------
			case Proc.SUMMARY1_01:
			{
				if ( tap )
				{
					// 戦闘開始
					infoWin.SetActive( false );
					timeStopManager.SetGameStop( false );
					infoWin.SetActive( false );
					// The first battle ends here with the whole overlay hidden.
					guiRoot.SetActive( false );

					// 次のプロセスへ
					proc						= Proc.END;
				}
				break;
			}

			//-----------------------------------
			// CHAIN
			//-----------------------------------
			case Proc.CHAIN_01:
			{
				// コライダを有効化
				collisionMask.enabled		= true;

				// 終了判定
				if ( currentFormation.FormState == FormationController.FORMATION_STATE.BATTLE )
				{
					// STOP
					infoWin.SetActive( true );
					// Title Text[13]; the body starts at Text[14], as set in Initialize.
					infoWinTitle.text		= textData.Text[13];
					infoWinText.text		= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 分かりやすいようにスキルのクールダウン強制解除
					foreach ( CharController friend in currentFormation.CharList )
					{
						// Called with true on every friend before the action skill walkthrough.
						friend.BuffClear( true );
					}

					// 敵のゲージを増やしておく
					foreach ( CharController enemy in currentFormation.TargetForm.CharList )
					{
						// Uses the target formation of the friend formation rather than the enemy
						// team from Initialize.
						enemy.AddDropGaugeRate( 1f );
					}

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_02:
			case Proc.CHAIN_03:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_05:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// STOP
					infoWinTouch.gameObject.SetActive( false );
					timeStopManager.SetGameStop( false );

					// 主人公だけ操作させる
					int charIndex				= GetCharIndexById( CHARID_PROTAGONIST, currentFormation );
					tmpChar						= currentFormation.CharList[charIndex];

					// マスク位置は主人公のとこだけ
					mask01.transform.localPosition	= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			// Shared by the three action skill rounds: CHAIN_06 for the protagonist, CHAIN_09
			// after CHAIN_08 switches to CHARID_ARTHUR, and CHAIN_14 after CHAIN_13 switches to
			// CHARID_MARINCA. The mask x was already set by the step that chose tmpChar.
			case Proc.CHAIN_06:
			case Proc.CHAIN_09:
			case Proc.CHAIN_14:
			{
				// アクションスキルが発動したら
				if ( tmpChar.ActionSkill.CanAction( false ) )
				{
					// STOP
					SetActiveMask01( true );
					actionArrow.transform.SetParent( mask01TouchRoot, false );
					actionArrow.SetActive( true );
					touchEnable							= true;
					onTriggerAction						= false;
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_07:
			case Proc.CHAIN_10:
			case Proc.CHAIN_15:
			{
				// タブしたら
				if ( onTriggerAction )
				{
					// 解除
					infoWin.SetActive( false );
					SetActiveMask01( false );
					actionArrow.SetActive( false );
					timeStopManager.SetGameStop( false );
					tmpChar.StartAction( false );
					touchEnable							= false;
					wait								= 1f;
					// The last round waits 1.5 instead of 1. Each wait is consumed by the step
					// right after: CHAIN_08, CHAIN_11 or CHAIN_16.
					if ( proc == Proc.CHAIN_15 )
					{
						wait							= 1.5f;
					}

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_08:
			{
				// ルークのアクションスキル終わり
				if ( wait <= 0f )
				{
					// 続きのテキスト表示
					infoWin.SetActive( true );
					infoWinText.text			= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					timeStopManager.SetGameStop( false );

					// ルークをマーク
					int charIndex				= GetCharIndexById( CHARID_ARTHUR, currentFormation );
					tmpChar						= currentFormation.CharList[charIndex];

					// マスク位置はルークのとこだけ
					mask01.transform.localPosition	= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_11:
			case Proc.CHAIN_16:
			{
				//--------------------------------------------------------------
				// ブレイク演出後の「チャージを与えました」と含めてチェイン説明
				//--------------------------------------------------------------
				if ( wait <= 0f )
				{
					// The window is moved to Vector3.zero here, and the success image is shifted
					// by -infoWinBasePos. CHAIN_12/17 adds the offset back, and CHAIN_13/19
					// restore the window, so each subtraction has exactly one matching addition.
					infoWin.gameObject.transform.localPosition	= Vector3.zero;
					infoWin.SetActive( true );
					infoWinText.text				= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					infoSuccess.transform.localPosition	-= infoWinBasePos;
					infoSuccess.SetActive(true);

					actFrame01.SetActive( true );
					timeStopManager.SetGameStop( true );
					// The chain display stays paused, together with the game, until CHAIN_13 or
					// CHAIN_19 releases it.
					guiManager.SetPauseChainDisp( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_12:
			case Proc.CHAIN_17:
			{
				if ( tap )
				{
					infoWinText.text						= textData.Text[textIndex++];
					infoSuccess.transform.localPosition		+= infoWinBasePos;
					infoSuccess.SetActive(false);
					
					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_13:
			{
				if ( tap )
				{
					infoWin.gameObject.transform.localPosition	= infoWinBasePos;
					infoWinText.text					= textData.Text[textIndex++];
					actFrame01.SetActive( false );
					timeStopManager.SetGameStop( false );
					guiManager.SetPauseChainDisp( false );

					// マリンカをマーク
					int charIndex						= GetCharIndexById( CHARID_MARINCA, currentFormation );
					tmpChar								= currentFormation.CharList[charIndex];

					// マスク位置はマリンカのとこだけ
					mask01.transform.localPosition	= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			// Reached from CHAIN_17 by proc++, since CHAIN_18 has no value. It only closes the
			// popup and shows no text.
			case Proc.CHAIN_19:
			{
				// テキストタッチ
				if ( tap )
				{
					// STOP解除
					infoWin.gameObject.transform.localPosition	= infoWinBasePos;
					infoWin.SetActive( false );
					actFrame01.SetActive( false );
					timeStopManager.SetGameStop( false );
					guiManager.SetPauseChainDisp( false );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.CHAIN_20:
			{
				// バトル終了監視(戦闘待機状態になったら、これより下のチュートリアルに移る)
				if ( currentFormation.FormState != FormationController.FORMATION_STATE.BATTLE )
				{
					// 次のプロセスへ
					textIndex			= 25;
					proc				= Proc.SOULARTS_01;

					// 味方の魂芸解禁
					for ( int i = 0; i < currentFormation.CharList.Count; i++ )
					{
						// Re-enables soul arts only for characters whose SoulArts is not a
						// DummyArtsSkill.
						if ( currentFormation.CharList[ i ].SoulArts as DummyArtsSkill == null )
						{
							currentFormation.CharList[ i ].SoulArts.IsSelected	= true;
						}
					}
				}
				break;
			}


			//-----------------------------------
			// SOULARTS
			//-----------------------------------
			case Proc.SOULARTS_01:
			{
				// コライダを有効化
				collisionMask.enabled		= true;

				// 終了判定
				if ( currentFormation.FormState == FormationController.FORMATION_STATE.BATTLE )
				{
					// STOP
					infoWin.SetActive( true );
					infoWinTitle.text		= textData.Text[24];
					infoWinText.text		= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 分かりやすいようにスキルのクールダウン強制解除
					foreach ( CharController friend in currentFormation.CharList )
					{
						friend.BuffClear( true );
					}

					// マスクのプッシュ＆リリースイベントを切り替え
					UIEventTrigger trigger	= mask01.GetComponent< UIEventTrigger >();
					if ( trigger != null )
					{
						EventDelegate.Remove( trigger.onPress, PressHandler01 );
						EventDelegate.Remove( trigger.onRelease, ReleaseHandler01 );

						EventDelegate.Add( trigger.onPress, PressHandler03 );
						EventDelegate.Add( trigger.onRelease, ReleaseHandler02 );
					}

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_02:
			case Proc.SOULARTS_17:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_03:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 魂芸のframe表示
					actFrame02.SetActive( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_06:	// SOULARTS_05は廃止
			{
				if ( tap )
				{
					// 終了
					infoWin.SetActive( false );
					actFrame02.SetActive( false );
					timeStopManager.SetGameStop( false );

					// 魂芸キャラを操作させる
					int charIndex				= GetCharIndexById( CHARID_PROTAGONIST, currentFormation );
					tmpChar						= currentFormation.CharList[charIndex];

					// マスク位置
					mask01.transform.localPosition	= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_08:
			{
				// 魂芸を使えるようになったら
				if ( tmpChar.SoulArts.CanSkill( false ) )
				{
					infoWin.SetActive( true );
					infoWinText.text			= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					actFrame03.SetActive( true );			// 右のList（奥義）無効化演出
					timeStopManager.SetGameStop( true );	// モーションも止まるんだ・・

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_10:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 右のList（奥義）無効化演出
					actFrame03.SetActive( false );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_11:
			{
				// タブしたら読むを進める
				if ( tap )
				{
					// 解除
					infoWinText.text				= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					SetActiveMask01( true );
					// Both arrows are moved under the mask, but only the action arrow is shown;
					// PressHandler03 swaps to the soul arts arrow while the finger is down.
					actionArrow.transform.SetParent( mask01TouchRoot, false );							// どちらも表示はしておく
					soulArtsArrow.transform.SetParent( mask01TouchRoot, false );						// どちらも表示はしておく
					actionArrow.SetActive( true );														// どちらも表示はしておく
					touchEnable						= true;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_12:
			{
				// 魂芸を発動したら
				if ( onTriggerSoulArts )
				{
					infoWin.SetActive( false );
					SetActiveMask01( false );
					timeStopManager.SetGameStop( false );
					touchEnable						= false;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_13:
			{
				// STOP解除
				tmpChar.StartSoulArts();
				
				// 次のプロセスへ
				proc++;
				break;
			}
			case Proc.SOULARTS_14:
			{
				// 魂芸が終わったら
				if ( tmpChar.SoulArts.IsFinish )
				{
					// ダメージ数値を見せるとともに少し遅らせて演出開始
					infoSuccess.SetActive(true);
				
					// 数値のタップ演出のタイミングをややずらす
					wait					= 0.2f;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_15:
			{
				// 数値のタップ演出のタイミングをややずらす
				if ( wait <= 0f )
				{
					infoWin.SetActive( true );
					infoWinText.text			= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_16:
			{
				if ( tap )
				{
					infoWinText.text			= textData.Text[textIndex++];
					infoSuccess.SetActive(false);

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.SOULARTS_18:
			{
				if ( tap )
				{
					// STOP解除
					infoWin.SetActive( false );
					timeStopManager.SetGameStop( false );
					// The second battle ends here with the whole overlay hidden.
					guiRoot.SetActive( false );

					// 次のプロセスへ
					proc				= Proc.END;
				}
				break;
			}

			//-----------------------------------
			// BREAK
			//-----------------------------------
			case Proc.BREAK_01:
			{
				// コライダを有効化
				collisionMask.enabled		= true;

				// 終了判定
				if ( currentFormation.FormState == FormationController.FORMATION_STATE.BATTLE )
				{
					// STOP
					infoWin.SetActive( true );
					// Title Text[34]; the body starts at Text[35], as set in Initialize.
					infoWinTitle.text		= textData.Text[34];
					infoWinText.text		= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 分かりやすいようにスキルのクールダウン強制解除
					foreach ( CharController friend in currentFormation.CharList )
					{
						friend.BuffClear( true );
					}

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_02:
			case Proc.BREAK_06:
			case Proc.BREAK_16:
			{
				if ( tap )
				{
					// 次のテキスト表示
					infoWinText.text			= textData.Text[textIndex++];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_03:
			{
				// 演出させるために魂芸が来るまで待つ処理は入れない
				if ( tap )
				{
					// STOP
					infoWin.SetActive( false );
					infoWinTouch.gameObject.SetActive( false );
					timeStopManager.SetGameStop( false );

					// ボスを待つ
					int charIndex				= GetCharIndexById( CHARID_BOSS, currentFormation.TargetForm );
					tmpChar						= currentFormation.TargetForm.CharList[charIndex];

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_04:
			{
				// ボスのアクションスキルが発動するまで処理(モーションが重なるのを回避する為、待機を0にしておく)
				tmpChar.ActionSkill.AiWait		= 0f;
				if ( tmpChar.ActionSkill.IsActionNow )
				{
					// 先頭を少し遅らせて演出
					wait						= 0.5f;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_05:
			{
				// 演出開始
				if ( wait <= 0f )
				{
					// HPブレイクの説明
					infoWin.gameObject.transform.localPosition = Vector3.zero;
					infoWin.SetActive( true );
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );

					// 演出
					actFrame04.transform.position		= tmpChar.GuiHud.transform.position;
					actFrame04.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_07:
			{
				// 条件を満たしたら
				if ( tap )
				{
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					actFrame04.SetActive( false );

					// ロックオンを指示
					Vector3 pos							= tmpChar.GuiHud.transform.position;
					// Keeps the lock-on target's own z and takes only x and y from the HUD; this
					// replaces the y 10000 set in Initialize.
					pos.z								= actFrame05.transform.position.z;
					actFrame05.transform.position		= pos;
					actFrame05.transform.localScale		= tmpChar.GuiHud.transform.localScale;
					// Cleared so that only a click after this point completes BREAK_08.
					onTriggerLockOn						= false;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_08:
			{
				if ( onTriggerLockOn )
				{
					// 解除
					infoWin.SetActive( false );
					actFrame05.SetActive( false );
					timeStopManager.SetGameStop( false );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_09:
			{
				// ロックオン
				guiManager.SetTouchedUnit( tmpChar );

				// HPブレイクまで少し遅らせて演出
				wait								= 0.5f;

				// 次のプロセスへ
				proc++;
				break;
			}
			case Proc.BREAK_10:
			{
				// 条件を満たしたら
				if ( wait <= 0f )
				{
					infoWin.SetActive( true );
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					// Same offset pairing as in CHAIN_11: BREAK_11 adds infoWinBasePos back.
					infoSuccess.transform.localPosition	-= infoWinBasePos;
					infoSuccess.SetActive( true );
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_11:
			{
				// 条件を満たしたら
				if ( tap )
				{
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					infoSuccess.transform.localPosition	+= infoWinBasePos;
					infoSuccess.SetActive( false );
					timeStopManager.SetGameStop( false );

					// 主人公に行動させる
					int charIndex						= GetCharIndexById( CHARID_PROTAGONIST, currentFormation );
					tmpChar								= currentFormation.CharList[charIndex];

					// マスク位置
					mask01.transform.localPosition	= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			// Three action skill rounds: the protagonist (set in BREAK_11), CHARID_ARTHUR (set in
			// BREAK_17) and CHARID_MARINCA (set in BREAK_20). Each round's wait of 1.5 is consumed
			// by BREAK_14, BREAK_20 and BREAK_23.
			case Proc.BREAK_12:
			case Proc.BREAK_18:
			case Proc.BREAK_21:
			{
				// アクションスキルが発動したら
				if ( tmpChar.ActionSkill.CanAction( false ) )
				{
					infoWin.SetActive( true );
					SetActiveMask01( true );
					actionArrow.transform.SetParent( mask01TouchRoot, false );
					actionArrow.SetActive( true );
					touchEnable							= true;
					onTriggerAction						= false;
					timeStopManager.SetGameStop( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_13:
			case Proc.BREAK_19:
			case Proc.BREAK_22:
			{
				// タブしたら続きを待つ処理
				if ( onTriggerAction )
				{
					// 解除
					infoWin.SetActive( false );
					SetActiveMask01( false );
					actionArrow.SetActive( false );
					timeStopManager.SetGameStop( false );
					tmpChar.StartAction( false );
					touchEnable							= false;
					wait								= 1.5f;

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_14:
			{
				if ( wait <= 0f )
				{
					// 続きのテキスト表示
					infoWin.gameObject.transform.localPosition = infoWinBasePos;
					infoWin.SetActive( true );
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					infoSuccess.SetActive( true );
					timeStopManager.SetGameStop( true );

					// ボスをマーク
					int charIndex						= GetCharIndexById( CHARID_BOSS, currentFormation.TargetForm );
					tmpChar								= currentFormation.TargetForm.CharList[charIndex];
					// Pauses the boss HUD's break display while the boss is tmpChar. BREAK_17
					// unpauses it through the same reference before tmpChar is reassigned.
					tmpChar.GuiHud.SetPauseBreakDisp( true );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_15:
			{
				if ( tap )
				{
					infoWinText.text					= textData.Text[textIndex++];
					infoSuccess.SetActive( false );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_17:
			{
				if ( tap )
				{
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( false );
					timeStopManager.SetGameStop( false );
					tmpChar.GuiHud.SetPauseBreakDisp( false );

					// ルークに行動させる
					int charIndex						= GetCharIndexById( CHARID_ARTHUR, currentFormation );
					tmpChar								= currentFormation.CharList[charIndex];

					// マスク位置
					mask01.transform.localPosition		= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_20:
			{
				// HPブレイク説明のお礼の後
				if ( wait <= 0f )
				{
					// マリンカに行動させる
					int charIndex						= GetCharIndexById( CHARID_MARINCA, currentFormation );
					tmpChar								= currentFormation.CharList[charIndex];

					// マスク位置
					mask01.transform.localPosition		= mask01BasePos + new Vector3( guiManager.CharButtonOffsetX * charIndex, 10000f, 0f );

					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_23:
			{
				if ( wait <= 0f )
				{
					// 説明
					infoWin.SetActive( true );
					infoWinText.text					= textData.Text[textIndex++];
					infoWinTouch.gameObject.SetActive( true );
					timeStopManager.SetGameStop( true );


					// 次のプロセスへ
					proc++;
				}
				break;
			}
			case Proc.BREAK_24:
			{
				// 条件を満たしたら
				if ( tap )
				{
					// 戦闘開始
					infoWin.SetActive( false );
					timeStopManager.SetGameStop( false );
					// The third battle ends here with the whole overlay hidden.
					guiRoot.SetActive( false );

					// 次のプロセスへ
					proc				= Proc.END;
				}
				break;
			}
		}
	}

	/// <summary>
	/// IDをもちいてフォーメーション内のキャラインデックスを取得
	/// </summary>
	private int	GetCharIndexById( int inId, FormationController inForm )
	{
		// IDが一致するインデックスを返す
		for ( int i = 0; i < inForm.CharList.Count; i++ )
		{
			// Linear scan that returns the first matching index. When nothing matches it logs an
			// error and returns 0, so the caller goes on with the first character of that
			// formation.
			if ( inForm.CharList[ i ].Id == inId )
			{
				return i;
			}
		}

		// なかったので怒られる
		Debug.LogError( "CharBattleTutorialManager.cs: 指定キャラが含まれていません: " + inId );
		return 0;
	}

	/// <summary>
	/// プッシュイベント
	/// </summary>
	private void	PressHandler01()
	{
		// Clears both flags on every press, so only a release that follows this press can set one.
		onTriggerAction		= false;
		onTriggerSoulArts	= false;

		if ( touchEnable )
		{
			cancelInfo.transform.SetParent( mask01TouchRoot, false );
			cancelInfo.Play();
		}
	}

	/// <summary>
	/// クリックイベント(ロックオン)
	/// </summary>
	private void	ClickHandler01()
	{
		// Sets the flag even when touchEnable is false; BREAK_07 clears it before waiting.
		onTriggerLockOn		= true;
	}

	/// <summary>
	/// リリースイベント
	/// </summary>
	private void	ReleaseHandler01()
	{
		if ( touchEnable )
		{
			// A tap or any flick except to the left counts as using the action skill; a left flick
			// leaves the flag false, so the step keeps waiting.
			if ( InputManager.CheckFlick( Vector2.left ) == false )
			{
				onTriggerAction		= true;
			}
			cancelInfo.Stop();
		}
	}

	/// <summary>
	/// プッシュイベント3(魂芸)
	/// </summary>
	private void	PressHandler03()
	{
		onTriggerAction		= false;
		onTriggerSoulArts	= false;

		if ( touchEnable )
		{
			soulArtsInfo.transform.SetParent( mask01TouchRoot, false );
			soulArtsInfo.Play();
			// Swaps to the soul arts arrow while the finger is held down.
			actionArrow.SetActive( false );
			soulArtsArrow.SetActive( true );
		}
	}

	/// <summary>
	/// リリースイベント2(魂芸)
	/// </summary>
	private void	ReleaseHandler02()
	{
		if ( touchEnable )
		{
			// Only an upward flick counts. Anything else restores the action arrow below so the
			// player can try again.
			if ( InputManager.CheckFlick( Vector2.up ) )
			{
				onTriggerSoulArts		= true;
			}
			soulArtsInfo.Stop();
			soulArtsArrow.SetActive( false );

			if ( !onTriggerSoulArts )
			{
				actionArrow.SetActive( true );
			}
		}
	}

	/// <summary>
	/// マスクの表示切替
	/// </summary>
	private void	SetActiveMask01( bool inSw )
	{
		Vector3 vec						= mask01.transform.localPosition;
		// Changes only y, so the x chosen for the current character stays. Shown uses the saved
		// base y, and hidden uses 10000.
		vec.y							= inSw ? mask01BasePos.y : 10000f;
		mask01.transform.localPosition	= vec;
	}
}
