/*
 * Single-target skill bullet. Initialize runs the shared setup and places an optional display
 * effect at the target, facing the user's formation direction, with the parameter's rotation,
 * offset and scale. Once the preparation countdown reaches 0, ProjectUpdate deals damage to that
 * one target, using the burst effect as the hit effect, and finishes in the same step.
 */
using UnityEngine;

/// <summary>
/// スキル弾Code003(単体ダメージ)
/// </summary>
public class SkillBulletCode003 : BulletBase {
	// インスタンス化するエフェクト
	private string burstEffectName;

	//---------------------------------------

	public void Initialize(
		ActionBase inActionBase,	
		float inPreparation, 
		string inDispObjName, 
		ActionBase.DispObjParam inDispObjParam, 
		string inBurstEffectName,
		float inPower,
		UnitBase inUser,
		UnitBase inTarget,
		bool inEnableBuff ) 
	{
		Initialize( inActionBase, inPreparation, inUser, inTarget, inPower, inEnableBuff );
		burstEffectName = inBurstEffectName;
		// エフェクトを配置
		if ( inDispObjName != null ) {
			GameObject effectObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( effectObj != null ) {
				effectObj.transform.position = target.BasePosition;	
				// Rotation is set before the offset is added, so the offset is applied in the
				// rotated frame.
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

		// Damage is attempted once, and the bullet finishes whether or not it lands.
		if ( timeCount <= 0 ) {
			// ダメージ設定
			SetDamage( target, burstEffectName );
			// 終了
			isFinish = true;
		}
	}
}
