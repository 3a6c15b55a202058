/*
 * Writes save data the way older releases stored it, then checks that the first launch copies it
 * into the Data.Root tables. The old formats are record files through TableRecord, the legacy
 * PackageContainer and TimeAttackContainer, and raw PlayerPrefs keys. Several facts then change
 * the old data or add new values and relaunch, to show the copy is not repeated. Each fact begins
 * with World.Reset, so storage from earlier facts is gone.
 */
using PriveLio;
using UnityEngine;
using Xunit;

/// <summary>
/// Records of older versions, written the way they wrote them (TableRecord, the legacy containers,
/// PlayerPrefs keys), then the first launch of this one.
/// </summary>
public class MigrationTests
{
	/// <summary>
	/// Shorthand for the live data root, read only after Launch has loaded it.
	/// </summary>
	static Data.Root Data { get { return DataContainer<Data.Root>.Data; } }

	/// <summary>
	/// Boots the program and gives startup work 0.2 s of frames to run before the checks.
	/// </summary>
	static void Launch()
	{
		Program.Boot();
		Engine.Run(0.2f);
	}

	/// <summary>
	/// Stores an inventory in the old wallet's XML form, one consumable item with count 1 per id.
	/// For the ids a and b the value is an ArrayOfInventoryItem wrapping two InventoryItem
	/// elements.
	/// </summary>
	static void OldWallet(params string[] ids)
	{
		string items = "";
		foreach (string id in ids)
			items += "<InventoryItem id=\"" + id + "\" count=\"1\" consumable=\"true\"/>";
		PlayerPrefs.SetString("Wallet.inventory", "<ArrayOfInventoryItem>" + items + "</ArrayOfInventoryItem>");
	}

	[Fact]
	public void LegacyContainersSaveAndLoadTheirRecords()
	{
		World.Reset();
		PackageTable starter = PackageContainer.Instance.tables.list[0];
		// Level 1 of the first table, the package record and time attack record 2 are each saved
		// through their own container.
		starter.levelContainer.records[1].best = 4;
		starter.levelContainer.Save();
		PackageContainer.Instance.records["classic_starter"].countClear = 1;
		PackageContainer.Instance.Save();
		TimeAttackContainer time = PackageContainer.Instance.tables.trial[0].timeAttackContainer;
		time.records[2].count = 9;
		time.Save();

		// A fresh container reloads everything from storage. Level 1 comes back unlocked with best
		// 4, level 2 stays locked, and scoreCurrent reads 1 though only countClear was set.
		PackageContainer again = new PackageContainer();
		Assert.Equal(1, again.records["classic_starter"].countClear);
		LevelRecords levels = again.tables.list[0].levelContainer.records;
		Assert.Equal(3, levels.list.Count);
		Assert.Equal(4, levels["1"].best);
		Assert.False(levels["1"].locked);
		Assert.True(levels["2"].locked);
		Assert.Equal(1f, again.records["classic_starter"].scoreCurrent);
		// Time attack record index 2 is found again under the key "300".
		Assert.Equal(9, again.tables.trial[0].timeAttackContainer.records["300"].count);
	}

