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

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> m_Calls;

		public void AddListener(UnityAction<T0> call) => (m_Calls ??= new List<UnityAction<T0>>()).Add(call);

		public void Invoke(T0 arg0)
		{
			if (m_Calls != null)
				foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
		}
	}
}
