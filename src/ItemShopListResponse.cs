using System.Collections.Generic;


/**
 * アイテムショップリストレスポンス.<p>
 *
 *
 *
 */
public class ItemShopListResponse : ResponseData
{
    // ショップカテゴリ
    public List<int> shopCategoryList;

    // ショップアイテムリスト
    public List<ProtocolItemShopData> shopItemList;
}
