/*
 * Boss settings: an ordered array of occurrence conditions, raid limits for the break condition,
 * break stun time and cooldown reduction. OccurCondition.Check tests one condition against the
 * boss character, and the boss actions check and consume them in array order.
 */
using System;
using UnityEngine;

[Serializable]
public class ActionCodeBoss {
    [Serializable]
    public class OccurCondition {
        public enum TYPE {
            NONE,

            HPRATE,
            HPRATE_ALL,
            PARTSBREAK_ANY,
            PARTSBREAK_ALL,
        }

        public TYPE type;
        /// <summary>
        /// Threshold for both HP-rate types.
        /// </summary>
        public float hpRate;

        public bool Check(CharController inMyChar) {
            // NONE, and any type not listed, always passes.
            bool result = true;

            switch (this.type) {
            case TYPE.HPRATE:
                // Passes at or below the threshold: with hpRate 0.5, an HpRate of 0.5 passes and
                // 0.51 fails.
                if (inMyChar.HpRate > this.hpRate) {
                    result = false;
                }
                break;
            case TYPE.HPRATE_ALL:
                if (inMyChar.HpRateAll > this.hpRate) {
                    result = false;
                }
                break;
            case TYPE.PARTSBREAK_ANY:
                // Needs at least one part at zero HP, so a boss with no parts fails.
                result = false;
                foreach (CharPartsController partsController in inMyChar.PartsList) {
                    if (partsController.IsHpZero()) {
                        result = true;
                        break;
                    }
                }
                break;
            case TYPE.PARTSBREAK_ALL:
                // Fails as soon as one part has HP left, so a boss with no parts passes.
                foreach (CharPartsController partsController in inMyChar.PartsList) {
                    if (!partsController.IsHpZero()) {
                        result = false;
                        break;
                    }
                }
                break;
            }

            return result;
        }
    }

    // boss
    public OccurCondition[] occurTime;
    public int raidBreakCondLvMax;
    public int raidBreakCondDamageMax;
    public int raidBreakCondHitCountMax;
    /// <summary>
    /// Default stun time after a break.
    /// </summary>
    public float breakStunTime = 4f;
    public float reduceCoolTimeByBreak = 1f;
}
