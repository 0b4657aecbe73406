/*
 * Follow camera for battle. It places the camera at target + OFFSET_POS, aims at target +
 * OFFSET_LOOK_AT, forces the roll to CAMERA_ROLL and takes its field of view from the param,
 * recomputing all of this every update. It never reports finished, so it is left only by an
 * explicit camera request. The constructor overwrites the four framing fields of the shared
 * CameraPlayingParam with a mode-specific component for co-op, raid or PvP games, when that
 * component exists.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraPlayingBase : CameraBase
{
    protected FormationController	targetForm;
    /// <summary>
    /// The CameraPlayingParam component on the camera; the framing fields may have been overwritten
    /// for the game mode.
    /// </summary>
    protected CameraPlayingParam	param;

    protected GameManager			gameManager;

    //=========================================================================
    // コンストラクタ
    //=========================================================================

public CameraPlayingBase( Camera inCamera,
                          GameObject inObject,
                          GameManager inGameManager
)
{
    mainCamera  = inCamera;
    targetObject = inObject;
    
    if ( targetObject != null )
    {
        targetForm = targetObject.GetComponent<FormationController>();
    }

    param = inCamera.GetComponent<CameraPlayingParam>();
    if ( param == null )
    {
        Debug.LogError( "カメラパラメータが見つかりません(CameraPlaying.cs)" );
    }

    gameManager = inGameManager;

    // The values are written into the component itself, so later readers of the same
    // CameraPlayingParam, such as CameraPlaying's zoom direction, see the mode's framing. If a
    // mode component is missing, the default framing stays.
    if (this.gameManager.GameType == GameManager.GAME_TYPE.MULTI_COOP )
    {
        CameraPlayingCoopParam coopParam = inCamera.GetComponent<CameraPlayingCoopParam>();

        if (coopParam != null)
        {
            this.param.OFFSET_POS = coopParam.OFFSET_POS;
            this.param.OFFSET_LOOK_AT = coopParam.OFFSET_LOOK_AT;
            this.param.CAMERA_ROLL = coopParam.CAMERA_ROLL;
            this.param.FIELD_OF_VIEW = coopParam.FIELD_OF_VIEW;
        }
    }
    else if (this.gameManager.GameType.IsRaidType())
    {
        CameraPlayingRaidParam raidParam = inCamera.GetComponent<CameraPlayingRaidParam>();
        
        if (raidParam != null)
        {
            this.param.OFFSET_POS = raidParam.OFFSET_POS;
            this.param.OFFSET_LOOK_AT = raidParam.OFFSET_LOOK_AT;
            this.param.CAMERA_ROLL = raidParam.CAMERA_ROLL;
            this.param.FIELD_OF_VIEW = raidParam.FIELD_OF_VIEW;
        }
    }
    else if (this.gameManager.GameType == GameManager.GAME_TYPE.PVP)
    {
        CameraPlayingPvpParam pvpParam = inCamera.GetComponent<CameraPlayingPvpParam>();

        if (pvpParam != null)
        {
            this.param.OFFSET_POS = pvpParam.OFFSET_POS;
            this.param.OFFSET_LOOK_AT = pvpParam.OFFSET_LOOK_AT;
            this.param.CAMERA_ROLL = pvpParam.CAMERA_ROLL;
            this.param.FIELD_OF_VIEW = pvpParam.FIELD_OF_VIEW;
        }
    }
}

    //=========================================================================

public override void RequestCamera()
{
    CameraUpdateInternal( targetObject.transform.position );
    mainCamera.gameObject.SetActive( true );
}

//=========================================================================

protected void CameraUpdateInternal( Vector3 inTargetPos )
{
    Vector3 vLookAtOffset = param.OFFSET_LOOK_AT;
    Vector3 vTargetPos    = inTargetPos;
    Vector3 vPos          = vTargetPos + vLookAtOffset;

    Vector3 vOffsetPos    = param.OFFSET_POS;
    Vector3 vCamPos       = vTargetPos + vOffsetPos;

    position              = vCamPos;

    // Aims from the camera at the look point, then replaces the z Euler angle with CAMERA_ROLL.
    // For example, a roll of 5 tilts the view 5 degrees about its forward axis.
    Quaternion tmpQuat    = Quaternion.LookRotation( vPos - vCamPos );
    Vector3    tmpEuler   = tmpQuat.eulerAngles;
    tmpEuler.z            = param.CAMERA_ROLL;
    tmpQuat.eulerAngles   = tmpEuler;

    rotation              = tmpQuat;

    fieldOfView           = param.FIELD_OF_VIEW;
}

//=========================================================================

public override void ProjectUpdate( float deltaTime )
{
    CameraUpdateInternal( targetObject.transform.position );
}

//=========================================================================

public override bool IsFinishCtrl()
{
    // Always false; the manager switches away only when something else requests another camera.
    return false;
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

public override float EvaluatePositionCurve( float t )
{
    // Blend-in curves used by CameraManager when this camera is the one being switched to.
    return param.IN_POS_CURVE.Evaluate( t );
}

//=========================================================================

public override float EvaluateRotateCurve( float t )
{
    return param.IN_ROTATE_CURVE.Evaluate( t );
}

//=========================================================================
}
