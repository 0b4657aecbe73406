/*
 * Requests the item shop listing with no parameters. ProcessData logs the raw reply and stores its
 * categories and items together in DataManager.
 */
using UnityEngine;

// アイテムショップリストコマンド
public class ItemShopListCmd : AbstractCmd
{

    // ショップリクエスト
    private NoParameterRequest req;

    /**
     * コンストラクタ.
     */
    public ItemShopListCmd()
    {
        req = new NoParameterRequest("item_shop_list_request");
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
        UnityEngine.Debug.Log(str);
        ItemShopListResponse jsonData = LitJson.JsonMapper.ToObject<ItemShopListResponse>(str);
        // Categories and items are always replaced as a pair from the same reply.
        DataManager.SetItemShopData(jsonData.shopCategoryList, jsonData.shopItemList);
    }
}
