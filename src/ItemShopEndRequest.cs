/**
 * アイテムショップ終了リクエスト
 *
 *
 *
 */
public class ItemShopEndRequest : RequestData
{
    // ID
    public int id;

    // 購入数
    public int buyNum;


    public ItemShopEndRequest()
    {
        // Sets the request name; id and buyNum come from ItemShopEndCmd.
        cmd = "item_shop_end_request";
    }
}
