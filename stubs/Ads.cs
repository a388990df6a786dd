// Stand-ins for the ad networks' plugins (ChartboostSDK, admob). No ad network: an interstitial is
// "cached" or "loaded" at once, and showing one prints it, opens and closes it straight away.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public enum CBImpressionError { Internal, NoAdFound }

    public static class Chartboost
    {
        static bool cached;
        public static event Action<CBLocation> didCacheInterstitial, didDisplayInterstitial, didCloseInterstitial, didClickInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

        /// <summary>
        /// An empty body here, while Chartboost's own call turns automatic caching on or off; in
        /// this stub an ad is cached only by cacheInterstitial.
        /// </summary>
        public static void setAutoCacheAds(bool autoCacheAds) { }

        public static void cacheInterstitial(CBLocation location)
        {
            cached = true;
            // The cache event fires inside the call, with nothing downloaded.
            didCacheInterstitial?.Invoke(location);
        }

        public static bool hasInterstitial(CBLocation location) => cached;

        public static void showInterstitial(CBLocation location)
        {
            if (!cached) return;
            cached = false;
            Debug.Log("Ad: Chartboost interstitial");
            didDisplayInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }

        internal static void Reset() => cached = false;
    }
}

namespace admob
{
    public delegate void AdmobEventHandler(string eventName, string msg);

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded", onAdFailedToLoad = "onAdFailedToLoad", onAdOpened = "onAdOpened",
            onAdClosed = "onAdClosed", onAdLeftApplication = "onAdLeftApplication";
    }

    public class Admob
    {
        static Admob instance;
        bool ready;
        public AdmobEventHandler interstitialEventHandler;

        public static Admob Instance() => instance ?? (instance = new Admob());

        public void initAdmob(string bannerID, string fullID) { }

        public void loadInterstitial()
        {
            ready = true;
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public bool isInterstitialReady() => ready;

        public void showInterstitial()
        {
            if (!ready) return;
            ready = false;
            Debug.Log("Ad: AdMob interstitial");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdOpened, "");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }

        internal static void Reset() => instance = null;
    }
}
