// Stand-in for the Unity engine (not rebuilt here): the player's saved settings, kept in the file
// PlayerPrefs.json under Application.persistentDataPath, written at each change, so that a restart
// keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Entry
		{
			public string Type { get; set; }
			public string Value { get; set; }
		}

		static readonly object sync = new object();
		static Dictionary<string, Entry> entries;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// The settings of the current data folder, read from its file once.
		static Dictionary<string, Entry> Entries()
		{
			string path = FilePath;
			if (entries == null || loadedFrom != path)
			{
				entries = new Dictionary<string, Entry>();
				loadedFrom = path;
				if (File.Exists(path))
				{
					try
					{
						entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? entries;
					}
					catch (JsonException e)
					{
						Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message);
					}
				}
			}
			return entries;
		}

		static void Set(string key, string type, string value)
		{
			lock (sync)
			{
				Entries()[key] = new Entry { Type = type, Value = value };
				Write();
			}
		}

		static string Get(string key, string type)
		{
			lock (sync)
			{
				Entry e;
				return Entries().TryGetValue(key, out e) && e.Type == type ? e.Value : null;
			}
		}

		static void Write()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Entries()));
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static bool HasKey(string key)
		{
			lock (sync)
			{
				return Entries().ContainsKey(key);
			}
		}

		public static void DeleteKey(string key)
		{
			lock (sync)
			{
				if (Entries().Remove(key))
				{
					Write();
				}
			}
		}

		// A new run reads the file again.
		internal static void Forget()
		{
			lock (sync)
			{
				entries = null;
			}
		}

		// Every change is already in the file.
		public static void Save()
		{
			lock (sync)
			{
				Write();
			}
		}
	}
}
