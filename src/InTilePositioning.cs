using UnityEngine;

/// <summary>
/// Sits on a cube and tells where entities stand on it.
/// </summary>
public class InTilePositioning : MonoBehaviour
{
    /// <summary>
    /// The centre of the cube's top face, where every entity stands.
    /// </summary>
    public Vector3 GetMoveArrivalPosition(GameObject entity)
    {
        return transform.position + new Vector3(0.0f, GlobalParameters.CubeHalfHeight, 0.0f);
    }
}
