// Unity
using UnityEngine;

// CharController.CHAR_TYPE拡張
public static class CharTypeExt
{
	/// <summary>
	/// Each test compares against a fixed set of CHAR_TYPE values, three hero kinds, two monster
	/// kinds and two boss kinds; any other type returns false.
	/// </summary>
	public static bool IsHeroType(this CharController.CHAR_TYPE t) { return t == CharController.CHAR_TYPE.HERO || t == CharController.CHAR_TYPE.HERO_VC || t == CharController.CHAR_TYPE.HERO_PR; }
	public static bool IsMonsterType(this CharController.CHAR_TYPE t) { return t == CharController.CHAR_TYPE.MONSTER || t == CharController.CHAR_TYPE.R_MONSTER; }
	public static bool IsBossType(this CharController.CHAR_TYPE t) { return t == CharController.CHAR_TYPE.BOSS || t == CharController.CHAR_TYPE.BOSS_IMMORTAL; }
}
