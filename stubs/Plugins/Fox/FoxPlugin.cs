// Stand-in for the F.O.X ad-measurement SDK (FoxPlugin, FoxAnalyticsSession): nothing is measured or sent.
using UnityEngine;

public static class FoxPlugin
{
	public static void sendConversion(string url)
	{
	}

	public static void sendLtv(int id, string buid)
	{
	}
}

// The session-tracking component.
public class FoxAnalyticsSession : MonoBehaviour
{
}
