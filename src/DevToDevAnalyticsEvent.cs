/*
 * Sends a DevToDev custom event named by the inherited category field whenever the base class
 * triggers SendEvent; action and label are not sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class DevToDevAnalyticsEvent : SendAnalyticsEvent
{
    [Header("This script use only category value!")]
    [SerializeField] private List<Pair> _params;

    [System.Serializable]
    internal class Pair
    {
        public string Key;
        public string Value;
    }

    protected override void SendEvent()
    {
        // Without pairs the event goes out bare; otherwise each Key/Value pair is added as a
        // parameter.
        if (_params.IsNullOrEmpty())
        {
            DevToDev.Analytics.CustomEvent(category);
        } else
        {
            var evenParams = new DevToDev.CustomEventParams();
            foreach (var p in _params)
            {
                evenParams.AddParam(p.Key, p.Value);
            }
            DevToDev.Analytics.CustomEvent(category, evenParams);
        }           
    }
}
