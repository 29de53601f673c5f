/*
 * Turns a held mouse drag into at most one swipe event per press. The press point is recorded on
 * button down. While the button is held, once the current point is farther than the swipe delta, a
 * mostly horizontal drag raises SwipeLeft or SwipeRight. The action is then latched until the
 * button is released.
 */
using UnityEngine;

using System;

namespace GameUI.Comics
{
    public class ComicsControlsListener : MonoBehaviour
    {

        #region ControlActionType enum

        public enum ControlActionType
        {
            SwipeLeft,
            SwipeRight
        }
        #endregion

        private float _axisVal;
        private Vector3 _initialPoint, _currentPoint;
        private bool _actionComplete;

        [SerializeField]
        private Camera _castCamera;

        [SerializeField]
        private float _swipeDelta;

        public event System.Action<ControlActionType> OnActionUsed;

        void Update()
        {
            MouseSwipe();
        }

        private void MouseSwipe()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _initialPoint = GetPosition(Input.mousePosition);
            }

            if (Input.GetMouseButton(0))
            {
                _currentPoint = GetPosition(Input.mousePosition);

                // The latch blocks further events during the same drag, even when the drag was
                // mostly vertical and raised nothing.
                if (GetDistance() > _swipeDelta && !_actionComplete)
                {
                    Vector2 hookDir = _initialPoint - _currentPoint;

                    // Compares squared components, so a drag of (3, 4) counts as vertical and
                    // raises nothing; an exact diagonal also raises nothing.
                    if (Mathf.Pow(hookDir.x, 2) > Mathf.Pow(hookDir.y, 2))
                    {
                        // The direction is start minus current, so dragging rightwards gives a
                        // negative x and raises SwipeRight.
                        if (hookDir.x < 0)
                            RaiseOnActionUsed(ControlActionType.SwipeRight);

                        if (hookDir.x > 0)
                            RaiseOnActionUsed(ControlActionType.SwipeLeft);
                    }
                    _actionComplete = true;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                _actionComplete = false;
            }
        }

        private Vector3 GetPosition(Vector3 input)
        {
            return _castCamera.WorldToScreenPoint(input);
        }

        private float GetDistance()
        {
            return (_initialPoint - _currentPoint).magnitude;

        }

        private void RaiseOnActionUsed(ControlActionType actionType)
        {
            if (OnActionUsed != null)
                OnActionUsed(actionType);
        }
    }
}
