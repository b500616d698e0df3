/*
 * Drives a HUD button that lets the player order the main character or the companion to use a
 * UsableEntity. It spawns the icon prefab in Awake, attaches it to the HUD in Start and keeps it
 * placed next to the usable every frame. The icon moves between INACTIVE, AVAILABLE and USABLE.
 * UpdateVisibility picks the target state from the icon type and from the navigation-cube faces of
 * the actor and this object, and ChangeIconState applies it, finishing the animator and button
 * update at the end of the frame. Turn callbacks registered in LoadStateData recompute the state
 * in think and after-move phases and hide the icon before moves and in the action phase, while a
 * static flag shared by all instances records that some icon was used this turn.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Serialization;

/// <summary>
/// The ILevelEntity hooks are used only to register turn callbacks and reset runtime state when the
/// section becomes current; nothing is saved.
/// </summary>
public class UseIconButton : MonoBehaviour, LevelController.ILevelEntity
{
    /// <summary>
    /// Selects which actor the icon commands and which UpdateStateFor method decides its state.
    /// BIG_JUMP also loses its anchor in Awake and moves this object onto the landing cube.
    /// </summary>
    public enum IconType
    {
        MAIN_CHARACTER,
        COMPANION,
        DISTANT_SHOOT,
        BIG_JUMP
    }

    /// <summary>
    /// AVAILABLE and USABLE both enable the Button, but only USABLE sets the animator's
    /// IsInteractable flag and passes the state checks in OnClickUse, OnClickBigJump and
    /// OnClickHover.
    /// </summary>
    public enum IconState
    {
        INACTIVE,
        AVAILABLE,
        USABLE
    }

    /// <summary>
    /// Animator parameter IDs are hashed once here, so the per-state SetBool and SetTrigger calls
    /// don't hash the names on every call.
    /// </summary>
    public static readonly int INACTIVE_HASH = Animator.StringToHash("Inactive");
    public static readonly int FORCE_INACTIVE_HASH = Animator.StringToHash("Force Inactive");
    public static readonly int ACTIVE_HASH = Animator.StringToHash("Active");
    public static readonly int IS_INTERACTABLE_HASH = Animator.StringToHash("IsInteractable");
    public static readonly int PRESSED_HASH = Animator.StringToHash("Pressed");
    public static readonly int PRESSED_SUCCESS_HASH = Animator.StringToHash("PressedSuccess");
    public static readonly int TURN_COUNTER_HASH = Animator.StringToHash("Turn Counter");
    
    [Tooltip("The icon that will be displayed on the HUD and attached to that Useable object, for the player to use the object.")]
    [SerializeField] private GameObject m_UseIcon = null;
    [Tooltip("Icon type. Define on which entity the button will trigger an action. Defaults to MAIN_CHARACTER.")]
    [SerializeField] private IconType m_IconType = IconType.MAIN_CHARACTER;
    [Tooltip("The UseableEntity this icon will trigger. If empty it will be set to the first one found on this object.")]
    [SerializeField] private UsableEntity m_UseableEntity = null;
    [Tooltip("Anchor used to visually link this icon to usable's mesh")]
    [SerializeField] private Transform m_UsableAnchor = null;
    [Tooltip("Will only show the icon when Usable (hidden when Available)")]
    [SerializeField] private bool m_OnlyShowWhenUsable = false;

    /// <summary>
    /// Shared by every instance. It is set after a successful use, which makes later INACTIVE
    /// transitions set Force Inactive and makes OnUseAttempt ignore further successes. The think,
    /// after-move and outside-turn refreshes clear it.
    /// </summary>
    private static bool s_HasAnIconBeenUsedThisTurn = false;
    /// <summary>
    /// Once true, the main-character icon falls to INACTIVE instead of AVAILABLE when out of reach.
    /// Only LoadStateData clears it.
    /// </summary>
    private bool m_HasEverBeenClicked = false;
    private GameObject m_UseIconInstance;
    /// <summary>
    /// Viewport bounds for CheckIfMyPositionIsVisible. Rect.Contains counts points on the right and
    /// top edges as outside.
    /// </summary>
    private static Rect s_ViewportRect = new Rect(0, 0, 1, 1);
    
    protected FightAndDeathSkill m_OptionalFADS = null;
    protected PlayerController m_OptionalPlayerController = null;
    protected CompanionEntity m_OptionalCompanionEntity = null;
    private Animator m_UseIconAnimator = null;
    /// <summary>
    /// Connector lines under the icon instance, including inactive ones. UpdatePosition hides them
    /// all, then enables the one it picks.
    /// </summary>
    private UseIconButtonLine[] m_MyLines;
    private IconState m_State = IconState.INACTIVE;

    [Tooltip("Will outline this object as soon as it's available for use. Won't work for DISTANT_SHOOT and BIG_JUMP")]
    [SerializeField] private bool m_IsOutlinedWhenAvailable = false;
    private OutlineEffect[] m_OptionalOutlineEffects;
    private Camera m_GameCamera;

    [Tooltip("The offset applied to the icon in screen ratio (between -1f and 1f).")]
    [FormerlySerializedAs("m_IconOffsetScaleFactor")]
    [SerializeField] private Vector2 m_IconOffset = new Vector2(0.04f, 0.13f);
    [Tooltip("You can force a position orientation for this icon. AUTO will determines automatically the best position. AUTO_LOCK will determines the position automatically when first time being displayed, then lock it.")]
    [SerializeField] protected UseIconButtonLine.Position m_PositionOverride = UseIconButtonLine.Position.AUTO_LOCKED;
    /// <summary>
    /// Working orientation for the current display. It is reset to m_PositionOverride whenever the
    /// icon goes INACTIVE. Under AUTO or AUTO_LOCKED it becomes the line last chosen, so later
    /// frames order candidates from that side rather than from the anchor's screen half.
    /// </summary>
    protected UseIconButtonLine.Position m_CurrentPositionOverride = UseIconButtonLine.Position.AUTO_LOCKED;
    [Tooltip("The direction used for the Jump Icons only.")]
    [SerializeField] private NavigationCube.Direction m_Direction = NavigationCube.Direction.FORWARD;

    /// <summary>
    /// Set in Awake to every layer except Tile, so tiles are excluded from the occlusion raycast in
    /// UpdatePosition.
    /// </summary>
    private static int ALL_LAYERS_EXCEPT_TILE_MASK = 0;
    /// <summary>
    /// World point the icon attaches to. It is the anchor's position when an anchor is set,
    /// otherwise the landing-face point from UpdateStateForBigJump, and Vector3.zero when neither
    /// applies.
    /// </summary>
    private Vector3 m_UsableAnchorOverride = Vector3.zero;
    /// <summary>
    /// BIG_JUMP icons added in LoadStateData so UpdateVisibilityOutsideTurn can refresh them
    /// between turns; ResetRuntime empties it.
    /// </summary>
    private static List<UseIconButton> s_UseIconButtonThatNeedUpdateOutsideTurn = new List<UseIconButton>();

    [Tooltip("Only trigger this useIcon useable though a click on this icon")]
    [SerializeField] private bool m_OnlyTriggerThroughIcon = true;
    /// <summary>
    /// Last result of CheckIfMyPositionIsVisible. While it is false, UpdatePosition does nothing
    /// and ChangeIconState ignores every state except INACTIVE.
    /// </summary>
    private bool m_IsVisible = true;

    public IconType IconTypeValue
    {
        get { return m_IconType; }
    }

    public static bool HasAnIconBeenUsedThisTurn
    {
        get
        {
            return UseIconButton.s_HasAnIconBeenUsedThisTurn;
        }
        set
        {
            UseIconButton.s_HasAnIconBeenUsedThisTurn = value;
        }
    }

    public GameObject UseIconInstance
    {
        get { return m_UseIconInstance; }
    }

    public IconState State
    {
        get { return m_State; }
    }

    private void Awake()
    {
        InitIcon();

        if (m_IconType == IconType.BIG_JUMP)
        {
            // Without an anchor, UpdatePosition places the icon at m_UsableAnchorOverride, which
            // UpdateStateForBigJump sets to the landing point.
            m_UsableAnchor = null;
        }
        // Each instance writes the same value into this shared static, since the value depends
        // only on the Tile layer index.
        ALL_LAYERS_EXCEPT_TILE_MASK = ~(1 << LayerMask.NameToLayer("Tile"));
    }

    /// <summary>
    /// Collects the optional player, companion, fight skill, outlines and game camera that the
    /// state methods read. It then attaches the icon and computes the first state, so those
    /// references are in place before UpdateVisibility runs.
    /// </summary>
    private void Start()
    {
        m_OptionalPlayerController = PlayerController.OptionnalInstance;
        m_OptionalCompanionEntity = CompanionEntity.OptionnalInstance;
        AttachIconToHUD();

        m_OptionalFADS = GetComponent<FightAndDeathSkill>();
        m_OptionalOutlineEffects = GetComponentsInChildren<OutlineEffect>();
        GameCamera gameCamera = MonoSingleton<GameCamera>.Instance;
        if (gameCamera != null)
        {
            m_GameCamera = gameCamera.GetComponent<Camera>();
        }
        UpdateVisibility();
    }

    /// <summary>
    /// Repositions the icon every frame while it is shown, so it follows the anchor as the camera
    /// moves. UpdatePosition may itself drop the state to INACTIVE.
    /// </summary>
    private void Update()
    {
        if (m_State != IconState.INACTIVE && Camera.main != null)
        {
            UpdatePosition(m_State);
        }
    }

    private void OnDisable()
    {
        // Disabling this object hides the icon: the button is disabled and all lines are hidden.
        ChangeIconState(IconState.INACTIVE);
    }


    public void OnValidate()
    {
        // Clamps each axis to the -1 to 1 range given in the tooltip; for example, (1.5, -0.2)
        // becomes (1, -0.2).
        m_IconOffset = new Vector2(Mathf.Clamp(m_IconOffset.x, -1f, 1f), Mathf.Clamp(m_IconOffset.y, -1f, 1f));
    }

    /// <summary>
    /// Instantiates the icon prefab and wires its click. If no usable is assigned, it takes one
    /// from this object or a child. It then gathers the lines and forces INACTIVE.
    /// </summary>
    private void InitIcon()
    {
        if (m_UseIcon != null)
        {
            m_UseIconInstance = GameObject.Instantiate(m_UseIcon);
            m_UseIconAnimator = m_UseIconInstance.GetComponent<Animator>();
            InitMethodForUseIcon();
        }

        if (m_UseableEntity == null)
        {
            m_UseableEntity = GetComponent<UsableEntity>() ?? GetComponentInChildren<UsableEntity>();
        }

        m_MyLines = m_UseIconInstance.GetComponentsInChildren<UseIconButtonLine>(true);

        ChangeIconState(IconState.INACTIVE);
    }

    /// <summary>
    /// The ButtonAction on the prefab supplies the action, bound to this instance, that the
    /// Button's onClick invokes. Without both components the icon gets no click listener.
    /// </summary>
    private void InitMethodForUseIcon()
    {
        Button btn = m_UseIconInstance.GetComponent<Button>();
        ButtonAction action = m_UseIconInstance.GetComponent<ButtonAction>();
        if (btn != null && action != null)
        {
            btn.onClick.AddListener(action.GetMethodToCallOnObject(this));
        }
    }

    private void AttachIconToHUD()
    {
        if (m_UseIconInstance != null)
        {
            MonoSingleton<HUD>.Instance.Attach3DLocalizedIconToHUD(m_UseIconInstance);
        }
    }

    /// <summary>
    /// Player think phase: clears the shared used-this-turn flag, recomputes the state, and only
    /// then reports completion to TurnManager.
    /// </summary>
    private void OnTurnThink()
    {
        s_HasAnIconBeenUsedThisTurn = false;
        UpdateVisibility();

        TurnManager.Instance.NotifyFinishedThink(TurnManager.Faction.FACTION_PLAYER, OnTurnThink);
    }

    /// <summary>
    /// Player action phase: hides any shown icon before reporting completion.
    /// </summary>
    private void OnTurnAction()
    {
        if (m_State != IconState.INACTIVE)
        {
            ChangeIconState(IconState.INACTIVE);
        }
        TurnManager.Instance.NotifyFinishedAction(TurnManager.Faction.FACTION_PLAYER, OnTurnAction);
    }

    /// <summary>
    /// Runs before moves resolve: hides the icon unconditionally.
    /// </summary>
    private void OnInnerTurnBeforeMove()
    {
        ChangeIconState(IconState.INACTIVE);

        TurnManager.Instance.NotifyFinishedInnerTurn(OnInnerTurnBeforeMove);
    }

    /// <summary>
    /// Runs after moves resolve: clears the shared flag and recomputes the state, as the think
    /// phase does.
    /// </summary>
    private void OnInnerTurnAfterMove()
    {
        s_HasAnIconBeenUsedThisTurn = false;
        UpdateVisibility();

        TurnManager.Instance.NotifyFinishedInnerTurn(OnInnerTurnAfterMove);
    }

    /// <summary>
    /// Outlines are driven only from the companion and main-character state methods, and only when
    /// m_IsOutlinedWhenAvailable is set.
    /// </summary>
    private void EnableOutline()
    {
        foreach (OutlineEffect outlineEffect in m_OptionalOutlineEffects)
        {
            outlineEffect.Outline();
        }
    }

    private void DisableOutline()
    {
        foreach (OutlineEffect outlineEffect in m_OptionalOutlineEffects)
        {
            outlineEffect.UnOutline();
        }
    }

    private void UpdateVisibility()
    {
        // An inactive object hides its icon outright.
        if (!gameObject.activeInHierarchy)
        {
            ChangeIconState(IconState.INACTIVE);
            return;
        }

        // Off-screen icons of other types stop here; CheckIfMyPositionIsVisible has already forced
        // INACTIVE. BIG_JUMP is tested later because its state method first moves this object onto
        // the landing cube.
        if (m_IconType != IconType.BIG_JUMP && !CheckIfMyPositionIsVisible())
        {
            return;
        }

        var myFace = NavigationCube.GetCubeFaceOwningEntity(gameObject);
        IconState toState = IconState.INACTIVE;

        // Other types need this object to sit on a valid cube face. An owner whose
        // FightAndDeathSkill reports it dead stays INACTIVE.
        if (myFace.IsValid || m_IconType == IconType.BIG_JUMP)
        {
            if (m_OptionalFADS == null || m_OptionalFADS.IsAlive)
            {
                switch (m_IconType)
                {
                    case IconType.COMPANION:
                        toState = UpdateStateForCompanionUse(myFace);
                        break;
                    case IconType.MAIN_CHARACTER:
                        toState = UpdateStateForMainCharacterUse(myFace);
                        break;
                    case IconType.DISTANT_SHOOT:
                        toState = UpdateStateForDistantShoot(myFace);
                        break;
                    case IconType.BIG_JUMP:
                        toState = UpdateStateForBigJump(myFace);
                        if (!CheckIfMyPositionIsVisible())
                        {
                            return;
                        }
                        break;
                    default:
                        toState = IconState.INACTIVE;
                        break;
                }
            }
        }

        ChangeIconState(toState);
    }

    /// <summary>
    /// Without a game camera, the previous result is returned unchanged. An off-screen position
    /// also forces INACTIVE here.
    /// </summary>
    private bool CheckIfMyPositionIsVisible()
    {
        if (m_GameCamera)
        {
            Vector3 viewportCoordinates = m_GameCamera.WorldToViewportPoint(transform.position);
            if (!s_ViewportRect.Contains(viewportCoordinates))
            {
                m_IsVisible = false;
                ChangeIconState(IconState.INACTIVE);
            }
            else
            {
                m_IsVisible = true;
            }
        }
        return m_IsVisible;
    }

    /// <summary>
    /// The companion must stand on an UP face and be accepted by the usable. The state then starts
    /// as AVAILABLE, or INACTIVE under m_OnlyShowWhenUsable, and rises to USABLE when the path link
    /// from the companion's face to this face fits the usable's caller location.
    /// </summary>
    private IconState UpdateStateForCompanionUse(NavigationCube.Face myFace)
    {
        if (m_OptionalCompanionEntity == null)
        {
            return IconState.INACTIVE;
        }

        var companion = m_OptionalCompanionEntity.gameObject;
        var face = NavigationCube.GetCubeFaceOwningEntity(companion);

        if (!face.IsValid || face.FaceID != NavigationCube.Direction.UP)
        {
            return IconState.INACTIVE;
        }

        bool canBeUsed = m_UseableEntity != null && m_UseableEntity.CanBeUsed(companion);

        if (!canBeUsed)
        {
            if (m_IsOutlinedWhenAvailable)
            {
                DisableOutline();
            }
            return IconState.INACTIVE;
        }

        var toState = m_OnlyShowWhenUsable ? IconState.INACTIVE : IconState.AVAILABLE;

		// The usage location should either be in our tile or on an adjacent tile
		var pathLink = face.GetPathLinkToTargetCubeFace(myFace, NavigationCube.PathLinksSearchMask.NOT_REACHABLE | NavigationCube.PathLinksSearchMask.FIRE);
		// The swap test holds when the link's origin is valid and equals its destination.
		// SAME_TILE needs that, plus a destination equal to the companion's face. ADJACENT_TILE
		// needs a destination equal to this face and an origin that differs from it.
		var isPathLinkSwap = pathLink.OriginFace.IsValid && pathLink.OriginFace.Equals(pathLink.DestinationFace);
        var onSameCube = m_UseableEntity.UserLocation == UsableEntity.CallerLocation.SAME_TILE && pathLink.DestinationFace.IsValid && pathLink.DestinationFace.Equals(face) && isPathLinkSwap;
        var onAdjacentCube = m_UseableEntity.UserLocation == UsableEntity.CallerLocation.ADJACENT_TILE && pathLink.DestinationFace.IsValid && pathLink.DestinationFace.Equals(myFace) && !isPathLinkSwap;

        // Outlining starts once the usable accepts the companion, even if the icon itself stays
        // INACTIVE under m_OnlyShowWhenUsable.
        if (m_IsOutlinedWhenAvailable)
        {
            EnableOutline();
        }

        if (onSameCube || onAdjacentCube)
        {
            toState = IconState.USABLE;
        }
        // An icon on a ControlPanel is shown as USABLE only in the think phase; at other times
        // USABLE becomes AVAILABLE.
        ControlPanel controlPanel = GetComponent<ControlPanel>();
        if (controlPanel  != null && toState == IconState.USABLE  && !TurnManager.Instance.IsThinkPhase)
        {
            toState = IconState.AVAILABLE;
        }
        return toState;
    }

    /// <summary>
    /// Unlike the companion case, there is no UP-face requirement and the path search does not
    /// include FIRE. The outline follows canBeUsed in both directions. A usable but out-of-reach
    /// target gives AVAILABLE only until the icon has once been used successfully.
    /// </summary>
    private IconState UpdateStateForMainCharacterUse(NavigationCube.Face myFace)
    {
        if (m_OptionalPlayerController == null)
        {
            return IconState.INACTIVE;
        }

        var player = m_OptionalPlayerController.gameObject;
        var face = NavigationCube.GetCubeFaceOwningEntity(player);
        if (!face.IsValid)
        {
            return IconState.INACTIVE;
        }

        var pathLink = face.GetPathLinkToTargetCubeFace(myFace, NavigationCube.PathLinksSearchMask.NOT_REACHABLE);

        bool canBeUsed = m_UseableEntity != null && m_UseableEntity.CanBeUsed(player);
        var isPathLinkSwap = pathLink.OriginFace.IsValid && pathLink.OriginFace.Equals(pathLink.DestinationFace);
		var onSameCube = canBeUsed && m_UseableEntity.UserLocation == UsableEntity.CallerLocation.SAME_TILE && pathLink.DestinationFace.IsValid && pathLink.DestinationFace.Equals(face) && isPathLinkSwap;
		var onAdjacentCube = canBeUsed && m_UseableEntity.UserLocation == UsableEntity.CallerLocation.ADJACENT_TILE && pathLink.DestinationFace.IsValid && pathLink.DestinationFace.Equals(myFace) && !isPathLinkSwap;

        var toState = IconState.INACTIVE;
       
        if (m_IsOutlinedWhenAvailable)
        {
            if (canBeUsed)
            {
                EnableOutline();
            }
            else
            {
                DisableOutline();
            }
        }

        if (onSameCube || onAdjacentCube)
        {
            toState = IconState.USABLE;
        } 
        else if (canBeUsed && !m_OnlyShowWhenUsable && !m_HasEverBeenClicked)
        {
            toState = IconState.AVAILABLE;
        }
        else
        {
            toState = IconState.INACTIVE;
        }

        return toState;
    }

    /// <summary>
    /// Casts from the companion along the four horizontal world axes, up to VoidShootDistance. If
    /// any direction returns the usable's object, the icon is USABLE; otherwise it is AVAILABLE, or
    /// INACTIVE under m_OnlyShowWhenUsable. myFace is not read.
    /// </summary>
    private IconState UpdateStateForDistantShoot(NavigationCube.Face myFace)
    {
        if (m_OptionalCompanionEntity == null)
        {
            return IconState.INACTIVE;
        }

        var companion = m_OptionalCompanionEntity.gameObject;
     
        bool canBeUsed = m_UseableEntity != null && m_UseableEntity.CanBeUsed(companion);
        if (!canBeUsed)
        {
            return IconState.INACTIVE;
        }

        var range = MonoSingleton<GlobalParameters>.Instance.VoidShootDistance;
        var directions = new[] {Vector3.forward, Vector3.right, Vector3.back, Vector3.left};
        foreach (var dir in directions)
        {
            var entity = EntityHelper.GetEntityInLineOfSight(companion, arg => arg == gameObject, dir, range);
            if (entity == m_UseableEntity.gameObject)
            {
                return IconState.USABLE;
            }
        }

        return m_OnlyShowWhenUsable ? IconState.INACTIVE : IconState.AVAILABLE;
    }

    /// <summary>
    /// Targets the cube two steps from the companion's cube along m_Direction and moves this object
    /// onto it. The result is USABLE only if a BIG_JUMP link reaches that cube and the cube in
    /// between either has no walk link at all or is collapsable, or holds a tripwire, an active bog
    /// or a live poisonous entity.
    /// </summary>
    private IconState UpdateStateForBigJump(NavigationCube.Face myFace)
    {
        // Cleared first so every early return leaves no stale anchor point.
        m_UsableAnchorOverride = Vector3.zero;
        if (m_OptionalCompanionEntity == null)
        {
            return IconState.INACTIVE;
        }

        if (m_OptionalCompanionEntity.IsWaiting())
        {
            return IconState.INACTIVE;
        }
        
        var companion = m_OptionalCompanionEntity.gameObject;
        var face = NavigationCube.GetCubeFaceOwningEntity(companion);

        if (!face.IsValid || face.FaceID != NavigationCube.Direction.UP)
        {
            return IconState.INACTIVE;
        }

        bool canBeUsed = m_UseableEntity != null && m_UseableEntity.CanBeUsed(companion);
        if (!canBeUsed)
        {
            return IconState.INACTIVE;
        }

        // Grid position plus twice the unit step: a companion at (3,0,5) with a step of (0,0,1)
        // targets (3,0,7).
        var gridCoord = face.Cube.GridPosition + NavigationCube.FACE_DIRECTIONS[m_Direction] * 2; 
        var destinationCube = NavigationCube.GetCubeByGridPosition(gridCoord);

        if (!destinationCube)
        {
            return IconState.INACTIVE;
        }

        // Moves this GameObject itself. The visibility test in UpdateVisibility then checks the
        // landing cube, and OnClickBigJump reads that cube back from this position.
        transform.position = destinationCube.transform.position;

        var walkToJumpPad = face.Cube.GetPathLinkByDirection(NavigationCube.Direction.UP, m_Direction);
        var result = face.Cube.GetPathLinkToTargetCube(destinationCube, NavigationCube.PathLinksSearchMask.BIG_JUMP);
        if (result.LinkTypeValue == NavigationCube.PathLink.LinkType.BIG_JUMP)
        {
            // The icon hangs over the landing face. If none of the rules below accepts the jump,
            // the point is cleared again at the end.
            m_UsableAnchorOverride = result.DestinationFace.GetWorldPositionAwayFromFace(true);

			if (walkToJumpPad.LinkTypeValue == NavigationCube.PathLink.LinkType.NONE)
			{
				return IconState.USABLE;
			}
			if (walkToJumpPad.LinkTypeValue == NavigationCube.PathLink.LinkType.WALK)
            {
                // The cube one step along m_Direction, between the companion and the landing cube.
                var jumpPad = NavigationCube.GetCubeByCubeAndDir(face.Cube, m_Direction);
                if (jumpPad.GetComponent<CollapsableTile>() != null)
                {
                    return IconState.USABLE;
                }

                var jumpPadOccupants = jumpPad.GetEntitiesByFace(NavigationCube.Direction.UP);
                foreach (var occupant in jumpPadOccupants)
                {
                    if (occupant.GetComponent<BeamTripwire>() != null)
                    {
                        return IconState.USABLE;
                    }
                    var bog = occupant.GetComponent<Bog>();
                    if (bog != null && bog.IsActive)
                    {
                        return IconState.USABLE;
                    }
                    var poisonousOrganicEntity = occupant.GetComponent<PoisonousOrganicEntity>();
                    if (poisonousOrganicEntity != null && poisonousOrganicEntity.IsAlive)
                    {
                        return IconState.USABLE;
                    }
                }
            }
        }

        m_UsableAnchorOverride = Vector3.zero;
        return IconState.INACTIVE;
    }

    private void UpdatePosition(IconState nextState)
    {
        // Hidden or off-screen icons keep their last placement.
        if (nextState == IconState.INACTIVE || !m_IsVisible)
        {
            return;
        }

        if (m_UsableAnchor != null)
        {
            // An anchor, when set, overrides any point stored by UpdateStateForBigJump.
            m_UsableAnchorOverride = m_UsableAnchor.position;
        }

        //Determine if this icon is visible on screen
        var viewportCoordinates = MonoSingleton<HUD>.Instance.WorldPositionToUIViewport(m_UsableAnchorOverride);
        
        // If the anchor projects outside the HUD viewport, the icon is hidden instead of placed.
        if (viewportCoordinates.x < 0f || viewportCoordinates.x > 1f || viewportCoordinates.y < 0f || viewportCoordinates.y > 1f)
        {
            ChangeIconState(IconState.INACTIVE);
            return;
        }

        var uiWorldPosition = MonoSingleton<HUD>.Instance.WorldPositionToUIWorld(m_UsableAnchorOverride);
        
        //Hide all the lines
        HideAllMyLines();
            
        // Determine the order in which the lines will be tested
        bool useIfAvailable = m_CurrentPositionOverride == UseIconButtonLine.Position.AUTO || m_CurrentPositionOverride == UseIconButtonLine.Position.AUTO_LOCKED;
        UseIconButtonLine.Position[] orderedPositions;
        // && binds tighter than ||. Under AUTO with the anchor at viewport (0.7, 0.3), the order
        // is DOWN_RIGHT, TOP_RIGHT, DOWN_LEFT, TOP_LEFT. A forced TOP_LEFT skips the first branch
        // and gives TOP_LEFT, DOWN_LEFT, TOP_RIGHT, DOWN_RIGHT.
        if (useIfAvailable && viewportCoordinates.x > 0.5f || (m_CurrentPositionOverride == UseIconButtonLine.Position.TOP_RIGHT || m_CurrentPositionOverride == UseIconButtonLine.Position.DOWN_RIGHT))
        {
            orderedPositions = (useIfAvailable && viewportCoordinates.y < 0.5f || m_CurrentPositionOverride == UseIconButtonLine.Position.DOWN_RIGHT) ?
                new[] {UseIconButtonLine.Position.DOWN_RIGHT, UseIconButtonLine.Position.TOP_RIGHT, UseIconButtonLine.Position.DOWN_LEFT, UseIconButtonLine.Position.TOP_LEFT} :
                new[] {UseIconButtonLine.Position.TOP_RIGHT, UseIconButtonLine.Position.DOWN_RIGHT, UseIconButtonLine.Position.TOP_LEFT, UseIconButtonLine.Position.DOWN_LEFT};
        }
        else
        {
            orderedPositions = (useIfAvailable && viewportCoordinates.y > 0.5f || m_CurrentPositionOverride == UseIconButtonLine.Position.TOP_LEFT) ? 
                new[] {UseIconButtonLine.Position.TOP_LEFT, UseIconButtonLine.Position.DOWN_LEFT, UseIconButtonLine.Position.TOP_RIGHT, UseIconButtonLine.Position.DOWN_RIGHT} : 
                new[] {UseIconButtonLine.Position.DOWN_LEFT, UseIconButtonLine.Position.TOP_LEFT, UseIconButtonLine.Position.DOWN_RIGHT, UseIconButtonLine.Position.TOP_RIGHT};
        }

        Dictionary<UseIconButtonLine, Vector3> viableChoices = new Dictionary<UseIconButtonLine, Vector3>();
        

        // Positions with no matching line are skipped, so a prefab may provide fewer than four
        // lines.
        foreach (var orderedPosition in orderedPositions)
        {
            //Get corresponding line
            UseIconButtonLine line = m_MyLines.FirstOrDefault(arg => arg.LinePosition == orderedPosition);
            if (line == null)
            {
                continue;
            }
            RectTransform rectTransform = line.GetComponent<RectTransform>();
            Rect lineRect = rectTransform.rect;
            Vector3 extremityOffset;

            // Picks the line corner nearest the anchor: a TOP_RIGHT line uses its bottom-left
            // corner (xMin, yMin), and a DOWN_LEFT line uses its top-right corner.
            switch (orderedPosition)
            {
                case UseIconButtonLine.Position.TOP_RIGHT:
                    extremityOffset = new Vector3(lineRect.xMin, lineRect.yMin, 0f);
                    break;
                case UseIconButtonLine.Position.TOP_LEFT:
                    extremityOffset = new Vector3(lineRect.xMax, lineRect.yMin, 0f);
                    break;
                case UseIconButtonLine.Position.DOWN_RIGHT:
                    extremityOffset = new Vector3(lineRect.xMin, lineRect.yMax, 0f);
                    break;
                case UseIconButtonLine.Position.DOWN_LEFT:
                    extremityOffset = new Vector3(lineRect.xMax, lineRect.yMax, 0f);
                    break;
                default:
                    extremityOffset = Vector3.zero;
                    break;
            }
            
            // Shifts the icon instance so that this corner of the line, at its local offset, lands
            // on the anchor's UI point.
            Vector3 finalPosition = uiWorldPosition - (rectTransform.localPosition + extremityOffset);

            // Check if the sides of the line are visible in screen
            Vector3 uiTopRight = MonoSingleton<HUD>.Instance.UIWorldToUIViewport(new Vector3(finalPosition.x + 125, finalPosition.y + 125, finalPosition.z));
            Vector3 uiBottomLeft = MonoSingleton<HUD>.Instance.UIWorldToUIViewport(new Vector3(finalPosition.x - 125, finalPosition.y - 125, finalPosition.z));

            bool isOut = uiBottomLeft.x < 0f || uiTopRight.x > 1f || uiBottomLeft.y < 0f || uiTopRight.y > 1f;
            
            if (!isOut)
            {
                viableChoices.Add(line, finalPosition);
            }
        }

        //All the lines go out of the screen
        if (!viableChoices.Any())
        {
            // If no line fits on screen, the icon is hidden rather than drawn off-screen.
            ChangeIconState(IconState.INACTIVE);
            return;
        }

        //Check the viable choices to see if someone pass through tiles or entities

        // The line to use and it's position relative to the HUD
        UseIconButtonLine whichLinetoUse = null;
        Vector3 whichPositionToUse = Vector3.zero;

        // Each viable candidate is cast from its world point along the camera's forward direction
        // through every layer except Tile. The first candidate with no hit wins.
        if (MonoSingleton<GameCamera>.Instance != null)
        {
            Vector3 cameraDirection = MonoSingleton<GameCamera>.Instance.transform.forward;

            //Try to find a choice that does not have an obstacle between the end of the line and the camera
            foreach (KeyValuePair<UseIconButtonLine, Vector3> tuple in viableChoices)
            {
                if (Physics.Raycast(MonoSingleton<HUD>.Instance.UIWorldToWorldPosition(tuple.Value), cameraDirection, float.PositiveInfinity, ALL_LAYERS_EXCEPT_TILE_MASK))
                {
                    continue;
                }
                whichLinetoUse = tuple.Key;
                whichPositionToUse = tuple.Value;
                break;
            }
        }

        // At the end, no viable choices have been found, we so take the first one
        if (whichLinetoUse == null)
        {
            // Used when no camera is found, or when every candidate's raycast hits something.
            whichLinetoUse = viableChoices.Keys.First();
            whichPositionToUse = viableChoices.Values.First();
        }

        //Save the current orientation if needed (AUTO_LOCK)
        if (m_PositionOverride == UseIconButtonLine.Position.AUTO_LOCKED || m_PositionOverride == UseIconButtonLine.Position.AUTO)
        {
            // Remembers the chosen side; the next INACTIVE transition restores m_PositionOverride.
            m_CurrentPositionOverride = whichLinetoUse.LinePosition;
        }

        whichLinetoUse.gameObject.SetActive(true);
        m_UseIconInstance.transform.position = whichPositionToUse;
    }

    private void HideAllMyLines()
    {
        foreach (UseIconButtonLine line in m_MyLines)
        {
            line.gameObject.SetActive(false);
        }
    }

    private void ChangeIconState(IconState newState)
    {
        // INACTIVE takes effect immediately. Visible states are placed now but set m_State only at
        // the end of the frame in ChangeIconStateCoroutine, so State still reports the old value
        // until then.
        if (newState == IconState.INACTIVE)
        {
            m_CurrentPositionOverride = m_PositionOverride;
            if (m_UseIconInstance && m_UseIconInstance.gameObject)
            {
                SetButtonInteractability(false);
                HideAllMyLines();
            }

            // After any use this turn, each icon hidden afterwards also sets Force Inactive.
            if (s_HasAnIconBeenUsedThisTurn && m_UseIconAnimator != null)
            {
                m_UseIconAnimator.SetBool(FORCE_INACTIVE_HASH, true);
            }

            m_State = newState;
            return;
        }

        // Requests to show an off-screen icon are ignored.
        if (m_IsVisible == false)
        {
            return;
        }

        // Coming from INACTIVE, clears the force flag and any pending Inactive and PressedSuccess
        // triggers so the show animation can play.
        if (m_UseIconAnimator && m_State == IconState.INACTIVE)
        {
            m_UseIconAnimator.SetBool(FORCE_INACTIVE_HASH, false);
            m_UseIconAnimator.ResetTrigger(INACTIVE_HASH);
            m_UseIconAnimator.ResetTrigger(PRESSED_SUCCESS_HASH);
        }
        UpdatePosition(newState);
        // Started by name, which is what lets LoadStateData stop it with StopCoroutine(string).
        StartCoroutine("ChangeIconStateCoroutine", newState);
    }

    protected IEnumerator ChangeIconStateCoroutine(IconState newState)
    {
        yield return new WaitForEndOfFrame();

        // The icon is only for action, and we are in think phase, so it should be inactive.
        if (newState == IconState.AVAILABLE &&  m_OnlyShowWhenUsable && !MonoSingleton<TurnManager>.Instance.IsActionPhase)
        {
            ChangeIconState(IconState.INACTIVE);
        }
        else
        {
            m_UseIconAnimator.SetBool(IS_INTERACTABLE_HASH, newState == IconState.USABLE);
            SetButtonInteractability(true);
            m_State = newState;
        }
    }

    private IEnumerator UpdatePositionOnNextFrame(IconState nextState)
    {
        yield return new WaitForEndOfFrame();
        
        if (Camera.main != null)
        {
            UpdatePosition(nextState);
        }
    }

    private void SetButtonInteractability(bool isInteractable)
    {
        if (m_UseIconInstance == null)
        {
            return;
        }

        // Clearing the Image raycast target as well keeps a disabled icon from catching UI pointer
        // events.
        m_UseIconInstance.GetComponent<Button>().interactable = isInteractable;
        m_UseIconInstance.GetComponent<Image>().raycastTarget = isInteractable;
        
        // Pressed is always cleared; of Active and Inactive, only the trigger opposing the new
        // mode is reset.
        m_UseIconAnimator.ResetTrigger(PRESSED_HASH);
        if (isInteractable)
        {
            m_UseIconAnimator.ResetTrigger(INACTIVE_HASH);
        }
        else
        {
            m_UseIconAnimator.ResetTrigger(ACTIVE_HASH);
        }
    }

    public bool IsIconVisible()
    {
        return m_UseIconInstance.gameObject.activeSelf;
    }
    
    /// <summary>
    /// Presses the icon from code by invoking its onClick. It does nothing while
    /// m_OnlyTriggerThroughIcon is set, which is the default.
    /// </summary>
    public void ClickMe()
    {
        if (m_OnlyTriggerThroughIcon)
        {
            return;
        }

        Button btn = m_UseIconInstance.GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.Invoke();
        }
    }

    private void OnUseAttempt(UsableEntity.UseAttemptParam param)
    {
        // Counts a successful use of this icon's usable, from whatever source, as a click, unless
        // an icon was already used this turn.
        if (m_UseableEntity == param.useable && param.hasSucceeded && !s_HasAnIconBeenUsedThisTurn)
        {
            WasUsedSuccessfully();
        }
    }

    /// <summary>
    /// The shared flag is set before ChangeIconState, so the hide that follows also sets Force
    /// Inactive. The event name comes from the usable's AbilityNeededToUse.
    /// </summary>
    private void WasUsedSuccessfully()
    {
        m_HasEverBeenClicked = true;
        if (m_UseIconAnimator)
        {
            m_UseIconAnimator.SetTrigger(PRESSED_SUCCESS_HASH);
        }

        EventManager.Instance.SendEvent(MonoSingleton<GlobalParameters>.Instance.GetCompanionAbilityClickedEvent(m_UseableEntity.AbilityNeededToUse.ToString()));
        s_HasAnIconBeenUsedThisTurn = true;
        ChangeIconState(IconState.INACTIVE);
    }

    public void OnClickDummy()
    {
    }

    public void OnClickUse()
    {
        if (m_State != IconState.USABLE)
        {
            return;
        }

        // Commands target the usable's own face, falling back to this object's face when the
        // usable is off-grid.
        var myFace = NavigationCube.GetCubeFaceOwningEntity(m_UseableEntity.gameObject);
        
        //for example the button, it does not belong to any cube but it's the player / companion who needs to
        if (!myFace.IsValid)
        {
            myFace = NavigationCube.GetCubeFaceOwningEntity(gameObject);
        }

        // BIG_JUMP has no case here; its clicks go through OnClickBigJump and OnClickHover.
        switch (m_IconType)
        {
            case IconType.MAIN_CHARACTER:
                if (m_OptionalPlayerController != null && m_OptionalPlayerController.CommandUse(m_UseableEntity, myFace))
                {
                    WasUsedSuccessfully();
                }
                break;

            case IconType.COMPANION:
			case IconType.DISTANT_SHOOT:
				if (m_OptionalCompanionEntity != null && m_OptionalCompanionEntity.CommandUse(m_UseableEntity, myFace, m_UsableAnchor))
                {
                    WasUsedSuccessfully();
                }
                break;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this does not check m_State, and it reads TurnCounter from a
    /// ControlPanel on this object. The counter goes to the animator before the hack command. A
    /// counter of zero completes the use; any other value only sets the shared flag, leaving the
    /// icon up.
    /// </summary>
    public void OnClickHack()
    {
        if (m_OptionalCompanionEntity == null)
        {
            return;
        }

        ControlPanel controlPanel = GetComponent<ControlPanel>();
        if (m_UseIconAnimator)
        {
            m_UseIconAnimator.SetInteger(TURN_COUNTER_HASH, controlPanel.TurnCounter);
        }
        if (m_OptionalCompanionEntity.CommandHack(m_UseableEntity))
        {
            if (controlPanel.TurnCounter == 0)
            {
                WasUsedSuccessfully();
            }
            else
            {
                s_HasAnIconBeenUsedThisTurn = true;
            }
        }
    }

    public void OnClickBigJump()
    {
        // Needs both actors and a USABLE state.
        if (m_OptionalCompanionEntity == null || m_OptionalPlayerController == null || m_State != IconState.USABLE)
        {
            return;
        }

        // The landing cube is recovered from this object's position, which UpdateStateForBigJump
        // moved there.
        var companionEntityPosition = NavigationCube.GetCubeByGridPosition(NavigationCube.ConvertWorldPositionToGridCoord(transform.position));

        var jumpPadMapCoord = new NavigationCube.Face(companionEntityPosition, NavigationCube.Direction.UP);
        // The conditions short-circuit left to right. Use is called only when the face is valid
        // and the companion isn't waiting, and the player jump is commanded only after Use
        // succeeds.
        if (jumpPadMapCoord.IsValid && m_UseableEntity != null && !m_OptionalCompanionEntity.IsWaiting() && m_UseableEntity.Use(m_OptionalCompanionEntity.gameObject) && m_OptionalPlayerController.CommandBigJump(jumpPadMapCoord))
        {
            WasUsedSuccessfully();
        }
    }

    public void OnClickHover()
    {
        if (m_OptionalCompanionEntity == null || m_State != IconState.USABLE)
        {
            return;
        }

        // Like OnClickBigJump, this reads the cube at this object's position and takes its UP
        // face.
        var companionEntityPosition = NavigationCube.GetCubeByGridPosition(NavigationCube.ConvertWorldPositionToGridCoord(transform.position));
        var jumpPadMapCoord = new NavigationCube.Face(companionEntityPosition, NavigationCube.Direction.UP);

        var hoverPlate = jumpPadMapCoord.GetFirstEntityComponentOnFace<HoverPlate>();
        var hoverPlateFace = NavigationCube.GetCubeFaceOwningEntity(hoverPlate.LinkedHoverPlate.gameObject);
        // The jump target is the face of the plate linked to the one found here. The player is
        // commanded first; the companion is commanded only if the player is absent or the player's
        // command returns false.
        if (hoverPlateFace.IsValid && ((m_OptionalPlayerController != null && m_OptionalPlayerController.CommandBigJump(hoverPlateFace)) || m_OptionalCompanionEntity.CommandBigJump(hoverPlateFace)))
        {
            WasUsedSuccessfully();
        }
    }

    /// <summary>
    /// Refreshes the registered BIG_JUMP icons between turns, clearing the shared flag first so the
    /// refresh starts with no use recorded.
    /// </summary>
    public static void UpdateVisibilityOutsideTurn()
    {
        HasAnIconBeenUsedThisTurn = false;
        foreach (UseIconButton useIconButton in s_UseIconButtonThatNeedUpdateOutsideTurn)
        {
            useIconButton.UpdateVisibility();
        }
    }

    /// <summary>
    /// Empties the static registry.
    /// </summary>
    public static void ResetRuntime()
    {
        s_UseIconButtonThatNeedUpdateOutsideTurn.Clear();
    }

    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        // Saves nothing; LoadStateData rebuilds every runtime field.
        return null;
    }

    /// <summary>
    /// Only the section becoming current does anything. Each call registers the turn callbacks and
    /// clears clicks, visibility, orientation and animator flags.
    /// </summary>
    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        if (!isCurrentSection)
        {
            return;
        }

        TurnManager.Instance.Register(TurnManager.Faction.FACTION_PLAYER, OnTurnThink, OnTurnAction);
        TurnManager.Instance.RegisterInnerTurn(TurnManager.InnerFaction.FACTION_USE_ICON_BEFORE_MOVE, OnInnerTurnBeforeMove);
        TurnManager.Instance.RegisterInnerTurn(TurnManager.InnerFaction.FACTION_USE_ICON_AFTER_MOVE, OnInnerTurnAfterMove);

        // Any pending state change from the previous section is stopped before the state is forced
        // back to INACTIVE.
        StopCoroutine("ChangeIconStateCoroutine");
        m_HasEverBeenClicked = false;
        m_State = IconState.INACTIVE;
        m_IsVisible = true;
        m_CurrentPositionOverride = m_PositionOverride;

        if (m_UseIconAnimator != null)
        {
            m_UseIconAnimator.SetBool(FORCE_INACTIVE_HASH, false);
            m_UseIconAnimator.ResetTrigger(INACTIVE_HASH);
            m_UseIconAnimator.ResetTrigger(PRESSED_SUCCESS_HASH);
            m_UseIconAnimator.SetBool(IS_INTERACTABLE_HASH, false);
        }
        SetButtonInteractability(false);

        if (m_IconType == IconType.BIG_JUMP)
        {
            s_UseIconButtonThatNeedUpdateOutsideTurn.Add(this);
        }
    }
}
