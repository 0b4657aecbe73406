/// <summary>
/// NONE is -1, so implicit numbering gives SKILL01 0, LEVELUP01 1, BATTLE_START01 2.
/// </summary>
public enum PVPMEDIUM_VOICE_TYPE
{
	NONE      = -1,
	SKILL01,
	LEVELUP01,
	BATTLE_START01,
}
