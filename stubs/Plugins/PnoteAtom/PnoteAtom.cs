// Stand-in for the Pnote push and Atom invite SDKs (PnoteHandler, AtomHandler, AppPreference): no push, no launch link.
public static class AppPreference
{
	public static void DebugLogDefinition_setDebug(bool debug)
	{
	}

	public static void PnoteDefinition_setAappid(string appId)
	{
	}

	public static void PnoteDefinition_setSecretkey(string secretKey)
	{
	}

	public static void PnoteDefinition_setSenderid(string senderId)
	{
	}

	public static void AtomDefinition_setCustomScheme(string scheme)
	{
	}

	public static void AtomDefinition_setPrefsKeyCustomScheme(string key)
	{
	}

	public static void AtomDefinition_setCustomSchemeDelimiter(string delimiter)
	{
	}
}

// Push registration: there is no push service here.
public static class PnoteHandler
{
	public static void InitGUID(string guid)
	{
	}

	public static void InitNoahID(string noahId)
	{
	}
}

// The app was not started from a link here, so the analysis stores no link in the prefs.
public static class AtomHandler
{
	public static bool AnalyzeCustomScheme()
	{
		return true;
	}

	public static bool IsReady()
	{
		return true;
	}
}
