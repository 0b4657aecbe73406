/*
 * Shows a scrollable list of support candidates (friends, guests or guild members) and reports the
 * chosen one to the phase manager. Initialize must run first: it finds the scroll view, starts it
 * hidden and wires the three attribute jump buttons. SetData then stores the base lists, builds
 * sorted display copies, rebuilds one button row per entry and fills each row. Rows carry their
 * display index, so ClickButton and SetActive translate between display order and base-list order
 * by friendId. ClickDetailButton opens the hero info scene, and ProjectUpdate runs every frame to
 * finish hide animations, restore touch and lock scrolling behind that scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
    フレンド選択リストのクラス
 */
public class BsGUIFriendList : ProjectBehaviour {
    /// <summary>
    /// Attribute groups for the jump buttons; each value is also an index into atrIndex and the id
    /// stored on its button.
    /// </summary>
    public enum ATR_TYPE
    {
        R = 0,
        G = 1,
        B = 2
    }
    /// <summary>
    /// How SetData orders the display lists. NONE shows the base lists as given; NORMAL and EVENT
    /// may show sorted copies, so display indices can differ from base indices and are mapped back
    /// by friendId.
    /// </summary>
    public enum SORT_TYPE
    {
        NONE = 0,
        NORMAL,
        EVENT,
    }
    /// <summary>
    /// Receives the chosen base index and supplies the quest, category and raid/tower flags that
    /// steer sorting and row contents.
    /// </summary>
    private BsPhaseManager phaseManager = null;         // フェーズマネージャー

    private GameObject                              scrollObj;          // ScrollViewオブジェクト
    private GameObject                              scrollBarObj;       // Scroll_Barオブジェクト
    /// <summary>
    /// One row object per displayed entry, rebuilt by each SetData; a row's position in this list
    /// equals the id stored on its BsGUIButtonCommonParam.
    /// </summary>
    private List<GameObject>                        buttonObjs;         // ボタンオブジェクトリスト
    /// <summary>
    /// Display list of friends, either friendBaseDataList itself or a copy of it; null under EVENT
    /// when no base list was given. When non-null it is chosen ahead of the guest and guild lists
    /// everywhere a list is picked.
    /// </summary>
    private List<BsFriendData>                      friendDataList;     // フレンド情報リスト
    /// <summary>
    /// Friends in the order passed to SetData; indices sent to StartDeckSelect and held in
    /// startCurrentIndex refer to this order.
    /// </summary>
    private List<BsFriendData>                      friendBaseDataList; // ソートベース情報リスト
    private List<CharData>                          guestDataList;      // ゲスト情報リスト
    private List<BsFriendData>                      guildMemberList;    // ギルドメンバー情報リスト
    /// <summary>
    /// Guild members in the order passed to SetData; guildMemberList is either this same list or a
    /// sorted copy.
    /// </summary>
    private List<BsFriendData>                      guildMemberBaseList;// ソートベース情報リスト
    private FitsScrollView scrollCtrl;
    /// <summary>
    /// Set when a long press opens the hero info scene; the owner reads and clears it through
    /// IsDetail.
    /// </summary>
    private bool isDetail;

    // Animation
    private Animation   anim;
    /// <summary>
    /// True while the out animation plays; ProjectUpdate deactivates the object once it has ended.
    /// </summary>
    private bool        isOutAnim;

    /// <summary>
    /// Set by SetData; decides whether ClickButton and SetActive must map indices by friendId.
    /// </summary>
    private SORT_TYPE   sortType;   // ソートタイプ

    /// <summary>
    /// Base-list index to scroll to on the next activation, or -1 for none; SetActive consumes it
    /// and resets it to -1.
    /// </summary>
    private int startCurrentIndex;

    /// <summary>
    /// Per ATR_TYPE, the display index of the first guild member with that attribute, or -1 when
    /// none was found; filled by the guild branch of SetData.
    /// </summary>
    private int[] atrIndex;
    /// <summary>
    /// Parent of the attribute jump buttons; SetActive shows it only for the TOWER category.
    /// </summary>
    private GameObject atrButton;
    public int StartCurrentIndex
    {
        set
        {
            startCurrentIndex = value;
        }
    }

    public bool IsDetail
    {
        set { isDetail = value; }
        get { return isDetail; }
    }

    /*
      スクロールコリジョンのアクティブ設定
     */
    private void SetScrollCollisionActive(bool inActive)
    {
        // Switching the colliders of all rows together blocks or restores touch input on the whole
        // list at once.
        foreach (GameObject obj in buttonObjs)
        {
            obj.GetComponent<BoxCollider>().enabled = inActive;
        }
    }


    /*
      初期化
      pram[out]   bool        成否
     */
    public override void Initialize()
    {
    }

