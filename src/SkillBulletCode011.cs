/*
 * Area skill bullet with a rectangular hit zone. Initialize scales the rectangle's z extent by the
 * height scale and its x extent by the width scale, then sets it at the given position and angle.
 * It also sets up an optional effect, rotated by that angle from the user's facing. After the
 * preparation countdown, ProjectUpdate gathers every available, non-static enemy that overlaps the
 * rectangle, damages each, and finishes in that step.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スキル弾Code011(範囲ダメージ(正方形))
/// </summary>
public class SkillBulletCode011 : BulletBase {
	// インスタンス化するエフェクト
	private string burstEffectName;
	private BattleCollisionSquare collision;
	// 使用者のキャラ情報
	private CharController userChar;


	//---------------------------------------


	public void Initialize(
		ActionBase inActionBase,
		float inPreparation, 
		float inPower,
		Vector3 inCollisionPos, 
		Vector3 inCollisionRect, 
		float inCollisionAngle,
		string inDispObjName,
		ActionBase.DispObjParam inDispObjParam,
		string inBurstEffectName,
		UnitBase inUser,
		bool inEnableBuff,
		float inCollisionScaleH = 1.0f,
		float inCollisionScaleW = 1.0f
	) {
		Initialize( inActionBase, inPreparation, inUser, null, inPower, inEnableBuff );

		userChar = (CharController)user;
		if( userChar == null ){
			Debug.LogError( "侵攻戦・アクション・使用者コンポーネントが見つかりません(SkillBulletCode011.cs)" );
		}

		Vector3 collRect = inCollisionRect;
		// Height scales z and width scales x; e.g. a rect of (2,0,4) with H 1.5 and W 2 becomes
		// (4,0,6).
		collRect.z *= inCollisionScaleH;
		collRect.x *= inCollisionScaleW;
		collision = new BattleCollisionSquare( collRect );
		collision.Position = inCollisionPos;
		collision.Angle = inCollisionAngle;

		burstEffectName = inBurstEffectName;
		// エフェクトを配置
		if ( inDispObjName != null ) {
			GameObject effectObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( effectObj != null ) {
				effectObj.transform.position = collision.Position;	
				Vector3 rotDirec = CharBattleUtil.Angle2Direction( Forward, collision.Angle );
				effectObj.transform.rotation = Quaternion.LookRotation( rotDirec ) * Quaternion.Euler( inDispObjParam.localRotate );
				effectObj.transform.localPosition += effectObj.transform.rotation * inDispObjParam.localOffset;
				// 当たり判定拡大時はローカルスケールを上げる
				if ( inCollisionScaleH > 1.0f || inCollisionScaleW > 1.0f ) {
					Vector3 effScale = Vector3.one;
					effScale.z *= inCollisionScaleH;
					effScale.x *= inCollisionScaleW;
					effectObj.transform.localScale = effScale;
				}
				// エフェクトの拡大縮小を行う
				if ( inDispObjParam.scale != Vector3.one ) {
					// The display scale multiplies onto whatever scale the previous step left.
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

		if ( timeCount <= 0 ) {
			// 衝突判定を行い、当たっていたら処理
			List<UnitBase> targetList = new List<UnitBase>();

			// Enemies come from the user's team. Hits are collected first and damaged only after
			// this loop.
			foreach ( var unit in userChar.BelongTeam.EnemyTeam.UnitList ) {
				if ( !unit.IsAvailable() ) {
					continue;
				}
				// 接近状態の無敵を除く
				if ( unit.IsStatic() ) {
					continue;
				}

				if ( unit.HitCheck( collision ) ) {
					targetList.Add( unit );
				}
			}

			// ダメージを与える
			foreach ( var unit in targetList ) {
				SetDamage( unit, burstEffectName );
			}
			// 終了
			isFinish = true;
		}
	}
}
