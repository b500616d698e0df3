// Stand-in for Unity's UnityEngine.MeshRenderer.
namespace UnityEngine
{
	public sealed class MeshRenderer : Renderer { }
}
