/// <summary>
/// Result codes NONE 0, SUCCESS 1, REGISTED 2, ERROR_AUTH 3.
/// </summary>
public enum DORBETOR_ID_RESULT
{
	NONE = 0,
	SUCCESS,
	REGISTED,
	ERROR_AUTH,
}
