/// <summary>
/// Rarities run from C at 1 up to SSR at 5; 0 matches no member.
/// </summary>
public enum PROMOTE_RARITY
{
	C   = 1,
	UC  = 2,
	R   = 3,
	SR  = 4,
	SSR = 5,
}
