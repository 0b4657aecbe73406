/*
 * Drives chat-stamp balloons for three player slots in a multiplayer session, first over the
 * matching screen and then over the battle screen. Initialize must run first: it finds the scene
 * objects, wires the open and lock buttons, and builds one ChatDisplay per slot, each pairing a
 * matching balloon with a battle balloon. DispChatBalloon opens a slot's balloons, and
 * ProjectUpdate, called each frame, counts down their display time and marks slots that
 * MultiDataManager reports as logged out. Stamp clicks are sent for MyPosition, so the caller must
 * set it to a valid slot first.
 */
using System.Collections.Generic;
using UnityEngine;

//===============================================================
//!	@brief	マルチチャット用GUIマネージャ.
//---------------------------------------------------------------
public class MultiChatGUIManager : ChatStampGUIBase
{
	/// <summary>
	/// Stamp ids are compared with this value modulo 1000 in CheckRetireStampId, so 20, 1020 and
	/// 2020 all count as retire stamps.
	/// </summary>
	public const int STAMP_ID_RETIRE = 20;

	//! マルチデータ.
	private MultiDataManager				multiDataManager;
	//! マッチング中用オブジェクト.
	private GameObject						matchingRoot;
	//! バトル中用オブジェクト.
	private GameObject						battleRoot;
	//! ウィンドウ全体用オブジェクト.
	private GameObject						windowRoot;
	//! チャット表示情報.
	private List<ChatDisplay>				chatDisplay;
	//! 開くボタン.
	private UIButton						openButton;
	//! 鍵ボタン.
	private UIButton						lockButton;
	/// <summary>
	/// Sprite under the lock button whose name is swapped together with lockButton.normalSprite
	/// whenever the lock toggles.
	/// </summary>
	private UISprite						lockButtonSprite;

	//! 自キャラクター位置.
	private int								myPosition;
	//! ウィンドウ開いているかどうか.
	private bool							isChatWindowOpen;
	//! ウィンドウ閉じないようにロックしているかどうか.
	private bool							isChatWindowLock;
	//!リタイアするか.
	private bool							isRetire;

	/// <summary>
	/// Index into chatDisplay for the local player; Initialize sets it to -1, and ClickChatStamp
	/// ignores clicks until it is 0 to 2.
	/// </summary>
	public int MyPosition{
		get { return myPosition;}
		set { myPosition = value;}
	}

	/// <summary>
	/// Set only by ClickRetire and cleared only by Initialize.
	/// </summary>
	public bool IsRetire{
		get { return isRetire;}
	}
	//===============================================================
	//!	@brief	初期化.
	//---------------------------------------------------------------
	public void Initialize( MediumData.MATCHING_CLASS[] multiClassList ) {
		// マルチデータマネージャ系設定.
		multiDataManager	= GetComponent<MultiDataManager>();
		// These child names must exist; a missing one makes Find return null and the .gameObject
		// access throw.
		matchingRoot	= transform.Find( "Matching_Fukidashi" ).gameObject;
		battleRoot	= transform.Find( "Battle_Fukidashi" ).gameObject;
		windowRoot		= transform.Find( "WindowAll" ).gameObject;
		// Battle balloons stay hidden until ShiftCharBattleScene swaps the two roots.
		battleRoot.SetActive( false );

		// 基底情報の初期化.
		base.Initialize( windowRoot );

		UIButton button	= null;

		// 開くボタンの取得.
		button	= ProjectUtil.GetComponentFromObj<UIButton>( windowRoot, "Btn_chat_open");
		if( button != null )
		{
			EventDelegate.Add( button.onClick, new EventDelegate.Callback( this.ClickChatWindowTab ) );
			openButton = button;
		}

		// 鍵ボタンの取得.
		button	= ProjectUtil.GetComponentFromObj<UIButton>( chatWindowAnim.gameObject, "Btn_lock");
		if( button != null )
		{
			EventDelegate.Add( button.onClick, new EventDelegate.Callback( this.ClickChatWindowLock ) );
			lockButton = button;
			lockButtonSprite = ProjectUtil.GetComponentFromObj<UISprite>(lockButton.transform, "Background");
		}


		// 各種初期化.
		isChatWindowOpen	= false;
		isChatWindowLock	= false;
		isRetire		= false;

		// チャット表示情報の取得と生成.
		chatDisplay = new List<ChatDisplay>();
		// Left, Center and Right become chatDisplay indices 0, 1 and 2, the same positions used by
		// CheckLogoutByPos, GetMultiDeckData and DispChatBalloon.
		GameObject balloon1	= matchingRoot.transform.Find( "Info_Left" ).Find( "chat_fukidashi" ).gameObject;
		GameObject balloon2	= matchingRoot.transform.Find( "Info_Center" ).Find( "chat_fukidashi" ).gameObject;
		GameObject balloon3	= matchingRoot.transform.Find( "Info_Right" ).Find( "chat_fukidashi" ).gameObject;
		GameObject balloon1b	= battleRoot.transform.Find( "Info_Left" ).Find( "chat_fukidashi" ).gameObject;
		GameObject balloon2b	= battleRoot.transform.Find( "Info_Center" ).Find( "chat_fukidashi" ).gameObject;
		GameObject balloon3b	= battleRoot.transform.Find( "Info_Right" ).Find( "chat_fukidashi" ).gameObject;

		// multiClassList needs at least three entries or this indexing throws.
		chatDisplay.Add( new ChatDisplay( multiClassList[0], balloon1, balloon1b) );
		chatDisplay.Add( new ChatDisplay( multiClassList[1], balloon2, balloon2b ) );
		chatDisplay.Add( new ChatDisplay( multiClassList[2], balloon3, balloon3b ) );

		myPosition = -1;
	}

