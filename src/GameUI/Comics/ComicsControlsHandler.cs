/*
 * Forwards swipe actions from an assigned controls listener to the comics view found in the scene.
 * A left swipe calls the view's left-swipe action and a right swipe its right-swipe action. The
 * view is looked up once on Awake, and the subscription lasts only while this component is
 * enabled.
 */
using UnityEngine;

namespace GameUI.Comics
{
    public class ComicsControlsHandler : MonoBehaviour
    {
        [SerializeField]
        private ComicsControlsListener _listener;
        private ComicsUIView _uiView;

        void Awake()
        {
            _uiView = FindObjectOfType<ComicsUIView>();
        }

        private void OnEnable()
        {
            _listener.OnActionUsed += OnActionUsed;
        }

        private void OnDisable()
        {
            _listener.OnActionUsed -= OnActionUsed;
        }

        private void OnActionUsed(ComicsControlsListener.ControlActionType actionType)
        {
            ComicsControlsListener.ControlActionType type = actionType;

            switch (type)
            {
                case ComicsControlsListener.ControlActionType.SwipeLeft: if (_uiView != null) _uiView.Act_swipeLeft(); break;

                case ComicsControlsListener.ControlActionType.SwipeRight: if (_uiView != null) _uiView.Act_swipeRight(); break;
            }
        }
    }


}
