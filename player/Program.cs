using UnityEngine;

/// <summary>
/// Does what Unity does with the boot scene: creates its objects (the game's Initializer, and the
/// CRI library object that Initializer looks up by name), then runs the frame loop for the frames
/// asked (default 600) or until the game quits.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		Boot();
		int run = Host.Run(frames);
		// Where the boot got to: the scene SceneManager holds, and the close-mode state.
		AbstractScene scene = SceneManager.GetInstance() != null ? SceneManager.GetInstance().Scene : null;
		DataManager data = DataManager.GetInstance();
		Debug.Log("player: " + run + " frames run" + (Host.QuitRequested ? ", the game quit" : "")
			+ "; scene " + (scene != null ? scene.GetType().Name : "none")
			+ ", close mode " + (data != null ? DataManager.GetCloseModeState().GetState().ToString() : "none"));
		return 0;
	}

	/// <summary>The boot scene's objects.</summary>
	public static void Boot()
	{
		new GameObject("CriWareLibraryInitializer").AddComponent<CriWareInitializer>();
		// The sound objects SoundManager finds by name: "SoundManager" and its "CriAtom" child.
		GameObject sound = new GameObject("SoundManager");
		new GameObject("CriAtom").AddComponent<CriAtom>().transform.parent = sound.transform;
		new GameObject("Main").AddComponent<Initializer>();
	}
}
