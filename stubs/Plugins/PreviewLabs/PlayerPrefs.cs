// Stand-in for PreviewLabs.PlayerPrefs (the instance fork the game uses): string prefs kept in one save file.
using System.Collections.Generic;
using System.IO;

namespace PreviewLabs
{
	public class PlayerPrefs
	{
		private readonly string filePath;
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();

		// A name that is not rooted is a file under the engine's persistent data path. The file is
		// read here if it exists.
		public PlayerPrefs(string fileName)
		{
			filePath = Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
			if (File.Exists(filePath)) {
				using (BinaryReader reader = new BinaryReader(File.OpenRead(filePath))) {
					int count = reader.ReadInt32();
					for (int i = 0; i < count; i++) {
						string key = reader.ReadString();
						values[key] = reader.ReadString();
					}
				}
			}
		}

		// null when the key is not set.
		public string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public void SetString(string key, string value)
		{
			values[key] = value;
		}

		// Writes every value to the save file.
		public void Flush()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			using (BinaryWriter writer = new BinaryWriter(File.Create(filePath))) {
				writer.Write(values.Count);
				foreach (KeyValuePair<string, string> pair in values) {
					writer.Write(pair.Key);
					writer.Write(pair.Value);
				}
			}
		}

		// Drops every value and the save file.
		public void DeleteSaveFile()
		{
			values.Clear();
			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}
	}
}
