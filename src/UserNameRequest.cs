using LitJson;

/// <summary>
/// リクエスト:ユーザー名変更
/// </summary>
internal class UserNameRequest : RequestData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserNameRequest()
	{
		// Command name the server uses for a name change.
		cmd = "user_name_request";
	}

	// 送りたい内容・・・
	public string userName = string.Empty;
}
