/*
 * Builds the compose-shop list and sends the list and compose requests. SetItemComposeShopData
 * joins each server row to its master row by id. Each joined pair becomes an
 * ItemComposeShopOneData entry, and getComposeShopList hands these out as a read-only view.
 * composeStatus holds an int ResponseStatus value. ClearData and ComposeShopItem reset it to NONE,
 * and SetComposeStatus stores a result in it. RequestData and IsRequestDone plug the list command
 * into the BaseData request cycle.
 */
using System.Collections.Generic;

using UnityEngine;

public class ItemComposeShopData : BaseData {
    /// <summary>
    /// Stays null until SetItemComposeShopData runs with non-null master data; getComposeShopList
    /// turns null into an empty list.
    /// </summary>
    private List<ItemComposeShopOneData> itemComposeShopList = null;

    /// <summary>
    /// Reset to NONE before each compose request, so a status left from an earlier request is not
    /// read as the new one.
    /// </summary>
    public int composeStatus;

    // =========================================
    // レスポンスに含まれるステータス
    public enum ResponseStatus
    {
        NONE                        = 0,
        OK                          = 1,
        ERROR_NO_TARGET_ITEM        = 2,
        ERROR_NOT_ENOUGH_ITEM       = 3,
        ERROR_MAX_ITEM              = 4,
        ERROR_COMPOSE_NUM_PARAM     = 5,
        ERROR_COMPOSE_MAX           = 6,
        ERROR_NO_COMPOSE_SHOP       = 7,
        ERROR_NOT_ENOUGH_LEVEL      = 8,
    }

    // =========================================
    // 購入処理を行わない場合のクリアメソッド
    public void ClearData ()
    {
        mInit = false;
        mReq  = false;

        composeStatus = (int)ResponseStatus.NONE;
    }

    // 合成ショップリストデータを設定する
    public void SetItemComposeShopData( List<ProtocolItemComposeShopData> itemList ) {
        // If the master list is null, the whole method does nothing and the previous list stays in
        // place.
        List<ProtocolMstItemComposeShopData> itemCompose = CloneMstManager.GetInstance().cloneMstData.mItemComposeShop.getList();

        if( itemCompose != null ) {
            // リストをコピージェネリックを利用してListクラス利用
            itemComposeShopList = new List<ItemComposeShopOneData>();

            // A null itemList is treated as empty, so the result is an empty list and no exception
            // is thrown.
            foreach( ProtocolItemComposeShopData one in itemList ?? new List<ProtocolItemComposeShopData>() ) {
                // A server row with no matching master id is dropped. For example, with server ids
                // 3 and 7 and only 3 in the master data, the list gets one entry.
                ProtocolMstItemComposeShopData shopData =
                    itemCompose.Find(item => item.id == one.id );
                if( shopData == null ) {
                    continue;
                }
                ItemComposeShopOneData shop = new ItemComposeShopOneData();
                shop.index = one.id;

                shop.endTime = ProjectUtil.ConvertTimeToTicks( shopData.endTime );
                shop.startTime = ProjectUtil.ConvertTimeToTicks( shopData.startTime );

                shop.itemId = shopData.itemId;
                shop.num = shopData.num;

                shop.composeSortIndex = shopData.composeSortIndex;
                shop.composeItemId = shopData.composeItemId;
                shop.composeItemNum = shopData.composeItemNum;

                shop.decomposeSortIndex = shopData.decomposeSortIndex;
                shop.decomposeItemId = shopData.decomposeItemId;
                shop.decomposeItemNum = shopData.decomposeItemNum;

                shop.maxExchangeNum = shopData.maxExchangeNum;
                // Per-user values (nowExchangeNum, isCollabo, collaboNum) come from the server
                // row; every other field comes from the master row.
                shop.nowExchangeNum = one.nowExchangeNum;

                shop.needFacilityLevel = shopData.needFacilityLevel;
                shop.isCollabo = one.isCollabo;
                shop.collaboNum = one.collaboNum;

                itemComposeShopList.Add( shop );
            }
        }
    }

    // アイテム合成成功or失敗を保持する
    public void SetComposeStatus( int status ) {
        this.composeStatus = status;
    }

    // アイテム合成成功or失敗取得
    public int GetComposeStatus() {
        return this.composeStatus;
    }

    /// <summary>
    /// SetItemComposeShopData replaces the field with a new List, so a view taken earlier keeps
    /// showing the old entries.
    /// </summary>
    public IList<ItemComposeShopOneData> getComposeShopList() {
        if( itemComposeShopList == null ) {
            List<ItemComposeShopOneData> list = new List<ItemComposeShopOneData>();
            return list.AsReadOnly();
        }
        return itemComposeShopList.AsReadOnly();
    }

    //-----------------------------------------------------------------------------
    /** @brief    ネットワークからデータをリクエスト数 */
    //-----------------------------------------------------------------------------
    protected override int RequestData() {
        // Returns NetworkManager's request number; IsRequestDone polls completion through mReqId.
        return NetworkManager.Request( new ItemComposeShopListCmd() );
    }

    //-----------------------------------------------------------------------------
    /** @brief    リクエストの完了チェック */
    //-----------------------------------------------------------------------------
    protected override bool IsRequestDone() {
        return NetworkManager.IsDone( mReqId );
    }

    /// <summary>
    /// Resets composeStatus, then sends the end command built from cmdType, the item list and the
    /// callback, and returns its request number.
    /// </summary>
    public int ComposeShopItem( int cmdType, List<ItemComposeShopEndCmd.ProtocolComposeItemData> composeItemData, CbSetUserItemList cbUserItemList ) {
        composeStatus = (int)ResponseStatus.NONE;
        ItemComposeShopEndCmd cmd = new ItemComposeShopEndCmd( cmdType, composeItemData, cbUserItemList );
        return NetworkManager.Request( cmd );
    }
}
