/// <summary>
/// Sends an item purchase (id and buy count) and applies the reply. The buy status is always
/// stored, and categories and items are refreshed only on OK. Changed items go to the caller's
/// callback, without a direct item-table write here. Limit counts and PVP card changes are applied
/// when present. Each optional list is checked for null on its own, so a reply may carry any subset
/// of them.
/// </summary>
public class ItemShopEndCmd : AbstractCmd
{

    // ショップ終了リクエスト
    private ItemShopEndRequest req;

    CbSetUserItemList cbUserItemList;
    public ItemShopEndCmd(int id, int buyNum, CbSetUserItemList cbUserItemList)
    {
        req = new ItemShopEndRequest();
        req.id = id;
        req.buyNum = buyNum;
        this.cbUserItemList = cbUserItemList;
    }

    /**
     * 送信用リクエストデータ取得
     * 
     * @return リクエストデータを返す
     */
    public override RequestData GetRequestData()
    {
        return req;
    }

    public override void ProcessData(string str)
    {
        UnityEngine.Debug.Log(str);
        ItemShopEndResponse json = LitJson.JsonMapper.ToObject<ItemShopEndResponse>(str);

        DataManager.SetItemShopDataBuyStatus(json.itemShopResponseStatus);
        if (json.itemShopResponseStatus == (int)ItemShopData.ResponseStatus.OK)
        {
            DataManager.SetItemShopData(json.shopCategoryList, json.shopItemList);
        }
        if(null != json.changeUserItemDataList)
        {
            // アイテムの追加分を更新する。
            cbUserItemList(json.changeUserItemDataList);
        }
        if(null != json.limitItemList)
        {
            DataManager.GetInstance().SetUserLimitItemList(json.limitItemList);
        }
        if (null != json.changePvpCardData)
        {
            // 変更されたPVPカードの項目を更新
            DataManager.GetPvpMediumManager().UpdateByServerData(json.changePvpCardData);
        }
    }
}
