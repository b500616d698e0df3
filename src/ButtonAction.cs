using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Names the method of its target that the icon's button calls when clicked.
/// </summary>
public class ButtonAction : MonoBehaviour
{
    [Tooltip("Name of the method called on the target when the button is clicked, e.g. OnClickUse, OnClickHack, OnClickBigJump, OnClickHover or OnClickDummy.")]
    [SerializeField] private string m_MethodName = "OnClickUse";

    public UnityAction GetMethodToCallOnObject(MonoBehaviour target)
    {
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m_MethodName);
    }
}
