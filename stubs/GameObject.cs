// Stand-in for the Unity engine: UnityEngine.GameObject (components, active state, tag, layer, messages).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal SceneData m_Scene;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		/// <summary>A new root object in the scene being built (or the active scene); none while the host makes a prefab.</summary>
		public GameObject(string name) : this(name, SceneManager.Target)
		{
			m_Scene?.m_Roots.Add(transform);
		}

		internal GameObject(string name, SceneData scene)
		{
			m_Name = name;
			m_Scene = scene;
			m_Components.Add(new Transform { m_GameObject = this });
		}

		public Transform transform => (Transform)m_Components[0];
		public GameObject gameObject => this;
		public Scene scene => new Scene(m_Scene);
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && ((object)transform.m_Parent == null || transform.m_Parent.m_GameObject.activeInHierarchy);

		/// <summary>Sends OnEnable/OnDisable (and the first Awake) to every behaviour whose active state changes.</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			MonoBehaviour.RefreshTree(this);
		}

		/// <summary>Adds a component; on an active scene object its Awake and OnEnable run at once. A RectTransform replaces the Transform.</summary>
		public T AddComponent<T>() where T : Component
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T)))
				return transform as T ?? (T)(Component)ReplaceTransform(typeof(T));
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Scene != null) MonoBehaviour.Register(c);
			return c;
		}

		internal Transform ReplaceTransform(Type type)
		{
			Transform old = transform, t = (Transform)Activator.CreateInstance(type, true);
			t.m_GameObject = this;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_Parent = old.m_Parent;
			t.m_Children = old.m_Children;
			foreach (Transform c in t.m_Children) c.m_Parent = t;
			List<Transform> siblings = old.Siblings;
			if (siblings != null) siblings[siblings.IndexOf(old)] = t;
			m_Components[0] = t;
			old.m_Destroyed = true;
			return t;
		}

		internal static void SetScene(GameObject go, SceneData scene)
		{
			go.m_Scene = scene;
			foreach (Transform t in go.transform.m_Children) SetScene(t.m_GameObject, scene);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t) return t;
			return default;
		}

		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		/// <summary>Calls the method on every MonoBehaviour of this active object that has it with no parameter or one matching the value.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour b && !b.m_Destroyed) received |= MonoBehaviour.Deliver(b, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first object with the tag on an active scene object, or null.</summary>
		public static GameObject FindGameObjectWithTag(string tag) => Array.Find(FindObjectsOfType<GameObject>(), g => g.tag == tag);
	}
}
