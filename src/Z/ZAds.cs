/*
 * Enums choose banner and interstitial ad providers and banner placement, and IAds declares load,
 * show and hide operations for ads.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Z
{
    public enum BannerAds
    {
        Admob, Startapp, Custom, hideBanner
    }

    public enum InterstitialAds
    {
        Custom, Unity, Admob, Startapp, AdColony, nil
    }

    public enum BannerPosition
    {
        top, bottom
    }

    public interface IAds
    {
        void LoadAd();
        void ShowAd();

        void HideAd();
    }
   
   
}
