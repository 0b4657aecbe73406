/*
 * Runs the guild chat window: three tab pages of scrolling logs (activity reports, chat, member
 * recruitment), a log window and a stamp window that open and close by animation, and posting of
 * text or stamps. Initialize(bool, int, bool) calls the parameterless Initialize, which finds
 * child objects, pairs each tab toggle with a Page and wires button handlers, and then selects the
 * starting tab. The owner drives ProjectUpdate with elapsed time; it sends periodic update
 * requests to GuildChatManager, ends the post cooldown, resets scroll positions and clears the
 * new-message notice. AddActivity and AddChat append entries and raise the tab badges, the
 * window-button badge and the shared newInfo notice. The flags isRootDisp, isLogWindowOpen and
 * isStampWindowOpen gate the open, close and outside-touch handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ギルドチャット画面マネージャー
/// </summary>
public class GuildChatGUIManager : ChatStampGUIBase
{
	/// <summary>
	/// Quest picked from a member-recruitment entry; isCost records whether the cost button or the
	/// free button chose it.
	/// </summary>
	public class SelectedQuest
	{
		public int questId;
        public bool isCost;
	}

	// ------------------------------------------
	// 定数

	/// <summary> 活動報告タブ </summary>
	public const int TAB_ACTIVITY = 0;

	/// <summary> チャットタブ </summary>
	public const int TAB_CHAT = 1;

	/// <summary> メンバー募集タブ </summary>
	public const int TAB_MULTI = 2;

	// ------------------------------------------
	// プロパティ

    public float ReqUpdateInterval
    {
        // Seconds between the periodic update requests in ProjectUpdate; it also caps the shorter
        // wait after a post. If left at 0, a request goes out on every ProjectUpdate call.
        get;
        set;
    }

    public float PostInterval
    {
        // Seconds that the chat and stamp buttons stay disabled after a post.
        get;
        set;
    }

    public SelectedQuest SelectedMultiQuest
    {
        get
        {
            // A selection counts only when its quest id is positive; otherwise callers see null.
            // Once set it stays until Initialize clears it, because the click handlers fill it
            // only when it is empty.
            if (this.selectedMultiQuest != null && this.selectedMultiQuest.questId > 0)
                return this.selectedMultiQuest;
            else
                return null;
        }
    }

	/// <summary> 全体NEWバッジ表示フラグ設定 </summary>
	private bool NewBadgeButton
	{
		// Hiding always applies, but showing applies only while the log window is closed; a new
		// entry while the window is open leaves the button badge off.
		set
		{
			// ボタンバッジ非表示設定時、ログ画面は「常時」以外は無効
			if (!value || !this.isLogWindowOpen)
				this.newBadge.SetActive(value);
		}
	}

	/// <summary> タブNEWバッジ表示フラグ(活動報告) </summary>
	public bool NewBadgeActivity
	{
		set
		{
			// Showing the tab badge is skipped while this tab's page is the one displayed, and
			// hiding always applies. Showing also raises the window-button badge, but only while
			// the tab button itself is active.
			Page page = this.pageList[this.tabList[TAB_ACTIVITY].toggle];

			// タブバッジ非表示設定時、選択中は無効
			if (!value || !page.root.gameObject.activeSelf)
				this.tabList[TAB_ACTIVITY].badge.SetActive(value);

			// ボタンバッジ表示設定時
			if (value && this.tabList[TAB_ACTIVITY].toggle.gameObject.activeSelf)
				this.NewBadgeButton = true;
		}
		get
		{
			return this.tabList[TAB_ACTIVITY].badge.activeSelf;
		}
	}

	/// <summary> タブNEWバッジ表示フラグ(チャット) </summary>
	public bool NewBadgeChat
	{
		set
		{
			// Same rules as NewBadgeActivity, applied to the chat tab.
			Page page = this.pageList[this.tabList[TAB_CHAT].toggle];

			// タブバッジ非表示設定時、選択中は無効
			if (!value || !page.root.gameObject.activeSelf)
				this.tabList[TAB_CHAT].badge.SetActive(value);

			// ボタンバッジ表示設定時
			if (value && this.tabList[TAB_CHAT].toggle.gameObject.activeSelf)
				this.NewBadgeButton = true;
		}
		get
		{
			return this.tabList[TAB_CHAT].badge.activeSelf;
		}
	}

	/// <summary> タブNEWバッジ表示フラグ(メンバー募集) </summary>
	public bool NewBadgeMulti
	{
		set
		{
			// Same rules, applied to the recruitment tab; when Initialize hides that tab button,
			// its entries never raise the window-button badge.
			Page page = this.pageList[this.tabList[TAB_MULTI].toggle];

			// タブバッジ非表示設定時、選択中は無効
			if (!value || !page.root.gameObject.activeSelf)
				this.tabList[TAB_MULTI].badge.SetActive(value);

			// ボタンバッジ表示設定時
			if (value && this.tabList[TAB_MULTI].toggle.gameObject.activeSelf)
				this.NewBadgeButton = true;
		}
		get
		{
			return this.tabList[TAB_MULTI].badge.activeSelf;
		}
	}

	/// <summary> 開いた時のタブ取得 </summary>
	public int TabPos
	{
		get
		{
			// Index of the selected tab, written by ClickTabInternal; it is TAB_CHAT until a tab
			// is selected.
			return this.tabPos;
		}
	}

	/// <summary> 窓を開いているか </summary>
	public bool IsWindowOpen
	{
		get
		{
			// True only when the whole UI is shown and the log window is open, the same condition
			// ProjectUpdate uses for back-button and scroll handling.
			return this.isRootDisp && this.isLogWindowOpen;
		}
	}

	// ------------------------------------------
	// メソッド

	/// <summary> リソースの読み込みを開始 </summary>
	/// <param name="inPrio"> プライオリティ </param>
	public static void ReqLoad(int inPrio)
	{
		// All five bundles load under the GuildChat owner, so Unload's single call with a null
		// name releases them together.
		AssetUtil.LoadAssetBundle("Guild/GUI/GUI_GuildChatWindow", AssetManager.OWNER.GuildChat, inPrio);
		AssetUtil.LoadAssetBundle("Guild/GUI/ActivityContainer", AssetManager.OWNER.GuildChat, inPrio);
		AssetUtil.LoadAssetBundle("Guild/GUI/ChatContainerL", AssetManager.OWNER.GuildChat, inPrio);
		AssetUtil.LoadAssetBundle("Guild/GUI/ChatContainerR", AssetManager.OWNER.GuildChat, inPrio);
        AssetUtil.LoadAssetBundle("CardAll/Card_Icon", AssetManager.OWNER.GuildChat, inPrio);
	}

	/// <summary> 読み込んだリソースをすべて解放 </summary>
	public static void Unload()
	{
        AssetUtil.UnloadAssetBundle(null, AssetManager.OWNER.GuildChat, true);
	}

	/// <summary> 初期化処理 </summary>
	public override void Initialize()
	{
		// コンポーネント取得
        this.windowRootAnim = ProjectUtil.GetComponentFromObj<Animation>(this.transform, "WindowAll");
        // Hands the window root to the base-class Initialize overload before the log window is
        // looked up under it.
        Initialize(this.windowRootAnim.gameObject);
        this.logWindowAnim = ProjectUtil.GetComponentFromObj<Animation>(this.windowRootAnim.transform, "logwindow");

        this.tabList = new List<Tab>();
        this.pageList = new Dictionary<NGUIToggle, Page>();

        // Tab buttons and scroll views are paired by index: i = 0 finds "tab_btn01" and
        // "ScrollView01". This order matches TAB_ACTIVITY, TAB_CHAT and TAB_MULTI, which are used
        // to index tabList.
        for (int i = 0; i < 3; i++)
        {
            Tab tab = new Tab(this.logWindowAnim.transform.Find("tab_btn" + (i + 1).ToString("D2")).gameObject.AddComponent<NGUIToggle>());
            tab.toggle.add(this.ClickTab);
            this.tabList.Add(tab);

            UIScrollView scrollView = ProjectUtil.GetComponentFromObj<UIScrollView>(this.logWindowAnim.transform, "ScrollView" + (i + 1).ToString("D2"));
            // Pages are keyed by their toggle, so a tab click reaches its page directly.
            this.pageList.Add(tab.toggle, new Page(scrollView));
        }

        UIButton button;

        button = ProjectUtil.GetComponentFromObj<UIButton>(this.windowRootAnim.transform, "btn_open");
        if (button != null)
            EventDelegate.Add(button.onClick, this.ClickLogWindowOpen);
        // The badge on the open button is the window-button badge that NewBadgeButton sets.
        this.newBadge = button.transform.Find("badge").gameObject;
        this.newBadge.SetActive(false);

        this.buttonChat = ProjectUtil.GetComponentFromObj<UIButton>(this.logWindowAnim.transform, "btn_chat");
        if (this.buttonChat != null)
            EventDelegate.Add(this.buttonChat.onClick, this.ClickChatSend);

        this.buttonStamp = ProjectUtil.GetComponentFromObj<UIButton>(this.logWindowAnim.transform, "btn_stamp");
        if (this.buttonStamp != null)
            EventDelegate.Add(this.buttonStamp.onClick, this.ClickChatStampOpen);

        // NewInfo is a struct, so it is always changed through this field; a local copy would
        // leave the field untouched.
        this.newInfo = new NewInfo();
        this.newInfo.obj = this.logWindowAnim.transform.Find("NewInfo").gameObject;
        button = ProjectUtil.GetComponentFromObj<UIButton>(this.newInfo.obj, "Btn_New");
        if (button != null)
        {
            EventDelegate.Add(button.onClick, this.ClickNewInfo);
            this.newInfo.text = ProjectUtil.GetComponentFromObj<UILabel>(button.transform, "txt");
        }
        // Reset needs obj assigned first, because it hides that object.
        this.newInfo.Reset();

        // Pressing the dark overlay around the log window closes it through ClickOther.
        UIEventTrigger trigger = this.logWindowAnim.transform.Find("blackover").gameObject.AddComponent<UIEventTrigger>();
        if (trigger != null)
            EventDelegate.Add(trigger.onPress, this.ClickOther);

        this.chatInput = ProjectUtil.GetComponentFromObj<UIInput>(this.logWindowAnim.transform, "Input_chat");
        this.chatInput.label.text = string.Empty;

        this.isStampWindowOpen = false;
        this.isLogWindowOpen = false;
        this.isRootDisp = true;

        // Only the window bundle is released here, after every lookup above; the container and
        // icon bundles stay loaded for AddActivity and AddChat.
        AssetUtil.UnloadAssetBundle("Guild/GUI/GUI_GuildChatWindow", AssetManager.OWNER.GuildChat, true);

        this.selectedMultiQuest = null;

        // With both counters at 0, the first ProjectUpdate sends an update request at once, and
        // posting starts enabled.
        this.reqUpdateCount = 0.0f;
        this.postIntervalCount = 0.0f;

        this.tabPos = TAB_CHAT;
	}

    /// <summary> 初期化処理 </summary>
    /// <param name="inOpen"> ログを窓を開いた状態で初期化するか </param>
    /// <param name="inTabPos"> ログの窓を開いている場合、何番目のタブで開くか </param>
    /// <param name="inHideMulti"> メンバー募集ページを非表示にした状態で初期化するか </param>
    public void Initialize(bool inOpen, int inTabPos, bool inHideMulti)
    {
        // Rebuilds all components and resets state before the opening state below is applied.
        Initialize();

        if (inOpen)
        {
            logWindowAnim.Play("GuildChar_Window_open");
            this.isLogWindowOpen = true;
        }

        // An out-of-range tab falls back to chat; for example, 5 with three tabs becomes TAB_CHAT.
        if (inTabPos < 0 || inTabPos >= this.tabList.Count)
            inTabPos = TAB_CHAT;

        if (inHideMulti == true)
        {
            // A hidden recruitment tab can't be the starting tab, so a request for it is
            // redirected to chat.
            this.tabList[TAB_MULTI].toggle.gameObject.SetActive(false);

            if (inTabPos == TAB_MULTI)
                inTabPos = TAB_CHAT;
        }

        // Passing true skips the already-selected exit and the click sound, so the starting page
        // is set up without a real click.
        ClickTabInternal(this.tabList[inTabPos].toggle, true);
    }

    /// <summary> 更新処理 </summary>
    /// <param name="deltaTime"> 前回の呼び出しからの経過時間 </param>
    public void ProjectUpdate(float deltaTime)
    {
        // 定期リクエスト
        this.reqUpdateCount -= deltaTime;
        // Counts down by elapsed time. With ReqUpdateInterval 30, a request goes out about every
        // 30 seconds, or sooner after a post has shortened the count.
        if (this.reqUpdateCount <= 0.0f)
        {
            GuildChatManager.GetInstance().ReqUpdate();
            this.reqUpdateCount = this.ReqUpdateInterval;
        }

        // 送信リクエスト
        if (this.postIntervalCount > 0.0f)
        {
            this.postIntervalCount -= deltaTime;
            if (this.postIntervalCount <= 0.0f)
            {
                // The cooldown ends here and both post buttons are re-enabled; the count is pinned
                // to 0 so this branch stops running.
                this.buttonChat.enabled = true;
                this.buttonStamp.enabled = true;
                this.postIntervalCount = 0.0f;
            }
        }

        // Everything below runs only while the log window is visible.
        if (this.isRootDisp && this.isLogWindowOpen)
        {
            // 戻るボタンでログ窓を閉じる
            CmnMenu.GetInstance().invalidBackButton = true;
            // The back button closes the log window, and the rest of this frame's page work is
            // skipped.
            if (InputManager.GetBackButtonDown())
            {
                ClickLogWindowOpen();
                return;
            }

            // 新着情報
            foreach (Page page in this.pageList.Values)
            {
                // Hidden pages are left alone.
                if (!page.root.gameObject.activeInHierarchy)
                    continue;

                // A page whose grid is still enabled has entries waiting for layout; its reset
                // waits until the grid has repositioned and switched itself off.
                if (page.grid.enabled)
                    continue;

                // resetCount is a delay in seconds before the page's scroll position is reset; 0
                // means no reset is pending.
                if (page.resetCount > 0.0f)
                {
                    page.resetCount -= deltaTime;
                    if (page.resetCount <= 0.0f)
                    {
                        // 画面に１アイテムも表示されないと思われる時に上詰め表示させる
                        page.scrollView.contentPivot = page.InOneScreen() ? UIWidget.Pivot.Top : UIWidget.Pivot.Bottom;

                        // 各ページ最下部にリセットする
                        page.scrollView.ResetPosition();

                        page.resetCount = 0.0f;
                    }
                }

                // The first frame a page is shown with its layout done schedules an almost
                // immediate reset, 0.01 s later.
                if (!page.activeOnce)
                {
                    page.resetCount = 0.01f;
                    page.activeOnce = true;
                }
            }

            // 最新新着情報解除
            if (this.newInfo.page != null && this.newInfo.prevPageCsr != this.newInfo.page.scrollView.verticalScrollBar.value)
            {
                // The notice clears only when the scrollbar reaches 1, the end of its range; any
                // other movement just records the new position for the next comparison.
                if (Mathf.Approximately(this.newInfo.page.scrollView.verticalScrollBar.value, 1.0f))
                {
                    this.newInfo.page.newCount = 0;
                    this.newInfo.Reset();
                }
                else
                {
                    this.newInfo.prevPageCsr = this.newInfo.page.scrollView.verticalScrollBar.value;
                }
            }
        }
    }

    /// <summary> 活動報告ログを追加 </summary>
    /// <param name="inLog"> 追加するログ </param>
    /// <param name="inDelOld"> 多い場合は古いログを削除するか </param>
    /// <param name="inInit"> 初期化ロードの時の追加か </param>
    public void AddActivity(GuildChatData.LogActivity inLog, bool inDelOld, bool inInit)
    {
        // The activity page is reached through its tab's toggle.
        Page page = this.pageList[this.tabList[TAB_ACTIVITY].toggle];

        Transform loc = page.scrollView.transform;

        // At most one oldest entry is removed per call, and only while the page is hidden, so a
        // shown list loses no entries here; ClickTabInternal trims the rest.
        if (inDelOld && !loc.gameObject.activeInHierarchy && loc.childCount > 0)
            AssetUtil.DestroyAssetBundle(loc.GetChild(0).gameObject);

        GameObject create = AssetUtil.InstantiateAssetBundle("ActivityContainer");
        if (create != null)
        {
            create.transform.SetParent(loc, false);
            // GuildChatGUITime keeps the entry's relative post time up to date.
            create.AddComponent<GuildChatGUITime>().Initialize(inLog.postTime);
            ProjectUtil.GetComponentFromObj<UILabel>(create, "txt_activity").text = inLog.text;
        }

        // Re-enabling the grid requests a new layout, and it also holds off ProjectUpdate's scroll
        // reset until that layout is done.
        page.grid.enabled = true;

        // Entries from the initial load add no new counts and raise no badges.
        if (!inInit)
        {
			// 下に移動していない場合、新着に追加
            if (page.activeOnce && !page.InOneScreen())
            {
                // The new count grows only after the page has been shown once and its entries
                // overflow one screen; the notice appears only if this page is the one displayed.
                page.newCount++;
                if (page.root.gameObject.activeSelf)
                    this.newInfo.Set(page);
            }

			// 新着バッジ表示
			this.NewBadgeActivity = true;
        }
    }

    /// <summary> チャットログを追加 </summary>
    /// <param name="inLog"> 追加するログ </param>
    /// <param name="inDelOld"> 多い場合は古いログを削除するか </param>
    /// <param name="inInit"> 初期化ロードの時の追加か </param>
    public void AddChat(GuildChatData.LogChat inLog, bool inDelOld, bool inInit)
    {
        Page page = this.pageList[this.tabList[TAB_CHAT].toggle];

        Transform loc = page.scrollView.transform;

        if (inDelOld && !loc.gameObject.activeInHierarchy && loc.childCount > 0)
            AssetUtil.DestroyAssetBundle(loc.GetChild(0).gameObject);

        // Messages posted by the current user use the right-hand container and all others the
        // left-hand one; the two are told apart by friend id.
        GameObject create = AssetUtil.InstantiateAssetBundle(string.Equals(inLog.friendId, DataManager.GetUserData().friendId) ? "ChatContainerR" : "ChatContainerL");
        if (create != null)
        {
            create.transform.SetParent(loc, false);
            create.AddComponent<GuildChatGUITime>().Initialize(inLog.postTime);
            // The icon loads its character only while the entry is visible in this page's scroll
            // view.
            create.AddComponent<GuildChatGUIIcon>().Initialize(inLog.CharId, page.scrollView);
            ProjectUtil.GetComponentFromObj<UILabel>(create, "txt_name").text = inLog.userName;
            UILabel text = ProjectUtil.GetComponentFromObj<UILabel>(create, "txt_chat");
            UISprite stamp = ProjectUtil.GetComponentFromObj<UISprite>(text.transform, "chatstamp");
            // A positive stamp id shows the stamp sprite with empty text and no background;
            // otherwise the text is shown and the stamp atlas is cleared.
            if (inLog.stampId > 0)
            {
                // 「スタンプ」
                text.text = string.Empty;
                stamp.atlas = this.chatStampAtlas;
                stamp.spriteName = GetStampSprite(inLog.stampId);
                text.transform.Find("background").gameObject.SetActive(false);
            }
            else
            {
                // 「メッセージ」
                text.text = inLog.text;
                stamp.atlas = null;
            }
        }

        // Same layout request and reset deferral as in AddActivity.
        page.grid.enabled = true;

        if (!inInit)
        {
			// 下に移動していない場合、新着に追加
			if (page.activeOnce && !page.InOneScreen())
            {
                page.newCount++;
                if (page.root.gameObject.activeSelf)
                    this.newInfo.Set(page);
            }

			// 新着バッジ表示
			this.NewBadgeChat = true;
        }
    }

    /// <summary> メンバー募集ログを追加 </summary>
    /// <param name="inLog"> 追加するログ </param>
    /// <param name="inDelOld"> 多い場合は古いログを削除するか </param>
    /// <param name="inInit"> 初期化ロードの時の追加か </param>
    public void AddMulti(GuildChatData.LogMulti inLog, bool inDelOld, bool inInit)
    {
    }

    /// <summary> タブ切り替え </summary>
    /// <param name="inToggle"> 切り替えられたトグルボタン </param>
    /// <param name="inInitial"> 初期化処理 </param>
    private void ClickTabInternal(NGUIToggle inToggle, bool inInitial)
    {
        // A real click on the already-selected tab returns early, with no sound and no reset.
        if (!inInitial)
        {
            // 同じタブが１回目の呼び出し以外は早々と抜ける
            if (inToggle.get())
                return;
            
            // 効果音
            SoundManager.Play("srb_se_click");
        }
        
        // 見た目だけの処理
        inToggle.set(true);
        // The chosen page is shown, its scroll reset is scheduled 0.1 s later, and its new count
        // is cleared.
        this.pageList[inToggle].root.gameObject.SetActive(true);
        this.pageList[inToggle].resetCount = 0.1f;
        this.pageList[inToggle].newCount = 0;

        // nowTab follows the loop position, so tabPos receives the index of the selected tab.
        int nowTab = 0;

        foreach (Tab tab in this.tabList)
        {
            if (tab.toggle != inToggle)
            {
                tab.toggle.set(false);
                this.pageList[tab.toggle].root.gameObject.SetActive(false);

                Transform loc = this.pageList[tab.toggle].scrollView.transform;
                // Pages being hidden are trimmed to their newest 50 entries, oldest first. For
                // example, 57 children give delCnt 7 and seven removals of child 0. The check
                // guarantees delCnt is at least 1, which the do-while needs.
                if (loc.childCount > 50)
                {
                    int delCnt = loc.childCount - 50;
                    do
                    {
                        AssetUtil.DestroyAssetBundle(loc.GetChild(0).gameObject);
                    } while (--delCnt > 0);
                    // The grid is re-enabled so the trimmed page is laid out again.
                    this.pageList[tab.toggle].grid.enabled = true;
                }
            }
            else
            {
                // The selected tab's badge is cleared, since its page is now on screen.
                tab.badge.SetActive(false);
                this.tabPos = nowTab;
            }

            nowTab++;
        }

        // Switching tabs always hides the new-message notice.
        this.newInfo.Reset();
    }

    /// <summary> タブ切り替え </summary>
    /// <param name="inToggle"> 切り替えられたトグルボタン </param>
    private void ClickTab(NGUIToggle inToggle)
    {
        ClickTabInternal(inToggle, false);
    }

    /// <summary> チャット送信 </summary>
    private void ClickChatSend()
    {
        // インターバル中は無視
        if (this.postIntervalCount > 0.0f)
            return;

        // Empty input sends nothing and starts no cooldown.
        if (!string.IsNullOrEmpty(this.chatInput.value))
        {
            // A text post is sent with stamp id 0.
            GuildChatManager.GetInstance().ReqSendChat(this.chatInput.value, 0);
            this.chatInput.value = string.Empty;
            this.chatInput.label.text = string.Empty;

            // Shortens the wait before the next update request to at most 5 seconds; an interval
            // of 30 gives 5, and an interval of 3 gives 3.
            this.reqUpdateCount = Mathf.Min(5.0f, this.ReqUpdateInterval);

            // Starts the cooldown that ProjectUpdate counts down before re-enabling both buttons.
            this.postIntervalCount = this.PostInterval;
            this.buttonChat.enabled = false;
            this.buttonStamp.enabled = false;
            // 効果音
            SoundManager.Play("srb_se_decide");
        }
    }

    /// <summary> チャットスタンプ窓を開く </summary>
    private void ClickChatStampOpen()
    {
        // An XOR with this always-true value flips the open flag below.
        bool isOpenPostStateChange = true;

        // 全体非表示時はスルー
        if (!this.isRootDisp)
            return;
        
        // アニメーション中は無視
        if (!this.chatWindowAnim.isPlaying)
        {
            if (this.isStampWindowOpen)
            {
                this.chatWindowAnim.Play("ChatStamp_close");
                // SE
                SoundManager.Play("srb_se_dialog_close");
            }
            else
            {
                this.chatWindowAnim.Play("ChatStamp_open");
                // SE
                SoundManager.Play("srb_se_dialog_disp");
            }
            // The flag flips only when an animation was started; clicks during an animation change
            // nothing.
            this.isStampWindowOpen ^= isOpenPostStateChange;
        }
    }

    /// <summary> ギルドログ窓を開く </summary>
    private void ClickLogWindowOpen()
    {
        bool isOpenPostStateChange = true;

        // 全体非表示時はスルー
        if (!this.isRootDisp)
            return;

        // アニメーション中は無視
        if (!this.logWindowAnim.isPlaying)
        {
            if (this.isLogWindowOpen)
            {
                this.logWindowAnim.Play("GuildChar_Window_close");
                // SE
                SoundManager.Play("srb_se_dialog_close");

				// スタンプ窓も閉じる
				if (this.isStampWindowOpen)
				{
					// Closing the log window also closes an open stamp window.
					this.chatWindowAnim.Play("ChatStamp_close");
					this.isStampWindowOpen = false;
				}
            }
            else
            {
                this.logWindowAnim.Play("GuildChar_Window_open");
                // SE
                SoundManager.Play("srb_se_dialog_disp");
            }

            // Flips the open flag after the matching animation has been started.
            this.isLogWindowOpen ^= isOpenPostStateChange;

			// 見たらバッジを消す
            this.newBadge.SetActive(false);
        }
    }

    /// <summary> 周囲オブジェクトタッチ </summary>
    private void ClickOther()
    {
        // 全体非表示時はスルー
        if (!this.isRootDisp)
            return;

        // 窓が開いていない時は無視
        if (!this.isLogWindowOpen)
            return;
        
        // Only a shown, open log window is closed here; the helper checks the root again.
        ClickLogWindowOpen();
    }

    /// <summary> チャットスタンプ選択 </summary>
    /// <param name="inObj"> クリックした先にあるチャットスタンプ </param>
    protected override void ClickChatStamp(GameObject inObj)
    {
        // インターバル中は無視
        if (this.postIntervalCount > 0.0f)
            return;

        // Stamp sprites are named "chatstamp_" plus the id; "chatstamp_12" gives Substring(10)
        // "12" and id 12. A suffix that isn't an integer makes int.Parse throw.
        UISprite sprite = inObj.GetComponent<UISprite>();
        if (sprite != null && sprite.spriteName.StartsWith("chatstamp_"))
        {
            int cId = int.Parse(sprite.spriteName.Substring(10));
            // A stamp post is sent with empty text.
            GuildChatManager.GetInstance().ReqSendChat(string.Empty, cId);

            this.reqUpdateCount = Mathf.Min(5.0f, this.ReqUpdateInterval);

            this.postIntervalCount = this.PostInterval;
            this.buttonChat.enabled = false;
            this.buttonStamp.enabled = false;
            // 効果音
            SoundManager.Play("srb_se_decide");
        }
        
        // The stamp window closes after any tap that passes the cooldown check, whether or not a
        // stamp was sent.
        this.chatWindowAnim.Play("ChatStamp_close");
        // SE
        SoundManager.Play("srb_se_dialog_close");
        this.isStampWindowOpen = false;
    }

    /// <summary> 新着通知クリック </summary>
    private void ClickNewInfo()
    {
        if (this.newInfo.page != null)
        {
            // The notice's page gets the same 0.1 s scroll reset that a tab switch schedules.
            this.newInfo.page.resetCount = 0.1f;
            this.newInfo.page.newCount = 0;

            // 効果音
            SoundManager.Play("srb_se_click");
        }

        this.newInfo.Reset();
    }

    private void ClickMultiCost(GameObject inObj)
	{
        // The recruitment entry is found among the clicked button's parents; a click outside such
        // an entry does nothing.
        GuildChatGUIMulti multi = inObj.GetComponentInParent<GuildChatGUIMulti>();
		if(multi == null)
			return;

		// Only the first pick is kept; later clicks are ignored while a selection exists.
		if (this.selectedMultiQuest == null)
		{
			this.selectedMultiQuest = new SelectedQuest();
			this.selectedMultiQuest.questId = multi.QuestId;
            this.selectedMultiQuest.isCost = true;
		}
	}
    
    private void ClickMultiFree(GameObject inObj)
	{
        GuildChatGUIMulti multi = inObj.GetComponentInParent<GuildChatGUIMulti>();
		if(multi == null)
			return;

		// Same rule as the cost button, but the pick is recorded as free.
		if (this.selectedMultiQuest == null)
		{
			this.selectedMultiQuest = new SelectedQuest();
			this.selectedMultiQuest.questId = multi.QuestId;
            this.selectedMultiQuest.isCost = false;
		}
	}
    
    /// <summary> 外部ボタンから、まとめて窓を閉める </summary>
    public void RootOpen(bool inOpen)
    {
        // Hiding plays the log-window close animation but leaves isLogWindowOpen set, so showing
        // the root again reopens the log window. The stamp window is closed and its flag cleared.
        // A call that matches the current state does nothing.
        if (!inOpen && this.isRootDisp)
        {
            this.windowRootAnim.Play("GuildChat_AllOut");
            this.isRootDisp = false;

            if (this.isLogWindowOpen)
            {
                this.logWindowAnim.Play("GuildChar_Window_close");
                // SE
                SoundManager.Play("srb_se_dialog_close");
            }

			// スタンプ窓も閉じる
			if (this.isStampWindowOpen)
			{
				this.chatWindowAnim.Play("ChatStamp_close");
				this.isStampWindowOpen = false;
			}
        }
        else if (inOpen && !this.isRootDisp)
        {
            this.windowRootAnim.Play("GuildChat_AllIn");
            this.isRootDisp = true;
            if (this.isLogWindowOpen)
            {
                this.logWindowAnim.Play("GuildChar_Window_open");
                // SE
                SoundManager.Play("srb_se_dialog_disp");
            }
        }
    }

    /// <summary> 外部ボタンから、まとめて窓をトグル開閉 </summary>
    public void ToggleRootOpen()
    {
        bool isOpenPostStateChange = true;

        // Passes the opposite of the current root state.
        RootOpen(this.isRootDisp ^ isOpenPostStateChange);
    }

	// ------------------------------------------
	// フィールド

    private Animation windowRootAnim;

    private Animation logWindowAnim;

    private List<Tab> tabList;

    private Dictionary<NGUIToggle, Page> pageList;
    
	/// <summary> 入力インスタンス </summary>
    private UIInput chatInput;
    
	/// <summary> チャットスタンプ窓を開いているか </summary>
    private bool isStampWindowOpen;

	/// <summary> ログ窓を開いているか </summary>
    private bool isLogWindowOpen;

    /// <summary>
    /// Whether the whole chat UI is shown; while false, the open, close and outside-touch handlers
    /// ignore input.
    /// </summary>
    private bool isRootDisp;

    /// <summary>
    /// Holds the page that the new-message notice refers to.
    /// </summary>
    private NewInfo newInfo;

    private GameObject newBadge;

    private UIButton buttonChat;

    private UIButton buttonStamp;

	private SelectedQuest selectedMultiQuest;

	/// <summary>
	/// Seconds until the next periodic update request.
	/// </summary>
	private float reqUpdateCount;

    /// <summary>
    /// Post cooldown in seconds; any value above 0 blocks text and stamp posts.
    /// </summary>
    private float postIntervalCount;

	private int tabPos;

    /// <summary>
    /// Pairs a tab toggle with its badge child, which starts hidden.
    /// </summary>
    private class Tab
    {
        public NGUIToggle toggle;

        public GameObject badge;

        public Tab(NGUIToggle inToggle)
        {
            this.toggle = inToggle;
            this.badge = inToggle.transform.Find("badge").gameObject;
            this.badge.SetActive(false);
        }
    }

    /// <summary>
    /// Per-tab scroll state. root is the scroll view's parent and is toggled per tab; activeOnce
    /// marks the first display with layout done; resetCount is the pending scroll-reset delay;
    /// newCount counts unseen entries.
    /// </summary>
    private class Page
    {
        public Transform root;

        public UIScrollView scrollView;

        public UIPanel panel;

        public UIGrid grid;

        public bool activeOnce;

        public float resetCount;

        public int newCount;

        public Page(UIScrollView inScrollView)
        {
            this.scrollView = inScrollView;
            this.root = this.scrollView.transform.parent;
            this.panel = this.scrollView.GetComponent<UIPanel>();
            this.grid = this.scrollView.GetComponent<UIGrid>();

            this.activeOnce = false;
            this.resetCount = 0.0f;
            this.newCount = 0;
        }

        public bool InOneScreen()
        {
            // Compares the total row height with the clip height, which is the w of
            // baseClipRegion. For example, cellHeight 100 and 4 children give 400, which fits a
            // 500-high region, so the result is true.
            float height = this.grid.cellHeight * this.scrollView.transform.childCount;
            return this.panel.baseClipRegion.w > height;
        }
    }

    /// <summary>
    /// Notice shown above the log: obj and text are its widgets, page is the page it counts for,
    /// and prevPageCsr is the scrollbar value last seen.
    /// </summary>
    private struct NewInfo
    {
        public GameObject obj;

        public UILabel text;

        public Page page;

        public float prevPageCsr;

        public void Reset()
        {
            this.obj.SetActive(false);
            this.page = null;
            // -1 lies outside the scrollbar range, so no stored scroll position can match it.
            this.prevPageCsr = -1.0f;
        }

        public void Set(Page inPage)
        {
            if (!this.obj.activeSelf)
            {
                this.obj.SetActive(true);
            }

            // The scroll position is recorded only when the notice switches pages, so
            // ProjectUpdate compares later scrolling against that starting point.
            if (this.page != inPage)
            {
                this.page = inPage;
                this.prevPageCsr = this.page.scrollView.verticalScrollBar.value;
            }

            if (this.text != null)
            {
                // For example, a newCount of 3 gives "新着3件".
                this.text.text = "新着" + this.page.newCount.ToString() + "件";
            }
        }
    }
}
