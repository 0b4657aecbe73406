/*
 * Sells some number of one item. The constructor puts the item ID and count into the request.
 * ProcessData parses the reply, whose itemData gives the item state after the sale, and passes it
 * to the callback.
 */
using LitJson;

public class UserItemSaleCmd : AbstractCmd
{
    public class Request : RequestData
    {
        public int itemId;      // アイテムID
        public int itemNum;     // 売却数

        public Request()
        {
            cmd = "item_sale_request";
        }
    }

    // レスポンス
    public class Response : ResponseData
    {
        public System.Collections.Generic.List<ProtocolItemData> itemData;      // 売却後のアイテムデータ
    }

    Request req;
    Response res;

    CbSaleResult cb;

    // コンストラクタ
    public UserItemSaleCmd(int itemId, int itemNum, CbSaleResult cb)
    {
        req = new Request();
        req.itemId = itemId;
        req.itemNum = itemNum;
        this.cb = cb;
    }

    // リクエスト
    public override RequestData GetRequestData()
    {
        return req;
    }

    // レスポンス
    public override void ProcessData(string str)
    {
        // レスポンス
        var respons = JsonMapper.ToObject<UserItemSaleCmd.Response>(str);

        // cb is called without a null check.
        cb(respons);
    }
}
