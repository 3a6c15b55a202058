/*
 * Runs once-per-install upgrades when the scene starts, each step gated by a PlayerPrefs key that
 * holds the app name and bundle version and is written once the step is done. Old per-package,
 * package and timed-mode XML record files are copied into the current data store and persisted
 * with SaveContext. In Classic mode, owned packages then grant the original premium item and old
 * prefs keys are moved. The coin balance is traded for hints. Last, bought packages are mapped to
 * package set items. The steps run in the order written, and the later ones read Wallet state that
 * earlier ones may have changed.
 */
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using DataBuilder;

using UnityEngine;

using PriveLio;
using static PriveLio.Context;

using Data;

public class DataMigration : MonoBehaviour
{
    
	// Use this for initialization
	void Start ()
	{
	    // v2.0 package migration
		var isPackageMigrated = PlayerPrefs.HasKey("DataMigrationVersion");
		// The key is set only after all three record copies return, so if the app stops partway,
		// the copies run again on the next launch.
		if (!isPackageMigrated)
		{
            var packages = DataContainer<Root>.Data.packageTables.packages;

            MigrationSubLevel(packages);
            MigrationLevel(packages);
            MigrationTimeAttackRecord();

			string migrationVersion = string.Format("{0} v{1}", BMPlatform.appName.EN, NativeInterface.GetBundleVersion());
			PlayerPrefs.SetString("DataMigrationVersion", migrationVersion);
		}

		// Gated by the key this block writes, so it runs once even on an upgrade from a build that
		// ran it but not the coin step.
		if(PackageHelper.currentMode == PUZZLE_MODE.CLASSIC)
		{
		    // v2.0 package naming rule migration
		    var isOriginalPackageMigrated = PlayerPrefs.HasKey("OriginalPackageMigrationVersion");
		    if (!isOriginalPackageMigrated)
		    {
		        Debug.Log("(+ _+)/ This Version is lower than v2.0");
		        MigrationOriginalPackage();

		        var migrationVersion = string.Format("{0} v{1}", BMPlatform.appName.EN, NativeInterface.GetBundleVersion());
		        PlayerPrefs.SetString("OriginalPackageMigrationVersion", migrationVersion);
		    }
		    else
		    {
		        Debug.Log("(+ _+)/ This Version is higher than v2.0");
		    }
		}

		// v3.0 coin collecting migration
		var isCoinMigrated = PlayerPrefs.HasKey("DataCoinMigrationVersion");
		if (!isCoinMigrated)
		{
		    if (Wallet.balance > 0)
		    {
                // Every started 300 coins becomes 5 hints, rounded up: a balance of 450 gives
                // 450/300 = 1.5, ceiling 2, so 10 hints; a balance of 300 gives exactly 5.
                int countHint = Mathf.CeilToInt((float)Wallet.balance / 300);

		        Wallet.Gain("Hint", countHint * 5);
                // Passes the negated balance back so the coins are taken out once the hints are
                // granted.
                Wallet.GainGameMoney(-Wallet.balance);
		    }

		    var migrationVersion = string.Format("{0} v{1}", BMPlatform.appName.EN, NativeInterface.GetBundleVersion());
		    PlayerPrefs.SetString("DataCoinMigrationVersion", migrationVersion);
		}

		// v3.0 multiple package migration
	    bool isIapMigrated = PlayerPrefs.HasKey("DataPackagesIapMigrationVersion");
	    if(!isIapMigrated)
	    {
	        // Runs after the coin step, so it sees the wallet as the earlier steps left it.
	        MigrationPackageIapReward();
	        
            string migrationVersion = string.Format("{0} v{1}", BMPlatform.appName.EN, NativeInterface.GetBundleVersion());
	        PlayerPrefs.SetString("DataPackagesIapMigrationVersion", migrationVersion);
	    }
	}

    /// <summary>
    /// For each package, reads its old per-level record file and copies best and locked into the
    /// level at the same position; levels still locked in the old file keep their current values.
    /// </summary>
    void MigrationSubLevel(Data.Package[] packages)
    {
        for (var i = 0; i < packages.Length; i++)
        {
            var levelTables = packages[i].levelTables;
            var recordPath = Application.persistentDataPath + "//" + packages[i].name + "_records.xml";

            var oldLevelRecords = TableRecord.LoadRecord<LevelRecords>(recordPath, true, true, true);
            // If the first read set lastException, the same file is read again with the last flag
            // false and that result is used.
            if (TableRecord.lastException) { oldLevelRecords = TableRecord.LoadRecord<LevelRecords>(recordPath, true, true, false); }

            // Old record j is written to level j, so the old list and levelTables.levels must be
            // in the same order.
            for (var j = 0; j < oldLevelRecords.list.Count; j++)
            {
                if(oldLevelRecords.list[j].locked == false)
                {
                    levelTables.levels[j].record.best = oldLevelRecords.list[j].best;
                    levelTables.levels[j].record.locked = oldLevelRecords.list[j].locked;
                    
                    levelTables.levels[j].SaveContext();
                }
            }
        }
    }

