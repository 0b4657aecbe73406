/*
 * Inspector-tuned start-shot values: CameraStart samples both curves at 1 - wait/MOVE_TIME as Lerp
 * factors between the START and END offsets, and CameraPlayingStart reads MOVE_TIME as its PVP
 * move length.
 */
using UnityEngine;

/// <summary>
/// カメラ開始演出用パラメータ
/// </summary>
public class CameraStartParam : ProjectBehaviour 
{
    public Vector3        OFFSET_LOOKAT_START;    	// 注視点開始オフセット
    public Vector3        OFFSET_LOOKAT_END;      	// 注視点終了オフセット
    public Vector3        OFFSET_POS_START;    	    // カメラ開始オフセット
    public Vector3        OFFSET_POS_END;      	    // カメラ終了オフセット

    public float          FIELD_OF_VIEW;            // 視野

	public float		  MOVE_TIME;				// 待機時間

    public AnimationCurve POS_CURVE;                // カメラの動きの曲線
    public AnimationCurve LOOKAT_CURVE;             // 注視点の動きの曲線

	public override void Initialize(){}
}
