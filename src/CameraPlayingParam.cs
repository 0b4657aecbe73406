/*
 * Inspector settings shared by the playing cameras. CameraPlayingBase reads the follow framing and
 * blend curves, CameraPlaying reads the action and phase zoom times, curves, blur and colour
 * values, and CameraManager reads the shake falloff curve. Game-mode components can overwrite the
 * four framing fields when a camera is constructed. Times are in seconds, and a zero in-time or
 * out-time makes that stage's progress read 1 immediately.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraPlayingParam : ProjectBehaviour
{
    public Vector3	OFFSET_POS;					// 自分の位置から相対的
    public Vector3	OFFSET_LOOK_AT;				// 自分の位置から相対的
    public float	CAMERA_ROLL;				// Z軸
    public float	FIELD_OF_VIEW;

    public AnimationCurve IN_POS_CURVE;
    public AnimationCurve IN_ROTATE_CURVE;

    [Header( "ACTION ZOOM PARAM" ) ]
    public float	ZOOM_IN_TIME;
    public float	ZOOM_IN_BLUR_AMOUNT;
    public AnimationCurve	ZOOM_IN_CURVE;

    public float	ZOOM_STOP_TIME;
    public float	ZOOM_STOP_BLUR_AMOUNT;

    public float	ZOOM_OUT_TIME;
    public float	ZOOM_OUT_BLUR_AMOUNT;
    public AnimationCurve	ZOOM_OUT_CURVE;

    [Header( "QUAKE PARAM" ) ]
    public AnimationCurve	SHAKE_DUMP_CURVE;

    [Header( "PHASE PARAM" ) ]
    public float	PHASE_IN_TIME;
    public float	PHASE_STOP_TIME;
    public float	PHASE_OUT_TIME;
    public	AnimationCurve	PHASE_CURVE;

    public float	PHASE_BLUR_AMOUNT;
    public float	PHASE_NOISE_INTENSITY;
    public float	PHASE_BRIGHTNESS;
    public float	PHASE_CONTRAST;
    public float	PHASE_GAMMA;

    //*************************************************************************

public override void Initialize()
{
}

//=========================================================================
}
