/*
 * Turns the object around its local axes each frame at a fixed rate per axis.
 */
using UnityEngine;

/// <summary>
/// Spins its object while enabled.
/// </summary>
public class RotateObjectOverTime : MonoBehaviour
{
    [Tooltip("Rotation speed around each axis, in degrees per second.")]
    [SerializeField] private Vector3 m_DegreesPerSecond = new Vector3(0f, 45f, 0f);

    private void Update()
    {
        // Scaling by frame time keeps degrees per second steady at any frame rate.
        transform.Rotate(m_DegreesPerSecond * Time.deltaTime);
    }
}