	//===============================================================
	//!	@brief	更新.
	//!	@param	[in]	deltaTime	フレーム経過時間.
	//---------------------------------------------------------------
	public void ProjectUpdate( float deltaTime ) {
		// 吹き出し更新.
		for( int i=0; i<chatDisplay.Count; ++i ) {
			ChatDisplay chat	= chatDisplay[i];
			chat.ProjectUpdate( deltaTime );

			// 吹き出しにログアウト状態の設定.
			if( multiDataManager != null && chat.IsLogout == false && multiDataManager.CheckLogoutByPos( i ) == true ) {
				chat.SetLogout();
			}
		}
	}

	//===============================================================
	//!	@brief	無視するチャットウィンドウを開く.
	//---------------------------------------------------------------
	public void IgnoreOpenChatWindow() {
		// ウィンドウ表示中でなければ抜ける.
		if(!this.gameObject.activeSelf){
			// While the manager object is inactive nothing changes, including the open button.
			return;
		}

		// 開いていたら閉じる.
		if( isChatWindowOpen == true ) {
			chatWindowAnim.Play( "Chatwindow_close" );
			SoundManager.Play( "srb_se_dialog_close" );
			isChatWindowOpen = false;
		}
		// Hides the tab so the window cannot be reopened until ShiftCharBattleScene shows it
		// again.
		openButton.gameObject.SetActive( false );
	}

	//===============================================================
	//!	@brief	キャラクターバトル画面へ遷移時の表示設定.
	//---------------------------------------------------------------
	public void ShiftCharBattleScene() {
		if(!this.gameObject.activeSelf){
			// Reactivates the manager in case it was hidden, so the battle balloons can animate.
			this.gameObject.SetActive (true);
		}

		matchingRoot.SetActive( false );
		battleRoot.SetActive( true );
		if( multiDataManager != null )
		{
			for( int i=0; i<chatDisplay.Count; ++i )
			{
				CharBattleEditDatas	cbData	= multiDataManager.GetMultiDeckData( i );
				if( cbData != null )
				{
					MultiDataManager.MultiUserData	userData	= multiDataManager.GetMultiUserData( i );
					// A slot is the local player's when its deck's MatchingIndex equals MyIndex;
					// only that slot's retire button gets the click handler.
					bool	isYou	= ( cbData.MatchingIndex == multiDataManager.MyIndex ) ? true : false;
					chatDisplay[i].SetUserInfo( userData.userName, isYou );

					if( isYou )
					{
						chatDisplay[i].RetireObj.AddComponent< NGUIOnClick >().add( ClickRetire );
					}
				}
			}
		}

		openButton.gameObject.SetActive( true );
	}

