// Stand-in of UnityEngine.PlayerPrefs: key/value settings kept in a file under Application's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// One line a key: kind (i/f/s), tab, key, tab, value; tabs, newlines and backslashes escaped.
		static Dictionary<string, KeyValuePair<char, string>> s_Prefs;

		static string FilePath { get { return Path.Combine(Application.Root, "playerprefs.txt"); } }

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (s_Prefs != null) return s_Prefs;
				s_Prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3 && p[0].Length == 1) s_Prefs[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
					}
				return s_Prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(c);
			}
			return b.ToString();
		}

		static void Set(string key, char kind, string value)
		{
			Prefs[key] = new KeyValuePair<char, string>(kind, value);
			// Unity holds changes in memory until Save or quit; here each set, and each DeleteKey
			// that removes a key, rewrites the whole file at once.
			Save();
		}

		static bool TryGet(string key, char kind, out string value)
		{
			KeyValuePair<char, string> v;
			value = null;
			if (key == null || !Prefs.TryGetValue(key, out v) || v.Key != kind) return false;
			value = v.Value;
			return true;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return TryGet(key, 'i', out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return TryGet(key, 's', out v) ? v : defaultValue;
		}

		public static bool HasKey(string key) { return key != null && Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (key != null && Prefs.Remove(key)) Save();
		}

		public static void Save()
		{
			if (s_Prefs == null) return;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in s_Prefs)
				b.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
		}

		// Forgets the cache; the next call reads the file again.
		internal static void Reset() { s_Prefs = null; }
	}
}
