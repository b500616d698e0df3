// Stand-in for Unity's UnityEngine.BoxCollider.
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void GetLocalBox(out Vector3 center, out Vector3 size) { center = this.center; size = this.size; }
	}
}
