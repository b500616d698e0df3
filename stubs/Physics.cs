// Stand-in for Unity's UnityEngine.Physics: raycasts against collider boxes, velocity integration and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Raycasts and trigger checks treat every enabled collider as an oriented box, whatever its
	/// shape, unlike Unity, which tests the collider's real shape.
	/// </summary>
	public class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

		/// <summary>Nearest hit among enabled colliders on active objects whose layer is in the mask; triggers are hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			hitInfo.distance = maxDistance;
			foreach (Collider c in Colliders())
				if ((1 << c.gameObject.layer & layerMask) != 0 && HitBox(c, ray, out float d) && d <= hitInfo.distance)
				{
					hitInfo.collider = c;
					hitInfo.distance = d;
				}
			return hitInfo.collider != null;
		}

		internal static void Reset() => s_Overlaps.Clear();

		/// <summary>Moves rigidbodies by their velocity, then sends OnTriggerEnter/OnTriggerExit to both objects of a pair that
		/// starts/stops overlapping, where one collider has a rigidbody and one is a trigger.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb.useGravity) rb.velocity += gravity * dt;
				// Rigidbodies only move by velocity and gravity here: unlike Unity, they never
				// collide with solid colliders or rotate, and their constraints are ignored.
				rb.transform.position += rb.velocity * dt;
			}
			List<Collider> cols = Colliders();
			var bodies = cols.ConvertAll(c => c.GetComponentInParent<Rigidbody>());
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
					if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && (cols[i].isTrigger || cols[j].isTrigger) && Overlap(cols[i], cols[j]))
						now.Add(s_Overlaps.Contains((cols[j], cols[i])) ? (cols[j], cols[i]) : (cols[i], cols[j]));
			var old = s_Overlaps;
			s_Overlaps = now;
			// Only enter and exit messages are sent; unlike Unity, no OnTriggerStay is sent while
			// a pair keeps overlapping.
			foreach (var p in now)
				if (!old.Contains(p)) Send("OnTriggerEnter", p);
			foreach (var p in old)
				if (!now.Contains(p) && cols.Contains(p.Item1) && cols.Contains(p.Item2)) Send("OnTriggerExit", p);
		}

		static void Send(string message, (Collider a, Collider b) p)
		{
			p.a.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
			p.b.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
		}

		static List<Collider> Colliders() => new List<Collider>(Object.FindObjectsOfType<Collider>()).FindAll(c => c.enabled);

		// Slab test in the collider's local space; a ray starting inside the box does not hit it.
		static bool HitBox(Collider c, Ray ray, out float distance)
		{
			c.GetLocalBox(out Vector3 center, out Vector3 size);
			Matrix4x4 m = c.transform.worldToLocalMatrix;
			Vector3 o = m.MultiplyPoint3x4(ray.origin), d = m.MultiplyVector(ray.direction);
			float tMin = 0f, tMax = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - size[i] / 2f, hi = center[i] + size[i] / 2f;
				if (Mathf.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo || o[i] > hi) return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			distance = tMin;
			return tMin <= tMax && !(Mathf.Abs(o.x - center.x) < size.x / 2f && Mathf.Abs(o.y - center.y) < size.y / 2f && Mathf.Abs(o.z - center.z) < size.z / 2f);
		}

		// Separating-axis test between the two oriented boxes.
		static bool Overlap(Collider a, Collider b)
		{
			Vector3[] ea = HalfAxes(a, out Vector3 ca), eb = HalfAxes(b, out Vector3 cb);
			var axes = new List<Vector3>(ea);
			axes.AddRange(eb);
			foreach (Vector3 u in ea)
				foreach (Vector3 v in eb) axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 l in axes)
				if (l.sqrMagnitude > 1e-12f && Mathf.Abs(Vector3.Dot(cb - ca, l)) > Project(ea, l) + Project(eb, l)) return false;
			return true;
		}

		static float Project(Vector3[] e, Vector3 l) => Mathf.Abs(Vector3.Dot(e[0], l)) + Mathf.Abs(Vector3.Dot(e[1], l)) + Mathf.Abs(Vector3.Dot(e[2], l));

		static Vector3[] HalfAxes(Collider c, out Vector3 center)
		{
			c.GetLocalBox(out Vector3 lc, out Vector3 s);
			Matrix4x4 m = c.transform.localToWorldMatrix;
			center = m.MultiplyPoint3x4(lc);
			return new[] { m.MultiplyVector(new Vector3(s.x / 2f, 0, 0)), m.MultiplyVector(new Vector3(0, s.y / 2f, 0)), m.MultiplyVector(new Vector3(0, 0, s.z / 2f)) };
		}
	}
}
