using System.Collections.Generic;

/// <summary>
/// The game's own save files, each a PreviewLabs.PlayerPrefs: slot 0 is the main storage (master
/// tables, the memories flag), slot 1 the options.
/// </summary>
public class PlayerPrefsCustom
{
	private static readonly string[] FILE_NAME = { "PlayerPrefsCustom0", "PlayerPrefsCustom1" };

	private static PlayerPrefsCustom mInstance = null;

	public List<PreviewLabs.PlayerPrefs> mPlayerPrefsList;

	private PlayerPrefsCustom()
	{
		mPlayerPrefsList = new List<PreviewLabs.PlayerPrefs>();
		for (int i = 0; i < FILE_NAME.Length; i++) {
			mPlayerPrefsList.Add(new PreviewLabs.PlayerPrefs(FILE_NAME[i]));
		}
	}

	// Made on first use; the files are read then.
	public static PlayerPrefsCustom GetInstance()
	{
		if (mInstance == null) {
			mInstance = new PlayerPrefsCustom();
		}
		return mInstance;
	}
}
