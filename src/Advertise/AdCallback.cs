/*
 * Tracks the Fyber ad of one format, holding at most one ready unit. Run starts that unit and then
 * discards it, so each loaded ad is shown only once, and reports of other formats are ignored.
 */
using System;

using UnityEngine;
using FyberPlugin;

namespace Advertise
{

    [Serializable]
    public class AdCallback : RequestCallback
    {
        private Ad _adUnit;
        private AdFormat _trackedAd;
        /// <summary>
        /// When true, the first ad to arrive is started right away; the flag is then cleared, so
        /// later loads only wait for Run.
        /// </summary>
        private bool _showOnFirstLoad;

        public AdCallback(AdFormat format)
            :this(format, false)
        {
        }

        public AdCallback(AdFormat format, bool showOnFirstLoad)
            :base()
        {
            _trackedAd = format;
            _showOnFirstLoad = showOnFirstLoad;
        }

        public bool IsAvailable()
        {
            return _adUnit != null;
        }

        public void OnAdAvailable(Ad ad)
        {

            if(ad.AdFormat == _trackedAd)
            {
                _adUnit = ad;

                if(_showOnFirstLoad)
                {
                    _showOnFirstLoad = false;
                    Run();
                }
            }
        }

        public void OnAdNotAvailable(AdFormat adFormat)
        {
            if(adFormat == _trackedAd)
            {
                _adUnit = null;
            }
        }

        public void OnRequestError(RequestError error)
        {
            Debug.Log("AD_CALLBACK ERR::" + error.Description);
        }

        public bool Run()
        {
            if(_adUnit == null)
            {
                Debug.LogFormat("ad {0} unavailable", _trackedAd.ToString());
                return false;
            }
            _adUnit.Start();
            // Cleared so that a new request must load another ad before the next show.
            _adUnit = null;
            return true;
        }
    }

}
