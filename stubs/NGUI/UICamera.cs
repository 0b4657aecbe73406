// Stand-in for NGUI's UICamera (sends touches as OnPress/OnClick/OnDrag messages): no input here; the touch statics are kept for the host.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	// The touch being handled (the first finger) and where it was last.
	public static int currentTouchID = 0;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	// Object that gets the events that hit no widget.
	public static GameObject fallThrough;
}
