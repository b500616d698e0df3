// Stand-in for the Unity engine: UnityEngine.Application (platform set by the host; OpenURL and Quit recorded and logged).
namespace UnityEngine
{
	public static class Application
	{
		internal static RuntimePlatform s_Platform = RuntimePlatform.LinuxPlayer;

		public static RuntimePlatform platform => s_Platform;
		public static bool isPlaying => true;

		public static void OpenURL(string url)
		{
			Host.OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}
}
