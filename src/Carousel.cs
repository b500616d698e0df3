using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// Component that manages a carousel element
/// The carousel is supported by instances of
/// the <c>CarouselItem</c> component (children items of a <c>GridLayoutGroup</c>).
/// </summary>
public class Carousel : MonoBehaviour 
{
	[SerializeField, Tooltip("The grid of items")]
	private GridLayoutGroup m_Grid;

	/// <summary>
	/// The sound played when the item is snapped.
	/// </summary>
	[SerializeField, Tooltip("The Sound FX played when the item is snapped.")]
	private AudioSource m_SnapSFX;

	/// <summary>
	/// Prefab to be instantiated for each list-item
	/// </summary>
	[SerializeField, Tooltip("Prefab to be instantiated for each list-item")]
    CarouselItem m_ItemPrefab;
    
    /// <summary>
    /// Content transform of the scrollable list
    /// </summary>
    [SerializeField, Tooltip("Content transform of the scrollable list")]
    ScrollRect m_ScrollRect;
    
    /// <summary>
    /// Label displaying the currently selected memory item title
    /// </summary>
    [SerializeField, Tooltip("Label displaying the currently selected memory item title")]
    Text m_SelectedItemTitleLabel;
    
    /// <summary>
    /// Label displaying the currently selected memory item description
    /// </summary>
	[SerializeField, Tooltip("Label displaying the currently selected memory item description")]
	Text m_SelectedItemDescriptionLabel;

	private List<CarouselItem> m_ListItems = new List<CarouselItem>();
	private float m_ItemLengthOffset;
	private Rect m_WrappingRect;
    private float m_Center;

	/// <summary>
	/// Gets or sets the data that will be displayed on the carousel
	/// </summary>
	public IList<CarouselItem.ItemData> ItemDataList {
		set {
			// A copy is kept, so later changes to the caller's list do not reach the carousel; the
			// getter also hands out a copy.
			m_ItemDataList = new List<CarouselItem.ItemData> (value);
			
			// Every earlier item is destroyed before new ones are built, so assigning the list
			// again replaces the whole set instead of appending to it.
			foreach (CarouselItem item in m_ListItems)
				Destroy (item.gameObject);
			m_ListItems.Clear ();
			
			for (int i = 0; i < m_ItemDataList.Count; i++) {
				CarouselItem item = Instantiate (m_ItemPrefab);
				// The list index becomes the item's name; after rewrapping, the sibling order no
				// longer matches the data order, but m_ListItems keeps the data order.
				item.name = i.ToString ();
				item.transform.SetParent (m_Grid.transform, false);
				item.ItemDataValue = m_ItemDataList[i];
				item.OnClick += (arg) => {
					SnapToItem (arg.transform);
				};
				m_ListItems.Add (item);
			}
			// LateUpdate skips this frame, which gives the grid layout one frame to place the new
			// children before any snap or wrap reads positions.
			m_InitTime = Time.frameCount;
		}
		get { return new List<CarouselItem.ItemData>(m_ItemDataList); }
	}

    /// <summary>
    /// Gets the item list. 
    /// </summary>
	public IList<CarouselItem> ItemList {
		get { return new List<CarouselItem> (m_ListItems); }
	}
    
    /// <summary>
    /// Gets the selected item. 
    /// </summary>
	public CarouselItem SelectedItem {
		get { return m_SelectedItem; }
	}

	void Start() {
		// Distance from one item to the next, for example a cell width of 200 and a spacing of 20
		// give 220, used to shift the grid when items wrap.
		m_ItemLengthOffset = m_Grid.cellSize.x + m_Grid.spacing.x;
		m_WrappingRect = m_ScrollRect.viewport.rect;
		// World-space x of the viewport centre; the item closest to it counts as selected.
		m_Center = m_WrappingRect.center.x + m_ScrollRect.viewport.position.x;
		
		Rect itemRect = m_ItemPrefab.GetComponent<RectTransform> ().rect;
		// The rect is widened by one item on each side, so an item wraps only after it has moved
		// fully out of view.
		m_WrappingRect.xMin -= itemRect.xMax;
		m_WrappingRect.xMax -= itemRect.xMin;
	}

    /// <summary>
    /// Will trigger a snap if the carousel velocity reaches a value smaller than this
    /// </summary>
    [SerializeField, Tooltip("Will trigger a snap if the carousel velocity reaches a value smaller than this")]
    float m_StartSnapIfVelocityLessThan = 10.0f;
    
    /// <summary>
    /// When snapping, will complete the snap if the distance to target is less than this
    /// </summary>
    [SerializeField, Tooltip("When snapping, will complete the snap if the distance to target is less than this")]
    float m_SnapCompleteIfDistanceLessThan = 5.0f;

