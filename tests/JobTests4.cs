using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class JobTests4
{
	readonly ITestOutputHelper o;
	public JobTests4(ITestOutputHelper o) { this.o = o; }
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	static object F(object x, string name) { return x.GetType().GetField(name, Any).GetValue(x); }

	static OnlineSession Session()
	{
		OnlineSession s = new OnlineSession();
		new GameObject("CmnWindow").AddComponent<CmnWindow>();
		s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"userData\":{\"info\":{\"name\":\"Hero\",\"nowTutNo\":999},\"commonItemList\":[]},\"pvpCardList\":[]}");
		Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 120));
		return s;
	}

	// Guild chat: GuildChatManager's poll (what the chat window's update and the title's CONNECT
	// step call) and a post, on its own Client at the chat base of the auth file; the polled logs
	// are kept and the next poll asks only for what is newer.
	[Fact]
	public void GuildChatPollsOnItsOwnClientAndKeepsTheLog()
	{
		using (OnlineSession s = Session())
		{
			GuildChatManager chat = GuildChatManager.GetInstance();
			Assert.Equal(s.Server.BaseUrl + "chat", F(F(chat, "client"), "mUrl"));
			s.Server.Queue("chat_read_request", "{\"cmd\":\"chat_read_request\",\"chatData\":{\"guildId\":5,\"logChatList\":["
				+ "{\"userName\":\"A\",\"text\":\"hi\",\"postTime\":1500000000000},{\"userName\":\"B\",\"text\":\"yo\",\"postTime\":1500000001000}],"
				+ "\"logMultiList\":[],\"logActivityList\":[],\"lastChatLogId\":12,\"lastMultiLogId\":3,\"lastActivityLogId\":4}}");
			s.Server.Queue("chat_write_request", "{\"cmd\":\"chat_write_request\"}");
			s.Server.Queue("chat_read_request", "{\"cmd\":\"chat_read_request\",\"chatData\":{\"guildId\":5,\"logChatList\":["
				+ "{\"userName\":\"Hero\",\"text\":\"hello\",\"postTime\":1500000002000}],\"logMultiList\":[],\"logActivityList\":[],\"lastChatLogId\":13,\"lastMultiLogId\":3,\"lastActivityLogId\":4}}");
			chat.ReqUpdate();
			Assert.True(Engine.StepUntil(() => GuildChatManager.IsDone(1), 60));
			chat.ReqSendChat("hello", 0);
			chat.ReqUpdate();
			Assert.True(Engine.StepUntil(() => GuildChatManager.IsDone(3), 60));

			Assert.Contains("\"cmdType\":1,\"text\":\"hello\",\"stampId\":0", s.Sent("chat_write_request")[0]);
			string[] reads = s.Sent("chat_read_request");
			Assert.Contains("\"lastChatLogId\":0,\"lastMultiLogId\":0,\"lastActivityLogId\":0", reads[0]);
			Assert.Contains("\"lastChatLogId\":12,\"lastMultiLogId\":3,\"lastActivityLogId\":4", reads[1]);
			Queue<GuildChatData.LogChat> log = (Queue<GuildChatData.LogChat>)F(chat, "chatLog");
			Assert.Equal(new[] { "hi", "yo", "hello" }, Array.ConvertAll(log.ToArray(), l => l.text));
			Assert.Equal(ProjectUtil.ConvertTimeToTicks(1500000002000L), log.ToArray()[2].postTime);
			foreach (string x in s.Server.Received) o.WriteLine(x);
		}
	}
}
