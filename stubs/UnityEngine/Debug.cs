// Stand-in of UnityEngine.Debug, ILogger and LogType: log lines to the console, and to Application's log callback.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public static class Debug
	{
		sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
		}

		static readonly Logger s_Logger = new Logger();

		public static ILogger logger { get { return s_Logger; } }

		// The stand-in runs as a development build.
		public static bool isDebugBuild { get { return true; } }

		internal static void Reset() { s_Logger.logEnabled = true; }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		/// <summary>
		/// The context object is ignored, while Unity uses it to highlight that object in the
		/// editor when the message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		/// <summary>
		/// Always checked, while Unity strips Debug.Assert calls from builds without
		/// UNITY_ASSERTIONS.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }


		static void Write(LogType type, object message, string stackTrace)
		{
			if (!s_Logger.logEnabled) return;
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else if (type == LogType.Exception) Console.Error.WriteLine(text + "\n" + stackTrace);
			else Console.Error.WriteLine(type + ": " + text);
			Application.Logged(text, stackTrace ?? "", type);
		}
	}
}
