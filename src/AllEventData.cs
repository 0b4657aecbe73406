/*
 * Keeps the current event's definition and the player's record for it, both filled by the
 * EventInfoCmd request sent from RequestData, whose two callbacks store them through SetEventData
 * and SetUserEventData. The player's record is then split into per-kind managers for invasion,
 * separate, pre-raid and challenge data. The nested EventBoostManager keeps its own references to
 * the same two records, so each setter here passes the new object on to it. RequestFinishTutorial
 * sends an EventEntryCmd, and its result replaces the player's record in the same way.
 */
using System;

public class AllEventData : BaseData
{
	public AllEventData(ItemTable reference)
	{
		this.refItemTable = reference;
		// The boost manager is wired to the item table's SetUserItemList and to
		// SetUserEventDataByBoost, so one item-use result updates both the inventory and this
		// record's boost end time.
		this.boostManager = new AllEventData.EventBoostManager(new CbSetUserItemList(reference.SetUserItemList), new UserItemUseCmd.CbResult(this.SetUserEventDataByBoost));
	}

	public UserEventData GetUserEventData()
	{
		return this.userEventData;
	}

	public EventData GetEventData()
	{
		return this.eventData;
	}

	public void InitData()
	{
		this.mInit = false;
		this.mReq = false;
	}

	private void SetUserEventData(UserEventData userEventData, EventInfoResponse res)
	{
		this.userEventData = userEventData;
		// The boost manager is pointed at the new record before the response checks below, so it
		// follows the record even when no response is passed.
		this.boostManager.SetReference(userEventData);
		// No record yet (EventInfoCmd passes no response): no per-kind data to set.
		if (res == null)
		{
			return;
		}
		if (res.userEventData.invasion != null)
		{
			this.eventInvasionData.SetServerData(userEventData.eventId, res.userEventData.invasion);
		}
		if (res.userEventData.separate != null)
		{
			// Unlike the other managers, this one is created only when a response carries separate
			// data, so GetEventSeparateManager returns null until then, and each such response
			// replaces it.
			this.eventSeparateData = new EventSeparateManager();
			this.eventSeparateData.SetServerData(userEventData.eventId, userEventData.eventPoint, res.userEventData.separate);
		}
		if (res.userEventData.preRaid != null)
		{
			this.eventPreRaidData.SetServerData(userEventData.eventId, res.userEventData.preRaid);
		}
		if (res.userEventData.challenge != null)
		{
			this.eventChallengeData.SetServerData(userEventData.eventId, res.userEventData.challenge);
		}
	}

	public void SetUserEventDataByBoost(UserItemUseCmd.Response res)
	{
		if (res.useItem == null)
		{
			return;
		}
		// Only the time-boost item (the same id GetTimeBoostItemId returns) changes the finish
		// time; results for the once-boost item or any other item leave it as it is.
		if (res.useItem.itemId == 22001)
		{
			this.userEventData.boostFinishTime = res.effectFinishTime;
		}
	}

	private void SetEventData(EventData eventData)
	{
		this.eventData = eventData;
		this.boostManager.SetReference(eventData);
	}

	public AllEventData.EventBoostManager GetBoostManager()
	{
		return this.boostManager;
	}

	public EventInvasionManager GetEventInvasionManager()
	{
		return this.eventInvasionData;
	}

	public EventSeparateManager GetEventSeparateManager()
	{
		return this.eventSeparateData;
	}

	public EventPreRaidManager GetEventPreRaidManager()
	{
		return this.eventPreRaidData;
	}

	public EventChallengeManager GetEventChallengeManager()
	{
		return this.eventChallengeData;
	}

	protected override int RequestData()
	{
		// The returned request id goes to the base class; SetEventData and SetUserEventData run
		// when the response is handled.
		return NetworkManager.Request(new EventInfoCmd(new CbSetEventData(this.SetEventData), new CbSetUserEventData(this.SetUserEventData)));
	}

	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone(this.mReqId);
	}

	public int RequestFinishTutorial()
	{
		// With no event loaded, or an event id of 0 (the default of EVENT_ID_INVALID), nothing is
		// sent and 0 is returned.
		if (this.eventData != null && this.eventData.eventId != 0)
		{
			return NetworkManager.Request(new EventEntryCmd(this.eventData.eventId, new EventEntryCmd.CbResult(this.cdEventEntryResult)));
		}
		return 0;
	}

	private void cdEventEntryResult(EventEntryCmd.Response res)
	{
		// The entry response replaces the whole record, but of the per-kind managers only invasion
		// data is refreshed here.
		this.userEventData = res.userEventData.cnv();
		this.boostManager.SetReference(this.userEventData);
		if (res.userEventData.invasion != null)
		{
			this.eventInvasionData.SetServerData(this.userEventData.eventId, res.userEventData.invasion);
		}
	}

	public bool IsDispTutorial()
	{
		// A missing record counts as not finished, so the tutorial shows before any data arrives.
		return this.userEventData == null || !this.userEventData.finishTutorial;
	}

	private ItemTable refItemTable;

	private EventData eventData;

	private UserEventData userEventData;

	private AllEventData.EventBoostManager boostManager;

	private EventSeparateManager eventSeparateData;

	private EventInvasionManager eventInvasionData = new EventInvasionManager();

	private EventPreRaidManager eventPreRaidData = new EventPreRaidManager();

	private EventChallengeManager eventChallengeData = new EventChallengeManager();

	public class EventBoostManager
	{
		public EventBoostManager(CbSetUserItemList cb, UserItemUseCmd.CbResult cb2)
		{
			this.cbUserItemList = cb;
			this.cbUseResult = cb2;
		}

		public int GetTimeBoostItemId()
		{
			return 22001;
		}

		public int GetOnceBoostItemId()
		{
			return 22008;
		}

		/// <summary>
		/// Reads the event set by SetReference(EventData), so that setter must have run first.
		/// </summary>
		public bool IsTimeUseEnable()
		{
			return this.eventData.timeBoostEnable;
		}

		public bool IsOnceUseEnable()
		{
			return this.eventData.onceBoostEnable;
		}

		public bool IsTimeEffectActivate(DateTime now)
		{
			// With no user record the finish time is the default DateTime (0 ticks), so the effect
			// reads as inactive for any later time.
			return this.GetEffectFinishTime().Ticks > now.Ticks;
		}

		public DateTime GetEffectFinishTime()
		{
			if (this.userEventData == null)
			{
				return default(DateTime);
			}
			return new DateTime(ProjectUtil.ConvertTimeToTicks(this.userEventData.boostFinishTime));
		}

		public void RequestTimeActivate()
		{
			// The id is kept in mReqId so IsRequestDone can poll this request; the result goes to
			// the two callbacks given to the constructor.
			this.mReqId = NetworkManager.Request(new UserItemUseCmd(this.GetTimeBoostItemId(), this.cbUserItemList, this.cbUseResult));
		}

		public bool IsRequestDone()
		{
			return NetworkManager.IsDone(this.mReqId);
		}

		public void SetReference(EventData data)
		{
			this.eventData = data;
		}

		public void SetReference(UserEventData user)
		{
			this.userEventData = user;
		}

		private EventData eventData;

		private UserEventData userEventData;

		private DateTime effectFinishTime;

		private CbSetUserItemList cbUserItemList;

		private UserItemUseCmd.CbResult cbUseResult;

		public int mReqId;
	}
}
