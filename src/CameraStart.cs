/*
 * Plays the battle-start camera move over the own formation. RequestCamera starts a wait of
 * MOVE_TIME seconds and places the camera. CameraUpdateInternal turns the remaining wait into
 * progress that blends the look-at and camera offsets from their start to end values along the
 * parameter curves.
 */
using UnityEngine;

/// <summary>
/// 開始演出カメラ
/// </summary>
public class CameraStart : CameraInterval
{
	private CameraStartParam	sparam;				// パラメータ
	/// <summary>
	/// Separate from CameraPlayingStart's static copy; holds MOVE_TIME from the most recently
	/// constructed instance.
	/// </summary>
	static private float		moveTime;

	public static float MoveTime
	{
		get
		{
			return moveTime;
		}
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CameraStart( CameraManager inCameraManager, GameObject inObject, GameManager inGameManager, CharBattleGUIManager inGuiManager  )
	: base( inCameraManager, inObject, inGameManager, inGuiManager)
	{
		// カメラに設定されているパラメータを取得しておく
		sparam = mainCamera.GetComponent<CameraStartParam>();
		if( sparam == null )
		{
			Debug.LogError("カメラパラメータが見つかりません(CameraStart.cs)");
		}

		moveTime = sparam.MOVE_TIME;
	}

	/// <summary>
	/// カメラ制御が要求された
	/// </summary>
	public override void RequestCamera()
	{
		InitializeWait( sparam.MOVE_TIME );

		// 初期値
		isFinish = false;
		isAddWave = true;

		CameraUpdateInternal();
		mainCamera.gameObject.SetActive( true );
	}

	/// <summary>
	/// カメラの更新
	/// </summary>
	protected override void CameraUpdateInternal()
	{
		// t falls from 1 to 0 as wait counts down; for example, MOVE_TIME 2 and wait 0.5 give t =
		// 0.25, so the curves are sampled at 0.75. A zero MOVE_TIME gives t = 0, the end of the
		// move.
		float t = (sparam.MOVE_TIME > 0f) ? (wait / sparam.MOVE_TIME) : 0f;

		Vector3		offsetLookAtStart	= sparam.OFFSET_LOOKAT_START;
		Vector3		offsetLookAtEnd		= sparam.OFFSET_LOOKAT_END;

		Vector3		offsetLookAt 		= Vector3.Lerp(offsetLookAtStart, offsetLookAtEnd, sparam.LOOKAT_CURVE.Evaluate(1f - t));
		Vector3		lookat 				= targetForm.CharMiddlePos + offsetLookAt;

		Vector3		offsetPosStart	 	= sparam.OFFSET_POS_START;
		Vector3		offsetPosEnd 		= sparam.OFFSET_POS_END;
		Vector3		offsetPos 			= Vector3.Lerp(offsetPosStart, offsetPosEnd, sparam.POS_CURVE.Evaluate(1f - t));
		Vector3		posPen				= lookat + offsetPos;

		position = posPen;
		rotation = Quaternion.LookRotation(lookat - posPen);
		fieldOfView = sparam.FIELD_OF_VIEW;
	}
}
