/*
 * Runs a tower screen with three sub-windows: floor bonus info with three tabs, the list of
 * members who reached a floor, and a guild ranking. Initialize must run first: it finds each
 * sub-window under this object by child name, sets up its scroll view, adds toggles and click
 * handlers to the tabs and close buttons, then hides everything. Each button gets a
 * BsGUIButtonCommonParam whose id tells the shared handlers which tab or window was pressed.
 * SetBuffInfo, SetMemberInfo and UpdateRankingInfo fill the windows from guild data, and
 * SetActiveWindow shows or hides them. CheckBackKey lets a back key close whichever window is
 * open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// TowerWindowのコントローラ.
/// </summary>
public class BsGUITowerWindow : ProjectBehaviour
{
	public	static	int			LOAD_NUM_BACK		= 2;
	public	static	int			LOAD_NUM_FORWARD	= 4;
	/// <summary>
	/// Works out to 7 with the defaults; it is computed once when the class is initialised, so
	/// later changes to the two fields above do not change it.
	/// </summary>
	public	static	int			LOAD_NUM			= LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;
	
	/// <summary>
	/// Values double as indices into windowTrf and as close-button ids, and their order sets the
	/// close priority in CheckBackKey.
	/// </summary>
	public	enum	WINDOW_TYPE
	{
		BUFF = 0,
		MEMBER,
		RANKING,
	}

	/// <summary>
	/// Values double as indices into tabList and as tab-button ids.
	/// </summary>
	public	enum	BUFF_TYPE
	{
		PLAY = 0,			// ボーナス情報
		GUILD_UP,			// ギルドレベルアップ
		HERO_CONDITION,		// 英雄条件
	}
	
	private	BsPhaseManager		phaseManager		= null;					// フェーズ管理
																				// UI
	private	Transform[]			windowTrf;										// ウィンドウとか
	private	int					windowNum;										// ウィンドウ数
		
	private	FitsScrollView		buffScrollCtrl;									// ステイタスアップスクロールビュー
	private	FitsScrollView		memberScrollCtrl;								// 進行メンバースクロールビュー
	private	NGUIToggle[]		tabList;										// タブリスト
	/// <summary>
	/// Tab currently shown; TabButton ignores clicks on this tab.
	/// </summary>
	private	BUFF_TYPE			nowBuffType;

	/// <summary>
	/// Ranking scroll view; UpdateRankingInfo treats a non-zero row count as already built.
	/// </summary>
	BsTowerRankingScrollView scrollCtrl;
																				
	/**
	 * 初期化
	 */
	override public void Initialize()
	{

	}

	public	void Initialize(  Camera inCamera
							, BsPhaseManager inPhaseManager
							 )
	{
		phaseManager		= inPhaseManager;
		
		// One slot per WINDOW_TYPE value, 3 here, so adding an enum value also needs a matching
		// case below.
		windowNum				= Enum.GetNames(typeof(WINDOW_TYPE)).Length;
		windowTrf				= new Transform[ windowNum ];
		
		// UI
		for( int i = 0; i < windowNum; i++ )
		{
			BsGUIButtonCommonParam param;
			switch( (WINDOW_TYPE)i )
			{
			case WINDOW_TYPE.BUFF: 
				windowTrf[i]				= base.transform.Find("Window_TowerInfo");
				GameObject pStatusScrollObj = ProjectUtil.findObj(windowTrf[i], "ScrollView").gameObject;
				GameObject pStatusBar		= ProjectUtil.findObj(windowTrf[i], "Scroll_Bar").gameObject;
				buffScrollCtrl				= pStatusScrollObj.GetComponent< FitsScrollView >();
				buffScrollCtrl.enabled = true;
				buffScrollCtrl.Initialize(inCamera, pStatusBar.GetComponent<UIScrollBar>());
				buffScrollCtrl.SetActive(false);

				// Components are added rather than fetched, so each call of Initialize adds
				// another toggle and click handler to the same tab objects.
				tabList					= new NGUIToggle[Enum.GetNames(typeof(BUFF_TYPE)).Length];
				tabList[(int)BUFF_TYPE.HERO_CONDITION]	=				 ProjectUtil.findObj(windowTrf[i], "Tabbtn_tableinfo").gameObject.AddComponent<NGUIToggle>();
				tabList[(int)BUFF_TYPE.GUILD_UP]		=				 ProjectUtil.findObj(windowTrf[i], "Tabbtn_guild").gameObject.AddComponent<NGUIToggle>();
				tabList[(int)BUFF_TYPE.PLAY]			=				 ProjectUtil.findObj(windowTrf[i], "Tabbtn_clearbonus").gameObject.AddComponent<NGUIToggle>();
				tabList[(int)BUFF_TYPE.HERO_CONDITION].gameObject.AddComponent< NGUIOnClick >().add( TabButton );
				tabList[(int)BUFF_TYPE.GUILD_UP].gameObject.AddComponent< NGUIOnClick >().add( TabButton );
				tabList[(int)BUFF_TYPE.PLAY].gameObject.AddComponent< NGUIOnClick >().add( TabButton );
				
				// The id holds the BUFF_TYPE so TabButton can tell which tab was clicked.
				int buffType				= (int)BUFF_TYPE.HERO_CONDITION;
				param		= tabList[buffType].gameObject.AddComponent<BsGUIButtonCommonParam>();
				param.id 					= buffType;

				buffType					= (int)BUFF_TYPE.GUILD_UP;
				param		= tabList[buffType].gameObject.AddComponent<BsGUIButtonCommonParam>();
				param.id 					= buffType;
				
				buffType					= (int)BUFF_TYPE.PLAY;
				param		= tabList[buffType].gameObject.AddComponent<BsGUIButtonCommonParam>();
				param.id 					= buffType;
				
				// Matches the tab that SetBuffInfo selects at its end.
				nowBuffType					= BUFF_TYPE.PLAY;
				break;
			case WINDOW_TYPE.MEMBER: 
				windowTrf[i]				= base.transform.Find("Window_TowerMember");
				GameObject pMemberScrollObj	= ProjectUtil.findObj(windowTrf[i], "ScrollView").gameObject;
				GameObject pMemberBar		= ProjectUtil.findObj(windowTrf[i], "Scroll_Bar").gameObject;
				memberScrollCtrl			= pMemberScrollObj.GetComponent< FitsScrollView >();
				memberScrollCtrl.enabled = true;
				memberScrollCtrl.Initialize(inCamera, pMemberBar.GetComponent<UIScrollBar>());
				memberScrollCtrl.SetActive(false);
				break;
			case WINDOW_TYPE.RANKING:
				windowTrf[i] = base.transform.Find("Window_Ranking");
				scrollCtrl = windowTrf[i].Find("ScrollView").GetComponent<BsTowerRankingScrollView>();
				scrollCtrl.enabled = true;
				scrollCtrl.Initialize(inCamera, windowTrf[i].Find("Scroll_Bar").GetComponent<UIScrollBar>() );
				break;
			default:
				windowTrf[i]				= null;
				break;
			}

			// Every window has its own close button, all routed to CloseButton.
			ProjectUtil.findObj(windowTrf[i], "Btn_close").gameObject.AddComponent< NGUIOnClick >().add( CloseButton );
			
			param							= ProjectUtil.findObj(windowTrf[i], "Btn_close").gameObject.AddComponent<BsGUIButtonCommonParam>();
			// The id holds the window index for CloseButton; each window is then hidden with
			// isSound false, so setup plays no close sound.
			param.id 						= i;
			// ウィンドウを閉じる
			SetActiveWindow( (WINDOW_TYPE)i, false, false );
		}
		
		// 初期状態は消しておく
		SetActive(false);
	}
	/**
	 * アップデート
	 */
	public void ProjectUpdate()
	{

	}
	
	// ウィンドウ表示中フラグ
	public	bool	isWindowActive()
	{
		// Stops at the first open window; with no windows, or none open, it returns false.
		bool	ret = false;
		for( int i = 0; i < windowNum; i++ )
		{
			ret = isWindowActive( (WINDOW_TYPE)i);
			if( ret )
			{
				break;
			}
		}
		return( ret );
	}
	
	// ウィンドウ表示中フラグ
	private	bool	isWindowActive(WINDOW_TYPE typ)
	{
		// activeInHierarchy is false while this root object is inactive, even if the window's own
		// flag is on.
		return( windowTrf[(int)typ].gameObject.activeInHierarchy );
	}
	
	// =============================================
	
	// 閉じる
	public	void	CloseButton( GameObject obj )
	{
		int num = obj.GetComponent< BsGUIButtonCommonParam >().id;
		
		// A click on a window that is already hidden does nothing, so the close sound is not
		// repeated.
		if( !isWindowActive((WINDOW_TYPE)num) ){ return; }
		
		SetActiveWindow( (WINDOW_TYPE)num, false, true );
		SoundManager.Play("srb_se_click");
	}
	
	// ボタン
	public	void	TabButton( GameObject obj )
	{
		int num = obj.GetComponent< BsGUIButtonCommonParam >().id;
		
		// Clicking the current tab neither redraws nor plays a sound.
		if( nowBuffType == (BUFF_TYPE)num ){ return; }

		SetActiveBuff( (BUFF_TYPE)num );
		SoundManager.Play("srb_se_click");
	}


	/// 一連の処理をまとめたアクティブの更新用
	public	void	SetActive(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}
	
	/// ウィンドウの表示・非表示
	public	virtual	void	SetActiveWindow( WINDOW_TYPE inType, bool isActive, bool isSound = true )
	{
		int num = (int)inType;
		
		// A null slot is skipped, so nothing happens and no sound plays.
		if( windowTrf[num] != null )
		{
			windowTrf[num].gameObject.SetActive( isActive );
			
			if( isSound )
			{
				if( isActive )
				{
					SoundManager.Play("srb_se_dialog_disp");
				}
				else
				{
					SoundManager.Play("srb_se_dialog_close");
				}
			}
			
			// Scroll views are reset to the first item each time they open. RANKING has no case
			// here; UpdateRankingInfo resets its scroll position.
			switch( inType )
			{
			case WINDOW_TYPE.BUFF: 
				buffScrollCtrl.SetActive( isActive );
				if( isActive == true )
				{
					buffScrollCtrl.SetPositionIndex(0);
				}
				break;
			case WINDOW_TYPE.MEMBER: 
				memberScrollCtrl.SetActive( isActive );
				if( isActive == true )
				{
					memberScrollCtrl.SetPositionIndex(0);
				}
				break;
			}
		}
	}
	
	// ボタン
	public	virtual	void	SetActiveBuff( BUFF_TYPE inType )
	{
		// Exactly one of the three panels and its matching toggle are turned on.
		nowBuffType			= inType;
		
		bool isPlayInfo		= inType == BUFF_TYPE.PLAY;
		bool isGuildInfo	= inType == BUFF_TYPE.GUILD_UP;	
		bool isTableInfo	= inType == BUFF_TYPE.HERO_CONDITION;
		
		Transform trf		= windowTrf[0];
		ProjectUtil.findObj(trf, "TableInfo").gameObject.SetActive	( isTableInfo );
		ProjectUtil.findObj(trf, "Guild").gameObject.SetActive		( isGuildInfo );
		ProjectUtil.findObj(trf, "ClearBonus").gameObject.SetActive	( isPlayInfo );
		
		tabList[(int)BUFF_TYPE.HERO_CONDITION].set( isTableInfo );
		tabList[(int)BUFF_TYPE.GUILD_UP].set( isGuildInfo );
		tabList[(int)BUFF_TYPE.PLAY].set( isPlayInfo );
	}
	
	// ステイタスアップ表示情報設定
	public	void	SetBuffInfo(QuestData inQuest, GuildTowerInfo.FloorInfo inFloor)
	{
		Transform trf					= windowTrf[0];
		GuildBasicManager pManager		= DataManager.getGuildBasicManager();
		// Bonus values for the given floor level; the clear bonus and both stat ratio sets below
		// come from it.
		GuildTowerUpParam pParam		= pManager.caclJoinGuildTowerUpParam( inFloor.hierarchyNum );
		
		ProjectUtil.findObj(trf, "txt_towername").GetComponent<UILabel>().text	= GuildTowerConfig.getHierarchyName( inFloor.hierarchyNum );
		
		// プレイヤー情報
		Transform trfClearBonus		= ProjectUtil.findObj(trf, "ClearBonus");
		trfClearBonus.Find("num_clear").GetComponent<UILabel>().text	= inFloor.gfcn.ToString();
		// Stored in thousandths, e.g. 1500 is shown as "1.5".
		trfClearBonus.Find("num_bonus").GetComponent<UILabel>().text	= ((float)pParam.clearBonus / 1000f).ToString();		// 倍率
		
		// スクロールビュー
		// プレイヤー表示情報生成
		buffScrollCtrl.Clear();		
		foreach( KeyValuePair<string, int> info in inFloor.clearPickupMember )
		{
			// A value of 1 or less is skipped; the label shows one less, so a value of 3 reads
			// "2回".
			if (info.Value <= 1) continue;	//	登頂回促が1回より上の時だけ表示する
			// Ids that are not current guild members are skipped.
			if (pManager.getJoinGuildMember( info.Key ) == null) continue;

			GameObject		obj		= AssetUtil.InstantiateAssetBundle("GuildTower_List_player");
			
			obj.transform.Find("txt_username").GetComponent<UILabel>().text	= pManager.getJoinGuildMember( info.Key ).userName;
			obj.transform.Find("num_time").GetComponent<UILabel>().text		= (info.Value - 1).ToString() + "回";
			// Marks the row belonging to the local user.
			obj.transform.Find("mark_you").gameObject.SetActive				( info.Key == DataManager.GetUserData().friendId );
			
			buffScrollCtrl.Add(obj);
		}

		// ギルド強化
		GuildTowerUpParam.Ratio pRatio	= pParam.facilityModClearBonus;
		trf								= ProjectUtil.findObj(windowTrf[0], "Guild");
		// Ratios are in tenths of a percent, e.g. 125 becomes "＋12.5%".
		ProjectUtil.findObj(trf, "num_statusup_hp").GetComponent<UILabel>().text		= "＋" + ((float)pRatio.hp / 10f).ToString("f1") + "%";		// HP
		ProjectUtil.findObj(trf, "num_statusup_atk").GetComponent<UILabel>().text		= "＋" + ((float)pRatio.physicsAttack / 10f).ToString("f1") + "%";		// 攻撃力
		ProjectUtil.findObj(trf, "num_statusup_guard").GetComponent<UILabel>().text		= "＋" + ((float)pRatio.physicsDefence / 10f).ToString("f1") + "%";		// 防御力
		ProjectUtil.findObj(trf, "num_statusup_m_atk").GetComponent<UILabel>().text		= "＋" + ((float)pRatio.magicAttack / 10f).ToString("f1") + "%";		// 魔法力
		ProjectUtil.findObj(trf, "num_statusup_m_guard").GetComponent<UILabel>().text	= "＋" + ((float)pRatio.magicDefence / 10f).ToString("f1") + "%";		// 魔法防御
		ProjectUtil.findObj(trf, "num_bonus").GetComponent<UILabel>().text				= ((float)pParam.clearBonus / 1000f).ToString();						// 倍率

		// ギルド魔法陣
		pRatio	= pParam.roundTable;
		trf		= ProjectUtil.findObj( windowTrf[0], "TableInfo" );
		
		Transform bar_top		= ProjectUtil.findObj( trf, "tableinfo_top" );		
		if(bar_top != null)
		{			
			// num counts positive stats in the fixed order HP, physical attack, magic attack,
			// physical defence, magic defence, and only the first three fill slots 01 to 03 ("D2"
			// turns 1 into "01"). For example, hp 0, physicsAttack 50, magicAttack 0,
			// physicsDefence 30, magicDefence 20 gives 物理 ＋5.0%, 物防 ＋3.0% and 魔防 ＋2.0%.
			int num = 0;
			if( pRatio.hp > 0 )
			{
				num ++;
				if( num <= 3)
				{
					ProjectUtil.findObj(trf, "txt_status" + num.ToString("D2")).GetComponent<UILabel>().text	= "HP";		// HP
					ProjectUtil.findObj(trf, "num_statusup" + num.ToString("D2")).GetComponent<UILabel>().text	= "＋" + ((float)pRatio.hp / 10f).ToString("f1") + "%";		// HP
				}
			}
			
			if( pRatio.physicsAttack > 0 )
			{
				num ++;
				if( num <= 3)
				{
					ProjectUtil.findObj(trf, "txt_status" + num.ToString("D2")).GetComponent<UILabel>().text	= "物理";
					ProjectUtil.findObj(trf, "num_statusup" + num.ToString("D2")).GetComponent<UILabel>().text	= "＋" + ((float)pRatio.physicsAttack / 10f).ToString("f1") + "%";		// 攻撃力
				}
			}
			
			if( pRatio.magicAttack > 0 )
			{
				num ++;
				if( num <= 3)
				{
					ProjectUtil.findObj(trf, "txt_status" + num.ToString("D2")).GetComponent<UILabel>().text	= "魔法";
					ProjectUtil.findObj(trf, "num_statusup" + num.ToString("D2")).GetComponent<UILabel>().text	= "＋" + ((float)pRatio.magicAttack / 10f).ToString("f1") + "%";
				}
			}			
			
			if( pRatio.physicsDefence > 0 )
			{
				num ++;
				if( num <= 3)
				{
					ProjectUtil.findObj(trf, "txt_status" + num.ToString("D2")).GetComponent<UILabel>().text	= "物防";
					ProjectUtil.findObj(trf, "num_statusup" + num.ToString("D2")).GetComponent<UILabel>().text	= "＋" + ((float)pRatio.physicsDefence / 10f).ToString("f1") + "%";		// 防御力
				}
			}
			
			if( pRatio.magicDefence > 0 )
			{
				num ++;
				if( num <= 3)
				{
					ProjectUtil.findObj(trf, "txt_status" + num.ToString("D2")).GetComponent<UILabel>().text	= "魔防";
					ProjectUtil.findObj(trf, "num_statusup" + num.ToString("D2")).GetComponent<UILabel>().text	= "＋" + ((float)pRatio.magicDefence / 10f).ToString("f1") + "%";		// 魔法防御力
				}
			}
			
			// Slots past num are hidden; num can go above 3, which leaves all three slots shown.
			ProjectUtil.findObj(trf,"txt_status01").gameObject.SetActive(num > 0);
			ProjectUtil.findObj(trf,"num_statusup01").gameObject.SetActive(num > 0);
			ProjectUtil.findObj(trf,"txt_status02").gameObject.SetActive(num > 1);
			ProjectUtil.findObj(trf,"num_statusup02").gameObject.SetActive(num > 1);
			ProjectUtil.findObj(trf,"txt_status03").gameObject.SetActive(num > 2);
			ProjectUtil.findObj(trf,"num_statusup03").gameObject.SetActive(num > 2);
						
			
			GuildRoundTable pTable	= pManager.getJoinGuildBaseData().mineInfo.guildRoundTable;
			int total				= pTable.tableComplete.Count;
			int sealNum				= 0;

			float tableAngle		= 0.0f;
			// One equal slice per table entry, e.g. 6 entries gives 60 degrees. An empty table
			// gives 0, so there is no division by zero.
			float angle				= ((total > 0)? (360.0f / (float)total) : (0.0f));

			GameObject bar_center	= ProjectUtil.findObj( trf, "tableinfo_center" ).gameObject;
			
			bar_center.GetComponent<UISprite>().spriteName = string.Empty;
			
			// The top marker is moved by its offset from the center before it serves as the
			// template for every ring piece.
			Vector3 offset	= bar_top.localPosition - bar_center.transform.localPosition;
			bar_top.localPosition = offset;
			
			int i = 0;
			foreach( List<string> list in pTable.tableComplete )
			{	
				// An entry counts as open only if its list is non-null and non-empty; sealNum
				// counts these.
				bool	isOpen	= false;
				if( list != null )
				{
					if( list.Count > 0 )
					{
						isOpen = true;
						sealNum++;						
					}
				}

				// 親
				Transform trfJ 						= new GameObject(i.ToString()).transform;
				trfJ.gameObject.layer				= bar_top.gameObject.layer;
				trfJ.SetParent( bar_center.transform, false );
				trfJ.localEulerAngles				= new Vector3(0.0f, 0.0f, -tableAngle);
				
				// 子の表示
				GameObject obj						= GameObject.Instantiate( bar_top.gameObject ) as GameObject;
				// Open entries use the active sprite and the others use the base sprite.
				obj.GetComponent<UISprite>().spriteName = ((isOpen)? "tableinfo_act_big" : "tableinfo_base");
				obj.SetActive						(true);
				obj.transform.localEulerAngles		= new Vector3(0.0f, 0.0f, tableAngle);
				
				ProjectUtil.SetLayer				( obj, trfJ.gameObject.layer );
				obj.transform.SetParent				( trfJ, false );

				tableAngle += angle;
			}
			
			// With the template gone, a later call finds no tableinfo_top and the null check skips
			// this whole section, so the ring is built once.
			GameObject.Destroy( bar_top.gameObject );
			
			
			// Shows open entries out of the table size, e.g. 3 open of 6 reads "3/6".
			ProjectUtil.GetComponentFromObj<UILabel>(trf, "num_open").text		= sealNum.ToString() + "/" + pTable.tableSize.ToString();
			ProjectUtil.findObj(trf,"txt_open").gameObject.SetActive( sealNum > 0 );
		}

		// 初期状態
		SetActiveBuff( BUFF_TYPE.PLAY );
	}
	
	// 進行メンバー表示情報設定
	public	void	SetMemberInfo( GuildTowerInfo.FloorInfo inFloor )
	{
		Transform trf					= windowTrf[1];
		GuildBasicManager	 pManager	= DataManager.getGuildBasicManager();
		
		GuildTowerUpParam pParam		= pManager.caclJoinGuildTowerUpParam( inFloor.hierarchyNum );
		
		ProjectUtil.findObj(trf, "txt_towername").GetComponent<UILabel>().text	= GuildTowerConfig.getHierarchyName( inFloor.hierarchyNum );
		
		// スクロールビュー
		// プレイヤー情報生成
		memberScrollCtrl.Clear();		
		// Only arrival members still found in the guild are listed. The time widgets are removed
		// from the shared row prefab because this list shows names only.
		foreach( string userId in inFloor.arrivalMemberList )
		{
			if( pManager.getJoinGuildMember( userId ) == null ){ continue; }
			GameObject		obj		= AssetUtil.InstantiateAssetBundle("GuildTower_List_player");
			obj.transform.Find("txt_username").GetComponent<UILabel>().text	= pManager.getJoinGuildMember( userId ).userName;
			obj.transform.Find("mark_you").gameObject.SetActive				( userId == DataManager.GetUserData().friendId );
			GameObject.Destroy(obj.transform.Find("txt_label").gameObject);
			GameObject.Destroy(obj.transform.Find("timebase").gameObject);
			GameObject.Destroy(obj.transform.Find("num_time").gameObject);
			
			memberScrollCtrl.Add(obj);
		}
	}

	public void UpdateRankingInfo()
	{
		// Once rows exist, later calls only scroll back to the top and keep the data from the
		// first build.
		if (scrollCtrl.GetObjNum() > 0)
		{
			scrollCtrl.SetPositionIndex(0);
			return;
		}
		Transform trf = windowTrf[(int)WINDOW_TYPE.RANKING];

		GuildBasicManager pManager = DataManager.getGuildBasicManager();
		GuildTowerInfo pGuildTowerInfo = pManager.getGuildTowerInfo();

		List<BsTowerRankingScrollView.RankingInfo> lisRanking = new List<BsTowerRankingScrollView.RankingInfo>();
		// Floors are read from the last index to the first, and floors with no arrivals are
		// skipped. Each floor's members are sorted by ascending towerSortIndex and appended, so a
		// later floor's whole group comes before an earlier one's.
		for (int i = pGuildTowerInfo.floorInfoList.Count - 1; i >= 0; i--)
		{
			if (pGuildTowerInfo.GetFloorInfo(i).arrivalMemberList.Count == 0)
			{
				continue;
			}

			int hierarchyNum = pGuildTowerInfo.GetFloorInfo(i).hierarchyNum;

			List<BsTowerRankingScrollView.RankingInfo> rankingList = new List<BsTowerRankingScrollView.RankingInfo>();
			foreach (string id in pGuildTowerInfo.GetFloorInfo(i).arrivalMemberList)
			{
				BsTowerRankingScrollView.RankingInfo info = new BsTowerRankingScrollView.RankingInfo();
				info.hierarchyNum = hierarchyNum;
				// Ids with no matching guild member are dropped.
				if (pManager.getJoinGuildMember(id) != null)
				{
					info.info = pManager.getJoinGuildMember(id);
					rankingList.Add(info);
				}
			}
			rankingList.Sort((BsTowerRankingScrollView.RankingInfo a, BsTowerRankingScrollView.RankingInfo b) =>
			{
				return a.info.guildData.towerSortIndex.CompareTo(b.info.guildData.towerSortIndex);
			});
			lisRanking.AddRange(rankingList);
		}

		// Builds one row with a card icon and a user title on the CmnWindow layer. It is hidden,
		// moved to (-1000, -1000) and handed to the scroll view together with the ranking data.
		Transform cellRoot = AssetUtil.InstantiateAssetBundle("GuildTower_Ranking_UserBar").transform;


		Transform card = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform).transform;
		card.localScale = Vector3.one;
		ProjectUtil.SetLayer(card.gameObject, LayerMask.NameToLayer("CmnWindow"));
		ProjectUtil.findObj(card, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(card, "fnt_get");
		ProjectUtil.destroyObj(card, "gacha_info");
		card.gameObject.name = "Card_Icon";
		card.SetParent(cellRoot.Find("icon_chara"), false);

		Transform userTitle = AssetUtil.InstantiateAssetBundle("UserTitle").transform;
		ProjectUtil.SetLayer(userTitle.gameObject, LayerMask.NameToLayer("CmnWindow"));
		userTitle.gameObject.name = "UserTitle";
		userTitle.SetParent(cellRoot.Find("UserTitle"), false);

		cellRoot.gameObject.SetActive(false);
		cellRoot.position = new Vector3(-1000, -1000);

		scrollCtrl.SetData(lisRanking, cellRoot);
		scrollCtrl.CalcActiveObjNum();
		scrollCtrl.SetPositionIndex(0);
		scrollCtrl.SetColliActive(true);

		// The info text shows only when there are no ranking rows.
		ProjectUtil.findObj(trf, "txt_info").gameObject.SetActive(lisRanking.Count == 0);


	}

	/// <summary>
	/// Closes only the first open window, in BUFF, MEMBER, RANKING order, with its close sound.
	/// Returns true if a window was closed.
	/// </summary>
	public	bool	CheckBackKey()
	{
		bool	ret = false;
		
		if( isWindowActive( WINDOW_TYPE.BUFF ) )
		{
			ret = true;
			SetActiveWindow( WINDOW_TYPE.BUFF, false );
		}
		else
		if( isWindowActive( WINDOW_TYPE.MEMBER ) )
		{
			ret = true;
			SetActiveWindow( WINDOW_TYPE.MEMBER, false );
		}
		else
		if (isWindowActive(WINDOW_TYPE.RANKING))
		{
			ret = true;
			SetActiveWindow(WINDOW_TYPE.RANKING, false);
		}

		return( ret );
	}
}
