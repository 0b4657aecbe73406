/*
 * Drives the four popup windows of the pre-raid event screen: boss info, obtainable item list,
 * buff list and result. The two-argument Initialize must run first: it finds each window under
 * this object, caches its Animation, hides it, wires its button and then hides the whole GUI.
 * Callers fill a window with SetDataBossInfo, SetDataRisult, UpdateBuffInfo or UpdateItemList and
 * show or hide it through SetActiveWindow. Closing with animation only marks the window as
 * closing; ProjectUpdate polls those marks, hides the window once its clip stops, and applies a
 * boss texture whose asset bundle finishes loading later. The close buttons and CheckBackKey both
 * go through isWindowActive, so a window already closing is not closed again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsGUIEventWindowPreRaid : ProjectBehaviour
{
    //=========================================================================
    public enum WINDOW_PRERAID
    {
        /// <summary>
        /// Each member's integer value indexes windowTrf, anim and isOutAnim, and Initialize sizes
        /// those arrays by the member count and casts loop counters back to this enum, so members
        /// need consecutive values from zero.
        /// </summary>
        BOSS_INFO,      //ボス情報ウインドウ
        ITEM_LIST,      //入手可能アイテムリストウインドウ
        BUFF,           //バフ一覧ウインドウ
        RISULT,         //戦利品ウインドウ
    };

    /// <summary>
    /// Set by Initialize; SetDataRisult reads QuestList from it to find the quest behind a reward.
    /// </summary>
    private BsPhaseManager phaseManager;
    /// <summary>
    /// Must be assigned through PreRaidManager before UpdateBuffInfo, UpdateItemList or
    /// UpdateDataRisult run, since each of them calls into it directly.
    /// </summary>
    private EventPreRaidManager preRaidManager;
    /// <summary>
    /// The item list's scroll view, initialised once in Initialize and shown, hidden and refilled
    /// together with the ITEM_LIST window.
    /// </summary>
    private BsPreRaidRewardScrollView scrollCtrl;
    /// <summary>
    /// Hidden, off-screen row template built in Initialize and handed to the scroll view by
    /// UpdateItemList.
    /// </summary>
    private Transform itemHiTrf;
    private Transform[] windowTrf;
    private Animation[] anim;
    /// <summary>
    /// True from the moment SetActiveWindow starts a close animation until ProjectUpdate sees it
    /// finish and hides the window; isWindowActive treats such a window as already closed.
    /// </summary>
    private bool[] isOutAnim;
    private int windowNum;
    private UITexture bossInfoTex;
    /// <summary>
    /// Asset path of the boss image, paired with isReqBossInfoTex: while that flag is set and the
    /// boss window is visible, ProjectUpdate applies the texture as soon as the bundle at this path
    /// reports loaded.
    /// </summary>
    private string bossInfoTexPath;
    private bool isReqBossInfoTex;
    /// <summary>
    /// While true, CheckBackKey consumes the back key without closing anything.
    /// </summary>
    private bool isWaitBackKey;
    private bool isBoss;
    
    //コールバック
    public delegate void Callback();

    //=========================================================================
    //セッター
    public EventPreRaidManager PreRaidManager { set { preRaidManager = value; } }
    public bool IsWaitBackKey { set { isWaitBackKey = value; } }
    public bool IsBoss { get { return this.isBoss; } set { this.isBoss = value; } }
    //----------------------------------------------------------------------
    private void UpdateDataRisult() {
        // Lists each reward obtained from preRaidManager in the result window, one line per item;
        // unlike SetDataRisult it leaves the other labels alone and treats no item id specially.
        Transform probTrf = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.RISULT], "txt_itemname");
        // Cleared first so the loop below appends to an empty label rather than to the previous
        // result.
        probTrf.GetComponent<UILabel>().text = string.Empty;

        //取得文字生成
        List<ProtocolItemData> token = preRaidManager.getAndClearReceiveReward().rewardList;
        for (int i = 0; i < token.Count; i++) {
            ItemModel itemm = ItemUtil.GetItemModel(token[i].itemId);
            // For example an item named Potion with num 3 adds the line "・Potion×3".
            string itnm = itemm.GetItemName() + "×" + token[i].num;
            string itemtxt = probTrf.GetComponent<UILabel>().text;
            itemtxt += ("・" + itnm + "\n");
            probTrf.GetComponent<UILabel>().text = itemtxt;
        }
    }

    //=========================================================================
    //初期化
    public override void Initialize()
    {
    }
    //----------------------------------------------------------------------
    //初期化
    public void Initialize(BsPhaseManager inPhaseManager, Camera inCamera)
    {
        //インスタンスの取得
        phaseManager = inPhaseManager;
        //セットアップ
        windowNum = Enum.GetNames(typeof(WINDOW_PRERAID)).Length;
        // One slot per window; windowNum is 4 for the current enum, matching the four cases
        // handled below.
        windowTrf = new Transform[windowNum];
        anim = new Animation[windowNum];
        isOutAnim = new bool[windowNum];

        //事前収集データの開催期間中かチェック
        bool isActiveEvent = DataManager.isEnableCollabByTime(TimeManager.Now);

        // Each iteration looks up one window by its child name, caches its Animation, starts it
        // hidden and hooks its button; isOutAnim is cleared for every slot at the end of the
        // iteration.
        for (int i = 0; i < windowNum; ++i)
        {
            switch ((WINDOW_PRERAID) i)
            {
                case WINDOW_PRERAID.BOSS_INFO:
                    {
                        windowTrf[i] = transform.Find("Window_EnemyInfo");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);
                        bossInfoTexPath = string.Empty;
                        // The boss image texture is found once here and reused by SetDataBossInfo,
                        // ProjectUpdate and SetActiveWindow.
                        bossInfoTex = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.BOSS_INFO], "Img_Enemy").GetComponent<UITexture>();
                        isReqBossInfoTex = false;

                        //クローズボタン
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseBossInfo);
                    }
                    break;
                case WINDOW_PRERAID.ITEM_LIST:
                    {
                        windowTrf[i] = transform.Find("Window_PreRaidItemAll");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

                        scrollCtrl = ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.ITEM_LIST], "ScrollView").GetComponent<BsPreRaidRewardScrollView>();
                        // The scroll view is enabled and given the camera and the window's scroll
                        // bar before any data is set into it.
                        scrollCtrl.enabled = true;
                        scrollCtrl.Initialize(inCamera, ProjectUtil.findObj(windowTrf[(int)WINDOW_PRERAID.ITEM_LIST], "Scroll_Bar").GetComponent<UIScrollBar>());




                        //ハイライト用テンプレートの生成
                        itemHiTrf = (AssetUtil.InstantiateAssetBundle("EventPreRaid_List_ScoreItem", null)).transform;
                        // Parented without keeping world position, then hidden and parked at
                        // (-1000, -1000) so the template itself never shows; the scroll view only
                        // uses it as a row template.
                        itemHiTrf.SetParent(gameObject.transform, false);
                        itemHiTrf.gameObject.SetActive(false);
                        itemHiTrf.position = new Vector3(-1000, -1000);

                        //カード用アイコンのテンプレート生成
                        GameObject cardIconAccObj = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform);
                        cardIconAccObj.transform.localScale = Vector3.one;
                        cardIconAccObj.name = "cardIcon";

                        //カードボタンだけ残す
                        Transform trans = ProjectUtil.findObj(cardIconAccObj.transform, "Card");
                        // The card icon is reduced to its card button by adding CharCardIcon to
                        // the Card child and destroying the other listed children, then moved into
                        // the template's Icon_Card slot.
                        trans.gameObject.AddComponent<CharCardIcon>();
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "wakeup");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "txt_lv");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "num_lv");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "Auth_Limitover_color");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "Auth_Limitover");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "fnt_get");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "gacha_info");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "AcceInfo");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "SkllLv");
                        ProjectUtil.destroyObj(cardIconAccObj.transform, "mark_explus");
                        cardIconAccObj.transform.SetParent(itemHiTrf.Find("Icon_Card"), false);
                        // Both icon slots start hidden in the template.
                        itemHiTrf.Find("Icon_Card").gameObject.SetActive(false);
                        itemHiTrf.Find("ItemIcon").gameObject.SetActive(false);

                        // Each window's close or OK button routes to its own handler, and every
                        // handler ignores clicks while its window is closed or closing.
                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_close").GetComponent<UIButton>().onClick, CloseItemList);
                    }
                    break;
                case WINDOW_PRERAID.BUFF:
                    {
                        windowTrf[i] = transform.Find("Window_StrongInfo");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_Close").GetComponent<UIButton>().onClick, CloseBuff);
                    }
                    break;
                case WINDOW_PRERAID.RISULT:
                    {
                        windowTrf[i] = transform.Find("Window_Win");
                        anim[i] = windowTrf[i].GetComponent<Animation>();
                        windowTrf[i].gameObject.SetActive(false);

                        EventDelegate.Add(ProjectUtil.findObj(windowTrf[i], "Btn_ok").GetComponent<UIButton>().onClick, ClickWinOk);
                    }
                    break;

                default:
                    {
                        // Entries left null here are skipped by ProjectUpdate and by the
                        // non-animated path of SetActiveWindow.
                        windowTrf[i] = null;
                        anim[i] = null;
                    }
                    break;
            }

            isOutAnim[i] = false;
        }

        isWaitBackKey = false;
        // The whole GUI starts hidden; windows inside it only become visible in the hierarchy
        // after SetActive(true).
        SetActive(false);
    }
    //----------------------------------------------------------------------
    public void ProjectUpdate()
    {
        //アニメーションチェク
        for (int i = 0; i < windowNum; ++i)
        {
            // A closing window is hidden once its close clip has stopped; passing isAnim false
            // switches it off directly, and for the boss window this also drops any pending
            // texture request.
            if (isOutAnim[i] && anim[i] != null && !anim[i].isPlaying)
            {
                SetActiveWindow((WINDOW_PRERAID) i, false, false);
                isOutAnim[i] = false;
            }

            // Per-window work below runs only while the window is visible in the hierarchy, so a
            // boss texture still loading waits until both window and GUI are shown.
            if (windowTrf[i] == null || !windowTrf[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            switch ((WINDOW_PRERAID) i)
            {
                case WINDOW_PRERAID.BOSS_INFO:
                    {
                        //テクスチャの取得
                        if (isReqBossInfoTex)
                        {
                            // Checked on every call until the bundle reports loaded, then the
                            // texture is applied and the request cleared.
                            if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
                            {
                                Texture tex = AssetUtil.GetAssetBundle(bossInfoTexPath) as Texture;
                                bossInfoTex.mainTexture = tex;
                                isReqBossInfoTex = false;
                            }
                        }
                    }
                    break;
            }
        }
    }
    //----------------------------------------------------------------------
    //ウィンドウがアクティブかどうかを返す
    private bool isWindowActive(WINDOW_PRERAID typ)
    {
        // A window counts as open only if it is visible in the hierarchy and not playing its close
        // animation, so a second close request during the animation is ignored.
        return (windowTrf[(int) typ].gameObject.activeInHierarchy && !isOutAnim[(int) typ]);
    }
    //----------------------------------------------------------------------
    //ボス情報ウインドウ
    public void CloseBossInfo()
    {
        // Repeated clicks during the close animation fail this check, so the click sound plays
        // once per close.
        if (!isWindowActive(WINDOW_PRERAID.BOSS_INFO)) { return; }

        SetActiveWindow(WINDOW_PRERAID.BOSS_INFO, false);
        SoundManager.Play("srb_se_click");
    }
    //----------------------------------------------------------------------
    //入手可能アイテムリスト
    public void CloseItemList()
    {

        if (!isWindowActive(WINDOW_PRERAID.ITEM_LIST))
        {
            return;
        }

        // The item list has no animation, so this hides it at once.
        SetActiveWindow(WINDOW_PRERAID.ITEM_LIST, false);
        SoundManager.Play("srb_se_click");
    }
    //----------------------------------------------------------------------
    //バフ一覧ウインドウ
    public void CloseBuff()
    {
        if (!isWindowActive(WINDOW_PRERAID.BUFF)) { return; }

        SetActiveWindow(WINDOW_PRERAID.BUFF, false);
        SoundManager.Play("srb_se_click");
    }
    //----------------------------------------------------------------------
    //戦利品ウインドウ
    public void ClickWinOk()
    {
        if (!isWindowActive(WINDOW_PRERAID.RISULT)) { return; }

        SetActiveWindow(WINDOW_PRERAID.RISULT, false);
        // CheckBackKey closes windows through SetActiveWindow directly, so only button presses
        // play this click sound.
        SoundManager.Play("srb_se_click");
    }
    //=========================================================================
    //ウインドウ系
    //----------------------------------------------------------------------
    //EventGUI全体のアクティブ設定
    public void SetActive(bool isActive)
    {
        // Toggles the GUI root only; the windows keep their own active state, and isWindowActive
        // reports them closed while the root is hidden because it checks activeInHierarchy.
        gameObject.SetActive(isActive);
    }
    //ウインドウのアクティブ状態を取得
    public bool IsActiveWindow()
    {
        bool isActive = false;

        //全てのウインドウのゲームオブジェクトのActive取得し、論理和を取る
        foreach (Transform index in windowTrf)
        {
            // Uses activeSelf, so a window counts as shown even while the GUI root is hidden or
            // its close animation is still playing.
            isActive |= index.gameObject.activeSelf;
        }

        return isActive;
    }
    //----------------------------------------------------------------------
    //ウインドウのアクティブ設定
    public virtual void SetActiveWindow(WINDOW_PRERAID inType,
                                        bool isActive,
                                        bool isAnim = true)
    {
        int index = (int) inType;
        // The item list always switches immediately, whatever the caller passed for isAnim.
        if (inType == WINDOW_PRERAID.ITEM_LIST)
        {
            isAnim = false;
        }

        // Cleared first so reopening a window during its close animation stops ProjectUpdate from
        // hiding it afterwards.
        isOutAnim[index] = false;

        if (isAnim)
        {
            if (isActive)
            {
                // Opening with animation activates the window and, for the three animated windows,
                // plays the open clip and the dialog sound.
                windowTrf[index].gameObject.SetActive(true);

                switch (inType)
                {
                    case WINDOW_PRERAID.BOSS_INFO:
                    case WINDOW_PRERAID.BUFF:
                    case WINDOW_PRERAID.RISULT:
                        {
                            anim[index].Play("cmn_window_open_black");
                            SoundManager.Play("srb_se_dialog_disp");
                        }
                        break;

                    default:
                        {
                        }
                        break;
                }
            }
            else
            {
                switch (inType)
                {
                    case WINDOW_PRERAID.BOSS_INFO:
                    case WINDOW_PRERAID.BUFF:
                    case WINDOW_PRERAID.RISULT:
                        {
                            anim[index].Play("cmn_window_close_black");
                            SoundManager.Play("srb_se_dialog_close");
                            isOutAnim[index] = true;
                        }
                        break;

                    default:
                        {
                        }
                        break;
                }

                // Closing with animation leaves the window active; this flag makes ProjectUpdate
                // hide it once the close clip stops playing.
                isOutAnim[index] = true;
            }
        }
        else if (windowTrf[index] != null)
        {
            // Without animation the window is switched directly; ProjectUpdate uses this path to
            // finish a close.
            windowTrf[index].gameObject.SetActive(isActive);
        }

        // Closing the boss window, including the deferred hide from ProjectUpdate, drops a pending
        // boss texture request; opening it asks again for an image not yet applied. Other windows
        // leave the request alone.
        if (inType == WINDOW_PRERAID.BOSS_INFO)
        {
            // For example, after SetDataBossInfo stored a path whose bundle was not yet loaded,
            // closing clears the flag and reopening sets it again because mainTexture is still
            // null.
            isReqBossInfoTex = isActive && !string.IsNullOrEmpty(bossInfoTexPath) && (bossInfoTex.mainTexture == null);
        }

        switch (inType)
        {
            case WINDOW_PRERAID.ITEM_LIST:
                if (isActive)
                {
                    // Opening the list moves the scroll position before the scroll view is shown;
                    // closing only hides the view.
                    scrollCtrl.SetPositionNext();
                }
                scrollCtrl.SetActive(isActive);
                break;
        }
    }
    //----------------------------------------------------------------------
    //ボス情報のSet
    public void SetDataBossInfo(int mhp,
                                string name,
                                CharController.ATTRIBUTE attr,
                                string image,
                                int point,
                                List<ProtocolItemData> itemList)
    {
        // Fills the boss window's labels; the texture is applied now if its bundle is already
        // loaded, otherwise the image is cleared and the request flag left for ProjectUpdate.
        UILabel lbl = ProjectUtil.findObj(windowTrf[(int) WINDOW_PRERAID.BOSS_INFO], "num_enemyhp").GetComponent<UILabel>();
        lbl.text = mhp.ToString();
        lbl = ProjectUtil.findObj(windowTrf[(int) WINDOW_PRERAID.BOSS_INFO], "txt_enemyname").GetComponent<UILabel>();
        lbl.text = name;

        //テクスチャ
        bossInfoTexPath = image;
        if (AssetUtil.CheckAssetBundleLoaded(bossInfoTexPath))
        {
            Texture tex = AssetUtil.GetAssetBundle(bossInfoTexPath) as Texture;
            bossInfoTex.mainTexture = tex;
            isReqBossInfoTex = false;
        }
        else
        {
            // Clearing the old image keeps the previous boss from showing while the new one loads.
            bossInfoTex.mainTexture = null;
            isReqBossInfoTex = true;
        }

        // Attributes other than these three leave the attribute sprite as it was.
        switch (attr)
        {
            case CharController.ATTRIBUTE.RED:
                bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_r";
                break;
            case CharController.ATTRIBUTE.GREEN:
                bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_g";
                break;

            case CharController.ATTRIBUTE.BLUE:
                bossInfoTex.transform.Find("img_attribute").GetComponent<UISprite>().spriteName = "icon_atr_b";
                break;
        }

        lbl = ProjectUtil.findObj(windowTrf[(int) WINDOW_PRERAID.BOSS_INFO], "txt_itemname_point").GetComponent<UILabel>();
        // The label is the fixed prefix followed by the count, so point 30 ends in "×30".
        lbl.text = "赤のコード×" + point.ToString();

        lbl = ProjectUtil.findObj(windowTrf[(int) WINDOW_PRERAID.BOSS_INFO], "txt_itemname").GetComponent<UILabel>();
        string wrk = string.Empty;
        // A null item list leaves the label empty; otherwise each item adds one line of the form
        // ・name×count.
        if (itemList != null) {
            foreach (ProtocolItemData token in itemList) {
                wrk += "・";
                wrk += ItemUtil.GetItemModel(token.itemId).GetItemName();
                wrk += "×";
                wrk += token.num;
                wrk += "\n";
            }
        }
        lbl.text = wrk;
    }
    //----------------------------------------------------------------------
    //戦利品ウインドウのListビューをセット
    public void SetDataRisult(EventPreRaidManager.ReceiveReward rewardData) {
        // The quest is looked up by the reward's enemy quest id; the enemy name comes from the
        // first entry of its enemy id list.
        QuestData quest = phaseManager.QuestList[rewardData.enemyInfo.questId];

        //敵キャラ情報
        CharBaseData charb = null;
        if (quest != null && quest.enemyIdList != null && quest.enemyIdList.Count > 0) {
            charb = ItemUtil.GetItemModel(quest.enemyIdList[0]) as CharBaseData;
        }
        Transform trans = windowTrf[(int)WINDOW_PRERAID.RISULT];

        //キャラ名
        UILabel charbwk;
        // When no enemy data is found, txt_info01 keeps whatever text it had before.
        if (charb != null) {
            charbwk = ProjectUtil.findObj(trans, "txt_info01").GetComponent<UILabel>();
            charbwk.text = charb.charName;
        }

        //Lv
        charbwk = ProjectUtil.findObj(trans, "txt_info02").GetComponent<UILabel>();
        charbwk.text = "Lv" + rewardData.enemyLevel;

        //bonus
        int probNum = DataManager.GetEventData().getBonusRatio2(TimeManager.Now, true);
        int raidCoinNum = DataManager.GetAllEventData().GetEventPreRaidManager().getAddRaidCoinNum();
        // probNum is read as a percentage added to 1: the integer part is 1 + probNum / 100 and
        // the remainder becomes the fraction, one digit when it is a multiple of ten, otherwise
        // two.
        if (probNum > 0) {
            string tmp = (1 + probNum / 100).ToString("D");
            // For example 150 gives "2.5", 25 gives "1.25", 5 gives "1.05" and 200 gives "3" with
            // no decimal point.
            int decimal_num = probNum % 100;
            if (decimal_num > 0) {
                tmp += ".";
                if (decimal_num % 10 == 0) {
                    tmp += (decimal_num / 10).ToString("D");
                } else {
                    tmp += (decimal_num).ToString("D2");
                }
            }
            tmp += "倍";
            ProjectUtil.findObj(trans, "txt_number").GetComponent<UILabel>().text = tmp;
            // The bonus marker is shown only when probNum is positive and hidden otherwise.
            ProjectUtil.findObj(trans, "pointup").gameObject.SetActive(true);
        } else {
            ProjectUtil.findObj(trans, "pointup").gameObject.SetActive(false);
        }

        Transform probTrf = ProjectUtil.findObj(trans, "txt_itemname");
        probTrf.GetComponent<UILabel>().text = string.Empty;

        //取得文字生成
        List<ProtocolItemData> token = rewardData.rewardList;
        bool isAddRaidCoin = false;
        for (int i = 0; i < token.Count; i++) {
            ItemModel itemm = ItemUtil.GetItemModel(token[i].itemId);
            int itemCnt = token[i].num;
            // Item 20014 is listed at most once, with its count replaced by raidCoinNum; for
            // example two such entries with num 1 and raidCoinNum 5 give a single line ending in
            // ×5.
            if (token[i].itemId == 20014){
                if (isAddRaidCoin) {
                    continue;
                }
                isAddRaidCoin = true;
                itemCnt = raidCoinNum;
            }
            string itnm = itemm.GetItemName() + "×" + itemCnt;
            string itemtxt = probTrf.GetComponent<UILabel>().text;
            itemtxt += ("・" + itnm + "\n");
            probTrf.GetComponent<UILabel>().text = itemtxt;
        }

        //赤のコード
        string code = "赤のコード×" + rewardData.addGuildRaidPoint.ToString() + "pt";
        // addGuildRaidPoint is shown with a pt suffix, unlike the boss window's point label.
        ProjectUtil.findObj(trans, "txt_itemname_point").GetComponent<UILabel>().text = code;
    }
    //----------------------------------------------------------------------
    //バフ一覧ウインドウのListビューをセット
    public void UpdateBuffInfo()
    {
        // Master ratios are percentages where 100 means unchanged, so 100 is subtracted for
        // display: a ratio of 115 shows as "+15%"; only the SP entry is a flat count shown with
        // its own suffix.
        EventPreRaidManager.MasterData data = preRaidManager.getMasterData();

        // All six labels are in the BUFF window and are overwritten on every call.
        Transform trans = windowTrf[(int) WINDOW_PRERAID.BUFF];

        //体力
        ProjectUtil.findObj(trans, "num_statusup_hp").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByHp - 100f) + "%";

        //通常攻撃力
        ProjectUtil.findObj(trans, "num_statusup_atk").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByPAtk - 100f) + "%";

        //スキル力
        ProjectUtil.findObj(trans, "num_statusup_m_atk").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByMAtk - 100f) + "%";

        //物理防御
        ProjectUtil.findObj(trans, "num_statusup_guard").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByPDef - 100f) + "%";

        //魔法防御
        ProjectUtil.findObj(trans, "num_statusup_m_guard").GetComponent<UILabel>().text = "+" + (data.staminaBonusRatioByMDef - 100f) + "%";

        //SP回復
        ProjectUtil.findObj(trans, "num_statusup_spup").GetComponent<UILabel>().text = "+" + ((float) data.staminaBonusAddBySp) + "個";
    }
    //----------------------------------------------------------------------
    //入手可能アイテムリスト
    public void UpdateItemList()
    {
        // Rebuilds the list on each call: old rows are cleared, the event's point items are set
        // with the highlight template and current kill count, then the number of active rows is
        // recalculated.
        scrollCtrl.Clear();
        scrollCtrl.SetData(DataManager.GetEventData().pointItemList, itemHiTrf, preRaidManager.getKillNum());
        scrollCtrl.CalcActiveObjNum();
    }
    //----------------------------------------------------------------------
    //バックキーチェック
    public bool CheckBackKey()
    {
        // Returns true when the back key was consumed here.
        bool islock = false;

        if (isWaitBackKey)
        {
            islock = true;
        }
        else if (isWindowActive(WINDOW_PRERAID.RISULT))
        {
            // Only the first open window in the order result, boss info, buff, item list is closed
            // per press; windows already closing are skipped by isWindowActive.
            islock = true;
            SetActiveWindow(WINDOW_PRERAID.RISULT, false);
        }
        else if (isWindowActive(WINDOW_PRERAID.BOSS_INFO))
        {
            islock = true;
            SetActiveWindow(WINDOW_PRERAID.BOSS_INFO, false);
        }
        else if (isWindowActive(WINDOW_PRERAID.BUFF))
        {
            islock = true;
            SetActiveWindow(WINDOW_PRERAID.BUFF, false);
        }
        else if (isWindowActive(WINDOW_PRERAID.ITEM_LIST))
        {
            islock = true;
            SetActiveWindow(WINDOW_PRERAID.ITEM_LIST, false);
        }

        // False means no window handled the key and the caller may act on it.
        return islock;
    }
    //----------------------------------------------------------------------
}
