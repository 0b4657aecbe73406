/*
 * Shows the shop's hero lineup as a vertically scrolling window of character cards built from
 * mDispList, driven by the step machine in Update. INIT wires the close button and adds HsScroll
 * and HsDragScroll, WAIT retries asset setup until the container and card template are assigned,
 * PREPARE builds rows of five cards and stacks them, and LIVE keeps only rows inside the visible
 * range parented under the scroll view. A tap stores the card's shop data in clickOneData and sets
 * clickFlag, while a long press opens SceneHeroInfo and hides the scroll view until that scene
 * closes. CloseBtn destroys the rows and plays an animation, and when it ends the step returns to
 * PREPARE so the rows are built again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneShopHeroLineup : ProjectBehaviour
{
	//	イベント用構造体
	//----------------------------------------------------------------
	private class LineupBox {		//	表示中ラインナップ
		/// <summary>
		/// Row number, counting from 0 in the order setLineupBoxes creates rows.
		/// </summary>
		public int			index;				//	Lineup内部index
		/// <summary>
		/// Row root cloned from mLineupContainer; moved between mUnUse and the scroll view to show
		/// or hide it.
		/// </summary>
		public Transform	obj;				//	親Obj
	};
	//----------------------------------------------------------------
	//	フロー
	//----------------------------------------------------------------
	private	enum STEP{
		INIT,					//	初期化
		WAIT,					//	Lineupロード待ち
		PREPARE,				//	準備完了
		LIVE,					//	実行中
		SLEEP,					//	非実行中
		RECONNECT,				//	再接続リトライ処理
		NONE,					//	操作受付中止状態
	};

	//	インスペクタ用プライベート変数宣言
	//----------------------------------------------------------------
	//	UIオブジェクト
	[SerializeField] private UIButton				mCloseBtn;
	[SerializeField] private GameObject				mLineupWindow;
	//----------------------------------------------------------------
	public UILabel		mTitle;
	//	UIオブジェクト
	public GameObject			mLineupContainer;
	/// <summary>
	/// Card template; hidden in initAsset and cloned once per character item.
	/// </summary>
	public GameObject			mCardIcon;
	//	内部変数宣言
	//----------------------------------------------------------------
	private STEP							mStep;				//	フローステップ
	/// <summary>
	/// Row currently being filled by setLineupBoxes; makeLineupIcon puts its cards under it and
	/// adds nothing while it is null.
	/// </summary>
	GameObject iconBar;
	/// <summary>
	/// Set by CloseBtn and cleared in LIVE once the close animation has stopped.
	/// </summary>
	private bool isAnim;
	//----------------------------------------------------------------
	public IList<ItemShopOneData>	mDispList;				// 表示データ
	/// <summary>
	/// True while the hero info scene opened by a long press is up; it blocks another long press
	/// and is reset in LIVE.
	/// </summary>
	private bool BtnOK = false;
	/// <summary>
	/// Set on tap and never cleared here, so whoever reads clickOneData must reset it.
	/// </summary>
	public bool clickFlag;
	public ItemShopOneData clickOneData;
	//----------------------------------------------------------------
	public override void Initialize()
	{
		// Restarting at INIT makes Update redo the button and scroll setup.
		mStep = STEP.INIT;
	}

	private bool initAsset()
	{
		// Returning false keeps WAIT retrying every frame until both are assigned.
		if(mLineupContainer == null || mCardIcon == null) {
			return(false);
		}
		mCardIcon.SetActive(false);
		// Clones inherit this layer, so cards render on the container's layer.
		ProjectUtil.SetLayer(mCardIcon, mLineupContainer.layer);
		mLineupBox = new List<LineupBox>();
		// Inactive holder: rows parented here are hidden without being destroyed.
		mUnUse = new GameObject("UnUse");
		mUnUse.SetActive(false);
		mUnUse.transform.parent = mLineupWindow.transform;
		// Row pitch used both for row positions and for the scroll size.
		mBarSize = 160.0f;
		//	完了
		return(true);
	}
	//----------------------------------------------------------------
	//	メインループ
	//	処理概要:カードを集め操作可能オブジェクトを作る
	//----------------------------------------------------------------
	void Update()
	{
		switch(mStep){
		//----------------------------------------------------------------
		case	STEP.INIT:
			{
				//	ボタンの登録
				EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(CloseBtn));
				//	スクロールシステムの追加
				scrollObj = mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject;
				mHsScrollObj = scrollObj.AddComponent<HsScroll>();
				mHsScrollObj.setMovement(HsScroll.MOVEMENT.VERTICAL);
				mHsScrollObj.setOff(80);
				//	ドラッグによるスクロールの追加
				mLineupContainer.AddComponent<HsDragScroll>();
				// Takes NGUI's UIDragScrollView off the container, leaving HsDragScroll as its
				// drag handler.
				ProjectUtil.destroyComponent<UIDragScrollView>(mLineupContainer.transform);
				//	完了
				mStep = STEP.WAIT;
			}
			break;
		//----------------------------------------------------------------
		case	STEP.WAIT:
			//	アセットの読込を待って終了
			if(initAsset()) {
				mStep = STEP.PREPARE;
			}
			break;
		//----------------------------------------------------------------
		case	STEP.PREPARE:
			//	準備完了
			setLineupBoxes();
			mStep = STEP.LIVE;
			break;
		//----------------------------------------------------------------
		case	STEP.LIVE:
			// Matches the state ClickCharaIconDetailInfo leaves behind: info scene closed but
			// scroll view still hidden, so layers, scroll view and close button are restored.
			if(!SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo))
				&&!mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.activeSelf){
				mLineupWindow.layer = LayerMask.NameToLayer("CmnWindow");
				mLineupWindow.transform.Find("WindowAll").Find("Btn_Close").gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				foreach(Transform child in mLineupWindow.transform){
					child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				}
				mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.SetActive(true);
				foreach(Transform child in mLineupWindow.transform.Find("WindowAll").Find("Scroll Bar")){
					child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
				}
				mCloseBtn.isEnabled = true;
				BtnOK = false;
			}
			//	メニューアイコンとの興味を消しておく
			CmnMenu.GetInstance().hideMenu(true);
			//	閉じるアニメ終了チェック
			if(isAnim && !mLineupWindow.GetComponent<Animation>().isPlaying){
				SoundManager.Play ("srb_se_dialog_close");
				mLineupWindow.SetActive(false);
				isAnim = false;
				mStep = STEP.PREPARE;
			}

			// Also runs on the frame the window closes; by then mLineupBox is empty, so it does
			// nothing.
			updateLineup();
			break;
		}
	}
	//----------------------------------------------------------------
	/**
	 * Boxの作成
	 */
	//----------------------------------------------------------------
	void	setLineupBoxes()
	{
		// Card x positions in a row are -370, -180, 10, 200 and 390.
		int posX = -370;
		int count = 0;
		int item = 0;
		// mDispList must be set before PREPARE runs, or this loop throws.
		foreach(ItemShopOneData listData in mDispList){
			// A new row starts whenever count is back at 0.
			if(count == 0){
				iconBar = GameObject.Instantiate(mLineupContainer) as GameObject;
				iconBar.name = "iconBar";
				iconBar.transform.SetParent(scrollObj.transform);
				iconBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				LineupBox newBox = new LineupBox();
				newBox.index = item;
				newBox.obj = iconBar.transform;
				mLineupBox.Add(newBox);
			}
			// A non-character item gets no card, but posX still advances, leaving an empty slot.
			makeLineupIcon(listData, posX);
			posX += 190;
			// Post-increment: the fifth card sees count 4, so each row holds five cards before the
			// reset.
			if(count++ >= 4){
				posX = -370;
				count = 0;
				item ++;
			}
		}
		//	最後に寄せる
		setLineup();
		//	レイヤーの設定
		mLineupWindow.layer = LayerMask.NameToLayer("CmnWindow");
		mLineupWindow.transform.Find("WindowAll").gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		foreach(Transform child in mLineupWindow.transform.Find("WindowAll")){
			child.gameObject.layer = LayerMask.NameToLayer("CmnWindow");
		}
	}
	//----------------------------------------------------------------
	void	makeLineupIcon(ItemShopOneData infoData, int posX)
	{
		ItemKind kind = ItemUtil.GetItemKind(infoData.itemId);
		if(kind == ItemKind.CHARA && iconBar != null){
			CharBaseData model = ItemUtil.GetItemModel(infoData.itemId) as CharBaseData;
			CharData data = null;
			UserCharaData uchara;
			uchara = new UserCharaData();
			uchara.charaId = infoData.itemId;
			// Tap-side card data is a fixed level 1 preview, not the player's own character.
			uchara.level = 1;
			uchara.promoteItem = new bool[1];
			uchara.promoteNum = 1;
			CityRateParam rateParam;
			rateParam = new CityRateParam();
			rateParam.Clear();
			data = new CharData(model, uchara, rateParam, null, true);
			//	カードUIの作製
			GameObject card = GameObject.Instantiate(mCardIcon);	//	生成
			card.SetActive(true);
			card.transform.SetParent(iconBar.transform);			//	親Objの登録
			card.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);	//	Objのscale補正
			// Keeps the template's z so only x is taken from the row slot.
			card.transform.localPosition = new Vector3(posX, 0.0f, card.transform.localPosition.z);
			//	カードアイコンにデータを登録
			card.layer = LayerMask.NameToLayer("CmnWindow");
			CharCardIcon icon = ProjectUtil.findObj(card.transform, "Card").GetComponent<CharCardIcon>();
			icon.info = data;
			//	詳細情報押した時の処理
			BsGUIButtonCommonParam commonparam = card.AddComponent<BsGUIButtonCommonParam>();
			commonparam.id = data.id;
			NGUIOnClick click = card.AddComponent<NGUIOnClick>();
			// Long press opens the detail view; the second NGUIOnClick below handles a plain tap.
			click.addLong(ClickCharaIconDetailInfo);
			//	セットできるように登録
			NGUIOnClick clickSet = card.AddComponent<NGUIOnClick>();
			clickSet.add(ClickChange);
			card.name = model.charName;
			//	メダル参照データの追加
			MedalBarData medalBarData = card.AddComponent<MedalBarData>();
			//	メダル参照データの登録
			card.GetComponent<MedalBarData>().OneData = infoData;
			card.GetComponent<MedalBarData>().showSetupFlag = false;
		}
	}
	//----------------------------------------------------------------
	//	ラインナップの設置
	//----------------------------------------------------------------
	void	setLineup()
	{
		//	全ての入れ物を未使用のコンテナにいれる
		foreach(LineupBox data in mLineupBox){
			// Park every row hidden first; updateLineup then moves the visible ones back under the
			// scroll view.
			data.obj.SetParent(mUnUse.transform, false);
		}
		//	入れ物に位置を入れる
		float pos = -mBarSize*0.5f;
		//	表示しているものを移動
		foreach(LineupBox data in mLineupBox){
			data.obj.localPosition = new Vector3(0.0f, pos, 0.0f);
			pos -= mBarSize;
		}

		//	追加したら調整
		mHsScrollObj.setSize(-pos-mBarSize*0.5f);
		mHsScrollObj.resetScroll(BarPosY);
		// BarPosY is used once by resetScroll and then zeroed, so later layouts reset to 0.
		BarPosY = 0.0f;
	}
	//----------------------------------------------------------------
	//	ラインナップの更新
	//----------------------------------------------------------------
	void	updateLineup()
	{
		//	位置からの表示Objの取得
		foreach(LineupBox data in mLineupBox){
			// Each row is tested by its local y against the scroll's range every LIVE frame.
			bool flag = mHsScrollObj.chkIn(data.obj.localPosition.y, 0.0f);
			if(flag){
				//	可視範囲にあるので探す
				if(data.obj.parent != mHsScrollObj.transform){
					// Re-parents only on a change, so rows that stay in or out are left alone.
					data.obj.SetParent(mHsScrollObj.transform, false);
				}
			}else{
				if(data.obj.parent == mHsScrollObj.transform){
					data.obj.SetParent(mUnUse.transform, false);
				}
			}
		}
	}
	//----------------------------------------------------------------
	public void CloseBtn()
	{
		// Rows are destroyed at once, while the window itself is deactivated later in Update when
		// the animation ends.
		mLineupWindow.GetComponent<Animation>().Play("cmn_window_close_black");
		foreach(LineupBox data in mLineupBox){
			ProjectUtil.destroyObj(data.obj.gameObject);
			data.obj = null;
		}
		mLineupBox.Clear();
		isAnim = true;
	}

	//----------------------------------------------------------------
	void ClickChange(GameObject obj)
	{
		clickFlag = true;
		// Every card gets a MedalBarData in makeLineupIcon, so this lookup finds the tapped
		// entry's data.
		clickOneData = obj.GetComponent<MedalBarData>().OneData;
	}
	//----------------------------------------------------------------
	void ClickCharaIconDetailInfo(GameObject obj)
	{
		// Ignores long presses while a detail view from an earlier press is still open.
		if(BtnOK){
			return;
		}
		int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
		SceneHeroInfoParam param = new SceneHeroInfoParam();
		CharBaseData model = ItemUtil.GetItemModel(id) as CharBaseData;

		UserCharaData uchara = new UserCharaData();
		uchara.charaId = id;
		// The detail view previews the character at max level with limit-over 4 and promotion 4.
		uchara.level = CharBaseData.MaxLv(model.rarelity, model.charType, 4);
		uchara.limitOverNum = 4;
		uchara.promoteItem = new bool[6];
		uchara.promoteNum = 4;
		uchara.soulArtsLevel = 1;
		uchara.actionSkillLevel = 1;
		uchara.autoAttackLevel = 1;
		CityRateParam rateParam;
		rateParam = new CityRateParam();
		rateParam.Clear();

		CharData data = null;
		data = new CharData(model, uchara, rateParam, null, true);

		param.infoData = data;
		param.isView = true;
		SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);

		// Moving the window to the GUI layer, hiding the scroll view and disabling close keeps it
		// inert under the info scene; LIVE reverses all of it.
		mLineupWindow.layer = LayerMask.NameToLayer("GUI");
		foreach(Transform child in mLineupWindow.transform){
			child.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		mLineupWindow.transform.Find("WindowAll").Find("ScrollView").gameObject.SetActive(false);
		mCloseBtn.isEnabled = false;
		BtnOK = true;
	}

	//	全てのサブUI
	private List<LineupBox> mLineupBox;

	/// <summary>
	/// Set in INIT; setLineupBoxes parents each new row here before setLineup moves it to mUnUse.
	/// </summary>
	GameObject scrollObj;
	HsScroll mHsScrollObj;
	float mBarSize;
	float	BarPosY;
	//	使ってないオブジェクト収集ツール
	private GameObject mUnUse;
}
