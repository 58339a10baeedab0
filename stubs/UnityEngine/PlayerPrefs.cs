// Stands in for UnityEngine.PlayerPrefs: kept in memory and in a file in Application.persistentDataPath
// (written on every change, read on first use after Host.Reset).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
				{
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null;
					store = store ?? new Store();
				}
				return store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		/// <summary>
		/// Each Set here rewrites the whole file at once, while Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key, false); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { DeleteKey(key, false); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key, false); Data.strings[key] = value ?? ""; Save(); }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { DeleteKey(key, true); }
		static void DeleteKey(string key, bool save)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
			if (save) Save();
		}
		public static void DeleteAll() { store = new Store(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		internal static void Reset() { store = null; }
	}
}
