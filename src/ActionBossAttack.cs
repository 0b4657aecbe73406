/*
 * Boss version of the attack action, with occurrence conditions, raid-scaled break conditions and
 * boss cut-ins. It keeps the configured conditions and rebuilds a queue from them on each
 * Initialize. CanAction is gated by the next condition unless matching. Conditions are consumed
 * only when an action really starts, and the boss cut-in plays when preparation ends. Break stun
 * time and cooldown reduction come from the boss parameters. The file also holds the defence
 * parameter class that creates ActionBossDefence.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionBossAttack : ActionAttack {
    // boss
    private ActionCodeBoss.OccurCondition[] occurTimeOrg;
    private int raidBreakCondLvMax;
    private int raidBreakCondParamMax;
    private Queue<ActionCodeBoss.OccurCondition> occurTime;

    public ActionBossAttack(ActionCodeBossAttack inParam)
    : base(inParam) {
        // boss
        if (inParam.bossParam.occurTime.Length == 0) {
            // An empty array is stored as null, which makes the queue null and turns off gating
            // instead of blocking the action.
            this.occurTimeOrg = null;
        } else {
            this.occurTimeOrg = new ActionCodeBoss.OccurCondition[inParam.bossParam.occurTime.Length];
            // Copies the references into a new array, so the parameter array itself is never
            // changed.
            inParam.bossParam.occurTime.CopyTo(this.occurTimeOrg, 0);
        }
        this.breakStunTime = inParam.bossParam.breakStunTime;
        this.reduceCoolTimeByBreak = inParam.bossParam.reduceCoolTimeByBreak;

        // The raid limits follow the break mask, and HIT_COUNT wins when both bits are set; with
        // neither bit set both limits are 0, so SetRaidBreakCondition does nothing.
        if ((this.breakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT) != 0) {
            this.raidBreakCondLvMax = inParam.bossParam.raidBreakCondLvMax;
            this.raidBreakCondParamMax = inParam.bossParam.raidBreakCondHitCountMax;
        } else if ((this.breakCondMask & ActionParamBase.BREAKCOND.DAMAGE) != 0) {
            this.raidBreakCondLvMax = inParam.bossParam.raidBreakCondLvMax;
            this.raidBreakCondParamMax = inParam.bossParam.raidBreakCondDamageMax;
        } else {
            this.raidBreakCondLvMax = 0;
            this.raidBreakCondParamMax = 0;
        }
    }

    public void ResetOccurTime() {
        if (this.occurTimeOrg != null) {
            this.occurTime = new Queue<ActionCodeBoss.OccurCondition>(this.occurTimeOrg);
        } else {
            this.occurTime = null;
        }
    }
    public override void Initialize(
        CharController inChara, CharBaseData.ActionDataBase inActionData,
        GameManager inGameManager, BulletManager inBulletManager,
        CameraManager inCameraManager, StageManager inStageManager,
        CharBattleGUIManager inGuiManager,
        KIND inKind, int inLevel, int inRandomSeed) {
        // boss
        base.Initialize(
            inChara, inActionData,
            inGameManager, inBulletManager,
            inCameraManager, inStageManager,
            inGuiManager,
            inKind, inLevel, inRandomSeed);

        ResetOccurTime();

        // Scaling runs before SetBossBreakText, so generated text shows the scaled break param.
        this.SetRaidBreakCondition(inGameManager, raidBreakCondLvMax, raidBreakCondParamMax);

        this.SetBossBreakText();
    }

    public override bool CanAction(bool isMatching = false) {
        // Matching skips the boss gating and checks only the base conditions.
        if (!isMatching && !this.CanBossAction(this.occurTime)) {
            return false;
        }
        return base.CanAction(isMatching);
    }

    public override void StartAction(UnitBase inTargetUnit, int inRandomSeed) {
        // The conditions are consumed only when the base call turns a stopped action into a
        // running one, not when it declines or is called while the action is already running.
        bool save = this.isActionNow;
        base.StartAction(inTargetUnit, inRandomSeed);
        if (this.isActionNow && !save) {
            this.BossActionStart(this.occurTime);
        }
    }

    public override void DoCount(float deltaTime) {
        // Detects the step in which preparation ends while the action is still running, and fires
        // the boss cut-in exactly then.
        bool save = this.IsActionPreparation;
        base.DoCount(deltaTime);
        if (this.IsActionNow && save && !this.IsActionPreparation) {
            this.BossActionPreparationFinish();
        }
    }

    protected override void SetMotion() {
        base.SetMotion();
        // Targets are chosen again each time the motion is set.
        this.DecideTarget(this.myChar.BelongTeam.EnemyTeam.UnitList);
    }

    protected override void CbStartActionSkill() {
        // The boss callbacks replace the base callbacks, which are not called.
        this.CbStartBossAction();
    }

    protected override void CbFinishActionSkill() {
        this.CbFinishBossAction();
    }

    protected override void CbBreakActionSkill() {
        this.CbBreakBossAction();
    }
}

/// <summary>
/// Defence parameters with boss settings; CreateAction builds an ActionBossDefence from them.
/// </summary>
public class ActionCodeBossDefence : ActionCodeDefence {
    // boss
    public ActionCodeBoss bossParam;
    public ActionCodeBossDefence()
        : base() {
    }
    public override ActionBase CreateAction() {
        return (new ActionBossDefence(this));
    }
}
