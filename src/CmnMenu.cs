using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The common header and menu bar over every screen after the title: title, info line, return
/// button and the menu list. A scene polls getMenu/getReturn in its update and, when it ends,
/// turns the chosen MENU into its next scene with getSceneType.
/// </summary>
public class CmnMenu : ProjectBehaviour
{
	// メニュー (行き先)
	public enum MENU
	{
		NONE = 0,
		HOME,
		QUEST,
		PVP,
		SELECT,
		BATTLE,
		HERO_SPIRIT,
		MIKOPRESENT,
		GACHA,
		CITY,
		GUILD,
		SHOP,
		ETCETRA,
		ITEM,
		PROFILE,
		FRIEND,
		CHATCSTM,
		OPTION,
		MISSION,
		PRESENT,
		LOGINBONUS,
		SCENARIO,
		RECOLLECT,
		SUGOROKU,
		TITLE,
		UNKNOWN,
	}

	// 戻るボタンの種類; OFF and NONE show no button
	public enum RETURN
	{
		NONE = 0,
		OFF,
		RETURN,
		BACK,
		HOME,
		HOMEBACK,
		TOPPAGE,
		RETCAL,
		PARAM,
		LIST,
	}

	// The list entries and the menus they choose; names as SceneHome's tutorial finds them.
	private static readonly string[] MENU_BTN_NAME = { "home", "quest", "pvp", "hero", "miko", "gacha", "city", "guild", "shop", "etc" };
	private static readonly MENU[] MENU_BTN_MENU = { MENU.HOME, MENU.QUEST, MENU.PVP, MENU.HERO_SPIRIT, MENU.MIKOPRESENT, MENU.GACHA, MENU.CITY, MENU.GUILD, MENU.SHOP, MENU.ETCETRA };

	private static CmnMenu mInstance = null;

	// A screen that takes the back key itself sets this every frame.
	public bool invalidBackButton;

	private MENU mMenu;					// chosen entry, NONE until a button is pressed
	private RETURN mRetType;
	private bool mReturn;				// return button or back key pressed
	private bool mInfoClose;			// back key pressed over a hero/priestess info overlay
	private List<int> mGachaRead = new List<int>();

	private GameObject mTitleObj;
	private UILabel mTitleLabel;
	private GameObject mInfoObj;
	private UILabel mInfoLabel;
	private GameObject mMenuObj;		// the menu list
	private GameObject mMenuBtn;		// opens and closes the list
	private GameObject mRetBtn;
	private GameObject mBlur;

