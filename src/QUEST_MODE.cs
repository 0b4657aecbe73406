/// <summary>
/// Two modes: NORMAL 0, which is the default value, and HARD 1.
/// </summary>
public enum QUEST_MODE
{
	NORMAL = 0,
	HARD,
}
