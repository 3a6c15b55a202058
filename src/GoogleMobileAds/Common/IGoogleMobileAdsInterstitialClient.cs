/*
 * Platform interstitial client contract: create for an ad unit, load a request, report whether it
 * is loaded, show and destroy.
 */
#region

using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request, bool slideBanner);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();
    }
}
