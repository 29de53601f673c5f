/*
 * Holds when the active scene has the given name, every listed event has been received, the
 * message is not yet complete, and, if requested, the tutorial is complete.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionBasic : AbstractHelperCondition
    {
        protected string _sceneName;
        protected HelperEventType[] _eventTypes;
        protected bool _checkTutorialForComplete;

        /// <summary>
        /// This single-event overload defaults checkTutorialForComplete to true, while the params
        /// overload defaults it to false.
        /// </summary>
        public ConditionBasic(HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true)
            : this(message, sceneName, checkTutorialForComplete, eventType)
        {
        }
        

        public ConditionBasic(HelperMessageType message, string sceneName, bool checkTutorialForComplete = false, params HelperEventType[] eventTypes)
        {
            _messageType = message;
            _sceneName = sceneName;
            _checkTutorialForComplete = checkTutorialForComplete;
            _eventTypes = eventTypes;
        }

        public override bool IsAvailable()
        {
            // Starts as true when the tutorial is not checked. With no event types, the loop
            // leaves the value unchanged.
            bool hasEventReceived = !_checkTutorialForComplete;
            if (_checkTutorialForComplete)
            {
                hasEventReceived = SingletonMonoBehaviour<HelperController>.Instance.IsTutorialComplete();
            }
            foreach (HelperEventType eventType in _eventTypes)
            {
                // The non-short-circuit &= still queries every event after one has failed.
                hasEventReceived &= SingletonMonoBehaviour<HelperController>.Instance.EventListener.IsRecieved(eventType);
            }
            return SceneManager.GetActiveScene().name == _sceneName && hasEventReceived && !SingletonMonoBehaviour<HelperController>.Instance.IsComplete(GetHelperMessageID());
        }
    }
}
