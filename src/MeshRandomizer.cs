/*
 * Declares only serialized settings: a candidate mesh list, per-world tile prefabs, and flags for
 * whether to randomize and whether to also randomize rotation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use this on an Entity which has a MeshFilter component.
/// </summary>
public class MeshRandomizer : MonoBehaviour
{
    [Tooltip("If true, it will check the current world this prefab is used, and use the corresponding tile prefab.")]
    [SerializeField] private bool   m_GetMeshListFromPrefab = false;
    [Tooltip("If true the rotation of the mesh will be also randomized (multiple of 90° around Y axis).")]
    [SerializeField] private bool m_RandomizeRotation = true;
    /// <summary>
    /// This flag has no tooltip and defaults to true.
    /// </summary>
    [SerializeField] private bool m_NeedToRandomize = true;
    [Tooltip("The list of Meshes that you want to use to randomize the MeshFilter.")]
    [SerializeField] private List<Mesh> m_MeshList = new List<Mesh>();
    [Tooltip("The list tile prefab to use for each world.")]
    [SerializeField] private List<GameObject> m_TilePrefabToUsePerWorld = new List<GameObject>();
}
