// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes whose content the host registers by name).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public readonly string m_Name;
		public readonly List<Transform> m_Roots = new List<Transform>();

		public SceneData(string name) { m_Name = name; }
	}

	public struct Scene
	{
		readonly SceneData m_Data;

		internal Scene(SceneData data) { m_Data = data; }

		public string name => m_Data?.m_Name;

		/// <summary>The scene's root objects, inactive ones too.</summary>
		public GameObject[] GetRootGameObjects() => m_Data.m_Roots.ConvertAll(t => t.gameObject).ToArray();
	}

	public static class SceneManager
	{
		internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
		internal static readonly SceneData s_DontDestroy = new SceneData("DontDestroyOnLoad");
		internal static readonly Dictionary<string, Action> s_Builds = new Dictionary<string, Action>();
		internal static SceneData s_Building;

		/// <summary>Where new objects go: the scene being built, else the active (first loaded) scene; none for a prefab.</summary>
		internal static SceneData Target
		{
			get
			{
				if (Host.s_MakingPrefab) return null;
				if (s_Building != null) return s_Building;
				if (s_Loaded.Count == 0) s_Loaded.Add(new SceneData("Untitled"));
				return s_Loaded[0];
			}
		}

		internal static IEnumerable<SceneData> AllScenes()
		{
			foreach (SceneData s in s_Loaded.ToArray()) yield return s;
			yield return s_DontDestroy;
		}

		public static int sceneCount => s_Loaded.Count;
		public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);
		public static Scene GetSceneByName(string name) => new Scene(s_Loaded.Find(s => s.m_Name == name));

		/// <summary>Builds the registered scene at once. Single first unloads every loaded scene (DontDestroyOnLoad objects stay).
		/// The new objects get Awake/OnEnable after the whole scene is built, Start before their first Update.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!s_Builds.TryGetValue(sceneName, out Action build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the host has not registered it.");
				return;
			}
			if (mode == LoadSceneMode.Single)
				foreach (SceneData s in s_Loaded.ToArray())
				{
					s_Loaded.Remove(s);
					foreach (Transform t in s.m_Roots.ToArray()) Object.DestroyNow(t.gameObject);
				}
			s_Building = new SceneData(sceneName);
			s_Loaded.Add(s_Building);
			MonoBehaviour.s_Deferring = true;
			build();
			MonoBehaviour.s_Deferring = false;
			s_Building = null;
			MonoBehaviour.RunPending();
		}
	}
}
