/*
 * Scene-configured names and types of a boss's appear, defeat and escape auth sequences, turned
 * into a BossAuthArtsSkill by CreateSkill.
 */
using UnityEngine;

public class BossAuthArts : SkillParamBase
{
	public enum AUTH_TYPE
	{
		NONE,
		APPEAR,
		DEFEAT,
		ESCAPE
	}

	[System.Serializable]
	public struct AuthInfo
	{
		public string authName;
		public AUTH_TYPE authType;
	}

	public AUTH_TYPE authType;
	public AuthInfo[] additionalAuth;

	public override SkillBase CreateSkill()
	{
		return new BossAuthArtsSkill(this);
	}
}
