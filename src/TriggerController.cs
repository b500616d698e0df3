/*
 * Fans each trigger entry out to callbacks added and removed at run time; each registered delegate
 * gets the entering collider's game object, in the order registered.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Calls its registered callbacks with the object that enters its trigger.
/// </summary>
public class TriggerController : MonoBehaviour
{
    public delegate void TriggerDelegate(GameObject sender);

    private TriggerDelegate m_TriggerDelegates;

    public void RegisterTriggerEvent(TriggerDelegate callback)
    {
        m_TriggerDelegates += callback;
    }

    public void UnregisterTriggerEvent(TriggerDelegate callback)
    {
        m_TriggerDelegates -= callback;
    }

    public bool IsRegisteredTriggerEvent(TriggerDelegate callback)
    {
        // Delegates match by target and method, so a new delegate for the same method and object
        // counts as registered.
        return m_TriggerDelegates != null && m_TriggerDelegates.GetInvocationList().Contains(callback);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (m_TriggerDelegates != null)
        {
            m_TriggerDelegates(other.gameObject);
        }
    }
}
