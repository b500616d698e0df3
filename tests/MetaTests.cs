/*
 * Tests what happens across levels: timeline progression and the rate-us prompt at level ends,
 * replaying an earlier level, skin unlocks, and the unlock-skill page. Level starts from the home
 * page, registers every chapter level with only the level singletons, and starts level 0 through
 * TimelineManager. EndLevel waits until the named level is the first loaded scene with the loading
 * screen gone, then sends the level-ended event. The last test builds its own level through
 * LevelScene.Load instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static LauncherTests;
using Ability = CompanionAbilityController.Ability;

public class MetaTests : GameTest
{
    /// <summary>From the start, the example's levels registered (the level singletons) and the first level started.</summary>
    static void Level()
    {
        Home();
        // Chapters is flattened so every level of every chapter is registered; the singletons
        // alone are enough for a level to load and end.
        foreach (string level in Scenes.Chapters.SelectMany(arg => arg))
            Host.RegisterScene(level, LevelScene.Singletons);
        TimelineManager.Instance.StartLevel(0);
    }

    /// <summary>Waits for the level, ends it and returns the prompt shown, if any.</summary>
    static RateUs EndLevel(string level)
    {
        // Requiring scene 0 to have the level's name keeps the wait from ending while the previous
        // level is still the first scene.
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf && SceneManager.GetSceneAt(0).name == level);
        // One Step lets the level's objects start before the event is sent; the second lets the
        // prompt, if any, appear.
        Host.Step();
        EventManager.Instance.SendEvent(GlobalParameters.Instance.LevelEndedEvent);
        Host.Step();
        return Object.FindObjectOfType<RateUs>();
    }

    [Theory]
    [InlineData("Never", 2)]
    [InlineData("Rate", 1)]
    public void RateUsPromptsAtLevelEndsUntilAnsweredWhileTheTimelineGoesOn(string answer, int saved)
    {
        Level();
        // Android is set so the Rate answer has a store URL to open.
        Host.SetPlatform(RuntimePlatform.Android);
        SoundManager.Instance.SFXVolume = 0.2f;
        AudioSource sfx = SoundManager.Instance.GetComponentInChildren<AudioSource>();
        // The first level end moves progression to 1 and shows the prompt. The prompt locks
        // gameplay input, hides the use icon and sets the SFX source to full volume. NotNow
        // restores all three and saves no answer.
        RateUs prompt = EndLevel("W1_L1");
        Assert.Equal(1, TimelineManager.Instance.CurrentProgression.LevelIndex);
        Assert.True(InputManager.Instance.IsGameplayInputLocked);
        Assert.False(HUD.Instance.GetHUDElement("useIconCanvas").activeSelf);
        Assert.Equal(1f, sfx.volume);
        prompt.NotNow();
        Assert.False(InputManager.Instance.IsGameplayInputLocked);
        Assert.Equal(0.2f, sfx.volume);
        Assert.False(PlayerPrefs.HasKey(RateUsHelper.PREF_KEY_RATEDORNEVER));
        // The second level end shows the prompt again. Never saves 2, while Rate saves 1 and opens
        // the Android store link; after either answer W3_L1 ends with no prompt.
        EndLevel("W1_L2").SendMessage(answer);
        Assert.Equal(saved, PlayerPrefs.GetInt(RateUsHelper.PREF_KEY_RATEDORNEVER));
        Assert.Equal(saved == 1 ? new[] { "market://details?id=YOUR_ANDROID_PACKAGE_NAME" } : new string[0], Host.OpenedURLs);
        Assert.Null(EndLevel("W3_L1"));
        // After the last listed level, progression is 3 and the current level index is -1. The
        // game then returns to the home page with the world map hidden.
        Assert.Equal(3, TimelineManager.Instance.CurrentProgression.LevelIndex);
        Assert.Equal(-1, TimelineManager.Instance.CurrentLevelIndex);
        RunUntil(() => Scenes.IsHomePageUp);
        Assert.False(Scenes.MenuContainer("WorldMap").activeSelf);
    }

    [Fact]
    public void ReplayingAnEarlierLevelKeepsTheFurthestProgression()
    {
        // With progression saved at 2 and the prompt already answered, ending level 0 shows no
        // prompt. It must not lower the saved progression, and the timeline still moves on to
        // W1_L2.
        PlayerPrefs.SetInt("ProgressionLevelIndex", 2);
        PlayerPrefs.SetInt(RateUsHelper.PREF_KEY_RATEDORNEVER, 2);
        Level();
        Assert.Null(EndLevel("W1_L1"));
        Assert.Equal(2, TimelineManager.Instance.CurrentProgression.LevelIndex);
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf && SceneManager.GetSceneAt(0).name == "W1_L2");
    }

    [Fact]
    public void CollectingAWorldsItemsUnlocksItsSkinAsNewWithTheHudIcon()
    {
        Level();
        // HUD.Instance exists only once the first level's singletons have started.
        RunUntil(() => HUD.Instance != null);
        GameObject icon = HUD.Instance.GetHUDElement("newSkinIcon");
        PlayerPrefs.SetInt("W1_W2_0_GEM", 2);
        PlayerPrefs.SetInt("W1_W2_1_GEM", 1);
        SkinManager.Instance.UpdateNewSkinUnlockedHUDIcon();
        // With W1_W2_1_GEM at 1 Ruby stays locked and the icon hidden; raising it to 2 unlocks
        // Ruby and shows the new-skin icon.
        Assert.False(SkinManager.Instance.IsUnlocked("Ruby") || icon.activeSelf);
        PlayerPrefs.SetInt("W1_W2_1_GEM", 2);
        SkinManager.Instance.UpdateNewSkinUnlockedHUDIcon();
        Assert.True(SkinManager.Instance.IsUnlocked("Ruby") && icon.activeSelf);
        Assert.False(SkinManager.Instance.IsUnlocked("Cloud"));
        // Cloud stays locked after the gems and unlocks once every memory under Memories is saved.
        foreach (ExplorationItemData memory in Resources.LoadAll<ExplorationItemData>("Memories")) memory.SaveState(null);
        SkinManager.Instance.UpdateNewSkinUnlockedHUDIcon();
        Assert.True(SkinManager.Instance.IsUnlocked("Cloud"));
    }

    [Fact]
    public void UnlockSkillPageFadesInThePreviewHidesHudButtonsAndCloseRestores()
    {
        UnlockSkillPage page = null;
        SkinnedMeshRenderer mesh = null;
        var previews = new List<GameObject>();
        LevelScene.Load(() =>
        {
            // The page's canvas uses sorting layer 3, order 5. While the page is shown, the
            // companion mesh is raised to layer 3, order 6, and it gets its own 1, 2 back once the
            // page has closed.
            Canvas canvas = Scenes.Set(Scenes.Add<Canvas>("SkillCanvas"), "sortingLayerID", 3, "sortingOrder", 5);
            GameObject go = Scenes.Obj("UnlockSkillPage", canvas.transform);
            go.AddComponent<CanvasGroup>();
            var configs = new List<UnlockSkillPage.UnlockAbilityConfig>();
            foreach (Ability ability in new[] { Ability.fire, Ability.water })
            {
                // Each ability gets a group with a Preview child. The previews list holds group
                // then preview for fire, then the same for water.
                Transform preview = Scenes.Obj("Preview", Scenes.Obj(ability + "Group", go.transform).transform).transform;
                configs.Add(new UnlockSkillPage.UnlockAbilityConfig { m_Ability = ability, m_AbilityPreview = preview });
                previews.AddRange(new[] { preview.parent.gameObject, preview.gameObject });
            }
            page = LevelScene.Add<UnlockSkillPage>(go, "m_AbilityConfigs", configs);
            mesh = Scenes.Set(Scenes.Add<SkinnedMeshRenderer>("Mesh", Scenes.Add<CompanionEntity>("Companion").transform), "sortingLayerID", 1, "sortingOrder", 2);
        });
        Assert.False(page.gameObject.activeSelf);
        // Closing right after Show, during the fade-in, leaves the page up: the fire group and
        // preview are active and water's are not.
        page.Show(Ability.fire);
        page.Close();
        Assert.Equal(new[] { true, true, false, false }, previews.Select(arg => arg.activeSelf));
        Assert.Equal((3, 6), (mesh.sortingLayerID, mesh.sortingOrder));
        // The fade-in takes about 40 frames, about half done at 20 and complete by 45. The HUD's
        // restart and main-menu buttons hide only after it completes.
        Host.Run(20);
        Assert.InRange(page.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        Assert.True(HUD.Instance.GetHUDElement("restartSection").activeSelf);
        Host.Run(25);
        Assert.Equal(1f, page.GetComponent<CanvasGroup>().alpha);
        Assert.False(HUD.Instance.GetHUDElement("restartSection").activeSelf || HUD.Instance.GetHUDElement("gotoMainMenu").activeSelf);
        // The second Close shows those buttons at once, then fades the page out within 45 frames
        // and deactivates it.
        page.Close();
        Assert.True(HUD.Instance.GetHUDElement("restartSection").activeSelf && HUD.Instance.GetHUDElement("gotoMainMenu").activeSelf);
        Host.Run(45);
        Assert.False(page.gameObject.activeSelf);
        Assert.Equal((1, 2), (mesh.sortingLayerID, mesh.sortingOrder));
    }
}
