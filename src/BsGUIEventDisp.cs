/*
 * Drives the event panel of a selector screen: a web view, a banner loaded from an asset bundle,
 * boost-item controls and a remaining-time label. Initialize must run first; it finds child
 * objects, wires button callbacks and starts the banner load through SetData. Each frame, Update
 * shows the web view only when no other window covers it. ProjectUpdate finishes hide animations,
 * turns web view requests into common-window pages or a gacha jump flag, completes the banner load
 * and steps the item-use flow from confirmation to server request to refresh. The once-boost
 * choice lives in the phase manager's SelectedIsUseBoost, which the toggles mirror.
 */
using System;
using UnityEngine;

public class BsGUIEventDisp : ProjectBehaviour
{
	private BsPhaseManager				phaseManager;		// フェイズマネージャ
	/// <summary>
	/// Either TEX_LOADING, which ProjectUpdate polls until the banner bundle is loaded, or FINISH
	/// when idle.
	/// </summary>
	private STEP						step;				// ステップ
	private BsWebView					webView;			// webView生成用の情報保持オブジェクト

	private GameObject					itemObj;			// アイテム情報用obj
	private NGUIToggle					itemOn;				// アイテム使用　使用
	private NGUIToggle					itemOff;			// アイテム使用　不使用

	private string						texPath;			// テクスチャパス
	private UITexture					bannerTex;			// 広告バナーのテクスチャ

	private BsGUIStaminaWindow 			staminaWindow;		// スタミナウィンドウ
	private BsGUIStaminaWindowCheck 	staminaWindowCheck;	// スタミナ回復消費ウィンドウ
	private BsGUIEventResultWindow		eventResultWindow;	// イベント結果画面
	private BsGUIQuestDetail			questDetail;		// クエスト情報画面

	private Animation					anim;						// アニメーション
	/// <summary>
	/// Set by an animated hide; ProjectUpdate deactivates the object once the out animation stops.
	/// </summary>
	private bool						isOutAnim;					// 退場アニメ中であるか
	/// <summary>
	/// True while the common use-confirmation window opened by ClickItem awaits a Yes or No answer.
	/// </summary>
	private bool						isItemCheck;				// アイテム使用確認中
	/// <summary>
	/// True after Yes until the boost manager reports the activation request done.
	/// </summary>
	private bool						isItemRequest;				// アイテム使用リクエスト中
	/// <summary>
	/// Set from a web view or common-window gacha jump request and cleared each time the panel is
	/// shown; callers read it through IsJumpRequest.
	/// </summary>
	private bool						isJumpRequest;				// 呼び出し画面からイベントに来る場合のリクエスト
	private int							gachaId;					// ガチャのID
	private bool						isSkipTutorial;				// チュートリアルをスキップするか
	/// <summary>
	/// Cleared each time the panel is shown, so suppression set through IsDisableWebview lasts only
	/// until the next show.
	/// </summary>
	private bool						isDisableWebview;			// Webviewの表示を強制に落とすかどうか

	// ====================================================

	public bool IsJumpRequest
	{
		get { return isJumpRequest; }
		set { this.isJumpRequest = value; }
	}

	public int GachaId
	{
		get { return gachaId; }
	}

	public bool IsSkipTutorial
	{
		set { this.isSkipTutorial = value; }
	}

	public bool IsDisableWebview
	{
		set { this.isDisableWebview = value; }
	}

