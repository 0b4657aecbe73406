/*
 * Skip overlay for a playing movie: Initialize(callback) stores the callback, arms the Btn_Skip
 * child with a press trigger, draws its camera on top over the CmnWindow layer, then hides itself.
 * Each ProjectUpdate closes via the callback once playback stops or on the back button.
 */
using UnityEngine;

public class ScenarioGUIMovieSkip : ProjectBehaviour
{
	// Delegate
	public delegate void Callback( bool isDisp , ScenarioConstans.MOVIE_TYPE type = ScenarioConstans.MOVIE_TYPE.OPENING );
	/// <summary>
	/// Must be set by Initialize(callback) before ProjectUpdate or PressHandler run.
	/// </summary>
	private ScenarioGUIMovieSkip.Callback movieDisp  ;
	
	// ======================================
	//  FunctionName : Initialize
	//  Description  : 初期化
	// ======================================	
	public override void Initialize(){
	}

	// ======================================
	//  FunctionName : Initialize
	//  Description  : 初期化
	// ======================================	
	public void Initialize(ScenarioGUIMovieSkip.Callback inMoveDisp){
		this.movieDisp = inMoveDisp ;

		// スキップボタンの設定
		GameObject collider = ProjectUtil.findObj( this.transform , "Btn_Skip" ).gameObject ;
		collider.SetActive( true ) ; 
		UIEventTrigger uiEventTrigger = collider.AddComponent<UIEventTrigger>();		
		EventDelegate.Add( uiEventTrigger.onPress , this.PressHandler ) ;
		
		// カメラを最前面に送る
		Camera uiCamera = this.transform.Find("UICamera").GetComponent<Camera>();
		// Depth 19 draws after lower-depth cameras, and clearing only depth keeps their image, so
		// the overlay lies on top.
		uiCamera.depth = 19 ;
		this.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		// Only the CmnWindow bit is set, so this camera renders nothing else.
		uiCamera.cullingMask = (1 << LayerMask.NameToLayer("CmnWindow"));
		uiCamera.clearFlags = CameraClearFlags.Depth ;
		// Starts hidden until SetActive(true).
		this.gameObject.SetActive(false) ;
	}

	// ======================================
	//  FunctionName : ProjectUpdate
	//  Description  : 更新
	// ======================================
	public void ProjectUpdate( ){
		// 動画再生中かチェック
		if ( !MovieController.IsPlay ){
			// クローズ開始
			this.movieDisp(false) ;
		}
		// 戻るボタンでスキップ
		else if (InputManager.GetBackButtonDown())
		{
			this.PressHandler() ;
		}
		
		// 戻るボタンを無効にする
		CmnMenu.GetInstance().invalidBackButton = true;
	}
	// ======================================
	//  FunctionName : PressHandler
	//  Description  : クローズ指示
	// ======================================
	public void PressHandler(){
		// The type argument is omitted, so OPENING is reported.
		this.movieDisp(false ) ;
		SoundManager.Play("srb_se_click");
	}
	public void SetActive(bool isActive){
		this.gameObject.SetActive(isActive) ;
	}
}
