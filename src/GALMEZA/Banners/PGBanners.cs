/*
 * Shows promotional banners through PromoHub and supports a simple in-game banner panel.
 * BannerController is a scene singleton that subscribes to ContentManager.OnBundlesLoaded while
 * enabled and responds by loading and showing a PromoHub banner; its PromoHub callbacks only log.
 * BannerConfig and BannerData are serializable settings, with ShowType taking one of the three
 * BannerConfig constants. BannerListener puts a Banner's sprite into a UI panel and opens its
 * market URL on demand, while BannerLoader downloads an image over WWW and hands back a Sprite
 * through a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PromoHubAds.Unity.Api;

namespace GALMEZA.Banners
{

    [Serializable]
    public class Banner
    {
        public string marketURL;
        public Sprite sprite;
        public bool IsLoading;
        public bool IsLoaded;
    }


    public class BannerController : Patterns.Singleton<BannerController>
    {
        void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled controller
            // from reacting to bundle loads.
            ContentManager.OnBundlesLoaded += OnBundlesLoadedHandler;
        }

        void OnDisable()
        {
            ContentManager.OnBundlesLoaded -= OnBundlesLoadedHandler;
        }

        void OnBundlesLoadedHandler()
        {
            LoadAndShowAds();
        }

        /// <summary>
        /// Load banner in memory to show it later in the same session.
        /// </summary>
        public void LoadAds()
        {
            // Only the load result is reported; showing needs a later ShowAds call.
            PromoHub.Load()
                .OnLoad(OnBannerLoad);
        }
        /// <summary>
        /// Show a banner which was load early from memory.
        /// </summary>

        public void ShowAds()
        {
            PromoHub.Show()
                .OnShow(OnBannerShown)
                .OnClick(OnBannerClicked)
                .OnClose(OnBannerClosed);
        }


        /// <summary>
        /// Load and Show a banner from your banner bundle.
        /// </summary>
        public void LoadAndShowAds()
        {
            // Used when bundles finish loading; it combines load and show and registers the same
            // show, click and close handlers as ShowAds.
            PromoHub.LoadAndShowAds()
                .OnShow(OnBannerShown)
                .OnClick(OnBannerClicked)
                .OnClose(OnBannerClosed);
        }

        private void OnBannerLoad(bool isLoad)
        {
            Debug.Log("<color=red>PromoHub. Banner load:</color>" + isLoad);
        }

        private void OnBannerShown(bool isShow)
        {
            Debug.Log("<color=red>PromoHub. Banner show: </color>" + isShow);
        }

        private void OnBannerClicked()
        {
            Debug.Log("<color=red>PromoHub. Banner clicked</color>");
        }

        private void OnBannerClosed()
        {
            Debug.Log("<color=red>PromoHub. Banner closed</color>");
        }
    }
    [Serializable]
    class BannerConfig
    {
        /// <summary>
        /// Values for BannerData.ShowType.
        /// </summary>
        public const int DONT_SHOW = 0;
        public const int TEST_ONLY = 1;
        public const int ALWAYS_SHOW = 2;

        public BannerData[] bannersData = new BannerData[] { new BannerData() };
    }
    [Serializable]
    public class BannerData
    {
        public string bundle = string.Empty;
        public string imageUrl = string.Empty;
        public int ShowType = BannerConfig.TEST_ONLY;
        public float ShowRate = 1.0f;
    }

    public class BannerListener : MonoBehaviour
    {
        [SerializeField] private Banner _active;
        [SerializeField] private GameObject _panel;
        [SerializeField] private GameObject _closeButton;
        [SerializeField] private Image _image;

        private Action<Banner> banner;
        private void Awake()
        {
        }
        [ContextMenu("Show Banner")]
        public void ShowBanner(Banner banner)
        {
            Debug.Log("ShowBanner");
            _active = banner;
            SetSprite(banner.sprite);
            SetActiveBanner(true);
            _closeButton.SetActive(true);
        }

        private IEnumerator WaitForShow()
        {
            // Polls once per frame until the active banner reports loaded, then applies its
            // sprite.
            while (_active.IsLoaded == false)
            {
                yield return null;
            }
            SetSprite(_active.sprite);
            yield return null;
        }

        private void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        /// <summary>
        /// Must be run with StartCoroutine for the delay to take effect.
        /// </summary>
        public IEnumerator SetActiveCloseButton(bool state, float delay)
        {
            yield return new WaitForSeconds(delay);
            _closeButton.SetActive(state);
        }

        public void SetActiveBanner(bool state)
        {
            _panel.SetActive(state);
        }
        /// <summary>
        /// Expects ShowBanner to have set _active first.
        /// </summary>
        public void OpenBanner()
        {
            Application.OpenURL(_active.marketURL);
            SetActiveBanner(false);
        }
    }

    public class BannerLoader : MonoBehaviour
    {
        IEnumerator Load(string url, Action<Sprite> callback)
        {
            var download = new WWW(url);

            // Waits a frame at a time for the download to finish.
            while (!download.isDone)
                yield return null;

            // On a download error the callback is never invoked.
            if (!string.IsNullOrEmpty(download.error))
            {
                Debug.Log(download.error);
                yield break;
            }

            // The 2x2 size is only a starting size; LoadImage replaces it with the decoded image's
            // size.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(download.bytes);
            // Cuts a fixed-size rectangle from the texture's origin, with the pivot at the
            // bottom-left corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 350, 288), Vector2.zero);

            if (sprite == null)
                Debug.Log("Sprite wasnt Created.");
            else
                callback.Invoke(sprite);
        }

        public void LoadBanner(string url, Action<Sprite> callback)
        {
            // Runs on this component, so the download stops if this object is disabled or
            // destroyed.
            StartCoroutine(Load(url, callback));
        }


    }


}
