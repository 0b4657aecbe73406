/*
 * Two commands for a Dorbetor ID: one asks the server for the ID already registered, and the other
 * registers an ID with a password. Each builds its request in the constructor with a fixed cmd
 * string and returns that same object from GetRequestData. In ProcessData each maps the JSON reply
 * onto its Response with LitJson, keeps it for getResponseData, and passes one field of it to the
 * stored callback.
 */
using UnityEngine;

// Dorbetor ID情報要求
public class DorbetorIdGetCmd : AbstractCmd
{
    public class Request : RequestData
    {
        // 条件なし
        public Request()
        {
            // The cmd string selects the server handler; this request carries no other fields.
            cmd = "dorbetor_id_get_request";
        }
    }

    public class Response : ResponseData
    {
        public string dorbetorId;   //Dorbetor ID
    }

    private Request req;
    private Response res;
    private CbSetRegistedDorbetorId cb;

    public DorbetorIdGetCmd(CbSetRegistedDorbetorId cb)
    {
        // RequestData の生成
        req = new Request();
        this.cb = cb;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<Response>(str);
        // The callback runs only when mapping yields an object, so on that path it is skipped and
        // getResponseData returns null.
        if (res != null)
        {
            cb(res.dorbetorId);
        }
    }

    public Response getResponseData()
    {
        return res;
    }
}

// Dorbetor ID登録
public class DorbetorIdRegistCmd : AbstractCmd
{
    public class Request : RequestData
    {
        public string dorbetorId;               //登録するSega ID
        public string pass;                 //パスワード
        public bool force = false;          //強制更新フラグ

        public Request()
        {
            cmd = "dorbetor_id_regist_request";
        }
    }

    public class Response : ResponseData
    {
        public int result;		//結果
    }

    private Request req;
    private Response res;
    private CbSetResult cb;

    public DorbetorIdRegistCmd(CbSetResult cb, string dorbetorId, string pass, bool force)
    {
        // RequestData の生成
        req = new Request();

        this.cb = cb;

        req.dorbetorId = dorbetorId;
        req.pass = pass;
        // force starts as false in the field initializer, but the constructor always overwrites it
        // with the caller's value.
        req.force = force;
    }

    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        res = LitJson.JsonMapper.ToObject<Response>(str);
        if (res != null)
        {
            // The raw int result is passed to the callback without interpretation; its meaning is
            // left to the callback.
            cb(res.result);
        }
    }

    public Response getResponseData()
    {
        return res;
    }
}
