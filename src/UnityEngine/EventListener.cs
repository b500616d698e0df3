/*
 * Fires a set of no-argument callbacks when string events arrive through EventManager. It fires
 * either on any single event, or only once every listed event is recorded, optionally in list
 * order. Two boolean records are kept, one fed by pre-event alerts and one by actual events. Each
 * record drives its own callback chain, and only a completed actual-event record also plays the
 * success FX. LoadStateData runs Init, which resets both records to one false entry per listened
 * event and subscribes FeedEvent and PreEventAlert for each one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public class EventListener : MonoBehaviour, LevelController.ILevelEntity
    {
        /// <summary>
        /// When false, every delivered event fires the callbacks at once and the records are left
        /// untouched.
        /// </summary>
        [FormerlySerializedAs("m_AllEventsRequired"), Tooltip("Toggle if you want all events to be received to trigger this entity."), SerializeField]
        protected bool m_AreAllEventsRequired;
        /// <summary>
        /// Makes a repeat of an already recorded event clear its entry instead of keeping it set;
        /// in ordered mode, without this flag, a repeat resets the whole record.
        /// </summary>
        [Tooltip("Tell if an event reception should be canceled if it is received a second time (usefull for trigger plate, as they send the same event when entering and when leaving).")]
        [SerializeField]
        protected bool m_ShouldCancelEventIfReceivedASecondTime;
        /// <summary>
        /// When set and the record is already complete, the next event fires the callbacks before
        /// it changes its entry; in ordered mode this only happens for a repeated event with
        /// cancel-on-repeat on.
        /// </summary>
        [Tooltip("Tell if this event receiver should consider to be successful again, when receiving the first event after having received all of them.")]
        [SerializeField]
        protected bool m_ShouldSucceedWhenLoosingTheFirstEventAfterAllReceived;
        [FormerlySerializedAs("m_EventsSendingOrderRequired"), Tooltip("Toggle if you want all events to be received in the order of the above list in order to trigger this entity."), SerializeField]
        protected bool m_IsReceivingOrderRequired;

        [Tooltip("The events you want to listen to.")]
        [SerializeField]
        protected List<string> m_EventsToListen = new List<string>();
        [Tooltip("FX that will be played when event is received in the right order.")]
        [SerializeField]
        protected ParticleSystem m_OnTriggerSuccessFX;
        [Tooltip("Toggle if you want to reset activated events when the events are received in wrong order.")]
        [SerializeField]
        protected ParticleSystem m_OnTriggerFailFX;

        public delegate void EventDelegate();

        private EventDelegate m_PreEventAlertDelegates;
        private EventDelegate m_Delegates;
        /// <summary>
        /// Maps each listened event ID to its received flag; the two records are told apart by
        /// reference in ResetEventRecord and CallDelegatesAndPlaySuccessFX.
        /// </summary>
        protected Dictionary<string, bool> m_PreEventRecordDiction = new Dictionary<string, bool>();
        protected Dictionary<string, bool> m_EventRecordDiction = new Dictionary<string, bool>();

        public bool IsRegistered(EventDelegate callback)
        {
            return m_Delegates != null && m_Delegates.GetInvocationList().Contains(callback);
        }
        public void Register(EventDelegate callback, EventDelegate preEventAlertCallback = null)
        {
            m_PreEventAlertDelegates += preEventAlertCallback;
            m_Delegates += callback;
        }
        public void UnRegister(EventDelegate callback, EventDelegate preEventAlertCallback = null)
        {
            m_PreEventAlertDelegates -= preEventAlertCallback;
            m_Delegates -= callback;
        }

        public void PreEventAlert(string eventID)
        {
            InternalFeedEvent(eventID, m_PreEventRecordDiction);
        }

        public void FeedEvent(string eventID)
        {
            InternalFeedEvent(eventID, m_EventRecordDiction);
        }

        private void Init()
        {
            ResetEventRecord(false, m_PreEventRecordDiction);
            ResetEventRecord(false, m_EventRecordDiction);
            foreach(var item in m_EventsToListen)
            {
                // Calling Init again does not stack subscriptions, because StartListening removes
                // a callback before adding it.
                EventManager.Instance.StartListening(item, FeedEvent, PreEventAlert);
            }
        }

        private void InternalFeedEvent(string eventID, Dictionary<string, bool> dict)
        {
            if (m_AreAllEventsRequired)
                TryGroupEvents(eventID, dict);
            else
                TrySingleEvent(dict);
        }

        private void TrySingleEvent(Dictionary<string, bool> dict)
        {
            CallDelegatesAndPlaySuccessFX(dict);
        }

        private void TryGroupEvents(string inputEventID, Dictionary<string, bool> dict)
        {
            // Ordered mode walks the list from its first entry, and every entry before the
            // incoming one must already be set. With [A, B, C], receiving A then C resets the
            // record because B is unset when C is reached, while A, B, C sets all three and fires
            // at step 3.
            if (m_IsReceivingOrderRequired)
            {
                // Compare with "first priority to last"
                foreach (var item in m_EventsToListen)
                {
                    bool equalToInputEvent = item.Equals(inputEventID);
                    // 1. Mis order event received
                    if (!equalToInputEvent && !dict[item])
                    {
                        // An earlier entry is still unset, so the record starts over, with fail FX
                        // if it is the actual-event record.
                        ResetEventRecord(true, dict);
                        return;
                    }

                    // 2. Compare input event with "first priority to last"
                    if (equalToInputEvent)
                    {
                        // Duplicated input event
                        if (dict[inputEventID])
                        {
                            if (m_ShouldCancelEventIfReceivedASecondTime)
                            {
                                if (m_ShouldSucceedWhenLoosingTheFirstEventAfterAllReceived)
                                {
                                    // Checks the still-complete record before the repeated entry
                                    // is cleared.
                                    InvokeDelegatesIfAllEventsReceived(dict);
                                }

                                dict[inputEventID] = false;
                            }
                            else
                            {
                                ResetEventRecord(true, dict);
                            }
                            return;
                        }
                        else
                        {
                            dict[inputEventID] = true;
                            break;
                        }
                    }
                }

            }
            else
            {
                if (m_ShouldSucceedWhenLoosingTheFirstEventAfterAllReceived)
                {
                    InvokeDelegatesIfAllEventsReceived(dict);
                }

                // Without cancel-on-repeat the entry is always set to true; with it the entry
                // toggles, so an enter event and a matching leave event set it and then clear it.
                // The indexer read needs the key, which Init adds for every listened event.
                dict[inputEventID] = !m_ShouldCancelEventIfReceivedASecondTime || !dict[inputEventID];
            }

            // 3. Check if all event were received
            InvokeDelegatesIfAllEventsReceived(dict);
        }

        private void ResetEventRecord(bool playFX, Dictionary<string, bool> dict)
        {
            if (dict == m_EventRecordDiction && m_OnTriggerFailFX != null && playFX)
            {
                m_OnTriggerFailFX.Play();
            }

            // Writes false for every listened event and adds any missing key; keys not in the list
            // are kept.
            foreach (var item in m_EventsToListen)
            {
                if (dict.ContainsKey(item))
                    dict[item] = false;
                else
                    dict.Add(item, false);
            }
        }

        private void InvokeDelegatesIfAllEventsReceived(Dictionary<string, bool> dict)
        {
            // Scans the dictionary entries, not the list, so an empty record counts as complete
            // and fires.
            foreach (var item in dict)
            {
                if (!item.Value)
                    return;
            }

            CallDelegatesAndPlaySuccessFX(dict);
        }

        private void CallDelegatesAndPlaySuccessFX(Dictionary<string, bool> dict)
        {
            // The record's reference picks the callback chain, which ties the success FX to the
            // actual-event record.
            if (dict == m_PreEventRecordDiction)
            {
                if (m_PreEventAlertDelegates != null)
                    m_PreEventAlertDelegates();
            }
            else
            {
                if (m_Delegates != null)
                    m_Delegates();

                if (m_OnTriggerSuccessFX != null)
                {
                    m_OnTriggerSuccessFX.Play();
                }
            }
        }

        public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
        {
            return null;
        }

        public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
        {
            // Both arguments are ignored and nothing is saved, so every load clears both records
            // and resubscribes.
            Init();
        }
    }
}
