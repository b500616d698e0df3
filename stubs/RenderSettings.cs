// Stand-in for Unity's UnityEngine.RenderSettings.
namespace UnityEngine
{
	public sealed class RenderSettings : Object
	{
		public static bool fog;
	}
}
