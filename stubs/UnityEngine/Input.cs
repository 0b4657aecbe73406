// Stand-in of UnityEngine.Input, Touch, KeyCode and Gyroscope: no input device (no touches, no keys, mouse at zero).
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27,
		KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightControl = 305, LeftControl = 306
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>
		/// Always the identity rotation, whether or not the gyroscope is enabled, unlike Unity,
		/// where it follows the device's orientation.
		/// </summary>
		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public static class Input
	{
		static readonly Gyroscope s_Gyro = new Gyroscope();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Gyroscope gyro { get { return s_Gyro; } }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static void ResetInputAxes() { }
	}
}
