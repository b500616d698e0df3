using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the skin tables and which skins are unlocked. A skin is unlocked by default, or by collecting
/// the exploration items of the world type its world mapping names. Skins unlocked by collecting are
/// saved in PlayerPrefs as new until the outfits page has shown them.
/// </summary>
public class SkinManager : MonoSingleton<SkinManager>
{
	public enum SkinType
	{
		Player
	}

	[Serializable]
	public class SkinTableEntry
	{
		public string SkinName;
		public bool IsUnlockedByDefault;
	}

	[Serializable]
	public struct SkinTable
	{
		public SkinType Type;
		public List<SkinTableEntry> Entries;
	}

	[Serializable]
	public class WorldSkinMapping
	{
		public string SkinName;
		[Tooltip("World type whose exploration items unlock the skin (All counts the memories)")]
		public ExplorationItemData.ExplorationItemWorldType WorldType;
	}

	const string SKIN_STATE_KEY_PREFIX = "SkinState_";
	const int SKIN_STATE_NEW = 1;
	const int SKIN_STATE_OLD = 2;
	const string NEW_SKIN_HUD_ELEMENT = "newSkinIcon";

	[SerializeField, Tooltip("The skins of each skin type, in the order the outfits page shows them")]
	List<SkinTable> m_SkinTables = new List<SkinTable>();

	[SerializeField, Tooltip("Skins that collecting the exploration items of a world type unlocks")]
	List<WorldSkinMapping> m_WorldSkinMappings = new List<WorldSkinMapping>();

	public List<SkinTableEntry> GetSkinTable(SkinType type)
	{
		return m_SkinTables.Find(arg => arg.Type == type).Entries;
	}

	public bool IsUnlocked(string skinName)
	{
		return FindEntry(skinName).IsUnlockedByDefault
			|| PlayerPrefs.GetInt(SKIN_STATE_KEY_PREFIX + skinName, 0) != 0;
	}

	/// <summary>
	/// The skin's world mapping, or null for a skin that no collecting unlocks.
	/// </summary>
	public WorldSkinMapping GetWorldSkinMapping(string skinName)
	{
		return m_WorldSkinMappings.Find(arg => arg.SkinName == skinName);
	}

	public ExplorationItemData.ExplorationItemWorldType GetSkinWorldType(string skinName)
	{
		return GetWorldSkinMapping(skinName).WorldType;
	}

	public void MarkPlayerPrefsNewSkinsAsOld()
	{
		foreach (SkinTableEntry entry in AllEntries())
		{
			if (PlayerPrefs.GetInt(SKIN_STATE_KEY_PREFIX + entry.SkinName, 0) == SKIN_STATE_NEW)
			{
				PlayerPrefs.SetInt(SKIN_STATE_KEY_PREFIX + entry.SkinName, SKIN_STATE_OLD);
			}
		}
		PlayerPrefs.Save();
	}

	public void ResetUnlockedSkinsPlayerPrefs()
	{
		foreach (SkinTableEntry entry in AllEntries())
		{
			PlayerPrefs.DeleteKey(SKIN_STATE_KEY_PREFIX + entry.SkinName);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlocks, as new, each skin whose collect requirement is now met, and shows the HUD's new-skin
	/// icon while a new skin has not been seen, else hides it.
	/// </summary>
	public void UpdateNewSkinUnlockedHUDIcon()
	{
		ExplorationItemManager.Instance.RebuildExplorationItemCollected();
		bool hasNewSkin = false;
		foreach (SkinTableEntry entry in AllEntries())
		{
			string key = SKIN_STATE_KEY_PREFIX + entry.SkinName;
			WorldSkinMapping mapping = GetWorldSkinMapping(entry.SkinName);
			if (!IsUnlocked(entry.SkinName) && mapping != null)
			{
				ExplorationItemManager.SkinItemCollectProgress progress = ExplorationItemManager.Instance.GetSkinItemCollectProgress(mapping.WorldType);
				if (progress.NumCollected >= progress.NumRequired)
				{
					PlayerPrefs.SetInt(key, SKIN_STATE_NEW);
				}
			}
			hasNewSkin |= PlayerPrefs.GetInt(key, 0) == SKIN_STATE_NEW;
		}
		PlayerPrefs.Save();

		if (hasNewSkin)
		{
			HUD.Instance.Show(NEW_SKIN_HUD_ELEMENT);
		}
		else
		{
			HUD.Instance.Hide(NEW_SKIN_HUD_ELEMENT);
		}
	}

	IEnumerable<SkinTableEntry> AllEntries()
	{
		return m_SkinTables.SelectMany(arg => arg.Entries);
	}

	SkinTableEntry FindEntry(string skinName)
	{
		return AllEntries().First(arg => arg.SkinName == skinName);
	}
}
