/*
 * Keeps quest and battle context in static fields so separate scenes can read what the player last
 * played, which quest to pick up and which scene to return to. No field is per instance: every
 * field is shared and writable by any caller. Clear resets the last-quest group and then the
 * pickup group. Fields such as isGuildRaid, isPvP, guildMemberList and the deck arrays are reset
 * by neither method.
 */
using System.Collections.Generic;

public static class BsStatics
{
    static public BsConstans.QUEST_CATEGORY lastQuestCategory = BsConstans.QUEST_CATEGORY.STORY;
    static public bool lastQuestIsMaster = false;
    static public bool lastQuestIsSingleMulti = false;
    /// <summary>
    /// Starts at 0, but ClearLast sets it to -1, so after a reset it no longer holds its startup
    /// value.
    /// </summary>
    static public int lastQuestCharId = 0;
    /// <summary>
    /// -1 means no chapter, and ClearLast writes -1 back.
    /// </summary>
    static public int lastQuestChapterId = -1;
    static public int lastQuestChapterQuestNum = 0;
    static public int lastQuestId = -1;
    static public BsConstans.QUEST_STATE lastQuestState = BsConstans.QUEST_STATE.NEW;
    static public int lastFriendIndex = 0;
    static public QUEST_MODE lastQuestMode = QUEST_MODE.NORMAL;

    static public bool isGuildMulti = false;
    static public bool isGuildRaid = false;  // GUILD/RAID_BATTLE:isGuildRaidで統一
    static public bool fromGuildChat = false;
    static public long oldScore = 0;
    static public int preRaidLevel = 0;
    /// <summary>
    /// Stays null until a caller assigns it, and neither clear method touches it.
    /// </summary>
    static public List<BsFriendData> guildMemberList;

    static public FriendUserData lastQuestFriend;

    static public bool isPvP = false;
    static public string pvpFriendId = null;

    static public bool isOutBreak = false;

    static public bool isBossChallenge = false;

    static public bool isTowerHelp = false;

    static public BsConstans.QUEST_CATEGORY pickupQuestCategory = BsConstans.QUEST_CATEGORY.STORY;
    /// <summary>
    /// The pickup ids use -1 for nothing selected, the same value that ClearPickup restores.
    /// </summary>
    static public int pickupQuestChapterId = -1;
    static public int pickupQuestId = -1;

    static public BsConstans.JUMP_SCENE returnScene = BsConstans.JUMP_SCENE.NONE;

    static public List<int> lastOpenDungeonId = null;

    /// <summary>
    /// Both deck arrays have three slots and are never resized or reset here.
    /// </summary>
    static public int[] singleMultiDeckArray = new int[3];
    static public int[] jobFreeDeckArray = new int[3];

    static public UserData.SingleTutorial cloudPlaytype = UserData.SingleTutorial.NONE;

    static public bool isUseBoost = false;

    static public int lastQuestHierarchy = 0;
    static public int lastEnableHierarchy = 0;
    static public bool lastHierarchyFirst = false;

    static public bool isUseBonusAtk = false;

    static public int eventChallengeLevel = -1;

    //全データ初期化
    static public void Clear()
    {
        // ClearLast and ClearPickup write disjoint fields, so their order does not change the
        // result.
        ClearLast();
        ClearPickup();
    }

    //前回のクエスト情報初期化
    static public void ClearLast()
    {
        lastQuestCategory = BsConstans.QUEST_CATEGORY.STORY;
        lastQuestIsMaster = false;
        lastQuestIsSingleMulti = false;
        lastQuestCharId = -1;
        lastQuestChapterId = -1;
        lastQuestChapterQuestNum = 0;
        lastQuestId = -1;
        lastQuestState = BsConstans.QUEST_STATE.NEW;
        lastFriendIndex = 0;
        lastQuestMode = QUEST_MODE.NORMAL;

        // isGuildMulti is reset here, but isGuildRaid keeps its value.
        isGuildMulti = false;
        fromGuildChat = false;

        lastQuestHierarchy = 0;
        lastEnableHierarchy = 0;
        lastHierarchyFirst = false;

        oldScore = 0;
        preRaidLevel = 0;

        lastQuestFriend = null;

        // pvpFriendId is cleared, but isPvP is left as it is.
        pvpFriendId = null;

        isOutBreak = false;
        isBossChallenge = false;
        isTowerHelp = false;
    }

    //ピックアップシーンの判別情報初期化
    static public void ClearPickup()
    {
        pickupQuestCategory = BsConstans.QUEST_CATEGORY.STORY;
        pickupQuestChapterId = -1;
        pickupQuestId = -1;

        returnScene = BsConstans.JUMP_SCENE.NONE;
    }

}
