/*
 * Supplies the bridge puzzle series' package rules to PackageHelper: which package names are group
 * headers, which are IAP ids and which are premium groups. It also decides which premium groups
 * the wallet grants. GetPurchasedPackageNames resolves legacy packs through
 * PackageHelper.GetPackageByName, so it only finds them after PackageHelper.Init has filled its
 * package cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bridge : ISeries
{
    PUZZLE_MODE _mode = PUZZLE_MODE.BRIDGE;
    /// <summary>
    /// PackageHelper treats these as headers: each package listed after one in the package table
    /// takes it as its group ID, and group and IAP lookups skip the header packages themselves.
    /// </summary>
    List<string> _invalidatePackageNames = new List<string>()
    {
        "all_packages",
        "premium_packages1",
        "premium_packages2",
        "funny_packages"
    };

    List<string> _invalidateIAPNames = new List<string>()
    {
        "all_packages",
        "premium_packages1",
        "premium_packages2",
    };

    List<string> _premiumPackageNames = new List<string>()
    {
        "premium_packages1",
        "premium_packages2",
    };

    /// <summary>
    /// Legacy per-pack items; owning one grants only the package set of the package with that exact
    /// name, not a whole premium group.
    /// </summary>
    readonly List<string> _oldIAPPackageNames = new List<string>() {
                    "lime_pack",
                    "jamong_pack",
                    "lemon_pack",
                    "lychee_pack",
                    "grape_pack",
                    "watermelon_pack",
                    "goldenkiwi_pack",
                    "cherry_pack",
                    "plum_pack",
                    "honeydew_pack",
                    "cauliflower_pack",
                    "greenbean_pack",
                    "banana_pack",
                    "sweetpotato_pack",
                    "broccoli_pack",
                    "papaya_pack",
                    "avocado_pack",
    };

    public PUZZLE_MODE mode { get { return _mode; } }
    public List<string> invalidatePackageNames { get { return _invalidatePackageNames; } }
    public List<string> invalidateIAPNames { get { return _invalidateIAPNames; } }
    public List<string> premiumPackageNames { get { return _premiumPackageNames; } }

    public List<string> GetPurchasedPackageNames()
    {
        List<string> purchasedPackageNames = new List<string>();
        // A count above zero counts as owned; all_packages skips the per-item checks and reports
        // every premium group.
        if (PriveLio.Wallet.GetItemCount("all_packages") > 0)
        {
            purchasedPackageNames.AddRange(_premiumPackageNames);
        }
        else
        {
            foreach (var package in _premiumPackageNames)
            {
                if (PriveLio.Wallet.GetItemCount(package) > 0)
                {
                    purchasedPackageNames.Add(package);
                }
            }
            Data.Package szePackage;
            foreach (var package in _oldIAPPackageNames) {
                if (PriveLio.Wallet.GetItemCount(package) > 0) {
                    // A legacy item with no cached package of that name is skipped, and the
                    // Contains check keeps a set reached by two old packs from being listed twice.
                    szePackage = PackageHelper.GetPackageByName(package);
                    if (szePackage != null) {
                        if (!purchasedPackageNames.Contains(szePackage.packageSetId)) {
                            purchasedPackageNames.Add(szePackage.packageSetId);
                        }
                    }
                }
            }
        }
        return purchasedPackageNames;
    }
}
