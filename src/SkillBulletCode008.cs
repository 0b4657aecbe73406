/*
 * Single-target heal bullet. Initialize runs the shared setup and places an optional effect at the
 * target, the same way the single-target damage bullet does. Each update finishes at once if the
 * target is no longer available. Otherwise it waits out the preparation countdown, heals the
 * target by attackPower with the action's synergy coefficient, applies buffs when enabled, and
 * finishes.
 */
using UnityEngine;


/// <summary>
/// スキル弾Code008(単体回復)
/// </summary>
public class SkillBulletCode008 : BulletBase {


	//---------------------------------------

	public void Initialize(
		ActionBase inActionBase,
		float inPreparation, 
		string inDispObjName, 
		ActionBase.DispObjParam inDispObjParam,
		float inPower,
		UnitBase inUser,
		UnitBase inTarget,
		bool inEnableBuff
	) {
		Initialize( inActionBase, inPreparation, inUser, inTarget, inPower, inEnableBuff );
		// エフェクトを配置
		if ( inDispObjName != null ) {
			GameObject effectObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( effectObj != null ) {
				effectObj.transform.position = target.BasePosition;	
				effectObj.transform.rotation = Quaternion.LookRotation( Forward ) * Quaternion.Euler( inDispObjParam.localRotate );
				effectObj.transform.localPosition += effectObj.transform.rotation * inDispObjParam.localOffset;
				// エフェクトの拡大縮小を行う
				if ( inDispObjParam.scale != Vector3.one ) {
					effectObj.transform.localScale = new Vector3( ( effectObj.transform.localScale.x * inDispObjParam.scale.x ),
																  ( effectObj.transform.localScale.y * inDispObjParam.scale.y ),
																  ( effectObj.transform.localScale.z * inDispObjParam.scale.z ) );
				}
			}
		}
	}


	/// <summary>
	/// 消滅処理
	/// </summary>
	public override void Extinct() {
		AssetUtil.DestroyAssetBundle( this.gameObject );
	}

	
	/// <summary>
	/// プロジェクタースクリプトアップデート
	/// </summary>
	/// <param name="deltaTime"></param>
	public override void ProjectUpdate(float deltaTime) {

		// This check runs before the countdown, so a target that becomes unavailable during
		// preparation cancels the heal.
		if ( !target.IsAvailable() ) {
			isFinish = true;
			return;
		}

		if ( timeCount > 0 ) {
			return;
		}

		// 回復する
		target.ReceiveHeal( attackPower, CalcSynergyCoefficient( target ) );
		if ( enableBuff ) {
			// Passes the BUFF type here, where the damage bullets pass DEBUFF.
			CheckAbnormalStatus( target, BuffParameter.PAEAMETER_TYPE.BUFF );
		}
		isFinish = true;
	}

}
