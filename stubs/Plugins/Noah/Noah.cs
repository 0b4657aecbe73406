// Stand-in for the Noah ad/offer SDK (NoahUnity): no ad service is reachable, so every request answers ERROR_NET_UNAVAILABLE.
using System.Collections;
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum ResultState
		{
			SUCCESS,
			WEAK_SUCCESS,
			ERROR_NET_UNAVAILABLE,
			ERROR_APPLICATION_VERSION_ERROR,
			ERROR_OFFER_CLOSED,
			ERROR_REVIEW_CLOSED,
			ERROR_REVIEW_IMPRESSION_LIMITED,
			ERROR_BANNER_CLOSED,
			ERROR_BANNER_CLICK_LIMITED,
			ERROR_BANNER_IMPRESSION_LIMITED,
		}

		public enum BannerSize
		{
			BIG,
			SMALL,
		}

		public enum BannerEffect
		{
			Hukiage,
		}

		public enum Orientation
		{
			SRZERO,
		}

		private static Noah instance = new Noah();
		public static Noah Instance {
			get { return instance; }
		}

		// The callbacks' "result" entry is the ResultState value.
		public static ResultState ConvertResultState(int result)
		{
			return (ResultState)result;
		}

		private static void Unavailable(NoahPlugin.ConnectCallback callback)
		{
			Hashtable hashTable = new Hashtable();
			hashTable["result"] = ((int)ResultState.ERROR_NET_UNAVAILABLE).ToString();
			callback(hashTable);
		}

		public void Connect(string consumerKey, string secretKey, NoahPlugin.ConnectCallback callback)
		{
			Unavailable(callback);
		}

		public void Connect(string consumerKey, string secretKey, string actionId, NoahPlugin.ConnectCallback callback)
		{
			Unavailable(callback);
		}

		public void SetGUID(string guid, NoahPlugin.ConnectCallback callback)
		{
			Unavailable(callback);
		}

		public void Offer(string guid, Orientation orientation, NoahPlugin.ConnectCallback callback)
		{
			Unavailable(callback);
		}

		public void ShowBannerView(BannerSize size, float x, float y, NoahPlugin.ConnectCallback callback)
		{
			Unavailable(callback);
		}

		public void CloseBanner()
		{
		}

		public void SetBannerEffect(BannerEffect effect)
		{
		}

		// No banner is shown here.
		public Vector2 GetBannerSize(BannerSize size)
		{
			return Vector2.zero;
		}

		public string GetNoahID()
		{
			return null;
		}

		public bool GetOfferFlag()
		{
			return false;
		}

		public string GetVersion()
		{
			return "Noah stand-in";
		}

		public bool GetDebugMode()
		{
			return NoahHandler.NoahDebug;
		}
	}

	public class NoahPlugin
	{
		public delegate void ConnectCallback(Hashtable hashTable);
	}

	// The component on the "Noah" object, holding the app's keys.
	public class NoahHandler : MonoBehaviour
	{
		public static string consumer_key;
		public static string secret_key;
		public static string action_id;
		public static string app_name;
		public static bool NoahDebug;
	}
}
