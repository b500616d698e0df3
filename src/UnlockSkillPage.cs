/*
 * Full-screen overlay that announces an unlocked companion ability. Show activates it, borrows the
 * HUD canvas camera, lifts the companion's mesh above the canvas and fades in with only the
 * matching preview visible; once the page is fully visible, the fade coroutine hides the restart
 * and main-menu HUD sections. Close fades out, shows those sections again, restores the saved mesh
 * sorting and deactivates the object. m_IsShown is set only when a fade-in ends, so Close does
 * nothing until then.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UnlockSkillPage : MonoSingleton<UnlockSkillPage> {
    //===========================================================================================
    [System.Serializable]
    public struct UnlockAbilityConfig {
        public CompanionAbilityController.Ability m_Ability;
        public Transform                           m_AbilityPreview;
    }

    //===========================================================================================
    private bool m_IsShown = false;

    /// <summary>
    /// Saved by Show and written back to the companion mesh at the end of the fade-out.
    /// </summary>
    private int m_PreviousCompanionSortingID;
    private int m_PreviousCompanionSortingOrder;

    [SerializeField]
    [Tooltip("List of abililities transform config")]
    private System.Collections.Generic.List<UnlockAbilityConfig> m_AbilityConfigs = new System.Collections.Generic.List<UnlockAbilityConfig>();
    
    [SerializeField]
    [Tooltip("Speed of the fade in/out effect")]
    private float m_FadeEffectSpeed = 1.5f;

    //===========================================================================================
    void Start() {
        // Hidden from the start, so only Show makes it visible.
        gameObject.SetActive(false);
    }

    //===========================================================================================
    public void Show(CompanionAbilityController.Ability abilityToUnlock) {
        gameObject.SetActive(true);

        // Use the worldspace canvas camera because some of the effects are on a specific sorting layer
        Canvas worldspaceCanvas = GetComponentInParent<Canvas>();
        worldspaceCanvas.worldCamera = HUD.Instance.GetComponent<Canvas>().worldCamera;

        // Make sure the companion is visible in the background
        SkinnedMeshRenderer companionMesh = CompanionEntity.OptionnalInstance.GetComponentInChildren<SkinnedMeshRenderer>();
        m_PreviousCompanionSortingID    = companionMesh.sortingLayerID;
        m_PreviousCompanionSortingOrder = companionMesh.sortingOrder;
        companionMesh.sortingLayerID    = worldspaceCanvas.sortingLayerID;
        // Places the mesh one above the canvas order on the same layer, so it draws over the page.
        companionMesh.sortingOrder      = worldspaceCanvas.sortingOrder + 1;

        StartCoroutine(Fade(true));

        foreach(var ability in m_AbilityConfigs) {
            // Toggles both the preview and its parent, so only the entry matching abilityToUnlock
            // stays active; with no match, every preview is hidden.
            ability.m_AbilityPreview.transform.parent.gameObject.SetActive(ability.m_Ability == abilityToUnlock);
            ability.m_AbilityPreview.gameObject.SetActive(ability.m_Ability == abilityToUnlock);
        }
    }

    //===========================================================================================
    public void Close() {
        if(m_IsShown) {
            StartCoroutine(Fade(false));
        }
    }

    //===========================================================================================
    System.Collections.IEnumerator Fade(bool isFadeIn) {
        // On fade-out the HUD buttons come back and m_IsShown clears at once, so a second Close
        // during the fade is ignored.
        if(!isFadeIn) {
            HUD.Instance.Show("restartSection");
            HUD.Instance.Show("gotoMainMenu");
            m_IsShown = false;
        }

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Alpha moves by m_FadeEffectSpeed per second, so at 1.5 a full fade takes about 0.67 s;
        // MoveTowards lands exactly on the target, which ends the loop.
        canvasGroup.alpha = isFadeIn ? 0 : 1;
        int targetAlpha = isFadeIn ? 1 : 0;
        while(canvasGroup.alpha != targetAlpha) {
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, targetAlpha, m_FadeEffectSpeed * Time.deltaTime);
            yield return null;
        }

        if(isFadeIn) {
            HUD.Instance.Hide("restartSection");
            HUD.Instance.Hide("gotoMainMenu");
            m_IsShown = true;
        } else {
            // Reset companion's mesh sorting
            SkinnedMeshRenderer companionMesh = CompanionEntity.OptionnalInstance.GetComponentInChildren<SkinnedMeshRenderer>();
            companionMesh.sortingLayerID = m_PreviousCompanionSortingID;
            companionMesh.sortingOrder   = m_PreviousCompanionSortingOrder;
            gameObject.SetActive(false);
        }
    }
}
