// Stand-in for the Unity engine: UnityEngine.Input, fed by the host (pointer, mouse button 0, named buttons).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static bool s_Held, s_WasHeld, s_Down, s_Up;
		internal static HashSet<string> s_Pressed = new HashSet<string>(), s_Released = new HashSet<string>();

		public static Vector3 mousePosition => s_MousePosition;
		public static bool GetMouseButton(int button) => button == 0 && s_WasHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;

		/// <summary>True during the frame after the host pressed the button.</summary>
		public static bool GetButtonUp(string buttonName) => s_Released.Contains(buttonName);

		/// <summary>Start of a frame: the edges of mouse button 0 and the buttons released in this frame.</summary>
		internal static void BeginFrame()
		{
			s_Down = s_Held && !s_WasHeld;
			s_Up = !s_Held && s_WasHeld;
			s_WasHeld = s_Held;
			s_Released = s_Pressed;
			s_Pressed = new HashSet<string>();
		}

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_Held = s_WasHeld = s_Down = s_Up = false;
			s_Pressed.Clear();
			s_Released.Clear();
		}
	}
}
