/*
 * Runs one unit's death pause as a small state machine: Start freezes game time, hides the toggle
 * button and, for friendly hero characters other than HERO_VC, turns on the negative camera
 * filter. ProjectUpdate then plays the death cut-in and voice for characters and waits until the
 * GUI reports the death animation over before releasing game time and the filter. IsFinish lets
 * the owning manager drop the controller once it reaches FINISH. Until Start is called the
 * controller stays in STAY, where ProjectUpdate does nothing.
 */
using UnityEngine;


/// <summary>
/// 死亡時の時間停止制御クラス
/// </summary>
public class DeathTimeStopController
{
	/// <summary>
	/// States advance STAY, MOTION, DOING, FINISH in that order and never go back.
	/// </summary>
	public enum DEATH_TIME_STOP_STATE
	{
		STAY,		// 未動作
		MOTION,		// プレイヤーのみ動作している状態
		DOING,		// カットインやエフェクトを待つ状態
		FINISH,		// 終了
	};
	private DEATH_TIME_STOP_STATE state;	// 動作ステータス

	private UnitBase		unit;			// 停止させたユニット
	/// <summary>
	/// Stays 0 for every unit, since only the character branch assigns it and it assigns 0.
	/// </summary>
	private int				motionTime;		// アニメーションを開始するまでの時間

	private int				motionCount;	// アニメーションの経過時間

	protected	GameManager				gameManager;			// ゲームそのものを制御するクラス
	private		TimeStopManager			timeStopManager;		// ゲーム時間制御クラス
	private		CharBattleGUIManager	charBattleGUIManager;	// UIの制御クラス
	private		CC_Negative				negativeFilter;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DeathTimeStopController(
		UnitBase				inUnit,
		GameManager				inGameManager,
		TimeStopManager			inTimeStopManager,
		CharBattleGUIManager	inCharBattleGUIManager,
		CC_Negative				inNegativeFilter )
	{
		this.state = DEATH_TIME_STOP_STATE.STAY;

		this.unit = inUnit;
		if (this.unit is CharController)
		{	// キャラの場合は、動き出すまでの時間をおく
			this.motionTime = 0;
		}

		this.gameManager = inGameManager;
		this.timeStopManager = inTimeStopManager;
		this.charBattleGUIManager = inCharBattleGUIManager;
		this.negativeFilter = inNegativeFilter;
	}


	/// <summary>
	/// アップデート処理
	/// </summary>
	public void ProjectUpdate()
	{
		switch( state )
		{
		case DEATH_TIME_STOP_STATE.STAY:
			break;

		case DEATH_TIME_STOP_STATE.MOTION:
			// motionCount is only set from motionTime in Start, so this passes on the first update
			// after Start. Non-character units skip the cut-in and go straight to DOING.
			if (motionCount <= 0)
			{
				if (unit is CharController)
				{	// カットイン再生
					CharController charController = (CharController)unit;

					charBattleGUIManager.StartDeathCutin(charController);
					charController.PlayVoice(VOICE_TYPE.DOWN01 );
				}
				state = DEATH_TIME_STOP_STATE.DOING;
			}
			break;

		case DEATH_TIME_STOP_STATE.DOING:
			// Game time stays stopped until the GUI's death animation ends.
			if (charBattleGUIManager.IsPlayingDeathAnime() == false)
			{
				timeStopManager.SetGameStop(false);
				// The toggle button returns only while the game is still playing, so it stays
				// hidden if the battle ended meanwhile.
				if(gameManager.GameState == GameManager.GAME_STATUS.PLAYING )
				{
					charBattleGUIManager.ActiveToggleButton(true);
				}
				// Turned off unconditionally, also for units that never enabled it.
				negativeFilter.enabled = false;
				state = DEATH_TIME_STOP_STATE.FINISH;
			}
			break;

		case DEATH_TIME_STOP_STATE.FINISH:
			break;
		}
	}


	/// <summary>
	/// カウント処理
	/// </summary>
	public void DoCount()
	{
	}


	/// <summary>
	/// 硬直開始
	/// </summary>
	public void Start()
	{
		motionCount = this.motionTime;
		timeStopManager.SetGameStop(true);

		if (unit.BelongTeam.TeamType == TeamController.TEAM_TYPE.FRIEND)
		{
			if (unit is CharController)
			{
				CharController charController = (CharController)unit;
				if (charController.CharType.IsHeroType()
					&& charController.CharType != CharController.CHAR_TYPE.HERO_VC)
				{
					negativeFilter.enabled = true;
				}
			}
		}

		// Touch is enabled while game time is stopped.
		charBattleGUIManager.SetTouchEnable( true );
		charBattleGUIManager.ActiveToggleButton(false);
		state = DEATH_TIME_STOP_STATE.MOTION;
	}


	/// <summary>
	/// 終了判定
	/// </summary>
	/// <returns>終了していたら true</returns>
	public bool IsFinish()
	{
		return state == DEATH_TIME_STOP_STATE.FINISH;
	}
}