	public static CmnMenu GetInstance()
	{
		return mInstance;
	}

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		mInstance = null;
	}

	/// <summary>
	/// Detached from the title scene so it lives across scenes. The parts are looked up by name in
	/// the Cmn_Menu prefab; parts the prefab lacks (a blank placeholder here) are made empty.
	/// </summary>
	public override void Initialize()
	{
		transform.parent = null;
		if (GetComponent<UIPanel>() == null) {
			gameObject.AddComponent<UIPanel>();
		}

		mTitleObj = part(transform, "Title");
		mTitleLabel = label(mTitleObj);
		mInfoObj = part(transform, "Info");
		mInfoLabel = label(mInfoObj);
		mBlur = part(transform, "Blur");

		mRetBtn = part(transform, "Btn_return");
		EventDelegate.Add(button(mRetBtn).onClick, ClickReturn);
		mMenuBtn = part(transform, "Btn_menu");
		EventDelegate.Add(button(mMenuBtn).onClick, ClickMenuBtn);

		mMenuObj = part(transform, "Menu");
		for (int i = 0; i < MENU_BTN_NAME.Length; i++) {
			MENU menu = MENU_BTN_MENU[i];
			GameObject btn = part(mMenuObj.transform, "menu_btn_contents_" + MENU_BTN_NAME[i]);
			EventDelegate.Add(button(btn).onClick, delegate { ClickMenu(menu); });
		}

		mMenu = MENU.NONE;
		mReturn = mInfoClose = false;
		invalidBackButton = false;
		setTitle(null);
		setInfo(null);
		setRetType(RETURN.NONE);
		setBlur(false);
		hideInfo(false);
		hideMenu(false);
		mMenuObj.SetActive(false);
	}

	private static GameObject part(Transform parent, string name)
	{
		Transform trs = parent.Find(name);
		if (trs != null) {
			return trs.gameObject;
		}
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent, false);
		obj.layer = parent.gameObject.layer;
		return obj;
	}

	private static UILabel label(GameObject obj)
	{
		UILabel lbl = obj.GetComponentInChildren<UILabel>();
		return (lbl != null) ? lbl : obj.AddComponent<UILabel>();
	}

	private static UIButton button(GameObject obj)
	{
		UIButton btn = obj.GetComponent<UIButton>();
		return (btn != null) ? btn : obj.AddComponent<UIButton>();
	}

	void LateUpdate()
	{
		// The back key goes to an open common window first, then to an info overlay, and
		// otherwise acts as the return button.
		if (!invalidBackButton && InputManager.GetBackButtonDown()) {
			if (CmnWindow.GetInstance().isActive()) {
				CmnWindow.GetInstance().closeWindow();
			}
			else if (SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)) || SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo))) {
				mInfoClose = true;
			}
			else {
				mReturn = true;
			}
		}
		invalidBackButton = false;
	}

	//--------------------------------------------
	// ボタン
	//--------------------------------------------
	private void ClickReturn()
	{
		if (mRetType != RETURN.OFF && mRetType != RETURN.NONE) {
			mReturn = true;
		}
	}

	private void ClickMenuBtn()
	{
		if (isMenu()) {
			cancelMenu();
		}
		else {
			openMenu();
		}
	}

	private void ClickMenu(MENU menu)
	{
		mMenu = menu;
	}

	//--------------------------------------------
	// メニュー
	//--------------------------------------------
	public bool isMenu()
	{
		return mMenuObj.activeSelf;
	}

	public void openMenu()
	{
		mMenuObj.SetActive(true);
	}

	// Closes the list and drops a choice not taken.
	public void cancelMenu()
	{
		mMenuObj.SetActive(false);
		mMenu = MENU.NONE;
	}

	// The chosen entry; it stays until cancelMenu or the next scene change.
	public MENU getMenu()
	{
		return mMenu;
	}

	// Chooses an entry as its button would.
	public void setMenu(MENU menu)
	{
		mMenu = menu;
	}

	public bool isMenuBtn()
	{
		return mMenu != MENU.NONE;
	}

	public bool isPvp()
	{
		return mMenu == MENU.PVP;
	}

	public void hideMenu(bool hide)
	{
		mMenuBtn.SetActive(!hide);
		if (hide) {
			mMenuObj.SetActive(false);
		}
	}

	public GameObject getMenuObj()
	{
		return mMenuObj;
	}

	/// <summary>
	/// The scene a menu leads to. NONE and UNKNOWN lead nowhere (null). SELECT is where a friend
	/// was selected: the town sends it when a visit made from the friend list ends.
	/// </summary>
	public Type getSceneType(MENU menu)
	{
		switch (menu) {
		case MENU.HOME:			return typeof(SceneHome);
		case MENU.QUEST:
		case MENU.PVP:			return typeof(SceneBattleSelector);
		case MENU.BATTLE:		return typeof(SceneCharBattle);
		case MENU.HERO_SPIRIT:	return typeof(SceneHeroSpirit);
		case MENU.MIKOPRESENT:	return typeof(SceneMikoPresent);
		case MENU.GACHA:		return typeof(SceneGacha);
		case MENU.CITY:			return typeof(SceneCity);
		case MENU.GUILD:		return typeof(SceneGuild);
		case MENU.SHOP:			return typeof(SceneShop);
		case MENU.ETCETRA:		return typeof(SceneMenu);
		case MENU.ITEM:			return typeof(SceneMenuItem);
		case MENU.PROFILE:		return typeof(SceneMenuProfile);
		case MENU.FRIEND:
		case MENU.SELECT:		return typeof(SceneMenuFriend);
		case MENU.CHATCSTM:		return typeof(SceneMenuChat);
		case MENU.OPTION:		return typeof(SceneMenuOption);
		case MENU.MISSION:		return typeof(SceneMission);
		case MENU.PRESENT:		return typeof(ScenePresent);
		case MENU.LOGINBONUS:	return typeof(SceneLoginBonus);
		case MENU.SCENARIO:		return typeof(SceneScenario);
		case MENU.RECOLLECT:	return typeof(SceneRecollect);
		case MENU.SUGOROKU:		return typeof(SceneSugoroku);
		case MENU.TITLE:		return typeof(SceneTitle);
		}
		return null;
	}

	/// <summary>
	/// Called by SceneManager once the next scene is up: the choices and presses made for the
	/// previous scene are dropped.
	/// </summary>
	public void setType(Type type)
	{
		cancelMenu();
		mReturn = false;
		mInfoClose = false;
	}

	//--------------------------------------------
	// 戻る
	//--------------------------------------------
	public void setRetType(RETURN type)
	{
		mRetType = type;
		mRetBtn.SetActive(type != RETURN.OFF && type != RETURN.NONE);
	}

	// True once per press.
	public bool getReturn()
	{
		bool ret = mReturn;
		mReturn = false;
		return ret;
	}

	// True once per back key press made over an info overlay.
	public bool getInfoClose()
	{
		bool ret = mInfoClose;
		mInfoClose = false;
		return ret;
	}

	//--------------------------------------------
	// タイトル・インフォ
	//--------------------------------------------
	public void setTitle(string title)
	{
		mTitleLabel.text = (title != null) ? title : string.Empty;
		mTitleObj.SetActive(!string.IsNullOrEmpty(title));
	}

	public bool isTitle()
	{
		return mTitleObj.activeSelf;
	}

	public GameObject getMenuTitle()
	{
		return mTitleObj;
	}

	public void setInfo(string info)
	{
		mInfoLabel.text = (info != null) ? info : string.Empty;
	}

	public void hideInfo(bool hide)
	{
		mInfoObj.SetActive(!hide);
	}

	public void setBlur(bool blur)
	{
		mBlur.SetActive(blur);
	}

	//--------------------------------------------
	// バッジ
	//--------------------------------------------
	public bool chkHomeBadge(HomeBadgeType type)
	{
		Dictionary<HomeBadgeType, int> badge = DataManager.GetHomeBadge();
		return badge != null && badge.ContainsKey(type) && badge[type] > 0;
	}

	// A gacha shows NEW while the master marks it so and it has not been selected since.
	public bool isGachaNew(int id)
	{
		return !mGachaRead.Contains(id) && CloneMstManager.GetInstance().GetEnableDispNewGachaIdByTime(TimeManager.Now).Contains(id);
	}

	public void clrGachaNew(int id)
	{
		if (!mGachaRead.Contains(id)) {
			mGachaRead.Add(id);
		}
	}

	public bool IsOpenPvp()
	{
		return DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen);
	}
}
