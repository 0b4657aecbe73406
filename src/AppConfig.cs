/*
 * RequestData sends the config command with SetAppConfig as its answer handler, and IsRequestDone
 * polls the request id held in mReqId. The answer first sets the server start time and then copies
 * each value into these fields. RequestServerTime later fetches only the time, through a separate
 * command whose answer goes to SetServerTime.
 */
using System.Collections.Generic;

/// <summary>
/// アプリの設定情報. The server's app configuration (app_config_request), loaded through the
/// BaseData cycle. A new AppConfig that was never loaded holds zeros.
/// </summary>
public class AppConfig : BaseData
{
	// twitter連携機能 (0が無効、それ以外は有効)
	public enum TwitterEnableType
	{
		/// <summary>
		/// Only the disabled value has a name; any non-zero twitterEnable from the server is cast
		/// as it stands and means enabled.
		/// </summary>
		DISABLE = 0,
	}

	public int staminaHeroStonePrice;
	public int dungeonStaminaHeroStonePrice;
	public int continueHeroStonePrice;
	public int continueItemId;
	public int getFriendPointByFriend;
	public int getFriendPointByFriendSecond;
	public int getFriendPointByNoFriend;
	public int maxHelperNum;
	public int maxHelperFriendNum;
	public int helperReuseHour;
	public int maxFriendNum;
	public List<int> heroLimitOverMedalNum;
	public int guildChatReqInterval;
	public int guildChatPostInterval;
	public TwitterEnableType twitterEnableType;
	public int maxPvpCardNum;
	public int maxPvpAbilityLevel;
	public int maxPvpSoulartsLevel;
	public int maxActionLevel;
	public int maxAutoAttackLevel;
	public int maxSoulartsLevel;
	public int maxTacticalFormLevel;

	protected override int RequestData()
	{
		// The fields change only when SetAppConfig runs on the server's answer, so until then they
		// keep their earlier values.
		return NetworkManager.Request(new AppConfigCmd(new CbSetAppConifg(SetAppConfig)));
	}

	protected override bool IsRequestDone()
	{
		return NetworkManager.IsDone(mReqId);
	}

	// サーバー時間の再取得. Returns the request id, or 0 (nothing sent) before the config is in,
	// since the config's own answer sets the time.
	public int RequestServerTime()
	{
		if (!mInit)
		{
			return 0;
		}
		return NetworkManager.Request(new TimeConfigCmd(new CbSetAppConifgByTime(SetServerTime)));
	}

	private void SetServerTime(long startTime)
	{
		TimeManager.SetServerStartTime(startTime);
	}

	private void SetAppConfig(AppConfigResponse res)
	{
		SetServerTime(res.startTime);

		AppConfigResponse.CsvAppConfig c = res.appConfig;
		staminaHeroStonePrice			= c.staminaHeroStonePrice;
		dungeonStaminaHeroStonePrice	= c.dungeonStaminaHeroStonePrice;
		continueHeroStonePrice			= c.continueHeroStonePrice;
		continueItemId					= c.continueItemId;
		getFriendPointByFriend			= c.getFriendPointByFriend;
		getFriendPointByFriendSecond	= c.getFriendPointByFriendSecond;
		getFriendPointByNoFriend		= c.getFriendPointByNoFriend;
		maxHelperNum					= c.maxHelperNum;
		maxHelperFriendNum				= c.maxHelperFriendNum;
		helperReuseHour					= c.helperReuseHour;
		maxFriendNum					= c.maxFriendNum;
		// The list is assigned, not copied, so this field and the response share the same list
		// object.
		heroLimitOverMedalNum			= c.heroLimitOverMedalNum;
		guildChatReqInterval			= c.guildChatReqInterval;
		guildChatPostInterval			= c.guildChatPostInterval;
		// The cast has no range check, so unnamed values pass through as they are.
		twitterEnableType				= (TwitterEnableType)c.twitterEnable;
		maxPvpCardNum					= c.maxPvpCardNum;
		maxPvpAbilityLevel				= c.maxPvpAbilityLevel;
		maxPvpSoulartsLevel				= c.maxPvpSoulartsLevel;
		maxActionLevel					= c.maxActionLevel;
		maxAutoAttackLevel				= c.maxAutoAttackLevel;
		maxSoulartsLevel				= c.maxSoulartsLevel;
		maxTacticalFormLevel			= c.maxTacticalFormLevel;
	}
}
