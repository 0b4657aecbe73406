/*
 * Inspector base for skill settings, whose subclasses build their runtime SkillBase through
 * CreateSkill.
 */
using UnityEngine;

public abstract class SkillParamBase : ProjectBehaviour
{
	public string authName;

	public Color fadeOutColor = Color.white;

	public float ingameTime;

	public override void Initialize()
	{
	}

	public abstract SkillBase CreateSkill();
}
