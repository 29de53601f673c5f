/*
 * UI-facing ad trigger: its public methods forward button clicks to the AdvertiseService
 * singleton. When _checkRewardAvailability is set, a repeating check every two seconds keeps the
 * button interactable only while a rewarded video is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Advertise
{
    public class AdButton : MonoBehaviour
    {
        [SerializeField] private bool _checkRewardAvailability;
        [SerializeField] private Button _button;

        private void Start()
        {
            if (_checkRewardAvailability)
            {
                // The string must match the method name exactly; the first check runs at once,
                // then every 2 seconds.
                InvokeRepeating("CheckState", 0f, 2f);
            }
        }

        private void CheckState()
        {
            _button.interactable = SingletonMonoBehaviour<AdvertiseService>.Instance.IsRewardVideoLoaded;
        }

        public void ShowRewarded(int rewardID)
        {
            // rewardID follows the RewardType numbering, e.g. 2 selects HEAL_UP.
            var rewardType = (AdvertiseService.RewardType)rewardID;
            SingletonMonoBehaviour<AdvertiseService>.Instance.ShowRewardedVideo(rewardType);
        }

        public void ShowSkipable()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.ShowSkipableAds();
        }

        public void ShowNonSkipable()
        {
            SingletonMonoBehaviour<AdvertiseService>.Instance.ShowNonSkipableAds();
        }
    }
}
