/*
 * Reply to quest_info_request: quest, chapter and dungeon lists plus multi-chapter, prove, rookie
 * campaign and schedule data, mapped from JSON by QuestInfoCmd.
 */
using System.Collections.Generic;

public class QuestInfoResponse : ResponseData
{
    public List<QuestInfoData> questDataList;
    public List<ProtocolUserChapterData> chapterDataList;
    public List<ProtocolUserDungeonPack> userDungeonDataList;
    public List<ProtocolChapterInfo> multiChapterList;
    public ProtocolProveInfo proveInfo;
    public ProtocolRookieCampaignInfo rookieCampaignInfo;
    public ProtocolMultiModeSchedule multiModeSchedule;
}