    /// <summary>
    /// Sets up references and state; must be called before SetData, SetActive or ProjectUpdate,
    /// which all use scrollCtrl and the fields set here. The scroll view stays hidden until
    /// SetActive(true).
    /// </summary>
    public void Initialize( BsPhaseManager inPhaseManager, Camera inCamera ) {
        phaseManager = inPhaseManager;
        // リストを作成する
        buttonObjs = new List<GameObject>();

        // Null until SetData runs, so the click handlers fall through to the guest and guild
        // lists.
        friendDataList = null;

        // フレンドスクロールIDの取得
        scrollObj = gameObject.transform.Find("ScrollView").gameObject;
        scrollBarObj = gameObject.transform.Find("Scroll_Bar").gameObject;

        // スクロールViewを設定する
        scrollCtrl = scrollObj.GetComponent<FitsScrollView>();
        scrollCtrl.enabled = true;
        // Links the scroll view to its scroll bar child so both follow the same position.
        scrollCtrl.Initialize(inCamera, scrollBarObj.GetComponent<UIScrollBar>());
        scrollCtrl.SetActive(false);

        // AnimationComponent
        isDetail = false;
        anim = GetComponent<Animation>();

        isOutAnim = false;
        // -1 means no pending start index, so the first activation scrolls to the top row.
        startCurrentIndex = -1;
        sortType = SORT_TYPE.NONE;

        // One slot per ATR_TYPE name (three), each reset to -1, meaning no member found yet.
        atrIndex= new int[Enum.GetNames(typeof(ATR_TYPE)).Length];
        for (int i = 0; i < atrIndex.Length; i++)
        {
            atrIndex[i] = -1;
        }

        atrButton = ProjectUtil.findObj(this.transform, "absolute_jump").gameObject;
        for (int i = 0; i < atrIndex.Length; i++)
        {
            GameObject button = null;
            switch((ATR_TYPE)i)
            {
            case ATR_TYPE.R:
                button = ProjectUtil.findObj(atrButton.transform, "Btn_sol").gameObject;
                break;
            case ATR_TYPE.G:
                button = ProjectUtil.findObj(atrButton.transform, "Btn_tera").gameObject;
                break;
            case ATR_TYPE.B:
                button = ProjectUtil.findObj(atrButton.transform, "Btn_runa").gameObject;
                break;
            }
            // Each jump button gets its ATR_TYPE value as id, so ClickAtrButton can index atrIndex
            // directly; for example Btn_tera gets id 1 (G).
            button.AddComponent<NGUIOnClick>().add(ClickAtrButton);
            button.AddComponent<BsGUIButtonCommonParam>().id = i;
        }
    }

