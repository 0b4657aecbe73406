/*
 * Runs a defence skill aimed at the owner's own team: HEAL fires bulletNum waves of heal bullets
 * spaced by bulletInterval, and COUNTER ends the action at once and leaves LaunchCounterBullet to
 * be called from outside. StartAction picks targets and arms the wave counter, DoCount runs the
 * interval down once preparation is over, and ProjectUpdateInternal2 launches a wave whenever the
 * interval reaches zero, finishing after the last wave. Area targeting re-tests a circle or square
 * of units, and heal power is computed per target when each bullet is launched.
 */
using System;
using UnityEngine;
///////////////////////////////////////////////////////////////////////////////////////////

// 防御アクション
public class ActionDefence : ActionBase
{
	private ActionCodeDefence.TYPE	actionType;
	private ActionParamBase.TARGET dispObjectTargetMulti;	// 表示に関する、対象の複数からの絞リ込み
	private float	healRate;	// 回復力(最大HPの比率,0〜1.0)
	private int		bulletNum;	// 弾数
	private float	bulletInterval;	// 弾間隔
	private bool	dispObjOnce;	// エフェクトを1回だけ表示するフラグ
	private bool	enableAllBuff;	// 弾ごとに必ずバフを乗せるフラグ
	private CharController.SEX sexMask;			// 対象とする性別のビットマスク
	private CharController.ATTRIBUTE attrMask;	// 対象とする属性のビットマスク
	private CharController.POSITION	positionMask;	// 対象とする戦闘位置のビットマスク
	
	private float	speed;		// 弾速
	private BONE_KIND startNodePos;	// 発射点
	private float	startOffsetY;
	private float	goalOffsetY;
	private string	burstEffectName;	// 着弾エフェクト名
	
	/// <summary>
	/// Waves still to fire; StartAction sets it to bulletNum, each wave decrements it, and the
	/// action finishes when it reaches 0.
	/// </summary>
	private int 	restBulletNum;	// 残りの弾数
	/// <summary>
	/// Time until the next wave; StartAction sets it to 0, so the first wave fires as soon as
	/// preparation is over.
	/// </summary>
	private float 	bulletIntervalCount;// 弾間隔カウンター
	
	// コンストラクタ
	public ActionDefence( ActionCodeDefence inParam ) : base( inParam )
	{
		this.actionType			= inParam.actionType;
		this.dispObjectTargetMulti = inParam.dispObjectTargetMulti;
		this.healRate			= inParam.healRate;
		this.bulletNum			= inParam.bulletNum;
		this.bulletInterval		= inParam.bulletInterval;
		this.dispObjOnce		= inParam.dispObjOnce;
		this.enableAllBuff		= inParam.enableAllBuff;
		// Bits outside the all-mask are dropped here, so the subset tests in LaunchHealBullet
		// compare only known flags.
		this.sexMask			= inParam.sexMask & CharController.SEX_MASKALL;
		this.attrMask			= inParam.attrMask & CharController.ATTR_MASKALL;
		this.positionMask		= inParam.positionMask & CharController.POSITION_MASKALL;
		this.speed				= inParam.speed;
		this.startNodePos		= inParam.startNodePos;
		this.startOffsetY		= inParam.startOffsetY;
		this.goalOffsetY		= inParam.goalOffsetY;
		// An empty name becomes null so that the effect load, cache and unload calls below are
		// skipped.
		this.burstEffectName	= ( inParam.burstEffectName != string.Empty ) ? inParam.burstEffectName : null;
		
		// The damage type is always set to magic, whatever the definition holds.
		this.damageType = UnitBase.DAMAGE_TYPE.MAGIC;
	}

	// プロパティ
	protected override UnitBase TargetUnit { get{ return this.myChar; } }
	
	// CharController.isInvincible のプロパティ
	public override bool IsInvincible { get {
		if( ! base.IsInvincible ) {
			return false;
		}
		// A multi-wave heal drops invincibility while waves remain, e.g. bulletNum 3 with 2 left
		// returns false; single-wave heals and COUNTER keep the base value.
		if( this.actionType == ActionCodeDefence.TYPE.HEAL && this.bulletNum > 1 && this.restBulletNum > 0 ) {
			return false;
		}
		return true;
	}}
	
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

