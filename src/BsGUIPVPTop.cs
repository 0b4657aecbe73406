/*
 * Drives the PvP top screen: it builds the ranking list, the rank and record panel, the stamina
 * counter and the action buttons, and runs a per-frame queue of pop-ups. Initialize must run first
 * because it looks up every UI node and wires the click callbacks that every other method relies
 * on. SetActive calls DispUpdate, which fills the panels and takes the season result snapshot that
 * ProjectUpdate then shows as pop-ups, one per call. The click handlers only set flags or issue
 * requests, and ProjectUpdate acts on them once the manager has finished updating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button clicks and the owner's per-frame ProjectUpdate calls both act on the same flags, so the
/// field state below carries actions from one call to a later one.
/// </summary>
public class BsGUIPVPTop : ProjectBehaviour
{
	private BsPhaseManager						phaseManager;		// フェイズマネージャ
	private QuestPvpManager						pvpManager;			// クエストマネージャ
	/// <summary>
	/// Snapshot taken at the end of DispUpdate; ProjectUpdate reads its Disp flags and clears each
	/// one after showing its pop-up, so each notice appears once.
	/// </summary>
	private QuestPvpTopInfo						resultData;			// サーバから取得したデータ
	private BsGUIPVPWindow						pvpWindow;			// pvpWindow
	private BsGUIStaminaWindowCheck				staminaWindow;

	protected Animation		anim			= null;

	private bool	isOutAnim;
	/// <summary>
	/// Ranking list; ProjectUpdate locks its scrolling whenever another window, menu or the mission
	/// effect is on top.
	/// </summary>
	private BsPVPRankingScrollView scrollCtrl;
	/// <summary>
	/// Bar object built once in Initialize and passed to the scroll view on every SetData call.
	/// </summary>
	private Transform barTrf;
	/// <summary>
	/// These jump flags are only set here and never read or reset in this class, so other code
	/// reaches them through the properties.
	/// </summary>
	private bool	isJumpRequest	 = false;
	private bool	isJumpRequestMiko	 = false;

	/// <summary>
	/// One toggle per ranking tab; the index of each toggle equals the ListType value it selects.
	/// </summary>
	private NGUIToggle[]	btnList;
	private QuestPvpUserData.ListType		nowType;

	// 確認ウィンドウを表示するフラグ
	private bool	isDispPlayReward	= false;

	/// <summary>
	/// Every main action button, so SetAllButtonEnable can block repeated taps until ProjectUpdate
	/// finds the screen free again.
	/// </summary>
	private List<UIButton>	mUiButtonList;
	/// <summary>
	/// Records the last value passed to SetAllButtonEnable, so ProjectUpdate re-enables the buttons
	/// only once rather than on every frame.
	/// </summary>
	private bool			mNowButtonEnable;

	/// <summary>
	/// Set when a friend battle or an opponent's deck has been requested; ProjectUpdate waits for
	/// the request, acts on it, then clears this and friendId.
	/// </summary>
	private bool			isReq;
	/// <summary>
	/// Null means a friend battle was requested; otherwise it is the ranked user whose deck window
	/// should open.
	/// </summary>
	private string			friendId;

	/// <summary>
	/// Static, so the value is shared by every instance and stays set after this screen is gone;
	/// ClickGoDeck resets it to false.
	/// </summary>
	private static bool		isSimulatedGame = false;

	private MissionAllData		missionAllData;						// ミッションクリアリクエスト
	/// <summary>
	/// Non-null while the mission-clear effect is on screen; ProjectUpdate destroys it once it
	/// reaches StateFinish, and CheckBackKey closes it.
	/// </summary>
	private CmnMissionClearAuth mMissionClearAuth;					// ミッションクリア演出

	// ショップに遷移する処理
	public bool IsJumpRequest
	{
		get {return(this.isJumpRequest);}
		set {this.isJumpRequest = value;}
	}
	
	public bool IsJumpRequestMiko
	{
		get {return(this.isJumpRequestMiko);}
		set {this.isJumpRequestMiko = value;}
	}

	/// <summary>
	/// Write-only; setting true makes the next free ProjectUpdate show the play-reward animation
	/// before any other pop-up.
	/// </summary>
	public bool IsDispPlayReward
	{
		set {this.isDispPlayReward = value;}
	}
	public bool IsSimulatedGame
	{
		get {return(BsGUIPVPTop.isSimulatedGame);}
		set { BsGUIPVPTop.isSimulatedGame = value;}
	}

	public override void Initialize() {}

	/// <summary>
	/// Finds all child nodes by name, so the prefab must contain every node named here. The buttons
	/// start disabled and stay that way until the first ProjectUpdate that finds nothing blocking
	/// the screen.
	/// </summary>
	public void Initialize(
		Camera					inCamera,
		BsPhaseManager			inPhaseManager,
		BsGUIPVPWindow			inPvpWindow,
		BsGUIStaminaWindowCheck	inStaminaWindow)
	{
		//基本情報
		phaseManager			= inPhaseManager;
		pvpWindow				= inPvpWindow;
		resultData				= null;
		staminaWindow			= inStaminaWindow;
		pvpManager				= DataManager.GetQuestPvpManager ();

		anim					= base.transform.GetComponent<Animation>();

		// The ALL tab is selected at start; the toggle loop below and DispUpdate both read this
		// value.
		nowType					= QuestPvpUserData.ListType.ALL;

		//ランキング
		Transform trf			= ProjectUtil.findObj(this.transform, "Ranking");
		UIScrollBar inScrollBar	= ProjectUtil.findObj(this.transform, "Scroll_Bar").GetComponent<UIScrollBar>();
		scrollCtrl				= ProjectUtil.findObj(trf, "ScrollView").GetComponent<BsPVPRankingScrollView>();
		scrollCtrl.enabled		= true;
		scrollCtrl.Initialize( inCamera, inScrollBar );
		// The bar is kept inactive and far off-screen so it never shows on its own.
		barTrf					= AssetUtil.InstantiateAssetBundle( "PvP_List_RankingBar", null ).transform;
		barTrf.gameObject.SetActive( false );
		barTrf.position			= new Vector3( -1000.0f, -1000.0f );

		//ボタンアップダウン抑止
		mUiButtonList				= new List<UIButton>();
		UIButton	uiButton		= ProjectUtil.findObj(this.transform, "Btn_ready").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickGoDeck));
		uiButton					= ProjectUtil.findObj(this.transform, "Btn_friendbattle").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickGoFriend));
		uiButton					= ProjectUtil.findObj(this.transform, "Btn_shop").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickGoShop));
		uiButton					= ProjectUtil.findObj(this.transform, "Btn_MikoParty").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickGoMiko));
		uiButton					= ProjectUtil.findObj(this.transform, "Btn_playinfo").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickPlayInfo));
		uiButton					= ProjectUtil.findObj(this.transform, "Btn_iteminfo").GetComponent<UIButton>();
		mUiButtonList.Add(uiButton);
		EventDelegate.Add( uiButton.onClick, new EventDelegate.Callback(this.ClickItemInfo));
		// Disabled until ProjectUpdate reaches its end with no pop-up or pending request.
		SetAllButtonEnable(false);

		//切り替えボタン
		btnList		= new NGUIToggle[ System.Enum.GetNames( typeof( QuestPvpUserData.ListType ) ).Length ];
		btnList[ 0 ]	= ProjectUtil.findObj(this.transform, "Tabbtn_total").gameObject.AddComponent<NGUIToggle>();
		btnList[ 1 ]	= ProjectUtil.findObj(this.transform, "Tabbtn_friend").gameObject.AddComponent<NGUIToggle>();
		btnList[ 2 ]	= ProjectUtil.findObj(this.transform, "Tabbtn_guild").gameObject.AddComponent<NGUIToggle>();
		for( int i = 0; i < System.Enum.GetNames( typeof( QuestPvpUserData.ListType ) ).Length; i++ )
		{
			btnList[ i ].set( i == ( int )nowType );
		}

		for ( int i = 0; i < System.Enum.GetNames( typeof( QuestPvpUserData.ListType ) ).Length; i++ )
		{
			btnList[i].gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(TypeButton));
			BsGUIButtonCommonParam param	= btnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
			// TypeButton casts this id back to ListType, so tab index 0, 1 and 2 must match the
			// enum order.
			param.id						= i;
		}

		//注意文
		string note								= "※ランキングは一定時間ごとに更新されます";
		UILabel cautionLabel					= ProjectUtil.findObj( trf, "txt_caution" ).GetComponent<UILabel>();
		cautionLabel.text						= note;

		// No request is pending at start.
		isReq					= false;
		friendId				= null;

		mMissionClearAuth		= null;										// ミッションクリア演出を消す
	}


	/// <summary>
	/// Each call first works out whether anything covers the screen and locks scrolling if so.
	/// Otherwise it shows at most one queued notice in priority order: play reward, rank-up reward,
	/// previous season result, new season, mission clears, then the pending request. Each of these
	/// returns early, so the stamina display and button re-enable run only when none applies.
	/// </summary>
	public void ProjectUpdate()
	{
		// 現在時刻
		DateTime					timeNow;


		timeNow			= TimeManager.Now;

		// 別シーンに遷移しているときは実行しない
		bool isActiveScene = SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
		// Any window, common dialog or menu being open counts as blocking, so no pop-up or request
		// is handled under it.
		isActiveScene |= pvpWindow.IsActiveWindow();
		isActiveScene |= CmnWindow.GetInstance().isActive();
		isActiveScene |= CmnMenu.GetInstance().isMenu();

        // While the mission effect exists the method always returns early, so nothing else happens
        // until the effect finishes.
        isActiveScene |= mMissionClearAuth != null;					// ミッション演出クリアがある場合にはスクロールロックの必要

        scrollCtrl.IsLock      = isActiveScene;

        if (mMissionClearAuth != null)								// ミッション演出を消す
        {
            // Destroyed only after it reports the finished state; the next call then no longer
            // counts it as blocking.
            if (mMissionClearAuth.GetNowState() == CmnMissionClearAuth.State.StateFinish)
            {
                UnityEngine.Object.DestroyObject(mMissionClearAuth.gameObject);
				mMissionClearAuth = null;
            }
        }

		if( isActiveScene )
		{
			return;
		}

		// 報酬確認演出
		if( isDispPlayReward )
		{
			// Item id and count come from the PvP manager and are formatted into a coloured item
			// name, for example "<name>×3を獲得しました".
			int itemId				= DataManager.GetQuestPvpManager().getPlayRewardItemId();
			int itemNum				= DataManager.GetQuestPvpManager().getPlayRewardItemNum();

			ItemModel rewardItem	= ItemUtil.GetItemModel( itemId );

			string purchaseParam	= "[FFEE9bFF]";
			purchaseParam			+= rewardItem.GetItemName();
			purchaseParam			+= "[-]×";
			purchaseParam			+= itemNum.ToString();
			purchaseParam			+= "を獲得しました";

			phaseManager.PlayPvPItemGetAnime( purchaseParam );

			isDispPlayReward = false;
			return;
		}
		else if( resultData.isDispArrivalRankByFirst == true )
		{
			// The rank name in the message comes from GetRankName, for example a gold tier rank
			// gives "ゴールド" plus a numeral.
			string titleStr			= "階級アップ報酬";

			string contentStr		= GetRankName( resultData.arrivalRankByFirst );
			contentStr				+= "への昇格による報酬を\nプレゼントへ付与しました";

			CmnWindow.GetInstance().SetWindowContents(true, titleStr, contentStr, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			resultData.isDispArrivalRankByFirst = false;
			return;
		}
		else if( resultData.isDispPrevSeasonRewardGet == true )
		{
			// Previous season results use the PvP window instead of the common dialog, with a
			// sound effect.
			pvpWindow.SetResultData( resultData.seasonRewardResult );
			pvpWindow.SetActiveWindow( BsGUIPVPWindow.WINDOW_PVP.RISULT, true, true );
			resultData.isDispPrevSeasonRewardGet = false;
			SoundManager.Play("srb_se_pvp_season_start", false);
			return;
		}
		else if( resultData.isDispNewSeason == true )
		{
			string titleStr			= "新シーズン開始のお知らせ";

			string contentStr		= "新シーズン開始に伴って\n階級がリセットされました\n\n";
			contentStr				+= "前シーズン結果に応じて\n勝利ポイントが付与されています";
			contentStr				+= "\n";
			contentStr				+= "[FF0000]シーズンの総プレイ数が規定回数未満の場合[-]";
			contentStr				+= "\n";
			contentStr				+= "[FF0000]階級報酬を獲得できません[-]";

			CmnWindow.GetInstance().SetWindowContents(true, titleStr, contentStr, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			resultData.isDispNewSeason = false;
			return;
		}
		else
		{
			// ミッションクリア
			List<MissionOneData>	clearMission = new List<MissionOneData>();
			// Only missions that are already cleared and pass the PvP mission check are collected,
			// and each one also queues a reward claim request.
			MissionManager			missionManager = new MissionManager();

			foreach (MissionOneData pMissonData in DataManager.GetMissionAllData().missionList)
			{
				if (pMissonData.isClear() && missionManager.CheckPvPMission(pMissonData.missionId))
				{
					clearMission.Add(pMissonData);
					DataManager.SetMissionClearRequest(pMissonData.missionId);						// ミッション報酬受け取り要求
				}
			}

			if (clearMission.Count > 0)
			{
				// Built from an asset bundle and parented under this screen, and it blocks the
				// screen until it finishes.
				mMissionClearAuth 		= AssetUtil.InstantiateAssetBundle("Cmn_Auth_mission", null).AddComponent<CmnMissionClearAuth>();
				mMissionClearAuth.Initialize();
				mMissionClearAuth.SetSerifText("お主への褒美じゃ♪");
				mMissionClearAuth.SetTitleText("ミッション達成");
				mMissionClearAuth.SetCharImage("Textures/Scenario/Char/sakuya/sakuya_egao");
				mMissionClearAuth.SetClearMissionList(clearMission);
				mMissionClearAuth.SetGoButtonActive(false);
				mMissionClearAuth.SetCloseButtonActive(true);
				mMissionClearAuth.SetSeName("srb_se_sugoroku_goal_ensyutu");
				mMissionClearAuth.Play();

				mMissionClearAuth.transform.SetParent(transform, false);
				return;
			}
			else if (isReq)
			{
				// A pending request waits across calls until the data manager has stopped
				// updating; the method returns either way, so the stamina display does not update
				// while a request is pending.
				if( DataManager.IsUpdating() == false )
				{
					// 対戦要求
					if( !String.IsNullOrEmpty( friendId ) )
					{
						QuestPvpEnemyInfo	info	= pvpManager.getPvpEnemyInfo( friendId );
						if( info != null )
						{
							// The flag is true on the ALL tab or when the chosen user is the
							// player, and false otherwise.
							bool	isMine		= ( nowType == QuestPvpUserData.ListType.ALL );
							if( friendId == DataManager.GetUserData().friendId )
							{
								isMine		= true;
							}
							pvpWindow.SetDeckData( info, friendId, isMine );
                            pvpWindow.SetActiveWindow( BsGUIPVPWindow.WINDOW_PVP.DECK, true, true );
						}
					}
					else
					{
						phaseManager.StartPvPFriend();
					}
					// Cleared only once the request has been handled, so an enemy lookup that
					// returns null simply drops the request.
					isReq				= false;
					friendId			= null;
				}
				return;
			}
		}

		// スタミナ情報取得
		StaminaCalcInfo.StaminaNowInfo	staminaShotInfo	= pvpManager.getMineInfo().staminaInfo.GetStaminaShotInfo( timeNow );

		// 決戦場ボタン回復時間
		Transform		buttonTrf		= ProjectUtil.findObj( transform, "Btn_ready" );
		// Stack count against its maximum: equal means full, so the recovery timer is hidden.
		int				staminaMaxCount	= staminaShotInfo.stackNum;
		int				stackMaxCount	= staminaShotInfo.stackMaxNum;
		DateTime		recoveryTime	= staminaShotInfo.nextRecoveryTime;

		if(staminaMaxCount == stackMaxCount)
		{
			ProjectUtil.findObj(buttonTrf, "num_time").gameObject.SetActive(false);
		}
		else
		{
			ProjectUtil.findObj(buttonTrf, "num_time").gameObject.SetActive(true);
			// Minutes and seconds of the remaining time shown as two digits each, for example 4
			// min 7 s gives "04:07".
			TimeSpan		timeSpan		= recoveryTime - timeNow;

			string			timeStr			= "回復まで\n";
			timeStr							+= timeSpan.Minutes.ToString( "D2" );
			timeStr							+= ":";
			timeStr							+= ( timeSpan.Seconds % 60 ).ToString( "D2" );

			ProjectUtil.findObj(buttonTrf, "num_time").GetComponent<UILabel>().text	= timeStr;
		}

		// 決戦場所持数
		buttonTrf					= ProjectUtil.findObj( transform, "UseCost" );
		// Shown as current over maximum, for example "2/5".
		buttonTrf.Find("num_use").GetComponent<UILabel>().text	= staminaMaxCount.ToString() + @"/" + stackMaxCount.ToString();

		
		// 押下後の連打防止状態では押下状態を維持する必要がある。
		if (mNowButtonEnable == false)
		{
			// Runs once per blocked period, since SetAllButtonEnable records true in
			// mNowButtonEnable.
			SetAllButtonEnable(true);
		}
	}

	/**
	 * 海未パーティーへ遷移するボタン
	 */
	public void ClickGoMiko()
	{
		// Only raises the flag; the move itself is up to whoever reads IsJumpRequestMiko.
		isJumpRequestMiko = true;
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * フレンド対戦ボタン
	 */
	public void ClickGoFriend()
	{
		// リクエスト開始
		isReq					= true;
		// A null friendId tells ProjectUpdate to start a friend battle when the info update
		// requested here finishes.
		friendId				= null;
		pvpManager.RquestUpdateInfo( false, true );
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * どうぐ決定時
	 */
	public void ClickGoDeck()
	{
		// Stamina is checked at click time; with at least the required count deck select starts,
		// otherwise the stamina window opens.
		StaminaCalcInfo.StaminaNowInfo	staminaShotInfo	= pvpManager.getMineInfo().staminaInfo.GetStaminaShotInfo( TimeManager.Now );
		int								staminaNum		= staminaShotInfo.stackNum;

		int		needStamina					= pvpManager.GetStaminaNeedNum();

		bool	isOk						= ( needStamina <= staminaNum );
		if( isOk )
		{
			// An empty friend id plus the -1, -1 arguments start deck select for a ranked battle
			// rather than a friend one.
			phaseManager.SelectedPVPFriendId	= string.Empty;
			phaseManager.StartDeckSelect(-1, -1);
		}
		else
		{
			staminaWindow.SetData(true, 0, BsGUIStaminaWindowCheck.STAMINA_TYPE.PVP);
			staminaWindow.SetActive(true, true);
		}
		// Cleared on every click, whether or not deck select started.
		isSimulatedGame = false;
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * ショップに遷移するボタン
	 */
	public void ClickGoShop()
	{
		// Only raises the flag; the shop move is left to whoever reads IsJumpRequest.
		isJumpRequest				= true;
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * 取得物一覧
	 */
	public void ClickPlayInfo()
	{
		CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.PVP);
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * アイテム詳細
	 */
	public void ClickItemInfo()
	{
		// Fills the window with the manager's reward pack before it opens.
		pvpWindow.SetRewardData( pvpManager.GetQuestPvpRewardPack() );
		pvpWindow.SetActiveWindow( BsGUIPVPWindow.WINDOW_PVP.ITEM_LIST, true, true );
		SoundManager.Play("srb_se_click", false);
	}


	/**
	 * 対戦相手情報
	 */
	public void DeckButton( GameObject obj )
	{
		// Callback for a ranking row; the row's id indexes the ranking list of the current tab.
		BsGUIButtonCommonParam	param	= obj.GetComponent<BsGUIButtonCommonParam>();

		// リクエスト開始
		isReq				= true;
		// The id must still match the list the scroll view was built from, since the list is read
		// again here.
		friendId			= pvpManager.getRankingUserList()[ nowType ][ param.id ].baseData.friendId;
		// ProjectUpdate opens the deck window for this user once the request has finished and the
		// enemy info is found.
		pvpManager.RequestPvpEnemyInfo( friendId );
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * 切り替えタブ
	 */
	public void TypeButton( GameObject obj )
	{
		BsGUIButtonCommonParam	param	= obj.GetComponent<BsGUIButtonCommonParam>();
		// The tab id is the ListType value, as set up in Initialize.
		QuestPvpUserData.ListType	listType = ( QuestPvpUserData.ListType )param.id;
		ChangeRankingDisp( listType );
		SoundManager.Play("srb_se_click", false);
	}

	/**
	 * 表示/非表示切り替え
	 */
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);

		// Panels are refreshed only when showing, and before the scroll view is activated.
		if(isActive) DispUpdate();

		scrollCtrl.SetActive(isActive);
	}


	/// <summary>
	/// Tier name plus a Roman numeral. Each tier spans three enum values starting at 0, 3, 6, 9 or
	/// 12, so a value at the tier's start gives Ⅲ and start+2 gives Ⅰ; for example 7 gives "ゴールド"
	/// and 3 - (7 - 6) = 2, so "ゴールドⅡ".
	/// </summary>
	private string GetRankName( QuestPvpUserData.Rank rank )
	{
		string	name		= string.Empty;
		int		rankNum		= 0;
		
		switch( rank )
		{
		case QuestPvpUserData.Rank.D3:
		case QuestPvpUserData.Rank.D2:
		case QuestPvpUserData.Rank.D1:
			rankNum		= 3 - ( int )rank;
			name		= "ブロンズ";
			break;
		case QuestPvpUserData.Rank.C3:
		case QuestPvpUserData.Rank.C2:
		case QuestPvpUserData.Rank.C1:
			rankNum		= 3 - ( ( int )rank - 3 );
			name		= "シルバー";
			break;
		case QuestPvpUserData.Rank.B3:
		case QuestPvpUserData.Rank.B2:
		case QuestPvpUserData.Rank.B1:
			rankNum		= 3 - ( ( int )rank - 6 );
			name		= "ゴールド";
			break;
		case QuestPvpUserData.Rank.A3:
		case QuestPvpUserData.Rank.A2:
		case QuestPvpUserData.Rank.A1:
			rankNum		= 3 - ( ( int )rank - 9 );
			name		= "プラチナ";
			break;
		case QuestPvpUserData.Rank.S3:
		case QuestPvpUserData.Rank.S2:
		case QuestPvpUserData.Rank.S1:
			rankNum		= 3 - ( ( int )rank - 12 );
			name		= "レジェンド";
			break;
		}
		// A rank outside the listed cases leaves rankNum at 0, so no numeral is added.
		switch( rankNum )
		{
		case 1:
			name		+= "Ⅰ";
			break;
		case 2:
			name		+= "Ⅱ";
			break;
		case 3:
			name		+= "Ⅲ";
			break;
		}

		return( name );
		
	}

	// 表示
	public void DispUpdate()
	{
		//----------------------------
		Transform							content;

		// DispUpdate rebuilds the ranking for the current tab, then fills the item count, rank,
		// score, record, remaining term and play quota. Its last step fetches and clears the
		// season result from the manager, which supplies the resultData that ProjectUpdate reads.
		Transform							parentTrf;

		// ランキング更新
		ChangeRankingDisp( nowType );

		//ミコ札
		QuestPvpUserDataMine mine = pvpManager.getMineInfo();

		// With none owned, the count is 0 and the icon comes from the item model looked up
		// directly.
		ItemData item = DataManager.GetUserItem(20015);
		int itemNum= item != null ? item.num : 0;
		ItemModel itemModel = null;
		if(item != null)
		{
			itemNum = item.num;
			itemModel = item.model;
		}
		else
		{
			itemNum = 0;
			itemModel = ItemUtil.GetItemModel(20015);
		}

		{

			content								= ProjectUtil.findObj(transform, "Ownitem");
			parentTrf							= content.transform;
			ProjectUtil.findObj(parentTrf, "num_own").GetComponent<UILabel>().text		= itemNum.ToString();
			ProjectUtil.findObj(parentTrf, "iconitem").GetComponent<UISprite>().atlas				= itemModel.GetIconAtlas();
			ProjectUtil.findObj(parentTrf, "iconitem").GetComponent<UISprite>().spriteName			= itemModel.GetIconName();

		}


		// ランクなど
		//----------------------------
		QuestPvpUserData.Rank rank						= mine.scoreRank;
		{
			string		icon					= string.Empty;
			string		num						= string.Empty;
			string		percent;
			int			numInt					= 0;
			Color		colorTop				= Color.white;
			Color		colorBottom				= Color.white;

			// The ratio is shown as it is, followed by a percent sign.
			percent							= mine.rankingRatio.ToString() + "%";

			switch( rank )
			{
			case QuestPvpUserData.Rank.D3:
			case QuestPvpUserData.Rank.D2:
			case QuestPvpUserData.Rank.D1:
				icon						= "Icon_trophy_bronze";
				// The same tier arithmetic as GetRankName picks the digit sprite, for example 7
				// gives "trophy_num_02".
				numInt						= 3 - ( int )rank;
				num							= "trophy_num_" + numInt.ToString("D2");
				ColorUtility.TryParseHtmlString( @"#FFD39D" , out colorTop );
				ColorUtility.TryParseHtmlString( @"#68483C", out colorBottom );
				break;
			case QuestPvpUserData.Rank.C3:
			case QuestPvpUserData.Rank.C2:
			case QuestPvpUserData.Rank.C1:
				icon						= "Icon_trophy_silver";
				numInt						= 3 - ( ( int )rank - 3 );
				num							= "trophy_num_" + numInt.ToString("D2");
				ColorUtility.TryParseHtmlString( @"#FFFFFF" , out colorTop );
				ColorUtility.TryParseHtmlString( @"#B2B2B2", out colorBottom );
				break;
			case QuestPvpUserData.Rank.B3:
			case QuestPvpUserData.Rank.B2:
			case QuestPvpUserData.Rank.B1:
				icon						= "Icon_trophy_gold";
				numInt						= 3 - ( ( int )rank - 6 );
				num							= "trophy_num_" + numInt.ToString("D2");
				ColorUtility.TryParseHtmlString( @"#FFEF99" , out colorTop );
				ColorUtility.TryParseHtmlString( @"#FFD800", out colorBottom );
				break;
			case QuestPvpUserData.Rank.A3:
			case QuestPvpUserData.Rank.A2:
			case QuestPvpUserData.Rank.A1:
				icon						= "Icon_trophy_platinum";
				numInt						= 3 - ( ( int )rank - 9 );
				num							= "trophy_num_" + numInt.ToString("D2");
				ColorUtility.TryParseHtmlString( @"#FFFFFF" , out colorTop );
				ColorUtility.TryParseHtmlString( @"#5F9CFF", out colorBottom );
				break;
			case QuestPvpUserData.Rank.S3:
			case QuestPvpUserData.Rank.S2:
			case QuestPvpUserData.Rank.S1:
				icon						= "Icon_trophy_legend";
				numInt						= 3 - ( ( int )rank - 12 );
				num							= "trophy_num_" + numInt.ToString("D2");
				ColorUtility.TryParseHtmlString( @"#54E9FF" , out colorTop );
				ColorUtility.TryParseHtmlString( @"#FF72DE", out colorBottom );
				break;
			}

			content							= ProjectUtil.findObj(transform, "RankInfo");
			parentTrf						= content.transform;

			ProjectUtil.findObj(parentTrf, "Icon_Rank").GetComponent<UISprite>().spriteName				= icon;
			ProjectUtil.findObj(parentTrf, "Icon_Rank").transform.Find( "fnt_num" ).GetComponent<UISprite>().spriteName	= num;
			ProjectUtil.findObj(parentTrf, "txt_percent").GetComponent<UILabel>().text					= percent;
			ProjectUtil.findObj(parentTrf, "txt_rank").GetComponent<UILabel>().text						= GetRankName( rank );
			ProjectUtil.findObj(parentTrf, "txt_rank").GetComponent<UILabel>().gradientTop				= colorTop;
			ProjectUtil.findObj(parentTrf, "txt_rank").GetComponent<UILabel>().gradientBottom			= colorBottom;
		}


		// 今期戦績
		//----------------------------
		long scoreNum							= mine.score;
		{
			// ポイント
			long scoreToNext					= 0;
			QuestPvpUserData.Rank nextRank					= QuestPvpUserData.Rank.D3;
			// At the highest rank there is no next value, so scoreToNext stays 0 and is shown as "
			// - Pt".
			if( ( int )rank + 1 < System.Enum.GetNames( typeof( QuestPvpUserData.Rank ) ).Length )
			{
				nextRank						= ( QuestPvpUserData.Rank )( ( int )rank + 1 );
				// Distance to the next rank's border, for example a border of 1500 with 1200
				// points gives "300Pt".
				scoreToNext						= pvpManager.getScoreRankBorder()[ nextRank ] - scoreNum;
			}

			content							= ProjectUtil.findObj(transform, "contents01");
			parentTrf						= content.transform;

			ProjectUtil.findObj(parentTrf, "num_point").GetComponent<UILabel>().text					= scoreNum.ToString() + "Pt";

			string	scoreToNextStr			= scoreToNext.ToString();
			// Zero or less shows a dash instead of a number.
			if( scoreToNext <= 0 )
			{
				scoreToNextStr				= " - ";
			}
			scoreToNextStr					+= "Pt";
			ProjectUtil.findObj(parentTrf, "num_next").GetComponent<UILabel>().text					= scoreToNextStr;
		}

		// 対戦結果
		{
			string	battleStr				= string.Empty;
			// With no battles the rate is "0%", which avoids dividing by zero.
			int		allCount				= mine.winCount + mine.loseCount;
			
			if( allCount > 0 )
			{
				// Integer division truncates, for example 2 wins and 1 loss gives 200 / 3 = 66, so
				// "66%(2勝1敗)".
				battleStr					= ( mine.winCount * 100 / allCount ).ToString() + "%";
			}
			else
			{
				battleStr					= "0%";
			}
			battleStr						+= "(";
			battleStr						= battleStr + mine.winCount.ToString() + "勝";
			battleStr						= battleStr + mine.loseCount.ToString() + "敗)";

			content							= ProjectUtil.findObj(transform, "contents02");
			parentTrf						= content.transform;

			ProjectUtil.findObj(parentTrf, "num_battle").GetComponent<UILabel>().text					= battleStr;
		}
		// 連勝数
		{
			content							= ProjectUtil.findObj(transform, "contents03");
			parentTrf						= content.transform;

			ProjectUtil.findObj(parentTrf, "num_win").GetComponent<UILabel>().text						= mine.connetWinCount.ToString() + "連勝中";
		}

		// 期間終了まで
		//----------------------------
		DateTime	nowTime					= TimeManager.Now;
		DateTime	endTime					= pvpManager.GetEndTime();
		TimeSpan	diffTime				= ( endTime - nowTime );

		// Each unit is truncated, and the largest unit above zero is used: 1 day 5 h gives "1日",
		// 23 h 59 m gives "23時間", 45 min gives "45分".
		int			dayInt					= ( int )( diffTime.TotalDays );
		int			hourInt					= ( int )( diffTime.TotalHours );
		int			minuteInt				= ( int )( diffTime.TotalMinutes );
		
		string		termStr					= "期間終了まであと";
		if( dayInt >  0 )
		{
			termStr						+= dayInt.ToString();
			termStr						+= @"日";
		}
		else if( hourInt >  0 )
		{
			termStr						+= hourInt.ToString();
			termStr						+= @"時間";
		}
		else
		{
			termStr						+= minuteInt.ToString();
			termStr						+= @"分";
		}

		ProjectUtil.findObj(transform, "num_term").GetComponent<UILabel>().text						= termStr;


		//----------------------------
		ProjectUtil.findObj(transform, "mark_preseason").gameObject.SetActive( pvpManager.isPreSeason() );

		// 勝敗数による表示切り替え
		int			rest					= pvpManager.penaltyNumBorder() - mine.winCount - mine.loseCount;
		// The quota notice shows only while plays are below the manager's border, for example a
		// border of 10 with 4 plays gives "残り6回".
		Transform	playWarningTrf			= ProjectUtil.findObj(transform, "weeknorma");
		playWarningTrf.gameObject.SetActive( rest > 0 );

		string		restStr			= "規定プレイ回数 残り";
		restStr						+= "[FF0000]";
		restStr						+= rest.ToString();
		restStr						+= "[-]";
		restStr						+= "回";
		ProjectUtil.findObj(playWarningTrf, "num_play").GetComponent<UILabel>().text				= restStr;

		// ランク変化前の情報の取り出し
		resultData				= pvpManager.getAndClearQuestPvpSeasonResult();
	}

	/// <summary>
	/// Sets the current tab, updates every toggle, and rebuilds the scroll view from the manager's
	/// list for that tab. A null or empty list shows the info label and feeds the scroll view an
	/// empty list.
	/// </summary>
	private void ChangeRankingDisp( QuestPvpUserData.ListType type )
	{
		nowType				= type;
		for( int i = 0; i < System.Enum.GetNames( typeof( QuestPvpUserData.ListType ) ).Length; i++ )
		{
			btnList[ i ].set( i == ( int )nowType );
		}

		// 一覧
		scrollCtrl.Clear();
		if( pvpManager.getRankingUserList()[ nowType ] != null && pvpManager.getRankingUserList()[ nowType ].Count > 0 )
		{
			scrollCtrl.SetData( pvpManager.getRankingUserList()[ nowType ], barTrf, this );

			scrollCtrl.CalcActiveObjNum();

			// Scrolls back to the first row, which happens only when the list has rows.
			scrollCtrl.SetPositionIndex( 0 );

			ProjectUtil.findObj(this.transform, "txt_info_ranking").gameObject.SetActive( false );
		}
		else
		{
			ProjectUtil.findObj(this.transform, "txt_info_ranking").gameObject.SetActive( true );
			scrollCtrl.SetData( new List<QuestPvpUserData>(), barTrf, this );

			scrollCtrl.CalcActiveObjNum();
		}
	}

	/// <summary>
	/// Returns true when the back key was used to close the mission-clear effect; otherwise it
	/// leaves the key to the caller.
	/// </summary>
	public bool CheckBackKey()
	{
		bool	result = false;

		// ミッション達成ウィンドウが表示されている
		if (mMissionClearAuth != null)
		{
			result = true;
			mMissionClearAuth.ClickClose();
		}

		return result;
	}

	/**
	 * 全ボタンの状態変更
	 */
	public void SetAllButtonEnable(bool _IsEnable)
	{
		// Null entries are skipped. mNowButtonEnable is updated only when the list exists, so
		// calls before Initialize change nothing.
		if (mUiButtonList != null)
		{
			foreach (UIButton _button in this.mUiButtonList)
			{
				if (_button != null)
				{
					_button.enabled = _IsEnable;
				}
			}
			// 押下状態の維持のために、押下状態を保持しておく。
			mNowButtonEnable = _IsEnable;
		}
	}
}
