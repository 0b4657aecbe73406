/*
 * Performs an operation on PvP cards chosen by their data IDs, with the operation named by
 * cmdType. The caller builds the Request, including the card ID list and two ability indices, and
 * passes it in. ProcessData parses the reply, which repeats cmdType along with changed items and
 * cards, and hands it to the callback. IsDispLogByResponse returns true.
 */
using System.Collections.Generic;
using LitJson;

public class UserPvpMediumCmd : AbstractCmd
{
    /// <summary>cmdType values, numbered from 1.</summary>
    public enum CmdType
    {
        SELL = 1,
        LOCK,
        UN_LOCK,
        RAIN_FORCE_SOULARTS,
        RAIN_FORCE_ABILITY,
        MOVE_ABILITY,
    }

    #region Request/Responseクラス定義
    public class Request : RequestData
    {
        /// <summary>
        /// Holds a CmdType value cast to int; because the enum starts at 1, LOCK is 2 and
        /// MOVE_ABILITY is 6.
        /// </summary>
        public int cmdType;
        public int targetAbIndexByBase;
        public int targetAbIndexByFeed;
        public List<long> targetPvpCardDataIdList = new List<long>();

        public Request()
        {
            cmd = "user_pvp_medium_cmd";
        }
    }

    public class Response : ResponseData
    {
        public int cmdType;
        public List<ProtocolItemData> changeUserItemDataList;
        public List<ProtocolUserPvpCardData> changePvpCardData;
    }
    #endregion

    private Request request;
    private CbResult cbResult;

    // コンストラクタ
    public UserPvpMediumCmd(Request req, CbResult cb)
    {
        request = req;
        cbResult = cb;
    }

    // リクエスト
    public override RequestData GetRequestData()
    {
        return request;
    }

    // レスポンス
    public override void ProcessData(string str)
    {
        var respons = JsonMapper.ToObject<Response>(str);
        cbResult(respons);
    }

    public override bool IsDispLogByResponse()
    {
        return true;
    }

    public delegate void CbResult(Response respons);
}
