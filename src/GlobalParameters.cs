/*
 * Holds tunable game-wide values in one singleton component: fixed cube dimensions as constants,
 * and inspector-editable event names, element and teleporter keys, companion ability settings,
 * exploration pickup motion, laser power and use-icon line geometry. Each serialized field is read
 * through a get-only property, so other code reads the values and only the inspector sets them.
 * Companion ability event names are built on demand by appending a configured suffix to an ability
 * key. Unlock cube counts are looked up by ability key, with 0 as the fallback.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Since it's a game with OverWorld maps, and scrolling (not going to another screen
/// but rather animating inspector x position), it's pretty important to be able to modify
/// some constants etc. without having to dig inside code.
/// This singleton will hold all such data.
/// </summary>
public class GlobalParameters : MonoSingleton<GlobalParameters>
{
    /// <summary>
    /// Built from the constants below; const values are fixed at compile time, so declaring them
    /// after this field is fine. With both sizes at 2, each component is 2.
    /// </summary>
    public static readonly Vector3 CubeDimensions = new Vector3(CubeSize, CubeHeight, CubeSize);
    /// <summary>
    /// Per-axis reciprocals of CubeDimensions, 0.5 on each axis with the current constants, so a
    /// world position can be turned into cube units by multiplying instead of dividing.
    /// </summary>
    public static readonly Vector3 InversedCubeDimensions = new Vector3(1 / CubeSize, 1 / CubeHeight, 1 / CubeSize);
    public const float CubeSize = 2.0f;
    public const float CubeHeight = 2.0f;
    /// <summary>
    /// Equals half of CubeHeight but is not derived from it, so changing CubeHeight leaves this
    /// value as it is.
    /// </summary>
    public const float CubeHalfHeight = 1.0f;

    /// <summary>
    /// Event names are plain strings, so senders and listeners going through EventManager only
    /// match while they use the same value; renaming one in the inspector changes what both sides
    /// exchange.
    /// </summary>
    public string FadingOutStartEvent { get { return m_FadingOutStartEvent; } }
    [Header("Events Used by Code")]
    [Tooltip("The event that is going to send to EventManager when curtain starts to fade out")]
    [SerializeField]
    protected string m_FadingOutStartEvent = "FadingOutStart";

    public string FadingInStartEvent { get { return m_FadingInStartEvent; } }
    [Tooltip("The event that is going to send to EventManager when curtain starts to fade in")]
    [SerializeField]
    protected string m_FadingInStartEvent = "FadingInStart";

    public string FadingOutEndEvent { get { return m_FadingOutEndEvent; } }
    [Tooltip("The event that is going to send to EventManager when curtain completed fading out")]
    [SerializeField]
    protected string m_FadingOutEndEvent = "FadingOutEnd";

    public string FadingInEndEvent { get { return m_FadingInEndEvent; } }
    [Tooltip("The event that is going to send to EventManager when curtain completed fading in")]
    [SerializeField]
    protected string m_FadingInEndEvent = "FadingInEnd";

    public string LevelStartedEvent { get { return m_LevelStartedEvent; } }
    [Tooltip("The event that is sent to the EventManager just after the level intro animation is finished.")]
    [SerializeField]
    protected string m_LevelStartedEvent = "LevelStarted";

    public string LevelEndedEvent { get { return m_LevelEndedEvent; } }
    [Tooltip("The event that is sent to the EventManager when a level is completed.")]
    [SerializeField]
    protected string m_LevelEndedEvent = "LevelEnded";

    public string SectionCompletedEvent { get { return m_SectionCompletedEvent; } }
    [Tooltip("The event that is sent to the EventManager when a section is successfully completed.")]
    [SerializeField]
    protected string m_SectionCompletedEvent = "SectionCompleted";

    public string WaitForMCtoStopMovingEvent { get { return m_WaitForMCtoStopMovingEvent; } }
    [Tooltip("The event that the AI (well only stalker for now) will listen to, and if received will wait for MC to finish moving before moving.")]
    [SerializeField]
    protected string m_WaitForMCtoStopMovingEvent = "WaitForMCtoStopMoving";

    /// <summary>
    /// Maps ability keys to cube counts that GetCompanionAbilityUnlockCubeCount reads; as a
    /// serialized field, its entries come from the inspector.
    /// </summary>
    [Tooltip("The maximum distance the Companion is able to use it's void shoot")]
    [SerializeField]
    protected StringIntDictionary m_CompanionAbilityUnlockCubeCount;
    
    public int VoidShootDistance { get { return m_VoidShootDistance; } }
    [Header("Companion Abilities")]
    [Tooltip("The maximum distance the Companion is able to use it's void shoot")]
    [SerializeField]
    protected int m_VoidShootDistance = 4;
    
    /// <summary>
    /// The three suffixes below are appended to an ability key by the GetCompanionAbility...Event
    /// methods to form per-ability event names.
    /// </summary>
    [Tooltip("Event sent as soon as we click the ability icon")]
    [SerializeField]
    protected string m_CompanionAbilityIconClickedEventSuffix = "_Clicked";

    [Tooltip("Event sent when the anim of the ability starts")]
    [SerializeField]
    protected string m_CompanionAbilityAnimStartedEventSuffix = "_Started";

    [Tooltip("Event sent when the useable of the ability is used")]
    [SerializeField]
    protected string m_CompanionAbilityUseableUsedEventSuffix = "_Used";
    
    public string VoidElementKey { get { return m_VoidElementKey; } }
    [Header("Elemental Keys")]
    [Tooltip("Water Element Key string used by the charging plates and the companion.")]
    [SerializeField]
    protected string m_WaterElementKey = "water";

    public string WaterElementKey { get { return m_WaterElementKey; } }
    [Tooltip("Fire Element Key string used by the charging plates and the companion.")]
    [SerializeField]
    protected string m_FireElementKey = "fire";

    public string FireElementKey { get { return m_FireElementKey; } }

    [Tooltip("Wind Element Key string used by the charging plates and the companion.")]
    [SerializeField]
    protected string m_WindElementKey = "wind";

    public string WindElementKey { get { return m_WindElementKey; } }

    [Tooltip("Earth Element Key string used by the charging plates and the companion.")]
    [SerializeField]
    protected string m_EarthElementKey = "earth";

    public string EarthElementKey { get { return m_EarthElementKey; } }

    [Tooltip("Void Element Key string used by the charging plates and the companion.")]
    [SerializeField]
    protected string m_VoidElementKey = "void";

    [Tooltip("Teleporter key string used by the player and the companion.")]
    [SerializeField]
    protected string m_TeleporterKey = "Teleporter";

    public string TeleporterKey { get { return m_TeleporterKey; } }

    [Tooltip("Entities will be disabled if they fall below this value")]
    [SerializeField]
    protected float m_DieIfLowerThanThisAltitude = -16.0f;
    
    [Header("Exploration")]
    [Tooltip("The distance the Exploration Item will be from the camera after pickup.")]
    [SerializeField]
    protected float m_DistanceFromCamera = 4.0f;

    public float DistanceFromCamera { get { return m_DistanceFromCamera; } }

    [Tooltip("The smooth time of the pickup animation")]

    [SerializeField]
    protected float m_SmoothTime = 0.5f;

    public float SmoothTime { get { return m_SmoothTime; } }

    
    /// <summary>
    /// Checks ContainsKey before indexing, so a key with no entry returns 0 instead of throwing.
    /// </summary>
    public int GetCompanionAbilityUnlockCubeCount(string abilityKey)
    {
        if (m_CompanionAbilityUnlockCubeCount.ContainsKey(abilityKey))
        {
            return m_CompanionAbilityUnlockCubeCount[abilityKey];
        }

        return 0;
    }

    /// <summary>
    /// Upper bound for laser power levels, 5 by default, read through LaserMaxPowerLevel.
    /// </summary>
    [Header("Laser")]
    [Tooltip("Color of this object according to the required power level")]
    [SerializeField]
    protected int m_LaserMaxPowerLevel = 5;

    public int LaserMaxPowerLevel { get { return m_LaserMaxPowerLevel; } }

    [Header("Use Icon Button Common Parameters")]
    [SerializeField, Range(30.0f, 60.0f), FormerlySerializedAs("m_Angle")]
    private int m_IconButtonLineAngle = 45;
    public int IconButtonLineAngle { get { return m_IconButtonLineAngle; } }

    [SerializeField, FormerlySerializedAs("m_FirstLength")]
    private float m_IconButtonLineFirstLength = 100.0f;
    public float IconButtonLineFirstLength { get { return m_IconButtonLineFirstLength; } }

    [SerializeField, FormerlySerializedAs("m_SecondLength")]
    private float m_IconButtonLineSecondLength = 100.0f;
    public float IconButtonLineSecondLength { get { return m_IconButtonLineSecondLength; } }

    /// <summary>
    /// Builds the name by string concatenation. For example, the key "water" with the default
    /// suffix gives "water_Clicked".
    /// </summary>
    public string GetCompanionAbilityClickedEvent(string abilityKey)
    {
        return abilityKey + m_CompanionAbilityIconClickedEventSuffix;
    }

    /// <summary>
    /// Same pattern as the clicked event; "water" gives "water_Started" with the default suffix.
    /// </summary>
    public string GetCompanionAbilityStartedEvent(string abilityKey)
    {
        return abilityKey + m_CompanionAbilityAnimStartedEventSuffix;
    }

    /// <summary>
    /// Same pattern again; "water" gives "water_Used" with the default suffix.
    /// </summary>
    public string GetCompanionAbilityUsedEvent(string abilityKey)
    {
        return abilityKey + m_CompanionAbilityUseableUsedEventSuffix;
    }

    /// <summary>
    /// Reads the threshold declared with the exploration settings. Its default of -16 is eight cube
    /// heights below zero, since CubeHeight is 2.
    /// </summary>
    public float DieIfLowerThanThisAltitude { get { return m_DieIfLowerThanThisAltitude; } }
}
