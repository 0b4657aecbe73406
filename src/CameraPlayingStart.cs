/*
 * Frames the battle start in one of three modes chosen by game type. RequestCamera sets up the
 * shot and the timers once. ProjectUpdate then advances them each frame: in PVP, a move over the
 * enemy formation followed by a cut toward the own formation; otherwise, a field-of-view pull-in
 * from double width. UpdateRadialBlur reads the fovRate and pvpWait values those two methods leave
 * behind. IsFinishCtrl ends control when the own formation enters battle state, not on a timer.
 */
using UnityEngine;

/// <summary>
/// 開始演出カメラ
/// </summary>
public class CameraPlayingStart : CameraPlayingBase
{
	private CharBattleGUIManager	guiManager;			// GUIマネージャ

	/// <summary>
	/// Seconds left in the non-PVP field-of-view pull-in, counted down to 0 by ProjectUpdate.
	/// </summary>
	private float					fovWait;			// FOV変更待ち時間
	/// <summary>
	/// Starting value of fovWait, used to normalise it into fovRate and to size the doubled-FOV
	/// hold.
	/// </summary>
	private float					fovWaitBase;		// FOV変更待ち時間基準値
	/// <summary>
	/// Progress value read by UpdateRadialBlur: fovWait/fovWaitBase outside PVP, 0 during the PVP
	/// move and 0.1 during the PVP cut.
	/// </summary>
	private float					fovRate;			// FOV変更比

	/// <summary>
	/// Seconds left in the whole PVP sequence; the move phase runs while it exceeds CUT_TIME, the
	/// cut phase for the last CUT_TIME seconds.
	/// </summary>
	private float					pvpWait;			// PVPカメラ演出用の待ち時間
	/// <summary>
	/// Set once the start sound has played, so each request plays it only once.
	/// </summary>
	private bool					pvpCutin;			// PVPの切り替わり演出

	/// <summary>
	/// Static, so every instance and the MoveTime getter share the MOVE_TIME read by the most
	/// recently constructed instance.
	/// </summary>
	static private float			moveTime;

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
	public CameraPlayingStart( Camera inCamera, GameObject inObject, GameManager inGameManager ,CharBattleGUIManager inGuiManager )
	: base( inCamera, inObject, inGameManager )
	{
		guiManager = inGuiManager;

		// The main camera must carry a CameraStartParam; its MOVE_TIME becomes the length of the
		// PVP move phase.
		moveTime = mainCamera.GetComponent<CameraStartParam>().MOVE_TIME;
	}

	/// <summary>
	/// Zで加算
	/// </summary>
	void OffsetPositionZ( Transform inTr, float inOffset )
	{
		Vector3 pos = inTr.position;
		pos.z += inOffset;
		inTr.position = pos;
	}

	/// <summary>
	/// カメラ制御が要求された
	/// </summary>
	public override void RequestCamera()
	{
		FormationController enForm = targetForm.BelongTeam.EnemyTeam.CurrentFormation;

		// ラスボスだけ追加演出
		if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS)
		{
			CameraPlayingLastBossParam cparam = enForm.GetComponent<CameraPlayingLastBossParam>();
			if (cparam == null)
			{
				cparam = mainCamera.GetComponent<CameraPlayingLastBossParam>();
			}
			// The enemy formation's own last-boss parameters take precedence over the camera's;
			// when neither exists the current param values are kept.
			if (cparam != null)
			{
				param.OFFSET_POS			= cparam.OFFSET_POS;
				param.OFFSET_LOOK_AT		= cparam.OFFSET_LOOK_AT;
				param.CAMERA_ROLL			= cparam.CAMERA_ROLL;
				param.FIELD_OF_VIEW			= cparam.FIELD_OF_VIEW;
			}

			// 敵側に合わせてオフセットするため、位置情報をオフセット分だけずらしておく
			Vector3 pos = enForm.transform.position;
			// Example: a formation at z = 12 gives offset -12, bringing it to z = 0; the target
			// formation and every character shift by the same amount, so they keep their relative
			// places.
			float offset = -pos.z;

			// キャラ位置をオフセット
			OffsetPositionZ( enForm.transform, offset );

			// ボスをオフセット
			OffsetPositionZ( enForm.TargetForm.transform, offset );

			// キャラをオフセットして探索
			for( int i = 0 ; i < enForm.CharList.Count ; i++ )
			{
				CharController ch = enForm.CharList[ i ];
				OffsetPositionZ( ch.transform, offset );
				// Recomputed after the shift so each goal matches the moved formation's layout.
				ch.GoalPos = enForm.CalcCharPos( i );
			}

			// 中ボスをオフセットして探索
			for( int i = 0 ; i < enForm.TargetForm.CharList.Count ; i++ )
			{
				CharController ch = enForm.TargetForm.CharList[ i ];
				OffsetPositionZ( ch.transform, offset );
				ch.GoalPos = enForm.TargetForm.CalcCharPos( i );
			}

		}

