// Stand-in for the Facebook SDK's Facebook.Unity.FB: initialisation and app activation only.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Instant here; the SDK completes later.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() => Debug.Log("FB.ActivateApp()");

		internal static void Reset() => IsInitialized = false;
	}
}
