/*
 * Drives the deck-selection panel of the battle selector: it shows the chosen single-play, relic
 * (PROVE), PVP or multi-play party with summed strength, bonus and cost figures, and starts the
 * battle. Initialize(phaseManager, windowObj, pvpDeck) must run first; it clones the card prefab
 * into a row of single-deck cards and a row of multi cards plus miko icons, wires every tab, class
 * and window button, and creates the child windows. SetActive then picks SetActiveSingle or
 * SetActiveMulti from the quest category; these restore the saved deck index and call UpdateDisp
 * or UpdateDispMulti to fill cards and labels. Tab and class clicks change deckIndex or
 * classIndex, store it in DataManager and redraw. Card clicks open an info scene and set IsDetail,
 * which blocks other clicks until ProjectUpdate, polled by its caller, sees both info scenes
 * closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUIDeckSelect :
    ProjectBehaviour
{

    // PhaseManager
    private BsPhaseManager phaseManager;

    // Window
    private GameObject singleObj;
    /// <summary>
    /// Roots of the two layouts; SetActiveSingle and SetActiveMulti each switch one on and the
    /// other off, and both hide cautionObj before deciding whether a dummy deck needs it.
    /// </summary>
    private GameObject multiObj;
    private GameObject cautionObj;

    /// <summary>
    /// One card object per slot of the single-play deck, built in Initialize in slot order;
    /// UpdateDisp indexes it by slot, so it must hold at least as many entries as the displayed
    /// deck has characters.
    /// </summary>
    private List<GameObject> cardObjList;

    private GameObject scrollObj;
    private UIPanel scrollPanel;

    /// <summary>
    /// Character cards first, then miko icons, in the order built by Initialize; UpdateDispMulti
    /// relies on that order by putting miko i at index charNum + i.
    /// </summary>
    private List<GameObject> cardMultiObjList;

    private GameObject scrollMultiObj;
    private UIPanel scrollMultiPanel;

    /// <summary>
    /// Ten deck tabs for normal single play; the count 10 is repeated in Initialize and
    /// PageButtonDisp and must match the Tabbtn01 to Tabbtn10 children.
    /// </summary>
    private List<NGUIToggle> tabButton;
    private GameObject tabButtonObj;

    /// <summary>
    /// Seven deck tabs used only for PROVE quests, whose selection is stored separately in
    /// DataManager.CurrentDeckRelics.
    /// </summary>
    private List<NGUIToggle> tabProveButton;
    private GameObject tabProveButtonObj;

    /// <summary>
    /// Six deck tabs for multi play; ClassChange relabels them from the decks of the current class.
    /// </summary>
    private List<NGUIToggle> tabMultiButton;
    private GameObject tabMultiButtonObj;

    /// <summary>
    /// Three class buttons in left, center, right order; their position in this list is the
    /// classIndex they select.
    /// </summary>
    private List<NGUIToggle> classButton;

    /// <summary>
    /// Marker moved by ClassChange to sit beside the selected class button.
    /// </summary>
    private Transform currentMark;

    private UILabel deckSkillName;
    private UILabel friendSkillName;

    private UILabel deckSkillNameMulti;

    private UILabel totalNumSingleText;

    private UILabel totalNumText;

    private NGUIToggle multiSAOn;
    private NGUIToggle multiSAOff;

    /// <summary>
    /// Single-deck card layout: card n sits at baseX + n * diffX, so five cards land at -328, -143,
    /// 42, 227 and 412.
    /// </summary>
    private const float baseX = -328f;
    private const float diffX = 185f;

    /// <summary>
    /// Multi layout continues one run of x positions through characters and then miko icons, so
    /// with three characters the first icon is at -190 + 3 * 190 = 380.
    /// </summary>
    private const float multiBaseX = -190f;
    private const float multiDiffX = 190f;

    /// <summary>
    /// Selected deck tab, shared by the single, relic and multi tab rows; each page handler
    /// overwrites it and SetActiveSingle and SetActiveMulti reload it from the saved value for the
    /// current mode.
    /// </summary>
    private int deckIndex = 0;

    /// <summary>
    /// True while a hero or miko info scene opened from this panel is showing; nearly every click
    /// handler returns early while it is set.
    /// </summary>
    private bool isDetail = false;
    public bool IsDetail
    {
        get
        {
            return isDetail;
        }
        // The setter mirrors the flag onto the PVP deck view, so changes must go through IsDetail
        // rather than the field to keep both in step.
        set
        {
            isDetail = value;
            if (pvpDeck != null)
            {
                pvpDeck.IsDetail = isDetail;
            }
        }
    }

    // メインで使用しているのでコンポーネントに登録されても良いように
    public void SetDetail(bool inDetail)
    {
        // Goes through the property so the PVP deck view also receives the flag; Initialize hands
        // this method to pvpDeck as its callback.
        IsDetail = inDetail;
    }

    // HeroSprit画面へ行く用
    private BsConstans.JUMP_SCENE jumpScene = BsConstans.JUMP_SCENE.NONE;

    /// <summary>
    /// Write-only; SetActiveMulti reads the quest name, attribute and class list from it, so it
    /// must be set before the panel is shown for a MULTI quest.
    /// </summary>
    public QuestData QuestData
    {
        set { questData = value; }
    }
    /// <summary>
    /// Set by HeroSpritButton to the deck-edit target and reset to NONE whenever the panel is
    /// shown.
    /// </summary>
    public BsConstans.JUMP_SCENE JumpScene
    {
        get
        {
            return jumpScene;
        }
    }

    /// <summary>
    /// Classes offered by the current multi quest, copied from questData in SetActiveMulti; null
    /// until then, so multi-only methods must not run before the multi view has been activated.
    /// </summary>
    private List<MediumData.MATCHING_CLASS> multiClassList = null;
    /// <summary>
    /// Position in multiClassList, not an enum value; code converts it with
    /// multiClassList[classIndex] before indexing the per-class arrays or the phase manager's multi
    /// decks.
    /// </summary>
    private int classIndex = 0;

    /// <summary>
    /// Per-class look tables filled in Initialize, sized by the number of MATCHING_CLASS names and
    /// indexed by the enum's integer value.
    /// </summary>
    private Color[] classBgColor;
    private string[] classWindowTextureList;
    private Color[] classWindowColor;
    private Color[] classButtonColor;
    private Color[] classIconColor;
    private string[] classButtonSprite;
    private string[] classButtonText;
    private string[] classIconSprite;
    /// <summary>
    /// The start button; UpdateDisp and SetActiveSingle toggle its cost, item and caution children,
    /// and the tower cost check turns its collider off.
    /// </summary>
    private Transform goBtn;
    private UISprite multiBg;

    /// <summary>
    /// Job-selection popup that lives under the shared window object; SetActive(false) hides it and
    /// SetActiveMulti plays its in-animation when isClassWindow is set.
    /// </summary>
    private Animation classWindow;
    private UIButton[] classWindowButton;
    private UIButton classWindowJobFreeButton;

    public int DeckIndex
    {
        get
        {
            return deckIndex;
        }
    }
    public List<MediumData.MATCHING_CLASS> MultiClassList
    {
        get
        {
            return multiClassList;
        }
    }
    public int ClassIndex
    {
        get
        {
            return classIndex;
        }
    }
    /// <summary>
    /// Controls whether SetActiveMulti opens the job-selection popup when the multi view becomes
    /// active.
    /// </summary>
    public bool IsClassWindow
    {
        set
        {
            isClassWindow = value;
        }
    }

    private QuestData questData = null;

    // アニメーション用
    private Animation anim;
    /// <summary>
    /// Set when an out-animation starts so ProjectUpdate deactivates the panel once the animation
    /// finishes.
    /// </summary>
    private bool isOutAnim = false;

    // 他のウィンドウオブジェクト
    private GameObject windowObj;

    // WindowParts
    private BsGUIOptionWindow optionWindow;
    private BsGUISkillWindow skillWindow;
    private BsGUIFilterWindow filterWindow;
    private BsGUITacticalWindow tacticalWindow;
    private BsGUIJobFreeWindow jobFreeWindow;

    // アイコン
    private CharCardIcon friendCharIcon;

    // Window上のパーツ
    private GameObject filterButtonObj;

    // 隊列専用
    private bool IsActiveTacticalWindow
    {
        // False only for EVENT category quests while the current event is a raid; then the
        // formation bonus is left out of the shown total and the formation info is replaced by a
        // caution label.
        get
        {
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT
                    && DataManager.GetEventData().eventType == EventData.Type.RAID)
            {
                return false;
            }
            return true;
        }
    }
    private GameObject jobFreeButtonObj;
    private UILabel tacticalText;
    private UILabel tacticalLevel;

    // パラメータ
    public struct DispParam
    {
        public int totalPoint;
        public int hp;
        public float physicsAttack;
        public float magicAttack;
        public float physicsDefence;
        public float magicDefence;

        /// <summary>
        /// Resets every field so the per-refresh sums in UpdateDisp start from zero.
        /// </summary>
        public void Clear()
        {
            totalPoint = 0;
            hp = 0;
            physicsAttack = 0f;
            physicsDefence = 0f;
            magicAttack = 0f;
            magicDefence = 0f;
        }
    }

    /// <summary>
    /// Plain sums of each member's stats; UpdateDisp rebuilds it on every refresh and hands a copy
    /// to the tactical window, since DispParam is a struct.
    /// </summary>
    private DispParam charParam = new DispParam();

    /// <summary>
    /// Same sums but with each member rebuilt under the deck's tactical formation for its slot.
    /// </summary>
    private DispParam charTacticalParam = new DispParam();

    /// <summary>
    /// Caches dummy-deck characters by character id so repeated refreshes reuse one CharData per
    /// id; Initialize clears it.
    /// </summary>
    private Dictionary<int, CharData> dummyCharDataList = new Dictionary<int, CharData>();

    GameObject PartyBtnObj;
    GameObject PartyBtnMultiObj;

    /// <summary>
    /// Guild stamina available for a tower run, read in SetActiveSingle and compared against the
    /// team cost in UpdateDisp.
    /// </summary>
    int nowCost;
    /// <summary>
    /// Tower cost of the selected friend, or 0 without a friend; added to the deck's own cost in
    /// UpdateDisp.
    /// </summary>
    int guildMemverCost;

    BsGUIPVPDeck pvpDeck;
    /// <summary>
    /// True when the selected quest supplies a fixed dummy deck; recomputed in SetActiveSingle and
    /// used to suppress bonuses, tabs and party names.
    /// </summary>
    bool isDummyDeck;

    /// <summary>
    /// Refreshes the single-play view for deckIndex: skill labels, the total power figure, each
    /// card's leader, bonus and guest marks, the formation labels, the tactical window data, the
    /// party bonus badge and, for tower quests, the cost line and start button state.
    /// </summary>
    void UpdateDisp()
    {
        // PVP has its own deck, so both the formation and the leader below come from
        // DeckPvpList[0] instead of the tabbed deck.
        int formIndex = GetDeckData(deckIndex).tacticalForm;
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            UserDeckPvp ud = phaseManager.DeckPvpList[0];
            formIndex = ud.getUserPvpMedium().tacticalFormIndex;
        }
        ProjectUtil.findObj(singleObj.transform, "txt_partyname").GetComponent<UILabel>().text = GetDeckData(deckIndex).name;

        int leaderSkillIndex = GetDeckData(deckIndex).leaderIndex;
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            leaderSkillIndex = phaseManager.DeckPvpList[0].leaderIndex;
        }

        // With a guest, the guest takes slot 4 and provides the shown deck skill, while the friend
        // skill shows the none text because no friend is used.
        if (guestChar != null)
        {
            // ゲスト使用時

            // ゲストが入っているのでゲスト側
            leaderSkillIndex = GetDeckData(deckIndex).leaderIndex;

            // 自分
            CharData charData = guestChar;
            if (null != charData)
            {
                deckSkillName.text = charData.leaderSkillName;
                skillWindow.SetLeaderData(charData.leaderSkillName, charData.leaderSkillText);
            }

            // フレンド
            friendSkillName.text = "なし";
            skillWindow.SetFriendData("なし", "なし");
        }
        else
        {
            // 自分
            CharData charData = GetCharInfoFromDeck(deckIndex, leaderSkillIndex);
            if (null != charData)
            {
                deckSkillName.text = charData.leaderSkillName;
                skillWindow.SetLeaderData(charData.leaderSkillName, charData.leaderSkillText);
            }

            // フレンド
            if (phaseManager.GetselectedFriendInfo() != null)
            {
                charData = phaseManager.GetselectedFriendInfo().charData;
                if (null != charData)
                {
                    friendSkillName.text = charData.leaderSkillName;
                    skillWindow.SetFriendData(charData.leaderSkillName, charData.leaderSkillText);
                }
            }
            else
            {
                friendSkillName.text = "なし";
                skillWindow.SetFriendData("なし", "なし");
            }
        }

        // Both sums are rebuilt from scratch each refresh, so stale values from the previous deck
        // never carry over.
        charParam.Clear();
        charTacticalParam.Clear();
        int len = GetDeckData(deckIndex).charaId.Length;
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            len = phaseManager.DeckPvpList[0].charaId.Length;
        }
        // Empty slots return null and are skipped, so a deck with three members sums only those
        // three.
        for (int i = 0; i < len; i++)
        {
            CharData charData;
            // Slot 4 is the position the guest replaces; the deck's own slot-4 member is left out
            // of every total while a guest is present.
            if (guestChar != null && i == 4)
            {
                charData = guestChar;
            }
            else
            {
                charData = GetCharInfoFromDeck(deckIndex, i);
            }
            if (charData == null)
            {
                continue;
            }

            // 通常総合力
            charParam.totalPoint += charData.totalPoint;
            charParam.hp += charData.totalCharParam.hp;
            charParam.physicsAttack += charData.totalCharParam.physicsAttack;
            charParam.physicsDefence += charData.totalCharParam.physicsDefence;
            charParam.magicAttack += charData.totalCharParam.magicAttack;
            charParam.magicDefence += charData.totalCharParam.magicDefence;

            // 隊列込み総合力
            CharBaseData m = ItemUtil.GetItemModel(charData.id) as CharBaseData;
            // Each member is rebuilt as a new CharData with a TacticalForm for its slot and the
            // formation's current level, and that rebuilt data feeds the formation-inclusive sums.
            charData = new CharData(m, charData.userData, DataManager.mCityParam, new TacticalForm(formIndex, i, TacticalForm.GetNowLevel(formIndex)), true);
            charTacticalParam.totalPoint += charData.totalPoint;
            charTacticalParam.hp += charData.totalCharParam.hp;
            charTacticalParam.physicsAttack += charData.totalCharParam.physicsAttack;
            charTacticalParam.physicsDefence += charData.totalCharParam.physicsDefence;
            charTacticalParam.magicAttack += charData.totalCharParam.magicAttack;
            charTacticalParam.magicDefence += charData.totalCharParam.magicDefence;
        }

        // Tower runs show the plain total plus a per-mille bonus from facility clear bonuses and
        // the round table; the formation total is not used here.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
        {
            // ギルドタワー時は初期値取得分のギルドタワーの永続バフをプラスする。
            GuildTowerUpParam upParam = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(phaseManager.SelectedHierarchy);
            GuildTowerUpParam.Ratio towerUpParam = upParam.facilityModClearBonus + upParam.roundTable;
            DispParam towerParam = new DispParam();
            // Ratios are per mille: 10000 HP with a ratio of 50 gives 10000 * 50 / 1000 = 500; HP
            // uses integer division while the four float stats are truncated when summed into
            // towerTotar.
            towerParam.hp = charParam.hp * towerUpParam.hp / 1000;
            towerParam.physicsAttack = charParam.physicsAttack * towerUpParam.physicsAttack / 1000f;
            towerParam.physicsDefence = charParam.physicsDefence * towerUpParam.physicsDefence / 1000f;
            towerParam.magicAttack = charParam.magicAttack * towerUpParam.magicAttack / 1000f;
            towerParam.magicDefence = charParam.magicDefence * towerUpParam.magicDefence / 1000f;
            int towerTotar = towerParam.hp + (int)towerParam.physicsAttack + (int)towerParam.physicsDefence + (int)towerParam.magicAttack + (int)towerParam.magicDefence;
            // The total is tinted when any tower bonus applies and white otherwise.
            if (towerTotar > 0)
            {
                Color color = new Color(0.8984375f, 0.99609375f, 0f);
                totalNumSingleText.color = color;
            }
            else
            {
                totalNumSingleText.color = Color.white;
            }
            totalNumSingleText.text = (charParam.totalPoint + towerTotar).ToString();
        }
        else if (!IsActiveTacticalWindow)
        {
            // Without a usable formation the plain total is shown; in every other case the
            // formation-inclusive total is.
            totalNumSingleText.text = charParam.totalPoint.ToString();
        }
        else
        {
            totalNumSingleText.text = charTacticalParam.totalPoint.ToString();
        }

        System.DateTime now = TimeManager.Now;
        // Sums every member's event bonus percent; the friend's bonus is added later and the
        // result becomes the party bonus badge.
        int addRatio = 0;

        // Only fetched for tower quests, which are the only ones that call getTowerCharaCost
        // below.
        GuildTowerConfig towerConfig = null;
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
        {
            towerConfig = DataManager.getGuildBasicManager().getGuildTowerConfig();
        }
        int towerCost = 0;
        // Second pass over the same slots, this time writing each card's marks and accumulating
        // event bonus and tower cost.
        for (int i = 0; i < len; i++)
        {
            bool isFriend = guestChar != null && i == 4;

            CharData charData;
            if (isFriend)
            {
                charData = guestChar;
            }
            else
            {
                charData = GetCharInfoFromDeck(deckIndex, i);
            }

            GameObject obj = cardObjList[i];
            // The leader mark follows the guest when one is present, otherwise it sits on the
            // deck's leader slot.
            if (guestChar != null)
            {
                // ゲストと入れ替えた場合は、ゲスト側に主力マークが付く
                ProjectUtil.findObj(obj.transform, "txt_leader").gameObject.SetActive(isFriend);
            }
            else
            {
                ProjectUtil.findObj(obj.transform, "txt_leader").gameObject.SetActive(i == leaderSkillIndex);
            }
            ProjectUtil.findObj(obj.transform, "txt_friend").gameObject.SetActive(false);
            ProjectUtil.findObj(obj.transform, "Card").GetComponent<CharCardMiddle>().info = charData;

            // The soul-arts mark is only touched for PVP; other categories keep the state set when
            // the card was built.
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
            {
                ProjectUtil.findObj(obj.transform, "mark_sa").gameObject.SetActive(phaseManager.DeckPvpList[0].soulartsCharaIndex == i);
            }

            int ratio = 0;
            // Bonus source by case: boss challenge uses the buff ratio for the character's id and
            // promotion count; a CHALLENGE event uses the point ratio for EVENT, SUB and CHAR
            // quests; otherwise only EVENT quests use the current event's ratio at the current
            // time. Dummy decks get 0 in each case.
            if (phaseManager.SelectedIsBossChallenge && !isDummyDeck)
            {
                ratio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(charData.id, charData.userData.promoteNum);
                addRatio += ratio;
            }
            else
            {
                if (DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
                {
                    if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT ||
                        phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB ||
                        phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
                    {
                        if (!isDummyDeck)
                        {
                            ratio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(charData.id);
                            addRatio += ratio;
                        }
                    }
                }
                else
                {
                    if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                    {
                        if (!isDummyDeck)
                        {
                            ratio = DataManager.GetEventData().getBonusRatio(charData.id, now);
                            addRatio += ratio;
                        }
                    }
                }
            }
            // The per-card badge appears only when that card has a positive bonus.
            ProjectUtil.findObj(obj.transform, "mark_eventbonus").gameObject.SetActive(ratio > 0);

            // The percent becomes a multiplier: a ratio of 50 gives (100 + 50) * 0.01 = 1.5, shown
            // with the times suffix.
            string numBonusString = ((100 + ratio) * 0.01f).ToString() + "倍";
            ProjectUtil.findObj(obj.transform, "mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = numBonusString;

            ProjectUtil.findObj(obj.transform, "mark_guest").gameObject.SetActive(isFriend);
            // Per-member tower cost is the configured character cost plus an extra value looked up
            // by rarity on the floor just below the highest playable hierarchy, when both tower
            // records exist.
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
            {
                ProjectUtil.findObj(obj.transform, "Cost").gameObject.SetActive(!phaseManager.SelectedIsTowerHelp);
                // コスト
                int towerTeamCost = towerConfig.getTowerCharaCost(charData.userData, isFriend);
                GuildTowerInfo gti = DataManager.getGuildBasicManager().getGuildTowerInfo();
                GuildUserTower tower = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;
                if (gti != null && tower != null)
                {
                    towerTeamCost += gti.GetFloorInfo(tower.playEnableHierarchy - 1).GetArc(charData.rarelity);
                }
                towerCost += towerTeamCost;
            }
        }
        // While a guest fills slot 4, the friend icon shows the deck's own slot-4 member instead,
        // without a bonus badge.
        if (guestChar != null)
        {
            friendCharIcon.transform.parent.gameObject.SetActive(true);
            friendCharIcon.info = GetCharInfoFromDeck(deckIndex, 4);
            ProjectUtil.findObj(friendCharIcon.transform.parent, "mark_eventbonus").gameObject.SetActive(false);
        }

        // 隊列
        tacticalText.text = TacticalForm.GetTacticalFormParam(formIndex).formName;

        // 隊列レベル
        tacticalLevel.text = "Lv." + TacticalForm.GetNowLevel(formIndex);
        // The level badge is shown only for a real formation (index above 0) and only when
        // formations count for this quest.
        tacticalLevel.transform.parent.gameObject.SetActive(formIndex > 0 && IsActiveTacticalWindow);

        // The tactical window exists only for PVP and for ordinary quests outside guild raid and
        // guild multi, so it may be null here.
        if (tacticalWindow != null)
        {
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
            {
                UserDeckPvp ud = phaseManager.DeckPvpList[0];
                tacticalWindow.LeaderIndex = ud.leaderIndex;
                tacticalWindow.SaIndex = ud.soulartsCharaIndex;
                tacticalWindow.TacticalFormIndex = formIndex;
                // A fresh list each refresh, so the window never shows members from a previously
                // selected deck.
                tacticalWindow.CharList = new List<CharData>();

                for (int i = 0; i < ud.charaId.Length; i++)
                {
                    tacticalWindow.CharList.Add(GetCharInfoFromDeck(deckIndex, i));
                }

                tacticalWindow.CharParam = charParam;
                tacticalWindow.CharTacticalParam = charTacticalParam;
            }
            else
            {
                tacticalWindow.LeaderIndex = GetDeckData(deckIndex).leaderIndex;
                tacticalWindow.TacticalFormIndex = formIndex;
                tacticalWindow.CharList = new List<CharData>();

                for (int i = 0; i < GetDeckData(deckIndex).charaId.Length; i++)
                {
                    tacticalWindow.CharList.Add(GetCharInfoFromDeck(deckIndex, i));
                }

                tacticalWindow.CharParam = charParam;
                tacticalWindow.CharTacticalParam = charTacticalParam;
            }
        }

        // フレンド上乗せ
        if (phaseManager.SelectedIsBossChallenge)
        {
            // ボスチャレンジ上乗せ
            if (phaseManager.GetselectedFriendInfo() != null)
            {
                // The friend's bonus follows the same case split as the members above; with a boss
                // challenge it is the buff ratio for the friend's id and promotion count.
                addRatio += DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(phaseManager.GetselectedFriendInfo().charData.id, phaseManager.GetselectedFriendInfo().charData.userData.promoteNum);
            }
        }
        else
        {
            if (DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
            {
                // チャレンジイベント
                if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT ||
                    phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB ||
                    phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
                {
                    if (phaseManager.GetselectedFriendInfo() != null)
                    {
                        addRatio += DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(phaseManager.GetselectedFriendInfo().charData.id);
                    }
                }
            }
            else
            {
                if (phaseManager.GetselectedFriendInfo() != null)
                {
                    // イベントならイベントの処理
                    if (DataManager.GetEventData() != null )
                    {
                        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                        {
                            EventData.Type bonus2Type = DataManager.GetEventData().eventType;
                            if (bonus2Type == EventData.Type.RAID)
                            {
                                // For raid events the party figure is replaced by the event-wide
                                // ratio at the current time, so the members' summed ratios are
                                // discarded in that case.
                                addRatio = DataManager.GetEventData().getBonusRatio2(now);
                            }
                            else
                            {
                                addRatio += DataManager.GetEventData().getBonusRatio(phaseManager.GetselectedFriendInfo().charData.id, now);
                            }
                        }
                    }
                }
            }
        }

        // Sets the reward caption by event type; any event type not listed zeroes the bonus so no
        // badge is shown.
        if (DataManager.GetEventData() != null)
        {
            switch (DataManager.GetEventData().eventType)
            {
                case EventData.Type.CHARA_GROW:
                    ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "獲得ガチャコイン";
                    break;
                case EventData.Type.INVASION:
                    ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "イベントアイテム";
                    break;
                case EventData.Type.SEPARATE:
                    ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "イベントポイント";
                    break;
                case EventData.Type.RAID:
                    ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "獲得レイドコイン";
                    break;
                case EventData.Type.CHALLENGE:
                    if (phaseManager.SelectedIsBossChallenge)
                    {
                        ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "パーティボーナス";
                    }
                    else
                    {
                        ProjectUtil.findObj(singleObj.transform, "txt_gachacoin").GetComponent<UILabel>().text = "獲得祝詞の欠片";
                    }
                    break;
                default:
                    addRatio = 0;
                    break;
            }

            // Dummy decks never show a party bonus, whatever the event.
            if( isDummyDeck )
            {
                addRatio = 0;
            }

            if (addRatio > 0)
            {
                // Formats the percent as a multiplier: 150 gives "2" then ".5", so 2.5; 125 gives
                // 2.25; 5 gives 1.05 because single digits are padded to two places.
                string bonus = (1 + addRatio / 100).ToString("D");
                int m = addRatio % 100;
                if (m > 0)
                {
                    bonus += ".";
                    if (m % 10 == 0)
                    {
                        bonus += (m / 10).ToString("D");
                    }
                    else
                    {
                        bonus += m.ToString("D2");
                    }
                }
                bonus += "倍";

                singleObj.transform.Find("mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = bonus;
                singleObj.transform.Find("mark_eventbonus").gameObject.SetActive(true);
            }
            else
            {
                singleObj.transform.Find("mark_eventbonus").gameObject.SetActive(false);
            }
        }

        // Tower cost line: the team cost is the members' cost plus the friend's, shown as a total
        // and as the two parts in brackets.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
        {
            int towerOnlyTeamCost = towerCost;
            int towerTeamCost = towerOnlyTeamCost + guildMemverCost;

            // Remaining stamina after the run; for example 30 stamina and a 20 + 5 team leaves 5,
            // shown as "30 → 5".
            int costLeft = nowCost - towerTeamCost;

            Transform towerCostNode = ProjectUtil.findObj(singleObj.transform.parent, "Cost");
            towerCostNode.Find("num_cost").GetComponent<UILabel>().text = towerTeamCost.ToString();
            towerCostNode.Find("num_cost_info").GetComponent<UILabel>().text = "(" + towerOnlyTeamCost.ToString() + "+" + guildMemverCost.ToString() + ")";

            string useCostText = nowCost.ToString() + " → ";
            // Help runs can always start, even when the cost exceeds the stamina.
            bool canCostText = costLeft >= 0;
            canCostText |= phaseManager.SelectedIsTowerHelp;
            if (canCostText)
            {
                useCostText += costLeft.ToString();
            }
            else
            {
                // A negative remainder is wrapped in NGUI color markup so it renders red.
                useCostText += "[ff0000]" + costLeft.ToString() + "[-]";
            }
            goBtn.Find("UseCost").Find("num_use").GetComponent<UILabel>().text = useCostText;
            // The start button's collider is switched off and the caution and disabled overlays
            // shown whenever the run cannot be paid for.
            goBtn.GetComponent<BoxCollider>().enabled = canCostText;
            goBtn.Find("UseCost").Find("txt_caution").gameObject.SetActive(!canCostText);
            goBtn.Find("disable").gameObject.SetActive(!canCostText);
        }
    }

    /// <summary>
    /// Refreshes the multi view for the current class and deckIndex: party name, leader skill, the
    /// summed total power, each character card and each miko icon.
    /// </summary>
    void UpdateDispMulti()
    {
        // DeckMultiList is indexed first by class enum value and then by deck tab.
        UserDeckMulti deckMulti = phaseManager.DeckMultiList[(int)multiClassList[classIndex]][deckIndex];

        // デッキ名
        ProjectUtil.findObj(multiObj.transform, "txt_partyname").GetComponent<UILabel>().text = deckMulti.name;

        int leaderSkillIndex = deckMulti.leaderIndex;
        CharData charData = phaseManager.GetCharInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, leaderSkillIndex);
        if (null != charData)
        {
            deckSkillNameMulti.text = charData.leaderSkillName;
            skillWindow.SetLeaderData(charData.leaderSkillName, charData.leaderSkillText);
        };

        // Only the plain total is shown for multi decks; no formation or event bonus is applied.
        int totalPoint = 0;
        for (int i = 0; i < deckMulti.charaId.Length; i++)
        {
            charData = phaseManager.GetCharInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, i);
            if (charData == null)
            {
                continue;
            }

            totalPoint += charData.totalPoint;
        };

        totalNumText.text = totalPoint.ToString();

        int charNum = deckMulti.charaId.Length;
        int miconNum = deckMulti.mediumId.Length;
        for (int i = 0; i < charNum; i++)
        {
            CharData charInfo = phaseManager.GetCharInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, i);

            GameObject obj = cardMultiObjList[i];
            // The leader mark appears only on the deck's leader slot and only when the shown class
            // is the quest's designated leader class.
            ProjectUtil.findObj(obj.transform, "txt_leader").gameObject.SetActive(i == deckMulti.leaderIndex && classIndex == phaseManager.QuestList[phaseManager.SelectedQuestId].multiClassLeaderIndex);
            ProjectUtil.findObj(obj.transform, "Card").GetComponent<CharCardMiddle>().info = charInfo;
            ProjectUtil.findObj(obj.transform, "Cost").gameObject.SetActive(false);
            ProjectUtil.findObj(obj.transform, "mark_guest").gameObject.SetActive(false);
        };

        // Miko icons follow the characters in cardMultiObjList, so icon i uses index charNum + i.
        for (int i = 0; i < miconNum; i++)
        {
            int index = charNum + i;

            SceneBattleSelector.MikoInfo mikoinfo;

            mikoinfo = phaseManager.GetMikoInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, i);

            GameObject obj = cardMultiObjList[index];
            ProjectUtil.findObj(obj.transform, "Card").GetComponent<CharCardMiddle>().miko = mikoinfo.data;
            ProjectUtil.findObj(obj.transform, "Card").GetComponent<CharCardMiddle>().userMiko = mikoinfo.user;
            ProjectUtil.findObj(obj.transform, "Cost").gameObject.SetActive(false);
            ProjectUtil.findObj(obj.transform, "mark_guest").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Enables or disables tapping on every deck card; the animation-update panels are set to the
    /// opposite state, so they run only while taps are off.
    /// </summary>
    private void SetScrollCollisionActive(bool inActive)
    {
        foreach (GameObject cardObj in cardObjList)
        {
            cardObj.GetComponent<BoxCollider>().enabled = inActive;
        }

        foreach (GameObject cardMultiObj in cardMultiObjList)
        {
            cardMultiObj.GetComponent<BoxCollider>().enabled = inActive;
        }

        if (cardObjList != null)
        {
            foreach (GameObject cardObj in cardObjList)
            {
                if (cardObj == null)
                {
                    continue;
                }

                NGUIAnimationUpdatePanel panel = cardObj.GetComponent<NGUIAnimationUpdatePanel>();
                if (panel == null)
                {
                    continue;
                }

                panel.enabled = !inActive;
            }
        }

        if (cardMultiObjList != null)
        {
            foreach (GameObject cardMultiObj in cardMultiObjList)
            {
                if (cardMultiObj == null)
                {
                    continue;
                }

                NGUIAnimationUpdatePanel panel = cardMultiObj.GetComponent<NGUIAnimationUpdatePanel>();
                if (panel == null)
                {
                    continue;
                }

                panel.enabled = !inActive;
            }
        }
    }

    /// <summary>
    /// The parameterless override does nothing; setup happens in the overload that receives the
    /// phase manager.
    /// </summary>
    public override void Initialize()
    {

    }

    /// <summary>
    /// One-time setup; builds every card and button and creates the child windows, then leaves the
    /// panel inactive with all selection state reset.
    /// </summary>
    public void Initialize(BsPhaseManager inPhaseManager, GameObject inWindowObj, BsGUIPVPDeck inPvpDeck)
    {
        this.gameObject.SetActive(true);
        singleObj = transform.Find("Single").gameObject;
        multiObj = transform.Find("Multi").gameObject;
        cautionObj = transform.Find("deck_caution").gameObject;
        windowObj = inWindowObj;

        deckIndex = 0;

        // Each per-class table gets one entry per MATCHING_CLASS name so it can be indexed by the
        // enum's integer value.
        classBgColor = new Color[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classWindowTextureList = new string[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classWindowColor = new Color[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classButtonColor = new Color[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classIconColor = new Color[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classButtonSprite = new string[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classButtonText = new string[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        classIconSprite = new string[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
        // Fills the per-class colors, textures, sprites and labels; classes without a case keep
        // default colors and null strings.
        for (int i = 0; i < System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length; i++)
        {
            MediumData.MATCHING_CLASS class_ = (MediumData.MATCHING_CLASS)i;
            switch (class_)
            {
                case MediumData.MATCHING_CLASS.ATTACKER:
                    {
                        // パーティウィンドウ（上）の背景色(QuestListの下、参考色)
                        ColorUtility.TryParseHtmlString("#A0422D", out classBgColor[i]);
                        // パーティウィンドウ（下）背景画像
                        classWindowTextureList[i] = "Textures/BattleSelector/Multi/jobimage_atk";
                        // ジョブ選択画面の背景色
                        ColorUtility.TryParseHtmlString("#FF2F00", out classWindowColor[i]);
                        // パーティウィンドウ（上）のボタンの色(QuestListの下)とジョブ選択画面（下）のボタンの色
                        ColorUtility.TryParseHtmlString("#FF4400", out classButtonColor[i]);
                        // デッキスキル発動中の色
                        ColorUtility.TryParseHtmlString("#FF8888", out classIconColor[i]);
                        // ジョブのアイコン画像
                        classButtonSprite[i] = "jobicon_atacker";
                        // ボタン（上も下も）テキスト
                        classButtonText[i] = "アタッカー";
                        // ジョブのアイコンのスプライト
                        classIconSprite[i] = "multi_icon_atacker";
                        break;
                    }
                case MediumData.MATCHING_CLASS.TANKER:
                    {
                        // Same role as the hex values used for the attacker, given as 0 to 255
                        // color components.
                        classBgColor[i] = ProjectUtil.GetColorFromInt(45, 98, 160, 255);
                        classWindowTextureList[i] = "Textures/BattleSelector/Multi/jobimage_def";
                        ColorUtility.TryParseHtmlString("#0080FF", out classWindowColor[i]);
                        ColorUtility.TryParseHtmlString("#4181FF", out classButtonColor[i]);
                        ColorUtility.TryParseHtmlString("#88B3FF", out classIconColor[i]);
                        classButtonSprite[i] = "jobicon_defender";
                        classButtonText[i] = "ディフェンダー";
                        classIconSprite[i] = "multi_icon_defender";
                        break;
                    }
                case MediumData.MATCHING_CLASS.HEALER:
                    {
                        classBgColor[i] = ProjectUtil.GetColorFromInt(87, 160, 45, 255);
                        classWindowTextureList[i] = "Textures/BattleSelector/Multi/jobimage_hea";
                        ColorUtility.TryParseHtmlString("#09FF00", out classWindowColor[i]);
                        ColorUtility.TryParseHtmlString("#86FF41", out classButtonColor[i]);
                        ColorUtility.TryParseHtmlString("#8BFF87", out classIconColor[i]);
                        classButtonSprite[i] = "jobicon_healer";
                        classButtonText[i] = "ヒーラー";
                        classIconSprite[i] = "multi_icon_healer";
                        break;
                    }
            }
        }
        phaseManager = inPhaseManager;
        this.pvpDeck = inPvpDeck;
        // Hands this panel's skill, detail and tactical handlers to the PVP deck view so its
        // buttons act through this panel.
        if (pvpDeck != null)
        {
            pvpDeck.LeaderSkill = LeaderSkillButton;
            pvpDeck.SetDetail = SetDetail;
            pvpDeck.TacticalWindow = TacticalWindowButton;
        }

        #region Single

        // Card_Middle 読み込み
        GameObject cardPrefab = AssetUtil.InstantiateAssetBundle("Card_Middle", null);

        // コンテンツ
        scrollObj = ProjectUtil.findObj(this.transform, "DeckAll").gameObject;
        scrollPanel = scrollObj.GetComponent<UIPanel>();

        // カードパーツ
        float offsetX = baseX;
        cardObjList = new List<GameObject>();

        // Card slots are built from the first deck; UpdateDisp later reuses these objects for
        // whichever deck is shown.
        UserDeck deck = GetDeckData(deckIndex);
        for (int charCount = 0; charCount < deck.charaId.Length; charCount++)
        {
            CharData charData = GetCharInfoFromDeck(deckIndex, charCount);

            GameObject cardObj = Object.Instantiate(cardPrefab) as GameObject;
            // Added disabled; SetScrollCollisionActive turns it on only while the cards cannot be
            // tapped.
            cardObj.AddComponent<NGUIAnimationUpdatePanel>().enabled = false;

            // Each call names one child of the cloned card for ProjectUtil.destroyObj; the
            // single-deck card keeps txt_leader, txt_friend, Cost and mark_sa, which are set just
            // below.
            ProjectUtil.destroyObj(cardObj.transform, "Rebirth");
            ProjectUtil.destroyObj(cardObj.transform, "Equip");
            ProjectUtil.destroyObj(cardObj.transform, "miko_lv");
            ProjectUtil.destroyObj(cardObj.transform, "Blackover");
            ProjectUtil.destroyObj(cardObj.transform, "Touch");
            ProjectUtil.destroyObj(cardObj.transform, "Status_current");
            ProjectUtil.destroyObj(cardObj.transform, "Status_select");
            ProjectUtil.destroyObj(cardObj.transform, "Status_lock");
            ProjectUtil.destroyObj(cardObj.transform, "Scenario");
            ProjectUtil.destroyObj(cardObj.transform, "fnt_new");
            ProjectUtil.destroyObj(cardObj.transform, "num_progress");
            ProjectUtil.destroyObj(cardObj.transform, "Mark_select");
            ProjectUtil.destroyObj(cardObj.transform, "txt_tablelock");
            ProjectUtil.findObj(cardObj.transform, "txt_leader").gameObject.SetActive(charCount == deck.leaderIndex);
            ProjectUtil.findObj(cardObj.transform, "txt_friend").gameObject.SetActive(false);
            ProjectUtil.findObj(cardObj.transform, "Cost").gameObject.SetActive(false);
            ProjectUtil.findObj(cardObj.transform, "mark_sa").gameObject.SetActive(false);

            // Every deck card, single or multi, is scaled to 93 percent.
            cardObj.transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
            cardObjList.Add(cardObj);

            // Cards are named by one-based slot with three digits, so slot 0 becomes 001.
            cardObj.name = (charCount + 1).ToString("D3");
            ProjectUtil.findObj(cardObj.transform, "Card").gameObject.AddComponent<CharCardMiddle>().info = charData;
            // Tap and long press both open the character's info through the same handler.
            cardObj.AddComponent<NGUIOnClick>().add(ClickButton);
            cardObj.GetComponent<NGUIOnClick>().addLong(ClickButton);

            // The id records the slot index that ClickButton reads back.
            BsGUIButtonCommonParam commonParam = cardObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam.id = charCount;

            // Passing false keeps the local transform, so the x position set next is relative to
            // the scroll container.
            cardObj.transform.SetParent(scrollObj.transform, false);
            cardObj.transform.localPosition = new Vector3(offsetX, 0, 0);

            offsetX += diffX;
        }

        #endregion

        #region Multi

        scrollMultiObj = ProjectUtil.findObj(this.transform, "DeckAll_Multi").gameObject;
        scrollMultiPanel = scrollMultiObj.GetComponent<UIPanel>();

        // カードパーツ
        offsetX = multiBaseX;
        cardMultiObjList = new List<GameObject>();

        // Slot counts come from the first deck of the first class; UpdateDispMulti indexes
        // cardMultiObjList with each deck's own counts, so every multi deck must not exceed them.
        UserDeckMulti deckData = phaseManager.DeckMultiList[0][0];
        int charNum = deckData.charaId.Length;
        int miconNum = deckData.mediumId.Length;
        for (int charCount = 0; charCount < charNum; charCount++)
        {
            // classIndex is still 0 here, so the initial multi cards show the first class's deck.
            CharData charData = phaseManager.GetCharInfoFromDeckMulti(classIndex, deckIndex, charCount);

            GameObject cardObj = Object.Instantiate(cardPrefab) as GameObject;
            cardObj.AddComponent<NGUIAnimationUpdatePanel>().enabled = false;

            ProjectUtil.destroyObj(cardObj.transform, "Rebirth");
            ProjectUtil.destroyObj(cardObj.transform, "Equip");
            ProjectUtil.destroyObj(cardObj.transform, "miko_lv");
            ProjectUtil.destroyObj(cardObj.transform, "Blackover");
            ProjectUtil.destroyObj(cardObj.transform, "Touch");
            ProjectUtil.destroyObj(cardObj.transform, "Status_current");
            ProjectUtil.destroyObj(cardObj.transform, "Status_select");
            ProjectUtil.destroyObj(cardObj.transform, "Status_lock");
            ProjectUtil.destroyObj(cardObj.transform, "Scenario");
            ProjectUtil.destroyObj(cardObj.transform, "fnt_new");
            ProjectUtil.destroyObj(cardObj.transform, "num_progress");
            ProjectUtil.destroyObj(cardObj.transform, "Mark_select");
            ProjectUtil.destroyObj(cardObj.transform, "txt_tablelock");
            ProjectUtil.destroyObj(cardObj.transform, "mark_eventbonus");
            ProjectUtil.destroyObj(cardObj.transform, "mark_sa");
            // The leader mark starts visible only for the leader slot and only when this player is
            // the master.
            ProjectUtil.findObj(cardObj.transform, "txt_leader").gameObject.SetActive(charCount == deckData.leaderIndex && phaseManager.SelectedIsMaster);
            ProjectUtil.findObj(cardObj.transform, "txt_friend").gameObject.SetActive(false);

            cardObj.transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
            cardMultiObjList.Add(cardObj);

            cardObj.name = (charCount + 1).ToString("D3");
            ProjectUtil.findObj(cardObj.transform, "Card").gameObject.AddComponent<CharCardMiddle>().info = charData;
            cardObj.AddComponent<NGUIOnClick>().add(ClickButtonMulti);
            cardObj.GetComponent<NGUIOnClick>().addLong(ClickButtonMulti);

            BsGUIButtonCommonParam commonParam = cardObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam.id = charCount;

            cardObj.transform.SetParent(scrollMultiObj.transform, false);
            cardObj.transform.localPosition = new Vector3(offsetX, 0, 0);

            offsetX += multiDiffX;
        }

        // Miko icons are cloned from the same prefab with more parts dropped, including the power,
        // attribute and leader labels a miko card does not use.
        for (int iconCount = 0; iconCount < miconNum; iconCount++)
        {
            // Continues after the characters so icons share one index space with them in
            // cardMultiObjList.
            int index = charNum + iconCount;

            SceneBattleSelector.MikoInfo mikoinfo;

            mikoinfo = phaseManager.GetMikoInfoFromDeckMulti(classIndex, deckIndex, iconCount);

            GameObject cardObj = Object.Instantiate(cardPrefab) as GameObject;

            ProjectUtil.destroyObj(cardObj.transform, "Rebirth");
            ProjectUtil.destroyObj(cardObj.transform, "num_power");
            ProjectUtil.destroyObj(cardObj.transform, "txt_power");
            ProjectUtil.destroyObj(cardObj.transform, "Atr");
            ProjectUtil.destroyObj(cardObj.transform, "Position");
            ProjectUtil.destroyObj(cardObj.transform, "Equip");
            ProjectUtil.destroyObj(cardObj.transform, "wakeup");
            ProjectUtil.destroyObj(cardObj.transform, "skillinfo");
            ProjectUtil.destroyObj(cardObj.transform, "num_lv_max");
            ProjectUtil.destroyObj(cardObj.transform, "Blackover");
            ProjectUtil.destroyObj(cardObj.transform, "Touch");
            ProjectUtil.destroyObj(cardObj.transform, "Status_current");
            ProjectUtil.destroyObj(cardObj.transform, "Status_select");
            ProjectUtil.destroyObj(cardObj.transform, "Status_lock");
            ProjectUtil.destroyObj(cardObj.transform, "Scenario");
            ProjectUtil.destroyObj(cardObj.transform, "txt_leader");
            ProjectUtil.destroyObj(cardObj.transform, "txt_friend");
            ProjectUtil.destroyObj(cardObj.transform, "fnt_new");
            ProjectUtil.destroyObj(cardObj.transform, "num_progress");
            ProjectUtil.destroyObj(cardObj.transform, "Mark_select");
            ProjectUtil.destroyObj(cardObj.transform, "txt_tablelock");
            ProjectUtil.destroyObj(cardObj.transform, "mark_eventbonus");
            ProjectUtil.destroyObj(cardObj.transform, "mark_sa");
            ProjectUtil.destroyObj(cardObj.transform, "mark_explus");

            cardObj.transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
            cardMultiObjList.Add(cardObj);

            // Icons are prefixed with M and numbered by their overall position, so the first icon
            // after three characters is M004.
            cardObj.name = "M" + (index + 1).ToString("D3");
            ProjectUtil.findObj(cardObj.transform, "Card").gameObject.AddComponent<CharCardMiddle>().miko = mikoinfo.data;
            cardObj.AddComponent<NGUIOnClick>().add(ClickButtonMiko);
            cardObj.GetComponent<NGUIOnClick>().addLong(ClickButtonMiko);

            BsGUIButtonCommonParam commonParam = cardObj.AddComponent<BsGUIButtonCommonParam>();
            // The id is the icon's own index, not its position in cardMultiObjList, because
            // ClickButtonMiko looks up miko data by that index.
            commonParam.id = iconCount;

            cardObj.transform.SetParent(scrollMultiObj.transform, false);
            cardObj.transform.localPosition = new Vector3(offsetX, 0, 0);

            offsetX += multiDiffX;
        }

        // The prefab instance only served as a template for cloning and is removed once all cards
        // exist.
        Object.Destroy(cardPrefab);

        #endregion

        // ボタン（デッキ番号）
        tabButton = new List<NGUIToggle>();
        tabButtonObj = ProjectUtil.findObj(this.transform, "Tabbtn_Single").gameObject;
        tabButtonObj.SetActive(true);

        // Tab objects are found as Tabbtn01 to Tabbtn10; each keeps its index in its common
        // parameter for PageButton.
        for (int tabCount = 0; tabCount < 10; tabCount++)
        {
            GameObject buttonObj = tabButtonObj.transform.Find("Tabbtn" + (tabCount + 1).ToString("D2")).gameObject;
            tabButton.Add(buttonObj.AddComponent<NGUIToggle>());
            buttonObj.AddComponent<NGUIOnClick>().add(PageButton);

            BsGUIButtonCommonParam commonParam = buttonObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam.id = tabCount;

            // Only the tab matching deckIndex, which is 0 here, starts selected.
            tabButton[tabCount].set(tabCount == deckIndex);
        }

        // ボタン（デッキ番号）
        tabProveButton = new List<NGUIToggle>();
        tabProveButtonObj = ProjectUtil.findObj(this.transform, "Tabbtn_Relics").gameObject;
        tabProveButtonObj.SetActive(true);

        // Relic tabs follow the same naming, Tabbtn01 to Tabbtn07.
        for (int tabCount = 0; tabCount < 7; tabCount++)
        {
            GameObject buttonObj = tabProveButtonObj.transform.Find("Tabbtn" + (tabCount + 1).ToString("D2")).gameObject;
            tabProveButton.Add(buttonObj.AddComponent<NGUIToggle>());
            buttonObj.AddComponent<NGUIOnClick>().add(PageProveButton);

            BsGUIButtonCommonParam commonParam = buttonObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam.id = tabCount;

            tabProveButton[tabCount].set(tabCount == deckIndex);
        }

        // ボタン（デッキ番号）
        tabMultiButton = new List<NGUIToggle>();
        tabMultiButtonObj = ProjectUtil.findObj(this.transform, "Tabbtn_Multi").gameObject;
        tabMultiButtonObj.SetActive(true);

        for (int tabCount = 0; tabCount < 6; tabCount++)
        {
            // Multi tab names are built as Tabbtn0 plus the one-based index, which works only for
            // the six tabs used here.
            GameObject buttonObj = tabMultiButtonObj.transform.Find("Tabbtn0" + (tabCount + 1).ToString()).gameObject;
            tabMultiButton.Add(buttonObj.AddComponent<NGUIToggle>());
            buttonObj.AddComponent<NGUIOnClick>().add(PageMultiButton);

            BsGUIButtonCommonParam commonParam = buttonObj.AddComponent<BsGUIButtonCommonParam>();
            commonParam.id = tabCount;

            tabMultiButton[tabCount].set(tabCount == deckIndex);
        }

        // ボタン（クラス）
        classButton = new List<NGUIToggle>();

        // The left, center and right buttons get ids 0, 1 and 2, the classIndex each selects, and
        // all start unselected.
        GameObject classButtonObj = ProjectUtil.findObj(this.transform, "btn_Left").gameObject;
        classButton.Add(classButtonObj.AddComponent<NGUIToggle>());
        classButtonObj.SetActive(true);
        classButtonObj.AddComponent<NGUIOnClick>().add(ClassButton);

        BsGUIButtonCommonParam commonParam2 = classButtonObj.AddComponent<BsGUIButtonCommonParam>();
        commonParam2.id = 0;

        classButton[0].set(false);

        classButtonObj = ProjectUtil.findObj(this.transform, "btn_Center").gameObject;
        classButton.Add(classButtonObj.AddComponent<NGUIToggle>());
        classButtonObj.SetActive(true);
        classButtonObj.AddComponent<NGUIOnClick>().add(ClassButton);

        commonParam2 = classButtonObj.AddComponent<BsGUIButtonCommonParam>();
        commonParam2.id = 1;

        classButton[1].set(false);

        classButtonObj = ProjectUtil.findObj(this.transform, "btn_Right").gameObject;
        classButton.Add(classButtonObj.AddComponent<NGUIToggle>());
        classButtonObj.SetActive(true);
        classButtonObj.AddComponent<NGUIOnClick>().add(ClassButton);

        commonParam2 = classButtonObj.AddComponent<BsGUIButtonCommonParam>();
        commonParam2.id = 2;

        classButton[2].set(false);

        currentMark = ProjectUtil.findObj(this.transform, "mark_current");

        {
            // Job-selection popup buttons map the same way, loop index 0, 1, 2 to Btn_Left,
            // Btn_Center, Btn_Right.
            classWindow = ProjectUtil.findObj(inWindowObj.transform, "Window_JobSelect").GetComponent<Animation>();
            GameObject buttonAllObj = classWindow.transform.Find("All").gameObject;
            classWindowButton = new UIButton[System.Enum.GetNames(typeof(MediumData.MATCHING_CLASS)).Length];
            for (int i = 0; i < classWindowButton.Length; i++)
            {
                string className = "Btn_Left";
                switch (i)
                {
                    case 0:
                        className = "Btn_Left";
                        break;
                    case 1:
                        className = "Btn_Center";
                        break;
                    case 2:
                        className = "Btn_Right";
                        break;
                }
                classWindowButton[i] = buttonAllObj.transform.Find(className).GetComponent<UIButton>();
                UITexture tex = classWindowButton[i].transform.Find("job_tex").GetComponent<UITexture>();
                // Each job texture gets its own material instance so the three buttons do not
                // share one.
                tex.material = new Material(Shader.Find("SRB/CardKira"));
                // The texture stays empty until ProjectUpdate sees the class textures loaded.
                CharUtil.setTex(tex, null);
                classWindowButton[i].gameObject.AddComponent<NGUIOnClick>().add(ClassButtonFirst);
                BsGUIButtonCommonParam commonParam = classWindowButton[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
                commonParam.id = i;
            }
            // The popup's matching button hides the popup and then opens the job-free window via
            // JobFreeButton.
            classWindowJobFreeButton = buttonAllObj.transform.Find("Btn_matching").GetComponent<UIButton>();
            classWindowJobFreeButton.gameObject.AddComponent<NGUIOnClick>().add(JobFreeButtonFirst);
        }

        GameObject deckSkillIconObj = singleObj.transform.Find("leaderskill_base").gameObject;
        deckSkillName = deckSkillIconObj.transform.Find("txt_leaderskill").GetComponent<UILabel>();

        friendSkillName = singleObj.transform.Find("friendskill_base").Find("txt_friend_skill").GetComponent<UILabel>();

        deckSkillIconObj = ProjectUtil.findObj(this.transform, "Multi").Find("leaderskill_base").gameObject;
        deckSkillNameMulti = deckSkillIconObj.transform.Find("txt_leaderskill").GetComponent<UILabel>();

        GameObject cgObj;
        GameObject ctObj;

        cgObj = ProjectUtil.findObj(this.transform, "CurrentDeck_Status_single").gameObject;
        ctObj = ProjectUtil.findObj(cgObj.transform, "num_total").gameObject;
        totalNumSingleText = ctObj.transform.GetComponent<UILabel>();

        cgObj = ProjectUtil.findObj(this.transform, "CurrentDeck_Status").gameObject;
        ctObj = cgObj.transform.Find("num_total").gameObject;
        totalNumText = ctObj.transform.GetComponent<UILabel>();

        // 出撃
        GameObject goObj = this.transform.Find("Btn_charange").gameObject;
        // The start button is wired through the NGUI event delegate rather than NGUIOnClick, so
        // ClickButtonGo takes no argument.
        EventDelegate.Add(goObj.GetComponent<UIButton>().onClick, ClickButtonGo);
        goBtn = goObj.transform;

        // Both layouts have a party button and both set the deck-edit jump target.
        PartyBtnObj = ProjectUtil.findObj(this.singleObj.transform, "Btn_party").gameObject;
        PartyBtnObj.AddComponent<NGUIOnClick>().add(HeroSpritButton);
        PartyBtnMultiObj = ProjectUtil.findObj(this.multiObj.transform, "Btn_party").gameObject;
        PartyBtnMultiObj.AddComponent<NGUIOnClick>().add(HeroSpritButton);

        multiBg = ProjectUtil.findObj(this.transform, "bg_multi").GetComponent<UISprite>();

        // オプション
        ProjectUtil.findObj(this.transform, "Btn_option").gameObject.AddComponent<NGUIOnClick>().add(OptionButton);
        // Each child window is created and initialized once, then hidden without animation.
        optionWindow = ProjectUtil.findObj(windowObj.transform, "Window_Battleoption").gameObject.AddComponent<BsGUIOptionWindow>();
        optionWindow.Initialize();
        optionWindow.SetActive(false, false);

        // スキル
        this.transform.Find("Single").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(LeaderSkillButton);
        // Both info buttons open the same skill window; UpdateDisp and UpdateDispMulti keep its
        // leader text current.
        this.transform.Find("Multi").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(LeaderSkillButton);
        skillWindow = windowObj.transform.Find("Window_SkillInfo").gameObject.AddComponent<BsGUISkillWindow>();
        skillWindow.Initialize();
        skillWindow.SetActive(false, false);

        multiSAOn = ProjectUtil.findObj(this.transform, "btn_soularts_optison_on").gameObject.AddComponent<NGUIToggle>();
        multiSAOff = ProjectUtil.findObj(this.transform, "btn_soularts_optison_off").gameObject.AddComponent<NGUIToggle>();
        multiSAOn.gameObject.AddComponent<NGUIOnClick>().add(MultiSAButton);
        multiSAOff.gameObject.AddComponent<NGUIOnClick>().add(MultiSAButton);
        // The check flag tells MultiSA which option the tapped button stands for.
        BsGUIButtonCommonParam param = multiSAOn.gameObject.AddComponent<BsGUIButtonCommonParam>();
        param.check = true;
        param = multiSAOff.gameObject.AddComponent<BsGUIButtonCommonParam>();
        param.check = false;



        jobFreeButtonObj = ProjectUtil.findObj(this.transform, "Btn_matching").gameObject;
        jobFreeButtonObj.AddComponent<NGUIOnClick>().add(JobFreeButton);
        jobFreeWindow = ProjectUtil.findObj(windowObj.transform, "Window_Jobfree").gameObject.AddComponent<BsGUIJobFreeWindow>();
        jobFreeWindow.Initialize(phaseManager, this);
        jobFreeWindow.SetActive(false, false);

        // Card_Icon 読み込み
        GameObject cardIconObj = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform);
        // The friend icon is placed under the CardIcon node; its info starts null and is filled
        // per quest.
        cardIconObj.transform.localScale = Vector3.one;
        cardIconObj.transform.localPosition = Vector3.zero;
        ProjectUtil.destroyObj(cardIconObj.transform, "fnt_get");
        ProjectUtil.destroyObj(cardIconObj.transform, "gacha_info");

        cardIconObj.name = "Card_Icon";
        cardIconObj.transform.SetParent(ProjectUtil.findObj(this.transform, "CardIcon"), false);

        GameObject cardIconObjInner = cardIconObj.transform.Find("Card").gameObject;
        friendCharIcon = cardIconObjInner.AddComponent<CharCardIcon>();
        friendCharIcon.info = null;

        // Tapping the icon opens the friend, or with a guest the deck's own slot-4 member, in the
        // hero info scene.
        cardIconObj.AddComponent<NGUIOnClick>().add(ClickButtonFriend);
        cardIconObj.GetComponent<NGUIOnClick>().addLong(ClickButtonFriend);

        Transform tacticalNode = ProjectUtil.findObj(this.transform, "PositionInfo_Single");
        tacticalText = tacticalNode.Find("txt_positonname").GetComponent<UILabel>();
        tacticalLevel = tacticalNode.Find("Lv_base").Find("txt_positionlv").GetComponent<UILabel>();

        // The formation level badge starts hidden; UpdateDisp decides later whether to show it.
        tacticalLevel.transform.parent.gameObject.SetActive(false);
        // Which child windows exist depends on the category at setup time: PVP gets only the
        // tactical window, TOWER and guild raid get neither, guild multi gets only the filter
        // button, and the rest get filter and tactical windows.
        switch (phaseManager.SelectedCategory)
        {
            case BsConstans.QUEST_CATEGORY.PVP:
                {
                    tacticalWindow = ProjectUtil.findObj(windowObj.transform, "Window_positoninfo").gameObject.AddComponent<BsGUITacticalWindow>();
                    tacticalWindow.Initialize(phaseManager);
                    tacticalWindow.SetActive(false, false);
                    break;
                }

            case BsConstans.QUEST_CATEGORY.TOWER:
                {

                    break;
                }
            default:
                {
                    // コスト限定デッキ構築条件
                    if (phaseManager.IsGuildRaid)
                    {

                    }
                    else
                    {
                        // フィルタ
                        filterButtonObj = ProjectUtil.findObj(this.transform, "Btn_filter").gameObject;
                        filterButtonObj.AddComponent<NGUIOnClick>().add(FilterButton);
                        if (phaseManager.IsGuildMulti)
                        {
                        }
                        else
                        {
                            filterWindow = ProjectUtil.findObj(windowObj.transform, "Window_MatchingFilter").gameObject.AddComponent<BsGUIFilterWindow>();
                            filterWindow.Initialize(SetFilterButton);
                            filterWindow.SetActive(false, false);

                            // 隊列情報
                            ProjectUtil.findObj(this.transform, "PositionInfo_Single").Find("btn_info").gameObject.AddComponent<NGUIOnClick>().add(TacticalWindowButton);
                            tacticalWindow = ProjectUtil.findObj(windowObj.transform, "Window_positoninfo").gameObject.AddComponent<BsGUITacticalWindow>();
                            tacticalWindow.Initialize(phaseManager);
                            tacticalWindow.SetActive(false, false);
                        }
                    }
                    break;
                }
        }

        // The panel stays hidden until SetActive(true); SetActive returns early when the state
        // does not change, so this starting state matters.
        base.gameObject.SetActive(false);
        // Set through the property so the PVP deck view also starts out of detail mode.
        IsDetail = false;
        multiClassList = null;
        classIndex = 0;

        // アニメーション用
        anim = this.GetComponent<Animation>();
        isOutAnim = false;

        jumpScene = BsConstans.JUMP_SCENE.NONE;

        charParam.Clear();
        charTacticalParam.Clear();

        dummyCharDataList.Clear();

        isWaitLoad = false;
        isCheck = false;
    }

    /// <summary>
    /// Set by SetActiveMulti after it requests the class textures; ProjectUpdate polls until all
    /// have loaded.
    /// </summary>
    bool isWaitLoad;

    /// <summary>
    /// Per-frame work: apply loaded class textures, finish the out-animation, update every child
    /// window, drop detail mode once no info scene is active, and act on the relic confirmation
    /// dialog.
    /// </summary>
    public void ProjectUpdate()
    {
        if (isWaitLoad)
        {
            // Every texture of the quest's classes must be loaded before any is applied, so the
            // three buttons update together.
            bool isLoaded = true;
            for (int i = 0; i < multiClassList.Count; i++)
            {
                int class_ = (int)multiClassList[i];
                if (!AssetUtil.CheckAssetBundleLoaded(classWindowTextureList[class_]))
                {
                    isLoaded = false;
                    break;
                }
            }
            if (isLoaded)
            {
                for (int i = 0; i < multiClassList.Count; i++)
                {
                    int class_ = (int)multiClassList[i];
                    // The button is chosen by list position and the texture by class value,
                    // matching how SetActiveMulti set them up.
                    GameObject texObj = classWindowButton[i].transform.Find("job_tex").gameObject;
                    Object assetObj = AssetUtil.GetAssetBundle(classWindowTextureList[class_]);
                    CharUtil.setTex(texObj.transform.GetComponent<UITexture>(), assetObj);
                }
                isWaitLoad = false;
            }
        }

        // アウトアニメーション対応
        if (isOutAnim && !anim.isPlaying)
        {
            // Once the out-animation has finished the panel is really deactivated; while no
            // animation plays the cards are made tappable again.
            SetActive(false, false);
            isOutAnim = false;
        }
        else if (!anim.isPlaying)
        {
            SetScrollCollisionActive(true);
        }

        // オプションウィンドウ更新
        if (optionWindow != null)
        {
            optionWindow.ProjectUpdate();
        }

        if (skillWindow != null)
        {
            skillWindow.ProjectUpdate();
        }

        if (filterWindow != null)
        {
            filterWindow.ProjectUpdate();
        }

        if (tacticalWindow != null)
        {
            tacticalWindow.ProjectUpdate();
        }

        if (jobFreeWindow != null)
        {
            jobFreeWindow.ProjectUpdate();
        }

        // Detail mode ends as soon as neither the hero nor the miko info scene is active, so
        // returning from either scene reopens the panel to taps.
        if (IsDetail && !SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)) && !SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
        {
            IsDetail = false;
        }

        // Set by ClickButtonGo for PROVE quests; YES starts the battle with the current deck, NO
        // only clears the wait.
        if (isCheck)
        {
            if (CmnWindow.GetInstance().BtnYES)
            {
                phaseManager.FinishAllPhase(deckIndex, null);
            }
            else if (CmnWindow.GetInstance().BtnNO)
            {
                isCheck = false;
            }
        }
    }

    /// <summary>
    /// Starts the battle in a way that depends on the quest: PVP always uses deck 0, PROVE asks for
    /// confirmation first, solo multi opens the job-free window, multi passes the chosen class, and
    /// all others pass the selected deck.
    /// </summary>
    public void ClickButtonGo()
    {
        if (IsDetail)
        {
            return;
        }

        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            phaseManager.FinishAllPhase(0, null);
        }
        else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
        {
            // The relic quest is shown a yes/no warning; the battle starts only after
            // ProjectUpdate sees YES.
            string msg = "";
            msg += "このクエストは1日1度だけ挑戦できます\n";
            msg += "戦闘が開始するとやり直しはできません\n\n";
            msg += "選択パーティに間違いはありませんか？";
            CmnWindow.GetInstance().SetWindowContents(true,
                                                        "※プレイにあたっての注意",
                                                        msg,
                                                        CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO,
                                                        true);

            isCheck = true;
        }
        else if (phaseManager.SelectedIsSingleMulti)
        {
            jobFreeWindow.SetActive(true, true);
        }
        else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
        {
            phaseManager.FinishAllPhase(deckIndex, null, multiClassList[classIndex]);
        }
        else
        {
            phaseManager.FinishAllPhase(deckIndex, null);
        }
        SoundManager.Play("srb_se_decide");
    }

    /// <summary>
    /// Selects a single-play deck tab; re-tapping the current tab does nothing, so no sound or
    /// redraw.
    /// </summary>
    public void PageButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        int befDeckIndex = deckIndex;
        deckIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if( befDeckIndex == deckIndex )
        {
            return;
        }
        // Tower quests keep their own saved deck index separate from the normal one.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
        {
            DataManager.CurrentDeckTower = deckIndex;
        }
        else
        {
            DataManager.CurrentDeck = deckIndex;
        }

        PageButtonDisp();
        SoundManager.Play("srb_se_click");
    }

    /// <summary>
    /// Marks only the selected tab and redraws the single view.
    /// </summary>
    void PageButtonDisp()
    {
        int num = 10;
        for (int tabCount = 0; tabCount < num; tabCount++)
        {
            tabButton[tabCount].set(tabCount == deckIndex);
        }
        UpdateDisp();
    }

    public void PageProveButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        int befDeckIndex = deckIndex;
        deckIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if( befDeckIndex == deckIndex )
        {
            return;
        }
        // Relic quests remember their deck in their own saved slot.
        DataManager.CurrentDeckRelics = deckIndex;

        PageProveButtonDisp();
        SoundManager.Play("srb_se_click");
    }

    void PageProveButtonDisp()
    {
        int num = 7;
        for (int tabCount = 0; tabCount < num; tabCount++)
        {
            tabProveButton[tabCount].set(tabCount == deckIndex);
        }
        UpdateDisp();
    }

    public void PageMultiButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        int befDeckIndex = deckIndex;
        deckIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if( befDeckIndex == deckIndex )
        {
            return;
        }
        // The multi deck choice is saved once for all classes.
        DataManager.CurrentDeckMulti = deckIndex;

        PageMultiButtonDisp();
        SoundManager.Play("srb_se_click");
    }

    void PageMultiButtonDisp()
    {
        int num = 6;
        for (int tabCount = 0; tabCount < num; tabCount++)
        {
            tabMultiButton[tabCount].set(tabCount == deckIndex);
        }
        UpdateDispMulti();
    }

    /// <summary>
    /// Choosing a class in the popup closes it with its out-animation and applies the class without
    /// the same-class check of ClassButton.
    /// </summary>
    public void ClassButtonFirst(GameObject obj)
    {
        classWindow.Play("multi_jobsel_out");
        SoundManager.Play("srb_se_click");
        classIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        ClassChange();
    }
    public void JobFreeButtonFirst(GameObject obj)
    {
        classWindow.Play("multi_jobsel_out");
        JobFreeButton(obj);
    }
    /// <summary>
    /// Class bar handler; re-tapping the current class returns before any sound or redraw.
    /// </summary>
    public void ClassButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        int befClassIndex = classIndex;
        classIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if( befClassIndex == classIndex )
        {
            return;
        }

        SoundManager.Play("srb_se_click");
        ClassChange();
    }

    /// <summary>
    /// Applies classIndex: selects its button, moves the marker, recolors the background, saves the
    /// class, relabels the multi tabs, shows the leader skill only for the leader class, and
    /// redraws.
    /// </summary>
    public void ClassChange()
    {
        int num = 3;
        for (int i = 0; i < num; i++)
        {
            classButton[i].set(i == classIndex);
        }

        Vector3 pos = currentMark.localPosition;
        // The marker steps 125 units down per class: 105 for index 0, -20 for 1, -145 for 2.
        pos.y = (105f + classIndex * -125f);
        currentMark.localPosition = pos;

        multiBg.color = classBgColor[(int)multiClassList[classIndex]];

        // Saves the class enum value, which SetActiveMulti maps back to a list position.
        DataManager.CurrentDeckJob = (int)multiClassList[classIndex];
        for (int i = 0; i < tabMultiButton.Count; i++)
        {
            UserDeckMulti deck = phaseManager.DeckMultiList[(int)multiClassList[classIndex]][i];
            if (deck != null)
            {
                UILabel label = ProjectUtil.findObj(tabMultiButton[i].transform, "num_party").GetComponent<UILabel>();
                // Tab labels show at most the first three characters of the deck name, so a name
                // like Alpha shows as Alp.
                if (deck.name.Length >= 3)
                {
                    label.text = deck.name.Substring(0, 3);
                }
                else
                {
                    label.text = deck.name;
                }
            }
        }

        // リーダースキル初期化
        bool leaderActive = classIndex == phaseManager.QuestList[phaseManager.SelectedQuestId].multiClassLeaderIndex;
        // The leader skill panel and its info button appear only when the selected class is the
        // quest's leader class.
        multiObj.transform.Find("leaderskill_base").gameObject.SetActive(leaderActive);
        multiObj.transform.Find("btn_info").gameObject.SetActive(leaderActive);

        UpdateDispMulti();
    }

    // タップイベント
    public void ClickButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        if (phaseManager.IsEndSceneRequest)
        {
            return;
        }

        int charIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if (charIndex < 0)
        {
            return;
        }

        CharData charData;
        int index = charIndex;
        // With a guest, slot 4 opens the guest instead of the deck's own member.
        if (guestChar != null && index == 4)
        {
            charData = guestChar;
        }
        else
        {
            charData = GetCharInfoFromDeck(deckIndex, index);
        }
        if (charData == null)
        {
            return;
        }

        SceneHeroInfoParam param = new SceneHeroInfoParam();
        param.infoData = charData;
        param.isView = true;
        SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);
        // Blocks further taps until ProjectUpdate sees the info scene closed.
        IsDetail = true;

        SoundManager.Play("srb_se_click");
    }

    // フレンドアイコンを押したとき
    public void ClickButtonFriend(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        if (phaseManager.IsEndSceneRequest)
        {
            return;
        }

        // フレンド指定有りのみ、詳細見れる
        CharData charData;
        // A guest quest shows the deck's own slot-4 member here; otherwise the selected friend's
        // data is shown.
        if (guestChar != null)
        {
            // ゲスト使用時
            charData = GetCharInfoFromDeck(deckIndex, 4);
        }
        else
        {
            charData = phaseManager.GetselectedFriendInfo().charData;
        }
        if (charData == null)
        {
            return;
        }

        SceneHeroInfoParam param = new SceneHeroInfoParam();
        param.infoData = charData;
        param.isView = true;

        SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);
        IsDetail = true;


        SoundManager.Play("srb_se_click");
    }

    public void ClickButtonMulti(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        if (phaseManager.IsEndSceneRequest)
        {
            return;
        }
        // The two info scenes are kept exclusive, so a character tap is ignored while a miko info
        // scene is active, and ClickButtonMiko does the reverse.
        if (SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo)))
        {
            return;
        }

        int charIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if (charIndex < 0)
        {
            return;
        }

        CharData charData = phaseManager.GetCharInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, charIndex);
        if (charData == null)
        {
            return;
        }

        SceneHeroInfoParam param = new SceneHeroInfoParam();
        param.infoData = charData;
        param.isView = true;

        SceneManager.GetInstance().ActiveScene(typeof(SceneHeroInfo), param);
        IsDetail = true;

        SoundManager.Play("srb_se_click");
    }

    public void ClickButtonMiko(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }

        if (phaseManager.IsEndSceneRequest)
        {
            return;
        }
        if (SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)))
        {
            return;
        }

        int charIndex = obj.GetComponent<BsGUIButtonCommonParam>().id;
        if (charIndex < 0)
        {
            return;
        }

        SceneBattleSelector.MikoInfo mikoind = phaseManager.GetMikoInfoFromDeckMulti((int)multiClassList[classIndex], deckIndex, charIndex);
        // The miko entry is looked up by the icon's own index from the current class and deck.
        if (mikoind == null)
        {
            return;
        }

        SceneMikoInfoParam param = new SceneMikoInfoParam();
        param.userData = mikoind.user;
        param.infoData = mikoind.data;
        param.isView = true;

        SceneManager.GetInstance().ActiveScene(typeof(SceneMikoInfo), param);
        IsDetail = true;

        SoundManager.Play("srb_se_click");
    }

    public void FilterButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        // The filter window is told whether the player is the master before it opens.
        filterWindow.IsFilter = phaseManager.SelectedIsMaster;
        filterWindow.SetActive(true, true);

        SoundManager.Play("srb_se_click");
    }

    public void JobFreeButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        jobFreeWindow.SetActive(true, true);
        SoundManager.Play("srb_se_click");
    }

    public void HeroSpritButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        // Multi quests jump to the multi deck editor, every other category to the single one.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
        {
            jumpScene = BsConstans.JUMP_SCENE.HERO_SPIRIT_M_DECK;
        }
        else
        {
            jumpScene = BsConstans.JUMP_SCENE.HERO_SPIRIT_S_DECK;
        }
        SoundManager.Play("srb_se_click");
    }

    public void OptionButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        optionWindow.SetActive(true, true);

        SoundManager.Play("srb_se_click");
    }

    public void LeaderSkillButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        skillWindow.SetActive(true, true);

        SoundManager.Play("srb_se_click");
    }

    public void TacticalWindowButton(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        // The current guest, or null, is passed so the window can account for a guest member.
        tacticalWindow.SetData(guestChar);
        tacticalWindow.SetActive(true, true);

        SoundManager.Play("srb_se_click");
    }

    public void MultiSAButton(GameObject obj)
    {
        // Tap handler; MultiSA is also called directly by SetActiveMulti, which restores the state
        // without a click sound.
        MultiSA(obj);
        SoundManager.Play("srb_se_click");
    }

    public void MultiSA(GameObject obj)
    {
        if (IsDetail)
        {
            return;
        }
        bool isTrue = obj.GetComponent<BsGUIButtonCommonParam>().check;
        // The two buttons act as a pair, exactly one selected.
        multiSAOn.set(isTrue);
        multiSAOff.set(!isTrue);
        // The saved option is the inverse of the on button, so choosing on clears the skip flag;
        // the option data is saved at once.
        DataManager.GetOptionData().battleOption.skipSoulArtsAuthMulti = !isTrue;
        DataManager.SaveOptionData();
    }


    /// <summary>
    /// Callback from the filter window; the button shows on when a password is set or when
    /// filtering is on for a master.
    /// </summary>
    public void SetFilterButton(bool isFilter, bool isPass)
    {
        bool isOn = isPass;
        isOn |= isFilter && phaseManager.SelectedIsMaster;
        filterButtonObj.transform.Find("txt_on").gameObject.SetActive(isOn);
        filterButtonObj.transform.Find("txt_off").gameObject.SetActive(!isOn);
        UISprite bg = filterButtonObj.transform.Find("Background").GetComponent<UISprite>();
        bg.spriteName = isOn ? "selcmn_filter_act" : "selcmn_filter_nor";
    }

    // アクティブ
    private void SetActiveSingle(bool isActive)
    {
        // Shows the single layout, closes open skill, tactical and option windows, and turns on
        // the standard parts; on activation it also loads the saved deck and sets the
        // category-specific parts before redrawing.
        singleObj.SetActive(true);
        multiObj.SetActive(false);
        cautionObj.SetActive(false);

        if (null != skillWindow && skillWindow.isActiveAndEnabled)
        {
            skillWindow.SetActive(false, false);
        }

        if (tacticalWindow != null && tacticalWindow.isActiveAndEnabled)
        {
            tacticalWindow.SetActive(false, false);
        }

        if (null != optionWindow && optionWindow.isActiveAndEnabled)
        {
            optionWindow.SetActive(false, false);
        }

        skillWindow.SetDispFriend(true);

        singleObj.transform.Find("friendskill_base").gameObject.SetActive(true);
        singleObj.transform.Find("leaderskill_base").gameObject.SetActive(true);
        singleObj.transform.Find("btn_info").gameObject.SetActive(true);
        singleObj.transform.Find("Tabbtn_Single").gameObject.SetActive(true);
        singleObj.transform.Find("CurrentDeck_Status_single").gameObject.SetActive(true);
        singleObj.transform.Find("SubInfo").gameObject.SetActive(true);
        singleObj.transform.Find("PositionInfo_Single").gameObject.SetActive(true);
        singleObj.transform.Find("Btn_option").gameObject.SetActive(true);
        singleObj.transform.Find("base").gameObject.SetActive(true);
        singleObj.transform.Find("DeckAll").gameObject.SetActive(true);

        // Recomputed on every call so the dummy-deck state always matches the currently selected
        // quest.
        isDummyDeck = phaseManager.QuestList.ContainsKey(phaseManager.SelectedQuestId) && phaseManager.QuestList[phaseManager.SelectedQuestId].IsDummyDeck();

        for (int i = 0; i < tabButton.Count; i++)
        {
            if (null != GetDeckData(i))
            {
                UILabel label = ProjectUtil.findObj(tabButton[i].transform, "num_party").GetComponent<UILabel>();
                // Dummy decks show blank tab labels; real decks show up to three characters of
                // their name.
                if( isDummyDeck )
                {
                    label.text = string.Empty;
                }
                else if (GetDeckData(i).name.Length >= 3)
                {
                    label.text = GetDeckData(i).name.Substring(0, 3);
                }
                else
                {
                    label.text = GetDeckData(i).name;
                }
            };
        }

        // Everything below runs only when the panel is being shown, not when it is being hidden.
        if (isActive)
        {
            System.DateTime now = TimeManager.Now;

            // The saved deck index is chosen per category: tower and relic quests have their own,
            // others use the common one.
            deckIndex = DataManager.CurrentDeck;
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
            {
                deckIndex = DataManager.CurrentDeckTower;
            }
            else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
            {
                deckIndex = DataManager.CurrentDeckRelics;
            }

            // The guest is cleared first so it is set again only for guest quests.
            guestChar = null;
            // PVP has a single fixed deck, so tabs, party name, status, options and skill parts
            // are hidden.
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
            {
                tabButtonObj.SetActive(false);
                tabProveButtonObj.SetActive(false);
                skillWindow.SetDispFriend(false);

                // パーティ選択はない
                ProjectUtil.findObj(singleObj.transform, "Partyname").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "SubInfo").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "CurrentDeck_Status_single").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "Btn_option").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "friendskill_base").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "leaderskill_base").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "btn_info").gameObject.SetActive(false);
                PartyBtnObj.transform.Find("disable").gameObject.SetActive(false);
            }
            else if (phaseManager.QuestList[phaseManager.SelectedQuestId].IsGuest())
            {
                // ゲストなら仲間たちの情報からではなく、ゲストの情報から入れる
                int guestCharId = phaseManager.QuestList[phaseManager.SelectedQuestId].guestCharIdList[phaseManager.SelectedFriendIndex];

                // ダミーデータ用を生成する
                UserCharaData userChara = CloneMstManager.GetInstance().GetDummyChara(guestCharId);
                // The guest is built from the quest's guest list, using the selected friend index,
                // as a dummy character.
                CharBaseData baseData = ItemUtil.GetItemModel(userChara.charaId) as CharBaseData;
                guestChar = new CharData(baseData, userChara, DataManager.mCityParam);

                // Guest quests keep the deck tabs for the category, normal or relic, and never
                // show the dummy-deck caution.
                tabButtonObj.SetActive(phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.PROVE);
                tabProveButtonObj.SetActive(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE);
                ProjectUtil.findObj(singleObj.transform, "Partyname").gameObject.SetActive(true);
                cautionObj.SetActive(false);
                PartyBtnObj.transform.Find("disable").gameObject.SetActive(false);
                singleObj.transform.Find("SubInfo").Find("num_cost").gameObject.SetActive(false);
            }
            else
            {
                if (phaseManager.GetselectedFriendInfo() != null)
                {
                    friendCharIcon.transform.parent.gameObject.SetActive(true);

                    // フレンドのアイコン
                    friendCharIcon.info = phaseManager.GetselectedFriendInfo().charData;

                    // Computes the friend's own bonus with the same case split UpdateDisp applies
                    // to members, for the badge on the friend icon.
                    int addRatio = 0;
                    if (phaseManager.SelectedIsBossChallenge && !isDummyDeck)
                    {
                        addRatio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusBuffRatio(phaseManager.GetselectedFriendInfo().charData.id, phaseManager.GetselectedFriendInfo().charData.userData.promoteNum);
                    }
                    else
                    {
                        if (DataManager.GetEventData().eventType == EventData.Type.CHALLENGE)
                        {
                            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT ||
                                phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.SUB ||
                                phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.CHAR)
                            {
                                if (!isDummyDeck)
                                {
                                    addRatio = DataManager.GetAllEventData().GetEventChallengeManager().getMasterData().GetBonusPointRatio(phaseManager.GetselectedFriendInfo().charData.id);
                                }
                            }
                        }
                        else
                        {
                            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.EVENT)
                            {
                                if (!isDummyDeck)
                                {
                                    addRatio = DataManager.GetEventData().getBonusRatio(phaseManager.GetselectedFriendInfo().charData.id, now);
                                }
                            }
                        }
                    }
                    ProjectUtil.findObj(friendCharIcon.transform.parent, "mark_eventbonus").gameObject.SetActive(addRatio > 0);

                    // The multiplier text is written even at 0, giving 1, but the badge is hidden
                    // in that case.
                    string numBonusString = ((100 + addRatio) * 0.01f).ToString() + "倍";
                    ProjectUtil.findObj(friendCharIcon.transform.parent, "mark_eventbonus").Find("num_bonus").GetComponent<UILabel>().text = numBonusString;

                    if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
                    {
                        UserCharaData userData = phaseManager.GetselectedFriendInfo().charData.userData;
                        // The friend's tower cost is stored for UpdateDisp and shown beside the
                        // friend unless this is a help run.
                        guildMemverCost = DataManager.getGuildBasicManager().getGuildTowerConfig().getTowerCharaCost(userData, true);

                        singleObj.transform.Find("SubInfo").Find("num_cost").gameObject.SetActive(!phaseManager.SelectedIsTowerHelp);
                        singleObj.transform.Find("SubInfo").Find("num_cost").GetComponent<UILabel>().text = guildMemverCost.ToString();
                    }
                    else
                    {
                        singleObj.transform.Find("SubInfo").Find("num_cost").gameObject.SetActive(false);
                    }
                }
                else
                {
                    friendCharIcon.transform.parent.gameObject.SetActive(false);
                    singleObj.transform.Find("SubInfo").Find("num_cost").gameObject.SetActive(false);
                    guildMemverCost = 0;
                }

                // Dummy decks hide the tabs and party name, show the caution and disable the party
                // edit button.
                tabButtonObj.SetActive(!isDummyDeck && phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.PROVE);
                tabProveButtonObj.SetActive(phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE);
                ProjectUtil.findObj(singleObj.transform, "Partyname").gameObject.SetActive(!isDummyDeck && phaseManager.SelectedCategory != BsConstans.QUEST_CATEGORY.PROVE);
                cautionObj.SetActive(isDummyDeck);
                PartyBtnObj.transform.Find("disable").gameObject.SetActive(isDummyDeck);
            }

            // コスト
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.TOWER)
            {
                // The available stamina comes from the player's own guild tower record and is
                // compared with the team cost in UpdateDisp.
                nowCost = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower.guildStamina;
                ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform.parent, "Cost").gameObject.SetActive(!phaseManager.SelectedIsTowerHelp);
                // Help runs show the zero-cost marker in place of the stamina cost.
                if (phaseManager.SelectedIsTowerHelp)
                {
                    goBtn.Find("UseCost").gameObject.SetActive(false);
                    goBtn.Find("Cost0").gameObject.SetActive(true);
                }
                else
                {
                    goBtn.Find("UseCost").gameObject.SetActive(true);
                    goBtn.Find("Cost0").gameObject.SetActive(false);
                }


                Transform node_info = ProjectUtil.findObj(singleObj.transform.parent, "CostInfo");
                node_info.gameObject.SetActive(true);
                GuildTowerUpParam upParam = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(phaseManager.SelectedHierarchy);
                GuildTowerUpParam.Ratio towerUpParam = upParam.facilityModClearBonus + upParam.roundTable;
                Color color = new Color(0.8984375f, 0.99609375f, 0f);
                // Bonus ratios are per mille, so a value of 125 is shown as HP＋12.5% and tinted; 0
                // shows 0.0% in white.
                node_info.Find("num_hpup").GetComponent<UILabel>().text = "HP＋" + (towerUpParam.hp / 10f).ToString("f1") + "%";
                node_info.Find("num_hpup").GetComponent<UILabel>().color = towerUpParam.hp > 0 ? color : Color.white;
                node_info.Find("num_atkup").GetComponent<UILabel>().text = "物攻＋" + (towerUpParam.physicsAttack / 10f).ToString("f1") + "%";
                node_info.Find("num_atkup").GetComponent<UILabel>().color = towerUpParam.physicsAttack > 0 ? color : Color.white;
                node_info.Find("num_guardup").GetComponent<UILabel>().text = "物防＋" + (towerUpParam.physicsDefence / 10f).ToString("f1") + "%";
                node_info.Find("num_guardup").GetComponent<UILabel>().color = towerUpParam.physicsDefence > 0 ? color : Color.white;
                node_info.Find("num_m_atkup").GetComponent<UILabel>().text = "魔攻＋" + (towerUpParam.magicAttack / 10f).ToString("f1") + "%";
                node_info.Find("num_m_atkup").GetComponent<UILabel>().color = towerUpParam.magicAttack > 0 ? color : Color.white;
                node_info.Find("num_m_guardup").GetComponent<UILabel>().text = "魔防＋" + (towerUpParam.magicDefence / 10f).ToString("f1") + "%";
                node_info.Find("num_m_guardup").GetComponent<UILabel>().color = towerUpParam.magicDefence > 0 ? color : Color.white;
            }
            else if (phaseManager.IsGuildRaid)
            {
                ProjectUtil.findObj(singleObj.transform, "PositionInfo_Single").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform.parent, "Cost").gameObject.SetActive(false);
                goBtn.Find("UseCost").gameObject.SetActive(false);
                goBtn.Find("Cost0").gameObject.SetActive(false);
                Transform node_info = ProjectUtil.findObj(singleObj.transform.parent, "CostInfo");
                node_info.gameObject.SetActive(true);
                // Guild raid shows the same bonus panel with hierarchy 0 and hides all cost parts.
                GuildTowerUpParam upParam = DataManager.getGuildBasicManager().caclJoinGuildTowerUpParam(0);
                GuildTowerUpParam.Ratio towerUpParam = upParam.facilityModClearBonus + upParam.roundTable;
                Color color = new Color(0.8984375f, 0.99609375f, 0f);
                node_info.Find("num_hpup").GetComponent<UILabel>().text = "HP＋" + (towerUpParam.hp / 10f).ToString("f1") + "%";
                node_info.Find("num_hpup").GetComponent<UILabel>().color = towerUpParam.hp > 0 ? color : Color.white;
                node_info.Find("num_atkup").GetComponent<UILabel>().text = "物攻＋" + (towerUpParam.physicsAttack / 10f).ToString("f1") + "%";
                node_info.Find("num_atkup").GetComponent<UILabel>().color = towerUpParam.physicsAttack > 0 ? color : Color.white;
                node_info.Find("num_guardup").GetComponent<UILabel>().text = "物防＋" + (towerUpParam.physicsDefence / 10f).ToString("f1") + "%";
                node_info.Find("num_guardup").GetComponent<UILabel>().color = towerUpParam.physicsDefence > 0 ? color : Color.white;
                node_info.Find("num_m_atkup").GetComponent<UILabel>().text = "魔攻＋" + (towerUpParam.magicAttack / 10f).ToString("f1") + "%";
                node_info.Find("num_m_atkup").GetComponent<UILabel>().color = towerUpParam.magicAttack > 0 ? color : Color.white;
                node_info.Find("num_m_guardup").GetComponent<UILabel>().text = "魔防＋" + (towerUpParam.magicDefence / 10f).ToString("f1") + "%";
                node_info.Find("num_m_guardup").GetComponent<UILabel>().color = towerUpParam.magicDefence > 0 ? color : Color.white;
            }
            else if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
            {
                ProjectUtil.findObj(singleObj.transform, "PositionInfo_Single").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform, "CostInfo").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform.parent, "Cost").gameObject.SetActive(false);
            }
            else
            {
                ProjectUtil.findObj(singleObj.transform, "PositionInfo_Single").gameObject.SetActive(true);
                ProjectUtil.findObj(singleObj.transform, "CostInfo").gameObject.SetActive(false);
                goBtn.Find("UseCost").gameObject.SetActive(false);
                goBtn.Find("Cost0").gameObject.SetActive(false);
                ProjectUtil.findObj(singleObj.transform.parent, "Cost").gameObject.SetActive(false);
                // When formations do not count, the formation name and its info button give way to
                // a caution label.
                if (!IsActiveTacticalWindow)
                {
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("btn_info").gameObject.SetActive(false);
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("txt_positonname").gameObject.SetActive(false);
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("txt_caution").gameObject.SetActive(true);
                }
                else
                {
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("btn_info").gameObject.SetActive(true);
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("txt_positonname").gameObject.SetActive(true);
                    ProjectUtil.findObj(singleObj.transform.parent, "PositionInfo_Single").Find("txt_caution").gameObject.SetActive(false);
                }
            }


            // The category picks which tab row is refreshed; both end in UpdateDisp.
            if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PROVE)
            {
                PageProveButtonDisp();
            }
            else
            {
                PageButtonDisp();
            }

            // A boost quest shows an item use count of 1 on the start button.
            if (phaseManager.SelectedIsUseBoost)
            {
                goBtn.Find("UseItem").gameObject.SetActive(true);
                string numBonusString = "1";
                goBtn.Find("UseItem").Find("num_use").GetComponent<UILabel>().text = numBonusString;
            }
            else
            {
                goBtn.Find("UseItem").gameObject.SetActive(false);
            }
        }
        // 移動シーンによって文言に変化あり
        goBtn.Find("txt_charange").gameObject.SetActive(true);
        // Always reset to the single-play caption, also when hiding, because SetActiveMulti
        // switches to the multi caption only when showing.
        goBtn.Find("txt_charange_multi").gameObject.SetActive(false);
        // PVP hands its deck with the leader and soul-arts members to the PVP view; this runs on
        // hide as well as show.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            UserDeckPvp deckData = phaseManager.DeckPvpList[0];
            pvpDeck.SetUserDeck(deckData,
                                GetCharInfoFromDeck(0, deckData.leaderIndex),
                                GetCharInfoFromDeck(0, deckData.soulartsCharaIndex));
        }
    }

    /// <summary>
    /// Shows the multi layout, closes open skill, filter and job-free windows, sets quest title and
    /// icons, and on activation sets up the class buttons and popup, starts texture loading,
    /// restores the class and deck and redraws.
    /// </summary>
    private void SetActiveMulti(bool isActive)
    {
        singleObj.SetActive(false);
        multiObj.SetActive(true);
        cautionObj.SetActive(false);

        // The tower cost line has no place in multi play and is always hidden.
        ProjectUtil.findObj(singleObj.transform.parent, "Cost").gameObject.SetActive(false);

        if (null != skillWindow && skillWindow.isActiveAndEnabled)
        {
            skillWindow.SetActive(false, false);
        }

        if (filterWindow != null && filterWindow.isActiveAndEnabled)
        {
            filterWindow.SetActive(false, false);
        }

        if (jobFreeWindow != null && jobFreeWindow.isActiveAndEnabled)
        {
            jobFreeWindow.SetActive(false, false);
        }

        skillWindow.SetDispFriend(false);

        multiObj.transform.Find("CurrentDeck_Status").gameObject.SetActive(true);
        multiObj.transform.Find("Tabbtn_Multi").gameObject.SetActive(true);
        multiObj.transform.Find("bg_multi").gameObject.SetActive(true);
        multiObj.transform.Find("DeckAll_Multi").gameObject.SetActive(true);

        PartyBtnMultiObj.transform.Find("disable").gameObject.SetActive(false);

        UISprite mularInfoSprite = multiObj.transform.Find("info_multi").GetComponent<UISprite>();
        // The info sprite reflects the play mode: solo, recruiting as master, or joining.
        if (phaseManager.SelectedIsSingleMulti)
        {
            mularInfoSprite.spriteName = "multi_info_solo";
        }
        else if (phaseManager.SelectedIsMaster)
        {
            mularInfoSprite.spriteName = "multi_info_recruit";
        }
        else
        {
            mularInfoSprite.spriteName = "multi_info_join";
        }

        // マルチ
        Transform node = multiObj.transform.Find("questtitle");
        node.Find("txt_title").GetComponent<UILabel>().text = questData.questName;
        string attrSpriteName = string.Empty;
        // Each quest attribute maps to its icon sprite; NONE and any unlisted value leave no
        // sprite.
        switch (questData.questAttribute)
        {
            case BsConstans.QUEST_ATTRIBUTE.SOL:
                attrSpriteName = "icon_atr_r";
                break;
            case BsConstans.QUEST_ATTRIBUTE.LUNA:
                attrSpriteName = "icon_atr_b";
                break;
            case BsConstans.QUEST_ATTRIBUTE.TERA:
                attrSpriteName = "icon_atr_g";
                break;
            case BsConstans.QUEST_ATTRIBUTE.LUNA_SOL:
                attrSpriteName = "icon_atr_br";
                break;
            case BsConstans.QUEST_ATTRIBUTE.SOL_TERA:
                attrSpriteName = "icon_atr_rg";
                break;
            case BsConstans.QUEST_ATTRIBUTE.TERA_LUNA:
                attrSpriteName = "icon_atr_gb";
                break;
            case BsConstans.QUEST_ATTRIBUTE.ALL:
                attrSpriteName = "icon_atr_all";
                break;
            case BsConstans.QUEST_ATTRIBUTE.NONE:
                attrSpriteName = string.Empty;
                break;
        }
        node.Find("icon_atr").GetComponent<UISprite>().spriteName = attrSpriteName;


        // クラス選択解放
        multiObj.transform.Find("btn_Right").gameObject.SetActive(true);
        multiObj.transform.Find("btn_Center").gameObject.SetActive(true);
        multiObj.transform.Find("btn_Left").gameObject.SetActive(true);

        // フィルタはあるときだけ
        if (filterButtonObj != null)
        {
            filterButtonObj.SetActive(true);
            // The filter is disabled, with its overlay shown, for guild multi and solo multi.
            bool enableFilter = !phaseManager.IsGuildMulti && !phaseManager.SelectedIsSingleMulti;
            filterButtonObj.GetComponent<BoxCollider>().enabled = enableFilter;
            filterButtonObj.transform.Find("disable").gameObject.SetActive(!enableFilter);
        }

        // Job-free selection is off for solo multi, both on the bar and in the popup.
        jobFreeButtonObj.transform.GetComponent<UIButton>().isEnabled = !phaseManager.SelectedIsSingleMulti;
        classWindowJobFreeButton.gameObject.SetActive(!phaseManager.SelectedIsSingleMulti);

        if (isActive)
        {
            // デッキ選択
            deckIndex = DataManager.CurrentDeckMulti;

            multiClassList = questData.multiClassList;

            // 強制的に主力になるジョブのアイコン

            int leaderClass = (int)multiClassList[phaseManager.QuestList[phaseManager.SelectedQuestId].multiClassLeaderIndex];
            // The leader class icon uses the quest's leader position in its class list.
            node.Find("jobicon_leader").GetComponent<UISprite>().spriteName = classButtonSprite[leaderClass];
            // One pass per offered class: sets the class bar button's colors, icon and label, then
            // the popup button's icon, color and requested texture.
            for (int i = 0; i < multiClassList.Count; i++)
            {
                GameObject buttonObj = classButton[i].gameObject;
                int class_ = (int)multiClassList[i];

                // ジョブ選択を考慮して、上のjobボタンの設定をしてみる
                UIButton button = classButton[i].GetComponent<UIButton>();
                button.defaultColor = classButtonColor[class_];
                button.pressed = classButtonColor[class_];

                // The old toggle is destroyed and a fresh one added after the button colors
                // change; Unity removes the old component at the end of the frame.
                GameObject.Destroy(classButton[i]);
                classButton[i] = buttonObj.AddComponent<NGUIToggle>();

                UISprite sprite = ProjectUtil.findObj(classButton[i].transform, "jobicon").GetComponent<UISprite>();
                sprite.spriteName = classButtonSprite[class_];

                UILabel label = ProjectUtil.findObj(classButton[i].transform, "txt_job").GetComponent<UILabel>();
                label.text = classButtonText[class_];

                // ジョブ選択を考慮して、下のジョブ選択画面の設定をしてみる
                sprite = ProjectUtil.findObj(classWindowButton[i].transform, "icon_job").GetComponent<UISprite>();
                sprite.spriteName = classButtonSprite[class_];

                buttonObj = classWindowButton[i].transform.Find("job_tex").gameObject;
                buttonObj.transform.GetComponent<UITexture>().mainTexture = null;

                // Textures load asynchronously; the texture is cleared now and ProjectUpdate
                // applies it once every class has loaded.
                AssetUtil.LoadAssetBundle(classWindowTextureList[class_], AssetManager.OWNER.SceneBattleSelector);

                UISprite colorSprite = classWindowButton[i].transform.Find("color").GetComponent<UISprite>();
                colorSprite.color = classWindowColor[class_];
            }
            isWaitLoad = true;

            // Restores the last chosen class. The saved class is looked up in multiClassList; a
            // class not in the list falls back to the first position.
            classIndex = Mathf.Max(0, multiClassList.IndexOf((MediumData.MATCHING_CLASS)DataManager.CurrentDeckJob));
            ClassChange();
            // The job popup opens with its in-animation only when the owner has requested it.
            if (isClassWindow)
            {
                classWindow.gameObject.SetActive(true);
                classWindow.Play("multi_jobsel_in");
            }

            if (filterButtonObj != null)
            {
                MatchingFilterData data = DataManager.GetOptionData().matchingFilter;
                SetFilterButton(data.isFilter, data.isPassword);
            }

            // 移動シーンによって文言に変化あり
            goBtn.Find("txt_charange").gameObject.SetActive(false);
            goBtn.Find("txt_charange_multi").gameObject.SetActive(true);

            // Assigned again before the tab refresh, which reads the list through UpdateDispMulti.
            multiClassList = questData.multiClassList;
            PageMultiButtonDisp();

            // Restores the soul-arts option from saved data; the skip flag being set selects the
            // off button.
            NGUIToggle onoff = DataManager.GetOptionData().battleOption.skipSoulArtsAuthMulti ? multiSAOff : multiSAOn;
            MultiSA(onoff.gameObject);
        }
        else
        {
            // On hide, all three class buttons are left unselected.
            int num = 3;
            for (int i = 0; i < num; i++)
            {
                classButton[i].set(false);
            }
        }
    }
    /// <summary>
    /// Set from outside through IsClassWindow.
    /// </summary>
    private bool isClassWindow = false;

    /// <summary>
    /// Dummy character shown in slot 4 for guest quests, or null; set only by SetActiveSingle and
    /// read by the display and click code.
    /// </summary>
    private CharData guestChar = null;
    /// <summary>
    /// Shows or hides the panel; a call that would not change the active state returns at once, so
    /// the mode setup below runs once per change.
    /// </summary>
    public void SetActive(bool isActive, bool isAnim = true)
    {
        if (this.gameObject.activeSelf == isActive)
        {
            return;
        }

        isAnim = false;
        
        if (isAnim)
        {
            if (isActive)
            {
                this.gameObject.SetActive(true);
                anim.Play("Sq_Deck_in");
                SetScrollCollisionActive(false);
                this.isOutAnim = false;
            }
            else
            {
                anim.Play("Sq_Deck_out");
                SetScrollCollisionActive(false);
                this.isOutAnim = true;
            }
        }
        else
        {
            base.gameObject.SetActive(isActive);
        }
        // Any pending relic confirmation is dropped whenever the panel changes state.
        isCheck = false;

        // MULTI quests use the multi layout; every other category, PVP included, uses the single
        // one.
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.MULTI)
        {
            SetActiveMulti(isActive);
        }
        else
        {
            SetActiveSingle(isActive);
        }
        // Showing clears the jump target; hiding also closes the job popup.
        if (isActive)
        {
            jumpScene = BsConstans.JUMP_SCENE.NONE;
        }
        else
        {
            classWindow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Dummy-deck quests ignore the index and build a new deck from the quest's dummy deck id on
    /// every call; otherwise the phase manager's deck at that index is returned.
    /// </summary>
    private UserDeck GetDeckData(int inIndex)
    {
        UserDeck deckData = null;

        if (phaseManager.QuestList.ContainsKey(phaseManager.SelectedQuestId) && phaseManager.QuestList[phaseManager.SelectedQuestId].IsDummyDeck())
        {
            int dummyDeckId = phaseManager.QuestList[phaseManager.SelectedQuestId].dummyDeckId;
            ProtocolMstDummyDeck dummyDeck = CloneMstManager.GetInstance().GetDummyDeck(dummyDeckId);
            deckData = new UserDeck(dummyDeck);
        } else {
            deckData = phaseManager.GetDeckData(inIndex);
        }
        return deckData;
    }

    /** デッキからパラメーターを取得 */
    public CharData GetCharInfoFromDeck(int inDeckIndex, int inCharIndex)	
    {
        // Resolves one slot: PVP uses the PVP deck and ignores the deck index, dummy decks use
        // cached dummy characters, everything else asks the phase manager.
        CharData charData = null;

        // PVPの場合
        if (phaseManager.SelectedCategory == BsConstans.QUEST_CATEGORY.PVP)
        {
            charData = phaseManager.GetCharInfoFromDeckPVP(inCharIndex);
        }
        else if (phaseManager.QuestList.ContainsKey(phaseManager.SelectedQuestId) && phaseManager.QuestList[phaseManager.SelectedQuestId].IsDummyDeck())
        {
            int defaultCharId = GetDeckData(inDeckIndex).charaId[inCharIndex];

            UserCharaData userChara = CloneMstManager.GetInstance().GetDummyChara(defaultCharId);

            // Each dummy character is built once per id and then reused, so two slots with the
            // same id share one CharData.
            if (!dummyCharDataList.ContainsKey(userChara.charaId))
            {
                CharBaseData baseData = ItemUtil.GetItemModel(userChara.charaId) as CharBaseData;
                dummyCharDataList.Add(userChara.charaId, new CharData(baseData, userChara, DataManager.mCityParam));
            }

            charData = dummyCharDataList[userChara.charaId];
        }
        else
        {
            charData = phaseManager.GetCharInfoFromDeck(inDeckIndex, inCharIndex);
        }

        return charData;
    }

    /// <summary>
    /// Back key handling: closes the first open window in the order skill, tactical, option,
    /// filter, job-free, animated, and returns true only if one was closed.
    /// </summary>
    public bool CheckBackKey()
    {
        bool isResult = false;
        if (skillWindow != null && skillWindow.isActiveAndEnabled)
        {
            // 固有スキル
            isResult = true;
            skillWindow.SetActive(false, true);
        }
        else if (tacticalWindow != null && tacticalWindow.isActiveAndEnabled)
        {
            // 戦術隊列
            isResult = true;
            tacticalWindow.SetActive(false, true);
        }
        else if (optionWindow != null && optionWindow.isActiveAndEnabled)
        {
            // オプション
            isResult = true;
            optionWindow.SetActive(false, true);
        }
        else if (filterWindow != null && filterWindow.isActiveAndEnabled)
        {
            isResult = true;
            filterWindow.SetActive(false, true);
        }
        else if (jobFreeWindow != null && jobFreeWindow.isActiveAndEnabled)
        {
            isResult = true;
            jobFreeWindow.SetActive(false, true);
        }

        return isResult;
    }

    /// <summary>
    /// True while waiting for the answer to the relic quest confirmation shown by ClickButtonGo.
    /// </summary>
    private bool isCheck;
}
