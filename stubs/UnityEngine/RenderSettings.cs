// Stand-in of UnityEngine.RenderSettings and FogMode/AmbientMode: the scene's render settings, kept and read back.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static Color ambientLight { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static float flareFadeSpeed { get; set; } = 3f;
		public static float flareStrength { get; set; } = 1f;
		public static float haloStrength { get; set; } = 0.5f;
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}
