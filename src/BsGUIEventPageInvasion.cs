/*
 * Drives the invasion event page: it shows the current boss (picture, name, attribute, rarity
 * stars, HP gauge, flavor text), the escaping boss status and countdown, item and bullet counts,
 * and the charge shot stack with its recovery timer. Buttons open the cannon, boss info, shop,
 * bell, play info and share windows. Initialize wires buttons and caches components once, and it
 * must run before SetActive(true). SetActive(true) fetches the invasion manager and requests fresh
 * boss data. ProjectUpdate then polls each frame: it waits for DataManager to stop updating,
 * refreshes the display, finishes the boss texture load, and plays the entry and cut-in animations
 * in that order.
 */
using UnityEngine;
using System;
using AEAuth3;

public class BsGUIEventPageInvasion : BsGUIEventPage
{

	public BsGUIEventPageInvasion() { }
	
	/// <summary>
	/// Assigned only in SetActive(true), yet ProjectUpdate, the click handlers and both display
	/// methods read it, so the page must be activated before any of them run.
	/// </summary>
	EventInvasionManager invasionManager;
	BsGUIEventWindowInvasion eventWindow;
	BsGUIBgAnime bgAnime;

	/// <summary>
	/// This class only ever sets the flag to true (in ClickGoShop); clearing it is left to whoever
	/// reads IsJumpRequest.
	/// </summary>
	bool isJumpRequest;
	public bool IsJumpRequest
	{
		get { return isJumpRequest; }
		set { isJumpRequest = value; }
	}

	/// <summary>
	/// Set by BossCallRequest; once DataManager finishes updating, ProjectUpdate turns it into
	/// isBOssEntry.
	/// </summary>
	bool isCallRequest;
	/// <summary>
	/// True while the bell confirmation window opened by ClickBell waits for a yes or no answer.
	/// </summary>
	bool isBellCheck;

	/// <summary>
	/// Texture state: bossTexPath is the asset bundle currently owned by this page, and bossStep
	/// stays TEX_LOADING until ProjectUpdate finds the bundle loaded and assigns it to bossTex.
	/// </summary>
	UITexture bossTex;
	string bossTexPath;
	BsGUIEventPage.STEP bossStep;

	/// <summary>
	/// Set when a called boss's data has arrived; the entry animation waits until bossStep reaches
	/// FINISH, so it never starts before the new picture is applied.
	/// </summary>
	bool isBOssEntry;

	/// <summary>
	/// Pending cut-in chosen by DispUpdateBoss; NOTHING means none is queued.
	/// </summary>
	EventInvasionManager.BossInfo.EscBossStatus cutinType;

	/// <summary>
	/// DispUpdateBoss writes FLAVOR_WAIT into flavorPos, replacing the label x position that
	/// Initialize stored there.
	/// </summary>
	readonly float FLAVOR_WAIT = 1.0f;
	readonly float FLAVOR_SPD = 3.0f;

	/// <summary>
	/// Set by SetActive(true) after requesting boss data; the first DispUpdate and DispUpdateBoss
	/// run only once this request has completed.
	/// </summary>
	bool isInRequest;

	/// <summary>
	/// clipIndication holds one instantiated clip per sign level: index 0 for SIGN_SMALL, 1 for
	/// SIGN_MIDDLE and 2 for SIGN_LARGE.
	/// </summary>
	AEAuth3.NGUIAEImage authIndication;
	AEAuth3.SourceClip[] clipIndication;

