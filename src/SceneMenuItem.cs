/*
 * Runs an inventory screen as a per-frame state machine: it loads two asset bundles, builds the UI
 * from them, then in the LIVE step polls flags that button callbacks set and acts on them. Button
 * handlers mostly change shared fields (pageNo, nowTab, sellNum, mSellItem, the close flags),
 * while Update redraws the eight-slot page, keeps the sell counter and slider in step, hides
 * dialogs once their close animations end, and sends the sale in phases. mNowItemList is the list
 * that the page, the item card and the sell window all read from; tab handlers clear it and
 * UpdateNowList refills it for the chosen tab. Leaving the screen moves to SLEEP, and coming back
 * rebuilds the list before going LIVE again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneMenuItem : AbstractScene {
    /// <summary>
    /// Current step of the Update state machine; INIT and WAIT run once, then the scene alternates
    /// between LIVE and SLEEP.
    /// </summary>
    private STEP		mStep = STEP.INIT;
	/// <summary>
	/// Destination menu for leaving this scene; NextScene maps it to a scene type, and Update
	/// leaves LIVE once it is set.
	/// </summary>
	private CmnMenu.MENU mNext = CmnMenu.MENU.NONE;
	private GameObject	mScene = null;
	private GameObject	mGuiItem = null;
	private GameObject	mItemIcon = null;
    private Transform mWinItem = null;
    private Transform mInfo = null;
    private Transform mMenu = null;
    private Transform mTop = null;
    private Transform mAcsInfo = null;

    private Transform mTabItem = null;
    private Transform mTabAccessory = null;

    private Transform mItemTrans = null;
    private Transform mItemIconCard = null;

    private ItemData mNowSelectItemData = null;
    private List<ItemData> mNowItemList = new List<ItemData>();

    /// <summary>
    /// Row inside the sell window that holds the count buttons, the slider and the price label; it
    /// is found once in initAsset and reused every frame.
    /// </summary>
    private Transform itm = null;
    /// <summary>
    /// How many of the selected item to sell; kept between 1 and the owned count by the buttons and
    /// by the slider rounding in Update.
    /// </summary>
    private int sellNum = 1;

    /// <summary>
    /// Zero-based page index; each page shows eight entries, so page 2 starts at list index 16.
    /// </summary>
    private int pageNo = 0;
    /// <summary>
    /// Page count for the current list, recomputed only on a page-change pass in Update; ClickNext
    /// and ClickPrev wrap around using this value.
    /// </summary>
    private int denominator = 0;

    /// <summary>
    /// COMMON through MATERIAL belong to the normal-item tab bar and JEWEL through LEGACY to the
    /// accessory tab bar; UpdateNowList filters the owned items by this value.
    /// </summary>
    private enum NOW_SELECT_TAB
    {
        COMMON = 0,
        PROMOTE,
        EVENT,
        MATERIAL,
        JEWEL,
        NECKLACE,
        AMULET,
        RING,
        ARTIFACT,
        LEGACY
    }

    private enum STEP
    {
        INIT = 0,
        WAIT,
        LIVE,
        SLEEP,
        NONE
    }

    /// <summary>
    /// Set by any handler that changes the list or the page; Update then redraws the page and the
    /// counter label once and clears it.
    /// </summary>
    private bool pageChange = true;
    /// <summary>
    /// The three close flags defer hiding a dialog: the click handler starts the close animation
    /// and sets the flag, and Update deactivates the window and plays the close sound only after
    /// the animation stops.
    /// </summary>
    private bool mInfoClose = false;
    private bool mWinItemClose = false;
    private bool mAcsInfoClose = false;

    private UISlider mSlideBar = null;
    /// <summary>
    /// Slider step for one item, 1 divided by the owned count; with 4 owned it is 0.25, so a value
    /// of 0.75 means 3.
    /// </summary>
    private float mSlideMinUnit = 0f;

    NOW_SELECT_TAB nowTab = NOW_SELECT_TAB.COMMON;

    /// <summary>
    /// Inactive holder object; anything parented under it stays hidden while it remains loaded.
    /// </summary>
    private GameObject mUnUse = null;
    
	public SceneMenuItem() {
	}

	/// <summary>
	/// Bundles loaded in INIT; initAsset instantiates one object from each by name, so the names
	/// here and there must match.
	/// </summary>
	private static readonly string[] LoadList = {"Menu/GUI/GUI_ItemList_New" ,"HeroSpirit/GUI/ItemIconStack"};
	
	/// <summary>
	/// Resets the step and destination and finds the scene root object by this class's type name;
	/// Update relies on mScene for its active checks and as the parent for instantiated assets.
	/// </summary>
	public override void Initialize() {
		mStep = STEP.INIT;
		mScene = GameObject.Find(this.GetType().ToString());
		mNext = CmnMenu.MENU.NONE;
	}

	/// <summary>
	/// Builds the screen from the loaded bundles, caches the transforms the rest of the class uses,
	/// and wires every button to its handler. It must run before any handler or any LIVE pass,
	/// since they all dereference these cached fields. The screen starts on the Top panel with the
	/// list menu, item card and all dialogs hidden.
	/// </summary>
	private void initAsset() {
        mGuiItem = AssetUtil.InstantiateAssetBundle("GUI_ItemList_New", null);

		mUnUse = new GameObject("UnUse");
		mUnUse.SetActive(false);
		mUnUse.transform.parent = mScene.transform;

		// Parenting under mUnUse with worldPositionStays false keeps the local layout and hides
		// the object, because its parent is inactive.
		mItemIcon = AssetUtil.InstantiateAssetBundle("ItemIconStack", mScene.transform);
		mItemIcon.transform.SetParent(mUnUse.transform, false);

        mInfo = ProjectUtil.findObj(mGuiItem.transform, "Item_eireiseki_info");
        mInfo.gameObject.SetActive(false);

        mAcsInfo = ProjectUtil.findObj(mGuiItem.transform, "Window_Info");
        mAcsInfo.gameObject.SetActive(false);

        mMenu = ProjectUtil.findObj(mGuiItem.transform, "Itemiconmenu");
        mItemTrans = ProjectUtil.findObj(mMenu, "Item");

        mItemIconCard = ProjectUtil.findObj(mGuiItem.transform, "Itemicon_card");
        ProjectUtil.findObj(mItemIconCard, "base_title").gameObject.SetActive(true);

        mTabItem = ProjectUtil.findObj(mMenu, "tab_Item");
        mTabAccessory = ProjectUtil.findObj(mMenu, "tab_Accessory");

        mWinItem = ProjectUtil.findObj(mGuiItem.transform, "Window_item");
        mWinItem.gameObject.SetActive(false);

        mTop = ProjectUtil.findObj(mGuiItem.transform, "Top");

        //2周回目
        bool clear2 = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
        // Exactly one of the two backgrounds is active, chosen by whether CheckclearAnythingVolume
        // reports the SECOND volume as cleared.
        ProjectUtil.findObj(mGuiItem.transform, "BgAll").gameObject.SetActive(!clear2);
        ProjectUtil.findObj(mGuiItem.transform, "BgAll_New").gameObject.SetActive(clear2);

        //ボタン登録
        EventDelegate.Add(ProjectUtil.findObj(mMenu, "Btn_pointer01").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickPrev));
        EventDelegate.Add(ProjectUtil.findObj(mMenu, "Btn_pointer02").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickNext));

        EventDelegate.Add(ProjectUtil.findObj(mTabItem, "Btn_allitem").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickItemCommonTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabItem, "Btn_kakusei").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickItemPromoteTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabItem, "Btn_event").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickItemEventTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabItem, "Btn_material").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickItemMaterialTab));

        EventDelegate.Add(ProjectUtil.findObj(mItemIconCard, "Btn_item_eireiseki_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickDetails));
        EventDelegate.Add(ProjectUtil.findObj(mInfo, "Btn_eireiseki_info_close").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickDetailsClose));
        EventDelegate.Add(ProjectUtil.findObj(mItemIconCard, "Btn_item_sell").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickSell));
        EventDelegate.Add(ProjectUtil.findObj(mItemIconCard, "Btn_item_use").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickUseStamina));
        EventDelegate.Add(ProjectUtil.findObj(mItemIconCard, "Btn_Accessory_info").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryDetail));
        EventDelegate.Add(ProjectUtil.findObj(mAcsInfo, "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryDetailClose));

        EventDelegate.Add(ProjectUtil.findObj(mTop, "Btn_Item").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickNormalItem));
        EventDelegate.Add(ProjectUtil.findObj(mTop, "Btn_Accessory").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessory));
        
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_jewel").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryJewelTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_necklace").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryNeckLaceTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_amulet").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryAmuletTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_ring").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryRingTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_artifact").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryArtifactTab));
        EventDelegate.Add(ProjectUtil.findObj(mTabAccessory, "Btn_legacy").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickAccessoryLegacyTab));
        
        // The count and confirm buttons live under this row, while the result row "txt_ok" has its
        // own confirm button wired to ClickSellFinish below.
        itm = ProjectUtil.findObj(mWinItem, "item");

        EventDelegate.Add(ProjectUtil.findObj(itm, "btn_minus").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickMinus));
        EventDelegate.Add(ProjectUtil.findObj(itm, "btn_plus").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickPlus));
        EventDelegate.Add(ProjectUtil.findObj(itm, "btn_max").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickMax));
        EventDelegate.Add(ProjectUtil.findObj(itm, "btn_min").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickMin));
        EventDelegate.Add(ProjectUtil.findObj(itm, "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickOK));
        EventDelegate.Add(ProjectUtil.findObj(itm, "Btn_no").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickCancel));

        EventDelegate.Add(ProjectUtil.findObj(ProjectUtil.findObj(mWinItem, "txt_ok"), "Btn_yes").GetComponent<UIButton>().onClick, new EventDelegate.Callback(this.ClickSellFinish));

        mMenu.gameObject.SetActive(false);
        mItemIconCard.gameObject.SetActive(false);
        mTop.gameObject.SetActive(true);

        // Fetched last; ClickSell and the count handlers write this slider, and Update reads it
        // back to derive sellNum.
        mSlideBar = ProjectUtil.findObj(itm, "Item_slider").GetComponent<UISlider>();
    }

    /// <summary>
    /// True from ClickOK until ClickSellFinish; while set, Update skips the count logic and drives
    /// the sale through mSellPhase.
    /// </summary>
    private bool mSellItem = false;
    /// <summary>
    /// Sale progress: 0 sends the request, 1 waits for DataManager to finish and shows the result,
    /// 2 waits for the player to close the result.
    /// </summary>
    private int mSellPhase = 0;

	/// <summary>
	/// Called each frame. While inactive, INIT loads at priority 99 and WAIT does nothing; once the
	/// scene is shown, WAIT raises the priority to 0 and shows the loading window until the bundles
	/// are ready. LIVE handles return input, redraws, dialog closing, list clicks, the sell counter
	/// and the sale phases, in that order, then checks whether to leave. SLEEP waits for the scene
	/// to be shown again.
	/// </summary>
	public override void Update() {
		switch(mStep){
		case STEP.INIT: AssetUtil.LoadAssetBundles(LoadList, this.GetType(), mScene.activeSelf ? 0 : 99); mStep = STEP.WAIT; break;
		case STEP.WAIT: if(!mScene.activeSelf) break;
			if(AssetUtil.IsLoadingAssetBundle(this.GetType())){
				AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);
				SceneManager.GetInstance().SetLoadingWindow(true);
			}else{
				SceneManager.GetInstance().SetLoadingWindow(false);
				initAsset();
				// The bundles are unloaded only after initAsset has instantiated what it needs
				// from them.
				AssetUtil.UnloadAssetBundle(null, this.GetType(), true);

                // Fills the initial list once; the Top panel is showing at this point, and
                // choosing a category rebuilds the list through the tab handlers.
                setItemList();

				mStep = STEP.LIVE;
			}
			break;
		case STEP.LIVE:
			// A return request from the shared menu is routed to ClickReturn, which closes the
			// topmost open dialog or panel first.
			if(CmnMenu.GetInstance().getReturn()) ClickReturn();
			CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);
			CmnMenu.GetInstance().setTitle("所持アイテム一覧");
			CmnMenu.GetInstance().setInfo("所持アイテムの確認ができます");

            if (pageChange)
            {
                ShowItemList(mNowItemList);
                pageChange = false;

                // Page count is the ceiling of count over eight: 17 items give 2 full pages plus a
                // remainder of 1, so 3 pages, and the label reads "001/003" on the first page.
                denominator = mNowItemList.Count / 8;
                if (mNowItemList.Count % 8 != 0)
                    denominator += 1;

                //0ページだった場合は0と表示する
                if (denominator == 0)
                {
                    // With an empty list there are no pages, so the label shows "000/000" rather
                    // than "001/000".
                    int disp = 0;
                    ProjectUtil.findObj(mGuiItem.transform,"num_list_number").GetComponent<UILabel>().text = disp.ToString("D3") + "/" + denominator.ToString("D3");
                }
                else
                {
                    ProjectUtil.findObj(mGuiItem.transform, "num_list_number").GetComponent<UILabel>().text = (pageNo + 1).ToString("D3") + "/" + denominator.ToString("D3");
                }
            }
            
            //利用振り分け演出から戻ってきたら所持はリストを更新し一覧も更新する
            if (CmnWindow.GetInstance().GetCmnWindowUseYesBtn()) {
                mNowItemList.Clear();
                UpdateNowList(nowTab);
                setItemCard(pageNo * 8);
                pageChange = true;
            }

            // Keeps the count buttons in step with sellNum each frame: minus and min are disabled
            // at 1, and plus and max are disabled at the owned count.
            if (!mSellItem && mNowSelectItemData != null)
            {
                if (sellNum == 1)
                {
                    ProjectUtil.findObj(itm, "btn_minus").GetComponent<UIButton>().enabled = false;
                    ProjectUtil.findObj(itm, "btn_min").GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    ProjectUtil.findObj(itm, "btn_minus").GetComponent<UIButton>().enabled = true;
                    ProjectUtil.findObj(itm, "btn_min").GetComponent<UIButton>().enabled = true;
                }

                if (sellNum == mNowSelectItemData.GetNum())
                {
                    ProjectUtil.findObj(itm, "btn_plus").GetComponent<UIButton>().enabled = false;
                    ProjectUtil.findObj(itm, "btn_max").GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    ProjectUtil.findObj(itm, "btn_plus").GetComponent<UIButton>().enabled = true;
                    ProjectUtil.findObj(itm, "btn_max").GetComponent<UIButton>().enabled = true;
                }
            }


            // Each close flag waits until its window's close animation is no longer playing before
            // hiding it, so the animation is never cut off.
            if (mInfoClose && !mInfo.GetComponent<Animation>().isPlaying)
            {
                mInfo.gameObject.SetActive(false);
                mInfoClose = false;
                SoundManager.Play("srb_se_dialog_close", false);
            }

            if (mWinItemClose && !mWinItem.GetComponent<Animation>().isPlaying)
            {
                mWinItem.gameObject.SetActive(false);
                mWinItemClose = false;
                SoundManager.Play("srb_se_dialog_close", false);
            }

            if (mAcsInfoClose && !mAcsInfo.GetComponent<Animation>().isPlaying)
            {
                mAcsInfo.gameObject.SetActive(false);
                mAcsInfoClose = false;
                SoundManager.Play("srb_se_dialog_close", false);
            }

            // Only active bars are returned, so hidden slots on a short last page are never
            // polled. The first clicked bar is handled and its flag cleared; a click while the
            // sell window is open is dropped but still cleared, so it does not fire after the
            // window closes.
            foreach (SceneMenuItemBar bar in mItemTrans.GetComponentsInChildren<SceneMenuItemBar>()) {
                if (bar.isClick) {

                    if (!mWinItem.gameObject.activeSelf)
                    {
                        setItemCard(bar.ItemNo);
                    }
                    
                    bar.isClick = false;
                    break;
                }
            }

            if (mWinItem.gameObject.activeSelf && !mSellItem && mNowSelectItemData != null)
            {
                // Labels are written before sellNum is re-derived from the slider below, so a
                // slider drag shows up in the labels on the following frame.
                ProjectUtil.findObj(mWinItem, "num_change").GetComponent<UILabel>().text = sellNum.ToString();
                ProjectUtil.findObj(ProjectUtil.findObj(mWinItem, "item"), "num_item").GetComponent<UILabel>().text = (mNowSelectItemData.model.GetSalePrice() * sellNum).ToString();

                //スライダー位置で動かした場合は丸め込みを行う(slidertipの出る位置もズレるため)
                if (mSlideBar.value >= 1f)
                {
                    sellNum = mNowSelectItemData.GetNum();
                }
                else
                {
                    sellNum = (int)Mathf.Round(mSlideBar.value / mSlideMinUnit);
                }

                // Values below one step, such as 0.1 with unit 0.25, snap back to one item and
                // move the slider to 0.25, so at least one item is always selected.
                if (mSlideBar.value < mSlideMinUnit)
                {
                    sellNum = 1;
                    mSlideBar.value = mSlideMinUnit;
                }

            }

            if (mSellItem)
            {
                if (mSellPhase == 0)
                {
                    // Sent once; the phase counter advances at once so later frames wait for the
                    // request instead of sending it again.
                    DataManager.SaleItem(mNowSelectItemData.itemId, sellNum);
                    ++mSellPhase;
                }
                else if (mSellPhase == 1)
                {
                    // The result view is built only after DataManager stops updating, so the shown
                    // price uses sellNum and the item as they were when sold.
                    if (!DataManager.IsUpdating())
                    {
                        ProjectUtil.findObj(mWinItem,"item").gameObject.SetActive(false);
                        ProjectUtil.findObj(mWinItem, "txt_ok").gameObject.SetActive(true);
                        ProjectUtil.findObj(mWinItem, "txt_itemsell").GetComponent<UILabel>().text = mNowSelectItemData.model.GetItemName() + "を\n[E6FF00FF]" + sellNum.ToString() + "[-]個売却して\n[E6FF00FF]" + (mNowSelectItemData.model.GetSalePrice() * sellNum).ToString() + "[-]Ｇを手に入れました";

                        int frausNum = 0;
                        // The label shows the owned count of item 20001, or 0 when no entry for it
                        // exists.
                        if (null != DataManager.GetUserItem(20001))
                        {
                            frausNum = DataManager.GetUserItem(20001).GetNum();
                        }
                        ProjectUtil.findObj(mWinItem, "num_item").GetComponent<UILabel>().text = frausNum.ToString();

                        UpdateNowList(nowTab);

                        ++mSellPhase;
                    }
                }
            }

			// A destination chosen from the shared menu is taken only while mNext is still the
			// zero value, so one set by ClickReturn is not overwritten.
			if(mNext == 0) mNext = CmnMenu.GetInstance().getMenu();
			if(!mScene.activeSelf || mNext != 0){
				// Leaving disables this scene's UI camera, reports the end through IsEnd(true),
				// and parks in SLEEP until the scene object is active again.
				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;
				this.IsEnd(true);
				mStep = STEP.SLEEP;
			}
			break;
		case STEP.SLEEP:
			// On return, the destination and end state are reset and the camera re-enabled; the
			// list is rebuilt for the tab that was last open, because counts may have changed
			// while away.
			if(mScene.activeSelf){
				mNext = CmnMenu.MENU.NONE;
				this.IsEnd(false);
				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;

                //一度リストを作り直してから開く
                mNowItemList.Clear();
                UpdateNowList(nowTab);
                pageChange = true;

				mStep = STEP.LIVE;
			}
			break;
		}
	}
    

    /// <summary>
    /// Builds the starting list: item 20002 goes first when owned with a nonzero count, then the
    /// sorted owned items, skipping 20002 (already placed), 20005, 20006, CHAT kinds and zero
    /// counts. Appends without clearing, so it relies on the list being empty, as it is after
    /// construction.
    /// </summary>
    private void setItemList() {
        
        //エイレイセキは常時頭に表示
        if (DataManager.GetUserItem(20002) != null && DataManager.GetUserItem(20002).GetNum() != 0)
        {
            mNowItemList.Add(DataManager.GetUserItem(20002));
        }

        foreach (ItemData itemData in DataManager.ConvertUserItemCommonBySortList())
        {
            //エイレイセキ除いておく
			if (itemData.itemId == 20005 || itemData.itemId == 20006 || itemData.itemId == 20002 || itemData.GetKind() == ItemKind.CHAT)
            {
                continue;
            }

			//所持が0になっているのは除外する（enemyアイテムがここにはいるため
            if (itemData.num == 0)
            {
                continue;
            }
            
			mNowItemList.Add(itemData);
        }       
    }

    /// <summary>
    /// Draws one page into the eight fixed slots Item01 to Item08. Slot i shows list index pageNo *
    /// 8 + i - 1, and slots past the end are hidden; on page 2 of a 17-item list, only Item01
    /// (index 16) stays visible.
    /// </summary>
    private void ShowItemList(List<ItemData> listData)
    {
        
        for (int i = 1; i < 9; i++)
        {
			var index = pageNo * 8 + (i - 1);
			var itemBar = ProjectUtil.findObj (mItemTrans, "Item" + i.ToString ("D2"));

			if (index < listData.Count) {
				
				itemBar.gameObject.SetActive (true);
				
				ItemIcon.setItemIcon (ProjectUtil.findObj (itemBar, "Item" + i.ToString ("D2")), listData [index].model);
				ProjectUtil.findObj (itemBar, "txt_Itemname").GetComponent<UILabel> ().text = listData [index].model.GetItemName ();

				ProjectUtil.findObj (itemBar, "txt_item_number").GetComponent<UILabel> ().text = listData [index].GetNum () + ItemDef.ItemId2UnitString (listData [index].itemId);

				// The bar stores the absolute list index, not the slot number, so a click maps
				// straight to mNowItemList in setItemCard.
				itemBar.GetComponent<SceneMenuItemBar> ().ItemNo = index;
			} else {
				itemBar.gameObject.SetActive (false);
			}

		}
    }

    /// <summary>
    /// Fills the detail card for list index setId and makes it the current selection used by the
    /// sell, use and accessory-detail handlers. With an empty list it clears the card, hides every
    /// action button and sets the selection to null, which turns off the sell counter logic in
    /// Update.
    /// </summary>
    private void setItemCard(int setId) {

        //アイテムが1つも無い場合
        if (mNowItemList.Count <= 0) {
            mNowSelectItemData = null;
            ProjectUtil.findObj(mItemIconCard, "ItemIcon").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "txt_Item_name").GetComponent<UILabel>().text = string.Empty;
            ProjectUtil.findObj(mItemIconCard, "txt_Item_info").GetComponent<UILabel>().text = string.Empty;
            ProjectUtil.findObj(mItemIconCard, "Btn_item_use").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "Btn_item_eireiseki_info").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "Btn_item_sell").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "Btn_item_eireiseki_info").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "Btn_Accessory_info").gameObject.SetActive(false);
            return ;
        }
            
        //アイテムが存在しないボタンが押された、もしくはページ遷移により数が足りなくなった場合。
        if (mNowItemList.Count == setId) {
           //無理やり1ページ戻す
            ClickPrev();
            //setIdは1つ前のに直す
            setId = pageNo * 8;
        }

        // The use button is hidden first and then shown only by the 20002 branch or the SUTAMINA
        // branch below, so it appears for no other item.
        mNowSelectItemData = mNowItemList[setId];
        
        ProjectUtil.findObj(mItemIconCard, "ItemIcon").gameObject.SetActive(true);
        ItemIcon.setItemIcon(ProjectUtil.findObj(mItemIconCard, "ItemIcon"), mNowItemList[setId].model);
        
        ProjectUtil.findObj(mItemIconCard, "txt_Item_name").GetComponent<UILabel>().text = mNowItemList[setId].model.GetItemName();
        ProjectUtil.findObj(mItemIconCard, "Btn_item_use").gameObject.SetActive(false);


        if (mNowItemList[setId].itemId == 20002)
        {
            ProjectUtil.findObj(mItemIconCard, "Btn_item_eireiseki_info").gameObject.SetActive(true);
            ProjectUtil.findObj(mItemIconCard, "Btn_item_sell").gameObject.SetActive(false);

            ProjectUtil.findObj(mItemIconCard, "Btn_item_use").gameObject.SetActive(true);
        }
        else
        {
            ProjectUtil.findObj(mItemIconCard, "Btn_item_eireiseki_info").gameObject.SetActive(false);
        
            //売却不可能な場合はボタンは出さない
            if (mNowItemList[setId].model.GetSalePrice() != 0)
            {
                ProjectUtil.findObj(mItemIconCard, "Btn_item_sell").gameObject.SetActive(true);
            }
            else
            {
                ProjectUtil.findObj(mItemIconCard, "Btn_item_sell").gameObject.SetActive(false);
            }
        }

        if (mNowItemList[setId].model.GetItemKind() == ItemKind.SUTAMINA)
        {
            // The use button shows for stamina items whose category is not 1.
            ItemStamina stamina = ItemUtil.GetItemModel(mNowItemList[setId].itemId) as ItemStamina;
            if (stamina.category != 1) {
                ProjectUtil.findObj(mItemIconCard, "Btn_item_use").gameObject.SetActive(true);
            }
        }


        // Accessories hide the plain description and show a detail button that opens
        // ClickAccessoryDetail.
        if (mNowItemList[setId].model.GetItemKind() != ItemKind.ACCESSORY)
        {
            ProjectUtil.findObj(mItemIconCard, "txt_Item_info").gameObject.SetActive(true);
            ProjectUtil.findObj(mItemIconCard, "txt_Item_info").GetComponent<UILabel>().text = mNowItemList[setId].model.GetItemInfo();
            ProjectUtil.findObj(mItemIconCard, "Btn_Accessory_info").gameObject.SetActive(false);            
        }
        else
        {
            //アクセサリー表示に切り替わる
            ProjectUtil.findObj(mItemIconCard, "txt_Item_info").gameObject.SetActive(false);
            ProjectUtil.findObj(mItemIconCard, "Btn_Accessory_info").gameObject.SetActive(true);
        }

        //有効期限表示
        if (CloneMstManager.GetInstance().GetItemTimeLimit(mNowItemList[setId].itemId) != 0)
        {
            // A nonzero time limit from the master data is converted to ticks and split into year,
            // month, day, hour and minute; values are not zero-padded, so five minutes shows as a
            // single digit.
            long TimeLimitData = ProjectUtil.ConvertTimeToTicks(CloneMstManager.GetInstance().GetItemTimeLimit(mNowItemList[setId].itemId));
            string TimeLimit = DateTime.FromBinary(TimeLimitData).Year.ToString() + "年" + DateTime.FromBinary(TimeLimitData).Month.ToString() + "月" + DateTime.FromBinary(TimeLimitData).Day.ToString() + "日" + DateTime.FromBinary(TimeLimitData).Hour + "："+ DateTime.FromBinary(TimeLimitData).Minute;
            ProjectUtil.findObj(mItemIconCard, "txt_limit").gameObject.SetActive(true);
            ProjectUtil.findObj(mItemIconCard, "txt_limit").GetComponent<UILabel>().text = "有効期限" + "\n" + TimeLimit + "まで";
        }
        else
        {
            ProjectUtil.findObj(mItemIconCard, "txt_limit").gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Appends the owned items matching tabKind to mNowItemList; it does not clear the list, so the
    /// tab handlers and ClickSellFinish clear it first. Zero counts are skipped for every tab.
    /// COMMON puts item 20002 first and leaves out 20002, 20005, 20006, CHAT kinds and all
    /// accessories. The accessory tabs keep only ACCESSORY items whose model category matches.
    /// </summary>
    void UpdateNowList(NOW_SELECT_TAB tabKind)
    {
        //エイレイセキは常時頭に表示
        if (tabKind == NOW_SELECT_TAB.COMMON && DataManager.GetUserItem(20002) != null && DataManager.GetUserItem(20002).GetNum() != 0)
        {
            mNowItemList.Add(DataManager.GetUserItem(20002));
        }
        foreach (ItemData itemData in DataManager.ConvertUserItemCommonBySortList())
        {
            //所持が0になっているのは除外する（enemyアイテムがここにはいるため
            if (itemData.GetNum() == 0)
            {
                continue;
            }

            switch (tabKind)
            {
            case NOW_SELECT_TAB.COMMON:
                //エイレイセキ除いておく
				if (itemData.itemId == 20005 || itemData.itemId == 20006 || itemData.itemId == 20002 || itemData.GetKind() == ItemKind.CHAT)
                    {
                        continue;
                    }
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        continue;
                    }
                    mNowItemList.Add(itemData);
                    break;
                case NOW_SELECT_TAB.PROMOTE:
                    if (itemData.GetKind() == ItemKind.PROMOTE || itemData.GetKind() == ItemKind.PROMOTE_EXTRA)
                    {
                        mNowItemList.Add(itemData);
                    }
                    break;
                case NOW_SELECT_TAB.EVENT:
                    if (itemData.GetKind() == ItemKind.EVENT)
                    {
                        mNowItemList.Add(itemData);
                    }
                    break;
                case NOW_SELECT_TAB.MATERIAL:
                    if (itemData.GetKind() == ItemKind.ACS_MATERIAL)
                    {
                        mNowItemList.Add(itemData);
                    }
                    break;
                case NOW_SELECT_TAB.JEWEL:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.JEWEL)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;
                case NOW_SELECT_TAB.NECKLACE:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.NECKLACE)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;
                case NOW_SELECT_TAB.AMULET:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.AMULET)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;
                case NOW_SELECT_TAB.RING:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.RING)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;
                case NOW_SELECT_TAB.ARTIFACT:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.ARTIFACT)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;
                case NOW_SELECT_TAB.LEGACY:
                    if (itemData.GetKind() == ItemKind.ACCESSORY)
                    {
                        ItemAccessory itemAccessory = ItemUtil.GetItemModel(itemData.itemId) as ItemAccessory;
                        if (itemAccessory.category == ItemAccessory.Category.LEGACY)
                        {
                            mNowItemList.Add(itemData);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        // An empty result shows the "nothing owned" label, worded for whichever tab bar is active;
        // otherwise the label is hidden.
        if (mNowItemList.Count <= 0)
        {
            mMenu.transform.Find("txt_nothave").gameObject.SetActive(true);
            if(mTabItem.gameObject.activeSelf)
                mMenu.transform.Find("txt_nothave").GetComponent<UILabel>().text = "所持アイテムがありません";
            else if(mTabAccessory.gameObject.activeSelf)
                mMenu.transform.Find("txt_nothave").GetComponent<UILabel>().text = "所持アクセサリがありません";
        }
        else {
            mMenu.transform.Find("txt_nothave").gameObject.SetActive(false);
        }
         
    }

    /// <summary>
    /// Moves to the next page, wrapping to the first: with 3 pages, page index 2 goes back to 0.
    /// The page is redrawn on the next Update pass through pageChange.
    /// </summary>
    private void ClickNext()
    {
        pageChange = true;
        if (pageNo + 1 < denominator)
        {
            ++pageNo;
        }
        else
        {
            pageNo = 0;
        }
        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Moves to the previous page, wrapping from 0 to the last page. With zero pages the wrap would
    /// give -1, so the result is clamped to 0.
    /// </summary>
    private void ClickPrev()
    {
        pageChange = true;
        if (pageNo != 0)
        {
            --pageNo;
        }
        else
        {
            pageNo = denominator - 1;
        }

        //もしもマイナスなら0になるようにする
        if (pageNo < 0)
        {
            pageNo = 0;
        }
        SoundManager.Play("srb_se_click", false);
    }

    //エイレイセキ所持内訳の表示
    private void ClickDetails()
    {
        // Shows the breakdown window and writes two counts from the user data, each followed by
        // the unit string for item 20005 or 20006.
        mInfo.gameObject.SetActive(true);

        SoundManager.Play("srb_se_dialog_disp", false);

        ProjectUtil.findObj(ProjectUtil.findObj(mInfo, "txt_line2"), "txt_number").GetComponent<UILabel>().text = "[E6FF00FF]" + DataManager.GetUserData().heroStoneCharge + "[-]" + ItemDef.ItemId2UnitString(20005);
        ProjectUtil.findObj(ProjectUtil.findObj(mInfo, "txt_line3"), "txt_number").GetComponent<UILabel>().text = "[E6FF00FF]" + DataManager.GetUserData().heroStoneFree + "[-]" + ItemDef.ItemId2UnitString(20006);
        SoundManager.Play("srb_se_click", false);
    }

    //アクセサリ詳細表示
    private void ClickAccessoryDetail()
    {
        // Fills the accessory window for the current selection: a bracketed genre name from the
        // model category, the name, ability text, description, icon and owned count, then up to
        // three stat rows.
        mAcsInfo.gameObject.SetActive(true);
        SoundManager.Play("srb_se_dialog_disp", false);
        SoundManager.Play("srb_se_click", false);

        //アクセサリモデル
        ItemAccessory itemAccessory = ItemUtil.GetItemModel(mNowSelectItemData.itemId) as ItemAccessory;
        
        string strGenre = "【";
        
        //ジャンル・名前
        if (itemAccessory.category == ItemAccessory.Category.AMULET)
        {
            strGenre += "アミュレット";
        }
        else if (itemAccessory.category == ItemAccessory.Category.ARTIFACT)
        {
            strGenre += "アーティファクト";
        }
        else if (itemAccessory.category == ItemAccessory.Category.JEWEL)
        {
            strGenre += "ジュエル";
        }
        else if (itemAccessory.category == ItemAccessory.Category.LEGACY)
        {
            strGenre += "レガシー";
        }
        else if (itemAccessory.category == ItemAccessory.Category.NECKLACE)
        {
            strGenre += "ネックレス";
        }
        else if (itemAccessory.category == ItemAccessory.Category.RING)
        {
            strGenre += "リング";
        }
        strGenre += "】";

        ProjectUtil.findObj(mAcsInfo, "base_Itemname").Find("txt_itemgenre").GetComponent<UILabel>().text = strGenre;
        ProjectUtil.findObj(mAcsInfo, "base_Itemname").Find("txt_itemname").GetComponent<UILabel>().text = itemAccessory.GetItemName();

        //能力
        ProjectUtil.findObj(mAcsInfo, "label_Ability").Find("txt_itemabilty").GetComponent<UILabel>().text = itemAccessory.ability.actionText;

        //説明文
        ProjectUtil.findObj(mAcsInfo, "label_Iteminfo").Find("txt_Iteminfo").GetComponent<UILabel>().text = itemAccessory.GetItemInfo();


        Transform itemIcon = ProjectUtil.findObj(mAcsInfo, "base_Item_01").Find("Item01");
        ItemIcon.setItemIcon(itemIcon, mNowSelectItemData.model);
        
        ProjectUtil.findObj(mAcsInfo, "base_Item_01").Find("Stack").Find("num_stack").GetComponent<UILabel>().text = mNowSelectItemData.num.ToString();

        //一旦表示リセット
        for (int i = 1; i <= 3; i++)
        {
            Transform ability = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + i.ToString());
            ProjectUtil.findObj(ability, "null_point0" + i.ToString()).GetComponent<UILabel>().text = string.Empty;
            ability.GetComponent<UILabel>().text = string.Empty;
        }

        // Stats are checked in a fixed order, and each positive one takes the next free row before
        // index advances; an accessory with only magic attack and avoid rate fills rows 1 and 2.
        // The label null checks mean a stat is written only while a matching row was found.
        int index = 1;
        Transform label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + index.ToString());
        var ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + index.ToString());

        if (label != null && ability_ != null && itemAccessory.addCharParam.hp > 0)
        {
            label.GetComponent<UILabel>().text = "ＨＰ";
            ability_.text = "＋" + itemAccessory.addCharParam.hp.ToString();

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }


        if (label != null && ability_ != null && itemAccessory.addCharParam.physicsAttack > 0)
        {
            label.GetComponent<UILabel>().text = "物理攻撃";
            // "0" rounds to a whole number, so 12.6 is shown as 13.
            ability_.text = "＋" + itemAccessory.addCharParam.physicsAttack.ToString("0");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }

        if (label != null && ability_ != null && itemAccessory.addCharParam.magicAttack > 0)
        {
            label.GetComponent<UILabel>().text = "魔法攻撃";
            ability_.text = "＋" + itemAccessory.addCharParam.magicAttack.ToString("0");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }
        if (label != null && ability_ != null && itemAccessory.addCharParam.physicsDefence > 0)
        {
            label.GetComponent<UILabel>().text = "物理防御";
            ability_.text = "＋" + itemAccessory.addCharParam.physicsDefence.ToString("0");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }

        if (label != null && ability_ != null && itemAccessory.addCharParam.magicDefence > 0)
        {
            label.GetComponent<UILabel>().text = "魔法防御";
            ability_.text = "＋" + itemAccessory.addCharParam.magicDefence.ToString("0");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }


        if (label != null && ability_ != null && itemAccessory.addCharParam.physicsReduceRate > 0)
        {
            label.GetComponent<UILabel>().text = "物防貫通";
            // The rate stats use a percent format, which multiplies by 100: 0.125 is shown as
            // 12.50%.
            ability_.text = "＋" + itemAccessory.addCharParam.physicsReduceRate.ToString("0.00%");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }

        if (label != null && ability_ != null && itemAccessory.addCharParam.magicReduceRate > 0)
        {
            label.GetComponent<UILabel>().text = "魔防貫通";
            ability_.text = "＋" + itemAccessory.addCharParam.magicReduceRate.ToString("0.00%");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }

        if (label != null && ability_ != null && itemAccessory.addCharParam.avoidRate > 0)
        {
            label.GetComponent<UILabel>().text = "回避率";
            ability_.text = "＋" + itemAccessory.addCharParam.avoidRate.ToString("0.00%");

            label = ProjectUtil.findObj(mAcsInfo, "label_Skill").Find("txt_skill0" + (++index).ToString());
            ability_ = ProjectUtil.GetComponentFromObj<UILabel>(label, "null_point0" + (index).ToString());
        }

    }

    /// <summary>
    /// Starts the close animation only; Update hides the window once the animation ends.
    /// </summary>
    private void ClickAccessoryDetailClose()
    {
        mAcsInfoClose = true;
        mAcsInfo.GetComponent<Animation>().Play("cmn_window_close_black");
    }

    private void ClickUseStamina() {
        // Opens the shared stamina window for the selected item; Update picks up its yes result
        // and refreshes the list.
        CmnWindow.GetInstance().SetStaminaWindow(true, mNowSelectItemData.itemId, UserData.StaminaInfoType.NORMAL);
        SoundManager.Play("srb_se_click", false);
    }

    //売却フェーズの確認
    private void ClickSell()
    {
        // Opens the sell window at a count of one. mSlideMinUnit is set to one item's share of the
        // slider, so with 4 owned the unit and the starting value are both 0.25. Update then keeps
        // sellNum and the slider in step.
        sellNum = 1;
        mWinItem.gameObject.SetActive(true);

        SoundManager.Play("srb_se_dialog_disp", false);

        // The count row is shown and the result row hidden, since the window is reused after a
        // previous sale left the result row showing.
        ProjectUtil.findObj(mWinItem, "item").gameObject.SetActive(true);
        ProjectUtil.findObj(mWinItem, "txt_ok").gameObject.SetActive(false);
        ItemIcon.setItemIcon(ProjectUtil.findObj(mWinItem, "Item01"), mNowSelectItemData.model);

        ProjectUtil.findObj(mWinItem, "txt_Itemname").GetComponent<UILabel>().text = mNowSelectItemData.model.GetItemName();

        ProjectUtil.findObj(mWinItem, "txt_item_number").GetComponent<UILabel>().text = mNowSelectItemData.GetNum() + ItemDef.ItemId2UnitString(mNowSelectItemData.itemId);
        ProjectUtil.findObj(mWinItem, "txt_sellitem").GetComponent<UILabel>().text = "１個あたり" + mNowSelectItemData.model.GetSalePrice() + "Ｇで売却できます";
        SoundManager.Play("srb_se_click", false);

        mSlideMinUnit = 1f / (float)mNowSelectItemData.GetNum();
        mSlideBar.value = mSlideMinUnit;
    }


    //エイレイセキ所持内訳を閉じる
    private void ClickDetailsClose()
    {
        mInfoClose = true;
        mInfo.GetComponent<Animation>().Play("cmn_window_close_black");
    }

	// 特定アイテムフェーズの確認
    private void TabItemFirstSet()
    {
        ProjectUtil.findObj(mTabItem, "Btn_allitem").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabItem, "Btn_kakusei").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabItem, "Btn_event").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabItem, "Btn_material").GetComponent<UIButton>().isEnabled = true;
        mNowItemList.Clear();
        pageChange = true;
        pageNo = 0;
        SoundManager.Play("srb_se_click", false);
    }

    private void ClickItemCommonTab()
    {
        // The reset must come before the list refill, because UpdateNowList only appends.
        TabItemFirstSet();
        ProjectUtil.findObj(mTabItem, "Btn_allitem").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.COMMON;
        UpdateNowList(nowTab);
    }
    private void ClickItemPromoteTab()
    {
        TabItemFirstSet();
        ProjectUtil.findObj(mTabItem, "Btn_kakusei").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.PROMOTE;
        UpdateNowList(nowTab);
    }
    private void ClickItemEventTab()
    {
        TabItemFirstSet();
        ProjectUtil.findObj(mTabItem, "Btn_event").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.EVENT;
        UpdateNowList(nowTab);
    }
    private void ClickItemMaterialTab()
    {
        TabItemFirstSet();
        ProjectUtil.findObj(mTabItem, "Btn_material").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.MATERIAL;
        UpdateNowList(nowTab);
    }

	// 特定アクセサリ―フェーズの確認
    private void TabAccessoryFirstSet()
    {
        ProjectUtil.findObj(mTabAccessory, "Btn_jewel").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabAccessory, "Btn_necklace").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabAccessory, "Btn_amulet").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabAccessory, "Btn_ring").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabAccessory, "Btn_artifact").GetComponent<UIButton>().isEnabled = true;
        ProjectUtil.findObj(mTabAccessory, "Btn_legacy").GetComponent<UIButton>().isEnabled = true;
        mNowItemList.Clear();
        pageChange = true;
        pageNo = 0;
        SoundManager.Play("srb_se_click", false);
    }

    private void ClickAccessoryJewelTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_jewel").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.JEWEL;
        UpdateNowList(nowTab);
    }

    private void ClickAccessoryNeckLaceTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_necklace").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.NECKLACE;
        UpdateNowList(nowTab);
    }

    private void ClickAccessoryAmuletTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_amulet").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.AMULET;
        UpdateNowList(nowTab);
    }

    private void ClickAccessoryRingTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_ring").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.RING;
        UpdateNowList(nowTab);
    }

    private void ClickAccessoryArtifactTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_artifact").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.ARTIFACT;
        UpdateNowList(nowTab);
    }

    private void ClickAccessoryLegacyTab()
    {
        TabAccessoryFirstSet();
        ProjectUtil.findObj(mTabAccessory, "Btn_legacy").GetComponent<UIButton>().isEnabled = false;
        nowTab = NOW_SELECT_TAB.LEGACY;
        UpdateNowList(nowTab);
    }

    /// <summary>
    /// Lowers the count by one, never below 1, and moves the slider to the matching step: count 3
    /// with unit 0.25 sets 0.75.
    /// </summary>
    private void ClickMinus()
    {
        if (sellNum > 1)
        {
            sellNum--;
            mSlideBar.value = mSlideMinUnit * sellNum;
        }
        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Raises the count by one up to the owned count, keeping the slider at count times the unit.
    /// </summary>
    private void ClickPlus() {
        
        if (mNowSelectItemData.GetNum() > sellNum)
        {
            sellNum++;
            mSlideBar.value = mSlideMinUnit * sellNum;
        }
        SoundManager.Play("srb_se_click", false);
    }
    
    /// <summary>
    /// A slider value of exactly 1 is read back by Update as the full owned count, avoiding
    /// rounding on the last step.
    /// </summary>
    private void ClickMax() {
        
        sellNum = mNowSelectItemData.GetNum();
        mSlideBar.value = 1f;
        SoundManager.Play("srb_se_click", false);
    }

    private void ClickMin() {
        
        sellNum = 1;
        mSlideBar.value = mSlideMinUnit;
        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Once the result view is showing (phase 2), cancel acts like the finish button so the sale
    /// state is reset; otherwise it only closes the window.
    /// </summary>
    private void ClickCancel()
    {
        if (mSellItem && mSellPhase == 2)
        {
            ClickSellFinish();
            return;
        }
        mWinItemClose = true;
        mWinItem.GetComponent<Animation>().Play("cmn_window_close_black");
        SoundManager.Play("srb_se_cancel", false);
    }

    /// <summary>
    /// Starts the sale; the request itself is sent by Update in phase 0 on a later frame.
    /// </summary>
    private void ClickOK()
    {
        if (sellNum <= 0)
        {
            return;
        }

        mSellItem = true;
        SoundManager.Play("srb_se_decide", false);
    }

    /// <summary>
    /// Ends the sale: closes the window, rebuilds the list for the current tab, reselects the first
    /// entry of the current page (stepping back a page if it is now empty), and resets the sale
    /// flags so the count logic in Update resumes.
    /// </summary>
    private void ClickSellFinish()
    {
        mWinItemClose = true;
        mWinItem.GetComponent<Animation>().Play("cmn_window_close_black");


        mNowItemList.Clear();
        UpdateNowList(nowTab);
        setItemCard(pageNo*8);
        pageChange = true;
        mSellItem = false;
        mSellPhase = 0;

        SoundManager.Play("srb_se_click", false);
    }

    /// <summary>
    /// Leaves the Top panel for the normal-item view on the all-items tab. The tab handler fills
    /// the list before setItemCard(0) reads it, so the first item is selected.
    /// </summary>
    private void ClickNormalItem()
    {
        mMenu.gameObject.SetActive(true);
        mItemIconCard.gameObject.SetActive(true);
        mTop.gameObject.SetActive(false);
        mTabItem.gameObject.SetActive(true);
        mTabAccessory.gameObject.SetActive(false);
        ClickItemCommonTab();
        setItemCard(0);

        ProjectUtil.findComponent<UILabel>(ProjectUtil.findObj(mItemIconCard, "base")).text = "通常アイテム";
    }
    /// <summary>
    /// Same as ClickNormalItem for accessories, opening on the jewel tab.
    /// </summary>
    private void ClickAccessory()
    {
        mMenu.gameObject.SetActive(true);
        mItemIconCard.gameObject.SetActive(true);
        mTop.gameObject.SetActive(false);
        mTabItem.gameObject.SetActive(false);
        mTabAccessory.gameObject.SetActive(true);
        ClickAccessoryJewelTab();
        setItemCard(0);

        ProjectUtil.findComponent<UILabel>(ProjectUtil.findObj(mItemIconCard, "base")).text = "アクセサリ";
    }

	/// <summary>
	/// Handles one return step, closing the first open layer in this order: info window, sell
	/// window, accessory window, then the list view back to Top. Only from the Top panel does it
	/// set mNext, which makes Update leave the scene.
	/// </summary>
	private void ClickReturn(){
        if (mInfo.gameObject.activeSelf)
        {
            ClickDetailsClose();
        }
        else if (mWinItem.gameObject.activeSelf)
        {
            ClickCancel();
        }
        else if (mAcsInfo.gameObject.activeSelf) {
            ClickAccessoryDetailClose();
        }
        else if (!mTop.gameObject.activeSelf)
        {
            mMenu.gameObject.SetActive(false);
            mItemIconCard.gameObject.SetActive(false);
            mTop.gameObject.SetActive(true);
        }
        else
        {
            mNext = CmnMenu.MENU.ETCETRA;
        }
    }

	public override System.Type NextScene() {
		return CmnMenu.GetInstance().getSceneType(mNext);
	}
	
	/// <summary>
	/// Reports true only in the LIVE step, not while loading or asleep.
	/// </summary>
	public override bool IsLive() {
		return mStep == STEP.LIVE;
	}
}
