/*
 * Places a stage prop whenever the effect camera renders it: it can turn toward the point in the
 * stage manager's StageInfo on chosen axes, and it can move by a sway offset passed between
 * objects through the manager. Initialize(StageManager) must run first to set the manager and the
 * base position.
 */
using UnityEngine;

public class CbStagePut : ProjectBehaviour {
	private Transform			myTransform;
	private StageManager		stageManager;

	private Vector4				prevStageInfo;
	private Vector3				basePosition;

	public enum BILLBOARD {
		NONE						= 0x00,

		X							= 1 << 0x00,
		Y							= 1 << 0x01,
		Z							= 1 << 0x02,
	}

	private BILLBOARD			billboard;
	private bool				sway;

	public BILLBOARD			Billboard {
		set { billboard = value; }
	}

	public bool				Sway {
		set { sway = value; }
	}

	public override void Initialize() {}

	public void Initialize(StageManager inStageManager) {
		stageManager		= inStageManager;

		myTransform			= transform;
		basePosition		= myTransform.localPosition;
		prevStageInfo		= Vector4.zero;
	}

	/// <summary>
	/// Unity calls this once per camera that renders the object, and only the effect camera gets
	/// past the check.
	/// </summary>
	private void OnWillRenderObject() {
		if (Camera.current != EffectManager.GetCamera()) {
			return;
		}

		if (billboard != BILLBOARD.NONE) {
			Vector4				stageInfo	= stageManager.StageInfo;
			if (stageInfo != prevStageInfo) {
				Vector3			prevEulerAngles	= myTransform.eulerAngles;

				myTransform.LookAt(new Vector3(stageInfo.x, stageInfo.y, stageInfo.z));

				Vector3			newEulerAngles	= myTransform.eulerAngles;
				if ((billboard & BILLBOARD.X) == 0) {
					newEulerAngles.x		= prevEulerAngles.x;
				}
				if ((billboard & BILLBOARD.Y) == 0) {
					newEulerAngles.y		= prevEulerAngles.y;
				}
				if ((billboard & BILLBOARD.Z) == 0) {
					newEulerAngles.z		= prevEulerAngles.z;
				}

				myTransform.eulerAngles		= newEulerAngles;

				prevStageInfo			= stageInfo;
			}
		}

		if (sway) {
			Vector3				srcSwayOffset	= myTransform.localPosition - basePosition;

			myTransform.localPosition			= basePosition + stageManager.SwayOffset;

			// Passes the old offset on: base 0, local (1,0,0) and shared (2,0,0) give local
			// (2,0,0) and shared (1,0,0).
			stageManager.SwayOffset				= srcSwayOffset;
		}
	}
}
