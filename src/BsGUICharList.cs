/*
 * Builds and runs a sideways-scrolling list of characters that have quests. The parameterised
 * Initialize must run first. SetData then runs once: it turns the phase manager's quest and
 * character tables into SortCharData entries, each with a composite sort key, and prepares a
 * stripped card template. UpdateSort orders the full list, and UpdateFilter rebuilds the shown
 * subset from two bitmasks set by the eight filter buttons, then hands that subset to
 * CharListScrollView. SetActive plays the in and out animations and picks the starting focus.
 * ProjectUpdate ends a pending out animation, turns colliders back on and handles the arrow keys
 * and scroll buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BsGUICharList : ProjectBehaviour
{
    // 定数
    public static int LOAD_NUM_BACK = 3;
    public static int LOAD_NUM_FORWARD = 10;
    /// <summary>
    /// Counts both sides of the window plus the current item: 3 + 10 + 1 = 14.
    /// </summary>
    public static int LOAD_NUM = LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;

    // フィルターボタン種類
    public enum FILTER_BTN
    {
        /// <summary>
        /// Values 0 to 7 serve as indices into filterBtnList and isFilterBtnList and as the id
        /// stored on each button, so this order must match the switch cases in Initialize and
        /// FilterBtn.
        /// </summary>
        RED,
        GREEN,
        BLUE,
        C,
        UC,
        R,
        SR,
        SSR
    };

    // 変数
    private BsPhaseManager phaseManager;
    private GameObject scrollObj;
    private GameObject scrollBarObj;
    private GameObject cardObj;
    /// <summary>
    /// Cleared and passed to the scroll view again on every UpdateFilter; SetScrollCollisionActive
    /// toggles the BoxCollider of each object in it.
    /// </summary>
    private List<GameObject> buttonObjs;
    /// <summary>
    /// Holds every character that has both quest data and character data, in the current sort
    /// order. It is null until SetData runs, which keeps SetData a one-time build.
    /// </summary>
    private List<SortCharData> questCharList;
    /// <summary>
    /// The subset of questCharList that passes both filters; every UpdateFilter builds it as a new
    /// list.
    /// </summary>
    private List<SortCharData> questDispCharList;
    //<summary>
    //カードbase.sortの情報格納クラス
    //</summary>
    public class SortCharData
    {
        public SortCharData(
            CharQuestData inData,
            int inSortNum,
            int inAttribute,
            int inRarelity,
            string inName)
        {
            data = inData;
            sortNum = inSortNum;
            attribute = inAttribute;
            rarelity = inRarelity;
            name = inName;
        }

        public CharQuestData data;
        public int sortNum;
        /// <summary>
        /// attribute holds the raw ATTRIBUTE value and rarelity a single bit, 1 &lt;&lt; rarity;
        /// both are tested against the filter masks with a bitwise AND.
        /// </summary>
        public int attribute;
        public int rarelity;
        public string name;
    };// class SortCharData

    CharListScrollView scrollCtrl;

    // 開始時にフォーカスを当てるキャラクターID
    private int startCurrentCharId;
    /// <summary>
    /// Write-only. Set it before each SetActive(true), because SetActive resets it to -1 when it
    /// finishes.
    /// </summary>
    public int StartCurrentCharId
    {
        set { startCurrentCharId = value; }
    }

    // フィルター用インスタンス
    private List<NGUIToggle> filterBtnList;
    /// <summary>
    /// Parallel to filterBtnList by FILTER_BTN index; holds the on/off state of each toggle.
    /// </summary>
    private List<bool> isFilterBtnList;

    private Animation anim;
    /// <summary>
    /// True while the out animation plays, so that ProjectUpdate can deactivate the object once the
    /// animation stops.
    /// </summary>
    private bool isOutAnim;

    // スクロール射線用ボタンのcollider
    private UIButton buttonL;
    private UIButton buttonR;

    // フィルタ情報
    private int filterAttribute;
    /// <summary>
    /// Bitmasks of the enabled filters. A mask of 0 means no filter of that kind, so every entry
    /// passes it.
    /// </summary>
    private int filterRarelity;

    // sortflagの保管
    private bool isSortName;

#region func
    /// <summary>
    /// Reorders the full list either by name, using the culture-sensitive string.Compare, or by the
    /// precomputed sortNum, then refreshes the shown list.
    /// </summary>
    private void UpdateSort()
    {
        if(isSortName)
        {
            // 名前ソート
            questCharList.Sort(
                (data1,data2)=>
                string.Compare(data1.name,data2.name));
        }
        else
        {
            // 勝手にソート
            questCharList.Sort((data1,data2) => data1.sortNum - data2.sortNum);
        }
        UpdateFilter();
    }

    /// <summary>
    /// An entry is kept when it shares at least one bit with each non-zero mask. For example, if
    /// filterAttribute is 0 and filterRarelity holds two bits, only entries of those two rarities
    /// remain. The scroll view is then reset completely and scrolled back to index 0.
    /// </summary>
    private void UpdateFilter()
    {
        //フィルター
        questDispCharList = new List<SortCharData>();
        foreach(SortCharData data in questCharList)
        {
            if(filterRarelity != 0)
            {
                if((filterRarelity & data.rarelity) == 0)
                {
                    continue;
                }
            }
            if (filterAttribute != 0)
            {
                if ((filterAttribute & data.attribute) == 0)
                {
                    continue;
                }
            }

            questDispCharList.Add(data);
        }

        // Clear the view and the shared button list before SetData, so no buttons from the
        // previous filter remain.
        scrollCtrl.Clear();
        buttonObjs.Clear();
        scrollCtrl.SetData(questDispCharList, buttonObjs, phaseManager.CharList, cardObj, this);
        scrollCtrl.CalcActiveObjNum();
        scrollCtrl.SetPositionIndex(0);

        // 獲得キャラクター数を更新
        string charNum = questDispCharList.Count.ToString();
        charNum += "/";
        charNum += questCharList.Count.ToString();
        // The label shows shown/total; for example, 12 of 40 characters left after filtering gives
        // "12/40".
        ProjectUtil.findObj(transform, "num_hero").GetComponent<UILabel>().text = charNum;

        return;
    }// function UpdateFilter
#endregion
    //collision全off、onが出来ない為
    private void SetScrollCollisionActive(bool inActive)
    {
        // List-button colliders follow inActive, while the NGUIAnimationUpdatePanel on each of the
        // view's buttons takes the opposite state, so those panels are enabled only while input is
        // off.
        foreach (GameObject buttonObj in buttonObjs)
            buttonObj.GetComponent<BoxCollider>().enabled = inActive;

        if (scrollCtrl.ButtonObjs != null)
        {
            foreach(GameObject buttonObj in scrollCtrl.ButtonObjs)
            {
                if (buttonObj == null)
                    continue;

                NGUIAnimationUpdatePanel panel = buttonObj.GetComponent<NGUIAnimationUpdatePanel>();
                if (panel == null)
                    continue;

                panel.enabled = inActive == false;
            }
        }
    }

    // 初期化
    public override void Initialize() {}
    /// <summary>
    /// The real setup entry point; the parameterless override does nothing. Setting questCharList
    /// to null lets a later SetData build the list again.
    /// </summary>
    public void Initialize(BsPhaseManager inPhaseManager, Camera inCamera)
    {
        phaseManager = inPhaseManager;
        questCharList = null;


        // リスト関連
        buttonObjs = new List<GameObject>();
        scrollObj = transform.Find("ScrollView").gameObject;
        Transform buttons = transform.Find("ScrollBtns");
        scrollBarObj = buttons.Find("Scroll_Bar").gameObject;

        buttonL = buttons.Find("Btn_scroll_L").gameObject.GetComponent<UIButton>();
        buttonR = buttons.Find("Btn_scroll_R").gameObject.GetComponent<UIButton>();

        anim = GetComponent<Animation>();

        scrollCtrl = scrollObj.GetComponent<CharListScrollView>();
        scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>());
        scrollCtrl.enabled = true;
        // The view starts hidden; SetActive(true) turns it on.
        scrollCtrl.SetActive(false);

        GameObject dummy = AssetUtil.InstantiateEmptyGameObject(scrollObj.transform);
        dummy.AddComponent<UIWidget>();
        dummy.name = "priDummy";

        // -1 means no start focus has been requested.
        startCurrentCharId = -1;

        // フィルターボタン
        filterBtnList = new List<NGUIToggle>();
        isFilterBtnList = new List<bool>();

        // One pass per FILTER_BTN value. Each case adds exactly one toggle, so filterBtnList[i] is
        // always the button for index i.
        for (int i = 0; i < Enum.GetNames(typeof(FILTER_BTN)).Length; i++)
        {
            switch ((FILTER_BTN)i)
            {
            case FILTER_BTN.RED:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_ten").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.GREEN:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_chi").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.BLUE:
                filterBtnList.Add(ProjectUtil.findObj(   transform, "Btn_filter_jin").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.C:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_C").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.UC:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_UC").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.R:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_R").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.SR:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_SR").gameObject.AddComponent<NGUIToggle>());
                break;
            case FILTER_BTN.SSR:
                filterBtnList.Add(ProjectUtil.findObj(transform, "Btn_filter_SSR").gameObject.AddComponent<NGUIToggle>());
                break;
            }

            // Each toggle starts off, sends its clicks to FilterBtn and carries its index as the
            // param id that FilterBtn reads back.
            isFilterBtnList.Add(false);
            filterBtnList[i].set(isFilterBtnList[i]);
            filterBtnList[i].gameObject.AddComponent<NGUIOnClick>().add(FilterBtn);

            BsGUIButtonCommonParam param = filterBtnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
            param.id = i;
        }
        ProjectUtil.findObj(transform, "Btn_reset").gameObject.AddComponent<NGUIOnClick>().add(ResetBtn);
        isOutAnim = false;

        // フィルタ情報初期化
        filterAttribute = 0x0;
        filterRarelity = 0x0;

        //ソートフラグ
        isSortName = false;

        return;
    }// function Initialize

    public void ProjectUpdate()
    {
        // Once the out animation has ended, finish hiding without animation. Otherwise, whenever
        // no animation is playing, colliders are re-enabled on every frame.
        if(isOutAnim && anim.isPlaying==false)
        {
            SetActive(false,false);
            isOutAnim=false;
        }

        // アニメーションが終わったらコライダーをオンにする
        else if (anim.isPlaying == false)
            SetScrollCollisionActive(true);

        // Arrow keys take precedence over the on-screen L/R buttons; true is passed for the left
        // side.
        if (Input.GetKey(KeyCode.LeftArrow))
            scrollCtrl.SetScrollLR(true);
        else if (Input.GetKey(KeyCode.RightArrow))
            scrollCtrl.SetScrollLR(false);
        else if (buttonL.state == UIButtonColor.State.Pressed)
            scrollCtrl.SetScrollLR(true);
        else if (buttonR.state == UIButtonColor.State.Pressed)
            scrollCtrl.SetScrollLR(false);

        // Hide L at the first item and R at the last; for example, with 5 objects, R is hidden at
        // index 4.
        buttonL.gameObject.SetActive(!(scrollCtrl.CurrentIndex <= 0));
        buttonR.gameObject.SetActive(!(scrollCtrl.CurrentIndex >= scrollCtrl.GetObjNum() - 1));

        //ボタンが押されている場合はそのボタンのコリジョンをオフにする
        scrollCtrl.SetColliActive(
            buttonL.state != UIButtonColor.State.Pressed &&
            buttonR.state != UIButtonColor.State.Pressed);

        //メニュー画面かどうか見てコントローラーをロック状態にするか切り替える
        bool isMenu = CmnMenu.GetInstance().isMenu();
        // Lock the scroll view while the common menu is open.
        scrollCtrl.IsLock = isMenu;
    }

    // ボタンが押された際に
    public void ClickButton(GameObject obj)
    {
        // Buttons whose param check flag is false are ignored. Otherwise the param id becomes the
        // index passed to StartChapterList for the character category.
        if(!obj.GetComponent<BsGUIButtonCommonParam>().check) return;

        int i = obj.GetComponent<BsGUIButtonCommonParam>().id;

        phaseManager.StartChapterList(BsConstans.QUEST_CATEGORY.CHAR, i, false, false);
        SoundManager.Play("srb_se_click", false);

        return;
    }// function ClickButton

    public void FilterBtn(GameObject obj)
    {
        // id is the FILTER_BTN index stored in Initialize.
        int i = obj.transform.GetComponent<BsGUIButtonCommonParam>().id;

        isFilterBtnList[i] = !isFilterBtnList[i];
        filterBtnList[i].set(isFilterBtnList[i]);

        switch ((FILTER_BTN)i)
        {
        case FILTER_BTN.RED:
            ClickAttributeFilter(CharController.ATTRIBUTE.RED);
            break;
        case FILTER_BTN.GREEN:
            ClickAttributeFilter(CharController.ATTRIBUTE.GREEN);
            break;
        case FILTER_BTN.BLUE:
            ClickAttributeFilter(CharController.ATTRIBUTE.BLUE);
            break;
        case FILTER_BTN.C:
            ClickRarelityFilter(CharController.RARELITY.C);
            break;
        case FILTER_BTN.UC:
            ClickRarelityFilter(CharController.RARELITY.UC);
            break;
        case FILTER_BTN.R:
            ClickRarelityFilter(CharController.RARELITY.R);
            break;
        case FILTER_BTN.SR:
            ClickRarelityFilter(CharController.RARELITY.SR);
            break;
        case FILTER_BTN.SSR:
            ClickRarelityFilter(CharController.RARELITY.SSR);
            break;
        }

        SoundManager.Play("srb_se_click", false);
    }// function FilterBtn

    public void ClickAttributeFilter(CharController.ATTRIBUTE inAttr)
    {
        // XOR toggles the attribute's value in the mask, so a second click on the same button
        // removes it again.
        filterAttribute ^= (int)inAttr;

        UpdateFilter();
        return;
    }

    public void ClickRarelityFilter(CharController.RARELITY inRare)
    {
        // Rarity is a single bit, matching SortCharData.rarelity; for example, a RARELITY value of
        // 3 toggles 0x8.
        filterRarelity ^= 0x1 << (int)inRare;
        UpdateFilter();
        return;
    }

    public void ResetBtn(GameObject obj)
    {
        // Turns every toggle off and clears both masks, so the full list is shown again.
        for (int i = 0; i < isFilterBtnList.Count; i++)
        {
            isFilterBtnList[i] = false;
            filterBtnList[i].set(isFilterBtnList[i]);
        }

        filterAttribute = 0x0;
        filterRarelity = 0x0;

        UpdateFilter();

        SoundManager.Play("srb_se_cancel", false);
        return;
    }// function ResetBtn

    // アクティブ状態の設定
    public void SetActive(bool isActive, bool isAnim = true)
    {
        //フェード
        if(isAnim)
        {
            if(isActive)
            {
                gameObject.SetActive(true);
                anim.Play("Sq_Heroall_in");
                SetScrollCollisionActive(false);

                scrollCtrl.AllCardUpdate();
                // Cleared so that an interrupted out animation cannot hide the list later;
                // colliders stay off until ProjectUpdate sees the in animation finish.
                isOutAnim = false;
            }
            else
            {
                // Deactivation is deferred: ProjectUpdate calls SetActive(false, false) once the
                // out animation stops.
                anim.Play("Sq_Heroall_out");
                SetScrollCollisionActive(false);

                isOutAnim = true;
            }
        }

        //有効化
        else
        {
            gameObject.SetActive(isActive);
            if(isActive == false)
            {
                // On an immediate hide, the view is turned off and the info on each card is
                // cleared.
                scrollCtrl.SetActive(false);

                for(int i=0;i < scrollCtrl.GetObjNum();i++)
                {
                    if (scrollCtrl.GetObj(i) == null)
                        continue;

                    ProjectUtil.findObj(scrollCtrl.GetObj(i).transform, "Card").GetComponent<CharCardMiddle>().info = null;
                }
            }
        }

        if (isActive)
            scrollCtrl.SetActive(true);

        // The focus index is the first active scroll object whose param id equals
        // startCurrentCharId, or 0 if none matches or no focus was requested.
        int initNum = 0;
        if (isActive)
        {
            if (startCurrentCharId != -1)
            {
                for (int i = 0; i < scrollCtrl.GetObjNum(); i++)
                {
                    if (scrollCtrl.GetObj(i) == null)
                        continue;

                    if (!scrollCtrl.GetObj(i).activeInHierarchy)
                        continue;

                    BsGUIButtonCommonParam param = scrollCtrl.GetObj(i).GetComponent<BsGUIButtonCommonParam>();
                    if (param != null)
                    {
                        if (startCurrentCharId == param.id)
                        {
                            initNum = i;
                            break;
                        }
                    }
                }
            }

            scrollCtrl.SetPositionIndex(initNum);
        }

        startCurrentCharId = -1;		// フォーカスは次回リセット

        return;
    }// function SetActive

    public void SetData()
    {
        // Builds the list only once; later calls return at once until Initialize sets
        // questCharList back to null.
        if (questCharList!=null) return;

        questCharList = new List<SortCharData>();
        Dictionary<int, CharQuestData> questList = phaseManager.QuestCharList;

        // ソートのための情報を作成
        foreach (int key in questList.Keys)
        {
            CharQuestData questData = questList[key];
            if (phaseManager.CharList.ContainsKey(key) == false) continue;  // ここでデータが存在しない物は無視(超レア。超レアケース)

            CharData charData = phaseManager.CharList[key];

            // The groups dominate the key: finished progress adds 4,000,000, a quest that is not
            // open adds 2,000,000 and no remaining quests adds 1,000,000, so an unfinished, open
            // entry with quests left sorts first. Within a group, rarity weighs 100,000 per step
            // (higher rarity gives a smaller key), then attribute 10,000 per step, then the id;
            // for example, attribute 2 and id 57 add 20,057.
            int sortNum = 0;
            // 進行状況でグループ分け
            sortNum += questData.GetProgressPer() != 100 ? 0 : 1000000 * 4;
            sortNum += questData.IsOpen()                             ? 0 : 1000000 * 2;
            sortNum += questData.GetRestQuestNum() > 0                ? 0 : 1000000;

            // レアリティが降順
            sortNum += (Enum.GetNames(typeof(BsConstans.QUEST_CATEGORY)).Length - (int)charData.rarelity) * 100000;

            sortNum += (int)charData.attribute * 10000;
            sortNum += charData.id;

            //属性リストの整理
            int attribute = (int)charData.attribute;
            //レアリティリストの整理
            int rarelity = 0x1 << (int)charData.rarelity;

            // The name is read only by the name sort; the filters read attribute and rarelity.
            questCharList.Add(new SortCharData(questData, sortNum, attribute, rarelity, charData.charName));
        }

        // 勝手ソート
        questCharList.Sort((data1, data2) => data1.sortNum - data2.sortNum);

        buttonObjs = new List<GameObject>();

        // カード取得
        cardObj = AssetUtil.InstantiateAssetBundle("Card_Middle");
        // The template card is parented here, hidden and centred on x. Unneeded child parts are
        // destroyed and a CharCardMiddle is added to its Card child before UpdateSort hands it to
        // the view.
        cardObj.transform.SetParent(transform, false);
        cardObj.SetActive(false);
        cardObj.AddComponent<NGUIAnimationUpdatePanel>().enabled = false;
        Vector3 posParam = cardObj.transform.localPosition;    posParam.x = 0.0f;    cardObj.transform.localPosition = posParam;

        ProjectUtil.destroyObj(cardObj.transform, "Rebirth");
        ProjectUtil.destroyObj(cardObj.transform, "Auth_Limitover");
        ProjectUtil.destroyObj(cardObj.transform, "Auth_Limitover_color");
        ProjectUtil.destroyObj(cardObj.transform, "num_power");
        ProjectUtil.destroyObj(cardObj.transform, "Equip");
        ProjectUtil.destroyObj(cardObj.transform, "skillinfo");
        ProjectUtil.destroyObj(cardObj.transform, "miko_lv");
        ProjectUtil.destroyObj(cardObj.transform, "Touch");
        ProjectUtil.destroyObj(cardObj.transform, "Status_current");
        ProjectUtil.destroyObj(cardObj.transform, "Status_select");
        ProjectUtil.destroyObj(cardObj.transform, "txt_leader");
        ProjectUtil.destroyObj(cardObj.transform, "txt_friend");
        ProjectUtil.destroyObj(cardObj.transform, "fnt_new");
        ProjectUtil.destroyObj(cardObj.transform, "Cost");
        ProjectUtil.destroyObj(cardObj.transform, "Mark_select");
        ProjectUtil.destroyObj(cardObj.transform, "AcceInfo");
        ProjectUtil.destroyObj(cardObj.transform, "ColorInfo");
        ProjectUtil.destroyObj(cardObj.transform, "txt_tablelock");
        ProjectUtil.destroyObj(cardObj.transform, "mark_eventbonus");
        ProjectUtil.destroyObj(cardObj.transform, "icon_skillkind");
        ProjectUtil.destroyObj(cardObj.transform, "jobicon01");
        ProjectUtil.destroyObj(cardObj.transform, "jobicon02");
        ProjectUtil.destroyObj(cardObj.transform, "mark_sa");
        ProjectUtil.destroyObj(cardObj.transform, "mark_guest");

        ProjectUtil.findObj(cardObj.transform, "Card").gameObject.AddComponent<CharCardMiddle>();

        //ソートフラグ
        isSortName = false;

        // The list always starts in sortNum order.
        UpdateSort();

        return;
    }// function SetData
};// class BsGUICharList
