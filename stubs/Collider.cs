// Stand-in for Unity's UnityEngine.Collider: a box in the object's local space.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }
	}
}
