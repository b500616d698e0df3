using UnityEngine;

/// <summary>
/// Follows the pose changes of its entity for the lasers. No laser system runs here, so it only switches the
/// entity's beam off while the entity moves or turns, and on again once it has settled.
/// </summary>
public class LaserPathMonitor : MonoBehaviour
{
    [Tooltip("Optional beam object of this entity, switched off while the entity moves or turns.")]
    [SerializeField] private GameObject m_Beam = null;

    private RotatableEntity m_RotatableEntity;
    private bool m_IsWaitingForRotationEnd = false;

    private void Awake()
    {
        m_RotatableEntity = GetComponent<RotatableEntity>();
    }

    private void Update()
    {
        if (m_IsWaitingForRotationEnd && !m_RotatableEntity.IsRotating)
        {
            m_IsWaitingForRotationEnd = false;
            ToggleLaserSource(true);
        }
    }

    /// <summary>
    /// The entity starts turning: the beam is off until its rotation ends.
    /// </summary>
    public void UpdateLaser()
    {
        ToggleLaserSource(false);
        m_IsWaitingForRotationEnd = m_RotatableEntity != null;
    }

    /// <summary>
    /// Called before the entity's pose changes.
    /// </summary>
    public void UpdateBeforeChange(bool keepSourceOn)
    {
        ToggleLaserSource(keepSourceOn);
    }

    /// <summary>
    /// Called after the entity's pose changed, in the game logic, visually or both; the source is on again once
    /// the entity has settled.
    /// </summary>
    public void UpdateAfterChange(bool isSourceOn, bool isLogicalChange, bool isVisualChange)
    {
        ToggleLaserSource(isSourceOn);
    }

    public void ToggleLaserSource(bool isOn)
    {
        if (m_Beam != null)
        {
            m_Beam.SetActive(isOn);
        }
    }
}
