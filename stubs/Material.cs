// Stand-in for Unity's UnityEngine.Material: named float, colour and vector properties plus a keyword set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
		readonly HashSet<string> m_Keywords = new HashSet<string>();

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetFloat(string name, float value) => m_Floats[name] = value;
		public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color v) ? v : default;
		public void SetColor(string name, Color value) => m_Colors[name] = value;
		public Vector4 GetVector(string name) => m_Vectors.TryGetValue(name, out Vector4 v) ? v : default;
		public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
		public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
		public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
	}
}
