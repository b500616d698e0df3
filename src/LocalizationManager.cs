using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's texts in the chosen language, read from the tab-separated table Resources/Localization:
/// a header line naming the languages, then one line a key with one column a language. The
/// SIZE_SCALER line holds each language's font size factor.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	/// <summary>
	/// Numbered like the settings page's language buttons; the names are the table's column headers.
	/// </summary>
	public enum LanguageCode
	{
		English = 0,
		French = 1,
		Spanish = 2
	}

	public struct FontAndSizeScaler
	{
		public Font Font;
		public float SizeScaler;
	}

	const string LANGUAGE_PREF_KEY = "Language";
	const string SIZE_SCALER_KEY = "SIZE_SCALER";

	LanguageCode m_Language;
	List<KeyValuePair<string, string>> m_Strings = new List<KeyValuePair<string, string>>();
	float m_SizeScaler;

	public LocalizationManager()
	{
		Load((LanguageCode)PlayerPrefs.GetInt(LANGUAGE_PREF_KEY, 0));
	}

	/// <summary>
	/// The current language, kept in PlayerPrefs; setting it reloads the table, even to the same value.
	/// </summary>
	public static LanguageCode Language
	{
		get { return Instance.m_Language; }
		set
		{
			PlayerPrefs.SetInt(LANGUAGE_PREF_KEY, (int)value);
			PlayerPrefs.Save();
			Instance.Load(value);
		}
	}

	/// <summary>
	/// The key's text in the current language, or the key itself when the table lacks it.
	/// </summary>
	public static string GetString(string key)
	{
		return Instance.Lookup(key);
	}

	/// <summary>
	/// The entries whose key starts with the prefix, in the table's order.
	/// </summary>
	public static List<KeyValuePair<string, string>> GetLocalizationsListByPrefix(string prefix)
	{
		return Instance.m_Strings.FindAll(arg => arg.Key.StartsWith(prefix));
	}

	/// <summary>
	/// The font back with the current language's size factor.
	/// </summary>
	public FontAndSizeScaler GetFontAndSizeScaler(Font originalFont)
	{
		return new FontAndSizeScaler { Font = originalFont, SizeScaler = m_SizeScaler };
	}

	string Lookup(string key)
	{
		int index = m_Strings.FindIndex(arg => arg.Key == key);
		return index < 0 ? key : m_Strings[index].Value;
	}

	void Load(LanguageCode language)
	{
		m_Language = language;
		m_Strings.Clear();
		string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
		int column = System.Array.IndexOf(lines[0].TrimEnd('\r').Split('\t'), language.ToString());
		for (int i = 1; i < lines.Length; ++i)
		{
			// Blank lines and lines without this language's column are left out.
			string[] cells = lines[i].TrimEnd('\r').Split('\t');
			if (cells.Length > column)
			{
				m_Strings.Add(new KeyValuePair<string, string>(cells[0], cells[column]));
			}
		}
		m_SizeScaler = float.Parse(Lookup(SIZE_SCALER_KEY), CultureInfo.InvariantCulture);
	}
}
