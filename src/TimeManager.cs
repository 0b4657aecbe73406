/*
 * Measures real frame time, wraps Unity's timeScale with pause support, and estimates server time.
 * Update computes the delta from realtimeSinceStartup. Now adds the real seconds elapsed since the
 * last SetServerStartTime to the server's tick value. On resume from an app pause the delta
 * baseline is reset, and server time is requested again when online.
 */
using System;
using UnityEngine;

public class TimeManager : ProjectBehaviour {
	public const int DEF_FRAME_RATE = 30;

	private static float beforTime;
	private static float deltaTime;
	private static float timeScale;
	/// <summary>
	/// While paused, the TimeScale setter stores the value but leaves Unity's timeScale at 0 until
	/// the pause ends.
	/// </summary>
	private static bool pause;
	private static long serverStartTime = 0;
	private static float startRealtimeSince = 0;

	public static float DeltaTime { get { return deltaTime; } }
	public static float TimeScale {
		get { return timeScale; }
		set { timeScale = value;
			if(!pause){
				UnityEngine.Time.timeScale = timeScale;
			}
		}
	}
	public static bool Pause {
		get { return pause; }
		set {
			pause = value;
			if(pause){
				UnityEngine.Time.timeScale = 0.0f;
			} else {
				UnityEngine.Time.timeScale = timeScale;
			}
		}
	}

	void Start() { Initialize(); }


	/// <summary>
	/// 時間管理の初期設定
	/// </summary>
	/// <returns>void</returns>
	public override void Initialize() {
		beforTime = 0;
		deltaTime = 0.0f;
		timeScale = 1.0f;
		pause = false;
		Application.targetFrameRate = DEF_FRAME_RATE;
	}

	/// <summary>
	/// 経過時間の取得
	/// </summary>
	/// <returns>void</returns>
	void Update() {
		float time = UnityEngine.Time.realtimeSinceStartup;
		// On the first frame, or after a resume, the delta is 0 so the time spent away does not
		// show up as one huge frame.
		if(beforTime <= 0){
			deltaTime = 0.0f;
		} else {
			deltaTime = time - beforTime;
		}
		beforTime = time;
	}

	/// <summary>
	/// アプリケーションステータス通知
	/// </summary>
	/// <param name="pauseStatus">  Pause status.</param>
	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus){
			return;
		}
		beforTime = 0;

		//オンライン中ならサーバ時刻取得
		if(!DataManager.IsStateOffLine()){
			DataManager.RequestServerTime();
		}
	}


	/// <summary>
	/// 処理経過時間をフレーム数に変換
	/// </summary>
	public static float DeltaTime2Frame(){
		return DeltaTime * UnityEngine.Application.targetFrameRate;
	}

	/// <summary>
	/// 対象FPS計算
	/// </summary>
	/// <returns>カレントFPS</returns>
	public static float NowFPS(){
		// When DeltaTime is 0 the float division gives infinity.
		return 1 / DeltaTime;
	}

	/// <summary>
	/// TimeSceraleを無視したフレームレート設定
	/// </summary>
	public static void SetCaptureFramerate(){
		UnityEngine.Time.captureFramerate = UnityEngine.Application.targetFrameRate;
	}

	/// <summary>
	/// サーバ時刻を返す
	/// </summary>
	public static DateTime Now {
		get { 
			// The elapsed time is cut to whole seconds before conversion. For example, 2.7 s
			// becomes 2 s, or 20,000,000 ticks.
			long elapsedTimeTicks = (long)(Time.realtimeSinceStartup - startRealtimeSince) * System.TimeSpan.TicksPerSecond;
			long nowTicks = serverStartTime + elapsedTimeTicks;
			return new DateTime(nowTicks);
		}
	}

	/// <summary>
	/// サーバ時間を記録する
	/// </summary>
	public static void SetServerStartTime(long startTime) {
		serverStartTime = ProjectUtil.ConvertTimeToTicks(startTime);
		startRealtimeSince = Time.realtimeSinceStartup;
	}
}
