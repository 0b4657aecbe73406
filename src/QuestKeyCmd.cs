/*
 * Asks the server to check or use a key for a quest chapter. The constructor fills a
 * QuestKeyRequest with the chapter and the useKey flag. ProcessData maps the reply into
 * QuestKeyResponse, keeps it, and then calls three callbacks in order: quest data wrapped in a
 * SetQuestDataPack, then the item list, then the user data.
 */
using UnityEngine;
using System.Collections.Generic;

// ※Questへの鍵チェック、関する応答メッセージ
public class QuestKeyCmd : AbstractCmd
{
    private QuestKeyRequest req;

    private QuestKeyResponse res;

    private QuestDataRefresh cbQuest;
    private CbSetUserItemList cbItemList;
    private CbUserData cbUser;

    public QuestKeyCmd(int chapterId, bool useKey, QuestDataRefresh cbQuest, CbSetUserItemList cbItemList, CbUserData cbUser)
    {
        req = new QuestKeyRequest();
        req.chapterId = chapterId; req.useKey = useKey;
        this.cbQuest = cbQuest;
        this.cbItemList = cbItemList;
        this.cbUser = cbUser;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<QuestKeyResponse>(str);

        // The whole response, not a single list, is handed to the SetQuestDataPack constructor.
        cbQuest(new AllQuestData.SetQuestDataPack(res));
        cbItemList(res.itemDataList);
        cbUser(res.userData);
    }

    public QuestKeyResponse getResponseData()
    {
        return res;
    }
}

public class QuestKeyRequest : RequestData
{
    public int chapterId;   // 対象章
    public bool useKey;     // 鍵を使うのか

    public QuestKeyRequest()
    {
        cmd = "quest_key_request";
    }
}


public class QuestKeyResponse : ResponseData
{
    /// <summary>
    /// updateResult reports whether the key unlock was carried out; ProcessData does not read it,
    /// so a caller reads it through getResponseData.
    /// </summary>
    public int updateResult; // 鍵のアンロックが実施されたかどうか
    public List<ProtocolItemData> itemDataList;
    public List<QuestInfoData> questDataList;
    public List<ProtocolUserChapterData> chapterDataList;
    public ProtocolUserData userData;
    public List<ProtocolUserDungeonPack> userDungeonDataList;
    public List<ProtocolChapterInfo> multiChapterList;
}
