using UnityEngine;

[RequireComponent(typeof(CarouselItem))]
public class MemoriesCarouselItem : MonoBehaviour {

    /// <summary>
    /// Method to be called when its carousel item is selected or deselected.
    /// If this item's memory representation is rotating, rotates it.
    /// </summary>
    /// <param name="isSelected">If set to <c>true</c> is selected.</param>
    void OnCarouselItemSelectionChanged(bool isSelected)
    {
        // Items without a rotator are left alone; on deselect the rotator stops and the rotation
        // goes back to zero.
        var rotator = GetComponentInChildren<RotateObjectOverTime>();
        if (rotator == null)
            return;
        
        rotator.enabled = isSelected;
        if (!isSelected)
            rotator.transform.eulerAngles = Vector3.zero;   // Put back at 0 rot when deselected
    }

    /// <summary>
    /// Method to be called when its carousel item's data changes.
    /// </summary>
    void OnCarouselItemDataValueChanged(CarouselItem.ItemData itemData) {
        // Show or hide locked memories
        GetComponent<CarouselItem>().ItemRepresentationContainer.gameObject.SetActive(!itemData.IsLocked);
    }
}
