// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (messages by reflection, lifecycle, coroutines) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken, m_Live, m_Started;

		/// <summary>Scene behaviours in creation order; those created while a scene is built wait in s_Pending.</summary>
		internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
		internal static bool s_Deferring;
		static readonly List<Routine> s_Routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public int frame;
			public double until;
			public bool endOfFrame, done;
		}

		/// <summary>Runs the routine at once up to its first yield; it is resumed by the frame loop.</summary>
		public void StartCoroutine(IEnumerator routine) => StartRoutine(routine, null);

		/// <summary>Starts the method of that name with the value; only such a coroutine can be stopped by name.</summary>
		public void StartCoroutine(string methodName, object value) => StartRoutine((IEnumerator)Methods(GetType(), methodName)[0].Invoke(this, new[] { value }), methodName);

		void StartRoutine(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return;
			}
			var r = new Routine { owner = this, body = routine, name = methodName };
			s_Routines.Add(r);
			Resume(r);
		}

		/// <summary>Stops this behaviour's coroutines started by that name, as Unity does; one started from an IEnumerator goes on.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Routine r in s_Routines)
				if (r.owner == this && r.name == methodName) r.done = true;
		}

		internal void StopRoutines()
		{
			foreach (Routine r in s_Routines)
				if (r.owner == this) r.done = true;
		}

		static void Resume(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				r.done = true;
				Debug.LogException(e);
				return;
			}
			object y = r.body.Current;
			r.frame = Time.frameCount;
			r.endOfFrame = y is WaitForEndOfFrame;
			r.until = y is WaitForSeconds w ? Time.s_Time + w.m_Seconds : 0;
		}

		/// <summary>Resumes the coroutines waiting for a later frame (null, WaitForSeconds) or for the end of the frame.</summary>
		internal static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in s_Routines.ToArray())
				if (!r.done && r.endOfFrame == endOfFrame && (endOfFrame || r.frame < Time.frameCount && Time.s_Time >= r.until)) Resume(r);
			s_Routines.RemoveAll(r => r.done);
		}

		internal static void Register(Component c)
		{
			if (!(c is MonoBehaviour b)) return;
			s_All.Add(b);
			if (s_Deferring) s_Pending.Add(b);
			else Refresh(b);
		}

		internal static void RunPending()
		{
			MonoBehaviour[] p = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (MonoBehaviour b in p) Refresh(b);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Refresh(c);
			foreach (Transform t in go.transform.m_Children.ToArray()) RefreshTree(t.m_GameObject);
		}

		/// <summary>Brings a scene behaviour's messages in line with its state: the first Awake when its object is active,
		/// OnEnable/OnDisable when enabled and active changes; deactivation stops its coroutines.</summary>
		internal static void Refresh(Component c)
		{
			if (!(c is MonoBehaviour b) || s_Deferring || b.m_Destroyed || b.m_GameObject.m_Scene == null) return;
			if (!b.m_GameObject.activeInHierarchy) b.StopRoutines();
			else if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Deliver(b, "Awake", null);
			}
			bool live = b.m_Awoken && b.isActiveAndEnabled && !b.m_Destroyed;
			if (live == b.m_Live) return;
			b.m_Live = live;
			Deliver(b, live ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>Start, once, for every enabled active behaviour that has not had it yet.</summary>
		internal static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in s_All.ToArray())
					if (b.m_Live && !b.m_Started && !b.m_Destroyed)
					{
						any = b.m_Started = true;
						Deliver(b, "Start", null);
					}
			}
		}

		/// <summary>Sends a per-frame message (Update, LateUpdate, FixedUpdate) to every started, enabled, active behaviour.</summary>
		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in s_All.ToArray())
				if (b.m_Live && b.m_Started && !b.m_Destroyed) Deliver(b, message, null);
		}

		/// <summary>Calls the behaviour's method of that name (any access, inherited too) taking nothing or the value; an exception
		/// is logged as in Unity. Returns whether a method was found.</summary>
		internal static bool Deliver(MonoBehaviour b, string name, object value)
		{
			foreach (MethodInfo m in Methods(b.GetType(), name))
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 1 && !(value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value))) continue;
				try
				{
					m.Invoke(b, p.Length == 0 ? null : new[] { value });
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				return true;
			}
			return false;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var r = new List<MethodInfo>();
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) r.Add(m);
			return s_Methods[(type, name)] = r.ToArray();
		}

		internal static void ResetAll()
		{
			s_All.Clear();
			s_Pending.Clear();
			s_Routines.Clear();
			s_Deferring = false;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes the coroutine after LateUpdate and the layout pass of the current frame.</summary>
	public sealed class WaitForEndOfFrame { }
}