	//-----------------------------------------------------
	//	クリックコールバック.
	//-----------------------------------------------------
	private void ClickChatWindowTab() {
		// Clicks during an animation are dropped so isChatWindowOpen stays in step with what is
		// shown.
		if( chatWindowAnim.isPlaying == false ) {	// アニメーション中は何もしない.
			if( isChatWindowOpen == true ) {
				chatWindowAnim.Play( "Chatwindow_close" );
				SoundManager.Play( "srb_se_dialog_close" );
			}
			else {
				chatWindowAnim.Play( "Chatwindow_open" );
				SoundManager.Play( "srb_se_dialog_disp" );
			}
			isChatWindowOpen = !isChatWindowOpen;
		}
	}
	//-----------------------------------------------------
	private void ClickChatWindowLock() {
		// The lock only affects ClickChatStamp: while locked, sending a stamp leaves the window as
		// it is.
		isChatWindowLock = !isChatWindowLock;
		if( isChatWindowLock == true ) {
			lockButton.normalSprite = "btn_key_act";
			lockButtonSprite.spriteName = "btn_key_act";
		}
		else {
			lockButton.normalSprite = "btn_key_nor";
			lockButtonSprite.spriteName = "btn_key_nor";
		}
		SoundManager.Play( "srb_se_click" );
	}
	//-----------------------------------------------------
	protected override void ClickChatStamp( GameObject inObj ) {
		if( multiDataManager == null ) {
			return;
		}
		if( myPosition < 0 || myPosition >= chatDisplay.Count ) {
			return;
		}

		UISprite spr	= inObj.GetComponent<UISprite>();
		if( spr != null && spr.spriteName.StartsWith( "chatstamp_" ) == true ) {
			// "chatstamp_" is ten characters, so "chatstamp_15" gives Substring(10) = "15" and
			// stampId 15; a non-numeric suffix makes int.Parse throw.
			int stampId	= int.Parse(spr.spriteName.Substring(10));
			multiDataManager.ReqSendChat( myPosition, stampId );

			if( isChatWindowLock == false ) {
				// Without the lock, sending toggles the window; unlike the tab click this plays no
				// sound and does not wait for a running animation.
				chatWindowAnim.Play( isChatWindowOpen ? "Chatwindow_close" : "Chatwindow_open" );
				isChatWindowOpen = !isChatWindowOpen;
			}
		}
	}
	private void ClickRetire(GameObject inObj){
		// Enables a scale tween on the clicked retire button as visual feedback before flagging
		// the retire.
		TweenScale tween = inObj.GetComponent<TweenScale>();
		if(tween!=null){
			tween.enabled = true;
		}

		isRetire = true;
	}
	//-----------------------------------------------------
	private static bool	CheckRetireStampId( int inId ) {
		// For example 1020 % 1000 = 20 gives true, while -1 gives -1 and false.
		return (inId % 1000 == STAMP_ID_RETIRE );
	}

	public void DispChatBalloon( int inPos, int inStampId ) {
		// Positions at or beyond the slot count are ignored without sound.
		if( chatDisplay.Count > inPos ) {
			chatDisplay[inPos].Open( inStampId );
			SoundManager.Play( "srb_se_info_chat_in" );
		}
	}

	//===============================================================
	//	構造体用クラス
	//===============================================================
	//!	@brief	チャット用吹き出し制御クラス.
	//---------------------------------------------------------------
	private class ChatBalloon
	{
		//!	ルートオブジェクト.
		private Animation	balloonAnim;
		/// <summary>
		/// Sprite on the "ChatStamp" child that shows the stamp image.
		/// </summary>
		private UISprite	stamp;
		//!	カウンタ.
		private float		count;
		//! 表示しきっているかどうか.
		private bool		isOpen;
		//!	@brief	コンストラクタ.
		//!	@param	[in]	inRootObj		ルートオブジェクト.
		public ChatBalloon( GameObject inRootObj ) {
			balloonAnim	= inRootObj.GetComponent<Animation>();
			stamp		= ProjectUtil.GetComponentFromObj<UISprite>( inRootObj, "ChatStamp" );
			count		= 0.0f;
			isOpen		= false;
			// Balloons start hidden; Open activates them and ProjectUpdate hides them again after
			// the out animation.
			inRootObj.SetActive( false );
		}
		public GameObject parentObj {
			get { return balloonAnim.transform.parent.gameObject; }
		}
		public GameObject stampObj {
			get { return stamp.gameObject; }
		}
		//!	@brief	オープン.
		//!	@param	[in]	inStampId		スタンプID.
		//!	@param	[in]	inCount			残り表示時間.
		public void Open( int inStampId, float inCount ) {
			// When the parent screen is inactive, as the matching root is after the battle shift,
			// the balloon neither opens nor counts down.
			if(balloonAnim.transform.parent.gameObject.activeInHierarchy==false){
				return;
			}
			balloonAnim.gameObject.SetActive( true );
			// A negative id shows an empty balloon, which ChatDisplay uses for the retire prompt.
			if( inStampId >= 0 ) {
				stamp.spriteName	= GetStampSprite( inStampId );
				stamp.enabled = true;
			}
			else {
				stamp.enabled = false;
			}
			// Rewinding restarts Chat_in when a balloon is reopened mid-display, and the count is
			// reset rather than added to.
			balloonAnim.Rewind( "Chat_in" );
			balloonAnim.Play( "Chat_in" );
			count = inCount;
			isOpen = true;
		}
		//!	@brief	更新.
		//!	@param	[in]	deltaTime	フレーム経過時間.
		public void ProjectUpdate( float deltaTime ) {
			if(balloonAnim.transform.parent.gameObject.activeInHierarchy==false){
				return;
			}
			// カウンタ更新.
			count = Mathf.Max( 0.0f, count - deltaTime );
			// 表示完了フラグ.
			if( isOpen ){
				// 残り時間が無くなったら閉じる.
				if( count <= 0.0f ) {
					// Runs once per opening because isOpen is cleared right after.
					balloonAnim.Rewind( "Chat_out" );
					balloonAnim.Play( "Chat_out" );
					isOpen = false;
				}
			}
			else if( balloonAnim.isPlaying == false ){
				// Only after Chat_out has finished is the balloon deactivated.
				balloonAnim.gameObject.SetActive( false );
			}
		}
	}

