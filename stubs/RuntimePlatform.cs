// Stand-in for Unity's UnityEngine.RuntimePlatform (Unity's values).
namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
