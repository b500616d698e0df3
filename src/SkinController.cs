using System.Linq;
using UnityEngine;

/// <summary>
/// Dresses the model it sits on in a skin of its type: each direct child is a skin, named after
/// it, and only the adopted one is shown. The equipped skin of each type is kept in PlayerPrefs.
/// </summary>
public class SkinController : MonoBehaviour
{
	const string CURRENT_SKIN_KEY_PREFIX = "CurrentSkin_";

	[SerializeField, Tooltip("Skin type of this model")]
	SkinManager.SkinType m_SkinType;

	SkinManager.SkinTableEntry m_CurrentSkinTableEntry;

	public SkinManager.SkinType SkinType { get { return m_SkinType; } }

	public SkinManager.SkinTableEntry CurrentSkinTableEntry { get { return m_CurrentSkinTableEntry; } }

	/// <summary>
	/// Wears the equipped skin of its type at once; the outfits page dresses its previews after this.
	/// </summary>
	void Awake()
	{
		AdoptSkinByName(GetCurrentSkinInPlayerPref(m_SkinType));
	}

	public void AdoptSkinByName(string skinName)
	{
		m_CurrentSkinTableEntry = SkinManager.Instance.GetSkinTable(m_SkinType).First(arg => arg.SkinName == skinName);
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(child.name == skinName);
		}
	}

	public static void SaveCurrentSkinInPlayerPref(string skinName, SkinManager.SkinType type)
	{
		PlayerPrefs.SetString(CURRENT_SKIN_KEY_PREFIX + type, skinName);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The equipped skin, or the default one when none is saved.
	/// </summary>
	public static string GetCurrentSkinInPlayerPref(SkinManager.SkinType type)
	{
		return PlayerPrefs.GetString(CURRENT_SKIN_KEY_PREFIX + type, GetDefaultSkinName(type));
	}

	public static void ResetToDefaultSkin(SkinManager.SkinType type)
	{
		PlayerPrefs.DeleteKey(CURRENT_SKIN_KEY_PREFIX + type);
		PlayerPrefs.Save();
	}

	public static bool IsResetToDefaultSkin(SkinManager.SkinType type)
	{
		return GetCurrentSkinInPlayerPref(type) == GetDefaultSkinName(type);
	}

	/// <summary>
	/// The default skin is the first one of the table that is unlocked by default.
	/// </summary>
	static string GetDefaultSkinName(SkinManager.SkinType type)
	{
		return SkinManager.Instance.GetSkinTable(type).First(arg => arg.IsUnlockedByDefault).SkinName;
	}
}
