using UnityEngine;

/// <summary>
/// The companion. It carries out the use icons' commands (use, distant shoot, hack, big jump): an
/// accepted command is queued and carried out on the next frame, after the icon has recorded its
/// click; then a turn starts.
/// </summary>
public class CompanionEntity : MonoBehaviour
{
    private static CompanionEntity s_OptionnalInstance = null;

    private ControlPanel m_HackedPanel = null;
    private bool m_HasCommand = false;
    private UsableEntity m_CommandUsable = null;
    private NavigationCube.Face m_CommandFace;

    /// <summary>
    /// The companion of the level, null when there is none.
    /// </summary>
    public static CompanionEntity OptionnalInstance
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
    /// True while it waits at a control panel whose hack is not finished.
    /// </summary>
    public bool IsWaiting()
    {
        return m_HackedPanel != null && m_HackedPanel.TurnCounter > 0;
    }

    /// <summary>
    /// Turns toward the anchor when there is one and uses the usable, or without one moves to the face.
    /// </summary>
    public bool CommandUse(UsableEntity usable, NavigationCube.Face face, Transform usableAnchor)
    {
        m_HackedPanel = null;
        if (usableAnchor != null)
        {
            Vector3 toAnchor = usableAnchor.position - transform.position;
            toAnchor.y = 0f;
            if (toAnchor != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(toAnchor);
            }
        }
        return QueueCommand(usable, face);
    }

    /// <summary>
    /// One hack of the usable's control panel, counted at once; the panel is used when its counter
    /// reaches 0.
    /// </summary>
    public bool CommandHack(UsableEntity usable)
    {
        ControlPanel controlPanel = usable != null ? usable.GetComponent<ControlPanel>() : null;
        if (controlPanel == null || controlPanel.TurnCounter == 0 || !usable.CanBeUsed(gameObject))
        {
            return false;
        }

        controlPanel.Hack();
        m_HackedPanel = controlPanel;
        // A hack that leaves the panel waiting queues no use, only the turn.
        QueueCommand(controlPanel.TurnCounter == 0 ? usable : null, new NavigationCube.Face());
        m_HasCommand = true;
        return true;
    }

    public bool CommandBigJump(NavigationCube.Face target)
    {
        m_HackedPanel = null;
        return QueueCommand(null, target);
    }

    private bool QueueCommand(UsableEntity usable, NavigationCube.Face face)
    {
        m_HasCommand = usable != null ? usable.CanBeUsed(gameObject) : face.IsValid;
        m_CommandUsable = usable;
        m_CommandFace = face;
        return m_HasCommand;
    }
}
