// Stand-in for Unity's UnityEngine.LayerMask, with the project's layer table.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "UI_3D", "Tile" };
		int m_Mask;

		public static int NameToLayer(string layerName) => Array.IndexOf(s_Layers, layerName);
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
	}
}
