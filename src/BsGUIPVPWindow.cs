/*
 * Drives the four PvP pop-up windows that sit under one root: the opponent's party, the reward
 * item list, the season result and the skill setting. Initialize(Camera, BsPhaseManager) must run
 * before anything else. It finds each window by child name, builds card icons from asset bundles,
 * wires the buttons and leaves every window hidden. SetActiveWindow opens and closes windows. An
 * animated close only raises a flag in isOutAnim, and ProjectUpdate, which must be called every
 * frame, hides that window once its Animation stops playing. The Set…Data methods fill the labels
 * and sprites of a window, reading it from windowTrf by the enum's integer value.
 */
using UnityEngine;
using System.Collections.Generic;

/********************************************/
/// <summary>
/// PVPで使用するウィンドウ
/// </summary>
public class BsGUIPVPWindow : ProjectBehaviour
{
    /// <summary>
    /// The values double as indexes into windowTrf, anim and isOutAnim, and Initialize switches on
    /// each value from 0 to the name count, so the values must stay contiguous from 0 and each
    /// needs its own case there.
    /// </summary>
    public enum WINDOW_PVP
    {
        DECK = 0,   // 相手のパーティ情報
        ITEM_LIST,  // アイテムリスト画面
        RISULT,     // 結果
        SETTING,    // ミコボーの技設定
    }
	/// <summary>
	/// The values index scrollCtrl, scrollBar and itemBtnList, and are also stored as the int id on
	/// each tab button so ItemListTabButton can cast them back.
	/// </summary>
	public enum ITEM_TYPE
	{
		RANKING = 0,	// ランキングアイテム
		RANK,			// ランクアイテム
		RANK_UP,		// 昇格アイテム
	}
    private BsPhaseManager phaseManager;
    private QuestPvpManager pvpManager;
    /// <summary>
    /// One entry per WINDOW_PVP value, so windowTrf[0] is DECK, [2] is RISULT and [3] is SETTING;
    /// the data setters rely on these fixed indexes.
    /// </summary>
    private Transform[] windowTrf = null;
    private Animation[] anim = null;
	private BsPVPRewardScrollView[] scrollCtrl = null;
	private UIScrollBar[] scrollBar = null;
	private NGUIToggle[] itemBtnList = null;
	private Transform rankingItemListTrf = null;
	private Transform rankingItemPartsTrf = null;
	private Transform itemRankUpTrf = null;
	private Transform cardIconTrf = null;

    /// <summary>
    /// True means an animated close was requested; the window stays visible until ProjectUpdate
    /// sees its Animation has stopped.
    /// </summary>
    private bool[] isOutAnim = null;
    private int windowNum = 0;
    /// <summary>
    /// Set by SetDeckData and handed to the phase manager when the player confirms the party in
    /// DecideDeck.
    /// </summary>
    private string friendId;
	/// <summary>
	/// The reward tab currently shown; Initialize sets it to RANKING and SetRewardData re-applies
	/// it, so the chosen tab survives a data refresh.
	/// </summary>
	private ITEM_TYPE itemType;
	private QuestPvpRewardPack rewardData;
	/// <summary>
	/// Icon in the party window; its info stays null until SetDeckData assigns the opponent's
	/// medium data.
	/// </summary>
	private MikoCardIcon mikoIcon = null;
	/// <summary>
	/// Five icons, one per party slot icon_chara01 to icon_chara05, filled in order by SetDeckData.
	/// </summary>
	private List<CharCardIcon> charIconList = null;
	/// <summary>
	/// Icons in the setting window, filled by SetSettingData.
	/// </summary>
	private CharCardIcon charIconSetting = null;
	private MikoCardIcon mikoIconSetting = null;

