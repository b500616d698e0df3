using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(Carousel))]
public class OutfitsCarousel : MonoBehaviour
{     
    /// <summary>
    /// Prefab that will be instantatiated as WorlRepresenation for each carousel item
    /// </summary>
    [SerializeField, Tooltip("Prefab that will be instantatiated as WorlRepresenation for each carousel item")]
    SkinController m_PlayerSkinControllerPrefab;
    
    void Start()
    {
		StartCoroutine(Init());
    }

	/// <summary>
	/// The collected set is rebuilt first, so the lock states and progress below use current data.
	/// </summary>
	IEnumerator Init() {
		// Refilter the skin table
		MonoSingleton<ExplorationItemManager>.Instance.RebuildExplorationItemCollected();

		// Init the carousel
		var skins = MonoSingleton<SkinManager>.Instance.GetSkinTable(m_PlayerSkinControllerPrefab.SkinType).Select(arg =>
			{
				var skinName = arg.SkinName;

				var skinInstance = Instantiate(m_PlayerSkinControllerPrefab);
				skinInstance.AdoptSkinByName(skinName);

				string i18nKey = "OUTFIT_" + skinName;
				bool isLocked = !MonoSingleton<SkinManager>.Instance.IsUnlocked(skinName);
				if (isLocked)
					i18nKey += "_Lock";
				string title = LocalizationManager.GetString(i18nKey);

				// Get the required number of collected memories to unlock the skin
				string collectProgressString = string.Empty;
				// Progress text is shown only for skins with a world mapping; the other skins
				// get an empty description.
				if (MonoSingleton<SkinManager>.Instance.GetWorldSkinMapping(skinName) != null) {
					var worldType = MonoSingleton<SkinManager>.Instance.GetSkinWorldType(skinName);
					var progress = MonoSingleton<ExplorationItemManager>.Instance.GetSkinItemCollectProgress(worldType);
					collectProgressString = string.Format("{0}/{1}", progress.NumCollected, progress.NumRequired);
				}
					
				return new CarouselItem.ItemData
				{
					WorldRepresentation = skinInstance.gameObject,
					Title = title,
					IsLocked = isLocked,
					Description = collectProgressString
				};
			}).ToList();

		// Wait one frame for other scripts to work
		yield return null;

		// Pass to the carousel to initialize;
		GetComponent<Carousel> ().ItemDataList = skins;

		// Register events
		var skinTable = MonoSingleton<SkinManager>.Instance.GetSkinTable(m_PlayerSkinControllerPrefab.SkinType);
		// Item i is matched to table entry i, so this relies on the carousel's list keeping the
		// same order and count as the skin table.
		for (int i = 0; i < skinTable.Count; i++) {
			GetComponent<Carousel> ().ItemList [i].OnClick += OnSkinSelected;
		}

		UpdateEquippedIcon ();
	} 
	
	/// <summary>
	/// When an item in the carousel is selected
	/// </summary>
	/// <param name="item">Selected item</param>
	private void OnSkinSelected(CarouselItem item) {
		// Clicks on locked skins are ignored, and nothing is saved for them.
		var skinName = item.GetComponentInChildren<SkinController> ().CurrentSkinTableEntry.SkinName;
        var skinController = item.ItemDataValue.WorldRepresentation.GetComponentInChildren<SkinController>();
        var unlocked = MonoSingleton<SkinManager>.Instance.IsUnlocked(skinName);
        if (!unlocked)
			return;
        SkinController.SaveCurrentSkinInPlayerPref(skinName, skinController.SkinType);
		UpdateEquippedIcon ();
	}

    /// <summary>
    /// Method called by the GameMenus object when it shows the outfits page.
    /// </summary>
	void OnMenuEnter() {
		// Refresh carousel
		StartCoroutine (Init ());

        // Mark all newly available skins as old
        MonoSingleton<SkinManager>.Instance.MarkPlayerPrefsNewSkinsAsOld();

        // Hide fog
        m_FogSetting = RenderSettings.fog;
		RenderSettings.fog = false;
	}

    /// <summary>
    /// Method called by the GameMenus object when it hides the outfits page.
    /// </summary>
	void OnMenuExit() {
        // Show fog
        RenderSettings.fog = m_FogSetting;
	}

    /// <summary>
    /// Method to wired in UI, when the player cheks the rest to default outfit button.
    /// </summary>
    public void OnRestToDefault()
    {
        // Reset the skin to default
        var target = GetComponent<Carousel>().SelectedItem.ItemDataValue.WorldRepresentation
            .GetComponentInChildren<SkinController>();
        // Uses the skin type of the selected item; SelectedItem is null until the carousel has
        // snapped once.
        SkinController.ResetToDefaultSkin(target.SkinType);
        UpdateEquippedIcon();
    }

    /// <summary>
    /// Pass changed values to the carousel items.
    /// </summary>
    private void UpdateEquippedIcon()
    {
        // Exactly the item whose name matches the saved skin shows the equipped icon.
        var equippedName = SkinController.GetCurrentSkinInPlayerPref(m_PlayerSkinControllerPrefab.SkinType);
        var skinTable = MonoSingleton<SkinManager>.Instance.GetSkinTable(m_PlayerSkinControllerPrefab.SkinType);
        for (int i = 0; i < skinTable.Count; i++) {
			GetComponent<Carousel> ().ItemList [i].GetComponent<OutfitsCarouselItem> ().IsEquipped =
				skinTable [i].SkinName.Equals (equippedName);
		}

        // Show or hide the reset button
        m_ResetDefaultSkinButton.SetActive(!SkinController.IsResetToDefaultSkin(m_PlayerSkinControllerPrefab.SkinType));
    }

    /// <summary>
    /// Button to reset to default skin
    /// </summary>
    [SerializeField, Tooltip("Button to reset to default skin")]
    private GameObject m_ResetDefaultSkinButton;

    private bool m_FogSetting;
}