	//!	@brief	チャット表示設定クラス.
	//---------------------------------------------------------------
	private class ChatDisplay
	{
		//!	マッチング形用吹き出し.
		private ChatBalloon		matchingBalloon;
		//!	バトル用吹き出し.
		private ChatBalloon		battleBalloon;
		//!	リタイアボタンオブジェクト.
		private GameObject		retireObj;
		//! あなた印.
		private UISprite		markSpr;
		//! あなた印が表示されているかどうか.
		private bool			isMarkYou;
		//! ログアウトしているかどうか.
		private bool			isLogout;

		//!	@brief	コンストラクタ.
		public ChatDisplay( MediumData.MATCHING_CLASS inClass, GameObject inMatchingObj, GameObject inBattleObj ) {
			matchingBalloon	= new ChatBalloon( inMatchingObj );
			battleBalloon	= new ChatBalloon( inBattleObj );
			// Each slot's retire button is the "Btn_retire" child of its battle balloon and starts
			// in whatever state the scene gives it.
			retireObj	= inBattleObj.transform.Find("Btn_retire").gameObject;
			markSpr		= ProjectUtil.GetComponentFromObj<UISprite>( inBattleObj.transform.parent, "mark_you" );
			isMarkYou	= false;
			isLogout	= false;

			// クラスアイコンのスプライト設定
			UISprite spr = inBattleObj.transform.parent.GetComponent<UISprite>();
			// The slot's background sprite under the battle balloon shows the class icon chosen
			// from inClass.
			spr.spriteName = MediumData.GetClassSprName( inClass, "multi_playerbase" );

			markSpr.gameObject.SetActive( false );
		}
		public GameObject RetireObj {
			get { return retireObj; }
		}
		public bool IsMarkYou {
			get { return isMarkYou; }
		}
		public bool IsLogout {
			get { return isLogout; }
		}
		//!	@brief	オープン.
		//!	@param	[in]	inStampId		スタンプID.
		public void Open( int inStampId ) {
			// The matching balloon always gets the real id and 3 seconds.
			float	openTime	= 3.0f;
			matchingBalloon.Open( inStampId, openTime );
			// A retire stamp on the local slot turns the battle balloon into a 5-second empty
			// balloon showing the retire button; for example id 1020 on your slot shows the stamp
			// for 3 seconds on matching and the retire prompt for 5 seconds in battle.
			if( CheckRetireStampId( inStampId ) == true && isMarkYou == true )
			{
				openTime	= 5.0f;
				inStampId	= -1;
				retireObj.SetActive( true );
			}
			else
			{
				retireObj.SetActive( false );
			}
			battleBalloon.Open( inStampId, openTime );
		}
		//!	@brief	更新.
		//!	@param	[in]	deltaTime	フレーム経過時間.
		public void ProjectUpdate( float deltaTime ) {
			matchingBalloon.ProjectUpdate( deltaTime );
			battleBalloon.ProjectUpdate( deltaTime );
		}
		public void SetUserInfo( string inUserName, bool inMarkYou ) {
			ProjectUtil.GetComponentFromObj<UILabel>( battleBalloon.parentObj, "txt_username" ).text	= inUserName;
			// The mark is shown only for the local player; "mark_npc" is stored but stays hidden
			// until SetLogout shows it.
			markSpr.spriteName	= inMarkYou ? "mark_you" : "mark_npc";
			markSpr.gameObject.SetActive( inMarkYou );
			isMarkYou	= inMarkYou;
		}
		public void SetLogout() {
			// Shows the mark with whichever sprite SetUserInfo last chose, so a logged-out other
			// player appears with "mark_npc".
			markSpr.gameObject.SetActive( true );
			isLogout	= true;
		}
	}
}
