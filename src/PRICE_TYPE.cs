/// <summary>
/// NONE is 0, then HERO_STONE 1 counting up to GACHA_TICKET 5.
/// </summary>
public enum PRICE_TYPE
{
	NONE = 0,
	HERO_STONE = 1,
	GOLD,
	MEDAL,
	FRIEND_POINT,
	GACHA_TICKET,
}
