/// <summary>
/// NONE is -1; the rest run from 0 to 19 without gaps, so each of those numbers has a member.
/// </summary>
public enum VOICE_TYPE
{
	NONE		= -1,
	DAMAGE01	= 0,
	DOWN01		= 1,
	SKILL01		= 2,
	ACTION_A	= 3,
	ACTION_B	= 4,
	ACTION_C	= 5,
	BATTLE_START01	= 6,
	WAVE_CLEAR01	= 7,
	WIN01		= 8,
	GACHA01		= 9,
	PROFILE01	= 10,	//どんな子
	PROMOTE01	= 11,
	LIMIT_OVER01= 12,
	LEVELE_UP01	= 13,
	CONSENT01	= 14,
	ANXIETY01	= 15,
	QUESTION01	= 16,
	HOME01		= 17,
	HOME02		= 18,	//声
	HOME03		= 19,
}
