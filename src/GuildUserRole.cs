/// <summary>
/// Roles are MASTER 1, SUB_MASTER 2, MEMBER 3; NONE 0 is the default.
/// </summary>
public enum GuildUserRole
{
	NONE = 0,
	MASTER = 1,
	SUB_MASTER = 2,
	MEMBER = 3,
}
