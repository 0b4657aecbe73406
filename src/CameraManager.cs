/*
 * Owns the main camera and one camera behaviour per CAMERA_TYPE, updating the active one each
 * frame and copying its pose to the main camera. RequestCamera swaps the active behaviour and
 * starts a change wait. While that wait runs, both the previous and the new behaviours update, and
 * the pose, field of view and radial blur blend using the new behaviour's curves. A random shake
 * offset is then added on top of the pose. When the active behaviour reports it is finished, its
 * FinishCtrl runs and the manager requests its NextType. Initialize must run before anything else
 * and leaves the OFF camera active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraManager
{
    /// <summary>
    /// Each value is the index of its behaviour in cameraList, so the order of the Adds in
    /// Initialize must follow this order.
    /// </summary>
    public enum CAMERA_TYPE
    {
        PLAYING		= 0,

        START,
        INTERVAL,
        PLAYING_IN,

        SOULARTS,

        OFF,
    }

    //*********************************

    public enum SHAKE_TYPE
    {
        /// <summary>
        /// DAMP scales the amplitude by SHAKE_DUMP_CURVE over the shake's progress; FORCE keeps the
        /// full amplitude until the time runs out.
        /// </summary>
        DAMP = 0,
        FORCE,
    }

    //=========================================================

    private	Camera				mainCamera;

    /// <summary>
    /// Built once in Initialize; entries are reused on every switch, so a behaviour's RequestCamera
    /// must reset its own state.
    /// </summary>
    private List<CameraBase>	cameraList;

    private CAMERA_TYPE			nowCameraType;
    /// <summary>
    /// Behaviour whose pose the main camera follows; null only until Initialize's first
    /// RequestCamera.
    /// </summary>
    private CameraBase			nowCamera;

    private GameObject			targetObject;

    // 切り替え制御
    private float				changeWait;
    /// <summary>
    /// Full length of the current blend; ChangeRate divides the remaining changeWait by it, so the
    /// rate falls from 1 to 0.
    /// </summary>
    private float				changeWaitBase;
    /// <summary>
    /// Behaviour switched away from; it keeps updating during a blend so the start pose can follow
    /// a moving target.
    /// </summary>
    private	CameraBase			prevCamera;

    // 視点シェイク関係
    private SHAKE_TYPE			shakeType;
    /// <summary>
    /// Total shake duration, used only for DAMP falloff.
    /// </summary>
    private float				shakeTime;
    /// <summary>
    /// Shake time left; shaking happens only while it is above zero.
    /// </summary>
    private float				shakeCount;
    /// <summary>
    /// Delay before shakeCount starts counting down.
    /// </summary>
    private float				shakeStartWait;
    /// <summary>
    /// Falloff curve read from CameraPlayingParam in Initialize.
    /// </summary>
    private AnimationCurve		shakeDump;
    /// <summary>
    /// Maximum world offset on x and y.
    /// </summary>
    private Vector2				shakeMax;

    // ブラー関係
    private	CC_RadialBlur		radialBlur;

    //=========================================================================
    // アクセサ

    //*************************************************************************

    public Camera MainCamera
    {
        get { return mainCamera; }
    }

    //*************************************************************************

    public CAMERA_TYPE NowCameraType
    {
        get { return nowCameraType; }
    }

    //*************************************************************************

    public bool IsChangeNow
    {
        get { return changeWait > 0f; }
    }

    //*************************************************************************

    public float ChangeRate
    {
        get
        {
            // Example: a base of 0.5 with 0.2 left gives 0.4. A zero base returns 0 rather than
            // dividing by zero.
            return ( changeWaitBase > 0f ) ? changeWait / changeWaitBase : 0f;
        }
    }

    //*************************************************************************

    public bool IsBlurNow
    {
        // Reads the blur component found in Initialize.
        get { return radialBlur.enabled; }
    }

    //=========================================================================

    public void Initialize(
        GameManager              inGameManager,
        TimeStopManager          inTimeStopManager,
        CharBattleGUIManager     inGuiManager,
        Camera                   inCamera,
        GameObject               inObject
    )
    {
        // The main camera needs CameraPlayingParam and CC_RadialBlur components; both are read at
        // the end of this method.
        mainCamera   = inCamera;
        cameraList   = new List<CameraBase>();

        //--------------------------------------------------

        // ここのインスタンスの順序はCAMERA_TYPE列挙型に対応しています。
        cameraList.Add( new CameraPlaying    ( inTimeStopManager, mainCamera, inObject, inGameManager ) );

        // Index 1, START.
        cameraList.Add( new CameraStart      ( this,
                                               inObject,
                                               inGameManager,
                                               inGuiManager
        ) );

        // Index 2, INTERVAL.
        cameraList.Add( new CameraInterval   ( this,
                                               inObject,
                                               inGameManager,
                                               inGuiManager
        ) );

        // Index 3, PLAYING_IN.
        cameraList.Add( new CameraPlayingStart( mainCamera, inObject, inGameManager, inGuiManager ) );

        cameraList.Add( new CameraSoulArts   ( mainCamera,  inObject ) );

        cameraList.Add( new CameraOff        ( mainCamera ) );

        //--------------------------------------------------

        nowCameraType = CAMERA_TYPE.OFF;
        // With no previous camera nothing is destroyed; CameraOff captures the current pose and
        // deactivates the camera object.
        RequestCamera( nowCameraType, 0f );

        changeWait     = changeWaitBase = 0f;
        // Points prevCamera at the OFF camera so a later blend never reads a null previous camera.
        prevCamera     = nowCamera;
        shakeType      = SHAKE_TYPE.DAMP;
        shakeTime      = 0f;
        shakeCount     = 0f;
        shakeStartWait = 0f;
        shakeDump      = mainCamera.GetComponent<CameraPlayingParam>().SHAKE_DUMP_CURVE;
        shakeMax       = Vector2.zero;
        radialBlur     = mainCamera.GetComponent<CC_RadialBlur>();
        // Radial blur runs at quality setting 0 from here on.
        radialBlur.quality = 0;
    }

    //=========================================================================

    public void ProjectUpdate( float deltaTime )
    {
        // まずは現在の座標計算
        nowCamera.ProjectUpdate( deltaTime );

        // 変更時間の更新
        changeWait = Mathf.Max( 0f, changeWait - deltaTime );

        //--------------------------------------------------

        float tmpFOV;

        // 変更終了
        if ( changeWait <= 0f )
        {
            // Once the blend is done, the active pose is copied directly, and the blur is told the
            // blend is over (t = 0).
            mainCamera.transform.position = nowCamera.Position;
            mainCamera.transform.rotation = nowCamera.Rotation;

            tmpFOV = nowCamera.FieldOfView;

            nowCamera.UpdateRadialBlur( radialBlur, 0f );
        }
        // 変更中
        else
        {
            // 切り替え元カメラも更新しておく
            prevCamera.ProjectUpdate( deltaTime );

            // The rate falls from 1 to 0, so the curves get 1 - rate, rising from 0 to 1. For
            // example, a 1 s blend with 0.25 s left evaluates them at 0.75. The field of view is
            // lerped by the rate itself, which puts it 75% of the way to the new camera.
            float rate = ChangeRate;

            // 位置
            mainCamera.transform.position = Vector3.Lerp
            (
                prevCamera.Position,
                nowCamera.Position,
                nowCamera.EvaluatePositionCurve( 1f - rate )
            );

            // 回転
            mainCamera.transform.rotation = Quaternion.Lerp
            (
                prevCamera.Rotation,
                nowCamera.Rotation,
                nowCamera.EvaluateRotateCurve( 1f - rate )
            );

            //--------------------------------------------------

            // 一瞬だけFOVが変わるとアレなので補間
            tmpFOV = Mathf.Lerp( nowCamera.FieldOfView, prevCamera.FieldOfView, rate );

            // ブラー補間
            nowCamera.UpdateRadialBlur( radialBlur, rate );
        }

        // リサイズを見る
        mainCamera.fieldOfView = CameraAdjustAspect.AdjustFieldOfView(tmpFOV);

        //--------------------------------------------------
        // 視点シェイク
        //--------------------------------------------------

        if ( deltaTime > 0f )
        {
            // A frame with zero delta neither counts down the delay nor shakes.
            if ( shakeStartWait > 0f )
            {
                shakeStartWait = Mathf.Max( 0f, shakeStartWait - deltaTime );
            }
            else
            {
                if ( shakeCount > 0f )
                {
                    // 減衰が有効の時
                    float shake_vec = 1f;

                    // For DAMP, the curve is read at the elapsed fraction. For example, a 1 s
                    // shake with 0.25 s left reads it at 0.75; a zero total time reads it at 1.
                    if ( shakeType == SHAKE_TYPE.DAMP )
                    {
                        shake_vec = shakeTime > 0f ? shakeCount / shakeTime : 0f;
                        shake_vec = shakeDump.Evaluate( 1f - shake_vec );
                    }

                    // insideUnitCircle has z = 0, so only x and y move. Both branches above
                    // rewrite the position every frame, so the offsets do not pile up.
                    Vector3 vShake = UnityEngine.Random.insideUnitCircle;
                    vShake.x *= shakeMax.x * shake_vec;
                    vShake.y *= shakeMax.y * shake_vec;

                    mainCamera.transform.localPosition += vShake;

                    shakeCount = Mathf.Max( 0f, shakeCount - deltaTime );
                }
            }
        }

        //--------------------------------------------------

        // 切り替え要求チェック
        if ( nowCamera.IsFinishCtrl() )
        {
            // The finishing behaviour gets FinishCtrl before RequestCamera calls its Dest and
            // activates the next one.
            nowCamera.FinishCtrl();
            RequestCamera( nowCamera.NextType, nowCamera.NextChangeWait );
        }
    }

    //=========================================================================

    public void SetTarget( GameObject inObject )
    {
        // Only the active behaviour gets the new target; the others keep the target they already
        // hold.
        targetObject                  = inObject;
        nowCamera.TargetObject = targetObject;
    }

    //*************************************************************************

    public bool ISNowCameraStay()
    {
        //--------------------------------------------------

        bool result = false;

        // Before any camera is active this reports false.
        if ( nowCamera != null )
        {
            result = nowCamera.IsStay();
        }

        //--------------------------------------------------

        return result;
    }

    //*************************************************************************

    public bool RequestCamera( CAMERA_TYPE inType, float inChangeWait = 0f )
    {
        // A type past the end of the list is rejected, leaving the current camera and blend
        // untouched.
        if ( cameraList.Count <= (int)inType )
        {
            return false;
        }

        //--------------------------------------------------

        // 後片付け
        if ( nowCamera != null )
        {
            // The outgoing behaviour is cleaned up before it becomes prevCamera.
            nowCamera.Dest();
        }

        //--------------------------------------------------

        // カメラ切り替え開始
        prevCamera        = nowCamera;
        // A zero wait makes the next ProjectUpdate copy the new pose directly.
        changeWait        = changeWaitBase = inChangeWait;

        nowCameraType = inType;
        nowCamera     = cameraList[ (int)nowCameraType ];

        //--------------------------------------------------

        // カメラに適用
        nowCamera.RequestCamera();

        // カメラを持つマネージャーに更新を通知(エフェクトだけど)
        EffectManager.SetCamera( mainCamera );

        //--------------------------------------------------
        return true;
    }

    //*************************************************************************

    public void StartActionZoom( Vector3 inPos )
    {
        // Works only while the active camera is CameraPlaying; it also cuts short any blend in
        // progress so the zoom is seen at once.
        CameraPlaying cp = nowCamera as CameraPlaying;
        if ( cp != null )
        {
            cp.startActionZoom( inPos );

            // 切り替え時間を無しにしてから切り替えを行う
            changeWait = 0f;
        }
    }

    //*************************************************************************

    public void CancelZoom()
    {
        // Does nothing unless the active camera is CameraPlaying.
        CameraPlaying cp = nowCamera as CameraPlaying;
        if ( cp != null )
        {
            cp.cancelZoom();
        }
    }

    //*************************************************************************

    public void StartPhaseZoom( Vector3 inPos )
    {
        // Same guard and blend cut as StartActionZoom.
        CameraPlaying cp = nowCamera as CameraPlaying;
        if ( cp != null )
        {
            cp.startPhaseZoom( inPos );

            // 切り替え時間を無しにしてから切り替えを行う
            changeWait = 0f;
        }
    }

    //*************************************************************************

    public void ReqShake( float inTime, SHAKE_TYPE inType, Vector2 inMax, float inStartWait = 0f )
    {
        // A new request replaces any shake in progress and restarts it from its full time.
        shakeType      = inType;
        shakeTime      = shakeCount = inTime;
        shakeMax       = inMax;
        shakeStartWait = inStartWait;
    }

    //*************************************************************************
}
