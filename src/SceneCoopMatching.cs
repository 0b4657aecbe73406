/*
 * Runs a three-player cooperative matching lobby as a state machine that advances once per frame.
 * It loads assets, logs in to the matching server, negotiates positions and readiness in a room,
 * agrees on the start, and then hands off to the battle scene or backs out on an error. Each
 * Update first refreshes the room roster from MatchingManager into deckList and liveList and drops
 * the data of players who left. It then runs the current STEP and ticks the data manager, models,
 * motions and effects. A player advertises a claimed class position as position plus one through
 * MatchingManager's selection info, while player details and ready flags travel through
 * MultiDataManager. Dest and NextScene read the final STEP to decide what is torn down and which
 * scene follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneCoopMatching : AbstractScene {
    /// <summary>
    /// Sizes every per-player array here and in the param class, and is the count that must be
    /// present and ready before the start.
    /// </summary>
    public const int USER_NUM = 3;
    /// <summary>
    /// Minimum number of characters a deck must resolve to; CreateMyDeck returns null below this.
    /// </summary>
    public const int CHAR_NUM_BY_USER = 2;
    /// <summary>
    /// Minimum number of mediums a deck must resolve to; CreateMyDeck returns null below this.
    /// </summary>
    public const int MEDIUM_NUM_BY_USER = 2;

    /// <summary>
    /// Seconds a player may wait in the room once readiness is allowed before being sent as ready
    /// automatically.
    /// </summary>
    public const float READY_WAIT = 30.0f;
    public const int NVS_USER_MAX = 3;

    GameObject mScene;
    /// <summary>
    /// Steps run in declared order; any failure jumps to ERROR, which waits for the dialog's OK and
    /// then ends the scene.
    /// </summary>
    private enum STEP : int {
        LOAD = 0,
        LOGIN,
        LOGIN_WAIT,
        ROOM,
        START_WAIT,
        START,
        ERROR
    }
    
    STEP    mStep;
    /// <summary>
    /// Class for each of the three positions, indexed by position; LOAD overwrites it with the
    /// quest's list when a param is present, so it may contain repeated classes.
    /// </summary>
    MediumData.MATCHING_CLASS[] multiClassList = {
        MediumData.MATCHING_CLASS.ATTACKER,
        MediumData.MATCHING_CLASS.TANKER,
        MediumData.MATCHING_CLASS.HEALER
    };
    
    /// <summary>
    /// Built in LOAD_WAIT's handoff to ROOM and resent on every roster growth; stays null until
    /// then.
    /// </summary>
    CharBattleEditDatas myDeck = null;
    MediumData.MATCHING_CLASS myClass;
    /// <summary>
    /// Claimed position index, or -1 until the first roster growth in ROOM assigns one.
    /// </summary>
    int myPosition;
    MultiDataManager.MultiUserOption myOption = new MultiDataManager.MultiUserOption();
    
    /// <summary>
    /// Filled by MatchingManager.GetSelInfo: each user's advertised position plus one, with 0
    /// meaning none advertised.
    /// </summary>
    int[] deckList = new int[USER_NUM];
    int userNum;
    /// <summary>
    /// Filled alongside deckList: a negative entry marks an empty slot; LOGIN resets all entries to
    /// -1.
    /// </summary>
    short[] liveList = new short[USER_NUM];
    /// <summary>
    /// One-shot guards: sendDeckOnce limits the duplicate-position check and guild post to the
    /// first send, and sendAgree and sendDecide keep Agree and Decide from being sent every frame.
    /// </summary>
    bool reqSendDeck, sendDeckOnce, sendAgree, sendDecide;
    
    /// <summary>
    /// Countdowns in seconds, decremented by Time.deltaTime and clamped at zero.
    /// </summary>
    float loginWait, reqSendDeckWait, readyWait;
    
    MatchingGUIManager    matchingGUIManager = null;
    MultiDataManager      multiDataManager = null;
    MultiChatGUIManager   chatGUIManager = null;
    
    /// <summary>
    /// Starts the asset loads that STEP.LOAD polls for, and keeps the screen awake until Dest
    /// restores the setting.
    /// </summary>
    public override void Initialize() {
        mScene = GameObject.Find(GetType().ToString());
        mStep = STEP.LOAD;
        myOption = new MultiDataManager.MultiUserOption();
        EffectManager.GetInstance().Initialize();
        AssetUtil.LoadAssetBundleAll("MultiMatching", GetType());
        AssetUtil.LoadAssetBundle("CardAll/Card_Middle", GetType());
        AssetUtil.LoadAssetBundle("Common/GUI/UserTitle", GetType());
        AssetUtil.LoadAssetBundle("CharBattle/Other/DummyChar", GetType());
        EffectManager.ReqLoadEffect("Ef_info_hero_warp");
        SceneCharBattle.ReqPreloadAsset(90);
        AssetUtil.LoadSound("se_cb_gui", GetType());
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    
    public override void Update() {
        // After the scene has ended, reactivating its root object clears the end flag and restarts
        // from LOAD on the next frame.
        if (IsEnd() == true) {
            if (mScene.activeSelf) {
                IsEnd(false);
                mStep = STEP.LOAD;
            }
            return;
        }
        
        SceneCoopMatchingParam param = mSceneParam as SceneCoopMatchingParam;
        
        float delta = Time.deltaTime;
        // Button states are sampled once per frame so every step below sees the same press.
        bool  isOK = false, isNG = false;
        if (matchingGUIManager != null) {
            matchingGUIManager.ProjectUpdate(delta);
            isOK = matchingGUIManager.IsButtonOK;
            isNG = matchingGUIManager.IsButtonNG;
        }
        
        // Count from the previous frame, kept so ROOM can tell that someone joined (userNum >
        // checkUserNum) after the refresh below.
        int  checkUserNum = userNum;
        bool isAllSameMaster = false;
        
        if (MatchingManager.IsMatching() && multiDataManager != null) {
            // Roster refresh only runs in ROOM and START_WAIT; earlier steps have no room, and
            // later ones no longer need it.
            if (mStep == STEP.ROOM || mStep == STEP.START_WAIT) {
                multiDataManager.RecvData();
                
                // Snapshots of last frame's roster, so slots that just became empty can be matched
                // to the position they held.
                int[] prevDeckList = new int[USER_NUM];
                short[] prevLiveList = new short[USER_NUM];
                deckList.CopyTo(prevDeckList, 0);
                liveList.CopyTo(prevLiveList, 0);
                
                MatchingManager.GetSelInfo(deckList, liveList);
                
                userNum = 0;
                int sameMasterCount = 0;
                for (int i = 0; i < USER_NUM; ++i) {
                    // A slot that was live last frame and is negative now belongs to a player who
                    // left.
                    if (liveList[i] < 0) {
                        if (prevLiveList[i] >= 0) {
                            bool sameDeck = false;
                            // The departed player's position is only cleared if no other slot
                            // advertised the same value last frame. Example: prevDeckList {2,2,1}
                            // with slot 0 leaving keeps position 1, because slot 1 also claimed
                            // value 2.
                            for (int j = 0; j < USER_NUM; ++j) {
                                if (j == i) {
                                    continue;
                                }
                                if (prevDeckList[j] == prevDeckList[i]) {
                                    sameDeck = true;
                                }
                            }
                            if (!sameDeck) {
                                int index = prevDeckList[i] - 1;
                                multiDataManager.RemoveMultiUserData(index);
                                matchingGUIManager.SetPlayerInfo(index, null, new MultiDataManager.MultiUserData(), false);
                            }
                            // Zeroing the departed entry keeps later departed slots in this loop
                            // from counting it as a sharer of their position.
                            prevDeckList[i] = 0;
                        }
                    } else {
                        // Counts present users; presence is liveList >= 0 even if no position is
                        // advertised yet.
                        ++userNum;
                        if (deckList[i] > 0) {
                            int index = deckList[i] - 1;
                            if (multiDataManager.CheckExistMultiUserData(index)) {
                                MultiDataManager.MultiUserOption option = multiDataManager.GetMultiUserOption(index);
                                // Counts present users whose received options have consumeStamina
                                // false. Users without an advertised position or without received
                                // data are not counted, so they keep the totals unequal.
                                if (option.consumeStamina == false) {
                                    ++sameMasterCount;
                                }
                            }
                        }
                    }
                }
                
                // True when no counted present user consumes stamina. This also holds when userNum
                // is 0, since 0 equals 0.
                if (userNum == sameMasterCount) {
                    isAllSameMaster = true;
                }
            }
        } 
        
        switch (mStep) {
        case STEP.LOAD:
            // Waits for every bundle requested by Initialize under this scene's type before
            // building the GUI.
            if (!AssetUtil.IsLoadingAssetBundle(GetType())) {
                SoundManager.LoadCueSheet("se_cb_gui");
                ModelManager.GetInstance().Initialize();
                MotionManager.GetInstance().Initialize();
                GameObject obj = AssetUtil.InstantiateAssetBundle("GUI_MultiMatching");
                matchingGUIManager = obj.AddComponent<MatchingGUIManager>();
                
                obj = AssetUtil.InstantiateAssetBundle("GUI_ChatWindow");
                // Detaches the chat window from any parent so it is a root object; the data
                // manager is attached to the same object.
                obj.transform.parent = null;
                chatGUIManager = obj.AddComponent<MultiChatGUIManager>();
                
                multiDataManager = chatGUIManager.gameObject.AddComponent<MultiDataManager>();
                // The data manager gets the matching GUI so received player info can be shown.
                multiDataManager.Initialize(matchingGUIManager);
                
                int leaderIndex = 0;
                if (param != null) {
                    // Array.CopyTo throws unless the quest's list has at most three entries; the
                    // leader index is passed to the GUI alongside it.
                    param.questData.multiClassList.CopyTo(multiClassList, 0);
                    leaderIndex = param.questData.multiClassLeaderIndex;
                }
                chatGUIManager.Initialize(multiClassList);
                matchingGUIManager.Initialize(multiClassList, leaderIndex);
                
                // The GUI bundles can be unloaded once instantiated; the true flag is passed on
                // each call.
                AssetUtil.UnloadAssetBundle("MultiMatching/GUI/GUI_MultiMatching", GetType(), true);
                AssetUtil.UnloadAssetBundle("MultiMatching/GUI/GUI_ChatWindow", GetType(), true);
                AssetUtil.UnloadAssetBundle("CardAll/Card_Middle", GetType(), true);
                
                // Guild matching hides the normal chat window in favour of the guild chat GUI, and
                // clears the filter and password flags so LOGIN uses the guild password path
                // instead.
                if (param != null && param.isGuildMulti) {
                    chatGUIManager.gameObject.SetActive(false);
                    GuildChatManager.GetInstance().InitializeGUI(10, true, true);
                    param.isFilter = false;
                    param.isPassword = false;
                }
                
                mStep = STEP.LOGIN;
            }
            break;
        
        case STEP.LOGIN:
            // If the matching server isn't ready, login is not tried and the flow goes straight to
            // ERROR.
            if (MatchingManager.IsReady()) {
                short type       = 2; // マルチでパーティ参戦
                int   questId    = 0;
                short[] jobList  = new short[USER_NUM];
                short wantToBeLeader = 0;
                int[] totalpoint = new int[USER_NUM];
                int   filter     = 0;
                // -1 is passed when no password applies; filter 0 is passed when no filter
                // applies.
                int   passWord   = -1;
                if (param != null) {
                    questId    = param.questData.questId;
                    
                    // The cancel button is available while waiting for a match.
                    matchingGUIManager.ButtonNGEnabled = true;
                    if (param.isMaster) {
                        type         = 0; // マルチを作って待つ
                        if (param.isFilter) {
                            filter = param.filterNum;
                        }
                        
                        if (param.isFilter || param.isPassword || param.isGuildMulti) {
                            // The filter button lets the room creator lift the filter through
                            // ClickButtonFilter.
                            EventDelegate.Add(matchingGUIManager.FilterButton.onClick, ClickButtonFilter);
                            matchingGUIManager.FilterButtonEnabled = true;
                            matchingGUIManager.FilterText.text = string.Empty;
                            if (param.isGuildMulti) {
                                matchingGUIManager.FilterText.text += "ギルドでマルチ";
                            } else {
                                if (param.isFilter) {
                                    // Example: filterNum 5000 with a password of 42 shows the
                                    // filter text, a slash, then the password padded to four
                                    // digits as 0042.
                                    matchingGUIManager.FilterText.text += "英霊力:" + param.filterNum.ToString() + "以上";
                                    if (param.isPassword) {
                                        matchingGUIManager.FilterText.text += "/";
                                    }
                                }
                                if (param.isPassword) {
                                    matchingGUIManager.FilterText.text += "パスワード:" + param.passwordNum.ToString("D4");
                                }
                            }
                        }
                    } else {
                        type = 1;
                        
                        // A joiner with a password gets the label shown but the button hidden, so
                        // only the creator can lift the filter.
                        if (param.isPassword) {
                            matchingGUIManager.FilterButtonEnabled = true;
                            matchingGUIManager.FilterButton.gameObject.SetActive(false);
                            matchingGUIManager.FilterText.text = "パスワード:" + param.passwordNum.ToString("D4");
                        }
                    }
                    
                    // The wanted class is the enum value of the chosen position's class, or -1
                    // when none was chosen; LOGIN_WAIT then reads the class back from GetMyJob.
                    if (param.playerClassIndex >= 0) {
                        wantToBeLeader = (short)multiClassList[param.playerClassIndex];
                    } else {
                        wantToBeLeader = -1;
                    }
                    
                    // One total per position: each entry sums the deck this player assigned to
                    // that position's class.
                    for (int i = 0; i < totalpoint.Length; ++i) {
                        totalpoint[i] = CalcTotalPoint(i);
                    }
                    
                    if (param.isPassword) {
                        passWord = param.passwordNum;
                    }
                    
                    // The guard keeps jobList at zero for any index beyond multiClassList, which
                    // has exactly three entries.
                    for (int i = 0; i < jobList.Length; ++i) {
                        if (i < multiClassList.Length) {
                            jobList[i] = (short)multiClassList[i];
                        }
                    }
                    if (param.isGuildMulti) {
                        // For guild matching, the password becomes the guild's public id with bit
                        // 30 set, so members of one guild share a password.
                        if (DataManager.getGuildBasicManager().getMyGuildUserData().isJoinGuild) {
                            passWord = DataManager.getGuildBasicManager().getMyGuildUserData().guildPublicId;
                            
                            passWord |= 0x40000000;
                        } else {
                            CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "ギルドに所属していないため\nギルドマッチングに失敗しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                            mStep = STEP.ERROR;
                            // This break leaves the switch, so SetMatchParam and Login are
                            // skipped.
                            break;
                        }
                    }
                    
                    // Stamina consumption follows room ownership; other clients read this option
                    // to compute isAllSameMaster and CheckReadyEnable.
                    myOption.consumeStamina = param.isMaster;
                    myOption.skipSoulArtsAuth = param.skipSoulArtsAuthMulti;
                } else {
                }
                MatchingManager.SetMatchParam(type, questId, (short)USER_NUM, jobList, wantToBeLeader, totalpoint, filter, passWord);
                // Selection 0 advertises no position until ROOM assigns one.
                MatchingManager.SetSelInfo(0);
                // friendId must parse as an unsigned integer, otherwise uint.Parse throws.
                MatchingManager.Login(uint.Parse(DataManager.GetUserData().friendId));
                
                myPosition = -1;
                userNum = 0;
                // Resets the roster so the first refresh sees every slot as previously empty and
                // triggers no departures.
                for (int i = 0; i < USER_NUM; ++i) {
                    deckList[i] = 0;
                    liveList[i] = -1;
                }
                reqSendDeck = false;
                sendDeckOnce = false;
                sendAgree   = false;
                sendDecide = false;
                reqSendDeckWait = 0.1f;
                loginWait = 0.1f;
                mStep = STEP.LOGIN_WAIT;
            } else {
                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングサーバーと接続していません。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                mStep = STEP.ERROR;
            }
            break;
        
        case STEP.LOGIN_WAIT:
            if (MatchingManager.IsMatching()) {
                // A 0.1 s delay after the match is detected before the room is entered.
                loginWait = Mathf.Max(0.0f, loginWait - delta);
                if (loginWait <= 0.0f) {
                    readyWait = READY_WAIT;
                    matchingGUIManager.ButtonNGEnabled = true;
                    // Resolves a position the server picked: the first class in multiClassList
                    // equal to the assigned job becomes playerClassIndex.
                    if (param != null && param.playerClassIndex < 0) {
                        short job = MatchingManager.GetMyJob();
                        for (int i = 0; i < multiClassList.Length; ++i) {
                            if (job == (short)multiClassList[i]) {
                                param.playerClassIndex = i;
                                break;
                            }
                        }
                    }
                    // The deck depends on playerClassIndex, so it must be built after the
                    // resolution above.
                    myDeck = CreateMyDeck();
                    if (myDeck == null) {
                        CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "このパーティ編成ではプレイできません。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                        mStep = STEP.ERROR;
                        break;
                    }
                    mStep = STEP.ROOM;
                }
            } else if (MatchingManager.IsSearching() || MatchingManager.IsLogin()) {
                if (isNG) {
                    MatchingManager.Logout();
                    CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "退出しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                    mStep = STEP.ERROR;
                }
            } else {
                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングに失敗しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                mStep = STEP.ERROR;
            }
            break;
        
        case STEP.ROOM:
            if (MatchingManager.IsMatching()) {
                if (isAllSameMaster) {
                    // パーティを抜けられて残っているのがマルチ募集中だった場合
                    MatchingManager.Logout();
                    CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "パーティが解散しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                    mStep = STEP.ERROR;
                    break;
                }
                
                // Someone joined since last frame, including this player's own first appearance,
                // so the player info is (re)sent to reach newcomers.
                if (userNum > checkUserNum) {
                    if (myPosition == -1) {
                        if (param != null) {
                            // Without a param, the class is taken from the player's matching
                            // index.
                            myClass = multiClassList[param.playerClassIndex];
                        } else {
                            myClass = multiClassList[MatchingManager.GetMyIdx()];
                        }
                        int lastIndex = 0;
                        // Finds the first position with myClass whose value (position + 1) no
                        // other user has advertised. Example: list {X,Y,X}, class X, deckList
                        // {1,0,0}: index 0 is taken, the search resumes at 1, finds 2, and 3 is
                        // free, so the position is 2.
                        do {
                            lastIndex = System.Array.IndexOf(multiClassList, myClass, lastIndex);
                            if (lastIndex >= 0) {
                                int within = System.Array.IndexOf(deckList, lastIndex + 1);
                                if (within < 0) {
                                    break;
                                }
                            } else {
                                break;
                            }
                            ++lastIndex;
                        } while (lastIndex < multiClassList.Length);
                        // No free position of this class: IndexOf returned -1 or the search ran
                        // off the end.
                        if (lastIndex < 0 || lastIndex >= multiClassList.Length) {
                            MatchingManager.Logout();
                            CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングに失敗しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                            mStep = STEP.ERROR;
                            break;
                        }
                        myPosition = lastIndex;
                        // Advertises the claimed position as position plus one, the encoding
                        // deckList uses.
                        MatchingManager.SetSelInfo(myPosition + 1);
                    }
                    reqSendDeck = true;
                    reqSendDeckWait = 0.1f;
                }
                
                if (reqSendDeck) {
                    reqSendDeckWait = Mathf.Max(0.0f, reqSendDeckWait - delta);
                    // Sends only once the server echoes this player's own selection back in
                    // deckList, so the check below sees everyone's current claims.
                    if (reqSendDeckWait <= 0.0f && deckList[MatchingManager.GetMyIdx()] == (myPosition + 1)) {
                        if (!sendDeckOnce) {
                            bool hasUsedSelfPosition = false;
                            // If another user advertises the same position, both claimed it at
                            // once and this client leaves.
                            for (int i = 0; i < USER_NUM; ++i) {
                                if (i == MatchingManager.GetMyIdx()) {
                                    continue;
                                }
                                if (deckList[i] == (myPosition + 1)) {
                                    hasUsedSelfPosition = true;
                                    break;
                                }
                            }
                            if (hasUsedSelfPosition) {
                                // 自分のポジションが被った場合
                                MatchingManager.Logout();
                                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングに失敗しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                                mStep = STEP.ERROR;
                                break;
                            }
                            
                            if (param != null) {
                                // On the first send in a guild room that still has space, a room
                                // creator who didn't come from guild chat posts the quest to the
                                // guild.
                                if (userNum < USER_NUM) {
                                    if (myOption.consumeStamina && param.isGuildMulti && !param.fromGuildChat) {
                                        GuildChatManager.GetInstance().ReqSendMulti(param.questData.questId);
                                    }
                                }
                            }
                        }
                        // The deck carries the player's matching index so receivers can place it.
                        myDeck.MatchingIndex = MatchingManager.GetMyIdx();
                        multiDataManager.ReqSendPlayerInfo(false, myPosition, myClass, myDeck, DataManager.GetUserData(), myOption);
                        chatGUIManager.MyPosition = myPosition;
                        reqSendDeck = false;
                        sendDeckOnce = true;
                    }
                }
                
                if (isNG) {
                    MatchingManager.Logout();
                    CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "退出しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                    mStep = STEP.ERROR;
                    break;
                }
                
                // Readiness is allowed only once every user's data has arrived and someone who
                // consumes stamina is in the room.
                if (CheckReadyEnable()) {
                    readyWait = Mathf.Max(0.0f, readyWait - delta);
                    if (multiDataManager.GetMultiReadyState(myPosition) == false) {
                        matchingGUIManager.ButtonOKEnabled = true;
                        // Pressing OK or letting the 30 s countdown expire sends player info with
                        // the true flag.
                        if (isOK || readyWait <= 0.0f) {
                            multiDataManager.ReqSendPlayerInfo(true, myPosition, myClass, myDeck, DataManager.GetUserData(), myOption);
                        }
                        matchingGUIManager.SetReadyWait(true, readyWait);
                    } else {
                        matchingGUIManager.ButtonOKEnabled = false;
                        matchingGUIManager.ButtonNGEnabled = false;
                        matchingGUIManager.SetReadyWait(false, 0.0f);
                    }
                    // The second argument reflects the room-wide SkipSoulArtsAuth state held by
                    // the data manager.
                    matchingGUIManager.SetSaInfo(true, multiDataManager.SkipSoulArtsAuth == false);
                } else {
                    // When readiness is not allowed, the countdown restarts at 30 s, and a ready
                    // state already recorded for this position is withdrawn by resending with
                    // false.
                    readyWait = READY_WAIT;
                    matchingGUIManager.SetReadyWait(false, 0.0f);
                    if (multiDataManager.GetMultiReadyState(myPosition) == true) {
                        multiDataManager.ReqSendPlayerInfo(false, myPosition, myClass, myDeck, DataManager.GetUserData(), myOption);
                    }
                    matchingGUIManager.ButtonOKEnabled = false;
                    matchingGUIManager.ButtonNGEnabled = true;
                    matchingGUIManager.SetSaInfo(false, false);
                }
                
                int readyFlag = 0;
                // readyFlag stops at the first position not ready, so it equals USER_NUM only when
                // all three are ready.
                for (readyFlag = 0; readyFlag < USER_NUM; ++readyFlag) {
                    if (multiDataManager.GetMultiReadyState(readyFlag) == false) {
                        break;
                    }
                }
                if (readyFlag == USER_NUM) {
                    matchingGUIManager.SetReadyWait(false, 0.0f);
                    matchingGUIManager.FilterButtonEnabled = false;
                    mStep = STEP.START_WAIT;
                    
                    // Collects the friend ids of the other two positions for the quest start
                    // registration.
                    List<string> members = new List<string>();
                    for (int i = 0; i < USER_NUM; ++i) {
                        if (myPosition == i) {
                            continue;
                        }
                        MultiDataManager.MultiUserData userData = multiDataManager.GetMultiUserData(i);
                        members.Add(userData.friendId);
                    }
                    
                    IList<UserDeckMulti> deckMultiList = DataManager.GetUserDeckMulti();
                    // Same deck index as in CreateMyDeck. Example: class value 1 with a deck
                    // choice of 2 gives 1 * 6 + 2 = 8; if the list is shorter, job 0 and deck 1
                    // are used.
                    int deckIndex = (int)multiClassList[param.playerClassIndex] * 6 + param.deckIndexArray[param.playerClassIndex];
                    int deckJob = 0;
                    int deckId = 1;
                    if (deckMultiList.Count > deckIndex) {
                        UserDeckMulti userDeckMulti = deckMultiList[deckIndex];
                        deckJob = userDeckMulti.deckJob;
                        deckId = userDeckMulti.deckId;
                    }
                    // Registers the quest start and stamina use; START_WAIT checks the stamina
                    // result before agreeing.
                    DataManager.SetMultiQuestStart(param.questData.questId, deckJob, deckId, members, myOption.consumeStamina);
                    DataManager.SetMultiQuestSubStamina(param.questData.questId, myOption.consumeStamina);
                }
            } else {
                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングサーバーとの接続が切れました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                mStep = STEP.ERROR;
            }
            break;
        
        case STEP.START_WAIT:
            // Dissolution is checked first, so a player leaving at any point in START_WAIT aborts
            // the start.
            if (isAllSameMaster || userNum < USER_NUM) {
                MatchingManager.Logout();
                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "パーティが解散しました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                mStep = STEP.ERROR;
            } else if (MatchingManager.IsFinish() && !AssetUtil.IsLoadingAssetBundle(AssetManager.OWNER.MultiCoopPreload)) {
                // Stores this player's final matching index for the data manager before the
                // fade-out.
                multiDataManager.MyIndex = MatchingManager.GetMyIdx();
                matchingGUIManager.StartFadeOut();
                chatGUIManager.IgnoreOpenChatWindow();
                mStep = STEP.START;
            } else if (MatchingManager.IsDetectedMatch()) {
                // 他のプレイヤーからの決定待ち
                if (!sendDecide) {
                    MatchingManager.Decide();
                    sendDecide = true;
                }
            } else if (MatchingManager.IsMatching()) {
                // 他のプレイヤーからの同意待ち
                if (!sendAgree) {
                    // Agreement is sent only if stamina was taken; otherwise the quest is ended as
                    // cancelled and the player logs out.
                    if (DataManager.QuestSubStaminaResult() == false) {
                        DataManager.SetQuestEND(QuestStatus.CANCEL, -1, 0, null, 0);
                        MatchingManager.Logout();
                        CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "バトルを開始できませんでした。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                        mStep = STEP.ERROR;
                        break;
                    }
                    MatchingManager.Agree();
                    sendAgree = true;
                }
            } else {
                CmnWindow.GetInstance().SetWindowContents(true, string.Empty, "マッチングサーバーとの接続が切れました。", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, anim: true);
                mStep = STEP.ERROR;
            }
            break;
        
        case STEP.START:
            // The scene ends only after the matching GUI's fade-out has finished.
            if (matchingGUIManager.WaitFadeOut()) {
                IsEnd(true);
            }
            break;
        
        case STEP.ERROR:
            if (CmnWindow.GetInstance().BtnOK) {
                // Hides the common window once OK is pressed, then ends the scene.
                CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
                IsEnd(true);
            }
            break;
        }
        
        if (multiDataManager != null) {
            // The data manager ticks only in the steps that exchange player data.
            if (mStep == STEP.ROOM || mStep == STEP.START_WAIT) {
                multiDataManager.ProjectUpdate(delta);
            }
        }
        
        // Models and motions are initialized at the end of LOAD, so they are not ticked in LOAD
        // and are paused in ERROR; effects were initialized in Initialize and always tick.
        if (mStep != STEP.LOAD && mStep != STEP.ERROR) {
            ModelManager.ProjectUpdate(delta);
            MotionManager.ProjectUpdate();
        }
        EffectManager.ProjectUpdate();
    }
    
    /// <summary>
    /// Copies this player's chosen deck for the chosen class into a new edit data set. Returns null
    /// when there is no param, the class index is outside 0..2, or fewer than two characters or two
    /// mediums resolve.
    /// </summary>
    private CharBattleEditDatas CreateMyDeck() {
        CharBattleEditDatas datas = new CharBattleEditDatas();
        datas.charDataList = new List<UserCharaData>();
        datas.mediumList = new List<UserMediumData>();
        
        SceneCoopMatchingParam param = mSceneParam as SceneCoopMatchingParam;
        if (param != null) {
            if (param.playerClassIndex < 0 || param.playerClassIndex >= USER_NUM) {
                return null;
            }
            
            IList<UserDeckMulti> deckMultiList = DataManager.GetUserDeckMulti();
            int deckIndex = (int)multiClassList[param.playerClassIndex] * 6 + param.deckIndexArray[param.playerClassIndex];
            
            // If the deck index is past the end of the list, the lists stay empty and the minimum
            // check below returns null.
            if (deckMultiList.Count > deckIndex) {
                for (int i = 0; i < deckMultiList[deckIndex].charaId.Length; ++i) {
                    if (deckMultiList[deckIndex].charaId[i] != CharBaseData.CHAR_ID_INVALID) {
                        UserCharaData tmpUserCharaData = DataManager.GetUserCharadata(deckMultiList[deckIndex].charaId[i]);
                        if (tmpUserCharaData != null) {
                            // Each entry is copied through the copy constructor; ids that are
                            // invalid or not found are skipped.
                            datas.charDataList.Add(new UserCharaData(tmpUserCharaData));
                        }
                    }
                }
                
                for (int i = 0; i < deckMultiList[deckIndex].mediumId.Length; ++i) {
                    if (deckMultiList[deckIndex].mediumId[i] != CharBaseData.CHAR_ID_INVALID) {
                        UserMediumData tmpUserMediumData = DataManager.GetUserMediumdata(deckMultiList[deckIndex].mediumId[i]);
                        if (tmpUserMediumData != null) {
                            datas.mediumList.Add(new UserMediumData(tmpUserMediumData));
                        }
                    }
                }
                
                datas.leader = deckMultiList[deckIndex].leaderIndex;
            } 
            
            if (datas.charDataList.Count < CHAR_NUM_BY_USER || datas.mediumList.Count < MEDIUM_NUM_BY_USER) {
                return null;
            }
        } else {
            return null;
        }
        
        datas.CityParam = DataManager.mCityParam;
        // -1 until ROOM stores the real matching index before sending.
        datas.MatchingIndex = -1;
        return datas;
    }
    
    /// <summary>
    /// Sums the character total points of the deck this player assigned to the given position's
    /// class; returns 0 without a param or when the deck index is out of range.
    /// </summary>
    private int CalcTotalPoint(int playerIndex) {
        SceneCoopMatchingParam param = mSceneParam as SceneCoopMatchingParam;
        if (param == null) {
            return 0;
        }
        
        int total = 0;
        
        IList<UserDeckMulti> deckMultiList = DataManager.GetUserDeckMulti();
        int deckIndex = (int)multiClassList[playerIndex] * 6 + param.deckIndexArray[playerIndex];
        if (deckMultiList.Count > deckIndex) {
            for (int i = 0; i < deckMultiList[deckIndex].charaId.Length; ++i) {
                if (deckMultiList[deckIndex].charaId[i] != CharBaseData.CHAR_ID_INVALID) {
                    UserCharaData tmpUserCharaData = DataManager.GetUserCharadata(deckMultiList[deckIndex].charaId[i]);
                    if (tmpUserCharaData != null) {
                        // Builds the full character data, with city parameters, so totalPoint
                        // includes them.
                        CharData tmpCharData = new CharData(ItemUtil.GetItemModel(tmpUserCharaData.charaId) as CharBaseData, tmpUserCharaData, DataManager.mCityParam);
                        total += tmpCharData.totalPoint;
                    }
                }
            }
        }
        
        return total;
    }
    
    /// <summary>
    /// True only when data for at least USER_NUM users has arrived and at least one of them
    /// consumes stamina.
    /// </summary>
    private bool CheckReadyEnable() {
        if (multiDataManager.ReceivedUserDataCount < USER_NUM) {
            return false;
        }
        
        for (int i = 0; i < USER_NUM; ++i) {
            MultiDataManager.MultiUserOption option = multiDataManager.GetMultiUserOption(i);
            if (option.consumeStamina) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Lifts the room's filter on the server and disables the button, so it works only once.
    /// </summary>
    private void ClickButtonFilter() {
        MatchingManager.CancelFilter();
        matchingGUIManager.FilterButtonEnabled = false;
        SoundManager.Play("srb_se_click");
    }
    
    /// <summary>
    /// Always frees the matching GUI, effects, models, motions and guild chat GUI. The matching
    /// session, data manager, preloaded battle assets and sleep setting are torn down only when the
    /// flow did not reach START.
    /// </summary>
    public override void Dest() {
        matchingGUIManager.Dest();
        AssetUtil.DestroyAssetBundle(matchingGUIManager.gameObject);
        matchingGUIManager = null;
        
        EffectManager.DestAll();
        MotionManager.GetInstance().Dest();
        ModelManager.GetInstance().Dest();
        
        GuildChatManager.GetInstance().DestroyGUI();
        
        if (mStep != STEP.START) {
            MatchingManager.Abort("SceneCoopMatching");
            if (multiDataManager != null) {
                multiDataManager.Dest();
                AssetUtil.DestroyAssetBundle(multiDataManager.gameObject);
                multiDataManager = null;
            }
            
            SceneCharBattle.UnloadPreloadedAsset();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
    
    /// <summary>
    /// START leads to the battle scene with a parameter built from the quest. Any other end goes to
    /// the guild scene if guild matching was chosen without guild membership, or otherwise to the
    /// battle selector.
    /// </summary>
    public override System.Type NextScene() {
        SceneCoopMatchingParam param = mSceneParam as SceneCoopMatchingParam;
        if (mStep == STEP.START) {
            SceneCharaBattleParam battleParam = new SceneCharaBattleParam();
            if (param != null) {
                battleParam.questId = param.questData.questId;
                battleParam.questData = new QuestData(param.questData);
                battleParam.isGuildMulti = param.isGuildMulti;
            } else {
                battleParam.questData = new QuestData();
                // Without a param, a new QuestData gets quest id 99999, which is also passed on as
                // the battle's quest id.
                battleParam.questId = battleParam.questData.questId = 99999;
                battleParam.isGuildMulti = false;
            }
            battleParam.deckId = 0;
            battleParam.isMulti = true;
            battleParam.dispQuality = (SceneCharBattle.QUALITY)(DataManager.GetOptionData().dispQuality);
            battleParam.enableActionRecover = DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstActCtRecover);
            // Carries the room-wide setting from the data manager, not this player's own option.
            battleParam.skipSoulArtsAuthMulti = multiDataManager.SkipSoulArtsAuth;
            mNextSceneParam = battleParam;
            
            // Lets the chat window move on with the battle scene; Dest skips destroying the data
            // manager on this path.
            chatGUIManager.ShiftCharBattleScene();
            
            return typeof(SceneCharBattle);
        } else {
            if (param != null && param.isGuildMulti && !DataManager.getGuildBasicManager().getMyGuildUserData().isJoinGuild) {
                // ギルドに加入していないため遷移失敗
                return typeof(SceneGuild);
            }
            
            SceneBattleSelectorParam selectParam = new SceneBattleSelectorParam();
            selectParam.state = BsConstans.JUMP_STATE.FROM_MATCHING;
            mNextSceneParam = new SceneBattleSelectorParam(selectParam);
            return typeof(SceneBattleSelector);
        }
    }
    
    /// <summary>
    /// The scene counts as live once loading has finished.
    /// </summary>
    public override bool IsLive() {
        return mStep != STEP.LOAD;
    }
}

/// <summary>
/// Input for the matching scene: the quest, whether this player creates the room, the chosen
/// position (negative lets the server pick), a deck choice per position, and filter, password and
/// guild settings.
/// </summary>
class SceneCoopMatchingParam : SceneParam {
    public QuestData   questData;
    public bool        isMaster;
    public int         playerClassIndex;
    /// <summary>
    /// Per-position deck choice, combined with the class value as class * 6 + choice to index the
    /// user's multi decks.
    /// </summary>
    public int[]       deckIndexArray = new int[SceneCoopMatching.USER_NUM];
    public bool        isFilter;
    public int         filterNum;
    public bool        isPassword;
    /// <summary>
    /// Shown padded to four digits and passed as the match password when isPassword is set.
    /// </summary>
    public int         passwordNum;
    public bool        skipSoulArtsAuthMulti;
    public bool        isGuildMulti, fromGuildChat;
}
