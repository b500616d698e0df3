// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: one row, left to right, cells starting at local x = 0.
namespace UnityEngine.UI
{
	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;

		/// <summary>Layout pass after LateUpdate: the active children of each active grid, by sibling index, centred at x = cellSize.x / 2 + i * (cellSize.x + spacing.x), y = 0.</summary>
		internal static void LayoutAll()
		{
			foreach (GridLayoutGroup g in FindObjectsOfType<GridLayoutGroup>())
			{
				if (!g.isActiveAndEnabled) continue;
				int i = 0;
				foreach (Transform child in g.transform)
					if (child.gameObject.activeSelf)
						child.localPosition = new Vector3(g.cellSize.x * 0.5f + i++ * (g.cellSize.x + g.spacing.x), 0f, child.localPosition.z);
			}
		}
	}
}
