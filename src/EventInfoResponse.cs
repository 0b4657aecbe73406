/*
 * Plain reply for EventInfoCmd; eventInfo, userEventData and eventPointItemList may each be
 * absent, and EventInfoCmd checks each of them for null separately.
 */
using System.Collections.Generic;

public class EventInfoResponse : ResponseData
{
	/** リザルトステータス(0:成功　1:参加していないイベント) */
	public int resultStatus;
	/** イベントデータ */
	public ProtocolEventInfo eventInfo;
	/** 建設でもらえる素材のリスト */
	public List<ProtocolEventPointItem> eventPointItemList;
	/** ユーザイベントデータ */
	public ProtocolUserEventData userEventData;
	/** イベント報酬キャラリスト */
	public List<EventBonusChara> bonusCharaList;
	/** イベントチャレンジ報酬キャラリスト */
	public List<EventChallengeBonusChara> challengeBonusCharaList;
}
