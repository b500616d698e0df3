/*
 * Moves a platform node by node along a path in step with the turn manager, in one of two modes
 * set by the action type. In switch mode, an event toggles the platform's registration in the NPC
 * faction; each think step then shifts its navigation cubes' link-detection positions to the next
 * node, and each action step lets Update glide it there. In move-immediately mode, a pre-event
 * alert makes the same shift and registers an action in the current faction, and the event itself
 * starts the glide. Update also holds the move while a player or moveable entity on the platform
 * is still logically moving.
 */
using UnityEngine;


[RequireComponent(typeof(EventListener))]
[RequireComponent(typeof(LaserPathMonitor))]
public class MovingPlatform : MonoBehaviour, LevelController.ILevelEntity
{
    public enum ActionType
    {
        SWITCH_ON_OFF = 0,
        MOVE_IMMEDIATELY = 1
    }

    [Tooltip("Path followed by the object. Its initial position will be automatically set to the 1st node of the path")]
    [SerializeField] PathRoot m_MovingPath = null;
    [Tooltip("Action when receiving event from EventListener (Switch path activity on/off, or Move instantly)")]
    [SerializeField] ActionType m_ActionOnEvent = ActionType.SWITCH_ON_OFF;
    [Tooltip("Object movement speed during turn (in m/s)")]
    [SerializeField] float m_MoveSpeed = 2.0f;
    [Tooltip("Is the platform move active on game start ? (used by SWITCH_ON_OFF platforms only)")]
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("m_IsActiveAtStart")]
    bool m_IsOnAtStart = true;
    [Tooltip("The distance between each water disturbance effect")]
    [SerializeField] float m_DeltaWaterEffect = 1.0f;
    [Tooltip("The FX that will be played when platform is triggered")]
    [SerializeField] ParticleSystem m_OnTriggerFX = null;
    
    
    public bool CanMove
    {
        get { return m_CanMove; }
        set { m_CanMove = value; }
    }
    
    public bool IsPathValid
    {
        get { return m_MovingPath != null; }
    }

    void Awake()
    {
        m_LaserMonitor = GetComponent<LaserPathMonitor>();
        
        EventListener eventListener = GetComponent<EventListener>();
        // Handlers are chosen once here. Move-immediately platforms also get the pre-event alert
        // callback, which prepares the target and the turn registration that the event's glide
        // relies on.
        switch(m_ActionOnEvent)
        {
        case ActionType.SWITCH_ON_OFF:
            eventListener.Register(OnSwitchOnOffEvent);
            break;
        case ActionType.MOVE_IMMEDIATELY:
            eventListener.Register(OnMoveImmediatelyEvent, OnMoveImmediatelyPreEventAlert);
            break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While a remembered rider monitor still reports logical movement, the platform waits.
        // Once it stops, the monitor is forgotten and the move continues on the same frame.
        if(m_MovingMonitor != null)
        {
            if(!m_MovingMonitor.LogicalMovingState)
                m_MovingMonitor = null;
            else
                return;
        }
        
        // The action step or the move event sets this flag, and MoveToNextNode clears it, so each
        // glide covers one leg.
        if(!m_IsUpdateMoveStarted)
            return;
        
        if(!m_CanMove)
            return;

        UpdatePosition();

        // Check if we've reach target
        m_TurnTime += Time.deltaTime;
        // Arrival is judged by elapsed time against the leg duration rather than by distance to
        // the target.
        if(m_TurnTime >= m_TurnDuration)
        {
            // Update laser interactions only once.
            if(m_ShouldUpdateLaser)
            {
                m_LaserMonitor.UpdateAfterChange(true, true, true);
                m_ShouldUpdateLaser = false;
            }

            if(!m_CanMove)
                return;

            // The laser flag is re-armed for the next leg. Advancing to the next node also stops
            // further movement until the next action step or event.
            m_ShouldUpdateLaser = true;
            MoveToNextNode();
            // Child monitors were marked logically moving when the target was pre-set; clearing
            // them here ends that state now that the platform has arrived.
            SetMovingStateOfMovingEntityMonitor(false);
            m_MovingMonitor = null;

            // Start an inner turn if needed
            PlayerController player = PlayerController.OptionnalInstance;
            // The phase is read before the turn manager is notified, so the inner-turn requests
            // below use the phase as it was on arrival.
            bool isActionPhase = MonoSingleton<TurnManager>.Instance.IsActionPhase;
            if(player != null && isActionPhase)
            {
                player.PleaseStartAnInnerTurnWhenPossible();
            }
            
            if(m_ActionOnEvent == ActionType.SWITCH_ON_OFF)
            {
                // Notify turn finished
                MonoSingleton<TurnManager>.Instance.NotifyFinishedAction(m_MyFaction, OnTurnActionSwitchOnOff);
            }
            else if(m_ActionOnEvent == ActionType.MOVE_IMMEDIATELY)
            {
                // Stop movement
                m_IsActive = false;
                
                // A move-immediately leg ends by closing the inner turn if one is running,
                // dropping its action registration and reporting the action finished.
                if(MonoSingleton<TurnManager>.Instance.IsInnerPhase)
                {
                    MonoSingleton<TurnManager>.Instance.NotifyFinishedInnerTurn(OnTurnActionMoveImmediately);
                }
                MonoSingleton<TurnManager>.Instance.UnRegister(m_MyFaction, null, OnTurnActionMoveImmediately);
                MonoSingleton<TurnManager>.Instance.NotifyFinishedAction(m_MyFaction, OnTurnActionMoveImmediately);
                
                // Start an inner turn if needed
                if(player != null && !isActionPhase)
                {
                    player.PleaseStartAnInnerTurnWhenPossible();
                }
            }
        }
        else
            m_LaserMonitor.ToggleLaserSource(false);
    }

    /// <summary>
    /// Pre-positions for the coming leg: link detection on child navigation cubes is moved by the
    /// offset to the target before the platform itself moves, between laser before and after
    /// updates. For example, with the platform at (0,0,0) and the target at (2,0,0), a cube at
    /// (1,0,0) is detected at (3,0,0).
    /// </summary>
    void SetPlatformCubePositionToTargetPos()
    {
        if(m_Target == null)
            return;
        
        // Laser Restore (before)
        m_LaserMonitor.UpdateBeforeChange(false);

        // Update the position used by NaviguationCube class
        NavigationCube[] cubes = GetComponentsInChildren<NavigationCube>();
        if(cubes.Length != 0)
        {
            Vector3 delta = m_Target.position - transform.position;
            foreach(NavigationCube cube in cubes)
                cube.PositionUsedByLinkDetection = cube.transform.position + delta;
        }

        // Laser Adjust (after)
        m_LaserMonitor.UpdateAfterChange(false, true, false);

        // Riders' monitors are flagged as moving so they count as in motion until Update clears
        // the flag on arrival.
        SetMovingStateOfMovingEntityMonitor(true);
    }

    void SetMovingStateOfMovingEntityMonitor(bool flag)
    {
        MovingEntityMonitor[] movingMonitorList = GetComponentsInChildren<MovingEntityMonitor>();
        foreach(MovingEntityMonitor movingMonitor in movingMonitorList)
        {
            movingMonitor.LogicalMovingState = flag;
        }
    }

    /// <summary>
    /// Advances the path and builds a speed profile for the leg from the previous target to the new
    /// one. The leg is measured between node positions, not from the current transform.
    /// </summary>
    void MoveToNextNode()
    {
        Transform lastTarget = m_Target;
        
        if(m_MovingPath == null)
            return;

        m_MovingPath.MoveToNextNode();
        m_Target = (m_MovingPath != null && m_MovingPath.CurrentNode != null) ? m_MovingPath.CurrentNode.transform : null;
        m_IsUpdateMoveStarted = false;
        m_TurnTime = 0;
        m_CurrentSpeed = 0.0f;

        // compute acceleration for linear uniform accelerated movement.
        float distToTravel = (m_Target != null && lastTarget != null) ? (m_Target.position - lastTarget.position).magnitude : 0.0f;
        // A quarter of the leg is spent accelerating and a quarter braking, leaving the middle
        // half as cruise. With a distance of 4 and a speed of 2, the duration is 2 s, the
        // acceleration time 2/3 s, the acceleration 4.5 m/s² and the peak 3 m/s, so the average
        // speed equals the configured speed.
        float maxAccelerationDistance = distToTravel * DISTANCE_RATIO_FOR_ACCELERATION;
        // The acceleration time always works out to a third of the duration. A zero-length leg, or
        // one with a missing node, gives zero times, so Update finishes it on its first frame.
        m_TurnAccelDuration = (distToTravel > 0.0f) ? ((2.0f * distToTravel * maxAccelerationDistance) / (m_MoveSpeed * (2.0f * maxAccelerationDistance + distToTravel))) : 0.0f;
        m_StartEndAcceleration = (m_TurnAccelDuration > 0.0f) ? ((2.0f * maxAccelerationDistance) / (m_TurnAccelDuration * m_TurnAccelDuration)) : 0.0f;
        m_TurnDuration = distToTravel / m_MoveSpeed;
    }

    void UpdatePosition()
    {
        if(m_Target == null)
            return;

        // Integrates the profile each frame: speed rises while the time is under the acceleration
        // time, falls in the last window of that length, and stays unchanged in between.
        if(m_TurnTime < m_TurnAccelDuration)
        {
            m_CurrentSpeed += m_StartEndAcceleration * Time.deltaTime;
        }
        else if(m_TurnTime > (m_TurnDuration - m_TurnAccelDuration))
        {
            m_CurrentSpeed -= m_StartEndAcceleration * Time.deltaTime;
        }
        
        Vector3 dirVect = (m_Target.position - transform.position);
        Vector3 nextPos = dirVect.normalized * m_CurrentSpeed * Time.deltaTime;
        // If this frame's step would reach or pass the target, the platform snaps onto it instead
        // of overshooting.
        if(dirVect.sqrMagnitude > nextPos.sqrMagnitude)
            transform.position += nextPos;
        else
            transform.position = m_Target.position;

        // A water effect fires each time the platform is more than m_DeltaWaterEffect in
        // straight-line distance from where the last one fired.
        if(Vector3.Distance(transform.position, m_LastWaterEffectPosition) > m_DeltaWaterEffect)
        {
            MonoSingleton<WaterEffectManager>.Instance.TriggerWaterEffect(transform.position, 0.5f);
            m_LastWaterEffectPosition = transform.position;
        }
    }

    /// <summary>
    /// Think step of a switched-on platform: it pre-positions for the next leg and reports finished
    /// even without a path, so the turn can advance.
    /// </summary>
    void OnTurnThinkSwitchOnOff()
    {
        if(IsPathValid)
            SetPlatformCubePositionToTargetPos();

        MonoSingleton<TurnManager>.Instance.NotifyFinishedThink(m_MyFaction, OnTurnThinkSwitchOnOff);
    }

    void OnTurnActionSwitchOnOff()
    {
        // The glide starts only with a valid path; Update then moves the platform during this
        // action step.
        m_IsUpdateMoveStarted = IsPathValid;
    }

    void OnSwitchOnOffEvent()
    {
        if(!IsPathValid)
            return;

        // Switch-mode platforms act in the NPC faction, and each event flips between registered
        // and unregistered. The trigger effect plays only when switching on.
        m_MyFaction = TurnManager.Faction.FACTION_NPC;
        m_IsActive = !m_IsActive;

        if(m_IsActive)
        {
            if(m_OnTriggerFX != null)
            {
                m_OnTriggerFX.Play();
            }
            
            MonoSingleton<TurnManager>.Instance.Register(m_MyFaction, OnTurnThinkSwitchOnOff, OnTurnActionSwitchOnOff);
        }
        else
        {
            MonoSingleton<TurnManager>.Instance.UnRegister(m_MyFaction, OnTurnThinkSwitchOnOff, OnTurnActionSwitchOnOff);
        }
    }

    /// <summary>
    /// When no move is in progress the inner turn is closed at once; while the platform is active,
    /// Update closes it on arrival.
    /// </summary>
    void OnTurnActionMoveImmediately()
    {
        if(!m_IsActive)
        {
            MonoSingleton<TurnManager>.Instance.NotifyFinishedInnerTurn(OnTurnActionMoveImmediately);
        }
    }

    void OnMoveImmediatelyPreEventAlert()
    {
        if(!IsPathValid)
            return;
        
        // Marking the platform active makes its inner-turn action wait for arrival. The target is
        // then pre-set, and the action is registered under whichever faction is currently playing.
        m_IsActive = true;

        SetPlatformCubePositionToTargetPos();
        
        // Register turn action to give inner turn
        m_MyFaction = MonoSingleton<TurnManager>.Instance.CurrentFaction;
        MonoSingleton<TurnManager>.Instance.Register(m_MyFaction, null, OnTurnActionMoveImmediately, true);
    }

    void OnMoveImmediatelyEvent()
    {
        if(!IsPathValid)
            return;
        
        // The target was already set by the pre-event alert; this only lets Update start moving.
        m_IsUpdateMoveStarted = true;

        if(m_OnTriggerFX != null)
        {
            m_OnTriggerFX.Play();
        }
    }

    /// <summary>
    /// Rewinds the path and snaps the platform and its cubes' link-detection positions onto the
    /// first node. It then advances again, so the target becomes the second node, with timing for
    /// that first leg.
    /// </summary>
    void InitPositionAndFirstNodeTarget()
    {
        m_Target = null;
        if(m_MovingPath != null)
        {
            m_MovingPath.ResetPath();
            MoveToNextNode();
            if(m_MovingPath.CurrentNode != null)
            {
                transform.position = m_MovingPath.CurrentNode.transform.position;

                // Update the position used by NaviguationCube class
                NavigationCube[] cubes = GetComponentsInChildren<NavigationCube>();
                foreach(NavigationCube cube in cubes)
                    cube.PositionUsedByLinkDetection = cube.transform.position;
            }
            MoveToNextNode();
        }
        m_LastWaterEffectPosition = transform.position;
    }

    void OnEntityAddedToFace(NavigationCube.AddRemoveFaceEntityMessageArgs arg)
    {
        MemoriseMovingMonitorIfItWantsToMove(arg.Entity);
    }

    void OnEntityRemovedFromFace(NavigationCube.AddRemoveFaceEntityMessageArgs arg)
    {
        MemoriseMovingMonitorIfItWantsToMove(arg.Entity);
    }
    
    /// <summary>
    /// Only players and moveable entities are tracked. If one entering or leaving a platform face
    /// is still logically moving, Update waits for it before continuing.
    /// </summary>
    void MemoriseMovingMonitorIfItWantsToMove(GameObject entity)
    {
        if(entity.GetComponent<PlayerController>() == null && entity.GetComponent<MoveableEntity>() == null)
            return;

        MovingEntityMonitor movingMonitor = entity.GetComponent<MovingEntityMonitor>();
        if(movingMonitor != null && movingMonitor.LogicalMovingState)
        {
            m_MovingMonitor = movingMonitor;
        }
    }


    // ILevelEntity implementation
    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        LevelController.StateData stateData = new LevelController.StateData();
        // Only the transform is stored; path progress and motion state are rebuilt by
        // LoadStateData.
        stateData.RecordTransformData("transform", transform);

        return stateData;
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        // Move immediately
        if(m_ActionOnEvent == ActionType.MOVE_IMMEDIATELY && IsPathValid)
        {
            // Move-immediately platforms register their inner-turn action under the platform inner
            // faction on every load.
            MonoSingleton<TurnManager>.Instance.RegisterInnerTurn(TurnManager.InnerFaction.FACTION_PLATFORM, OnTurnActionMoveImmediately);
        }

        stateData.ApplyToNativeTransform("transform", transform);

        // reset
        m_IsUpdateMoveStarted = false;
        // Every motion field returns to its declared default before the path is rebuilt.
        m_TurnTime = 0;
        m_TurnDuration = 0;
        m_TurnAccelDuration = 0;
        m_CurrentSpeed = 0;
        m_StartEndAcceleration = 1.0f;
        m_Target = null;
        m_IsActive = false;
        m_MovingMonitor = null;
        m_ShouldUpdateLaser = true;
        m_CanMove = true;
        // When the path yields a first node, this overwrites the restored transform, returning the
        // platform to its path start.
        InitPositionAndFirstNodeTarget();

        if(m_OnTriggerFX != null)
        {
            m_OnTriggerFX.Stop();
        }

        // m_IsActive is preset to the opposite of the start setting because OnSwitchOnOffEvent
        // flips it. For example, on-at-start true gives false, then true, and the platform
        // registers for turns.
        if(isCurrentSection && IsPathValid && (m_ActionOnEvent == ActionType.SWITCH_ON_OFF))
        {
            // Update position relative to section active state (on screen or not).
            m_IsActive = !m_IsOnAtStart;
            OnSwitchOnOffEvent();
        }
    }
    
    /// <summary>
    /// Forgets any remembered rider monitor, so the first Update after loading does not wait on it.
    /// </summary>
    void OnLevelEntitiesStateDataLoaded(bool isCurrentSection)
    {
        m_MovingMonitor = null;
    }

    //-- Protected variable
    protected LaserPathMonitor m_LaserMonitor;

    //--- Private variables
    MovingEntityMonitor m_MovingMonitor;
    /// <summary>
    /// Faction used for turn registration: set to NPC by switch events, and to the current faction
    /// by the move-immediately alert.
    /// </summary>
    TurnManager.Faction m_MyFaction = TurnManager.Faction.FACTION_TRAP;
    
    float m_TurnTime = 0;
    float m_TurnDuration = 0;
    float m_TurnAccelDuration = 0;
    float m_CurrentSpeed = 0;
    float m_StartEndAcceleration = 1.0f;
    /// <summary>
    /// Fraction of each leg spent accelerating, and again spent braking.
    /// </summary>
    const float DISTANCE_RATIO_FOR_ACCELERATION = 0.25f;

    Vector3 m_LastWaterEffectPosition = Vector3.zero;

    Transform m_Target = null;
    bool m_IsActive = false;
    /// <summary>
    /// True only while a leg's glide is under way.
    /// </summary>
    bool m_IsUpdateMoveStarted = false;
    bool m_ShouldUpdateLaser = true;
    bool m_CanMove = true;
}
