/*
 * Works out which premium package names the player owns in branch mode, reading item counts from
 * Wallet. GetPurchasedPackageNames treats owning "all_packages" as owning every premium package.
 * Otherwise it collects each premium package owned directly, then maps each owned legacy pack to
 * its package set id through PackageHelper, skipping duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;

public class Branch : ISeries
{
#region private field
	private PUZZLE_MODE _mode = PUZZLE_MODE.BRANCH;
#endregion

#region private field
	private List<string> _invalidatePackageNames = new List<string>() { "all_packages", "premium_packages1", "premium_packages2", "premium_packages3", "funny_packages" };
	private List<string> _invalidateIAPNames = new List<string>() { "all_packages", "premium_packages1", "premium_packages2", "premium_packages3" };
	private List<string> _premiumPackageNames = new List<string>() { "premium_packages1", "premium_packages2", "premium_packages3" };

	// for old premium packages
	private readonly List<string> _oldIAPPackageNames = new List<string>() {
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
		"papaya_pack",
		"broccoli_pack",
		"potato_pack",
		"eggplant_pack",
		"cornflower_pack",
		"blueplumbago_pack",
		"mint_pack"
	};
#endregion
	
#region public voids
	public Branch() {
	}
#endregion

#region public properties
	public PUZZLE_MODE mode {
		get { return _mode; }
	}

	public List<string> invalidatePackageNames {
		get { return _invalidatePackageNames; }
	}

	public List<string> invalidateIAPNames {
		get { return _invalidateIAPNames; }
	}
	
	public List<string> premiumPackageNames {
		get { return _premiumPackageNames; }
	}
#endregion

#region public methods

	/// <summary>
	/// Builds a new list on each call, so callers can change the result without touching
	/// _premiumPackageNames.
	/// </summary>
	public List<string> GetPurchasedPackageNames() {
		List<string> packageNames = new List<string>();
		// When "all_packages" is owned, the legacy packs are never checked, and the result is
		// exactly the three premium names.
		if(Wallet.GetItemCount("all_packages") > 0) {
			packageNames.AddRange(_premiumPackageNames);
		} else {
			foreach(string packageName in _premiumPackageNames) {
				if(Wallet.GetItemCount(packageName) > 0) {
					packageNames.Add(packageName);
				}
			}

			// check for old premium packages
			foreach(string packageName in _oldIAPPackageNames) {
				// A legacy pack counts only if PackageHelper still finds a package for its name.
				if (Wallet.GetItemCount(packageName) > 0) {
					// check if package is still available in-game
					Data.Package package = PackageHelper.GetPackageByName(packageName);
					// The pack's packageSetId is added, not its own name. For example, owning
					// premium_packages1 directly plus a legacy pack whose set id is
					// premium_packages1 still yields one entry, as does owning two legacy packs in
					// the same set.
					if(package != null && !packageNames.Contains(package.packageSetId)) {
						// add item to avoid duplicates
						packageNames.Add (package.packageSetId);
					}
				}
			}
		}

		return packageNames;
	}
#endregion
}
