using UnityEngine;
using Xunit;

/// <summary>Commands sent by the game's own code through NetworkManager, Client and WWW to the server stand-in.</summary>
public class OnlineTests
{
	// A login answer (LoginCmd reads TitleEndResponse) with the given extra top-level fields.
	static string Login(string name, string extra = "")
	{
		return "{\"cmd\":\"login_request\"" + extra + ",\"userData\":{\"info\":{\"name\":\"" + name + "\"},\"commonItemList\":[]},\"pvpCardList\":[]}";
	}

	[Fact]
	public void UserDataComesFromTheLoginCommand()
	{
		using (OnlineSession s = new OnlineSession())
		{
			s.Server.Queue("login_request", Login("Hero"));
			// The getter sends login_request, the session's request 1.
			Assert.Null(DataManager.GetUserData());
			Assert.True(s.RunUntilDone(1));
			Assert.Equal("Hero", DataManager.GetUserData().name);
			Assert.Single(s.Sent("login_request"));
			Assert.Contains("\"requestId\":1,", s.Sent("login_request")[0]);
		}
	}

	// rst: a dialog the server asks for (typ 8: RETRY) instead of the data.
	[Fact]
	public void AnErrorStatusOpensTheServerWindowAndItsRetryTakesTheNextAnswer()
	{
		using (OnlineSession s = new OnlineSession())
		{
			CmnWindowServer window = s.LoadServerWindow();
			s.Server.Queue("login_request", "{\"cmd\":\"login_request\",\"rst\":{\"tit\":\"Busy\",\"msg\":\"Try again\",\"typ\":8,\"id\":501}}");
			s.Server.Queue("login_request", Login("Hero"));
			Assert.Null(DataManager.GetUserData());
			Assert.True(Engine.StepUntil(() => NetworkManager.Stat == NETWORK_STATUS.ERROR_CONFIRM, 60));
			Assert.True(SceneManager.GetInstance().IsActiveServerWindow());
			Assert.Equal("Busy", window.mTitleName.text);
			Assert.Equal("Try again\n(501)", window.mTxt.text);
			Assert.True(window.buttonC.activeSelf);
			Host.Run(5);
			Assert.Null(DataManager.GetUserData());

			window.buttonC.SendMessage("OnClick");
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 60));
			Assert.Equal("Hero", DataManager.GetUserData().name);
			Assert.Equal(2, s.Sent("login_request").Length);
			Assert.Equal(NETWORK_STATUS.NONE, NetworkManager.Stat);
			Assert.True(Engine.StepUntil(() => !SceneManager.GetInstance().IsActiveServerWindow(), 10));
		}
	}

	// cdf 1: the day changed on the server; the game shows it once and holds its updates.
	[Fact]
	public void TheDayChangeFlagIsReportedOnce()
	{
		using (OnlineSession s = new OnlineSession())
		{
			s.Server.Queue("login_request", Login("Hero", ",\"cdf\":1"));
			Assert.True(Engine.StepUntil(() => DataManager.GetUserData() != null, 60));
			Assert.True(NetworkManager.GetInstance().CheckChangeDay());
			Assert.True(DataManager.IsUpdating());
			Assert.False(NetworkManager.GetInstance().CheckChangeDay());
		}
	}
}
