// Stand-in for Unity's UnityEngine.Rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }

		public Vector2 size => new Vector2(width, height);
		public Vector2 center
		{
			get => new Vector2(x + width / 2f, y + height / 2f);
			set { x = value.x - width / 2f; y = value.y - height / 2f; }
		}
		public float xMin { get => x; set { float max = xMax; x = value; width = max - x; } }
		public float xMax { get => x + width; set => width = value - x; }
		/// <summary>
		/// Read-only here, while in Unity setting yMin keeps yMax.
		/// </summary>
		public float yMin => y;
		public float yMax => y + height;

		public bool Contains(Vector3 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
	}
}
