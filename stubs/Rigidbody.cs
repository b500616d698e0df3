// Stand-in for Unity's UnityEngine.Rigidbody: Physics.Simulate moves it by its velocity.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	[System.Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }
}
