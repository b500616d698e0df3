using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the pointer into taps: a tap is a press then a release. While no caller holds the
/// gameplay lock, a tap is raycast from the main camera and the tapped object is told.
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    [SerializeField, Tooltip("The layers a tap can hit; by default all but Ignore Raycast (layer 2).")]
    private LayerMask m_TapRaycastLayers = ~(1 << 2);

    public bool IsGameplayInputLocked { get { return m_LockOwners.Count > 0; } }

    private HashSet<object> m_LockOwners = new HashSet<object>();
    private bool m_IsPressed = false;

    /// <summary>
    /// Each caller holds its own lock, so input stays locked until every owner has released it.
    /// </summary>
    public void SetGameplayInputLockByCaller(object caller, bool isLocked)
    {
        if (isLocked)
        {
            m_LockOwners.Add(caller);
        }
        else
        {
            m_LockOwners.Remove(caller);
        }
    }

    /// <summary>
    /// True on the frame of the release only, whether gameplay input is locked or not.
    /// </summary>
    public bool IsTapped()
    {
        return m_IsPressed && Input.GetMouseButtonUp(0);
    }

    public Vector3 GetTapPosition()
    {
        return Input.mousePosition;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_IsPressed = true;
        }

        RaycastHit hit;
        if (IsTapped() && !IsGameplayInputLocked
            && Physics.Raycast(Camera.main.ScreenPointToRay(GetTapPosition()), out hit, Mathf.Infinity, m_TapRaycastLayers))
        {
            // The interactable may sit on a parent of the collider that was hit.
            ITapInteractable tapInteractable = hit.collider.GetComponentInParent<ITapInteractable>();
            if (tapInteractable != null)
            {
                tapInteractable.OnTap();
            }
        }
    }

    private void LateUpdate()
    {
        // Cleared after the frame's scripts and coroutines had the chance to read the tap.
        if (Input.GetMouseButtonUp(0))
        {
            m_IsPressed = false;
        }
    }
}
