/*
 * A tappable collectible that hides itself at load when its save state says it was already
 * collected. A tap is accepted once, and only when there is no hiding container or the container
 * allows pickup. The tap saves the item, locks gameplay input and shows the name and description
 * in the HUD. A coroutine then flies the item in front of the camera, drawn by the HUD's UI 3D
 * camera, optionally swaps in a representation model, and waits for a tap. OnAfterPicked then
 * hides everything and releases the input lock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exploration item, to allow for extra collectible throughout the
/// game, some of them requiring a bit of exploration.
/// </summary>
public class ExplorationItem : GodActionInputController, ITapInteractable
{
    /// <summary>
    /// Read by ExplorationItemData when building the save key; a negative value makes it use the
    /// nearest parent Section index instead.
    /// </summary>
    public int OriginalSection   { get { return m_OriginalSection;} }

    [Tooltip("Reference to the hiding Container parenting a waterfall/lianas.")]
    [SerializeField] private GodInteractableWrapper   m_HidingContainer;
    [Tooltip("The exploration data that should be associated with this item instance.")]
    [SerializeField] private ExplorationItemData      m_ExplorationItemData;
    /// <summary>
    /// The default of -1 means unset, so the save key falls back to the parent Section index.
    /// </summary>
    [SerializeField] [Tooltip("The original section in which this item was placed when we release the game for the first time.")] private int m_OriginalSection = -1;
    /// <summary>
    /// Added to the camera's world Y before projecting forward, so the item's final position sits
    /// higher or lower on screen.
    /// </summary>
    [Tooltip("Item vertical offset, from the center of the screen")]
    [SerializeField] private float    m_VerticalOffset;

    private GameObject  m_ExplorationItemTextContainerGO;
    private GameObject  m_NameGO;
    private GameObject  m_DescriptionGO;
    private GameObject  m_ItemAnchor;
    private GameObject  m_RepresentationGO;

    /// <summary>
    /// Set on the first accepted tap and never cleared, so later taps during the pickup sequence do
    /// nothing.
    /// </summary>
    private bool m_WasPicked;

    protected override void Awake()
    {
        base.Awake();
        // With ShouldUnlockAllExplorationItems set, GetSaveState returns true, so every item
        // starts inactive and its Start does not run until it is activated.
        gameObject.SetActive(!m_ExplorationItemData.GetSaveState(this));
    }

    void Start()
    {
        // HUD elements are looked up by name, so each of these names must exist in the HUD.
        m_ExplorationItemTextContainerGO = HUD.Instance.GetHUDElement("explorationItemTextContainer");
        m_NameGO = HUD.Instance.GetHUDElement("explorationItemName");
        m_DescriptionGO = HUD.Instance.GetHUDElement("explorationItemDescription");
        m_ItemAnchor = HUD.Instance.GetHUDElement("explorationItemAnchor");

        if(m_ExplorationItemData.ExplorationItemRepresentation != null)
        {
            // The model is parented to the shared HUD anchor and stays hidden until the fly-in
            // finishes.
            m_RepresentationGO = Instantiate(m_ExplorationItemData.ExplorationItemRepresentation, m_ItemAnchor.transform);
            m_RepresentationGO.transform.localPosition = Vector3.zero;
            m_RepresentationGO.SetActive(false);

            // Puts the model on the UI_3D layer, the same layer the item itself is switched to
            // when picked.
            ChangeLayersRecursively(m_RepresentationGO.transform, LayerMask.NameToLayer("UI_3D"));
        }

        Text label = m_NameGO.GetComponent<Text>();

        if (label != null)
        {
            // Swaps in the localized font and scales the size, for example 30 * 1.2 = 36; the int
            // cast truncates fractions.
            LocalizationManager.FontAndSizeScaler fontAndSizeScaler = LocalizationManager.Instance.GetFontAndSizeScaler(label.font);
            label.font = fontAndSizeScaler.Font;
            label.fontSize = (int)(fontAndSizeScaler.SizeScaler * label.fontSize);
        }

        label = m_DescriptionGO.GetComponent<Text>();

        if (label != null)
        {
            LocalizationManager.FontAndSizeScaler fontAndSizeScaler = LocalizationManager.Instance.GetFontAndSizeScaler(label.font);
            label.font = fontAndSizeScaler.Font;
            label.fontSize = (int)(fontAndSizeScaler.SizeScaler * label.fontSize);
        }
    }

    /// <summary>
    /// Each child's layer is set separately, because setting a parent's layer does not change its
    /// children.
    /// </summary>
    private static void ChangeLayersRecursively(Transform trans, int layerIndex)
    {
        trans.gameObject.layer = layerIndex;

        foreach(Transform child in trans)
        {
            ChangeLayersRecursively(child, layerIndex);
        }
    }

    public void OnTap()
    {
        if (!m_WasPicked)
        {
            // A null container means the item can always be picked up.
            if(m_HidingContainer == null || m_HidingContainer.CanPickupCollectible)
            {
                m_WasPicked = true;
                // The pickup is saved at once, before the display sequence, so leaving
                // mid-sequence still counts it as collected.
                m_ExplorationItemData.SaveState(this);

                // The lock is keyed by this instance and released in OnAfterPicked.
                InputManager.Instance.SetGameplayInputLockByCaller(this, true);

                Text nameLabel = m_NameGO.GetComponent<Text>();
                Text descriptionLabel = m_DescriptionGO.GetComponent<Text>();
                Animator anim = m_ExplorationItemTextContainerGO.GetComponent<Animator>();

                if (nameLabel != null)
                {
                    nameLabel.text = m_ExplorationItemData.ItemName;
                }

                if (descriptionLabel != null)
                {
                    descriptionLabel.text = m_ExplorationItemData.Description;
                }

                if (anim != null)
                {
                    anim.Play("ExplorationItemTextFadeIn");
                }

                StartCoroutine(OnItemPicked());
            }
        }
    }

    /// <summary>
    /// The last step of the sequence: fades the text out, hides the model and the item, unlocks
    /// input and refreshes the new-skin HUD icon.
    /// </summary>
    private void OnAfterPicked()
    {
        Animator anim = m_ExplorationItemTextContainerGO.GetComponent<Animator>();

        if (anim != null)
        {
            anim.Play("ExplorationItemTextFadeOut");
        }

        if(m_RepresentationGO != null)
        {
            m_RepresentationGO.SetActive(false);
        }

        // Deactivating the object stops its coroutines, which is why this runs only as the final
        // step of OnItemPicked.
        this.gameObject.SetActive(false);

        InputManager.Instance.SetGameplayInputLockByCaller(this, false);
        SkinManager.Instance.UpdateNewSkinUnlockedHUDIcon();
    }

    /// <summary>
    /// There are three phases: the fly-in toward a point in front of the camera, an optional swap
    /// to the representation model, and a wait for a dismissing tap.
    /// </summary>
    private IEnumerator OnItemPicked()
    {
        Camera  UI3DCamera = HUD.Instance.UI3DCamera;
        UI3DCamera.gameObject.SetActive(true);
        ChangeLayersRecursively(transform, LayerMask.NameToLayer("UI_3D"));

        Transform cameraTransform = Camera.main.transform;
        float distance = GlobalParameters.Instance.DistanceFromCamera;
        float smoothTime = GlobalParameters.Instance.SmoothTime;
        Vector3 currentVel = new Vector3();
        Vector3 endPosition;

        // The loop ends when the item is within 0.1 units of the target or the player taps to
        // skip.
        do
        {
            // The UI 3D camera copies the main camera every frame, so the item drawn on the UI_3D
            // layer lines up with the scene view.
            UI3DCamera.transform.position = cameraTransform.position;
            UI3DCamera.transform.rotation = cameraTransform.rotation;

            Vector3 offsetedCameraPosition = cameraTransform.position + new Vector3(0.0f, m_VerticalOffset, 0.0f);
            // For example, a camera at (0,2,0) facing +Z with offset 0.5 and distance 3 gives a
            // target of (0,2.5,3).
            endPosition = offsetedCameraPosition + cameraTransform.forward * distance;
            m_ItemAnchor.transform.position = endPosition;
            // currentVel is passed by ref and carried across frames, as SmoothDamp needs for
            // smooth easing.
            transform.position = Vector3.SmoothDamp(transform.position, endPosition, ref currentVel, smoothTime);

            yield return null;
        }
        while (!MathHelper.AreAlmostEqual(transform.position, endPosition, 0.1f) && !InputManager.Instance.IsTapped());

        // Yields one frame, so the tap wait below starts on a later frame than the one whose tap
        // may have ended the fly-in.
        yield return null;

        // The item is snapped exactly onto the target. Its first child MeshRenderer is hidden, so
        // only the representation model shows.
        if (m_RepresentationGO != null)
        {
            UI3DCamera.transform.position = cameraTransform.position;
            UI3DCamera.transform.rotation = cameraTransform.rotation;

            transform.position = endPosition;
            m_ItemAnchor.transform.position = endPosition;
            m_ItemAnchor.transform.rotation = cameraTransform.rotation;
            m_RepresentationGO.SetActive(true);

            GetComponentInChildren<MeshRenderer>().enabled = false;
        }

        // Holds the displayed item until the player taps to dismiss it.
        while (!InputManager.Instance.IsTapped())
        {
            yield return null;
        }

        UI3DCamera.gameObject.SetActive(false);
        OnAfterPicked();
    }
}
