/*
 * Stock-slot stamp whose id is the manager's stock entry at Page * STOCK_NUM + index; assigning it
 * does nothing.
 */
using UnityEngine;

//*********************************************************
// ストックチャットスタンプ.
//*********************************************************
public class MenuChatStockStamp : MenuChatStampItem {
    public override int StampId { get { return mManager.StockList[mManager.Page * MenuChatManager.STOCK_NUM + mIndex]; } set { } }
}
