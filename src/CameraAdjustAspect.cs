using UnityEngine;

/// <summary>
/// The screens are laid out for 1280x720. On a camera, keeps the drawn area at that aspect on a
/// narrower screen (bars above and below, which the letter box covers); a wider screen is used
/// whole. AdjustFieldOfView widens a 3D camera's view on a narrower screen instead, so it sees as
/// far to the sides as at 16:9.
/// </summary>
public class CameraAdjustAspect : MonoBehaviour
{
	public const int defaultWidth = 1280;
	public const int defaultHeight = 720;
	public const float defaultAspectRatio = (float)defaultWidth / defaultHeight;

	void Start()
	{
		Camera cam = GetComponent<Camera>();
		float aspect = (float)Screen.width / Screen.height;
		if (cam != null && aspect < defaultAspectRatio) {
			float height = aspect / defaultAspectRatio;
			cam.rect = new Rect(0.0f, (1.0f - height) * 0.5f, 1.0f, height);
		}
	}

	/// <summary>
	/// The vertical field of view (degrees) that shows on this screen the width that fov shows at
	/// 16:9. Example: 60 degrees on a 4:3 screen gives about 75.2.
	/// </summary>
	public static float AdjustFieldOfView(float fov)
	{
		float aspect = (float)Screen.width / Screen.height;
		if (!(aspect < defaultAspectRatio)) {
			return fov;
		}
		float tan = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * defaultAspectRatio / aspect;
		return Mathf.Atan(tan) * 2.0f * Mathf.Rad2Deg;
	}
}
