using LitJson;

/// <summary>
/// リクエスト:ログイン
/// </summary>
public class TitleEndRequest : RequestData
{

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TitleEndRequest()
	{
		// Uses the same command name as the real login, only with the tutorial flag added.
		cmd = "login_request";
	}

	// チュートリアルか
	public bool tutorial = false;
}
