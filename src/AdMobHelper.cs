using UnityEngine;
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

/// <summary>
/// The ad banner (smart size, at the bottom) and interstitials over the ad plugin's clients.
/// </summary>
public static class AdMobHelper
{
	class Listener : IAdListener
	{
		public Action<bool> loaded;
		public Action closed;

		public void FireAdLoaded() { if (loaded != null) loaded(true); }
		public void FireAdFailedToLoad(string message) { if (loaded != null) loaded(false); }
		public void FireAdOpened() { }
		public void FireAdClosing() { }
		public void FireAdClosed() { if (closed != null) closed(); }
		public void FireAdLeftApplication() { }
	}

	static IGoogleMobileAdsBannerClient banner;
	static IGoogleMobileAdsInterstitialClient interstitial;
	static Listener interstitialListener;
	static bool bannerLoaded, bannerHidden;

	public static bool IsBannerVisible
	{
		get { return banner != null && bannerLoaded && !bannerHidden; }
	}

	public static void CreateBanner(bool show)
	{
		DestroyBanner(false);
		banner = new BannerClient(new Listener { loaded = (bool success) => bannerLoaded = success });
		banner.CreateBannerView("banner", AdSize.SmartBanner, AdPosition.Bottom);
		banner.LoadAd(new AdRequest.Builder().Build(), false);
		SetBannerVisibility(show);
	}

	public static void DestroyBanner(bool animate)
	{
		if (banner != null)
			banner.DestroyBannerView();
		banner = null;
		bannerLoaded = false;
	}

	public static void SetBannerVisibility(bool visible)
	{
		bannerHidden = !visible;
		if (banner == null)
			return;
		if (visible)
			banner.ShowBannerView();
		else
			banner.HideBannerView();
	}

	/// <summary>
	/// A smart banner is 50 points high on a phone, a point being 1/320 of the screen width.
	/// </summary>
	public static float GetBannerHeightInPixel()
	{
		return IsBannerVisible ? AdSize.SmartBanner.Height * Screen.width / 320 : 0;
	}

	public static void LoadInterstitial(Action<bool> callback)
	{
		if (interstitial != null)
			interstitial.DestroyInterstitial();
		interstitialListener = new Listener { loaded = callback };
		interstitial = new InterstitialClient(interstitialListener);
		interstitial.CreateInterstitialAd("interstitial");
		interstitial.LoadAd(new AdRequest.Builder().Build(), false);
	}

	/// <summary>
	/// onClosed runs once the ad is closed, at once when none is loaded.
	/// </summary>
	public static void ShowInterstitial(Action onClosed)
	{
		if (interstitial == null || !interstitial.IsLoaded())
		{
			if (onClosed != null)
				onClosed();
			return;
		}
		interstitialListener.closed = onClosed;
		interstitial.ShowInterstitial();
	}
}
