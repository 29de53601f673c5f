/*
 * Runs the game's Fyber ads. A start-up coroutine initializes the SDK, waits, creates interstitial
 * and rewarded requesters, and starts a loop that re-requests any ad its AdCallback does not hold.
 * Interstitials are shown on request, or after the app returns from a long enough pause unless the
 * disable_ads product is bought. A rewarded show stores the RewardType, AdFinishedHandler sets a
 * flag when the video was watched through, and the next Update runs the matching rewardsList entry
 * and raises OnRewardRecieved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using UnityEngine;

using GameEvents;
using GALMEZA.Patterns;

namespace Advertise
{
    public class AdvertiseService : SingletonMonoBehaviour<AdvertiseService>
    {
        /// <summary>
        /// The values double as indices into rewardsList, so their order and numbering must stay in
        /// step with that list.
        /// </summary>
        public enum RewardType
        {
            NONE = 0,
            ADD_GOLD = 1,
            HEAL_UP = 2,
            SKIP_CRAFT = 3,
            ADD_RESOURCES = 4,
            PLAYER_RESPAWN = 5,
            PET_FOX = 6
        };

        private const string APP_ID = "YOUR_FYBER_APP_ID";
        private const string SECURITY_TOKEN = "YOUR_FYBER_SECURITY_TOKEN";
        private const string AD_COMPLETE_RESULT = "CLOSE_FINISHED";
        private const int AD_REWARD = 5;
        private const bool IS_TEST = false;

        [SerializeField] private bool _showOnStart;

        private InterstitialRequester _interstitialRequester;
        private RewardedVideoRequester _rewardVideoRequester;

        /// <summary>
        /// Passing true makes the first loaded interstitial show as soon as it arrives.
        /// </summary>
        private AdCallback _interstitialCallback = new AdCallback(AdFormat.INTERSTITIAL, true);
        private AdCallback _rewardCallback = new AdCallback(AdFormat.REWARDED_VIDEO);

        /// <summary>
        /// Set by AdFinishedHandler and consumed by Update, which grants the reward on the next
        /// frame.
        /// </summary>
        private bool _getReward;
        private bool _isLaunchAd;
        private bool _ignoreADAfterPause;
        private bool _ignoreADAfterRateUs;
        /// <summary>
        /// Time the app last went to the background; it is compared on resume to decide whether to
        /// show an interstitial.
        /// </summary>
        DateTime _pauseTime = DateTime.Now;

        /// <summary>
        /// Becomes true only after the requesters exist; until then ShowSkipableAds returns false.
        /// </summary>
        private bool _initialized;
        private RewardType _rewardId;

        public event Action<RewardType> OnRewardRecieved;

        public bool IsRewardVideoLoaded
        {
            get { return _rewardCallback.IsAvailable(); }
        }

        private IEnumerator _autoLoadingIE;

        //List of actions, called when REWARD was complete.
        //action called by RewardID(RewardID it's index in list)
        private List<Action> rewardsList = new List<Action>()
        {
            //NONE = 0
            () =>  Debug.Log("Null Reward"),
            
            //ADD_GOLD = 1
            () =>
            {
                Debug.Log("AddGold");
                // Grants AD_REWARD (5) gold and reports the same amount to DevToDev as earned
                // currency.
                Wallet.AddCurrency("GOLD",AD_REWARD);
                DevToDev.Analytics.CurrencyAccrual(AD_REWARD, "coins", DevToDev.AccrualType.Earned);
            },
            
            //HEAL_UP = 2
            ()=> { PlayerStats.instance.HealUp();},
            
            //SKIP_CRAFT = 3
            () => {
                GameItems.CraftManager.instance.Skip();
                DevToDev.Analytics.CustomEvent("Instant craft for ads");
                Singleton<SimpleBanner>.Instance.banner.SetActive(true);
            },
            
            //ADD_RESOURCES = 4
            () => {
                GameItems.CraftManager.instance.AddNessesaryItems();
                Singleton<SimpleBanner>.Instance.banner.SetActive(true);
            },
            
            //PLAYER_RESPAWN = 5
            () => {
                PlayerStats.instance.SetDefaultStats();
                PlayerStats.instance.SetDefaultPosition();
                SaveController.instance.GameOver(false);
            },

            //PET_FOX = 6
            () => {
                Debug.Log("Pet delegate not exist");
            }
        };
        
        private string _product = "disable_ads";


        protected override void OnAwake()
        {
        }

        private void Start()
        {
            StartCoroutine(Initialize());
        }

        private void OnEnable()
        {
            // Handlers are attached only while the component is enabled, so ad results that arrive
            // while it is disabled are not seen.
            FyberCallback.NativeError += NativeErrorHandler;
            FyberCallback.AdFinished += AdFinishedHandler;
        }

        private void OnDisable()
        {
            FyberCallback.NativeError -= NativeErrorHandler;
            FyberCallback.AdFinished -= AdFinishedHandler;
        }

        private IEnumerator Initialize()
        {
            FyberLogger.EnableLogging(false);
            Fyber.With(APP_ID).WithSecurityToken(SECURITY_TOKEN).Start();

            // This is a real-time wait, so it still elapses while Time.timeScale is zero; the
            // requesters are created only after these 11 seconds.
            yield return new WaitForSecondsRealtime(11f);

            _interstitialRequester = InterstitialRequester.Create().WithCallback(_interstitialCallback);
            // Completion of rewarded videos is read from FyberCallback.AdFinished in
            // AdFinishedHandler.
            _rewardVideoRequester = RewardedVideoRequester.Create().WithCallback(_rewardCallback).NotifyUserOnCompletion(false);

            _interstitialRequester.Request();
            _rewardVideoRequester.Request();

            _autoLoadingIE = AutoLoadAdCoroutine();
            StartCoroutine(_autoLoadingIE);

            _initialized = true;
        }

        private IEnumerator AutoLoadAdCoroutine()
        {
            while (true)
            {
                // Every 7 real seconds, each format whose callback holds no ad is requested again;
                // nothing is requested while the device reports no network.
                yield return new WaitForSecondsRealtime(7f);

                if (Application.internetReachability == NetworkReachability.NotReachable)
                    continue;

                if (!_interstitialCallback.IsAvailable())
                    _interstitialRequester.Request();

                if (!_rewardCallback.IsAvailable())
                    _rewardVideoRequester.Request();
            }
        }

        public void ShowNonSkipableAds()
        {
        }

        public bool ShowSkipableAds()
        {
            // The check short-circuits, so the callback never runs before Initialize has created
            // the requesters; it returns true only when an interstitial was started.
            return _initialized && _interstitialCallback.Run();
        }

        public void ShowRewardedVideo(RewardType id)
        {
            // Shows only when a rewarded unit is held. The id is stored before Run because the
            // reward is granted later, through AdFinishedHandler and Update.
            if (IsRewardVideoLoaded)
            {
                _rewardId = id;
                _isLaunchAd = _rewardCallback.Run();
            }
            else
            {
                Debug.LogFormat("reward {0} not loaded or already showing", id.ToString());
            }                
        }


        private void Update()
        {
            // The reward runs here from the flag rather than inside the ad callback. The id cast
            // indexes rewardsList, so SKIP_CRAFT (3) runs the fourth action.
            if (_getReward)
            {
                _isLaunchAd = false;
                _getReward = false;
                Debug.Log("onRewardedInvoke rewardsList " + _rewardId);
                rewardsList[(int)_rewardId].Invoke();
                if (OnRewardRecieved != null)
                    OnRewardRecieved.Invoke(_rewardId);
            }
        }       

        private float GetRandomPauseTime()
        {
            var f1 = 5f;
            var f2 = 15f;
            // A threshold between 5 and 15 seconds is drawn anew on every resume, so the required
            // time away varies.
            return UnityEngine.Random.Range(f1, f2);
        }

        public void SetIgnoreADAfterPause(bool state)
        {
            _ignoreADAfterPause = state;
        }

        public void SetIgnoreADAfterRateUs(bool state)
        {
            _ignoreADAfterRateUs = state;
        }

        private void OnApplicationPause(bool isPaused)
        {
            // Buying disable_ads turns off both the resume interstitial and the pause-time
            // tracking, because the method returns before either branch runs.
            if (UM_InAppPurchaseManager.instance.IsProductPurchased(_product))
                return;

            if (!isPaused)
            {
                // Either flag skips one resume. Only the rate-us flag is cleared here, so the
                // pause flag stays until SetIgnoreADAfterPause(false) is called.
                if (_ignoreADAfterPause || _ignoreADAfterRateUs)
                {
                    Debug.Log("!!!Pause ignored");
                    SetIgnoreADAfterRateUs(false);
                    return;
                }

                var t = DateTime.Now - _pauseTime;
                Debug.Log("!!!CheckTime:" + t.TotalSeconds);

                // Example: 10 seconds away against a drawn threshold of 7.3 tries an interstitial;
                // 4 seconds away never does, since the threshold is at least 5.
                if (t.TotalSeconds >= GetRandomPauseTime())
                {
                    Debug.Log("!!!try call skipable ads");
                    ShowSkipableAds();
                }
            }
            else
            {
                _pauseTime = DateTime.Now;
            }
        }

        private void NativeErrorHandler(string msg)
        {
            Debug.Log("AD_SERVICE ERR::" + msg);
        }

        private void AdFinishedHandler(AdResult result)
        {
            Debug.LogFormat("AD COMPLETE::TYPE:{0}; STATUS:{1}; MSG:{2}", result.AdFormat.ToString(),
                result.Status.ToString(), result.Message);
            if (result.AdFormat == AdFormat.REWARDED_VIDEO && result.Status == AdStatus.OK)
            {
                // Only a finish message equal to CLOSE_FINISHED grants the reward, but any
                // successful rewarded result triggers a fresh request.
                if (result.Message == AD_COMPLETE_RESULT)
                {
                    _getReward = true;
                }
                _rewardVideoRequester.Request();
            }
        }

        public void BtnShowInterstitital()
        {
            ShowSkipableAds();
        }

        public void BtnShowRewarded()
        {
            ShowRewardedVideo(RewardType.NONE);
        }

        public void BtnShowTestSuite()
        {
            IntegrationAnalyzer.ShowTestSuite();
        }
    }
}
