// Stand-in for Unity's UnityEngine.UI.Image.
namespace UnityEngine.UI
{
	public class Image : Graphic { }
}