	[Fact]
	public void OldLevelPackageAndTimeAttackRecordsAreCopiedOnce()
	{
		World.Reset();
		var old = new LevelRecords();
		old.list.Add(new LevelRecord { name = "0", best = 5, locked = false });
		old.list.Add(new LevelRecord { name = "1", best = 0, locked = true });
		old.list.Add(new LevelRecord { name = "2", best = 7, locked = false });
		// Three starter level records go to the old record file, with level 1 locked.
		TableRecord.SaveRecord(Application.persistentDataPath + "//classic_starter_records.xml", old);
		var kept = new LevelRecords();
		kept.list.Add(new LevelRecord { name = "0", best = 4, locked = false });
		// The regular package's file is written with three extra flags, and a cut-off XML value is
		// stored under the same file name; the launch still yields best 4.
		TableRecord.SaveRecord(Application.persistentDataPath + "//classic_regular_records.xml", kept, true, true, true);
		PlayerPrefs.SetString("//classic_regular_records.xml", "<records><rec");
		PackageRecords packages = PackageContainer.Instance.records;
		packages["classic_regular"].countClear = 2;
		packages["classic_regular"].countPerfect = 1;
		packages["classic_regular"].scoreCurrent = 2;
		packages["classic_regular"].clear = true;
		// The bonus package's countPerfect of 3 is saved, yet the migrated bonus record reads 0.
		packages["bonus"].countPerfect = 3;
		PackageContainer.Instance.Save();
		// Only record 1 of time_5x5 is set, so the migrated entries read -1, 12 and -1.
		TimeAttackContainer time = new TimeAttackContainer();
		time.Load("time_5x5");
		time.records[1].count = 12;
		time.Save();
		Launch();

		Data.Level[] levels = Data.packageTables.packages[0].levelTables.levels;
		Assert.Equal(5, levels[0].record.best);
		Assert.False(levels[0].record.locked);
		Assert.True(levels[1].record.locked);
		Assert.Equal(7, levels[2].record.best);
		Data.Package regular = Data.packageTables.packages[1];
		Assert.Equal(4, regular.levelTables.levels[0].record.best);
		Assert.Equal(2, regular.record.countClear);
		Assert.Equal(1, regular.record.countPerfect);
		Assert.Equal(2f, regular.record.scoreCurrent);
		Assert.True(regular.record.isClear);
		Assert.Equal(0, Data.packageTables.packages[2].record.countPerfect);
		Data.TimeAttack[] times = Data.packageTables.trialPackages[1].timeAttack;
		Assert.Equal(new[] { -1, 12, -1 }, new[] { times[0].record.count, times[1].record.count, times[2].record.count });

		// Changing the old file after the first launch and relaunching leaves the copied values as
		// they were.
		old.list[0].best = 9;
		TableRecord.SaveRecord(Application.persistentDataPath + "//classic_starter_records.xml", old);
		World.Restart();
		Assert.Equal(5, Data.packageTables.packages[0].levelTables.levels[0].record.best);
		Assert.Equal(12, Data.packageTables.trialPackages[1].timeAttack[1].record.count);
		Assert.Equal(2, Data.packageTables.packages[1].record.countClear);
		World.NoErrors();
	}

	[Fact]
	public void ClassicOriginalsMoveToTheirNewKeysAndOldPacksGrantOriginalPremium()
	{
		World.Reset();
		// An old wallet with 7x7mode1_pack plus original1 records under the old key names. The
		// launch grants original_premium, deletes both old keys, moves their data to original1_old
		// and leaves no item without an id.
		OldWallet("7x7mode1_pack");
		PlayerPrefs.SetString("packageTables.packages.original1", "<Record><countClear>1</countClear></Record>");
		PlayerPrefs.SetString("packageTables.packages.original1.levelTables.levels.1", "<Record><best>6</best><locked>false</locked></Record>");
		Launch();

		Assert.True(Wallet.GetItemCount("original_premium") > 0);
		Assert.Contains("original_premium", PackageHelper.PurchasedPackageNames);
		Assert.False(PlayerPrefs.HasKey("packageTables.packages.original1"));
		Assert.False(PlayerPrefs.HasKey("packageTables.packages.original1.levelTables.levels.1"));
		Data.Package original = Data.packageTables.packages[4];
		Assert.Equal("original1_old", original.name);
		Assert.Equal(1, original.record.countClear);
		Assert.Equal(6, original.levelTables.levels[1].record.best);
		Assert.DoesNotContain(Wallet.inventory, item => item.id == null);
		World.NoErrors();
	}

	[Fact]
	public void CoinsAreTradedForHintsOnce()
	{
		World.Reset();
		// Before the launch the old balance is 450 coins. It becomes 10 hints and a balance of 0.
		// Coins gained afterwards stay as coins through a relaunch, and the hint count stays 10.
		PlayerPrefs.SetInt("Wallet.balance", 450);
		Launch();
		Assert.Equal(10, Wallet.GetItemCount("Hint"));
		Assert.Equal(0, Wallet.balance);

		Wallet.GainGameMoney(300);
		World.Restart();
		Assert.Equal(10, Wallet.GetItemCount("Hint"));
		Assert.Equal(300, Wallet.balance);
		World.NoErrors();
	}

	[Fact]
	public void OwnedPacksGrantTheirSetItems()
	{
		// In the branch app an old lime_pack grants premium_packages1 and hides the banner. In the
		// bridge app all_packages grants both sets, listed in that order.
		World.Reset("drawlinebranch");
		OldWallet("lime_pack");
		Launch();
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		Assert.Equal(new[] { "premium_packages1" }, PackageHelper.PurchasedPackageNames);
		Assert.False(AdMobHelper.IsBannerVisible);

		World.Reset("drawlinebridge");
		OldWallet("all_packages");
		Launch();
		Assert.Equal(1, Wallet.GetItemCount("premium_packages1"));
		Assert.Equal(1, Wallet.GetItemCount("premium_packages2"));
		Assert.Equal(new[] { "premium_packages1", "premium_packages2" }, PackageHelper.PurchasedPackageNames);
		World.NoErrors();
	}
}
