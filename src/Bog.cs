using UnityEngine;

/// <summary>
/// A bog on a face; an active one traps whoever walks in.
/// </summary>
public class Bog : MonoBehaviour
{
    [Tooltip("Is the bog active?")]
    [SerializeField] private bool m_IsActive = true;

    public bool IsActive
    {
        get { return m_IsActive; }
    }
}
