using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CreditsPage : MonoBehaviour {

	/// <summary>
	/// The main label
	/// </summary>
	[SerializeField, Tooltip("The main label")]
	Text m_Label;

	/// <summary>
	/// The pattern to pass to string.Format() when seeding the label
	/// </summary>
	[SerializeField, Tooltip("The pattern to pass to string.Format() when seeding the label")]
	string m_LabelTextFormatPattern = "<size=80><b>{0}</b></size>\n{1}\n\n";

    /// <summary>
    /// The ScrollRect component
    /// </summary>
	[SerializeField, Tooltip("The ScrollRect component")]
    ScrollRect m_ScrollRect;

	/// <summary>
	/// -1 means not measured yet; while it stays -1, LateUpdate never leaves the page.
	/// </summary>
	float m_MaxContentY = -1;

    /// <summary>
    /// Speed of the auto-scroll
    /// </summary>
	[SerializeField, Tooltip("Speed of the auto-scroll")]
    float m_AutoscrollSpeed = 200f;

	#region Unity events

	void OnEnable() {
		StartCoroutine (Init ());
	}

	IEnumerator Init() {
		string text = string.Empty;
        var localizations = LocalizationManager.GetLocalizationsListByPrefix("CRD_");
        // Entries are read in pairs, heading then body, so an odd count makes i + 1 go out of
        // range.
        for (int i = 0; i < localizations.Count; i += 2) {
            text += string.Format (m_LabelTextFormatPattern, localizations[i].Value, localizations[i + 1].Value);
		}

        // Write the text
        m_Label.text = text.TrimEnd (new char[] {'\n'});

		// Reset the scrollrect's position
		m_ScrollRect.content.localPosition = Vector3.zero;

		// Wait for the Canvas' Update
		yield return null;

		// Scrolling ends once the whole text plus one viewport height has passed, so the last line
		// leaves the top of the view.
		m_MaxContentY = m_Label.rectTransform.rect.size.y + m_ScrollRect.viewport.rect.size.y;
	}

	void LateUpdate() {
		// Scroll the content
		var contentTransform = m_ScrollRect.content;
		// The content moves up by speed × frame time, for example 200 × 0.016 gives about 3.2
		// units per frame.
		contentTransform.localPosition = contentTransform.localPosition + 
			new Vector3 (0, m_AutoscrollSpeed * Time.deltaTime);

		// Go back to Game menus when reached the max Y
		if (m_MaxContentY != -1 && m_ScrollRect.content.localPosition.y > m_MaxContentY)
			FindObjectOfType<GameMenus> ().GoBack ();
	}

	#endregion

}
