/*
 * Builds every scene and asset the player loads, through Host callbacks. BuildFirstScene hands
 * Host the builder of the Launcher scene, and RegisterMenuScenes registers builders for the three
 * menu scenes plus one ExplorationItemData resource per memory. The builders create objects with
 * Add, Obj and Label, then fill serialized fields through Set, which passes name and value pairs
 * to Host.SetField. Each menu scene gets one root tagged MenuContainer, which MenuContainer and
 * IsHomePageUp look up by scene name. Chapters, Skins and Memories feed the level list, the world
 * map buttons, the skin table, the player prefab and the memory resources, so each of those
 * follows an edit to the tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WorldType = ExplorationItemData.ExplorationItemWorldType;

/// <summary>
/// The player's scenes as the editor saved them: the first scene (launcher, loading screen, and the singletons that
/// outlive the menu loads), the menu scenes and the memory assets.
/// </summary>
public static class Scenes
{
	/// <summary>The level scenes of each world map chapter, in play order.</summary>
	public static readonly string[][] Chapters = { new[] { "W1_L1", "W1_L2" }, new[] { "W3_L1" } };
	/// <summary>
	/// Default is the only skin unlocked by default, and each name also becomes a
	/// SkinnedMeshRenderer child of the player prefab in the outfits carousel.
	/// </summary>
	public static readonly string[] Skins = { "Default", "Ruby", "Cloud" };
	/// <summary>
	/// Each name becomes a Memories/&lt;name&gt; resource with its own localization keys, and the
	/// count sets the memories required for WorldType.All.
	/// </summary>
	public static readonly string[] Memories = { "Shell", "Kite", "Lantern" };

	/// <summary>A new object (a root when parent is null) holding T; a RectTransform replaces its Transform.</summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// With worldPositionStays false the new object keeps its local pose under the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		// Adding a RectTransform converts the object's Transform, so Add<RectTransform> returns
		// the object's own transform.
		return go.AddComponent<T>();
	}

	/// <summary>Sets serialized fields as the inspector does: name, value, name, value...</summary>
	public static T Set<T>(T target, params object[] fields)
	{
		// Names sit at even indices with their values right after, so the count must be even;
		// Set(x, "a", 1, "b", 2) makes two SetField calls, and returning the target lets a call
		// wrap Add inline.
		for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	/// <summary>
	/// For fields and pages that need only a GameObject.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null) => Add<Transform>(name, parent).gameObject;

	public static Text Label(string name, Transform parent, string text = "")
	{
		// The Text goes on a RectTransform object, which UI text needs.
		Text label = Add<RectTransform>(name, parent).gameObject.AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>The three menu scenes are loaded, the loading screen is gone and the home page is shown.</summary>
	public static bool IsHomePageUp => SceneManager.sceneCount == 3 && !LoadingScreen.Instance.gameObject.activeSelf && MenuContainer("HomePage").activeSelf;

	/// <summary>The root tagged MenuContainer of a loaded scene.</summary>
	public static GameObject MenuContainer(string sceneName) =>
		SceneManager.GetSceneByName(sceneName).GetRootGameObjects().FirstOrDefault(arg => arg.tag == "MenuContainer");

	/// <summary>
	/// The managers become children of the Launcher, while the LoadingScreen is a separate root.
	/// </summary>
	public static void BuildFirstScene() => Host.LoadFirstScene("Launcher", () =>
	{
		// The Launcher object carries the canvas components itself, with its Text as a child.
		Transform launcher = Add<Launcher>("Launcher").transform;
		Label("Text", launcher);
		GameObject canvas = launcher.gameObject;
		canvas.AddComponent<Image>();
		canvas.AddComponent<CanvasRenderer>();
		canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<Canvas>();
		// The level list flattens Chapters in play order: W1_L1, W1_L2, W3_L1.
		Set(Add<TimelineManager>("TimelineManager", launcher), "m_LevelsList", Chapters.SelectMany(arg => arg).ToList(),
			"m_RateUsPrefab", Host.MakePrefab(() => Add<RateUs>("RateUs")));
		SoundManager sound = Add<SoundManager>("SoundManager", launcher);
		// Each list holds one AudioSource, both added to the SoundManager's own object.
		Set(sound, "m_SFXSources", new List<AudioSource> { sound.gameObject.AddComponent<AudioSource>() },
			"m_MusicSources", new List<AudioSource> { sound.gameObject.AddComponent<AudioSource>() });
		// A single Player table holds every skin.
		var skins = new List<SkinManager.SkinTableEntry>();
		foreach (string skin in Skins)
			skins.Add(new SkinManager.SkinTableEntry { SkinName = skin, IsUnlockedByDefault = skin == "Default" });
		// Ruby maps to W1_W2 and Cloud to All.
		Set(Add<SkinManager>("SkinManager", launcher),
			"m_SkinTables", new List<SkinManager.SkinTable> { new SkinManager.SkinTable { Type = SkinManager.SkinType.Player, Entries = skins } },
			"m_WorldSkinMappings", new List<SkinManager.WorldSkinMapping> { new SkinManager.WorldSkinMapping { SkinName = "Ruby", WorldType = WorldType.W1_W2 },
				new SkinManager.WorldSkinMapping { SkinName = "Cloud", WorldType = WorldType.All } });
		// World(W1_W2, 2, 1, 2, 1) gives two levels of 2 gems and 1 memory; W3 has one level of 3
		// gems and 1 memory; All has one level of 0 gems and Memories.Length, here 3, memories.
		Set(Add<ExplorationItemManager>("ExplorationItemManager", launcher), "m_ExplorationItemRequirements",
			new List<ExplorationItemManager.World> { World(WorldType.W1_W2, 2, 1, 2, 1), World(WorldType.W3, 3, 1), World(WorldType.All, 0, Memories.Length) });
		Add<GlobalParameters>("GlobalParameters", launcher);
		// A root of its own; IsHomePageUp reads its Instance to know the loading screen is gone.
		Add<LoadingScreen>("LoadingScreen");
	});

	/// <summary>Requirements of a world: gems then memories, for each of its levels.</summary>
	public static ExplorationItemManager.World World(WorldType type, params int[] gemsAndMemories)
	{
		var levels = new List<ExplorationItemManager.ItemsPerLevel>();
		// Arguments are read two at a time, gems then memories, so their count must be even.
		for (int i = 0; i < gemsAndMemories.Length; i += 2)
			levels.Add(new ExplorationItemManager.ItemsPerLevel { NumGems = gemsAndMemories[i], NumMemories = gemsAndMemories[i + 1] });
		return new ExplorationItemManager.World { WorldType = type, NumItemsPerLevel = levels };
	}

	/// <summary>
	/// Host runs each builder when its scene is loaded by that name.
	/// </summary>
	public static void RegisterMenuScenes()
	{
		Host.RegisterScene("HomePage", BuildHomePage);
		Host.RegisterScene("GameMenus", BuildGameMenus);
		Host.RegisterScene("WorldMap", BuildWorldMap);
		foreach (string memory in Memories)
		{
			// For Shell this registers Memories/Shell with keys MEMORY_Shell and
			// MEMORY_Shell_Desc, and a representation prefab named Shell holding
			// RotateObjectOverTime.
			Host.RegisterResource("Memories/" + memory, Set(ScriptableObject.CreateInstance<ExplorationItemData>(),
				"m_Type", ExplorationItemData.ExplorationItemDataType.MEMORY_FRAGMENT,
				"m_ItemName", Set(new LocalizedString(), "m_Key", "MEMORY_" + memory),
				"m_Description", Set(new LocalizedString(), "m_Key", "MEMORY_" + memory + "_Desc"),
				"m_ExplorationItemRepresentation", Host.MakePrefab(() => Add<RotateObjectOverTime>(memory).gameObject)));
		}
	}

	/// <summary>
	/// A root named after the scene and tagged MenuContainer, which MenuContainer(sceneName) finds.
	/// </summary>
	static Transform Container(string sceneName) => new GameObject(sceneName) { tag = "MenuContainer" }.transform;

	static void BuildHomePage()
	{
		// A root of its own, outside the HomePage container.
		Add<MenuPagesTransitionsController>("MenuPagesTransitionsController");
		// Chain: HomePage container, UI_MainPage with HomePage, MainMenuCanvas, then Button, the
		// parent of the two buttons.
		Transform buttons = Add<Transform>("Button", Add<Transform>("MainMenuCanvas", Add<HomePage>("UI_MainPage", Container("HomePage")).transform));
		Add<Button>("ALPHAHUB", buttons);
		Add<Button>("REMOVE_ADS", buttons);
	}

	static void BuildGameMenus()
	{
		Transform root = Container("GameMenus");
		SettingsPage settings = Add<SettingsPage>("settings", root);
		Set(settings, "m_SFXVolume", Add<Slider>("SFXVolume", settings.transform), "m_MusicVolume", Add<Slider>("MusicVolume", settings.transform),
			"m_RateUs", Obj("RateUs", settings.transform));

		CommunicationPage contact = Add<CommunicationPage>("contact", root);
		Set(contact, "m_VersionTextLabel", Label("Version", contact.transform, "UI_Version"));

		// The memories carousel uses the item prefab without the outfit parts.
		Carousel("memories", root, ItemPrefab("MemoryItem", false)).gameObject.AddComponent<MemoriesCarousel>();

		Carousel outfits = Carousel("outfits", root, ItemPrefab("OutfitItem", true));
		Set(outfits.gameObject.AddComponent<OutfitsCarousel>(), "m_ResetDefaultSkinButton", Obj("ResetDefaultSkin", outfits.transform),
			"m_PlayerSkinControllerPrefab", Host.MakePrefab(() =>
			{
				SkinController player = Add<SkinController>("Player");
				player.gameObject.AddComponent<Animator>();
				foreach (string skin in Skins) Add<SkinnedMeshRenderer>(skin, player.transform);
				return player;
			}));

		// These pages need only an object with their name, which becomes their PageID.
		Obj("settings_language", root);
		Obj("settings_reset", root);
		Obj("settings_legal", root);
		// The 1500-high viewport shows part of the 1200-high label.
		ScrollRect scroll = Scroll("settings_credits", root, 1500f);
		Text credits = Label("Label", scroll.content);
		credits.rectTransform.sizeDelta = new Vector2(1000f, 1200f);
		Set(scroll.gameObject.AddComponent<CreditsPage>(), "m_Label", credits, "m_ScrollRect", scroll);

		// GameMenus.Page is private: the list is filled as the inspector fills it.
		Type pageType = typeof(GameMenus).GetNestedType("Page", BindingFlags.NonPublic);
		// A List of the nested type, built at run time since the type is only reached by
		// reflection.
		var pages = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(pageType));
		// The children here are the eight pages built above; the Title label is added after this
		// loop, so it never becomes a page.
		foreach (Transform page in root)
		{
			// PageID is the child's name, such as settings_credits.
			pages.Add(Set(Activator.CreateInstance(pageType), "PageID", page.name, "Target", page.gameObject));
			// Every page starts hidden.
			page.gameObject.SetActive(false);
		}
		Set(root.gameObject.AddComponent<GameMenus>(), "m_TitleLabel", Label("Title", root), "m_Pages", pages);
	}

	/// <summary>A scroll rect with a viewport of the given height and its content.</summary>
	static ScrollRect Scroll(string name, Transform parent, float height)
	{
		ScrollRect scroll = Add<ScrollRect>(name, parent);
		// The viewport is 1080 wide, and the content sits inside it.
		scroll.viewport = Add<RectTransform>("Viewport", scroll.transform);
		scroll.viewport.sizeDelta = new Vector2(1080f, height);
		scroll.content = Add<RectTransform>("Content", scroll.viewport);
		return scroll;
	}

	static Carousel Carousel(string name, Transform parent, CarouselItem itemPrefab)
	{
		// 400 high, one row of 200 by 200 cells spaced 20 apart.
		ScrollRect scroll = Scroll(name, parent, 400f);
		GridLayoutGroup grid = Add<GridLayoutGroup>("Grid", scroll.content);
		grid.cellSize = new Vector2(200f, 200f);
		grid.spacing = new Vector2(20f, 0f);
		return Set(scroll.gameObject.AddComponent<Carousel>(), "m_Grid", grid, "m_ItemPrefab", itemPrefab, "m_ScrollRect", scroll,
			"m_SelectedItemTitleLabel", Label("Title", scroll.transform), "m_SelectedItemDescriptionLabel", Label("Description", scroll.transform));
	}

	/// <summary>A carousel item prefab: a tappable cell with its representation container, highlight and lock icon.</summary>
	static CarouselItem ItemPrefab(string name, bool isOutfit) => Host.MakePrefab(() =>
	{
		RectTransform cell = Add<RectTransform>(name);
		cell.sizeDelta = new Vector2(200f, 200f);
		// The collider matches the 200 by 200 cell, giving the raycast of a tap something to hit.
		cell.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
		CarouselItem item = Set(cell.gameObject.AddComponent<CarouselItem>(), "m_ItemRepresentationContainer", Add<Transform>("Container", cell),
			"m_SelectedHighlight", Add<Animation>("Highlight", cell).gameObject, "m_LockedIcon", Obj("Lock", cell));
		// The outfit variant adds an equipped icon; the memory variant adds only its component.
		if (isOutfit) Set(cell.gameObject.AddComponent<OutfitsCarouselItem>(), "m_EquippedIcon", Obj("Equipped", cell));
		else cell.gameObject.AddComponent<MemoriesCarouselItem>();
		return item;
	});

	/// <summary>The world map: one map per chapter with its level buttons at x = 10 × chapter + 3 × level and their swipe
	/// anchors 10 units in front of them, the chapter dots, and the swipe camera.</summary>
	static void BuildWorldMap()
	{
		Transform root = Container("WorldMap");
		WorldMap worldMap = root.gameObject.AddComponent<WorldMap>();
		Camera camera = Add<Camera>("Camera", root);
		// Camera.main returns a camera tagged MainCamera.
		camera.gameObject.tag = "MainCamera";
		camera.gameObject.AddComponent<WorldMapCameraSwipe>();
		var maps = new List<GameObject>();
		var dots = new List<Button>();
		for (int c = 0; c < Chapters.Length; c++)
		{
			Transform map = Add<Transform>("Chapter" + (c + 1), root);
			Transform anchors = Add<Transform>("SwipeAnchors", map);
			anchors.gameObject.tag = "WorldMapSwipeAnchors";
			for (int l = 0; l < Chapters[c].Length; l++)
			{
				WorldMapLevelButton button = Add<WorldMapLevelButton>(Chapters[c][l], map);
				// W1_L2 (chapter 0, level 1) sits at x = 3, and W3_L1 (chapter 1, level 0) at x =
				// 10.
				button.transform.position = new Vector3(10f * c + 3f * l, 0f, 0f);
				// Each anchor sits at the button's position with z 10 lower.
				Add<Transform>("Anchor" + (l + 1), anchors).position = button.transform.position - new Vector3(0f, 0f, 10f);
				button.gameObject.AddComponent<BoxCollider>();
				Set(button, "m_LevelName", Chapters[c][l], "m_LockIcon", Obj("Lock", button.transform),
					"m_NextLevel", Obj("Next", button.transform),
					"m_ExplorationItemsCountLabel", Label("Count", button.transform), "m_LevelIndexLabel", Label("Index", button.transform));
			}
			// One dot per chapter, with an ON object and an OFF image.
			Button dot = Add<Button>("Dot" + (c + 1), root);
			Obj("ON", dot.transform);
			Add<Image>("OFF", dot.transform);
			maps.Add(map.gameObject);
			dots.Add(dot);
		}
		// Maps and dots are built in the same loop, so index c of each is chapter c.
		Set(worldMap, "m_WorldMaps", maps, "m_WorldDots", dots, "m_WorldNameLabel", Label("ChapterName", root),
			"m_WorldDotColor", new WorldMap.WorldDotColors { Unlocked = Color.white, Locked = new Color(0.5f, 0.5f, 0.5f, 1f) });
	}
}
