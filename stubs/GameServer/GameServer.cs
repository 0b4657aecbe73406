// Stand-in for the game's server: speaks the client's protocol on 127.0.0.1 and answers each command with what the caller queued for it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Listens on a free port of 127.0.0.1. A GET of /authentic/... is the auth file (the base URLs of this server,
	/// and its host and port as the one matching server), any other GET is not found;
	/// a POST is a command: its body is checked against the CRC header and the user agent, decoded
	/// (AES-128-ECB/PKCS7 with the client's key, then zlib) and answered with the JSON queued for
	/// its "cmd", encoded the same way. A command with nothing queued gets the protocol's server
	/// exception (the X-EXH-STATUS header). A test may hold the answers for a while. The server
	/// keeps no game rules.
	/// </summary>
	public sealed class Server : IDisposable
	{
		public const string UserAgent = "SRB";

		private readonly HttpListener listener = new HttpListener();
		private readonly byte[] key;
		private readonly ConcurrentDictionary<string, ConcurrentQueue<string>> answers = new ConcurrentDictionary<string, ConcurrentQueue<string>>();
		private readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();
		private readonly Thread thread;
		private readonly ManualResetEventSlim open = new ManualResetEventSlim(true);

		/// <summary>http://127.0.0.1:port/</summary>
		public string BaseUrl { get; private set; }
		/// <summary>The repayment flag the auth file gives.</summary>
		public bool Repayment { get; set; }

		public Server(string keyString)
		{
			key = Encoding.UTF8.GetBytes(keyString);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		/// <summary>Queues the response JSON for the next request of the command name.</summary>
		public void Queue(string cmd, string responseJson)
		{
			answers.GetOrAdd(cmd, _ => new ConcurrentQueue<string>()).Enqueue(responseJson);
		}

		/// <summary>Holds the answers to commands (each stays in flight) until Release.</summary>
		public void Hold()
		{
			open.Reset();
		}

		public void Release()
		{
			open.Set();
		}

		/// <summary>The decoded request JSON of every command received, in order.</summary>
		public string[] Received { get { return received.ToArray(); } }

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(ctx); }
				catch (Exception) { ctx.Response.StatusCode = 500; }
				finally { ctx.Response.Close(); }
			}
		}

		private void Answer(HttpListenerContext ctx)
		{
			if (ctx.Request.HttpMethod == "GET")
			{
				if (!ctx.Request.Url.AbsolutePath.StartsWith("/authentic/"))
				{
					ctx.Response.StatusCode = 404;
					return;
				}
				var auth = new Dictionary<string, object> {
					{ "api", BaseUrl + "api" }, { "assetbundle", BaseUrl + "assetbundle/" }, { "info", BaseUrl + "info/" },
					{ "portal", BaseUrl + "portal/" }, { "banner", BaseUrl + "banner/" }, { "chat", BaseUrl + "chat" },
					{ "twitter", BaseUrl + "twitter/" }, { "vs", new[] { new Dictionary<string, object> { { "url", "127.0.0.1" }, { "port", new Uri(BaseUrl).Port } } } }, { "repayment", Repayment },
				};
				Write(ctx, JsonSerializer.Serialize(auth));
				return;
			}
			byte[] body;
			using (var ms = new MemoryStream())
			{
				ctx.Request.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			if (ctx.Request.UserAgent != UserAgent)
			{
				ServerException(ctx, -2);
				return;
			}
			if (ctx.Request.Headers["x-rd2-crc"] != Crc32(body).ToString("x"))
			{
				ServerException(ctx, -3);
				return;
			}
			string json = Encoding.UTF8.GetString(Decode(body));
			received.Enqueue(json);
			open.Wait();
			string cmd = JsonDocument.Parse(json).RootElement.GetProperty("cmd").GetString();
			ConcurrentQueue<string> queue;
			string answer;
			if (cmd != null && answers.TryGetValue(cmd, out queue) && queue.TryDequeue(out answer))
			{
				Write(ctx, answer);
			}
			else
			{
				ServerException(ctx, -12);
			}
		}

		private void ServerException(HttpListenerContext ctx, int code)
		{
			ctx.Response.AddHeader("X-EXH-STATUS", code.ToString());
		}

		private void Write(HttpListenerContext ctx, string json)
		{
			byte[] data = Encode(Encoding.UTF8.GetBytes(json));
			ctx.Response.ContentType = "application/octet-stream";
			ctx.Response.OutputStream.Write(data, 0, data.Length);
		}

		private Aes NewAes()
		{
			var aes = Aes.Create();
			aes.Key = key;
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.PKCS7;
			return aes;
		}

		private byte[] Encode(byte[] src)
		{
			using (var ms = new MemoryStream())
			{
				using (var z = new ZLibStream(ms, CompressionLevel.Optimal))
				{
					z.Write(src, 0, src.Length);
				}
				using (var aes = NewAes())
				{
					return aes.EncryptEcb(ms.ToArray(), PaddingMode.PKCS7);
				}
			}
		}

		private byte[] Decode(byte[] src)
		{
			byte[] plain;
			using (var aes = NewAes())
			{
				plain = aes.DecryptEcb(src, PaddingMode.PKCS7);
			}
			using (var z = new ZLibStream(new MemoryStream(plain), CompressionMode.Decompress))
			using (var ms = new MemoryStream())
			{
				z.CopyTo(ms);
				return ms.ToArray();
			}
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = uint.MaxValue;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc ^ uint.MaxValue;
		}

		public void Dispose()
		{
			open.Set();
			listener.Close();
		}
	}
}
