/*
 * Re-aims the highlight and gesture hint at a bound UI object when a helper view opens. It
 * remembers the last message type whose condition completed. When a view becomes active, it looks
 * up the matching entry and moves the highlight and gesture root to the world position of that
 * entry's first object. It then sets the gesture root's first child's x scale from
 * HelperUtils.GetSide.
 */
using UnityEngine;
using HelperSystem;
using HelperSystem.Utils;
using System.Collections.Generic;

namespace GameUI.Helper
{
    public sealed class HelperUIHoleCorrector : MonoBehaviour
    {
        [SerializeField]
        List<BinderData> _bindedData;
        HelperMessageType _lastCompleteMessage;

        void OnEnable()
        {
            HelperUIController.OnViewStateChanged += OnViewStateChangedHandler;
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition += OnCompleteConditionHandler;
        }
        
        void OnDisable()
        {
            SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition -= OnCompleteConditionHandler;
            HelperUIController.OnViewStateChanged -= OnViewStateChangedHandler;
        }

        void OnCompleteConditionHandler(HelperMessageType messageType)
        {
            _lastCompleteMessage = messageType;
        }

        void OnViewStateChangedHandler(bool isActive, GameObject viewObject)
        {
            if (!isActive)
                return;

            // The recorded type is only replaced by a new completion, so a view opened without one
            // reuses the previous message's entry.
            BinderData data = _bindedData.Find(d => d.MessageType == _lastCompleteMessage);
            if (data == null)
                return;

            // Entries need at least one object, and only the first is used.
            GameObject gObj = data.Objects[0];
            RectTransform highlight = SingletonMonoBehaviour<HelperController>.Instance.UIController.HighlightBG;
            highlight.position = gObj.transform.position;

            Transform gesture = SingletonMonoBehaviour<HelperController>.Instance.UIController.GestureRoot;
            gesture.position = gObj.transform.position;
            Transform gestureScaler = gesture.GetChild(0);
            if (gestureScaler != null)
                gestureScaler.localScale = new Vector3(HelperUtils.GetSide(gesture.position), gestureScaler.localScale.y, gestureScaler.localScale.z);
        }
    }
}
