// Stand-in for the Unity engine: UnityEngine.Debug (printed to the console and recorded for the host).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			string s = message?.ToString() ?? "Null";
			Host.Logs.Add(s);
			Console.WriteLine(s);
		}

		public static void LogError(object message)
		{
			string s = message?.ToString() ?? "Null";
			Host.Logs.Add(s);
			Host.Errors.Add(s);
			Console.Error.WriteLine("Error: " + s);
		}

		public static void LogException(Exception exception) => LogError(exception);
	}
}
