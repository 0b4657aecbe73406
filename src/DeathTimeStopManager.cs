/*
 * Queues death pauses so they run one at a time: Reserve appends a controller for a unit, and each
 * ProjectUpdate advances the current controller, clears it once finished and starts the oldest
 * waiting one. Initialize must run first, because it creates the queue and captures the managers
 * and the main camera's negative filter that every controller shares.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 死亡時の時間停止を管理する
/// </summary>
public class DeathTimeStopManager
{
	private DeathTimeStopController					nowCtrl;			// 現在動作中のコントローラ
	/// <summary>
	/// First in, first out: controllers start in the order Reserve was called.
	/// </summary>
	private List<DeathTimeStopController>			reserveCtrl;		// 停止待ちのコントローラリスト


	protected		GameManager						gameManager;		// ゲームそのものを制御するクラス
	private			TimeStopManager					timeStopManager;	// ゲーム時間制御クラス
	private			CharBattleGUIManager			charBattleGUIManager;	// UIの制御クラス
	private			CC_Negative						negativeFilter;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DeathTimeStopManager()
		: base()
	{
	}


	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize(
		GameManager				inGameManager,
		TimeStopManager			inTimeStopManager,
		CameraManager			inCameraManager,
		CharBattleGUIManager	inCharBattleGUIManager )
	{
		this.nowCtrl = null;
		this.reserveCtrl = new List<DeathTimeStopController>();
		this.gameManager = inGameManager;
		this.timeStopManager = inTimeStopManager;
		this.charBattleGUIManager = inCharBattleGUIManager;
		this.negativeFilter = inCameraManager.MainCamera.GetComponent<CC_Negative>();
	}


	/// <summary>
	/// アップデート処理
	/// </summary>
	public void ProjectUpdate()
	{
		if (nowCtrl != null)
		{
			nowCtrl.ProjectUpdate();
			// A finished controller is cleared and its successor started in the same call, so the
			// next pause begins without an extra update.
			if (nowCtrl.IsFinish() == true)
			{
				nowCtrl = null;
			}
		}

		if (nowCtrl == null)
		{
			if (reserveCtrl.Count > 0)
			{
				nowCtrl = reserveCtrl[ 0 ];
				reserveCtrl.RemoveAt(0);
				nowCtrl.Start();
			}
			else
			{	// 実行中にない、かつ、reserveにもない場合は、無駄なので、処理無し
				return;
			}
		}
	}


	/// <summary>
	/// カウンタ処理
	/// </summary>
	public void DoCount()
	{
		if (nowCtrl != null)
		{
			nowCtrl.DoCount();
		}
	}


	/// <summary>
	/// コントローラの予約
	/// </summary>
	/// <param name="inUnit">停止させるユニット</param>
	public void Reserve(
		UnitBase			inUnit)
	{
		// Needs Initialize first, since the list and the shared managers are set there.
		reserveCtrl.Add(new DeathTimeStopController(inUnit, gameManager, timeStopManager, charBattleGUIManager, negativeFilter ));
	}


	/// <summary>
	/// 死亡による停止中かの確認
	/// </summary>
	/// <returns>停止中なら true,そうでなければ false</returns>
	public bool IsDeathStop()
	{
		// True while a pause runs or any is queued, so a reserved death counts as a stop even
		// before its Start.
		bool ret = false;

		// 実行中か
		ret |= (nowCtrl != null);

		// 待機中か
		ret |= (reserveCtrl.Count > 0);


		return ret;
	}
}
