/*
 * Handles quest continue actions chosen by ActionType. The constructor stores the action as an
 * int, a result callback, and three callbacks used for starting a quest. ProcessData maps the
 * reply and branches on the actionType that comes back. EXECUTE hands questId and startRes to
 * QuestStartCmd.disideStartCmdResponse together with those three callbacks, CHECK passes the
 * response to the result callback, and any other value only stores it for getResponseData.
 */
using UnityEngine;
using LitJson;

// ※コンティニュー関するコマンド

// クエストコンティニュー情報要求
public class QuestRestartCmd : AbstractCmd
{
    public delegate void CallBack(QuestRestartCmd.Response res);

    private Request req;

    private QuestRestartCmd.Response res;

    private QuestRestartCmd.CallBack cb;

    private CbQuestStart cbQuest;
    private CbUserStatus cbUser;
    private CbSetUserItemList cbItem;

    public enum ActionType
    {
        NONE = 0,
        CHECK,
        APPLY,
        CANCEL,
        EXECUTE
    }

    public class Request : RequestData
    {
        public int actionType;  // 実行する行動種別

        public Request()
        {
            cmd = "quest_restart_cmd";
        }
    }

    // ※ actionType に応じて帰ってくるレスポンスが決まってくる
    // occurred
    // contNum
    // startRes
    public class Response : ResponseData
    {
        public int actionType;  // 実行した行動種別
        public bool occurred;   // 発生状況
        public int contNum;     // 初期継続回数
        public QuestStartResponse startRes;
        // クエスト開始変数
        public bool singleMulti;
        public int questId;
        public bool isPvpLose;

    }

    public QuestRestartCmd(ActionType type, CallBack cb,
     CbQuestStart cbQuest, CbUserStatus cbUser, CbSetUserItemList cbItem)
        : base()
    {
        // RequestData の生成
        req = new Request();
        // The enum is sent as its int value: NONE 0, CHECK 1, APPLY 2, CANCEL 3, EXECUTE 4.
        req.actionType = (int)type;

        // レスポンス処理の為に毎回引数指定
        this.cb = cb;

        this.cbQuest = cbQuest;
        this.cbUser = cbUser;
        this.cbItem = cbItem;

    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<QuestRestartCmd.Response>(str);

        // レスポンスが無い場合は終了
        if (res == null) return;

        // The branch follows the actionType in the reply rather than the one sent, so a reply that
        // names a different action takes that action's path.
        if (res.actionType == (int)ActionType.EXECUTE)  // 実行
        {
            QuestStartCmd.disideStartCmdResponse(res.questId, res.startRes, cbQuest, cbUser, cbItem, res, null);
        }
        else if (res.actionType == (int)ActionType.CHECK)  // 振り分け
        {
            cb(res);
        }
    }

    public QuestRestartCmd.Response getResponseData()
    {
        return res;
    }

}
