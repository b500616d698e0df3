/*
 * Each frame, shifts this object by the main camera's movement since the previous frame, opposite
 * in sign and scaled by the multiplier. Motion along the camera's view axis is ignored.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    [SerializeField]
    private float m_MovementMultiplier = 1.0f;

    private Vector3 m_LastPosition = Vector3.zero;

    private Camera MainCamera
    {
        get { return Camera.main; }
    }


    private void Start()
    {
        m_LastPosition = MainCamera.transform.position;
    }

    private void Update()
    {
        Transform cameraTransform = MainCamera.transform;
        Vector3 newCameraPosition = cameraTransform.position;


        // For example, a camera moving 1 along +x while looking along +z moves the object -1 along
        // x at multiplier 1.
        Vector3 cameraDelta = m_LastPosition - newCameraPosition;
        Vector3 cameraMovementOverPlane = cameraDelta - Vector3.Project(cameraDelta, cameraTransform.forward);
        transform.position += cameraMovementOverPlane * m_MovementMultiplier;


        m_LastPosition = newCameraPosition;
    }
}
