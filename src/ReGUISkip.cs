using UnityEngine;

/// <summary>
/// アニメーションスキップ GUI
/// </summary>
public class ReGUISkip : ProjectBehaviour
{
	// コールバック
	public delegate void Callback( bool isDisp, ReGUIManager.MovieType isMovieType );
	/// <summary>
	/// Stays null until Initialize(Callback) runs, and ProjectUpdate and PressHandler call it
	/// without a check, so that overload must run first.
	/// </summary>
	Callback movieDisp = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize(){
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( Callback inMoveDisp ){
		// スキップ時に呼ばれるメソッドをここで設定する
		movieDisp = inMoveDisp;

		GameObject skipBtn = ProjectUtil.findObj( this.transform, "Btn_Skip" ).gameObject;
		skipBtn.SetActive( true );
		UIEventTrigger eventTriger = skipBtn.AddComponent<UIEventTrigger>();	// NGUIのボタンイベントを追加
		EventDelegate.Add( eventTriger.onPress, PressHandler );	// 上記のボタンイベントにメゾットを登録

		// このGUIが表示される際には、落下アニメが動いているので、カメラの描画順を前面に持って行く
		Camera cmr = this.transform.Find("UICamera").GetComponent<Camera>();
		// A higher depth draws this camera after the movie animation's cameras.
		cmr.depth = 19.0f;
		gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		cmr.cullingMask = ( 1 << LayerMask.NameToLayer("CmnWindow") );	// このレイヤーのものだけ映す
		// Clearing only depth keeps the movie frame visible beneath the button.
		cmr.clearFlags = CameraClearFlags.Depth;	// depthだけクリア

		gameObject.SetActive( false );
	}

	/// <summary>
	/// ゲームループ
	/// </summary>
	public void ProjectUpdate()
	{
		// 動画が再生速了していたら
		if( MovieController.IsPlay == false ){
			// 親のプロセスを終了させる
			movieDisp( false, ReGUIManager.MovieType.OP );
		}
		// アンドロイドの「戻る」ボタンを押したらスキップと同じ挙動
		else if( InputManager.GetBackButtonDown() )
		{
			PressHandler();
		}

		// Set every frame, so the menu's own back-button handling stays off while this shows.
		CmnMenu.GetInstance().invalidBackButton = true;
	}

	/// <summary>
	/// ボタンが押された時の挙動
	/// タブレットの場合、タップしたフレームではボタンが反応しない
	/// LongTap だとタッチしたフレームから反応するので、ボタンではなくUIPanelにLongTap時の
	/// 挙動をつけると吉
	/// </summary>
	public void PressHandler(){
		// 親のプロセスを終了させる
		movieDisp( false, ReGUIManager.MovieType.OP );

		// チュートリアルのスキップボタンの音と同じもの
		SoundManager.Play( "srb_se_click",false );
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	public void SetActive(bool isActive){
		gameObject.SetActive( isActive );
	}
}
