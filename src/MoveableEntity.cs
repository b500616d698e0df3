using UnityEngine;

/// <summary>
/// Marks an entity that can be moved, so a moving platform waits for it while it moves.
/// </summary>
public class MoveableEntity : MonoBehaviour
{
}
