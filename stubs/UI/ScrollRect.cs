// Stand-in for Unity's UnityEngine.UI.ScrollRect: content moved by its velocity with inertia (no dragging, no bounds).
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public float decelerationRate = 0.135f;
		public Vector2 velocity;

		public void StopMovement() => velocity = Vector2.zero;

		/// <summary>Per frame after LateUpdate: slows the velocity (below 1 unit/s it stops) and moves the content by it.</summary>
		internal static void UpdateAll(float dt)
		{
			foreach (ScrollRect s in FindObjectsOfType<ScrollRect>())
			{
				if (!s.isActiveAndEnabled || s.content == null || s.velocity == Vector2.zero) continue;
				float k = Mathf.Pow(s.decelerationRate, dt);
				Vector2 v = s.velocity * k;
				if (Mathf.Abs(v.x) < 1f) v.x = 0f;
				if (Mathf.Abs(v.y) < 1f) v.y = 0f;
				s.velocity = v;
				s.content.localPosition += new Vector3(v.x * dt, v.y * dt, 0f);
			}
		}
	}
}
