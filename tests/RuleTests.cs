/*
 * Checks the shared services the menus build on, each test starting from a boot or a reset. These
 * cover the scene stack with its back history and popups, and the string-keyed messenger. They
 * also cover level and time attack records saved under their keys, and how packages are grouped
 * and counted as free or bought in each puzzle mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the menus rest on: scene history and popups, messages, records and keys, package
/// grouping and paging.
/// </summary>
public class RuleTests
{
	[Fact]
	public void SceneKeepsHistoryAndHandsPopupResultsToTheirOpeners()
	{
		// Changing scenes pushes history and hides the scene left. Back pops it and restores that
		// scene's top menu title, and at the intro the top menu is hidden.
		World.BootToIntro();
		Scene.ChangeTo("SettingScene");
		Scene.ChangeTo("AboutScene");
		Assert.False(World.Find("SettingScene").activeSelf);
		Scene.Back();
		Assert.Equal("SettingScene", Scene.CurrentSceneName());
		Assert.Equal("Setting", World.Get<TopMenuOverlayHandler>("TopMenuOverlay").title.text);
		Scene.Back();
		Assert.Equal("IntroScene", Scene.CurrentSceneName());
		Assert.False(World.Find("TopMenuOverlay").activeSelf);
		// With the history cleared, Back has nowhere to go and stays on the intro.
		Scene.ClearHistory();
		Scene.Back();
		Assert.Equal("IntroScene", Scene.CurrentSceneName());

		var results = new List<object>();
		// Popups stack. Escape closes only the top one, whose opener gets "KeepGoing", and
		// ClosePopup hands its argument to the next opener down.
		Scene.ShowPopup("ReviewPopup", null, r => results.Add("review:" + r));
		Scene.ShowPopup("FillAlertPopup", null, r => results.Add("fill:" + r));
		Input.PressKey(KeyCode.Escape);
		Engine.Run(0.1f);
		Assert.Equal(new object[] { "fill:KeepGoing" }, results);
		Assert.Equal("ReviewPopup", Scene.CurrentPopupName());
		Scene.ClosePopup("done");
		Assert.Equal(new object[] { "fill:KeepGoing", "review:done" }, results);
		Assert.False(Scene.IsPopupOpen());

		// Only the final title is checked: it is the SetTitle sent once AboutScene is up.
		Scene.SendMessage<TopMenuOverlayHandler>("SetTitle", "nobody");
		Scene.ChangeTo("AboutScene");
		Scene.SendMessage<TopMenuOverlayHandler>("SetTitle", "Shown");
		Assert.Equal("Shown", World.Get<TopMenuOverlayHandler>("TopMenuOverlay").title.text);

		// The message block holds the scene blocked while shown, and after unlocking it takes up
		// to half a second to go away.
		Scene.LockWithMsg("Loading");
		Assert.True(Scene.IsBlocked);
		Assert.Equal("Loading", ((MessageBlock)UnityEngine.Object.FindObjectOfType(typeof(MessageBlock))).Text);
		Scene.UnlockWithMsg();
		Engine.Run(0.5f);
		Assert.False(Scene.IsBlocked);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(MessageBlock)));
		World.NoErrors();
	}

	[Fact]
	public void MessengerReachesListenersUntilRemoved()
	{
		// The listener hears only the broadcast made before its removal. With no listener left,
		// REQUIRE_LISTENER makes Broadcast throw.
		World.Reset();
		var heard = new List<bool>();
		Callback<bool> listener = b => heard.Add(b);
		Messenger<bool>.AddListener("REQUEST_BLUR", listener);
		Messenger<bool>.Broadcast("REQUEST_BLUR", true);
		Messenger<bool>.RemoveListener("REQUEST_BLUR", listener);
		Messenger<bool>.Broadcast("REQUEST_BLUR", false);
		Assert.Equal(new[] { true }, heard);
		Assert.ThrowsAny<Exception>(() => Messenger<bool>.Broadcast("REQUEST_BLUR", true, MessengerMode.REQUIRE_LISTENER));
	}

	[Fact]
	public void RecordsLiveUnderTheirKeysAcrossRestarts()
	{
		World.BootToIntro();
		Data.Root root = DataContainer<Data.Root>.Data;
		Package package = PackageHelper.GetPackageByName("original1_old");
		Level level = package.levelTables.levels[1];
		// A level's key extends its package's key with its place in the tables, here level index
		// 1. A time attack record starts at -1, and the first trial package starts current.
		Assert.Contains("original1_old", package.key);
		Assert.Equal(package.key + ".levelTables.levels.1", level.key);
		Assert.True(level.record.locked);
		Assert.Equal(-1, root.packageTables.trialPackages[0].timeAttack[0].record.count);
		Assert.Same(root.packageTables.trialPackages[0], root.currentTimeAttackPacakge);

		// Values saved with SaveContext, including trial package index 2 as the current one, come
		// back after the restart.
		level.record.best = level.flows.Length + 1;
		level.record.locked = false;
		level.SaveContext();
		root.packageTables.record.trialPackage = 2;
		root.packageTables.SaveContext();
		World.Restart();

		root = DataContainer<Data.Root>.Data;
		level = PackageHelper.GetPackageByName("original1_old").levelTables.levels[1];
		Assert.Equal(level.flows.Length + 1, level.record.best);
		Assert.False(level.record.locked);
		Assert.Same(root.packageTables.trialPackages[2], root.currentTimeAttackPacakge);
		// Stars for a level with f flows: f moves give 3, 2f give 2 and 2f + 1 give 1; a best of f
		// + 1 is not perfect.
		Assert.Equal(1, level.CountStar(level.flows.Length * 2 + 1));
		Assert.Equal(2, level.CountStar(level.flows.Length * 2));
		Assert.Equal(3, level.CountStar(level.flows.Length));
		Assert.False(level.IsPerfect());
	}

	/// <summary>
	/// Each row gives the app to boot, its mode, a premium pack, the set that pack belongs to,
	/// another package, and whether that package is premium.
	/// </summary>
	[Theory]
	[InlineData("drawlineclassic", PUZZLE_MODE.CLASSIC, "7x7mode1_pack", "premium_packages1", "original3_old", true)]
	[InlineData("drawlinebranch", PUZZLE_MODE.BRANCH, "lime_pack", "premium_packages1", "funny_classic", false)]
	[InlineData("drawlinebridge", PUZZLE_MODE.BRIDGE, "lime_pack", "premium_packages1", "funny_branch", false)]
	public void PackagesGroupUnderTheirHeaders(string app, PUZZLE_MODE mode, string premium, string set, string other, bool otherPremium)
	{
		World.Boot(app);
		Assert.Equal(mode, PackageHelper.currentMode);
		Package package = PackageHelper.GetPackageByName(premium);
		Assert.Equal(set, package.GroupID());
		Assert.False(package.IsFree());
		Assert.False(package.IsPurchased());
		Assert.True(PackageHelper.GetPackageByName(set).IsHeader());
		Assert.DoesNotContain(PackageHelper.GetPackageByName(set), PackageHelper.GetPackagesByGroupID(set));
		Assert.Equal(!otherPremium, PackageHelper.GetPackageByName(other).IsFree());
		Assert.True(PackageHelper.GetPackageByName("bonus").IsFree());
		Assert.Equal(2, PackageHelper.GetPackagesByGroupID("funny_packages").Count);

		// A legacy pack unlocks its set (and, in Classic, the originals).
		PriveLio.Wallet.Gain(premium, 1);
		// One of the pack in the wallet is enough for it to count as purchased.
		Assert.True(package.IsPurchased());
		Assert.Equal(otherPremium, PackageHelper.PurchasedPackageNames.Contains("original_premium"));
	}
}
