/*
 * Tests the start-up path from the first scene to the home page, and the LoadingScreen queue it
 * relies on. Boot registers the menu scenes and builds the first scene, and Home then steps the
 * host until the home page is up. The Android cases point the expansion file path at a folder
 * under the prefs path. The launcher then waits on the missing main OBB until the file appears, or
 * until Cancel asks for a quit. MenuTests and MetaTests import Home statically and start from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LauncherTests : GameTest
{
    /// <summary>The start as the program runs it, until the home page is up; the launcher's expected error is checked and cleared.</summary>
    internal static void Home(string error = "this code should only be exectuted on Android.")
    {
        // Boot is kept apart so the Android tests can start the same way but step the host
        // themselves instead of waiting for the home page.
        Boot();
        RunUntil(() => Scenes.IsHomePageUp);
        // Exactly one error is expected, the one passed in. Clearing it matters because later
        // assertions on Host.Errors in the same test, such as the rate-us check, expect only their
        // own entries.
        Assert.Equal(new[] { error }, Host.Errors);
        Host.Errors.Clear();
    }

    static void Boot()
    {
        Scenes.RegisterMenuScenes();
        Scenes.BuildFirstScene();
    }

    /// <summary>
    /// Names of the scenes loaded right now, in SceneManager's index order, so assertions check
    /// both the set and the order.
    /// </summary>
    static string[] Loaded => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

    [Fact]
    public void StartPlaysIntroInitsFacebookAndShowsOnlyHomePage()
    {
        Home();
        Assert.Contains("Handheld.PlayFullScreenMovie(Intro_TLK.mp4)", Host.Logs);
        Assert.True(FB.IsInitialized);
        Assert.Contains("FB.ActivateApp()", Host.Logs);
        // All three menu scenes are loaded, but only HomePage shows; the GameMenus and WorldMap
        // containers stay inactive.
        Assert.Equal(new[] { "HomePage", "GameMenus", "WorldMap" }, Loaded);
        Assert.False(Scenes.MenuContainer("GameMenus").activeSelf);
        Assert.False(Scenes.MenuContainer("WorldMap").activeSelf);
        Assert.Null(Launcher.Instance.GetComponent<Canvas>());
        Assert.Null(Launcher.Instance.transform.Find("Text"));
    }

    [Fact]
    public void AndroidWaitsForMainObbShowingStatusThenGoesOn()
    {
        Host.SetPlatform(RuntimePlatform.Android);
        // The expansion file path is a folder that does not exist yet, so the main OBB counts as
        // missing until the test writes it.
        GooglePlayDownloader.ExpansionFilePath = PrefsPath + "_obb";
        Boot();
        // After 200 frames the launcher is still waiting: its status text reports the missing
        // file, only the launcher scene is loaded and no quit was asked for.
        Host.Run(200);
        Assert.Equal("The main OBB file is missing. Now Downloading, please wait.\nMain = MISSING\n", Launcher.Instance.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "Launcher" }, Loaded);
        Assert.False(Host.QuitRequested);
        Directory.CreateDirectory(PrefsPath + "_obb");
        // An empty file with the main OBB's name is enough for the launcher to go on to the home
        // page.
        File.WriteAllText(PrefsPath + "_obb/main.1.game.obb", "");
        RunUntil(() => Scenes.IsHomePageUp);
        Directory.Delete(PrefsPath + "_obb", true);
    }

    [Fact]
    public void AndroidCancelWhileWaitingQuits()
    {
        Host.SetPlatform(RuntimePlatform.Android);
        GooglePlayDownloader.ExpansionFilePath = PrefsPath + "_obb";
        Boot();
        // Cancel is pressed on every step, with 120 as the limit given to RunUntil. The wait must
        // end with a quit request while only the launcher scene is loaded.
        RunUntil(() => { Host.PressButton("Cancel"); return Host.QuitRequested; }, 120);
        Assert.Equal(new[] { "Launcher" }, Loaded);
    }

    [Fact]
    public void AndroidWithoutStorageLogsAndGoesOn()
    {
        Host.SetPlatform(RuntimePlatform.Android);
        // With Android set but ExpansionFilePath left alone, the launcher logs the storage error
        // instead and still reaches the home page.
        Home("External storage is not available!");
    }

    [Fact]
    public void LoadingScreenShowsAtOnceLoadsQueueInOrderThenHides()
    {
        var built = new List<string>();
        Host.RegisterScene("A", () => built.Add("A"));
        Host.RegisterScene("B", () => built.Add("B"));
        Host.LoadFirstScene("Boot", () => Scenes.Add<LoadingScreen>("LoadingScreen"));
        Host.Step();
        Assert.False(LoadingScreen.Instance.gameObject.activeSelf);
        // The first request shows the screen at once but builds nothing yet; the second request
        // queues behind it.
        LoadingScreen.LoadScene("A");
        LoadingScreen.LoadScene("B", LoadSceneMode.Additive);
        Assert.True(LoadingScreen.Instance.gameObject.activeSelf);
        Assert.Empty(built);
        // Within three steps both scenes are built in request order and the screen hides again;
        // B's additive mode is why A stays loaded beside it.
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf, 3);
        Assert.Equal(new[] { "A", "B" }, built);
        Assert.Equal(new[] { "A", "B" }, Loaded);
    }
}
