/*
 * Runs a gacha lineup window as a per-frame state machine. INIT wires the close and page-switch
 * buttons and attaches a vertical HsScroll, and WAIT retries asset setup until the prefab fields
 * are assigned. PREPARE rebuilds the rows from mDispData, and LIVE keeps visibility in sync and
 * waits for the close animation. setLineupBoxes packs entries into rows of five icon copies,
 * setLineup stacks those rows and sizes the scroll, and updateLineup moves each row between the
 * scroll view and a hidden holder. A detail tap opens a hero or miko info scene and drops the
 * window to the GUI layer until LIVE sees that scene is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneGachaLineup : ProjectBehaviour
{
	/// <summary>
	/// Update handles INIT, WAIT, PREPARE and LIVE; LIVE goes back to PREPARE after the close
	/// animation ends, and a page switch also sends it back.
	/// </summary>
	enum STEP
	{
		INIT,
		WAIT,
		PREPARE,
		LIVE,
		SLEEP,
		RECONNECT,
		NONE
	}
	private STEP mStep = STEP.INIT;
	[SerializeField]
	private UIButton mCloseBtn;
	[SerializeField]
	private GameObject mLineupWindow;

    public UILabel mTitle;
    public GameObject mLineupContainer;	// アイテムラインナップの親
	public GameObject mCardIcon;		// カードアイコン用のプレハブ
	public GameObject mItemIcon;		// アイテムアイコン用のプレハブ
	/// <summary>
	/// makeLineupIcon and makeMikoLineupIcon parent their icons to this row, so setLineupBoxes must
	/// create it before calling them.
	/// </summary>
	private GameObject iconBar;			// 一列単位のオブジェクト
	/// <summary>
	/// Set by CloseBtn so that LIVE hides the window once the close animation stops playing.
	/// </summary>
	private bool isAnim = false;

	public GachaDisplayData mDispData;
	/// <summary>
	/// True while a detail scene opened from this window is up, which blocks more detail taps; LIVE
	/// clears it when that scene is no longer active.
	/// </summary>
	private bool BtnOK = false;
	
	private class LineupBox
	{
		public int index;
		public Transform obj;
	};
	private List<LineupBox> mLineupBox;

    private class ShowLineupData
    {
        public GachaDisplayData.ItemInfo heroItemData = null;
        public UserPvpMediumData midiumData = null;
    };
    /// <summary>
    /// Each entry has exactly one of heroItemData or midiumData set, and the non-null one picks
    /// which icon maker builds it.
    /// </summary>
    private List<ShowLineupData> mListShowLineupData;

    private GameObject scrollObj;					// スクロールコンテナ
	private HsScroll mHsScrollObj;
	/// <summary>
	/// Height of one row in local units, set to 160 by initAsset and used both to place rows and to
	/// size the scroll.
	/// </summary>
	private float mBarSize;
	private float BarPosY;
	/// <summary>
	/// Inactive holder under the window; rows and the miko prefab are parked here so they are
	/// hidden without being destroyed.
	/// </summary>
	private GameObject mUnUse;
    public GameObject mMikoCardIcon;    // 巫女カードアイコン用のプレハブ
    /// <summary>
    /// When isMikoShow is on, this picks the miko-card page (true) or the item page (false).
    /// </summary>
    public bool isMikoCard = false;           // カード・アイテム切り替え
    public bool isMikoShow = false;           // 巫女カード情報を表示する

    private Transform winAll;

	public override void Initialize()
	{
		mStep = STEP.INIT;
	}

	/// <summary>
	/// Returns false with nothing changed until all four prefab references are set, so WAIT retries
	/// it every frame. On success it strips and deactivates the templates, so every Instantiate
	/// copy inherits the changes.
	/// </summary>
	private bool initAsset()
	{
		// イベントに使いたいオブジェクトの取得ができていない場合は処理を中止して次フレームに回す
		if (mLineupContainer == null || mCardIcon == null || mItemIcon == null || mMikoCardIcon == null)
		{
			return false;
		}

		// CharCardIcon にキャラクター情報がセットされてないとエラーが起きるので適当なものを突っ込んでおきます
		mCardIcon.transform.findObj("Card").gameObject.AddComponent<CharCardIcon>().info = null;

		// 不要なUIを削除
		mCardIcon.transform.destroyObj("wakeup");
		mCardIcon.transform.destroyObj("txt_lv");
		mCardIcon.transform.destroyObj("num_lv");
		mCardIcon.transform.destroyObj("Auth_Limitover_color");
		mCardIcon.transform.destroyObj("Auth_Limitover");
		mCardIcon.transform.destroyObj("AcceInfo");
		mCardIcon.transform.destroyObj("SkllLv");
        mCardIcon.transform.destroyObj("mark_explus");

        // The templates stay inactive, so only the copies, each activated on creation, ever show.
        mCardIcon.SetActive(false);
		mItemIcon.SetActive(false);
        mMikoCardIcon.SetActive(false);

        mCardIcon.AddComponent<HsDragScroll>();
		mItemIcon.AddComponent<HsDragScroll>();
        mMikoCardIcon.AddComponent<HsDragScroll>();

        // Copies take the container's layer from the template.
        mCardIcon.SetLayer(mLineupContainer.layer);
		mItemIcon.SetLayer(mLineupContainer.layer);
        mMikoCardIcon.SetLayer(mLineupContainer.layer);

        mLineupBox = new List<LineupBox>();
        mListShowLineupData = new List<ShowLineupData>();

        // 使われていない状態になったオブジェクトを置いておく場所が無かったので作った
        mUnUse = new GameObject("UnUse");
		mUnUse.SetActive(false);
		mUnUse.transform.parent = mLineupWindow.transform;
        // Parking the miko template under the inactive holder keeps it out of view.
        mMikoCardIcon.transform.SetParent(mUnUse.transform);

		// アイテム1列あたりの幅
		mBarSize = 160;

		return true;
	}

	void Update()
	{
		switch (mStep)
		{
		case STEP.INIT:
			// Runs once. The container template gets HsDragScroll in place of UIDragScrollView, so
			// rows cloned from it drive the HsScroll.
			EventDelegate.Add(mCloseBtn.onClick, CloseBtn);
			scrollObj = mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject;
			mHsScrollObj = scrollObj.AddComponent<HsScroll>();
			mHsScrollObj.setMovement(HsScroll.MOVEMENT.VERTICAL);
			mHsScrollObj.setOff(80);
			mLineupContainer.AddComponent<HsDragScroll>();
			mLineupContainer.transform.destroyComponent<UIDragScrollView>();

            winAll = mLineupWindow.transform.Find("WindowAll");
            EventDelegate.Add(winAll.Find("txt_touencaution").Find("Btn_pageswitch").GetComponent<UIButton>().onClick, ClickMikoCardLineupChange);
            // The switch button starts hidden; setLineupBoxes shows it only when there is a second
            // page to switch to.
            winAll.Find("txt_touencaution").Find("Btn_pageswitch").gameObject.SetActive(false);
   
            mStep = STEP.WAIT;
			break;
		case STEP.WAIT:
			// 初期化中に無効になったら何もしない
			// AddComponent で移動するのでオブジェクトの参照がシーン切り替え時に無効になる
			if (!initAsset())
			{
				break;
			}
			mStep = STEP.PREPARE;
			break;
		case STEP.PREPARE:

			// Rebuilds every row, then shows either the miko caution or the normal caution, and
			// labels the switch button with the page it leads to.
			setLineupBoxes();
           
            if(isMikoShow)
            {
                winAll.Find("txt_touencaution").gameObject.SetActive(true);
                winAll.Find("txt_caution01").gameObject.SetActive(false);
            }
            else
            {
                winAll.Find("txt_touencaution").gameObject.SetActive(false);
                winAll.Find("txt_caution01").gameObject.SetActive(true);
            }

            if (isMikoCard)
            {
                mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").Find("Btn_pageswitch").Find("txt_info").GetComponent<UILabel>().text = "アイテムラインナップへ切り替え";
            }
            else
            {
                mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").Find("Btn_pageswitch").Find("txt_info").GetComponent<UILabel>().text = "巫女カードラインナップへ切り替え";
            }
            
			mStep = STEP.LIVE;
			break;
		case STEP.LIVE:
			// 一部ページが残ってしまうので前のページが無効になったら表示
			// 表示した時点で理今ページ内が無効になっていると表示されないので判定をここに置いてます
			if (!SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))
                && !SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)) 
                && !mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.activeSelf)
			{
				mLineupWindow.layer = LayerMask.NameToLayer("CmnWindow");
				mLineupWindow.transform.Find("WindowAll").Find("Btn_Close").gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				foreach (Transform child in mLineupWindow.transform)
				{
					child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				}
				mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.SetActive(true);
				foreach (Transform child in mLineupWindow.transform.Find("WindowAll").Find("Scroll Bar"))
				{
					child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				}
				mCloseBtn.isEnabled = true;
				BtnOK = false;
                
                if (isMikoShow)
                {
                    mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").gameObject.SetActive(true);
                }
            }

            //カード切り替えボタンのレイヤー設定
            mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").Find("Btn_pageswitch").gameObject.layer = LayerMask.NameToLayer("CmnWindow");

            // Called on every LIVE frame, so the common menu stays hidden while the window is
            // live.
            CmnMenu.GetInstance().hideMenu(true);

			// Once the animation started by CloseBtn stops, the window is hidden and the step
			// returns to PREPARE so the next showing rebuilds the rows.
			if (isAnim && !mLineupWindow.GetComponent<Animation>().isPlaying)
            {
				SoundManager.Play("srb_se_dialog_close");
				mLineupWindow.SetActive(false);
				isAnim = false;
				mStep = STEP.PREPARE;
			}

			// Runs every LIVE frame so that the rows attached to the scroll follow the scroll
			// position.
			updateLineup();
			break;
		}
	}

	/*
	 * ラインナップ再計算
	 */
	private void setLineupBoxes()
	{
        // Old rows are destroyed first so repeated calls don't stack them. With isMikoShow and
        // isMikoCard on, each PVP_LOTTERY_CARD item expands into one entry per medium from
        // convertItemLotteryPvpMedium and other items are skipped. With only isMikoShow on, only
        // non-lottery items are kept. With isMikoShow off, every item is kept.
        mListShowLineupData.Clear();

        // データ初期化
        foreach (LineupBox box in mLineupBox)
        {
            box.obj.gameObject.destroyObj();
            box.obj = null;
        }
        mLineupBox.Clear();

        // Becomes true when any non-lottery item exists while isMikoShow is on, and then the
        // switch button is shown; it stays false when isMikoShow is off.
        bool mikoCardShow = false;

        foreach (GachaDisplayData.ItemInfo info in mDispData.itemInfoList)
        {
            if (isMikoShow)
            {
                // 巫女カード表示中
                if (isMikoCard)
                {
                    // 巫女カードパネルを表示
                    if (ItemUtil.GetItemKind(info.itemId) == ItemKind.PVP_LOTTERY_CARD)
                    {
                        List<UserPvpMediumData> listLotteryUserMedium = GachaDisplayData.convertItemLotteryPvpMedium(info.itemId);

                        foreach (UserPvpMediumData userMedium in listLotteryUserMedium)
                        {
                            ShowLineupData showData = new ShowLineupData();
                            showData.heroItemData = null;
                            showData.midiumData = userMedium;
                            mListShowLineupData.Add(showData);
                        }
                    }
                    else
                    {
                        // アイテムパネルを表示
                        mikoCardShow = true;

                    }
                }
                else
                {
                    // アイテムパネルを表示
                    if (ItemUtil.GetItemKind(info.itemId) != ItemKind.PVP_LOTTERY_CARD)
                    {
                        ShowLineupData showData = new ShowLineupData();
                        showData.heroItemData = info;
                        showData.midiumData = null;
                        mListShowLineupData.Add(showData);

                        mikoCardShow = true;
                    }
                }
            }
            else
            {
                // 巫女カード表示以外
                ShowLineupData showData = new ShowLineupData();
                showData.heroItemData = info;
                showData.midiumData = null;
                mListShowLineupData.Add(showData);
            }
        }

        // 切り替え有無
        winAll.Find("txt_touencaution").Find("Btn_pageswitch").gameObject.SetActive(mikoCardShow);

        // アイテムアイコン作成
        int posX = -370;
		int columCnt = 0;
		int barCnt = 0;
		foreach (ShowLineupData data in mListShowLineupData)
		{
            if (data.midiumData != null)
            {
                if (columCnt == 0)
                {
                    // 新しい行を作成
                    iconBar = Instantiate(mLineupContainer) as GameObject;
                    iconBar.name = "iconBar";
                    iconBar.transform.SetParent(scrollObj.transform);
                    iconBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    LineupBox box = new LineupBox();
                    box.index = barCnt;
                    box.obj = iconBar.transform;
                    mLineupBox.Add(box);
                }

                // Even entries whose kind gets no icon from makeLineupIcon use up a column slot,
                // because posX and columCnt advance either way.
                makeMikoLineupIcon(data.midiumData, posX);
                posX += 190;

                if (columCnt++ >= 4)
                {
                    posX = -370;
                    columCnt = 0;
                    barCnt++;
                }
            }
            else
            {
                if (columCnt == 0)
                {
                    // 新しい行を作成
                    iconBar = Instantiate(mLineupContainer) as GameObject;
                    iconBar.name = "iconBar";
                    iconBar.transform.SetParent(scrollObj.transform);
                    iconBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    LineupBox box = new LineupBox();
                    box.index = barCnt;
                    box.obj = iconBar.transform;
                    mLineupBox.Add(box);
                }

                makeLineupIcon(data.heroItemData, posX);
                posX += 190;

                if (columCnt++ >= 4)
                {
                    posX = -370;
                    columCnt = 0;
                    barCnt++;
                }
            }
		}
		// Rows are placed only after all of them exist, because setLineup sizes the scroll from
		// the row count.
		setLineup();

		// クリックを有効にするためにレイヤー設定
		mLineupWindow.layer = LayerMask.NameToLayer("CmnWindow");
		mLineupWindow.transform.Find("WindowAll").gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		foreach (Transform child in mLineupWindow.transform.Find("WindowAll"))
		{
			child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		}
	}

	/*
	 * 1マス分のイベントデータ作成
	 */
	private void makeLineupIcon(GachaDisplayData.ItemInfo infoData, int posX)
	{
        // Only PROMOTE, PROMOTE_EXTRA and CHARA kinds create an icon; any other kind leaves its
        // slot empty.
        ItemKind kind = ItemUtil.GetItemKind(infoData.itemId);

		if ((kind == ItemKind.PROMOTE) || (kind == ItemKind.PROMOTE_EXTRA))
        {
			// アイテム
			if (iconBar != null)
			{
				// ItemIcon
				GameObject obj = Instantiate(mItemIcon) as GameObject;
				obj.SetActive(true);
				obj.transform.SetParent(iconBar.transform);
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				obj.transform.localPosition = new Vector3(posX, 0, obj.transform.localPosition.z);
				// The item copy's "base" child is hidden.
				obj.transform.Find("base").gameObject.SetActive(false);
				ItemModel itemModel = ItemUtil.GetItemModel(infoData.itemId);
				ItemIcon.setItemIcon(obj.transform, itemModel, null);
				obj.name = itemModel.GetIconName();
			}
		}
		else if (kind == ItemKind.CHARA)
        {
			// カード
			if (iconBar != null)
			{
				// ItemModel → BaseData
				CharBaseData itemModel = ItemUtil.GetItemModel(infoData.itemId) as CharBaseData;

				// ItemModel → CharaData
				CharData charaData = null;
				// The CharData is built from a level-1 UserCharaData with one promote slot and a
				// cleared CityRateParam, only to feed the card icon.
				UserCharaData userData = new UserCharaData();
				userData.charaId = infoData.itemId;
				userData.level = 1;
				userData.promoteItem = new bool[1];
				userData.promoteNum = 1;
                CityRateParam rateParam;
                rateParam = new CityRateParam();
                rateParam.Clear();
                charaData = new CharData(itemModel, userData, rateParam);

				// CharaData 生成
				GameObject obj = Instantiate(mCardIcon) as GameObject;
				obj.SetActive(true);
				obj.transform.SetParent(iconBar.transform);
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				obj.transform.localPosition = new Vector3(posX, 0, obj.transform.localPosition.z);
				obj.layer = LayerMask.NameToLayer("CmnWindow");

				// Card
				// テクスチャの設定は findObj("Card").GetComponent<CharCardIcon>().info に CharData を渡す事でやってくれる
				obj.transform.findObj("Card").GetComponent<CharCardIcon>().info = charaData;
				// The character id is kept on the icon so ClickCharaIconDetailInfo can read it
				// back.
				BsGUIButtonCommonParam param = obj.AddComponent<BsGUIButtonCommonParam>();
				param.id = charaData.id;

				obj.AddComponent<NGUIOnClick>().addLong(ClickCharaIconDetailInfo);

                obj.name = itemModel.charName;

                // 取得キャラ表示
                if (DataManager.GetUserCharadata(infoData.itemId) != null)
                {
                    obj.transform.Find("option").Find("fnt_get").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("option").Find("fnt_get").gameObject.SetActive(false);
                }

                // 詳細ボタン削除
                obj.transform.Find("option").Find("gacha_info").gameObject.SetActive(false);
            }
		}
	}

    /*
     * 1マス分のイベントデータ作成
     */
    private void makeMikoLineupIcon(UserPvpMediumData mediumData, int posX)
    {
        // 巫女カード
        GameObject obj = Instantiate(mMikoCardIcon) as GameObject;
        obj.SetActive(true);
        obj.transform.SetParent(iconBar.transform);
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        obj.transform.localPosition = new Vector3(posX, 0, obj.transform.localPosition.z);
        obj.layer = LayerMask.NameToLayer("CmnWindow");

        //名前、選択中、新規ラベル削除
        obj.transform.Find("Label").gameObject.SetActive(false);
        obj.transform.Find("Label_select").gameObject.SetActive(false);
        obj.transform.Find("option").Find("fnt_new").gameObject.SetActive(false);

        // Card
        // テクスチャの設定は findObj("Card").GetComponent<MikoCardIcon>().info に UserPvpMediumData を渡す事でやってくれる
        obj.transform.findObj("Card").GetComponent<MikoCardIcon>().info = mediumData;

        // 詳細ボタンのコンポーネント追加
        SceneGachaMikoLineup mikoData = obj.AddComponent<SceneGachaMikoLineup>();
        mikoData.mediumData = mediumData;
        obj.AddComponent<NGUIOnClick>().addLong(ClickMikoIconDetailInfo);

    }

    /// <summary>
    /// Every row is parked first, then stacked from y = -mBarSize/2 downward. With 3 rows the y
    /// values are -80, -240 and -400, pos ends at -560, and setSize gets 560 - 80 = 480, which is 3
    /// × 160.
    /// </summary>
    private void setLineup()
	{
		// 使われていなくなったオブジェクトを回収
		foreach (LineupBox box in mLineupBox)
		{
			box.obj.SetParent(mUnUse.transform, false);
		}

		// ラインナップの配置
		float pos = (-mBarSize / 2);
		foreach (LineupBox box in mLineupBox)
		{
			box.obj.localPosition = new Vector3(0, pos, 0);
			pos -= mBarSize;
		}

		// リセット
		mHsScrollObj.setSize(-pos - (mBarSize / 2));
		mHsScrollObj.resetScroll(BarPosY);
		BarPosY = 0;
	}

	/// <summary>
	/// Rows whose y passes chkIn go under the scroll and the rest go under mUnUse. SetParent with
	/// false keeps localPosition, so the y set by setLineup stays valid across moves.
	/// </summary>
	private void updateLineup()
	{
		// スクロールバーの表示でラインナップの表示が切り替わるように
		foreach (LineupBox box in mLineupBox)
		{
			if (mHsScrollObj.chkIn(box.obj.localPosition.y, 0))
			{
				if (box.obj.parent != mHsScrollObj.transform)
				{
					box.obj.SetParent(mHsScrollObj.transform, false);
				}
			}
			else
			{
				if (box.obj.parent == mHsScrollObj.transform)
				{
					box.obj.SetParent(mUnUse.transform, false);
				}
			}
		}
	}

	/// <summary>
	/// Rows are destroyed at once while the animation plays, and isAnim lets LIVE hide the window
	/// after it ends.
	/// </summary>
	public void CloseBtn()
	{
		mLineupWindow.GetComponent<Animation>().Play("cmn_window_close_black");
		foreach (LineupBox box in mLineupBox)
		{
			box.obj.gameObject.destroyObj();
			box.obj = null;
		}
		mLineupBox.Clear();
		isAnim = true;
        winAll.Find("txt_touencaution").Find("Btn_pageswitch").gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the page, relabels the button, and sends the state machine to PREPARE so the rows
    /// are rebuilt next frame.
    /// </summary>
    private void ClickMikoCardLineupChange()
    {
        isMikoCard = !isMikoCard;

        if (isMikoCard)
        {
            mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").Find("Btn_pageswitch").Find("txt_info").GetComponent<UILabel>().text = "アイテムラインナップへ切り替え";
        }
        else
        {
            mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").Find("Btn_pageswitch").Find("txt_info").GetComponent<UILabel>().text = "巫女カードラインナップへ切り替え";
        }

        mStep = STEP.PREPARE;
    }

	/// <summary>
	/// Builds a CharData at MaxLv with 4, limitOverNum 4, six promote slots and promoteNum 4, then
	/// opens SceneHeroInfo view-only. Hiding ScrollView and moving the window to the GUI layer is
	/// the signal LIVE later checks to restore it.
	/// </summary>
	private void ClickCharaIconDetailInfo(GameObject obj)
	{
		if (BtnOK)
		{
			return;
		}

		int charaId = obj.GetComponent<BsGUIButtonCommonParam>().id;

		// SceneHeroInfo 画面起動
		SceneHeroInfoParam param = new SceneHeroInfoParam();

		// ItemModel → BaseData
		CharBaseData itemModel = ItemUtil.GetItemModel(charaId) as CharBaseData;

		// ItemModel → CharaData
		UserCharaData userData = new UserCharaData();
		userData.charaId = charaId;
		userData.level = CharBaseData.MaxLv(itemModel.rarelity, itemModel.charType, 4);
		userData.limitOverNum = 4;
		userData.promoteItem = new bool[6];
		userData.promoteNum = 4;
		userData.soulArtsLevel = 1;
		userData.actionSkillLevel = 1;
		userData.autoAttackLevel = 1;
        CityRateParam rateParam;
        rateParam = new CityRateParam();
        rateParam.Clear();
        CharData data = null;
		data = new CharData(itemModel, userData, rateParam);

		param.infoData = data;
		param.isView = true;
		SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);

		// レイヤー設定
		mLineupWindow.layer = LayerMask.NameToLayer("GUI");
		foreach (Transform child in mLineupWindow.transform)
		{
			child.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.SetActive(false);

        mCloseBtn.isEnabled = false;
		BtnOK = true;
	}

    /// <summary>
    /// Works like ClickCharaIconDetailInfo but opens SceneMikoInfo. It also hides the miko caution
    /// text, which LIVE shows again if isMikoShow is on.
    /// </summary>
    private void ClickMikoIconDetailInfo(GameObject obj)
    {
        if (BtnOK)
        {
            return;
        }

        // SceneMikoInfo 画面起動
        SceneMikoInfoParam param = new SceneMikoInfoParam();

        param.pvpData = obj.GetComponent<SceneGachaMikoLineup>().mediumData;
        param.isView = true;
        param.isGacha = true;

        SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), param);

        // レイヤー設定
        mLineupWindow.layer = LayerMask.NameToLayer("GUI");
        foreach (Transform child in mLineupWindow.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("GUI");
        }
        mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.SetActive(false);
        mLineupWindow.transform.Find("WindowAll").Find("txt_touencaution").gameObject.SetActive(false);

        mCloseBtn.isEnabled = false;
        BtnOK = true;
    }

    /// <summary>
    /// Toggles the "txt_caution" object found by findObj, separate from the state machine.
    /// </summary>
    public void ShowStepupCaution(bool flag)
    {
        mLineupWindow.transform.findObj("txt_caution").gameObject.SetActive(flag);
    }
}
