/*
 * Drives the right-hand panel of the split event page. Initialize wires five buttons and finds the
 * place and support-message image components. SetActive either diverts to an epilogue or prologue
 * scenario, or shows the page and subwindow. DispUpdate refreshes points, item counts and button
 * states from the EventSeparateManager fetched on activation. The place texture loads
 * asynchronously through placeStep, advanced once per ProjectUpdate, and drink use is a two-stage
 * handshake across frames; Initialize must run before SetActive, and SetActive(true) before
 * DispUpdate or the drink confirmation, which read separateManager.
 */
using UnityEngine;

// 分割イベント
public class BsGUIEventPageSeparate : BsGUIEventPage
{
	// EventSeparateManager
	private EventSeparateManager separateManager;

	// サブウィンドウ
	private BsGUIEventWindowSeparate eventWindow;

	private bool isCallRequest = false;

	/// <summary>
	/// Set by ClickDrink while the common use window is open; ProjectUpdate polls that window's Yes
	/// and No buttons for as long as it stays true.
	/// </summary>
	private bool isDrinkCheck = false;				// ドリンク使用確認中か
	/// <summary>
	/// Set once RequestUseDrink has been issued, and cleared only after DataManager stops updating
	/// and the result message has been shown.
	/// </summary>
	private bool isDrinkUseCheck = false;			// ドリンク使用確認中か

	/////////////////////
	// 場所別テクスチャ関連
	private UITexture placeTex;								// 場所別テクスチャ
	/// <summary>
	/// Path of the place bundle currently held; null means nothing is held, and the same string is
	/// the key used when unloading under the SceneBattleSelector owner.
	/// </summary>
	private string placeTexPath;							// 場所別テクスチャパス
	/// <summary>
	/// FINISH means idle; SetPlaceTex moves it to TEX_LOAD_REQUEST, and ProjectUpdate walks it
	/// through TEX_LOADING and back to FINISH.
	/// </summary>
	private STEP placeStep = STEP.FINISH;					// テクスチャ読込状態

	/////////////////////
	// 応援メッセージテクスチャ関連
	private CharCardScenario graceTex;						// 応援メッセージテクスチャ
	/// <summary>
	/// Last path given to graceTex, compared in SetGraceTex so that an unchanged path keeps its
	/// bundle instead of unloading it.
	/// </summary>
	private string graceTexPath;							// 応援メッセージテクスチャパス
	private bool isGraceWait = false;						// 応援メッセージ用テクスチャ取得待ち

	/**
	 * Grace更新
	 */
	private void SetGraceTex( string texPath, string text )
	{
		// テキスト
		ProjectUtil.findObj( rightTrf, "txt_serif" ).GetComponent<UILabel>().text = text;

		// 同じなら無し
		if( this.graceTexPath == texPath )
		{
			// The label is written before this check, so a new message that uses the same image is
			// still shown.
			return;
		}

		// 前のは削除
		if( this.graceTexPath != null )
		{
			// The previous path's bundle is released before switching, so the old image is not
			// kept loaded under this owner.
			AssetUtil.UnloadAssetBundle( this.graceTexPath, AssetManager.OWNER.SceneBattleSelector, true );
			this.graceTexPath = null;
		}

		graceTexPath = texPath;
		// The new path is handed to the CharCardScenario through its tex property; unlike the
		// place image, no load state is tracked for it here.
		graceTex.tex = graceTexPath;
	}

	/**
	 * 場所テクスチャの更新
	 */
	private void SetPlaceTex( string texPath )
	{
		// 同じなら無し
		if( this.placeTexPath == texPath )
		{
			return;
		}

		// 前のは削除
		if( this.placeTexPath != null )
		{
			AssetUtil.UnloadAssetBundle( this.placeTexPath, AssetManager.OWNER.SceneBattleSelector, true );
			this.placeTexPath = null;
		}

		placeTexPath = texPath;
		// The old image is cleared at once so it does not stay on screen while the new bundle
		// loads.
		placeTex.mainTexture = null;
		// Only arms the loader; the request itself is made on the next ProjectUpdate.
		placeStep = STEP.TEX_LOAD_REQUEST;
	}

