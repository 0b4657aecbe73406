/*
 * Toggles the system pause from a button. A press on the button, the back button, or the GUI's
 * restart check sets isPress. ProjectUpdate consumes isPress once per frame and toggles the pause
 * only while the game is PLAYING. SetPause switches the stop flag, the button sprite and the pause
 * window together. Disabling the button always resumes, and the app going to the background
 * requests a pause.
 */
using UnityEngine;

/// <summary>
/// システム一時停止ボタン.
/// </summary>
public class SystemPauseButton : ProjectBehaviour {

	#region private フィールド
	/// <summary>
	/// ボタン画像.
	/// </summary>
	private UISprite buttonSprite;
	/// <summary>
	/// ボタン制御.
	/// </summary>
	private UIButton button;
	/// <summary>
	/// 押下判定.
	/// </summary>
	private bool isPress;
	/// <summary>
	/// ゲームマネージャ.
	/// </summary>
	private GameManager gameManager;
	/// <summary>
	/// タイムストップ管理.
	/// </summary>
	private TimeStopManager timeStopManager;
	/// <summary>
	/// 戦闘管理.
	/// </summary>
	private CharBattleGUIManager guiManager;
	#endregion

	#region ProjectBehaviour メンバ
	/// <summary>
	/// インスタンスが作成されたときに行う初期化処理.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// 初期化処理を行います
	/// </summary>
	/// <param name="inGameManager">ゲームマネージャー</param>
	/// <param name="inTimeStopMangaer">システム停止管理</param>
	/// <param name="inGuiManager">GUI管理</param>
	public void Initialize(GameManager inGameManager, TimeStopManager inTimeStopMangaer, CharBattleGUIManager inGuiManager)
	{
		gameManager = inGameManager;
		timeStopManager = inTimeStopMangaer;
		guiManager = inGuiManager;

		// A trigger component is added at runtime, and its press event is routed through
		// PressHandler.
		UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();
		if (trigger != null)
		{
			EventDelegate.Add(trigger.onPress, PressHandler);
		}
		buttonSprite = ProjectUtil.GetComponentFromObj<UISprite>(transform, "Background");
		button = GetComponent<UIButton>();
		isPress = false;

		buttonSprite.spriteName = "button_stop";
		button.normalSprite = "button_stop";
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	public void ProjectUpdate()
	{
		// Returns before the reset at the end, so a press set while inactive stays pending.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		// ボタンの操作処理

		// 停止ボタンを手動で押下
		// 停止中から復帰させるケースはAndroid端末の戻るボタンを利用する想定
		if (!isPress)
		{
			isPress = InputManager.GetBackButtonDown();
		}

		// Android端末の戻るボタンによる復帰処理
		if( !isPress && timeStopManager.IsSystemStop() )
		{
			// Only while stopped, the GUI's restart check can also request a toggle, which resumes
			// the game.
			isPress = guiManager.CheckPauseRestart();
		}

		// ゲームが進行中かつボタンが押下された時のみ
		if (gameManager.GameState == GameManager.GAME_STATUS.PLAYING && isPress)
		{
			// Flips the current state: running becomes paused, and paused resumes.
			SetPause(!timeStopManager.IsSystemStop());
		}

		// Cleared every frame, so a press outside the PLAYING state is dropped.
		isPress = false;
	}

	/// <summary>
	/// 停止処理
	/// </summary>
	/// <param name="inSw">trueなら一時停止</param>
	private void SetPause(bool inSw)
	{
		if (!inSw)
		{
			timeStopManager.SetSystemStop(false);

			buttonSprite.spriteName = "button_stop";
			button.normalSprite = "button_stop";

			guiManager.ClosePauseWindow();
		}
		else
		{
			timeStopManager.SetSystemStop(true);

			buttonSprite.spriteName = "button_play";
			button.normalSprite = "button_play";

			guiManager.OpenPauseWindow();
		}
	}

	/// <summary>
	/// ボタンが無効化された時の必須処理.
	/// </summary>
	void OnDisable()
	{
		// Disabling always resumes and closes the pause window, so the game cannot stay stopped
		// with the button gone.
		SetPause(false);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only acts when the app is being paused and the system is not already stopped. It goes
		// through PressHandler, so a boss cut-in blocks it, and the pause happens on the next
		// ProjectUpdate.
		if (pauseStatus && !timeStopManager.IsSystemStop())
		{
			PressHandler();
		}
	}
	#endregion

	private void PressHandler()
	{
		// Presses are ignored while a boss cut-in plays.
		if (guiManager.IsPlayingBossAuthCutin())
		{
			return;
		}

		isPress = true;
	}
}
