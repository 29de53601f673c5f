/*
 * Temporarily moves chosen UI objects onto the helper overlay while a helper message is shown, and
 * returns them afterwards. When the controller reports a completed condition, the first entry
 * whose MessageType matches is activated. Each object's parent, sibling index, scale and anchored
 * position are cached, then the object is reparented under ParentForExternalUI, optionally with a
 * click trigger that hides the message. When a helper view reports it went inactive, the last
 * activated entry's objects are restored from the cache and the added components destroyed.
 * Caching must run before reparenting, because the cache records the original parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using HelperSystem;

namespace GameUI.Helper
{
    public class HelperUIBinder : MonoBehaviour
    {
        [SerializeField]
        List<BinderData> _bindedData;
        public List<BinderData> BindedData { get { return _bindedData; } }

        BinderData _lastActiveData;

        /// <summary>
        /// A HelperController instance must exist when this enables, since Instance is used
        /// directly without a HasInstance check.
        /// </summary>
        void OnEnable()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition += OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged += OnHelperViewStateChangedHandler;
        }

        void OnDisable()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition -= OnConditionCompleteHelper;
            HelperUIController.OnViewStateChanged -= OnHelperViewStateChangedHandler;
        }

        /// <summary>
        /// Message types with no bound entry are ignored.
        /// </summary>
        void OnConditionCompleteHelper(HelperMessageType messageType)
        {
            BinderData data = _bindedData.Find(d => d.MessageType == messageType);
            if (data == null)
                return;

            ActivateData(data);
        }

        /// <summary>
        /// The entry passed here becomes the one restored when the helper view next closes.
        /// </summary>
        public void ActivateData(BinderData data)
        {
            _lastActiveData = data;
            CacheDataValues(data);
            MoveObjectsToHelperCanvas(data);
        }

        public void AddData(BinderData data)
        {
            _bindedData.Add(data);
        }

        void MoveObjectsToHelperCanvas(BinderData data)
        {
            Transform helperParent = SingletonMonoBehaviour<HelperController>.Instance.UIController.ParentForExternalUI;
            if (data.AddedUIComponents == null)
            {
                data.AddedUIComponents = new List<Component>();
            }

            foreach (var gameObject in data.Objects)
            {
                gameObject.transform.SetParent(helperParent);

                if (data.CanCloseHelperWindow)
                {
                    var trigger = gameObject.AddComponent<EventTrigger>();
                    trigger.triggers.Add(GetUITrigger());
                    data.AddedUIComponents.Add(trigger);
                }
            }
        }

        void MoveObjectsBackToParent(BinderData data)
        {
            foreach (var gameObject in data.Objects)
            {
                // Every object must have been cached by CacheDataValues first, or the dictionary
                // lookup throws.
                BinderCache cache = data.CachedData[gameObject.GetInstanceID()];
                // The cast requires each object to carry a RectTransform.
                RectTransform rect = (RectTransform)gameObject.transform;

                rect.SetParent(cache.ObjectParent);
                rect.SetSiblingIndex(cache.SiblingID);
                rect.localScale = cache.Scale;
                rect.anchoredPosition = cache.AnchoredPosition;

                foreach (var uiComponent in data.AddedUIComponents)
                {
                    Destroy(uiComponent);
                }
            }

            _lastActiveData = null;
        }

        void CacheDataValues(BinderData data)
        {
            if (data.CachedData == null)
            {
                data.CachedData = new Dictionary<int, BinderCache>();
            }

            foreach (var gameObject in data.Objects)
            {
                // Only the first caching of an object is kept, so a second activation while the
                // object sits on the helper canvas does not overwrite its original placement.
                if (data.CachedData.ContainsKey(gameObject.GetInstanceID()))
                    continue;

                RectTransform rect = (RectTransform)gameObject.transform;

                var cache = new BinderCache(gameObject.transform.parent,
                                            rect.GetSiblingIndex(),
                                            rect.localScale,
                                            rect.anchoredPosition);

                data.CachedData.Add(gameObject.GetInstanceID(), cache);
            }
        }

        EventTrigger.Entry GetUITrigger()
        {
            var entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            // The event data is ignored; any click on the object closes the message.
            entry.callback.AddListener((data) => { EventTriggerCallback(); });
            return entry;
        }

        void EventTriggerCallback()
        {
            SingletonMonoBehaviour<HelperController>.Instance.UIController.HideMessage();
        }

        void OnHelperViewStateChangedHandler(bool isActive, GameObject view)
        {
            if (!isActive)
            {
                if (_lastActiveData != null)
                    MoveObjectsBackToParent(_lastActiveData);
            }
        }
    }
}
