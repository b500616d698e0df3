using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per level scene. When the level loads it saves the state of every level entity of its
/// scene and loads it back, which is what registers the entities' turn callbacks; a section
/// restart loads the saved states again.
/// </summary>
public class LevelController : MonoSingleton<LevelController>
{
    public interface ILevelEntity
    {
        StateData SaveStateData(bool isFirstSaveSinceSectionChange);
        void LoadStateData(StateData stateData, bool isCurrentSection);
    }

    /// <summary>
    /// An entity's saved values by key. A transform is kept as its parent, local position and rotation,
    /// so a parent moved meanwhile does not shift it, and an entity carried by a cube goes back under its own parent.
    /// </summary>
    public class StateData : Dictionary<string, object>
    {
        public void RecordTransformData(string key, Transform t)
        {
            this[key] = (t.parent, t.localPosition, t.localRotation);
        }

        public void ApplyToNativeTransform(string key, Transform t)
        {
            (Transform parent, Vector3 position, Quaternion rotation) = ((Transform, Vector3, Quaternion))this[key];
            if (t.parent != parent)
            {
                t.SetParent(parent, false);
            }
            t.localPosition = position;
            t.localRotation = rotation;
        }
    }

    public bool IsRestarting { get { return m_IsRestarting; } }
    public int CurrentSectionIndex { get { return m_CurrentSectionIndex; } }

    [SerializeField, Tooltip("Index of the section the level starts in.")]
    private int m_CurrentSectionIndex = 0;

    private bool m_IsRestarting = false;
    private List<ILevelEntity> m_Entities = new List<ILevelEntity>();
    private List<StateData> m_SavedStates = new List<StateData>();

    private void Start()
    {
        // The runtime tables are cleared before any state loads, since loading fills them again.
        EventManager.Instance.Reinit();
        UseIconButton.ResetRuntime();
        if (WaterEffectManager.Instance != null)
        {
            WaterEffectManager.Instance.ResetRuntime();
        }

        // Inactive objects are included, so an entity switched off at load still gets its state.
        foreach (GameObject root in gameObject.scene.GetRootGameObjects())
        {
            m_Entities.AddRange(root.GetComponentsInChildren<ILevelEntity>(true));
        }

        foreach (ILevelEntity entity in m_Entities)
        {
            m_SavedStates.Add(entity.SaveStateData(true));
        }

        LoadStateData();
    }

    /// <summary>
    /// Stops the running turn and puts every entity back in the state saved when the level loaded.
    /// </summary>
    public void RestartSection()
    {
        TurnManager.Instance.StopTurn();
        m_IsRestarting = true;
        LoadStateData();
        m_IsRestarting = false;
    }

    private void LoadStateData()
    {
        bool[] isCurrentSection = new bool[m_Entities.Count];

        for (int i = 0; i < m_Entities.Count; ++i)
        {
            // An entity outside any section belongs to every section.
            Section[] sections = ((Component)m_Entities[i]).GetComponentsInParent<Section>(true);
            isCurrentSection[i] = sections.Length == 0 || sections[0].Index == m_CurrentSectionIndex;
            m_Entities[i].LoadStateData(m_SavedStates[i], isCurrentSection[i]);
        }

        // Sent once every state is loaded, once per object.
        HashSet<GameObject> notifiedObjects = new HashSet<GameObject>();
        for (int i = 0; i < m_Entities.Count; ++i)
        {
            Component entity = (Component)m_Entities[i];
            if (notifiedObjects.Add(entity.gameObject))
            {
                entity.SendMessage("OnLevelEntitiesStateDataLoaded", isCurrentSection[i], SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
