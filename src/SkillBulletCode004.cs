/*
 * Area skill bullet with a circular hit zone. Initialize builds the circle at the given position,
 * with its radius times the scale, and places an optional effect there, rotated by the collision
 * angle from the user's facing. After the preparation countdown, ProjectUpdate collects every
 * available, non-static enemy whose collision meets the circle, damages each, and finishes in that
 * same step.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スキル弾Code004(範囲ダメージ)
/// </summary>
public class SkillBulletCode004 : BulletBase {
	// インスタンス化するエフェクト
	private string burstEffectName;
	private BattleCollisionCircle collision;
	// 使用者のキャラ情報
	private CharController userChar;


	//---------------------------------------


	public void Initialize(
		ActionBase inActionBase,
		float inPreparation, 
		float inPower,
		Vector3 inCollisionPos, 
		float inCollisionRadius, 
		float inCollisionAngle,
		string inDispObjName,
		ActionBase.DispObjParam inDispObjParam,
		string inBurstEffectName,
		UnitBase inUser,
		bool inEnableBuff,
		float inCollisionScale = 1.0f
	) {
		// No single target is given; the collision test decides who is hit.
		Initialize( inActionBase, inPreparation, inUser, null, inPower, inEnableBuff );

		// The user is expected to be a character, since its team supplies the enemy list.
		userChar = (CharController)user;
		if( userChar == null ){
			Debug.LogError( "侵攻戦・アクション・使用者コンポーネントが見つかりません(SkillBulletCode004.cs)" );
		}

		burstEffectName = inBurstEffectName;
		// 衝突
		collision = new BattleCollisionCircle( inCollisionRadius * inCollisionScale );
		collision.Position = inCollisionPos;
		// エフェクトを配置
		if ( inDispObjName != null ) {
			GameObject effectObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( effectObj != null ) {
				effectObj.transform.position = collision.Position;	
				Vector3 rotDirec = CharBattleUtil.Angle2Direction( Forward, inCollisionAngle );
				effectObj.transform.rotation = Quaternion.LookRotation( rotDirec ) * Quaternion.Euler( inDispObjParam.localRotate );
				effectObj.transform.localPosition += effectObj.transform.rotation * inDispObjParam.localOffset;
				// 当たり判定拡大時はローカルスケールを上げる
				if ( inCollisionScale > 1.0f ) {
					// An enlarged hit area replaces the effect's local scale with a uniform one;
					// the display scale is then multiplied on top.
					effectObj.transform.localScale = Vector3.one * inCollisionScale;
				}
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

		if ( timeCount <= 0 ) {
			// 衝突判定を行い、当たっていたら処理
			List<UnitBase> targetList = new List<UnitBase>();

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
