/*
 * Uses one item. ProcessData parses the reply and feeds up to two optional callbacks. The
 * item-list callback gets updateItemData when both the callback and the list are present. The
 * result callback gets the whole reply, including the effect finish time and the used item.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class UserItemUseCmd : AbstractCmd
{
    #region Request/Responseクラス定義
    public class Request : RequestData
    {
        public int itemId;
        public Request()
        {
            cmd = "user_item_use_request";
        }
    }

    public class Response : ResponseData
    {
        public System.Collections.Generic.List<ProtocolItemData> updateItemData;
        public long effectFinishTime;
        public ProtocolItemData useItem;
    }
    #endregion

    private Request req;
    private Response res;
    private int requestItemId;
    private CbSetUserItemList cbUserItemList;
    private CbResult cbResult;

    // コンストラクタ
    public UserItemUseCmd(int itemId, CbSetUserItemList cb, CbResult cb2)
    {
        req = new Request();
        req.itemId = itemId;

        cbUserItemList = cb;
        cbResult = cb2;

        requestItemId = itemId;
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
        var respons = JsonMapper.ToObject<UserItemUseCmd.Response>(str);

        // Either callback may be null, and each one is skipped on its own.
        if (cbUserItemList != null && respons.updateItemData != null)
        {
            cbUserItemList(respons.updateItemData);
        }

        // 効果終了時刻
        if (cbResult != null)
        {
            var time = new DateTime(ProjectUtil.ConvertTimeToTicks(respons.effectFinishTime));

            cbResult(respons);
        }
    }

    /// <summary>
    /// Signature of the result callback, which receives the parsed reply as it is.
    /// </summary>
    public delegate void CbResult(Response respons);
}
