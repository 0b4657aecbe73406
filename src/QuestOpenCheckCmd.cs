/*
 * Sends a quest-open check whose Request is built entirely by the caller; the constructor replaces
 * the default instance that the field initializer created.
 */
using UnityEngine;
using LitJson;

public class QuestOpenCheckCmd : AbstractCmd
{
    private QuestOpenCheckCmd.Request req = new QuestOpenCheckCmd.Request();

    private QuestOpenCheckCmd.Response res;

    private FriendUserData frinedData;

    private CbQuestOpenCheck cbQuest;

    public QuestOpenCheckCmd(QuestOpenCheckCmd.Request req, CbQuestOpenCheck cbQuest)
        : base()
    {
        this.req = req;
        this.cbQuest = cbQuest;

    }
    public class Request : RequestData
    {
        public int questId;
        public int deckIndex;
        /// <summary>
        /// jobIndex defaults to 0. The other fields keep their type defaults unless the caller sets
        /// them, so the two arrays stay null.
        /// </summary>
        public int jobIndex = 0;
        public int friendCharaId;
        public int singleMulti;
        public MediumData.MATCHING_CLASS[] multiJobId;
        public int[] multiDeckIndex;
        public int pvpSeasonId;

        public Request()
        {
            cmd = "quest_open_check_request";
        }
    }
    public class Response : ResponseData
    {
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {

    }
}
