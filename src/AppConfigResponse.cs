/*
 * Plain data holder for the app configuration reply: a start time plus a nested block of tunable
 * values such as prices, friend point amounts, helper and friend limits, request intervals and
 * level caps. It has no logic and is filled by JSON mapping, so field names must match the reply's
 * keys.
 */
using System.Collections.Generic;

/// <summary>
/// Returned by AppConfigCmd both through its callback and through getResponseData.
/// </summary>
public class AppConfigResponse : ResponseData
{
	/** 起動日時 */
	public long startTime;
	/** config情報 */
	public CsvAppConfig appConfig;
	/// <summary>
	/// heroLimitOverMedalNum is the only list here; every other setting is a single integer, with
	/// twitterEnable stored as an int rather than a bool.
	/// </summary>
	public class CsvAppConfig
	{
		/** [opt_config_data]スタミナ回復回数ヒーロー石購入価格 */
		public int staminaHeroStonePrice;
		/** [opt_config_data]ダンジョンスタミナ回復回数ヒーロー石購入価格 */
		public int dungeonStaminaHeroStonePrice;
		/** [opt_config_data]コンテニューヒーロー石購入価格 */
		public int continueHeroStonePrice;
		/** [opt_config_data]コンテニューで消費するアイテムID */
		public int continueItemId;
		/** [opt_config_data]相手がフレンドに登録している場合のフレンドポイント */
		public int getFriendPointByFriend;
		/** [opt_config_data]相手がフレンドに登録している場合の、2回目以降の獲得フレンドポイント */
		public int getFriendPointByFriendSecond;
		/** [opt_config_data]相手がフレンドに登録していない場合のフレンドポイント */
		public int getFriendPointByNoFriend;
		/** [opt_config_data]助っ人設定上限数 */
		public int maxHelperNum;
		/** [opt_config_data]フレンド助っ人登録数上限 */
		public int maxHelperFriendNum;
		/** [opt_config_data]助っ人再選出可能時間(単位は時) */
		public int helperReuseHour;
		/** [opt_config_data]フレンド上限数 */
		public int maxFriendNum;
		/** [opt_config_data]各レア度ごとのレベル上限開放数 */
		public List<int> heroLimitOverMedalNum;
		/** [opt_config_data]購入タイムアウト時間(単位：秒) */
		public int purchaseTimeout;
		/** [opt_config_data]ギルドチャット受信リクエスト間隔(sec) */
		public int guildChatReqInterval;
		/** [opt_config_data]ギルドチャット発言リクエスト間隔(sec) */
		public int guildChatPostInterval;
		/** [opt_config_data]twitter連携機能有効/無効 */
		public int twitterEnable;
		/** [opt_config_data]PvP用カード上限 */
		public int maxPvpCardNum;
		/** [opt_config_data]PvP用アビリティレベル上限 */
		public int maxPvpAbilityLevel;
		/** [opt_config_data]PvP切替奥義レベル上限 */
		public int maxPvpSoulartsLevel;
		/** [opt_config_data]アクションレベル上限 */
		public int maxActionLevel;
		/** [opt_config_data]オートアタックレベル上限 */
		public int maxAutoAttackLevel;
		/** [opt_config_data]奥義レベル上限 */
		public int maxSoulartsLevel;
		/** [opt_config_data]変身時攻撃レベル上限 */
		public int maxTacticalFormLevel;
		/** [opt_config_data]初期のソウルディスク配布枚数 */
		public int defaultSouldiskNum;
	}
}
