/// <summary>
/// Internal result codes: NONE 0, SUCCESS 1, FAIL 2.
/// </summary>
enum NOAH_ID_RESULT
{
	NONE = 0,
	SUCCESS,
	FAIL,
}
