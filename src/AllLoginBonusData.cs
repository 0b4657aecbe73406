/*
 * Loads the login bonus state from the server and turns the response into plain holders for the
 * client. RequestData sends a LoginBonusCmd through NetworkManager with SetLoginBonusData as its
 * callback, and IsRequestDone polls NetworkManager with mReqId. When the response arrives, the
 * callback clears the old state and builds three things. The first is the normal bonus. The second
 * is a list of event bonuses, each joined to its master entry from CloneMstManager by
 * loginBonusEventId and sorted by priority. The third is a list of wonder pots copied through
 * CopyUserWonderPot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginBonusData
{
    public List<ItemData> loginBonusItemList = null;
    public int recvLoginBonusDayIndex;
    public int totalLoginBonusDayNum;
    public ItemData totalLoginBonusItem;
    public int totalLoginNum = 0;
    public ProtocolItemData pickupTotalLoginBonusItem;
    public int pickupTotalLoginNum;
}

public class LoginBonusDataEvent
{
    public List<ItemData> loginBonusItemList = null;
    public int recvLoginBonusDayIndex;
    public string bannerPath;
    public int priority;
    public bool isEnableTime;
    public DateTime startTime;
    public DateTime endTime;
    public int eventType;
    public string charaTexturePath;
    public string charaMessage;
    public DateTime recvLimitTime;
    /// <summary>
    /// True only when recvLimitTime differs from endTime. SetLoginBonusData sets recvLimitTime to
    /// endTime when the master recvEndTime is 0 or equals endTime, so those events report false
    /// here.
    /// </summary>
    public bool isEnableRecvLimit
    {
        get
        {
            return recvLimitTime != endTime;
        }
    }
}

public class AllLoginBonusData : BaseData
{
    public LoginBonusData normal = null;
    public List<LoginBonusDataEvent> eventList = new List<LoginBonusDataEvent>();
    public long usedHelperNum;
    public int rookieCampEnable;
    public List<UserWonderPot> userWonderPotList = new List<UserWonderPot>();
    public long rookieCampEnd;
    public int rookieCampGachaId;
    public bool weekToWeek;
    public bool isDispProveInfo;

    public AllLoginBonusData()
    {
        normal = null;
        eventList.Clear();
    }

    /// <summary>
    /// Response callback. It clears normal and eventList first so nothing from an earlier response
    /// survives. normal stays null when the response carries no loginBonus.
    /// </summary>
    void SetLoginBonusData(LoginBonusCmd.Response loginBonusRes)
    {
        this.normal = null;
        this.eventList.Clear();
        this.usedHelperNum = loginBonusRes.usedHelperNum;
        this.rookieCampEnable = loginBonusRes.rookieCampEnable;
        // Kept as ticks in a long, while the event times below are wrapped in DateTime.
        this.rookieCampEnd = ProjectUtil.ConvertTimeToTicks(loginBonusRes.rookieCampEnd);
        this.rookieCampGachaId = loginBonusRes.rookieCampGachaId;
        this.weekToWeek = loginBonusRes.weekToWeek;
        this.isDispProveInfo = loginBonusRes.isDispProveInfo;

        ProtocolLoginBonusData srcData = loginBonusRes.loginBonus;
        if (srcData != null)
        {
            LoginBonusData dstData = new LoginBonusData();
            dstData.recvLoginBonusDayIndex = srcData.recvLoginBonusDayIndex;
            dstData.totalLoginBonusDayNum = srcData.totalLoginBonusDayNum;
            dstData.totalLoginNum = srcData.totalLoginNum;
            // Stays null when the server sends no total bonus item.
            dstData.totalLoginBonusItem = null;
            if (srcData.totalLoginBonusItem != null)
            {
                dstData.totalLoginBonusItem = new ItemData(srcData.totalLoginBonusItem.itemId, srcData.totalLoginBonusItem.num);
            }
            List<ItemData> itemList = new List<ItemData>();
            foreach (ProtocolItemData loginBonusItemData in srcData.loginBonusItemList)
            {
                itemList.Add(new ItemData(loginBonusItemData.itemId, loginBonusItemData.num));
            }
            dstData.loginBonusItemList = itemList;
            dstData.pickupTotalLoginNum = srcData.pickupTotalLoginNum;
            // Kept in its protocol type rather than converted to ItemData like the other items.
            dstData.pickupTotalLoginBonusItem = srcData.pickupTotalLoginBonusItem;
            this.normal = dstData;
        }

        List<ProtocolEventLoginBonusData> loginBonusEvents = loginBonusRes.eventLoginBonusList;
        // The master event list is fetched even when the response has no events.
        List<ProtocolMstLoginBonusEvent> dict = CloneMstManager.GetInstance().cloneMstData.mLoginBonusEvent.getList();
        if (loginBonusEvents != null)
        {
            foreach (ProtocolEventLoginBonusData eventLoginBonus in loginBonusEvents)
            {
                // The lambda on the next line captures this local rather than the loop variable.
                ProtocolEventLoginBonusData edit_eventLoginBonus = eventLoginBonus;
                // Find returns the first master entry with a matching id, or null when there is
                // none.
                ProtocolMstLoginBonusEvent mstEventLoginBonus = dict.Find(item => item.loginBonusEventId == edit_eventLoginBonus.loginBonusEventId);
                if (mstEventLoginBonus != null)
                {
                    LoginBonusDataEvent dstEventLoginBonus = new LoginBonusDataEvent();

                    dstEventLoginBonus.recvLoginBonusDayIndex = edit_eventLoginBonus.receiveIndex;
                    dstEventLoginBonus.bannerPath = mstEventLoginBonus.bannerPath;
                    dstEventLoginBonus.priority = mstEventLoginBonus.priority;
                    dstEventLoginBonus.isEnableTime = (mstEventLoginBonus.enableTimeFlag == 1);
                    dstEventLoginBonus.startTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstEventLoginBonus.startTime));
                    dstEventLoginBonus.endTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstEventLoginBonus.endTime));
                    // A recvEndTime of 0 means no separate receive deadline. For example,
                    // recvEndTime 0 with endTime E gives recvLimitTime E, so isEnableRecvLimit is
                    // false.
                    if (mstEventLoginBonus.recvEndTime == 0 || mstEventLoginBonus.recvEndTime == mstEventLoginBonus.endTime)
                    {
                        dstEventLoginBonus.recvLimitTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstEventLoginBonus.endTime));
                    }
                    else
                    {
                        dstEventLoginBonus.recvLimitTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mstEventLoginBonus.recvEndTime));
                    }
                    dstEventLoginBonus.eventType = mstEventLoginBonus.eventType;
                    dstEventLoginBonus.charaMessage = mstEventLoginBonus.charaMessage;
                    dstEventLoginBonus.charaTexturePath = mstEventLoginBonus.charaTexturePath;

                    dstEventLoginBonus.loginBonusItemList = new List<ItemData>();
                    // Takes the first enableCountNum pairs from the parallel lists itemIdList and
                    // itemNumList, using the same index for both. For example, enableCountNum 3
                    // builds items from indexes 0, 1 and 2.
                    for (int i = 0; i < mstEventLoginBonus.enableCountNum; i++)
                    {
                        dstEventLoginBonus.loginBonusItemList.Add(new ItemData(mstEventLoginBonus.itemIdList[i], mstEventLoginBonus.itemNumList[i]));
                    }

                    this.eventList.Add(dstEventLoginBonus);
                }
                else
                {
                    // An event id with no master entry is logged and left out of eventList.
                    Debug.LogError("Error : Invalid EventLoginBonus : " + eventLoginBonus.loginBonusEventId);
                }
            }

            // 優先度ソート
            this.eventList.Sort(delegate(LoginBonusDataEvent a, LoginBonusDataEvent b)
            {
                // Highest priority first; for example, priority 5 sorts before priority 2.
                // List.Sort is not stable, so events with equal priority may come out in any
                // order.
                return b.priority - a.priority;
            });
        }

        // ロート補充機情報
        userWonderPotList = new List<UserWonderPot>();
        if (loginBonusRes.userWonderPotList != null)
        {
            foreach (UserWonderPot userWonderPot in loginBonusRes.userWonderPotList)
            {
                userWonderPotList.Add(CopyUserWonderPot(userWonderPot));
            }
        }
    }

    // リクエスト送信.
    override protected int RequestData()
    {
        // Wraps SetLoginBonusData as the callback and returns the value from
        // NetworkManager.Request.
        return NetworkManager.Request(new LoginBonusCmd(
            new CbLoginBonusData(SetLoginBonusData)
        ));
    }

    // リクエストOKか.
    override protected bool IsRequestDone()
    {
        return NetworkManager.IsDone(mReqId);
    }

    /// ==========================================================================
    /// <summary>
    /// 引数のユーザーデータを複製する
    /// 複製したデータは他のユーザーデータに影響を受けないようになる。
    /// </summary>
    /// <param name="inData"></param>
    /// <returns></returns>
    public static UserWonderPot CopyUserWonderPot(UserWonderPot inData)
    {
        UserWonderPot tempData = new UserWonderPot();
        tempData.guid = inData.guid;                                                        // 獲得ID
        tempData.potId = inData.potId;                                                      // ロートID
        tempData.insertTime = ProjectUtil.ConvertTimeToTicks(inData.insertTime);            // 獲得日
        tempData.receivedCount = inData.receivedCount;                                      // 受け取った累計個数
        tempData.receiveFinishTime = ProjectUtil.ConvertTimeToTicks(inData.receiveFinishTime); // 受取完了日（残量が上限に達したら入る）
        tempData.saleFinishTime = ProjectUtil.ConvertTimeToTicks(inData.saleFinishTime);    // 取得期限の日時
        tempData.status = inData.status;                                                    // 状態(サーバー参照)
        tempData.beforePotId = inData.beforePotId;                                          // 後に同じロートを取ったときの進化前ロートID
        return tempData;
    }
}
