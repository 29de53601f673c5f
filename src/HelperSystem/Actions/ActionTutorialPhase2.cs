/*
 * Second tutorial step. It shows its message and waits for a first mouse or touch press. It then
 * runs a countdown that shortens once the mouse button is released, and finally reports completion
 * and hides the message. Analytics for press, release and countdown end are each sent once per
 * instance.
 */
using System;
using System.Collections;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase2 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;
        private const string ANALYTIC_CATEGORY = "tutor";
        private const string ANALYTIC_ACTION_BEGIN = "onClick touchPad ";
        private const string ANALYTIC_ACTION_END = "onRelease touchPad ";
        private const string ANALYTIC_END_TIMER = "endTimerStep ";

        public ActionTutorialPhase2(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override void Execute()
        {
            SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
        }

        private IEnumerator WaitCoroutine()
        {
            HelperSystem.Data.HelperMessageData data = GetData();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false);
            yield return WaitForInput();
            CompleteAction();
        }

        private IEnumerator WaitForInput()
        {
            while (!HasInput())
            {
                yield return null;
            }
            SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN + GetHelperMessageID().ToString(), string.Empty);
            // The countdown starts at 5 seconds, and whenever mouse button 0 is not held the
            // remaining time is cut to WAIT_TIME if it is higher. Example: holding for 1 second
            // leaves 4, and a release then drops it to 3, so the step ends 3 seconds later.
            // Releasing after 4.5 seconds leaves 0.5, which is kept.
            float waitTime = 5;
            while (waitTime > 0)
            {
                // The countdown uses scaled delta time, so it pauses while the time scale is zero.
                waitTime -= UnityEngine.Time.deltaTime;
                if (!UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.touchCount < 0)
                {
                    if (waitTime > WAIT_TIME)
                    {
                        waitTime = WAIT_TIME;
                    }
                }
                if (!HasInput())
                {
                    SendOneTimeAnalyticEvent(1, ANALYTIC_CATEGORY, ANALYTIC_ACTION_END + GetHelperMessageID().ToString(), string.Empty);
                }
                yield return null;
            }
        }

        private bool HasInput()
        {
            return UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.touchCount > 0;
        }

        private void CompleteAction()
        {
            SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER + GetHelperMessageID().ToString(), string.Empty);
            RaiseOnCompleteAction();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
        }
    }
}
