/*
 * One clickable level marker on a world-map page. WorldMap.Awake fills m_LevelIndices with every
 * timeline index this button stands for, and the first of them becomes LevelIndex, which drives
 * locking, starting and labels. On enable it compares those indices with the timeline's current
 * progression to show a lock icon, a next-level marker or its one-based number among siblings,
 * plus the collected/required exploration item counts. Clicking an unlocked button disables the
 * map's back button and starts its first level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class WorldMapLevelButton : MonoBehaviour {
    //===========================================================================================
    [SerializeField]
    [Tooltip("LockIcon")]
    GameObject m_LockIcon;

    [SerializeField]
    [Tooltip("Icon for the last unlocked level")]
    GameObject m_NextLevel;

    [SerializeField]
    [Tooltip("Label displaying numbers of exploration items")]
    Text m_ExplorationItemsCountLabel;

    [SerializeField]
    [Tooltip("Label displaying the level index")]
    Text m_LevelIndexLabel;

    [SerializeField]
    [Tooltip("Name of the level")]
    string m_LevelName;

    [SerializeField]
    [ReadOnly]
    int m_LevelIndexInspector;

    //===========================================================================================
    List<int> m_LevelIndices = new List<int>(5);

    //===========================================================================================
    public string LevelName {
        get {
            return m_LevelName;
        }
    }

    //===========================================================================================
    public int LevelIndex {
        get {
            // Returns -1 when no index has been assigned.
            return m_LevelIndices.Count > 0 ? m_LevelIndices[0] : -1;
        }
    }
    
    //===========================================================================================
    int CurrentLevelIndex {
        get {
            // Returns -1 when there is no TimelineManager instance.
            return TimelineManager.Instance != null ? TimelineManager.Instance.CurrentProgression.LevelIndex : -1;
        }
    }

    //===========================================================================================
    bool IsLocked {
        get {
            // Locked while progression is before this button's first level; a button at index 3
            // opens once the current index reaches 3.
            return CurrentLevelIndex < LevelIndex;
        }
    }

    //===========================================================================================
    public bool IsCurrentLevel {
        get {
            // True for any of the indices, so a button holding 0 and 1 stays current while level 1
            // plays.
            return m_LevelIndices.Contains(CurrentLevelIndex);
        }
    }

    //===========================================================================================
    void OnMouseUpAsButton() {
        if(!IsLocked) {
            StartMyLevel();
        }
    }

    //===========================================================================================
    void StartMyLevel() {
        var worldMap = GetComponentInParent<WorldMap>();
        if(worldMap != null) {
            worldMap.DisableBackButton();
        }
        TimelineManager.Instance.StartLevel(LevelIndex);
    }

    //===========================================================================================
    void OnEnable() {
        int levelIndex = LevelIndex;
        bool isCurrentLevel = IsCurrentLevel;

        m_LevelIndexInspector = levelIndex;
        bool isLocked = IsLocked;

        // Exactly one of marker, lock or number shows: a locked button shows the lock, an unlocked
        // current button shows the marker, and every other unlocked button shows its number.
        m_NextLevel.SetActive(!isLocked && isCurrentLevel);
        m_LockIcon.SetActive(isLocked);
        m_LevelIndexLabel.gameObject.SetActive(!isLocked && !isCurrentLevel);

        // Index is 1 based instead of 0 based
        int levelButtonIndexForWorld = transform.parent.GetComponentsInChildren<WorldMapLevelButton>().OrderBy(arg => arg.LevelIndex).ToList().IndexOf(this) + 1;
        m_LevelIndexLabel.text = levelButtonIndexForWorld.ToString();

        ExplorationItemManager.LevelItemsCollectionProgress levelItemsCollectionProgress = MonoSingleton<ExplorationItemManager>.Instance.GetItemsPerLevelGlobalIndex(levelIndex);
        m_ExplorationItemsCountLabel.text = levelItemsCollectionProgress.NumCollected.Total + "/" + levelItemsCollectionProgress.NumRequired.Total;
    }

    //===========================================================================================
    public void AddLevelIndex(int levelIndex) {
        if(!m_LevelIndices.Contains(levelIndex)) {
            m_LevelIndices.Add(levelIndex);
        }
    }
}
