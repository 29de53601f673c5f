// Stand-in for the PromoHub banner SDK (service not present): a load succeeds, a shown banner reports shown and then closed; it is never clicked.
using System;
using UnityEngine;

namespace PromoHubAds.Unity.Api
{
    public class PromoHubRequest
    {
        readonly bool _load, _show;

        internal PromoHubRequest(bool load, bool show) { _load = load; _show = show; }

        public PromoHubRequest OnLoad(Action<bool> callback)
        {
            if (_load && callback != null) callback(true);
            return this;
        }

        public PromoHubRequest OnShow(Action<bool> callback)
        {
            if (_show && callback != null) callback(true);
            return this;
        }

        public PromoHubRequest OnClick(Action callback) { return this; }

        public PromoHubRequest OnClose(Action callback)
        {
            if (_show && callback != null) callback();
            return this;
        }
    }

    public static class PromoHub
    {
        public static int ShownCount { get; private set; }

        public static PromoHubRequest Load() { Debug.Log("[PromoHub] banner loaded"); return new PromoHubRequest(true, false); }

        public static PromoHubRequest Show() { ShownCount++; Debug.Log("[PromoHub] banner shown and closed"); return new PromoHubRequest(false, true); }

        public static PromoHubRequest LoadAndShowAds() { ShownCount++; Debug.Log("[PromoHub] banner loaded, shown and closed"); return new PromoHubRequest(true, true); }
    }
}
