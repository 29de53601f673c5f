/*
 * Forwards helper events to the controller's event listener, if a controller exists; the int and
 * string overloads, usable from inspector events, convert to HelperEventType first.
 */
using UnityEngine;
using HelperSystem;

namespace GameUI.Helper
{
    public class HelperUIReporter : MonoBehaviour
    {
        public void ReportEvent(int eventID)
        {
            HelperEventType eType = (HelperEventType)eventID;
            ReportEvent(eType);
        }

        public void ReportEvent(HelperEventType eventType)
        {
            if (SingletonMonoBehaviour<HelperController>.HasInstance)
            {
                SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(eventType);
            }
        }

        public void ReportEvent(string eventName)
        {
            // Enum.Parse is case-sensitive here and throws on a name that is not a HelperEventType
            // member.
            HelperEventType eType = (HelperEventType)System.Enum.Parse(typeof(HelperEventType), eventName);

            ReportEvent(eType);
        }
    }
}
