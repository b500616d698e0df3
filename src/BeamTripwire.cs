using UnityEngine;

/// <summary>
/// Marks a tripwire beam lying across a face.
/// </summary>
public class BeamTripwire : MonoBehaviour
{
}
