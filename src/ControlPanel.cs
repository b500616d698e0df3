using UnityEngine;

/// <summary>
/// A panel the companion hacks over several turns; it is hacked once its counter reaches 0.
/// </summary>
public class ControlPanel : MonoBehaviour
{
    [Tooltip("Number of hacks needed before the panel is hacked.")]
    [SerializeField] private int m_TurnCounter = 1;

    public int TurnCounter
    {
        get { return m_TurnCounter; }
    }

    public void Hack()
    {
        --m_TurnCounter;
    }
}
