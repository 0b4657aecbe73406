/// <summary>
/// Skill with only the SkillBase defaults; its SubInitialize does nothing.
/// </summary>
public class DummyArtsSkill : SkillBase
{
	public DummyArtsSkill(DummyArts inParam) : base(inParam)
	{
	}

	protected override void SubInitialize()
	{
	}
}