		if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			CameraPvpStartParam	cparam = mainCamera.GetComponent<CameraPvpStartParam>();

			// Total PVP sequence length; for example, MOVE_TIME 1.5 and CUT_TIME 0.5 give 2.0
			// seconds.
			pvpWait = moveTime + cparam.CUT_TIME;
			pvpCutin = false;

			fovWait = fovWaitBase = 0f;

			// t = 1 samples the curves at 0, placing the camera at the start offsets before the
			// first update.
			CameraUpdateInternalPvp(cparam, enForm, 1f);

			// カットイン表示
			guiManager.StartStartRunCutinPvP( enForm, true );

		}
		else
		{
			// Point ahead of the enemy formation along its facing, at its target-marker range,
			// handed to the base camera update.
			Vector3 dir = enForm.transform.position + enForm.Direction * enForm.TargetMarkerRange;
			CameraUpdateInternal(dir);

			// カメラ有効化
			mainCamera.gameObject.SetActive( true );

			// Half a second of pull-in; ProjectUpdate splits it into a hold and a zoom.
			fovWait = fovWaitBase = 0.5f;

			if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS)
			{
				fovRate = 1f;

				// ラディアルブラーを行う
				CC_RadialBlur radialBlur = mainCamera.GetComponent<CC_RadialBlur>();
				// With fovRate at 1 this enables the blur at centre x 0.5 with amount 0.1 from the
				// first frame.
				UpdateRadialBlur( radialBlur , 1f );
			}
		}

		// ウェーブ表示(ガイド・部屋ボス・コロシアムボスは表示しない)
		if (gameManager.GameType == GameManager.GAME_TYPE.PROVE		||
			GameTypeExt.IsRaidType(gameManager.GameType)			||
			gameManager.GameType == GameManager.GAME_TYPE.CHALLENGE)
		{
			guiManager.WaveDispInvisible();
		}
		else 
		{
			guiManager.StartWaveCutin();
		}
	}

	/// <summary>
	/// カメラ更新
	/// </summary>
	public override void ProjectUpdate( float deltaTime )
	{
		if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			CameraPvpStartParam	cparam = mainCamera.GetComponent<CameraPvpStartParam>();
			FormationController enForm = targetForm.BelongTeam.EnemyTeam.CurrentFormation;

			// Clamped at 0, so UpdateRadialBlur's pvpWait > 0 test turns the blur off when the
			// sequence ends.
			pvpWait = Mathf.Max(0f, pvpWait - deltaTime);

			if (pvpWait > cparam.CUT_TIME)
			{
				// t runs from 1 to 0 over the move phase; for example, moveTime 1.5, CUT_TIME 0.5
				// and pvpWait 1.25 give t = 0.5. A zero moveTime jumps straight to the end
				// offsets.
				float t = (moveTime > 0f) ? ((pvpWait - cparam.CUT_TIME) / moveTime) : 0f;

				CameraUpdateInternalPvp(cparam, enForm, t);

				fovRate = 0f;
			}
			else
			{
				// t runs from 1 to 0 over the cut; the curves see 1 - t, so the camera blends from
				// the cut offsets to CameraPlayingPvpParam's offsets, now framed on the own
				// formation rather than the enemy.
				float t = pvpWait / cparam.CUT_TIME;

				Vector3		offsetPosStart	 	= cparam.CUT_OFFSET_POS;
				Vector3		offsetLookAtStart	= cparam.CUT_OFFSET_LOOKAT;

				CameraPlayingPvpParam bparam 	= mainCamera.GetComponent<CameraPlayingPvpParam>();
				Vector3		offsetPosEnd 		= bparam.OFFSET_POS;
				Vector3		offsetLookAtEnd		= bparam.OFFSET_LOOK_AT;

				Vector3		offsetLookAt 		= Vector3.Lerp(offsetLookAtStart, offsetLookAtEnd, cparam.CUT_LOOKAT_CURVE.Evaluate(1f - t));
				Vector3		pos       			= targetForm.transform.position;
				Vector3		lookat 				= pos + offsetLookAt;
				Vector3		offsetPos 			= Vector3.Lerp(offsetPosStart, offsetPosEnd, cparam.CUT_POS_CURVE.Evaluate(1f - t));
				Vector3		posPen				= pos + offsetPos;
				// Field of view is not set here, so it keeps the value CameraUpdateInternalPvp
				// last set.
				position = posPen;
				rotation = Quaternion.LookRotation(lookat - posPen);

				fovRate = 0.1f;

				if (!pvpCutin )
				{
					SoundManager.Play( "srb_se_ui_pvp_battle_start",false,null,false);
					pvpCutin = true;
				}

			}
		}
		else
		{
			if (fovWait > 0f)
			{
				// Split point of the pull-in: with fovWaitBase 0.5 this is max(0.2, 0.2) = 0.2, so
				// the FOV stays doubled for the first 0.3 seconds and then falls linearly.
				float rate = Mathf.Max(fovWaitBase - 0.3f, 0.2f);
	
				if (fovWait > rate)
				{
					fieldOfView = param.FIELD_OF_VIEW * 2f;
				}
				else
				{
					// Example: fovWait 0.1 with rate 0.2 gives 1.5 times the base FOV, reaching 1
					// times as fovWait reaches 0.
					fieldOfView = param.FIELD_OF_VIEW + param.FIELD_OF_VIEW * (fovWait / rate);
				}
			}
			else
			{
				fieldOfView = param.FIELD_OF_VIEW;
			}

			// Computed before the decrement, so the first frame after a request reports 1.
			fovRate = (fovWaitBase > 0f) ? (fovWait / fovWaitBase) : 0f;

			fovWait = Mathf.Max(0f, fovWait - deltaTime);
		}
	}

	/// <summary>
	/// カメラ制御が終わったかどうか
	/// </summary>
	public override bool IsFinishCtrl()
	{
		// Depends only on formation state, independent of pvpWait and fovWait.
		return targetForm.FormState == FormationController.FORMATION_STATE.BATTLE;
	}

	/// <summary>
	/// ラディアルブラーを行う
	/// </summary>
	public override void UpdateRadialBlur( CC_RadialBlur inRadialBlur , float t )
	{
		if (gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS)
		{
			// fovRate stays above 0 until the pull-in ends, so the blur lasts exactly as long as
			// the FOV zoom.
			if (fovRate > 0f)
			{
				inRadialBlur.enabled = true;
				inRadialBlur.center.x = 0.5f;
				inRadialBlur.amount = 0.1f;
			}
			else
			{
				inRadialBlur.enabled = false;
			}
		}
		else if (gameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			if (pvpWait > 0f)
			{
				inRadialBlur.enabled = true;
				// 0 during the move phase and 0.1 during the cut, as ProjectUpdate sets it.
				inRadialBlur.amount = fovRate;
			}
			else
			{
				inRadialBlur.enabled = false;
			}
		}
		else
		{
			// Other modes use the caller's t: above 0.4, an off-centre, weaker blur; at or below
			// it, a centred, stronger one.
			if (t > 0f)
			{
				inRadialBlur.enabled = true;
				
				if (t > 0.4f)
				{
					inRadialBlur.center.x = 1.5f;
					inRadialBlur.amount = 0.03f;
				}
				else
				{
					inRadialBlur.center.x = 0.5f;
					inRadialBlur.amount = 0.05f;
				}
			}
			else
			{
				inRadialBlur.enabled = false;
			}
		}
	}

	/// <summary>
	/// PvP時のカメラの更新
	/// </summary>
	private void CameraUpdateInternalPvp(CameraPvpStartParam sparam, FormationController inForm, float t)
	{
		Vector3		offsetLookAtStart	= sparam.OFFSET_LOOKAT_START;
		Vector3		offsetLookAtEnd		= sparam.OFFSET_LOOKAT_END;

		// Curves are sampled at 1 - t, so as t falls the sample moves from 0 toward 1 and the Lerp
		// moves from the start toward the end offsets.
		Vector3		offsetLookAt 		= Vector3.Lerp(offsetLookAtStart, offsetLookAtEnd, sparam.LOOKAT_CURVE.Evaluate(1f - t));
		Vector3		lookat 				= inForm.CharMiddlePos + offsetLookAt;

		Vector3		offsetPosStart	 	= sparam.OFFSET_POS_START;
		Vector3		offsetPosEnd 		= sparam.OFFSET_POS_END;
		Vector3		offsetPos 			= Vector3.Lerp(offsetPosStart, offsetPosEnd, sparam.POS_CURVE.Evaluate(1f - t));
		// The camera sits relative to the look-at point, not the formation, so it always looks
		// along -offsetPos.
		Vector3		posPen				= lookat + offsetPos;

		position = posPen;
		rotation = Quaternion.LookRotation(lookat - posPen);
		fieldOfView = sparam.FIELD_OF_VIEW;
	}
}
