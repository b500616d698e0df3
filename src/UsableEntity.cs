using UnityEngine;

/// <summary>
/// An entity that the main character or the companion uses, from its own tile or from an adjacent one.
/// </summary>
public class UsableEntity : MonoBehaviour
{
    public enum CallerLocation
    {
        SAME_TILE,
        ADJACENT_TILE
    }

    /// <summary>
    /// Sent with OnUseAttempt to this entity's object after each use attempt that a character's command makes.
    /// </summary>
    public struct UseAttemptParam
    {
        public UsableEntity useable;
        public bool hasSucceeded;
    }

    [Tooltip("Where the user must stand to use this entity: on its tile or on an adjacent one.")]
    [SerializeField] private CallerLocation m_UserLocation = CallerLocation.SAME_TILE;
    [Tooltip("The companion ability needed to use this entity; its name starts the ability events.")]
    [SerializeField] private CompanionAbilityController.Ability m_AbilityNeededToUse = CompanionAbilityController.Ability.water;

    public CallerLocation UserLocation
    {
        get { return m_UserLocation; }
    }

    public CompanionAbilityController.Ability AbilityNeededToUse
    {
        get { return m_AbilityNeededToUse; }
    }

    /// <summary>
    /// A usable can be used while it is active and enabled.
    /// </summary>
    public bool CanBeUsed(GameObject user)
    {
        return user != null && isActiveAndEnabled;
    }

    /// <summary>
    /// On success fires this object's EventSender and the ability's "used" event. The caller reports the attempt,
    /// so a use icon that reports its own click is not told twice.
    /// </summary>
    public bool Use(GameObject user)
    {
        bool hasSucceeded = CanBeUsed(user);
        if (hasSucceeded)
        {
            EventSender eventSender = GetComponent<EventSender>();
            if (eventSender != null)
            {
                eventSender.SendEvents();
            }
            EventManager.Instance.SendEvent(GlobalParameters.Instance.GetCompanionAbilityUsedEvent(m_AbilityNeededToUse.ToString()));
        }
        return hasSucceeded;
    }
}
