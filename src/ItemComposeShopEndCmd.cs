/*
 * Sends the request that ends an item-compose session and applies the server's reply. The
 * constructor packs the command type and the list of item ids and counts into a Request, which
 * GetRequestData hands to the sender. ProcessData parses the JSON reply and always records the
 * status. It replaces the compose shop list only when the status is OK. When the reply lists
 * changed items, it writes them into the item table before handing the same list to the caller's
 * callback.
 */
using System.Collections.Generic;


//	合成所終了コマンド
public class ItemComposeShopEndCmd : AbstractCmd
{
    // 合成所終了リクエスト
    private Request req;


    //	レスポンス
    private Response res;

    /// <summary>
    /// Caller-supplied callback that ProcessData invokes with the changed item list, only when the
    /// reply includes one.
    /// </summary>
    CbSetUserItemList cbUserItemList;
    /**
     * コンストラクタ.
     */
    public ItemComposeShopEndCmd(int cmdType, List<ProtocolComposeItemData> composeItemData, CbSetUserItemList cbUserItemList)
    {
        req = new Request();
        req.cmdType = cmdType;
        req.composeItemData = composeItemData;
        this.cbUserItemList = cbUserItemList;
    }

    /**
	 * @see AbstractCmd
	 */
    public override RequestData GetRequestData()
    {
        return req;
    }

    /**
     * レスポンスを解析して、DataManagerの更新を行う
     */
    public override void ProcessData(string str)
    {
        Response jsonData = LitJson.JsonMapper.ToObject<Response>(str);
        // The status is stored even when it is an error code, so whatever reads the compose status
        // sees the failure reason.
        DataManager.SetComposeStatus(jsonData.itemComposeShopResponseStatus);
        if (jsonData.itemComposeShopResponseStatus == (int)ItemComposeShopResponseStatus.OK)
        {
            // Only a successful reply carries a shop list that is used; on any error the
            // previously stored shop list is kept.
            DataManager.SetItemComposeShopData(jsonData.shopItemList);
        }
        if (null != jsonData.changeUserItemDataList)
        {
            // アイテムの追加分を更新する。
            DataManager.GetItemTable().SetUserItemList(jsonData.changeUserItemDataList);
            // The callback runs after the item table has already been updated with the same list.
            cbUserItemList(jsonData.changeUserItemDataList);
        }
    }

    /**
	 * 合成所終了コマンド Request
	 */
    public class Request : RequestData
    {
        // 合成所終了コマンドの種類
        public int cmdType;
        // 合成に必要なアイテム情報
        public List<ProtocolComposeItemData> composeItemData;

        public Request()
        {
            // The cmd name identifies the request type; cmdType and composeItemData are filled in
            // by the command's constructor.
            cmd = "item_compose_shop_end_request";
        }
    }


    // 合成に使うアイテム情報
    public class ProtocolComposeItemData
    {
        // アイテムのID
        public int id;
        // アイテムの数
        public int itemNum;
    }

    /**
     * アイテム合成所の状態
     *
     */
    public enum ItemComposeShopResponseStatus
    {
        NONE = 0,
        /// <summary>
        /// OK is the only value ProcessData treats as success, and NONE matches an int field's
        /// default of 0.
        /// </summary>
        OK = 1,

        ERROR_NO_TARGET_ITEM = 2,

        ERROR_NOT_ENOUGH_MEDAL = 3,

        ERROR_MAX_ITEM = 4,

        ERROR_COMPOSE_NUM_PARAM = 5,

        ERROR_COMPOSE_MAX = 6,

        ERROR_NO_COMPOSE_SHOP = 7,

        ERROR_NOT_ENOUGH_LEVEL = 8,

        ERROR_NO_REGIST = 9,
    }

    /**
	 * アイテム合成所終了コマンド Response<p>
	 *
	 */
    public class Response : ResponseData
    {

        // アイテム合成完了の状態
        public int itemComposeShopResponseStatus;

        // アイテム合成所のアイテム情報
        public List<ProtocolItemComposeShopData> shopItemList;

        // 合成で増減したアイテム情報
        public List<ProtocolItemData> changeUserItemDataList;
    }
}
