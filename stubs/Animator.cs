// Stand-in for Unity's UnityEngine.Animator: records the played state and the parameters (triggers read back with GetBool).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[System.NonSerialized] readonly Dictionary<int, int> m_Parameters = new Dictionary<int, int>();

		/// <summary>Stand-in record: the state last passed to Play.</summary>
		[field: System.NonSerialized] public string lastPlayedState { get; private set; }

		/// <summary>FNV-1a hash of the name.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void Play(string stateName) => lastPlayedState = stateName;
		public void SetBool(int id, bool value) => m_Parameters[id] = value ? 1 : 0;
		public bool GetBool(int id) => GetInteger(id) != 0;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public void SetTrigger(int id) => SetBool(id, true);
		public void ResetTrigger(int id) => SetBool(id, false);
		public void SetInteger(int id, int value) => m_Parameters[id] = value;
		public int GetInteger(int id) => m_Parameters.TryGetValue(id, out int v) ? v : 0;
	}
}
