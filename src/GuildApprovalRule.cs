/// <summary>
/// Explicit values: NONE 0, AUTO 1, NEED_ACCEPT 2, NO_RECRUIT 3.
/// </summary>
public enum GuildApprovalRule
{
	NONE = 0,
	AUTO = 1,
	NEED_ACCEPT = 2,
	NO_RECRUIT = 3,
}
