// Stand-in of the immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): inert, no button is ever pressed.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		static readonly GUISkin s_Skin = new GUISkin();

		/// <summary>
		/// The setter drops the value, so skin stays the one made here, while Unity replaces the
		/// skin used by later GUI calls.
		/// </summary>
		public static GUISkin skin { get { return s_Skin; } set { } }
		public static Color backgroundColor { get; set; } = Color.white;

		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextArea(Rect position, string text) { return text; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, string text) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
