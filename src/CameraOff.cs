/*
 * Idle camera state. On request it records the main camera's current pose and field of view, so
 * the manager has a pose to hold or blend from, then deactivates the camera object. It does not
 * update and its finish flag is never set true, so it is left only through an explicit
 * RequestCamera.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraOff : CameraBase
{
    // 制御終了フラグ(こいつはカメラ切り替えをかけない)
    private bool	isFinishCtrl;

public CameraOff( Camera inCamera )
{
    mainCamera  = inCamera;
    // Nothing in this class sets this true, so IsFinishCtrl keeps returning false.
    isFinishCtrl = false;
}

//=========================================================================

public override void RequestCamera()
{
    position = mainCamera.transform.position;
    rotation = mainCamera.transform.rotation;
    fieldOfView = mainCamera.fieldOfView;

    // カメラを停止
    mainCamera.gameObject.SetActive( false );
}

//=========================================================================

public override void ProjectUpdate( float deltaTime )
{
}

//=========================================================================

public override bool IsFinishCtrl()
{
    return isFinishCtrl;
}

//=========================================================================

public override bool IsStay()
{
    return true;
}

//=========================================================================

public override void FinishCtrl()
{
}

//=========================================================================

public override void Dest()
{
}

//=========================================================================
}
