/*
 * Piercing line bullet. Initialize places it at the user, faces it along the normalized move
 * direction, and attaches an optional display effect as a child. DoCount advances the countdown
 * and records how much of the remaining lifetime this step covers. ProjectUpdate then moves the
 * bullet forward by speed times that amount and tests the swept segment from the old to the new
 * position against each enemy. hitList makes sure each unit is damaged only once. The effect stays
 * hidden during preparation.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スキル弾Code010(線上ダメージ)
/// </summary>
public class SkillBulletCode010 : BulletBase {

	private float speed;
	private Vector3 moveDirection;
	private float lifeTimeCount;
	private float moveDelta;
	private BattleCollisionLine collision;
	private GameObject dispObj;
	private string burstEffectName;

	/// <summary>
	/// Units this bullet has already damaged. It is checked every step, so a unit that stays on the
	/// line across several steps is hit only once.
	/// </summary>
	private List<UnitBase> hitList;


	//---------------------------------------


	/// <summary>
	/// 初期化処理。
	/// </summary>
	public virtual void Initialize(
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
		bool inEnableBuff,
		float inCollisionScale = 1.0f
	) {
	
		Initialize( inActionBase, inPreparation, inUser, null, inPower, inEnableBuff );

		hitList = new List<UnitBase>();

		// Only the radius is set here; the segment ends are filled in on each step.
		collision = new BattleCollisionLine( inCollisionRadius * inCollisionScale );
		speed = inSpeed;

		moveDirection = inMoveDirec;
		// Normalized so that speed alone sets the distance travelled per unit of time.
		moveDirection.Normalize();

		burstEffectName = inBurstEffectName;

		// Aligns the bullet's forward with the move direction, so moving along local forward in
		// ProjectUpdate follows that direction.
		myTransform.rotation = Quaternion.LookRotation( moveDirection );

		lifeTimeCount = inLifeTime;
		moveDelta = 0;
	
		myTransform.position = user.transform.position;
		if ( inDispObjName != null ) {
			dispObj = EffectManager.InstantiateEffect( inDispObjName );
			if ( dispObj != null ) {
				// Parented without keeping world position, so the local offset, rotation and scale
				// are relative to the bullet.
				dispObj.transform.SetParent( myTransform, false );
				dispObj.transform.localPosition = inDispObjParam.localOffset;
				dispObj.transform.localRotation = Quaternion.Euler( inDispObjParam.localRotate );
				// 当たり判定拡大時はローカルスケールを上げる
				if ( inCollisionScale > 1.0f ) {
					dispObj.transform.localScale = Vector3.one * inCollisionScale;
				}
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
		// The child effect is released before the bullet's own object is destroyed.
		EffectManager.Dest( dispObj );
		dispObj = null;
		AssetUtil.DestroyAssetBundle( this.gameObject );
	}


	/// <summary>
	/// プロジェクタースクリプトアップデート
	/// </summary>
	/// <param name="deltaTime"></param>
	public override void ProjectUpdate(float deltaTime) {
		// Drops the reference if the effect has already been removed elsewhere.
		if ( !EffectManager.Exist( dispObj ) ) {
			dispObj = null;
		}

		// Finish is flagged here, but the rest of this step still runs.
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
		// Translate works in local space, so Vector3.forward is the move direction; e.g. speed 10
		// with a moveDelta of 0.016 moves 0.16.
		Vector3 move = tmpDirec * ( speed * moveDelta );
		// Start and End bracket this step's movement, so the test covers the whole path travelled.
		collision.Start = myTransform.position;
		myTransform.Translate( move );
		collision.End = myTransform.position;

		// 衝突判定を行い、当たっていたら処理
		List<UnitBase> targetList = user.BelongTeam.EnemyTeam.UnitList;
		for ( int i = 0; i < targetList.Count; ++i ) {
			// すでに当たったユニットはダメージを与えない
			bool hit = false;
			foreach ( var unit in hitList ) {
				if ( unit == targetList[ i ] ) {
					hit = true;
					break;
				}
			}
			if ( hit ) {
				continue;
			}

			if ( !targetList[ i ].IsAvailable() ) {
				continue;
			}
			// 接近状態の無敵を除く
			if ( targetList[ i ].IsStatic() ) {
				continue;
			}

			if ( targetList[ i ].HitCheck( collision ) ) {
				SetDamage( targetList[ i ], burstEffectName );
				hitList.Add( targetList[ i ] );
			}
		}
	}

	public override void DoCount( float deltaTime ){
		// 前フレーム移動距離
		base.DoCount( deltaTime );

		// moveDelta is clipped to the remaining lifetime so the final move does not overshoot;
		// e.g. 0.01 left with a 0.016 step moves for 0.01.
		if ( lifeTimeCount < deltaTime ) {
			moveDelta = lifeTimeCount;
		} else {
			moveDelta = deltaTime;
		}

		// Clamped at 0, and ProjectUpdate finishes the bullet once it gets there.
		lifeTimeCount = Mathf.Max( 0, lifeTimeCount - deltaTime );
	}
}
