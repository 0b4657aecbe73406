/// <summary>
/// Registers and reads the account ID used for recovery through network requests; results arrive
/// later through callbacks.
/// </summary>
public class DorbetorIdData
{
    private string dorbetorId;
    private string pass;
    private int result;
    
    // 復旧登録されているセガID(現在接続しているセガIDと必ずしも一致しない)
    private string registedDorbetorId;
    public DorbetorIdData()
    {
	dorbetorId = null;
	pass = null;
	result = 0;
        registedDorbetorId = null;
    }

    public int RegistDorbetorId(string dorbetorId, string pass)
    {
	this.dorbetorId = dorbetorId;
	this.pass = pass;
	// result is cleared before each request, so 0 means no reply yet; 1 also marks the ID as
	// registered.
	result = 0;
	return NetworkManager.Request(new DorbetorIdRegistCmd(SetResult, dorbetorId, pass, false));
    }

    /// <summary>
    /// Resends the last values given to RegistDorbetorId with the force flag set; both are null if
    /// it was never called.
    /// </summary>
    public int ForceRegistDorbetorId()
    {
	result = 0;
	return NetworkManager.Request(new DorbetorIdRegistCmd(SetResult, dorbetorId, pass, true));
    }
    
    private void SetResult(int result)
    {
	this.result = result;
	if (this.result == 1)
	{
	    NetworkManager.GetInstance().dorbetorIdRegisted = true;
	}
    }
    
    public int GetResult()
    {
	return result;
    }

    /// <summary>
    /// 復旧登録されているセガIDの取得
    /// </summary>
    public int RequestRegistedDorbetorId()
    {
        // The reply goes to SetRegistedDorbetorId, which does not touch result, so result stays 0
        // after this request.
        result = 0;
        return NetworkManager.Request(new DorbetorIdGetCmd(SetRegistedDorbetorId));
    }

    /// <summary>現在のセガIDを引数に持つCbSetRegistedDorbetorIdのデリゲート</summary>
    private void SetRegistedDorbetorId(string registedDorbetorId)
    {
        this.registedDorbetorId = registedDorbetorId;
    }

    /// <summary>
    /// 復旧登録されているセガIDの取得
    /// </summary>
    public string GetRegistedDorbetorId()
    {
        return registedDorbetorId;
    }
}