	/**
	 * 初期化
	 */
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIEventWindowSeparate inEventWindow )
	{
		// The lookups below search under rightTrf, which comes from the base page, so base setup
		// runs first.
		base.Initialize( inPhaseManager );

		eventWindow = inEventWindow;

		// ボタン
		EventDelegate.Add( ProjectUtil.findObj( rightTrf, "Btn_useitem" ).GetComponent<UIButton>().onClick, ClickDrink );
		EventDelegate.Add( ProjectUtil.findObj( rightTrf, "Btn_normal" ).GetComponent<UIButton>().onClick, ClickGrace );
		EventDelegate.Add( ProjectUtil.findObj( rightTrf, "Btn_special" ).GetComponent<UIButton>().onClick, ClickHiGrace );
		EventDelegate.Add( ProjectUtil.findObj( rightTrf, "Btn_ranking" ).GetComponent<UIButton>().onClick, ClickWebRanking );
		EventDelegate.Add( ProjectUtil.findObj( rightTrf, "Btn_scoreitem" ).GetComponent<UIButton>().onClick, ClickWebReward );

		// テクスチャ系初期化
		placeTex = ProjectUtil.findObj( rightTrf, "Img_Team" ).GetComponent<UITexture>();
		graceTex = ProjectUtil.findObj( rightTrf, "CharImage" ).gameObject.AddComponent<CharCardScenario>();

		// 応援
		ProjectUtil.findObj( rightTrf, "motivasion_base" ).Find( "motivasion" ).gameObject.SetActive( true );

		// フィールド初期化
		placeTexPath = null;
		// With both paths null, the next SetPlaceTex or SetGraceTex call treats any non-null path
		// as new and has nothing to unload.
		placeStep = STEP.FINISH;

		graceTexPath = null;

		isDrinkCheck = false;		// ドリンク使用確認中か
		isDrinkUseCheck = false;		// ドリンク使用確認中か

		isGraceWait = false;
	}

	/**
	 * 更新
	 */
	public override void ProjectUpdate()
	{
		base.ProjectUpdate();

		switch( placeStep )
		{
			case STEP.TEX_LOAD_REQUEST:		// 場所テクスチャ読込依頼
				// A bundle that is already loaded, or already loading, is not requested again; in
				// every case the state moves on to polling.
				if( AssetUtil.CheckAssetBundleLoaded( placeTexPath ) == false )
				{
					if( AssetUtil.IsLoadingAssetBundle( placeTexPath ) == false )
					{
						// 一度も読み込みリクエストしていないなら読み込みリクエストする
						AssetUtil.LoadAssetBundle( placeTexPath, AssetManager.OWNER.SceneBattleSelector, 3 );
					}
				}

				placeStep = STEP.TEX_LOADING;
				break;
				
			case STEP.TEX_LOADING:
				// Polled each frame until the bundle reports loaded; a null asset clears the image
				// instead of being cast.
				if( AssetUtil.CheckAssetBundleLoaded( placeTexPath ) == true )
				{
					object loadedObject = AssetUtil.GetAssetBundle( placeTexPath );
					if( loadedObject == null )
					{
						placeTex.mainTexture = null;
					}
					else
					{
						placeTex.mainTexture = (Texture)loadedObject;
					}

					placeStep = STEP.FINISH;
				}
				break;

			case STEP.FINISH:
				break;
		}

		// ドリンク確認
		if( isDrinkUseCheck == true && DataManager.IsUpdating() == false )
		{
			// Runs no earlier than the frame after the use request, and only once data has
			// finished updating, so the DispUpdate redraw shows the new item counts.
			string itemName = ItemUtil.GetItemModel( EventSeparateManager.MasterData.DrinkItemID ).GetItemName();
			string mes = itemName + "を使用しました。";
			CmnWindow.GetInstance().SetWindowContents(true, string.Empty, mes, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);

			DispUpdate();

			isDrinkUseCheck = false;
		}
		if( isDrinkCheck == true )
		{
			// While neither button has been pressed the flag stays set and the check repeats on
			// the next frame.
			if( CmnWindow.GetInstance().GetCmnWindowUseYesBtn() == true )
			{
				// isDrinkUseCheck is set after the request, and the completion branch above it is
				// reached no earlier than the following frame.
				separateManager.RequestUseDrink();

				isDrinkUseCheck = true;
				isDrinkCheck = false;
			}
			else if( CmnWindow.GetInstance().GetCmnWindowUseNoBtn() == true )
			{
				isDrinkCheck = false;
			}
		}
	}
	// ドリンクボタン
	public void ClickDrink()
	{
		// Clicks are ignored while the left-side animation plays; every click handler on this page
		// uses the same guard.
		if( animLeft.isPlaying == true )
		{
			return;
		}

		ItemData itemData = DataManager.GetUserItem( EventSeparateManager.MasterData.DrinkItemID );
		string itemName = itemData.model.GetItemName();

		// Opens the common use window with the item id and owned count; because isDrinkCheck is
		// set below, ProjectUpdate then watches its Yes and No buttons.
		CmnWindow.GetInstance().SetCmnWindowUseOpen( true, itemData.itemId, itemData.num, 1, itemName + "を使う", itemName + "を使用して\n調子を上げますか？", false );

		isDrinkCheck = true;
		
		SoundManager.Play("srb_se_click", false, null, false );
	}

	// 応援：通常
	public void ClickGrace()
	{
		if( animLeft.isPlaying == true )
		{
			return;
		}

		// The flag is set before opening, so the GRACE window reads the mode; ClickHiGrace differs
		// only in setting it true.
		eventWindow.IsHiGrace = false;
		eventWindow.SetActiveWindow( BsGUIEventWindowSeparate.WINDOW_SEPARATE.GRACE, true, true );
		
		SoundManager.Play("srb_se_click", false, null, false );
	}

	// 応援：Hiグレース
	public void ClickHiGrace()
	{
		if( animLeft.isPlaying == true )
		{
			return;
		}

		eventWindow.IsHiGrace = true;
		eventWindow.SetActiveWindow( BsGUIEventWindowSeparate.WINDOW_SEPARATE.GRACE, true, true );
		
		SoundManager.Play("srb_se_click", false, null, false );
	}

	/**
	 * イベント報酬
	 */
	public void ClickWebReward()
	{
		if( animLeft.isPlaying == true )
		{
			return;
		}

		string LINK_URL = "eventreward/index.do";
		string LINK_NAME = "イベント報酬";
		if( string.IsNullOrEmpty( LINK_NAME ) == false )
		{
			// Opens the common web window on the event reward page, titled with LINK_NAME.
			CmnWindow.GetInstance().SetCmnWindowWebOpen( true, LINK_URL, LINK_NAME, false );
		}
		
		SoundManager.Play("srb_se_click", false, null, false );
	}

	/**
	 * イベントランキング
	 */
	public void ClickWebRanking()
	{
		if( animLeft.isPlaying == true )
		{
			return;
		}

		string LINK_URL = "eventrank/index.do";
		string LINK_NAME = "イベントランキング";
		if( string.IsNullOrEmpty( LINK_NAME ) == false )
		{
			// Same as ClickWebReward, but for the event ranking page.
			CmnWindow.GetInstance().SetCmnWindowWebOpen( true, LINK_URL, LINK_NAME, false );
		}
		
		SoundManager.Play("srb_se_click", false, null, false );
	}

	/**
	 * アクティブの設定
	 */
	public override void SetActive( bool isActive, bool isAnim=true )
	{
		// 分割所属後
		if( isActive == true )
		{
			// When a pending event result or the prologue tutorial applies, a scenario starts and
			// the method returns before base activation, so neither the page nor the subwindow is
			// shown.
			if( DataManager.IsDispEventResult() == true )
			{
				int belongIndex = DataManager.GetAllEventData().GetEventSeparateManager().belongIndex;
				// belongIndex indexes placeData, so the epilogue played is that of the place the
				// player joined.
				int epilogueQuestId = DataManager.GetAllEventData().GetEventSeparateManager().masterData.placeData[ belongIndex ].epilogueQuestId;

				// エピローグシナリオ
				phaseManager.GoScenario( epilogueQuestId );
				return;
			}
			else if(DataManager.IsDispSeparateEventTutorial() == DataManager.SeparateTutorial.SCENARIO)
			{
				int prologueQuestId = DataManager.GetAllEventData().GetEventSeparateManager().masterData.prologueQuestId;
				// プロローグシナリオ
				phaseManager.GoScenario( prologueQuestId );
				return;
			}
		}

		base.SetActive( isActive, isAnim );

		// サブウィンドウ
		eventWindow.SetActive( isActive );

		if( isActive == true )
		{
			// Re-read on each activation and passed to the subwindow, so both read the same
			// manager.
			separateManager = DataManager.GetAllEventData().GetEventSeparateManager();
			eventWindow.SeparateManager = separateManager;

			string titleImage = null;

			// 有効
			if( DataManager.IsEventEnable() )
			{
				// タイトル
				titleImage = separateManager.masterData.titleImage;
			}
			else
			{
				// 終了後タイトル
				titleImage = separateManager.masterData.titleImageAfter;
			}


			// The title switches to the after-event image once the event is no longer enabled.
			SetTexWeb( titleImage );

			// 所属前
			if( separateManager.belongIndex < 0 )
			{
				// A negative belongIndex means no place has been joined yet, so the place choice
				// window opens instead of the status display.
				eventWindow.SetDataPlaceInfo();
				eventWindow.SetActiveWindow( BsGUIEventWindowSeparate.WINDOW_SEPARATE.PLACE, true, true );
			}
			else
			{
				// 表示更新
				DispUpdate();
			}
		}
		else
		{
			// テクスチャ削除
			placeTex.mainTexture = null;
			// On deactivation the place bundle is released and its path cleared, so the next
			// DispUpdate loads it again.
			if( this.placeTexPath != null )
			{
				AssetUtil.UnloadAssetBundle( this.placeTexPath, AssetManager.OWNER.SceneBattleSelector, true );
				this.placeTexPath = null;
			}

			eventWindow.SetActive( false );
		}
	}

	/**
	 * 表示更新
	 */
	public void DispUpdate()
	{
		// 所持ポイント
		Transform offsetTrf = ProjectUtil.findObj( rightTrf, "num_total" );
		// Reads separateManager, which is set only in SetActive(true).
		int gracePoint = separateManager.gracePoint;
		offsetTrf.GetComponent<UILabel>().text = gracePoint.ToString() + "pt";

		// 分割後
		if( separateManager.belongIndex >= 0 )
		{
			// 場所
			EventSeparateManager.PlaceData placeData = separateManager.masterData.placeData[ separateManager.belongIndex ];

			// テクスチャ
			SetPlaceTex( placeData.imageName );

			// 名前
			ProjectUtil.findObj( rightTrf, "txt_teamname" ).GetComponent<UILabel>().text = placeData.placeName;
		}

		// グレース関連
		string texName = null;
		string message = null;

		// 有効
		if( DataManager.IsEventEnable() == true ) {
			texName = separateManager.graceInfo.graceTex;
			message = separateManager.graceInfo.graceText;
		}
		else
		{
			// After the event, the result effect picked by belongIndex supplies the image and text
			// instead of the live support info.
			EventSeparateManager.CommonEffect entry = separateManager.masterData.GetEventResultEffect( separateManager.belongIndex );
			texName = entry.imageName;
			message = entry.text;
		}

		// テクスチャ
		SetGraceTex( texName, message );

		// 有効期間中
		if( DataManager.IsEventEnable() == true )
		{
			// 本日ポイント
			offsetTrf = ProjectUtil.findObj( rightTrf, "num_daily" );
			gracePoint = separateManager.gracePointToday;
			offsetTrf.GetComponent<UILabel>().text = gracePoint.ToString() + "pt";

			// Hiグレースボタンとポップ名義
			offsetTrf = ProjectUtil.findObj( rightTrf, "Btn_special" );
			ItemData itemData = DataManager.GetUserItem( EventSeparateManager.MasterData.GraceItemID );
			// A missing item record counts as zero, which also disables the Hi grace button.
			int itemNumMax = (itemData != null ? itemData.num : 0);
			ProjectUtil.findObj( rightTrf, "num_powerup" ).GetComponent<UILabel>().text = "×" + itemNumMax.ToString();
			offsetTrf.GetComponent<UIButton>().isEnabled = (itemNumMax > 0);

			// 倍率
			float ratio = separateManager.masterData.GetShotRatio( true );
			// The ratio is truncated for display, so 2.5 is shown as 2.
			offsetTrf.Find( "txt_bairitu" ).GetComponent<UILabel>().text = ((int)ratio).ToString();

			// 通常グレースボタンは常時
			ProjectUtil.findObj( rightTrf, "Btn_normal" ).GetComponent<UIButton>().isEnabled = true;

			// ドリンク小
			offsetTrf = ProjectUtil.findObj(rightTrf, "num_item_soulmini" );
			itemData = DataManager.GetUserItem( 22010 );
			itemNumMax = (itemData != null ? itemData.num : 0);
			offsetTrf.GetComponent<UILabel>().text = "×" + itemNumMax.ToString();

			// ドリンク大
			offsetTrf = ProjectUtil.findObj(rightTrf, "num_item_soul" );
			itemData = DataManager.GetUserItem( 22009 );
			itemNumMax = (itemData != null ? itemData.num : 0);
			offsetTrf.GetComponent<UILabel>().text = "×" + itemNumMax.ToString();

			// ドリンク所持数
			itemData = DataManager.GetUserItem( 22012 );
			itemNumMax = (itemData != null ? itemData.num : 0);
			ProjectUtil.findObj( rightTrf, "num_itemown" ).GetComponent<UILabel>().text = "×" + itemNumMax.ToString();
			// ドリンク使用ボタン
			ProjectUtil.findObj( rightTrf, "Btn_useitem" ).GetComponent<UIButton>().isEnabled = (itemNumMax > 0);


			// イベントクエストボタン
			ProjectUtil.findObj( leftTrf, "Btn_EventQuest" ).GetComponent<UIButton>().isEnabled = true;

			// イベント終了フォント
			ProjectUtil.findObj( rightTrf, "mark_end" ).gameObject.SetActive(false);

			// 応援
			Transform trf = ProjectUtil.findObj( rightTrf, "motivasion_base" );
			trf.gameObject.SetActive( true );
			int rank = separateManager.graceInfo.rank;
			// Lights the first rank icons of six: with rank 3, icons 1 to 3 show and 4 to 6 hide;
			// a rank of 6 or more lights all of them.
			for( int i=0; i<6; i++ )
			{
				ProjectUtil.findObj( trf, "img_motivasion_" + (i+1).ToString() ).gameObject.SetActive( rank > i );
			}
		}
		// 無効（終了後）
		else
		{
			// 本日ポイント
			offsetTrf = ProjectUtil.findObj( rightTrf, "num_daily" );
			// After the event, counts show dashes and the grace, drink and quest buttons are
			// disabled, while the ranking and reward buttons are left as they are.
			offsetTrf.GetComponent<UILabel>().text = "----";

			// Hiグレースボタンとポップ名義
			offsetTrf = ProjectUtil.findObj( rightTrf, "Btn_special" );
			ProjectUtil.findObj( rightTrf, "num_powerup" ).GetComponent<UILabel>().text = "----";
			offsetTrf.GetComponent<UIButton>().isEnabled = false;

			// グレースボタン
			ProjectUtil.findObj( rightTrf, "Btn_normal" ).GetComponent<UIButton>().isEnabled = false;

			// ドリンク小
			offsetTrf = ProjectUtil.findObj(rightTrf, "num_item_soulmini" );
			offsetTrf.GetComponent<UILabel>().text = "----";

			// ドリンク大
			offsetTrf = ProjectUtil.findObj(rightTrf, "num_item_soul" );
			offsetTrf.GetComponent<UILabel>().text = "----";

			// ドリンク所持数
			ProjectUtil.findObj( rightTrf, "num_itemown" ).GetComponent<UILabel>().text = "----";

			// ドリンク使用ボタン
			ProjectUtil.findObj( rightTrf, "Btn_useitem" ).GetComponent<UIButton>().isEnabled = false;


			// イベントクエストボタン
			ProjectUtil.findObj( leftTrf, "Btn_EventQuest" ).GetComponent<UIButton>().isEnabled = false;


			// イベント終了フォント
			ProjectUtil.findObj( rightTrf, "mark_end" ).gameObject.SetActive(true);

			// 応援
			ProjectUtil.findObj( rightTrf, "motivasion_base" ).gameObject.SetActive( false );
		}
	}

	/**
	 * クエスト画面へ戻る
	 */
	public void ReturnRequest()
	{
		phaseManager.ReturnPhase();
	}
}
