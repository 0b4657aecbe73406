/// <summary>
/// Phases are NONE 0, BEGAN 1, STATIONARY 2, MOVED 3, ENDED 4.
/// </summary>
public enum INPUT_PHASE
{
	NONE,
	BEGAN,
	STATIONARY,
	MOVED,
	ENDED
}
