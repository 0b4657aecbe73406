// Stand-in for the Google Play OBB downloader plugin: this machine has no Android external storage and no expansion file.
public static class GooglePlayDownloader
{
	// null: the external storage that holds expansion files is not there.
	public static string GetExpansionFilePath()
	{
		return null;
	}

	// No main OBB file.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	// There is nothing to download from.
	public static void FetchOBB()
	{
	}
}
