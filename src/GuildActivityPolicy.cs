/// <summary>
/// Explicit values: NONE 0, and TYPE_1 to TYPE_3 as 1 to 3.
/// </summary>
public enum GuildActivityPolicy
{
	NONE = 0,
	TYPE_1 = 1,
	TYPE_2 = 2,
	TYPE_3 = 3,
}
