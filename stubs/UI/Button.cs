// Stand-in for Unity's UnityEngine.UI.Button: a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[SerializeField] UnityEvent m_OnClick = new UnityEvent();

		public UnityEvent onClick => m_OnClick;
	}
}
