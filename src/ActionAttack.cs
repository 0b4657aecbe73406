/*
 * Runs an attack action that fires one or more volleys of bullets per use. The bullet component
 * for each volley is chosen from the target type and the bullet type. StartAction aims the shot or
 * picks targets and reloads the volley counter. DoCount drains the interval timer once preparation
 * is over, and ProjectUpdateInternal2 fires a volley whenever that timer is at zero, calling
 * FinishAction after the last volley. ProjectUpdate refreshes the aimed direction or position
 * before the base update. For action skills, ProjectUpdateInternal1 runs hit checks at unit scale
 * and ProjectUpdateInternal3 runs them at the collision scales.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionAttack : ActionBase {
	/// <summary>
	/// Travel speed of the bullet; multiplied by bulletLifeTime it also gives the straight-shot
	/// length used for the marker frame and the hit checks.
	/// </summary>
	private float							speed;
	/// <summary>
	/// Bone the PROJECT bullet starts from; it is passed to SkillBulletCode001 together with the
	/// two Y offsets below.
	/// </summary>
	private BONE_KIND						startNodePos;
	private float							startOffsetY;
	private float							goalOffsetY;
	private float							bulletLifeTime;
	private string							burstEffectName;
	/// <summary>
	/// Angle offsets added to the main shot's angle for extra STRAIGHT_BLOCK lines; each entry adds
	/// one more bullet to every volley.
	/// </summary>
	private List<float>						exWayAngles;
	/// <summary>
	/// Number of volleys per action.
	/// </summary>
	private int								bulletNum;
	/// <summary>
	/// Time reloaded into bulletIntervalCount after each volley.
	/// </summary>
	private float							bulletInterval;
	/// <summary>
	/// When true, only the first volley gets dispObjectName and later volleys pass null, so they
	/// show no display object.
	/// </summary>
	private bool							dispObjOnce;
	/// <summary>
	/// When false, only the first volley gets the buff flag.
	/// </summary>
	private bool							enableAllBuff;
	/// <summary>
	/// Volleys still to fire; reloaded from bulletNum in StartAction and decremented after each
	/// volley.
	/// </summary>
	private int								restBulletNum;
	/// <summary>
	/// Time left until the next volley; zero or less means ProjectUpdateInternal2 fires on its next
	/// call.
	/// </summary>
	private float							bulletIntervalCount;

	/////////////////////////////////////////////////////////
	//	コンストラクタ
	/////////////////////////////////////////////////////////
	public ActionAttack(ActionCodeAttack inParam)
		: base((ActionParamBase)inParam) {
		// パラメータ設定
		this.speed = inParam.speed;
		this.startNodePos = inParam.startNodePos;
		this.startOffsetY = inParam.startOffsetY;
		this.goalOffsetY = inParam.goalOffsetY;
		this.bulletLifeTime = inParam.bulletLifeTime;
		// An empty name is stored as null, and the asset methods test for null to skip the effect.
		this.burstEffectName = (inParam.burstEffectName != string.Empty) ? inParam.burstEffectName : null;
		// The parameter list is copied into a new list, so it must not be null, because the List
		// constructor throws on null.
		this.exWayAngles = new List<float>(inParam.exWayAngles);
		this.bulletNum = inParam.bulletNum;
		this.bulletInterval = inParam.bulletInterval;
		this.dispObjOnce = inParam.dispObjOnce;
		this.enableAllBuff = inParam.enableAllBuff;
	}

	/////////////////////////////////////////////////////////
	//	インスタンスの初期化
	/////////////////////////////////////////////////////////
	public override void Initialize(
		CharController inChara, CharBaseData.ActionDataBase inActionData,
		GameManager inGameManager, BulletManager inBulletManager,
		CameraManager inCameraManager, StageManager inStageManager,
		CharBattleGUIManager inGuiManager,
		KIND inKind, int inLevel, int inRandomSeed ) {
		// ベースの初期化
		base.Initialize(
			inChara, inActionData,
			inGameManager, inBulletManager,
			inCameraManager, inStageManager,
			inGuiManager,
			inKind, inLevel, inRandomSeed );

		// Clears both counters, so no volley is pending until StartAction reloads them.
		this.restBulletNum = 0;
		this.bulletIntervalCount = 0f;
	}

	/////////////////////////////////////////////////////////
	//	アセットの読み込み予約
	/////////////////////////////////////////////////////////
	public override void ReqLoadAsset( int inPriority ) {
		// ベースの処理を実行
		base.ReqLoadAsset( inPriority );

		// エフェクトの読み込み予約
		if( this.burstEffectName != null ) {
			// Only a named burst effect is reserved; CacheAsset and UnloadAsset use the same null
			// check, so the three calls stay paired.
			EffectManager.ReqLoadEffect( this.burstEffectName , inPriority );
		}
	}
	
	/////////////////////////////////////////////////////////
	//	アセットのキャッシュ化
	/////////////////////////////////////////////////////////
	public override void CacheAsset() {
		// ベースの処理を実行
		base.CacheAsset();

		// エフェクトのキャッシュ化
		if( this.burstEffectName != null ) {
			EffectManager.CacheEffect( this.burstEffectName );
		}
	}
	
	/////////////////////////////////////////////////////////
	//	アセットの解放
	/////////////////////////////////////////////////////////
	public override void UnloadAsset() {
		// ベースの処理を実行
		base.UnloadAsset();

		// エフェクトの解放
		if( this.burstEffectName != null ) {
			EffectManager.UnloadEffect( this.burstEffectName );
		}
	}

	/////////////////////////////////////////////////////////
	//	アクションを開始させる
	/////////////////////////////////////////////////////////
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed ) {
		// ベースの処理を実行
		base.StartAction( inTargetUnit, inRandomSeed );

		// アクションの種類を確認
		if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
			// 向きを設定
			SetDirection( shotDir );

			// マーカーが設定されておらず、マーカーオブジェクトがある場合には作成する
			if( this.dispMarker == null && this.dispMarkerObjectName != null ) {
				// Straight shots get a rectangular frame sized to the bullet path; every other
				// bullet type falls back to CreateMarker.
				if(( this.bulletType == ActionParamBase.BULLET.STRAIGHT_BLOCK )
				|| ( this.bulletType == ActionParamBase.BULLET.STRAIGHT_THROUGH )) {
					this.dispMarker = EffectManager.InstantiateEffect( this.dispMarkerObjectName, null );
					if( this.dispMarker != null ) {
						// The marker starts at the character and faces along shotDir.
						this.dispMarker.transform.position = myChar.transform.position;
						this.dispMarker.transform.rotation = Quaternion.LookRotation( this.shotDir );
						this.markerFrameSquare = this.dispMarker.GetComponent<RangeFrameSquare>();
						if( this.markerFrameSquare != null ) {
							// サイズを決める
							float collisionWidth = this.collisionRadius*2;
							// The frame is as wide as the bullet and as long as its flight; for
							// example, radius 0.3, speed 10 and lifetime 0.5 give a 0.6 by 5
							// frame.
							float collisionLength = this.speed*this.bulletLifeTime;
							this.markerFrameSquare.setSize( collisionWidth, collisionLength );

							// マーカーの位置をオフセットして整える
							Vector3 temp = this.shotDir;
							// Normalizing makes the offset below depend only on collisionLength,
							// not on the magnitude of shotDir.
							temp.Normalize();
							// Moves the marker half the path length forward; a length of 5 shifts
							// it 2.5 units, so its position lies at the middle of the path.
							Vector3 newPos = this.dispMarker.transform.position + temp * ( collisionLength * 0.5f );
							this.dispMarker.transform.position = newPos;
						}
					}
				} else {
					CreateMarker();
				}
			}
		} else {
			// ターゲットを決める
			DecideTarget( myChar.BelongTeam.EnemyTeam.UnitList );
		}

		// 弾発射カウンタ再設定
		this.restBulletNum = this.bulletNum;
		// After this reload the first volley sees restBulletNum equal to bulletNum and counts as
		// the first bullet, and an interval of zero lets it fire without waiting.
		this.bulletIntervalCount = 0f;
	}

	/////////////////////////////////////////////////////////
	//	弾発射(設定した向きに発射する弾)
	/////////////////////////////////////////////////////////
	private BulletBase LaunchBulletDirection( Vector3 inDirection, bool inFirstBullet, bool inEnableBuff ) {
		// Builds a bullet that flies along inDirection; only the two straight types are handled,
		// and any other type returns null.
		BulletBase myBullet = null;

		// 種類で処理を分岐
		switch( this.bulletType ) {
		case ActionParamBase.BULLET.STRAIGHT_BLOCK:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode012 comp = obj.AddComponent<SkillBulletCode012>();
				// If no component comes back, the error is logged and break leaves the switch, so
				// the method returns null.
				if( comp == null ) {
					Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillBulletCode012.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					GetAttackPower(),
					this.speed, inDirection, this.bulletLifeTime, this.collisionRadius,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					this.myChar, inEnableBuff
				);
				myBullet = comp;
			}
			break;
		// Same as the blocking shot, but it uses SkillBulletCode010 and also passes
		// CollisionScale.
		case ActionParamBase.BULLET.STRAIGHT_THROUGH:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode010 comp = obj.AddComponent<SkillBulletCode010>();
				if( comp == null ) {
					Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillCode010.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					GetAttackPower(),
					this.speed, inDirection, this.bulletLifeTime, this.collisionRadius,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					this.myChar, inEnableBuff,
					CollisionScale
				);
				myBullet = comp;
			}
			break;

		default:
			break;
		}

		return( myBullet );
	}

	/////////////////////////////////////////////////////////
	//	弾発射(選択した座標に発生させる弾)
	/////////////////////////////////////////////////////////
	private BulletBase LaunchBulletPosition( Vector3 inPosition, float inAngle, bool inFirstBullet, bool inEnableBuff ) {
		// Builds an area bullet at inPosition rotated by inAngle; only the circle and square types
		// are handled, and any other type returns null.
		BulletBase myBullet = null;

		// 種類で処理を分岐
		switch( this.bulletType ) {
		// The circle area uses collisionRadius and CollisionScale.
		case ActionParamBase.BULLET.AREA_CIRCLE:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode004 comp = obj.AddComponent<SkillBulletCode004>();
				if( comp == null ) {
					Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillCode004.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					GetAttackPower(),
					inPosition, this.collisionRadius, inAngle,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					this.myChar, inEnableBuff,
					CollisionScale
				);
				myBullet = comp;
			}
			break;
		// The square area uses collisionRect with both collision scales.
		case ActionParamBase.BULLET.AREA_SQUARE:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode011 comp = obj.AddComponent<SkillBulletCode011>();
				if( comp == null ) {
					Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillCode011.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					GetAttackPower(),
					inPosition, this.collisionRect, inAngle,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					this.myChar, inEnableBuff,
					CollisionScale, CollisionScale2
				);
				myBullet = comp;
			}
			break;

		default:
			break;
		}

		return( myBullet );
	}

	/////////////////////////////////////////////////////////
	//	弾発射(ターゲットに対して発射する弾)
	/////////////////////////////////////////////////////////
	private BulletBase LaunchBullet( UnitBase inTarget, bool inFirstBullet, bool inEnableBuff ) {
		// Builds a bullet aimed at one target unit; for straight and area types it turns the
		// target into a direction or a position and delegates to the launchers above.
		BulletBase myBullet = null;

		// 種類で処理を分岐
		switch( this.bulletType ) {
		// A travelling bullet that carries the speed, the start bone and both Y offsets along with
		// the target.
		case ActionParamBase.BULLET.PROJECT:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode001 comp = obj.AddComponent<SkillBulletCode001>();
				if( comp == null ) {
					Debug.LogError( "侵攻戦・通常攻撃弾コンポーネントが見つかりません(SkillCode001.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					this.speed,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					GetAttackPower(),
					this.myChar, inTarget, inEnableBuff,
					this.startNodePos, this.startOffsetY, this.goalOffsetY
				);
				myBullet = comp;
			}
			break;
		// A bullet bound directly to the target, so no speed or direction is passed.
		case ActionParamBase.BULLET.INSTANT_EACH:
			{
				// GameObject作って(空だよ)...
				GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
				// むずかしそうなBulletをアタッチ.
				SkillBulletCode003 comp = obj.AddComponent<SkillBulletCode003>();
				if( comp == null ) {
					Debug.LogError( "侵攻戦・通常攻撃弾コンポーネントが見つかりません(SkillCode003.cs)" );
					break;
				}

				// 生成！
				comp.Initialize(
					this, this.bulletPreparation,
					( (!this.dispObjOnce) || inFirstBullet )? this.dispObjectName : null,
					this.dispObjectParam,
					this.burstEffectName,
					GetAttackPower(),
					this.myChar, inTarget, inEnableBuff
				);
				myBullet = comp;
			}
			break;
		case ActionParamBase.BULLET.STRAIGHT_BLOCK:
			{
                // 射線
                Vector3 direction = ( inTarget.BasePosition - myChar.transform.position );
                // If the target stands exactly at the character's position, Normalize leaves a
                // zero vector.
                direction.Normalize();

                // 追加射線
                if (this.exWayAngles.Count > 0) {
                    // Extra lines are measured as angles from world forward; offsets {-15, 15}
                    // around a start angle of 30 give extra lines at 15 and 45, in whatever unit
                    // Direction2Angle uses.
                    float StartAngle = CharBattleUtil.Direction2Angle(Vector3.forward, direction);
                    for (int i = 0; i < this.exWayAngles.Count; i++) {
                        Vector3 exWayDirection = CharBattleUtil.Angle2Direction(Vector3.forward, StartAngle + exWayAngles[i]);
				        // Extra bullets go straight to the bullet manager; only the main bullet is
				        // returned, and the caller adds that one.
				        bulletManager.AddBullet( LaunchBulletDirection(exWayDirection, inFirstBullet, inEnableBuff) );
                    }
                }

                // メイン射線
                myBullet = LaunchBulletDirection( direction, inFirstBullet, inEnableBuff );
			}
			break;
		case ActionParamBase.BULLET.STRAIGHT_THROUGH:
			{
                // 射線
                Vector3 direction = ( inTarget.BasePosition - myChar.transform.position );
                direction.Normalize();
                // A piercing shot has no extra lines, only the main one.
                myBullet = LaunchBulletDirection( direction, inFirstBullet, inEnableBuff );
			}
			break;
		case ActionParamBase.BULLET.AREA_CIRCLE:
		case ActionParamBase.BULLET.AREA_SQUARE:
			{
                // 射線
                Vector3 direction = ( inTarget.BasePosition - myChar.transform.position );
                direction.Normalize();
                // The area is centred on the target and pushed collisionOffset further along the
                // line of fire; an offset of 1 puts the centre 1 unit beyond the target.
                Vector3 position = ( inTarget.BasePosition + direction * collisionOffset );
                // The area is turned to face along the line from the character to the target.
                float angle = CharBattleUtil.Direction2Angle(Vector3.forward, direction);
                myBullet = LaunchBulletPosition( position, angle, inFirstBullet, inEnableBuff );
			}
			break;

		default:
			break;
		}

		return( myBullet );
	}

	// ----------------------------------------
	// 弾更新(1)
	// ※１：更新処理の早い段階で被弾判定実行
	// ※アクションスキルではこのタイミングで
	//   当たり判定チェックを実行する必要あり
	// ----------------------------------------
	public override void ProjectUpdateInternal1() {
		// ベースの実装を実行
		base.ProjectUpdateInternal1();

		// アクションスキルかどうか
		if( this.IsActionSkill ) {
			// 攻撃対象ターゲットの種類を確認
			if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
				// 方向指定の場合の弾の種類を確認
				if( this.bulletType == ActionParamBase.BULLET.STRAIGHT_THROUGH ) {
					// 当たり判定チェック(直線貫通弾)
					UpdateHitUnitDirection( myChar.BelongTeam.EnemyTeam.UnitList, (this.speed * bulletLifeTime), (this.collisionRadius * 2), 1f );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
					// 当たり判定チェック(範囲円)
					UpdateHitUnitCircle( myChar.BelongTeam.EnemyTeam.UnitList, 1f );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
					// 当たり判定チェック(範囲四角)
					UpdateHitUnitSquare( myChar.BelongTeam.EnemyTeam.UnitList, 1f, 1f );
				}
			} else if( this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
				// 座標指定の場合の弾の種類を確認
				if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
					// 当たり判定チェック(範囲円)
					UpdateHitUnitCircle( myChar.BelongTeam.EnemyTeam.UnitList, 1f );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
					// 当たり判定チェック(範囲四角)
					UpdateHitUnitSquare( myChar.BelongTeam.EnemyTeam.UnitList, 1f, 1f );
				}
			}
		}
	}

	// ----------------------------------------
	// 更新3
	// ※発射されて伸びた被弾判定を処理する
	// ※弾はblockedContinueで被弾判定
	// ----------------------------------------
	public override void ProjectUpdateInternal3() {
		// ベースの実装を実行
		base.ProjectUpdateInternal3();

		// アクションスキルかどうか
		if( this.IsActionSkill ) {
			// 攻撃対象ターゲットの種類を確認
			if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
				// 方向指定の場合の弾の種類を確認
				if( this.bulletType == ActionParamBase.BULLET.STRAIGHT_THROUGH ) {
					// 当たり判定チェック(直線貫通弾)
					UpdateHitUnitDirection( myChar.BelongTeam.EnemyTeam.UnitList, (this.speed * bulletLifeTime), (this.collisionRadius * 2), CollisionScale );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
					// 当たり判定チェック(範囲円)
					UpdateHitUnitCircle( myChar.BelongTeam.EnemyTeam.UnitList, CollisionScale );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
					// 当たり判定チェック(範囲四角)
					UpdateHitUnitSquare( myChar.BelongTeam.EnemyTeam.UnitList, CollisionScale, CollisionScale2 );
				}
			} else if( this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
				// 座標指定の場合の弾の種類を確認
				if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
					// 当たり判定チェック(範囲円)
					UpdateHitUnitCircle( myChar.BelongTeam.EnemyTeam.UnitList, CollisionScale );
				} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
					// 当たり判定チェック(範囲四角)
					UpdateHitUnitSquare( myChar.BelongTeam.EnemyTeam.UnitList, CollisionScale, CollisionScale2 );
				}
			}
		}
	}

	// ----------------------------------------
	// 弾更新(2)
	// ※２：更新処理のより後半で弾発射処理を実行
	// ※アクションスキルではこのタイミングで
	//   弾を発射する
	// ----------------------------------------
	public override void ProjectUpdateInternal2() {
		// 弾の発射タイミングならば
		if( this.bulletIntervalCount <= 0f ) {
			// 最初の弾かどうか
			bool firstBullet = (this.restBulletNum == this.bulletNum);
			// The first volley always gets the buff flag; later volleys get it only when
			// enableAllBuff is set.
			bool IsEnableAllBuff = this.enableAllBuff || firstBullet;
			// 攻撃対象ターゲットの種類を確認
			switch( this.targetType ) {
			// Area bullets aimed by direction use collisionPos and collisionAngle, which
			// ProjectUpdate has just computed; all other types fire along shotDir.
			case ActionParamBase.TARGET.OP_DIRECTION:
				{
					// 弾を発射
					if( ( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) || ( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) ) {
						// 弾発射(フリック操作範囲、エリア弾)
                        this.bulletManager.AddBullet( LaunchBulletPosition( this.collisionPos, this.collisionAngle, firstBullet, IsEnableAllBuff ) );
					} else {
                        // 複数射線追加
                        if (this.bulletType == ActionParamBase.BULLET.STRAIGHT_BLOCK && this.exWayAngles.Count > 0) {
                            // Each extra line is its own bullet at the main shot angle plus its
                            // offset, fired before the main shot.
                            float StartAngle = CharBattleUtil.Direction2Angle(Vector3.forward, this.shotDir);
                            for (int i = 0; i < this.exWayAngles.Count; i++) {
                                Vector3 exWayDirection = CharBattleUtil.Angle2Direction(Vector3.forward, StartAngle + exWayAngles[i]);
                                this.bulletManager.AddBullet(LaunchBulletDirection(exWayDirection, firstBullet, IsEnableAllBuff));
                            }
                        }

                        // 弾発射(方向指定)
						this.bulletManager.AddBullet( LaunchBulletDirection( this.shotDir, firstBullet, IsEnableAllBuff ) );
					}
				}
				break;
			// Position targeting always goes through the area launcher, so a non-area bullet type
			// gets a null bullet here.
			case ActionParamBase.TARGET.OP_POSITION:
				{
					// 弾発射(座標指定、エリア弾)
                    this.bulletManager.AddBullet( LaunchBulletPosition( this.collisionPos, this.collisionAngle, firstBullet, IsEnableAllBuff ) );
				}
				break;
			// All other target types fire at targetList, which StartAction filled with
			// DecideTarget.
			default:
				{
					// 弾発射種類確認
					if( this.bulletType == ActionParamBase.BULLET.INSTANT_CENTER ) {
						// 移し身番兵対応
                        GameObject obj = AssetUtil.InstantiateEmptyGameObject(null);
						// INSTANT_CENTER makes one bullet covering the whole targetList, instead
						// of one bullet per target.
						SkillBulletCode002 comp = obj.AddComponent<SkillBulletCode002>();
						if( comp == null ) {
							Debug.LogError( "侵攻戦・通常攻撃弾コンポーネントが見つかりません(SkillCode002.cs)" );
						} else {
							comp.Initialize(
								this, this.bulletPreparation,
								( (!this.dispObjOnce) || firstBullet )? this.dispObjectName : null,
								this.dispObjectParam,
								this.burstEffectName,
								GetAttackPower(),
								this.myChar, this.targetList,
								IsEnableAllBuff
							);
							this.bulletManager.AddBullet( comp );
						}
					} else {
						// 弾を発射
						foreach( UnitBase target in this.targetList ) {
							// One bullet per target; an empty targetList fires nothing but still
							// uses up a volley.
							this.bulletManager.AddBullet( LaunchBullet( target, firstBullet, IsEnableAllBuff ) );
						}
					}
					// Random targeting picks new targets between volleys; this is skipped on the
					// last volley because no shot would use them.
					if((this.targetType == ActionParamBase.TARGET.RANDOM) && (this.restBulletNum > 1)) {
						// ターゲットを決め直す
						DecideTarget( myChar.BelongTeam.EnemyTeam.UnitList );
					}
				}
				break;
			}
			if(firstBullet) {
				// The voice plays at the first volley; FinishAction hides finishVoice from the
				// base call.
				this.myChar.PlayVoice(finishVoice);		// 発生音声を発声
			}
			// 発射数分カウントしたら、アクション終了
			this.bulletIntervalCount = this.bulletInterval;
			// A bulletNum of zero or less still fires one volley, because restBulletNum then
			// equals bulletNum, and the decrement drops it to zero or below.
			if( --this.restBulletNum <= 0 ) {
				// アクション終了
				FinishAction();
			}
		}
	}

    /// <summary>
    /// Sets finishVoice to NONE only for the base call and then restores it, so the next use still
    /// plays the voice at its first volley.
    /// </summary>
    public override void FinishAction() {
        VOICE_TYPE save = finishVoice;
        this.finishVoice = VOICE_TYPE.NONE;
        base.FinishAction();
        this.finishVoice = save;
    }

    /// <summary>
    /// The aim is recomputed before the base update, so both the base and the launches in this
    /// frame read the current shotDir or collisionPos.
    /// </summary>
    public override void ProjectUpdate() {
		// 攻撃対象ターゲットの種類を確認
		if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
			// 指定方向の計算実行
			CalcDirection( myChar.BelongTeam.EnemyTeam.UnitList );
		} else if( this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
			// 指定座標の計算実行
			CalcCollisionPos();
		}

		// ベースの処理を実行
		base.ProjectUpdate();
	}

	// ----------------------------------------
	// カウント処理を実行
	// ※アクションメイン、準備が終了したら計算する
	// ----------------------------------------
	public override void DoCount( float deltaTime ) {
		// The timer only runs while the action is active and preparation has ended, so the first
		// volley waits for preparation to finish.
		base.DoCount( deltaTime );
		if( this.isActionNow ) {
			if( this.preparationCount <= 0f ) {
				// Clamped at zero, so time left over is not carried into the next interval; for
				// example, 0.01 left with a delta of 0.016 gives 0, not -0.006.
				this.bulletIntervalCount = Mathf.Max( 0f, this.bulletIntervalCount - deltaTime );
			}
		}
	}

}
