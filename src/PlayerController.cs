using UnityEngine;

/// <summary>
/// The main character. An accepted command is queued and carried out on the next frame, after the
/// icon has recorded its click; then a turn starts.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private static PlayerController s_OptionnalInstance = null;

    private bool m_HasCommand = false;
    private UsableEntity m_CommandUsable = null;
    private NavigationCube.Face m_CommandFace;

    /// <summary>
    /// The main character of the level, null when there is none.
    /// </summary>
    public static PlayerController OptionnalInstance
    {
        get { return s_OptionnalInstance; }
    }

    private void Awake()
    {
        s_OptionnalInstance = this;
    }

    private void Update()
    {
        if (m_HasCommand)
        {
            m_HasCommand = false;
            EntityHelper.CarryOutCommand(gameObject, m_CommandUsable, m_CommandFace);
        }
    }

    /// <summary>
    /// Uses the usable, or without one moves to the face.
    /// </summary>
    public bool CommandUse(UsableEntity usable, NavigationCube.Face face)
    {
        return QueueCommand(usable, face);
    }

    public bool CommandBigJump(NavigationCube.Face target)
    {
        return QueueCommand(null, target);
    }

    public void PleaseStartAnInnerTurnWhenPossible()
    {
        TurnManager.Instance.RequestInnerTurn();
    }

    private bool QueueCommand(UsableEntity usable, NavigationCube.Face face)
    {
        m_HasCommand = usable != null ? usable.CanBeUsed(gameObject) : face.IsValid;
        m_CommandUsable = usable;
        m_CommandFace = face;
        return m_HasCommand;
    }
}
