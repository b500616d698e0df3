using UnityEngine;

/// <summary>
/// A poisonous growth on a face; a living one poisons whoever walks in.
/// </summary>
public class PoisonousOrganicEntity : MonoBehaviour
{
    [Tooltip("Is this entity alive?")]
    [SerializeField] private bool m_IsAlive = true;

    public bool IsAlive
    {
        get { return m_IsAlive; }
    }
}
