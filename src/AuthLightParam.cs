using UnityEngine;

/// <summary>
/// On a cut-scene prefab: the colour the stage is tinted with while it plays, and the light
/// prefabs (in "CharBattle/Light/") it uses.
/// </summary>
public class AuthLightParam : MonoBehaviour {
	public Color authStageColor;
	public string[] authLight;
}
