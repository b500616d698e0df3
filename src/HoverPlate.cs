using UnityEngine;

/// <summary>
/// One of a pair of plates; hovering sends a character to the face of the linked plate.
/// </summary>
public class HoverPlate : MonoBehaviour
{
    [Tooltip("The plate this one sends characters to.")]
    [SerializeField] private HoverPlate m_LinkedHoverPlate = null;

    public HoverPlate LinkedHoverPlate
    {
        get { return m_LinkedHoverPlate; }
    }
}
