using LitJson;

/// <summary>
/// リクエスト:ユーザーコメント設定
/// </summary>
public class UserCommentRequest : RequestData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserCommentRequest()
	{
		// Sent only through UserData.SetUserCommentRequest.
		cmd = "user_comment_request";
	}

	public string comment;
}
