/*
 * Holds one compose-shop entry: master fields and the user's exchange count, copied in by
 * ItemComposeShopData.
 */
using UnityEngine;

public class ItemComposeShopOneData {
	public int index = 1;
	public int itemId = 0;
	public int num = 0;
    public int composeSortIndex = 0;
    public int composeItemId = 0;
    public int composeItemNum = 0;
    public int decomposeSortIndex = 0;
    public int decomposeItemId = 0;
    public int decomposeItemNum = 0;
    public int maxExchangeNum = 0;
    public int nowExchangeNum = 0;
    public int needFacilityLevel = 0;
    public long startTime = 0;
    public long endTime = 0;
    public int isCollabo = 0;
    public int collaboNum = 0;


    /// <summary>
    /// Returns -1 when maxExchangeNum is 0 or below; otherwise it returns the remaining count, so
    /// max 5 and now 2 gives 3.
    /// </summary>
    public int getExchangeableNum()
    {
        if ( maxExchangeNum <= 0)
        {
            return -1;
        }

        return (maxExchangeNum - nowExchangeNum);
    }
}
