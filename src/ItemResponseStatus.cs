/// <summary>
/// NONE is 0, OK 1, then five ERROR_ codes numbered 2 to 6.
/// </summary>
public enum ItemResponseStatus
{
	NONE = 0,
	OK,
	ERROR_NO_TARGET_ITEM,
	ERROR_NOT_ENOUGH_MEDAL,
	ERROR_MAX_ITEM,
	ERROR_BUY_NUM_PARAM,
	ERROR_BUY_MAX,
}
