/*
 * Skill settings that create a DummyArtsSkill with no added behaviour.
 */
using UnityEngine;

public class DummyArts : SkillParamBase
{
	public override SkillBase CreateSkill()
	{
		return new DummyArtsSkill(this);
	}
}
