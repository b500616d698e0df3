// Stand-in for Unity's UnityEngine.Renderer: holds a shared material and makes a per-renderer copy on first use of material.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingLayerID;
		public int sortingOrder;
		[System.NonSerialized] Material m_Instance;

		public Material material
		{
			get
			{
				if (m_Instance == null)
					sharedMaterial = m_Instance = sharedMaterial == null ? new Material("Default-Material") : new Material(sharedMaterial);
				return m_Instance;
			}
			set => sharedMaterial = m_Instance = value;
		}
	}
}
