using UnityEngine;

/// <summary>
/// The in-game canvas: named elements to show or hide, the UI 3D camera, the cinematic speech
/// box, and the mappings between world space, the canvas's world space and the viewport. The
/// canvas's rect spans the viewport from 0 to 1; the viewport depth is kept as the canvas-local z,
/// so each mapping has its inverse.
/// </summary>
public class HUD : MonoSingleton<HUD>
{
    [SerializeField, Tooltip("Camera drawing the UI_3D layer over the HUD.")]
    private Camera m_UI3DCamera = null;
    [SerializeField, Tooltip("The speech box of the cinematic speech sequences.")]
    private CinematicSpeechbox m_CinematicSpeechbox = null;

    public Camera UI3DCamera { get { return m_UI3DCamera; } }
    public CinematicSpeechbox CinematicSpeechbox { get { return m_CinematicSpeechbox; } }

    /// <summary>
    /// The first descendant with that name, inactive ones included.
    /// </summary>
    public GameObject GetHUDElement(string elementName)
    {
        foreach (Transform element in GetComponentsInChildren<Transform>(true))
        {
            if (element.name == elementName)
            {
                return element.gameObject;
            }
        }
        return null;
    }

    public void Show(string elementName)
    {
        GetHUDElement(elementName).SetActive(true);
    }

    public void Hide(string elementName)
    {
        GetHUDElement(elementName).SetActive(false);
    }

    /// <summary>
    /// The icon goes under the useIconCanvas element, so hiding that element hides every icon.
    /// </summary>
    public void Attach3DLocalizedIconToHUD(GameObject icon)
    {
        icon.transform.SetParent(GetHUDElement("useIconCanvas").transform, false);
    }

    public Vector3 WorldPositionToUIViewport(Vector3 worldPosition)
    {
        return Camera.main.WorldToViewportPoint(worldPosition);
    }

    public Vector3 WorldPositionToUIWorld(Vector3 worldPosition)
    {
        Vector3 viewport = WorldPositionToUIViewport(worldPosition);
        Rect rect = GetComponent<RectTransform>().rect;
        return transform.TransformPoint(new Vector3(rect.xMin + viewport.x * (rect.xMax - rect.xMin), rect.yMin + viewport.y * (rect.yMax - rect.yMin), viewport.z));
    }

    public Vector3 UIWorldToUIViewport(Vector3 uiWorldPosition)
    {
        Vector3 local = transform.InverseTransformPoint(uiWorldPosition);
        Rect rect = GetComponent<RectTransform>().rect;
        return new Vector3((local.x - rect.xMin) / (rect.xMax - rect.xMin), (local.y - rect.yMin) / (rect.yMax - rect.yMin), local.z);
    }

    public Vector3 UIWorldToWorldPosition(Vector3 uiWorldPosition)
    {
        return Camera.main.ViewportToWorldPoint(UIWorldToUIViewport(uiWorldPosition));
    }
}
