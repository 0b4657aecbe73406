/*
 * Runs a rush attack as a phase machine stepped by ProjectUpdateInternal2. START launches one
 * moving hit bullet, RUSH moves the owner along a flattened direction, WAIT lets the end motion
 * play, RETURN slides the owner back to its start, and READY finishes the action. DoCount counts
 * down the shared count, which each phase loads with its own duration, and clamps the last step so
 * the rush covers rushSpeed × rushTime. StopAction and the end of RETURN both go through
 * ResetParam to restore rotation, motion and debuff handling.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////

// 突進攻撃アクション(ダッシュとは異なることに注意)
public class ActionRush : ActionBase
{
	enum PHASE {
		READY,
		START,
		RUSH,
		WAIT,
		RETURN,
	}
	
	private MotionManager.MOTION_TYPE motionRushLp;		// 突進中のモーション種別
	private MotionManager.MOTION_TYPE motionRushEd;		// 突進終了のモーション種別
	
	private float rushSpeed;	// 突進の速度
	private float rushTime;	// 突進にかける時間
	private float returnTime;	// 帰還にかける時間
	private string burstEffectName;	// 着弾エフェクト名
	
	/// <summary>
	/// READY between activations; StartAction moves it to START, and the end of RETURN sets it
	/// back.
	/// </summary>
	private PHASE phase;		// フェーズ
	private Vector3 moveDir;	// 突進方向
	private Vector3 startPos;
	private Quaternion startRot;
	private Vector3 endPos;
	/// <summary>
	/// Remaining time of the current phase, loaded with rushTime, the end motion's remaining time
	/// or returnTime.
	/// </summary>
	private float count;
	/// <summary>
	/// Movement time for this tick: deltaTime, or what was left of count if that was smaller.
	/// </summary>
	private float moveDelta;

	// コンストラクタ
	public ActionRush( ActionCodeRush inParam ) : base( inParam )
	{
		this.motionRushLp = inParam.motionRushLp;
		this.motionRushEd = inParam.motionRushEd;
		
		this.rushSpeed = inParam.rushSpeed;
		this.rushTime = inParam.rushTime;
		this.returnTime = inParam.returnTime;
		
		// An empty name becomes null so that the effect asset calls are skipped.
		this.burstEffectName = ( inParam.burstEffectName != string.Empty ) ? inParam.burstEffectName : null;
		
	}

	// 初期設定
	public override void Initialize( 
		CharController inChara,
		CharBaseData.ActionDataBase inActionData,
		
		GameManager inGameManager,
		BulletManager inBulletManager,
		CameraManager inCameraManager,
		StageManager inStageManager,
		CharBattleGUIManager inGuiManager,
		
		KIND inKind,
		int inLevel,
		int inRandomSeed )
	{
		base.Initialize( inChara, inActionData,
			inGameManager, inBulletManager, inCameraManager, inStageManager, inGuiManager,
			inKind, inLevel, inRandomSeed );
		
		// カウント
		this.phase = PHASE.READY;
		this.moveDir = Vector3.forward;
		this.count = 0f;
		this.moveDelta = 0f;
	}

	// アセットロード要求(非同期)
	public override void ReqLoadAsset( int inPriority )
	{
		base.ReqLoadAsset( inPriority );
		
		// 着弾エフェクト
		if( this.burstEffectName != null ) {
			EffectManager.ReqLoadEffect( this.burstEffectName, inPriority );
		}
	}
	// アセットキャッシュ(ロードと参照カウント増加)
	public override void CacheAsset()
	{
		base.CacheAsset();
		
		// 着弾エフェクト
		if( this.burstEffectName != null ) {
			EffectManager.CacheEffect( this.burstEffectName );
		}
	}
	// アセットアンロード
	public override void UnloadAsset()
	{
		base.UnloadAsset();

		// 弾
		if( this.burstEffectName != null ) {
			EffectManager.UnloadEffect( this.burstEffectName );
		}
	}
	
	// 突進：移動設定
	protected override void SetDirection( Vector3 inDirection )
	{
		base.SetDirection( inDirection );
		
		// 移動設定
		this.moveDir = inDirection;
		// Height is removed before normalizing, so the rush stays horizontal; e.g. (3, 4, 0)
		// becomes (1, 0, 0).
		this.moveDir.y = 0f;
		this.moveDir.Normalize();
	}
	
	// アクション開始
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
		// アクション処理
		base.StartAction( inTargetUnit, inRandomSeed );
		
		// カウント
		this.phase = PHASE.START;
		this.count = 0f;
		
		// 到達判定用
		this.startPos = this.myChar.transform.position;
		// RETURN and ResetParam restore this position and rotation.
		this.startRot = this.myChar.transform.rotation;

		// 突進：移動方向指定
		if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
			// OP_DIRECTION rushes along shotDir; other target types pick targets from the enemy
			// team.
			this.SetDirection( this.shotDir );
		} else {
			this.DecideTarget( this.myChar.BelongTeam.EnemyTeam.UnitList );
		}
	}
	
	// ステータス更新
	public override void ProjectUpdateInternal1()
	{
		// アクション処理
		base.ProjectUpdateInternal1();
		
		// 突進攻撃
		if( this.IsActionSkill && this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
			// The hit preview is a strip as long as the whole rush and two collision radii wide.
			this.UpdateHitUnitDirection( this.myChar.BelongTeam.EnemyTeam.UnitList, this.rushSpeed * this.rushTime, this.collisionRadius * 2f, 1.0f );
		}
	}
	
	// ステータス更新
	public override void ProjectUpdateInternal2()
	{
		switch( this.phase ) {
			case PHASE.START:	// 移動開始
				GameObject go = AssetUtil.InstantiateEmptyGameObject(null);
				SkillBulletCode010 bulletObj = go.AddComponent<SkillBulletCode010>();
				if( bulletObj == null ) {
					Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillCode010.cs)" );
				} else {
					// The bullet gets the same speed, direction and duration as the owner's rush
					// below.
					bulletObj.Initialize( this, 0f, this.GetAttackPower(), this.rushSpeed, this.moveDir, this.rushTime, this.collisionRadius, this.dispObjectName, this.dispObjectParam, this.burstEffectName, this.myChar,
						true, this.CollisionScale );
					this.bulletManager.AddBullet( bulletObj );
				}
				
				// 声を再生
				this.myChar.PlayVoice( this.finishVoice );
				// 突進中のモーションを再生
				this.myChar.SetMotion ( this.motionRushLp, false, false );
				
				// 突進中はチャージムービーのSE(ショット音)などは再生しない
				this.myChar.SetChargeEffect( false );

				// 突進中は全てのデバフを受けない
				this.myChar.InvalidAllDebuff = true;
				
				// Loading rushTime starts the countdown that DoCount runs and RUSH waits on.
				this.count = this.rushTime;
				this.phase = PHASE.RUSH;
				break;
				
			case PHASE.RUSH:	// 前進中
				// Moving by moveDelta rather than deltaTime makes the last step stop exactly at
				// rushSpeed × rushTime.
				this.myChar.transform.position += this.moveDir * ( this.rushSpeed * this.moveDelta );
				if( this.count <= 0 ) {
					this.myChar.SetMotion ( this.motionRushEd, false, false );
					// WAIT lasts as long as the end motion has left to play.
					this.count = this.myChar.GetMotionTimeLeft();
					this.phase = PHASE.WAIT;
				}
				break;
				
			case PHASE.WAIT:
				if( this.count <= 0 ) {
					// 方向を反転
					this.count = this.returnTime;
					// The reached position becomes the start of the return lerp, and the owner
					// turns to face back along the rush.
					this.endPos = this.myChar.transform.position;
					this.myChar.transform.rotation = Quaternion.LookRotation( this.moveDir * -1.0f );
					this.phase = PHASE.RETURN;
				}
				break;
				
			case PHASE.RETURN:	// 戻り中	
				// ここでは仮に「移動中」モーションを設定
				this.myChar.SetMotion( MotionManager.MOTION_TYPE.RUN_LP, false, false );

				// 開始時の位置に戻る
				float delta = ( this.returnTime > 0f ) ? ( this.returnTime - this.count ) / this.returnTime : 1f;
				// delta goes from 0 to 1 as count drops, e.g. returnTime 1 and count 0.25 give
				// 0.75 of the way home; a returnTime of 0 jumps straight to the start.
				this.myChar.transform.position = Vector3.Lerp( this.endPos, this.startPos, delta );
				if( this.count <= 0 ) {
					// Snapping to startPos removes any lerp remainder, and READY makes the next
					// update finish the action.
					this.myChar.transform.position = this.startPos;
					this.ResetParam();
					this.phase = PHASE.READY;
				}
				break;
				
			case PHASE.READY:
			default:
				this.FinishAction();
				break;
		}
	}
	
	// 突進処理のパラメータをリセット
	private void ResetParam()
	{
		// It acts only while a rush is under way, so a call once the phase is READY does nothing.
		if( this.phase != PHASE.READY ) {
			if( this.myChar.IsAvailable() ) {
				this.myChar.ResetMotion();
			}
			this.myChar.transform.rotation = this.startRot;

			// 突進中は全てのデバフを受けない、を解除
			this.myChar.InvalidAllDebuff = false;

			this.phase = PHASE.READY;
		}
	}
	
	// アクションが終了したときの処理
	public override void FinishAction()
	{
		// ボイスを無効にして、基底処理を走らせる
		VOICE_TYPE temp = this.finishVoice;
		// The voice was already played at START, so the base call runs without it.
		this.finishVoice = VOICE_TYPE.NONE;
		base.FinishAction();
		this.finishVoice = temp;
	}
	
	// アクション強制中断
	public override void StopAction()
	{
		// 強制中断
		this.ResetParam();
	
		// アクションが終了したときの処理
		base.StopAction();
	}

	//ゲーム進行処理
	public override void ProjectUpdate()
	{
		// 敵の位置ベースのターゲット選択
		if( this.targetType == ActionParamBase.TARGET.OP_DIRECTION ) {
			// For OP_DIRECTION the direction is recalculated from enemy positions before the base
			// update.
			this.CalcDirection( this.myChar.BelongTeam.EnemyTeam.UnitList );
		}
		
		base.ProjectUpdate();
	}
	
	// ステータス更新
	public override void DoCount( float deltaTime )
	{
		// アクション処理
		base.DoCount( deltaTime );
		
		if( this.count < deltaTime ) {
			// Example: count 0.01 with deltaTime 0.016 gives moveDelta 0.01, so the final step
			// does not overshoot.
			this.moveDelta = this.count;
		} else {
			this.moveDelta = deltaTime;
		}		
		
		this.count = Mathf.Max( 0f, this.count - deltaTime );
	}
}
