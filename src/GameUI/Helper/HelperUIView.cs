/*
 * Displays one helper message with a typewriter effect. SetData looks up the localized text, falls
 * back to the key itself when the lookup is empty, and restarts the typing coroutine. The
 * coroutine reveals one more character per TypingSpeed seconds of real time and then raises
 * OnCompletePrint.
 */
using HelperSystem;
using HelperSystem.Data;
using SmartLocalization;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    public class HelperUIView : MonoBehaviour
    {
        [SerializeField]
        GameObject _helperStateBlock;

        [SerializeField]
        Text _messageLabel;
        string _textToPrint;
        float _printDelay;

        public event Action OnCompletePrint;

        public void SetData(HelperMessageData data)
        {
            _textToPrint = LanguageManager.Instance.GetTextValue(data.LocalizationKey);
            if (string.IsNullOrEmpty(_textToPrint))
                _textToPrint = data.LocalizationKey;
            _printDelay = data.TypingSpeed;

            PrintText();
        }

        public void SetHelperBlock(bool isActive)
        {
            _helperStateBlock.SetActive(isActive);
        }

        void PrintText()
        {
            // Stops any earlier typing so that a new message never interleaves with the old one.
            StopAllCoroutines();
            StartCoroutine(Typing());
        }

        IEnumerator Typing()
        {
            // The loop runs Length + 1 times so the label goes from empty to the full text; for
            // "Hi" it shows "", "H", "Hi", waiting after each.
            for (var i = 0; i < _textToPrint.Length + 1; i++)
            {
                _messageLabel.text = _textToPrint.Substring(0, i);
                yield return new WaitForSecondsRealtime(_printDelay);
            }

            if (OnCompletePrint != null)
                OnCompletePrint();
        }

        public void Btn_close()
        {
            SingletonMonoBehaviour<HelperSystem.HelperController>.Instance.UIController.HideMessage();
        }
    }
}
