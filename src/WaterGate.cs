using UnityEngine;

/// <summary>
/// Holds the height of the water surfaces under it.
/// </summary>
public class WaterGate : MonoBehaviour
{
    [Tooltip("Height of the water surface, in world units.")]
    [SerializeField] private float m_RelativeHeight = 0.0f;

    public float RelativeHeight
    {
        get { return m_RelativeHeight; }
    }
}
