/*
 * Builds one hero-stone product for the shop from three inputs given to the constructor: master
 * product data, the user's purchase record and the store's price text. Amounts, bonus item, limit,
 * sale period, info and discount flag come from master data. The purchase count and pot ID come
 * from the user record, and the price is the store text reduced to its digits. The query methods
 * only read fields that the constructor set.
 */
using System;
using System.Text.RegularExpressions;

/// <summary>
/// ヒーローストーンデータ
/// </summary>
public class HeroStoneData
{
    public int id;
    public int chargeNum;
    public int freeNum;
    public int price;
    public ItemData bonusItem;
    public DateTime sellStartTime;
    public DateTime sellEndTime;
    public string infoText;
    public int infoIcon;        // 情報アイコン
    public int purchasePossibleNum; // 購入可能数
    public int potId;           // 錬金の壺ID;
    public int isDiscount;      // セール中（10％OFFなど）なら1、そうでなければ0

    /// <summary>
    /// ユーザデータ・マスタデータ
    /// </summary>
    /// <param name="userData">ユーザーデータ</param>
    /// <param name="mstData">マスターデータ</param>
    /// <param name="storeData">ストアデータ</param>
    public HeroStoneData( 
        ProtocolPurchaseInfo userData,
        ProtocolMstPurchaseProduct mstData, 
        PurchaseManager.StoreProductInfo storeData)
    {
        id = mstData.productIdCommon;
        chargeNum = mstData.addHeroStoneCharge;
        freeNum = mstData.addHeroStoneFree;
        // A bonus ID of 0 means no bonus, so bonusItem stays null, and IsEnableBonus tests for
        // exactly that.
        if (mstData.bonusItemId != 0)
        {
            bonusItem = new ItemData(mstData.bonusItemId, mstData.bonusNum);
        }
        infoText = mstData.infoText;
        infoIcon = mstData.infoIcon;
        // Remaining purchases, e.g. a limit of 3 with 1 purchase made gives 2; a count above the
        // limit gives a negative number.
        purchasePossibleNum = mstData.purchaseLimitNum - userData.purchaseCount;
        sellStartTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstData.startTime));
        sellEndTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstData.endTime));

        // 文字列から数字以外をトリムする
        string priceStr = storeData.Price;
        // Removes every non-digit, so a store string such as "¥1,200" becomes "1200" and then the
        // int 1200; a null Price would make Replace throw.
        Regex regex = new Regex("[^0-9]");
        priceStr = regex.Replace(priceStr, string.Empty);

        // 価格をint型に変換する
        if (!int.TryParse(priceStr, out price))
        {
            price = 0;
        }

        potId = userData.potId;

        isDiscount = mstData.isDiscount;
    }

    /// <summary>
    /// 配布ヒーローストーン量を取得する.
    /// </summary>
    /// <returns>ヒーローストーン量</returns>
    public int GetSumStoneNum()
    {
        // Paid and free parts added together, e.g. 100 + 10 gives 110.
        return chargeNum + freeNum;
    }

    /// <summary>
    /// ヒーローストーン配布時のボーナスがあるかどうかを取得する.
    /// </summary>
    /// <returns>ボーナスがある場合はtrue</returns>
    public bool IsEnableBonus()
    {
        return (bonusItem != null);
    }

    /// <summary>
    /// 購入可能かどうかを取得する.
    /// </summary>
    /// <returns>残りの購入可能数が0でない場合はtrue.</returns>
    public bool IsPurchaseLimit()
    {
        // True for any non-zero remainder, negatives included; a limit of 3 with 3 purchases
        // leaves 0 and gives false.
        return (purchasePossibleNum != 0);
    }
}
