/*
 * Reveals a string in a Text label one character at a time using real-time delays, raising events
 * when typing starts and when it ends. TypeText restarts the coroutine. CompleteImmediate jumps to
 * the full text and raises the end event, while Stop halts typing without raising it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class TextUITyper : MonoBehaviour
    {
        public event System.Action OnCompleteTyping;
        public event System.Action OnStartTyping;

        [SerializeField]
        private Text _messageLabel;

        public Text MessageLabel { get { return _messageLabel; } }

        [SerializeField]
        private string _textToPrint;
        private IEnumerator typingCoroutine;

        private float _printDelay = 1;

        public void TypeText(string txt, float delay)
        {
            _textToPrint = txt;
            _printDelay = delay;

            if (typingCoroutine != null)
                StopCoroutine(typingCoroutine);

            typingCoroutine = TypeTextCoroutine();
            StartCoroutine(typingCoroutine);
        }

        /// <summary>
        /// Raises the end event even when no typing was running.
        /// </summary>
        public void CompleteImmediate()
        {
            if (typingCoroutine != null)
            {
                StopCoroutine(typingCoroutine);
                typingCoroutine = null;
            }

            _messageLabel.text = _textToPrint;
            RaiseOnComplete();
        }

        public void Stop()
        {
            StopAllCoroutines();
            typingCoroutine = null;
        }

        private IEnumerator TypeTextCoroutine()
        {
            RaiseOnStartTyping();

            // The loop runs Length + 1 times: for "abc" it shows "", "a", "ab" and "abc", each
            // followed by the delay, so the end event comes after four delays.
            for (int i = 0; i < _textToPrint.Length + 1; i++)
            {
                _messageLabel.text = _textToPrint.Substring(0, i);
                yield return new WaitForSecondsRealtime(_printDelay);
            }

            RaiseOnComplete();
            typingCoroutine = null;
        }

        private void RaiseOnComplete()
        {
            if (OnCompleteTyping != null)
                OnCompleteTyping();
        }

        private void RaiseOnStartTyping()
        {
            if (OnStartTyping != null)
                OnStartTyping();
        }
    }
}
