using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A string to int dictionary that the inspector can fill, kept as a list of key and value pairs.
/// </summary>
[Serializable]
public class StringIntDictionary
{
	[Serializable]
	public struct Entry
	{
		public string Key;
		public int Value;
	}

	[SerializeField, Tooltip("Key and value pairs")]
	List<Entry> m_Entries = new List<Entry>();

	public bool ContainsKey(string key)
	{
		return m_Entries.Exists(arg => arg.Key == key);
	}

	/// <summary>
	/// Throws for a key that is not in the dictionary.
	/// </summary>
	public int this[string key]
	{
		get { return m_Entries[m_Entries.FindIndex(arg => arg.Key == key)].Value; }
	}
}
