/// <summary>
/// Ids are HP 1, PHYSICS 2, MAGIC 3; NONE 0 is the default value.
/// </summary>
public enum GuildFacilityId
{
	NONE = 0,

	HP = 1,
	PHYSICS = 2,
	MAGIC = 3,
}
