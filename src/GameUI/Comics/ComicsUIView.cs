/*
 * Plays a comic as a sequence of slides. Show stores the data, raises the start event and opens
 * slide 0. Each slide runs a coroutine that fades a shadow in, swaps the sprite, picks the text
 * container for the slide's position, fades the shadow out, and then either types the localized
 * text or waits. When typing finishes, or the bubble-less wait runs out, a wait coroutine advances
 * the index by one after the slide's wait time; buttons and swipes move the index by plus or minus
 * one. When the data reports the index complete, or on skip all, the completion sequence disables
 * listed UI, fades the shadow in and raises the complete event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Comics.Data;
using GameUI.Misc;
using Comics.Analytic;

namespace GameUI.Comics
{
    /// <summary>
    /// Binds a slide position type to the typer that shows its text and to the fader elements shown
    /// and hidden with it.
    /// </summary>
    [System.Serializable]
    public class ComicsUITextContainer
    {
        public ComicsElementPositionType PositionType;
        public TextUITyper Typer;
        public AutoUIFader[] fadedElements;
    }

    public sealed class ComicsUIView : MonoBehaviour
    {
        /// <summary>
        /// Seconds used for every shadow cross-fade and fader transition, and as the pause before a
        /// slide's shadow fade starts.
        /// </summary>
        private const float CHANGE_ALPHA_SPEED = .5f;

        /// <summary>
        /// The values are the index step: the cast in ChangeSlide subtracts 1 for Previous and adds
        /// 1 for Next.
        /// </summary>
        public enum NavigationType
        {
            Previous = -1,
            Next = 1
        }

        public event System.Action OnStart;
        public event System.Action OnComplete;
        public event System.Action<int> OnSlideChanged;
        public event System.Action<NavigationType, int> OnSkipSlide;
        public event System.Action OnSkip;

        private ComicsSlideData _currentSlideData;
        private ComicsData _currentData;

        [SerializeField]
        private GameObject[] _uiElemsToDisableOnComplete;

        [SerializeField]
        private Image _slide;

        [SerializeField]
        private Image _shadow;

        [SerializeField]
        private List<ComicsUITextContainer> _typers;

        private TextUITyper _activeTyper;

        private ComicsUITextContainer _activeContainer;

        private ComicsAnalyticListener _analyticListener;

        /// <summary>
        /// Index of the slide being shown. It can be pushed past the end, which triggers
        /// completion, or below zero, which SetSlideData clamps back to 0.
        /// </summary>
        private int _currentSlideID;

        /// <summary>
        /// Wait time of the current slide, read in the show coroutine and waited out by the wait
        /// coroutine in unscaled seconds.
        /// </summary>
        float _delay;

        /// <summary>
        /// Set once the completion sequence starts, and blocks further SetSlideData calls until the
        /// component is enabled again.
        /// </summary>
        private bool _isComicsComplete;

        /// <summary>
        /// Coroutines storage. Only one will be active at the same time.
        /// </summary>
        private IEnumerator _showCoroutine, _waitCoroutine;

        public int CurrentSlideID { get { return _currentSlideID; } }

        #region Accesors
        /// <summary>
        /// Zero until Show has been given data.
        /// </summary>
        public int GetSlidesCount()
        {
            if (_currentData == null)
                return 0;

            return _currentData.Slides.Count;
        }

        /// <summary>
        /// Gets the text in three tries: the current culture, then en-GB, then the key itself, so a
        /// missing entry shows its key rather than a blank. The language manager is switched back
        /// to the current culture on each call, so an earlier fallback to en-GB does not stick.
        /// </summary>
        private string GetText(string localizationKey)
        {
            string cultureCode = Localization.GetCultureCode();
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(cultureCode);
            string txt = SmartLocalization.LanguageManager.Instance.GetTextValue(localizationKey);

            if (string.IsNullOrEmpty(txt))
            {
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-GB"); //fall back to EN
                txt = SmartLocalization.LanguageManager.Instance.GetTextValue(localizationKey); //get it on EN
            }

            if (string.IsNullOrEmpty(txt))
            {
                txt = localizationKey; //Receive key instead of localization
            }

            return txt;
        }
        #endregion

        void Start()
        {
            _analyticListener = new ComicsAnalyticListener(this);
        }

        void OnDestroy()
        {
            // Releases the analytic listener created in Start.
            _analyticListener.Dispose();
        }

        #region EventHandling
        private void OnEnable()
        {
            // Enabling again clears the completion flag, so the comic can play again.
            _isComicsComplete = false;

            foreach (ComicsUITextContainer t in _typers)
            {
                // Every typer reports to the same handler, which starts the wait before the next
                // slide.
                t.Typer.OnCompleteTyping += OnCompleteTypingHandler;
            }
        }

        private void OnDisable()
        {
            foreach (ComicsUITextContainer t in _typers)
            {
                t.Typer.OnCompleteTyping -= OnCompleteTypingHandler;
            }
        }
        #endregion

        public void Show(ComicsData data)
        {
            // The index is reset before the null check, so a null call also rewinds the index but
            // shows nothing.
            _currentSlideID = 0;
            if (data == null)
                return;

            _currentData = data;

            RaiseOnStart();
            SetSlideData();
            // Hides every fader found in the scene, after the first slide's show coroutine has
            // already begun.
            FindAndHideAllFaders();
        }

        private void SetSlideData()
        {
            if (_isComicsComplete)
            {
                return; //If complete - do nothing, could be called with late raise
            }

            // Going back from slide 0 lands here: the index returns to 0 without the slide being
            // shown again.
            if (_currentSlideID < 0)
            {
                _currentSlideID = 0;
                return;
            }

            // Once the data reports the index as complete, StopAllCoroutines cancels any pending
            // show or wait before the completion sequence starts.
            if (_currentData.IsComplete(_currentSlideID))
            {
                _isComicsComplete = true;
                StopAllCoroutines();
                StartCoroutine(CompleteCoroutine());
                return;
            }

            _currentSlideData = _currentData.GetSlide(_currentSlideID);
            RaiseOnSlideChanged(_currentSlideID);

            // Only one show coroutine runs at a time: fast navigation stops the previous slide's
            // fades before the new slide starts.
            if (_showCoroutine != null)
                StopCoroutine(_showCoroutine);

            _showCoroutine = ShowCoroutine();
            StartCoroutine(_showCoroutine);
        }

        #region Coroutines
        /// <summary>
        /// Show current slide data
        /// </summary>
        /// <returns></returns>
        private IEnumerator ShowCoroutine()
        {
            // Hides the previous slide's faders, since the active container still refers to that
            // slide at this point.
            HideFadedElements();
            yield return new WaitForSeconds(CHANGE_ALPHA_SPEED);

            // The shadow turns opaque, the sprite is swapped behind it, and the shadow then fades
            // back to clear.
            yield return ChangeAlpha(CHANGE_ALPHA_SPEED, 1f);

            _delay = _currentSlideData.WaitTime;

            _slide.sprite = _currentSlideData.GetSprite();

            // Takes the first container whose position type matches the slide's.
            _activeContainer = _typers.Find((t) =>
            {
                return t.PositionType == _currentSlideData.PositionType;
            });

            if (_activeContainer != null)
                _activeTyper = _activeContainer.Typer;

            yield return ChangeAlpha(CHANGE_ALPHA_SPEED, 0f);


            string txt = GetText(_currentSlideData.LocalizationKey);
            // Without a typer, or with the bubble turned off, the slide advances on the timer
            // alone; otherwise the typer's completion event starts the same timer.
            if (_activeTyper != null && _currentSlideData.ShowBubble)
            {

                _activeTyper.gameObject.SetActive(true);
                ShowFadedElements();
                _activeTyper.TypeText(txt, _currentSlideData.TypingSpeed);
            }
            else
            {
                if (_waitCoroutine != null)
                    StopCoroutine(_waitCoroutine);

                _waitCoroutine = WaitCoroutine();
                StartCoroutine(_waitCoroutine);
            }

            // Cleared so that SetSlideData knows no show is still pending.
            _showCoroutine = null;
        }

        /// <summary>
        /// Только для істекшего времени
        /// </summary>
        /// <returns></returns>
        private IEnumerator WaitCoroutine()
        {
            // Realtime wait, so a changed time scale does not stretch the slide's wait time.
            yield return new WaitForSecondsRealtime(_delay);
            Debug.Log("call after wait delay");
            // Advances exactly one slide; SetSlideData then either shows it or starts the
            // completion sequence.
            _currentSlideID++;
            SetSlideData();
            _waitCoroutine = null;
        }

        /// <summary>
        /// Complete all slides
        /// </summary>
        /// <returns></returns>
        private IEnumerator CompleteCoroutine()
        {

            if (_activeTyper != null)
                _activeTyper.gameObject.SetActive(false);

            for (int i = 0; i < _uiElemsToDisableOnComplete.Length; i++)
            {
                _uiElemsToDisableOnComplete[i].SetActive(false);
            }


            // The complete event fires only after the shadow has faded in.
            yield return ChangeAlpha(CHANGE_ALPHA_SPEED, 1f);


            RaiseOnComplete();
        }

        /// <summary>
        /// Change alpha of fader
        /// </summary>
        /// <param name="time"></param>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        private IEnumerator ChangeAlpha(float time, float targetValue)
        {

            // CrossFadeAlpha animates the shadow by itself and ignores the time scale through the
            // true argument. The loop only makes the coroutine last the same time, counting down
            // with scaled frame time.
            _shadow.CrossFadeAlpha(targetValue, time, true);
            while (time > 0)
            {
                time -= Time.deltaTime;
                yield return null;
            }
        }
        #endregion

        #region shit with faders
        private void ShowFadedElements()
        {
            // There is no container until a slide's text container has been chosen, so there is
            // nothing to fade.
            if (_activeContainer == null) return;

            foreach (AutoUIFader f in _activeContainer.fadedElements)
            {
                f.Show(CHANGE_ALPHA_SPEED);
            }
        }

        private void HideFadedElements()
        {
            if (_activeContainer == null) return;

            foreach (AutoUIFader f in _activeContainer.fadedElements)
            {
                f.Hide(CHANGE_ALPHA_SPEED);
            }
        }

        private void FindAndHideAllFaders()
        {
            AutoUIFader[] f = FindObjectsOfType<AutoUIFader>();

            for (int i = 0; i < f.Length; i++)
            {
                f[i].Hide(true);
            }
        }
        #endregion

        #region UI listeners
        private void ChangeSlide(NavigationType navigation)
        {
            if (_activeTyper != null) // none yet while the first slide fades in
                _activeTyper.CompleteImmediate(); //press 2nd  time to quit

            // Stopping the pending wait keeps it from advancing a second time after this manual
            // move.
            if (_waitCoroutine != null)
                StopCoroutine(_waitCoroutine);
            _waitCoroutine = null;
            // The skip event reports the slide being left, before the index changes.
            RaiseOnSlideSkip(navigation, _currentSlideID);

            // Next from slide 2 gives 3; Previous from 0 gives -1, which SetSlideData clamps to 0.
            _currentSlideID += (int)navigation;
            SetSlideData();
        }

        public void Btn_next()
        {
            ChangeSlide(NavigationType.Next);
        }

        public void Btn_skipAll()
        {
            // Presses after completion do nothing, so the skip event is raised only once.
            if (_isComicsComplete) return;

            _isComicsComplete = true;
            StopAllCoroutines();
            StartCoroutine(CompleteCoroutine());
            RaiseOnSkip();
        }

        public void Btn_previous()
        {
            ChangeSlide(NavigationType.Previous);
        }

        /// <summary>
        /// A swipe left moves forward and a swipe right moves back, matching the handler's mapping.
        /// </summary>
        public void Act_swipeLeft()
        {
            ChangeSlide(NavigationType.Next);
        }

        public void Act_swipeRight()
        {
            ChangeSlide(NavigationType.Previous);
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Finished typing starts the timed wait, replacing any wait that is already running.
        /// </summary>
        private void OnCompleteTypingHandler()
        {
            Debug.Log("typer complete work");
            if (_waitCoroutine != null)
                StopCoroutine(_waitCoroutine);

            _waitCoroutine = WaitCoroutine();
            StartCoroutine(_waitCoroutine);
        }
        #endregion

        #region RaiseEvents
        /// <summary>
        /// Each Raise method invokes its event only when something has subscribed.
        /// </summary>
        private void RaiseOnComplete()
        {
            Debug.Log("Call on complete");
            if (OnComplete != null)
                OnComplete();
        }

        private void RaiseOnStart()
        {
            if (OnStart != null)
                OnStart();
        }

        private void RaiseOnSlideChanged(int slideId)
        {
            if (OnSlideChanged != null)
                OnSlideChanged(slideId);
        }

        private void RaiseOnSlideSkip(NavigationType navigation, int slide)
        {
            if (OnSkipSlide != null)
                OnSkipSlide(navigation, slide);
        }

        private void RaiseOnSkip()
        {
            if (OnSkip != null)
                OnSkip();
        }

        #endregion
    }
}
