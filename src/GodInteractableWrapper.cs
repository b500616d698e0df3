/*
 * A trigger volume that decides whether the collectible it hides can be picked up. Pickup is
 * allowed while a GodFinger collider is inside, and each EventListener event flips the flag.
 * Loading state resets the flag to the opposite of m_IsHiddenOnStart.
 */
using UnityEngine;

/// <summary>
/// Wrapper for GodInteractable element to allow on and off triggers.
/// </summary>
public class GodInteractableWrapper : MonoBehaviour, LevelController.ILevelEntity
{
    public bool CanPickupCollectible { get { return m_CanPickupCollectible; } }

    private bool m_CanPickupCollectible = false;

    [Tooltip("Define if the object is alraedy hidden when the scene is loaded")]
    [SerializeField]
    protected bool m_IsHiddenOnStart = true;

    protected EventListener m_EventListener;

    private void Awake()
    {
        Collider coll = this.GetComponent<Collider>();

        if (coll != null)
        {
            // Forced to a trigger so that OnTriggerEnter and OnTriggerExit fire instead of
            // collisions.
            coll.isTrigger = true;
        }

        m_EventListener = this.GetComponent<EventListener>();

        if (m_EventListener != null)
        {
            m_EventListener.Register(OnToggle);
        }
    }

    private void OnToggle()
    {
        // Flips rather than sets, so two events in a row restore the previous state.
        m_CanPickupCollectible = !m_CanPickupCollectible;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter and exit events during a level restart are ignored, so a reset does not change the
        // flag.
        if (LevelController.Instance.IsRestarting)
        {
            return;
        }

        GodFinger godFinger = other.GetComponent<GodFinger>();

        if (godFinger != null)
        {
            this.m_CanPickupCollectible = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LevelController.Instance.IsRestarting)
        {
            return;
        }

        GodFinger godFinger = other.GetComponent<GodFinger>();

        if (godFinger != null)
        {
            this.m_CanPickupCollectible = false;
        }
    }

    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        return null;
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        // The passed state is ignored; the flag comes only from the inspector setting.
        m_CanPickupCollectible = !m_IsHiddenOnStart;
    }
}
