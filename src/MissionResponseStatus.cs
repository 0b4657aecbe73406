/// <summary>
/// NONE is 0, RECV 1, then three ERROR_ codes numbered 2 to 4.
/// </summary>
public enum MissionResponseStatus
{
	NONE,
	RECV,
	ERROR_NO_CLEAR,
	ERROR_NO_MISSION,
	ERROR_ALREADY_RECV,
}
