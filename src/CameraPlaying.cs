/*
 * Battle follow camera. It adds a zoom state machine on top of the offset framing from
 * CameraPlayingBase. Action zoom runs ACTION_IN, ACTION_STOP, ACTION_OUT, then NONE, pulling the
 * camera toward a point near zoomPos with radial blur. Phase zoom runs PHASE_IN, PHASE_STOP,
 * PHASE_OUT, then NONE, driving noise, vignette and colour changes. ProjectUpdate advances the
 * state and computes effect values, and UpdateRadialBlur, which CameraManager calls afterwards,
 * pushes them into the image effect components.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraPlaying : CameraPlayingBase
{
    private enum ZOOM_TYPE
    {
        NONE = 0,
        ACTION_IN,
        ACTION_STOP,
        ACTION_OUT,
        PHASE_IN,
        PHASE_STOP,
        PHASE_OUT,
    }

    //=========================================================================

    private Vector3	zoomOffsetVec;
    /// <summary>
    /// The zoom target is zoomPos + ZOOM_OFFSET_DIST × zoomOffsetVec + ZOOM_OFFSET_BASE. For
    /// example, zoomOffsetVec (0,0.6,-0.8) gives zoomPos + (0,6,-8) + (0,0,3) = zoomPos + (0,6,-5).
    /// </summary>
    private float	ZOOM_OFFSET_DIST		= 10f;
    private Vector3	ZOOM_OFFSET_BASE		= new Vector3( 0f, 0f, 3f );

    /// <summary>
    /// NONE outside zooms; startActionZoom, startPhaseZoom and cancelZoom set it, and ProjectUpdate
    /// advances it.
    /// </summary>
    private ZOOM_TYPE zoomType;
    /// <summary>
    /// Seconds spent in the current state, reset to zero on every state change.
    /// </summary>
    private float zoomTime;
    private Vector3 zoomPos;

    /// <summary>
    /// Blur strength for this frame, set by the state in ProjectUpdate.
    /// </summary>
    private float	radialBlurAmount;

    private CC_AnalogTV analogTV;
    /// <summary>
    /// Default scanline intensity, captured at construction and reapplied whenever phase effects
    /// are on.
    /// </summary>
    private float	analogTVScanlinesIntensity;
    /// <summary>
    /// Noise intensity for this frame during phase states.
    /// </summary>
    private float	analogTVNoiseIntensity;

    private CC_FastVignette vignette;
    /// <summary>
    /// Default vignette darkness, restored when PHASE_OUT ends.
    /// </summary>
    private	float	vignetteDarknessDefault;

    private CC_BrightnessContrastGamma colorCalibration;
    /// <summary>
    /// Brightness, contrast and gamma for this frame, applied in UpdateRadialBlur during phase
    /// states.
    /// </summary>
    private	float	colorBrightness;
    private	float	colorContrast;
    private	float	colorGamma;

    private TimeStopManager timeStopManager;

    //=========================================================================
    // コンストラクタ
    //=========================================================================

public CameraPlaying( TimeStopManager inTimeStopManager,
                      Camera inCamera,
                      GameObject inObject,
                      GameManager inGameManager
) : base( inCamera, inObject, inGameManager )
{
    timeStopManager = inTimeStopManager;

    // Direction from the look-at offset to the camera offset, normalised, so zooming moves toward
    // zoomPos along the same viewing angle. The base constructor has already applied any mode
    // override to param.
    zoomOffsetVec = param.OFFSET_POS - param.OFFSET_LOOK_AT;
    zoomOffsetVec.Normalize();

    zoomTime  = 0f;
    zoomType  = ZOOM_TYPE.NONE;
    zoomPos   = Vector3.zero;

    analogTV = inCamera.GetComponent<CC_AnalogTV>();
    // Default effect values are captured before any zoom changes them.
    analogTVScanlinesIntensity = analogTV.scanlinesIntensity;

    vignette = inCamera.GetComponent<CC_FastVignette>();
    vignetteDarknessDefault = vignette.darkness;

    colorCalibration = inCamera.GetComponent<CC_BrightnessContrastGamma>();
}

//=========================================================================

public override void RequestCamera()
{
    // The pose is set at once so the manager's blend has a target on its first frame.
    CameraUpdateInternal( targetObject.transform.position );
    mainCamera.gameObject.SetActive( true );
}

//=========================================================================

public override void ProjectUpdate( float deltaTime )
{
    Vector3 tpos = targetObject.transform.position;

    // Zは敵に食われるのを防ぐため
    if ( tpos.z > targetForm.TailPos.z )
    {
        // The follow point never goes past the formation's tail position in z.
        tpos.z = targetForm.TailPos.z;
    }
    
    CameraUpdateInternal( tpos );

    //--------------------------------------------------
    // ズーム制御
    //--------------------------------------------------

    switch ( zoomType )
    {
        //----------------------------------------

    default:
    // Outside zooms, the values left over from the last zoom are cleared.
    case ZOOM_TYPE.NONE:
        zoomPos = Vector3.zero;
        zoomTime  = 0f;

        radialBlurAmount = 0f;
        break;

        //--------------------------------------------------

    case ZOOM_TYPE.ACTION_STOP:
        // Holds the camera exactly at the zoom target for ZOOM_STOP_TIME, then begins zooming out.
        radialBlurAmount = param.ZOOM_STOP_BLUR_AMOUNT;

        // Sine制御を強制的に止めて座標設定
        position = zoomPos + ZOOM_OFFSET_DIST * zoomOffsetVec + ZOOM_OFFSET_BASE;

        zoomTime += deltaTime;
        if ( zoomTime >= param.ZOOM_STOP_TIME )
        {
            zoomTime  = 0f;
            zoomType = ZOOM_TYPE.ACTION_OUT;
        }
        break;

        //--------------------------------------------------

    case ZOOM_TYPE.ACTION_IN:
    case ZOOM_TYPE.ACTION_OUT:
        //----------------------------------------

        float rate = zoomTime;

        //----------------------------------------

        zoomTime += deltaTime;

        // The rate uses zoomTime before this frame's step. ZOOM_IN gives curve(t / ZOOM_IN_TIME);
        // for example, 0.1 s into a 0.2 s zoom reads the curve at 0.5, and a zero time reads 1.
        // ZOOM_OUT uses 1 - curve, so the weight falls back. The resulting weight lerps from the
        // follow position just computed toward the zoom target.
        if ( zoomType == ZOOM_TYPE.ACTION_IN )
        {
            rate = param.ZOOM_IN_TIME > 0f ? rate / param.ZOOM_IN_TIME : 1f;
            rate = param.ZOOM_IN_CURVE.Evaluate( rate );
            radialBlurAmount = param.ZOOM_IN_BLUR_AMOUNT;

            if ( zoomTime >= param.ZOOM_IN_TIME )
            {
                zoomTime  = 0f;
                zoomType = ZOOM_TYPE.ACTION_STOP;
            }
        }
        else
        {
            rate = param.ZOOM_OUT_TIME > 0f ? rate / param.ZOOM_OUT_TIME : 1f;
            rate = param.ZOOM_OUT_CURVE.Evaluate( rate );
            rate = 1f - rate;
            radialBlurAmount = param.ZOOM_OUT_BLUR_AMOUNT;

            if ( zoomTime >= param.ZOOM_OUT_TIME )
            {
                zoomTime  = 0f;
                zoomType = ZOOM_TYPE.NONE;
            }
        }

        //----------------------------------------

        // カメラ位置をオフセット分引っ張る
        position = Vector3.Lerp(
            position,
            zoomPos + ZOOM_OFFSET_DIST * zoomOffsetVec + ZOOM_OFFSET_BASE,
            rate
        );
        break;

        //--------------------------------------------------

    case ZOOM_TYPE.PHASE_STOP:
        // Effects held at their full phase values, with the vignette off, for PHASE_STOP_TIME.
        radialBlurAmount    = param.PHASE_BLUR_AMOUNT;

        analogTVNoiseIntensity = param.PHASE_NOISE_INTENSITY;
        vignette.darkness   = 0f;

        colorBrightness     = param.PHASE_BRIGHTNESS;
        colorContrast       = param.PHASE_CONTRAST;
        colorGamma          = param.PHASE_GAMMA;

        zoomTime += deltaTime;
        if ( zoomTime >= param.PHASE_STOP_TIME )
        {
            zoomTime  = 0f;
            zoomType = ZOOM_TYPE.PHASE_OUT;
        }
        break;

        //--------------------------------------------------

    case ZOOM_TYPE.PHASE_IN:
        //----------------------------------------

        float rate_in = ( param.PHASE_IN_TIME > 0f ) ? zoomTime / param.PHASE_IN_TIME : 1f;
        // Effects scale in with the curve, and gamma moves from 1 toward PHASE_GAMMA. For example,
        // PHASE_GAMMA 1.4 at a curve value of 0.5 gives 1.2.
        rate_in = param.PHASE_CURVE.Evaluate( rate_in );

        //----------------------------------------

        radialBlurAmount = param.PHASE_BLUR_AMOUNT * rate_in;
        analogTVNoiseIntensity = param.PHASE_NOISE_INTENSITY * rate_in; 

        vignette.darkness       = vignetteDarknessDefault * ( 1f - rate_in );

        colorBrightness         = param.PHASE_BRIGHTNESS * rate_in;
        colorContrast           = param.PHASE_CONTRAST * rate_in;
        colorGamma              = 1f + ( param.PHASE_GAMMA - 1f ) * rate_in;

        //----------------------------------------

        zoomTime += deltaTime;

        if ( zoomTime >= param.PHASE_IN_TIME )
        {
            zoomTime  = 0f;
            zoomType = ZOOM_TYPE.PHASE_STOP;
        }
        break;

        //--------------------------------------------------

    case ZOOM_TYPE.PHASE_OUT:
        //----------------------------------------

        float rate_out = ( param.PHASE_OUT_TIME > 0f ) ? zoomTime / param.PHASE_OUT_TIME : 1f;
        // Mirrors PHASE_IN by reading the same curve at 1 minus progress, so the effects fade back
        // out.
        rate_out = param.PHASE_CURVE.Evaluate( 1f - rate_out );

        //----------------------------------------

        radialBlurAmount = param.PHASE_BLUR_AMOUNT * rate_out;
        analogTVNoiseIntensity = param.PHASE_NOISE_INTENSITY * rate_out; 

        vignette.darkness       = vignetteDarknessDefault * ( 1f - rate_out );

        colorBrightness         = param.PHASE_BRIGHTNESS * rate_out;
        colorContrast           = param.PHASE_CONTRAST * rate_out;
        colorGamma              = 1f + ( param.PHASE_GAMMA - 1f ) * rate_out;

        //----------------------------------------

        zoomTime += deltaTime;

        if ( zoomTime >= param.PHASE_OUT_TIME )
        {
            zoomTime  = 0f;
            zoomType = ZOOM_TYPE.NONE;

            // The vignette gets its default back exactly, rather than relying on the final curve
            // value.
            vignette.darkness = vignetteDarknessDefault;
        }

        //----------------------------------------
        break;
    }
    //--------------------------------------------------
}

//=========================================================================

public override void UpdateRadialBlur( CC_RadialBlur inRadialBlur, float t )
{
    // The t argument is ignored; blur follows the zoom state, centered on zoomPos raised by
    // ZOOM_OFFSET_BASE.y and projected to viewport coordinates.
    if ( zoomType != ZOOM_TYPE.NONE )
    {
        Vector3 centerPos = zoomPos;
        centerPos.y += ZOOM_OFFSET_BASE.y;

        Vector3 view = mainCamera.WorldToViewportPoint( centerPos );

        inRadialBlur.enabled = true;
        inRadialBlur.center.x = view.x;
        inRadialBlur.center.y = view.y;
        inRadialBlur.amount   = radialBlurAmount;
    }
    else
    {
        inRadialBlur.enabled = false;
    }

    //--------------------------------------------------

    if ( zoomType == ZOOM_TYPE.PHASE_IN ||
         zoomType == ZOOM_TYPE.PHASE_STOP ||
         zoomType == ZOOM_TYPE.PHASE_OUT )
    {
        // The analogue TV and colour calibration effects stay on only during the three phase
        // states.
        analogTV.enabled = true;
        analogTV.scanlinesIntensity = analogTVScanlinesIntensity;
        analogTV.noiseIntensity = analogTVNoiseIntensity;

        colorCalibration.enabled = true;
        colorCalibration.brightness = colorBrightness;
        colorCalibration.contrast = colorContrast;
        colorCalibration.gamma = colorGamma;
    }
    else
    {
        analogTV.enabled = false;
        colorCalibration.enabled = false;
    }
}

//=========================================================================

public void startActionZoom( Vector3 inPos )
{
    // A running phase zoom can't be interrupted by an action zoom.
    if ( zoomType == ZOOM_TYPE.PHASE_IN ||
         zoomType == ZOOM_TYPE.PHASE_STOP ||
         zoomType == ZOOM_TYPE.PHASE_OUT )
    {
        return;
    }

    zoomType = ZOOM_TYPE.ACTION_IN;
    zoomTime  = 0f;
    zoomPos  = inPos;
}

//=========================================================================

public void cancelZoom()
{
    // Only an action zoom that is zooming in or holding is sent to ACTION_OUT, restarting its
    // timer; other states are left alone.
    if ( zoomType == ZOOM_TYPE.ACTION_IN ||
         zoomType == ZOOM_TYPE.ACTION_STOP )
    {
        zoomType = ZOOM_TYPE.ACTION_OUT;
        zoomTime  = 0f;
    }
}
    
//=========================================================================

public void startPhaseZoom( Vector3 inPos )
{
    // Starts at once and replaces any action zoom in progress.
    zoomType = ZOOM_TYPE.PHASE_IN;
    zoomTime  = 0f;
    zoomPos  = inPos;
}
    
//=========================================================================
}
