// Stand-in for the Unity engine: UnityEngine.Transform (hierarchy, local/world space) and UnityEngine.RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }

		public Vector3 position
		{
			get => (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		/// <summary>World rotation as angles in [0, 360).</summary>
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			p = m_LocalRotation * p + m_LocalPosition;
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			return Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, Vector3.one);
				return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		/// <summary>Rotates by the angles in local space.</summary>
		public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

		public Transform parent => m_Parent;
		public int childCount => m_Children.Count;
		/// <summary>True when this is the given transform or lies anywhere under it.</summary>
		public bool IsChildOf(Transform parent) => this == parent || (m_Parent != null && m_Parent.IsChildOf(parent));
		public Transform GetChild(int index) => m_Children[index];

		/// <summary>The parent's children, or the scene's roots for a root.</summary>
		internal List<Transform> Siblings => (object)m_Parent != null ? m_Parent.m_Children : m_GameObject.m_Scene?.m_Roots;

		public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;

		/// <summary>Moves this transform to the index among its siblings, clamped to the last place.</summary>
		public void SetSiblingIndex(int index)
		{
			List<Transform> s = Siblings;
			if (s == null) return;
			s.Remove(this);
			s.Insert(Math.Clamp(index, 0, s.Count), this);
		}

		/// <summary>Re-parents as the last child; keeps the world pose when worldPositionStays, else the local one.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Siblings?.Remove(this);
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
				GameObject.SetScene(m_GameObject, parent.m_GameObject.m_Scene);
			}
			else m_GameObject.m_Scene?.m_Roots.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			MonoBehaviour.RefreshTree(m_GameObject);
		}

		/// <summary>Finds a descendant by a "a/b/c" path of child names, inactive ones too; ".." steps to the parent.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = part == ".." ? t.m_Parent : t.m_Children.Find(c => c.m_GameObject.m_Name == part);
				if ((object)t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string n) => Find(n);

		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>The rect's size (no anchors here: what the layout or the host sets).</summary>
		public Vector2 sizeDelta { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		/// <summary>The rect in local space, around the pivot.</summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