	/// <summary>
	/// Switches the boss picture to another asset bundle and updates the rarity display around it.
	/// The texture is not assigned here; ProjectUpdate assigns it once the bundle is loaded.
	/// </summary>
	void SetBossTex( string texPath )
	{
		// When the path is unchanged, the method returns before the rarity display below, so stars
		// are refreshed only when the image changes.
		if( bossTexPath == texPath ){ return; }
		// Releases the previously owned bundle before taking a new one, so the page never owns two
		// boss bundles at once.
		if( bossTexPath != null )
		{
			AssetUtil.UnloadAssetBundle( bossTexPath, AssetManager.OWNER.SceneBattleSelector, true );
			bossTexPath = null;
		}
		bossTexPath = texPath;
		bossTex.mainTexture = null;
		// A load is started only if the bundle is neither loaded nor already loading. Either way
		// bossStep becomes TEX_LOADING, so an already loaded bundle is picked up on the next
		// ProjectUpdate.
		if( AssetUtil.CheckAssetBundleLoaded( bossTexPath ) == false && AssetUtil.IsLoadingAssetBundle( bossTexPath ) == false )
		{
			AssetUtil.LoadAssetBundle( bossTexPath, AssetManager.OWNER.SceneBattleSelector, 3 );
		}
		bossStep = BsGUIEventPage.STEP.TEX_LOADING;

		// Rarity 2 shows star_01 and star_02. Rarity 4 or more hides the three star bases and
		// shows the boss logo and its effect instead.
		Transform trfStar = ProjectUtil.findObj( transform, "Rarity" );
		ProjectUtil.findObj( trfStar, "star_01" ).gameObject.SetActive( 1 <= invasionManager.bossInfo.rarity );
		ProjectUtil.findObj( trfStar, "star_02" ).gameObject.SetActive( 2 <= invasionManager.bossInfo.rarity );
		ProjectUtil.findObj( trfStar, "star_03" ).gameObject.SetActive( 3 <= invasionManager.bossInfo.rarity );

		ProjectUtil.findObj( transform, "star_base1" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( transform, "star_base2" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( transform, "star_base3" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( transform, "boss_rogo" ).gameObject.SetActive( 4 <= invasionManager.bossInfo.rarity );
		ProjectUtil.findObj( transform, "eff_boss_fre" ).gameObject.SetActive( 4 <= invasionManager.bossInfo.rarity );
	}

	/// <summary>
	/// Computed once in Initialize from the current time. It selects the collaboration labels,
	/// sprites and info window scene.
	/// </summary>
	bool isCollabo;
	ShareSocial shareSocial;

	/// <summary>
	/// One-time setup: binds every button to its handler and adds a ShareSocial component (calling
	/// this again would add another). It caches the texture, label and animation components and
	/// resets the request flags and boss state. It also instantiates three indication clips.
	/// </summary>
	public void Initialize( BsPhaseManager inPhaseManager
		, BsGUIEventWindowInvasion inEventWindow, BsGUIBgAnime inBgAnime )
	{
		base.Initialize( inPhaseManager );
		eventWindow = inEventWindow;
		bgAnime = inBgAnime;
		shareSocial = this.gameObject.AddComponent( typeof( ShareSocial ) ) as ShareSocial;

		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_shop" ).GetComponent<UIButton>().onClick, ClickGoShop );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_useitem" ).GetComponent<UIButton>().onClick, ClickBell );
		EventDelegate.Add( ProjectUtil.findObj( transform, "btn_info" ).GetComponent<UIButton>().onClick, ClickBossInfo );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_normalatk" ).GetComponent<UIButton>().onClick, ClickCannon );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_chargeatk" ).GetComponent<UIButton>().onClick, ClickChargeCannon );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_specialatk" ).GetComponent<UIButton>().onClick, ClickHiCannon );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_playinfo" ).GetComponent<UIButton>().onClick, ClickPlayInfo );

		isCollabo = DataManager.isEnableCollabByTime( TimeManager.Now ); 
		// The share button is hidden when either the app config or the event data disables
		// sharing; otherwise its click is bound to ClickSNS.
		if( DataManager.GetAppConfig().twitterEnableType == 0 || DataManager.GetEventData().twitterEnable<1)
			ProjectUtil.findObj( transform, "Btn_Twitter" ).gameObject.SetActive( false );
		else
			EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_Twitter" ).GetComponent<UIButton>().onClick, ClickSNS );

		bossTex = ProjectUtil.findObj( transform, "Img_Enemy" ).GetComponent<UITexture>();
		authIndication = ProjectUtil.findObj( transform, "Auth_Indication" ).GetComponent<AEAuth3.NGUIAEImage>();
		clipIndication = new AEAuth3.SourceClip[3];

		clipIndication[ 0 ] = Instantiate( AssetUtil.GetAssetBundle( "BattleSelector_EventInvasion_Indication_1" ) ) as AEAuth3.SourceClip;
		clipIndication[ 1 ] = Instantiate( AssetUtil.GetAssetBundle( "BattleSelector_EventInvasion_Indication_2" ) ) as AEAuth3.SourceClip;
		clipIndication[ 2 ] = Instantiate( AssetUtil.GetAssetBundle( "BattleSelector_EventInvasion_Indication_3" ) ) as AEAuth3.SourceClip;

		isBellCheck = false;
		isCallRequest = false;
		isInRequest = false;

		ProjectUtil.findObj( transform, "boss_rogo" ).GetComponent<UISprite>().spriteName = isCollabo ? "boss_rogo_corabo" : "boss_rogo";

		ProjectUtil.findObj( leftTrf, "txt_totalatack" ).GetComponent<UILabel>().text = isCollabo ? "総撃退数" : "総撃破数";
		ProjectUtil.findObj( leftTrf, "txt_nextboss" ).GetComponent<UILabel>().text = isCollabo ? "使徒の状態 :" : "ボスの状態 :";
		ProjectUtil.findObj( rightTrf, "item_ticket" ).GetComponent<UISprite>().spriteName = isCollabo ? "icon_cannonbooster_corabo" : "icon_cannonbooster";

		// Reset so that the first SetBossTex call treats any path as new and no entry or cut-in is
		// pending.
		bossTexPath = null;
		bossStep = BsGUIEventPage.STEP.FINISH;
		isBOssEntry = false;
		cutinType = EventInvasionManager.BossInfo.EscBossStatus.NOTHING;

		// Caches the flavor label together with its starting x position and font size.
		flavor = ProjectUtil.findObj( rightTrf, "txt_enemyinfo" ).GetComponent< UILabel >();
		flavorPos = flavor.transform.localPosition.x;
		fontSize = flavor.fontSize;
	}

	UILabel flavor;
	float flavorPos;
	float fontSize;

	/// <summary>
	/// Per-frame update. The blocks below run in a fixed order: info window, charge display,
	/// texture load, pending requests, entry animation, cut-in, bell answer. A boss that arrives in
	/// one frame can therefore start its entry animation in the same pass.
	/// </summary>
	public override void ProjectUpdate()
	{
		base.ProjectUpdate();

		DateTime nowTime = TimeManager.Now;

		// While no common window is open and the finish info has not been shown, opens the play
		// info window and asks the manager to record the display; the check repeats each frame
		// until isDispFinishBossInfo turns true.
		if( CmnWindow.GetInstance().isActive() == false )
		{
			if ( invasionManager.bossInfo.isDispFinishBossInfo == false )
			{
				if ( isCollabo )
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.INVASION_COLLABO );
				}
				else
				{
					CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.INVASION );
				}
				invasionManager.RequestDispEscBossInfo();
			}
		}

		Transform trfParts = ProjectUtil.findObj( rightTrf, "Btn_chargeatk" );
		// The charge button is enabled only while at least one charge is stacked.
		EventInvasionManager.CannonInfo.ChargeShotInfo chargeInfo = invasionManager.cannonInfo.GetChargeShotInfo( nowTime );
		trfParts.GetComponent<UIButton>().isEnabled = ( 0 < chargeInfo.stackNum );

		trfParts = ProjectUtil.findObj( rightTrf, "num_item_chage" );
		// At a full stack no recovery is pending, so the timer and its caption are hidden.
		if( chargeInfo.stackNum == chargeInfo.stackMaxNum )
		{
			trfParts.Find( "num_chargetime" ).gameObject.SetActive( false );
			trfParts.Find( "txt_chargetime" ).gameObject.SetActive( false );
		}
		else
		{
			trfParts.Find( "num_chargetime" ).gameObject.SetActive( true );
			trfParts.Find( "txt_chargetime" ).gameObject.SetActive( true );

			TimeSpan remine = ( chargeInfo.nextRecoveryTime - nowTime );
			// Only the Minutes and Seconds components are shown, so hours are dropped. For
			// example, 3 minutes 7 seconds left gives "03:07".
			string timeStr = remine.Minutes.ToString( "D2" ) + ":" + ( remine.Seconds % 60 ).ToString( "D2" );
			trfParts.Find( "num_chargetime" ).GetComponent<UILabel>().text = timeStr;
		}
		trfParts.Find( "num_bullet" ).GetComponent<UILabel>().text = chargeInfo.stackNum.ToString();

		// Whenever the common window reports BtnOK, its contents are reset with placeholder texts
		// and the yes/no button type.
		if (CmnWindow.GetInstance().BtnOK)
		{
			CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
		}

		switch( bossStep )
		{
		case STEP.TEX_LOADING:
			// Polls the bundle started by SetBossTex. A bundle that yields no Texture leaves the
			// picture empty, but the step still reaches FINISH.
			if( AssetUtil.CheckAssetBundleLoaded( bossTexPath ) )
			{
				UnityEngine.Object obj = AssetUtil.GetAssetBundle( bossTexPath );
				bossTex.mainTexture = (obj == null) ? null: obj as Texture;
				bossStep = BsGUIEventPage.STEP.FINISH;
			}
			break;
		default: break;
		}

		//ボス情報受信待ち
		if( isCallRequest && DataManager.IsUpdating() == false )
		{
			isBOssEntry = true;
			isCallRequest = false;
		}

		//初回ボス情報受信待ち
		if( isInRequest && DataManager.IsUpdating() == false )
		{
			DispUpdate();
			DispUpdateBoss();
			isInRequest = false;
		}

		//ボス出現記事取得待ち
		if( isBOssEntry && bossStep == BsGUIEventPage.STEP.FINISH )
		{
			eventWindow.IsBoss = (invasionManager.bossInfo.rarity == 4);
			eventWindow.StartAnime( BsGUIEventWindowInvasion.ANIME_RQUEST_TYPE.ENTRY, false, EventInvasionManager.BossInfo.EscBossStatus.INVALID );
			DispUpdate();
			DispUpdateBoss();
			isBOssEntry = false;
		}

		//カットイン通知アニメ
		if( cutinType != EventInvasionManager.BossInfo.EscBossStatus.NOTHING )
		{
			if( eventWindow.IsAnimation() == false )
			{
				//演出終わったら
				eventWindow.StartAnime( BsGUIEventWindowInvasion.ANIME_RQUEST_TYPE.CUTIN, false, cutinType );
				cutinType = EventInvasionManager.BossInfo.EscBossStatus.NOTHING;
			}
		}

		//鈴の使用
		if( isBellCheck )
		{
			if( CmnWindow.GetInstance().GetCmnWindowUseYesBtn() )
			{
				invasionManager.RequestUseBell();
				BossCallRequest();
				isBellCheck = false;
			}
			else if( CmnWindow.GetInstance().GetCmnWindowUseNoBtn() )
			{
				isBellCheck = false;
			}
		}
	}

	/// <summary>
	/// Each handler that checks animLeft ignores clicks while the left panel is still animating.
	/// </summary>
	public void ClickGoShop()
	{
		if( animLeft.isPlaying ){ return; }

		isJumpRequest = true;
		SoundManager.Play( "srb_se_click", false );
	}

	public void ClickBell()
	{
		if( animLeft.isPlaying ){ return; }

		// DispUpdate disables this button when the bell count is 0, so the window opens only while
		// a bell is owned.
		ItemData itemData = DataManager.GetUserItem( EventInvasionManager.MasterData.BellItemID );
		CmnWindow.GetInstance().SetCmnWindowUseOpen( true, itemData.itemId, itemData.num, 1
			, "ふしぎなすずを使う", "ふしぎなすずを使用して\n★3モンスターを呼び寄せますか？" );
		isBellCheck = true;
		SoundManager.Play( "srb_se_click", false );
	}

	public void ClickBossInfo()
	{
		if( animLeft.isPlaying ){ return; }

		// Copies the current boss fields into the event window and then opens its boss info panel.
		eventWindow.SetDataBossInfo( 
			invasionManager.bossInfo.maxHp
			, invasionManager.bossInfo.bossName
			, invasionManager.bossInfo.attribute
			, invasionManager.bossInfo.rarity
			, invasionManager.bossInfo.imageName
			, invasionManager.bossInfo.dropTicketMinNum
			, invasionManager.bossInfo.dropTicketMaxNum 
			, invasionManager.bossInfo.rewardItemList );
		eventWindow.SetActiveWindow( BsGUIEventWindowInvasion.WINDOW_INVASION.BOSS_INFO, true, true );
		SoundManager.Play( "srb_se_click", false );
	}

	public void ClickCannon()
	{
		if( animLeft.isPlaying ){ return; }

		// The three cannon handlers differ only in their last arguments. The normal shot passes no
		// item and false, the charge shot passes no item and true, and the special shot passes the
		// cannon item and false.
		eventWindow.IsBoss = ( invasionManager.bossInfo.rarity == 4 );
		eventWindow.SetDataCannon( invasionManager.bossInfo.nowHp, invasionManager.bossInfo.maxHp, null
			, invasionManager.bossInfo.bossName, invasionManager.bossInfo.imageName, false );
		eventWindow.SetActiveWindow( BsGUIEventWindowInvasion.WINDOW_INVASION.CANNON, true, true );
		SoundManager.Play( "srb_se_click", false );
	}

	public void ClickChargeCannon()
	{
		if( animLeft.isPlaying ){ return; }

		eventWindow.IsBoss = ( invasionManager.bossInfo.rarity == 4 );
		eventWindow.SetDataCannon( invasionManager.bossInfo.nowHp, invasionManager.bossInfo.maxHp, null
			, invasionManager.bossInfo.bossName, invasionManager.bossInfo.imageName, true );
		eventWindow.SetActiveWindow( BsGUIEventWindowInvasion.WINDOW_INVASION.CANNON, true, true );
		SoundManager.Play( "srb_se_click", false );
	}

	public void ClickHiCannon()
	{	
		if( animLeft.isPlaying ){ return; }

		eventWindow.IsBoss = ( invasionManager.bossInfo.rarity == 4 );
		eventWindow.SetDataCannon( invasionManager.bossInfo.nowHp, invasionManager.bossInfo.maxHp
			, DataManager.GetUserItem( EventInvasionManager.MasterData.CannonItemID )
			, invasionManager.bossInfo.bossName, invasionManager.bossInfo.imageName, false );
		eventWindow.SetActiveWindow( BsGUIEventWindowInvasion.WINDOW_INVASION.CANNON, true, true );
		SoundManager.Play( "srb_se_click", false );
	}

	/// <summary>
	/// Unlike the other handlers, this one does not wait for animLeft.
	/// </summary>
	public void ClickPlayInfo()
	{
		if ( isCollabo )
		{
			CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.INVASION_COLLABO );
		}
		else
		{
			CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.INVASION );
		}
		SoundManager.Play( "srb_se_click", false );
	}

	/// <summary>
	/// Shares with a fixed scene type and 0 as the second argument, whatever isCollabo is.
	/// </summary>
	public void ClickSNS ()
	{
		shareSocial.ShareTwitter( ShareSocial.SELECT_SCENE.EVENT_BERSERK, 0 );
	}

	/// <summary>
	/// Activation fetches the invasion manager, requests fresh boss data and fills in the title
	/// image and event period. Deactivation clears the picture and releases the owned bundle, so a
	/// later activation loads it again.
	/// </summary>
	public override void SetActive( bool isActive, bool isAnim = true )
	{
		base.SetActive( isActive, isAnim );
		eventWindow.SetActive( isActive );

		if( isActive )
		{
			invasionManager = DataManager.GetAllEventData().GetEventInvasionManager();
			eventWindow.InvasionManager = invasionManager;
			eventWindow.IsBoss = ( invasionManager.bossInfo.rarity == 4 );
			// The data request is sent first and isInRequest is then set, so ProjectUpdate redraws
			// only after DataManager stops updating.
			invasionManager.RequestUpdateEscBossInfo();
			isInRequest = true;
			SetTexWeb  (invasionManager.masterData.titleImage);

			// The period text combines the first half's start time with the latter half's end
			// time.
			string flavorStr = "開催期間：" + ProjectUtil.DateTime2Text( invasionManager.masterData.firstHalfStartTime );
			ProjectUtil.findObj( leftTrf, "txt_eventinfo_front" ).GetComponent<UILabel>().text = flavorStr;

			flavorStr = "～";
			flavorStr += ProjectUtil.DateTime2Text( invasionManager.masterData.lattertHalfEndTime );
			ProjectUtil.findObj( leftTrf, "txt_eventinfo_back" ).GetComponent<UILabel>().text = flavorStr;
		}
		else
		{
			// Setting bossStep to FINISH stops ProjectUpdate from polling a bundle that is being
			// unloaded.
			bossTex.mainTexture = null;
			bossStep = BsGUIEventPage.STEP.FINISH;
			if( bossTexPath != null )
			{
				AssetUtil.UnloadAssetBundle( bossTexPath, AssetManager.OWNER.SceneBattleSelector, true );
				bossTexPath = null;
			}
		}
	}

	/// <summary>
	/// Refreshes item counts and shot buttons; any item the user does not own counts as 0.
	/// </summary>
	public void DispUpdate()
	{
		Transform trfParts;
		Transform trfTop = ProjectUtil.findObj( rightTrf, "UseBtns" );

		ItemData itemData = DataManager.GetUserItem( EventInvasionManager.MasterData.BellItemID );
		int num = ( itemData != null ) ? itemData.num : 0;
		trfTop.Find( "num_itemown" ).GetComponent<UILabel>().text = "×" + num.ToString();
		trfTop.Find( "Btn_useitem" ).GetComponent<UIButton>().isEnabled = ( 0 < num );

		trfTop = ProjectUtil.findObj( leftTrf, "Ownitem" );
		itemData = DataManager.GetUserItem( EventInvasionManager.MasterData.TicketItemID );
		num = ( itemData != null ) ? itemData.num : 0;
		trfTop.Find( "num_own" ).GetComponent<UILabel>().text = num.ToString();

		trfParts = ProjectUtil.findObj( rightTrf, "Btn_specialatk" );
		itemData = DataManager.GetUserItem( EventInvasionManager.MasterData.CannonItemID );
		int cannonNum = ( itemData != null ) ? itemData.num : 0;
		trfParts.GetComponent<UIButton>().isEnabled = ( 0 < cannonNum );
		// The ratio is truncated for display, so 2.5 shows as "2".
		float rate = invasionManager.masterData.GetShotRatio( EventInvasionManager.ShotType.STRONG );
		trfParts.Find( "txt_bairitu" ).GetComponent<UILabel>().text = ( ( int )rate ).ToString();

		trfParts = ProjectUtil.findObj( rightTrf, "Btn_chargeatk" );
		rate = invasionManager.masterData.GetShotRatio( EventInvasionManager.ShotType.CHARGE );
		trfParts.Find( "txt_bairitu" ).GetComponent<UILabel>().text = ( ( int )rate ).ToString();

		Transform trfOwn = ProjectUtil.findObj( rightTrf, "top_base_userown" );
		ProjectUtil.findObj( trfOwn, "num_eventticket" ).GetComponent<UILabel>().text = "×" + cannonNum.ToString();

		trfOwn = ProjectUtil.findObj( trfOwn, "CannonOwn" );

		// BulletItemID and BulletAttribute are read as parallel lists by the same index. An
		// attribute other than red, green or blue updates no label.
		for ( int i = 0; i < EventInvasionManager.MasterData.BulletItemID.Count; i++ )
		{
			itemData = DataManager.GetUserItem( EventInvasionManager.MasterData.BulletItemID[i] );
			num = ( itemData != null ) ? itemData.num : 0;

			switch ( EventInvasionManager.MasterData.BulletAttribute[i] )
			{
				case CharController.ATTRIBUTE.RED:
					trfOwn.Find( "num_item_red" ).GetComponent<UILabel>().text = "×" + num.ToString();
					break;
				case CharController.ATTRIBUTE.GREEN:
					trfOwn.Find( "num_item_green" ).GetComponent<UILabel>().text = "×" + num.ToString();
					break;
				case CharController.ATTRIBUTE.BLUE:
					trfOwn.Find( "num_item_blue" ).GetComponent<UILabel>().text = "×" + num.ToString();
					break;
			}
		}
	}

	/// <summary>
	/// Redraws everything about the current boss and the escape status. When the status has
	/// changed, it also queues a cut-in and switches the background.
	/// </summary>
	public void DispUpdateBoss()
	{
		SetBossTex( invasionManager.bossInfo.imageName );

		Transform enemyInfo = ProjectUtil.findObj( rightTrf, "EnemyInfo" );

		Transform trfName = enemyInfo.Find( "txt_bossname" );
		trfName.GetComponent<UILabel>().text = invasionManager.bossInfo.bossName;

		switch( invasionManager.bossInfo.attribute )
		{
			case CharController.ATTRIBUTE.RED:
				trfName.Find( "img_attribute" ).GetComponent<UISprite>().spriteName = "icon_atr_r";
				break;
			case CharController.ATTRIBUTE.GREEN:
				trfName.Find( "img_attribute" ).GetComponent<UISprite>().spriteName = "icon_atr_g";
				break;
			case CharController.ATTRIBUTE.BLUE:
				trfName.Find( "img_attribute" ).GetComponent<UISprite>().spriteName = "icon_atr_b";
				break;
		}

		Transform trfStar = ProjectUtil.findObj( enemyInfo, "Rarity" );
		// These rarity objects are looked up under EnemyInfo's Rarity node. A star_0n shows when
		// rarity exceeds n-1, and the logo shows only at exactly 4.
		ProjectUtil.findObj( trfStar, "star_base1" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( trfStar, "star_base2" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( trfStar, "star_base3" ).gameObject.SetActive( invasionManager.bossInfo.rarity < 4 );
		ProjectUtil.findObj( trfStar, "boss_rogo" ).gameObject.SetActive( invasionManager.bossInfo.rarity == 4 );
		ProjectUtil.findObj( trfStar, "star_01" ).gameObject.SetActive( 0 < invasionManager.bossInfo.rarity );
		ProjectUtil.findObj( trfStar, "star_02" ).gameObject.SetActive( 1 < invasionManager.bossInfo.rarity );
		ProjectUtil.findObj( trfStar, "star_03" ).gameObject.SetActive( 2 < invasionManager.bossInfo.rarity );

		float hpRate = 0.0f;
		// With maxHp 1000 and nowHp 250 the gauge fills to 0.25. A maxHp of 0 or less leaves it
		// empty, and values outside 0 to 1 are clamped.
		if( 0 < invasionManager.bossInfo.maxHp )
		{
			hpRate = ( float )invasionManager.bossInfo.nowHp / ( float )invasionManager.bossInfo.maxHp;
			hpRate = Mathf.Clamp( hpRate, 0.0f, 1.0f );
		}
		enemyInfo.Find( "Enemyhp_gage" ).GetComponent<UISprite>().fillAmount = hpRate;

		flavor.text = invasionManager.bossInfo.bossFlavor;
		flavorPos = FLAVOR_WAIT;

		ProjectUtil.findObj( leftTrf, "num_totalatack" ).GetComponent<UILabel>().text = invasionManager.bossInfo.killNum.ToString();

		int restNum = invasionManager.bossInfo.restEscBossNum;
		// Nine icons show the remaining count, so restNum 3 shows bossicon1 to bossicon3; 9 or
		// more shows all of them.
		for( int i=0; i<9; i++ )
		{
			ProjectUtil.findObj( leftTrf, "bossicon"+(i+1).ToString() ).gameObject.SetActive( restNum > i );
		}

		EventInvasionManager.BossInfo.EscBossStatus status = invasionManager.bossInfo.escBossStatus;
		ProjectUtil.findObj( leftTrf, "boss_complete" ).gameObject.SetActive( status == EventInvasionManager.BossInfo.EscBossStatus.ANNIHILAE );
		string statusStr = string.Empty;
		switch( status )
		{
			case EventInvasionManager.BossInfo.EscBossStatus.NOTHING:
				statusStr = "次回襲来まで";
				DateTime nowTime = TimeManager.Now;
				// The countdown shows only the largest non-zero unit. One day and five hours gives
				// "1" plus the day suffix, while 50 minutes has TotalHours 0 and gives "50" plus
				// the minute suffix. Under a minute, or a time already passed, shows "--".
				TimeSpan remine = ( invasionManager.bossInfo.escBossNextSign - nowTime );
				int day = (int)remine.TotalDays;
				int hour = (int)remine.TotalHours;
				int min = (int)remine.TotalMinutes;

				if( 0 < day )
				{
					statusStr += day.ToString();
					statusStr += "日";
				}
				else if( 0 < hour )
				{
					statusStr += hour.ToString();
					statusStr += "時間";
				}
				else if( 0 < min )
				{
					statusStr += min.ToString();
					statusStr += "分";
				}
				else
				{
					statusStr += "--";
				}
				break;
			case EventInvasionManager.BossInfo.EscBossStatus.SIGN_ZERO:
				statusStr = "気配なし";
				break;
			case EventInvasionManager.BossInfo.EscBossStatus.SIGN_SMALL:
				statusStr = "気配を感じる";
				break;
			case EventInvasionManager.BossInfo.EscBossStatus.SIGN_MIDDLE:
				statusStr = "気配が強い";
				break;
			case EventInvasionManager.BossInfo.EscBossStatus.SIGN_LARGE:
				statusStr = "気配極大！";
				break;
			case EventInvasionManager.BossInfo.EscBossStatus.OCCURRENCE:
				statusStr = "出現中！";
				break;
			default:
				statusStr = string.Empty;
				break;
		}
		ProjectUtil.findObj( leftTrf, "num_nextboss" ).GetComponent<UILabel>().text = statusStr;

		// The cut-in and background change only when the manager reports a status change.
		// IsDispEffectByHappenedSign decides whether that status gets a cut-in.
		if( invasionManager.bossInfo.isChangeEscBossStatus )
		{
			if( invasionManager.bossInfo.IsDispEffectByHappenedSign( status ) )
			{
				cutinType = status;
			}
			else
			{
				cutinType = EventInvasionManager.BossInfo.EscBossStatus.NOTHING;
			}

			switch( status )
			{
				case EventInvasionManager.BossInfo.EscBossStatus.SIGN_SMALL:
					bgAnime.SetTexture( BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_02, false );
					break;
				case EventInvasionManager.BossInfo.EscBossStatus.SIGN_MIDDLE:
					bgAnime.SetTexture( BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_03, false );
					break;
				case EventInvasionManager.BossInfo.EscBossStatus.SIGN_LARGE:
				case EventInvasionManager.BossInfo.EscBossStatus.OCCURRENCE:
					bgAnime.SetTexture( BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_04, false );
					break;
				default:
					bgAnime.SetTexture( BsGUIBgAnime.TEXTURE_TYPE.EVENT_INVATION_01, false );
					break;
			}

		}

		// Each sign level plays its own clip over the same 0 to 5 span from the start; any other
		// status hides the indication.
		if( status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_SMALL )
		{
			authIndication.sourceClip = clipIndication[ 0 ];
			authIndication.gameObject.SetActive( true );
			authIndication.playInTime = 0.0f;
			authIndication.playOutTime = 5.0f;
			authIndication.playTime = 0.0f;
			authIndication.Play();
		}
		else if ( status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_MIDDLE )
		{
			authIndication.sourceClip = clipIndication[ 1 ];
			authIndication.gameObject.SetActive( true );
			authIndication.playInTime = 0.0f;
			authIndication.playOutTime = 5.0f;
			authIndication.playTime = 0.0f;
			authIndication.Play();
		}
		else if ( status == EventInvasionManager.BossInfo.EscBossStatus.SIGN_LARGE )
		{
			authIndication.sourceClip = clipIndication[ 2 ];
			authIndication.gameObject.SetActive( true );
			authIndication.playInTime = 0.0f;
			authIndication.playOutTime = 5.0f;
			authIndication.playTime = 0.0f;
			authIndication.Play();
		}
		else
		{
			authIndication.gameObject.SetActive( false );
		}

	}

	/// <summary>
	/// Starts waiting for a called boss and sets the event window's IsWaitBackKey flag;
	/// ProjectUpdate clears the wait when the data update ends.
	/// </summary>
	public	void BossCallRequest()
	{
		isCallRequest = true;
		eventWindow.IsWaitBackKey = true;
	}
}
