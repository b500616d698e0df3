using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CarouselItem))]
public class OutfitsCarouselItem : MonoBehaviour {

	/// <summary>
	/// Equipped icon to be shown when this item is equipped
	/// </summary>
	[SerializeField, Tooltip("Equipped icon to be shown when this item is equipped")]
    private GameObject m_EquippedIcon;

	/// <summary>
	/// Turn on or off the model's idle animation according to selection states
	/// </summary>
	/// <param name="isSelected"></param>
	void OnCarouselItemSelectionChanged(bool isSelected) {
		// Animate model
		GetComponentInChildren<Animator> ().enabled = isSelected;
	}

	/// <summary>
	/// Method to be called when its carousel item's data changes.
	/// </summary>
	void OnCarouselItemDataValueChanged(CarouselItem.ItemData itemData) {
        // Set the colors
        foreach (var renderer in GetComponentsInChildren<SkinnedMeshRenderer>())
        {
            // Locked models are drawn solid black without rim light, so they show only as a
            // silhouette.
            var color = itemData.IsLocked ? Color.black : Color.white;
            // Renderer.material gives a per-renderer material instance, so other items that share
            // the source material keep their color.
            renderer.material.SetColor("_Color", color);

            if (itemData.IsLocked)
            {
                renderer.material.DisableKeyword("RIM_LIGHT");
            }
            else
            {
                renderer.material.EnableKeyword("RIM_LIGHT");
            }
        } 
    }

    /// <summary>
    /// Is this item equipped? This is used to update visuals.
    /// </summary>
    /// <value><c>true</c> if is equipped; otherwise, <c>false</c>.</value>
    public bool IsEquipped {
		// The icon's own active flag is the stored state; there is no other field.
		get{ return m_EquippedIcon.activeSelf; }
		set{ m_EquippedIcon.SetActive (value); }
	}
}
