// Stand-in for Unity's UnityEngine.Font (an asset reference only).
namespace UnityEngine
{
	public sealed class Font : Object { }
}
