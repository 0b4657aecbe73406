/// <summary>
/// NONE is -1, outside the voice range; the other members run from 0 to 20 without gaps, each value
/// one greater than the one before.
/// </summary>
public enum MEDIUM_VOICE_TYPE
{
	NONE		= -1,
	SKILL01		= 0,
	SKILL02		= 1,
	SKILL03		= 2,
	PROFILE01	= 3,
	CONSENT01	= 4,
	JOY01		= 5,
	QUESTION01	= 6,
	DENIAL01	= 7,
	ANGER01		= 8,
	SURPRISE	= 9,
	COMMU01		= 10,
	COMMU02		= 11,
	COMMU03		= 12,
	COMMU04		= 13,
	CONTEMPT01	= 14,
	CONTEMPT02	= 15,
	CONTEMPT03	= 16,
	CONTEMPT04	= 17,
	ADMISSION01	= 18,
	//Usually_01 ユーザーホームにて、通常状態で再生されるボイス
	USUALLY01	= 19,
	//Like_01 ユーザホームにて、一定回数タップした後に再生されるボイス
	LIKE01		= 20,
}
