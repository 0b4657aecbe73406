using UnityEngine;

/// <summary>
/// The camera that shows the cut-scenes (the "AuthCamera" prefab). It is on only while a
/// cut-scene is played.
/// </summary>
public class AuthCamera : MonoBehaviour {
	public Camera cam;

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}
}