	/// <summary>
	/// イベントアイテムの情報を更新
	/// </summary>
	private void UpDateItemInfo()
	{
		// The time-limited boost (item01) and single-use boost (item02) are shown independently;
		// when neither is usable the whole item panel is hidden.
		bool isTimeUseEnable = DataManager.GetAllEventData().GetBoostManager().IsTimeUseEnable();
		bool isOnceUseEnable = DataManager.GetAllEventData().GetBoostManager().IsOnceUseEnable();
		// 使用可能なイベントアイテムがない場合
		if( !isTimeUseEnable && !isOnceUseEnable )
		{
			itemObj.SetActive( false );
			return;
		}
		itemObj.SetActive( true );
		Transform item01 = itemObj.transform.Find( "item_01" );
		Transform item02 = itemObj.transform.Find( "item_02" );
		// With both items the two slots sit side by side at x = 103 and x = -103 and item_double
		// shows; with one, both slots are centered at x = 0 since only one of them is then
		// activated.
		if( isTimeUseEnable && isOnceUseEnable )
		{
			Vector3 pos01 = item01.localPosition;
			pos01.x = 103f;
			item01.localPosition = pos01;
			Vector3 pos02 = item02.localPosition;
			pos02.x = -103f;
			item02.localPosition = pos02;
			itemObj.transform.Find( "item_double" ).gameObject.SetActive( true );
		}
		else
		{
			Vector3 pos01 = item01.localPosition;
			pos01.x = 0f;
			item01.localPosition = pos01;
			Vector3 pos02 = item02.localPosition;
			pos02.x = 0f;
			item02.localPosition = pos02;
			itemObj.transform.Find( "item_double" ).gameObject.SetActive( false );
		}
		// Both slots are hidden first and re-shown only for the available kinds, so a kind that
		// stopped being available disappears on refresh.
		item01.gameObject.SetActive( false );
		item02.gameObject.SetActive( false );
		// 経過時間を短縮出来るアイテム情報を表示する
		if( isTimeUseEnable )
		{
			item01.gameObject.SetActive( true );
			ItemData item = DataManager.GetUserItem( DataManager.GetAllEventData().GetBoostManager().GetTimeBoostItemId() );
			// A missing user item entry is shown as ×0.
			if( item != null )
			{
				ProjectUtil.findObj( itemObj.transform, "num_item" ).GetComponent<UILabel>().text = "×" + item.num.ToString();
			}
			else
			{
				ProjectUtil.findObj( itemObj.transform, "num_item" ).GetComponent<UILabel>().text = "×0";
			}
			// 時間消費効果が発動しているかどうか
			DateTime now = TimeManager.Now;
			// While the effect runs, the used view with its countdown replaces the owned view, so
			// no use button is offered.
			if( DataManager.GetAllEventData().GetBoostManager().IsTimeEffectActivate( now ) )
			{
				ProjectUtil.findObj( itemObj.transform, "item_own" ).gameObject.SetActive( false );
				ProjectUtil.findObj( itemObj.transform, "item_use" ).gameObject.SetActive( true );
				// 同秒数向け
				UpDateItemSecond( now );
			}
			else
			{
				ProjectUtil.findObj( itemObj.transform, "item_own" ).gameObject.SetActive( true );
				ProjectUtil.findObj( itemObj.transform, "item_use" ).gameObject.SetActive( false );
				// The use button is usable only with a positive count, which is why ClickItem can
				// rely on a user item existing.
				if( item != null && item.num > 0 )
				{
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<UIButton>().enabled = true;
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<BoxCollider>().enabled = true;
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<UIButton>().state = UIButtonColor.State.Normal;
				}
				else
				{
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<UIButton>().enabled = false;
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<BoxCollider>().enabled = false;
					ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
				}
			}
		}
		// 一回分のブーストアイテム情報を表示する
		if( isOnceUseEnable )
		{
			item02.gameObject.SetActive( true );
			ItemData item = DataManager.GetUserItem( DataManager.GetAllEventData().GetBoostManager().GetOnceBoostItemId() );
			if( item != null ) 
			{
				ProjectUtil.findObj( itemObj.transform, "num_itemown_left" ).GetComponent<UILabel>().text = "×" + item.num.ToString();
			}
			else
			{
				ProjectUtil.findObj( itemObj.transform, "num_itemown_left" ).GetComponent<UILabel>().text = "×0";
			}
			// The on/off toggles appear only when at least one single-use item is owned; otherwise
			// a caution text takes their place.
			bool isItemDisp = item != null && item.num > 0;
			ProjectUtil.findObj( itemObj.transform, "Btn_use_on" ).gameObject.SetActive( isItemDisp );
			ProjectUtil.findObj( itemObj.transform, "Btn_use_off" ).gameObject.SetActive( isItemDisp );
			ProjectUtil.findObj( itemObj.transform, "txt_caution" ).gameObject.SetActive( !isItemDisp );
		}
	}

