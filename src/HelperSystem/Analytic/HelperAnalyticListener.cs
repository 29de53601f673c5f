/*
 * Turns helper events into analytics. When a condition completes, it stamps the time and tracks an
 * entry event. When an action completes, it remembers that message, and when the helper view is
 * hidden it tracks a completion event for the remembered message. Each message goes into a
 * tutorial or helper category by its integer value, and the completion label joins a prefix, a
 * button name and the message name. The constructor subscribes to the singleton's events, so the
 * HelperController instance must exist when this listener is created.
 */
using System;
using System.Collections.Generic;
using GameUI.Helper;
using UnityEngine;

namespace HelperSystem.Analytic
{
    public class HelperAnalyticListener : Analytics.AbstractListener
    {
        private const string CATEGORY_TUTORIAL = "tutor";
        private const string CATEGOTY_HELPER = "helper";
        private const string ACTION_PREFIX_ENTER = "entry";
        private const string ACTION_PREFIX_COMPLETE = "onClick";
        private const string COMPLETE_BUTTON_DEFAULT = "btn_Complete";
        private const string COMPLETE_BUTTON_TUTORIAL_PHASE1 = "";
        private const string COMPLETE_BUTTON_TUTORIAL_PHASE2 = "";
        private const string COMPLETE_BUTTON_TUTORIAL_PHASE3 = "UseButton";
        private const string COMPLETE_BUTTON_TUTORIAL_PHASE4 = "EquipButton";

        private DateTime _startTrackTime;
        private HelperMessageType _lastMessage;
        /// <summary>
        /// Compared against message types cast to int, so these are enum values, not list
        /// positions.
        /// </summary>
        private List<int> _tutorialPhases = new List<int>() {1, 2, 3, 37};
        /// <summary>
        /// Messages with these integer values track no completion event when the view closes.
        /// </summary>
        private List<int> _ignoredCompletePhases = new List<int>() {1, 2};

        public HelperAnalyticListener()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteAction += OnOnCompleteActionHandler;
            HelperUIController.OnViewStateChanged += OnHelperViewStateChangedHandler;
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition += OnOnCompleteConditionHandler;
        }

        private void OnHelperViewStateChangedHandler(bool state, GameObject view)
        {
            // Only the view being hidden is tracked, and it reports _lastMessage, the message of
            // the most recently completed action.
            if (!state)
            {
                TimeSpan diffTime = DateTime.Now - _startTrackTime;
                string categoryName = GetCategoryName(_lastMessage);
                // Example: for a message outside _tutorialPhases that uses the default button, the
                // prefix is "onClick btn_Complete", and the action becomes that prefix, a space,
                // and the message name.
                string actionPrefix = string.Format("{0} {1}", GetCompleteActionPrefix(_lastMessage), _lastMessage.ToString());
                if (_ignoredCompletePhases.Contains((int)_lastMessage))
                {
                    return;
                }
                TrackEvent(categoryName, actionPrefix, string.Empty, 1);
            }
        }

        private void OnOnCompleteConditionHandler(HelperMessageType messageType)
        {
            _startTrackTime = DateTime.Now;
            string categoryName = GetCategoryName(messageType);
            string actionPrefix = string.Format("{0} {1}", ACTION_PREFIX_ENTER, messageType.ToString());
            TrackEvent(categoryName, actionPrefix, string.Empty, 1);
        }

        private void OnOnCompleteActionHandler(HelperMessageType messageType)
        {
            _lastMessage = messageType;
        }

        private string GetCategoryName(HelperMessageType messageType)
        {
            if (_tutorialPhases.Contains((int)messageType))
            {
                return CATEGORY_TUTORIAL;
            }
            return CATEGOTY_HELPER;
        }

        private string GetCompleteButtonName(HelperMessageType messageType)
        {
            switch(messageType)
            {
                case HelperMessageType.TutorialPhase1:
                    return string.Empty;
                case HelperMessageType.TutorialPhase2:
                    return string.Empty;
                case HelperMessageType.TutorialPhase3:
                    return COMPLETE_BUTTON_TUTORIAL_PHASE3;
                case HelperMessageType.TutorialPhase4:
                    return COMPLETE_BUTTON_TUTORIAL_PHASE4;
                default:
                    return COMPLETE_BUTTON_DEFAULT;
            }
        }

        private string GetCompleteActionPrefix(HelperMessageType messageType)
        {
            string finalString = string.Empty;
            // Tutorial messages get no "onClick" word, so their prefix starts with the space
            // placed before the button name.
            if (!_tutorialPhases.Contains((int)messageType))
            {
                finalString += ACTION_PREFIX_COMPLETE;
            }
            finalString += " " + GetCompleteButtonName(messageType);
            return finalString;
        }
    }
}
