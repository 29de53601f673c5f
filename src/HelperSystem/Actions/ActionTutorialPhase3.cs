/*
 * Third tutorial step: shows its message and waits until UserControl raises onUse, then reports
 * completion and hides the message.
 */
using System;
using System.Collections;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase3 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;
        private bool _isUseClicked;

        public ActionTutorialPhase3(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override void Execute()
        {
            // Reset so that a repeated Execute waits for a fresh use press.
            _isUseClicked = false;
            SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
        }

        private IEnumerator WaitCoroutine()
        {
            // StartCoroutine runs this body synchronously up to the first yield, so the handler is
            // subscribed during Execute, before the message shows.
            UserControl.onUse += OnUseCallback;
            var data = GetData();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false);
            yield return new WaitUntil(() => { return _isUseClicked; });
            RaiseOnCompleteAction();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
        }

        private void OnUseCallback()
        {
            // The handler unsubscribes on its first call, so one press completes the step and
            // later presses are not handled here.
            UserControl.onUse -= OnUseCallback;
            _isUseClicked = true;
        }
    }
}
