/*
 * Tests collectible exploration items: picking one by tap, showing it on the HUD and keeping it
 * gone, and the save keys and counters written to PlayerPrefs. Other tests cover per-level and
 * per-world progress, mapping global level indexes, and the god finger opening a hiding container.
 * Data, Item and Section build the assets and scene objects, Tap turns a world position into a
 * pointer press and release, and Saves reads the saved item keys. The save string and the counters
 * are what later checks and level reloads read back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LevelScene;
using Kind = ExplorationItemData.ExplorationItemDataType;
using WorldType = ExplorationItemData.ExplorationItemWorldType;

public class ExplorationTests : GameTest
{
    /// <summary>
    /// Builds an item asset whose name and description use key and key + "_Desc" as localization
    /// keys.
    /// </summary>
    static ExplorationItemData Data(Kind kind, string name, string key, GameObject model = null)
    {
        var data = ScriptableObject.CreateInstance<ExplorationItemData>();
        data.name = name;
        Scenes.Set(data, "m_Type", kind, "m_ItemName", Scenes.Set(new LocalizedString(), "m_Key", key),
            "m_Description", Scenes.Set(new LocalizedString(), "m_Key", key + "_Desc"), "m_ExplorationItemRepresentation", model);
        return data;
    }

    static ExplorationItem Item(string name, Transform section, Vector3 position, ExplorationItemData data, GodInteractableWrapper container = null)
    {
        var go = Obj(name, section, position);
        // The collider lets taps hit the item, and the renderer lets the test see it hidden once
        // picked.
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        return Add<ExplorationItem>(go, "m_ExplorationItemData", data, "m_HidingContainer", container);
    }

    /// <summary>
    /// Makes a section object with the given index; items under it carry this index in their save
    /// key.
    /// </summary>
    static Transform Section(int index) => Add<Section>(Obj("Section" + index), "m_Index", index).transform;

    /// <summary>A press then a release at the screen point of the world position.</summary>
    internal static void Tap(Vector3 world)
    {
        Host.PointerPosition = Camera.main.WorldToScreenPoint(world);
        Host.MouseButton = true;
        Host.Step();
        Host.MouseButton = false;
        Host.Step();
    }

    /// <summary>
    /// The saved item keys joined by ';', or an empty string when nothing is saved.
    /// </summary>
    static string Saves => PlayerPrefs.GetString(ExplorationItemData.EXPLO_ITEM_SAVE_KEY, "");

    [Fact]
    public void TapPicksItemOnceShowsItAndItStaysGone()
    {
        var model = Host.MakePrefab(() => new GameObject("ShellModel"));
        // The shell is a memory fragment with a model; the ruby gem reuses the Kite text keys.
        var shell = Data(Kind.MEMORY_FRAGMENT, "Shell", "MEMORY_Shell", model);
        var ruby = Data(Kind.GEM, "Ruby", "MEMORY_Kite");
        ExplorationItem item = null, gem = null;
        Load(() =>
        {
            Transform section = Section(1);
            // The shell is hidden in a Waterfall container that listens for the Open event.
            var container = Obj("Waterfall", section, new Vector3(6, 0, 0));
            Add<EventListener>(container, "m_EventsToListen", new List<string> { "Open" });
            item = Item("Shell", section, Vector3.zero, shell, container.AddComponent<GodInteractableWrapper>());
            gem = Item("Gem", section, new Vector3(-3, 0, 0), ruby);
        });
        // Before Open, the tap collects nothing.
        Tap(Vector3.zero);
        Assert.Equal("", Saves);
        EventManager.Instance.SendEvent("Open");
        // After Open, a tap on the shell locks gameplay input; the direct OnTap then records the
        // pickup.
        Tap(Vector3.zero);
        Assert.True(InputManager.Instance.IsGameplayInputLocked);
        item.OnTap();
        Assert.Equal(1, PlayerPrefs.GetInt("W1_W2_0_MEMORY_FRAGMENT"));
        // The key reads world, level, type, section index, asset name and object name: W1_W2, 0,
        // MEMORY_FRAGMENT, 1, Shell, Shell.
        Assert.Equal("W1_W2_0_MEMORY_FRAGMENT_1_Shell_Shell", Saves);
        HUD hud = HUD.Instance;
        // The HUD shows the localized text for MEMORY_Shell and its _Desc key, and it fades the
        // texts in.
        Assert.Equal("Seashell", hud.GetHUDElement("explorationItemName").GetComponent<Text>().text);
        Assert.Equal("It still hums the sound of the sea.", hud.GetHUDElement("explorationItemDescription").GetComponent<Text>().text);
        var texts = hud.GetHUDElement("explorationItemTextContainer").GetComponent<Animator>();
        Assert.Equal("ExplorationItemTextFadeIn", texts.lastPlayedState);
        Transform copy = hud.GetHUDElement("explorationItemAnchor").transform.GetChild(0);
        // The copy under the HUD anchor appears after some frames; by then the item sits 4 units
        // in front of the camera with its renderer off and the 3D UI camera on.
        RunUntil(() => copy.gameObject.activeSelf);
        Transform cam = Camera.main.transform;
        Assert.True(MathHelper.AreAlmostEqual(cam.position + cam.forward * 4, item.transform.position, 0.001f));
        Assert.False(item.GetComponent<MeshRenderer>().enabled);
        Assert.True(hud.UI3DCamera.gameObject.activeSelf);
        // Five more frames do not dismiss it; a tap does, hiding the item and the 3D camera,
        // unlocking input and fading the texts out.
        Host.Run(5);
        Assert.True(item.gameObject.activeSelf);
        Tap(Vector3.zero);
        Assert.False(item.gameObject.activeSelf);
        Assert.False(hud.UI3DCamera.gameObject.activeSelf);
        Assert.False(InputManager.Instance.IsGameplayInputLocked);
        Assert.Equal("ExplorationItemTextFadeOut", texts.lastPlayedState);

        // After level 0 restarts, the collected shell stays hidden while the untouched gem is
        // active.
        TimelineManager.Instance.StartLevel(0);
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf);
        Assert.False(item.gameObject.activeSelf);
        Assert.True(gem.gameObject.activeSelf);
    }

    [Fact]
    public void SaveKeysGemsPerInstanceMemoriesByAsset()
    {
        var ruby = Data(Kind.GEM, "Ruby", "MEMORY_Kite");
        var shell = Data(Kind.MEMORY_FRAGMENT, "Shell", "MEMORY_Shell");
        ExplorationItem a = null, b = null, c = null, m1 = null, m2 = null;
        Load(() =>
        {
            // Three gems come from one asset in section 1; GemC's original section is set to 4,
            // and its key uses that instead of its parent's 1.
            a = Item("GemA", Section(1), Vector3.zero, ruby);
            b = Item("GemB", a.transform.parent, Vector3.zero, ruby);
            c = Item("GemC", a.transform.parent, Vector3.zero, ruby);
            Host.SetField(c, "m_OriginalSection", 4);
            m1 = Item("Shell", a.transform.parent, Vector3.zero, shell);
            m2 = Item("ShellAgain", Section(2), Vector3.zero, shell);
        });
        Assert.Equal("W1_W2_0_GEM_1_Ruby_GemA", ruby.GetSaveStateKey(a));
        Assert.Equal("W1_W2_0_GEM_4_Ruby_GemC", ruby.GetSaveStateKey(c));
        // Gems are saved per object: saving GemA twice counts once, and GemB stays unsaved.
        ruby.SaveState(a);
        ruby.SaveState(a);
        // Memories are saved per asset: saving through Shell marks ShellAgain too, and saving it
        // again adds nothing.
        shell.SaveState(m1);
        Assert.True(ruby.GetSaveState(a));
        Assert.False(ruby.GetSaveState(b));
        Assert.True(shell.GetSaveState(m2));
        shell.SaveState(m2);
        // One gem and one memory are counted, and the save string holds two keys.
        Assert.Equal(1, PlayerPrefs.GetInt("W1_W2_0_GEM"));
        Assert.Equal(1, PlayerPrefs.GetInt("W1_W2_0_MEMORY_FRAGMENT"));
        Assert.Equal(1, ExplorationItemData.GetSavedMemoriesCount());
        Assert.Equal(2, Saves.Split(';').Length);
    }

    [Fact]
    public void CollectionProgressPerLevelPerSkinWorldAndReset()
    {
        var ruby = Data(Kind.GEM, "Ruby", "MEMORY_Kite");
        var shell = Data(Kind.MEMORY_FRAGMENT, "Shell", "MEMORY_Shell");
        ExplorationItem a = null, b = null, m = null;
        Load(() =>
        {
            Transform section = Section(0);
            a = Item("GemA", section, Vector3.zero, ruby);
            b = Item("GemB", section, Vector3.zero, ruby);
            m = Item("Shell", section, Vector3.zero, shell);
        }, "L0", "L1");
        ExplorationItemManager manager = ExplorationItemManager.Instance;
        ruby.SaveState(a);
        ruby.SaveState(b);
        shell.SaveState(m);
        TimelineManager.Instance.StartLevel(1);
        RunUntil(() => !LoadingScreen.Instance.gameObject.activeSelf);
        // GemA is saved again after level 1 has loaded.
        ruby.SaveState(a);
        manager.RebuildExplorationItemCollected();

        var level0 = manager.GetItemsPerLevelGlobalIndex(0);
        // Level 0 needs 2 gems and 1 memory and has collected all of them.
        Assert.Equal((2, 1, 2, 1), (level0.NumRequired.NumGems, level0.NumRequired.NumMemories, level0.NumCollected.NumGems, level0.NumCollected.NumMemories));
        var level1 = manager.GetItemsPerLevelGlobalIndex(1);
        Assert.Equal((3, 1, 0), (level1.NumRequired.NumGems, level1.NumCollected.NumGems, level1.NumCollected.NumMemories));
        var gems = manager.GetSkinItemCollectProgress(WorldType.W1_W2);
        // The world total counts 3 gem saves, the one made in level 1 included, against 5 required
        // gems; the memory total, over All, is 1 of 1.
        Assert.Equal((3, 5), (gems.NumCollected, gems.NumRequired));
        var memories = manager.GetSkinItemCollectProgress(WorldType.All);
        Assert.Equal((1, 1), (memories.NumCollected, memories.NumRequired));

        // ResetSaveState clears progress; after the rebuild both totals show zero collected and
        // GemA is unsaved.
        manager.ResetSaveState();
        manager.RebuildExplorationItemCollected();
        Assert.Equal(0, manager.GetSkinItemCollectProgress(WorldType.W1_W2).NumCollected);
        Assert.Equal(0, manager.GetSkinItemCollectProgress(WorldType.All).NumCollected);
        Assert.False(ruby.GetSaveState(a));
    }

    [Fact]
    public void GlobalLevelIndexMapsToWorldLevel()
    {
        var manager = Add<ExplorationItemManager>(new GameObject("Manager"), "m_ExplorationItemRequirements",
            new List<ExplorationItemManager.World> { Scenes.World(WorldType.W1_W2, 1, 1, 1, 1), Scenes.World(WorldType.W3, 1, 1, 1, 1, 1, 1) });
        // Index 2 maps to W3's first level, so W1_W2 spans indexes 0 and 1; -1 and 5, outside both
        // worlds, give All and 0.
        foreach (var (global, world, level) in new[] { (-1, WorldType.All, 0), (0, WorldType.W1_W2, 0), (2, WorldType.W3, 0), (5, WorldType.All, 0) })
        {
            var pair = manager.GetWorldLevelIndexesPairFromLevelGlobalIndex(global);
            Assert.Equal((world, level), (pair.WorldType, pair.LevelIndexRelativeToWorld));
        }
    }

    [Fact]
    public void GodFingerFollowsTouchAndOpensHidingContainer()
    {
        GodFinger finger = null;
        GodInteractableWrapper container = null;
        ExplorationItem item = null;
        Vector3 hidden = new Vector3(0, 1.5f, -1.5f), touched = new Vector3(0, 1, -1);
        Load(() =>
        {
            // The rock, on layer 9, is the only layer in the finger's raycast mask; the finger and
            // the waterfall are on layer 2, Unity's Ignore Raycast layer.
            var rock = Obj("Rock");
            rock.layer = 9;
            rock.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            var go = Obj("GodFinger");
            go.layer = 2;
            go.AddComponent<CapsuleCollider>().radius = 0.25f;
            go.AddComponent<Rigidbody>();
            finger = Add<GodFinger>(go, "m_EnvironmentRaycastLayer", (LayerMask)(1 << 9));
            var waterfall = Obj("Waterfall", null, hidden);
            waterfall.layer = 2;
            waterfall.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            container = waterfall.AddComponent<GodInteractableWrapper>();
            // The gem sits inside the waterfall container at (0, 1.5, -1.5).
            item = Item("Gem", Section(0), hidden, Data(Kind.GEM, "Ruby", "MEMORY_Kite"), container);
        });
        Vector3 origin = Camera.main.transform.position;
        // A quick tap at (0, 1, -1), on the edge of the rock's box that spans -1 to 1, collects
        // nothing.
        Tap(touched);
        Assert.Equal("", Saves);
        Host.MouseButton = true;
        // While the button is held, the container becomes ready to give up its item and the finger
        // moves to the touch depth.
        RunUntil(() => container.CanPickupCollectible);
        // The depth is the hit distance, which the ray counts from the near plane.
        Vector3 depth = touched - Camera.main.transform.forward * Camera.main.nearClipPlane;
        RunUntil(() => MathHelper.AreAlmostEqual(depth, finger.transform.position, 0.001f));
        Host.MouseButton = false;
        // Releasing with the container open collects the gem; the finger then returns to the
        // camera position, and the container is no longer ready.
        Host.Step();
        Assert.NotEqual("", Saves);
        RunUntil(() => MathHelper.AreAlmostEqual(origin, finger.transform.position, 0.001f));
        Assert.False(container.CanPickupCollectible);
    }
}
