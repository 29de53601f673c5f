/*
 * Holds, per helper message type, the UI objects to lift onto the helper canvas, plus what is
 * needed to put them back: each object's original placement keyed by instance ID and the
 * components added to the objects meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameUI.Helper
{
    [System.Serializable]
    public sealed class BinderData
    {
        public bool CanCloseHelperWindow;
        public HelperSystem.HelperMessageType MessageType;
        public List<GameObject> Objects;

        public Dictionary<int, BinderCache> CachedData;
        public List<Component> AddedUIComponents;
    }

    public sealed class BinderCache
    {
        public readonly Transform ObjectParent;
        /// <summary>
        /// Index among the parent's children, restored later with SetSiblingIndex.
        /// </summary>
        public readonly int SiblingID;
        public readonly Vector3 Scale;
        public readonly Vector3 AnchoredPosition;

        public BinderCache(Transform parent, int siblingID, Vector3 scale, Vector3 anchoredPosition)
        {
            ObjectParent = parent;
            SiblingID = siblingID;
            Scale = scale;
            AnchoredPosition = anchoredPosition;
        }
    }
}
