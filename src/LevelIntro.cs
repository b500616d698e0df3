using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the level's intro camera animation, then sends the level started event.
/// </summary>
public class LevelIntro : MonoBehaviour
{
    public enum State
    {
        RUNNING_CAM_ANIM,
        FINISHED
    }

    [SerializeField, Tooltip("The Animation playing the intro camera move; none leaves the camera still.")]
    private Animation m_CameraAnimation = null;
    [SerializeField, Tooltip("Name of the intro clip in that Animation.")]
    private string m_CameraAnimationName = "LevelIntro";
    [SerializeField, Tooltip("Duration of the intro camera animation, in seconds.")]
    private float m_Duration = 2.0f;

    /// <summary>
    /// The intro counts as running from the level load, so nothing starts before it.
    /// </summary>
    public State CurrentState { get { return m_CurrentState; } }

    private State m_CurrentState = State.RUNNING_CAM_ANIM;

    private void Start()
    {
        StartCoroutine(PlayIntro());
    }

    private IEnumerator PlayIntro()
    {
        if (m_CameraAnimation != null)
        {
            m_CameraAnimation.Play(m_CameraAnimationName);
        }

        yield return new WaitForSeconds(m_Duration);

        m_CurrentState = State.FINISHED;
        EventManager.Instance.SendEvent(GlobalParameters.Instance.LevelStartedEvent);
    }
}
