/*
 * Runs the shop scene: a per-frame state machine queues asset bundles, waits for shop data, store
 * products and bundles, builds the interface once, then keeps it in sync every frame until the
 * scene is hidden or left. The top view is a scroll list of banners filtered by the selected tab.
 * Picking a category banner swaps to an inner list of item bars whose positions are laid out once
 * and whose parents are switched each frame to follow the scroll. Tapping a bar opens the item
 * window, and that window signals refreshes back through flags that Update reads and clears.
 * Initialize must run before Update, and initAsset only runs after loading finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneShop : AbstractScene
{
   	/// <summary>
   	/// Update states: INIT queues loading, WAIT polls until everything is ready and builds the UI,
   	/// LIVE does the per-frame work, and SLEEP idles until the scene object is active again.
   	/// </summary>
   	private enum STEP
    {
    	INIT = 0,
    	WAIT,
    	LIVE,
        SLEEP,
        NONE,
    }

    /// <summary>
    /// PlayerPrefs key that receives DataManager's ShopBadgeID when the shop is entered, provided
    /// that ID is nonzero.
    /// </summary>
    public static readonly string PREFS_KEY				= "ShopBadge";

    /// <summary>
    /// Bundle paths queued in INIT; initAsset later instantiates them by the names that end these
    /// paths.
    /// </summary>
    private static readonly string[] LoadList = new string[] {
        "Shop/GUI/GUI_Shop",
        "Shop/GUI/Shop_Btn_Bar",
        "Shop/GUI/Shop_btn_banner",
        "CardAll/Card_Icon",
        "Gacha/GUI/Gacha_LineupContainer"
    };

    /// <summary>
    /// Voice cues for tapping the character image; ClickMarinka picks one uniformly at random.
    /// </summary>
    static readonly string[] MarinkaVoiceList = {
        "srb_se_shop_touch01",
        "srb_se_shop_touch02",
        "srb_se_shop_touch03",
        "srb_se_shop_touch04",
    };

    private STEP        	mStep = STEP.INIT;
	/// <summary>
	/// Menu target to leave for; NONE means stay, and any other value puts the scene into SLEEP and
	/// is mapped to a scene type by NextScene.
	/// </summary>
	private CmnMenu.MENU	mNext = CmnMenu.MENU.NONE;
    private GameObject      mScene;
    private GameObject      mGuiShop;
    private GameObject      mLicenseShop;
    private GameObject      mShopBar;
    private GameObject      mShopTopBanner;
    private GameObject      mScrLicenseBar;
    private GameObject      mScrShopTop;
    /// <summary>
    /// Inactive holder parented under the shop GUI; templates and any bars outside the visible
    /// scroll range are parked here so they are not drawn.
    /// </summary>
    private GameObject      mUnUse;
    private UIScrollViewController mShopTopScrollCtrl;
    /// <summary>
    /// Last seen hero stone count, compared each LIVE frame so that a rise plays the purchase
    /// sound.
    /// </summary>
    private int             heroStone;
    /// <summary>
    /// Makes CheckChangeDay run once per entry into LIVE; SLEEP clears it so it runs again on
    /// return.
    /// </summary>
    private bool            mCheckChangeDay;
    /// <summary>
    /// True while the inner item list of any category is showing, not only the license category; it
    /// switches the menu return type and what ClickReturn does.
    /// </summary>
    private bool            mVisibleLicenceShop;
    /// <summary>
    /// Set by the Noah button and consumed on the next LIVE frame, which calls NoahManager.Offer;
    /// while set, other taps are ignored.
    /// </summary>
    private bool            clickNoahPass = false;


    /// <summary>
    /// Card icon template with unwanted children stripped; handed to bar data and the lineup window
    /// so they can clone it.
    /// </summary>
    private GameObject mCardIcon;
    /// <summary>
    /// Items currently shown in the inner list, in display order; the same list instance is handed
    /// to the lineup window, so later refills are visible to it.
    /// </summary>
    private List<ItemShopOneData>   mDispList = new List<ItemShopOneData>();
 
    /// <summary>
    /// Category of the open inner list; IDs 1000 to 1999 also show the search button, and 3 is the
    /// license shop.
    /// </summary>
    private int             		mNowShopCategory;
    /// <summary>
    /// Currency item of the open category, used for the info text, the owned count and the icon
    /// beside it.
    /// </summary>
    private ItemModel       		mNowFunds;
    /// <summary>
    /// Selected top tab; only master categories whose tabCategory matches it get a banner.
    /// </summary>
    private MstItemShopCategory.TabCategory mTabCategory;

    /// <summary>
    /// Bars of the current inner list; UpdateShopList destroys and rebuilds them, and
    /// updateShopLineupList reparents them each frame.
    /// </summary>
    private List<ShopLineupList> mShopLineupList;
    private HsScroll mHsScroll;
    /// <summary>
    /// Vertical spacing of inner list bars; the first bar is centred half a spacing below the top.
    /// </summary>
    private float mBarSize;
    /// <summary>
    /// Scroll position handed to resetScroll on the next layout, then reset to 0.
    /// </summary>
    private float BarPosY;

    /// <summary>
    /// Pairs one instantiated bar with its shop entry and its index in the source list, which may
    /// skip numbers because filtered entries get no bar.
    /// </summary>
    private class ShopLineupList
    {
        public int        index;
        public ItemShopOneData data;
        public Transform        obj;
    }

    /// <summary>
    /// Lineup container template, passed to the lineup window each time it opens.
    /// </summary>
    GameObject      mLineupContainer;
    private Transform   mWindowLineup;

    /// <summary>
    /// Resets the state machine and finds the scene root by the class name; Update's INIT step
    /// reads mScene, so this must come first.
    /// </summary>
    public override void Initialize()
	{
		mStep = STEP.INIT;

        //
        mScene = GameObject.Find(GetType().ToString());

        //
        mNext = CmnMenu.MENU.NONE;

        mCheckChangeDay   = false;
        // With this spacing a three-bar list sits at y = -80, -240 and -400.
        mBarSize          = 160f;
    }

    /// <summary>
    /// Instantiates the loaded GUI, keeps references to the parts used later and wires every
    /// button; called once from WAIT after all bundles have loaded.
    /// </summary>
    private void initAsset()
    {
        // GUI
        mGuiShop = AssetUtil.InstantiateAssetBundle("GUI_Shop");

        mShopBar = AssetUtil.InstantiateAssetBundle("Shop_Btn_Bar");
        mShopTopBanner = AssetUtil.InstantiateAssetBundle("Shop_btn_banner");
        // The top banner scroll view sits under the ShopTop node, which is searched first.
        mScrShopTop = ProjectUtil.findObj(ProjectUtil.findObj(mGuiShop.transform, "ShopTop"), "ScrollView").gameObject;


        // The inner list panel; its name comes from the prefab and it also hosts the non-license
        // categories.
        mLicenseShop = ProjectUtil.findObj(mGuiShop.transform, "MedalShop").gameObject;

        mScrLicenseBar = ProjectUtil.findObj(mLicenseShop.transform, "ScrollView").gameObject;
 
        // Custom scroller on the inner list; its chkIn test decides each frame which bars are
        // parented under it.
        mHsScroll = mScrLicenseBar.AddComponent<HsScroll>();
        mHsScroll.setMovement(HsScroll.MOVEMENT.VERTICAL);
        mHsScroll.setOff(270f);

        // Created before the card icon so the icon and lineup container can be placed inside it.
        mUnUse = new GameObject("UnUse");

        mShopBar.gameObject.AddComponent<HsDragScroll>();
 
        // カードアイコン
        mCardIcon   = AssetUtil.InstantiateAssetBundle("Card_Icon", mUnUse.transform);
        // Added to the template so every clone of it carries a drag-scroll component.
        mCardIcon.AddComponent<HsDragScroll>();

        // A CharCardIcon component is added to the Card child and its info cleared, leaving an
        // empty icon for users of the template to fill.
        ProjectUtil.findObj(mCardIcon.transform, "Card").gameObject.AddComponent<CharCardIcon>();
        ProjectUtil.findObj(mCardIcon.transform, "Card").GetComponent<CharCardIcon>().info  = null;
        
        // Removes these children from the template so no clone shows level, limit-break, gacha,
        // event or skill marks.
        ProjectUtil.destroyObj(mCardIcon.transform, "wakeup");
        ProjectUtil.destroyObj(mCardIcon.transform, "txt_lv");
        ProjectUtil.destroyObj(mCardIcon.transform, "num_lv");
        ProjectUtil.destroyObj(mCardIcon.transform, "Auth_Limitover_color");
        ProjectUtil.destroyObj(mCardIcon.transform, "Auth_Limitover");
        ProjectUtil.destroyObj(mCardIcon.transform, "gacha_info");
        ProjectUtil.destroyObj(mCardIcon.transform, "mark_eventbonus");
        ProjectUtil.destroyObj(mCardIcon.transform, "fnt_get");
        ProjectUtil.destroyObj(mCardIcon.transform, "AcceInfo");
        ProjectUtil.destroyObj(mCardIcon.transform, "SkllLv");
        ProjectUtil.destroyObj(mCardIcon.transform, "mark_explus");
        
        // The currency count stays hidden until a category is opened, since it describes that
        // category's currency.
        ProjectUtil.findObj(mGuiShop.transform, "Item_number").gameObject.SetActive(false);
        
        // Tapping the character image plays one of the random voice cues.
        ProjectUtil.findObj(mGuiShop.transform, "tex_Marinka").gameObject.AddComponent<NGUIOnClick>().add(ClickMarinka);

        mLineupContainer    = AssetUtil.InstantiateAssetBundle("Gacha_LineupContainer", mUnUse.transform);

        // Deactivating the holder keeps templates invisible; clones made from them start inactive,
        // which is why each clone is activated after Instantiate.
        mUnUse.SetActive(false);
        mUnUse.transform.parent = mGuiShop.transform;
        mShopBar.transform.parent = mUnUse.transform;
        mShopTopBanner.transform.parent = mUnUse.transform;

        // ノア
        if (NoahManager.GetOfferFlag())
        {
            EventDelegate.Add(ProjectUtil.findObj(mGuiShop.transform, "Btn_noah").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickNoahPass));
            ProjectUtil.findObj(mGuiShop.transform, "Btn_noah").gameObject.SetActive(true);
        }
        else
        {
            ProjectUtil.findObj(mGuiShop.transform, "Btn_noah").gameObject.SetActive(false);
        }

        // The purchase tab is selected first, which is also the only tab that gets the hero stone
        // and pod banners.
        mTabCategory = MstItemShopCategory.TabCategory.PURCHASE;

        Transform tabarea = ProjectUtil.findObj(mGuiShop.transform, "ShopTop").Find("Tab_shoptop");
        // Each tab sets mTabCategory and rebuilds the banner list.
        EventDelegate.Add(ProjectUtil.findObj(tabarea, "Btn_shop01").GetComponent<UIButton>().onClick, new EventDelegate.Callback(clickPurchaseTab));
        EventDelegate.Add(ProjectUtil.findObj(tabarea, "Btn_shop02").GetComponent<UIButton>().onClick, new EventDelegate.Callback(clickExchangeTab));
        EventDelegate.Add(ProjectUtil.findObj(tabarea, "Btn_shop03").GetComponent<UIButton>().onClick, new EventDelegate.Callback(clickLimitTab));

        EventDelegate.Add(ProjectUtil.findObj(mLicenseShop.transform, "btn_search").GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickHeroLineupOpen));

        mWindowLineup = ProjectUtil.findObj(mGuiShop.transform, "Window_Lineup");

        //バーの位置初期化
        mShopLineupList = new List<ShopLineupList>();

    }

    /// <summary>
    /// Advances the state machine one step per frame.
    /// </summary>
    public override void Update()
    {
        switch(mStep)
		{
		case STEP.INIT:
            {
                // Loading runs at priority 0 when the scene is visible and 99 when it is
                // preloading in the background; WAIT raises it to 0 once the scene shows.
                int priority = mScene.activeSelf ? 0 : 99;
                AssetUtil.LoadAssetBundles(LoadList ,GetType(), priority);
                AssetUtil.LoadSound("se_shop", GetType(), priority);
                // Clears cached shop data so WAIT can treat a non-null GetItemShopData as the
                // fresh result arriving.
                DataManager.ClearItemShopData();
                PurchaseManager.GetInstance().SetupProduct();
                mStep = STEP.WAIT;
            }
            break;

		case STEP.WAIT:
            // Each guard keeps WAIT polling until the scene is visible, shop data exists and store
            // products are set up.
            if (!mScene.activeSelf)
            {
				break;
            }
            if (DataManager.GetItemShopData() == null)
            {
                break;
            }
            if (PurchaseManager.GetInstance().IsFinishSetupProduct() == false)
            {
                break;
            }
            // Still loading: bundles are raised to top priority and the loading window is shown
            // until they finish.
            if (AssetUtil.IsLoadingAssetBundle(GetType()))
            {
                AssetUtil.ChangeLoadAssetBundlePriority(GetType(), 0);
                SceneManager.GetInstance().SetLoadingWindow(true);
            }
            else
            {
                SceneManager.GetInstance().SetLoadingWindow(false);
                initAsset();
                // Strips UIPlaySound components under the shop GUI, so button sounds come only
                // from the explicit SoundManager calls here.
                ProjectUtil.destroyComponent<UIPlaySound>(mGuiShop.transform);

                SoundManager.PlayBGM("srb_bgm010");
                SoundManager.LoadCueSheet("se_shop");
                SoundManager.Play("srb_se_shop_in");

                // The scroll controller is attached to the bar template but drives the top banner
                // scroll view it was initialised with.
                mShopTopScrollCtrl = mShopBar.AddComponent<UIScrollViewController>();
                mShopTopScrollCtrl.Initialize(mScrShopTop);

                // いったんオフ
                mShopTopScrollCtrl.SetActive(false);
                // Both scroll views use a top pivot so content is laid out from the top edge.
                mScrShopTop.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Top;
                mScrLicenseBar.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Top;
                // A nonzero jump ID from the common window opens that category directly; otherwise
                // the banner list is built and the inner panel hidden.
                if (CmnWindow.GetInstance().mJumpShopCategoryId == 0)
                {
                    SetShopTopListShow();
                    mLicenseShop.SetActive(false);
                }
                else
                {
                    SetShopInnerListShow();
                    mVisibleLicenceShop   = true;
                }

                // 有効に差し戻し
                mScrShopTop.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
                mShopTopScrollCtrl.SetActive(true);
                mShopTopScrollCtrl.RequestDragAmount(0, 0, false);
                mScrShopTop.GetComponent<UIScrollView>().ResetPosition();

                // Builds inactive copies of the banner and bar templates under specialset_bar and
                // hands them to the item window, which fills them for the selected entry.
                Transform special = ProjectUtil.findObj(mGuiShop.transform, "specialset_bar");

                GameObject SpecialBarObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                SpecialBarObj.transform.parent = special;
                SpecialBarObj.transform.localScale = new Vector3(1, 1, 1);
                SpecialBarObj.transform.localPosition = new Vector3(0, 0, 0);
                SpecialBarObj.name = "SpecialBarObj";
                SpecialBarObj.SetActive(false);

                GameObject MedalBarObj = (GameObject)GameObject.Instantiate(mShopBar);
                MedalBarObj.transform.parent = special.Find("medal_bar");
                MedalBarObj.transform.localScale = new Vector3(1, 1, 1);
                MedalBarObj.transform.localPosition = new Vector3(0, 0, 0);
                MedalBarObj.name = "MedalBarObj";
                MedalBarObj.SetActive(false);

                SceneShopMedalWindow itemWindow = ProjectUtil.GetComponentFromObj<SceneShopMedalWindow>(mGuiShop, "Window_item");
                itemWindow.mBar = MedalBarObj;
                itemWindow.mSpecialBar = SpecialBarObj;
                itemWindow.mBar.GetComponent<MedalBarData>().mCardIcon = mCardIcon;

                // Baseline for the purchase-sound check in LIVE.
                heroStone   = DataManager.GetUserData().GetHeroStone();

                // 最後に見たストアIDが有ったら、そのIDで、ひじきバッジ削除
                if (DataManager.GetInstance().ShopBadgeID != 0)
                {
                    // Storing the last viewed store ID here is what clears the shop badge.
                    PlayerPrefs.SetInt(PREFS_KEY, DataManager.GetInstance().ShopBadgeID);
                }

                mCheckChangeDay = false;

                mStep = STEP.LIVE;
            }
            break;

        case STEP.LIVE:
            
            // Runs the day-change check once after each entry into LIVE.
            if (!mCheckChangeDay)
            {
                NetworkManager.GetInstance().CheckChangeDay();
                mCheckChangeDay = true;
            }

            // The menu's return button follows the same path as ClickReturn's back navigation.
            if (CmnMenu.GetInstance().getReturn())
            {
                ClickReturn();
            }
            if (clickNoahPass)
            {
                NoahManager.Offer();
                clickNoahPass = false;
            }
  
            // While the item window is open, any pending menu selection is cancelled so the scene
            // cannot switch underneath it.
            if(ProjectUtil.findObj(mGuiShop.transform, "Window_item").gameObject.activeSelf)
            {
                CmnMenu.GetInstance().cancelMenu();
            }

            // 課金ショップのキャンペーン表示切り替え
            if (mTabCategory == MstItemShopCategory.TabCategory.PURCHASE)
            {
                // The EireiBar banner only exists on the purchase tab, so the campaign text is
                // refreshed only then; an empty string hides the campaign badge.
                if (DataManager.GetItemShopData().GetCampaignStringByHeroStone() != string.Empty)
                {
                    mScrShopTop.transform.Find("EireiBar").Find("campaign").gameObject.SetActive(true);
                    mScrShopTop.transform.Find("EireiBar").Find("campaign").Find("txt_campaign").GetComponent<UILabel>().text = DataManager.GetItemShopData().GetCampaignStringByHeroStone();
                }
                else
                {
                    mScrShopTop.transform.Find("EireiBar").Find("campaign").gameObject.SetActive(false);
                }
            }
            

            // LIST
            if (mVisibleLicenceShop)
            {
                CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);
                CmnMenu.GetInstance().setInfo(mNowFunds.GetItemName() + "をアイテムと交換できます");
                ProjectUtil.findObj(mGuiShop.transform, "Item_number").gameObject.SetActive(true);

                if (DataManager.GetUserItem(mNowFunds.GetItemId()) != null)
                {
                    ProjectUtil.findObj(mGuiShop.transform, "Item_number").Find("num_number").GetComponent<UILabel>().text = DataManager.GetUserItem(mNowFunds.GetItemId()).num.ToString();
                }
                else
                {
                    ProjectUtil.findObj(mGuiShop.transform, "Item_number").Find("num_number").GetComponent<UILabel>().text = "0";
                }

                // ヒーローラインナップリストバーの更新
                updateShopLineupList(mShopLineupList);

                // 検索リストで選択されたアイテムのウィンドウを開く
                if(ProjectUtil.findObj(mGuiShop.transform, "Window_Lineup").GetComponent<SceneShopHeroLineup>().clickFlag)
                {
                    ClickSelectItem(ProjectUtil.findObj(mGuiShop.transform,"Window_Lineup").GetComponent<SceneShopHeroLineup>().clickOneData, false);
                    ProjectUtil.findObj(mGuiShop.transform, "Window_Lineup").GetComponent<SceneShopHeroLineup>().CloseBtn(); 
                    ProjectUtil.findObj(mGuiShop.transform,"Window_Lineup").GetComponent<SceneShopHeroLineup>().clickFlag = false;
                }
            }
            else
            {
                // On the top view the return button goes home and the currency count is hidden.
                CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.HOME);
                CmnMenu.GetInstance().setInfo("ショップを選択してください");
                ProjectUtil.findObj(mGuiShop.transform, "Item_number").gameObject.SetActive(false);
            }
            CmnMenu.GetInstance().setTitle("ショップ");

            // Flags raised by the item window after a purchase; each is handled once and cleared,
            // rebuilding the inner list for the current category or the banner list.
            var shopWindow = ProjectUtil.GetComponentFromObj<SceneShopMedalWindow>(mGuiShop, "Window_item");
            if (shopWindow.isUpdateStorecontents)
            {
                UpdateShopList(DataManager.GetItemShopData().getShopList(mNowShopCategory));
                shopWindow.isUpdateStorecontents = false;
            }
            // ウインドウの最終チェック時にShopTopの表示をリフレッシュ
            if (shopWindow.updateShopTop)
            {
                SetShopTopListShow();
                shopWindow.updateShopTop = false;
            }

			// When BtnOK is set, the common window is reset with placeholder contents and yes/no
			// buttons.
			if (CmnWindow.GetInstance().BtnOK)
			{
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text",
				                                          CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}

            // A rise in hero stones plays the purchase sound; a drop only updates the baseline.
            // For example 100 to 150 plays it, 150 to 120 does not.
            if (heroStone != DataManager.GetUserData().GetHeroStone())
            {
                if (heroStone < DataManager.GetUserData().GetHeroStone())
                {
                    SoundManager.Play("srb_se_shop_buy");

                    heroStone   = DataManager.GetUserData().GetHeroStone();
                }
                else
                {
                    heroStone   = DataManager.GetUserData().GetHeroStone();
                }
            }

            // キャンセル
			if(mNext == CmnMenu.MENU.NONE)
			{
                // A menu choice is only taken when none is pending, so an earlier choice is not
                // overwritten.
                mNext = CmnMenu.GetInstance().getMenu();
			}
            // Choosing the shop again from inside the shop is cancelled; from the inner list it
            // acts like pressing return.
            if (mNext == CmnMenu.MENU.SHOP)
            {
                mNext = CmnMenu.MENU.NONE;
                CmnMenu.GetInstance().cancelMenu();
                if (mVisibleLicenceShop)
                {
                    ClickReturn();
                }
            }
			
            // Hiding the scene or picking another destination disables input through the scene's
            // UICamera, reports the end and parks in SLEEP.
            if (!mScene.activeSelf ||
                (mNext != CmnMenu.MENU.NONE))
            {
				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;

				IsEnd(true);
				
				mStep = STEP.SLEEP;
            }
			else
			{
                // A quest jump requested from the pod window is copied into this scene's
                // destination and cleared at its source; since mNext is then set, the next frame
                // leaves.
                if(CmnWindow.GetInstance().mCanipodJumpQuest)
                {
                    mNext = CmnWindow.GetInstance().mNext;
                    mNextSceneParam = CmnWindow.GetInstance().mNextSceneParam;
                    CmnWindow.GetInstance().mNext = CmnMenu.MENU.NONE;
                    CmnWindow.GetInstance().mNextSceneParam = null;
                }
                // The common menu is hidden while the lineup window is open.
                CmnMenu.GetInstance().hideMenu(mWindowLineup.gameObject.activeSelf);
            }

            break;

        case STEP.SLEEP:
			// On reactivation the pending destination is dropped, input and the end flag are
			// restored, and the day-change check is rearmed before returning to LIVE.
			if(mScene.activeSelf)
			{
                mNext = CmnMenu.MENU.NONE;
				IsEnd(false);

				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;
                mCheckChangeDay = false;

				
				mStep = STEP.LIVE;
			}
            break;
        }
    }

    /// <summary>
    /// Prepares one inner list bar: names it by source index, parks it in the holder, gives its
    /// MedalBarData the entry and card icon template, and hooks its Btn_change child to
    /// ClickSelectItem. It returns a new entry each time.
    /// </summary>
    ShopLineupList makeBar(int index, ItemShopOneData data, Transform trans)
    {
        ShopLineupList one  = new ShopLineupList();

        trans.name = index.ToString();

        // Parking first keeps new bars hidden until updateShopLineupList moves visible ones under
        // the scroller.
        trans.SetParent(mUnUse.transform, false);

        //ストアのデータ
        trans.GetComponent<MedalBarData>().OneData = data;
        trans.GetComponent<MedalBarData>().mCardIcon    = mCardIcon;

        // ストアバーの上選択ボタン
        ProjectUtil.findObj(trans, "Btn_change").gameObject.AddComponent<NGUIOnClick>().add(ClickSelectItem);

        one.index   = index;
        one.data    = data;

        one.obj     = trans;

        return one;
    }

    /// <summary>
    /// Parks every current bar, then stacks the given bars downward from -80 in steps of 160 and
    /// sets the scroll size. For three bars the last step leaves posy at -560, giving a size of 560
    /// - 64 = 496; for an empty list the size is 80 - 64 = 16.
    /// </summary>
    void setShopLineupList(List<ShopLineupList> lst)
    {
        // Parking all bars resets any parenting from the previous list before the next frame's
        // chkIn pass.
        foreach(ShopLineupList one in mShopLineupList)
        {
            one.obj.SetParent(mUnUse.transform, false);
        }

        float posy  = -mBarSize * 0.5f;
        foreach(ShopLineupList one in lst)
        {

            one.obj.localPosition   = new Vector3(0f, posy, 0f);
            posy -= mBarSize;
        }

        mHsScroll.setSize(- posy + (- mBarSize * 0.4f));
        // Applies the stored scroll position, then resets it so later layouts start from 0.
        mHsScroll.resetScroll(BarPosY);
        BarPosY = 0f;
    }

    //メダルバー(ラインナップバー)の更新
    void updateShopLineupList(List<ShopLineupList> lst)
    {
        foreach(ShopLineupList one in lst)
        {
            // Positions are fixed by setShopLineupList, so only scroll movement changes which bars
            // pass chkIn.
            if(mHsScroll.chkIn(one.obj.localPosition.y))
            {
                // Parents are only changed when they differ, avoiding a reparent per bar on every
                // frame.
                if(one.obj.parent!= mHsScroll.transform)
                {
                    one.obj.SetParent(mHsScroll.transform, false);
                }
            }
            else
            {
                if(one.obj.parent == mHsScroll.transform)
                {
                    one.obj.SetParent(mUnUse.transform, false);
                }
            }
        }
    }

    // 指定のショップリストでUIの内容を更新
    void UpdateShopList(IList<ItemShopOneData> list)
    {
        // Rebuilds the inner list: old bars are destroyed, then each entry gets a bar if it is on
        // sale now and still exchangeable.
        foreach(ShopLineupList one in mShopLineupList)
        {
            ProjectUtil.destroyObj(one.obj.gameObject);
            one.obj = null;
        }
        mShopLineupList.Clear();

        // リストに入っていない場合は表示を出さないように対応
        mDispList.Clear();

        DateTime now        = TimeManager.Now;
        int index           = 0;

        for(int i = 0; i < list.Count; i++)
        {
            // An entry is shown only when start is at or before now and now is before the end;
            // times are stored as DateTime binary values.
            if(now.CompareTo(DateTime.FromBinary(list[i].sellStartTime)) >= 0 &&
                now.CompareTo(DateTime.FromBinary(list[i].sellEndTime)) < 0)
            {}
            else
            {
                continue;
            }

            // ショップの交換回数が (残り交換可能な数が0以下のとき && 無制限でないとき)
            if(list[i].getExchangeableNum() <= 0 && list[i].getExchangeableNum() != -1)
            {
                continue;
            }

            GameObject trans    = (GameObject)GameObject.Instantiate(mShopBar);
            trans.SetActive(true);

            // The source index i is passed, so if entries 0 and 2 are shown and 1 filtered, the
            // bars are named "0" and "2".
            ShopLineupList one  = makeBar(i, list[i], trans.transform);
            if(one != null)
            {
                mShopLineupList.Add(one);
                index++;
                mDispList.Add(list[i]);
            }
        }
        setShopLineupList(mShopLineupList);

        // The no-item text shows when no entry passed the filters.
        ProjectUtil.findObj(mLicenseShop.transform, "txt_noitem").gameObject.SetActive(index <= 0);

        // 検索表示
        if (mNowShopCategory >= 1000 && mNowShopCategory <= 1999)
        {
            ProjectUtil.findObj(mLicenseShop.transform, "btn_search").gameObject.SetActive(true);
        }
        else
        {
            ProjectUtil.findObj(mLicenseShop.transform, "btn_search").gameObject.SetActive(false);
        }
    }

    // ショップ一覧表示
    void SetShopTopListShow()
    {
        // Rebuilds the banner list for the current tab, resetting scroll offset and scroll bar to
        // the top first.
        mShopTopScrollCtrl.Clear();

        // 位置を復元
        if (mShopTopScrollCtrl.OffsetPos != 0)
        {
            mShopTopScrollCtrl.OffsetPos    = 0f;
        }
        ProjectUtil.findObj(mGuiShop.transform, "ShopTop").Find("Scroll Bar").GetComponent<UIScrollBar>().value = 0f;


        // Counts added banners; zero shows the no-shop text at the end.
        int add_count = 0;

        // 課金通貨購入の時は、ここでカニポを追加
        if (mTabCategory == MstItemShopCategory.TabCategory.PURCHASE)
        {
            {
                GameObject EireiBarObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                EireiBarObj.transform.SetParent(mScrShopTop.transform, false);
                EireiBarObj.SetActive(true);
                EireiBarObj.name = "EireiBar";
                ProjectUtil.GetComponentFromObj<UISprite>(EireiBarObj.transform, "Background").spriteName = "shop_banner_shop";
                EventDelegate.Add(EireiBarObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickEireiseki));
                mShopTopScrollCtrl.Add(EireiBarObj);
                add_count++;

            }


            // ポッドのバナー（ポッドのデータがある時のみ表示する）
            if ((DataManager.GetLoginBonusByNoRequest().userWonderPotList != null) &&
                (CanipodManager.GetInstance().GetMstWonderPodData() != null) &&
                (DataManager.GetLoginBonusByNoRequest().userWonderPotList.Count > 0) &&
                (CanipodManager.GetInstance().GetMstWonderPodData().Count > 0))
            {
                GameObject CanipodObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                CanipodObj.transform.SetParent(mScrShopTop.transform, false);
                CanipodObj.SetActive(true);
                CanipodObj.name = "Canipod";
                ProjectUtil.GetComponentFromObj<UISprite>(CanipodObj.transform, "Background").spriteName = "shop_banner_noahpass";
                EventDelegate.Add(CanipodObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickCanipod));
                mShopTopScrollCtrl.Add(CanipodObj);
                add_count++;

                bool                    isExitsContinued = false;
                long                    continuedFinishTime = 0L;
                // 購入アイコン（継続購入がある場合は"shop_icon_buy"、購入可能なポッドがある場合は"shop_icon_receipt"、それ以外は""）
                for (CanipodManager.CanipodType dispIndex = CanipodManager.CanipodType.CaniPodType_First; 
                    dispIndex < CanipodManager.CanipodType.CaniPodType_End; 
                    dispIndex++)
                {
                    if (CanipodManager.GetInstance().CheckContinuedPurchasePod(dispIndex))
                    {
                        isExitsContinued = true;
                        // 購入期限最大が取れるように時間を記録。
                        long finishTime = CanipodManager.GetInstance().GetContinuedPurchasePodSaleFinishTime(dispIndex, true);
                        if (continuedFinishTime <= 0 || 
                            continuedFinishTime < finishTime)
                        {
                            continuedFinishTime = finishTime;
                              
                        }
                    }
                }
                string	buyIcon	= string.Empty;
				
                // Icon choice: any continued purchase shows the buy icon; otherwise the first
                // purchasable pod shows the receipt icon; otherwise the sprite name stays empty.
                if (isExitsContinued)
                {
                    buyIcon = "shop_icon_buy";
                }
                else
                {
                    for (CanipodManager.CanipodType dispIndex = CanipodManager.CanipodType.CaniPodType_First; 
                    dispIndex < CanipodManager.CanipodType.CaniPodType_End; 
                    dispIndex++)
                    {
                        if (CanipodManager.GetInstance().CheckPurchasePod(dispIndex))
                        {
                            buyIcon	= "shop_icon_receipt";
                            break;
                        }
                    }
                }

                // バナーショップアイコンの表示
                UISprite    buyIconObj = CanipodObj.transform.Find("icon_canipod").GetComponent<UISprite>();
                buyIconObj.gameObject.SetActive(true);
                buyIconObj.spriteName = buyIcon;
            }
        }
        
        // Each enabled category adds banners by kind: 2 adds one per preset set, 3 adds the
        // license banner, and any other adds a generic banner carrying its category ID.
        foreach(MstItemShopCategory shopMst in DataManager.GetItemShopData().GetEnableCategoryMstList())
        {
            switch(shopMst.category)
            {
            case 2:
                // 特別セットの場合
                if(shopMst.tabCategory == mTabCategory &&
                    DataManager.GetItemShopData().getPresetShopList() != null)
                {
                    foreach(ItemShopOneData one in DataManager.GetItemShopData().getPresetShopList())
                    {
                        // 残り交換可能な数が0以下のとき（かつ無制限でないとき）は表示しない
                        if(one.getExchangeableNum() != -1 && one.getExchangeableNum() <= 0)
                        {
                            continue;
                        }

                        GameObject SpecialBarObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                        SpecialBarObj.transform.SetParent(mScrShopTop.transform, false);
                        SpecialBarObj.SetActive(true);
                        ProjectUtil.GetComponentFromObj<UISprite>(SpecialBarObj.transform, "Background").spriteName = "shop_banner_specialset";

                        Transform specialset = ProjectUtil.findObj(SpecialBarObj.transform, "specialset");
                        specialset.gameObject.SetActive(true);

                        ProjectUtil.GetComponentFromObj<UILabel>(specialset, "txt_title").
                            text = ItemUtil.GetItemModel(one.itemId).GetItemName();
                        ProjectUtil.GetComponentFromObj<UILabel>(specialset, "txt_info").
                            text = ItemUtil.GetItemModel(one.itemId).GetItemInfo();

                        # region 残り時間の表示

                        DateTime now        = TimeManager.Now;
                        DateTime sellEndTime = DateTime.FromBinary(one.sellEndTime);
                        TimeSpan diff       = sellEndTime - now;

                        // Only the largest nonzero unit is shown: hours are read only when days
                        // are 0, minutes only when hours are 0. For example 2 days 5 hours shows
                        // "2日", 3 hours 20 minutes shows "3時間", 45 minutes shows "45分".
                        int theDays         = diff.Days;
                        int theHours        = 0;
                        if(theDays == 0)
                        {
                            theHours        = diff.Hours;
                        }

                        int theMinutes      = 0;
                        if(theHours == 0)
                        {
                            theMinutes      = diff.Minutes;
                        }

                        // End dates in 2030 or later show the no-deadline text instead of a
                        // countdown.
                        if (sellEndTime.Year >= 2030)
                        {
                            ProjectUtil.findObj(specialset, "txt_nondead").gameObject.SetActive(true);
                            ProjectUtil.findObj(specialset, "num_time").gameObject.SetActive(false);
                            ProjectUtil.findObj(specialset, "txt_at").gameObject.SetActive(false);
                        }
                        else
                        {
                            ProjectUtil.findObj(specialset, "txt_nondead").gameObject.SetActive(false);
                            ProjectUtil.findObj(specialset, "num_time").gameObject.SetActive(true);
                            ProjectUtil.findObj(specialset, "txt_at").gameObject.SetActive(true);

                            if(theDays > 0)
                            {
                                ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_time").text = theDays.ToString() + "日";
                            }
                            else if(theDays <= 0 && theHours > 0)
                            {
                                ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_time").text = theHours.ToString() + "時間";
                            }
                            else if(theDays <= 0 && theHours <= 0)
                            {
                                ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_time").text = theMinutes.ToString() + "分";
                            }
                        }
                        # endregion

                        # region 交換回数の表示

                        // -1 shows the unlimited text; otherwise the count is wrapped in NGUI
                        // colour tags.
                        if(one.getExchangeableNum() == -1)
                        {
                            ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_change").text =
                                "無制限";
                        }
                        else
                        {
                            ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_change").text =
                                "[E6FF00FF]"
                                + one.getExchangeableNum().ToString() + "[-]回";
                        }

                        # endregion

                        // 英霊石の表記名変更
                        if (one.price_item_id == 20005)
                        {
                            ProjectUtil.GetComponentFromObj<UILabel>(specialset, "txt_eireiseki_title").text =
                                "英霊石（有償）";
                        }
                        else if (one.price_item_id == 20002)
                        {
                            ProjectUtil.GetComponentFromObj<UILabel>(specialset, "txt_eireiseki_title").text =
                                "英霊石";
                        }
                        ProjectUtil.GetComponentFromObj<UILabel>(specialset, "num_eireiseki").text =
                            one.price.ToString();

                        // PresetBarData marks this as a preset bar, so ClickSelectItem opens the
                        // window in special mode.
                        SpecialBarObj.gameObject.AddComponent<PresetBarData>().OneData = one;
                        SpecialBarObj.gameObject.AddComponent<NGUIOnClick>().add(ClickSelectItem);

                        mShopTopScrollCtrl.Add(SpecialBarObj);
                        add_count++;
                    }
                }

                break;

            // The license banner opens the fixed category 3 through ClickLicenseShop and shows the
            // license campaign text when there is one.
            case 3:
                if(shopMst.tabCategory == mTabCategory)
                {
                    GameObject LicenseBarObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                    LicenseBarObj.transform.SetParent(mScrShopTop.transform, false);
                    LicenseBarObj.SetActive(true);
                    ProjectUtil.GetComponentFromObj<UISprite>(LicenseBarObj.transform, "Background").spriteName = "shop_banner_tagteamproof";
                    ProjectUtil.GetComponentFromObj<UITexture>(LicenseBarObj.transform, "Http_Background").gameObject.SetActive(false);
                    EventDelegate.Add(LicenseBarObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickLicenseShop));
                    mShopTopScrollCtrl.Add(LicenseBarObj);

                    // キャンペーンの表示
                    if (DataManager.GetItemShopData().GetCampaignStringByLicense() != string.Empty)
                    {
                        LicenseBarObj.transform.Find("campaign").gameObject.SetActive(true);
                        LicenseBarObj.transform.Find("campaign").Find("txt_campaign").GetComponent<UILabel>().text =  DataManager.GetItemShopData().GetCampaignStringByLicense();
                    }
                    else
                    {
                        LicenseBarObj.transform.Find("campaign").gameObject.SetActive(false);
                    }

                    add_count++;
                }
                break;

            // Generic banners hold their category in CmnShopTopBarData, which ClickCmnShopId reads
            // through UIButton.current when the banner is tapped.
            default:
                if(shopMst.tabCategory == mTabCategory)
                {
                    GameObject CmnShopBarObj = (GameObject)GameObject.Instantiate(mShopTopBanner);
                    CmnShopBarObj.transform.SetParent(mScrShopTop.transform, false);
                    CmnShopBarObj.SetActive(true);
                    CmnShopBarObj.gameObject.AddComponent<CmnShopTopBarData>().ShopCategory = shopMst.category;
                    EventDelegate.Add(CmnShopBarObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ClickCmnShop));
                    mShopTopScrollCtrl.Add(CmnShopBarObj);
                    // Generic banners show the texture background loaded by the Banner component
                    // instead of the sprite background.
                    ProjectUtil.findObj(CmnShopBarObj.transform, "Background").gameObject.SetActive(false);
                    ProjectUtil.findObj(CmnShopBarObj.transform, "Http_Background").gameObject.SetActive(true);

                    // バナー表示となるかもしれない
                    Banner banner_scipt = ProjectUtil.GetComponentFromObj<UITexture>(CmnShopBarObj.transform, "Http_Background").GetComponent<Banner>();
                    // The Banner component is added only if the template did not already carry
                    // one.
                    if (banner_scipt == null)
                    {
                        // なければコンポーネント入れる
                        banner_scipt = ProjectUtil.GetComponentFromObj<UITexture>(CmnShopBarObj.transform, "Http_Background").gameObject.AddComponent<Banner>();
                    }


                    // The banner name "test" also turns on the sprite background with the Noah
                    // pass sprite.
                    if (shopMst.bannerTex == "test")
                    {
                        ProjectUtil.GetComponentFromObj<UISprite>(CmnShopBarObj.transform, "Background").spriteName = "shop_banner_noahpass";
                        ProjectUtil.findObj(CmnShopBarObj.transform, "Background").gameObject.SetActive(true);
                    }

                    banner_scipt.banner = shopMst.bannerTex;

                    // キャンペーンの表示
                    if (shopMst.infoText != string.Empty)
                    {
                        CmnShopBarObj.transform.Find("campaign").gameObject.SetActive(true);
                        CmnShopBarObj.transform.Find("campaign").Find("txt_campaign").GetComponent<UILabel>().text = shopMst.infoText;
                        CmnShopBarObj.transform.Find("campaign").Find("icon_campaign").gameObject.SetActive(false);
                    }
                    else
                    {
                        CmnShopBarObj.transform.Find("campaign").gameObject.SetActive(false);
                    }


                    add_count++;
                }
                break;
            }
        }

        // タブボタンの有効・無効
        Transform tabarea = ProjectUtil.findObj(mGuiShop.transform, "ShopTop").Find("Tab_shoptop");

        // The current tab's button is disabled so it cannot be chosen again, and the other two are
        // enabled.
        switch(mTabCategory)
        {
        case MstItemShopCategory.TabCategory.PURCHASE:
            ProjectUtil.findObj(tabarea, "Btn_shop01").GetComponent<UIButton>().isEnabled = false;
            ProjectUtil.findObj(tabarea, "Btn_shop02").GetComponent<UIButton>().isEnabled = true;
            ProjectUtil.findObj(tabarea, "Btn_shop03").GetComponent<UIButton>().isEnabled = true;
        break;

        case MstItemShopCategory.TabCategory.EXCHANGE:
            ProjectUtil.findObj(tabarea, "Btn_shop01").GetComponent<UIButton>().isEnabled = true;
            ProjectUtil.findObj(tabarea, "Btn_shop02").GetComponent<UIButton>().isEnabled = false;
            ProjectUtil.findObj(tabarea, "Btn_shop03").GetComponent<UIButton>().isEnabled = true;
        break;

        case MstItemShopCategory.TabCategory.LIMIT:
            ProjectUtil.findObj(tabarea, "Btn_shop01").GetComponent<UIButton>().isEnabled = true;
            ProjectUtil.findObj(tabarea, "Btn_shop02").GetComponent<UIButton>().isEnabled = true;
            ProjectUtil.findObj(tabarea, "Btn_shop03").GetComponent<UIButton>().isEnabled = false;
        break;
        }

        ProjectUtil.findObj(ProjectUtil.findObj(mGuiShop.transform, "ShopTop"), "txt_noshop").gameObject.SetActive(add_count <= 0);

    }

    /// <summary>
    /// Builds the banner list and then opens the category requested by the common window, clearing
    /// that request so it opens only once.
    /// </summary>
    void SetShopInnerListShow()
    {
        SetShopTopListShow();
        
        // 指定のショップを開く
        ClickCmnShopId(CmnWindow.GetInstance().mJumpShopCategoryId);
        // 指定を消去
        CmnWindow.GetInstance().mJumpShopCategoryId    = 0;
    }

	/// <summary>
	/// Taps are accepted only when no destination is pending, no common window or menu is open, and
	/// SceneHeroInfo is not active.
	/// </summary>
	private bool btnOK()
    {
        if(mNext != CmnMenu.MENU.NONE ||
           CmnWindow.GetInstance().isActive() ||
           CmnMenu.GetInstance().isMenu() ||
           SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))

        {
            return false;
        }
        
        return true;
    }

    private void ClickReturn()
    {

        // Back navigation closes the innermost layer first: the item window, then the lineup
        // window, then the inner list, and only from the top view does it head home.
        if(mGuiShop.transform.Find("Window_item").gameObject.activeSelf)
        {
            mGuiShop.transform.Find("Window_item").GetComponent<SceneShopMedalWindow>().ClickCancelButton();
        }
        else if(mWindowLineup.gameObject.activeSelf)
        {
            mWindowLineup.GetComponent<SceneShopHeroLineup>().CloseBtn();
        }
        else if(mVisibleLicenceShop)
        {
            mLicenseShop.GetComponent<Animation>().Play("MedalShop_out");
            ProjectUtil.findObj(mGuiShop.transform, "ShopTop").gameObject.SetActive(true);
            ProjectUtil.findObj(mGuiShop.transform, "ShopTop").GetComponent<Animation>().Play("ShopTop_in");

            // A thanks flag set by the item window plays the purchase sound once on leaving the
            // inner list.
            if (ProjectUtil.findObj(mGuiShop.transform, "Window_item").GetComponent<SceneShopMedalWindow>().thxVoice)
            {
                SoundManager.Play("srb_se_shop_buy");
                ProjectUtil.findObj(mGuiShop.transform, "Window_item").GetComponent<SceneShopMedalWindow>().thxVoice = false;
            }

            mVisibleLicenceShop = false;
        }
        else
        {
            mNext = CmnMenu.MENU.HOME;
        }
    }

    private void ClickEireiseki()
    {
        // Each top banner handler uses the same gate: btnOK passes, the top view is showing, and
        // no Noah tap is pending.
        if(btnOK() && !mVisibleLicenceShop && !clickNoahPass)
        {
            CmnWindow.GetInstance().SetEireiWindow(true, false);

            SoundManager.Play("srb_se_click");
            SoundManager.Play("srb_se_shop_choise");

        }
    }

    private void ClickCanipod()
    {
        if (btnOK() && !mVisibleLicenceShop && !clickNoahPass)
        {
            CmnWindow.GetInstance().SetCanipodWindow(true);

            SoundManager.Play("srb_se_click");
            SoundManager.Play("srb_se_shop_choise");

        }
    }

    private void ClickLicenseShop()
    {
        if(btnOK() && !mVisibleLicenceShop && !clickNoahPass)
        {
            // switching to the "license" shop
            ProjectUtil.findObj(mGuiShop.transform, "ShopTop").GetComponent<Animation>().Play("ShopTop_out");
            mLicenseShop.SetActive(true);
            mLicenseShop.GetComponent<Animation>().Play("MedalShop_in");

            UpdateShopList(DataManager.GetItemShopData().getLicenseShopList());

            SoundManager.Play("srb_se_shop_choise");

            mVisibleLicenceShop = true;
            SoundManager.Play("srb_se_click");

            // メダルアイコンを出す
            mNowShopCategory        = 3;
            foreach(MstItemShopCategory mst in DataManager.GetItemShopData().GetEnableCategoryMstList())
            {
                if(mst.category == mNowShopCategory)
                {
                    mNowFunds    = ItemUtil.GetItemModel(mst.priceItemId);
                    break;
                }
            }
            ProjectUtil.findObj(mGuiShop.transform, "Item_number").gameObject.SetActive(true);
            ItemIcon.setItemIcon(ProjectUtil.findObj(mGuiShop.transform, "Item_number").Find("Itemicon"), mNowFunds);
        }
    }

	/**
		ショップカテゴリーのボタンが押された
	*/
	private void ClickCmnShop()
	{
        // Passing 0 makes ClickCmnShopId read the category from the tapped banner through
        // UIButton.current.
        ClickCmnShopId();
	}

    /**
        ショップカテゴリーのボタンが押された
        引数にカテゴリーIDがあった場合はそのIDのショップを開く
    */
    private void ClickCmnShopId(int shopCategory = 0)
    {
        // A nonzero shopCategory opens that category directly, as the jump path does; 0 takes it
        // from the banner that raised the current click.
        if (btnOK() && !mVisibleLicenceShop && !clickNoahPass)
        {
            // switching to the "license" shop
            ProjectUtil.findObj(mGuiShop.transform, "ShopTop").GetComponent<Animation>().Play("ShopTop_out");
            mLicenseShop.SetActive(true);
            mLicenseShop.GetComponent<Animation>().Play("MedalShop_in");

            // データ更新処理
            if (shopCategory == 0)
            {
                mNowShopCategory    = UIButton.current.GetComponent<CmnShopTopBarData>().ShopCategory;
                UpdateShopList(DataManager.GetItemShopData().getShopList(UIButton.current.GetComponent<CmnShopTopBarData>().ShopCategory));
            }
            else
            {
                mNowShopCategory    = shopCategory;
                UpdateShopList(DataManager.GetItemShopData().getShopList(shopCategory));
            }
            SoundManager.Play("srb_se_shop_choise");

            mVisibleLicenceShop = true;
            SoundManager.Play("srb_se_click");

            // The trade info panel is hidden first and shown again only when the matching master
            // entry has heroChangeLimit equal to 1.
            mLicenseShop.transform.Find("trade_info").gameObject.SetActive(false);

            // メダルアイコンを出す
            foreach(MstItemShopCategory mst in DataManager.GetItemShopData().GetEnableCategoryMstList())
            {
                if(mst.category == mNowShopCategory)
                {
                    mNowFunds    = ItemUtil.GetItemModel(mst.priceItemId);
                    if (mst.heroChangeLimit == 1)
                    {
                        mLicenseShop.transform.Find("trade_info").gameObject.SetActive(true);
                    }
                    break;
                }
            }
            ProjectUtil.findObj(mGuiShop.transform, "Item_number").gameObject.SetActive(true);
            ItemIcon.setItemIcon(ProjectUtil.findObj(mGuiShop.transform, "Item_number").Find("Itemicon"), mNowFunds);
        }
    }

    // Noahボタンを押された
    private void ClickNoahPass()
    {
        // Only sets the flag; the offer itself runs on the next LIVE frame.
        if (btnOK() && !clickNoahPass)
        {
            clickNoahPass = true;
        }
    }


	/// <summary>
	/// Resolves a tapped bar to its entry: preset banners carry PresetBarData themselves, while
	/// medal bars are reached through the Btn_change child, so MedalBarData is read from its
	/// parent.
	/// </summary>
	public void ClickSelectItem(GameObject obj)
	{
        if(btnOK() && !clickNoahPass && !ProjectUtil.findObj(mGuiShop.transform, "Window_item").gameObject.activeSelf)
        {
            // どちらに含まれるか確認する
            if (obj.GetComponent<PresetBarData>() != null)
            {
                ClickSelectItem(obj.GetComponent<PresetBarData>().OneData, true);
            }
            else
            {
                ClickSelectItem(obj.transform.parent.GetComponent<MedalBarData>().OneData, false);
            }
        }
	}

    // ウィンドウ表示
    public void ClickSelectItem(ItemShopOneData data,  bool special)
    {
        // Opens the item window for one entry unless it is already open, then fills it in preset
        // (special) or medal-bar layout.
        if (btnOK() && !clickNoahPass && !ProjectUtil.findObj(mGuiShop.transform, "Window_item").gameObject.activeSelf)
        {
            GameObject obj = ProjectUtil.findObj(mGuiShop.transform, "Window_item").gameObject;
            obj.SetActive(true);
            obj.GetComponent<SceneShopMedalWindow>().ItemData   = data;

            if (special)
            {
                obj.GetComponent<SceneShopMedalWindow>().UpdateWindowSpecialBar();
            }
            else
            {
                obj.GetComponent<SceneShopMedalWindow>().UpdateWindowMedalBar(false);
            }

            ProjectUtil.findObj(obj.transform, "item").gameObject.SetActive(true);
            ProjectUtil.findObj(obj.transform, "specialset_bar").gameObject.SetActive(true);
            ProjectUtil.findObj(obj.transform, "txt_ok").gameObject.SetActive(false);

            SoundManager.Play("srb_se_click");
        }
    }

    private void ClickMarinka(GameObject obj)
    {
        // Random.Range with integer bounds excludes the upper bound, so each of the four cues is
        // equally likely.
        SoundManager.Play(MarinkaVoiceList[UnityEngine.Random.Range(0, MarinkaVoiceList.Length)]);
    }

    // タブボタンのイベント
    private void clickPurchaseTab()
    {
        // Each tab handler stores its tab and rebuilds the banner list at once.
        mTabCategory = MstItemShopCategory.TabCategory.PURCHASE;
        SetShopTopListShow();
        SoundManager.Play("srb_se_click");
    }
    private void clickExchangeTab()
    {
        mTabCategory = MstItemShopCategory.TabCategory.EXCHANGE;
        SetShopTopListShow();
        SoundManager.Play("srb_se_click");
    }
    private void clickLimitTab()
    {
        mTabCategory = MstItemShopCategory.TabCategory.LIMIT;
        SetShopTopListShow();
        SoundManager.Play("srb_se_click");
    }

    /// <summary>
    /// 英雄検索リストを開く
    /// </summary>
    private void ClickHeroLineupOpen()
    {
        // Opens the lineup window and hands it the container template, the current item list and,
        // the first time only, the card icon template.
        if (btnOK())
        {
            mWindowLineup.gameObject.SetActive(true);
            mWindowLineup.GetComponent<Animation>().Play("cmn_window_open_black");

            mWindowLineup.GetComponent<SceneShopHeroLineup>().mLineupContainer = mLineupContainer;

            if (mWindowLineup.GetComponent<SceneShopHeroLineup>().mCardIcon == null)
            {
                mWindowLineup.GetComponent<SceneShopHeroLineup>().mCardIcon = mCardIcon;
            }
            // The list is shared, not copied, so a later UpdateShopList refill is seen by the
            // lineup window.
            mWindowLineup.GetComponent<SceneShopHeroLineup>().mDispList  = mDispList;

            SoundManager.Play("srb_se_click");
            SoundManager.Play("srb_se_dialog_disp");
        }
    }

    public override Type NextScene()
    {
        // Maps the chosen menu to the scene type to load next.
        return CmnMenu.GetInstance().getSceneType(mNext);
    }

    public override bool IsLive()
    {
        // The scene counts as live only in LIVE, not while loading or sleeping.
        return (mStep == STEP.LIVE);
    }
}
