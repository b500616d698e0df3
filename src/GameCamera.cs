/*
 * Eases the camera from its pose to a target pose over m_MoveDuration, and while breathing adds a
 * vertical sine sway. SetTargetEulerAnglesAndPosition and CenterOnCurrentAnchor record the start
 * and target and reset progress; Update advances it each frame.
 */
using UnityEngine;

/// <summary>
/// The level camera. It eases toward the pose it is given, and while breathing it sways slowly up
/// and down. When it has nothing to do it leaves its transform alone.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GameCamera : MonoSingleton<GameCamera>
{
    [SerializeField, Tooltip("Camera anchor of each section, by section index.")]
    private Transform[] m_SectionAnchors = new Transform[0];
    [SerializeField, Tooltip("Time in seconds to reach a new target pose.")]
    private float m_MoveDuration = 1.0f;
    [SerializeField, Tooltip("Height of the breathing sway, in metres.")]
    private float m_BreathingAmplitude = 0.05f;
    [SerializeField, Tooltip("Breathing speed, in radians per second.")]
    private float m_BreathingSpeed = 1.5f;

    public bool IsBreathing { get { return m_IsBreathing; } set { m_IsBreathing = value; } }

    private bool m_IsBreathing = false;
    private float m_MoveProgress = 1.0f;
    private Vector3 m_StartPosition;
    private Vector3 m_TargetPosition;
    private Quaternion m_StartRotation;
    private Quaternion m_TargetRotation;

    protected override void Awake()
    {
        base.Awake();
        // Start and target both begin at the current pose, so breathing before any move sways
        // around it.
        m_StartPosition = m_TargetPosition = transform.position;
        m_StartRotation = m_TargetRotation = transform.rotation;
    }

    public void SetTargetEulerAnglesAndPosition(Vector3 eulerAngles, Vector3 position)
    {
        m_StartPosition = transform.position;
        m_StartRotation = transform.rotation;
        m_TargetPosition = position;
        m_TargetRotation = Quaternion.Euler(eulerAngles);
        m_MoveProgress = 0.0f;
    }

    public void CenterOnCurrentAnchor()
    {
        // The anchor comes from LevelController's current section index.
        Transform anchor = m_SectionAnchors[LevelController.Instance.CurrentSectionIndex];
        SetTargetEulerAnglesAndPosition(anchor.eulerAngles, anchor.position);
    }

    private void Update()
    {
        // Idle only when the move is done and not breathing.
        if (m_MoveProgress >= 1.0f && !m_IsBreathing)
        {
            return;
        }

        // Once the move ends, progress stays at 1, so breathing sways around the target pose.
        m_MoveProgress = Mathf.Clamp01(m_MoveProgress + Time.deltaTime / m_MoveDuration);
        // Eases in and out: slow at both ends of the move.
        float t = m_MoveProgress * m_MoveProgress * (3.0f - 2.0f * m_MoveProgress);
        Vector3 position = m_StartPosition + (m_TargetPosition - m_StartPosition) * t;

        if (m_IsBreathing)
        {
            // The offset is computed from Time.time rather than added up, so the sway stays within
            // ±0.05 m, with a period of 2π / 1.5, about 4.2 s.
            position += new Vector3(0.0f, m_BreathingAmplitude * Mathf.Sin(Time.time * m_BreathingSpeed), 0.0f);
        }

        transform.position = position;
        transform.rotation = Quaternion.Slerp(m_StartRotation, m_TargetRotation, t);
    }
}
