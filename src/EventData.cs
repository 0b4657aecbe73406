/*
 * Holds one event's definition, with defaults set in the constructor so that a fresh object has an
 * invalid event id and empty strings. The bonus-character list answers two questions: one
 * character's ratio at a given time, and a cached sum of bonusRatio2 over the characters the
 * player owns.
 */
using System;
using System.Collections.Generic;

public class EventData
{
	public EventData()
	{
		this.eventId = EventData.EVENT_ID_INVALID;
		this.eventType = EventData.Type.INVALID;
		this.eventName = string.Empty;
		this.rewardMsg = string.Empty;
		this.bannerPath = string.Empty;
		this.topBannerPath = string.Empty;
		this.pointItemList = null;
		this.timeBoostEnable = false;
		this.endTime = default(DateTime);
		this.twitterPath = string.Empty;
		this.shopId = 0;
		this.twitterEnable = 0;
	}

	public bool isBonusChara(int charaId, DateTime now)
	{
		return this.getBonusRatio(charaId, now, true) != 0;
	}

	/// <summary>
	/// The current time is converted with ProjectUtil.ConvertTicksToTime to the unit of startTime
	/// and endTime, and both ends of the window count as inside. Passing isCheckTime false ignores
	/// the window.
	/// </summary>
	public int getBonusRatio(int charaId, DateTime now, bool isCheckTime = true)
	{
		EventBonusChara eventBonusChara = this.bonusCharaList.Find((EventBonusChara item) => item.charaId == charaId);
		if (eventBonusChara != null)
		{
			long num = ProjectUtil.ConvertTicksToTime(now.Ticks);
			if (!isCheckTime || (eventBonusChara.startTime <= num && num <= eventBonusChara.endTime))
			{
				return eventBonusChara.bonusRatio;
			}
		}
		return 0;
	}

	public int getBonusRatio2(DateTime now, bool isCheckTime = true)
	{
		// A negative value means nothing is cached yet. The sum covers characters the player owns
		// whose window holds now: two owned characters with 10 and 5 give 15. Once cached, later
		// calls return it whatever now they pass.
		if (this.bonusRatio2 < 0)
		{
			this.bonusRatio2 = 0;
			foreach (EventBonusChara eventBonusChara in this.bonusCharaList)
			{
				bool flag = false;
				foreach (UserCharaData userCharaData in DataManager.GetUserCharadata())
				{
					if (eventBonusChara.charaId == userCharaData.charaId)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
				}
				else if (eventBonusChara != null)
				{
					long num = ProjectUtil.ConvertTicksToTime(now.Ticks);
					if (!isCheckTime || (eventBonusChara.startTime <= num && num <= eventBonusChara.endTime))
					{
						this.bonusRatio2 += eventBonusChara.bonusRatio2;
					}
				}
			}
		}
		return this.bonusRatio2;
	}

	public void resetBonusRatio2()
	{
		// Must be called when the bonus list or the owned characters change, or getBonusRatio2
		// keeps the old sum.
		this.bonusRatio2 = -1;
	}

	/// <summary>
	/// Has no initializer, so it holds the int default 0.
	/// </summary>
	public static readonly int EVENT_ID_INVALID;

	public int eventId;

	public EventData.Type eventType;

	public string eventName;

	public string rewardMsg;

	public string twitterPath = string.Empty;

	public string topBannerPath;

	public string bannerPath;

	public bool timeBoostEnable;

	public bool onceBoostEnable;

	public DateTime startTime;

	public DateTime endTime;

	public int shopId;

	public int twitterEnable;

	public List<EventPointItem> pointItemList;

	public List<EventBonusChara> bonusCharaList = new List<EventBonusChara>();

	public Dictionary<int, int> bonusCharaMap = new Dictionary<int, int>();

	public Dictionary<int, int> openQuestIdByPoint;

	public List<EventChallengeBonusChara> challengeBonusCharaList = new List<EventChallengeBonusChara>();

	public Dictionary<int, EventChallengeBonusChara> challengeBonusCharaMap = new Dictionary<int, EventChallengeBonusChara>();

	private int bonusRatio2 = -1;

	public enum Type
	{
		INVALID,
		RANKING,
		CHARA_GROW,
		INVASION,
		SEPARATE,
		RAID,
		CHALLENGE
	}
}