    /// <summary>
    /// Called every frame by the owner. The first branch completes a hide animation; otherwise,
    /// whenever no animation plays, the row colliders are switched back on, undoing the block set
    /// while an animation runs.
    /// </summary>
    public void ProjectUpdate()
    {
        //基底部に処理させるとGスクリプトクラス依存になるため，こっちで対応
        if (isOutAnim && !anim.isPlaying)
        {
            SetActive(false, false);
            isOutAnim = false;
        }
        else if (!anim.isPlaying)
        {
            //入退場アニメーション中はTouchEnableにしない
            SetScrollCollisionActive(true);
        }

        // ヒーロー詳細画面始動時は無条件でロック状態にする
        bool isActive = SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo));
        // Scrolling is locked while the hero info scene is open so the list behind it cannot move,
        // and unlocked as soon as that scene closes.
        scrollCtrl.IsLock = isActive;
    }

    /*
      アクティブを行う
      pram[in]    GameObject  一覧ボタン
     */
    public void ClickDetailButton(GameObject obj)
    {
        //チュートリアル中ならずに抜ける
        if (DataManager.GetUserData().TutorialNo <= UserData.TutorialData.TD_3rdBattle)   //※クエストチュートリアルが終わったらリストの詳細確認が押せるようにする
        {
            // While TutorialNo is at or before TD_3rdBattle the long press is ignored and no scene
            // opens.
            return;
        }

        // 親オブジェクトのボタンパラメータを取得
        int id = obj.GetComponent<BsGUIButtonCommonParam>().id;
        // obj is the row's Card_Icon, whose BsGUIButtonCommonParam holds the same display index as
        // its row. The character comes from the first non-null display list in the order friend,
        // guest, guild, the same order SetData uses to build the rows, so the index lines up with
        // them.
        SceneHeroInfoParam param = new SceneHeroInfoParam();
        if (friendDataList != null)
        {
            param.infoData = friendDataList[id].charData;
        }
        else if (guestDataList != null)
        {
            param.infoData = guestDataList[id];
        }
        else if (guildMemberList != null)
        {
            param.infoData = guildMemberList[id].charData;
        }
        param.isView = true;
        SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);

        // Lets the owner tell that the hero info scene was opened from this list.
        isDetail = true;
        SoundManager.Play("srb_se_click");
    }

    /*
      アクティブを行う
      pram[in]    GameObject  一覧ボタン
     */
    public void ClickButton(GameObject obj) {
        // Tap handler for a row or its icon; id is the display index of that row.
        int id = obj.GetComponent<BsGUIButtonCommonParam>().id;

        // 0 is sent when no base entry matches the tapped friendId.
        int select = 0;
        switch(sortType)
        {
        // Without sorting, display and base order match, so the display index is passed through
        // unchanged.
        case SORT_TYPE.NONE:
            select = id;
            break;
        case SORT_TYPE.NORMAL:
        case SORT_TYPE.EVENT:
            // Finds the tapped friend in the base list by friendId, so StartDeckSelect receives a
            // base index. Example: base A,B,C sorted to C,A,B; tapping display row 0 (C) sends 2.
            if(friendDataList != null)
            {
                for (int i = 0; i < friendBaseDataList.Count; i++)
                {
                    if (friendBaseDataList[i].friendId == friendDataList[id].friendId)
                    {
                        select = i;
                        break;
                    }
                }
            }
            // Same mapping for guild members; if both display lists are set, this search runs last
            // and its match wins.
            if (guildMemberList != null)
            {
                for (int i = 0; i < guildMemberBaseList.Count; i++)
                {
                    if (guildMemberBaseList[i].friendId == guildMemberList[id].friendId)
                    {
                        select = i;
                        break;
                    }
                }
            }
            break;
        }
        // select is in base-list order, the same order SetActive reads startCurrentIndex in.
        phaseManager.StartDeckSelect(select);

        // ソートで並び替えたStartDeckSelectIndexになっているので取得するようにする
        SoundManager.Play( "srb_se_click" );
    }

    public void ClickAtrButton(GameObject obj)
    {
        int id = obj.GetComponent<BsGUIButtonCommonParam>().id;

        // A negative entry means the last SetData found no guild member of that attribute, so the
        // list does not move.
        if (atrIndex[id] >= 0)
        {
            scrollCtrl.SetPositionIndex(atrIndex[id]);
        }

        SoundManager.Play("srb_se_click");
    }

    /*
      Activeを設定する
     */
    public void SetActive(bool isActive, bool isAnim = true ) {
        isAnim = false;	//MysteryBOXGetAPIとの兼ね合いで無効にする
        if (isAnim) {
            if (isActive)
            {
                gameObject.SetActive(true);
                anim.Play("Sq_Friend_in");
                SetScrollCollisionActive(false);//タッチ無効にする
                isOutAnim = false;
            }
            else
            {
                anim.Play("Sq_Friend_out");
                SetScrollCollisionActive(false);// タッチ無効にする
                isOutAnim = true;
            }
        }
        else {
            gameObject.SetActive( isActive );
        }
        // The scroll view follows the panel's active state in either branch.
        scrollCtrl.SetActive(isActive);

        if (isActive)
        {
            // The scroll target defaults to the top row when no start index is pending or no
            // friendId matches.
            int index = 0;
            if(startCurrentIndex >= 0)
            {
                switch(sortType)
                {
                case SORT_TYPE.NONE:
                    index = startCurrentIndex;
                    break;
                case SORT_TYPE.NORMAL:
                case SORT_TYPE.EVENT:
                    // Converts the pending base index to the display row with the same friendId.
                    // Example: base A,B,C sorted to C,A,B; startCurrentIndex 0 (A) scrolls to row
                    // 1.
                    if(friendDataList != null)
                    {
                        for(int i = 0; i < friendDataList.Count; i++)
                        {
                            if (friendDataList[i].friendId == friendBaseDataList[startCurrentIndex].friendId)
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                    // Guild variant of the mapping; startCurrentIndex must be a valid index into
                    // guildMemberBaseList here.
                    if(guildMemberList != null)
                    {
                        for (int i = 0; i < guildMemberList.Count; i++)
                        {
                            if (guildMemberList[i].friendId == guildMemberBaseList[startCurrentIndex].friendId)
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                    break;
                }
            }

            scrollCtrl.SetPositionIndex(index);
            // Consumed, so later activations start at the top unless a new index is set.
            startCurrentIndex = -1;

            //ゲスト救助チュートリアル＋ゲスト救助クエストならゲストチュートリアルウィンドウを開く
            if (DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_3rdBattle &&
                phaseManager.QuestList[phaseManager.SelectedQuestId].IsGuest() == true &&
                DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_GuestQuest) == false)
            {
                CmnWindow.GetInstance().SetCmnWindowInfoOpen(true, CmnWindowInfoOpen.NOW_SCENE.NPC);
                DataManager.GetUserData().EndSingleTutorial( UserData.SingleTutorial.ST_GuestQuest );
            }

            // Attribute jump buttons are shown only when the selected category is TOWER.
            atrButton.SetActive(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER);
        }
    }

    /*
      リスト情報を設定する
     */
    public void SetData(
        List<BsFriendData> inList,
        List<CharData> inGuestList,
        List<BsFriendData> inGuildList,
        SORT_TYPE inSortType = SORT_TYPE.NONE )
    {
        // Stores the base lists and builds the display lists. When more than one list is non-null,
        // friends are shown ahead of guests, and guests ahead of guild members.
        friendBaseDataList = inList;
        guestDataList = inGuestList;
        guildMemberBaseList = inGuildList;
        sortType = inSortType;
        switch(sortType)
        {
        case SORT_TYPE.NONE:
            // NONE shares the base lists, so a display index equals a base index.
            friendDataList = friendBaseDataList;
            guildMemberList = guildMemberBaseList;
            break;
        case SORT_TYPE.NORMAL:
            // Sorting a copy keeps friendBaseDataList in its given order for index mapping.
            friendDataList = new List<BsFriendData>(friendBaseDataList);
            // ソートチャレンジイベント↓
            if (DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_3rdBattle && DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
            {
                // The challenge point bonus ordering applies only to the STORY, SUB and CHAR
                // categories. Other categories fall back to follow state and reward.
                if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY || phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB || phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
                {
                    friendDataList.Sort(sortFriendEventChallengeNormal);
                }
                else
                {
                    friendDataList.Sort(sortFriendNormal);
                }
            }
            else
            {
                friendDataList.Sort(sortFriendNormal);
            }
            // ソートチャレンジイベント↑
            guildMemberList = guildMemberBaseList;
            break;
        case SORT_TYPE.EVENT:
            // Reset first so a null base list leaves the display list null instead of keeping data
            // from an earlier call.
            friendDataList = null;
            guildMemberList = null;
            if (friendBaseDataList != null)
            {
                friendDataList = new List<BsFriendData>(friendBaseDataList);
                //イベントチャレンジ↓
                if(DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
                {
                    if(phaseManager.SelectedIsBossChallenge)
                    {
                        friendDataList.Sort(sortFriendEventChallengeBoss);
                    }
                }
                else
                {
                    friendDataList.Sort(sortFriendEvent);
                }
                //イベントチャレンジ↑
            }
            if (guildMemberBaseList != null)
            {
                guildMemberList = new List<BsFriendData>(guildMemberBaseList);
                // In EVENT mode guild members are ordered with the event bonus comparer.
                guildMemberList.Sort(sortFriendEvent);
            }
            break;
        }

        // listcount取得↓
        int count = 0;
        // The row count comes from the first non-null display list, in the same friend, guest,
        // guild order the fill branches below use.
        if( friendDataList != null )
        {
            count = friendDataList.Count;
        }
        else if (guestDataList != null)
        {
            count = guestDataList.Count;
        }
        else if (guildMemberList != null)
        {
            count = guildMemberList.Count;
        }
        else
        {
            Debug.LogError("サブメンバーデータがおかしいです");
            // Returns before Clear, so rows from a previous call are left as they were.
            return;
        }
        // listcount取得↑

        // リストの初期化
        scrollCtrl.Clear();
        buttonObjs = new List<GameObject>();

        // One icon template is instantiated under this object, cloned for each row, then destroyed
        // after the loop.
        GameObject iconObjBase = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform);
        // リスト作成
        while (count > buttonObjs.Count) {
            int listCount = buttonObjs.Count;
            // Each pass appends exactly one row, so the loop ends with buttonObjs.Count equal to
            // count; a count of 0 builds no rows.
            buttonObjs.Add( AssetUtil.InstantiateAssetBundle( "BattleSelector_Btn_FriendBar" ) );

            // ボタンにUIWidgetをアタッチ
            UIWidget uiWidget = buttonObjs[listCount].AddComponent<UIWidget>();
            uiWidget.depth = 2;

            // ボタンにBsGUIButtonCommonParamをアタッチ
            BsGUIButtonCommonParam commonParam1 = buttonObjs[listCount].AddComponent<BsGUIButtonCommonParam>();
            // id is the row's display index, read back by ClickButton.
            commonParam1.id = listCount;

            GameObject iconObj = (GameObject)Instantiate(iconObjBase);
            // 親のスケールが掛かっているので戻す↓
            iconObj.transform.localScale = Vector3.one;
            // 親のスケールが掛かっているので戻す↑
            ProjectUtil.destroyObj(iconObj.transform, "fnt_get");
            ProjectUtil.destroyObj(iconObj.transform, "gacha_info");
            iconObj.name = "Card_Icon";

            // false keeps the icon's local transform instead of preserving its world position
            // under the new parent.
            iconObj.transform.SetParent(buttonObjs[listCount].transform.Find("icon_chara"), false);
            // キャラポートのクリックイベント
            iconObj.transform.Find( "Card" ).gameObject.AddComponent<CharCardIcon>().info = null;

            // ボタンにBsGUIButtonCommonParamをアタッチ
            BsGUIButtonCommonParam commonParam2 = iconObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam2.id = listCount;

            // Both the row and its icon call ClickButton on tap; only the icon also reports a long
            // press to ClickDetailButton.
            buttonObjs[listCount].AddComponent<NGUIOnClick>().add( ClickButton );
            ProjectUtil.findObj(buttonObjs[listCount].transform, "Card_Icon").gameObject.AddComponent<NGUIOnClick>().add(ClickButton);
            ProjectUtil.findObj(buttonObjs[listCount].transform, "Card_Icon").gameObject.AddComponent<NGUIOnClick>().addLong(ClickDetailButton);

            // ボタンにタイトルをアタッチ↓
            Transform userTitleChild = AssetUtil.InstantiateAssetBundle("UserTitle").transform;
            userTitleChild.gameObject.name = "UserTitle";
            userTitleChild.SetParent(buttonObjs[listCount].transform.Find("UserTitle"), false);
        }
        Destroy( iconObjBase );

        // リストに登録
        buttonObjs.ForEach( scrollCtrl.Add );

        // 3つ星ボーナスイベント↓
        DateTime now = TimeManager.Now;
        // Both stamina headers start hidden; only the guild branch shows one again.
        transform.Find("TowerCost").gameObject.SetActive(false);
        transform.Find("Cost0").gameObject.SetActive(false);
        // 3つ星ボーナスイベント↑

        Transform transform2 = null;
        Transform transform3 = null;

        // 情報の設定
        if ( friendDataList != null ) {
            for ( int i = 0 ; i < buttonObjs.Count ; ++i ) {
                // Rows beyond the list length are hidden.
                if ( i < friendDataList.Count ) {
                    // 有効にする
                    buttonObjs[i].SetActive( true );

                    // キャラデータ取得
                    CharData charData = friendDataList[i].charData;

                    // カードアイコンデータ登録
                    GameObject Card_Icon = buttonObjs[i].transform.Find("icon_chara").Find("Card_Icon").gameObject;

                    Card_Icon.transform.Find("Card").GetComponent<CharCardIcon>().info = charData;

                    // 3つ星ボーナスイベント↓
                    int bonusRatio = 0;
                    // Until the quest tutorial is over the ratio stays 0, which hides the bonus
                    // mark.
                    if(DataManager.GetUserData().TutorialNo <= UserData.TutorialData.TD_3rdBattle)//クエストチュートリアル終了前はエラーしないベースを表示
                    {

                    }
                    else if(DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
                    {
                        // A boss challenge uses the buff ratio, which also depends on the
                        // character's promote count. Other challenge quests use the point ratio
                        // only in the STORY, SUB and CHAR categories.
                        if(phaseManager.SelectedIsBossChallenge)
                        {
                            bonusRatio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(charData.id, charData.userData.promoteNum);
                        }
                        else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.STORY || phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB || phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
                        {
                            bonusRatio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(charData.id);
                        }
                    }
                    else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                    {
                        // Outside challenge events, a bonus comes from the event data only for
                        // EVENT quests.
                        bonusRatio = DataManager.GetEventData().getBonusRatio(charData.id, now, true);
                    }
                    ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").gameObject.SetActive(bonusRatio > 0);
                    // The bonus is a percentage turned into a multiplier: bonusRatio 50 gives
                    // (100+50)*0.01 = 1.5, shown as "1.5倍"; 0 gives "1倍" with the mark hidden.
                    float ratio = (100 + bonusRatio) * 0.01f;
                    string bonusStr = ratio.ToString() + "倍";
                    ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = bonusStr;
                    // 3つ星ボーナスイベント↑

                    // フレンド名
                    transform2 = buttonObjs[i].transform.Find("txt_friendname");
                    transform2.GetComponent<UILabel>().text = friendDataList[i].userName;

                    // フレンドレベル
                    transform2 = buttonObjs[i].transform.Find("num_level");
                    transform2.GetComponent<UILabel>().text = friendDataList[i].userLevel.ToString();

                    // フレンド報酬（仲良し度）
                    transform2 = buttonObjs[i].transform.Find("num_coin");
                    transform2.GetComponent<UILabel>().text = friendDataList[i].rewardNum.ToString();

                    // NEWマーク
                    transform3 = transform2.Find("mark_first");
                    // The NEW mark shows when the reward equals the configured friend reward
                    // amount.
                    transform3.gameObject.SetActive(friendDataList[i].rewardNum == DataManager.GetAppConfig().getFriendPointByFriend);

                    // リーダースキル・リーダースキル詳細
                    if ( charData.leaderSkillName != string.Empty ) {
                        transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                        transform2.GetComponent<UILabel>().text = charData.leaderSkillText;
                    }
                    else {
                        transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                        transform2.GetComponent<UILabel>().text = "なし";
                    }

                    // 助っ人フラグ
                    bool isFriend = friendDataList[i].followState == 1 ? true : false;
                    buttonObjs[i].transform.Find( "mark_friend" ).gameObject.SetActive( isFriend );

                    // ひとことコメント
                    transform2 = buttonObjs[i].transform.Find("txt_comment");
                    transform2.GetComponent<UILabel>().text = friendDataList[i].comment;

                    // ユーザータイトル
                    ControlUserTitle controlUserTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(buttonObjs[i].transform, "UserTitle"));
                    controlUserTitle.SetNickNameID(friendDataList[i].frontNicknameId, friendDataList[i].backNicknameId, friendDataList[i].setNicknameId);

                    // ギルドタワーのコスト表示
                    transform2 = buttonObjs[i].transform.Find("Cost");
                    // The per-row cost is only used for guild members, so friend rows hide it.
                    transform2.gameObject.SetActive(false);
                }
                else {
                    // 無効にする
                    buttonObjs[i].SetActive( false );
                }
            }
        }
        else if( guestDataList != null )
        {
            for ( int i = 0 ; i < buttonObjs.Count ; ++i ) {
                if ( i < guestDataList.Count ) {
                    // 有効にする
                    buttonObjs[i].SetActive( true );

                    // キャラデータ取得
                    CharData charData = guestDataList[i];

                    // ゲストマークを有効にする
                    transform2 = buttonObjs[i].transform.Find("mark_guest");
                    // Guest rows show the guest mark, which stays off in the other branches.
                    transform2.gameObject.SetActive(true);

                    // カードアイコンデータ登録
                    GameObject Card_Icon = buttonObjs[i].transform.Find("icon_chara").Find("Card_Icon").gameObject;
                    Card_Icon.transform.Find("Card").GetComponent<CharCardIcon>().info = charData;

                    // 3つ星ボーナスイベント↓
                    int bonusRatio = 0;
                    if(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                    {
                        bonusRatio = DataManager.GetEventData().getBonusRatio(charData.id, now, true);
                    }
                    ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").gameObject.SetActive(bonusRatio > 0);
                    float ratio = (100 + bonusRatio) * 0.01f;
                    string bonusStr = ratio.ToString() + "倍";
                    ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = bonusStr;
                    // 3つ星ボーナスイベント↑

                    // フレンド名
                    transform2 = buttonObjs[i].transform.Find("txt_friendname");
                    transform2.GetComponent<UILabel>().text = charData.charName;

                    // フレンド報酬（仲良し度）
                    transform2 = buttonObjs[i].transform.Find("num_coin");
                    // Guests always show the configured non-friend reward instead of a per-entry
                    // value.
                    transform2.GetComponent<UILabel>().text = DataManager.GetAppConfig().getFriendPointByNoFriend.ToString();

                    // NEWマークを無効にする
                    transform3 = transform2.Find("mark_first");
                    transform3.gameObject.SetActive(false);

                    // リーダースキル・リーダースキル詳細
                    if (charData.leaderSkillName != string.Empty) {
                        transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                        transform2.GetComponent<UILabel>().text = charData.leaderSkillText;
                    }
                    else {
                        transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                        transform2.GetComponent<UILabel>().text = "なし";
                    }

                    // フレンドレベル、助っ人フラグ、ひとことコメントは非表示にする
                    transform2 = buttonObjs[i].transform.Find("num_level");
                    transform2.gameObject.SetActive(false);

                    transform2 = buttonObjs[i].transform.Find("txt_level");
                    transform2.gameObject.SetActive(false);

                    transform2 = buttonObjs[i].transform.Find("mark_friend");
                    transform2.gameObject.SetActive(false);

                    transform2 = buttonObjs[i].transform.Find("txt_comment");
                    transform2.gameObject.SetActive(false);

                    transform2 = buttonObjs[i].transform.Find("UserTitle");
                    transform2.gameObject.SetActive(false);

                    // ギルドタワーのコスト表示
                    transform2 = buttonObjs[i].transform.Find("Cost");
                    transform2.gameObject.SetActive(false);
                }
                else {
                    // 無効にする
                    buttonObjs[i].SetActive( false );
                }
            }
        }
        else if (guildMemberList != null)
        {
            // atrIndex is rebuilt for this list, so jumps never target rows from an earlier call.
            for (int i = 0; i < atrIndex.Length; i++)
            {
                atrIndex[i] = -1;
            }

            GuildTowerConfig towerConfig = DataManager.getGuildBasicManager().getGuildTowerConfig();

            for (int i = 0; i < buttonObjs.Count; ++i)
            {
                ProjectUtil.findObj(buttonObjs[i].transform, "icon_friend").gameObject.SetActive(false);
                ProjectUtil.findObj(buttonObjs[i].transform, "mark_first").gameObject.SetActive(false);
                ProjectUtil.findObj(buttonObjs[i].transform, "mark_friend").gameObject.SetActive(false);
                ProjectUtil.findObj(buttonObjs[i].transform, "num_coin").gameObject.SetActive(false);

                // The per-row cost label is hidden in guild raids and tower help, where only the
                // player's own stamina header applies.
                ProjectUtil.findObj(buttonObjs[i].transform, "Cost").gameObject.SetActive(!phaseManager.IsGuildRaid && !phaseManager.SelectedIsTowerHelp);//タワー以外では隠す 自分のスタミナ表示しかないから

                if (i < guildMemberList.Count)
                {
                    // 有効にする
                    buttonObjs[i].SetActive(true);

                    // Empty slots show a placeholder row with cost 0 and no character, and are not
                    // counted in atrIndex.
                    if (guildMemberList[i].isEmpty)
                    {
                        ProjectUtil.findObj(buttonObjs[i].transform, "mark_friend").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "icon_chara").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "icon_base").gameObject.SetActive(true);
                        ProjectUtil.findObj(buttonObjs[i].transform, "txt_comment").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "txt_leaderskill_info").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "num_level").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "txt_level").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "UserTitle").gameObject.SetActive(false);
                        ProjectUtil.findObj(buttonObjs[i].transform, "Cost").GetComponent<UILabel>().text = "0";
                        ProjectUtil.findObj(buttonObjs[i].transform, "txt_friendname").GetComponent<UILabel>().text = "サブメンバー無し";
                    }
                    else
                    {
                        // キャラデータ取得
                        CharData charData = guildMemberList[i].charData;

                        // Only the first member of each attribute is recorded, so a jump scrolls
                        // to the top-most match. Example: attributes GREEN, RED, GREEN give G=0,
                        // R=1, B=-1.
                        switch (charData.attribute)
                        {
                        case CharController.ATTRIBUTE.RED:
                            if(atrIndex[(int)ATR_TYPE.R] < 0)
                            {
                                atrIndex[(int)ATR_TYPE.R] = i;
                            }
                            break;
                        case CharController.ATTRIBUTE.GREEN:
                            if(atrIndex[(int)ATR_TYPE.G] < 0)
                            {
                                atrIndex[(int)ATR_TYPE.G] = i;
                            }
                            break;
                        case CharController.ATTRIBUTE.BLUE:
                            if(atrIndex[(int)ATR_TYPE.B] < 0)
                            {
                                atrIndex[(int)ATR_TYPE.B] = i;
                            }
                            break;
                        }

                        // カードアイコンデータ登録
                        GameObject Card_Icon = buttonObjs[i].transform.Find("icon_chara").Find("Card_Icon").gameObject;
                        Card_Icon.transform.Find("Card").GetComponent<CharCardIcon>().info = charData;

                        // 3つ星ボーナスイベント↓
                        int bonusRatio = 0;
                        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                        {
                            bonusRatio = DataManager.GetEventData().getBonusRatio(charData.id, now, true);
                        }
                        ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").gameObject.SetActive(bonusRatio > 0);
                        float ratio = (100 + bonusRatio) * 0.01f;
                        string bonusStr = ratio.ToString() + "倍";
                        ProjectUtil.findObj(Card_Icon.transform, "mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = bonusStr;
                        // 3つ星ボーナスイベント↑

                        // フレンド名
                        transform2 = buttonObjs[i].transform.Find("txt_friendname");
                        transform2.GetComponent<UILabel>().text = guildMemberList[i].userName;

                        // ユーザーレベル
                        transform2 = buttonObjs[i].transform.Find("num_level");
                        transform2.GetComponent<UILabel>().text = guildMemberList[i].userLevel.ToString();

                        // タワー配置コスト
                        transform2 = buttonObjs[i].transform.Find("Cost");
                        // The cost comes from the tower config for this member's character data.
                        transform2.GetComponent<UILabel>().text = towerConfig.getTowerCharaCost(charData.userData, true).ToString();

                        // リーダースキル・リーダースキル詳細
                        if (charData.leaderSkillName != string.Empty)
                        {
                            transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                            transform2.GetComponent<UILabel>().text = charData.leaderSkillText;
                        }
                        else
                        {
                            transform2 = buttonObjs[i].transform.Find("txt_leaderskill_info");
                            transform2.GetComponent<UILabel>().text = "なし";
                        }

                        // ひとことコメント
                        transform2 = buttonObjs[i].transform.Find("txt_comment");
                        transform2.GetComponent<UILabel>().text = guildMemberList[i].comment;

                        // ユーザータイトル
                        ControlUserTitle controlUserTitle = ProjectUtil.findComponent<ControlUserTitle>(ProjectUtil.findObj(buttonObjs[i].transform, "UserTitle"));
                        controlUserTitle.SetNickNameID(guildMemberList[i].frontNicknameId, guildMemberList[i].backNicknameId, guildMemberList[i].setNicknameId);
                    }
                }
                else
                {
                    // 無効にする
                    buttonObjs[i].SetActive(false);
                }
            }

            // 自分のスタミナ表示
            if(phaseManager.IsGuildRaid)
            {
                transform.Find("TowerCost").gameObject.SetActive(false);
                transform.Find("Cost0").gameObject.SetActive(false);
            }
            else if(phaseManager.SelectedIsTowerHelp)
            {
                transform.Find("Cost0").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("TowerCost").gameObject.SetActive(true);
                transform.Find( "TowerCost" ).Find("num_cost").GetComponent<UILabel>().text = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower.guildStamina.ToString();
                // The caution mark shows while SelectedHierarchy is below
                // BsStatics.lastEnableHierarchy.
                transform.Find("TowerCost").Find("caution").gameObject.SetActive(phaseManager.SelectedHierarchy < BsStatics.lastEnableHierarchy);
            }
        }

        // ゲストチュートリアル用アビリティ変更↓
        transform.Find("caution").gameObject.SetActive(guestDataList == null ? false : true);
        // ゲストチュートリアル用アビリティ変更↑
    }

    /// <summary>
    /// Descending by followState, then by rewardNum; b is compared to a to reverse the order.
    /// Example: (1,10) comes before (0,50), and with equal followState, 50 comes before 10.
    /// </summary>
    private int sortFriendNormal(BsFriendData a,BsFriendData b)
    {
        int ret = b.followState.CompareTo(a.followState);
        if (ret == 0)
        {
            ret = b.rewardNum.CompareTo(a.rewardNum);
        }
        return ret;
    }

    /// <summary>
    /// Like sortFriendNormal with the event bonus ratio as first key, highest first; that key is
    /// skipped when there is no event data.
    /// </summary>
    private int sortFriendEvent(BsFriendData a, BsFriendData b)
    {
        int ret = 0;
        if (DataManager.GetEventData() != null)
        {
            DateTime now = TimeManager.Now;
            // Both ratios are looked up with the same now, so one comparison is consistent.
            int rA = DataManager.GetEventData().getBonusRatio(a.charData.id, now, true);
            ret = DataManager.GetEventData().getBonusRatio(b.charData.id, now, true).CompareTo(rA);
        }
        if (ret == 0)
        {
            ret = b.followState.CompareTo(a.followState);
        }
        if (ret == 0)
        {
            ret = b.rewardNum.CompareTo(a.rewardNum);
        }
        return ret;
    }

    //イベントチャレンジ↓
    private int sortFriendEventChallengeNormal(BsFriendData a, BsFriendData b)
    {
        // Challenge variant for non-boss quests: bonus point ratio first, highest first, then
        // follow state and reward.
        int ret = 0;
        if (DataManager.GetEventData() != null)
        {
            int rA = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(a.charData.id);
            ret = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(b.charData.id).CompareTo(rA);
        }
        if (ret == 0)
        {
            ret = b.followState.CompareTo(a.followState);
        }
        if (ret == 0)
        {
            ret = b.rewardNum.CompareTo(a.rewardNum);
        }
        return ret;
    }
    /// <summary>
    /// Boss challenge variant: the buff ratio, which also depends on promoteNum, is the first key,
    /// highest first, then follow state and reward.
    /// </summary>
    private int sortFriendEventChallengeBoss(BsFriendData a, BsFriendData b)
    {
        int ret = 0;
        if (DataManager.GetEventData() != null)
        {
            int rA = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(a.charData.id, a.charData.userData.promoteNum);
            ret = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(b.charData.id, b.charData.userData.promoteNum).CompareTo(rA);
        }
        if (ret == 0)
        {
            ret = b.followState.CompareTo(a.followState);
        }
        if (ret == 0)
        {
            ret = b.rewardNum.CompareTo(a.rewardNum);
        }
        return ret;
    }
    //イベントチャレンジ↑
}
