/*
 * Sends a store purchase receipt and its signature to the server to be checked. The constructor
 * puts both strings into the request. ProcessData parses the reply and passes it to the callback,
 * which reads resultStatus, the granted item changes and the bought product ID.
 */
using System;
using LitJson;

public class UserPurchaseActionCmd : AbstractCmd
{
    #region Request/Responseクラス定義
    [Serializable]
    public class Request : RequestData
    {
        public string receipt;
        public string signature;
 
        public Request()
        {
            cmd = "purchase_action_request";
        }
    }

    public class Response : ResponseData
    {
        /// <summary>
        /// No explicit values are given, so INVALID is 0, SUCCESS 1, ALREADY_SUCCESS 2,
        /// ERROR_RECEIPT 3 and ERROR_PRODUCT 4.
        /// </summary>
        public enum ResultStatus
        {
            INVALID,                // 無効
            SUCCESS,                // 成功
            ALREADY_SUCCESS,        // 既に同じIDで売買成功している
            ERROR_RECEIPT,          // receiptのデコード失敗など
            ERROR_PRODUCT,          // receiptに記載されていたID名のproductがマスタデータから検索できなかった
        };

        public System.Collections.Generic.List<ProtocolItemData> changeItemData;       // 増加したアイテムのデータの取得
        public ResultStatus resultStatus;   // 購入結果ステータスの取得
        public int buyProductId;        // 購入成功したproduct_id
    }
    #endregion

    // パラメータ
    Request request;

    CbPurchaseActionResult cbPurchaseInfoResult;

    // コンストラクタ
    public UserPurchaseActionCmd(CbPurchaseActionResult cb, string receipt, string signature)
    {
        request = new Request();
        request.receipt = receipt;
        request.signature = signature;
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
