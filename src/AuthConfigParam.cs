using UnityEngine;

/// <summary>
/// On a cut-scene prefab: how the cut-scene wants the scene around it (hide the stage or not).
/// </summary>
public class AuthConfigParam : MonoBehaviour {
	public bool disableStageDisp;
}
