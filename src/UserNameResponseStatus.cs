/// <summary>
/// Codes: NONE 0, OK 1, ERROR_NG_WORD 2.
/// </summary>
public enum UserNameResponseStatus
{
	NONE = 0,
	OK,
	ERROR_NG_WORD,
}
