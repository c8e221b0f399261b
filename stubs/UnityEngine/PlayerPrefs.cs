// Stand-in for the Unity engine: PlayerPrefs, kept as one JSON object in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>Loaded on first use, written by Save() and on quit. A missing key, or one of another type, gives the default.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
				{
					_values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (var pair in JObject.Parse(File.ReadAllText(FilePath)))
						{
							JTokenType type = pair.Value.Type;
							_values[pair.Key] = type == JTokenType.Integer ? (object)(int)pair.Value
								: type == JTokenType.Float ? (object)(float)pair.Value : (string)pair.Value;
						}
					}
				}
				return _values;
			}
		}

		internal static void Clear()
		{
			// Unity's PlayerPrefs has no such member; this one forgets the loaded values without
			// saving them, so the next read reloads them from the file and any unsaved sets are
			// lost.
			_values = null;
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return Get(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}
}