	/// <summary>
	/// 秒数の更新
	/// </summary>
	/// <param name="now">現在時刻</param>
	private void UpDateItemSecond( DateTime now )
	{
		// Example: 125 seconds left gives min 2 and second 5, shown as あと02:05; D2 pads to at
		// least two digits, so 100 minutes still shows as 100.
		DateTime effectFinishTime = DataManager.GetAllEventData().GetBoostManager().GetEffectFinishTime();
		TimeSpan sa = effectFinishTime - now;
		int min = (int)sa.TotalMinutes;
		int second = (int)sa.TotalSeconds % 60;
		string txt = ""
				   + "あと"
				   + min.ToString( "D2" )
				   + ":"
				   + second.ToString( "D2" )
				   ;
		ProjectUtil.findObj( itemObj.transform, "num_time" ).GetComponent<UILabel>().text = txt;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( BsPhaseManager inPhaseManager
							, BsGUIStaminaWindow		 inStaminaWindow
							, BsGUIStaminaWindowCheck	 inStaminaWindowCheck
							, BsGUIEventResultWindow	 inEventResultWindow
							, BsGUIQuestDetail			 inQuestDetail
	)
	{
		phaseManager		= inPhaseManager;
		staminaWindow		= inStaminaWindow;
		staminaWindowCheck	= inStaminaWindowCheck;
		eventResultWindow	= inEventResultWindow;
		questDetail			= inQuestDetail;

		// Starts idle; SetData below switches to TEX_LOADING when a banner path exists.
		step				= STEP.FINISH;
		// The web view's URL is the event mini page on the info server.
		webView				= transform.Find( "webview" ).GetComponent<BsWebView>();
		webView.m_URL		= AuthenticManager.GetInstance().InfoServerBase + "eventmini/index.do";

		// アイテム使用関係
		itemObj = ProjectUtil.findObj( transform, "iteminfo" ).gameObject;
		EventDelegate.Add( ProjectUtil.findObj( itemObj.transform, "Btn_use" ).GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickItem ) );
		EventDelegate.Add( ProjectUtil.findObj( itemObj.transform, "Btn_use_on" ).GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickItemOn ) );
		EventDelegate.Add( ProjectUtil.findObj( itemObj.transform, "Btn_use_off" ).GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickItemOff ) );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_event" ).GetComponent<UIButton>().onClick, ClickChallenge );
		// The toggles are added as components to the on/off buttons at runtime; SetActive and the
		// click handlers set them from SelectedIsUseBoost.
		itemOn				= ProjectUtil.findObj( itemObj.transform, "Btn_use_on" ).gameObject.AddComponent<NGUIToggle>();
		itemOff				= ProjectUtil.findObj( itemObj.transform, "Btn_use_off" ).gameObject.AddComponent<NGUIToggle>();
		// Stays hidden until UpDateItemInfo finds a usable boost item.
		itemObj.SetActive( false );

		ProjectUtil.findObj( transform, "DayInfo" ).gameObject.SetActive( true );
		// bannerTex, like itemObj above, must be set before SetData, which clears the banner
		// texture and calls UpDateItemInfo.
		bannerTex			= transform.Find( "Bunner" ).GetComponent<UITexture>();
		bool isTutorial = DataManager.IsNowTutorial();
		// During the tutorial or without event data no banner is requested, so step stays FINISH
		// and the item panel stays hidden.
		if( isTutorial == false && DataManager.GetAllEventData() != null )
		{
			SetData( DataManager.GetAllEventData().GetEventData().bannerPath );
		}
		EventDelegate.Add( bannerTex.GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickBunner ) );

		EventDelegate.Add( ProjectUtil.GetComponentFromObj<UIButton>( transform, "Btn_Eventpage" ).onClick, clickEventPage );

		// This Animation plays the in and out clips; while it plays, ProjectUpdate disables the
		// web view component.
		anim				= GetComponent<Animation>();
		isOutAnim			= false;
		isItemCheck			= false;
		isItemRequest		= false;
		isJumpRequest		= false;
		isSkipTutorial		= false;
		isDisableWebview	= false;
	}

	/// <summary>
	/// あれこれ更新
	/// </summary>
	public void Update()
	{
		// The non-short-circuit & evaluates every check each frame; the web view shows only with
		// no menu, common window, stamina, result, quest detail or server window and no data
		// update active, no forced disable, and a non-CHALLENGE event.
		bool isActive =	CmnMenu.GetInstance().isMenu() == false
						& CmnWindow.GetInstance().isActive() == false
						& staminaWindow.isActiveAndEnabled == false
						& staminaWindowCheck.isActiveAndEnabled == false
						& eventResultWindow.isActiveAndEnabled == false
						& questDetail.isActiveAndEnabled == false
						& DataManager.IsUpdating() == false
						& SceneManager.GetInstance().IsActiveServerWindow() == false
						& !isDisableWebview
						& DataManager.GetEventData().eventType != EventData.Type.CHALLENGE;
		webView.gameObject.SetActive( isActive );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void ProjectUpdate()
	{
		// Completes an animated hide started by SetActive once the out clip stops.
		if( isOutAnim == true && anim.isPlaying == false )
		{
			SetActive( false, false );
			isOutAnim = false;
		}

		webView.enabled = !anim.isPlaying;

		string url		= string.Empty;
		string title	= string.Empty;

		// Rank and reward requests set a page and title that open in the common web window below;
		// a gacha jump only records the ID in CmnWindow and raises isJumpRequest.
		switch( webView.State )
		{
		case BsWebView.STATE.REQUEST_EVENT_RANK :
			url		= "eventrank/index.do";
			title	= "イベントランキング";
			break;
		case BsWebView.STATE.REQUEST_EVENT_REWARD :
			url = "eventreward/index.do";
			title	= "イベント報酬";
			break;
		case BsWebView.STATE.REQUEST_JUMP_GACHA:
			isJumpRequest			= true;
			CmnWindow.GetInstance().mJumpGachaId = webView.ID;
			// Reset so the same request is handled once.
			webView.State = BsWebView.STATE.NONE;
			break;
		}

		// Only rank and reward set a title, so a window opens only for those two; resetting State
		// keeps it from reopening next frame.
		if( string.IsNullOrEmpty( title ) == false )
		{
			SoundManager.Play( "srb_se_click" );
			CmnWindow.GetInstance().SetCmnWindowWebOpen( true, url, title, false );
			webView.State = BsWebView.STATE.NONE;
		}
		// A gacha jump requested from inside the common web window is mirrored into isJumpRequest
		// the same way.
		if( CmnWindow.GetInstance().mWebJumpState == BsWebView.STATE.REQUEST_JUMP_GACHA )
		{
			isJumpRequest = true;
			CmnWindow.GetInstance().mWebJumpState = BsWebView.STATE.NONE;
		}

		switch( step )
		{
		case STEP.TEX_LOADING :
			// Polled each frame until the bundle requested by SetData reports loaded.
			if( AssetUtil.CheckAssetBundleLoaded( texPath ) == true )
			{
				bannerTex.mainTexture = AssetUtil.GetAssetBundle( texPath ) as Texture;
				step = STEP.FINISH;
			}
			break;
		case STEP.FINISH :
			break;
		}
		// The item flow has one active stage at a time: waiting for the confirmation answer,
		// waiting for the activation request, or otherwise keeping the countdown current. With no
		// answer yet, both checks fail and polling continues next frame.
		if( isItemCheck )
		{
			// 確認画面からの戻り値にて処理分け
			if( CmnWindow.GetInstance().GetCmnWindowUseYesBtn() )
			{
				// Yes sends the activation and moves on to waiting for the request; No just ends
				// the check.
				DataManager.GetAllEventData().GetBoostManager().RequestTimeActivate();
				isItemRequest = true;
				isItemCheck = false;
			}
			else if( CmnWindow.GetInstance().GetCmnWindowUseNoBtn() )
			{
				isItemCheck = false;
			}
		}
		// リクエスト中
		else if( isItemRequest )
		{
			// リクエストが完了した場合、更新内容を反映する
			if( DataManager.GetAllEventData().GetBoostManager().IsRequestDone() )
			{
				// Rebuilds the panel so the used view and countdown replace the use button.
				this.UpDateItemInfo();
				isItemRequest = false;
			}
		}
		else
		{
			DateTime now = TimeManager.Now;
			if( DataManager.GetAllEventData().GetBoostManager().IsTimeUseEnable() )
			{
				if( DataManager.GetAllEventData().GetBoostManager().IsTimeEffectActivate( now ) )
				{
					// Only the countdown label is refreshed while the effect runs.
					UpDateItemSecond( now );
				}
				else if( ProjectUtil.findObj( itemObj.transform, "item_use" ).gameObject.activeInHierarchy == true )
				{
					// Runs once the effect has ended while the used view is still shown, switching
					// the panel back to the owned view.
					this.UpDateItemInfo();
				}
			}
		}
	}
	/// <summary>
	/// バナーボタンのクリック
	/// </summary>
	public void ClickBunner()
	{
		// Opens the event notice page in the common web window and clears any pending web view
		// request.
		string url = "eventinfo/index.do";
		string title	= "イベント告知";

		if( string.IsNullOrEmpty( title ) == false )
		{
			CmnWindow.GetInstance().SetCmnWindowWebOpen( true, url, title, false );
			webView.State = BsWebView.STATE.NONE;
		}
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// 使用のボタン
	/// </summary>
	public void ClickItem()
	{
		// Reached only when UpDateItemInfo enabled the button for a positive count; the window
		// gets the item ID, the owned count and 1, and ProjectUpdate then polls its Yes and No
		// buttons.
		ItemData eventItem = DataManager.GetUserItem( DataManager.GetAllEventData().GetBoostManager().GetTimeBoostItemId() );
		CmnWindow.GetInstance().SetCmnWindowUseOpen( true, eventItem.itemId, eventItem.num, 1 );
		isItemCheck = true;
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// アイテム使用チェックボックスON
	/// </summary>
	public void ClickItemOn()
	{
		// SelectedIsUseBoost is the single stored choice; both toggles are set from it so exactly
		// one shows as on.
		phaseManager.SelectedIsUseBoost = true;
		itemOn.set( phaseManager.SelectedIsUseBoost );
		itemOff.set( !phaseManager.SelectedIsUseBoost );
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// アイテム使用チェックボックスOFF
	/// </summary>
	public void ClickItemOff()
	{
		phaseManager.SelectedIsUseBoost = false;
		itemOn.set( phaseManager.SelectedIsUseBoost );
		itemOff.set( !phaseManager.SelectedIsUseBoost );
		SoundManager.Play( "srb_se_click" );
	}

	public void clickEventPage()
	{
		// Hands off to the phase manager, which owns screen changes.
		phaseManager.StartEventPage();
		SoundManager.Play( "srb_se_click" );
	}

	public void ClickChallenge()
	{
		phaseManager.StartModeSelect();
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// 表示の有効化設定
	/// </summary>
	/// <param name="isActive">表示するならtrue</param>
	/// <param name="isAnim">true アニメあり false アニメなし</param>
	public void SetActive( bool isActive, bool isAnim = true )
	{
		// Any new call cancels a pending out animation before deciding what to do.
		isOutAnim = false;
		if( isAnim == true )
		{
			if( isActive == true )
			{
				gameObject.SetActive( true );
				anim.Play( "Sq_Left_in" );
			}
			else
			{
				// The object stays active during the clip; ProjectUpdate deactivates it once
				// isOutAnim is set and the clip has ended.
				anim.Play( "Sq_Left_out" );
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive( isActive );
		}
		// Hidden on every call; Update turns it back on once no window covers it.
		webView.gameObject.SetActive( false );
		if( isActive == true )
		{
			// チュートリアル表示
			if( DataManager.IsDispEventTutorial() && !isSkipTutorial )
			{
				string url = "eventinfo/index.do";
				string title	= "イベント告知";

				if( string.IsNullOrEmpty( title ) == false )
				{
					CmnWindow.GetInstance().SetCmnWindowWebOpen( true, url, title, false );
					webView.State = BsWebView.STATE.NONE;
				}
				DataManager.RequestFinishEventTutorial();
				isSkipTutorial = false;
			}
			isDisableWebview = false;

			isJumpRequest = false;
			// 残り時間
			DateTime now = TimeManager.Now;
			// Remaining time uses the largest whole unit above zero, truncated: 1 day 5 hours
			// shows 1日, 5 hours 30 minutes shows 5時間, 40 minutes shows 40分.
			TimeSpan sa = DataManager.GetEventData().endTime - now;
			int day		= (int)sa.TotalDays;
			int hour	= (int)sa.TotalHours;
			int minute	= (int)sa.TotalMinutes;
			string txt = string.Empty;
			txt += "開催中\u3000";
			txt += "あと";
			if( day > 0 )
			{
				txt += day.ToString();
				txt += "日";
			}
			else if( hour > 0 )
			{
				txt += hour.ToString();
				txt += "時間";
			}
			else
			{
				txt += minute.ToString();
				txt += "分";
			}
			ProjectUtil.findObj( transform, "txt_day" ).GetComponent<UILabel>().text = txt;
			// Restores the toggles from the stored boost choice.
			itemOn.set( phaseManager.SelectedIsUseBoost );
			itemOff.set( !phaseManager.SelectedIsUseBoost );
		}
		// The event page button shows only while active and for INVASION, SEPARATE or CHALLENGE
		// events; the Challenge panel and challenge button depend on the CHALLENGE type alone,
		// even when hiding.
		bool isEventPage = DataManager.GetEventData().eventType == EventData.Type.INVASION;
		isEventPage |= DataManager.GetEventData().eventType == EventData.Type.SEPARATE;
		isEventPage |= DataManager.GetEventData().eventType == EventData.Type.CHALLENGE;
		ProjectUtil.findObj( transform, "Btn_Eventpage" ).gameObject.SetActive( (isActive && isEventPage) );
		ProjectUtil.findObj( transform, "Challenge" ).gameObject.SetActive( DataManager.GetEventData().eventType == EventData.Type.CHALLENGE );
		ProjectUtil.findObj( transform, "Btn_event" ).gameObject.SetActive( DataManager.GetEventData().eventType == EventData.Type.CHALLENGE );
	}

	/// <summary>
	/// データを設定
	/// </summary>
	/// <param name="texPath">テクスチャパス</param>
	public void SetData( string texPath )
	{
		// An empty path returns early, leaving the current banner, step and item panel untouched.
		if( string.IsNullOrEmpty( texPath ) == true )
		{
			return;
		}
		// 未ロードであればロードをリクエスト
		if( AssetUtil.CheckAssetBundleLoaded( texPath ) == false && AssetUtil.IsLoadingAssetBundle( texPath ) == false )
		{
			// A load starts only if the bundle is neither loaded nor already loading; either way
			// ProjectUpdate waits in TEX_LOADING and then assigns the texture.
			AssetUtil.LoadAssetBundle( texPath, AssetManager.OWNER.SceneBattleSelector, 10 );
		}
		this.texPath		= texPath;
		// The old banner is cleared until the new one has loaded.
		bannerTex.mainTexture	= null;
		step				= STEP.TEX_LOADING;
		this.UpDateItemInfo();
	}

	/// <summary>
	/// チャレンジイベント用データの設定
	/// </summary>
	public void SetChallengeData( int inPoint, int inItemNum )
	{
		// Fills the challenge point and key count labels under the Challenge panel.
		Transform trf = ProjectUtil.findObj( transform, "Challenge" );
		trf.Find( "txt_Challengept" ).Find( "num_pt" ).GetComponent<UILabel>().text = inPoint.ToString();
		trf.Find( "txt_key" ).Find( "num_pt" ).GetComponent<UILabel>().text = inItemNum.ToString();
	}

	/// <summary>
	/// ステップ
	/// </summary>
	private enum STEP
	{
		TEX_LOADING,		// テクスチャロード中
		FINISH,				// 更新完了
	}
}
