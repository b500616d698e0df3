using UnityEngine;

/// <summary>
/// A water block of the grid, inactive (dry), semi-active or active (full).
/// </summary>
public class WaterEntity : MonoBehaviour
{
    public enum WaterState
    {
        INACTIVE,
        SEMI_ACTIVE,
        ACTIVE
    }

    [Tooltip("The water state of this block.")]
    [SerializeField] private WaterState m_State = WaterState.ACTIVE;

    public bool IsActive()
    {
        return m_State == WaterState.ACTIVE;
    }

    public bool IsSemiActive()
    {
        return m_State == WaterState.SEMI_ACTIVE;
    }
}
