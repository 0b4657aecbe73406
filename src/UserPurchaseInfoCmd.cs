/*
 * Fetches the user's purchase records with a request that has no parameters. ProcessData parses
 * the reply and passes it to the callback. The reply carries the remaining purchase count and one
 * ProtocolPurchaseInfo per product, the record HeroStoneData combines with master and store data.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class UserPurchaseInfoCmd : AbstractCmd
{
    #region Request/Responseクラス定義
    [Serializable]
    public class Request : RequestData
    {
        public Request()
        {
            cmd = "purchase_info_request";
        }
    }
    public class Response : ResponseData
    {
        public System.Collections.Generic.List<ProtocolPurchaseInfo> purchaseInfoList;     // 購入情報Listの取得
        public int residuePurchaseNum;     // 購入可能残数の取得
    }
    #endregion

    // パラメータ
    Request request;

    CbPurchaseInfoResult cbPurchaseInfoResult;

    // コンストラクタ
    public UserPurchaseInfoCmd(CbPurchaseInfoResult cb)
    {
        request = new Request();
        cbPurchaseInfoResult = cb;
    }

    public override RequestData GetRequestData()
    {
        return request;
    }

    public override void ProcessData(string str)
    {
        var response = JsonMapper.ToObject<Response>(str);
        cbPurchaseInfoResult(response);
    }
}
