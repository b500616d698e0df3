using UnityEngine;
using UnityEngine.UI;

public class SettingsPage : MonoBehaviour
{
    /// <summary>
    /// Slider for SFX volume
    /// </summary>
    [SerializeField, Tooltip("Slider for SFX volume")]
    Slider m_SFXVolume;

    /// <summary>
    /// Slider for music volume
    /// </summary>
    [SerializeField, Tooltip("Slider for music volume")]
    Slider m_MusicVolume;

    /// <summary>
    /// The Rate Us button
    /// </summary>
    [SerializeField, Tooltip("The Rate Us button")]
    GameObject m_RateUs;

    public void OnSoundVolumeSlider(float value)
    {
        MonoSingleton<SoundManager>.Instance.SFXVolume = value;
    }

    public void OnMusicVolumeSlider(float value)
    {
        MonoSingleton<SoundManager>.Instance.MusicVolume = value;
    }

    /// <summary>
    /// Calls <c>FindObjectOfType<GameMenus>.GoBack()</c>
    /// </summary>
    void GoBack()
    {
        FindObjectOfType<GameMenus>().GoBack();
    }

    void OnEnable()
    {
        // The sliders are filled from the stored values each time the page is enabled.
        m_SFXVolume.value = MonoSingleton<SoundManager>.Instance.SFXVolume;
        m_MusicVolume.value = MonoSingleton<SoundManager>.Instance.MusicVolume;
		// The Rate Us button is shown only where RateUsHelper reports support.
		m_RateUs.SetActive (RateUsHelper.IsSupported ());
    }

    /// <summary>
    /// Clears memories, progression, companion powers, the equipped skin and unlocked skins, then
    /// leaves the page.
    /// </summary>
    public void ResetGameData()
    {
        // Reset all memories collect state
        MonoSingleton<ExplorationItemManager>.Instance.ResetSaveState();

        // Reset the imagination's progression to stage 1
        TimelineManager.ResetProgression();

        // Clear cloud fairy's unlocked powers
        CompanionAbilityController.ResetSaveState();

        // Reset the skin to default
        SkinController.ResetToDefaultSkin(SkinManager.SkinType.Player);

        // Reset the unlocked skins to the ones that are unlocked by default
        MonoSingleton<SkinManager>.Instance.ResetUnlockedSkinsPlayerPrefs();

        // Go back
        GoBack();
    }

    /// <summary>
    /// Selects the language bound to the pressed button
    /// </summary>
    /// <param name="lang">Language index bound to the button</param>
    public void SelectLanguage(int lang)
    {
        // The index from the button is cast directly to the language enum, so button values have
        // to match its numbering.
        LocalizationManager.Language = (LocalizationManager.LanguageCode) lang;
        GoBack();
    }
}
