/*
 * Fetches the user's time-limited items. It sends a request with no parameters. Instead of calling
 * a callback, ProcessData writes the parsed list into the DataManager instance through
 * SetUserLimitItemList. IsDispLogByResponse returns true for this command.
 */
using System.Collections.Generic;
using LitJson;

public class UserLimitItemCmd : AbstractCmd
{
    #region Request/Responseクラス定義
    public class Request : RequestData
    {
        public Request()
        {
            cmd = "user_limit_item_request";
        }
    }

    public class Response : ResponseData
    {
        public System.Collections.Generic.List<ProtocolUserLimitItem> limitItemList;
    }
    #endregion

    private Request request;
    private CbResult cbResult;

    // コンストラクタ
    public UserLimitItemCmd()
    {
        request = new Request();
    }

    // リクエスト
    public override RequestData GetRequestData()
    {
        return request;
    }

    // レスポンス
    public override void ProcessData(string str)
    {
        Response res = JsonMapper.ToObject<Response>(str);

        // The list is handed on even when it is null.
        DataManager.GetInstance().SetUserLimitItemList(res.limitItemList);
    }

    public override bool IsDispLogByResponse()
    {
        return true;
    }

    public delegate void CbResult(Response respons);
}
