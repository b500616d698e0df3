using UnityEngine;

/// <summary>
/// The life state of an entity that can die; a dead entity shows no use icon.
/// </summary>
public class FightAndDeathSkill : MonoBehaviour
{
    [Tooltip("Is this entity alive?")]
    [SerializeField] private bool m_IsAlive = true;

    public bool IsAlive
    {
        get { return m_IsAlive; }
    }
}
