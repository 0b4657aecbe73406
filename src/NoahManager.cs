/*
 * Wraps the NoahUnity SDK behind static methods that use the component stored by Awake for
 * instance callbacks. Initialize creates a "Noah" object with NoahHandler, copies AppData into
 * NoahHandler's static fields, resets the connection state and sets valid. Connect or
 * ConnectCommit then start an SDK connection whose callback sets connected, and SetUserId stores a
 * GUID that SetGuid forwards only when valid, connected and non-null. Banner, offer and ID calls
 * return false or null until those same conditions hold, and every callback parses its "result"
 * code and appends it to logText.
 */
using System.Collections;
using UnityEngine;

public class NoahManager : ProjectBehaviour
{
	public class AppData
	{
		public string	consumerKey;
		public string	secretKey;
		public string	actionId;
		public bool		debugMode;
		public string	appName;
	};

	private void Awake()
	{
		// The static methods pass inst's callbacks to the SDK, so Awake must have run before
		// Connect, OpenBanner, Offer or SetGuid reach the SDK.
		inst = this;
	}

	public static NoahManager GetInstance()
	{
		return inst;
	}

	//////////////////////////////////////////////////////////////////////////
	//!< Initialize
	//////////////////////////////////////////////////////////////////////////
	public override void Initialize()
	{
		GameObject handler = new GameObject();
		handler.name = "Noah";
		handler.AddComponent<NoahUnity.NoahHandler>();

		AppData data = new AppData();
		data.consumerKey	= "YOUR_NOAH_CONSUMER_KEY";
		data.secretKey		= "YOUR_NOAH_SECRET_KEY";
		data.actionId		= "YOUR_NOAH_ACTION_ID";
		data.appName		= "SRB";
		data.debugMode = false;
		SetAppData(data);

		dbgGui = false;
		noahGuid = null;
		connected = false;
		connectRetryCount = 0;
		// valid is a static bool that starts false, so before this line every gated method returns
		// early with false, null or nothing.
		valid = true;
		
		AddLogText(NoahUnity.Noah.Instance.GetVersion());
		AddLogText("Noah Debug :" + NoahUnity.Noah.Instance.GetDebugMode());
	}

	//////////////////////////////////////////////////////////////////////////
	//!< Set
	//////////////////////////////////////////////////////////////////////////
	public void SetAppData(AppData data)
	{
		NoahUnity.NoahHandler.consumer_key	= data.consumerKey;
		NoahUnity.NoahHandler.secret_key	= data.secretKey;
		NoahUnity.NoahHandler.action_id		= data.actionId;
		NoahUnity.NoahHandler.NoahDebug		= data.debugMode;
		NoahUnity.NoahHandler.app_name		= data.appName;
	}

	public static void AddLogText(string text)
	{
		string str = logText;
		// Each entry is stamped as yy/MM/dd HH:mm:ss.ff with two-digit fields and hundredths of a
		// second, and is followed by a blank line.
		logText = str + (System.DateTime.Now.ToString("yy/MM/dd HH:mm:ss.ff") + " : " + text + "\n\n");
		scrollLogPosition.y = 1000000f;
		Debug.Log(text);
	}

	public static bool OpenBanner()
	{
		if (!valid)
		{ 
			return false;
		}

		if (!connected)
		{
			return false;
		}
		Vector2 tmp;
		
		Resolution Res = GameObject.Find("Main").GetComponent<Initializer>().hwResolution;
		
		NoahUnity.Noah.BannerSize size = NoahUnity.Noah.BannerSize.BIG;
		tmp = NoahUnity.Noah.Instance.GetBannerSize(size);
		// BIG is kept only when the screen is wider than the BIG banner; e.g. a screen 720 wide
		// with a BIG width of 720 falls back to SMALL.
		if(Res.width <= tmp.x)
		{
			size = NoahUnity.Noah.BannerSize.SMALL;
			tmp = NoahUnity.Noah.Instance.GetBannerSize(size);
		}

		NoahUnity.Noah.Instance.SetBannerEffect(NoahUnity.Noah.BannerEffect.Hukiage);
		NoahUnity.Noah.Instance.ShowBannerView(size, 0.0f, 0.0f, inst.ShowBannerViewCallBack);
		AddLogText("Open Banner");
		return true;
	}

