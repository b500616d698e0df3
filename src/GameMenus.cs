using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameMenus : MonoBehaviour {

    private string m_CurrentPageID;

	/// <summary>
	/// Title label
	/// </summary>
	[SerializeField, Tooltip("Title label")]
	Text m_TitleLabel;

	/// <summary>
	/// Map of sub pages
	/// </summary>
	[SerializeField, Tooltip("Map of sub pages")]
	List<Page> m_Pages;

    [Serializable]
    private struct Page
    {
        public string PageID;
        public GameObject Target;
    }

    public void GoBack()
    {
        // Top-level pages go back to the home scene, settings subpages go back to settings, and
        // any other ID does nothing.
        switch (m_CurrentPageID)
        {
            case "settings":
            case "contact":
            case "memories":
            case "outfits":
                SendMenuExitMsg();
                MonoSingleton<Launcher>.Instance.OpenScene("HomePage");
                break;

            case "settings_language":
            case "settings_reset":
            case "settings_legal":
            case "settings_credits":
                OpenPage("settings");
                break;
        }
    }

	void Update() {
		if (Input.GetButtonUp ("Cancel"))
			GoBack ();
	}

	/// <summary>
	/// Smoothly activates the game object of the sub page with the specified ID. 
	/// The sub pages parent object is expected to have the Animation component.
	/// </summary>
	/// <param name="pageID">The sub page's ID..</param>
	public void OpenPage (string pageID) {
        // The exit message goes to the old page before the ID changes; the enter message is sent
        // only after activation so the new page is already active.
        SendMenuExitMsg();
        m_CurrentPageID = pageID;

        // The title key is "UI_" plus the ID with its first letter in upper case, for example
        // "settings" gives "UI_Settings"; an empty ID throws.
        m_TitleLabel.text = LocalizationManager.GetString("UI_" + pageID.Substring(0, 1).ToUpper() + pageID.Substring(1));
		foreach (var mapping in m_Pages) {
			mapping.Target.SetActive (mapping.PageID == pageID);
		}

		SendMenuEnterMsg ();
	}

	/// <summary>
	/// Open the specified hyperlink in the device's default browser.
	/// Can be bound in the editor.
	/// </summary>
	/// <param name="url">URL.</param>
	public void OpenHyperlink(string url) {
		Application.OpenURL (url);
	}

	/// <summary>
	/// Ask the user to rate Carry On on the store.
	/// Can be bound in the editor.
	/// </summary>
	public void RateUs() {
		RateUsHelper.RateUs ();
	}

    /// <summary>
    /// Sends a message on enter menu.
    /// </summary>
    private void SendMenuEnterMsg()
    {
        // Page is a struct, so Find returns a default entry with a null Target when there is no
        // match, and that case is skipped.
        var targetMap = m_Pages.Find(arg => arg.PageID.Equals(m_CurrentPageID));
        if (targetMap.Target != null)
            targetMap.Target.SendMessage("OnMenuEnter", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sends a message on exit menu.
    /// </summary>
    private void SendMenuExitMsg()
    {
        var targetMap = m_Pages.Find(arg => arg.PageID.Equals(m_CurrentPageID));
        if (targetMap.Target != null)
            targetMap.Target.SendMessage("OnMenuExit", SendMessageOptions.DontRequireReceiver);
    }
}
