using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level scenes built the way the example builds the menu scenes. A boot scene holds what outlives
/// the level loads (loading screen, timeline, collection and skins); the level scene gets its
/// singletons first, so their Start runs before the entities', then the test's content. The level
/// starts through TimelineManager.StartLevel, as the world map starts it.
/// </summary>
public static class LevelScene
{
    public const string Name = "Level1";

    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = Scenes.Obj(name, parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields as the inspector would: name, value, name, value...</summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        return Scenes.Set(go.AddComponent<T>(), fields);
    }

    /// <summary>A navigation cube at the grid position.</summary>
    public static NavigationCube Cube(int x, int y, int z, Transform parent = null)
    {
        return Add<NavigationCube>(Obj("Cube" + x + y + z, parent, Vector3.Scale(new Vector3(x, y, z), GlobalParameters.CubeDimensions)));
    }

    /// <summary>An entity standing on the cube at the grid position, put on its UP face when the level loads.</summary>
    public static GameObject Entity(string name, int x, int y, int z, Transform parent = null)
    {
        var go = Obj(name, parent, Vector3.Scale(new Vector3(x, y, z), GlobalParameters.CubeDimensions) + Vector3.up * GlobalParameters.CubeHalfHeight);
        Add<NavigationCubeConnector>(go);
        return go;
    }

    /// <summary>Loads the boot scene, registers the level and starts it; returns once the loading screen is gone.</summary>
    public static void Load(Action content, params string[] levels)
    {
        Host.LoadFirstScene("Boot", () =>
        {
            Add<LoadingScreen>(Obj("LoadingScreen"));
            var game = Obj("Game");
            Add<TimelineManager>(game, "m_LevelsList", new List<string>(levels.Length > 0 ? levels : new[] { Name }));
            Add<ExplorationItemManager>(game, "m_ExplorationItemRequirements", new List<ExplorationItemManager.World> {
                Scenes.World(ExplorationItemData.ExplorationItemWorldType.W1_W2, 2, 1, 3, 1), Scenes.World(ExplorationItemData.ExplorationItemWorldType.All, 0, 1) });
            Add<SkinManager>(game);
            UnityEngine.Object.DontDestroyOnLoad(game);
        });
        foreach (string level in levels.Length > 0 ? levels : new[] { Name }) Host.RegisterScene(level, () => { Singletons(); content(); });
        TimelineManager.Instance.StartLevel(0);
        for (int i = 0; LoadingScreen.Instance.gameObject.activeSelf; ++i)
        {
            if (i > 10) throw new InvalidOperationException("level not loaded");
            Host.Step();
        }
        Host.Step();
    }

    /// <summary>The level's singletons: first in every level scene.</summary>
    internal static void Singletons()
    {
        Add<GlobalParameters>(Obj("GlobalParameters"), "m_CompanionAbilityUnlockCubeCount", new StringIntDictionary());
        Add<LevelController>(Obj("LevelController"));
        Add<TurnManager>(Obj("TurnManager"));
        Add<InputManager>(Obj("InputManager"));
        Add<WaterEffectManager>(Obj("WaterEffectManager"));

        var camera = Obj("MainCamera", null, new Vector3(0, 10, -10));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(new Vector3(45, 0, 0));
        Add<Camera>(camera);
        Add<GameCamera>(camera);

        var hud = Obj("HUD");
        hud.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        Add<Canvas>(hud);
        var ui3D = Obj("UI3DCamera", hud.transform);
        Add<Camera>(ui3D);
        ui3D.SetActive(false);
        var speechbox = Obj("CinematicSpeechbox", hud.transform);
        var line = Add<Text>(Obj("Line", speechbox.transform));
        var box = Add<CinematicSpeechbox>(speechbox, "m_LineText", line);
        speechbox.SetActive(false);
        var textContainer = Obj("explorationItemTextContainer", hud.transform);
        Add<Animator>(textContainer);
        Add<Text>(Obj("explorationItemName", textContainer.transform), "fontSize", 40);
        Add<Text>(Obj("explorationItemDescription", textContainer.transform), "fontSize", 30);
        Obj("explorationItemAnchor", hud.transform);
        Obj("useIconCanvas", hud.transform);
        Obj("restartSection", hud.transform);
        Obj("gotoMainMenu", hud.transform);
        Obj("newSkinIcon", hud.transform).SetActive(false);
        Add<HUD>(hud, "m_UI3DCamera", ui3D.GetComponent<Camera>(), "m_CinematicSpeechbox", box);
    }
}
