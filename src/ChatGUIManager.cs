/*
 * Runs a three-seat stamp chat for a multiplayer match screen. Initialize(MATCHING_CLASS[]) copies
 * the user's twelve equipped stamp IDs into a two-page stamp window, wires its open, lock and tab
 * buttons, and builds one ChatDisplay per seat, each pairing a matching-screen balloon with a
 * battle-screen balloon. ProjectUpdate must run each frame to age the balloons and to mark seats
 * that MultiDataManager reports as logged out. ShiftCharBattleScene swaps the matching bubbles for
 * the battle ones and fills in player names. A stamp click sends its ID for myPosition, and
 * DispChatBalloon shows a received stamp on the given seat.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ネスティング
///  ＋チャットのGUI管理
/// </summary>
public class ChatGUIManager : ProjectBehaviour {
	/// <summary>
	/// Twelve stamps fill two pages of six each; Initialize copies the equipped list only when its
	/// length is exactly this.
	/// </summary>
	public const int STAMP_LIST_NUM = 12;
	/// <summary>
	/// Stamp IDs are compared modulo 1000, so both 20 and 1020 count as the retire stamp in
	/// CheckRetireStampId.
	/// </summary>
	public const int STAMP_ID_RETIRE = 20;

	private MultiDataManager multiDataManager = null;
	private GameObject matchingRoot = null;
	private GameObject battleRoot = null;
	private GameObject windowRoot = null;

	private Animation chatWindowAnim = null;
	private List<ChatWindow> chatWindowPage = null;
	private List<ChatDisplay> chatDisplay = null;

	private UIButton lockButton = null;
	private UISprite lockButtonSprite = null;

	private int[]	stampList = new int[STAMP_LIST_NUM];
	/// <summary>
	/// Seat index of the local player in chatDisplay. Initialize resets it to -1, and
	/// ClickChatStamp ignores clicks until a caller sets MyPosition to a seat from 0 to 2.
	/// </summary>
	private int		myPosition = 0;

	private bool isChatWindowOpen = false;
	private bool isChatWindowLock = false;
	/// <summary>
	/// Set by ClickRetire; in this class only Initialize clears it.
	/// </summary>
	private bool isRetire = false;

	public int MyPosition {
		get { return myPosition;	}
		set { myPosition = value;	}
	}

	public bool IsRetire {
		get { return isRetire; }
	}

	public override void Initialize() {
	}

	public void Initialize(MediumData.MATCHING_CLASS[] multiClassList) {
		// 台詞リスト取得
		List<int> chatIdList = DataManager.GetUserData().equipChatID;
		// On a length mismatch stampList keeps its previous contents, and the pages below are
		// still built from it.
		if (chatIdList.Count == stampList.Length) {
			for (int i = 0; i < stampList.Length; i++) {
				stampList[i] = chatIdList[i];
			}
		}
		else {
			Debug.LogError("ChatGUIManager.cs: チャットIDリストが取得できません");
		}

		// マルチ用

		multiDataManager = gameObject.GetComponent<MultiDataManager>();

		matchingRoot = transform.Find("Matching_Fukidashi").gameObject;
		battleRoot = transform.Find("Battle_Fukidashi").gameObject;
		windowRoot = transform.Find("WindowAll").gameObject;

		// Only the matching bubbles are visible until ShiftCharBattleScene runs.
		battleRoot.SetActive(false);

		// チャットウィンドウ
		chatWindowAnim		= ProjectUtil.GetComponentFromObj<Animation>(windowRoot, "chatwindow");
		UIButton chatOpenBtn	= ProjectUtil.GetComponentFromObj<UIButton>(windowRoot, "Btn_chat_open");
		if (chatOpenBtn != null) {
			EventDelegate.Add(chatOpenBtn.onClick, ClickChatWindowTab);
		}

		// The chatwindow child must exist, because its Animation is dereferenced here and below
		// without a check.
		UIButton chatLockBtn		= ProjectUtil.GetComponentFromObj<UIButton>(chatWindowAnim.gameObject, "Btn_lock");
		if (chatLockBtn != null) {
			EventDelegate.Add(chatLockBtn.onClick, ClickChatWindowLock);
			lockButton		= chatLockBtn;
			lockButtonSprite	= ProjectUtil.GetComponentFromObj<UISprite>(lockButton.transform, "Background");
		}

		isChatWindowOpen	= false;
		isChatWindowLock	= false;
		isRetire			= false;

		// The scroll view, the grid and each container's collider are disabled, and the containers
		// are moved to x = 0, so a page is shown by activating it rather than by scrolling.
		Transform page = chatWindowAnim.transform.Find("ScrollView");

		// ScrollView の中身を NGUIOnClick 化する都合で、前処理
		UIScrollView sv = page.GetComponent<UIScrollView>();
		if (sv != null) {
			sv.enabled = false;
		}
		UIGrid grid = page.GetComponent<UIGrid>();
		if (grid != null) {
			grid.enabled = false;
		}

		chatWindowPage = new List<ChatWindow>();
		// Page ii holds stampList[ii*6] to stampList[ii*6+5], so page 0 shows entries 0 to 5 and
		// page 1 shows entries 6 to 11.
		for (int ii = 0; ii < 2; ++ii) {
			Transform pageObj = page.Find("ScrollContainer" + (ii + 1).ToString("D2"));

			// 前処理
			BoxCollider bcl = pageObj.GetComponent<BoxCollider>();
			if (bcl != null) {
				bcl.enabled = false;
			}
			
			Vector3 pos = pageObj.localPosition;
			pos.x = 0;
			pageObj.localPosition = pos;

			// スタンプ画像設定
			for (int jj = 0; jj < 6; ++jj) {
				UISprite stamp	= ProjectUtil.GetComponentFromObj<UISprite>(pageObj, "ChatStamp" + (jj + 1).ToString("D2"));

				// The sprite name keeps only the ID modulo 1000. ClickChatStamp parses that suffix
				// back, so an equipped 1005 is sent as 5.
				stamp.spriteName = GetStampSprite(stampList[(ii * 6) + jj]);
				stamp.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickChatStamp));
			}

			UIButton tab = ProjectUtil.GetComponentFromObj<UIButton>(chatWindowAnim.gameObject, "tab_btn" + (ii + 1).ToString("D2"));
			chatWindowPage.Add(new ChatWindow(pageObj.gameObject, tab));
		}
		// Page one starts selected. Both tabs share ClickChatPageTab, which tells them apart by
		// the clicked object.
		chatWindowPage[0].Toggle(true);
		chatWindowPage[1].Toggle(false);
		chatWindowPage[0].tab.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickChatPageTab));
		chatWindowPage[1].tab.gameObject.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickChatPageTab));

		chatDisplay = new List<ChatDisplay>();

		// Left
		GameObject fukiMatLeft = matchingRoot.transform.Find("Info_Left").Find("chat_fukidashi").gameObject;
		GameObject fukiMatMid = matchingRoot.transform.Find("Info_Center").Find("chat_fukidashi").gameObject;
		GameObject fukiMatRight = matchingRoot.transform.Find("Info_Right").Find("chat_fukidashi").gameObject;
		GameObject fukiBtlLeft = battleRoot.transform.Find("Info_Left").Find("chat_fukidashi").gameObject;
		GameObject fukiBtlMid = battleRoot.transform.Find("Info_Center").Find("chat_fukidashi").gameObject;
		GameObject fukiBtlRight = battleRoot.transform.Find("Info_Right").Find("chat_fukidashi").gameObject;

		// Indices 0, 1 and 2 are left, centre and right. These are the seat numbers used by
		// myPosition, DispChatBalloon and the MultiDataManager lookups, so multiClassList needs at
		// least three entries.
		chatDisplay.Add(new ChatDisplay(multiClassList[0], fukiMatLeft, fukiBtlLeft));
		chatDisplay.Add(new ChatDisplay(multiClassList[1], fukiMatMid, fukiBtlMid));
		chatDisplay.Add(new ChatDisplay(multiClassList[2], fukiMatRight, fukiBtlRight));

		myPosition = -1;
	}

	public virtual void ProjectUpdate(float deltaTime) {
		for (int ii = 0; ii < chatDisplay.Count; ++ii) {
			ChatDisplay chatDisp = chatDisplay[ii];
			chatDisp.ProjectUpdate(deltaTime);

			// ログアウト監視
			if ((multiDataManager != null) && !chatDisp.IsLogout && multiDataManager.CheckLogoutByPos(ii)) {
				chatDisp.SetLogout();
			}
		}
	}

	public void ShiftCharBattleScene() {
		matchingRoot.SetActive(false);
		battleRoot.SetActive(true);

		if (multiDataManager != null) {
			for (int ii = 0; ii < chatDisplay.Count; ++ii) {
				CharBattleEditDatas deckData = multiDataManager.GetMultiDeckData(ii);
				if (deckData != null) {
					MultiDataManager.MultiUserData userData = multiDataManager.GetMultiUserData(ii);
					// Only the seat whose deck MatchingIndex equals MyIndex is the local player;
					// it alone gets the retire click handler.
					bool isYou = (deckData.MatchingIndex == multiDataManager.MyIndex);
					chatDisplay[ii].SetUserInfo(userData.userName, isYou);

					if (isYou) {
						chatDisplay[ii].RetireObj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickRetire));
					}
				}
			}
		}

		// チャットウィンドウを閉じる
		if (isChatWindowOpen) {
			// Unlike ClickChatWindowTab, this close does not wait for a running animation.
			chatWindowAnim.Play("Chatwindow_close");
			SoundManager.Play("srb_se_dialog_close");
			isChatWindowOpen = false;
		}
	}

	// チャットウィンドウを開閉
	void ClickChatWindowTab() {
		// Clicks during an open or close animation are ignored, which keeps isChatWindowOpen in
		// step with what is shown.
		if (!chatWindowAnim.isPlaying) {
			if (isChatWindowOpen) {
				chatWindowAnim.Play("Chatwindow_close");
				SoundManager.Play("srb_se_dialog_close");
			}
			else {
				chatWindowAnim.Play("Chatwindow_open");
				SoundManager.Play("srb_se_dialog_disp");
			}
			isChatWindowOpen ^= true;
		}
	}

	// チャットウィンドウのLockボタン
	void ClickChatWindowLock() {
		// While locked, sending a stamp leaves the window as it is; the button shows the state
		// through its act and nor sprites.
		isChatWindowLock ^= true;

		if (isChatWindowLock) {
			lockButton.normalSprite = "btn_key_act";
			lockButtonSprite.spriteName = "btn_key_act";
		}
		else {
			lockButton.normalSprite = "btn_key_nor";
			lockButtonSprite.spriteName = "btn_key_nor";
		}
		SoundManager.Play("srb_se_click");
	}

	void ClickChatPageTab(GameObject inObj) {
		// タブ切替
		if (inObj == chatWindowPage[0].tab.gameObject) {
			// Clicking the tab that is already selected does nothing and plays no sound.
			if (!chatWindowPage[0].pressed) {
				chatWindowPage[0].Toggle(true);
				chatWindowPage[1].Toggle(false);
				SoundManager.Play("srb_se_click");
			}
		}
		else if (inObj == chatWindowPage[1].tab.gameObject) {
			if (!chatWindowPage[1].pressed) {
				chatWindowPage[1].Toggle(true);
				chatWindowPage[0].Toggle(false);
				SoundManager.Play("srb_se_click");
			}
		}
	}

	void ClickChatStamp(GameObject inObj) {
		// チャット送信
		if (multiDataManager == null) {
			return;
		}
		// The -1 left by Initialize blocks sending here.
		if ((myPosition < 0) || (myPosition >= chatDisplay.Count)) {
			return;
		}

		UISprite stampSpr = inObj.GetComponent<UISprite>();
		if ((stampSpr != null) && stampSpr.spriteName.StartsWith("chatstamp_")) {
			// Substring(10) skips the ten characters of "chatstamp_", so "chatstamp_007" sends 7.
			int stampId = int.Parse(stampSpr.spriteName.Substring(10));
			multiDataManager.ReqSendChat(myPosition, stampId);

			// Unless locked, sending toggles the window, normally closing it. There is no
			// isPlaying check or sound here, unlike ClickChatWindowTab.
			if (!isChatWindowLock) {
				chatWindowAnim.Play(isChatWindowOpen ? "Chatwindow_close" : "Chatwindow_open");
				isChatWindowOpen ^= true;
			}
		}
	}

	void ClickRetire(GameObject inObj) {
		// Plays the button's scale tween if it has one and raises IsRetire for callers to poll.
		TweenScale tw = inObj.GetComponent<TweenScale>();
		if (tw != null) {
			tw.enabled = true;
		}
		isRetire = true;
	}

	public static string GetStampSprite(int inId) {
		// For example, 2015 gives "chatstamp_015".
		return "chatstamp_" + (inId % 1000).ToString("D3");
	}
	private static bool CheckRetireStampId(int inId) {
		return ((inId % 1000) == STAMP_ID_RETIRE) ? true : false;
	}

	public void DispChatBalloon(int inPos, int inStampId) {
		// Positions at or beyond the seat count are ignored.
		if (chatDisplay.Count > inPos) {
			chatDisplay[inPos].Open(inStampId);
			SoundManager.Play("srb_se_info_chat_in");
		}
	}

	/// <summary>
	/// Pairs a page with its tab and remembers the tab's original normal sprite, so Toggle can
	/// restore it after showing the pressed sprite as the normal one.
	/// </summary>
	private class ChatWindow {
		public bool			pressed;
		public GameObject	page;
		public UIButton		tab;
		private string		normalSprite;


		public ChatWindow(GameObject inPage, UIButton inTab) {
			pressed = false;
			page	= inPage;
			tab		= inTab;
			normalSprite = tab.normalSprite;
		}

		public void Toggle(bool inSw) {
			pressed = inSw;
			page.SetActive(inSw);
			tab.normalSprite = inSw ? tab.pressedSprite : normalSprite;
		}
	}

	/// <summary>
	/// A single speech bubble with a countdown. Open shows it for inCount seconds; ProjectUpdate
	/// plays Chat_out when the count reaches zero and deactivates the bubble once that animation
	/// stops. Both return early while the parent is inactive, so the bubble on the hidden screen
	/// neither opens nor counts down.
	/// </summary>
	private class ChatBalloon {
		private Animation balloonAnim;
		private UISprite stamp;
		private float count;
		private bool isOpen;

		public ChatBalloon(GameObject inRootObj) {
			balloonAnim = inRootObj.GetComponent<Animation>();
			stamp = ProjectUtil.GetComponentFromObj<UISprite>(inRootObj, "ChatStamp");
			count = 0;
			isOpen = false;
			inRootObj.SetActive(false);
		}

		public GameObject parentObj {
			get { return balloonAnim.transform.parent.gameObject; }
		}
		public GameObject stampObj {
			get { return stamp.gameObject;	}
		}

		public void Open(int inStampId, float inCount) {
			if (!balloonAnim.transform.parent.gameObject.activeInHierarchy) {
				return;
			}

			balloonAnim.gameObject.SetActive(true);

			// A negative ID shows the bubble without a stamp image; ChatDisplay passes -1 for the
			// retire case.
			if (inStampId >= 0) {
				stamp.spriteName = GetStampSprite(inStampId);
				stamp.enabled = true;
			}
			else {
				stamp.enabled = false;
			}

			// Rewinding before Play restarts the animation when a new stamp arrives while one is
			// still showing.
			balloonAnim.Rewind("Chat_in");
			balloonAnim.Play("Chat_in");
			count = inCount;
			isOpen	= true;
		}

		public void ProjectUpdate(float deltaTime) {
			if (!balloonAnim.transform.parent.gameObject.activeInHierarchy) {
				return;
			}

			// The count is clamped at zero. For example, 3 seconds at 1/60 s per frame reaches
			// zero after 180 frames, and Chat_out starts on that frame.
			count = Mathf.Max(0, count - deltaTime);
			if (isOpen) {
				if (count <= 0) {
					balloonAnim.Rewind("Chat_out");
					balloonAnim.Play("Chat_out");
					isOpen = false;
				}
			}
			else {
				if (!balloonAnim.isPlaying) {
					balloonAnim.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// One seat: its matching and battle balloons, its retire button and its player mark.
	/// </summary>
	private class ChatDisplay {
		private ChatBalloon matchingBalloon;
		private ChatBalloon battleBalloon;

		private GameObject retireObj;

		private UISprite markSpr;
		private bool isMarkYou;
		private bool isLogout;

		public ChatDisplay(MediumData.MATCHING_CLASS inClass, GameObject inMatchingObj, GameObject inBattleObj) {
			matchingBalloon = new ChatBalloon(inMatchingObj);
			battleBalloon = new ChatBalloon(inBattleObj);

			retireObj = inBattleObj.transform.Find("Btn_retire").gameObject;

			// The battle balloon's parent is the seat panel: its sprite is set from the class, and
			// its mark_you child stays hidden until SetUserInfo or SetLogout shows it.
			markSpr = ProjectUtil.GetComponentFromObj<UISprite>(inBattleObj.transform.parent, "mark_you");
			isMarkYou = false;
			isLogout = false;

			UISprite spr = inBattleObj.transform.parent.GetComponent<UISprite>();
			spr.spriteName = MediumData.GetClassSprName(inClass, "multi_playerbase");
			markSpr.gameObject.SetActive(false);
		}

		public GameObject RetireObj {
			get { return retireObj; }
		}

		public bool IsMarkYou {
			get { return isMarkYou; }
		}

		public bool IsLogout {
			get { return isLogout; }
		}

		public void Open(int inStampId) {
			// The matching balloon always shows the stamp for 3 s. The battle balloon does too,
			// except for the retire stamp on the local player's seat, which it shows for 5 s with
			// no image and with the retire button instead.
			float time = 3.0f;
			matchingBalloon.Open(inStampId, time);
			if (CheckRetireStampId(inStampId) && isMarkYou) {
				time = 5.0f;
				inStampId = -1;
				retireObj.SetActive(true);
			}
			else {
				retireObj.SetActive(false);
			}
			battleBalloon.Open(inStampId, time);
		}

		public void ProjectUpdate(float deltaTime) {
			matchingBalloon.ProjectUpdate(deltaTime);
			battleBalloon.ProjectUpdate(deltaTime);
		}

		public void SetUserInfo(string inUserName, bool inMarkYou) {
			ProjectUtil.GetComponentFromObj<UILabel>(battleBalloon.parentObj, "txt_username").text = inUserName;
			// Only the local player's mark is shown here. Other seats get the mark_npc sprite but
			// stay hidden until SetLogout.
			markSpr.spriteName = inMarkYou ? "mark_you" : "mark_npc";
			markSpr.gameObject.SetActive(inMarkYou);
			isMarkYou = inMarkYou;
		}

		public void SetLogout() {
			// Shows the mark with whatever sprite SetUserInfo last set, so a logged-out other
			// player displays mark_npc.
			markSpr.gameObject.SetActive(true);
			isLogout = true;
		}
	}
}
