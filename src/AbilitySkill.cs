/// <summary>
/// Plain data copy of an AbilityParameter's fields, detached from the Unity component. The
/// parameterless constructor sets the same defaults the component declares (BUFF, SELF, INTERVAL,
/// skillRate 1, everything else zero or false), and the other constructor copies each field one for
/// one from the given component.
/// </summary>
public class AbilitySkill
{
	public AbilityParameter.TYPE type;
	public AbilityParameter.TARGET target;
	public AbnormalStatus.TYPE buffType;
	public float effect;
	public int time;
	public int resistMask;
	public float skillRate;
	public bool growth;
	public float growthRate;

	public AbilitySkill()
	{
		type = AbilityParameter.TYPE.BUFF;
		target = AbilityParameter.TARGET.SELF;
		buffType = AbnormalStatus.TYPE.INTERVAL;
		effect = 0f;
		time = 0;
		resistMask = 0;
		skillRate = 1f;
		growth = false;
		growthRate = 0f;
	}

	public AbilitySkill(AbilityParameter inParam)
	{
		type = inParam.type;
		target = inParam.target;
		buffType = inParam.buffType;
		effect = inParam.effect;
		time = inParam.time;
		resistMask = inParam.resistMask;
		skillRate = inParam.skillRate;
		growth = inParam.growth;
		growthRate = inParam.growthRate;
	}
}
