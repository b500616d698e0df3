using UnityEngine;

/// <summary>
/// One of the leader lines joining a use icon to its anchor; its position tells which corner it leaves from.
/// </summary>
public class UseIconButtonLine : MonoBehaviour
{
    public enum Position
    {
        AUTO,
        AUTO_LOCKED,
        TOP_RIGHT,
        TOP_LEFT,
        DOWN_RIGHT,
        DOWN_LEFT
    }

    [Tooltip("Which corner of the icon this line leaves from.")]
    [SerializeField] private Position m_LinePosition = Position.TOP_RIGHT;

    public Position LinePosition
    {
        get { return m_LinePosition; }
    }
}
