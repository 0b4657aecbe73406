/*
 * Carries one event's settings as received and turns them into an EventData through cnv, which
 * also takes the event's point rewards and bonus character lists. cnv copies the plain fields and
 * builds lookup dictionaries from the lists. When a cloned master event entry with the same
 * eventId exists, cnv also fills the shop, share path and start and end times from it.
 */
using System.Collections.Generic;

public class ProtocolEventInfo
{
    public int eventId;
    // イベント開催種別(1:親密度UP＆ドロップアイテム取得数UP, 2:親密度UP, 3:ドロップアイテム取得数UP、4:一緒に時間を過ごした間、ドロップアイテム取得数UP)
    public int eventType;
    public string eventName;
    public string rewardMsg;
    public string topBannerPath;
    public string bannerPath;

    // 持ち時間ブースト（時間ブースト有効化有無）
    public short boostEnable;
    // イベント開催中に初クリアでブースト回復（初回ブースト有効化有無）
    public short onceBoostEnable;
    public long endTime;

    public int twitterEnable;

    public ProtocolEventInfo()
    {
    }

    /// <summary>
    /// pointList and bonusCharaList must be non-null, because both are iterated without a check.
    /// challengeBonusCharaList may be null, which leaves an empty challenge map.
    /// </summary>
    public EventData cnv(List<EventPointItem> pointList, List<EventBonusChara> bonusCharaList, List<EventChallengeBonusChara> challengeBonusCharaList)
    {
        EventData ret = new EventData();
        ret.eventId = this.eventId;
        ret.eventName = this.eventName;
        ret.rewardMsg = ProjectUtil.ConvertStr(this.rewardMsg);
        ret.bannerPath = this.bannerPath;
        ret.topBannerPath = this.topBannerPath;
        ret.pointItemList = pointList;
        
        // イベントポイントによるクエスト開放情報
        ret.openQuestIdByPoint = new Dictionary<int, int>();
        for(int i=0; i < ret.pointItemList.Count; i++)
        {
            if(ret.pointItemList[i].openQuestId != 0)
            {
                // Keys are quest ids and values are the event point that unlocks each one; two
                // point items naming the same quest make Dictionary.Add throw.
                ret.openQuestIdByPoint.Add(ret.pointItemList[i].openQuestId, ret.pointItemList[i].eventPoint);
            }
        }

        ret.timeBoostEnable = boostEnable  != 0 ? true : false;
        ret.onceBoostEnable = onceBoostEnable != 0 ? true : false;
        ret.eventType = (EventData.Type)eventType;
        ret.bonusCharaList = bonusCharaList;

        ret.bonusCharaMap = new Dictionary<int, int>();
        foreach (var bonus in bonusCharaList)
        {
            // Only the first entry for each charaId is kept, and later duplicates are ignored.
            if(!ret.bonusCharaMap.ContainsKey(bonus.charaId)){
                // Stored as a percentage that includes the base, so a bonusRatio of 30 becomes
                // 130.
                ret.bonusCharaMap.Add(bonus.charaId, bonus.bonusRatio + 100);
            }
        }

        ret.challengeBonusCharaList = challengeBonusCharaList;
        ret.challengeBonusCharaMap = new Dictionary<int, EventChallengeBonusChara>();
        if(challengeBonusCharaList != null)
        {
            foreach (var bonus in challengeBonusCharaList)
            {
                if (!ret.challengeBonusCharaMap.ContainsKey(bonus.charaId))
                {
                    ret.challengeBonusCharaMap.Add(bonus.charaId, bonus);
                }
            }
        }

        ret.twitterEnable = this.twitterEnable;

        var mstData = CloneMstManager.GetInstance().cloneMstData.mEventData.getList().Find(item => { return item.eventId == this.eventId; });
        // With no matching master entry, twitterPath, shopId and both times keep EventData's
        // defaults.
        if(mstData != null)
        {
            ret.twitterPath = mstData.twitterPath;
            ret.shopId = mstData.shopId;
            var endTimeEpoch = ProjectUtil.ConvertTimeToTicks(mstData.endTime);
            ret.endTime = new System.DateTime(endTimeEpoch);
            var startTimeEpoch = ProjectUtil.ConvertTimeToTicks(mstData.startTime);
            ret.startTime = new System.DateTime(startTimeEpoch);
        }

        return ret;
    }
}
