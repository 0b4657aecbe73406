// Stand-in of UnityEngine.Application, Screen, SystemInfo, QualitySettings and SleepTimeout: the device, as an Android phone on this machine.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_LogCallback;

		// UNITY_STANDIN_DATA, else a folder under the system temp dir.
		internal static string Root
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
				if (string.IsNullOrEmpty(r)) r = Path.Combine(Path.GetTempPath(), "unity-standin");
				return Path.GetFullPath(r);
			}
		}

		static string Dir(string sub)
		{
			string d = Path.Combine(Root, sub);
			Directory.CreateDirectory(d);
			return d.Replace('\\', '/');
		}

		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("data/StreamingAssets"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }

		/// <summary>
		/// Always true here, while Unity gives false when code runs in the editor outside Play
		/// mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0.0"; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}

		/// <summary>
		/// Only logs the address, while Unity opens it in the device's browser or matching handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

		internal static void Logged(string condition, string stackTrace, LogType type)
		{
			if (s_LogCallback != null) s_LogCallback(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			s_LogCallback = null;
			targetFrameRate = -1;
			Debug.Reset();
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_Width = 1280, s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static Resolution currentResolution
		{
			get { Resolution r = new Resolution(); r.width = 1280; r.height = 720; return r; }
		}

		/// <summary>
		/// Takes effect at once and ignores fullscreen, while Unity applies the new size,
		/// fullscreen included, when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void Reset()
		{
			s_Width = 1280;
			s_Height = 720;
			sleepTimeout = SleepTimeout.SystemSetting;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Android device"; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		public static int graphicsMemorySize { get { return 2048; } }
	}

	public static class QualitySettings
	{
		static int s_Level = 2;
		internal static void Reset() { s_Level = 2; }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}
}
