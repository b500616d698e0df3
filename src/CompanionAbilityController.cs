using System;
using UnityEngine;

/// <summary>
/// The companion's elemental abilities; each unlocked ability is saved in PlayerPrefs under
/// UnlockedAbility_<ability>.
/// </summary>
public static class CompanionAbilityController
{
	/// <summary>
	/// The value names are the element keys of GlobalParameters.
	/// </summary>
	public enum Ability
	{
		water,
		fire,
		wind,
		earth,
		@void
	}

	const string UNLOCKED_ABILITY_KEY_PREFIX = "UnlockedAbility_";

	public static void ResetSaveState()
	{
		foreach (Ability ability in Enum.GetValues(typeof(Ability)))
		{
			PlayerPrefs.DeleteKey(UNLOCKED_ABILITY_KEY_PREFIX + ability);
		}
		PlayerPrefs.Save();
	}
}
