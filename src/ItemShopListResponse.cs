using System.Collections.Generic;
using JsonFx.Json;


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
