/*
 * Inspector values for co-op framing; in MULTI_COOP games, CameraPlayingBase copies all four over
 * the matching CameraPlayingParam fields.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class CameraPlayingCoopParam : ProjectBehaviour
{
    public Vector3	OFFSET_POS;					// 自分の位置から相対的
    public Vector3	OFFSET_LOOK_AT;				// 自分の位置から相対的
    public float	CAMERA_ROLL;				// Z軸
    public float	FIELD_OF_VIEW;

    //*************************************************************************

public override void Initialize()
{
}

//=========================================================================
}
