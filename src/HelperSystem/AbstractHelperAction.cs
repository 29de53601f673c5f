/*
 * Base for helper actions. Subclasses implement Execute and read their message configuration from
 * the HelperController singleton using _messageType. They call RaiseOnCompleteAction to pass that
 * message type to the callback they were given, if one was set. SendOneTimeAnalyticEvent tracks an
 * event at most once per internal ID for the life of each action instance.
 */
using System;
using System.Collections.Generic;
using HelperSystem.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HelperSystem
{
    public abstract class AbstractHelperAction : IHelperUnit
    {
        protected Action<HelperMessageType> OnCompleteAction;
        protected HelperMessageType _messageType;

        public abstract void Execute();
        /// <summary>
        /// Internal IDs already tracked by this instance. The list lives on the object, so a new
        /// action instance sends its events again.
        /// </summary>
        private List<int> _showedEvents = new List<int>();

        protected HelperMessageData GetData()
        {
            return SingletonMonoBehaviour<HelperController>.Instance.GetConfiguration(GetHelperMessageID());
        }

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }

        protected void RaiseOnCompleteAction()
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction(GetHelperMessageID());
            }
        }

        protected void SendOneTimeAnalyticEvent(int internalID, string category, string action, string label)
        {
            if (!_showedEvents.Contains(internalID))
            {
                SingletonMonoBehaviour<HelperController>.Instance.AnalyticListener.TrackEvent(category, action, string.Empty, 1);
                _showedEvents.Add(internalID);
            }
        }
    }
}
