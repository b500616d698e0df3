using System;
using UnityEngine;

/// <summary>
/// A text given by its localization key; casting it to string gives the text in the current language.
/// </summary>
[Serializable]
public class LocalizedString
{
	[SerializeField, Tooltip("Key of the text in the localization table")]
	string m_Key;

	public static explicit operator string(LocalizedString localizedString)
	{
		return LocalizationManager.GetString(localizedString.m_Key);
	}
}
