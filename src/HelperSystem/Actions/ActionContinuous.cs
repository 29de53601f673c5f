/*
 * Shows the basic message, then removes this message from the controller's shown record and
 * removes its trigger event from the event listener, undoing both once the message has appeared.
 */
using System;

namespace HelperSystem.Actions
{
    public class ActionContinuous : ActionBasic
    {
        protected HelperEventType _eventType;

        public ActionContinuous(Action<HelperMessageType> callback, HelperMessageType messageType, HelperEventType eventType) : base(callback, messageType)
        {
            _eventType = eventType;
        }

        public override void Execute()
        {
            base.Execute();
            SingletonMonoBehaviour<HelperController>.Instance.RemoveFromShown(GetHelperMessageID());
            SingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(_eventType);
        }
    }
}
