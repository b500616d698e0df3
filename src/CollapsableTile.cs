using UnityEngine;

/// <summary>
/// Marks a tile that collapses under whoever walks on it.
/// </summary>
public class CollapsableTile : MonoBehaviour
{
}