    /// <summary>
    /// Copies the old package-wide results into the package with the same name, then saves that
    /// package.
    /// </summary>
    void MigrationLevel(Data.Package[] packages)
    {
        string recordPath = Application.persistentDataPath + "//" + "package_records.xml";
        
        PackageRecords oldPackageRecords = TableRecord.LoadRecord<PackageRecords>(recordPath, true, true, true);
        if (TableRecord.lastException) { oldPackageRecords = TableRecord.LoadRecord<PackageRecords>(recordPath, true, true, false); }
        
        PackageRecord packageRecord = null;
        
        for (var i = 0; i < oldPackageRecords.list.Count; i++) 
        {
            packageRecord = oldPackageRecords.list[i];
            
            // The aggregate all_packages entry is never copied, and packages with no cleared
            // levels are left at their current values.
            if (packageRecord.name == "all_packages" || packageRecord.countClear <= 0) continue;
            
            for (var j = 0; j < packages.Length; j++) 
            {
                if (packageRecord.name == packages[j].name) 
                {
                    packages[j].record.countClear = packageRecord.countClear;
                    packages[j].record.countPerfect = packageRecord.countPerfect;
                    packages[j].record.scoreCurrent = packageRecord.scoreCurrent;

                    packages[j].record.countClear = packageRecord.countClear;
                    packages[j].record.isClear = packageRecord.clear;
                    packages[j].record.isPerfect = packageRecord.perfect;
                    packages[j].SaveContext();
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as the per-level copy, but for trial packages: each reads
    /// time_&lt;name&gt;_records.xml and copies count into the time-attack entry at the same index
    /// when it is above zero.
    /// </summary>
    void MigrationTimeAttackRecord()
    {
        var trialPackages = DataContainer<Root>.Data.packageTables.trialPackages;
        for (var i = 0; i < trialPackages.Length; i++)
        {
            var recordPath = Application.persistentDataPath + "//time_" + trialPackages[i].name + "_records.xml";
            
            TimeAttackRecords oldTimeAttackRecords = TableRecord.LoadRecord<TimeAttackRecords>(recordPath, true, true, true);
            if (TableRecord.lastException) { oldTimeAttackRecords = TableRecord.LoadRecord<TimeAttackRecords>(recordPath, true, true, false); }
            
            for (var j = 0; j < oldTimeAttackRecords.list.Count; j++) 
            {
                if (oldTimeAttackRecords.list[j].count > 0)
                {
                    DataContainer<Root>.Data.packageTables.trialPackages[i].timeAttack[j].record.count = oldTimeAttackRecords.list[j].count;
                    DataContainer<Root>.Data.packageTables.trialPackages[i].timeAttack[j].SaveContext();
                }
            }
        }
    }

    /// <summary>
    /// Each owned package grants one item for its packageSetId. Owning the all-packages item
    /// instead grants one of every premium set except original_premium, which is removed from the
    /// list first.
    /// </summary>
    void MigrationPackageIapReward()
    {
        var packages = DataContainer<Root>.Data.packageTables.packages;
        
        List<string> packageSetIds = new List<string>(PackageHelper.PremiumPackageNames);
        packageSetIds.Remove("original_premium");

        foreach (Package package in packages)
        {
            int count = Wallet.GetItemCount(package.name);
            if (count > 0 && package.name != Const.iapAllPackages)
            {
                Wallet.Gain(package.packageSetId, 1);
            }
            else if (count > 0 && package.name == Const.iapAllPackages)
            {
                foreach (var packageSetId in packageSetIds)
                {
                    Wallet.Gain(packageSetId, 1);
                }
                // Ends the scan. Packages earlier in the array have already granted their own set
                // items, and later ones are not checked.
                break;
            }
        }
    }

    /// <summary>
    /// Grants one original_premium item for each owned package, so owning two packages gives two
    /// items. For packages whose name contains _old, it also moves saved prefs from the key without
    /// _old to package.key.
    /// </summary>
    void MigrationOriginalPackage()
    {
        var packages = DataContainer<Root>.Data.packageTables.packages;
        foreach (var package in packages)
        {
            if (Wallet.GetItemCount(package.name) > 0)
            {
                Wallet.Gain("original_premium", 1);
                Debug.Log("Package Migration");
            }
            
            if (package.name.Contains("_old"))
            {
                // Replace removes every _old in the key, not only a suffix.
                var key = package.key.Replace("_old", string.Empty);
                if(PlayerPrefs.HasKey(key))
                {
                    // The value is copied to the new key before the old key is deleted. The
                    // per-level keys are then moved only if this package-wide key existed.
                    var recordValue = PlayerPrefs.GetString(key);
                    PlayerPrefs.SetString(package.key, recordValue);
                    PlayerPrefs.DeleteKey(key);

                    // Level keys follow the form key.levelTables.levels.i for i from 0 to count-1.
                    // Missing ones are skipped.
                    for(var i=0; i<package.count; ++i)
                    {
                        var levelRecordKey = key + ".levelTables.levels." + i;
                        if (PlayerPrefs.HasKey(levelRecordKey))
                        {
                            var levelRecordValue = PlayerPrefs.GetString(levelRecordKey);
                            PlayerPrefs.SetString(package.key + ".levelTables.levels." + i, levelRecordValue);
                            PlayerPrefs.DeleteKey(levelRecordKey);
                        }
                    }
                }
            }
        }
    }
}
