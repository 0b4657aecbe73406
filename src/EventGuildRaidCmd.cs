/*
 * Carries every guild raid event action through one command name. Request.cmdType chooses the
 * action, and the target fields name the guild, the enemy and the next enemy level. The reply
 * mixes common guild data, an optional raid snapshot and per-action results such as refresh and
 * stamina flags, the enemy the player now faces and raid coins gained. ProcessData only parses and
 * forwards the reply, so applying changed items or raid state to local data is the callback's job.
 */
using System.Collections.Generic;
using System;

public class EventGuildRaidCmd : AbstractCmd 
{
    /// <summary>cmdType values; EVENT_n sends n (the manager reads reply 2 as the info fetch).</summary>
    public enum CMD_TYPE
    {
        EVENT_2_GET_TOWER_INFO = 2,
    }

    private EventGuildRaidCmd.Request request;
    private EventGuildRaidCmd.CbResult cbResult;

    public EventGuildRaidCmd(EventGuildRaidCmd.Request req, EventGuildRaidCmd.CbResult cb)
    {
        this.request = req;
        this.cbResult = cb;
    }

    /** リクエストデータ取得 */
    public override RequestData GetRequestData()
    {
        return this.request;
    }

    public override void ProcessData(String str)
    {
        EventGuildRaidCmd.Response response = LitJson.JsonMapper.ToObject<EventGuildRaidCmd.Response>(str);
        this.cbResult(response); //Responseをメソッドにわたして処理する
    }

    public override bool IsDispLogByResponse() 
    {
        return true;
    }

    [Serializable()]
    public class Request : RequestData
    {
        public int cmdType;     //0：初期情報取得、1：討伐、2：ゲージ消化、3：ゲージ報酬受け取り 
        public int targetGuildPublicId;
        public int targetEnemyId;
        public int targetNextEnemyLevel; //討伐対象の次のエネミーレベル
        public bool useStaminaItem;      //スタミナ回復アイテムを使用するか

        public Request()
        {
            this.cmd = "event_guildraid_request";
        }
    }

    [Serializable()]
    public class Response : ResponseData
    {
        /// <summary>
        /// Reply's cmdType; a callback shared across actions can branch on it to know which action
        /// this reply answers.
        /// </summary>
        public int cmdType;
        public int eventId;
        public List<ProtocolItemData> changeUserItemDataList;
        public GuildBaseActionCmd.Response baseResponse;
        public EventGuildRaidCmd.ProtocolEventGuildRaidInfo raidInfo;
        public bool refresh;        //エネミーをリフレッシュしたか否か
        public bool staminaMax;         //スタミナ最大のエネミーが存在するか
        public int nextEnemyLevel;      //次のエネミーレベル
        public int currentEnemyId;      //プレイヤーのいるエネミーID
        public int currentEnemyLevel;   //プレイヤーのいるエネミーのレベル
        public int addRaidCoinNum;      //レイドコイン追加数

        public Response()
        {

        }
    }

    /// <summary>
    /// Snapshot of the raid: the current enemy, earlier enemies, defeated enemies by level and drop
    /// order, accumulated points and the highest cleared level.
    /// </summary>
    public class ProtocolEventGuildRaidInfo
    {
        public int killNum;         //倒したエネミー数
        public EventGuildRaidCmd.ProtocolEventGuildRaidEnemy currentEnemy;
        public List<EventGuildRaidCmd.ProtocolEventGuildRaidEnemy> enemyHistoryList;
        public List<EventGuildRaidCmd.ProtocolEventGuildRaidInfo.KillEnemyData> killEnemyList;
        public int raidPoint;           //討伐ポイント総数
        public int nextEnemyLevel;      //次のエネミーレベル
        public bool noCostChange;       //エネミー変更コスト無料フラグ
        public int maxClearLevel;       //クリア済みの最大エネミーレベル

        public class KillEnemyData
        {
            public int level;           //エネミーレベル
            public int drOrder;         //ドロップキャラ順序番号（0〜9でマスター側で設定）
        }
    }

    /// <summary>
    /// One raid enemy with its level, hp, stamina and the per-user contribution records kept in
    /// history.
    /// </summary>
    public class ProtocolEventGuildRaidEnemy
    {
        public int id;
        public int level;
        public int hp;
        public int stamina;
        public List<EventGuildRaidCmd.ProtocolEventGuildRaidHistory> history; //古い順に入っている
    }

    /// <summary>
    /// Contribution record for one user, identified only by the friend code string in fid.
    /// </summary>
    public class ProtocolEventGuildRaidHistory
    {
        public string fid;          //FriendCodeの数字
        public int max;             //最大討伐ゲージ
        public int total;           //合計討伐ゲージ
        public long t;              //UnixTime
        public int anum;            //アピール投稿ユーザー数（旧：記録数）
    }

    public delegate void CbResult(EventGuildRaidCmd.Response respons);

}
