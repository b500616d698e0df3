using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the levels in order and keeps the furthest level reached in PlayerPrefs. It must outlive
/// the level loads, so it sits on an object kept with DontDestroyOnLoad.
/// </summary>
public class TimelineManager : MonoSingleton<TimelineManager>
{
	public struct Progression
	{
		/// <summary>
		/// The furthest level reached; one past the last level once every level is done.
		/// </summary>
		public int LevelIndex;
	}

	const string PROGRESSION_KEY = "ProgressionLevelIndex";

	[SerializeField, Tooltip("Scene names of the levels, in play order")]
	List<string> m_LevelsList = new List<string>();

	[SerializeField, Tooltip("Prefab of the Rate Us prompt, shown at the end of a level until the player has answered it")]
	RateUs m_RateUsPrefab;

	int m_CurrentLevelIndex = -1;

	public List<string> LevelsList { get { return m_LevelsList; } }

	public Progression CurrentProgression
	{
		get { return new Progression { LevelIndex = PlayerPrefs.GetInt(PROGRESSION_KEY, 0) }; }
	}

	/// <summary>
	/// The level loaded now, -1 in the menus.
	/// </summary>
	public int CurrentLevelIndex { get { return m_CurrentLevelIndex; } }

	public void StartLevel(int levelIndex)
	{
		m_CurrentLevelIndex = levelIndex;
		LoadingScreen.LoadScene(m_LevelsList[levelIndex]);
		StartCoroutine(ListenToLevelEnd());
	}

	/// <summary>
	/// A starting level clears the event tables, so the listener is added once the level is loaded
	/// and has had a frame to start.
	/// </summary>
	IEnumerator ListenToLevelEnd()
	{
		while (LoadingScreen.Instance.gameObject.activeSelf) { yield return null; }
		yield return null;
		EventManager.Instance.StartListening(GlobalParameters.Instance.LevelEndedEvent, OnLevelEnded);
	}

	void OnLevelEnded(string eventID)
	{
		if (m_CurrentLevelIndex + 1 > CurrentProgression.LevelIndex)
		{
			PlayerPrefs.SetInt(PROGRESSION_KEY, m_CurrentLevelIndex + 1);
			PlayerPrefs.Save();
		}

		if (PlayerPrefs.HasKey(RateUsHelper.PREF_KEY_RATEDORNEVER))
		{
			ContinueAfterRateUs();
		}
		else
		{
			Instantiate(m_RateUsPrefab);
		}
	}

	/// <summary>
	/// Starts the next level, or goes back to the lobby after the last one.
	/// </summary>
	public void ContinueAfterRateUs()
	{
		if (m_CurrentLevelIndex + 1 < m_LevelsList.Count)
		{
			StartLevel(m_CurrentLevelIndex + 1);
		}
		else
		{
			m_CurrentLevelIndex = -1;
			MonoSingleton<Launcher>.Instance.OpenLobby();
		}
	}

	public static void ResetProgression()
	{
		PlayerPrefs.DeleteKey(PROGRESSION_KEY);
		PlayerPrefs.Save();
	}
}
