/*
 * Broadcasts a configured list of event IDs through the EventManager singleton; SendEvents sends
 * every pre-alert first and then every actual event, so listeners update their pre-alert records
 * before their actual-event records.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class EventSender : MonoBehaviour
    {
        [Tooltip("The events you want to send")]
        public List<string> m_EventsToSend = new List<string>();

        public void SendPreEventAlert()
        {
            foreach(var item in m_EventsToSend)
            {
                EventManager.Instance.SendPreEventAlert(item);
            }
        }

        public void SendActualEvent()
        {
            foreach(var item in m_EventsToSend)
            {
                EventManager.Instance.SendEvent(item);
            }
        }

        public void SendEvents()
        {
            SendPreEventAlert();
            SendActualEvent();
        }
    }
}
