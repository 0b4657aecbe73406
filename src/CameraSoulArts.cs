/*
 * Keeps the camera on the formation's current character for a fixed time. The look-at point is the
 * character's position plus OFFSET_LOOKAT, raised by its height, and the camera sits at OFFSET_POS
 * from it. RequestCamera starts the TIME countdown and places the camera; ProjectUpdate re-places
 * it every frame and counts down; IsFinishCtrl reports when the countdown reaches zero.
 */
using UnityEngine;

/// <summary>
/// ソウルアーツ演出時のカメラ
/// </summary>
public class CameraSoulArts : CameraBase
{
	private FormationController targetForm;
	private CameraSoulArtsParam	param;
	/// <summary>
	/// Seconds left of TIME, clamped at 0.
	/// </summary>
	private float				wait;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CameraSoulArts( Camera inCamera, GameObject inObject )
	{
		mainCamera  = inCamera;
		targetObject = inObject;

		// フォーメーション情報も取得しておく
		if( targetObject != null ){
			targetForm = targetObject.GetComponent<FormationController>();
		}

		// カメラに設定されているパラメータを取得しておく
		param = inCamera.GetComponent<CameraSoulArtsParam>();
		if( param == null ){
			Debug.LogError("カメラパラメータが見つかりません(CameraSoulArts.cs)");
		}

		wait = 0f;
	}

	/// <summary>
	/// カメラ制御が要求された
	/// </summary>
	public override void RequestCamera()
	{
		wait = param.TIME;
		CameraUpdateInternal();
		mainCamera.gameObject.SetActive( true );
	}

	/// <summary>
	/// カメラの更新
	/// </summary>
	private void CameraUpdateInternal()
	{
		Vector3		lookat = targetForm.CurrentChar.transform.position + param.OFFSET_LOOKAT;
		lookat.y += targetForm.CurrentChar.Height;  // 高さ分のオフセットを加える
		position = lookat + param.OFFSET_POS;
		rotation = Quaternion.LookRotation(lookat - position);
		fieldOfView = param.FIELD_OF_VIEW;
	}

	/// <summary>
	/// カメラ更新
	/// </summary>
	public override void ProjectUpdate( float deltaTime )
	{
		wait = Mathf.Max(0f, wait - deltaTime);

		// Recomputed every frame, so the camera follows the character as it moves.
		CameraUpdateInternal();
	}

	/// <summary>
	/// カメラ制御が終わったかどうか
	/// </summary>
	public override bool IsFinishCtrl()
	{
		return (wait <= 0f);
	}

	/// <summary>
	/// 最後の状態でとどまるかどうか
	/// trueの場合にはmainCameraにFinishCtrl/Destが呼ばれないので注意
	/// </summary>
	public override bool IsStay()
	{
		// Unconditionally true, so the camera holds its last framing after the countdown ends.
		return true;
	}

	/// <summary>
	/// カメラ制御完了時に呼ばれる
	/// </summary>
	public override void FinishCtrl()
	{
	}

	/// <summary>
	/// カメラ制御を破棄される時に呼ばれる
	/// </summary>
	public override void Dest()
	{
	}
}
