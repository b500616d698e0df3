/*
 * Checks the world map menu opened from the home page: chapter pages and dots, level buttons with
 * next, lock and index marks and gem counts, chapter switching, taps that load only unlocked
 * levels, and swipes that ease the camera between anchors. Progression and gems come from
 * PlayerPrefs set before the map opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LauncherTests;
using static MenuTests;
using static ExplorationTests;

public class WorldMapTests : GameTest
{
    /// <summary>
    /// All paths below are relative to the WorldMap menu container.
    /// </summary>
    static Transform Root => Scenes.MenuContainer("WorldMap").transform;
    static bool Shown(string path) => Root.Find(path).gameObject.activeSelf;
    static string Label(string path) => Root.Find(path).GetComponent<Text>().text;

    /// <summary>The world map opened from the home page, with the progression at that level.</summary>
    static WorldMap Map(int progression = 0)
    {
        // The progression is written before the home page and map open, so the map sees it when it
        // is built.
        PlayerPrefs.SetInt("ProgressionLevelIndex", progression);
        Home();
        Open("worldMap");
        return Object.FindObjectOfType<WorldMap>();
    }

    [Fact]
    public void MapShowsChapterDotsAndLevelButtonsAndSwitchesChapters()
    {
        WorldMap map = Map();
        Assert.True(Shown("Chapter1") && !Shown("Chapter2"));
        Assert.Equal("The Valley", Label("ChapterName"));
        // At progression 0, only chapter 1's dot is on. Dot 2 is off, grey at 0.5 and not
        // clickable.
        Assert.True(Shown("Dot1/ON") && !Shown("Dot1/OFF") && !Shown("Dot2/ON") && Shown("Dot2/OFF"));
        Assert.False(Root.Find("Dot2").GetComponent<Button>().interactable);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Root.Find("Dot2/OFF").GetComponent<Image>().color);
        // The first level shows Next, the second is locked, and W1_L1 counts 0 of 3 gems.
        Assert.True(Shown("Chapter1/W1_L1/Next") && !Shown("Chapter1/W1_L1/Lock") && !Shown("Chapter1/W1_L1/Index"));
        Assert.True(!Shown("Chapter1/W1_L2/Next") && Shown("Chapter1/W1_L2/Lock") && !Shown("Chapter1/W1_L2/Index"));
        Assert.Equal("0/3", Label("Chapter1/W1_L1/Count"));
        Assert.False(RenderSettings.fog);
        // SwitchWorld still works while dot 2 is unclickable. With two chapters, every call,
        // including SwitchWorld(false), lands on the other chapter.
        map.SwitchWorld();
        Assert.True(!Shown("Chapter1") && Shown("Chapter2") && Shown("Dot2/ON"));
        Assert.Equal("The Lake", Label("ChapterName"));
        map.SwitchWorld();
        Assert.True(Shown("Chapter1"));
        map.SwitchWorld(false);
        Assert.True(Shown("Chapter2"));
    }

    [Fact]
    public void LaterProgressionOpensItsChapterAndUnlocksEarlierLevels()
    {
        // Two gems saved for W3_0 make W3_L1 show 2/4.
        PlayerPrefs.SetInt("W3_0_GEM", 2);
        WorldMap map = Map(2);
        Assert.True(Shown("Chapter2"));
        Assert.True(Root.Find("Dot1").GetComponent<Button>().interactable && Root.Find("Dot2").GetComponent<Button>().interactable);
        Assert.Equal("2/4", Label("Chapter2/W3_L1/Count"));
        Assert.True(Shown("Chapter2/W3_L1/Next"));
        map.SwitchWorld();
        // A passed level in the earlier chapter shows its index 2 instead of a lock or Next.
        Assert.True(Shown("Chapter1/W1_L2/Index") && !Shown("Chapter1/W1_L2/Lock") && !Shown("Chapter1/W1_L2/Next"));
        Assert.Equal("2", Label("Chapter1/W1_L2/Index"));
    }

    [Fact]
    public void TapStartsAnUnlockedLevelOnly()
    {
        Map();
        Host.RegisterScene("W1_L1", () => Scenes.Obj("Level"));
        // The tap at x 3 hits the locked level, so no loading screen appears. The tap at the
        // origin starts W1_L1 as level index 0, and that scene ends up as the only one loaded.
        Tap(new Vector3(3f, 0f, 0f));
        Assert.False(LoadingScreen.Instance.gameObject.activeSelf);
        Tap(Vector3.zero);
        Assert.Equal(0, TimelineManager.Instance.CurrentLevelIndex);
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf, 5);
        Assert.Equal("W1_L1", SceneManager.GetSceneAt(0).name);
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void SwipeMovesCameraToNeighbourAnchorsWithinBounds()
    {
        Map();
        Transform camera = Camera.main.transform;
        Assert.Equal(new Vector3(0f, 0f, -10f), camera.position);
        // Each tuple is a horizontal drag at y 960 and the x the camera should settle on. Dragging
        // from 800 to 200 reaches the anchor at 3, and repeating it stays at 3. A short drag from
        // 200 to 400 stays at 3, and a long one from 200 to 800 returns to 0.
        foreach (var (from, to, x) in new[] { (800f, 200f, 3f), (800f, 200f, 3f), (200f, 400f, 3f), (200f, 800f, 0f) })
        {
            Host.PointerPosition = new Vector3(from, 960f);
            Host.MouseButton = true;
            Host.Step();
            Host.PointerPosition = new Vector3(to, 960f);
            Host.Step();
            // While the finger is down the camera has moved off the target x. After release it
            // eases there within 300 frames, to two decimal places.
            Assert.NotEqual(x, camera.position.x);
            Host.MouseButton = false;
            Host.Run(300);
            Assert.Equal(x, camera.position.x, 2);
        }
    }
}
