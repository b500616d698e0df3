// Stand-in for Unity's UnityEngine.Canvas.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingLayerID;
		public int sortingOrder;
	}
}
