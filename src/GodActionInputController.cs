using UnityEngine;

/// <summary>
/// Base of the objects the player reaches with god actions. Their collider is made a trigger, so
/// the god finger passes through them while taps still hit them.
/// </summary>
public class GodActionInputController : MonoBehaviour
{
    protected virtual void Awake()
    {
        Collider coll = GetComponent<Collider>();

        if (coll != null)
        {
            coll.isTrigger = true;
        }
    }
}
