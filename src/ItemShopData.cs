/*
 * Loads the item shop from server rows joined to master rows and keeps them grouped by master
 * category. It also keeps the list of enabled category master rows. SetItemShopData must run
 * first, since GetEnableCategoryMstList reads a field that is null before then. The buy methods
 * reset buyStatus and send an ItemShopEndCmd; SetBuyStatus stores the result.
 * GetCampaignStringByHeroStone builds a Japanese deadline text from the purchase product list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ItemShopData : BaseData {
    /// <summary>
    /// Kept in categoryList order. An entry is null when no master category matches, because
    /// List.Find returns null, and duplicate ids add the same row twice.
    /// </summary>
    private List<MstItemShopCategory>                   enableCategoryMstList = null;       // 有効なカテゴリリスト
    /// <summary>
    /// Keyed by master category; within a category, entries keep the order of the server itemList.
    /// </summary>
    private Dictionary<int, List<ItemShopOneData>>      allShopMap = null;                  // 全てのショップリスト ( 全て保存する )

    /// <summary>
    /// Reset to NONE before every buy request.
    /// </summary>
    public int buyStatus;


    // =========================================
    // レスポンスに含まれるステータス
    public enum ResponseStatus
    {
        NONE = 0,
        OK = 1,
        ERROR_NO_TARGET_ITEM = 2,
        ERROR_NOT_ENOUGH_PRICE = 3,
        ERROR_MAX_ITEM = 4,
        ERROR_BUY_NUM_PARAM = 5,
        ERROR_BUY_MAX = 6,
    }

    // resetType of a shop item (0 = never reset)
    public enum RESET_INTERVAL
    {
        NONE = 0,
        DAY,
        WEEK,
        MONTH,
    }

    // =========================================
    // 購入処理を行わない場合のクリアメソッド
    public void ClearData ()
    {
        mInit = false;
        mReq  = false;
    }

    // アイテムショップリストデータを設定する
    public void SetItemShopData( List<int> categoryList, List<ProtocolItemShopData> itemList ) {
        List<ProtocolMstItemShopData> shop     = CloneMstManager.GetInstance().cloneMstData.mItemShop.getList();
        List<MstItemShopCategory>     category = CloneMstManager.GetInstance().cloneMstData.mItemShopCategory.getList();
        // If either master list is null, nothing is rebuilt and the earlier lists and map stay in
        // place.
        if( shop != null && category != null) {
            // リストをコピージェネリックを利用してListクラス利用
            enableCategoryMstList = new List<MstItemShopCategory>();
            foreach( int cat in categoryList ) {
                enableCategoryMstList.Add( category.Find(item => item.category == cat) );
            }

            // リストをコピージェネリックを利用してListクラス利用
            allShopMap = new Dictionary<int, List<ItemShopOneData>>();

            foreach( ProtocolItemShopData one in itemList ) {
                ProtocolMstItemShopData shopData =
                    shop.Find(item => item.id == one.id );
                if( shopData == null ) {
                    continue;
                }
                // 有効なカテゴリでない場合はスルー
                if( !categoryList.Contains( shopData.category ) ) {
                    continue;
                }
                ItemShopOneData shopOne = new ItemShopOneData();
                shopOne.index = one.id;

                shopOne.sellEndTime     = ProjectUtil.ConvertTimeToTicks( shopData.endTime );
                shopOne.sellStartTime   = ProjectUtil.ConvertTimeToTicks( shopData.startTime );

                shopOne.itemId          = shopData.itemId;

                shopOne.maxExchangeNum  = shopData.maxExchangeNum;
                shopOne.nowExchangeNum  = one.nowExchangeNum;

                shopOne.num             = shopData.num;
                shopOne.price           = shopData.price;
                shopOne.price_item_id   = shopData.priceItemId;
                shopOne.resetType       = shopData.resetType;

                // A category's list is created the first time one of its items is seen.
                if( !allShopMap.ContainsKey( shopData.category ) ) {
                    allShopMap.Add( shopData.category, new List<ItemShopOneData>() );
                }
                allShopMap[ shopData.category ].Add( shopOne );
            }
        }
    }

    /// <summary>
    /// Valid only after SetItemShopData has built the list; before that the field is null.
    /// </summary>
    public IList<MstItemShopCategory> GetEnableCategoryMstList() {
        return enableCategoryMstList.AsReadOnly();
    }

    // 購入結果を保持する
    public void SetBuyStatus( int status ) {
        this.buyStatus = status;
    }

    /// <summary>
    /// The medal, preset and license shops are categories 1, 2 and 3 in the map.
    /// </summary>
    public IList<ItemShopOneData> getMedalShopList() {
        return getShopList( 1 );
    }


    public IList<ItemShopOneData> getPresetShopList() {
        return getShopList( 2 );
    }

    public IList<ItemShopOneData> getLicenseShopList() {
        return getShopList( 3 );
    }

    /// <summary>
    /// A null map or a missing category gives a new empty read-only list. For example,
    /// getShopList(5) with no category-5 items returns an empty list.
    /// </summary>
    public IList<ItemShopOneData> getShopList( int category ) {
        if( allShopMap == null || !allShopMap.ContainsKey( category ) ) {
            List<ItemShopOneData> list = new List<ItemShopOneData>();
            return list.AsReadOnly();
        }
        return allShopMap[ category ].AsReadOnly();
    }

    //-----------------------------------------------------------------------------
    /** @brief    ネットワークからデータをリクエスト数 */
    //-----------------------------------------------------------------------------
    protected override int RequestData() {
        return NetworkManager.Request( new ItemShopListCmd() );
    }

    //-----------------------------------------------------------------------------
    /** @brief    リクエストの完了チェック */
    //-----------------------------------------------------------------------------
    protected override bool IsRequestDone() {
        return NetworkManager.IsDone( mReqId );
    }


    /// <summary>
    /// All four buy methods do the same thing: reset buyStatus, send an ItemShopEndCmd for id and
    /// num, and return the request number.
    /// </summary>
    public int BuyMedalShop( int id, int num, CbSetUserItemList cbUserItemList ) {
        buyStatus = (int)ResponseStatus.NONE;
        ItemShopEndCmd cmd = new ItemShopEndCmd( id, num, cbUserItemList );
        return NetworkManager.Request( cmd );
    }

    public int BuyPresetShop( int id, int num, CbSetUserItemList cbUserItemList ) {
        buyStatus = (int)ResponseStatus.NONE;
        ItemShopEndCmd cmd = new ItemShopEndCmd( id, num, cbUserItemList );
        return NetworkManager.Request( cmd );
    }

    public int BuyLicenseShop( int id, int num, CbSetUserItemList cbUserItemList ) {
        buyStatus = (int)ResponseStatus.NONE;
        ItemShopEndCmd cmd = new ItemShopEndCmd( id, num, cbUserItemList );
        return NetworkManager.Request( cmd );
    }
    public int BuyShopItem( int id, int num, CbSetUserItemList cbUserItemList ) {
        buyStatus = (int)ResponseStatus.NONE;
        ItemShopEndCmd cmd = new ItemShopEndCmd( id, num, cbUserItemList );
        return NetworkManager.Request( cmd );
    }   
    public string GetCampaignStringByHeroStone() {
        string strAnnounce = string.Empty;
        List<HeroStoneData> heroStone = PurchaseManager.GetInstance().GetPurchaseProductList();

        if( heroStone != null ) {
            // ヒーロー石チェック
            foreach( HeroStoneData data in heroStone ) {
                // Each product with infoIcon 1 overwrites the text, so the last such product in
                // the list wins; with none, or a null list, the result is empty.
                if( data.infoIcon == 1 ) {
                    // 有効期限が有る場合
                    strAnnounce =
                        data.sellEndTime.Year.ToString() + "年" +
                        data.sellEndTime.Month.ToString() + "月" +
                        data.sellEndTime.Day.ToString() + "日　";
                    // The hour is not padded but the minute is: hour 9 and minute 5 give "9：05",
                    // followed by the full-width spaces and the closing text.
                    strAnnounce +=
                        data.sellEndTime.Hour.ToString() + "：" +
                        data.sellEndTime.Minute.ToString( "00" ) + "　まで！";
                }
            }
        }

        return strAnnounce;
    }

    public string GetCampaignStringByLicense() {
        // Always returns an empty string.
        return string.Empty;
    }
}
