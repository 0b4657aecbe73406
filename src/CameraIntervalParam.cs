/*
 * Inspector-set layout for one interval camera (look-at and position offsets, field of view, TIME
 * countdown and the two blend-in curves); several can sit on the main camera for CameraInterval to
 * pick from.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CameraIntervalParam : ProjectBehaviour
{
    public Vector3 OFFSET_LOOKAT;
    public Vector3 OFFSET_POS;

    public float FIELD_OF_VIEW;
    public float TIME;

    public AnimationCurve IN_POS_CURVE;
    public AnimationCurve IN_ROTATE_CURVE;

    //*************************************************************************

public override void Initialize()
{
}

//=========================================================================
}
