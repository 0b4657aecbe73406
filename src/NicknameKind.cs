/// <summary>
/// Values start at 1, so the default value 0 matches no member.
/// </summary>
public enum NicknameKind
{
	FRONT = 1,
	BACK = 2,
	SET = 3,
	EVENT = 4,
}
