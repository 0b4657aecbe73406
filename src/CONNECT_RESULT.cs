/// <summary>
/// NONE is 0 and SUCCESS 1; values 2 to 7 each name a failure.
/// </summary>
public enum CONNECT_RESULT
{
	NONE,
	SUCCESS,
	FAIL_TIMEOUT,
	FAIL_MAINTE,
	FAIL_ERROR_DEFINE,
	FAIL_ERROR_EXCEPTION,
	FAIL_ERROR_CONNECTION,
	FAIL_ERROR_JSON_DECODE
}
