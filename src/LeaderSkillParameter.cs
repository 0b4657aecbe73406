/// <summary>
/// AbnormalStatus subtype that adds nothing beyond an empty constructor.
/// </summary>
public class LeaderSkillParameter : AbnormalStatus
{
	public LeaderSkillParameter()
	{
	}
}
