// Stand-in for Unity's UnityEngine.Mesh (an asset reference only).
namespace UnityEngine
{
	public sealed class Mesh : Object { }
}
