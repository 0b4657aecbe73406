/*
 * Attack action that also counts as sealed when CheckBreakAction(true) is true, besides when the
 * character's actions are sealed; without a character it is never sealed.
 */
using UnityEngine;

public class ActionCharmedAttack : ActionAttack {

    public ActionCharmedAttack(ActionCodeAttack inParam)
        : base(inParam) {
    }

    public override bool IsSeal {
        get {
            bool isSeal = false;
            if (this.myChar != null) {
                if (this.myChar.SealAction) {
                    isSeal = true;
                } else if (CheckBreakAction(true)) {
                    isSeal = true;
                }
            }
            return (isSeal);
        }
    }
}
