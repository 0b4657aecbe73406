/*
 * Builds a login request and, when the response string arrives, parses it as a TitleEndResponse.
 * It then empties the response's common item list, hands the user data to the callback and stores
 * the PvP card list in DataManager. Error, timeout and maintenance handling all go to one private
 * method.
 */
using LitJson;

public class LoginCmd : AbstractCmd
{
	public LoginCmd(CbUserData cb)
	{
		req = new LoginRequest();
		this.cb = cb;
	}

	public override RequestData GetRequestData()
	{
		return req;
	}
	
	public override void ProcessData(string str)
	{
		TitleEndResponse rsp = JsonMapper.ToObject<TitleEndResponse>(str);

		rsp.userData.commonItemList.Clear();

		// The callback runs before PvPCardList is assigned, so code inside it still sees the
		// previous list.
		cb.Invoke(rsp.userData);

		bool is64 = false;
		DataManager.PvPCardList = rsp.pvpCardList;
	}
	
	public override void ErrorProcess()
	{
		// ログインはエラー演出を２重にかけないようにする
		ErrorProcessInternal();
	}
	public override void TimeoutProcess()
	{
		// ログインはエラー演出を２重にかけないようにする
		ErrorProcessInternal();
	}
	public override void MainteProcess()
	{
		// ログインはエラー演出を２重にかけないようにする
		ErrorProcessInternal();
	}
	private void ErrorProcessInternal()
	{
	}

	private LoginRequest req;
	private CbUserData cb;
}

public class LoginRequest : RequestData
{
	public bool tutorial = false;

	public LoginRequest()
	{
		cmd = "login_request";
	}
}

public class LoginResponse : ResponseData
{
	public LoginResponse(){}

	public ProtocolUserData userData { get; set; }
}
