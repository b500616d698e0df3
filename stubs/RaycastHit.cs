// Stand-in for Unity's UnityEngine.RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform => collider != null ? collider.transform : null;
	}
}