		// With no waves armed nothing fires, and IsInvincible treats the heal as done until
		// StartAction arms it.
		this.restBulletNum = 0;
		this.bulletIntervalCount = 0f;
	}
	
	// アセットロード要求(非同期)
	public override void ReqLoadAsset( int inPriority )
	{
		base.ReqLoadAsset( inPriority );
		
		// 弾
		if( this.burstEffectName != null ) {
			EffectManager.ReqLoadEffect( this.burstEffectName, inPriority );
		}		
	}
	// アセットキャッシュ(ロードと参照カウント増加)
	public override void CacheAsset()
	{
		base.CacheAsset();

		// 弾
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
	
	// アクション開始
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
		// アクション処理
		base.StartAction( inTargetUnit, inRandomSeed );
		
		// Targets are chosen from the owner's own team, not the enemy team.
		this.DecideTarget( this.myChar.BelongTeam.UnitList );
		this.restBulletNum = this.bulletNum;
		this.bulletIntervalCount = 0f;
	}
	
	// 弾生成:HEAL
	private BulletBase LaunchHealBullet( UnitBase inTarget, bool inFirstBullet, bool inEnableBuff )
	{
		BulletBase res = null;
		
		if( this.actionType == ActionCodeDefence.TYPE.HEAL ) {
			// 回復力算出
			CharController targetChar = inTarget as CharController;
			if( targetChar != null ) {
				// A target with SEX.UNKNOWN passes; otherwise all of its bits must lie inside the
				// mask. Attribute and position work the same way.
				if( targetChar.Sex != CharController.SEX.UNKNOWN && ( this.sexMask & targetChar.Sex ) != targetChar.Sex ) {
					return res;
				}
				if( targetChar.Attribute != CharController.ATTRIBUTE.NONE && ( this.attrMask & targetChar.Attribute ) != targetChar.Attribute ) {
					return res;
				}
				if( targetChar.Position != CharController.POSITION.NONE && ( this.positionMask & targetChar.Position ) != targetChar.Position ) {
					return res;
				}
			}
			
			// HP0のキャラクは回復対象から除外
			if( inTarget.IsHpZero() ) {
				return res;
			}

			// エフェクトを1回だけ表示する設定なら、初回だけ表示フラグをONにしておく
			bool enableFirstBulletDisp = ( ! this.dispObjOnce || inFirstBullet ) ? true : false;

			// The display flag is narrowed by player: SAME_PLAYER shows the effect only on targets
			// with the owner's MatchingIndexRaw, and EXCEPT_PLAYER only on the others; the heal is
			// sent either way.
			if( this.dispObjectTargetMulti == ActionParamBase.TARGET.SAME_PLAYER )	// 同プレイヤーの
			{
				if( this.myChar.MatchingIndexRaw != inTarget.MatchingIndexRaw ) {
					enableFirstBulletDisp = false;
				}

			} else if( this.dispObjectTargetMulti == ActionParamBase.TARGET.EXCEPT_PLAYER )	// 別プレイヤーの
			{
				if( this.myChar.MatchingIndexRaw == inTarget.MatchingIndexRaw ) {
					enableFirstBulletDisp = false;
				}
			}

			GameObject go = AssetUtil.InstantiateEmptyGameObject(null);
			SkillBulletCode008 bulletObj = go.AddComponent<SkillBulletCode008>();
			if( bulletObj == null ) {
				Debug.LogError( "侵攻戦・アクション攻撃弾コンポーネントが見つかりません(SkillCode008.cs)" );
				return res;
			}
			// A null display name sends the bullet without its effect; heal power is computed
			// here, so each wave uses this target's current Mhp.
			bulletObj.Initialize( this, this.bulletPreparation,
				// 表示に関する、対象の複数からの絞リ込み
				(enableFirstBulletDisp) ? this.dispObjectName : null,
				this.dispObjectParam,
				this.CalcHealPower( inTarget ), this.myChar, inTarget, inEnableBuff );
			res = bulletObj;
		}
		
		return res;
	}
	
	// 弾生成:COUNTER
	public BulletBase LaunchCounterBullet( UnitBase inTarget, float inDamage )
	{
		BulletBase res = null;
		
		// The result is null for a HEAL action or for bullet types other than PROJECT and
		// INSTANT_EACH.
		if( this.actionType == ActionCodeDefence.TYPE.COUNTER ) {
			
			// 攻撃力に向け、成長度係数を適用
			float multipl = this.damageRate * this.CalcGrowthCoefficient( ActionParamBase.GROWTH.DAMAGE_RATE );

			// The incoming damage is scaled by damageRate and its growth coefficient, e.g. 100 ×
			// 0.5 × 1.2 = 60 for the counter bullet.
			switch( this.bulletType ) {
				// PROJECT passes speed, launch bone and Y offsets to its bullet; INSTANT_EACH
				// passes none of these.
				case ActionParamBase.BULLET.PROJECT:
				{
					GameObject go = AssetUtil.InstantiateEmptyGameObject(null);
					SkillBulletCode001c bulletObj = go.AddComponent<SkillBulletCode001c>();
					if( bulletObj == null ) {
						Debug.LogError( "侵攻戦・通常攻撃弾コンポーネントが見つかりません(SkillCode001.cs)" );
						return res;
					}
					bulletObj.Initialize( this, this.bulletPreparation,
						this.speed,
						this.dispObjectName,
						this.dispObjectParam,
						this.burstEffectName,
						inDamage * multipl,
						this.myChar, inTarget,
						true,
						this.startNodePos, this.startOffsetY,
						this.goalOffsetY
					);
					res = bulletObj;
					break;
				}
				
				case ActionParamBase.BULLET.INSTANT_EACH:
				{
					GameObject go = AssetUtil.InstantiateEmptyGameObject(null);
					SkillBulletCode003c bulletObj = go.AddComponent<SkillBulletCode003c>();
					if( bulletObj == null ) {
						Debug.LogError( "侵攻戦・通常攻撃弾コンポーネントが見つかりません(SkillCode003.cs)" );
						return res;
					}
					bulletObj.Initialize( this, this.bulletPreparation,
						this.dispObjectName,
						this.dispObjectParam,
						this.burstEffectName,
						inDamage * multipl,
						this.myChar, inTarget,
						true
					);
					res = bulletObj;
					break;
				}
				
				
				default:
					break;
			}
		}
		
		return res;
	}
	
	// ステータス更新
	public override void ProjectUpdateInternal1()
	{
		// アクション処理
		base.ProjectUpdateInternal1();
		
		// This pass tests the area at scale 1.0, while ProjectUpdateInternal3 uses CollisionScale;
		// both run only for OP_POSITION while the skill is active.
		if( this.IsActionSkill && this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
			if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
				this.UpdateHitUnitCircle( this.myChar.BelongTeam.UnitList, 1.0f );
			} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
				this.UpdateHitUnitSquare( this.myChar.BelongTeam.UnitList, 1.0f, 1.0f );
			}
		}
	}
	public override void ProjectUpdateInternal3()
	{
		// アクション処理
		base.ProjectUpdateInternal3();
		
		if( this.IsActionSkill && this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
			if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
				this.UpdateHitUnitCircle( this.myChar.BelongTeam.UnitList, this.CollisionScale );
			} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
				this.UpdateHitUnitSquare( this.myChar.BelongTeam.UnitList, this.CollisionScale, this.CollisionScale2 );
			}
		}
	}
	
	// モーションをセットする
	protected override void SetMotion()
	{
		if( this.motion == MotionManager.MOTION_TYPE.TAME_LP ) {
			// 持続型のモーションはループ再生
			this.myChar.SetMotion( this.motion, false, false );
		} else {
			base.SetMotion();
		}
	}

	// ステータス更新
	public override void ProjectUpdateInternal2()
	{
		switch( this.actionType ) {
			case ActionCodeDefence.TYPE.HEAL:
				// A wave fires only when waves remain and the interval has run out; DoCount keeps
				// the counter from going below 0.
				if( this.restBulletNum > 0 && this.bulletIntervalCount <= 0f ) {
					bool isFirstBullet = ( this.restBulletNum == this.bulletNum );
					bool delayEnableBuff = this.enableAllBuff || isFirstBullet;
					
					// 弾数分ディレイをかけて攻撃っと
					if( this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
						// For OP_POSITION the area is re-tested when the wave fires, and
						// emulateHitUnit is cleared afterwards so the next wave collects its own
						// hits.
						if( this.bulletType == ActionParamBase.BULLET.AREA_CIRCLE ) {
							this.UpdateHitUnitCircle( this.myChar.BelongTeam.UnitList, this.CollisionScale );
						} else if( this.bulletType == ActionParamBase.BULLET.AREA_SQUARE ) {
							this.UpdateHitUnitSquare( this.myChar.BelongTeam.UnitList, this.CollisionScale, this.CollisionScale2 );
						}
						
						foreach( UnitBase target in this.emulateHitUnit ) {
							this.bulletManager.AddBullet( this.LaunchHealBullet( target, isFirstBullet, delayEnableBuff ) );
						}
						this.emulateHitUnit.Clear();
					} else {
						// Fixed targets from DecideTarget; unavailable ones are skipped but stay
						// in the list.
						foreach( UnitBase target in this.targetList ) {
							if( ! target.IsAvailable() ) {
								continue;
							}
							this.bulletManager.AddBullet( this.LaunchHealBullet( target, isFirstBullet, delayEnableBuff ) );
						}
					}
					// RANDOM targeting re-rolls before every wave but the last, so 3 waves use
					// three draws counting the one in StartAction.
					if( this.targetType == ActionParamBase.TARGET.RANDOM && restBulletNum > 1 ) {
						this.DecideTarget( this.myChar.BelongTeam.UnitList );
					}
					
					if( isFirstBullet ) {
						// The finish voice plays here, on the first wave, because FinishAction
						// suppresses it.
						this.myChar.PlayVoice( this.finishVoice );
					}
					
					this.bulletIntervalCount = this.bulletInterval;

					// Example: bulletNum 3 with interval 0.5 fires waves at about 0, 0.5 and 1.0
					// after preparation, then finishes.
					if( --this.restBulletNum <= 0 ) {
						this.FinishAction();
					}
				}
				break;
			
			case ActionCodeDefence.TYPE.COUNTER:
			default:
				// IsInvincible で対応
				this.FinishAction();
				break;
		}
	}
	
	// アクションが終了したときの処理
	public override void FinishAction()
	{
		// 防御は終了があいまいなので、防御終了ボイスはFinishAction内で処理しない
		VOICE_TYPE temp = this.finishVoice;
		// finishVoice is blanked only for the base call and restored afterwards, so the next
		// activation still has it.
		this.finishVoice = VOICE_TYPE.NONE;
		base.FinishAction();
		this.finishVoice = temp;

		// 持続型のモーションの処理
		if( this.myChar.GetMotionType() == MotionManager.MOTION_TYPE.TAME_LP ) {
			// SetMotion plays TAME_LP looping, so it is reset explicitly when the action ends.
			this.myChar.ResetMotion();
		}
	}
	
	// ステータス更新
	public override void ProjectUpdate()
	{
		// 敵の位置ベースのターゲット選択
		if( this.targetType == ActionParamBase.TARGET.OP_POSITION ) {
			// The collision position is refreshed before the base update so that this tick's area
			// tests use it.
			this.CalcCollisionPos();
		}
		
		// アクション処理
		base.ProjectUpdate();
	}
	
	// ステータス更新
	public override void DoCount( float deltaTime )
	{
		// アクション処理
		base.DoCount( deltaTime );
		
		// The interval runs only while the action is active and preparation has finished.
		if( this.isActionNow && this.preparationCount <= 0.0f ) {
			this.bulletIntervalCount = Mathf.Max( 0f, this.bulletIntervalCount - deltaTime );
		}
	}

	// AIのためのアクション有効判定(AIの仕様で、防御スキルや回復スキルは常に使ってもいいことになりました)
	public override bool CheckAIAction()
	{
		return true;
	}
	
	// 回復力計算
	private float CalcHealPower( UnitBase inTarget )
	{
		// Heal is target Mhp × healRate plus attack × damageRate × growth, e.g. 1000 × 0.1 + 200 ×
		// 0.5 × 1.0 = 200, before the scale factors below.
		float ret = inTarget.Mhp * this.healRate + this.GetAttackPower() * this.damageRate * this.CalcGrowthCoefficient( ActionParamBase.GROWTH.DAMAGE_RATE );

		// 威力補正
		ret *= this.AttackScale;
		
		// 補正
		ret *= this.myChar.MultiplHealPower;
		
		// 協力マルチのクラス補正
		if( gameType == GameManager.GAME_TYPE.MULTI_COOP ) {
			// In co-op the owner's matching class applies its heal coefficient; in PVP the
			// formation's attack scale applies instead.
			MediumData.ClassCoefficient classCoefficient = MediumData.GetClassCoefficient( this.myChar.MatchingClass );
			ret *= classCoefficient.healPower;
		}
		
		if( gameType == GameManager.GAME_TYPE.PVP ) {
			ret *= this.myChar.BelongFormation.PvpAttackScaleCoeff( true );
		}
		
		return ret;
	}
}