	public static void CloseBanner()
	{
		NoahUnity.Noah.Instance.CloseBanner();
	}

	/// <summary>
	/// An offer needs valid, a connection, a GUID set through SetUserId, and the SDK's own flag,
	/// checked in that order.
	/// </summary>
	public static bool GetOfferFlag()
	{
		if (!valid)
		{
			return false;
		}

		if (!connected)
		{
			return false;
		}

		if (noahGuid == null)
		{
			return false;
		}

		if (!NoahUnity.Noah.Instance.GetOfferFlag())
		{
			return false;
		}
		return true;
	}

	public static bool Offer()
	{
		if (!GetOfferFlag())
		{
			return false;
		}
		// The same noahGuid sent by SetGuid is passed to the offer, which GetOfferFlag has already
		// checked is non-null.
		NoahUnity.Noah.Instance.Offer(noahGuid, NoahUnity.Noah.Orientation.SRZERO, inst.OfferCallBack);
		return true;
	}

	public static string GetNoahId()
	{
		if (!valid)
		{
			return null;
		}
		if (!connected)
		{
			return null;
		}

		return NoahUnity.Noah.Instance.GetNoahID();
	}

	public static void Connect()
	{
		// Resetting the count gives each Connect call a fresh retry budget; with NOAH_CONNECT_MAX
		// at 3, ConnectCallBack retries with counts 1, 2 and 3, so four connect attempts at most.
		connectRetryCount = 0;
		ConnectInternal();
	}
	public static void ConnectInternal()
	{
		if (!valid)
		{
			return;
		}
		// This overload takes no action id, unlike ConnectCommitInternal, and its result goes to
		// ConnectCallBack.
		NoahUnity.Noah.Instance.Connect(NoahUnity.NoahHandler.consumer_key, NoahUnity.NoahHandler.secret_key, inst.ConnectCallBack);
	}

	public static void ConnectCommit()
	{
		// CommitCallBack never retries, so this reset only matters to a later ConnectCallBack
		// retry.
		connectRetryCount = 0;
		// Passes CommitCallBack, so a success here calls SetGuid with any stored user id.
		ConnectCommitInternal(inst.CommitCallBack);
	}

	public static void ConnectCommitInternal(NoahUnity.NoahPlugin.ConnectCallback callback)
	{
		if (!valid)
		{
			return;
		}
		// Passes action_id as well, so a commit connection differs from Connect only in this
		// argument and in the callback supplied.
		NoahUnity.Noah.Instance.Connect(NoahUnity.NoahHandler.consumer_key, NoahUnity.NoahHandler.secret_key, NoahUnity.NoahHandler.action_id, callback);
	}

	public static void SetGuid()
	{
		if (!valid)
		{
			return;
		}

		if (!connected)
		{
			return;
		}
		if (noahGuid == null)
		{
			return;
		}

		NoahUnity.Noah.Instance.SetGUID(noahGuid, inst.GUIDCallBack);
	}

	public static void SetUserId(string friendId)
	{
		// The GUID is stored even when not connected, in which case SetGuid returns early and the
		// GUID is sent later from CommitCallBack's success branch.
		noahGuid = friendId;
		SetGuid();
	}

