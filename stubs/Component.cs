// Stand-in for the Unity engine: UnityEngine.Component and UnityEngine.Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();

		/// <summary>This object first, then its descendants depth first; active objects only.</summary>
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var r = new List<T>();
			Collect(m_GameObject, includeInactive, r);
			return r.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> r)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T t) r.Add(t);
			foreach (Transform child in go.transform.m_Children) Collect(child.m_GameObject, includeInactive, r);
		}

		/// <summary>This object first, then its ancestors; active objects only.</summary>
		public T GetComponentInParent<T>()
		{
			T[] all = GetComponentsInParent<T>(false);
			return all.Length > 0 ? all[0] : default;
		}

		/// <summary>Components on this object and its ancestors, nearest first.</summary>
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var r = new List<T>();
			for (Transform t = transform; (object)t != null; t = t.m_Parent)
				if (includeInactive || t.m_GameObject.activeInHierarchy)
					foreach (Component c in t.m_GameObject.m_Components)
						if (c is T x) r.Add(x);
			return r.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			m_GameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		/// <summary>Disabling stops Update and sends OnDisable; enabling sends OnEnable.</summary>
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour.Refresh(this);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
	}
}
