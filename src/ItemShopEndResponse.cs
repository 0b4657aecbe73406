using System.Collections.Generic;

/**
 * アイテムショップ終了レスポンス.<p>
 *
 *
 *
 */
public class ItemShopEndResponse : ResponseData
{
    // アイテム購入完了の状態
    public int itemShopResponseStatus;

    // ショップカテゴリ
    public List<int> shopCategoryList;

    // ショップアイテムリスト
    public List<ProtocolItemShopData> shopItemList;

    // 購入／消費で増減したアイテム情報
    public List<ProtocolItemData> changeUserItemDataList;

    // 購入で増減したアイテム限界情報のリスト
    public List<ProtocolUserLimitItem> limitItemList;
    //	PVPカードの増減情報
    public List<ProtocolUserPvpCardData> changePvpCardData;
}
