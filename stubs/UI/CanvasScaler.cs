// Stand-in for Unity's UnityEngine.UI.CanvasScaler.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour { }
}
