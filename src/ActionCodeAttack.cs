/*
 * Parameter set for attack actions. Its fields are what ActionAttack copies in its constructor.
 * CreateAction builds a normal attack and CreateCharmedAction builds a charmed one. Icon and type
 * names are chosen from the target type, the bullet type and the damage settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionCodeAttack : ActionParamBase {
	[Header("TYPICAL")]
	public float						speed;
	public BONE_KIND					startNodePos;
	public float						startOffsetY;
	public float						goalOffsetY;
	public float						bulletLifeTime;
	public string						burstEffectName = string.Empty;
	public List<float>					exWayAngles;
	/// <summary>
	/// Defaults to a single volley.
	/// </summary>
	public int							bulletNum = 1;
	public float						bulletInterval;
	/// <summary>
	/// By default only the first volley shows the display object.
	/// </summary>
	public bool							dispObjOnce = true;
	public bool							enableAllBuff = false;

    public ActionCodeAttack()
        : base() {
    }

    public override ActionBase CreateAction() {
        return (new ActionAttack(this));
    }

    public ActionBase CreateCharmedAction() {
        return (new ActionCharmedAttack(this));
    }

    public override string GetSkillIconName() {
        // Checks run in order: random and all-target icons win over the piercing icon, which wins
        // over the same-position icon.
        if(this.targetType == TARGET.RANDOM) {
            return ("skillicon_atk_random");
        } else if(this.targetType == TARGET.ALL) {
            return ("skillicon_atk_all");
        } else if(this.bulletType == BULLET.STRAIGHT_THROUGH) {
            return ("skillicon_atk_vertical");
        } else if(this.targetType == TARGET.SAME_POSITION) {
            return ("skillicon_atk_horizontal");
        } else if(this.targetType == TARGET.DEFAULT || this.targetType == TARGET.LOWER_HP || this.targetType == TARGET.FAR_DISTANCE) {
            return ("skillicon_atk_one");
        } else {
            return (base.GetSkillIconName());
        }
    }

    public override string GetSkillTypeName() {
        // アクションスキルは攻撃倍率か追加ダメージが設定されていれば攻撃スキル扱い
        if((this.damageRate > 0f) || (this.addDamage > 0)) {
            // Any damage type other than PHYSICS gets the magic type name.
            return ((this.damageType == UnitBase.DAMAGE_TYPE.PHYSICS)? "skilltype_atack" : "skilltype_magic");
        } else {
            return (base.GetSkillTypeName());
        }
    }
}
