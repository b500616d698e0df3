// Stand-in for Unity's UnityEngine.UI.Graphic (nothing is drawn).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform => transform as RectTransform;
	}
}
