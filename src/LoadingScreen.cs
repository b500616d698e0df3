using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Covers the screen while queued scenes load, one a frame, and deactivates itself once the queue
/// is empty. It must be active in the first scene so that Awake registers it; it survives single
/// loads.
/// </summary>
public class LoadingScreen : MonoSingleton<LoadingScreen>
{
	Queue<KeyValuePair<string, LoadSceneMode>> m_Queue = new Queue<KeyValuePair<string, LoadSceneMode>>();

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Shows the loading screen at once and queues the scene, which loads on a following frame.
	/// </summary>
	public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
	{
		Instance.m_Queue.Enqueue(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		Instance.gameObject.SetActive(true);
	}

	/// <summary>
	/// The loop runs only while the screen is active; it hides the screen one frame after the last
	/// load, once that scene is in place.
	/// </summary>
	void Update()
	{
		if (m_Queue.Count == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		KeyValuePair<string, LoadSceneMode> load = m_Queue.Dequeue();
		SceneManager.LoadScene(load.Key, load.Value);
	}
}
