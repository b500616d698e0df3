using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a speech sequence one line per tap, then deactivates itself.
/// </summary>
public class CinematicSpeechbox : MonoBehaviour
{
    [SerializeField, Tooltip("Text showing the current line.")]
    private Text m_LineText = null;

    private List<string> m_Sequence;
    private int m_LineIndex;
    private System.Action m_OnFinished;

    /// <summary>
    /// The lines are localization keys. onFinished (may be null) is called once the box has
    /// deactivated itself; with shouldLockGameplayInput the box also locks gameplay input while it
    /// is shown.
    /// </summary>
    public void Show(List<string> sequence, IEnumerable<DialogCharacter> speakers, System.Action onFinished, bool shouldLockGameplayInput)
    {
        m_Sequence = sequence;
        m_LineIndex = 0;
        m_OnFinished = onFinished;
        InputManager.Instance.SetGameplayInputLockByCaller(this, shouldLockGameplayInput);
        gameObject.SetActive(true);
        ShowCurrentLine();
    }

    private void Update()
    {
        if (InputManager.Instance.IsTapped())
        {
            ++m_LineIndex;
            ShowCurrentLine();
        }
    }

    private void ShowCurrentLine()
    {
        if (m_LineIndex < m_Sequence.Count)
        {
            m_LineText.text = LocalizationManager.GetString(m_Sequence[m_LineIndex]);
            return;
        }

        // Past the last line, so an empty sequence closes at once.
        InputManager.Instance.SetGameplayInputLockByCaller(this, false);
        gameObject.SetActive(false);

        if (m_OnFinished != null)
        {
            m_OnFinished();
        }
    }
}
