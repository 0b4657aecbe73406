/// <summary>
/// レスポンス:ユーザーコメント設定
/// </summary>
public class UserCommentResponse : ResponseData
{
	/// <summary>
	/// ユーザーコメント
	/// </summary>
	public string comment;
	/// <summary>
	/// Result code for the change, handed on through DataManager.SetUserCommentChange.
	/// </summary>
	public int commentChangeResponseStatus;
}
