/*
 * Rotates an object about its vertical axis in quarter turns, started by a tap or an event and
 * animated frame by frame in Update. A countdown of remaining quarters drives the animation. A
 * static reference lets a tap start a rotation only while no tap lock is held. The yaw captured at
 * load is the base angle; target and current angles are offsets from it, and only the transform is
 * saved.
 */
using UnityEngine;


[RequireComponent(typeof(EventListener))]
[RequireComponent(typeof(LaserPathMonitor))]
[RequireComponent(typeof(NavigationCubeConnector))]
public class RotatableEntity : MonoBehaviour, ITapInteractable, LevelController.ILevelEntity
{
    [Tooltip("Actor rotation speed in degrees per second.")]
    [SerializeField] float m_TurnSpeed = 90.0f;
    [Tooltip("Number of turns this entity will do when rotated.")]
    [SerializeField] [Range(1,3)] int m_QuarterTurnCount = 1;
    [Tooltip("Determines whether this entity will rotate clockwise or counter-clockwise.")]
    [SerializeField] bool m_DoesRotateClockwise = true;
    [Tooltip("If this flag is set, the rotation direction will alternate every time it receive an event to rotate.")]
    [SerializeField] bool m_ToggleRotationDirectionEveryTime = true;
    
    
    public bool IsRotating
    {
        get { return m_RotateCount > 0; }
    }

    public float AbsoluteTargetAngle
    {
        get { return m_InitialAngle + m_TargetAngle; }
    }
    
    void Awake()
    {
        m_LaserMonitor = GetComponent<LaserPathMonitor>();
        
        // Register self to event listener
        m_InitialAngle = transform.eulerAngles.y;
        EventListener eventListener =  GetComponent<EventListener>();
        
        if(eventListener != null)
        {
            eventListener.Register(SwitchActive);
        }
        
        // The connector is told this transform is reset during loading, since LoadStateData
        // restores the saved rotation.
        GetComponent<NavigationCubeConnector>().WillResetMyTransformDuringLoading = true;
    }

    void InitRotationValues()
    {
        m_RotateCount = 0;
        // Clearing the static lock here frees taps on every entity.
        s_CurrentRotatingEntity = null;
        m_Angle = 0.0f;
        m_TargetAngle = 0.0f;
        // When toggling, the direction is stored pre-flipped because SwitchActive flips it before
        // the first quarter, so the first rotation goes in the configured direction.
        m_DoesRotateClockwiseCurrently = m_ToggleRotationDirectionEveryTime ? !m_DoesRotateClockwise : m_DoesRotateClockwise;
    }
    
    void Update ()
    {
        if(m_RotateCount > 0)
        {
            // Angle is relative to the yaw captured when the state was last loaded.
            m_Angle = m_Angle + (m_TurnSpeed * Time.deltaTime) * ((m_DoesRotateClockwiseCurrently) ? 1.0f : -1.0f);
            
            // Reaching means strictly passing the target. The angle is then snapped and the next
            // quarter queued, so a multi-quarter rotation runs as successive 90-degree targets.
            if(HasReachTarget())
            {
                m_Angle = m_TargetAngle;
                --m_RotateCount;
                if(m_RotateCount > 0)
                {
                    AddAQuarterToTargetAngle();
                }
                else
                {
                    // Releases the tap lock after the last quarter.
                    s_CurrentRotatingEntity = null;
                }
            }
        
            // Apply angle on node
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, m_InitialAngle + m_Angle, 0.0f));
        }
    }

    void SwitchActive()
    {
        if(m_ToggleRotationDirectionEveryTime)
        {
            m_DoesRotateClockwiseCurrently = !m_DoesRotateClockwiseCurrently;
        }
    
        // Reversing mid-rotation turns the remaining count into the number of quarters already
        // begun, so the entity returns to where it started. For example, with 3 quarters from 0
        // reversed at 135 with 2 left, the count becomes 3+1-2 = 2 and the target goes back to 90,
        // then 0.
        if(m_ToggleRotationDirectionEveryTime && m_RotateCount != 0)
        {
            m_RotateCount = m_QuarterTurnCount + 1 - m_RotateCount;
        }
        else
        {
            m_RotateCount = m_QuarterTurnCount;
        }
        
        AddAQuarterToTargetAngle();
        m_LaserMonitor.UpdateLaser();
    }

    void AddAQuarterToTargetAngle()
    {
        if(m_DoesRotateClockwiseCurrently)
        {
            m_TargetAngle += 90.0f;
        }
        else
        {
            m_TargetAngle -= 90.0f;
        }

        // Once the target passes ±360, target and angle shift together by 360, keeping their gap
        // and the rendered yaw unchanged.
        if(m_TargetAngle > 360.0f)
        {
            m_TargetAngle -= 360.0f;
            m_Angle -= 360.0f;
        }
        else if(m_TargetAngle < -360.0f)
        {
            m_TargetAngle += 360.0f;
            m_Angle += 360.0f;
        }
    }

    bool HasReachTarget()
    {
        if( m_DoesRotateClockwiseCurrently )
        {
            return m_Angle > m_TargetAngle;
        }

        return m_Angle < m_TargetAngle;
    }

    /// <summary>
    /// Taps are ignored while the static lock is held, whether by this entity or another.
    /// </summary>
    public void OnTap()
    {
        if(s_CurrentRotatingEntity != null)
        {
            return;
        }
        
        s_CurrentRotatingEntity = this;
        SwitchActive();
    }
    
    
    
    // ILevelEntity implementation
    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        LevelController.StateData stateData = new LevelController.StateData();
        stateData.RecordTransformData("transform", transform);

        return stateData;
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        stateData.ApplyToNativeTransform("transform", transform);
        // The restored yaw becomes the new base, so angles restart from zero relative to it.
        m_InitialAngle = transform.eulerAngles.y;
        InitRotationValues();
    }

    //-- Protected variables
    protected LaserPathMonitor m_LaserMonitor;
    
    //-- Private variables
    float m_InitialAngle = 0.0f;
    float m_TargetAngle = 0.0f;
    float m_Angle = 0.0f;
    int m_RotateCount = 0;
    bool m_DoesRotateClockwiseCurrently = true;
    
    static RotatableEntity s_CurrentRotatingEntity = null;
}
