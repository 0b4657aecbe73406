/*
 * Each frame, projects two world-space markers through a source camera and sets this camera's
 * normalized viewport rect to the area between them. It also scales the camera's orthographic size
 * to match that rect's height.
 */
using UnityEngine;

/// <summary>
/// Very simple script that links one camera's settings to another by adjusting the rect and orthographic size.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// On a 1000x500 screen, tl (100,400) and br (300,100) give a rect of (0.1, 0.2, 0.2,
			// 0.6); screen y increases upward, so the bottom-right marker supplies y.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Continuing the example, a fullSize of 1 and a height of 0.6 give an orthographic
			// size of 0.6.
			float size = (fullSize * rect.height);

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
