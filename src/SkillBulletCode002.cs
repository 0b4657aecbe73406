/*
 * Delayed area burst that damages every unit in a list captured at Initialize once the preparation
 * time is over, then finishes. Initialize also places one display effect at the average base
 * position of those targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBulletCode002 : BulletBase {
	private string burstEffectName;
	List<UnitBase> targetList;

	public void Initialize (ActionBase inActionBase, float inPreparation,
	                        string inDispObjName, ActionBase.DispObjParam inDispObjParam,
	                        string inBurstEffectName,
	                        float inPower, UnitBase inUser, List<UnitBase> inTargetList, bool inEnableBuff) {
        Initialize (inActionBase, inPreparation, inUser, null, inPower, inEnableBuff);

		burstEffectName = inBurstEffectName;
		// The list is copied, so later changes to the caller's list don't change who is hit.
		targetList = new List<UnitBase> (inTargetList);

		if (inDispObjName != null) {
			Vector3 averageTargetPos = Vector3.zero;
			int targetCount = 0;
			foreach (UnitBase t in targetList) {
				averageTargetPos += t.BasePosition;
				targetCount ++;
			}

			// With no targets, no effect is created.
			if (targetCount > 0) {
				averageTargetPos /= (float)targetCount;
				// x is zeroed after averaging; for example, targets at (2,0,4) and (4,0,6) average
				// to (3,0,5), and the effect sits at (0,0,5).
				averageTargetPos.x = 0.0f;
				GameObject egDispObj = EffectManager.InstantiateEffect(inDispObjName, null);
				if (egDispObj != null) {
					egDispObj.transform.position = averageTargetPos;
					egDispObj.transform.rotation = Quaternion.LookRotation (this.Forward) * Quaternion.Euler(inDispObjParam.localRotate);
					// The offset is turned by the effect's final rotation before being added.
					egDispObj.transform.localPosition += egDispObj.transform.rotation * inDispObjParam.localOffset;
					if (inDispObjParam.scale != Vector3.one) {
						egDispObj.transform.localScale = new Vector3(egDispObj.transform.localScale.x * inDispObjParam.scale.x,
						                                             egDispObj.transform.localScale.y * inDispObjParam.scale.y,
						                                             egDispObj.transform.localScale.z * inDispObjParam.scale.z);
					}
				}
			}
		}
	}
	
	// このオブジェクトが不要になったとき、オブジェクトに必要な開放作業を行います。
	public override void Extinct()
	{
		// このオブジェクトの破棄
		AssetUtil.DestroyAssetBundle(gameObject);
	}
	
	// プロジェクトアップデート
	public override void ProjectUpdate( float deltaTime )
	{
		// Fires in the first update where timeCount is no longer positive; an empty list finishes
		// without dealing damage.
		if (timeCount <= 0.0f) {
			foreach (UnitBase t in targetList) {
				SetDamage(t, burstEffectName);
			}
			isFinish = true;
		}
	}
}
