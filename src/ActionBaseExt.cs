/*
 * Extension helpers that give boss actions their shared behaviour: type checks, raid scaling of
 * the break condition, the default break text, gating by a queue of occurrence conditions, and the
 * cut-in and stage-light callbacks. ActionBossAttack calls them from its constructor-time setup,
 * CanAction, StartAction, DoCount and skill callbacks. The queue is checked with Peek in
 * CanBossAction and consumed in BossActionStart.
 */
using System.Collections.Generic;

internal static class ActionBaseExt {
    // boss
    public static bool IsBossAction(this ActionBase act) {
        // Because of is, types derived from the two boss actions count as boss actions too.
        if (act is ActionBossAttack) {
            return true;
        } else if (act is ActionBossDefence) {
            return true;
        } else {
            return false;
        }
    }

    public static void SetRaidBreakCondition(this ActionBase act, GameManager inGameManager, int inRaidLvMax, int inRaidParamMax) {
        // Scaling applies only in raid games configured with more than one level.
        if (inGameManager.GameType.IsRaidType() && inRaidLvMax > 1) {
            int baseLvMax = inRaidLvMax - 1;
            // For example, raidLvMax 5 and raidLevel 3 give baseLvMax 4, baseLv 2 and rate 0.5; a
            // param of 10 with a max of 30 then becomes 10 + floor(20 * 0.5) = 20. Raid level 1
            // leaves the param unchanged.
            int baseLv = UnityEngine.Mathf.Clamp(inGameManager.QuestData.raidLevel - 1, 0, baseLvMax);
            if (baseLv > 0) {
                float rate = (float)baseLv / baseLvMax;
                // At the top level, or at any raid level above it because of the clamp, the param
                // is set straight to the maximum.
                if (baseLv == baseLvMax) {
                    act.BreakCondParam = inRaidParamMax;
                } else {
                    int subParam = inRaidParamMax - act.BreakCondParam;
                    act.BreakCondParam += UnityEngine.Mathf.FloorToInt(subParam * rate);
                }
            }
        }
    }

    public static void SetBossBreakText(this ActionBase act) {
        // Text is filled only when none is set; PreperationTime 10 with HIT_COUNT and param 20
        // gives a time line followed by a hit line, and HIT_COUNT wins when both bits are set.
        if (string.IsNullOrEmpty(act.Text)) {
            act.Text = act.PreperationTime.ToString() + "秒以内に" + "\n";
            if ((act.BreakCondMask & ActionParamBase.BREAKCOND.HIT_COUNT) != 0) {
                act.Text += "攻撃スキルで" + act.BreakCondParam.ToString() + "Hitしろ！";
            } else if ((act.BreakCondMask & ActionParamBase.BREAKCOND.DAMAGE) != 0) {
                act.Text += act.BreakCondParam.ToString() + "ダメージ与えろ！";
            }

        }
    }

    public static bool CanBossAction(this ActionBase act, Queue<ActionCodeBoss.OccurCondition> inOccurTime) {
        // A null queue means no occurrence gating; an empty queue means every condition has been
        // used, so the action can no longer start.
        if (inOccurTime != null) {
            if (inOccurTime.Count == 0) {
                return false;
            } else {
                ActionCodeBoss.OccurCondition nextCond = inOccurTime.Peek();
                // Only the next condition is tested, and Peek leaves it in the queue.
                if (!nextCond.Check(act.MyChar)) {
                    return false;
                }
            }
        }
        // No boss action may start while the break cut-in is playing.
        if (act.GuiManager.IsPlayingBossBreakCutin()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Dequeues conditions that are met, in order, until one fails; a NONE entry is dequeued and
    /// stops the loop. For example, with a queue of [HPRATE 0.7, HPRATE 0.4] and HP at 0.5, the
    /// first is removed and the next use needs HP at or below 0.4.
    /// </summary>
    public static void BossActionStart(this ActionBase act, Queue<ActionCodeBoss.OccurCondition> inOccurTime) {
        if (inOccurTime != null) {
            while (inOccurTime.Count > 0) {
                ActionCodeBoss.OccurCondition nextCond = inOccurTime.Peek();
                if (nextCond.type != ActionCodeBoss.OccurCondition.TYPE.NONE) {
                    if (!nextCond.Check(act.MyChar)) {
                        break;
                    } else {
                        inOccurTime.Dequeue();
                    }
                } else {
                    inOccurTime.Dequeue();
                    break;
                }
            }
        }
        // If the action starts while still preparing and uses a charge effect, that effect is
        // switched off.
        if (act.IsActionPreparation && act.DispChargeEffect) {
            act.MyChar.SetChargeEffect(false);
        }
    }

    public static void BossActionPreparationFinish(this ActionBase act) {
        // Runs when preparation ends: shows the skill cut-in and turns the charge effect on.
        act.GuiManager.StartBossSkillCutin(act.MyChar.Id, act.SkillName, 0f);
        if (act.DispChargeEffect) {
            act.MyChar.SetChargeEffect(true);
        }
    }

    public static void CbStartBossAction(this ActionBase act) {
        // Pushes a stage light that CbFinishBossAction or CbBreakBossAction pops, so each start
        // needs exactly one finish or break.
        act.StageManager.PushStageLight(false);
        act.GuiManager.StartBossBreakCutin(act, BossBreakCutin.MODE.IN);
    }

    public static void CbFinishBossAction(this ActionBase act) {
        act.StageManager.PopStageLight();
        act.GuiManager.StartBossBreakCutin(act, BossBreakCutin.MODE.OUT);
    }

    public static void CbBreakBossAction(this ActionBase act) {
        act.StageManager.PopStageLight();
        act.GuiManager.StartBossBreakCutin(act, BossBreakCutin.MODE.BREAK);
    }

    public static void ResetBossActionOccurTime(this ActionBase act) {
        // Only the two boss types have a queue to reset; any other action is left untouched.
        if (act is ActionBossAttack) {
            ((ActionBossAttack)act).ResetOccurTime();
        } else if (act is ActionBossDefence) {
            ((ActionBossDefence)act).ResetOccurTime();
        }
    }
}
