using System.Text;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
	[Fact]
	public void Crc32OfCheckString()
	{
		byte[] data = Encoding.ASCII.GetBytes("123456789");
		// The standard CRC-32 check value for the ASCII digits 1 to 9.
		Assert.Equal(0xCBF43926u, CRC32.GetValue(data, 0, data.Length));
	}

	[Fact]
	public void ClientEncodeDecodeRoundTripsWithAesAndZlib()
	{
		Engine.Fresh();
		Client client = new GameObject("client").AddComponent<Client>();
		client.Initialize();
		client.SetIsUseAES(true);
		client.SetIsUseZIP(true);
		byte[] json = Encoding.UTF8.GetBytes("{\"cmd\":\"login_request\",\"requestId\":1}");
		byte[] sent = client.Encode(json);
		Assert.NotEqual(json, sent);
		// AES output is whole 16-byte blocks.
		Assert.Equal(0, sent.Length % 16);
		Assert.Equal(json, client.Decode(sent));
	}

	[Fact]
	public void ClientCoroutineReachesTheServerAndBack()
	{
		Engine.Fresh();
		using (var server = new GameServer.Server(Engine.ClientKey))
		{
			System.Environment.SetEnvironmentVariable("UNITY_STANDIN_HTTP", server.BaseUrl);
			server.Queue("test_request", "{\"cmd\":\"test_request\",\"um\":0}");
			Client client = new GameObject("client").AddComponent<Client>();
			client.Initialize();
			client.SetUrl("https://api.example/api");
			client.SetUserAgent("SRB");
			client.SetIsUseAES(true);
			client.SetIsUseZIP(true);
			client.SetReqData("{\"cmd\":\"test_request\"}");
			client.Connect();
			Assert.True(Engine.StepUntil(() => client.Status != CONNECT_RESULT.NONE, 60));
			Assert.Equal(CONNECT_RESULT.SUCCESS, client.Status);
			Assert.Equal("{\"cmd\":\"test_request\",\"um\":0}", client.GetResData());
			// The server records the decoded request, so it matches the plain JSON given to
			// SetReqData.
			Assert.Equal(new[] { "{\"cmd\":\"test_request\"}" }, server.Received);
		}
	}
}
