/// <summary>
/// Explicit codes: NONE 0, NOW_GET 1, FINISH_GET 2.
/// </summary>
public enum GuildMissionRewardStatus
{
	NONE = 0,
	NOW_GET = 1,
	FINISH_GET = 2,
}
