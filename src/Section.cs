using UnityEngine;

/// <summary>
/// A part of a level, the unit of restarts. Entities belong to the section above them.
/// </summary>
public class Section : MonoBehaviour
{
    public int Index { get { return m_Index; } }

    [SerializeField, Tooltip("Index of this section in its level; also part of the save id of its exploration items.")]
    private int m_Index = 0;
}
