// Stand-in for SocialConnector (share to a social app): there is no share app here, so nothing is posted.
public static class SocialConnector
{
	public enum ServiceType
	{
		Twitter,
	}

	public static void PostMessage(ServiceType type, string text, string url, byte[] image)
	{
	}
}