	void LateUpdate() {
		// Nothing happens until items are assigned and at least one frame has passed since then.
		if (m_ItemDataList == null || m_ItemDataList.Count == 0 || Time.frameCount <= m_InitTime)
			return;
		
		// Set to the first item, on start
		if (m_SelectedItem == null)
			SnapToItem (ItemList [0].transform, true);

		// Calculate and update scrolling velocity
		var position = m_ScrollRect.content.localPosition.x;
		// Per-frame change in content x, not the ScrollRect velocity; a positive value means the
		// content moved right.
		var velocity = position - m_PreviousPosition;
		m_PreviousPosition = position;
		
		if (velocity == 0 && !m_IsSnaping)
			return;

		// Stop with snapping moving with player interaction
		if (Input.GetMouseButton (0))
			m_IsSnaping = false;
		
		// Snap while inertia is very small
		else if (Mathf.Abs(velocity) < m_StartSnapIfVelocityLessThan) {
			// A snap starts only while the ScrollRect still has inertia; SnapToItem calls
			// StopMovement, so this fires once per release.
			if (m_ScrollRect.velocity.x != 0.0f)
				SnapToItem (m_SelectedItem.transform);
		}

		// Snapping: Smooth movement
		if (m_IsSnaping) {
			var newPosition = m_ScrollRect.content.localPosition;
			// The damping time scales with the frame time and the velocity threshold, so a higher
			// threshold also gives a slower snap.
			newPosition.x = Mathf.SmoothDamp (position, m_SnapTargetPos, ref m_SnapSmoothDampVel, m_StartSnapIfVelocityLessThan * Time.deltaTime);

			// Complete snapping
			if (Mathf.Abs (newPosition.x - m_SnapTargetPos) < m_SnapCompleteIfDistanceLessThan) {
				newPosition.x = m_SnapTargetPos;
				m_IsSnaping = false;
			}
			m_ScrollRect.content.localPosition = newPosition;
		}

		// Selection is the item nearest the centre, so during a drag the labels and highlight
		// follow the item under the centre.
		var selectedItem = m_ListItems.OrderBy (arg => Mathf.Abs (arg.transform.position.x - m_Center)).First ();

		// Update label
		m_SelectedItemTitleLabel.text = selectedItem.ItemDataValue.Title;
		if (m_SelectedItemDescriptionLabel) m_SelectedItemDescriptionLabel.text = selectedItem.ItemDataValue.Description;

		// Update item selection
		if (selectedItem != m_SelectedItem) {
			if (m_SelectedItem != null)
				m_SelectedItem.IsSelected = false;
			selectedItem.IsSelected = true;
		}

		m_SelectedItem = selectedItem;

		// Without movement no item can have left the wrapping rect, so the wrap step is skipped.
		if (velocity == 0)
			return;

		// Rewrap items around edges
		var isPositiveVelocity = velocity > 0;

		var wrappingRect = new Rect (m_WrappingRect);
		// The rect is moved into the grid's local space, so it can be compared with the items'
		// local positions.
		wrappingRect.center -= (Vector2)(m_ScrollRect.content.localPosition + m_Grid.transform.localPosition);

		// Only items that have left on the trailing side are moved; they are ordered so the
		// farthest one is moved first and ends up outermost.
		var rearrangedItems = m_ListItems.Where (arg => isPositiveVelocity ?
			arg.transform.localPosition.x > wrappingRect.xMax :
			arg.transform.localPosition.x < wrappingRect.xMin)
			.OrderBy (arg => arg.transform.position.x * (isPositiveVelocity ? -1 : 1));

		// Rewrite hierarchy
		var newSibling = isPositiveVelocity ? 0 : m_ListItems.Count;
		// Moving to index 0 or to the end makes the GridLayoutGroup put the item on the opposite
		// edge in the next layout pass.
		foreach (var item in rearrangedItems) {
			item.transform.SetSiblingIndex (newSibling);
		}

		// Transposition
		m_Grid.transform.localPosition += new Vector3 (
			m_ItemLengthOffset * (isPositiveVelocity ? -1 : 1) * rearrangedItems.Count(), 0);
	}

	/// <summary>
	/// The target is the content x at which the item's centre lines up with m_Center.
	/// </summary>
	void SnapToItem(Transform item, bool isInstant = false) {
		// Calculate snap target
		m_SnapTargetPos = m_ScrollRect.content.transform.localPosition.x +
			m_ScrollRect.content.InverseTransformPoint (new Vector3 (m_Center, 0)).x - m_ScrollRect.content.InverseTransformPoint (item.position).x;
		 
		if (isInstant) {
			var pos = m_ScrollRect.content.localPosition;
			pos.x = m_SnapTargetPos;
			m_ScrollRect.content.localPosition = pos;
		}
		else {
			m_IsSnaping = true;
			if(m_SnapSFX != null) {
				m_SnapSFX.Play();
			}
		}

		// Clearing the SmoothDamp velocity and the ScrollRect inertia keeps an earlier motion from
		// carrying over into this snap.
		m_SnapSmoothDampVel = 0f;
		m_ScrollRect.StopMovement ();
	}


	IList<CarouselItem.ItemData> m_ItemDataList;
	int m_InitTime;
	CarouselItem m_SelectedItem;

	float m_PreviousPosition;
	float m_SnapTargetPos;
	bool m_IsSnaping;
	float m_SnapSmoothDampVel;
}
