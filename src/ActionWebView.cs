using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of the in-app web pages. The page at m_URL calls back with a message such as
/// "app://eventgacha?gacha=12", handed to OnClickWebView. There is no web view here: nothing is
/// shown and no page calls back.
/// </summary>
public class ActionWebView : MonoBehaviour
{
	public string m_URL;

	// A page's callback; subclasses read the message with GetUriMessage.
	public virtual void OnClickWebView(string msg)
	{
	}

	/// <summary>
	/// Splits "scheme://name?key=value&amp;key2=value2" into the name ("eventgacha") and its
	/// parameters. The scheme part is optional.
	/// </summary>
	protected void GetUriMessage(out string uri, out Dictionary<string, string> parameter, string msg)
	{
		parameter = new Dictionary<string, string>();
		uri = string.Empty;
		if (string.IsNullOrEmpty(msg)) {
			return;
		}
		int start = msg.IndexOf("://");
		string body = (start >= 0) ? msg.Substring(start + 3) : msg;
		int query = body.IndexOf('?');
		uri = (query >= 0) ? body.Substring(0, query) : body;
		if (query < 0) {
			return;
		}
		foreach (string pair in body.Substring(query + 1).Split('&')) {
			int eq = pair.IndexOf('=');
			if (eq > 0) {
				parameter[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			else if (pair.Length > 0) {
				parameter[pair] = string.Empty;
			}
		}
	}

	// A text written as the hex digits of its UTF-8 bytes: "e3818a" gives "お".
	protected string GetStringFromUtf8HexString(string hex)
	{
		byte[] bytes = new byte[hex.Length / 2];
		for (int i = 0; i < bytes.Length; i++) {
			bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
		}
		return Encoding.UTF8.GetString(bytes);
	}
}
