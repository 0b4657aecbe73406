/// <summary>
/// Kinds run from HERO 1 to PVPMEDIUM 4, with NONE 0 as the default.
/// </summary>
public enum GACHA_KIND
{
	NONE = 0,
	HERO,
	GOLD,
	ITEM,
	PVPMEDIUM,
}
