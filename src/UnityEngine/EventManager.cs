/*
 * Routes string event IDs to subscribed callbacks, keeping separate multicast chains keyed by ID
 * for pre-event alerts and for actual events. Subscribers register per ID with StartListening.
 * Senders call SendPreEventAlert or SendEvent, which pass the ID to every callback on that ID's
 * chain and ignore IDs nobody subscribed to.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class EventManager : Singleton<EventManager>
    {
        public delegate void EventDelegate(string eventID);

        protected Dictionary<string, EventDelegate> m_PreEventAlertDelegates = new Dictionary<string, EventDelegate>();
        protected Dictionary<string, EventDelegate> m_DelegateDictionary = new Dictionary<string, EventDelegate>();

        // Clear all event delegates
        public void Reinit()
        {
            // Drops every subscription, so listeners must subscribe again before they receive
            // anything.
            m_PreEventAlertDelegates.Clear();
            m_DelegateDictionary.Clear();
        }

        public void StartListening(string eventID, EventDelegate eventCallback, EventDelegate preEventCallback = null)
        {
            EventDelegate del = null;

            // Removing before adding keeps at most one copy of a callback added only here and
            // moves it to the end of the chain, so repeating the call for the same subscriber is
            // harmless.
            if (m_DelegateDictionary.TryGetValue(eventID, out del))
            {
                // Avoid duplicated delegates.
                m_DelegateDictionary[eventID] -= eventCallback;
                m_DelegateDictionary[eventID] += eventCallback;
            }
            else
            {
                m_DelegateDictionary.Add(eventID, eventCallback);
            }

            // A pre-alert chain is created only when a pre-alert callback is given.
            if (preEventCallback != null)
            {
                if (m_PreEventAlertDelegates.TryGetValue(eventID, out del))
                {
                    // Avoid duplicated delegates.
                    m_PreEventAlertDelegates[eventID] -= preEventCallback;
                    m_PreEventAlertDelegates[eventID] += preEventCallback;
                }
                else
                {
                    m_PreEventAlertDelegates.Add(eventID, preEventCallback);
                }
            }
        }

        public void StopListening(string eventID, EventDelegate eventCallback, EventDelegate preEventCallback = null)
        {
            EventDelegate del = null;
            if (m_DelegateDictionary.TryGetValue(eventID, out del))
            {
                // The key stays even if its chain becomes empty; both send methods check for null
                // before invoking.
                m_DelegateDictionary[eventID] -= eventCallback;
            }

            if (preEventCallback != null)
            {
                if (m_PreEventAlertDelegates.TryGetValue(eventID, out del))
                {
                    m_PreEventAlertDelegates[eventID] -= preEventCallback;
                }
            }

        }

        public void SendPreEventAlert(string eventID)
        {
            EventDelegate del = null;
            if (m_PreEventAlertDelegates.TryGetValue(eventID, out del))
            {
                if (del != null)
                {
                    del(eventID);
                }
            }
        }

        public void SendEvent(string eventID)
        {
            EventDelegate del = null;
            if (m_DelegateDictionary.TryGetValue(eventID, out del))
            {
                if (del != null)
                {
                    del(eventID);
                }
            }
        }
    }
}
