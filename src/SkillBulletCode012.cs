/*
 * Single-hit moving bullet. Initialize places it at the user, faces it along the normalized move
 * direction, and attaches an optional child effect. After the preparation countdown, each update
 * moves it forward by speed times deltaTime and centres its collision circle on the new position.
 * It then damages the first available, non-static enemy it overlaps and finishes. It also finishes
 * once the lifetime counted down in DoCount runs out, and the effect stays hidden while preparing.
 */
using UnityEngine;


/// <summary>
/// スキル弾Code012(単体ダメージ ダメージ発生時に移動を終了する)
/// </summary>
public class SkillBulletCode012 : BulletBase {

	private float speed;
	private Vector3 moveDirection;
	private float lifeTimeCount;
	private float moveDelta;
	private BattleCollisionCircle collision;
	// 使用者のキャラ情報
	private CharController userChar;
	private GameObject dispObj;
	private string burstEffectName;


	//---------------------------------------


	/// <summary>
	/// 初期化処理。
	/// </summary>
	public void Initialize(
		ActionBase inActionBase,
		float inPreparation,
		float inPower,
		float inSpeed,
		Vector3 inMoveDirec, 
		float inLifeTime, 
		float inCollisionRadius,
		string inDispObjName,
		ActionBase.DispObjParam inDispObjParam,
		string inBurstEffectName,
		UnitBase inUser,
		bool inEnableBuff
	) {
		Initialize( inActionBase, inPreparation, inUser, null, inPower, inEnableBuff );

		userChar = (CharController)user;
		if( userChar == null ){
			Debug.LogError( "侵攻戦・アクション・使用者コンポーネントが見つかりません(SkillBulletCode012.cs)" );
		}

		// The radius is used without a scale factor, and the circle's position is updated on every
		// step.
		collision = new BattleCollisionCircle( inCollisionRadius );

		speed = inSpeed;

		moveDirection = inMoveDirec;
		moveDirection.Normalize();

		burstEffectName = inBurstEffectName;

		myTransform.rotation = Quaternion.LookRotation( moveDirection );

		lifeTimeCount = inLifeTime;
		moveDelta = 0;
	
		myTransform.position = user.transform.position;
		if ( inDispObjName != null ) {
			dispObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( dispObj != null ) {
				// Parented without keeping world position, so the offset, rotation and scale that
				// follow are relative to the bullet.
				dispObj.transform.SetParent( myTransform, false);	

				dispObj.transform.localPosition = inDispObjParam.localOffset;
				dispObj.transform.localRotation = Quaternion.Euler( inDispObjParam.localRotate );
				// エフェクトの拡大縮小を行う
				if ( inDispObjParam.scale != Vector3.one ) {
					dispObj.transform.localScale = new Vector3( ( dispObj.transform.localScale.x * inDispObjParam.scale.x ),
						( dispObj.transform.localScale.y * inDispObjParam.scale.y ),
						( dispObj.transform.localScale.z * inDispObjParam.scale.z ) );
				}
			}
		} else {
			dispObj = null;
		}
	}

	/// <summary>
	/// 消滅処理
	/// </summary>
	public override void Extinct() {
		EffectManager.Dest( dispObj );
		dispObj = null;
		AssetUtil.DestroyAssetBundle( this.gameObject );
	}




	/// <summary>
	/// プロジェクタースクリプトアップデート
	/// </summary>
	/// <param name="deltaTime"></param>
	public override void ProjectUpdate(float deltaTime) {
		if ( !EffectManager.Exist( dispObj ) ) {
			dispObj = null;
		}

		// Lifetime expiry flags finish, but this step still moves and tests once more.
		if ( lifeTimeCount <= 0 ) {
			isFinish = true;
		}

		if ( timeCount > 0 ) {
			EffectManager.SetActive( dispObj, false );
			return;
		} else {
			EffectManager.SetActive( dispObj, true );
		}
		
		// 進む
		Vector3 tmpDirec = Vector3.forward;
		// E.g. speed 8 and a deltaTime of 0.02 move 0.16 along the bullet's local forward.
		Vector3 move = tmpDirec * speed * deltaTime;
		myTransform.Translate( move );

		// Only the new position is tested, as a circle; the path between steps is not swept.
		collision.Position = myTransform.position;

		// 衝突判定を行い、当たっていたら処理
		foreach ( var unit in userChar.BelongTeam.EnemyTeam.UnitList ) {
			if ( !unit.IsAvailable() ) {
				continue;
			}
			// 接近状態の無敵を除く
			if ( unit.IsStatic() ) {
				continue;
			}

			if ( unit.HitCheck( collision ) ) {
				SetDamage( unit, burstEffectName );
				// Stops at the first unit hit in list order, whether or not the damage lands.
				isFinish = true;
				break;
			}
		}
	}
	

	public override void DoCount( float deltaTime ){
		// 前フレーム移動距離
		base.DoCount( deltaTime );

		if ( lifeTimeCount < deltaTime ) {
			moveDelta = lifeTimeCount;
		} else {
			moveDelta = deltaTime;
		}

		// Lifetime counts down alongside the preparation countdown and stays at 0 once spent,
		// which ProjectUpdate reads as the end.
		lifeTimeCount = Mathf.Max( 0, lifeTimeCount - deltaTime );
	}
}
