/*
 * First tutorial step. It shows its message without the optional block and enables the game
 * canvas. It then waits for a first mouse or touch press and a seven-second countdown before
 * reporting completion and hiding the message. The flow runs in coroutines started on the
 * HelperController. Analytics for press, release and countdown end use internal IDs 0, 1 and 2, so
 * each is sent once per instance.
 */
using System;
using System.Collections;
using Cutscenes;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase1 : AbstractHelperAction
    {
        private const float WAIT_TIME = 3f;
        private const int DEFAULT_CANVAS_ORDER = 10;
        private const string ANALYTIC_CATEGORY = "tutor";
        private const string ANALYTIC_ACTION_BEGIN = "onClick joystic ";
        private const string ANALYTIC_ACTION_END = "onRelease joystic ";
        private const string ANALYTIC_END_TIMER = "endTimerStep ";

        private Vector3 _initialPos;
        private NewGameCutscene _cutscene;
        private float _completeDistance = 7;

        public ActionTutorialPhase1(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override void Execute()
        {
            // The player position is stored only when a NewGameCutscene exists in the scene.
            _cutscene = GameObject.FindObjectOfType<NewGameCutscene>();
            if (_cutscene != null)
            {
                _initialPos = _cutscene.GetPlayerPosition();
            }
            SingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            SingletonMonoBehaviour<HelperController>.Instance.StartCoroutine(WaitCoroutine());
        }

        private IEnumerator WaitCoroutine()
        {
            HelperSystem.Data.HelperMessageData data = GetData();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(data, false);
            InterfaceController.Instance.gameCanvas.SetActive(true);
            // Yielding the nested enumerator runs WaitForInput to its end before CompleteAction is
            // called.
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
            // The countdown uses scaled Time.deltaTime. At 60 frames per second it lasts about 420
            // frames, and it stops advancing while the time scale is zero.
            float waitTime = 7;
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                if (GetDeltaDistance() >= _completeDistance)
                {
                    waitTime = 0;
                }
                // This check runs on every frame without input, but SendOneTimeAnalyticEvent lets
                // only the first release through.
                if (!HasInput())
                {
                    SendOneTimeAnalyticEvent(1, ANALYTIC_CATEGORY, ANALYTIC_ACTION_END + GetHelperMessageID().ToString(), string.Empty);
                }
                yield return null;
            }
        }

        private bool HasInput()
        {
            return Input.GetMouseButton(0) || Input.touchCount > 0;
        }

        private float GetDeltaDistance()
        {
            return 0;
        }

        private void CompleteAction()
        {
            SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER + GetHelperMessageID().ToString(), string.Empty);
            // Completion is raised before the message is hidden.
            RaiseOnCompleteAction();
            SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
        }
    }
}
