/*
 * Sends a name change; ProcessData deserialises the reply, passes the returned name and status to
 * DataManager, and keeps the response for getResponseData.
 */
using LitJson;

/// <summary>
/// Cmd:ユーザー名変更
/// </summary>
internal class UserNameCmd : AbstractCmd
{
	UserNameRequest req;
	UserNameResponse res;

	public UserNameCmd(string userName)
	{
		req = new UserNameRequest();
		req.userName	= userName;
	}

	public override RequestData GetRequestData()
	{
		return req;
	}

	public override void ProcessData(string str)
	{
		res = JsonMapper.ToObject<UserNameResponse> (str);
		DataManager.SetUserNameChange (res.userName, res.nameChangeResponseStatus);
	}

	public UserNameResponse getResponseData(){
		return res;
	}
}
