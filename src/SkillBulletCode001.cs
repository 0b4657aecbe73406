/*
 * Projectile that waits out a preparation time, then flies straight at a single target and damages
 * it on arrival. Initialize sets the start position, optionally from a bone of the caster, and
 * attaches a display effect. While timeCount is positive, ProjectUpdate hides the effect and keeps
 * the projectile on that bone. After that it shows the effect and moves at a fixed speed until it
 * reaches the target. Extinct releases the effect and destroys the object.
 */
using UnityEngine;

public class SkillBulletCode001 : BulletBase {
	private float speed;
	private Transform startTrans;
	private float startOffsetY;
	private float goalOffsetY;
	private GameObject dispObj;
	private string burstEffectName;

	public void Initialize (ActionBase                  inActionBase, float inPreparation,
	                        float                       inSpeed,
	                        string                      inDispObjName, ActionBase.DispObjParam inDispObjParam,
	                        string                      inBurstEffectName,
	                        float                       inPower, UnitBase inUser, UnitBase inTarget, bool inEnableBuff,
	                        BONE_KIND    inStartNode = BONE_KIND.ROOT, float inStartOffsetY = 0.0f, float inGoalOffsetY = 0.0f) {
        Initialize(inActionBase, inPreparation, inUser, inTarget, inPower, inEnableBuff);

		speed = inSpeed;
		burstEffectName = inBurstEffectName;

		startOffsetY = inStartOffsetY;
		goalOffsetY = inGoalOffsetY;

		Vector3 initPos = user.transform.position;
		// Start height here is an absolute y of startOffsetY, while the bone branch below adds the
		// offset to the bone's height.
		initPos.y = startOffsetY;
		myTransform.position = initPos;

		startTrans = null;
		// Only a CharController caster can supply a bone; ROOT or a missing bone keeps the
		// user-based start.
		if (user is CharController && inStartNode != BONE_KIND.ROOT) {
			CharController caster = (CharController)user;
			startTrans = caster.GetBoneTransform (inStartNode);
			if (startTrans != null) {
				initPos = startTrans.transform.position;
				initPos.y += startOffsetY;
				myTransform.position = initPos;
			}
		}

		if (inDispObjName != null) {
			dispObj = EffectManager.InstantiateEffect(inDispObjName, null);
			if (dispObj != null) {
				dispObj.transform.SetParent( myTransform, false );
				dispObj.transform.localPosition = inDispObjParam.localOffset;
				dispObj.transform.localRotation = Quaternion.Euler(inDispObjParam.localRotate);
				// The given scale multiplies the effect's own local scale component by component;
				// an all-ones scale skips this step.
				if (inDispObjParam.scale != Vector3.one) {
					dispObj.transform.localScale = new Vector3(dispObj.transform.localScale.x * inDispObjParam.scale.x,
					                                           dispObj.transform.localScale.y * inDispObjParam.scale.y,
					                                           dispObj.transform.localScale.z * inDispObjParam.scale.z);
				}
			}
		} else {
			dispObj = null;
		}
	}

	// このオブジェクトが不要になったとき、オブジェクトに必要な開放作業を行います。
	public override void Extinct()
	{
		EffectManager.Dest( dispObj );
		dispObj = null;

		// このオブジェクトの破棄
		AssetUtil.DestroyAssetBundle(gameObject);
	}

	// プロジェクトアップデート
	public override void ProjectUpdate( float deltaTime )
	{
		// Drops the reference once the effect no longer exists, so the later calls receive null
		// rather than a removed object.
		if (! EffectManager.Exist(dispObj)) {
			dispObj = null;
		}

		if (timeCount > 0.0f) {
			EffectManager.SetActive(dispObj, false);

			// 発射準備中はスタート位置を常に更新する
			if (startTrans != null) {
				Vector3 initPos = startTrans.transform.position;
				initPos.y += startOffsetY;
				myTransform.position = initPos;
			}
		} else {
			EffectManager.SetActive(dispObj, true);

			Vector3 goal = target.transform.position;
			// The goal's height is replaced with goalOffsetY as an absolute y.
			goal.y = goalOffsetY;
			Vector3 targetVec = goal - myTransform.position;
			float moveDistance = speed * deltaTime;

			// ゴールに到着なら消滅
			if (targetVec.magnitude <= moveDistance) {
				myTransform.position = target.transform.position;
				SetDamage(target, burstEffectName);
				isFinish = true;
			} else {
				Vector3 targetVecNorm = targetVec.normalized;
				myTransform.rotation = Quaternion.LookRotation(targetVecNorm);
				Vector3 front = Vector3.forward;
				Vector3 transPosition = front * moveDistance;
				// After LookRotation the local forward axis points at the goal, so translating
				// along local forward moves straight toward it.
				myTransform.Translate(transPosition);
			}
		}
	}
}
