// Stand-in for Unity's UnityEngine.Shader: the table of global shader vectors.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Vector4> s_Vectors = new Dictionary<string, Vector4>();

		public static void SetGlobalVector(string name, Vector4 value) => s_Vectors[name] = value;
		public static Vector4 GetGlobalVector(string name) => s_Vectors.TryGetValue(name, out Vector4 v) ? v : default;
		internal static void Reset() => s_Vectors.Clear();
	}
}
