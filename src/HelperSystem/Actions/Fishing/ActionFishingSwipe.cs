/*
 * Fishing swipe tutorial. Execute only shows the message and sets the canvas order. Completion
 * comes from FishingSystem.OnTutorialCompleteSwipe, whose handler hides the message and raises the
 * callback.
 */
using System;
using UnityEngine;

namespace HelperSystem.Actions.Fishing
{
    public class ActionFishingSwipe : AbstractHelperAction
    {
        private const int DEFAULT_CANVAS_ORDER = 10;

        public ActionFishingSwipe(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.FishingSwipe;

            // Subscribed in the constructor rather than in Execute, so the event is handled even
            // if it fires before the message is shown.
            global::Fishing.FishingSystem.OnTutorialCompleteSwipe += FishingSystem_OnTutorialCompleteSwipe;
        }

        private void FishingSystem_OnTutorialCompleteSwipe()
        {
            // The handler unsubscribes itself, so each instance completes at most once.
            global::Fishing.FishingSystem.OnTutorialCompleteSwipe -= FishingSystem_OnTutorialCompleteSwipe;
            SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
            RaiseOnCompleteAction();
        }

        public override void Execute()
        {
            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(GetData(), false);
            SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
        }
    }
}
