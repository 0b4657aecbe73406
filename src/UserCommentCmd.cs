/*
 * Sends a comment change; ProcessData logs the raw reply, deserialises it, and passes the returned
 * comment and status to DataManager rather than keeping the response.
 */
using LitJson;

/// <summary>
/// Cmd:ユーザーコメント設定
/// ぺライベートではなく、実際に見える物系
/// </summary>
public class UserCommentCmd : AbstractCmd
{
	UserCommentRequest req;

	public UserCommentCmd(string comment)
	{
		req = new UserCommentRequest();
		req.comment = comment;
	}

	public override RequestData GetRequestData()
	{
		return req;
	}

	public override void ProcessData(string str)
	{
		UnityEngine.Debug.Log (str);
		UserCommentResponse res = JsonMapper.ToObject<UserCommentResponse>(str);
		DataManager.SetUserCommentChange (res.comment, res.commentChangeResponseStatus);
	}
}
