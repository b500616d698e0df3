// Stand-in for Unity's UnityEngine.CapsuleCollider: its bounding box along local y.
namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = this.center;
			size = new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius);
		}
	}
}
