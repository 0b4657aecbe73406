using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A guild action's cmdType on the wire and its reply; the gacha scene's start waits for an idle network.</summary>
public class GuildAndGachaRequestTests
{
	// The user data and characters the guild and gacha code read, over the masters they are read with.
	static OnlineSession LoggedIn(params KeyValuePair<CloneMstData.ID, string>[] masters)
	{
		OnlineSession s = new OnlineSession();
		List<KeyValuePair<CloneMstData.ID, string>> tables = new List<KeyValuePair<CloneMstData.ID, string>>(masters);
		tables.Add(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.MEDIUM_LEVEL, "[]"));
		s.LoadMasters(tables.ToArray());
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":100},\"commonItemList\":[]},\"pvpCardList\":[]}");
		s.Server.Queue("user_chara_request", "{\"cmd\":\"user_chara_request\"}");
		Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null && DataManager.GetUserCharadata() != null, 60));
		return s;
	}

	// GuildBaseActionCmd.CMD_TYPE: BASE_20 is 20 on the wire (18th in the list), and its reply is told by it.
	[Fact]
	public void AGuildActionSendsItsCmdTypeAndItsReplyIsHandledByIt()
	{
		using (OnlineSession s = LoggedIn(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.GUILD_ATTEND_REWARD, "[]")))
		{
			s.Server.Queue("guild_base_action_request", "{\"cmd\":\"guild_base_action_request\",\"cmdType\":20,\"updateInformationResult\":\"posted\",\"myGuildUserData\":{\"common\":{\"gid\":42}}}");
			GuildBasicManager guild = DataManager.getGuildBasicManager();
			guild.RequestActionSettingGuildInformation(42, "Welcome");
			Assert.True(Engine.StepUntil(guild.isSuccessRequest, 60));
			string sent = s.Sent("guild_base_action_request")[0];
			Assert.Contains("\"cmdType\":20,", sent);
			Assert.Contains("\"guildInformation\":\"Welcome\"", sent);
			Assert.Equal("posted", guild.getLastUpdateInformationResult());
		}
	}

	// The gacha scene starts (gacha start, time_config_request) when the network is idle
	// (NETWORK_STATUS.NONE), and waits while a command is in flight.
	[Fact]
	public void TheGachaSceneSendsItsStartOnlyWhenTheNetworkIsIdle()
	{
		using (OnlineSession s = LoggedIn())
		{
			s.Server.Hold();
			s.Server.Queue("app_config_request", "{\"cmd\":\"app_config_request\",\"appConfig\":{}}");
			s.Server.Queue("time_config_request", "{\"cmd\":\"time_config_request\"}");
			DataManager.GetAppConfig();
			Assert.True(Engine.StepUntil(() => NetworkManager.Stat == NETWORK_STATUS.CONNECTING, 10));
			SceneManager.GetInstance().ActiveScene(typeof(SceneGacha), null);
			Host.Run(5);
			Assert.Equal(NETWORK_STATUS.CONNECTING, NetworkManager.Stat);
			Assert.Equal(0, QueuedCommands());

			s.Server.Release();
			Assert.True(Engine.StepUntil(() => s.Sent("time_config_request").Length == 1, 30));
		}
	}

	// NetworkManager's queue of commands not sent yet.
	static int QueuedCommands()
	{
		FieldInfo queue = typeof(NetworkManager).GetField("cmdQueue", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((ICollection)queue.GetValue(NetworkManager.GetInstance())).Count;
	}
}
