/*
 * Moves a character between two poses over a fixed time, position linear and rotation slerped.
 * StartDialog and EndDialog both call MoveTo, which records the current pose as the start and
 * resets progress; Update then advances the move each frame and, on arrival, sets IsReady to
 * whether the move led into the dialog.
 */
using UnityEngine;

/// <summary>
/// A character that walks into place for a dialog and back afterwards. IsReady is true from its
/// arrival in place until it is back.
/// </summary>
public class DialogCharacter : MonoBehaviour
{
    [SerializeField, Tooltip("Time in seconds to walk into or out of the dialog position.")]
    private float m_MoveDuration = 0.5f;

    public bool IsReady { get { return m_IsReady; } }

    private bool m_IsReady = false;
    private bool m_IsGoingToDialog = false;
    private float m_MoveProgress = 1.0f;
    private Vector3 m_StartPosition;
    private Vector3 m_TargetPosition;
    private Quaternion m_StartRotation;
    private Quaternion m_TargetRotation;

    public void StartDialog(Vector3 position, Vector3 facingDirection, bool isKeyRole)
    {
        MoveTo(position, facingDirection, true);
    }

    public void EndDialog(Vector3 originalPosition, Vector3 originalForward, bool isKeyRole)
    {
        MoveTo(originalPosition, originalForward, false);
    }

    /// <summary>
    /// The move starts from the current pose, so a call during a move carries on from where the
    /// character stands.
    /// </summary>
    private void MoveTo(Vector3 position, Vector3 forward, bool isGoingToDialog)
    {
        m_StartPosition = transform.position;
        m_StartRotation = transform.rotation;
        m_TargetPosition = position;
        m_TargetRotation = Quaternion.LookRotation(forward);
        m_IsGoingToDialog = isGoingToDialog;
        // IsReady keeps its value during the move, so it stays true while walking back.
        m_MoveProgress = 0.0f;
    }

    private void Update()
    {
        if (m_MoveProgress >= 1.0f)
        {
            return;
        }

        // With 0.5 s at 60 fps, the move takes 30 frames.
        m_MoveProgress = Mathf.Clamp01(m_MoveProgress + Time.deltaTime / m_MoveDuration);
        transform.position = m_StartPosition + (m_TargetPosition - m_StartPosition) * m_MoveProgress;
        transform.rotation = Quaternion.Slerp(m_StartRotation, m_TargetRotation, m_MoveProgress);

        if (m_MoveProgress >= 1.0f)
        {
            m_IsReady = m_IsGoingToDialog;
        }
    }
}
