// Stand-in for UnityEngine.PlayerPrefs: keys with an int, float or string, kept in the file PlayerPrefs.json of Application.persistentDataPath (written at each change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FILE_NAME = "PlayerPrefs.json";

		// (ja) ファイルの形：{ "ints": {…}, "floats": {…}, "strings": {…} }
		private sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

		private static Store f_store = null;
		private static string f_loadedPath = null;

		private static string GetFilePath()
		{
			return Path.Combine(Application.persistentDataPath, FILE_NAME);
		}

		// (ja) 保存先のフォルダが変わったら読み直す
		private static Store GetStore()
		{
			string path = GetFilePath();
			if (f_store != null && f_loadedPath == path)
			{
				return f_store;
			}
			f_loadedPath = path;
			f_store = null;
			if (File.Exists(path))
			{
				try
				{
					f_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), JSON_OPTIONS);
				}
				catch (JsonException)
				{
					Debug.LogWarning("PlayerPrefs: " + path + " cannot be read; starting empty.");
				}
			}
			if (f_store == null)
			{
				f_store = new Store();
			}
			if (f_store.ints == null)
			{
				f_store.ints = new Dictionary<string, int>();
			}
			if (f_store.floats == null)
			{
				f_store.floats = new Dictionary<string, float>();
			}
			if (f_store.strings == null)
			{
				f_store.strings = new Dictionary<string, string>();
			}
			return f_store;
		}

		private static void Write()
		{
			File.WriteAllText(GetFilePath(), JsonSerializer.Serialize(GetStore(), JSON_OPTIONS));
		}

		// (ja) Unity と同じく、一つのキーは一つの型だけを持つ
		private static void RemoveKey(Store store, string key)
		{
			store.ints.Remove(key);
			store.floats.Remove(key);
			store.strings.Remove(key);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return GetStore().ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Store store = GetStore();
			RemoveKey(store, key);
			store.ints[key] = value;
			Write();
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0.0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return GetStore().floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Store store = GetStore();
			RemoveKey(store, key);
			store.floats[key] = value;
			Write();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return GetStore().strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Store store = GetStore();
			RemoveKey(store, key);
			store.strings[key] = value;
			Write();
		}

		public static bool HasKey(string key)
		{
			Store store = GetStore();
			return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			RemoveKey(GetStore(), key);
			Write();
		}

		public static void DeleteAll()
		{
			Store store = GetStore();
			store.ints.Clear();
			store.floats.Clear();
			store.strings.Clear();
			Write();
		}

		/// <summary>
		/// Every change is already written.
		/// </summary>
		public static void Save()
		{
			// Rewrites a file every setter has already written, so calling it changes nothing on
			// disk. In Unity, by contrast, Save is what writes changed keys to disk before
			// quitting, which otherwise happens only when the application quits.
			Write();
		}
	}
}
