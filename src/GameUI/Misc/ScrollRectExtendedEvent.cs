/*
 * Serializable event carrying the reached content position and the target child, if any, so
 * listeners can be set in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GameUI.Misc
{
    [Serializable]
    public class ScrollRectExtendedEvent : UnityEvent<Vector2, RectTransform>
    {
    }
}
