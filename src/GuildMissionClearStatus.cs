/// <summary>
/// Explicit codes: NONE 0, NOW_CLEAR 1, FINISH_CLEAR 2.
/// </summary>
public enum GuildMissionClearStatus
{
	NONE = 0,
	NOW_CLEAR = 1,
	FINISH_CLEAR = 2,
}
