// Stand-in for Unity's UnityEngine.Events.UnityEvent: runtime listeners only, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> m_Calls;

		public void AddListener(UnityAction call) => (m_Calls ??= new List<UnityAction>()).Add(call);

		public void Invoke()
		{
			if (m_Calls != null)
				foreach (UnityAction call in m_Calls.ToArray()) call();
		}
	}
}
