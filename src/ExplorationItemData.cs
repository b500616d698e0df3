using System.Linq;
using UnityEngine;

/// <summary>
/// Class handling data regarding exploration items.
/// </summary>
[CreateAssetMenu(menuName = "Little Buddha/Exploration/Exploration Item Data")]
public class ExplorationItemData : ScriptableObject
{
    /// <summary>
    /// Type of exploration items this class represents.
    /// </summary>
    public enum ExplorationItemDataType
    {
        GEM,
        MEMORY_FRAGMENT
    };

    public enum ExplorationItemWorldType
    {
        /// <summary>
        /// The numeric values follow declaration order; the names are written into save keys, so
        /// renaming a member makes old saves unreadable.
        /// </summary>
        W1_W2 = 0,
        W3 = 1,
        W4 = 2,
        W5 = 3,
        W6 = 4,
        W7 = 5,
        W8 = 6,
        All
    };

    // The item name that will be displayed when collected.
    public string ItemName                                       { get { return (string)m_ItemName; } }
    // The item description, describing it a little further.
    public string Description                                    { get { return (string)m_Description; } }
    // The item model (can be null).
    public GameObject ExplorationItemRepresentation              { get { return m_ExplorationItemRepresentation; } }
    // The type of item
    public ExplorationItemDataType Type                          { get { return m_Type; } }
    /// <summary>
    /// Debug switch: when set, every item reports as already collected.
    /// </summary>
    public static bool  ShouldUnlockAllExplorationItems          { get { return s_ShouldUnlockAllExplorationItems; } set { s_ShouldUnlockAllExplorationItems = value; } }

    // SaveSystem
    public const string EXPLO_ITEM_SAVE_KEY = "ExplorationItemsSaveState";

    private static bool s_ShouldUnlockAllExplorationItems = false;

    // Store the state of the item
    public string GetSaveStateKey(ExplorationItem itemInstance = null)
    {
        // Gives "<World>_<LevelInWorld>_<Type>", for example "W3_2_GEM"; the world comes from the
        // level currently loaded.
        string baseWorldString = ExplorationItemData.GetExplorationItemPlayerPrefsKeyForOneLevel(this.WorldLevelIndexesPair, m_Type);
        int    id = 0;
        string identifier = string.Empty;

        // We try to get a unique id for the item, because this class will handle the item of all levels.
        // For this we need the level/section index, and then a name (which we expect to be unique in said section).
        if (itemInstance != null)
        {
            if (itemInstance.OriginalSection < 0)
            {
                // We did not release, or the editor did not set the 'original section' value on loading level so we get the first parent section
                id = itemInstance.GetComponentsInParent<Section>(true)[0].Index;
            }
            else
            {
                // Original section set on previous game release
                id = itemInstance.OriginalSection;
            }

            // The object name must be unique within its section, or two items would share one save
            // entry.
            identifier = itemInstance.name;
        }

        // Full key "<world>_<level>_<type>_<section>_<asset name>_<object name>", for example
        // "W3_2_GEM_4_Ruby_Ruby (1)".
        return string.Format("{0}_{1}_{2}_{3}", baseWorldString, id, name, identifier);
    }

    public static string GetExplorationItemPlayerPrefsKeyForOneLevel(ExplorationItemManager.WorldLevelIndexesPair indexesPair, ExplorationItemDataType itemType)
    {
        return string.Format("{0}_{1}_{2}", indexesPair.WorldType, indexesPair.LevelIndexRelativeToWorld, itemType);
    }

    private ExplorationItemManager.WorldLevelIndexesPair WorldLevelIndexesPair
    {
        get
        {
            int levelGlobalIndex = TimelineManager.Instance.CurrentLevelIndex;
            return ExplorationItemManager.Instance.GetWorldLevelIndexesPairFromLevelGlobalIndex(levelGlobalIndex);
        }
    }

    // Save the state using playerprefs
    public void SaveState(ExplorationItem itemInstance)
    {
        // Returns early when already saved, so the per-level counter below never counts the same
        // item twice.
        if (GetSaveState(itemInstance))
        {
            return;
        }

        string playerPref = PlayerPrefs.GetString(EXPLO_ITEM_SAVE_KEY, string.Empty);

        // Entries are joined with ';', so names containing ';' would split one entry into two.
        if (playerPref != string.Empty)
        {
            playerPref += ";";
        }

        playerPref += GetSaveStateKey(itemInstance);
        PlayerPrefs.SetString(EXPLO_ITEM_SAVE_KEY, playerPref);

        string itemPlayerPref = GetExplorationItemPlayerPrefsKeyForOneLevel(this.WorldLevelIndexesPair, m_Type);
        int currentValue = PlayerPrefs.GetInt(itemPlayerPref);
        // A missing key reads as 0, so the first pickup stores 1.
        PlayerPrefs.SetInt(itemPlayerPref, currentValue + 1);

        PlayerPrefs.Save();
    }

    // Get the state using player prefs
    public bool GetSaveState(ExplorationItem itemInstance = null)
    {
        if (s_ShouldUnlockAllExplorationItems)
        {
            return true;
        }

        string[] allItems = GetAllExplorationItemSaveState();
        // Get the key associated to the data parameter, and then check if any item is currently unlocked
        string saveState = GetSaveStateKey(itemInstance);
        return allItems.Any(arg =>
        {
            // Gems match the exact key; memory fragments match any entry containing "_" plus the
            // asset name, so one save covers every instance in every level.
            return m_Type == ExplorationItemDataType.GEM ? arg == saveState : arg.Contains("_" + name);
        });
    }

    private static string[] GetAllExplorationItemSaveState()
    {
        string allItems = PlayerPrefs.GetString(ExplorationItemData.EXPLO_ITEM_SAVE_KEY, string.Empty);
        // An empty save splits to a single empty entry, which matches nothing.
        return allItems.Split(new char[] { ';' });
    }

    public static int GetSavedMemoriesCount()
    {
        // Counts saved memory entries by the "_MEMORY_FRAGMENT_" tag in their keys, across all
        // worlds.
        string memoryTypeTag = string.Format("_{0}_", ExplorationItemDataType.MEMORY_FRAGMENT);
        var allMemoryItems = GetAllExplorationItemSaveState().Where(arg =>
        {
            return arg.Contains(memoryTypeTag);
        });

        return allMemoryItems.Count();
    }

    [SerializeField] private GameObject m_ExplorationItemRepresentation;
    [SerializeField] private ExplorationItemDataType m_Type;
    [SerializeField] private LocalizedString m_ItemName = new LocalizedString();
    [SerializeField] private LocalizedString m_Description = new LocalizedString();
}
