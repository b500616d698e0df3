using UnityEngine;
using System.Linq;

[RequireComponent (typeof(Carousel))]
public class MemoriesCarousel : MonoBehaviour {

    private void Init() {
		var carousel = GetComponent<Carousel> ();

		// One item per asset under Resources/Memories; each call builds new representation
		// instances.
		var itemDataList = Resources.LoadAll<ExplorationItemData> ("Memories")
			.Select (arg => {
			var representation = Instantiate(arg.ExplorationItemRepresentation);
            // A memory counts as locked while its save state is false; its title and description
            // are then replaced by localized locked texts.
            bool isLocked = !arg.GetSaveState();
            return new CarouselItem.ItemData() {
				WorldRepresentation = representation,
                IsLocked = isLocked,
                Title = isLocked ? LocalizationManager.GetString("UI_Memory_Locked") : arg.ItemName,
                Description = isLocked ? LocalizationManager.GetString("UI_Memory_Locked_Message") : arg.Description
			};
		}).ToList();
		carousel.ItemDataList = itemDataList;
	}

    /// <summary>
    /// Method called by the GameMenus object when it shows the memories page.
    /// </summary>
	void OnMenuEnter() {
		Init ();

        // Hide fog
		m_FogSetting = RenderSettings.fog;
		RenderSettings.fog = false;
	}

    /// <summary>
    /// Method called by the GameMenus object when it hides the memories page.
    /// </summary>
	void OnMenuExit() {
        // Show fog
        RenderSettings.fog = m_FogSetting;
	}

	private bool m_FogSetting;
}
