/*
 * Platform banner client contract: create a view for an ad unit, size and position, then load,
 * show, hide and destroy it.
 */
#region

using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        void LoadAd(AdRequest request, bool slideBanner);

        void ShowBannerView();

        void HideBannerView();

        void DestroyBannerView();
    }
}
