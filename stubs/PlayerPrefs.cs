// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in a text file (one "type<TAB>key<TAB>value" line a key).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_FilePath;

		/// <summary>The file; setting it loads the values kept there. Default: beside the program.</summary>
		internal static string FilePath
		{
			get => s_FilePath;
			set
			{
				s_FilePath = value;
				s_Values.Clear();
				if (!File.Exists(value)) return;
				foreach (string line in File.ReadAllLines(value))
				{
					string[] f = line.Split('\t');
					string v = Unescape(f[2]);
					s_Values[Unescape(f[1])] = f[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
						: f[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			}
		}

		static PlayerPrefs() { FilePath = Path.Combine(AppContext.BaseDirectory, "game.playerprefs"); }

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) => Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);

		static T Get<T>(string key, T defaultValue) => s_Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		/// <summary>Every change is written at once, as Unity writes them on Save and on quit.</summary>
		static void Set(string key, object value)
		{
			s_Values[key] = value;
			Save();
		}

		public static int GetInt(string key) => Get(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Set(key, value);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static bool HasKey(string key) => s_Values.ContainsKey(key);
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public static void SetString(string key, string value) => Set(key, value);

		public static void DeleteKey(string key)
		{
			s_Values.Remove(key);
			Save();
		}

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var p in s_Values)
				lines.Add((p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
					+ Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(s_FilePath, lines);
		}
	}
}
