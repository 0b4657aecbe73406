// Stand-in of UnityEngine.WWW: a real HTTP (HttpClient) or file request on a thread; UNITY_STANDIN_HTTP points every http(s) host at a base URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true });
		static readonly List<WWW> s_Pending = new List<WWW>();

		readonly Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string target = MapUrl(url);
			lock (s_Pending) s_Pending.Add(this);
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				m_Task = Task.Run(() => Http(target, postData, headers));
			else
				m_Task = Task.Run(() => ReadFile(target));
		}

		public bool isDone { get { return m_Done; } }
		public override bool keepWaiting { get { return !m_Done; } }
		/// <summary>
		/// Only 0 before the answer is complete and 1 after, unlike Unity, whose progress climbs
		/// between them as data arrives; uploadProgress below does the same.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// Images aren't decoded here: a blank texture.
		public Texture2D texture { get { return new Texture2D(4, 4); } }

		// Unity's bundle files can't be read here.
		public AssetBundle assetBundle { get { return null; } }


		/// <summary>
		/// Does nothing in this stub: a request in flight still runs to its end, where Unity's WWW
		/// aborts it when disposed.
		/// </summary>
		public void Dispose() { }


		// With UNITY_STANDIN_HTTP set, http(s)://host:port is replaced by that base; path and query are kept.
		internal static string MapUrl(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("UNITY_STANDIN_HTTP");
			Uri u;
			if (string.IsNullOrEmpty(baseUrl) || !Uri.TryCreate(url, UriKind.Absolute, out u) || (u.Scheme != "http" && u.Scheme != "https"))
				return url;
			return baseUrl.TrimEnd('/') + u.PathAndQuery;
		}

		void Http(string target, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("content-type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						else if (h.Key.Equals("connection", StringComparison.OrdinalIgnoreCase))
							req.Headers.ConnectionClose = h.Value.Equals("close", StringComparison.OrdinalIgnoreCase);
						else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = s_Client.SendAsync(req).GetAwaiter().GetResult())
				{
					m_Bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					Dictionary<string, string> hd = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					hd["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) hd[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_Headers = hd;
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				m_Error = inner.Message;
			}
			Finish();
		}

		void ReadFile(string target)
		{
			string path = target;
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				Uri u;
				path = Uri.TryCreate(path, UriKind.Absolute, out u) ? u.LocalPath : path.Substring(7);
			}
			try
			{
				m_Bytes = File.ReadAllBytes(path);
			}
			catch (Exception)
			{
				m_Error = "Couldn't open file " + path;
			}
			Finish();
		}

		void Finish()
		{
			m_Done = true;
			lock (s_Pending) s_Pending.Remove(this);
		}

		// The frame loop waits up to 'ms' for requests in flight, so a fast local answer lands in the next frame.
		internal static void WaitPending(int ms)
		{
			Task[] tasks;
			lock (s_Pending)
			{
				if (s_Pending.Count == 0) return;
				tasks = new Task[s_Pending.Count];
				for (int i = 0; i < tasks.Length; i++) tasks[i] = s_Pending[i].m_Task ?? Task.CompletedTask;
			}
			try { Task.WaitAll(tasks, ms); } catch (Exception) { }
		}
	}
}
