/*
 * Holds one item shop entry filled by ItemShopData; getExchangeableNum returns -1 when
 * maxExchangeNum is 0 or below, otherwise max minus now.
 */
using UnityEngine;

public class ItemShopOneData {
    public int index = 0;
    public int itemId = 0;
    public int num = 0;
    public int price_item_id = 0;
    public int price = 0;
    public int maxExchangeNum = 0;
    public int nowExchangeNum = 0;
    public long sellStartTime = 0;
    public long sellEndTime = 0;
    public int resetType = 0;


    public int getExchangeableNum()
    {
        if ( maxExchangeNum <= 0)
        {
            return -1;
        }

        return (maxExchangeNum - nowExchangeNum);
    }
}
