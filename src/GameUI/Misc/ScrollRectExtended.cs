/*
 * Extends ScrollRect with animated scrolling that brings a position, or a child of the content,
 * into view and raises OnCompleteMoving when the content gets there. CenterAt works out and clamps
 * the target, and MoveCoroutine eases toward it each frame. A user drag stops the move without
 * raising the event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class ScrollRectExtended : ScrollRect
    {
        /// <summary>
        /// Limit on the squared distance per axis, so a move counts as done within about 0.32
        /// units.
        /// </summary>
        private const float COMPLETE_DELTA = 0.1f;

        [SerializeField]
        public ScrollRectExtendedEvent OnCompleteMoving;

        private RectTransform _targetTransform;
        private IEnumerator _moveCoroutine;

        public void CenterAt(Vector2 pos, float speed = 1f, bool immidiate = false)
        {
            // The immediate path skips clamping, the move coroutine and the completion event.
            if (immidiate)
            {
                SetContentAnchoredPosition(pos);
                return;
            }

            if (_moveCoroutine != null)
                StopCoroutine(_moveCoroutine);

            var targetPos = pos;

            if (!horizontal)
                targetPos.x = content.anchoredPosition.x;

            if (!vertical)
                targetPos.y = content.anchoredPosition.y;

            // Content is kept between the negative of its size minus the view size and 0. For example,
            // a width of 800 in a 300 wide view limits x to [-500, 0].
            targetPos.x = Mathf.Clamp(targetPos.x, -Mathf.Max(0f, content.rect.size.x - viewRect.rect.size.x), 0f);
            targetPos.y = Mathf.Clamp(targetPos.y, -Mathf.Max(0f, content.rect.size.y - viewRect.rect.size.y), 0f);

            _moveCoroutine = MoveCoroutine(targetPos, speed);
            StartCoroutine(_moveCoroutine);
        }

        public void CenterAt(RectTransform rect, float speed = 1f, bool immidiate = false)
        {
            if (!rect || !rect.IsChildOf(content))
                return;

            _targetTransform = rect;

            // Example: a 300 by 200 viewport has centre (150, 100); a child at (400, -50) gives
            // (-250, 150), and the clamp in the other overload then moves y to 0.
            Vector2 viewCenter;
            viewCenter = new Vector2(viewport.rect.size.x / 2, viewport.rect.size.y / 2);

            Vector2 dst = viewCenter - rect.anchoredPosition;

            CenterAt(dst, speed, immidiate);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            if (_moveCoroutine != null)
                StopCoroutine(_moveCoroutine);
        }

        private IEnumerator MoveCoroutine(Vector2 pos, float speed)
        {
            while (!IsCompleteMoving(pos))
            {
                // Each frame moves a fixed share of the remaining distance, for example 2% when
                // fixedDeltaTime is 0.02 and speed is 1, so motion slows near the target; the zero
                // real-time wait resumes on a later frame whatever the timeScale.
                content.anchoredPosition = Vector2.Lerp(content.anchoredPosition, pos, Time.fixedDeltaTime * speed);
                yield return new WaitForSecondsRealtime(0f);
            }

            OnCompleteMoving.Invoke(pos, _targetTransform);
            _targetTransform = null;
        }

        /// <summary>
        /// Only scrollable axes are checked; with neither enabled the move counts as done at once.
        /// </summary>
        private bool IsCompleteMoving(Vector2 _targetPos)
        {
            var isComplete = true;

            if (horizontal)
                isComplete &= ((content.anchoredPosition.x - _targetPos.x) * (content.anchoredPosition.x - _targetPos.x) <= COMPLETE_DELTA);

            if (vertical)
                isComplete &= ((content.anchoredPosition.y - _targetPos.y) * (content.anchoredPosition.y - _targetPos.y) <= COMPLETE_DELTA);

            return isComplete;
        }
    }
}
