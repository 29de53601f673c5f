/*
 * Shows the configured message at once and reports completion in the same call, with or without
 * the UI's optional block.
 */
using System;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionBasic : AbstractHelperAction
    {
        private const int DEFAULT_CANVAS_ORDER = 10;
        /// <summary>
        /// Stays true when the two-argument constructor is used; it is passed straight to
        /// ShowMessage.
        /// </summary>
        private bool _activateOptionalBlock = true;

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType)
        {
            OnCompleteAction = callback;
            _messageType = messageType;
        }

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType, bool activateOptionalBlock) : this(callback, messageType)
        {
            _activateOptionalBlock = activateOptionalBlock;
        }


        public override void Execute()
        {
            // SunController.SetTimeScale runs before the message appears. Completion is raised
            // right after the message and canvas order are set, so the owner's callback runs while
            // the message is still on screen.
            SunController.SetTimeScale(0, 0);
            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(GetData(), _activateOptionalBlock);
            SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            RaiseOnCompleteAction();
        }
    }
}
