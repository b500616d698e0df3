using UnityEngine;
using UnityEngine.UI;

public class CommunicationPage : MonoBehaviour {
	/// <summary>
	/// Text field for the version number
	/// </summary>
	[SerializeField, Tooltip("Text field for the version number")]
	private Text m_VersionTextLabel;

	// Use this for initialization
	void Awake() {
		// The text set in the editor is used as the localization key, and the version is appended
		// after it; running this twice would use the already translated text as the key.
		m_VersionTextLabel.text = LocalizationManager.GetString (m_VersionTextLabel.text) + VersionHelper.GetFullVersionString();
	}
}
