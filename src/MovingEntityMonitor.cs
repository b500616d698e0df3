using UnityEngine;

/// <summary>
/// Tells whether its entity is moving in the game logic, as opposed to visually.
/// </summary>
public class MovingEntityMonitor : MonoBehaviour
{
    private bool m_LogicalMovingState = false;

    public bool LogicalMovingState
    {
        get { return m_LogicalMovingState; }
        set { m_LogicalMovingState = value; }
    }
}
