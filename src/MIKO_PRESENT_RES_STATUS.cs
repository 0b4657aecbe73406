/// <summary>
/// Internal codes: NONE 0, SUCCESS 1, then four ERROR_ codes from 2 to 5.
/// </summary>
enum MIKO_PRESENT_RES_STATUS
{
	NONE = 0,
	SUCCESS,
	ERROR_MAX_LEVEL,
	ERROR_NO_MASTER,
	ERROR_NO_ITEM,
	ERROR_NO_MEDIUM,
}
