/*
 * Supplies the classic puzzle series' package rules to PackageHelper: header, IAP and premium name
 * lists, and the wallet query that builds the purchased-group list. Unlike the bridge series,
 * owning any legacy pack here also grants original_premium. Legacy packs are resolved through
 * PackageHelper.GetPackageByName, so that cache must be filled first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Classic : ISeries
{
    PUZZLE_MODE _mode;
    /// <summary>
    /// original_free and original_premium are headers too, so packages listed after them in the
    /// table take those names as their group ID.
    /// </summary>
    List<string> _invalidatePackageNames = new List<string>()
    {
        "original_free",
        "all_packages",
        "original_premium",
        "premium_packages1",
        "premium_packages2",
        "premium_packages3",
        "premium_packages4",
        "funny_packages",
    };

    List<string> _invalidateIAPNames = new List<string>()
    {
        "adfree",
        "all_packages",
        "premium_packages1",
        "premium_packages2",
        "premium_packages3",
        "premium_packages4",
    };

    /// <summary>
    /// original_premium is both a header and a premium group, so a package whose iapNew is
    /// original_premium is marked not free by PackageHelper.Init.
    /// </summary>
    List<string> _premiumPackageNames = new List<string>()
    {
        "premium_packages1",
        "premium_packages2",
        "premium_packages3",
        "premium_packages4",
        "original_premium",
    };

    /// <summary>
    /// Legacy board-size pack items; each owned one unlocks original_premium plus the package set
    /// of the package with the same name.
    /// </summary>
    readonly List<string> _oldIAPPackageNames = new List<string>()
        {
                        "7x7mode1_pack",
                        "7x7mode2_pack",
                        "7x7_mode3_pack",
                        "8x8_mode3_pack",
                        "9x9_mode3_pack",
                        "10x10mode1_pack",
                        "10x10mode2_pack",
                        "10x10mode3_pack",
                        "11x11mode1_pack",
                        "11x11mode2_pack",
                        "11x11mode3_pack",
                        "12x12mode1_pack",
                        "12x12mode2_pack",
                        "12x12mode3_pack",
                        "13x13mode1_pack",
                        "13x13mode2_pack",
                        "14x14mode1_pack",
                        "tabletmode3_pack",
                        "tabletmode4_pack",
        };

    public PUZZLE_MODE mode { get { return _mode; } }
    public List<string> invalidatePackageNames { get { return _invalidatePackageNames; } }
    public List<string> invalidateIAPNames { get { return _invalidateIAPNames; } }
    public List<string> premiumPackageNames { get { return _premiumPackageNames; } }

    public List<string> GetPurchasedPackageNames()
    {
        List<string> purchasedPackageNames = new List<string>();
        // all_packages already includes original_premium through the premium list, so the legacy
        // checks are not needed on this path.
        if (PriveLio.Wallet.GetItemCount("all_packages") > 0)
        {
            purchasedPackageNames.AddRange(_premiumPackageNames);
        }
        else
        {
            foreach (string package in _premiumPackageNames)
            {
                if (PriveLio.Wallet.GetItemCount(package) > 0)
                {
                    purchasedPackageNames.Add(package);
                }
            }
            Data.Package szePackage;
            foreach (var package in _oldIAPPackageNames) {
                if (PriveLio.Wallet.GetItemCount(package) > 0) {
                    // Example: owning 7x7mode1_pack and 8x8_mode3_pack yields original_premium
                    // once, followed by each pack's packageSetId, with a shared set listed only
                    // once.
                    if (!purchasedPackageNames.Contains("original_premium")) {
                        purchasedPackageNames.Add("original_premium");
                    }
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
