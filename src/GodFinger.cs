/*
 * A physics-driven pointer collider. While the primary mouse button is held, a raycast against the
 * environment layers fixes a depth once per press. The Rigidbody is then steered toward the tap
 * point at that depth. On release it is steered back to the camera position. Velocities are capped
 * at m_MaxGodFingerSpeed.
 */
using UnityEngine;

/// <summary>
/// Character controller used by the player
/// </summary>
[RequireComponent(typeof(CapsuleCollider), typeof(Rigidbody))]
public class GodFinger : MonoBehaviour
{
    private Camera MainCamera { get { return Camera.main; } }
    private Vector3 Origin { get { return Camera.main.transform.position; } }
    /// <summary>
    /// Fetched on every access; RequireComponent guarantees it exists.
    /// </summary>
    private Rigidbody Rigidbody { get { return GetComponent<Rigidbody>(); } }

    // Environment Interactions
    [Header("Environment Interactions")]
    [SerializeField] [Tooltip("The layer (or layers), used to check if we are interacting with the environment.")] private LayerMask m_EnvironmentRaycastLayer = 0;

    // GodFinger Parameters
    [Header("GodFinger Parameters")]
    [SerializeField] [Tooltip("Max speed of the GodFinger in meter per second.")] private float m_MaxGodFingerSpeed = 10.0f;

    /// <summary>
    /// Zero means no depth is locked yet, which makes the next held frame raycast again.
    /// </summary>
    private float m_HitDistance = 0f; // Distance between the Camera and the position the Collider tries to target.

    private void Awake()
    {
        // Rotation is frozen and gravity is off, so the body moves only through the velocity set
        // here.
        Rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        Rigidbody.useGravity = false;
        transform.position = Origin;
    }

    void FixedUpdate()
    {
        InputManager inputManager = InputManager.Instance;

        if (UnityEngine.Input.GetMouseButton(0))
        {
            Vector3 tapPosition = inputManager.GetTapPosition();
            RaycastHit hit;
            // The raycast runs only until a depth is locked. Then the finger keeps that depth for
            // the rest of the press.
            if (m_HitDistance == 0f && Physics.Raycast(MainCamera.ScreenPointToRay(tapPosition), out hit, Mathf.Infinity, m_EnvironmentRaycastLayer))
            {
                m_HitDistance = hit.distance;
                // Each press starts from the camera position, so the finger travels out from the
                // viewpoint.
                transform.position = Origin;
            }
            if (m_HitDistance != 0f)
            {
                // For ScreenToWorldPoint, z is the distance from the camera, which puts the target
                // on the hit's depth plane.
                tapPosition.z = m_HitDistance;
                Rigidbody.velocity = this.ComputeVelocityFromMove(MainCamera.ScreenToWorldPoint(tapPosition) - transform.position);
            }
        }
        else
        {
            m_HitDistance = 0f;
            // Moves back toward the camera when not pressing.
            Rigidbody.velocity = this.ComputeVelocityFromMove(Origin - transform.position);
        }
    }

    /// <summary>
    /// Turns an offset into the velocity that covers it in one physics step. For example, 0.5 m /
    /// 0.02 s = 25 m/s, which is scaled down to 10 m/s.
    /// </summary>
    private Vector3 ComputeVelocityFromMove(Vector3 deltaMove)
    {
        Vector3 targetVelocity = deltaMove / Time.fixedDeltaTime;
        float targetSpeed = targetVelocity.magnitude;

        if (targetSpeed > m_MaxGodFingerSpeed)
        {
            targetVelocity *= m_MaxGodFingerSpeed / targetSpeed;
        }

        return targetVelocity;
    }
}
