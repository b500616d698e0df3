/*
 * Modal rating prompt: on start it hides a HUD element, locks gameplay input with this component
 * as the lock owner, and turns sound back on. Each button handler records the player's choice when
 * it needs to, then takes the shared exit path, which releases the same lock, disables sound
 * again, hides the prompt and hands control back to the timeline.
 */
using UnityEngine;

public class RateUs : MonoBehaviour {
    //===========================================================================================
    protected void Start() {
        HUD.Instance.Hide("useIconCanvas");
        InputManager.Instance.SetGameplayInputLockByCaller(this, true); // Block input while modal not resolved
        SoundManager.Instance.ReenableSoundForRateUs();
    }

    //===========================================================================================
    protected void ContinueAfterClick() {
        InputManager.Instance.SetGameplayInputLockByCaller(this, false); // Release input
        SoundManager.Instance.RedisableSoundAfterRateUs();
        gameObject.SetActive(false);
        TimelineManager.Instance.ContinueAfterRateUs();
    }

    //===========================================================================================
    public void NotNow() {
        // Dismisses the prompt without writing the preference key.
        ContinueAfterClick();
    }

    //===========================================================================================
    public void Never() {
        // Stores 2 under the shared key for "never", which is distinct from the 1 that Rate
        // writes.
        PlayerPrefs.SetInt(RateUsHelper.PREF_KEY_RATEDORNEVER, 2);
        PlayerPrefs.Save();

        ContinueAfterClick();
    }

    //===========================================================================================
    public void Rate() {
        RateUsHelper.RateUs();

        // Save to player prefs, rate us have been clicked!
        PlayerPrefs.SetInt(RateUsHelper.PREF_KEY_RATEDORNEVER, 1);
        PlayerPrefs.Save();

        ContinueAfterClick();
    }
}
