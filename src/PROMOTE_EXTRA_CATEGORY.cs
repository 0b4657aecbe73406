/// <summary>
/// Values run from 1 to 5, so the default value 0 matches no category.
/// </summary>
public enum PROMOTE_EXTRA_CATEGORY
{
	HP   = 1,
	PATK = 2,
	MATK = 3,
	PDEF = 4,
	MDEF = 5,
}
