/*
 * XML-mapped setting types for the app, and the Platform facade that applies them. Init loads the
 * "Settings" table and copies each section into the shared Context, the billing store, the
 * promotion planner, the native info and the URL fields of CPManager and PoweruiManager, so it
 * must run before any of these are used. Fields marked XmlAttribute map to attributes, and arrays
 * map to the named item elements. The other methods wrap native alerts and the social service, and
 * call their callbacks only when one is given.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

namespace PriveLio
{
	public class PlatformContext
	{
		public enum StoreType
		{
			GooglePlay,
			AmazonStore,
		}

		public class LocalizedText
		{
			[XmlAttribute]
			public string EN;
		}

		[XmlAttribute]
		public string appID;
		[XmlAttribute]
		public StoreType storeType;
		/// <summary>
		/// The default instance lets Init read appName.EN even when the settings leave out the
		/// element.
		/// </summary>
		public LocalizedText appName = new LocalizedText();
	}

	public class FacebookContext
	{
	}

	public class SocialPlatformContext
	{
		public class Entry
		{
			[XmlAttribute]
			public string id;
		}

		[XmlArrayItem("leaderboard")]
		public Entry[] leaderboards = new Entry[0];
		[XmlArrayItem("achievement")]
		public Entry[] achievements = new Entry[0];
	}

	/// <summary>
	/// The web services' URLs (cross promotion and PowerUI pages); one not set is never requested.
	/// </summary>
	public class OnlineContext
	{
		[XmlAttribute]
		public string cpDialog, cpIcon, notice, banner, interstitial, qna, coupon, leaderboard;
	}

	/// <summary>
	/// The app's settings (Resources "Settings" of the app) and the device services built on them.
	/// </summary>
	public static class Platform
	{
		public class Settings
		{
			[XmlAttribute]
			public string bundleVersion, bundleIdentifier, storeKey;
			public PlatformContext platform = new PlatformContext();
			public FacebookContext facebook = new FacebookContext();
			public SocialPlatformContext social = new SocialPlatformContext();
			public UncleBillContext uncleBill = new UncleBillContext();
			public string promotionURL;
			public OnlineContext online = new OnlineContext();
		}

		public static class Info
		{
			public static string appName;
			public static string storeKey;
		}

		public static void Init()
		{
			Settings settings = TableRecord.LoadTable<Settings>("Settings");

			Context.BMPlatform = settings.platform;
			Context.Facebook = settings.facebook;
			Context.SocialPlatformBase = settings.social;
			Context.UncleBill = settings.uncleBill;
			// storeType is XmlIgnore in UncleBillContext, so it is filled here from the platform
			// section.
			Context.UncleBill.storeType = settings.platform.storeType;
			// UncleBill.Init disposes any earlier billing method, so a second Platform.Init
			// replaces the store.
			Store.UncleBill.Init(new StoreBilling(settings.platform.storeType));
			PromotionPlanner.scheduleURL = settings.promotionURL;
			Context.Flurry = new FlurryHelper();
			Context.Etcetera = new EtceteraHelper();

			NativeInterface.bundleVersion = settings.bundleVersion;
			NativeInterface.bundleIdentifier = settings.bundleIdentifier;
			Info.appName = settings.platform.appName.EN;
			Info.storeKey = settings.storeKey;

			OnlineContext online = settings.online;
			// The CP URLs become empty instead of null. The PowerUI URLs may stay null, which
			// OpenURL treats like an empty URL and skips.
			CPManager.cpDialogURL = online.cpDialog ?? string.Empty;
			CPManager.cpIconURL = online.cpIcon ?? string.Empty;
			// The Android and default fields share one URL from the settings.
			PoweruiManager.noticeURL = PoweruiManager.noticeAndroidURL = online.notice;
			PoweruiManager.bannerURL = PoweruiManager.bannerAndroidURL = online.banner;
			PoweruiManager.interstitialURL = PoweruiManager.interstitialAndroidURL = online.interstitial;
			PoweruiManager.leaderboardURL = PoweruiManager.leaderboardAndroidURL = online.leaderboard;
			PoweruiManager.qnaURL = online.qna;
			PoweruiManager.couponURL = online.coupon;
		}

		/// <summary>
		/// A native alert; every text is a Locale key.
		/// </summary>
		public static void SystemAlert(string title, string message, string ok, string cancel = null, Action<bool> callback = null)
		{
			// A null cancel key is passed on as null and is not looked up in Locale.
			NativeDialog.Show(Locale.GetString(title), Locale.GetString(message), Locale.GetString(ok),
				cancel == null ? null : Locale.GetString(cancel), callback);
		}

		public static void SafeCallback(Action callback)
		{
			if (callback != null)
				callback();
		}

		/// <summary>
		/// Signs in to the game service, then replays the scores and progress kept while offline.
		/// </summary>
		public static void InitSocialPlatform(bool silent, Action<bool> callback)
		{
			// The offline scores and achievements are synced only after a successful sign-in. The
			// callback gets the result either way.
			Social.localUser.Authenticate((bool success) => {
				if (success)
				{
					SocialInfoReporter.SyncLeaderBoard();
					SocialInfoReporter.SyncAchievements();
				}
				if (callback != null)
					callback(success);
			});
		}

		public static void ShowLeaderboardUI(Action callback)
		{
			// The callback runs right after Social is asked to show the UI.
			Social.ShowLeaderboardUI();
			SafeCallback(callback);
		}

		public static void ShowAchievementUI(Action callback)
		{
			Social.ShowAchievementsUI();
			SafeCallback(callback);
		}
	}
}
