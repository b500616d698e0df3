/*
 * Turns the OUTLINE_ON shader keyword on or off on the material of each renderer on this object
 * and its children, using per-renderer material instances.
 */
using UnityEngine;

public class OutlineEffect : MonoBehaviour
{
    public void Outline()
    {
        foreach (Renderer outlinedRenderer in GetComponentsInChildren<Renderer>())
        {
            outlinedRenderer.material.EnableKeyword("OUTLINE_ON");
        }
    }

    public void UnOutline()
    {
        foreach (Renderer outlinedRenderer in GetComponentsInChildren<Renderer>())
        {
            outlinedRenderer.material.DisableKeyword("OUTLINE_ON");
        }
    }
}
