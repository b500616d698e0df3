// Stand-in for the Unity engine: UnityEngine.Object (fake null, deferred Destroy, Instantiate, FindObject(s)OfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal string m_Name;
		internal static readonly List<Object> s_DestroyQueue = new List<Object>();

		public string name
		{
			get => this is Component c ? c.m_GameObject.m_Name : m_Name;
			set { if (this is Component c) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

		/// <summary>A destroyed object equals null; two live objects are equal when they are the same object.</summary>
		public static bool operator ==(Object x, Object y) => (object)x == null || (object)y == null ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => !IsNull(exists);
		/// <summary>
		/// Reference equality only, so a destroyed object does not Equals null, while Unity's
		/// Equals follows the == rule and does.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		/// <summary>Destroys the object at the end of the frame; a component is removed from its GameObject.</summary>
		public static void Destroy(Object obj)
		{
			if ((object)obj != null) s_DestroyQueue.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] q = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform is silently ignored here, while Unity also refuses it but
			// logs an error.
			if (o.m_Destroyed || o is Transform) return;
			if (o is GameObject go)
			{
				Kill(go);
				go.transform.Siblings?.Remove(go.transform);
			}
			else if (o is Component c)
			{
				c.m_GameObject.m_Components.Remove(c);
				Kill(c);
			}
			else o.m_Destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Kill(c);
			foreach (Transform t in go.transform.m_Children.ToArray()) Kill(t.gameObject);
			go.m_Destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour b)
			{
				b.StopRoutines();
				if (b.m_Live)
				{
					b.m_Live = false;
					MonoBehaviour.Deliver(b, "OnDisable", null);
				}
				MonoBehaviour.s_All.Remove(b);
			}
			c.m_Destroyed = true;
		}

		/// <summary>Moves the root object to the scene that survives single-mode loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			// A child object or one without a scene is silently left where it is, while Unity logs
			// a warning for an object that is not a root.
			if ((object)go == null || go.transform.m_Parent != null || go.m_Scene == null) return;
			go.transform.Siblings.Remove(go.transform);
			SceneManager.s_DontDestroy.m_Roots.Add(go.transform);
			GameObject.SetScene(go, SceneManager.s_DontDestroy);
		}

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		/// <summary>Deep copy of the original's GameObject hierarchy; references inside it point at the copy.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component).m_GameObject;
			var made = new List<Component>();
			GameObject copy = CloneTree(src, map, made);
			foreach (var p in map)
				if (p.Key is Component) CopyFields(p.Key, p.Value, map);
			copy.m_Name = src.m_Name + "(Clone)";
			Transform t = copy.transform;
			SceneData scene = parent != null ? parent.gameObject.m_Scene : SceneManager.Target;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			else
			{
				t.localPosition = src.transform.position;
				t.localRotation = src.transform.rotation;
				scene?.m_Roots.Add(t);
			}
			GameObject.SetScene(copy, scene);
			if (scene != null)
				foreach (Component c in made) MonoBehaviour.Register(c);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
		{
			var go = new GameObject(src.m_Name, null) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag };
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				Component n;
				if (c is Transform) n = go.transform.GetType() == c.GetType() ? go.transform : go.ReplaceTransform(c.GetType());
				else
				{
					n = (Component)New(c.GetType());
					n.m_GameObject = go;
					go.m_Components.Add(n);
				}
				map[c] = n;
				made.Add(n);
			}
			foreach (Transform child in src.transform.m_Children)
			{
				Transform ct = CloneTree(child.gameObject, map, made).transform;
				ct.m_Parent = go.transform;
				go.transform.m_Children.Add(ct);
			}
			return go;
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

		/// <summary>Unity's serializable field types, for the game's own classes.</summary>
		static bool Serializable(Type t) =>
			t.IsArray ? Serializable(t.GetElementType())
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0])
			: t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !typeof(Delegate).IsAssignableFrom(t)
				&& (IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false) && !IsSystem(t));

		static bool IsSystem(Type t) => t.Namespace?.StartsWith("System") == true;

		/// <summary>Engine types: every field but [NonSerialized] ones; game types: public or [SerializeField] fields of serializable types.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool engine = IsEngine(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType)))
						f.SetValue(dst, Copy(f.GetValue(src), map));
			}
		}

		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsPrimitive || t.IsEnum || t.IsValueType && (IsEngine(t) || IsSystem(t))) return v;
			if (v is IList l)
			{
				var r = (IList)New(t);
				foreach (object e in l) r.Add(Copy(e, map));
				return r;
			}
			if (!t.IsValueType && !IsEngine(t) && !Serializable(t)) return v;
			object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
			CopyFields(v, n, map);
			return n;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Objects of type T on active GameObjects of the loaded scenes (then DontDestroyOnLoad), depth first.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (SceneData s in SceneManager.AllScenes())
				foreach (Transform t in s.m_Roots.ToArray()) Collect(t.gameObject, r);
			return r.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> r) where T : Object
		{
			if (!go.m_ActiveSelf) return;
			if (go is T g) r.Add(g);
			foreach (Component c in go.m_Components)
				if (c is T x) r.Add(x);
			foreach (Transform t in go.transform.m_Children) Collect(t.gameObject, r);
		}
	}
}
