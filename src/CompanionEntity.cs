using UnityEngine;

/// <summary>
/// The companion. It carries out the use icons' commands (use, distant shoot, hack, big jump): an
/// accepted command is carried out on the next frame, after the icon has recorded its click; then a
/// turn starts.
/// </summary>
public class CompanionEntity : MonoBehaviour
{
    private static CompanionEntity s_OptionnalInstance = null;

    private ControlPanel m_HackedPanel = null;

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
        return EntityHelper.QueueCommand(this, usable, face);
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
        // A hack that leaves the panel waiting uses nothing; the turn starts all the same.
        StartCoroutine(EntityHelper.CarryOutCommand(gameObject, controlPanel.TurnCounter == 0 ? usable : null, new NavigationCube.Face()));
        return true;
    }

    public bool CommandBigJump(NavigationCube.Face target)
    {
        return CommandUse(null, target, null);
    }
}
