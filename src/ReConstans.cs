/// <summary>
/// Two nested enums numbered from 0; RE_PHASE.END is 5 and JUMP_STATE.FROM_RESULT is 1.
/// </summary>
public static class ReConstans
{
	public enum RE_PHASE
	{
		START,
		MODE_SELECT,
		CHAR_SELECT,
		CHAPTER_LIST,
		QUEST_LIST,
		END
	}

	public enum JUMP_STATE
	{
		NORMAL,
		FROM_RESULT
	}

}
