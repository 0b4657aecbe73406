/*
 * Boss-side defence action that adds raid rules on top of ActionDefence. A queue of occurrence
 * conditions is rebuilt from a stored array on every Initialize and gates CanAction through
 * CanBossAction. StartAction and DoCount compare base state before and after the base call, so the
 * boss start and preparation-finish hooks fire only on those transitions. The skill start, finish
 * and break callbacks are forwarded to the boss hooks.
 */
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////

// 侵攻戦・ボス・発動型防御アクション
public class ActionBossDefence : ActionDefence
{
	// 有効条件
	private ActionCodeBoss.OccurCondition[] occurTimeOrg;			// 有効条件リスト(初期値)
	private int raidBreakCondLvMax;									// 撃破条件ゲージ量(最大値・レイドのレベル依存)
	private int raidBreakCondParamMax;								// 撃破条件パラメータ(最大値・レイドのレベル依存)
	/// <summary>
	/// ResetOccurTime rebuilds this from occurTimeOrg, and it is null when no conditions were
	/// configured; CanBossAction and BossActionStart receive it as is.
	/// </summary>
	private Queue<ActionCodeBoss.OccurCondition> occurTime;			// 有効条件リスト
	
	// コンストラクタ
	public ActionBossDefence( ActionCodeBossDefence inParam ) : base( inParam )
	{
		// 有効条件
		if( inParam.bossParam.occurTime.Length == 0 ) {
			// An empty condition list is stored as null, which ResetOccurTime turns into a null
			// queue.
			this.occurTimeOrg = null;
		} else {
			this.occurTimeOrg = new ActionCodeBoss.OccurCondition[ inParam.bossParam.occurTime.Length ];
			inParam.bossParam.occurTime.CopyTo( this.occurTimeOrg, 0 );
		}
		
		// 撃破時気絶時間
		this.breakStunTime = inParam.bossParam.breakStunTime;
		
		// 撃破時スキルCT減少率
		this.reduceCoolTimeByBreak = inParam.bossParam.reduceCoolTimeByBreak;
		
		// 追加撃破条件の最大値設定
		if( ( this.breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT ) != 0 ) {
			// HIT_COUNT is checked first, so if both bits are set the hit-count maximum wins; with
			// neither bit set, both maxima stay 0.
			this.raidBreakCondLvMax = inParam.bossParam.raidBreakCondLvMax;
			this.raidBreakCondParamMax = inParam.bossParam.raidBreakCondHitCountMax;
		
		} else if( ( this.breakCondMask & ActionParamBase.BREAKCOND.DAMAGE ) != 0 ) {
			this.raidBreakCondLvMax = inParam.bossParam.raidBreakCondLvMax;
			this.raidBreakCondParamMax = inParam.bossParam.raidBreakCondDamageMax;
		
		} else {
			this.raidBreakCondLvMax = 0;
			this.raidBreakCondParamMax = 0;
		}
	}
	
	// 有効条件の再設定
	public void ResetOccurTime()
	{
		if( this.occurTimeOrg != null ) {
			// A new queue each time, so changes made to the queue during a battle never reach the
			// stored array.
			this.occurTime = new Queue<ActionCodeBoss.OccurCondition>( this.occurTimeOrg );
		
		} else {
			this.occurTime = null;
		}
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
		// The base must run first; then the queue is refilled and the maxima chosen in the
		// constructor go to SetRaidBreakCondition.
		base.Initialize( inChara, inActionData,
			inGameManager, inBulletManager, inCameraManager, inStageManager, inGuiManager,
			inKind, inLevel, inRandomSeed );
		
		// 有効条件
		this.ResetOccurTime();
		
		// 追加撃破条件
		this.SetRaidBreakCondition( inGameManager, this.raidBreakCondLvMax, this.raidBreakCondParamMax );
		
		// 撃破時ボイス
		this.SetBossBreakText();
	}
	
	// 発動可能判定
	public override bool CanAction( bool isMatching = false )
	{
		if( ! isMatching ) {
			// Outside matching the boss conditions must pass first; with isMatching true only the
			// base check applies.
			if( ! this.CanBossAction( this.occurTime ) ) {
				return false;
			}
		}
		return base.CanAction( isMatching );
	}
	
	// アクション開始
	public override void StartAction( UnitBase inTargetUnit, int inRandomSeed )
	{
		bool backup = this.isActionNow;
		
		// アクション処理
		base.StartAction( inTargetUnit, inRandomSeed );

		// BossActionStart runs only when this call switched the action from idle to running, so a
		// failed start or a repeat call while running skips it.
		if( this.isActionNow && ! backup ) {
			this.BossActionStart( this.occurTime );
		}
	}
	
	// ステータス更新
	public override void DoCount( float deltaTime )
	{
		bool backup = this.IsActionPreparation;
		
		// アクション処理
		base.DoCount( deltaTime );
		
		// True only on the tick where preparation ended while the action still runs, so
		// BossActionPreparationFinish fires once per activation.
		if( this.IsActionNow && backup && ! this.IsActionPreparation ) {
			this.BossActionPreparationFinish();
		}
	}
	
	// アクションスキル開始時のコールバック
	protected override void CbStartActionSkill()
	{
		this.CbStartBossAction();
		
		return;
	}
	// アクションスキル終了時のコールバック
	protected override void CbFinishActionSkill()
	{
		this.CbFinishBossAction();
		
		return;
	}
	// アクションスキル途中で中断するときのコールバック
	protected override void CbBreakActionSkill()
	{
		this.CbBreakBossAction();
		
		return;
	}
}
