using UnityEngine;

/// <summary>
/// A bog on a face; an active one traps whoever walks in.
/// </summary>
public class Bog : MonoBehaviour
{
    [Tooltip("Is the bog active?")]
    [SerializeField] private bool m_IsActive = true;
    [Tooltip("Number of turns whoever walks in is held; the turn it walks in spends the first one.")]
    [SerializeField] private int m_NumberOfTurns = 2;

    public bool IsActive
    {
        get { return m_IsActive; }
    }

    /// <summary>
    /// An active bog holds the entity's MovementModifier for the bog's number of turns.
    /// </summary>
    public void Trap(GameObject entity)
    {
        MovementModifier modifier = entity.GetComponent<MovementModifier>();
        if (m_IsActive && modifier != null)
        {
            modifier.AddNumberOfTurn(m_NumberOfTurns);
        }
    }
}
