/*
 * Caches per-package metadata for the running app and exposes it as extension methods on Package.
 * Init picks a series from the app id and walks the package table once to give each package a
 * header group and a free flag. It then asks the series for purchased group names and subscribes
 * to wallet changes, so that list is rebuilt on every item change. Before Init the lookups return
 * null or empty lists and the extension methods throw.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Display fields are copied once at construction, while progress and purchase values are read
/// through the package on each access.
/// </summary>
public class PackageInfo
{
    Package package = null;

    public PackageInfo(Package _package, string _groupID, string _groupName, bool isHeader, bool isFree)
    {
        package = _package;

        GroupID = _groupID;
        GroupName = _groupName;

        Title = package.display;
        Description = package.description;
        LevelCount = package.count;
        IsFree = isFree;
        IsOriginal = package.name.Contains("_old");
        IsHeader = isHeader;
    }

    public string GroupID { get; private set; }
    public string GroupName { get; private set; }
    public string Title { get; private set; }
    public string Description { get; private set; }
    public int LevelCount { get; private set; }
    public bool IsFree { get; private set; }
    public bool IsOriginal { get; private set; }
    public bool IsHeader { get; private set; }
    public int PerfectCount { get { return package.record.countPerfect; } }
    /// <summary>
    /// The int cast truncates scoreCurrent toward zero.
    /// </summary>
    public int ClearCount { get { return (int)package.record.scoreCurrent; } }
    /// <summary>
    /// Float division: 15 cleared of 60 levels gives 0.25, and a LevelCount of 0 gives NaN or
    /// infinity instead of throwing.
    /// </summary>
    public float ClearPercent { get { return ClearCount / ((float)LevelCount); } }
    public float PerfectClearPercent { get { return PerfectCount / ((float)LevelCount); } }
    /// <summary>
    /// Matches the header group, not the package's own name, so every package under a purchased
    /// header counts as purchased.
    /// </summary>
    public bool IsPurchased { get { return PackageHelper.PurchasedPackageNames.Contains(GroupID); } }

    public bool IsPerfect { get { return Data.LevelTablesExtentions.IsPerfect(package.levelTables); } }
}

public static class PackageHelper
{
    // field

    static Dictionary<Data.Package, PackageInfo> packageInfos = new Dictionary<Package, PackageInfo>();
    static ISeries currentSeries;
    static bool initialized = false;

    static List<string> purchasedPackageNames = null;

    // property

    public static PUZZLE_MODE currentMode { get { return currentSeries.mode; } }
    public static List<string> invalidatePackageNames { get { return currentSeries.invalidatePackageNames; } }
    public static List<string> invalidateIAPNames { get { return currentSeries.invalidateIAPNames; } }
    public static List<string> PremiumPackageNames { get { return currentSeries.premiumPackageNames; } }

    /// <summary>
    /// 구매한 패키지 가져오기
    /// </summary>
    public static List<string> PurchasedPackageNames
    {
        get
        {
            // Callers get null here until Init has run.
            if (!initialized)
            {
                Debug.LogWarning("PackageHelper not initialized.");
                return null;
            }

            return purchasedPackageNames;
        }
    }

    // method

    public static void Init(string appId)
    {
        // The early return also keeps OnItemChanged from being subscribed to the wallet twice.
        if (initialized)
        {
            return;
        }
        Debug.Log("appId : " + appId);
        switch (appId)
        {
            case "drawlineclassic": currentSeries = new Classic(); break;
            case "drawlinebranch": currentSeries = new Branch(); break;
            case "drawlinebridge": currentSeries = new Bridge(); break;
            default:
                break;
        }

        // Header values carry across iterations: each package takes the latest header seen, and
        // packages before the first header get empty strings.
        string headerPackageId = string.Empty;
        string headerPackageDisplay = string.Empty;
        foreach (var package in DataContainer<Data.Root>.Data.packageTables.packages)
        {
            bool isHeader = currentSeries.invalidatePackageNames.Contains(package.name);
            // Example: iapNew premium_packages2 is in the bridge premium list, so that package is
            // not free, while an empty iapNew makes it free.
            bool isFree = (string.IsNullOrEmpty(package.iapNew) || !currentSeries.premiumPackageNames.Contains(package.iapNew));

            if (isHeader)
            {
                headerPackageId = package.name;
                // A header becomes its own group too: display "Unlock Extra" gives it and its
                // followers the group name "Extra".
                headerPackageDisplay = package.display.Replace("Unlock ", string.Empty);
            }

            // Dictionary.Add throws if the same Package object appears twice.
            packageInfos.Add(package, new PackageInfo(package, headerPackageId, headerPackageDisplay, isHeader, isFree));
        }

        // Must follow the loop, because the series resolve legacy packs through GetPackageByName,
        // which searches packageInfos.
        purchasedPackageNames = GetPurchasedPackageNames();
        PriveLio.Wallet.itemChangedCallback += OnItemChanged;

        initialized = true;
    }

    public static void Invalidate()
    {
        purchasedPackageNames = GetPurchasedPackageNames();
    }

    // iapNew가 IAP id와 같은 Package 목록을 가져옵니다.
    public static List<Data.Package> GetPackagesByID(string id)
    {
        List<Data.Package> packages = new List<Package>();
        foreach (var package in packageInfos.Keys)
        {
            // Headers are skipped, so only packages under the IAP are returned, and an unused id
            // gives an empty list.
            if (invalidatePackageNames.Contains(package.name))
            {
                continue;
            }
            if (package.iapNew == id)
            {
                packages.Add(package);
            }
        }

        return packages;
    }

    static void OnItemChanged(PriveLio.InventoryItem item, int count)
    {
        // The item and count are ignored; any wallet change rebuilds the whole list.
        Invalidate();
    }

    static PackageInfo GetPackageInfo(Package package)
    {
        return packageInfos[package];
    }

    static List<string> GetPurchasedPackageNames()
    {
        return currentSeries.GetPurchasedPackageNames();
    }

    public static Package GetPackageByName(string packageName)
    {
        // Linear scan that returns the first name match, or null.
        foreach (var package in packageInfos.Keys)
        {
            if (package.name == packageName)
            {
                return package;
            }
        }

        return null;
    }

    // groupID와 같은 PackageSet를 가진 Package 목록을 가져옵니다.
    public static List<Package> GetPackagesByGroupID(string groupID)
    {
        List<Package> packages = new List<Package>();
        foreach (var package in packageInfos.Keys)
        {
            if (invalidatePackageNames.Contains(package.name))
            {
                continue;
            }
            if (package.GroupID() == groupID)
            {
                packages.Add(package);
            }
        }

        return packages;
    }

    /// <summary>
    /// This and the extensions below read the cached PackageInfo; the dictionary indexer throws
    /// KeyNotFoundException for a package Init did not register.
    /// </summary>
    public static string GroupID(this Package package)
    {
        return GetPackageInfo(package).GroupID;
    }

    public static string GroupName(this Package package)
    {
        return GetPackageInfo(package).GroupName;
    }

    public static string Title(this Package package)
    {
        return GetPackageInfo(package).Title;
    }

    public static string Description(this Package package)
    {
        return GetPackageInfo(package).Description;
    }

    public static int LevelCount(this Package package)
    {
        return GetPackageInfo(package).LevelCount;
    }

    public static int ClearCount(this Package package)
    {
        return GetPackageInfo(package).ClearCount;
    }

    public static float ClearPercent(this Package package)
    {
        return GetPackageInfo(package).ClearPercent;
    }

    public static int PerfectCount(this Package package)
    {
        return GetPackageInfo(package).PerfectCount;
    }

    public static float PerfectClearPercent(this Package package)
    {
        return GetPackageInfo(package).PerfectClearPercent;
    }

    public static bool IsFree(this Package package)
    {
        return GetPackageInfo(package).IsFree;
    }

    public static bool IsPurchased(this Package package)
    {
        return GetPackageInfo(package).IsPurchased;
    }

    public static bool IsOriginal(this Package package)
    {
        return GetPackageInfo(package).IsOriginal;
    }

    public static bool IsHeader(this Package package)
    {
        return GetPackageInfo(package).IsHeader;
    }

    public static bool IsPerfect(this Package package)
    {
        return GetPackageInfo(package).IsPerfect;
    }
}
