/// <summary>
/// Two nested enums numbered from 0; SU_PHASE.END is 3 and JUMP_STATE.FROM_RESULT is 1.
/// </summary>
public static class SuConstans
{
	public enum SU_PHASE
	{
		START,
		MAIN,
		CHAPTER_LIST,
		END
	}

	public enum JUMP_STATE
	{
		NORMAL,
		FROM_RESULT
	}
}
