/// <summary>
/// Three success grades sit at 1 to 3, then ERROR at 4.
/// </summary>
public enum GrowResponseStatus
{
	NONE = 0,
	SUCCESS,
	BIG_SUCCESS,
	GREAT_SUCCESS,

	ERROR,
}
