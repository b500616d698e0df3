// Stand-in for the Unity engine: UnityEngine.TextAsset.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
