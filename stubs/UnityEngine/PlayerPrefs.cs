// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in): a real key/value store kept as JSON in Application.persistentDataPath/playerprefs.json, written on Save().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Entries live in a static dictionary loaded from the file on first access and written back
	/// whole only by Save; with no GetFloat here, float values read from the file cannot be
	/// fetched.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		static bool loaded;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		internal static void Load()
		{
			store.Clear(); loaded = true;
			if (!File.Exists(FilePath)) return;
			try
			{
				foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
					store[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
			}
			catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
		}
		static Dictionary<string, object> S { get { if (!loaded) Load(); return store; } }

		/// <summary>All entries, sorted by key (for the host's prefs command and tests).</summary>
		public static IEnumerable<KeyValuePair<string, object>> All => S.OrderBy(k => k.Key, StringComparer.Ordinal).ToList();

		public static void SetInt(string key, int value) => S[key] = value;
		public static void SetString(string key, string value) => S[key] = value ?? "";
		public static int GetInt(string key, int defaultValue = 0) => S.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => S.ContainsKey(key);
		public static void DeleteKey(string key) => S.Remove(key);
		public static void Save()
		{
			var o = new JObject();
			foreach (var kv in S) o[kv.Key] = JToken.FromObject(kv.Value);
			File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
		}
	}
}
