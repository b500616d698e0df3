using UnityEngine;

/// <summary>
/// Connects its entity to the navigation grid: when the level loads, the entity is put on the UP face of
/// the cube under it.
/// </summary>
public class NavigationCubeConnector : MonoBehaviour, LevelController.ILevelEntity
{
    [Tooltip("What this entity makes of the face it stands on for the others' path links: NONE (free), NOT_REACHABLE (an obstacle) or FIRE.")]
    [SerializeField] private NavigationCube.PathLinksSearchMask m_FaceBlocking = NavigationCube.PathLinksSearchMask.NOT_REACHABLE;

    private bool m_WillResetMyTransformDuringLoading = false;

    /// <summary>
    /// Set by an entity that restores its own transform, so the connector leaves it as it is.
    /// </summary>
    public bool WillResetMyTransformDuringLoading
    {
        set { m_WillResetMyTransformDuringLoading = value; }
    }

    public NavigationCube.PathLinksSearchMask FaceBlocking
    {
        get { return m_FaceBlocking; }
    }

    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        LevelController.StateData stateData = new LevelController.StateData();
        stateData.RecordTransformData("transform", transform);

        return stateData;
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        if (!m_WillResetMyTransformDuringLoading)
        {
            stateData.ApplyToNativeTransform("transform", transform);
        }

        // A quarter cube below the entity lies inside the cube it stands on, or the cube it is centred in.
        Vector3 gridPosition = NavigationCube.ConvertWorldPositionToGridCoord(transform.position + Vector3.down * (GlobalParameters.CubeHalfHeight * 0.5f));
        NavigationCube.MoveEntityToFace(gameObject, new NavigationCube.Face(NavigationCube.GetCubeByGridPosition(gridPosition), NavigationCube.Direction.UP));
    }
}