    private ShareSocial shareSocial;
    /********************************************/
    // Use this for initialization
    public override void Initialize()
    {
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(Camera inCamera, BsPhaseManager inPhaseManager)
    {
        // Both managers are cached for DecideDeck, which writes the selected friend to the phase
        // manager and may ask the PvP manager for fresh info.
        phaseManager = inPhaseManager;
        pvpManager = DataManager.GetQuestPvpManager();

        // Counts the enum names, so with four values windowNum is 4 and all three per-window
        // arrays get four slots.
        windowNum = WINDOW_PVP.GetNames(typeof(WINDOW_PVP)).Length;

        windowTrf = new Transform[windowNum];
        anim = new Animation[windowNum];

        isOutAnim = new bool[windowNum];
		bool enableEnigma = DataManager.isEnableCollabByTime(TimeManager.Now);

        // Each pass finds one window, grabs its Animation and hides it, so every window starts
        // closed no matter how the prefab was saved.
        for ( int i=0; i<windowNum; ++i )
        {
            switch ((WINDOW_PVP)i)
            {
                case WINDOW_PVP.DECK:
                    {
                        windowTrf[i] = this.transform.Find("Window_UserParty");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

						// MIKOボー
						var mikoBtnObj = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", this.transform);
						// The freshly instantiated icon's scale is reset to one so the parent's
						// scale does not distort it.
						mikoBtnObj.transform.localScale = Vector3.one;
						ProjectUtil.SetLayer(mikoBtnObj, LayerMask.NameToLayer("CmnWindow"));

						// Strips the label, selection label and new-badge children that the party
						// view does not use.
						ProjectUtil.destroyObj(mikoBtnObj.transform, "Label");
						ProjectUtil.destroyObj(mikoBtnObj.transform, "Label_select");
					    ProjectUtil.destroyObj(mikoBtnObj.transform, "fnt_new");
						mikoBtnObj.name = "Card_Icon";

						mikoBtnObj.name = "Card_Icon";
						// Reparenting with worldPositionStays false keeps the icon's local layout
						// inside the MikoCardIcon slot.
						mikoBtnObj.transform.SetParent(ProjectUtil.findObj(this.transform, "MikoCardIcon"), false);
						mikoIcon = ProjectUtil.findObj(mikoBtnObj.transform, "Card").gameObject.AddComponent<MikoCardIcon>();
						mikoIcon.info = null;

						// Depths 5, 6 and 7 set the draw order of the info frame, title base and
						// title label so the text is drawn on top.
						ProjectUtil.findObj(windowTrf[i], "MikoCardInfo").GetComponent<UISprite>().depth = 5;
						ProjectUtil.findObj(windowTrf[i], "titlebase").GetComponent<UISprite>().depth = 6;
						ProjectUtil.findObj(windowTrf[i], "txt_label_mikocard").GetComponent<UILabel>().depth = 7;

						// キャラクターリスト
						Transform charCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform).transform;
						charCardIcon.localScale = Vector3.one;
						ProjectUtil.SetLayer(charCardIcon.gameObject, LayerMask.NameToLayer("CmnWindow"));
						// The CharCardIcon is added to the template's Card child once, so every
						// clone made below already carries it.
						ProjectUtil.findObj(charCardIcon, "Card").gameObject.AddComponent<CharCardIcon>();
						ProjectUtil.destroyObj(charCardIcon, "fnt_get");
						ProjectUtil.destroyObj(charCardIcon, "gacha_info");

						// カード化アニメーション
						charIconList = new List<CharCardIcon>();
						// The slots are found by name with two-digit numbering, so num 0 maps to
						// icon_chara01 and num 4 to icon_chara05.
						for ( int num=0; num<5; ++num )
						{
							Transform loadIcon = GameObject.Instantiate(charCardIcon.gameObject).transform;
							loadIcon.gameObject.name = "Card_Icon";
							loadIcon.SetParent(ProjectUtil.findObj(this.transform, "icon_chara" + (num+1).ToString("D2")), false);

							// GetComponent works here only because the template carried the
							// component added above.
							charIconList.Add(ProjectUtil.findObj(loadIcon, "Card").GetComponent<CharCardIcon>());
						}

						// ロードバグ防止？
						GameObject.Destroy(charCardIcon.gameObject);

                        // ボタン登録
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseDeck);
                        // The no button and the close button both close the party window without
                        // selecting it.
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "btn_no").GetComponent<UIButton>().onClick, CloseDeck);
                        // The yes button confirms the opponent and moves on to deck selection
                        // through DecideDeck.
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "btn_yes").GetComponent<UIButton>().onClick, DecideDeck);
                    }
                    break;
				case WINDOW_PVP.ITEM_LIST:
					{
                        windowTrf[i] = this.transform.Find("Window_ScoreItemAll");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);
						Transform rightTrf = ProjectUtil.findObj(windowTrf[i], "Right");

						// Each array has one slot per ITEM_TYPE, three in all, indexed by the enum
						// cast to int.
						scrollCtrl = new BsPVPRewardScrollView[ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length];
						scrollBar = new UIScrollBar[ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length];

						// ランキングアイテム
						scrollBar[(int)ITEM_TYPE.RANKING] = ProjectUtil.findObj(rightTrf, "Scroll_Bar_Ranking").GetComponent<UIScrollBar>();
						scrollCtrl[(int)ITEM_TYPE.RANKING] = ProjectUtil.findObj(rightTrf, "ScrollView_Ranking").GetComponent<BsPVPRewardScrollView>();
						// The scroll view is enabled and initialised with the camera and its
						// scroll bar, then hidden until UpdateRewardData shows the selected tab.
						scrollCtrl[(int)ITEM_TYPE.RANKING].enabled = true;
						scrollCtrl[(int)ITEM_TYPE.RANKING].Initialize(inCamera, scrollBar[(int)ITEM_TYPE.RANKING]);
						scrollCtrl[(int)ITEM_TYPE.RANKING].SetActive(false);

						// クラスアイテム
						scrollBar[(int)ITEM_TYPE.RANK] = ProjectUtil.findObj(rightTrf, "Scroll_Bar_Class").GetComponent<UIScrollBar>();
						scrollCtrl[(int)ITEM_TYPE.RANK] = ProjectUtil.findObj(rightTrf, "ScrollView_Class").GetComponent<BsPVPRewardScrollView>();
						scrollCtrl[(int)ITEM_TYPE.RANK].enabled = true;
						scrollCtrl[(int)ITEM_TYPE.RANK].Initialize(inCamera, scrollBar[(int)ITEM_TYPE.RANK]);
						scrollCtrl[(int)ITEM_TYPE.RANK].SetActive(false);

						// 昇格アイテム
						scrollBar[(int)ITEM_TYPE.RANK_UP] = ProjectUtil.findObj(rightTrf, "Scroll_Bar_ClassUp").GetComponent<UIScrollBar>();
						scrollCtrl[(int)ITEM_TYPE.RANK_UP] = ProjectUtil.findObj(rightTrf, "ScrollView_ClassUp").GetComponent<BsPVPRewardScrollView>();
						scrollCtrl[(int)ITEM_TYPE.RANK_UP].enabled = true;
						scrollCtrl[(int)ITEM_TYPE.RANK_UP].Initialize(inCamera, scrollBar[(int)ITEM_TYPE.RANK_UP]);
						scrollCtrl[(int)ITEM_TYPE.RANK_UP].SetActive(false);

						itemBtnList = new NGUIToggle[ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length];
						// The three tab toggles are searched from the whole root rather than from
						// the item list window, and NGUIToggle is added at runtime.
						itemBtnList[(int)ITEM_TYPE.RANKING] = ProjectUtil.findObj(this.transform, "Btn_rank").gameObject.AddComponent<NGUIToggle>();
						itemBtnList[(int)ITEM_TYPE.RANK] = ProjectUtil.findObj(this.transform, "Btn_scorerank").gameObject.AddComponent<NGUIToggle>();
						itemBtnList[(int)ITEM_TYPE.RANK_UP] = ProjectUtil.findObj(this.transform, "Btn_highscore").gameObject.AddComponent<NGUIToggle>();

						// Each tab gets a click handler and an id equal to its ITEM_TYPE index,
						// which is how ItemListTabButton knows which tab was pressed.
						for ( int num=0; num<ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length; ++num )
						{
							itemBtnList[num].gameObject.AddComponent<NGUIOnClick>().add(ItemListTabButton);
							itemBtnList[num].gameObject.AddComponent<BsGUIButtonCommonParam>().id = num;
						}

						// ボタン登録
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseItemList);

						// ランキング用ボタン
						rankingItemListTrf = AssetUtil.InstantiateAssetBundle("PvPItem_List_RankingItem", null).transform;
						// The row templates are parented under the root with worldPositionStays
						// false.
						rankingItemListTrf.SetParent(this.transform, false);

						//ランキングパーツテキスト用ひな形
						rankingItemPartsTrf = AssetUtil.InstantiateAssetBundle("PvPItem_List_RankingItem_Item", null).transform;
						rankingItemPartsTrf.SetParent(this.transform, false);

						// ランク昇格ボタン
						itemRankUpTrf = AssetUtil.InstantiateAssetBundle("PvPItem_List_ClassUpItem", null).transform;
						itemRankUpTrf.SetParent(this.transform, false);

						rankingItemListTrf.gameObject.SetActive(false);
						// The templates stay inactive and are parked far off screen; SetRewardData
						// hands them to the scroll views as prototypes for list rows.
						rankingItemListTrf.position = new Vector3(-1000, -1000);
						rankingItemPartsTrf.gameObject.SetActive(false);
						rankingItemPartsTrf.position = new Vector3(-1000, -1000);

						itemRankUpTrf.gameObject.SetActive(false);
						itemRankUpTrf.position = new Vector3(-1000, -1000);

						// The ranking tab is the one shown first.
						itemType = ITEM_TYPE.RANKING;
					}
					break;
                case WINDOW_PVP.RISULT:
                    {
                        windowTrf[i] = this.transform.Find("Window_NewSeason");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

						// SNSボタンの表示制御
						ProjectUtil.findObj(windowTrf[i].transform, "Btn_sns").gameObject.SetActive(true);
						// ShareSocial is attached to the result window at runtime and is used by
						// ClickSNSShare.
						shareSocial = windowTrf[i].gameObject.AddComponent<ShareSocial>();

                        // ボタン登録
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "btn_ok").GetComponent<UIButton>().onClick, CloseRisult);
						// The OK button closes the result window with its animation; the SNS
						// button shares.
						EventDelegate.Add(ProjectUtil.findObj(windowTrf[i].transform, "Btn_sns").GetComponent<UIButton>().onClick, ClickSNSShare);
                    }
                    break;
				case WINDOW_PVP.SETTING:
					{
                        windowTrf[i] = this.transform.Find("Window_PvPSetting");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

						Transform heroSettingTrf = ProjectUtil.findObj(windowTrf[i], "HeroSetting");

						// 主
						Transform charCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform).transform;
						charCardIcon.localScale = Vector3.one;
						ProjectUtil.destroyObj(charCardIcon, "fnt_get");
						ProjectUtil.destroyObj(charCardIcon, "gacha_info");

						charCardIcon.name = "Card_Icon";

						// The hero's card icon is placed in the CardIcon slot of HeroSetting;
						// SetSettingData fills its info later.
						charCardIcon.SetParent(heroSettingTrf.Find("CardIcon"), false);
						charIconSetting = ProjectUtil.findObj(charCardIcon, "Card").gameObject.AddComponent<CharCardIcon>();
						charIconSetting.info = null;

						// 巫女
						var mikoBtnObj = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", this.transform);
						mikoBtnObj.transform.localScale = Vector3.one;

						ProjectUtil.destroyObj(mikoBtnObj.transform, "Label");
						ProjectUtil.destroyObj(mikoBtnObj.transform, "Label_select");
						ProjectUtil.destroyObj(mikoBtnObj.transform, "fnt_new");
                        // Unlike the party window copy, this medium icon also has its lock child
                        // removed.
                        ProjectUtil.destroyObj(mikoBtnObj.transform, "lock");
						mikoBtnObj.name = "Card_Icon";

						mikoBtnObj.name = "Card_Icon";
						mikoBtnObj.transform.SetParent(ProjectUtil.findObj(windowTrf[i], "MikoSetting").Find("MikoCardIcon"), false);
						mikoIconSetting = ProjectUtil.findObj(mikoBtnObj.transform, "Card").gameObject.AddComponent<MikoCardIcon>();
						mikoIconSetting.info = null;

						// ボタン
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_Close").GetComponent<UIButton>().onClick, CloseSetting);

					}
					break;
				default:
                    // Leaves both entries null; SetActiveWindow without animation and
                    // IsActiveWindow skip null transforms.
                    windowTrf[i] = null;
                    anim[i] = null;
					break;
            }

            // No window starts with a pending close.
            isOutAnim[i] = false;
        }

		// 仮アイコン読み込みバグ対策用
		this.transform.Find("Window_positoninfo").gameObject.SetActive(false);

		// Only the root is activated; every child window stays hidden until SetActiveWindow opens
		// it.
		SetActive(true);
    }

    /// <summary>
    /// 更新処理。閉じるアニメーションが終わったウィンドウを非表示にする。
    /// </summary>
    public void ProjectUpdate()
    {
        // Completes the deferred closes that SetActiveWindow set up; if it is not called, a window
        // closed with animation never hides.
        for ( int i=0; i<windowNum; ++i )
        {
            if ( isOutAnim[i]==true && anim[i]!=null )
            {
                if ( anim[i].isPlaying==false )
                {
                    // Passing isAnim false hides the window right away and clears its pending
                    // flag.
                    SetActiveWindow((WINDOW_PVP)i, false, false);
                    isOutAnim[i] = false;
                }
            }
        }
    }

    /// <summary>
    /// 表示フラグ
    /// </summary>
    private bool isWindowActive( WINDOW_PVP typ )
    {
        // A window counts as active only while it is visible in the hierarchy and not already
        // closing, so repeated clicks during a close do nothing.
        return windowTrf[(int)typ].gameObject.activeInHierarchy && isOutAnim[(int)typ]==false;
    }

    public void CloseDeck()
    {
        // Ignored unless the party window is open and not already closing; the same guard appears
        // in the other close handlers and in DecideDeck.
        if ( isWindowActive(WINDOW_PVP.DECK) == false ) { return; }
        SetActiveWindow(WINDOW_PVP.DECK, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void CloseItemList()
	{
        if ( isWindowActive(WINDOW_PVP.ITEM_LIST) == false ) { return; }
        SetActiveWindow(WINDOW_PVP.ITEM_LIST, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void CloseRisult()
	{
        if ( isWindowActive(WINDOW_PVP.RISULT) == false ) { return; }
        SetActiveWindow(WINDOW_PVP.RISULT, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void CloseSetting()
	{
		if ( isWindowActive(WINDOW_PVP.SETTING) == false ) { return; }
		SetActiveWindow(WINDOW_PVP.SETTING, false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void DecideDeck()
	{
        if ( isWindowActive(WINDOW_PVP.DECK) == false ) { return; }

		// Passes on the friend id stored by the most recent SetDeckData call.
		phaseManager.SelectedPVPFriendId = friendId;

		// 対象に合わせて最新の情報に更新
		if(phaseManager.Phase == BsConstans.BS_PHASE.PVP_TOP) {
			pvpManager.RquestUpdateInfo(false, true);
		}

		// Deck selection starts before the party window's animated close is requested, so the
		// window hides a frame or more later in ProjectUpdate.
		phaseManager.StartDeckSelect();
        SetActiveWindow(WINDOW_PVP.DECK, false);

        //パーティ選択ポップアップからここにきた場合にフラグを切り替える
        phaseManager.SetPvPSimulatedGameFlg(true);

		SoundManager.Play("srb_se_click", false, null, false);
	}

	private void ClickSNSShare()
	{
		shareSocial.ShareTwitter(ShareSocial.SELECT_SCENE.GACHA_RESULT, 0);
	}

	/**
	 * アイテムリストのボタンイベント
	 */
	public void ItemListTabButton( GameObject obj )
	{
		// Casts the button's stored id back to a tab; pressing the current tab returns early, with
		// no refresh and no sound.
		ITEM_TYPE type = (ITEM_TYPE)obj.GetComponent<BsGUIButtonCommonParam>().id;
		if(itemType == type) { return; }
		// 対象のリストを並べる
		UpdateRewardData(type);

		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void SetActive( bool isActive )
	{
		this.gameObject.SetActive(isActive);
	}

	public bool IsActiveWindow()
	{
		bool isActive = false;
		// Uses activeSelf, so a window that is mid-close still counts as open here even though
		// isWindowActive says it is not.
		foreach( Transform trf in windowTrf )
		{
			if(trf == null) { continue; }
			isActive |= trf.gameObject.activeSelf;
		}
		return isActive;
	}

    /// <summary>
    /// 対象のウィンドウを表示する
    /// </summary>
    public virtual void SetActiveWindow( WINDOW_PVP inType, bool isActive, bool isAnim = true )
    {
		// The item list and setting windows never animate, so opening and closing them is
		// immediate.
		if ( inType == WINDOW_PVP.ITEM_LIST ) { isAnim = false; }
		if ( inType == WINDOW_PVP.SETTING) { isAnim = false; }

        int num = (int)inType;
        // Clearing the flag first means that reopening a window during its close cancels the
        // pending hide.
        isOutAnim[num] = false;

        if ( isAnim == true )
        {
            if ( isActive == true )
            {
                // On open the window is activated and then plays its clip; only DECK and RISULT
                // have clips, so any other window is shown without one.
                windowTrf[num].gameObject.SetActive(true);

                switch ( inType )
                {
                    case WINDOW_PVP.DECK:
                        anim[num].Play("cmn_window_open_black");
                        break;
                    case WINDOW_PVP.RISULT:
                        anim[num].Play("Prove_ResultWindow");
                        break;
                    default:
						break;
                }
            }
            else
            {
                // An animated close plays no clip; it only marks the window. ProjectUpdate hides
                // it once the current animation, for example an unfinished open clip, stops
                // playing.
                isOutAnim[num] = true;
            }
        }
        else if ( windowTrf[num] != null )
        {
            // The non-animated path checks for null, so it also copes with the null entries left
            // by the default case.
            windowTrf[num].gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Closes at most one window, checking in the order DECK, ITEM_LIST, RISULT, SETTING, and
    /// returns true if one was closed; unlike the buttons, it plays no click sound.
    /// </summary>
    public bool CheckBackKey()
    {
        bool isEnable = false;

        if ( isWindowActive(WINDOW_PVP.DECK) == true )
        {
            isEnable = true;
            SetActiveWindow(WINDOW_PVP.DECK, false);
        }
		else if ( isWindowActive(WINDOW_PVP.ITEM_LIST) == true )
		{
			isEnable = true;
			SetActiveWindow(WINDOW_PVP.ITEM_LIST, false);
		}
        else if ( isWindowActive(WINDOW_PVP.RISULT) == true )
        {
            isEnable = true;
            SetActiveWindow(WINDOW_PVP.RISULT, false);
        }
		else if ( isWindowActive(WINDOW_PVP.SETTING) == true )
		{
			isEnable = true;
			SetActiveWindow(WINDOW_PVP.SETTING, false);
		}

        return isEnable;
    }

	// データをはめ込む
	public void SetDeckData(QuestPvpEnemyInfo data, string inFriendId, bool isRanking)
	{
		// Index 0 is the DECK window.
		Transform deckTrf = windowTrf[0];
		friendId = inFriendId;
		// The title is the opponent's name followed by the Japanese suffix meaning "'s party".
		ProjectUtil.findObj(deckTrf, "txt_title").GetComponent<UILabel>().text = data.name + "のパーティ";
		// Exactly one of the two sub-panels is shown: the ranking info when isRanking is true, the
		// friend-select panel otherwise.
		ProjectUtil.findObj(deckTrf, "window_rankinginfo").gameObject.SetActive(isRanking);
		ProjectUtil.findObj(deckTrf, "window_friendselect").gameObject.SetActive(!isRanking);

		// The medium's master data supplies the soul arts base, id and name, combined below with
		// the user's own soul arts level.
		PvpMediumData mediumData = ItemUtil.GetItemModel(data.userPvpMediumData.charaId) as PvpMediumData;
		mikoIcon.info = data.userPvpMediumData;
		ProjectUtil.findObj(deckTrf, "txt_position").GetComponent<UILabel>().text = TacticalForm.GetTacticalFormParam(data.userPvpMediumData.tacticalFormIndex).formName;

		// ミコ
		PvpMediumData.PvpSoulArts pvpSoulArts = new PvpMediumData.PvpSoulArts(
					mediumData.pvpSoulArts,
					mediumData.id,
					mediumData.charName,
					data.userPvpMediumData.soulArtsLevel);
		Transform mikoInfoTrf = ProjectUtil.findObj(deckTrf, "MikoSkillInfo");
		ProjectUtil.findObj(mikoInfoTrf, "txt_mikoarts").GetComponent<UILabel>().text = pvpSoulArts.actionName;
		// Always fills three ability labels; a slot past abilityList's length, or one whose item
		// is not an ItemPvpAbility, shows なし. For example, a one-entry list gives a name in slot
		// 01 and なし in slots 02 and 03.
		for( int r=0; r<3; ++r )
		{
			string name = "なし";
			if( r < data.userPvpMediumData.abilityList.Length )
			{
				ItemPvpAbility ability = ItemUtil.GetItemModel(data.userPvpMediumData.abilityList[r].id) as ItemPvpAbility;
				if(ability != null)
				{
					PvpMediumData.PvpAbility pvpAbility = new PvpMediumData.PvpAbility(ability.ability, data.userPvpMediumData.abilityList[r].level);
					name = pvpAbility.actionName;
				}
			}
			ProjectUtil.findObj(mikoInfoTrf, "txt_mikoskill"+(r+1).ToString("D2")).GetComponent<UILabel>().text = name;
		}

		// キャラクターデータ
		for( int r=0; r<5; ++r )
		{
			// 実データ作成
			CharBaseData baseData = ItemUtil.GetItemModel(data.charaDataList[r].charaId) as CharBaseData;
			// Reads charaDataList[0] to [4], so the list needs at least five entries; each
			// CharData is built with the player's city parameters from DataManager.
			CharData charData = new CharData(baseData, data.charaDataList[r], DataManager.mCityParam);

			// 表示
			charIconList[r].info = charData;

			// リーダーならスキル設定
			if(r == data.leaderIndex)
			{
				// Only the leader slot sets the leader skill name and text, so they keep old
				// values if leaderIndex is not between 0 and 4.
				ProjectUtil.findObj(deckTrf, "txt_leaderskill").GetComponent<UILabel>().text = charData.leaderSkillName;
				ProjectUtil.findObj(deckTrf, "txt_leaderskill_info").GetComponent<UILabel>().text = charData.leaderSkillText;

				// リーダーアイコン位置調整
				Transform markTrf = ProjectUtil.findObj(this.transform, "mark_leader");
				Vector3 pos = markTrf.localPosition;
				// Moves only the x of the leader mark onto the leader's icon slot; for example,
				// leaderIndex 2 aligns it with icon_chara03.
				pos.x = ProjectUtil.findObj(this.transform, "icon_chara" + (r+1).ToString("D2")).localPosition.x;
				markTrf.localPosition = pos;
			}
		}
	}

	// 報酬情報を送る
	public void SetRewardData(QuestPvpRewardPack inRewardData)
	{
		// Kept so every scroll view is built from the same reward pack.
		rewardData = inRewardData;
		for( int i=0; i<ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length; ++i )
		{
			Transform templete = null;
			Transform partsTrf = null;
			switch( (ITEM_TYPE)i )
			{
				case ITEM_TYPE.RANKING:
					// The ranking and rank tabs share one row template and one text-part template.
					templete = rankingItemListTrf;
					partsTrf = rankingItemPartsTrf;
					break;
				case ITEM_TYPE.RANK:
					templete = rankingItemListTrf;
					partsTrf = rankingItemPartsTrf;
					break;
				case ITEM_TYPE.RANK_UP:
					// The rank-up tab uses its own template and passes a null parts template.
					templete = itemRankUpTrf;
					break;
			}
			// Each list is cleared, refilled from the pack for its type and then has its active
			// row count recalculated, in that order.
			scrollCtrl[i].Clear();
			scrollCtrl[i].SetData(DataManager.GetQuestPvpManager(), rewardData, (ITEM_TYPE)i, templete, partsTrf);
			scrollCtrl[i].CalcActiveObjNum();
		}
		// Re-applies the current tab so only its list, bar and button state are visible after the
		// refill.
		UpdateRewardData(itemType);
	}

	// 報酬情報を更新する
	public void UpdateRewardData(ITEM_TYPE inType)
	{
		itemType = inType;
		// ボタン＆スクロール
		for( int i=0; i<ITEM_TYPE.GetNames(typeof(ITEM_TYPE)).Length; ++i )
		{
			// Exactly one index matches, so one toggle is on and one scroll view and bar are
			// visible; the other two are turned off.
			itemBtnList[i].set( (int)i == (int)itemType );
			scrollCtrl[i].SetActive( (int)i == (int)itemType );
			scrollBar[i].gameObject.SetActive( (int)i == (int)itemType );
		}
	}

	// 設定情報を送る
	public void SetSettingData(CharData inCharData, UserDeckPvp inDeck)
	{
		// Index 3 is the SETTING window; the hero half is filled first, then the same variables
		// are reset and reused for the medium half.
		Transform heroSettingTrf = ProjectUtil.findObj(windowTrf[3], "HeroSetting");
		GameObject skill = null;
		SoulArtsParameter[] soulArtsParam = null;

		charIconSetting.info = inCharData;

		// 主
		string actionName = "なし";
		// These defaults remain on screen when the skill object has no SoulArtsParameter
		// components.
		string actionText = "なし";
		string actionLv = "-";
		string actionCost = "-";
		string actionTex = string.Empty;
		string actionType = string.Empty;

		// GetComponents returns an empty array when nothing matches, so the Length check decides
		// whether the details are filled.
		skill = CharBattleUtil.GetSkill(inCharData.soulArts.actionObjectName);
		soulArtsParam = skill.GetComponents<SoulArtsParameter>();
		if(soulArtsParam != null && soulArtsParam.Length > 0)
		{
			actionName = inCharData.soulArts.actionName;
			actionTex = soulArtsParam[0].GetSkillIconName();
			actionLv = inCharData.userData.soulArtsLevel.ToString();
			actionCost = inCharData.soulArts.cost.ToString();
			// A cost of -1 is shown as ALL instead of a number.
			if(inCharData.soulArts.cost == -1)
			{
				actionCost = "ALL";
			}
			// The last non-empty type name wins unless one contains atack, which stops the scan.
			// Names buff then heal give heal; atack then heal give atack.
			for( int num=0; num<soulArtsParam.Length; ++num)
			{
				string typeName = soulArtsParam[num].GetSkillTypeName();
				if(string.IsNullOrEmpty(typeName)) { continue; }
				actionType = typeName;

				if(actionType.Contains("atack")) { break; }
			}
			// Keeps only the last five characters after a fixed prefix; for example, skill_atack
			// becomes icon_skillkind_atack. Names shorter than five characters are used as they
			// are.
			if(actionType.Length >= 5) { actionType = "icon_skillkind_" + actionType.Substring(actionType.Length-5); } 
			actionText = inCharData.soulArts.actionText;
			// The description is cut at the first blank line; for example, "A\n\nB" becomes "A".
			int cutLine = actionText.IndexOf("\n\n");
			if(cutLine >= 0)
			{
				actionText = actionText.Remove(cutLine);
			}
		}

		ProjectUtil.findObj(heroSettingTrf, "txt_soularts").GetComponent<UILabel>().text = actionName;
		ProjectUtil.findObj(heroSettingTrf, "icon_skill").GetComponent<UISprite>().spriteName = actionTex;
		ProjectUtil.findObj(heroSettingTrf, "SkillInfo").Find("num_lv").GetComponent<UILabel>().text = actionLv;
		ProjectUtil.findObj(heroSettingTrf, "num_cost").GetComponent<UILabel>().text = actionCost;
		ProjectUtil.GetComponentFromObj<UISprite>(heroSettingTrf, "mark_type").spriteName = actionType;
		
		ProjectUtil.findObj(heroSettingTrf, "txt_soularts_info").GetComponent<UILabel>().text = actionText;

		// 使用条件
		Transform condTrf = ProjectUtil.findObj(heroSettingTrf, "Condition");
		// The key goes into the condition label and the value into the timing label.
		KeyValuePair<string, string> sCond = inDeck.GetCharaSoulartsCondText();

		ProjectUtil.findObj(condTrf, "txt_condition").GetComponent<UILabel>().text = sCond.Key;
		ProjectUtil.findObj(condTrf, "txt_timing").GetComponent<UILabel>().text = sCond.Value;


		// 巫女
		actionName = "なし";
		actionText = "なし";
		actionLv = "-";
		actionCost = "-";
		actionTex = string.Empty;
		actionType = string.Empty;
		// From here on heroSettingTrf points at MikoSetting, and the same label names are looked
		// up under it.
		heroSettingTrf = ProjectUtil.findObj(windowTrf[3], "MikoSetting");

		// The deck's medium comes from the deck; its master data and the user's soul arts level
		// build the PvP soul arts shown below.
		UserPvpMediumData pvpMediumData = inDeck.getUserPvpMedium();
		PvpMediumData mediumBaseData = ItemUtil.GetItemModel(pvpMediumData.charaId) as PvpMediumData;
		PvpMediumData.PvpSoulArts pvpSoulArts = new PvpMediumData.PvpSoulArts(
					mediumBaseData.pvpSoulArts,
					mediumBaseData.id,
					mediumBaseData.charName,
					pvpMediumData.soulArtsLevel);

		skill = CharBattleUtil.GetSkill(pvpSoulArts.actionObjectName);
		soulArtsParam = skill.GetComponents<SoulArtsParameter>();
		// The medium icon is assigned even when the skill has no parameters, so only the text
		// fields fall back to defaults.
		mikoIconSetting.info = pvpMediumData;
		if(soulArtsParam != null && soulArtsParam.Length > 0)
		{
			actionName = pvpSoulArts.actionName;
			actionTex = soulArtsParam[0].GetSkillIconName();
			actionLv = pvpMediumData.soulArtsLevel.ToString();
			actionCost = pvpSoulArts.cost.ToString();
			if(pvpSoulArts.cost == -1)
			{
				actionCost = "ALL";
			}
			for( int num=0; num<soulArtsParam.Length; ++num)
			{
				string typeName = soulArtsParam[num].GetSkillTypeName();
				if(string.IsNullOrEmpty(typeName)) { continue; }
				actionType = typeName;

				if(actionType.Contains("atack")) { break; }
			}
			if(actionType.Length >= 5) { actionType = "icon_skillkind_" + actionType.Substring(actionType.Length-5); } 
			actionText = pvpSoulArts.actionText;
			int cutLine = actionText.IndexOf("\n\n");
			if(cutLine >= 0)
			{
				actionText = actionText.Remove(cutLine);
			}
		}

		ProjectUtil.findObj(heroSettingTrf, "txt_soularts").GetComponent<UILabel>().text = actionName;
		ProjectUtil.findObj(heroSettingTrf, "icon_skill").GetComponent<UISprite>().spriteName = actionTex;
		ProjectUtil.findObj(heroSettingTrf, "SkillInfo").Find("num_lv").GetComponent<UILabel>().text = actionLv;
		ProjectUtil.findObj(heroSettingTrf, "num_cost").GetComponent<UILabel>().text = actionCost;
		ProjectUtil.GetComponentFromObj<UISprite>(heroSettingTrf, "mark_type").spriteName = actionType;
		
		ProjectUtil.findObj(heroSettingTrf, "txt_soularts_info").GetComponent<UILabel>().text = actionText;
		
		// 使用条件
		condTrf = ProjectUtil.findObj(heroSettingTrf, "Condition");
		sCond = inDeck.GetMediumSoulartsCondText();

		ProjectUtil.findObj(condTrf, "txt_condition").GetComponent<UILabel>().text = sCond.Key;
		ProjectUtil.findObj(condTrf, "txt_timing").GetComponent<UILabel>().text = sCond.Value;
	}

	private void SetDisp(Transform grid, ItemData data)
	{
		// Builds one reward entry: a character reward gets a full card icon, and any other kind
		// gets a plain item icon.
		Transform itemTrf = AssetUtil.InstantiateAssetBundle("ItemIconInfo_Big").transform;
		if(data.GetKind() == ItemKind.CHARA)
		{
			// キャラアイコンだったら読み込む
			Transform charIconTrf = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform).transform;
			charIconTrf.localScale = Vector3.one;
			ProjectUtil.SetLayer(charIconTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
			charIconTrf.localPosition = Vector3.zero;
			ProjectUtil.findObj(charIconTrf, "Card").gameObject.AddComponent<CharCardIcon>();
			// Removes the level, limit-over, badge and gacha decorations so the reward card shows
			// only the character.
			ProjectUtil.destroyObj(charIconTrf, "wakeup");
			ProjectUtil.destroyObj(charIconTrf, "txt_lv");
			ProjectUtil.destroyObj(charIconTrf, "num_lv");
			ProjectUtil.destroyObj(charIconTrf, "Auth_Limitover_color");
			ProjectUtil.destroyObj(charIconTrf, "Auth_Limitover");
			ProjectUtil.destroyObj(charIconTrf, "fnt_get");
			ProjectUtil.destroyObj(charIconTrf, "gacha_info");
			ProjectUtil.destroyObj(charIconTrf, "mark_explus");
            charIconTrf.gameObject.SetActive(true);
			charIconTrf.transform.SetParent(itemTrf.Find("CardIcon"), false);

			// データをはめる
			CharBaseData charData = data.model as CharBaseData;

			// キャラカードパラメータ作る
			UserCharaData uCharaData = DataManager.GetUserCharadata(data.itemId);

			// 存在しなかったらとりあえず空いてるやつ入れておく
			if(uCharaData == null)
			{
				// A character the user does not own gets a placeholder record: level 1, no limit
				// over, six false promote flags and no promotions.
				uCharaData = new UserCharaData();
				uCharaData.charaId = data.itemId;
				uCharaData.level = 1; 
				uCharaData.limitOverNum = 0;
				uCharaData.promoteItem = new bool[6]; 
				uCharaData.promoteNum = 0; 
			}

			// A cleared CityRateParam is used here, whereas SetDeckData passes
			// DataManager.mCityParam.
			CityRateParam cityParam= new CityRateParam();
			cityParam.Clear();

			CharData CharData = new CharData(charData, uCharaData, cityParam);

			// The CharCardIcon was added at the start of this branch, so GetComponent finds it.
			ProjectUtil.findObj(charIconTrf.transform, "Card").GetComponent<CharCardIcon>().info = CharData;
		}
		else
		{
			ItemIcon.setItemIcon(itemTrf.Find("ItemIcon"), data.model);
		}

		UILabel label = itemTrf.Find("txt_itemname").GetComponent<UILabel>();
		label.text = data.model.GetItemName();

		label = itemTrf.Find("num_item").GetComponent<UILabel>();
		// The count is shown with a multiplication sign in front, so 3 becomes ×3.
		label.text = "×" + data.num.ToString();

		itemTrf.position = Vector3.zero;
		itemTrf.localScale = Vector3.one;
		itemTrf.gameObject.SetActive(true);
		// Parenting with worldPositionStays false places the entry in the grid by its local
		// settings.
		itemTrf.transform.SetParent(grid, false);
	}

	/// <summary>
	/// Builds a tier name plus a Roman numeral from the rank. The offsets 0, 3, 6, 9 and 12 assume
	/// the ranks are numbered from 0 in groups of three, for example C2 = 4 gives mark 3 - (4 - 3)
	/// = 2, so the name is シルバーⅡ.
	/// </summary>
	private string GetRankName(QuestPvpUserData.Rank rank)
	{
		string rankName = string.Empty;
		int mark = 0;
		switch( rank )
		{
			case QuestPvpUserData.Rank.D3:
			case QuestPvpUserData.Rank.D2:
			case QuestPvpUserData.Rank.D1:
				mark = 3 - (int)rank;
				rankName = "ブロンズ";
				break;

			case QuestPvpUserData.Rank.C3:
			case QuestPvpUserData.Rank.C2:
			case QuestPvpUserData.Rank.C1:
				mark = 3 - ((int)rank - 3);
				rankName = "シルバー";
				break;

			case QuestPvpUserData.Rank.B3:
			case QuestPvpUserData.Rank.B2:
			case QuestPvpUserData.Rank.B1:
				mark = 3 - ((int)rank - 6);
				rankName = "ゴールド";
				break;

			case QuestPvpUserData.Rank.A3:
			case QuestPvpUserData.Rank.A2:
			case QuestPvpUserData.Rank.A1:
				mark = 3 - ((int)rank - 9);
				rankName = "プラチナ";
				break;

			case QuestPvpUserData.Rank.S3:
			case QuestPvpUserData.Rank.S2:
			case QuestPvpUserData.Rank.S1:
				mark = 3 - ((int)rank - 12);
				rankName = "レジェンド";
				break;
		}

		// A mark outside 1 to 3 adds no numeral, and a rank outside the listed cases returns an
		// empty string.
		switch(mark)
		{
			case 1: rankName += "Ⅰ"; break;
			case 2: rankName += "Ⅱ"; break;
			case 3: rankName += "Ⅲ"; break;
		}
		return rankName;
	}

	// ランク報酬をセッティング
	public void SetResultData(QuestPvpSeasonResult rewardData)
	{
		// Index 2 is the RISULT window; a null result leaves the window unchanged.
		Transform resultTrf = windowTrf[2];
		if( rewardData != null )
		{
			// A positive resultOrder means the player placed in the ranking, so the badge and the
			// place label, suffixed with 位, are shown only then.
			ProjectUtil.findObj(resultTrf, "mark_top100").gameObject.SetActive(rewardData.resultOrder > 0);
			ProjectUtil.findObj(resultTrf, "num_number").gameObject.SetActive(rewardData.resultOrder > 0);
			ProjectUtil.findObj(resultTrf, "num_number").GetComponent<UILabel>().text = rewardData.resultOrder.ToString() + "位";

			QuestPvpUserData.Rank rank = rewardData.resultRank;
			string iconName = string.Empty;
			string numName = string.Empty;
			int marks = 0;
			Color topColor = Color.white;
			Color bottomColor = Color.white;
			// Uses the same mark arithmetic as GetRankName to pick the trophy sprite, a numeral
			// sprite such as trophy_num_02, and the gradient colours parsed from hex strings.
			switch( rank )
			{
				case QuestPvpUserData.Rank.D3:
				case QuestPvpUserData.Rank.D2:
				case QuestPvpUserData.Rank.D1:
					iconName = "Icon_trophy_bronze";
					marks = 3 - (int)rank;
					numName = "trophy_num_" + marks.ToString("D2");
					ColorUtility.TryParseHtmlString("#FFD39D", out topColor);
					ColorUtility.TryParseHtmlString("#68483C", out bottomColor);
					break;

				case QuestPvpUserData.Rank.C3:
				case QuestPvpUserData.Rank.C2:
				case QuestPvpUserData.Rank.C1:
					iconName = "Icon_trophy_silver";
					marks = 3 - ((int)rank - 3);
					numName = "trophy_num_" + marks.ToString("D2");
					ColorUtility.TryParseHtmlString("#FFFFFF", out topColor);
					ColorUtility.TryParseHtmlString("#B2B2B2", out bottomColor);
					break;

				case QuestPvpUserData.Rank.B3:
				case QuestPvpUserData.Rank.B2:
				case QuestPvpUserData.Rank.B1:
					iconName = "Icon_trophy_gold";
					marks = 3 - ((int)rank - 6);
					numName = "trophy_num_" + marks.ToString("D2");
					ColorUtility.TryParseHtmlString("#FFEF99", out topColor);
					ColorUtility.TryParseHtmlString("#FFD800", out bottomColor);
					break;

				case QuestPvpUserData.Rank.A3:
				case QuestPvpUserData.Rank.A2:
				case QuestPvpUserData.Rank.A1:
					iconName = "Icon_trophy_platinum";
					marks = 3 - ((int)rank - 9);
					numName = "trophy_num_" + marks.ToString("D2");
					ColorUtility.TryParseHtmlString("#FFFFFF", out topColor);
					ColorUtility.TryParseHtmlString("#5F9CFF", out bottomColor);
					break;

				case QuestPvpUserData.Rank.S3:
				case QuestPvpUserData.Rank.S2:
				case QuestPvpUserData.Rank.S1:
					iconName = "Icon_trophy_legend";
					marks = 3 - ((int)rank - 12);
					numName = "trophy_num_" + marks.ToString("D2");
					ColorUtility.TryParseHtmlString("#54E9FF", out topColor);
					ColorUtility.TryParseHtmlString("#FF72DE", out bottomColor);
					break;
			}
			// The trophy, numeral sprite, tier name and gradient are applied together so they
			// always match the same rank.
			ProjectUtil.findObj(resultTrf, "Icon_class").GetComponent<UISprite>().spriteName = iconName;
			ProjectUtil.findObj(resultTrf, "Icon_class").Find("fnt_class").GetComponent<UISprite>().spriteName = numName;
			ProjectUtil.findObj(resultTrf, "num_class").GetComponent<UILabel>().text = GetRankName(rank);
			ProjectUtil.findObj(resultTrf, "num_class").GetComponent<UILabel>().gradientTop = topColor;
			ProjectUtil.findObj(resultTrf, "num_class").GetComponent<UILabel>().gradientBottom = bottomColor;

			// ランキングがあるか
			if( rewardData.resultOrder > 0 )
			{
				// Ranked players get both reward lists and both sections shown; a null list simply
				// adds no entries.
				Transform gridTrf = ProjectUtil.findObj(resultTrf, "txt_label_item_ranking").Find("Grid");
				if (rewardData.rankingRewardList != null)
					foreach( var item in rewardData.rankingRewardList )
					{
						SetDisp(gridTrf, item);
					}

				gridTrf = ProjectUtil.findObj(resultTrf, "txt_label_item_class").Find("Grid");
				if (rewardData.rankRewardList != null)
					foreach ( var item in rewardData.rankRewardList )
					{
						SetDisp(gridTrf, item);
					}

				ProjectUtil.findObj(resultTrf, "txt_label_item_class").gameObject.SetActive(true);
				ProjectUtil.findObj(resultTrf, "txt_label_item_ranking").gameObject.SetActive(true);
			}
			else
			{
				// Unranked players get only the rank reward list, and the ranking section is
				// hidden.
				Transform gridTrf = ProjectUtil.findObj(resultTrf, "txt_label_item_class").Find("Grid");
				if (rewardData.rankRewardList != null)
					foreach( var item in rewardData.rankRewardList )
					{
						SetDisp(gridTrf, item);
					}

				ProjectUtil.findObj(resultTrf, "txt_label_item_class").gameObject.SetActive(true);
				ProjectUtil.findObj(resultTrf, "txt_label_item_ranking").gameObject.SetActive(false);
			}
		}
	}
}
