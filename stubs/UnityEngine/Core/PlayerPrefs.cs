// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in a JSON file (Engine.PrefsPath),
// loaded on first use and written by every Set that changes a value and by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store s_store;
		private static string s_loadedPath;

		private static Store Data
		{
			get
			{
				if (s_store == null || s_loadedPath != Engine.PrefsPath)
				{
					s_loadedPath = Engine.PrefsPath;
					s_store = File.Exists(s_loadedPath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_loadedPath)) : new Store();
				}
				return s_store;
			}
		}

		// Forgets the values in memory; the next call reads the file again.
		internal static void Unload()
		{
			s_store = null;
		}

		// A key holds one kind of value; setting it as another kind replaces it.
		private static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			int old;
			if (Data.ints.TryGetValue(key, out old) && old == value)
			{
				return;
			}
			Remove(key);
			Data.ints[key] = value;
			// Unity writes to disk only on Save or at quit; here every change is written at once.
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			float old;
			if (Data.floats.TryGetValue(key, out old) && old == value)
			{
				return;
			}
			Remove(key);
			Data.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			string old;
			if (Data.strings.TryGetValue(key, out old) && old == value)
			{
				return;
			}
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
