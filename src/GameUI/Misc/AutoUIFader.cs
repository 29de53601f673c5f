/*
 * Fades a set of UI graphics between a low and a high alpha, either over time or at once, and
 * stops them taking raycasts while a fade runs. Show and Hide start the ChangeAlpha coroutine. It
 * passes the tween to Graphic.CrossFadeAlpha, waits the same unscaled time, and then turns
 * raycastTarget back on only if the target alpha is above zero. Every entry point first stops all
 * coroutines on this component, so a new fade cancels the pending raycast update of the previous
 * one. The overloads that take a time or a target write them into the serialized fields, so later
 * parameterless calls reuse those values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class AutoUIFader : MonoBehaviour
    {
        /// <summary>
        /// Chooses which Unity callback, if any, calls Show by itself; Manual leaves the call to
        /// other code.
        /// </summary>
        private enum StartType
        {
            Manual = 0,
            OnStart,
            OnEnable
        }

        [SerializeField]
        private Graphic[] _targetViews;
        [SerializeField]
        private StartType _startType;
        [SerializeField]
        private float _fadeTime;
        [SerializeField]
        private float _min_alpha;
        [SerializeField]
        private float _max_alpha = 1;

        private IEnumerator _changeAlpha;

        private void Start()
        {
            if (_startType == StartType.OnStart)
                Show();
        }

        /// <summary>
        /// Unlike Start, OnEnable runs on every activation, so the OnEnable mode fades in each time
        /// the object is switched on.
        /// </summary>
        void OnEnable()
        {
            if (_startType == StartType.OnEnable)
                Show();
        }

        [ContextMenu("Hide")]
        public void Hide()
        {
            StopAllCoroutines();

            _changeAlpha = ChangeAlpha(_fadeTime, _min_alpha);
            StartCoroutine(_changeAlpha);
        }

        public void Hide(bool immediate)
        {
            if (immediate)
            {
                // An immediate change ends any running fade and sets raycastTarget for the new alpha.
                StopAllCoroutines();
                foreach (var item in _targetViews)
                {
                    item.CrossFadeAlpha(_min_alpha, 0f, true);
                    item.canvasRenderer.SetAlpha(_min_alpha);
                    item.raycastTarget = _min_alpha > 0;
                }
            }
            else
                Hide();
        }

        public void Hide(float time)
        {
            _fadeTime = time;
            Hide();
        }

        /// <summary>
        /// Also overwrites _min_alpha, so a later plain Hide fades to this value too.
        /// </summary>
        public void Hide(float time, float targetValue)
        {
            _fadeTime = time;
            _min_alpha = targetValue;
            Hide();
        }

        [ContextMenu("Show")]
        public void Show()
        {
            StopAllCoroutines();

            _changeAlpha = ChangeAlpha(_fadeTime, _max_alpha);
            StartCoroutine(_changeAlpha);
        }

        public void Show(bool immediate)
        {
            if (immediate)
            {
                StopAllCoroutines();
                foreach (var item in _targetViews)
                {
                    item.CrossFadeAlpha(_max_alpha, 0f, true);
                    item.canvasRenderer.SetAlpha(_max_alpha);
                    item.raycastTarget = _max_alpha > 0;
                }
            }
            else
                Show();
        }

        public void Show(float time, float targetValue)
        {
            _fadeTime = time;
            _max_alpha = targetValue;
            Show();
        }

        public void Show(float time)
        {
            _fadeTime = time;
            Show();
        }

        /// <summary>
        /// With time 0.5 the graphics ignore raycasts for about half a second of real time, then
        /// take them again if targetValue is above zero; a zero or negative time skips the wait.
        /// </summary>
        IEnumerator ChangeAlpha(float time, float targetValue)
        {
            foreach (var item in _targetViews)
            {
                item.raycastTarget = false;
                // ignoreTimeScale is true, so the fade still runs while timeScale is 0. The wait
                // loop below counts unscaled deltaTime to match.
                item.CrossFadeAlpha(targetValue, time, true);
            }

            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                yield return null;
            }

            foreach (var item in _targetViews)
                item.raycastTarget = targetValue > 0 ? true : false;
        }

        /// <summary>
        /// Editor helper that replaces _targetViews with every Graphic on this object and its
        /// children.
        /// </summary>
        [ContextMenu("Pick all graphic objects")]
        void PickAllGraphicObjects()
        {
            var objects = GetComponentsInChildren<Graphic>();

            _targetViews = objects;
        }
    }
}
