/*
 * Plays one movie at a time through a shared CriManaPlayer, using static state that this
 * component's Update advances. Play only records the name. The next Update creates or reactivates
 * the MovieSet object, then stops and prepares the player with the movie path and BGM volume.
 * Later frames start the player once it is Ready and drop it on PlayEnd or Stop, and a frame after
 * that destroys the object.
 */
using UnityEngine;

/// <summary>
/// ムービー再生コントローラ
/// </summary>
public class MovieController : ProjectBehaviour
{
	private static GameObject movieObj = null;   //< ムービー用のオブジェクト
	private static CriManaPlayer manaPlayer;    //< 再生用
	/// <summary>
	/// True from the call to Play until the player is dropped, including the frame before
	/// preparation.
	/// </summary>
	public static bool IsPlay { get { return manaPlayer != null || !string.IsNullOrEmpty(reqMovie); } }
	private static string reqMovie;     // 要求されたムービー名
	private static bool touch;           //< 再生中に画面タップしたかのフラグ
	/// <summary>
	/// The flag can be read once: the getter returns whether the movie was tapped and then clears
	/// it.
	/// </summary>
	public static bool IsTouch {
		get {
			bool ret = touch;
			touch = false;
			return ret;
		}
	}

	/// <summary>
	/// 初期化処理。
	/// </summary>
	public override void Initialize()
	{

	}

	/// <summary>
	/// プロジェクトデルタタイムの更新。
	/// </summary>
	private void Update()
	{
		// ムービー要求が来ていたら
		if (!string.IsNullOrEmpty(reqMovie))
		{
			// オブジェクトがなければ生成
			if (movieObj == null)
			{
				// Loaded from Resources on the first request and reused while it exists.
				movieObj = Instantiate(Resources.Load("Movie/MovieSet")) as GameObject;

				// ビデオカメラだけはカメラの解像度をもとにアスペクト比を変更する
				Camera cam = ProjectUtil.GetComponentFromObj<Camera>(movieObj, "MovieCamera");
				if (cam != null)
				{
					cam.gameObject.AddComponent<CameraAdjustAspect>();
				}
			}
			movieObj.SetActive(true);

			// プレイヤーがなければ取得
			if (manaPlayer == null)
			{
				manaPlayer = ProjectUtil.GetComponentFromObj<CriManaPlayer>(movieObj, "MovieObject");
				// 再生時に画面をタップしたらムービーを飛ばすように
            	manaPlayer.gameObject.AddComponent<NGUIOnClick>().add(clickMovie);
			}

			// プレイヤーが取得できていたら準備を行う
			if (manaPlayer != null)
			{
				manaPlayer.Stop();
				manaPlayer.moviePath = AssetManager.GetInstance().GetMoviePath(reqMovie);
				manaPlayer.loop = false;
				// Converts the BGM option to a player volume; a setting of 5 with a maximum of 10
				// gives 0.5.
				manaPlayer.volume = (float)DataManager.GetOptionData().volumeBgm / (float)OptionData.VOLUME_MAX;
				manaPlayer.Prepare();
				TimeManager.TimeScale = 1;
				touch = false;
			}

			// 要求を消す
			reqMovie = null;
		}
		// プレイヤーが生成されていたら
		else if (manaPlayer != null)
		{
			// 状態で処理を分ける
			switch (manaPlayer.GetStatus())
			{
				// 再生の準備ができていたら再生
				case CriManaPlayer.Status.Ready:
					manaPlayer.Play();
					break;
				// Only the player reference is cleared here; the next Update destroys the movie
				// object.
				case CriManaPlayer.Status.PlayEnd:
				case CriManaPlayer.Status.Stop:
					// プレイヤーだけ消しておく
					manaPlayer = null;
					break;
			}
		}
		// プレイヤーが生成されておらず、ムービーオブジェクトが生成されていたら
		else if (movieObj != null)
		{
			// 破棄する
			ProjectUtil.destroyObj(movieObj);
			movieObj = null;
		}

	}


	/// <summary>
	/// プレイヤーが破棄された時の処理。
	/// </summary>
	private void OnDestroy()
	{
		// プレイヤーを消しておく
		manaPlayer = null;
		if (movieObj != null)
		{
			// オブジェクトが生成されていたら破棄する
			ProjectUtil.destroyObj(movieObj);
			movieObj = null;
		}
	}

	/// <summary>
	/// ムービーを再生する。
	/// </summary>
	public static void Play(string inName)
	{
		// 再生を要求する
		reqMovie = inName;
	}

	/// <summary>
	/// ムービーを停止する。
	/// </summary>
	public static void Stop()
	{
		// プレイヤーがあれば
		if (manaPlayer)
		{
			// 停止
			manaPlayer.Stop();
			// Dropping the reference lets the next Update destroy the movie object.
			manaPlayer = null;
		}
	}

	/// <summary>
	/// ムービーの再生時間を取得する。
	/// </summary>
	public static int GetTime()
	{
		// プレイヤーがなければ十分大きな値を返す
		return manaPlayer == null ? 9999999 : (int)(manaPlayer.GetTime() / 1000000);
	}
    //ムービー再生中に画面タップ
    private void clickMovie(GameObject obj)
    {
		touch = true;
    }
}
