/*
 * Declares an empty component that adds no fields and no per-frame behaviour.
 */
using UnityEngine;

public class CameraOutlinePostProcess : MonoBehaviour
{
}
