using UnityEngine;

/// <summary>
/// Behaviour for the game's home page, which is composed of a main menu buttons
/// and a World Map button.
/// </summary>
public class HomePage : MonoBehaviour {

    /// <summary>
    /// Both buttons are hidden while isAdsEnabled stays false.
    /// </summary>
    void Awake() {
        // Always disable for now
        bool isAdsEnabled = false;

        // Disable AlphaHub button
        ActivateButton("../UI_MainPage/MainMenuCanvas/Button/ALPHAHUB", isAdsEnabled);

        // Disable Ads button
        ActivateButton("../UI_MainPage/MainMenuCanvas/Button/REMOVE_ADS", isAdsEnabled);
    }

    /// <summary>
    /// Activates the button by name.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    /// <param name="isButtonActive">is button active</param>
    private void ActivateButton(string buttonName, bool isButtonActive)
    {
        // A missing path is ignored, so a renamed button stays as it is.
        var buttonTransform = transform.FindChild(buttonName);
        if (buttonTransform != null)
        {
            buttonTransform.gameObject.SetActive(isButtonActive);
        }
    }

    /// <summary>
    /// Main method to manage the navigation pane of the main menu
    /// </summary>
    /// <param name="pageID"></param>
	public void OpenPage(string pageID) {
	    switch (pageID)
	    {
            case "worldMap":
	            MonoSingleton<Launcher>.Instance.OpenScene("WorldMap", forward:false, setShinkingCirclePos:true);
	            break;
	        default:
                OpenGameMenusPage(pageID);
                break;
        }
	}

	private static void OpenGameMenusPage(string pageID) {
		MonoSingleton<Launcher>.Instance.OpenScene("GameMenus", forward:true, setShinkingCirclePos:true);
		// GameMenus is looked up right after OpenScene is called, so this needs a GameMenus object
		// to exist at that moment.
		FindObjectOfType<GameMenus>().OpenPage(pageID);
	}

    void Update() {
        // On the home page, the Cancel button quits the application instead of going back.
        if (Input.GetButtonUp("Cancel"))
            Application.Quit();
    }
}
