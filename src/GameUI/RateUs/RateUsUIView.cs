/*
 * Handles the rate prompt's buttons: each records the answer and closes the panel, Yes also opens
 * the store rating page, and Later also restarts the cooldown. While enabled it sets timeScale to
 * 1 and asks the ad service to hold ads, releasing that hold on disable.
 */
using Advertise;
using UnityEngine;

namespace GameUI.RateUs
{
    public sealed class RateUsUIView : MonoBehaviour
    {
        const string APP_URL = "https://play.google.com/store/apps/details?id=com.example.puzzle";
        const string APP_URL_PRO = "https://play.google.com/store/apps/details?id=com.example.puzzlepro";

        private void Awake()
        {
        }

        private void OnEnable()
        {
            Time.timeScale = 1f;
            SingletonMonoBehaviour<AdvertiseService>.Instance.SetIgnoreADAfterRateUs(true);
        }

        private void OnDisable()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.SetIgnoreADAfterRateUs(false);
        }

        private void RedirectToStore()
        {
            AndroidNativeUtility.OpenAppRatingPage(APP_URL);
        }

        public void Btn_Yes()
        {
            RateUsUIController.Instance.SetState(RateUsState.Yes);
            RedirectToStore();
            RateUsUIController.Instance.Hide();
        }

        public void Btn_No()
        {
            RateUsUIController.Instance.SetState(RateUsState.No);
            RateUsUIController.Instance.Hide();
        }

        /// <summary>
        /// Restarting the cooldown here makes the prompt wait another eight minutes.
        /// </summary>
        public void Btn_Later()
        {
            RateUsUIController.Instance.SetState(RateUsState.Later);
            RateUsUIController.Instance.UpdateCooldown();
            RateUsUIController.Instance.Hide();
        }
    }
}
