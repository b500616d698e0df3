/*
 * Drives the memories and outfits carousels of the home menu through simulated frames, pointer
 * input and PlayerPrefs. The tests check which items are locked, which item is selected as the
 * content scrolls, snapping after a swipe, wrapping, and equipping skins. Memories sets up the
 * memories page with one asset collected. The outfits test ends by playing a level through
 * SkinsWornInALevel to see which skin the player model keeps, and each test calls Home before it
 * opens a page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LauncherTests;
using static MenuTests;

public class CarouselTests : GameTest
{
    /// <summary>The memories page with the second memory collected.</summary>
    static Carousel Memories()
    {
        Home();
        // SaveState with a null item marks asset 1 as collected; memories are saved per asset, so
        // no scene object is passed.
        Resources.LoadAll<ExplorationItemData>("Memories")[1].SaveState(null);
        Open("memories");
        return Page("memories").GetComponent<Carousel>();
    }

    /// <summary>
    /// The ScrollRect's content transform; the tests move its local x to scroll the carousel.
    /// </summary>
    static Transform Content => Page("memories").GetComponent<ScrollRect>().content;

    [Fact]
    public void MemoriesShowOneItemPerAssetLockedUntilCollected()
    {
        IList<CarouselItem> items = Memories().ItemList;
        Assert.Equal(3, items.Count);
        // Index 1 is the only collected asset, so only it shows its model, while items 0 and 2
        // show the lock.
        Assert.Equal(new[] { true, false, true }, items.Select(arg => arg.LockedIcon.activeSelf));
        Assert.Equal(new[] { false, true, false }, items.Select(arg => arg.ItemRepresentationContainer.gameObject.activeSelf));
        // A locked item reports placeholder title and hint text instead of its asset's own text.
        Assert.Equal("Locked memory", items[2].ItemDataValue.Title);
        Assert.Equal("Find this memory in the levels to see it here.", items[2].ItemDataValue.Description);
        Assert.Equal("Kite", items[1].ItemDataValue.Title);
        Assert.Equal("A windy afternoon on the hill.", items[1].ItemDataValue.Description);
        // The unlocked item's model is instantiated under its container, hence the (Clone) suffix.
        Assert.Equal("Kite(Clone)", items[1].ItemRepresentationContainer.GetChild(0).name);
        // The page title mirrors the selected item, which starts as the locked item 0.
        Assert.Equal("Locked memory", Page("memories").transform.Find("Title").GetComponent<Text>().text);
    }

    [Fact]
    public void SelectionFollowsCentreSnapsAfterSwipeAndWraps()
    {
        Carousel carousel = Memories();
        IList<CarouselItem> items = carousel.ItemList;
        Assert.Same(items[0], carousel.SelectedItem);
        // Item 0 starts selected with the content at -100; item 1's centre is -320, so items sit
        // 220 apart.
        Assert.Equal(-100f, Content.localPosition.x);
        Host.MouseButton = true;
        // At -350 the content is 30 from item 1's centre and 250 from item 0's, so one frame later
        // item 1 is selected even though the button is still held.
        Content.localPosition = new Vector3(-350f, 0f, 0f);
        Host.Step();
        Assert.Same(items[1], carousel.SelectedItem);
        Assert.True(items[1].IsSelected && !items[0].IsSelected);
        // Selecting an item turns on its model's rotation and updates the page title.
        Assert.True(items[1].GetComponentInChildren<RotateObjectOverTime>().enabled);
        Assert.Equal("Kite", Page("memories").transform.Find("Title").GetComponent<Text>().text);
        Host.MouseButton = false;
        // Released with a leftward velocity, the content must come to rest exactly on item 1's
        // centre, -320, within 120 frames and stay there for 10 more.
        Page("memories").GetComponent<ScrollRect>().velocity = new Vector2(-50f, 0f);
        RunUntil(() => Content.localPosition.x == -320f, 120);
        Host.Run(10);
        Assert.Equal(-320f, Content.localPosition.x);
        Host.MouseButton = true;
        // Dragging far past the end wraps: after two frames item 0 has moved to the last sibling
        // place, at world x -40.
        Content.localPosition = new Vector3(-800f, 0f, 0f);
        Host.Run(2);
        Assert.Equal(2, items[0].transform.GetSiblingIndex());
        Assert.Equal(-40f, items[0].transform.position.x, 3);
        // One more unit of movement and a frame show item 0 selected at its wrapped place.
        Content.localPosition += Vector3.left;
        Host.Step();
        Assert.Same(items[0], carousel.SelectedItem);
    }

    [Fact]
    public void LongClickOnAnItemSnapsToIt()
    {
        Carousel carousel = Memories();
        Camera camera = Scenes.Add<Camera>("UICamera");
        // Camera.main returns the camera tagged MainCamera, so this camera is the one used for the
        // pointer.
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(220f, 0f, -500f);
        Host.PointerPosition = new Vector3(540f, 960f);
        // A press held for one frame, then a press held for 40 frames, each followed by 60
        // released frames; only the end state is checked: the content rests on item 1's centre and
        // item 1 is selected.
        foreach (int frames in new[] { 1, 40 })
        {
            Host.MouseButton = true;
            Host.Run(frames);
            Host.MouseButton = false;
            Host.Run(60);
        }
        Assert.Equal(-320f, Content.localPosition.x);
        Assert.Same(carousel.ItemList[1], carousel.SelectedItem);
    }

    /// <summary>
    /// Presses an item straight through its mouse handlers and holds for 40 frames before the
    /// release, with no pointer position or camera involved.
    /// </summary>
    static void Click(CarouselItem item)
    {
        item.OnMouseDown();
        Host.Run(40);
        item.OnMouseUpAsButton();
    }

    [Fact]
    public void OutfitsShowLockAndProgressEquipOnClickAndReset()
    {
        Home();
        // Two gems are saved in each of two W1_W2 levels, and Ruby's skin state is set to 1 before
        // the page opens.
        PlayerPrefs.SetInt("W1_W2_0_GEM", 2);
        PlayerPrefs.SetInt("W1_W2_1_GEM", 2);
        PlayerPrefs.SetInt("SkinState_Ruby", 1);
        Resources.LoadAll<ExplorationItemData>("Memories")[0].SaveState(null);
        RenderSettings.fog = true;
        Open("outfits");
        // Opening the outfits page turns fog off and moves Ruby's state from 1 to 2; going back
        // later turns fog on again.
        Assert.False(RenderSettings.fog);
        Assert.Equal(2, PlayerPrefs.GetInt("SkinState_Ruby"));
        IList<CarouselItem> items = Page("outfits").GetComponent<Carousel>().ItemList;
        GameObject reset = Page("outfits").transform.Find("ResetDefaultSkin").gameObject;
        bool[] Equipped() => items.Select(arg => arg.GetComponent<OutfitsCarouselItem>().IsEquipped).ToArray();
        Assert.Equal(new[] { "Traveller", "Ruby cloak", "Find the memories" }, items.Select(arg => arg.ItemDataValue.Title));
        // Ruby shows 4/4 from the 2 + 2 gems set above, and the third skin shows 1/3 from the one
        // memory saved.
        Assert.Equal(new[] { "", "4/4", "1/3" }, items.Select(arg => arg.ItemDataValue.Description));
        Assert.Equal(new[] { false, false, true }, items.Select(arg => arg.LockedIcon.activeSelf));
        SkinnedMeshRenderer cloud = items[2].GetComponentInChildren<SkinnedMeshRenderer>();
        Assert.Equal("Cloud", cloud.name);
        // The locked Cloud model has no rim light keyword, while the unlocked Ruby model has it.
        Assert.False(cloud.material.IsKeywordEnabled("RIM_LIGHT"));
        Assert.True(items[1].GetComponentInChildren<SkinnedMeshRenderer>().material.IsKeywordEnabled("RIM_LIGHT"));
        Assert.Equal(new[] { true, false, false }, Equipped());
        Assert.False(reset.activeSelf);
        // Clicking the locked item leaves Traveller equipped; clicking Ruby equips it, stores it
        // as the player skin and shows the reset button.
        Click(items[2]);
        Assert.Equal(new[] { true, false, false }, Equipped());
        Click(items[1]);
        Assert.Equal(new[] { false, true, false }, Equipped());
        Assert.Equal("Ruby", SkinController.GetCurrentSkinInPlayerPref(SkinManager.SkinType.Player));
        Assert.True(reset.activeSelf);
        // Reset to default equips Traveller again and hides the button.
        Page("outfits").GetComponent<OutfitsCarousel>().OnRestToDefault();
        Assert.Equal(new[] { true, false, false }, Equipped());
        Assert.False(reset.activeSelf);
        Menus.GoBack();
        Assert.True(RenderSettings.fog);

        // Before Ruby is equipped, the level's player keeps only Default; after the click it keeps
        // only Ruby.
        Assert.Equal(new[] { "Default" }, SkinsWornInALevel());
        Open("outfits");
        Click(Page("outfits").GetComponent<Carousel>().ItemList[1]);
        Assert.Equal(new[] { "Ruby" }, SkinsWornInALevel());
    }

    /// <summary>Plays W1_L1, whose player model has a child for each skin, and goes back to the lobby.</summary>
    static string[] SkinsWornInALevel()
    {
        // The W1_L1 builder adds the level singletons and a player with one renderer child per
        // skin name.
        Host.RegisterScene("W1_L1", () =>
        {
            LevelScene.Singletons();
            SkinController player = Scenes.Add<SkinController>("Player");
            foreach (string skin in Scenes.Skins) Scenes.Add<SkinnedMeshRenderer>(skin, player.transform);
        });
        TimelineManager.Instance.StartLevel(0);
        // Starting level 0 loads W1_L1; the wait ends once it is the first loaded scene and the
        // loading screen is hidden.
        RunUntil(() => SceneManager.GetSceneAt(0).name == "W1_L1" && !LoadingScreen.Instance.gameObject.activeSelf);
        // The worn skins are the renderer children that GetComponentsInChildren still finds under
        // the player, read before the level is left.
        string[] worn = Object.FindObjectOfType<SkinController>().GetComponentsInChildren<SkinnedMeshRenderer>().Select(arg => arg.name).ToArray();
        // Returns to the lobby and waits for the home page, so the caller can open menus again.
        MonoSingleton<Launcher>.Instance.OpenLobby();
        RunUntil(() => Scenes.IsHomePageUp);
        return worn;
    }
}
