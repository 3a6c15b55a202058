/*
 * Describes a puzzle series: its mode, lists of package and purchase names, and which packages
 * were bought.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ISeries
{
    PUZZLE_MODE mode { get; }
    List<string> invalidatePackageNames { get; }
    List<string> invalidateIAPNames { get; }
    List<string> premiumPackageNames { get; }

    List<string> GetPurchasedPackageNames();
}
