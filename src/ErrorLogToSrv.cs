using UnityEngine;

/// <summary>
/// Holds the error log that would go to the server. No command in the scripts sends it, so the
/// last report only stays here.
/// </summary>
public class ErrorLogToSrv
{
	private static ErrorLogToSrv mInstance = null;

	private LogType mType;
	private string mLog;
	private string mStackTrace;

	private ErrorLogToSrv()
	{
	}

	public static ErrorLogToSrv GetInstance()
	{
		if (mInstance == null) {
			mInstance = new ErrorLogToSrv();
		}
		return mInstance;
	}

	public void FillLogInfo(LogType type, string log, string stackTrace)
	{
		mType = type;
		mLog = log;
		mStackTrace = stackTrace;
	}
}
