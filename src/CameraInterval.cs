/*
 * Runs the camera between enemy waves. When it is requested, it picks one CameraIntervalParam
 * component on the main camera at random. It frames the current character's head with that
 * component's offsets and field of view, and counts down the component's TIME. Each ProjectUpdate
 * holds the countdown while assets load or a multiplayer wave is not in sync. When the remaining
 * wait drops past the boss cut-in length, it starts the boss cut-in and a shake. At zero it swaps
 * enemy formations, starts the BGM and marks itself finished, and CameraManager then moves to
 * PLAYING_IN once AuthManager also reports done.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraInterval : CameraBase
{
    /// <summary>
    /// Formation component read from the target object in the constructor; its current character is
    /// the framing subject, and its team leads to the enemy formation being entered.
    /// </summary>
    protected FormationController	targetForm;

    /// <summary>
    /// Every interval layout is a separate component on the main camera; iparam_idx selects the one
    /// used for the current request.
    /// </summary>
    protected CameraIntervalParam[]	iparams;
    protected int					iparam_idx;

    protected CameraManager			cameraManager;

    protected GameManager			gameManager;
    protected CharBattleGUIManager  guiManager;

    /// <summary>
    /// Remaining countdown in seconds, seeded from the chosen TIME; the single step that takes it
    /// from above zero to zero or below runs the end-of-interval work.
    /// </summary>
    protected float					wait;
    /// <summary>
    /// Remaining-wait threshold at which the boss cut-in fires; zero when the entered formation is
    /// not a boss or once the cut-in has fired, which disables that check.
    /// </summary>
    protected float                 bossCutinWait;
    /// <summary>
    /// Set when the countdown ends; IsFinishCtrl needs it before the manager may switch away.
    /// </summary>
    protected bool					isFinish;
    /// <summary>
    /// Makes gameManager.AddWave run once per request, on the first update that is not blocked by
    /// loading.
    /// </summary>
    protected bool					isAddWave;

    //=========================================================================

public CameraInterval( CameraManager inCameraManager,
                       GameObject inObject,
                       GameManager inGameManager,
                       CharBattleGUIManager inGuiManager
)
{
    cameraManager = inCameraManager;
    gameManager = inGameManager;
    guiManager = inGuiManager;
    mainCamera = cameraManager.MainCamera;
    targetObject = inObject;

    if ( targetObject != null )
    {
        targetForm = targetObject.GetComponent<FormationController>();
    }

    // The array from GetComponents is kept as is; RequestCamera later draws a random index into
    // it.
    iparams = mainCamera.GetComponents<CameraIntervalParam>();
    if ( iparams == null ||
        iparams.Length == 0 )
    {
        Debug.LogError( "カメラパラメータが見つかりません(CameraInterval.cs)" );
    }

    iparam_idx = 0;

    wait = 0;
    this.bossCutinWait = 0;
    isFinish = false;
    isAddWave = false;
}

//=========================================================================

public override CameraManager.CAMERA_TYPE NextType
{
    get
    {
        // After the interval, the manager switches to the PLAYING_IN camera, which is the fourth
        // entry CameraManager builds.
        return CameraManager.CAMERA_TYPE.PLAYING_IN;
    }
}

//*************************************************************************

public override float NextChangeWait
{
    get
    {
        // Last-boss and PvP games switch to the next camera with no blend; other modes use the
        // base class's change wait.
        if ( gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS ||
            gameManager.GameType == GameManager.GAME_TYPE.PVP )
        {
            return 0f;
        }

        return base.NextChangeWait;
    }
}

//=========================================================================

public override void RequestCamera()
{
    // Random.Range with int arguments excludes the upper bound, so three components give an index
    // of 0, 1 or 2.
    iparam_idx = UnityEngine.Random.Range( 0, iparams.Length );

    // Seeding the wait also sets bossCutinWait from the enemy formation, so both must be ready
    // before the first ProjectUpdate compares them.
    InitializeWait( iparams[ iparam_idx ].TIME );
    isFinish = false;
    isAddWave = false;
    // The pose is computed at once so the manager's first blend frame already has a target to lerp
    // toward.
    CameraUpdateInternal();
    mainCamera.gameObject.SetActive( true );

    // The wave-clear voice plays in every mode except the last boss.
    if ( gameManager.GameType != GameManager.GAME_TYPE.LASTBOSS )
    {
        targetForm.CurrentChar.PlayVoice( VOICE_TYPE.WAVE_CLEAR01 );
    }
}

//*************************************************************************

protected void InitializeWait( float inWait )
{
    // A boss formation with a non-empty BossAuthName gets the cut-in length as its threshold. For
    // example, with wait 3 and a cut-in length of 1.2, the logo starts once 1.2 seconds or less
    // remain, so the cut-in finishes as the countdown ends.
    wait = inWait;

    //--------------------------------------------------

    FormationController currentEnemyForm = targetForm.BelongTeam.EnemyTeam.CurrentFormation;

    //--------------------------------------------------

    // BOSSロゴ出現

    if ( currentEnemyForm.IsBossFormation() &&
         currentEnemyForm.BossAuthName != string.Empty )
    {
        // ボスの場合
        // 演出の時間カウント開始時間を加算する
        bossCutinWait = this.guiManager.GetBossInCutinLength();
    }
    else
    {
        // ボスでない場合
        // 特にかけ足しはしない
        bossCutinWait = 0.0f;
    }

    //--------------------------------------------------
}

//*************************************************************************

protected virtual void CameraUpdateInternal()
{
    // The look point starts at the character's root and takes its height from the head bone;
    // without that bone, the character's Height is added to the root height instead.
    Vector3 vec = targetForm.CurrentChar.transform.position;

    //--------------------------------------------------

    // 注視点は疑似的に頭の位置とする
    Transform bone = targetForm.CurrentChar.GetBoneTransform( BONE_KIND.J_HEAD );
    if ( bone != null )
    {
        vec.y = bone.position.y;
    }
    else
    {
        // ボーンが見つからなければ仕方ないのでキャラの高さを加算する
        vec.y += targetForm.CurrentChar.Height;
    }

    //--------------------------------------------------

    vec      += iparams[ iparam_idx ].OFFSET_LOOKAT;
    // Example: head at (0,1.5,0), OFFSET_LOOKAT (0,0.2,0) and OFFSET_POS (0,0,-4) give a look
    // point of (0,1.7,0) and a camera at (0,1.7,-4), aimed straight along +z.
    position  = vec + iparams[ iparam_idx ].OFFSET_POS;
    rotation  = Quaternion.LookRotation( vec - position );

    fieldOfView = iparams[ iparam_idx ].FIELD_OF_VIEW;
}

//=========================================================================

public override void ProjectUpdate( float deltaTime )
{
    // Whether this is null decides which of the two loading and sync paths below is taken.
    MultiDataManager multiDataManager = this.gameManager.GetMultiDataManager;

    //--------------------------------------------------
    // カメラ待機時間を設定
    //--------------------------------------------------

    // そのままだとdeltaTime分丸々待機して全てに対して影響するので、極小の0.001fをbossCutinWaitで上書きする
    // こうすることで、ボスロゴが出現するまでは処理を止めておく。
    float additionalWait = 0f;

    // 読み込みが終わるまで待機

    // ステージ読み込み中
    if ( AssetUtil.IsLoadingAssetBundle( SceneManager.GetInstance().Scene.GetType() ) )
    {
        // ロード後Wave以前の状態ならdeltaTimeを0にする
        if ( multiDataManager != null )
        {
            // With multiplayer data present, loading freezes the countdown by consuming no time
            // this frame.
            deltaTime = 0.0f;
        }
        else
        {
            // Without multiplayer data, the wait is floored just above bossCutinWait. For example,
            // with a cut-in of 1.2 the next wait can't go below 1.201, so neither the cut-in nor
            // the end of the countdown can trigger until loading stops. A wait already below that
            // floor is raised to it.
            additionalWait = 0.001f + bossCutinWait;
        }
    }
    else
    {
        // 通常時の処理
        if ( !isAddWave )
        {
            // The wave counter advances once loading is over, before the multiplayer sync check
            // reads gameManager.NowWave.
            gameManager.AddWave();
            isAddWave = true;
        }

        // マルチプレイ時はウェーブ同期チェック
        if ( multiDataManager != null )
        {
            // An out-of-sync wave pauses the countdown for this frame.
            if ( ! multiDataManager.CheckWaveSync(gameManager.NowWave) )
            {
                // カメラ待機しない
                deltaTime = 0.0f;
            }
        }
    }

    //--------------------------------------------------

    float nextWait = Mathf.Max( additionalWait, wait - deltaTime );

    // Enemy formation being entered. When the countdown ends, a TeamIndex above zero means the
    // formation before it in the team's list is destroyed and unloaded before this one is marked
    // loaded. Its BGM then plays, and a started boss auth deactivates the camera object.
    FormationController currentEnemyForm = targetForm.BelongTeam.EnemyTeam.CurrentFormation;

    //--------------------------------------------------

    CameraUpdateInternal();

    //--------------------------------------------------

    // BOSSロゴ出現

    if ( ( bossCutinWait > 0f ) &&
         ( wait > bossCutinWait ) && ( nextWait <= bossCutinWait ) )
    {
        // Fires only on the step where the wait crosses the threshold: the old wait is above it
        // and the new one is at or below it. The shake lasts as long as the cut-in, uses DAMP
        // falloff with a 0.2 amplitude on both axes and has no start delay.
        guiManager.StartBossInCutin();

        // カメラシェイクを有効にする
        cameraManager.ReqShake( 
            this.guiManager.GetBossInCutinLength(),
            CameraManager.SHAKE_TYPE.DAMP,
            new Vector2( 0.2f, 0.2f ),
            0.0f
        );

        // Clearing the threshold stops the cut-in from firing again within this request.
        bossCutinWait = 0.0f;
    }

    //--------------------------------------------------

    // カメラが終わった
    if ( wait > 0.0f && nextWait <= 0.0f )
    {
        // ロード処理

        // 2Wave以降
        if ( currentEnemyForm.TeamIndex > 0 )
        {
            // 終わったフォーメーションは消しておく
            currentEnemyForm.BelongTeam.FormationList[currentEnemyForm.TeamIndex-1].Dest();

            // 次にプリロードするので読み込みフラグをたてておく
            currentEnemyForm.FinishLoad();

            // 次に読み込む分をアンロード
            currentEnemyForm.BelongTeam.FormationList[currentEnemyForm.TeamIndex-1].Unload();

            // 低スペック端末なら
            if ( QualitySettings.GetQualityLevel() == 0 )
            {
                // 読み込んだアセットを解除
                Resources.UnloadUnusedAssets();
                // Only at quality level 0 are unused assets unloaded and a garbage collection
                // forced, right after the previous formation is released.
                System.GC.Collect();
            }
        }
        else
        {
            // 1Wave目なのでそのままロード
            currentEnemyForm.FinishLoad();
        }

        // BGMの再生
        SoundManager.PlayBGM( currentEnemyForm.BgmDataName );

        // ボス演出開始
        if ( currentEnemyForm.PlayBossAuth() )
        {
            // カメラを非アクティブにしてレイドボス演出とかに備える
            mainCamera.gameObject.SetActive( false );
        }

        // 終わったフラグをたてる
        isFinish = true;
    }

    //--------------------------------------------------

    wait = nextWait;
}

//=========================================================================

public override bool IsFinishCtrl()
{
    // Both flags are needed, so a boss auth started at the end of the countdown holds the camera
    // switch until AuthManager reports it finished.
    if ( !isFinish )
    {
        return false;
    }

    if ( !AuthManager.IsFinished() )
    {
        return false;
    }
    
    //--------------------------------------------------

    return true;
}

//=========================================================================

public override bool IsStay()
{
    return true;
}

//=========================================================================

public override void FinishCtrl()
{
    // Ends the enemy formation's boss auth just before CameraManager requests the next camera.
    FormationController currentEnemyFor = targetForm.BelongTeam.EnemyTeam.CurrentFormation;

    // 誰もプロジェクトにいないので後ろで消してるはずの処理をここで実行
    currentEnemyFor.FinishBossAuth();
}

//=========================================================================

public override void Dest()
{
}

//=========================================================================

public override float EvaluatePositionCurve( float t )
{
    // The manager evaluates this for the incoming camera with 1 minus ChangeRate, so the chosen
    // component's curve shapes the blend into this camera.
    return iparams[ iparam_idx ].IN_POS_CURVE.Evaluate( t );
}

//=========================================================================

public override float EvaluateRotateCurve( float t )
{
    return iparams[ iparam_idx ].IN_ROTATE_CURVE.Evaluate( t );
}

//=========================================================================

public override void UpdateRadialBlur( CC_RadialBlur inRadialBlur, float t )
{
    // Blur is on only while blending in (t above zero), centered horizontally at an amount of
    // 0.02; center.y keeps whatever value it last held.
    if ( t > 0f )
    {
        inRadialBlur.enabled = true;
        
        inRadialBlur.center.x = 0.5f;
        inRadialBlur.amount   = 0.02f;
    }
    else
    {
        inRadialBlur.enabled = false;
    }
}

//=========================================================================
}
