/*
 * Tests the home page and the GameMenus pages, each test starting from the full start in
 * LauncherTests.Home. The tests open pages and go back, and check titles, the Cancel button and
 * rate-us links per platform. They also cover volume and language settings, game-data reset, the
 * contact and credits texts, and the localization fallback. The static helpers look pages up by id
 * under the GameMenus container and give each transition 30 frames to finish. Dispose resets the
 * language to English before the base clean-up, because the language test leaves it on French.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LauncherTests;

public class MenuTests : GameTest
{
    /// <summary>
    /// Looked up with FindObjectOfType on each read, so it always gives the GameMenus currently
    /// loaded.
    /// </summary>
    internal static GameMenus Menus => Object.FindObjectOfType<GameMenus>();
    internal static Text Title => Scenes.MenuContainer("GameMenus").transform.Find("Title").GetComponent<Text>();
    /// <summary>
    /// Page ids are child names under the GameMenus container, such as settings or
    /// settings_credits.
    /// </summary>
    internal static GameObject Page(string id) => Scenes.MenuContainer("GameMenus").transform.Find(id).gameObject;

    /// <summary>Opens a page from the home page and lets the transition end.</summary>
    internal static void Open(string id)
    {
        Object.FindObjectOfType<HomePage>().OpenPage(id);
        // Every test here allows 30 frames for a page transition before checking which containers
        // are active.
        Host.Run(30);
    }

    public override void Dispose()
    {
        LocalizationManager.Language = LocalizationManager.LanguageCode.English;
        base.Dispose();
    }

    [Fact]
    public void HomePageHidesAdButtonsOpensPagesAndCancelQuits()
    {
        Home();
        Transform buttons = Scenes.MenuContainer("HomePage").transform.Find("UI_MainPage/MainMenuCanvas/Button");
        // Both ad-related buttons are expected hidden once the home page is up.
        Assert.False(buttons.Find("ALPHAHUB").gameObject.activeSelf);
        Assert.False(buttons.Find("REMOVE_ADS").gameObject.activeSelf);
        Open("worldMap");
        Assert.True(Scenes.MenuContainer("WorldMap").activeSelf);
        Assert.False(Scenes.MenuContainer("HomePage").activeSelf);
        Object.FindObjectOfType<WorldMap>().GoBackToHomePage();
        Host.Run(30);
        Open("outfits");
        Assert.True(Page("outfits").activeSelf);
        Assert.Equal("Outfits", Title.text);
        Assert.False(Scenes.MenuContainer("HomePage").activeSelf);
        // Going back from a top-level page closes GameMenus altogether, not just the page.
        Menus.GoBack();
        Host.Run(30);
        Assert.False(Scenes.MenuContainer("GameMenus").activeSelf);
        Assert.False(Host.QuitRequested);
        // With no page open, Cancel on the home page requests a quit, which shows after one Step.
        Host.PressButton("Cancel");
        Host.Step();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void GameMenusTitlesEnterExitBackAndHyperlink()
    {
        Home();
        // Fog is switched on by hand so the test can see the memories page turn it off and the
        // settings page turn it back on.
        RenderSettings.fog = true;
        Open("memories");
        Assert.Equal("Memories", Title.text);
        Assert.False(RenderSettings.fog);
        Menus.OpenPage("settings");
        Assert.True(RenderSettings.fog);
        Assert.False(Page("memories").activeSelf);
        Menus.OpenPage("settings_credits");
        Assert.Equal("Credits", Title.text);
        Assert.False(Page("settings").activeSelf);
        // Cancel from a sub-page returns to its parent page, settings, within one Step.
        Host.PressButton("Cancel");
        Host.Step();
        Assert.Equal("Settings", Title.text);
        Assert.True(Page("settings").activeSelf);
        // The hyperlink call only records the URL on the host, and that record is what is checked.
        Menus.OpenHyperlink("https://example.org/legal");
        Assert.Equal(new[] { "https://example.org/legal" }, Host.OpenedURLs);
        // A second Cancel from settings leaves GameMenus for the home page without requesting a
        // quit.
        Host.PressButton("Cancel");
        Host.Run(30);
        Assert.True(Scenes.MenuContainer("HomePage").activeSelf);
        Assert.False(Scenes.MenuContainer("GameMenus").activeSelf);
        Assert.False(Host.QuitRequested);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "market://details?id=YOUR_ANDROID_PACKAGE_NAME")]
    [InlineData(RuntimePlatform.IPhonePlayer, "itms-apps://itunes.apple.com/app/idYOUR_APPLE_STORE_ID")]
    [InlineData(RuntimePlatform.LinuxPlayer, null)]
    public void RateUsOpensTheStoreWhereSupported(RuntimePlatform platform, string url)
    {
        Home();
        // The platform is set after Home, so the start runs on the default platform and produces
        // the usual launcher error that Home clears.
        Host.SetPlatform(platform);
        Open("settings");
        // The RateUs button is visible only where a store URL exists. On Linux, RateUs opens
        // nothing and logs an error instead.
        Assert.Equal(url != null, Page("settings").transform.Find("RateUs").gameObject.activeSelf);
        Menus.RateUs();
        Assert.Equal(url == null ? new string[0] : new[] { url }, Host.OpenedURLs);
        Assert.Equal(url == null ? new[] { "Rate Us not supported on this platform" } : new string[0], Host.Errors);
        Host.Errors.Clear();
    }

    [Fact]
    public void VolumesSurviveARestart()
    {
        Home();
        Open("settings");
        SettingsPage settings = Page("settings").GetComponent<SettingsPage>();
        // The slider handlers write straight to SoundManager's two AudioSources, the sound source
        // first and the music source second.
        settings.OnSoundVolumeSlider(0.2f);
        settings.OnMusicVolumeSlider(0.4f);
        AudioSource[] sources = SoundManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(new[] { 0.2f, 0.4f }, new[] { sources[0].volume, sources[1].volume });
        // After Host.Reset, PlayerPrefsPath is set back to the same PrefsPath before the second
        // Home. The restart therefore reads the saved prefs, and both the sources and the sliders
        // come back at 0.2 and 0.4.
        Host.Reset();
        Host.PlayerPrefsPath = PrefsPath;
        Home();
        sources = SoundManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Equal(new[] { 0.2f, 0.4f }, new[] { sources[0].volume, sources[1].volume });
        Open("settings");
        Assert.Equal(0.2f, Page("settings").transform.Find("SFXVolume").GetComponent<Slider>().value);
        Assert.Equal(0.4f, Page("settings").transform.Find("MusicVolume").GetComponent<Slider>().value);
    }

    [Fact]
    public void LanguageChangesTextsAndGoesBack()
    {
        Home();
        Open("settings");
        Menus.OpenPage("settings_language");
        // Index 1 selects French. The title, a font size scaler of 0.9 and pages opened afterwards
        // all follow the new language.
        Page("settings").GetComponent<SettingsPage>().SelectLanguage(1);
        Assert.Equal(LocalizationManager.LanguageCode.French, LocalizationManager.Language);
        Assert.Equal("Paramètres", Title.text);
        Assert.Equal(0.9f, LocalizationManager.Instance.GetFontAndSizeScaler(null).SizeScaler);
        Menus.OpenPage("outfits");
        Assert.Equal("Tenues", Title.text);
    }

    [Fact]
    public void ResetClearsSavesAndGoesBack()
    {
        Home();
        ExplorationItemData memory = Resources.LoadAll<ExplorationItemData>("Memories")[1];
        // Saves the second memory and sets prefs for progression, the fire ability, the Ruby skin
        // state and the chosen player skin. The next assertion then checks they took effect before
        // the reset.
        memory.SaveState(null);
        PlayerPrefs.SetInt("ProgressionLevelIndex", 2);
        PlayerPrefs.SetInt("UnlockedAbility_fire", 1);
        PlayerPrefs.SetInt("SkinState_Ruby", 2);
        SkinController.SaveCurrentSkinInPlayerPref("Ruby", SkinManager.SkinType.Player);
        Assert.True(memory.GetSaveState() && SkinManager.Instance.IsUnlocked("Ruby") && TimelineManager.Instance.CurrentProgression.LevelIndex == 2);
        Open("settings");
        Menus.OpenPage("settings_reset");
        // ResetGameData clears each of these saves and leaves the settings page open.
        Page("settings").GetComponent<SettingsPage>().ResetGameData();
        Assert.False(memory.GetSaveState());
        Assert.Equal(0, ExplorationItemData.GetSavedMemoriesCount());
        Assert.Equal(0, TimelineManager.Instance.CurrentProgression.LevelIndex);
        Assert.False(PlayerPrefs.HasKey("UnlockedAbility_fire"));
        Assert.True(SkinController.IsResetToDefaultSkin(SkinManager.SkinType.Player));
        Assert.False(SkinManager.Instance.IsUnlocked("Ruby"));
        Assert.True(Page("settings").activeSelf);
    }

    [Fact]
    public void ContactLabelIsLocalizedTextPlusVersion()
    {
        Home();
        Open("contact");
        Assert.Equal("Contact", Title.text);
        // The version label is the localized word, a space, then v followed by three dot-separated
        // numbers.
        Assert.Matches(@"^Version v\d+\.\d+\.\d+$", Page("contact").transform.Find("Version").GetComponent<Text>().text);
    }

    [Fact]
    public void CreditsListPairsScrollAndGoBackWhenDone()
    {
        Home();
        Open("settings");
        Menus.OpenPage("settings_credits");
        Text label = Page("settings_credits").GetComponentInChildren<Text>();
        // The credits text is built from title and name pairs. Each title is wrapped in size 80
        // and bold tags, and the pairs are separated by a blank line.
        Assert.StartsWith("<size=80><b>Design</b></size>\nThe design team\n\n<size=80><b>Programming</b></size>\nThe programming team\n\n", label.text);
        Assert.EndsWith("<b>Music and sound</b></size>\nThe sound team", label.text);
        // After 60 frames the list has scrolled to between 190 and 200 on y. It keeps scrolling to
        // about 2700, and the page returns to settings by itself within 900 frames.
        Host.Run(60);
        Assert.InRange(label.transform.parent.localPosition.y, 190f, 200f);
        RunUntil(() => Page("settings").activeSelf, 900);
        Assert.InRange(label.transform.parent.localPosition.y, 2700f, 2704f);
        Assert.Equal("Settings", Title.text);
    }

    [Fact]
    public void LocalizationFallsBackToKeyAndReloadsOnSameLanguage()
    {
        Assert.Equal("NO_SUCH_KEY", LocalizationManager.GetString("NO_SUCH_KEY"));
        // A newly registered Localization table is not used straight away. Setting the language
        // again, even to the same value, reloads it, and only then does UI_Settings read Options.
        Host.RegisterResource("Localization", new TextAsset("KEY\tEnglish\nSIZE_SCALER\t1\nUI_Settings\tOptions"));
        Assert.Equal("Settings", LocalizationManager.GetString("UI_Settings"));
        LocalizationManager.Language = LocalizationManager.Language;
        Assert.Equal("Options", LocalizationManager.GetString("UI_Settings"));
        Host.Reset();
    }
}
