/*
 * Runs the purchase flows of the store scenes, popups and settings against billing back ends
 * installed with UncleBill.Init. PayingStore grants every purchase at once and replays its owned
 * list on restore, while a test that installs nothing shows that nothing is granted. Tests check
 * wallet counts, the package sets the store still lists, the banner, the blocking state and what
 * survives World.Restart. One test also feeds a gift schedule file to PromotionPlanner, and one
 * buys solutions for a level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// A store that pays for everything and keeps the non-consumables for a restore: the tests' own.
/// </summary>
class PayingStore : IBillingMethod
{
	/// <summary>
	/// Holds the non-consumable product ids bought, in order and with duplicates kept; a test can
	/// also seed it before a restore.
	/// </summary>
	public List<string> owned = new List<string>();

	/// <summary>
	/// Calls back with null so that set-up finishes at once.
	/// </summary>
	public void Initialize(Action<string> callback) { if (callback != null) callback(null); }
	public void Dispose() { }
	/// <summary>
	/// Grants every purchase by calling back with the product id straight away. Consumables are not
	/// remembered, so a restore never returns them.
	/// </summary>
	public void Purchase(string productIdentifier, bool consumable, Action<string> callback)
	{
		if (!consumable)
			owned.Add(productIdentifier);
		callback(productIdentifier);
	}
	public void RestoreAllTransactions(Action<string[]> callback) { callback(owned.ToArray()); }
	public void OpenStore() { }
	public void SearchStore(string keyword) { }
}

public class StoreTests
{
	/// <summary>
	/// Collects one string per component of type T under the named object, for example the titles
	/// of the store's package rows.
	/// </summary>
	static string[] Names<T>(string root, Func<T, string> name) where T : Component
	{
		return World.Find(root).GetComponentsInChildren(typeof(T)).Cast<T>().Select(name).ToArray();
	}

	static string[] StoreSets()
	{
		return Names<StorePackage>("PackageStoreScene", p => p.title.text);
	}

	static void ToPackageStore()
	{
		// Taps the turns mode, closes the popup shown on arrival, then opens the package store.
		World.Tap("IntroScene", "OnClick_turns", "IntroScene/scrollPage/playModes1");
		Scene.ClosePopup();
		World.Tap("PackageScene", "OnClickPackageStore");
	}

	[Fact]
	public void BuyingAPackageSetUnlocksItsPackagesAndDropsTheBanner()
	{
		World.BootToIntro();
		// With nothing bought, the banner shows at 100 px.
		Assert.True(AdMobHelper.IsBannerVisible);
		Assert.Equal(100, AdMobHelper.GetBannerHeightInPixel());
		UncleBill.Init(new PayingStore());
		ToPackageStore();
		Assert.Contains("Premium Packages 1", StoreSets());

		// Buying the first row adds one premium_packages1 to the wallet and marks the set
		// purchased. It also drops the set from the store list, leaving 4, and hides the banner.
		World.Tap("PackageStoreScene/scrollableArea/contentContainer/storePackageMold(Clone)0", "OnClickBuy");
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		Assert.Contains("premium_packages1", PackageHelper.PurchasedPackageNames);
		Assert.DoesNotContain("Premium Packages 1", StoreSets());
		Assert.Equal(4, StoreSets().Length);
		Assert.False(AdMobHelper.IsBannerVisible);
		Assert.Equal(0, AdMobHelper.GetBannerHeightInPixel());
		Assert.False(Scene.IsBlocked);

		World.Tap("PackageStoreScene", "OnEscape");
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		// Back in the package list, packages of the bought set appear.
		Assert.Contains("7x7mode1_pack", Names<PackageRow>("PackageScene", r => r.data.name));
		Assert.Contains("premium1b", Names<PackageRow>("PackageScene", r => r.data.name));

		World.Restart();
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		Assert.False(AdMobHelper.IsBannerVisible);
		World.NoErrors();
	}

	[Fact]
	public void TheStandInStoreNeverPays()
	{
		// With no UncleBill.Init, nothing is granted: buying hints or a set leaves the wallet, the
		// store list and the banner as they were, and the scene is not left blocked.
		World.BootToIntro();
		ToPackageStore();
		World.Tap("TopMenuOverlay", "OnClick_Form_TopMenu_store");
		World.Tap("StorePopup", "OnBtnPurchase", "StorePopup/ui/btnHint5");
		Assert.Equal(0, Wallet.GetItemCount("Hint"));
		Assert.Equal("0", World.Get<StorePopupHandler>("StorePopup").hintCount.text);
		Assert.False(Scene.IsBlocked);
		World.Tap("StorePopup", "OnClickClose");

		World.Tap("PackageStoreScene/scrollableArea/contentContainer/storePackageMold(Clone)0", "OnClickBuy");
		Assert.Contains("Premium Packages 1", StoreSets());
		Assert.Empty(PackageHelper.PurchasedPackageNames);
		Assert.True(AdMobHelper.IsBannerVisible);
		Assert.False(Scene.IsBlocked);
		World.NoErrors();
	}

	[Fact]
	public void HintsBoughtInTheStorePopupAreCounted()
	{
		World.BootToIntro();
		UncleBill.Init(new PayingStore());
		ToPackageStore();
		World.Tap("TopMenuOverlay", "OnClick_Form_TopMenu_store");
		// The 20 hints land in both the wallet and the popup's counter.
		World.Tap("StorePopup", "OnBtnPurchase", "StorePopup/ui/btnHint20");
		Assert.Equal(20, Wallet.GetItemCount("Hint"));
		Assert.Equal("20", World.Get<StorePopupHandler>("StorePopup").hintCount.text);
		Assert.False(UncleBill.IsRich);
		World.NoErrors();
	}

	[Fact]
	public void RestoreBringsBackWhatIsOwnedOnce()
	{
		World.BootToIntro();
		var store = new PayingStore();
		// The owned list mixes non-consumables, a consumable and an unrecognised id. After two
		// restores each non-consumable is still at 1, the consumable brings no hints, and the
		// unrecognised id raises no error.
		store.owned.AddRange(new[] { "adfree", "premium_packages2", "hint_5", "old_unknown_item" });
		UncleBill.Init(store);
		World.Tap("IntroScene", "OnClick_setting");

		World.Tap("SettingScene", "OnClickRestore");
		World.Tap("SettingScene", "OnClickRestore");
		Assert.Equal(1, Wallet.GetItemCount("adfree"));
		Assert.Equal(1, Wallet.GetItemCount("premium_packages2"));
		Assert.Equal(0, Wallet.GetItemCount("Hint"));
		Assert.Contains("premium_packages2", PackageHelper.PurchasedPackageNames);
		Assert.False(AdMobHelper.IsBannerVisible);
		Assert.False(Scene.IsBlocked);

		// A restore through the platform store billing changes nothing already held.
		UncleBill.Init(new StoreBilling(PlatformContext.StoreType.GooglePlay));
		World.Tap("SettingScene", "OnClickRestore");
		Assert.Equal(1, Wallet.GetItemCount("adfree"));
		World.NoErrors();
	}

	[Fact]
	public void AGiftOfTheScheduleIsDeliveredOnce()
	{
		World.BootToIntro();
		// The schedule has three plans: one whose window has closed, one granting adfree, and one
		// granting hints and all packages. The popup shown is the last plan's.
		string schedule = Path.Combine(World.Data, "gifts.xml");
		File.WriteAllText(schedule, "<schedules>" +
			"<plan id=\"past\" begin=\"2000-01-01\" end=\"2001-01-01\" text=\"Too late\"><items><item item=\"hint_20\"/></items></plan>" +
			"<plan id=\"paid\" begin=\"2000-01-01\" end=\"2999-01-01\" text=\"No ads\"><items><item item=\"adfree\"/></items></plan>" +
			"<plan id=\"now\" begin=\"2000-01-01\" end=\"2999-01-01\" text=\"Welcome back\"><items><item item=\"hint_5\"/><item item=\"all_packages\"/></items></plan>" +
			"</schedules>");
		PromotionPlanner.scheduleURL = new Uri(schedule).AbsoluteUri;

		Scene.ChangeTo("IntroScene");
		Engine.Run(0.1f);
		Assert.Equal("GiftPopup", Scene.CurrentPopupName());
		GiftPopupHandler popup = World.Get<GiftPopupHandler>("GiftPopup");
		Assert.Equal("$0.99", popup.price.text);
		Assert.Equal("5", popup.count.text);
		Assert.Equal("Welcome back", popup.message.text);

		// OK delivers that plan's 5 hints.
		World.Tap("GiftPopup", "OnClickOK");
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(5, Wallet.GetItemCount("Hint"));
		Assert.False(UncleBill.IsRich);

		// After a restart, with the schedule URL set again, the same plan is not offered: no popup
		// shows and the hints stay at 5.
		World.Restart();
		PromotionPlanner.scheduleURL = new Uri(schedule).AbsoluteUri;
		Scene.ChangeTo("IntroScene");
		Engine.Run(0.1f);
		Assert.False(Scene.IsPopupOpen());
		Assert.Equal(5, Wallet.GetItemCount("Hint"));
		World.NoErrors();
	}

	[Fact]
	public void ASolutionItemSolvesTheLevelOnceAndNoneAsksForTheStore()
	{
		World.BootToIntro();
		UncleBill.Init(new PayingStore());
		Data.Root data = DataContainer<Data.Root>.Data;
		data.currentPackage = data.packageTables.packages[0];
		data.currentLevel = data.currentPackage.levelTables.levels[0];
		Scene.ChangeTo("PuzzlePlayScene");
		Engine.Run(0.2f);
		SolutionCtrl solution = World.Get<SolutionCtrl>("PuzzlePlayScene/btnSolution");
		// With no solutions the button shows "+", and tapping it asks through a native dialog;
		// answering yes opens the solution store.
		Assert.Equal("+", solution.textSolutions.text);

		World.Tap("PuzzlePlayScene/btnSolution", "OnBtnUseSolution");
		Assert.Equal(Locale.GetString("IDM_SOLUTION_NO"), NativeDialog.Current.message);
		Assert.False(solution.puzzleCtrl.solution);
		NativeDialog.Answer(true);
		Engine.Run(0.1f);
		Assert.Equal("StorePopupSolution", Scene.CurrentPopupName());
		// After buying 5, the first use fills the whole board and the second tap spends nothing,
		// so the count ends at 4. The level's solution flag is saved in PlayerPrefs under the
		// level's key.
		World.Tap("StorePopupSolution", "OnBtnPurchase", "StorePopupSolution/ui/btnSolution5");
		Scene.ClosePopup();
		Assert.Equal("x 5", solution.textSolutions.text);

		World.Tap("PuzzlePlayScene/btnSolution", "OnBtnUseSolution");
		World.Tap("PuzzlePlayScene/btnSolution", "OnBtnUseSolution");
		Assert.True(solution.puzzleCtrl.solution);
		Assert.Equal(100, (int)solution.puzzleCtrl.CalcPipeRate());
		Assert.Equal(4, Wallet.GetItemCount("Solution"));
		Assert.Equal("x 4", solution.textSolutions.text);
		Assert.True(data.currentLevel.record.solution);
		Assert.Contains("<solution>true</solution>", PlayerPrefs.GetString(data.currentLevel.key));
		World.NoErrors();
	}
}
