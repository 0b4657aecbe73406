/// <summary>
/// レスポンス:ユーザー名変更
/// </summary>
internal class UserNameResponse : ResponseData
{
	/// <summary>
	/// ユーザー名
	/// </summary>
    public string userName = string.Empty;
    /// <summary>
    /// Result code for the change, handed on through DataManager.SetUserNameChange.
    /// </summary>
    public int nameChangeResponseStatus;
}
