// Stand-in for Unity's UnityEngine.UI.Slider: a value clamped to its range (no listeners are bound here).
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		public float value
		{
			get => m_Value;
			set => m_Value = Mathf.Clamp(value, minValue, maxValue);
		}
	}
}
