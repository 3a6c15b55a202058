using UnityEngine;
using System;
using GoogleMobileAds.Api;

public static class AdMobHelper
{
	public static bool IsBannerVisible { get; private set; }

	public static void CreateBanner(bool show)
	{
		IsBannerVisible = show;
	}

	public static void DestroyBanner(bool animate)
	{
		IsBannerVisible = false;
	}

	public static float GetBannerHeightInPixel()
	{
		return IsBannerVisible ? AdSize.SmartBanner.Height * Screen.width / 320 : 0;
	}

	public static void LoadInterstitial(Action<bool> callback)
	{
		callback(false);
	}

	public static void ShowInterstitial(Action onClosed)
	{
		if (onClosed != null)
			onClosed();
	}
}
