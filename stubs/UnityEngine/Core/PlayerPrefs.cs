// Stand-in for Unity's PlayerPrefs: kept in a file (path from UNITY_PLAYERPREFS, else under the user's home) so a second start sees what the first saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;

		static string PathName
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				return string.IsNullOrEmpty(path)
					? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-game", "playerprefs.json")
					: path;
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null)
				{
					_values = File.Exists(PathName)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PathName))
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			string dir = System.IO.Path.GetDirectoryName(PathName);
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
			}
			File.WriteAllText(PathName, JsonSerializer.Serialize(Values));
		}

		/// <summary>Forgets what is in memory: the next read loads the file again.</summary>
		internal static void Reload()
		{
			_values = null;
		}
	}
}
