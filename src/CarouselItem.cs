using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component for each child item of the carousel
/// </summary>
public class CarouselItem : MonoBehaviour {

    /// <summary>
    /// The container of the 3D representation of the item
    /// </summary>
    [SerializeField, Tooltip("The container of the 3D representation of the item")]
    private Transform m_ItemRepresentationContainer;

    /// <summary>
    /// The container of the 3D representation of the item
    /// </summary>
    public Transform ItemRepresentationContainer
    {
        get
        {
            return m_ItemRepresentationContainer;
        }
    }

	/// <summary>
	/// Hightlight to be activated when the item is selected
	/// </summary>
	[SerializeField, Tooltip("Hightlight to be activated when the item is selected")]
	GameObject m_SelectedHighlight;

    /// <summary>
    /// Locked icon to be shown when this item is unavailable
    /// </summary>
    [SerializeField, Tooltip("Locked icon to be shown when this item is unavailable")]
    private GameObject m_LockedIcon;

    /// <summary>
    /// Locked icon to be shown when this item is unavailable
    /// </summary>
    public GameObject LockedIcon
    {
        get { return m_LockedIcon; }
    }

    /// <summary>
    /// Click duration in seconds to trigger a click
    /// </summary>
    [SerializeField, Tooltip("Click duration in seconds to trigger a click")]
    float m_ClickSensibility = 0.5f;

	/// <summary>
	/// Sets the item selection.
	/// </summary>
	public bool IsSelected {
		set {
			m_IsSelected = value;
			var animation = m_SelectedHighlight.GetComponent<Animation> ();
			animation.Play (value ? "Show" : "Hide");
			// Sibling components such as MemoriesCarouselItem and OutfitsCarouselItem react to
			// this message; none is required.
			SendMessage ("OnCarouselItemSelectionChanged", value, SendMessageOptions.DontRequireReceiver);
		}
		get{ return m_IsSelected; }
	}

	/// <summary>
	/// Gets or sets the state data of the item
	/// The data is not for save purposes, but to identify the item and for display purposes
	/// </summary>
    public ItemData ItemDataValue {
		get {
			return m_ItemData;
		}
		set {
            m_ItemData = value;
            // The representation is moved under this item's container while keeping its local
            // transform, so each item owns its own instance.
            value.WorldRepresentation.transform.SetParent(m_ItemRepresentationContainer, false);
            // Every object under the container, the new representation included, goes to the
            // "UI_3D" layer so it is drawn by whatever renders that layer.
            foreach (Transform trans in m_ItemRepresentationContainer.GetComponentsInChildren<Transform>()) trans.gameObject.layer = LayerMask.NameToLayer("UI_3D");
			if (m_LockedIcon != null)
				m_LockedIcon.SetActive (value.IsLocked);
            // This is sent after the locked icon is set, so receivers see the item state already
            // updated.
            SendMessage("OnCarouselItemDataValueChanged", value, SendMessageOptions.DontRequireReceiver);
        }
	}

	/// <summary>
	/// Occurs when on click.
	/// </summary>
	public event System.Action<CarouselItem> OnClick;

	public struct ItemData {
		public GameObject WorldRepresentation;
		public string Title;
		public string Description;
		public bool IsLocked;
	}

	public void OnMouseDown() {
		m_MouseDownTime = Time.time;
	}

	public void OnMouseUpAsButton () {
		// A click counts only while the list is at rest and the press lasted longer than
		// m_ClickSensibility, so a quick tap at the end of a drag does not count.
		if (GetComponentInParent<ScrollRect>().velocity.magnitude == 0
			&& Time.time - m_MouseDownTime > m_ClickSensibility
			&& OnClick != null)
			OnClick (this);
	}

	bool m_IsSelected;
	float m_MouseDownTime;
	ItemData m_ItemData; 
}
