using UnityEngine;

/// <summary>
/// A cut-scene to play: its name (the prefab in "CharBattle/Auth/"), the characters cast in it,
/// and the texture its camera draws into (null: the screen).
/// </summary>
public class AuthData {
	public string Name { get; private set; }
	public AuthCharaData[] CharaList { get; private set; }
	public RenderTexture TargetTexture { get; private set; }

	/// <summary>
	/// option: every caller passes null, and nothing tells what it held, so it is not kept.
	/// </summary>
	public AuthData(string name, AuthCharaData[] charaList, object option = null, RenderTexture targetTexture = null) {
		Name = name;
		CharaList = charaList;
		TargetTexture = targetTexture;
	}
}
