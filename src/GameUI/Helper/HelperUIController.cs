/*
 * Shows and hides the helper's message views, together with a highlight or solid background and a
 * gesture hint. ShowMessage picks the view whose PositionType matches the data and fills it. It
 * then places the highlight from offsets given as fractions of the canvas reference resolution,
 * starts the gesture at the highlight, and raises OnViewStateChanged. HideMessage deactivates
 * every view and overlay, may resume time, and raises the same event, which other helper
 * components use to restore or adjust UI.
 */
using GameUI.Gestures;
using HelperSystem.Data;
using HelperSystem.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    public class HelperUIController : MonoBehaviour
    {
        [SerializeField]
        List<ViewContainer> _views;

        HelperUIView _currentView;

        [SerializeField]
        RectTransform _highlight_bg;
        [SerializeField]
        GameObject _solid_bg;

        [SerializeField]
        Canvas _canvas;
        CanvasScaler _scaler;

        [SerializeField]
        Transform _parentForExternalUI;
        public Transform ParentForExternalUI { get { return _parentForExternalUI; } }

        [SerializeField]
        GameObject _gestureRoot;
        public Transform GestureRoot { get { return _gestureRoot.transform; } }

        [SerializeField]
        GestureManager _gestureManager;

        /// <summary>
        /// Static, so listeners subscribe without a reference; it passes whether the current view
        /// is active, plus the view's object.
        /// </summary>
        public static event Action<bool, GameObject> OnViewStateChanged;

        public bool IsShowing
        {
            get { return _views.Find(v => v.View.gameObject.activeInHierarchy) != null; }
        }

        public RectTransform HighlightBG
        {
            get { return _highlight_bg; }
        }

        void Awake()
        {
            _scaler = _canvas.GetComponent<CanvasScaler>();
        }

        /// <summary>
        /// Null data is ignored, and a position type with no configured view only logs.
        /// activateOptionalBlock switches the view's helper state block.
        /// </summary>
        public void ShowMessage(HelperMessageData data, bool activateOptionalBlock = true)
        {
            if (data == null)
                return;

            ViewContainer container = _views.Find(v => v.PositionType == data.PositionID);

            if (container == null)
            {
                Debug.Log("<color=red>HELPER::can't find view!</color>");
                return;
            }

            _currentView = container.View;
            _currentView.gameObject.SetActive(true);

            _currentView.SetHelperBlock(activateOptionalBlock);
            _currentView.SetData(data);

            SetHighlight(data);
            SetGesture(data);

            RaiseOnViewStateChanged();
        }

        public void HideMessage()
        {
            foreach (var v in _views)
            {
                v.View.gameObject.SetActive(false);
            }

            // Time is resumed only if it was paused and the market is not open, so closing a hint
            // over the market leaves the game paused.
            if (Time.timeScale <= 0 && !InterfaceController.Instance.IsMarketActive())
                SunController.SetTimeScale(1f);

            _highlight_bg.gameObject.SetActive(false);
            _solid_bg.SetActive(false);
            _gestureRoot.SetActive(false);

            RaiseOnViewStateChanged();
        }

        void SetHighlight(HelperMessageData data)
        {
            _highlight_bg.gameObject.SetActive(data.IsHighlightActive);
            _solid_bg.SetActive(!data.IsHighlightActive);

            if (!data.IsHighlightActive)
                return;

            // Offsets are fractions of the reference resolution: with a 1920x1080 reference and
            // offset (0.25, -0.1), the highlight lands at anchored position (480, -108).
            SetHighlightPosition(new Vector3(_scaler.referenceResolution.x * data.HighlightOffset.x,
                                          _scaler.referenceResolution.y * data.HighlightOffset.y));
            _highlight_bg.localScale = data.HighlightScale;
        }

        void SetGesture(HelperMessageData data)
        {
            // A highlight without an explicit gesture always gets a tap hint; this writes Tap back
            // into the shared data object.
            if (data.IsHighlightActive && !data.IsGestureActive)
            {
                data.Gesture = GestureManager.GestureType.Tap;
            }

            // The gesture root is shown only with a highlight, but StartGesture still runs and
            // positions the hand when the root is hidden.
            _gestureRoot.SetActive(data.IsHighlightActive);
            _gestureRoot.transform.localPosition = _highlight_bg.localPosition;

            _gestureManager.StartGesture(data.Gesture);
            // The x scale comes from HelperUtils.GetSide at the gesture root's world position,
            // while the current y and z are kept.
            _gestureManager.transform.localScale = new Vector3(HelperUtils.GetSide(_gestureRoot.transform.position), _gestureManager.transform.localScale.y, _gestureManager.transform.localScale.z);
            _gestureManager.transform.localPosition = Vector2.zero + data.GestureOffset;
        }

        public void SetHighlightPosition(Vector3 pos)
        {
            _highlight_bg.anchoredPosition = pos;
        }

        public void SetCanvasOrder(int order)
        {
            _canvas.sortingOrder = order;
        }

        void RaiseOnViewStateChanged()
        {
            // Nothing is raised before the first ShowMessage, because _currentView stays null
            // until then; after that, HideMessage reports the last shown view as inactive.
            if (OnViewStateChanged != null && _currentView != null)
            {
                OnViewStateChanged(_currentView.gameObject.activeSelf, _currentView.gameObject);
            }
        }

        /// <summary>
        /// Editor context-menu helper that logs the highlight's anchored position as fractions of
        /// the reference resolution, plus its scale. This is the inverse of the conversion in
        /// SetHighlight.
        /// </summary>
        [ContextMenu("get offset")]
        void GetHighLightOffsetInPercent()
        {
            CanvasScaler scaler = _canvas.GetComponent<CanvasScaler>();
            Vector2 pos = new Vector2(_highlight_bg.anchoredPosition.x / scaler.referenceResolution.x,
                                      _highlight_bg.anchoredPosition.y / scaler.referenceResolution.y);

            Vector2 scale = new Vector2(_highlight_bg.localScale.x, _highlight_bg.localScale.y);
            Debug.LogFormat("offset X:{0},Y:{1}\nscale:{2}", pos.x, pos.y, scale);
        }
    }

    [System.Serializable]
    public sealed class ViewContainer
    {
        public HelperUIPositionType PositionType;
        public HelperUIView View;
    }
}
