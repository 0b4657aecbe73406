/*
 * Performs the first handshake of an app launch. The constructor copies the app version, platform,
 * device name, device protection id, signature and OS info into a Request, and the reply yields
 * the user id, login id, friend id and flags. ProcessData stores the server time in TimeManager
 * first, then calls the callback, and passes the collaboration data to DataManager only after the
 * callback returns.
 */
using System;

public class AppFirstCmd : AbstractCmd
{
	private Request 		request;		// リクエスト用パラメータ

	private CbAppFirstCmdResult cbResult;

	/** コンストラクタ */
	public AppFirstCmd(CbAppFirstCmdResult cb, String appVersion , int devicePlatform , String deviceName ,
	                   String dpid , String signature, String osInfo)
	{
		this.request = new Request();
		this.request.appVersion = appVersion;
		this.request.devicePlatform = devicePlatform;
		this.request.deviceName = deviceName;
		this.request.dpid = dpid;
		this.request.signature = signature;
		this.request.osInfo = osInfo;

		cbResult = cb;
	}

	/** リクエストデータ取得 */
	public override RequestData GetRequestData()
	{
		return this.request;
	}

	/** コマンド送信(response) */
	public override void ProcessData(String str)
	{
		Response response = LitJson.JsonMapper.ToObject<Response>(str);
		//サーバーの起動時間をセットする。
		TimeManager.SetServerStartTime(response.serverTime);
		// The callback runs before the collaboration data is handed over, so code inside it cannot
		// rely on DataManager already holding this reply's collab.
		cbResult(response);
		DataManager.setCollaborationData(response.collab);
	}

	/** ServerRequest用Request */
	[Serializable()]
	public class Request : RequestData
	{
		public String appVersion;		  // アプリバージョン
		public int devicePlatform;		  // 1:iphone 2:android 3:PC
		public String deviceName;		  // 端末名称
		public String dpid;				  // DeviceProtectionID
		public String signature;		  // AccessCode
		public String osInfo;			  // OSの情報

		/** コンストラクタ */
		public Request()
		{
		    this.cmd = "app_first_request";
		}
	}
	
	/** ServerResponse用レスポンス */
	[Serializable()]
	public class Response : ResponseData
	{
		public String 	uuid;			  // ユーザーID
		public long 	loginId;
		public String   friendId;         //【この端末の】フレンドID
		public bool		dorbetorIdRegisted;
		public bool		takeover;         // 引継ぎがあるかどうか
		public int		dispSGNGuidelineTime;
		public CollabData collab;
		public long     serverTime; //サーバー時間

		/** コンストラクタ */
		public Response()
		{
		}
	}
}
