/*
 * Price currencies and item exchange kinds, each named source-to-target, as in Cash2Coin.
 */
using UnityEngine;

namespace PriveLio
{
    public enum PriceType
    {
        Coin, Cash, Action
    }

    public enum ItemType
    {
        Coin2Item, Action2Coin, Cash2Coin, Cash2Item, Action2Item
    }
}
