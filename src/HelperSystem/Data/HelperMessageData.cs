/*
 * Serializable data for one helper message: its type, on-screen position, typing speed,
 * localization key and hint, plus switchable highlight and gesture settings, exposed as an
 * IHelperUnit whose GetHelperMessageID returns the stored MessageID.
 */
#region Usings

using System;
using GameUI.Gestures;
using GameUI.Helper;
using UnityEngine;

#endregion

namespace HelperSystem.Data
{
    [Serializable]
    public class HelperMessageData : IHelperUnit
    {
        public HelperMessageType MessageID;

        public HelperUIPositionType PositionID;

        public float TypingSpeed;
        public string LocalizationKey;
        public string Hint;

        public bool IsHighlightActive;
        public Vector2 HighlightOffset;
        public Vector2 HighlightScale;

        public bool IsGestureActive;
        public GestureManager.GestureType Gesture;
        public Vector2 GestureOffset;

        public HelperMessageType GetHelperMessageID()
        {
            return MessageID;
        }
    }
}
