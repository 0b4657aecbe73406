/*
 * Fetches the current event and splits the reply over two callbacks: cbData receives the converted
 * event data, then cbUser receives the user's event data together with the raw reply. When
 * eventInfo is null or its id is not above EventData.EVENT_ID_INVALID, both callbacks receive
 * freshly built empty objects and cbUser gets a null reply.
 */
using System;

public class EventInfoCmd : AbstractCmd
{
	/** リクエスト用パラメータ */
	private EventInfoRequest		req;
	/** レスポンス用パラメータ */
	private EventInfoResponse		res;

	private CbSetEventData			cbData;
	private CbSetUserEventData		cbUser;

	public EventInfoCmd(CbSetEventData cbData , CbSetUserEventData cbUser)
	{
		this.req = new EventInfoRequest();
		this.cbData = cbData;
		this.cbUser = cbUser;
	}

	public override RequestData GetRequestData()
	{
		return this.req;
	}

	//ソケットからのデータ処理
	public override void ProcessData(String str)
	{
		this.res = LitJson.JsonMapper.ToObject<EventInfoResponse>(str);

		if(null != this.res.eventInfo && EventData.EVENT_ID_INVALID < this.res.eventInfo.eventId)
		{
			// 建設ポイントアイテムデータリスト
			System.Collections.Generic.List<EventPointItem> list = new System.Collections.Generic.List<EventPointItem>();
			// A missing point item list is treated as empty, so the event conversion still
			// receives a list.
			if(null != this.res.eventPointItemList)
			{
				foreach(ProtocolEventPointItem ite in this.res.eventPointItemList)
				{
					list.Add(ite.cnv());
				}
			}

			// イベントデータコールバック処理
			this.cbData(this.res.eventInfo.cnv(list, res.bonusCharaList, res.challengeBonusCharaList));

			// ユーザーイベントデータのコールバック処理
			if(null != this.res.userEventData)
			{
				this.cbUser(this.res.userEventData.cnv(), this.res);
			}
			else
			{
				// With an event running but no user record, a zero-point record for that event id
				// is built and the reply is passed as null, so cbUser must accept a null second
				// argument.
				UserEventData userEventData = new UserEventData();
				userEventData.eventId = this.res.eventInfo.eventId;
				userEventData.eventPoint = 0;
				userEventData.boostFinishTime = 0;
				userEventData.finishTutorial = false;
				this.cbUser(userEventData, null);
			}
		}
		else
		{
			//開催中のイベントがないので初期化する
			EventData empty = new EventData();
			//イベントデータコールバック処理
			this.cbData(empty);
			// ユーザーイベントデータも初期化する
			this.cbUser(new UserEventData(), null);
		}

		AllEventData allEvent = DataManager.GetAllEventData();
	}

	/** レスポンスデータ取得 */
	public EventInfoResponse getResponseData()
	{
		return this.res;
	}
}
