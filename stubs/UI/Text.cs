// Stand-in for Unity's UnityEngine.UI.Text (no text layout).
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}
}
