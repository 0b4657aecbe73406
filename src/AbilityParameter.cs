/*
 * Inspector-editable component holding one ability's settings: which effect kind it is (TYPE),
 * whom it targets (TARGET), an abnormal-status kind, a magnitude, a duration, a resist bit mask
 * and growth values. AbilitySkill copies these fields into a plain object, and the component
 * itself does nothing at runtime because Initialize is empty.
 */
using UnityEngine;

public class AbilityParameter : ProjectBehaviour
{
	public enum TYPE
	{
		BUFF,
		RESIST,
		BUFF_HPRATE,
		HEAL_AT_DEATH,
		REVIVE,
		INITIAL_MANA,
		HEAL_AT_WAVE,
		BUFF_BOSSWAVE,
		MANA_AT_DEATH,
		MANA_AT_DEFEAT,
		HEAL_AT_DAMAGE,
		BUFF_PERWAVE,
		BUFF_LOSTPARTS,
		REVIVE_AT_DEATH,
		BUFF_CONDITION,
		BUFF_BOSSACTION,
		PHYS_INVALID,
		MAGIC_INVALID,
		ESCAPE_DEATH,
		POSITION_COEF_ATK,
		POSITION_COEF_DEF,
		BUFF_AT_KILL,
		BUFF_AT_SACRIFICE,
		BUFF_CONTINUOUS,
		AUTOATK_AT_AVOID,
		ACTCT_AT_AVOID,
		BUFF_FORMATTR,
		ACTCT_RECOVER_DIFF,
		ATTR_COEF_ATK,
		ATTR_COEF_DEF,
		MANA_RECOVER_COEF,
		FORCE_BLOW_ACTION,
		ADD_ACT_ABNORMAL,
		BUFF_PVP,
		BARRIER_AT_KILL,
		BUFF_CONVERT
	}

	public enum TARGET
	{
		SELF,
		FRIEND_ALL,
		ENEMY_ALL,
		LOWER_HP,
		WITHOUT_SELF
	}

	[Header("COMMON")]
	public TYPE type;
	public TARGET target;

	/// <summary>
	/// Same default as AbilitySkill's parameterless constructor.
	/// </summary>
	public AbnormalStatus.TYPE buffType = AbnormalStatus.TYPE.INTERVAL;

	public float effect;
	public int time;
	public int resistMask;

	public float skillRate = 1f;

	public bool growth;
	public float growthRate;

	public override void Initialize()
	{
	}
}
