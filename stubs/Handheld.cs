// Stand-in for Unity's UnityEngine.Handheld: the movie is not played, the call is logged.
namespace UnityEngine
{
	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie(" + path + ")");
			return true;
		}
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
}
