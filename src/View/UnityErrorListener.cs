/*
 * Registers a Unity log callback at construction; for exception entries only, it re-logs the
 * message and stack trace as an error and forwards them to ErrorLogToSrv.
 */
namespace View
{
	using System;
	using UnityEngine;

	public class UnityErrorListener : SingleView<UnityErrorListener>
	{
		protected UnityErrorListener()
		{
			Application.RegisterLogCallback(new Application.LogCallback(HandleLog));
		}

		void HandleLog(string logString, string stackTrace, LogType type)
		{
			if (type != LogType.Exception)
				return;
		
			Debug.LogError(logString + "\n" + stackTrace);
			ErrorLogToSrv.GetInstance().FillLogInfo(LogType.Exception, logString, stackTrace);
		}

	}

}
