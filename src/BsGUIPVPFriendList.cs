/*
 * Lists PvP opponents from the friend and guild lists in a scroll view, with a tab for each list,
 * a sort key button and a sort direction button. SetActive(true) copies both lists from the PvP
 * manager, sorts them and refreshes the view. The tab and sort buttons switch lists or re-sort
 * them, then call DispUpdate to rebuild the scroll view. Picking an entry through ClickButton
 * requests that user's enemy info, and ProjectUpdate waits until the data manager is idle before
 * handing the result to the deck window. ProjectUpdate also locks scrolling while another window,
 * the menu or the hero info scene is in front.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUIPVPFriendList : ProjectBehaviour {
	
	/// <summary>
	/// Indexed by SORT_TYPE, so the entries must stay in the enum's order: POWER, RUNK, POINT.
	/// </summary>
	public static readonly string[] SORT_TEXT = {
		"総英霊力順",
		"ランク順",
		"獲得ポイント順",
	};
	
	// Use this for initialization
	public override void Initialize() {}

	private BsPhaseManager phaseManager;
	private QuestPvpManager pvpManager;
	private BsGUIPVPWindow pvpWindow;
	private BsPVPFriendScrollView scrollCtrl;

	/// <summary>
	/// Copies made in SetActive, so sorting reorders these and not the manager's lists. Both are
	/// null until the first activation, so sort and display calls need the window shown first.
	/// </summary>
	private List<QuestPvpUserData> friendList;
	private List<QuestPvpUserData> guildList;

	public void Initialize(
		Camera inCamera,
		BsPhaseManager inPhaseManager,
		BsGUIPVPWindow inPvpWindow
	)
	{
		phaseManager = inPhaseManager;
		pvpManager = DataManager.GetQuestPvpManager();
		pvpWindow = inPvpWindow;
		
		GameObject obj = ProjectUtil.findObj(transform, "ScrollView").gameObject;
		GameObject barObj = ProjectUtil.findObj(transform, "Scroll_Bar").gameObject;
		scrollCtrl = obj.GetComponent<BsPVPFriendScrollView>();
		scrollCtrl.enabled = true;
		
		scrollCtrl.Initialize(inCamera, barObj.GetComponent<UIScrollBar>());
		scrollCtrl.SetActive(false);

		// Kept inactive and far off screen at (-1000, -1000); DispUpdate passes it to the scroll
		// view together with the list.
		barTrf = AssetUtil.InstantiateAssetBundle("PvP_Btn_FriendBar").transform;

		Transform card = AssetUtil.InstantiateAssetBundle("Card_Icon", transform).transform;
		card.localScale = Vector3.one;
		ProjectUtil.SetLayer(card.gameObject, LayerMask.NameToLayer("CmnWindow"));
		
		//クラスをつける
		ProjectUtil.findObj(card, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(card, "fnt_get");
		ProjectUtil.destroyObj(card, "gacha_info");
		ProjectUtil.destroyObj(card, "mark_eventbonus");
		card.gameObject.name = "Card_Icon";
		
		// The card icon and the user title are nested under the bar's icon_chara and UserTitle
		// children.
		card.SetParent(barTrf.transform.Find ("icon_chara"), false);
		
		Transform user = AssetUtil.InstantiateAssetBundle("UserTitle", null).transform;
		ProjectUtil.SetLayer(user.gameObject, LayerMask.NameToLayer("CmnWindow"));
		user.gameObject.name = "UserTitle";
		user.SetParent(barTrf.transform.Find ("UserTitle"), false);
		
		
		barTrf.gameObject.SetActive(false);
		barTrf.position = new Vector3(-1000.0f, -1000.0f);
		
		isDetail = false;
		anim = GetComponent<Animation>();
		isOutAnim = false;
		
		nowType = BTN_TYPE.FRIEND;
		// Sized from the enum to give one toggle per tab, FRIEND at 0 and GUILD at 1. The button
		// ids set below equal these indices, so TypeButton can cast them back.
		btnList = new NGUIToggle[System.Enum.GetNames(typeof(BTN_TYPE)).Length];
		
		btnList[(int)BTN_TYPE.FRIEND] = ProjectUtil.findObj(transform, "Btn_Friend").gameObject.AddComponent<NGUIToggle>();
		btnList[(int)BTN_TYPE.GUILD] = ProjectUtil.findObj(transform, "Btn_Guild").gameObject.AddComponent<NGUIToggle>();
		for( int i = 0; i < System.Enum.GetNames(typeof(BTN_TYPE)).Length; i++ )
			btnList[i].set( i==(int)nowType );
		
		for( int i = 0; i < System.Enum.GetNames(typeof(BTN_TYPE)).Length; i++ )
		{
			btnList[i].gameObject.AddComponent<NGUIOnClick>().add(TypeButton);
			BsGUIButtonCommonParam param = btnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
			param.id = i;
		}
		
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_sort").GetComponent<UIButton>().onClick, SortTypeButton);
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_yaji").GetComponent<UIButton>().onClick, SortUpDownButton);
		EventDelegate.Add(ProjectUtil.findObj(transform, "Btn_playinfo").GetComponent<UIButton>().onClick, ClickPlayInfo);
		
		// The default order is POWER, descending.
		sortType = SORT_TYPE.POWER;
		isSortUp = false;
		
		isReq = false;
		friendId = null;
	}
	
	public void ProjectUpdate ()
	{
		if( isOutAnim && !anim.isPlaying )
		{
			SetActive(false, false);
			isOutAnim = false;
		}
		
		// While a request is pending, the scroll lock update is skipped. Once DataManager stops
		// updating, the fetched info opens the deck window and the request state is cleared.
		if (isReq)
		{
			if (DataManager.IsUpdating())
			{
				return;
			}
			
			pvpWindow.SetDeckData( pvpManager.getPvpEnemyInfo(friendId), friendId, false);
			pvpWindow.SetActiveWindow( BsGUIPVPWindow.WINDOW_PVP.DECK, true );
			isReq = false;
			friendId = null;
		}
		else
		{
			// Scrolling is locked when any one of the three is active.
			bool isLock = SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
			isLock |= pvpWindow.IsActiveWindow();
			isLock |= CmnMenu.GetInstance().isMenu ();
			
			scrollCtrl.IsLock = isLock;
		}
	}
	
	/// <summary>
	/// param.id is used as an index into whichever list the current tab shows, so it must follow
	/// the order DispUpdate gave the scroll view.
	/// </summary>
	public void ClickButton( GameObject obj )
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		
		List<QuestPvpUserData> targetList = (int) nowType == (int) BTN_TYPE.FRIEND ? friendList : guildList;
		isReq = true;
		
		friendId = targetList [param.id].baseData.friendId;
		pvpManager.RequestPvpEnemyInfo(friendId);
		
		SoundManager.Play("srb_se_click");
	}

	BTN_TYPE nowType;
	public void TypeButton( GameObject obj )
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		BTN_TYPE type = (BTN_TYPE)param.id;
		ChangeDisp( type );
		
		SoundManager.Play("srb_se_click");
	}
	
	SORT_TYPE sortType;
	bool isSortUp;
	public void SortTypeButton()
	{
		SORT_TYPE typeNext = sortType;
		
		// Moves to the next sort key and wraps to POWER after POINT, keeping the current
		// direction.
		typeNext++;
		if( (int)typeNext >= System.Enum.GetNames(typeof(SORT_TYPE)).Length )
			typeNext = SORT_TYPE.POWER;
		
		ChangeSort( typeNext, isSortUp );
		SoundManager.Play("srb_se_click");
	}
	
	public void SortUpDownButton()
	{
		// Flips only the direction; the sort key stays.
		bool isUp = !isSortUp;
		ChangeSort( sortType, isUp );
		SoundManager.Play("srb_se_click");
	}
	
	public void ClickPlayInfo()
	{
		CmnWindow.GetInstance().SetCmnWindowInfoOpen( true, CmnWindowInfoOpen.NOW_SCENE.PVP_FRIEND );
		SoundManager.Play("srb_se_click");
	}
	
	public void SetActive( bool isActive, bool isAnim = true )
	{
		isAnim = false;
		
		if( isAnim )
		{
			if( isActive ) {
				gameObject.SetActive(true);
				isOutAnim = false;
			}
			else {
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive(isActive);
		}
		
		scrollCtrl.SetActive(isActive);
		
		if( isActive )
		{
			// Both lists are recopied on each activation, so the view shows the manager's data as
			// of that moment. They are then sorted with the last chosen key and direction.
			friendList = new List<QuestPvpUserData> (pvpManager.getSimulateUserList () [QuestPvpUserData.ListType.FRIEND]);
			guildList = new List<QuestPvpUserData> (pvpManager.getSimulateUserList () [QuestPvpUserData.ListType.GUILD]);
			ChangeSort( sortType, isSortUp );
			scrollCtrl.SetPositionIndex( 0 );
		}
	}
	
	private void ChangeDisp( BTN_TYPE type )
	{
		
		nowType = type;
		for( int i = 0; i < System.Enum.GetNames(typeof(BTN_TYPE)).Length; i++ )
			btnList[i].set( i==(int)nowType );
		
		DispUpdate( nowType );
	}
	
	/// <summary>
	/// Orders by user level descending, breaking ties by scoreRank and then totalHeroPower, both
	/// descending. Comparing b to a is what gives the descending order.
	/// </summary>
	private int sortRunk( QuestPvpUserData a, QuestPvpUserData b )
	{
		int result = (b.baseData.userLevel).CompareTo(a.baseData.userLevel);
		if( result == 0 )
		{
			result = (b.scoreRank).CompareTo(a.scoreRank);
		}
		if( result == 0 )
		{
			result = (b.baseData.totalHeroPower).CompareTo(a.baseData.totalHeroPower);
		}
		
		return result;
	}
	
	private int sortRunkUp( QuestPvpUserData a, QuestPvpUserData b )
	{
		// Swapping the arguments reverses every key, giving ascending order with the same
		// tie-breaks.
		return sortRunk(b, a);
	}
	
	private int sortPower( QuestPvpUserData a, QuestPvpUserData b )
	{
		// Example: a power of 500 for a and 300 for b gives 300.CompareTo(500) = -1, so a sorts
		// first.
		int result = (b.baseData.totalHeroPower).CompareTo(a.baseData.totalHeroPower);
		if( result == 0 )
		{
			result = (b.scoreRank).CompareTo(a.scoreRank);
		}
		if( result == 0 )
		{
			result = (b.baseData.userLevel).CompareTo(a.baseData.userLevel);
		}
		
		return result;
	}
	
	private int sortPowerUp( QuestPvpUserData a, QuestPvpUserData b )
	{
		return sortPower(b, a);
	}
	
	private int sortPoint( QuestPvpUserData a, QuestPvpUserData b )
	{
		// The primary key is scoreRank, then totalHeroPower, then user level.
		int result = (b.scoreRank).CompareTo(a.scoreRank);
		if( result == 0 )
		{
			result = (b.baseData.totalHeroPower).CompareTo(a.baseData.totalHeroPower);
		}
		if( result == 0 )
		{
			result = (b.baseData.userLevel).CompareTo(a.baseData.userLevel);
		}
		
		return result;
	}
	
	private int sortPointUp( QuestPvpUserData a, QuestPvpUserData b )
	{
		return sortPoint(b, a);
	}
	
	
	/// <summary>
	/// Updates the sort label and the arrow images, then sorts both lists so a later tab switch
	/// needs no re-sort, and finally redraws the current tab.
	/// </summary>
	private void ChangeSort( SORT_TYPE type, bool isUp )
	{
		sortType = type;
		isSortUp = isUp;
		
		ProjectUtil.findObj(transform, "Btn_sort").Find ("Label").GetComponent<UILabel>().text = SORT_TEXT[(int)sortType];
		ProjectUtil.findObj(transform, "Btn_yaji").Find ("img_yaji_up").gameObject.SetActive( isSortUp );
		ProjectUtil.findObj(transform, "Btn_yaji").Find ("img_yaji_down").gameObject.SetActive( !isSortUp );

		switch(sortType)
		{
		case BsGUIPVPFriendList.SORT_TYPE.RUNK:
			if( isSortUp )
			{
				friendList.Sort ( sortRunkUp );
				guildList.Sort ( sortRunkUp );
			}
			else
			{
				friendList.Sort ( sortRunk );
				guildList.Sort ( sortRunk );
			}
			
			break;
		case BsGUIPVPFriendList.SORT_TYPE.POWER:
			if( isSortUp ) 
			{
				friendList.Sort ( sortPowerUp );
				guildList.Sort ( sortPowerUp );
			}
			else
			{
				friendList.Sort ( sortPower );
				guildList.Sort ( sortPower );
			}
			
			break;
		case BsGUIPVPFriendList.SORT_TYPE.POINT:
			if( isSortUp )
			{
				friendList.Sort ( sortPointUp );
				guildList.Sort ( sortPointUp );
			}
			else
			{
				friendList.Sort ( sortPoint );
				guildList.Sort ( sortPoint );
			}
			
			break;
		}
		
		DispUpdate( nowType );
	}
	
	public void DispUpdate( BTN_TYPE inType )
	{
		// Type 0 is FRIEND; any other value shows the guild list.
		List<QuestPvpUserData> targetList = (int) inType == 0 ? friendList : guildList;

		// The info text shows only when the chosen list is null or empty; the scroll view is
		// cleared and refilled in either case.
		ProjectUtil.findObj(transform, "txt_info").gameObject.SetActive(targetList==null || targetList.Count == 0);
		scrollCtrl.Clear();
		scrollCtrl.SetData( targetList, barTrf, this, sortType );
		scrollCtrl.CalcActiveObjNum();
		scrollCtrl.SetPositionIndex( 0 );
	}
	
	/// <summary>
	/// isReq marks a pending enemy info request for friendId; ProjectUpdate resets both once it
	/// uses the result.
	/// </summary>
	bool isReq;
	string friendId;


	public bool IsDetail {
		get { return isDetail; }
		set { isDetail = value; }
	}

	public enum SORT_TYPE {
		POWER = 0,
		RUNK,
		POINT,
	};

	private Transform barTrf;

	private NGUIToggle[] btnList;

	bool isDetail;

	private Animation anim;
	private bool isOutAnim;

	public enum BTN_TYPE {
		FRIEND = 0,
		GUILD,
	};
}
