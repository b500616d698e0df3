// Stand-in for Unity's UnityEngine.RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public float distance;
		public Collider collider;
	}
}
