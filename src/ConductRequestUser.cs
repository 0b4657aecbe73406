/// <summary>
/// Result codes of the user name and comment change requests (UserData.nameChangeResponseStatus,
/// commentChangeResponseStatus; 1 is applied).
/// </summary>
public class ConductRequestUser
{
	// 名前変更結果
	public enum USER_NAME_CHANGE_RESULT
	{
		LONG_TEXT_NO_CHANGE_RESULT = 2,		// 不適切、反映できない入力で変更なし
	}

	// コメント変更結果
	public enum USER_COMMENT_CHANGE_RESULT
	{
		LONG_TEXT_NO_CHANGE_RESULT = 2,		// 不適切、反映できない入力で変更なし
	}
}
