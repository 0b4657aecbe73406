/*
 * Inspector-tuned values for CameraPlayingStart's PVP start shot. The START/END offsets, the two
 * curves and FIELD_OF_VIEW shape the move phase, which lasts CameraStartParam's MOVE_TIME. The
 * CUT_ fields shape the final CUT_TIME seconds, blending toward CameraPlayingPvpParam's offsets.
 */
using UnityEngine;

/// <summary>
/// カメラPVP開始演出用パラメータ
/// </summary>
public class CameraPvpStartParam : ProjectBehaviour 
{
    public Vector3        OFFSET_LOOKAT_START;    	// 注視点開始オフセット
    public Vector3        OFFSET_LOOKAT_END;      	// 注視点終了オフセット
    public Vector3        OFFSET_POS_START;    	    // カメラ開始オフセット
    public Vector3        OFFSET_POS_END;      	    // カメラ終了オフセット

    public float          FIELD_OF_VIEW;            // 視野

    public AnimationCurve POS_CURVE;                // カメラの動きの曲線
    public AnimationCurve LOOKAT_CURVE;             // 注視点の動きの曲線

	public float		  CUT_TIME;					// カットインの生存時間

	public Vector3        CUT_OFFSET_POS;    		// カットインカメラ開始オフセット
	public Vector3        CUT_OFFSET_LOOKAT;    	// カットイン注視点開始オフセット

    public AnimationCurve CUT_POS_CURVE;            // カットインカメラの動きの曲線
	public AnimationCurve CUT_LOOKAT_CURVE;         // カットインカメラの注視点の動きの曲線

	public override void Initialize(){}
}
