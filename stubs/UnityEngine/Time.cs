// Stand-in of UnityEngine.Time: a simulated clock that Host.Step advances by a fixed frame time.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_Unscaled, s_DeltaTime, s_UnscaledDeltaTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;

		public static float time { get { return s_Time; } }
		/// <summary>
		/// Simulated: it grows by each frame's unscaled time in Advance, unlike Unity, where it
		/// reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		// When set, a frame lasts 1/captureFramerate s instead of Host.FrameTime.
		public static int captureFramerate { get; set; }

		internal static void Advance(float frameTime)
		{
			if (captureFramerate > 0) frameTime = 1f / captureFramerate;
			s_UnscaledDeltaTime = frameTime;
			s_DeltaTime = frameTime * s_TimeScale;
			s_Unscaled += frameTime;
			s_Time += s_DeltaTime;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = 0f;
			s_DeltaTime = s_UnscaledDeltaTime = Host.FrameTime;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			captureFramerate = 0;
		}

		static Time() { s_DeltaTime = s_UnscaledDeltaTime = Host.FrameTime; }
	}
}
