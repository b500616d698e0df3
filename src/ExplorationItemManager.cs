/*
 * A singleton that keeps per-world, per-level required counts of gems and memory fragments, set in
 * the inspector. It also keeps a collected list with the same shape, filled from the per-level
 * PlayerPrefs integer keys built by ExplorationItemData. The collected list is a snapshot taken in
 * Awake or by RebuildExplorationItemCollected; ExplorationItemData.SaveState increments the
 * PlayerPrefs counts without touching it. A global level index is mapped to a world and a relative
 * level by walking the worlds in list order. That mapping feeds per-level progress and per-world
 * skin progress. ResetSaveState deletes the stored keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manage exploration items and counts across the whole game.
/// </summary>
public class ExplorationItemManager : MonoSingleton<ExplorationItemManager>
{
    /// <summary>
    /// The number of items per level.
    /// </summary>
    [Serializable]
    public struct ItemsPerLevel
    {
        /// <summary>
        /// Gem count for one level: required or collected, depending on which list holds it.
        /// </summary>
        public int NumGems;
        public int NumMemories;
        /// <summary>
        /// Derived sum, for example 3 gems + 1 memory = 4.
        /// </summary>
        public int Total { get { return NumGems + NumMemories; } }
    }

    /// <summary>
    /// Pairs the required and collected counts of one level so callers can show progress such as
    /// 2/3.
    /// </summary>
    public struct LevelItemsCollectionProgress
    {
        public ItemsPerLevel NumRequired;
        public ItemsPerLevel NumCollected;
    }

    /// <summary>
    /// The index in NumItemsPerLevel is the level index relative to this world.
    /// </summary>
    [Serializable]
    public struct World
    {
        public ExplorationItemData.ExplorationItemWorldType WorldType;
        public  List<ItemsPerLevel> NumItemsPerLevel;
    }

    /// <summary>
    /// Returned with WorldType All when a global index is negative or beyond the configured levels.
    /// </summary>
    public struct WorldLevelIndexesPair
    {
        public ExplorationItemData.ExplorationItemWorldType WorldType;
        // Level index relative to the related world type.
        // E.g. For W4L6 it would be level 2, for W3L1 it would be level 0
        public int LevelIndexRelativeToWorld;
    }

    /// <summary>
    /// Skin progress for one world type, in gems, or in memories for the All type.
    /// </summary>
    public struct   SkinItemCollectProgress
    {
        public int  NumCollected;
        public int  NumRequired;
    }

    /// <summary>
    /// List order defines the global level order used by
    /// GetWorldLevelIndexesPairFromLevelGlobalIndex.
    /// </summary>
    [Tooltip("The number of exploration items of one type needed to unlock the skin of the same type.")]
    [SerializeField] private List<World>    m_ExplorationItemRequirements = new List<World>();
    /// <summary>
    /// Same worlds and level counts as the requirements, but holding the collected counts.
    /// </summary>
    private List<World>         m_ExplorationItemCollected = new List<World>();

    protected override void Awake()
    {
        base.Awake();
        // Fills the collected list once at startup from PlayerPrefs.
        RebuildExplorationItemCollected();
    }

    /// <summary>
    /// Rebuilds the collected list from scratch. Each world is copied from the requirements, and
    /// each level's counts are replaced with the values stored in PlayerPrefs.
    /// </summary>
    public   void   RebuildExplorationItemCollected()
    {
        m_ExplorationItemCollected.Clear();

        for (int worldIndex = 0; worldIndex < m_ExplorationItemRequirements.Count; ++worldIndex)
        {
            World currentWorld = m_ExplorationItemRequirements[worldIndex];
            // World is a struct, but its List is shared by reference, so a new list is needed;
            // writing into the original would overwrite the serialized requirements.
            currentWorld.NumItemsPerLevel = new List<ItemsPerLevel>(currentWorld.NumItemsPerLevel);

            for (int levelIndex = 0; levelIndex < currentWorld.NumItemsPerLevel.Count; ++levelIndex)
            {
                ItemsPerLevel collectedItemsPerLevel = currentWorld.NumItemsPerLevel[levelIndex];

                WorldLevelIndexesPair indexesPair = new WorldLevelIndexesPair();
                indexesPair.WorldType = currentWorld.WorldType;
                indexesPair.LevelIndexRelativeToWorld = levelIndex;

                // Both counts are read from the per-level keys that ExplorationItemData.SaveState
                // increments.
                collectedItemsPerLevel.NumGems = GetNumCollectedItem(indexesPair, ExplorationItemData.ExplorationItemDataType.GEM);
                collectedItemsPerLevel.NumMemories = GetNumCollectedItem(indexesPair, ExplorationItemData.ExplorationItemDataType.MEMORY_FRAGMENT);
                currentWorld.NumItemsPerLevel[levelIndex] = collectedItemsPerLevel;
            }

            m_ExplorationItemCollected.Add(currentWorld);
        }
    }

    /// <summary>
    /// A missing key reads as 0, so levels with no pickups report zero.
    /// </summary>
    private static int GetNumCollectedItem(WorldLevelIndexesPair indexesPair, ExplorationItemData.ExplorationItemDataType itemType)
    {
        string itemPlayerPref = ExplorationItemData.GetExplorationItemPlayerPrefsKeyForOneLevel(indexesPair, itemType);
        return PlayerPrefs.GetInt(itemPlayerPref, 0);
    }

    /// <summary>
    /// Gems are summed over the world's levels. The All type instead counts memory fragments across
    /// the whole save string.
    /// </summary>
    public   SkinItemCollectProgress GetSkinItemCollectProgress(ExplorationItemData.ExplorationItemWorldType worldType)
    {
        // If no world matches, this yields a default World whose NumItemsPerLevel is null.
        World world = m_ExplorationItemRequirements.FirstOrDefault(arg => { return arg.WorldType == worldType; });
        int skinNumRequired = 0;
        int skinNumCollected = 0;

        // The All entry's first level holds the number of memories required for the memory skin.
        if (worldType == ExplorationItemData.ExplorationItemWorldType.All)
        {
            // Other type, which is the memory ones parsed from playerprefts
            skinNumCollected = ExplorationItemData.GetSavedMemoriesCount();
            // An empty level list gives a zeroed ItemsPerLevel, so the requirement reads as 0.
            skinNumRequired = world.NumItemsPerLevel.FirstOrDefault().NumMemories;
        }
        else
        {
            // Gems are easily stored since organized in world/level already
            skinNumCollected = m_ExplorationItemCollected.First(arg => { return arg.WorldType == worldType; })
                                                            .NumItemsPerLevel.Sum(arg => { return arg.NumGems; });
            // For example, levels needing 3, 2 and 4 gems give a requirement of 9.
            skinNumRequired = world.NumItemsPerLevel.Sum(arg => { return arg.NumGems; });
        }

        return new SkinItemCollectProgress()
        {
            NumCollected = skinNumCollected,
            NumRequired = skinNumRequired,
        };
    }

    /// <summary>
    /// Walks the worlds and accumulates level counts. With worlds of 5 and 8 levels, global index 7
    /// fails 0+5&gt;7, then passes 5+8&gt;7, giving the second world and level 7-5=2.
    /// </summary>
    public WorldLevelIndexesPair GetWorldLevelIndexesPairFromLevelGlobalIndex(int levelGlobalIndex)
    {
        WorldLevelIndexesPair indexesPair = new WorldLevelIndexesPair();
        // This is the fallback when the index is negative or past the last configured level.
        indexesPair.WorldType = ExplorationItemData.ExplorationItemWorldType.All;

        if (levelGlobalIndex < 0)
        {
            return indexesPair;
        }

        int totalLevelCount = 0;

        for (int worldIndex = 0; worldIndex < m_ExplorationItemRequirements.Count; ++worldIndex)
        {
            int numLevelsInWorld = m_ExplorationItemRequirements[worldIndex].NumItemsPerLevel.Count;

            // A strict greater-than makes the index zero-based: with 5 levels, index 5 falls into
            // the next world.
            if (totalLevelCount + numLevelsInWorld > levelGlobalIndex)
            {
                indexesPair.WorldType = m_ExplorationItemRequirements[worldIndex].WorldType;
                indexesPair.LevelIndexRelativeToWorld = levelGlobalIndex - totalLevelCount;
                break;
            }

            totalLevelCount += numLevelsInWorld;
        }

        return indexesPair;
    }

    /// <summary>
    /// Requires an entry for the resolved world type in both lists and a level within its range,
    /// since First and the list indexer throw otherwise.
    /// </summary>
    public LevelItemsCollectionProgress GetItemsPerLevelGlobalIndex(int levelGlobalIndex)
    {
        WorldLevelIndexesPair worldLevelIndexesPair = GetWorldLevelIndexesPairFromLevelGlobalIndex(levelGlobalIndex);

        return new LevelItemsCollectionProgress()
        {
            NumRequired = m_ExplorationItemRequirements.First(arg => { return arg.WorldType == worldLevelIndexesPair.WorldType; })
                                    .NumItemsPerLevel[worldLevelIndexesPair.LevelIndexRelativeToWorld],
            NumCollected = m_ExplorationItemCollected.First(arg => { return arg.WorldType == worldLevelIndexesPair.WorldType; })
                                    .NumItemsPerLevel[worldLevelIndexesPair.LevelIndexRelativeToWorld]
        };
    }

    /// <summary>
    /// Deletes the joined save string and every per-level count key for the worlds in the collected
    /// list. The in-memory collected counts stay as they were until RebuildExplorationItemCollected
    /// runs.
    /// </summary>
    public void ResetSaveState()
    {
        PlayerPrefs.DeleteKey(ExplorationItemData.EXPLO_ITEM_SAVE_KEY);

        foreach (World world in m_ExplorationItemCollected)
        {
            for (int levelIndex = 0; levelIndex < world.NumItemsPerLevel.Count; ++levelIndex)
            {
                WorldLevelIndexesPair indexesPair = new WorldLevelIndexesPair();
                indexesPair.WorldType = world.WorldType;
                indexesPair.LevelIndexRelativeToWorld = levelIndex;

                this.DeleteExplorationItemPlayerPrefs(indexesPair, ExplorationItemData.ExplorationItemDataType.GEM);
                this.DeleteExplorationItemPlayerPrefs(indexesPair, ExplorationItemData.ExplorationItemDataType.MEMORY_FRAGMENT);
            }
        }

        // Writes the deletions to disk at once.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Uses the same key format as SaveState, so exactly the counters it incremented are removed.
    /// </summary>
    private void DeleteExplorationItemPlayerPrefs(WorldLevelIndexesPair indexesPair, ExplorationItemData.ExplorationItemDataType itemType)
    {
        string itemPlayerPref = ExplorationItemData.GetExplorationItemPlayerPrefsKeyForOneLevel(indexesPair, itemType);
        PlayerPrefs.DeleteKey(itemPlayerPref);
    }
}
