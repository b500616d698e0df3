// Stand-in for Unity's UnityEngine.Screen: a fixed portrait resolution.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}
}
