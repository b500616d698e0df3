// Stand-in for the Unity engine: UnityEngine.Time, advanced by the host's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;

		/// <summary>Seconds since the start, advanced by one frame time per frame.</summary>
		public static float time => (float)s_Time;
		public static float deltaTime => Host.FrameTime;

		/// <summary>The frame loop runs one fixed step per frame, so it equals the frame time.</summary>
		public static float fixedDeltaTime => Host.FrameTime;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			s_Time += Host.FrameTime;
		}

		internal static void Reset()
		{
			frameCount = 0;
			s_Time = 0;
		}
	}
}
