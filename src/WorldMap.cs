/*
 * World-map menu with one page per world and one dot button per page. Awake assigns every timeline
 * level index to a level button, while OnEnable opens the world holding the current level, locks
 * the dots past it, and turns scene fog off until OnDisable restores it. OpenWorldMap is the
 * single path that switches pages, whether called from a dot, SwitchWorld or OnEnable, and it also
 * re-centres the swipe camera. The Cancel button returns to the home page while
 * m_IsBackButtonEnabled holds; a level button clears that flag before it starts a level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class WorldMap : MonoBehaviour {
    //===========================================================================================
    [System.Serializable]
    public struct WorldDotColors {
        public Color Unlocked;
        public Color Locked;
    }
    
    //===========================================================================================
    [SerializeField]
    [Tooltip("Map of worlds")]
    List<GameObject> m_WorldMaps;

    [SerializeField]
    [Tooltip("List of dots icon representing worlds' pages")]
    List<Button> m_WorldDots;

    [SerializeField]
    [Tooltip("Label to display world's name")]
    Text m_WorldNameLabel;

    private bool m_IsBackButtonEnabled;
    private int  m_CurrentSelectedWorldMapIndex;

    /// <summary>
    /// Holds the fog setting saved on enable, so OnDisable can put it back.
    /// </summary>
    bool m_FogState = true;

    [SerializeField]
    private WorldDotColors m_WorldDotColor = new WorldDotColors();

    //===========================================================================================
    void Awake() {
        // Levels without their own button are added to the last button found before them. With
        // LevelsList A, A2, B and buttons only for A and B, A gets indices 0 and 1 and B gets 2.
        // The true argument includes inactive buttons on hidden world pages.
        WorldMapLevelButton[] levelButtons = GetComponentsInChildren<WorldMapLevelButton>(true);
        WorldMapLevelButton previousLevel = null;
        for(int levelIndex = 0; levelIndex < TimelineManager.Instance.LevelsList.Count; ++levelIndex) {
            string currentLevelName = TimelineManager.Instance.LevelsList[levelIndex];
            WorldMapLevelButton currentLevel = levelButtons.FirstOrDefault(arg => arg.LevelName.Equals(currentLevelName));
            if(currentLevel != null) {
                currentLevel.AddLevelIndex(levelIndex);
                previousLevel = currentLevel;
            } else {
                previousLevel.AddLevelIndex(levelIndex);
            }
        }

        m_IsBackButtonEnabled = false;
    }

    //===========================================================================================
    void Start() {
        foreach(Button button in m_WorldDots) {
            // The index is looked up at click time, from the dot's position in m_WorldDots.
            button.onClick.AddListener(() => OpenWorldMap(m_WorldDots.IndexOf(button), null));
        }
    }

    //===========================================================================================
    void OnEnable() {
        // Update count of collected exploration items when entering menu
        MonoSingleton<ExplorationItemManager>.Instance.RebuildExplorationItemCollected();

        bool bUnlockNextWorld = false;
        int lastUnlockedWorld = 0;
        // The world whose page contains the current level's button becomes the last unlocked
        // world.
        WorldMapLevelButton currentLevelButton = GetComponentsInChildren<WorldMapLevelButton>(true).FirstOrDefault(arg => arg.IsCurrentLevel);
        if(currentLevelButton != null) {
            lastUnlockedWorld = m_WorldMaps.FindIndex(arg => arg.GetComponentsInChildren<WorldMapLevelButton>(true).Contains(currentLevelButton));
        } else {
            // When no button holds the current level, every dot is unlocked and the first world
            // opens, centred on the button for level 0.
            bUnlockNextWorld = true;
            currentLevelButton = GetComponentsInChildren<WorldMapLevelButton>(true).FirstOrDefault(arg=>arg.LevelIndex==0);
            lastUnlockedWorld = 0;
        }
        
        OpenWorldMap(lastUnlockedWorld, currentLevelButton.transform);
        foreach(Button worldDot in m_WorldDots) {
            // A dot is unlocked when its index is not past the current world: with current world
            // 1, dots 0 and 1 are enabled and dot 2 is locked.
            bool bIsWorldUnlocked = (lastUnlockedWorld >= m_WorldDots.IndexOf(worldDot) || bUnlockNextWorld);
            worldDot.interactable = bIsWorldUnlocked;
            worldDot.transform.Find("OFF").GetComponent<Image>().color = bIsWorldUnlocked ? m_WorldDotColor.Unlocked : m_WorldDotColor.Locked;
        }

        // Disable fog when in world map
        m_FogState = RenderSettings.fog;
        RenderSettings.fog = false;

        // Enable back button
        m_IsBackButtonEnabled = true;
    }

    //===========================================================================================
    void OnDisable() {
        // Reactivate fog when exiting world map
        RenderSettings.fog = m_FogState;

        // Disable back button
        m_IsBackButtonEnabled = false;
    }

    //===========================================================================================
    public void OpenWorldMap(int worldIndex, Transform buttonToCenterOn = null) {
        m_CurrentSelectedWorldMapIndex = worldIndex;

        // Indexes m_WorldDots with the map index, so each map needs a dot at the same position.
        for(int index = 0; index < m_WorldMaps.Count; index++) {
            bool isSelectedMap = index == worldIndex;
            m_WorldMaps[index].SetActive(isSelectedMap);
            // Dots' state
            m_WorldDots[index].transform.Find("ON").gameObject.SetActive(isSelectedMap);
            m_WorldDots[index].transform.Find("OFF").gameObject.SetActive(!isSelectedMap);

            if(isSelectedMap) {
                // world name
                m_WorldNameLabel.text = LocalizationManager.GetString("UI_Chapter_Name" + (index + 1));
            }
        }

        FindObjectOfType<WorldMapCameraSwipe>().Reset(buttonToCenterOn);
    }

    //===========================================================================================
    public void SwitchWorld(bool isNext = true) {
        // The C# remainder keeps the sign, so going back from 0 with three worlds gives -1, which
        // becomes 2; going forward from 2 gives 0.
        int nextIndex = (m_CurrentSelectedWorldMapIndex + (isNext ? 1 : -1)) % m_WorldMaps.Count; // create a circle list
        if(nextIndex < 0) {
            nextIndex = m_WorldMaps.Count + nextIndex;
        }
        OpenWorldMap(nextIndex);
    }

    //===========================================================================================
    public void GoBackToHomePage() {
        MonoSingleton<Launcher>.Instance.OpenScene("HomePage", false, false);
    }

    //===========================================================================================
    void Update() {
        if(Input.GetButtonUp("Cancel") && m_IsBackButtonEnabled) {
            GoBackToHomePage();
        }
    }

    //===========================================================================================
    public void DisableBackButton() {
        m_IsBackButtonEnabled = false;
    }
}
