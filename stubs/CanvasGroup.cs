// Stand-in for Unity's UnityEngine.CanvasGroup.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