	//////////////////////////////////////////////////////////////////////////
	//!< CallBack
	//////////////////////////////////////////////////////////////////////////
	private void ConnectCallBack(System.Collections.Hashtable hashTable)
	{
		if (hashTable == null)
		{
			return;
		}

		// Every callback expects a "result" entry holding an integer, which is parsed and mapped
		// through ConvertResultState.
		string str = hashTable["result"].ToString();
		switch (NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			// Only a network-unavailable result is retried; other errors leave connected unchanged
			// and just get logged.
			if (NOAH_CONNECT_MAX > connectRetryCount)
			{
				connectRetryCount++;
				ConnectInternal();
			}
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			// A plain Connect success does not call SetGuid, so a GUID stored before connecting is
			// sent only by a later SetGuid or SetUserId call.
			connected = true;
			break;

		default:
			break;
		}
		string str2 = "OnConnect\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void CommitCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		
		string str = hashTable["result"].ToString();
		switch(NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			connected = true;
			SetGuid();
			break;
		
		// A weak success counts as connected too and forwards the stored GUID.
		case NoahUnity.Noah.ResultState.WEAK_SUCCESS:
			connected = true;
			SetGuid();
			break;
		}
		string str2 = "OnCommit\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));
		str2 = str2 + "\n";

		AddLogText(str2);

		// The action id is logged when the SDK returns one, otherwise a fixed note is logged
		// instead.
		if (hashTable.Contains("action_id"))
		{ 
			AddLogText(hashTable["action_id"].ToString());
		}
		else
		{
			AddLogText("no action_id");
		}
	}

	/// <summary>
	/// In this and the callbacks below, every case only breaks, so the result code reaches nothing
	/// but the log.
	/// </summary>
	private void GUIDCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		
		string str = hashTable["result"].ToString();
		switch(NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			break;
		}
		string str2 = "OnGUID\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void ShowBannerViewCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		string str = hashTable["result"].ToString();
		switch (NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			break;

		case NoahUnity.Noah.ResultState.ERROR_BANNER_IMPRESSION_LIMITED:
			break;

		case NoahUnity.Noah.ResultState.ERROR_BANNER_CLICK_LIMITED:
			break;

		case NoahUnity.Noah.ResultState.ERROR_BANNER_CLOSED:
			break;
		}
		string str2 = "OnBannerView\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void OfferCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}

		string str = hashTable["result"].ToString();
		switch (NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.SUCCESS:
			break;

		case NoahUnity.Noah.ResultState.ERROR_OFFER_CLOSED:
			break;
		}
		string str2 = "OnOffer\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void ReviewCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		
		string str = hashTable["result"].ToString();
		switch(NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:		
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			break;

		case NoahUnity.Noah.ResultState.ERROR_REVIEW_IMPRESSION_LIMITED:
			break;

		case NoahUnity.Noah.ResultState.ERROR_REVIEW_CLOSED:
			break;
		}
		string str2 = "OnReview\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void ShowRewardViewCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		
		string str = hashTable["result"].ToString();
		switch(NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			break;
		}
		string str2 = "OnRewardView\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	private void DeleteCallBack(System.Collections.Hashtable hashTable)
	{
		if(hashTable == null)
		{
			return;
		}
		
		string str = hashTable["result"].ToString();
		switch(NoahUnity.Noah.ConvertResultState(int.Parse(str)))
		{
		case NoahUnity.Noah.ResultState.ERROR_APPLICATION_VERSION_ERROR:
			break;

		case NoahUnity.Noah.ResultState.ERROR_NET_UNAVAILABLE:
			break;

		case NoahUnity.Noah.ResultState.SUCCESS:
			break;
		}
		string str2 = "OnDelete\n" + NoahUnity.Noah.ConvertResultState(int.Parse(str));

		AddLogText(str2);
	}

	//////////////////////////////////////////////////////////////////////////
	//!< Const数値
	//////////////////////////////////////////////////////////////////////////
	// Noah
	static readonly int NOAH_CONNECT_MAX = 3;

	//////////////////////////////////////////////////////////////////////////
	//!< メンバ変数
	//////////////////////////////////////////////////////////////////////////
	public  static string logText = string.Empty;
	private static NoahManager inst;
	private static bool dbgGui;
	/// <summary>
	/// Set only by Initialize and never cleared in this class.
	/// </summary>
	private static bool valid;
	private static string noahGuid;
	private static string noahId;
	/// <summary>
	/// Set by the connect and commit callbacks and cleared only by Initialize.
	/// </summary>
	private static bool connected;
	/// <summary>
	/// Counts retries of the current Connect, compared against NOAH_CONNECT_MAX in ConnectCallBack.
	/// </summary>
	private static int connectRetryCount;
	public static Vector2 scrollBtnPosition;
	public static Vector2 scrollLogPosition;
}
